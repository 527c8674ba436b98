// Stand-in for the vCard reader of the Thought.vCards library, written for WT20: reads one card (vCard 2.1, 3.0 or 4.0
// text: folded lines, quoted-printable, escapes, groups) from BEGIN:VCARD to its END:VCARD.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace Thought.vCards
{
	public class vCardStandardReader
	{
		/// <summary> whether the last ReadInto found a BEGIN:VCARD line (false: the text held no further card) </summary>
		public bool begin_found { get; private set; }

		static bool is_line(string line, string s) => line.Trim().Equals(s, StringComparison.OrdinalIgnoreCase);

		/// <summary> reads the next card of the text into card; the reader stands after its END:VCARD line then </summary>
		public void ReadInto(vCard card, TextReader reader)
		{
			string line;
			while ((line = reader.ReadLine()) != null && !is_line(line, "BEGIN:VCARD"))
			{
			}
			begin_found = line != null;
			var l = new List<string>();     // the unfolded lines
			int depth = 0;                  // cards inside the card (AGENT of vCard 2.1) are passed over
			while (begin_found && (line = reader.ReadLine()) != null)
			{
				if (is_line(line, "BEGIN:VCARD"))
					depth++;
				else if (is_line(line, "END:VCARD"))
				{
					if (depth == 0)
						break;
					depth--;
				}
				else if (depth > 0)
					continue;
				else if (l.Count > 0 && (line.StartsWith(" ") || line.StartsWith("\t")))
					l[l.Count - 1] += line.Substring(1);
				else if (l.Count > 0 && l[l.Count - 1].EndsWith("=") && head(l[l.Count - 1]).ToUpperInvariant().Contains("QUOTED-PRINTABLE"))
					l[l.Count - 1] = l[l.Count - 1].Substring(0, l[l.Count - 1].Length - 1) + line;   // soft line break
				else
					l.Add(line);
			}
			foreach (var s in l)
				read_property(card, s);
		}

		static int colon(string line)
		{
			bool quoted = false;
			for (int i = 0; i < line.Length; i++)
				if (line[i] == '"')
					quoted = !quoted;
				else if (line[i] == ':' && !quoted)
					return i;
			return -1;
		}

		static string head(string line) => colon(line) < 0 ? line : line.Substring(0, colon(line));

		/// <summary> the fields of a value, split at ';' and unescaped </summary>
		static List<string> fields(string value)
		{
			var l = new List<string>();
			var sb = new StringBuilder();
			for (int i = 0; i < value.Length; i++)
				if (value[i] == '\\' && i + 1 < value.Length)
				{
					char c = value[++i];
					sb.Append(c == 'n' || c == 'N' ? '\n' : c);
				}
				else if (value[i] == ';')
				{
					l.Add(sb.ToString());
					sb.Clear();
				}
				else
					sb.Append(value[i]);
			l.Add(sb.ToString());
			return l;
		}

		static string quoted_printable(string value, string charset)
		{
			var bytes = new List<byte>();
			for (int i = 0; i < value.Length; i++)
				if (value[i] == '=' && i + 2 < value.Length)
				{
					bytes.Add(Convert.ToByte(value.Substring(i + 1, 2), 16));
					i += 2;
				}
				else
					bytes.AddRange(Encoding.UTF8.GetBytes(value[i].ToString()));
			return Encoding.GetEncoding(charset ?? "utf-8").GetString(bytes.ToArray());
		}

		static void read_property(vCard card, string line)
		{
			int i = colon(line);
			if (i < 0)
				return;
			var h = line.Substring(0, i).Split(';');
			var name = h[0].Substring(h[0].LastIndexOf('.') + 1).Trim().ToUpperInvariant();   // without its group "item1."
			var types = new List<string>();
			string charset = null;
			bool qp = false;
			foreach (var p in h.Skip(1))
			{
				int eq = p.IndexOf('=');
				var key = eq < 0 ? "TYPE" : p.Substring(0, eq).Trim().ToUpperInvariant();   // vCard 2.1 names bare types
				var val = (eq < 0 ? p : p.Substring(eq + 1)).Trim().Trim('"');
				if (key == "TYPE")
					types.AddRange(val.ToUpperInvariant().Split(','));
				else if (key == "CHARSET")
					charset = val;
				qp |= (key == "ENCODING" || key == "TYPE") && val.Equals("QUOTED-PRINTABLE", StringComparison.OrdinalIgnoreCase);
			}
			var value = line.Substring(i + 1);
			if (qp)
				value = quoted_printable(value, charset);
			var f = fields(value);
			Func<int, string> field = n => n < f.Count ? f[n] : "";
			// Only these properties are read. The library also reads others, such as NOTE, URL and
			// BDAY; here those lines are dropped.
			switch (name)
			{
				case "FN":
					card.FormattedName = string.Join(";", f);
					break;
				case "N":   // family; given; additional; prefix; suffix
					card.DisplayName = string.Join(" ", new[] { 3, 1, 2, 0, 4 }.Select(field).Where(s => s.Trim() != ""));
					break;
				case "ORG":
					card.Organization = f[0];
					break;
				case "EMAIL":
					card.EmailAddresses.Add(new vCardEmailAddress { Address = string.Join(";", f) });
					break;
				case "TEL":
					var number = string.Join(";", f);
					if (number.StartsWith("tel:", StringComparison.OrdinalIgnoreCase))
						number = number.Substring(4);
					card.Phones.Add(new vCardPhone(number, (types.Contains("WORK") ? vCardPhoneTypes.Work : vCardPhoneTypes.Default)
						| (types.Contains("FAX") ? vCardPhoneTypes.Fax : vCardPhoneTypes.Default)));
					break;
				case "ADR":   // post office box; extended address; street; locality; region; postal code; country
					// The address TYPE is not read, so every address gets Default, where the
					// library sets Home, Work and its other address types.
					card.DeliveryAddresses.Add(new vCardDeliveryAddress { AddressType = vCardDeliveryAddressTypes.Default,
						Street = field(2), City = field(3), PostalCode = field(5), Country = field(6) });
					break;
			}
		}
	}
}
