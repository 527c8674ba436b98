/*
 * Tests against the MariaDB database for records and master data. They cover the store, list,
 * read, update and delete round trip of a process, and the master data loaded into ts_wt_main.
 * They also check that the unit texts of every record type parse, the water volume of a cooler
 * result, the dict round trip of a cooler input, and the defaults of a new heat exchanger. Shared
 * static state in ts_wt_main is loaded before use and mutated by several tests, so the class
 * shares the calc_globals collection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using ns_clarion;
using ns_mat_classes;
using ns_tools;
using ns_wt20;
using Xunit;

namespace wt20_tests
{
	/// <summary> the records of the program (ns_clarion) and its master data (ts_wt_main), against db/hwtdb.sql in the MariaDB of .ci/run </summary>
	[Collection(calc_globals.name)]
	public class wt20_data_tests
	{
		[Fact]
		public void process_is_stored_found_by_the_clerk_prefix_read_back_updated_and_deleted()
		{
			using (var con = db_tests.open())
			{
				to_kun kun = null;
				to_ans ans = null;
				to_snippet snip = null;
				// A callback returning true ends the walk at the first match, so these take one
				// record each; customer 10001, its contact and the snippet must exist in the
				// loaded database, or kun is null and the next lookup throws.
				to_kun.static_prop.step_rec<to_kun>(con, r => { kun = r; return true; }, "`kdnr`=10001");
				to_ans.static_prop.step_rec<to_ans>(con, r => { ans = r; return true; }, "`kdnr`=" + kun.KDNR_INT);
				to_snippet.static_prop.step_rec<to_snippet>(con, r => { snip = r; return true; }, "`name`='std_anschreiben'");

				// A random six-hex-digit suffix keeps repeated runs from matching each other's
				// processes, so the prefix filter below must find exactly this one record.
				var prefix = "T" + Guid.NewGuid().ToString("N").Substring(0, 6);
				var v = new to_vorgang { name = prefix + "-001", kundenprojekt = "Halle 3", anschreiben = snip.content, anrede = "Sehr geehrter Herr Petersen,",
					sachbearbeiter = "MM", angelegt = DateTime.Today, angebotsdatum = DateTime.Today.AddDays(1) };
				v.kunde_obj = kun;
				v.ans_obj = ans;
				v.insert(con);

				// the filter of the process list (sub_vorgang_select.prefix)
				var found = new List<int>();
				// Returning false keeps stepping so every match is collected. For prefix "Tab12cd"
				// the filter compares LEFT(`name`, 7) of "Tab12cd-001" with 'Tab12cd', using the
				// collation of ts_db_tools.
				to_vorgang.static_prop.step_rec<to_vorgang>(con, r => { found.Add(r.id); return false; },
					"LEFT(`name`, " + prefix.Length + ")=" + prefix.quote_sql_string() + " " + ts_db_tools.collate);
				Assert.Equal(new[] { v.id }, found);

				var back = (to_vorgang)to_vorgang.static_prop.get_rec(con, v.id);
				// Comparing as_dict covers every stored field at once; the linked customer and
				// contact must come back as objects carrying the names of the seed data.
				Assert.Equal(v.as_dict(), back.as_dict());
				Assert.Equal("Lüftungsbau Nord GmbH", back.kunde_obj.NAME);
				Assert.Equal("Jens Petersen", back.ans_obj.NAME);
				Assert.StartsWith("$anrede,\n\nvielen Dank", back.anschreiben);

				back.kundenprojekt = "Halle 4";
				back.update(con);
				Assert.Equal("Halle 4", ((to_vorgang)to_vorgang.static_prop.get_rec(con, v.id)).kundenprojekt);

				back.delete(con);
				// After delete no record matches the id, so step_rec never calls back and returns
				// false.
				Assert.False(to_vorgang.static_prop.step_rec<to_vorgang>(con, r => true, "`id`=" + v.id));
			}
		}

		/// <summary>
		/// Runs once per source of the master data; the values checked are those of the seed
		/// database.
		/// </summary>
		static void check_master_data()
		{
			ts_wt_main.load_master_data();
			var t20 = Dim_tools.celsius(20);
			Assert.Equal(998.2, ts_wt_main.get_med("Wasser").f_dichte_fl(t20, 0).undim("kg/m3"), 1);
			Assert.Same(ts_wt_main.med_wasser, ts_wt_main.get_med("Wasser"));
			Assert.Equal("Cu", ts_wt_main.mat_Cu.key);
			// An unknown material key yields the fallback passed in, not null.
			Assert.Same(ts_wt_main.mat_Al, ts_wt_main.get_mat("Unobtainium", ts_wt_main.mat_Al));
			var cu12 = ts_wt_main.l_kernrohr.Single(r => r.key == "Cu12");
			Assert.Equal(12.25, cu12.adia.undim("mm"), 6);
			Assert.True(cu12.idia < cu12.adia);
			Assert.Contains(ts_wt_main.l_lamelle, l => l.rohr_key == cu12.rohr_key);
			Assert.Equal(30, ts_wt_main.l_lamelle.Single(l => l.key == "L30x26").raster_h.undim("mm"), 6);
			Assert.Equal("", ts_wt_main.coating_none.key);
			Assert.StartsWith("$anrede,\n\nvielen Dank", ts_wt_main.get_snippet("std_anschreiben"));
			Assert.NotEqual("", ts_wt_main.s_rr_choice);
			Assert.Equal("Sehr geehrter Herr", ts_wt_main.get_global_string("anrede_male", ""));
			Assert.Equal("-", ts_wt_main.get_global_string("no such string", "-"));
		}

		[Fact]
		public void master_data_come_from_the_database_then_from_its_json_copies()
		{
			// The clearing step empties l_kernrohr between the passes, so the second pass cannot
			// succeed on tubes left from the first.
			hwtdb_tests.database_then_json_copies(check_master_data, () => ts_wt_main.l_kernrohr.Clear());
		}

		/// <summary> the types of an assembly that load without WPF </summary>
		static IEnumerable<Type> types(Assembly a)
		{
			// GetTypes throws when some types cannot load; the exception's Types holds null for
			// those, so the loadable rest are still checked.
			try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null); }
		}

		/// <summary> the unit texts of the tables (frm_dbt shows and exports them through to_calc.s2rx) </summary>
		[Fact]
		public void every_dim_text_of_the_records_parses()
		{
			// DeclaredOnly takes only a static_prop declared on the type itself, so a type that
			// merely inherits one is not listed again under its own name.
			var l_dim = (from t in types(typeof(to_vorgang).Assembly).Where(t => t.Namespace == "ns_clarion").Concat(types(typeof(to_medium).Assembly))
				let p = t.GetField("static_prop", BindingFlags.Public | BindingFlags.Static | BindingFlags.DeclaredOnly)?.GetValue(null) as to_db_prop
				where p != null
				from kv in p.l_field_prop
				where kv.Value.ContainsKey(to_db_prop.fd_dim)
				select (t.Name + "." + kv.Key, (string)kv.Value[to_db_prop.fd_dim])).ToList();
			// Guards against an empty list, on which Assert.All would pass without checking
			// anything.
			Assert.Contains(("to_fouling.widerstand", "m2*K/W"), l_dim);
			Assert.All(l_dim, x => to_calc.s2rx(x.Item2));
		}

		[Fact]
		public void cooler_result_volume_is_the_water_content_of_its_tubes()
		{
			var r = new to_kuehler_result_tw2 { LB = 1 * Dim.m, HB = 0.6 * Dim.m, raster_h = 30 * Dim.mm, RR = 2, rohr_obj = new to_kernrohr { adia_h_org = 12 * Dim.mm, wandst_org = 0.35 * Dim.mm } };
			// HB 600 mm over a raster of 30 mm gives 20 tubes per row, times RR 2 is 40 tubes of
			// length LB 1 m; the inner diameter is 12 − 2·0.35 = 11.3 mm, so the volume is
			// 40·π/4·0.0113² ≈ 0.00401 m3.
			Assert.Equal(40 * Math.PI / 4 * Math.Pow(11.3e-3, 2), Dim_tools.dim2r(r.inhalt / Dim.m3), 9);
		}

		[Fact]
		public void cooler_input_of_sub_wt_keeps_medium_and_materials_through_its_file()
		{
			db_tests.use_database();
			ts_wt_main.load_master_data();
			var data = new to_kuehler_input { medium = ts_wt_main.get_med("Antifrogen L"), rohr_mat = ts_wt_main.mat_Cu, lam_mat = ts_wt_main.mat_Al };
			var back = new to_kuehler_input();
			// The dict goes through JSON text and back, so Assert.Same proves extract_dict maps
			// the medium and materials to the loaded master instances rather than building new
			// ones.
			back.extract_dict((Dictionary<string, object>)fastJSON.JSON.Parse(fastJSON.JSON.ToJSON(data.as_dict())));
			Assert.Same(data.medium, back.medium);
			Assert.Same(data.rohr_mat, back.rohr_mat);
			Assert.Same(data.lam_mat, back.lam_mat);
		}

		[Fact]
		public void a_new_heat_exchanger_finds_its_tube_fin_header_and_connection_in_the_database()
		{
			db_tests.use_database();
			ts_wt_main.load_master_data();
			ts_wt_main.wt_calc_options = ts_wt_main.wt_calc_options ?? new to_wt_calc_options();  // as the start sets them
			// A new geometry takes its tube, fin, header key and connection type from the master
			// lists loaded above.
			var geo = new to_geo_wt5();
			Assert.Contains(geo.rohr_obj, ts_wt_main.l_kernrohr);
			Assert.True(geo.rohr_idia > 0 * Dim.mm);
			Assert.Contains(geo.lamelle_obj, ts_wt_main.l_lamelle);
			Assert.Equal(geo.rohr_obj.rohr_key, geo.lamelle_obj.rohr_key);
			// Single throws unless exactly one header carries the geometry's key.
			var sam = ts_wt_main.l_sammler.Single(s => s.key == geo.sammler_key);
			Assert.Contains(ts_wt_main.l_fitting_kind, k => k.key == geo.ansch_typ);
			// the header list of sub_wt5 (update_cmb_sam_dia) holds the headers with a fitting of the connection type
			Assert.Contains(ts_wt_main.l_fitting, f => f.kind_key == geo.ansch_typ && (f.diameter_insert - sam.diameter).abs() < 1 * Dim.mm);
			// a copy (Clone) keeps the size and materials of its source
			geo.LB = 1234 * Dim.mm;
			geo.lam_mat = ts_wt_main.mat_Cu;
			var copy = geo.Clone();
			Assert.Equal(1234 * Dim.mm, copy.LB);
			Assert.Same(ts_wt_main.mat_Cu, copy.lam_mat);
		}
	}
}
