using System;
using System.Collections.Generic;
using System.Linq;
using fastJSON;
using ns_clarion;
using ns_mat_classes;
using ns_tools;
using Xunit;

namespace wt20_tests
{
	/// <summary>
	/// the WRG schemas of db/hwtdb.sql (table wrg_schema) read through their record: the installation drawings that the size
	/// dialog frm_mass1 loads by name, and the heat-recovery loop that a "Wärmerückgewinnung" position simulates
	/// </summary>
	[Collection(calc_globals.name)]
	public class wrg_schema_tests
	{
		static List<to_wrg_schema> read_schemas()
		{
			var l = new List<to_wrg_schema>();
			using (var con = db_tests.open())
				to_wrg_schema.static_prop.step_rec<to_wrg_schema>(con, r => { l.Add(r); return false; });
			return l;
		}

		/// <summary> the elements of a schema as sub_wrg.get_data stores them: a list of { kind, content, src_* } </summary>
		static List<Dictionary<string, object>> layout(to_wrg_schema s) =>
			((List<object>)JSON.Parse(s.layout_json)).Cast<Dictionary<string, object>>().ToList();

		static string id(Dictionary<string, object> el) => (string)((Dictionary<string, object>)el["content"])["id"];

		[Fact]
		public void installation_schemas_have_an_input_field_in_mm_for_each_size_the_size_dialog_reads()
		{
			var l = read_schemas();
			// frm_mass1.get_data reads these ids (the abst_* ones where present); signal_value_changed throws on any other id
			var d_ids = new Dictionary<string, string> {
				{ "Einbau Kanaleinbau", "HB LB RL RO RR RU" },
				{ "Einbau Bundkragen", "HB LB RL RO RR RU" },
				{ "Einbau Kammergehäuse", "HG LG RL RO RR RU abst_abdeck_sam abst_sam_rah" },
				{ "Einbau Geräteeinbau", "HG LG RL RO RR RU" },
			};
			foreach (var it in d_ids)
			{
				var s = l.Single(x => x.name == it.Key);
				var l_el = layout(s);
				Assert.All(l_el, el => Assert.Equal("edit_dim2", el["kind"]));
				Assert.Equal(it.Value, string.Join(" ", l_el.Select(id).OrderBy(x => x, StringComparer.Ordinal)));
				foreach (var c in l_el.Select(el => (Dictionary<string, object>)el["content"]))
				{
					Assert.Equal(40, Dim_tools.redim(40, (string)c["s_dim"]).undim("mm"), 9);
					Assert.True(Convert.ToDouble(c["w"]) > 0 && Convert.ToDouble(c["h"]) > 0, it.Key + ": field " + c["id"] + " has no size");
				}
				Assert.StartsWith("<svg", s.svg_content);
			}
		}

		static Dim eval(string formula, Dictionary<string, Dim> vars)
		{
			// the variables as sub_wrg.to_el_head.eval gives them to the formula: "element id.variable", no parameters
			var tc = new to_calc();
			foreach (var v in vars)
			{
				Func<Dim> f = () => v.Value;
				var sig = new to_function_signature { name = v.Key, nr_par = 0, f = f };
				tc.local_function_dict[sig] = sig;
			}
			return to_calc.s2expr<Func<Dim>>(0, formula, tc)();
		}

		[Fact]
		public void heat_recovery_loop_stops_when_both_coils_move_the_same_heat_or_after_50_steps()
		{
			var s = read_schemas().Single(x => x.name == "WRG Kreislaufverbund");
			Assert.Equal(1, s.usage.s2i());
			Assert.True(s.active);
			Func<int, double, double, bool> stop = (steps, q_a, q_z) => !eval(s.terminate, new Dictionary<string, Dim> {
				{ "main.nr_steps_calculated", (Dim)steps }, { "WTA.leistung", q_a * Dim.kW }, { "WTZ.leistung", q_z * Dim.kW } }).is_zero();
			Assert.False(stop(3, 20, 18));
			Assert.True(stop(3, 20, 20.05));
			Assert.True(stop(50, 20, 18));
			Assert.True(stop(1, 0, 0));     // both air inlets at one temperature: nothing to move

			// every connection points to another element; the standard operating points ("Standard einsetzen") name its air inlets
			var l_el = layout(s);
			foreach (var el in l_el)
				foreach (var src in el.Where(kv => kv.Key.StartsWith("src_")))
				{
					int i = Convert.ToInt32(src.Value);
					Assert.InRange(i, 0, l_el.Count - 1);
					Assert.NotSame(el, l_el[i]);
				}
			using (var con = db_tests.open())
			{
				to_dbt_string std = null;
				to_dbt_string.static_prop.step_rec<to_dbt_string>(con, r => { std = r; return true; }, "`key`='wrg-std 1'");
				foreach (Dictionary<string, object> point in ((Dictionary<string, object>)JSON.Parse(std.content)).Values)
					foreach (var key in point.Keys)
						Assert.Equal("luft_ein", l_el.Single(el => id(el) == key.Split('.')[0])["kind"]);
			}
		}
	}
}
