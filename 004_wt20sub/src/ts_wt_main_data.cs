using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using ns_clarion;
using ns_mat_classes;
using ns_tools;

namespace ns_wt20
{
	/// <summary>
	/// Main module of WT20: the user context, the master data from the database (or its JSON copies in local mode),
	/// the global texts and the program's default values.
	/// </summary>
	public static partial class ts_wt_main
	{
		// ----- user context -----

		/// <summary> the clerk who works with the program </summary>
		public static to_sachbearbeiter sachbearbeiter = new to_sachbearbeiter();
		/// <summary> the user's settings (program ini "settings"), set by the start </summary>
		public static to_settings settings;
		/// <summary> the limits of the calculations (program ini "wt_calc_options"), set by the start </summary>
		public static to_wt_calc_options wt_calc_options;
		/// <summary> the program key: no code loads one, so it stays the default, which allows no extras </summary>
		public static to_program_key program_key = new to_program_key();
		/// <summary> the print variables ($name) </summary>
		public static to_stringvars textvars = new to_stringvars();

		// ----- master data -----

		public static List<to_medium> l_medium = new List<to_medium>();
		public static List<to_material> l_material = new List<to_material>();
		public static List<to_kernrohr> l_kernrohr = new List<to_kernrohr>();
		public static List<to_lamelle> l_lamelle = new List<to_lamelle>();
		public static List<to_dbt_collector> l_sammler = new List<to_dbt_collector>();
		public static List<to_fitting> l_fitting = new List<to_fitting>();
		public static List<to_fitting_kind> l_fitting_kind = new List<to_fitting_kind>();
		public static List<to_coating> l_coating = new List<to_coating>();
		public static List<to_fouling> l_fouling_innen = new List<to_fouling>();
		public static List<to_fouling> l_fouling_außen = new List<to_fouling>();
		public static List<to_wrg_schema> l_wrg_schema = new List<to_wrg_schema>();
		public static List<to_artikel> l_artikel = new List<to_artikel>();
		static List<to_dbt_string> l_strings = new List<to_dbt_string>();
		static List<to_snippet> l_snippet = new List<to_snippet>();

		public static to_material mat_Cu, mat_Al, mat_FeZn;
		public static to_medium med_wasser;
		/// <summary> "keine Beschichtung": the coating without key, or an empty one </summary>
		public static to_coating coating_none = new to_coating() { name = "ohne" };

		/// <summary> the user's own core tube and fin ("* Sonderform"; program ini rohr_custom, lam_custom, rr_custom) </summary>
		public static to_kernrohr default_custom_rohr = new to_kernrohr() { key = "custom", name = "Sonderform" };
		public static to_lamelle default_custom_lamelle = new to_lamelle() { key = "custom", name = "Sonderform" };
		/// <summary> the geometry that new heat exchangers get (program ini geo_default) </summary>
		public static to_geo_wt5 geo_default;

		// ----- texts from q_strings -----

		public static string s_rr_choice = "", s_lam_abst_global = "", s_auto_lam_global = "";

		// ----- defaults -----

		/// <summary> spacings of cover plate, header, and two headers in length and depth: the program's values (_def) and the first ones of a fixed option (_def0) </summary>
		public static Dim abst_abdeck_def = 20.0 * Dim.mm, abst_abdeck_def0 = 20.0 * Dim.mm;
		public static Dim abst_sam_def = 25.0 * Dim.mm, abst_sam_def0 = 25.0 * Dim.mm;
		public static Dim abst_2sam_l_def = 50.0 * Dim.mm, abst_2sam_l_def0 = 50.0 * Dim.mm;
		public static Dim abst_2sam_t_def = 50.0 * Dim.mm, abst_2sam_t_def0 = 50.0 * Dim.mm;
		/// <summary> the greatest depth of a staggered / in-line tube bundle for which the VDI relations hold </summary>
		public static Dim vdi_max_versetzt = 450.0 * Dim.mm, vdi_max_fluchtend = 300.0 * Dim.mm;
		/// <summary> how far the fins stand over the outer tube rows, at each side of the depth </summary>
		public static Dim überstand_standard = 5.0 * Dim.mm;
		/// <summary> value added tax </summary>
		public static Dim MwSt = (Dim)0.19;

