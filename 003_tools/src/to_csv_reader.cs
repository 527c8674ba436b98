/*
 * Parses delimited text with a configurable separator and quote character into a to_csv_file, one
 * appended cell array per record. read feeds lines from a counting line source to split, which
 * pulls further lines itself when a quoted cell spans a line break, so the count stays right for
 * error messages that name the failing line.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace ns_tools {

	public class to_csv_reader {

		public interface ti_line_source {
			string readLine();
			int getLineCnt();
		}

		private class to_line_src : ti_line_source {
			private int lineCnt;
			private System.IO.StreamReader sr;

			public to_line_src(System.IO.StreamReader r) {
				this.lineCnt = 0;
				this.sr = r;
			}

			public string readLine() {
				this.lineCnt++;
				return this.sr.ReadLine();
			}

			public int getLineCnt() { return this.lineCnt; }
		}

		private char sep;
		private char quot;

		public to_csv_reader(char sep, char quot) {
			this.sep = sep;
			this.quot = quot;
		}

		public to_csv_file read(System.IO.FileInfo file, System.Text.Encoding enc) {
			to_csv_file matrix;
			using(System.IO.StreamReader fr = new System.IO.StreamReader(file.OpenRead(), enc)) {
				matrix = read(fr, file);
			}
			return matrix;
		}


		/// <summary>
		/// Any parse error is rethrown with the line count and text; the reader is closed here even
		/// when the caller also disposes it.
		/// </summary>
		public to_csv_file read(System.IO.StreamReader fr, System.IO.FileInfo file) {
			to_csv_file matrix = new to_csv_file();
			var line = "";

			var ls = new to_line_src(fr);

			try {
				line = ls.readLine();
				while(line != null) {
					var cells = split(line, ls);
					matrix.append(cells);
					line = ls.readLine();
				}
			} catch(Exception e) {
				throw new Exception("In line " + ls.getLineCnt() + " of file " + file + "\n" + line, e);
			} finally {
				fr.Close();
			}

			return matrix;
		}


		private string[] split(string line, ti_line_source ls) {
			List<string> cells = new List<string>();
			StringBuilder cell = new StringBuilder();
			var inside = false;
			do {
				var c1 = ' ';
				var c2 = ' ';
				var c3 = ' ';
				for(var i = 0; i < line.Length; i++) {
					var c = line[i];
					// c3 looks one character ahead, treating end of line as a separator; c1 and c2
					// are the two previous characters.
					c3 = i + 1 < line.Length ? line[i + 1] : this.sep;

					if(c == this.sep && !inside) {
						cells.Add(cell.ToString());
						cell.Remove(0, cell.Length);
					} else if(c == this.quot) {
						// A quote right after a quote is an escaped quote. For "a""b" the second
						// quote closes the cell, and the third sees c2 as a quote, appends one and
						// reopens the cell. c is cleared so a fourth quote is not taken as another
						// escape. A pair followed by separator or end, as in "", is an empty cell
						// instead.
						if(c2 == this.quot && c1 != this.quot /* "" */ && c3 != this.sep /* trailing like "abc\"def"x */) {
							cell.Append(this.quot);
							c = ' ';
							inside = !inside;
						} else if(!inside) {
							inside = true;
						} else {
							inside = false;
						}
					} else {
						var cat = System.Globalization.CharUnicodeInfo.GetUnicodeCategory(c);
						if(cat != System.Globalization.UnicodeCategory.OtherNotAssigned /* we cant handle those chars */ &&
							c >= ' ' /* control chars */ &&
							c != '\ufffd' /* cant handle ? chars */
							) {
							cell.Append(c);
						}
					}

					c1 = c2;
					c2 = c;
				}
				// An unclosed quote continues the cell on the next line, joined with "\n".
				if(inside) {
					cell.Append("\n");
					line = ls.readLine();
				}
			} while(inside && line != null);
			// An empty line yields no cells rather than one empty cell.
			if(cell.Length > 0 || cells.Count > 0 || line.Length > 0) {
				cells.Add(cell.ToString());
			}
			return cells.ToArray();
		}
	}
}
