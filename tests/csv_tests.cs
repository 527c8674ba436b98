/*
 * Writes a small semicolon-separated table through to_csv_writer_buf, reads it back from a
 * temporary UTF-8 file with to_csv_reader, and checks lookups and number conversion. It then
 * checks that to_csv_diff reports exactly the one changed cell.
 */
using System;
using System.IO;
using System.Text;
using ns_tools;
using Xunit;

namespace wt20_tests
{
	public class csv_tests
	{
		static to_csv_file read_back(to_csv_writer_buf w)
		{
			var fi = new FileInfo(Path.GetTempFileName());
			// The temporary file is deleted in finally, whether writing or reading throws or not.
			try {
				w.writeToFile(fi, "UTF-8");
				return new to_csv_reader(';', '"').read(fi, Encoding.UTF8);
			} finally { fi.Delete(); }
		}

		static to_csv_writer_buf table(string remark)
		{
			var w = new to_csv_writer_buf(';', '"');
			w.addColumn("id"); w.addColumn("text"); w.addColumn("value"); w.addColumn("date");
			w.newRow();
			// The first text cell holds both the separator and quote characters, so it must
			// survive quoting on the way out and in.
			w.addCell(1); w.addCell("Rohr; Cu \"12\" mm"); w.addCell(2.5); w.addCell(new DateTime(2026, 3, 1)); w.newRow();
			w.addCell(2); w.addCell(remark); w.addCell(-17); w.addCell(new DateTime(2025, 12, 31)); w.newRow();
			return w;
		}

		[Fact]
		public void written_table_reads_back_and_diff_finds_exactly_the_changed_cell()
		{
			var original = read_back(table("Lamelle"));
			Assert.Equal(new[] { "id", "text", "value", "date" }, original.getHeader());
			Assert.Equal("Rohr; Cu \"12\" mm", original.getRowValue("text", original.getRows()[0]));
			// Dates come back as year-month-day with no time part.
			Assert.Equal("2026-03-01", original.getRowByColumn("id", "1")[3]);
			var culture = System.Threading.Thread.CurrentThread.CurrentCulture;
			try {
				System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.GetCultureInfo("de-DE");
				// Under de-DE, ',' would be the decimal mark. Getting 1001.5 shows that convertTo
				// reads ',' as a thousands separator and '.' as the decimal point whatever the
				// thread culture, and that it skips the leading blank.
				Assert.Equal(1001.5, original.convertTo(0d, " 1,001.5"));
			} finally { System.Threading.Thread.CurrentThread.CurrentCulture = culture; }

			var same = new to_csv_diff();
			Assert.True(same.compareCsv(read_back(table("Lamelle")), original));
			Assert.Empty(same.getErrors());

			var diff = new to_csv_diff();
			Assert.False(diff.compareCsv(read_back(table("Lamelle; Al")), original));
			// The one error names the column index and header, quotes the second table's value as
			// expected and the first table's value as got.
			var error = Assert.Single(diff.getErrors());
			Assert.Contains("Col 1 (text)", error);
			Assert.Contains("expected 'Lamelle' got 'Lamelle; Al'", error);

			var empty = new to_csv_writer_buf(';', '"');
			empty.addColumn("id", true); empty.addColumn("text"); empty.newRow();
			// The column added with true is left out of the text, so only the quoted "text" header
			// and the line break remain.
			Assert.Equal("\"text\"" + Environment.NewLine, empty.ToString());
			Assert.True(new to_csv_diff().compareCsv(read_back(empty), read_back(empty)));
			var fi = new FileInfo(Path.GetTempFileName());
			// An unknown charset name is reported as an ArgumentException or a subclass of it.
			Assert.ThrowsAny<ArgumentException>(() => empty.writeToFile(fi, "no-such-charset"));
			fi.Delete();
		}
	}
}
