/*
 * Builds delimited text row by row and hands each finished row, with its newline, to a subclass
 * through addRow. Columns are declared first with addColumn, which also writes the header; cells
 * then follow in column order, and newRow requires exactly one value per declared column.
 */
namespace ns_tools {
	using System.Collections.Generic;
	using System.Text;
	using System;

	public abstract class to_csv_writer {
		private char sep;
		private char quot;
		/// <summary>
		/// One flag per declared column; ignored columns take a slot but write nothing, and values
		/// beyond the declared count fail when this list is indexed.
		/// </summary>
		private List<Boolean> ignoreColumn = new List<bool>();

		private int columns;

		private int currentColumn;

		private StringBuilder line = new StringBuilder();

		public to_csv_writer(char sep, char quot) {
			this.sep = sep;
			this.quot = quot;
		}

		public void addColumn(string name, bool ignore) {
			this.ignoreColumn.Add(ignore);
			this.addValue(name);
			this.columns++;
		}
		public void addColumn(string name) {
			this.addColumn(name, false);
		}

		public void addCell(object value) {
			this.addValue(value);

		}

		abstract protected void addRow(string row);

		public void newRow() {
			if(this.columns != this.currentColumn) {
				throw new Exception("Missing column " + this.columns + " != " + this.currentColumn);
			}
			this.line.Append(Environment.NewLine);
			this.addRow(this.line.ToString());
			this.line.Remove(0, this.line.Length);
			this.currentColumn = 0;
		}
		private void addValue(object value) {
			if(!this.ignoreColumn[this.currentColumn]) {
				string str = this.toString(value);
				// The separator goes before every written column except the first non-ignored one.
				if(this.ignoreColumn.IndexOf(false) != this.currentColumn) {
					this.line.Append(this.sep);
				}
				if(str != null) {
					// Strings are always quoted, other values only when they contain the separator
					// or a newline; embedded quotes are doubled. A null value writes an empty
					// cell.
					if((str.IndexOf(this.sep) >= 0 || str.IndexOf('\n') >= 0) || value is string) {
						line.Append(quot);
						for(int i = 0; i < str.Length; i++) {
							line.Append(str[i]);
							if(str[i] == quot) {
								line.Append(quot);
							}
						}
						line.Append(quot);
					} else {
						line.Append(str);
					}
				}

			}
			this.currentColumn++;
		}

		private string toString(object value) {
			if( value == null) { return null; } else 
				if( value is DateTime tmp1) { return tmp1.ToString("yyyy-MM-dd"); } else 
				if( value is TimeSpan tmp2) { return tmp2.ToString(@"hh\:mm"); } else {
					return value.ToString();
			}
		}
	}
}
