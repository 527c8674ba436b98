// Stand-in for the vCard writer of the Thought.vCards library, written for WT20: writes a card as vCard 3.0 text.
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Thought.vCards
{
	public class vCardStandardWriter
	{
		static string escape(string s)
		{
			var sb = new StringBuilder();
			foreach (var c in s ?? "")
				if (c == '\\' || c == ',' || c == ';')
					sb.Append('\\').Append(c);
				else if (c == '\n')
					sb.Append("\\n");
				else if (c != '\r')
					sb.Append(c);
			return sb.ToString();
		}

		/// <summary> a line of more than 75 characters goes on in lines that begin with a blank </summary>
		static string fold(string line)
		{
			var sb = new StringBuilder();
			int n = 75;
			while (line.Length > n)
			{
				if (char.IsLowSurrogate(line[n]))
					n--;
				sb.Append(line, 0, n).Append("\r\n ");
				line = line.Substring(n);
				n = 74;
			}
			return sb.Append(line).ToString();
		}

		public void Write(vCard card, TextWriter writer)
		{
			// Only these properties are written. The library also writes the card's other parts,
			// such as notes and web sites.
			var l = new List<string> { "BEGIN:VCARD", "VERSION:3.0", "N:" + escape(card.DisplayName) + ";;;;", "FN:" + escape(card.FormattedName) };
			if (!string.IsNullOrEmpty(card.Organization))
				l.Add("ORG:" + escape(card.Organization));
			foreach (var t in card.Phones)
			{
				var types = new List<string>();
				if ((t.phone_types & vCardPhoneTypes.Work) != 0)
					types.Add("WORK");
				if (t.IsFax)
					types.Add("FAX");
				l.Add("TEL" + (types.Count > 0 ? ";TYPE=" + string.Join(",", types) : "") + ":" + escape(t.FullNumber));
			}
			foreach (var e in card.EmailAddresses)
				l.Add("EMAIL;TYPE=INTERNET:" + escape(e.Address));
			foreach (var a in card.DeliveryAddresses)
				l.Add("ADR:;;" + escape(a.Street) + ";" + escape(a.City) + ";;" + escape(a.PostalCode) + ";" + escape(a.Country));
			l.Add("END:VCARD");
			foreach (var s in l)
				writer.Write(fold(s) + "\r\n");
		}
	}
}
