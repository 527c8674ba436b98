/*
 * Collects CSV records that are already split into fields. The first record appended becomes the
 * header, and each later one is stored as a row checked against the header's width. Lookups find a
 * column by exact header name and filter rows by trimmed cell text. convertTo turns a cell string
 * into a typed value chosen by the runtime type of a sample object. The header must be appended
 * before any column lookup.
 */
using System;
using System.Collections.Generic;

namespace ns_tools
{
	public
		class to_csv_file
	{
		/// <summary>
		/// This count includes the header record, so getRowCnt is one more than getRows().Count
		/// once a header exists.
		/// </summary>
		private int rowCnt = 0;
		private String[] header;
		private List<String[]> rows = new List<String[]>();

		public void append(String[] fields)
		{
			if (rowCnt == 0)
			{
				header = fields;
			}
			else
			{
				if (fields.Length != header.Length)
				{
					// A row one field short is padded with a trailing "". For a 5-field header, a
					// 4-field row gets "" as its fifth value. Any other mismatch throws.
					if ((header.Length - fields.Length) == 1)//tolerate one missing value
					{
						String[] x = new String[header.Length];
						Array.Copy(fields, x, fields.Length);
						x[fields.Length] = "";
						fields = x;
					}
					else
					{
						throw new Exception("Expected " + header.Length + " fields, got " + fields.Length);
					}
				}
				rows.Add(fields);
			}
			rowCnt++;
		}

		public String[] getHeader()
		{
			return header;
		}

		public int getRowCnt()
		{
			return rowCnt;
		}


		public List<String[]> getRows()
		{
			return rows;
		}

		public List<String[]> getRowsByColumn(string name, String value)
		{
			List<String[]> r = new List<string[]>();
			int colIdx = getColumnIndex(name);
			foreach (string[] row in rows)
			{
				// The cell is trimmed but value is not, so value must be given without surrounding
				// blanks.
				if (row[colIdx].Trim() == value)
				{
					r.Add(row);
				}
			}
			return r;
		}

		public String[] getRowByColumn(string name, String value)
		{
			List<String[]> rr = getRowsByColumn(name, value);
			if (rr.Count == 0)
			{
				throw new Exception("No row found for " +
					"'" + name + "'=" + "'" + value + "'");
			}
			if (rr.Count > 1)
			{
				throw new Exception("Multiple (" + rr.Count + ") rows found for " +
					"'" + name + "'=" + "'" + value + "'" +
					" but expected one.");
			}
			return rr[0];
		}

		/// <summary>
		/// Only the runtime type of valueType matters; for example, passing 0 requests int. Commas
		/// are removed as thousands separators, so "1,234" becomes 1234.
		/// </summary>
		public Object convertTo(Object valueType, String value)
		{
			if (valueType is string)
			{
				return value;
			}
			else if (valueType is int)
			{
				String s = value.Trim().Replace(",", "");
				// A blank int cell gives null rather than 0.
				if (s.Length == 0)
				{
					return null;
				}
				else
				{
					return Int32.Parse(s);
				}
			}
			else if (valueType is double)
			{
				// Unlike int, a blank cell here reaches Double.Parse, which throws FormatException
				// on an empty string.
				return Double.Parse(value.Trim().Replace(",", ""), System.Globalization.CultureInfo.InvariantCulture);
			}
			else if (valueType is Boolean)
			{
				String v = value.Trim().Replace(",", "");
				// Accepts "1"/"J" as true, "0"/"N" as false and ""/"M" as unknown (null). Anything
				// else throws.
				if ((v == "1") || (v == "J"))
				{
					return true;
				}
				else if ((v == "0") || (v == "N"))
				{
					return false;
				}
				else if ((v == "") || (v == "M"))
				{
					return null; /*Missing or unknown*/
				}
				else
				{
					throw new Exception("Not a Boolean: '" + v + "'");
				}
			}
			else if (valueType is DateTime)
			{
				String s = value.Trim().Replace(",", "");
				if (s.Length > 0)
				{
					// The cell is a whole day count added to a fixed base date; 1 gives the day
					// after the base. 0 and blank both give null.
					int d = Int32.Parse(s);
					DateTime dt;
					if (d!=0) {
						dt = new DateTime(1800, 12, 28).AddDays(d);
					}else {
						return null;
					}
					return dt;
				}
				else
				{
					return null;
				}
			}
			else
			{
				throw new Exception("Unknown conversion for '" + valueType.ToString() + "' and value '" + value + "'");
			}
		}

		public int getColumnIndex(string name)
		{
			// Matching is exact and case-sensitive. With duplicate header names, the first column
			// wins.
			for (int i = 0; i < header.Length; i++)
			{
				if (name == header[i])
				{
					return i;
				}
			}
			throw new Exception("Missing column '" + name + "'");
		}

		public String getRowValue(string name, String[] row)
		{
			int idx = getColumnIndex(name);
			return row[idx];
		}
	}
}
