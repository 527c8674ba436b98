/*
 * Encodes each finished row with the chosen charset and writes it straight to a buffered file
 * stream; close must be called to flush and release the file.
 */
using System;
using System.Text;

namespace ns_tools {

	using System.IO;

	public class to_csv_writer_imm : to_csv_writer {
		private BufferedStream writer;

		public to_csv_writer_imm(char sep, char quot, FileInfo target, string charset)
			: this(sep, quot, new BufferedStream(new StreamWriter(File.Open(target.FullName, FileMode.Create), Encoding.GetEncoding(charset)).BaseStream)) {
			// Runs after the field initializer, replacing the UTF-8 default that the stream-only
			// constructor keeps.
			encoding = Encoding.GetEncoding(charset);
		}
		Encoding encoding = new UTF8Encoding();

		public to_csv_writer_imm(char sep, char quot, BufferedStream writer)
			: base(sep, quot) {
			this.writer = writer;
		}

		protected override void addRow(string row) {
			try {
				var b = encoding.GetBytes(row);
				this.writer.Write(b, 0, b.Length);
			} catch(IOException e) {
				throw new Exception("Error writing to csv", e);
			}
		}

		public void close() {
			this.writer.Close();
		}
	}

}
