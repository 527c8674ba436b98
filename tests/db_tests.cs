/*
 * Runs the record layer against a live database whose ODBC connection string comes from
 * WT20_DB_CONSTR. open connects and creates the to_fragments_ table, add inserts one record, and
 * count walks the records that match a condition. The tests cover insert, read, update and delete
 * with revision checks and a rolled-back transaction. They also cover long text split over
 * fragment records, and to_local_dbt_cache, which reads the database, writes a JSON file and can
 * later read that file alone.
 */
using System;
using System.Data;
using System.Data.Odbc;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using ns_mat_classes;
using ns_tools;
using Xunit;

namespace wt20_tests
{
	/// <summary> records against the MariaDB that .ci/run starts; it exports the ODBC connection string </summary>
	public class db_tests
	{
		/// <summary>
		/// All tests share the static table description of to_fragments_.
		/// </summary>
		static readonly to_db_prop p = to_fragments_.static_prop;

		internal static string constr()
		{
			var s = Environment.GetEnvironmentVariable("WT20_DB_CONSTR");
			Assert.False(string.IsNullOrEmpty(s), "WT20_DB_CONSTR is not set: run the tests through .ci/run, which starts MariaDB");
			return s;
		}

		/// <summary> points the program's database settings (ts_matdb) at the database of WT20_DB_CONSTR </summary>
		internal static void use_database()
		{
			// Splits "Driver={name};rest" into the driver name (group 1) and the remaining
			// connection settings (group 2), ignoring case and leading blanks.
			var m = Regex.Match(constr(), @"^\s*Driver=\{([^}]*)\};(.*)$", RegexOptions.IgnoreCase);
			Assert.True(m.Success, "WT20_DB_CONSTR starts with Driver={...};");
			ts_matdb.s_dbt_driver = m.Groups[1].Value;
			ts_matdb.constr = ts_matdb.get_constr(m.Groups[2].Value);
			ts_matdb.dbt_is_local = false;
			ts_matdb.connection = null;
		}

		internal static OdbcConnection open()
		{
			var con = new OdbcConnection(constr());
			con.open_con(p, false);
			p.create_dbt(con);
			return con;
		}

		static to_fragments_ add(OdbcConnection con, int ref_id, string contents, to_db_transaction t = null)
		{
			var rec = (to_fragments_)p.create_dbt_object();
			rec.ref_id = ref_id; rec.index = "key"; rec.contents = contents;
			Assert.True(rec.dirty);
			rec.insert(con, t);
			return rec;
		}

		static int count(OdbcConnection con, string condition)
		{
			int n = 0;
			// The callback returns false to carry on, so every matching record is counted.
			p.step_rec<to_fragments_>(con, r => { n++; return false; }, condition);
			return n;
		}

		[Fact]
		public void record_is_inserted_read_updated_and_deleted()
		{
			using (var con = open())
			{
				// The quote, backslash, semicolon and non-ASCII characters check that values are
				// escaped and encoded on the way through.
				var rec = add(con, 4711, "Lamelle 'Al' \\ 0,2 mm; Wärme €");
				Assert.True(rec.id > 0);
				// Inserting clears the dirty flag that was set while the fields were being filled.
				Assert.False(rec.dirty);
				var back = (to_fragments_)p.get_rec(con, rec.id, null);
				Assert.Equal(rec.as_dict(), back.as_dict());

				back.contents = "Rohr Cu";
				back.update(con);
				var again = (to_fragments_)p.get_rec(con, rec.id, null);
				// Each update raises the revision, here from 0 to 1.
				Assert.Equal(1, again.revision);
				Assert.Equal("Rohr Cu", again.contents);

				rec.contents = "stale";  // still at revision 0
				// rec still carries revision 0 while the row is at 1, so the update is refused and
				// the stored text stays unchanged.
				Assert.Throws<DBConcurrencyException>(() => rec.update(con));
				Assert.Equal("Rohr Cu", ((to_fragments_)p.get_rec(con, rec.id, null)).contents);

				again.delete(con);
				Assert.Equal(0, count(con, "`id` = " + rec.id));
				// Once the row is deleted, an update finds nothing to change and throws the same
				// exception.
				Assert.Throws<DBConcurrencyException>(() => back.update(con));

				var t = new to_db_transaction(con);
				var undone = add(con, 4711, "zurückgerollt", t);
				t.transaction.Rollback();
				// The id given at insert stays on the object, but after the rollback no row has
				// it.
				Assert.Equal(0, count(con, "`id` = " + undone.id));
			}
		}

		[Fact]
		public void long_text_is_written_and_read_back_across_fragments()
		{
			using (var con = open())
			{
				int ref_id = 4712;
				// Each line is 22 characters long, so the text is longer than twice fragment_size
				// and is expected to take three fragment records.
				string text = string.Concat(Enumerable.Range(0, 2 * to_db_prop.fragment_size / 20 + 100).Select(i => $"Zeile {i,6}: Wärme €\n"));
				p.write_long(con, ref_id, "long", text);
				Assert.Equal(3, count(con, "`ref_id` = " + ref_id));
				int n = 0;
				// Returning true stops the walk after the first record, and step_rec then returns
				// true.
				Assert.True(p.step_rec<to_fragments_>(con, r => ++n > 0, "`ref_id` = " + ref_id));
				Assert.Equal(1, n);
				Assert.Equal(text, p.read_long(con, (uint)ref_id, "long"));

				p.write_long(con, ref_id, "long", "kurz");
				// A shorter text replaces the longer one, and no leftover fragment is read back.
				Assert.Equal("kurz", p.read_long(con, (uint)ref_id, "long"));
				p.delete_long(con, ref_id);
				Assert.Equal("", p.read_long(con, (uint)ref_id, "long"));
			}
		}

		[Fact]
		public void table_cache_reads_the_database_then_its_json_file_without_connection()
		{
			// A fresh folder for each run keeps a cache file from another run out of the way.
			var dir = Path.Combine(Path.GetTempPath(), "wt20_cache_" + Guid.NewGuid().ToString("N"));
			var file = Path.Combine(dir, to_fragments_.n_dbt + ".json");
			using (var con = open())
			{
				var rec = add(con, 4713, "im Cache");
				try
				{
					var from_db = new to_local_dbt_cache<to_fragments_>(constr(), file).cache;
					Assert.Contains(from_db, r => r.id == rec.id && r.contents == "im Cache");
					// An empty connection string makes the cache read only the file, which the
					// first construction must have written.
					var from_file = new to_local_dbt_cache<to_fragments_>("", file).cache;
					Assert.Equal(from_db.Select(r => r.as_dict()), from_file.Select(r => r.as_dict()));
					Assert.All(from_file, r => Assert.False(r.dirty));

					// A wrong password fails with an ODBC error rather than falling back to the
					// file.
					Assert.ThrowsAny<OdbcException>(() => new to_local_dbt_cache<to_fragments_>(constr().Replace("PWD=", "PWD=x"), file));
					// Without a connection string and without the file, construction fails.
					Assert.Throws<FileNotFoundException>(() => new to_local_dbt_cache<to_fragments_>("", Path.Combine(dir, "none.json")));
				}
				finally
				{
					// The record and the folder are removed even when an assertion fails.
					rec.delete(con);
					Directory.Delete(dir, true);
				}
			}
		}
	}
}
