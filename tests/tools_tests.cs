/*
 * checks helpers of ts_tools: its self test, encrypted file text under two ciphers, recalculation
 * of dependents in to_calc_dep, integer range sets, and JSON with Dims. The cipher test swaps the
 * static crypt_crypt and restores it in finally, so later tests see the saved cipher.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ns_tools;
using Xunit;

namespace wt20_tests
{
	public class tools_tests
	{
		[Fact]
		public void tools_self_test_passes()
		{
			ts_tools.self_test();
		}

		[Fact]
		public void files_are_written_and_read_under_each_cipher()
		{
			string file = Path.GetTempFileName();
			var saved = ts_tools.crypt_crypt;
			try {
				foreach (var crypt in new[] { ts_tools.crypt_AES, ts_tools.crypt_Rijndael }) {
					ts_tools.crypt_crypt = crypt;
					ts_tools.file_write_all_text(file, "Wärmetauscher äöü", true);
					// the file holds no plain text, and reading without the flag still returns the
					// text.
					Assert.DoesNotContain("Wärme", File.ReadAllText(file));
					Assert.Equal("Wärmetauscher äöü", ts_tools.file_read_all_text(file, true));
					Assert.Equal("Wärmetauscher äöü", ts_tools.file_read_all_text(file));
				}
				ts_tools.file_write_all_text(file, "plain", false);
				Assert.Equal("plain", File.ReadAllText(file));
				// plain text read as encrypted throws.
				Assert.Throws<Exception>(() => ts_tools.file_read_all_text(file, true));
			} finally {
				ts_tools.crypt_crypt = saved;
				File.Delete(file);
			}
		}

		[Fact]
		public void dependents_of_every_changed_source_are_recalculated()
		{
			var l_done = new List<string>();
			var dep = new to_calc_dep();
			dep.Add("b:a", () => l_done.Add("b"));
			dep.Add("c:b", () => l_done.Add("c"));
			dep.Add("e:d", () => l_done.Add("e"));
			// a reaches b and then c through "c:b", d reaches e; l_done is sorted because the
			// order is not part of the check.
			dep.calc("a,d");
			l_done.Sort();
			Assert.Equal(new List<string> { "b", "c", "e" }, l_done);
		}

		[Fact]
		public void range_sets_are_read_intersected_and_queried()
		{
			var set = new to_range_set_s32();
			set.AddRange("1..6;8;10");
			Assert.True(set.Contains(5) && set.Contains(8) && !set.Contains(7));
			Assert.Equal(10, set.max());
			var limit = new to_range_set_s32();
			limit.AddRange(4, 9);
			set.Intersection(limit);
			// intersecting 1..6;8;10 with 4..9 keeps 4..6 and 8.
			Assert.Equal("4..6;8", set.ToString());
			Assert.Equal(new List<int> { 5, 8 }, to_range_set_s32.from_string_unexcept("x;5;8..9").decompose_range_touch(1, 8, 1));
			Assert.Throws<FormatException>(() => new to_range_set_s32().AddRange("1..x"));
		}

		[Fact]
		public void json_parses_nested_documents_and_back()
		{
			var o = (Dictionary<string, object>)fastJSON.JSON.Parse("{\"a\": [1, 2.5, \"x\", true, null], \"b\": {\"c\": \"2026-01-01\"}}");
			var a = (List<object>)o["a"];
			Assert.Equal(new object[] { 1L, 2.5, "x", true, null }, a);
			Assert.Equal("2026-01-01", ((Dictionary<string, object>)o["b"])["c"]);
			Assert.Equal("{\"a\":[1,2.5,\"x\",true,null],\"b\":{\"c\":\"2026-01-01\"}}", fastJSON.JSON.ToJSON(o));
			var d = new Dictionary<string, object>();
			d.add_json_dim("length", Dim.inch, "mm");
			var back = (Dictionary<string, object>)ts_tools.parse_json_dim(fastJSON.JSON.ToNiceJSON(d));
			// an inch written in mm and parsed back is 25.4 mm.
			Assert.Equal(25.4, ((Dim)back["length"]).undim("mm"), 9);
		}
	}
}
