/*
 * checks to_db_reader over fragment rows in the test MariaDB. pages reads from the last record on
 * until a page answers other than end_of_batch, collecting the ids and each answer. The test
 * inserts twelve rows under one ref_id, reads them sorted by fragment forward and back, seeks,
 * steps, counts and checks membership, and deletes them before and after.
 */
using System.Collections.Generic;
using System.Linq;
using ns_tools;
using Xunit;

namespace wt20_tests
{
	/// <summary> to_db_reader pages over a table of the MariaDB that .ci/run starts (see db_tests) </summary>
	public class reader_tests
	{
		static readonly to_db_prop p = to_fragments_.static_prop;

		/// <summary> all pages of count rows from the start (reverse: from the end): the ids read and the answer of each page </summary>
		static (List<int> ids, List<tq_read_result> results) pages(to_db_reader<to_fragments_> rdr, int count, bool reverse)
		{
			var ids = new List<int>();
			var results = new List<tq_read_result>();
			to_fragments_ last = null;
			do
			{
				// the callback keeps each record as the start of the next page and returns false
				// to read on.
				results.Add(rdr.read(last, count, reverse, o => { last = (to_fragments_)o; ids.Add(last.id); return false; }));
			} while (results.Last() == tq_read_result.end_of_batch);
			return (ids, results);
		}

		[Fact]
		public void reader_pages_forward_and_back_in_sort_order()
		{
			const int ref_id = 4720;
			using (var con = db_tests.open())
			{
				p.delete_long(con, ref_id);
				try
				{
					var recs = new[] { 3, 1, 4, 1, 5, 9, 2, 6, 5, 3, 5, 8 }.Select(f =>
					{
						var r = (to_fragments_)p.create_dbt_object();
						r.ref_id = ref_id; r.index = "reader"; r.fragment = f; r.contents = "Teil " + f;
						r.insert(con);
						return r;
					}).ToList();
					var rdr = new to_db_reader<to_fragments_>(con, p) { filter = "self.`ref_id` = " + ref_id, page_size = 4 };
					rdr.set_sort(to_fragments_.cn_fragment);
					// equal fragments are ordered by id, the order the reader must give.
					var sorted = recs.OrderBy(r => r.fragment).ThenBy(r => r.id).Select(r => r.id).ToList();
					var eob = tq_read_result.end_of_batch;

					var fwd = pages(rdr, 4, false);  // pages end between equal fragments
					Assert.Equal(sorted, fwd.ids);
					// 12 rows in pages of 4 give two end_of_batch and a last full page that
					// answers end_of_file.
					Assert.Equal(new List<tq_read_result> { eob, eob, tq_read_result.end_of_file }, fwd.results);  // the last page is full
					var back = pages(rdr, 5, true);
					Assert.Equal(Enumerable.Reverse(sorted), back.ids);
					Assert.Equal(new List<tq_read_result> { eob, eob, tq_read_result.end_of_file }, back.results);

					object from = null;
					// with greater false the read starts at recs[4] itself, not after it.
					Assert.Equal(eob, rdr.read(recs[4], 1, false, o => { from = o; return false; }, greater: false));
					Assert.Equal(recs[4].id, ((to_fragments_)from).id);
					// a callback returning true stops the read with found_or_aborted.
					Assert.Equal(tq_read_result.found_or_aborted, rdr.read(null, -1, false, o => ((to_fragments_)o).fragment == 9));

					Assert.Equal(recs[5].id, rdr.step_forward(r => r.fragment == 9).id);
					Assert.Equal(recs[3].id, rdr.step_backward(r => r.fragment == 1).id);
					Assert.Null(rdr.step_forward(r => r.fragment == 7));

					rdr.set_sort("");
					Assert.Equal(recs.Select(r => r.id), pages(rdr, 5, false).ids);
					Assert.Equal(12, rdr.Count());
					Assert.Equal(ref_id.ToString(), recs[0].standard_name);
					Assert.True(rdr.contains(recs[0]));
					p.delete_rec(con, recs[0].id);
					Assert.False(rdr.contains(recs[0]));
				}
				finally
				{
					p.delete_long(con, ref_id);
				}
			}
		}
	}
}