		// ----- loading -----

		/// <summary>
		/// Loads the functions and tables of the calculations and the master data: from the database, or, without a
		/// driver or connection, from the JSON copies that an earlier run with the database wrote.
		/// </summary>
		public static void load_master_data()
		{
			ts_matdb.init_db();
			ts_matdb.load_global_tables_and_functions();
			ts_mat_functions.init_functions();

			l_medium = ts_matdb.create_dbt_cache<to_medium>().cache;
			l_material = ts_matdb.create_dbt_cache<to_material>().cache;
			l_kernrohr = ts_matdb.create_dbt_cache<to_kernrohr>().cache;
			l_lamelle = ts_matdb.create_dbt_cache<to_lamelle>().cache;
			l_sammler = ts_matdb.create_dbt_cache<to_dbt_collector>().cache;
			l_fitting = ts_matdb.create_dbt_cache<to_fitting>().cache;
			l_fitting_kind = ts_matdb.create_dbt_cache<to_fitting_kind>().cache;
			l_coating = ts_matdb.create_dbt_cache<to_coating>().cache;
			var l_fouling = ts_matdb.create_dbt_cache<to_fouling>().cache;
			l_fouling_innen = l_fouling.Where(x => x.innen).ToList();
			l_fouling_außen = l_fouling.Where(x => !x.innen).ToList();
			l_wrg_schema = ts_matdb.create_dbt_cache<to_wrg_schema>().cache;
			l_artikel = ts_matdb.create_dbt_cache<to_artikel>().cache;
			l_strings = ts_matdb.create_dbt_cache<to_dbt_string>().cache;
			l_snippet = ts_matdb.create_dbt_cache<to_snippet>().cache;

			mat_Cu = get_mat(to_material.mat_cu_key, null);
			mat_Al = get_mat(to_material.mat_al_key, null);
			mat_FeZn = get_mat(to_material.mat_fezn_key, null);
			med_wasser = get_med(to_medium.med_wasser_key);
			coating_none = l_coating.FirstOrDefault(x => string.IsNullOrEmpty(x.key)) ?? coating_none;
			to_lamelle.lamelle_default = to_lamelle.lamelle_default ?? l_lamelle.FirstOrDefault()?.clone();

			s_rr_choice = get_global_string("rr", "");
			s_lam_abst_global = get_global_string("lam_abst", "");
			s_auto_lam_global = get_global_string("auto_lam", "");
			to_db_.f_id_access = artikel_access;
		}

		// ----- look-ups -----

		/// <summary> the material with this key, or def </summary>
		public static to_material get_mat(string key, to_material def)
		{
			return l_material.FirstOrDefault(x => x.key == key) ?? def;
		}

		/// <summary> the material with this key of the old programs (zwtkey, else key), or def </summary>
		public static to_material get_mat_zwt(string zwtkey, to_material def)
		{
			if (string.IsNullOrWhiteSpace(zwtkey))
				return def;
			return l_material.FirstOrDefault(x => x.zwtkey == zwtkey) ?? get_mat(zwtkey, def);
		}

		/// <summary> the medium with this key or name; null if there is none </summary>
		public static to_medium get_med(string name)
		{
			return l_medium.FirstOrDefault(x => x.key == name) ?? l_medium.FirstOrDefault(x => x.name == name);
		}

		/// <summary> the price of an article (table artikel); 0 if it is unknown </summary>
		public static Dim get_artikel_preis(int art_nr)
		{
			return l_artikel.FirstOrDefault(x => x.art_nr == art_nr)?.price ?? 0.0 * Dim.currency;
		}

