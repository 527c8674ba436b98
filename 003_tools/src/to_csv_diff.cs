/*
 * Compares a generated CSV table against an expected one and collects readable error messages
 * instead of stopping at the first mismatch. compareCsv checks the header count and names, the row
 * count, and the row IDs taken from each trimmed first cell. It then walks both row lists in
 * parallel, skipping rows whose ID exists on one side only, and compares the rest cell by cell
 * after normalising numbers. The error list is never cleared, so errors from an earlier call
 * remain and make later calls return false.
 */
using System;
using System.Collections.Generic;

namespace ns_tools {

	public class to_csv_diff {
		private List<string> errors;
		public to_csv_diff() {
			this.errors = new List<string>();
		}

		public bool compareCsv(to_csv_file generated, to_csv_file compareTo) {
			assertEquals("Number of header fields", compareTo.getHeader().Length, generated.getHeader().Length);

			// A differing header count stops the comparison here, before indexing the generated
			// header by the expected count could run past its end.
			if(this.errors.Count > 0) { // sollte keine weiteren Tests mehr einspielen
				return false;
			}

			for(var h = 0; h < compareTo.getHeader().Length; h++) {
				assertEquals("Header field.", compareTo.getHeader()[h], generated.getHeader()[h]);
			}

			assertEquals("Number of rows", compareTo.getRows().Count, generated.getRows().Count);

			var extraRowsIds = findMissingIds(generated, compareTo); // rows not in compare
			if(extraRowsIds.Count > 0) {
				this.errors.Add("Spurious Row Ids : " + string.Join(", ", extraRowsIds));
			}
			var missingRowsIds = findMissingIds(compareTo, generated); // rows not in generated
			if(missingRowsIds.Count > 0) {
				this.errors.Add("Missing Row Ids : " + string.Join(", ", missingRowsIds));
			}

			var g = 0;
			var c = 0;

			while(g < generated.getRows().Count && c < compareTo.getRows().Count) {
				var row = generated.getRows()[g];
				var compareRow = compareTo.getRows()[c];

				// Skipping stops at the last row so the index stays in range; a trailing spurious
				// row is then still compared.
				while(extraRowsIds.Contains(row[0].Trim()) && g < generated.getRows().Count - 1) {
					this.errors.Add("Skipping generated row " + g + " as its spurious.");
					g++;
					row = generated.getRows()[g];
				}
				while(missingRowsIds.Contains(compareRow[0].Trim()) && c < compareTo.getRows().Count - 1) {
					this.errors.Add("Skipping compare row " + c + " as its missing.");
					c++;
					compareRow = compareTo.getRows()[c];
				}

				if(g < generated.getRows().Count && c < compareTo.getRows().Count) {
					assertEquals("Row " + g + " number of cells", compareRow.Length, row.Length);
					for(var j = 0; j < Math.Min(row.Length, compareRow.Length); j++) {
						assertSloppyEquals("Row G:" + g + "==C:" + c + ", Col " + j + " (" + compareTo.getHeader()[j] + ") equals", compareRow[j], row[j]);
					}
				}
				g++;
				c++;
			}

			return this.errors.Count == 0;
		}

		public List<string> getErrors() {
			return errors;
		}

		/// <summary>
		/// Returns the trimmed first-cell IDs of rows in the first table that match no row of the
		/// second. Every pair of rows is compared, so cost grows with the product of the row
		/// counts; compareCsv calls it with the tables in both orders.
		/// </summary>
		private static List<string> findMissingIds(to_csv_file generated, to_csv_file compareTo) {
			var missingIds = new List<string>();
			for(var i = 0; i < generated.getRows().Count; i++) {
				var found = false;
				var id = generated.getRows()[i][0].Trim();
				for(var j = 0; j < compareTo.getRows().Count; j++) {
					var comp_id = compareTo.getRows()[j][0].Trim();
					if(id == comp_id) {
						found = true;
					}
				}
				if(!found) {
					missingIds.Add(id);
				}
			}
			return missingIds;
		}


		private void assertSloppyEquals(string msg, string expect, string got) {
			string expected = toSloppy(expect);
			string actual = toSloppy(got);

			assertEquals(msg, expected, actual);
		}

		/// <summary>
		/// Text that parses as an int, or has '.' or ',' after its first character, is parsed as a
		/// double with commas removed and printed again. So "1,234.50" becomes "1234.5" under a
		/// culture with '.' as decimal point, and "007" becomes "7"; text that fails to parse stays
		/// trimmed.
		/// </summary>
		private string toSloppy(string expect) {
			expect = expect.Trim();

			var isNum = true;
			try {
				int.Parse(expect);
			} catch {
				isNum = false;
			}
			if(expect.IndexOf('.') > 0 || expect.IndexOf(',') > 0 || isNum) {
				try {
					var num = double.Parse(expect.Replace(",", ""));
					expect = num.ToString();
				} catch(Exception) {
				}
			}
			return expect;
		}

		private void assertEquals(string msg, int expect, int got) {
			if(expect != got) {
				this.errors.Add(msg + ". expected " + expect + " got " + got);
			}
		}

		private void assertEquals(string msg, string expect, string got) {
			if(expect != got) {
				this.errors.Add(msg + ". expected '" + expect + "' got '" + got + "'");
				// For long values the whole-text message is hard to read, so the length difference
				// and the code of the first differing character are added.
				if(expect.Length > 128) {
					assertEquals(" lengths differ: ", expect.Length, got.Length);
					var length = Math.Min(expect.Length, got.Length);
					for(var i = 0; i < length; i++) {
						if(expect[i] != got[i]) {
							this.errors.Add(" First difference at position " + i + " char 0x" + (expect[i] + 0).ToString("X") + " != 0x" + (got[i] + 0).ToString("X"));
							return;
						}
					}
				}
			}
		}
	}
}
