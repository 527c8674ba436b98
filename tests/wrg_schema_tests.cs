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
				// an ordinal sort puts the upper-case ids before "abst_", in the order the
				// expected strings are written
				Assert.Equal(it.Value, string.Join(" ", l_el.Select(id).OrderBy(x => x, StringComparer.Ordinal)));
				foreach (var c in l_el.Select(el => (Dictionary<string, object>)el["content"]))
				{
					// 40 in the unit of the field must stay 40 mm, so every field edits in mm
					Assert.Equal(40, Dim_tools.redim(40, (string)c["s_dim"]).undim("mm"), 9);
					// Convert because the parser gives whole numbers as long and others as double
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
				// each iteration captures its own v, so every function returns the value of its
				// own key
				Func<Dim> f = () => v.Value;
				var sig = new to_function_signature { name = v.Key, nr_par = 0, f = f };
				tc.local_function_dict[sig] = sig;
			}
			return to_calc.s2expr<Func<Dim>>(0, formula, tc)();
		}

		[Fact]
		public void heat_recovery_loop_stops_when_the_shown_recovery_ratio_settles_after_3_steps_or_after_50_steps()
		{
			var s = read_schemas().Single(x => x.name == "WRG Kreislaufverbund");
			Assert.Equal(1, s.usage.s2i());
			Assert.True(s.active);
			// after a step the recovery ratio PHI shows the step before (it computes before the coils act), the supply air
			// ZTLA the step just done; outside air 5 °C, exhaust air 25 °C (EN 308)
			Func<int, double, double, bool> stop = (steps, phi_shown, t_zuluft) => !eval(s.terminate, new Dictionary<string, Dim> {
				{ "main.nr_steps_calculated", (Dim)steps }, { "PHI.value", (Dim)phi_shown }, { "ZTLA.src_xluft__temp", Dim_tools.celsius(t_zuluft) },
				{ "ZTLE.temp", Dim_tools.celsius(5) }, { "ATLE.temp", Dim_tools.celsius(25) } }).is_zero();
			Assert.False(stop(1, 0, 16));        // first step from the idle loop: PHI shows 0 %, the next step 55 %
			Assert.False(stop(1, 0.45, 14));     // nor on the first steps when the ratio holds (Schätzen fits 3 values and more)
			Assert.False(stop(3, 0.46, 14.3));   // 46 % shown, 46.5 % next
			// the supply air gives (14.3 − 5) / (25 − 5) = 0.465, which equals the shown PHI
			Assert.True(stop(3, 0.465, 14.3));   // settled
			// after 50 steps the loop stops whatever the ratio shows
			Assert.True(stop(50, 0.46, 14.3));

			// every connection points to another element; the standard operating points ("Standard einsetzen") name its air inlets
			var l_el = layout(s);
			foreach (var el in l_el)
				foreach (var src in el.Where(kv => kv.Key.StartsWith("src_")))
				{
					// a src_* value is the index of another element in the layout list
					int i = Convert.ToInt32(src.Value);
					Assert.InRange(i, 0, l_el.Count - 1);
					Assert.NotSame(el, l_el[i]);
				}
			using (var con = db_tests.open())
			{
				to_dbt_string std = null;
				// returning true stops at the first matching row
				to_dbt_string.static_prop.step_rec<to_dbt_string>(con, r => { std = r; return true; }, "`key`='wrg-std 1'");
				foreach (Dictionary<string, object> point in ((Dictionary<string, object>)JSON.Parse(std.content)).Values)
					foreach (var key in point.Keys)
						Assert.Equal("luft_ein", l_el.Single(el => id(el) == key.Split('.')[0])["kind"]);
			}
		}
	}
}