		/// <summary> to_db_.f_id_access: price or description of an article number that a record names </summary>
		static object artikel_access(string art_id, string calculated_field)
		{
			if (!int.TryParse(art_id, out int nr))
				return null;
			var art = l_artikel.FirstOrDefault(x => x.art_nr == nr);
			if (art == null)
				return null;
			return calculated_field.Contains("price") ? (object)art.price : art.name;
		}

		/// <summary> a text of the table q_strings by its key; def if there is none </summary>
		public static string get_global_string(string name, string def)
		{
			return l_strings.FirstOrDefault(x => x.key == name)?.content ?? def;
		}

		/// <summary> a text snippet by its name; "" if there is none </summary>
		public static string get_snippet(string name)
		{
			return l_snippet.FirstOrDefault(x => x.name == name)?.content ?? "";
		}

		public static string get_pgm_version()
		{
			return Assembly.GetExecutingAssembly().GetName().Version.ToString();
		}

		/// <summary> the print variables of the clerk </summary>
		public static void update_sabe_vars()
		{
			textvars.set("Sachbearbeiter", sachbearbeiter.name);
			textvars.set("SB_Telefon", sachbearbeiter.tel);
			textvars.set("SB_Email", sachbearbeiter.email?.Replace("@", "@@"));
		}

		// ----- dictionaries -----

		/// <summary> a value for a CSV line: numbers with the decimal separator of the settings, texts in quotes </summary>
		public static string as_csv(object value)
		{
			switch (value)
			{
				case null: return "";
				case string s: return ts_tools.add_quotes(s);
				case bool b: return b ? "1" : "0";
				case DateTime dt: return dt.ToString(settings?.date_format ?? "yyyy-MM-dd", CultureInfo.InvariantCulture);
				case IFormattable f when !(value is Enum):
					return f.ToString(null, CultureInfo.InvariantCulture).Replace(".", settings?.decimal_separator ?? ".");
				default: return ts_tools.add_quotes(Convert.ToString(value, CultureInfo.InvariantCulture));
			}
		}

		/// <summary> the CSV lines "key" separator value of a dictionary; sub-dictionaries with their key as prefix </summary>
		public static List<string> dump_dict(string prefix, Dictionary<string, object> d)
		{
			var res = new List<string>();
			foreach (var kv in d)
			{
				var key = string.IsNullOrEmpty(prefix) ? kv.Key : prefix + "." + kv.Key;
				if (kv.Value is Dictionary<string, object> sub)
					res.AddRange(dump_dict(key, sub));
				else if (kv.Value != null)
					res.Add(ts_tools.add_quotes(key) + (settings?.field_separator ?? ";") + as_csv(kv.Value));
			}
			return res;
		}

		/// <summary> what differs between two dictionaries: one line for each key that is new, gone or changed </summary>
		public static List<string> diff_dict(string prefix, Dictionary<string, object> d1, Dictionary<string, object> d2)
		{
			var res = new List<string>();
			foreach (var key in d1.Keys.Union(d2.Keys))
			{
				var name = string.IsNullOrEmpty(prefix) ? key : prefix + "." + key;
				bool in1 = d1.TryGetValue(key, out var v1), in2 = d2.TryGetValue(key, out var v2);
				if (!in1)
					res.Add("+ " + name + " = " + fastJSON.JSON.ToJSON(v2));
				else if (!in2)
					res.Add("- " + name + " = " + fastJSON.JSON.ToJSON(v1));
				else if (v1 is Dictionary<string, object> s1 && v2 is Dictionary<string, object> s2)
					res.AddRange(diff_dict(name, s1, s2));
				else if (fastJSON.JSON.ToJSON(v1) != fastJSON.JSON.ToJSON(v2))
					res.Add("* " + name + ": " + fastJSON.JSON.ToJSON(v1) + " -> " + fastJSON.JSON.ToJSON(v2));
			}
			return res;
		}
	}
}
