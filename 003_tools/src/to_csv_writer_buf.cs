/*
 * Keeps every finished row in memory, so the whole text can be read back with ToString or written
 * to a file at once, replacing any existing content.
 */
using System;
using System.Text;

namespace ns_tools {

	using System.IO;

	public class to_csv_writer_buf : to_csv_writer {
		private StringBuilder buffer = new StringBuilder();

		public to_csv_writer_buf(char sep, char quot)
			: base(sep, quot) {
		}

		protected override void addRow(string row) {
			this.buffer.Append(row);
		}

		public override String ToString() {
			return this.buffer.ToString();
		}

		public void writeToFile(FileInfo target) {
			// Defaults to ISO-8859-1.
			this.writeToFile(target, "ISO-8859-1");
		}
		public void writeRaw(FileInfo target) {
			using(var stream = target.Open(FileMode.Create, FileAccess.Write)) {
				try {
					// Encoding.Unicode gives UTF-16 little-endian bytes, and GetBytes adds no byte
					// order mark.
					var buffer = Encoding.Unicode.GetBytes(this.buffer.ToString());

					stream.Write(buffer, 0, buffer.Length);
				} catch {
					throw;
				}
			}
		}
		public void writeToFile(FileInfo target, string charset) {
			using(var stream = target.Open(FileMode.Create, FileAccess.Write)) {
				try {
					var enc = Encoding.GetEncoding(charset);
					var buffer = enc.GetBytes(this.buffer.ToString());

					stream.Write(buffer, 0, buffer.Length);
				} catch {
					throw;
				}
			}
		}
	}

}
