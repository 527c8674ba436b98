/*
 * Holds the value types that sub_wrg's elements pass around: an air state, a medium temperature, a
 * medium with its concentration, and a humidification parameter set. The air state derives
 * relative humidity and density from temperature, pressure and absolute humidity. The air state,
 * medium temperature and medium types publish their values through add_vars into a to_expand_dict
 * as getters, plus setters unless read_only. to_el_head gives every element a flat position in
 * frm.l_element, in which a split element's extra_ takes the slot right after it.
 */
using ns_clarion;
using ns_mat_classes;
using ns_tools;
using ns_wpf_ex;
using System;
using System.Collections.Generic;
using System.Data.Odbc;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using static ns_mat_classes.ts_mat_functions;
using static ns_tools.ts_ui_tools;

namespace ns_wt20
{
	public partial class sub_wrg : UserControl
	{
		/// <summary>
		/// Orders by src, then Befeuchtungsgrad, then Temp_Wasser, and hashes the same three
		/// fields. src must be set before comparing or hashing, because both methods call into it.
		/// </summary>
		public class to_Befeuchten_par
		{
			public to_xluft src;
			public double Befeuchtungsgrad;
			public Dim Temp_Wasser;

			public int CompareTo(to_Befeuchten_par b)
			{
				int d = src.CompareTo(b.src);
				if (d != 0) return d;

				d = Befeuchtungsgrad.CompareTo(b.Befeuchtungsgrad);
				if (d != 0) return d;

				d = Temp_Wasser.CompareTo(b.Temp_Wasser);
				return d;
			}

			public override int GetHashCode()
			{
				return ((((src.GetHashCode() * 2117564857) + Befeuchtungsgrad.GetHashCode()) * 2117564857) + Temp_Wasser.GetHashCode());
			}

			/// <summary>
			/// Two instances count as equal when CompareTo returns 0, so parameter sets with
			/// distinct but equally valued src objects match as dictionary keys.
			/// </summary>
			public static IEqualityComparer<to_Befeuchten_par> comparer = new to_equality_comparer<to_Befeuchten_par>((a , b) => a.CompareTo(b) == 0 , a => a.GetHashCode());
		}

		/// <summary>
		/// The defaults are 20 °C, 5.791 g/kg and 1013.25 hPa. Absolute humidity is kept as a plain
		/// double through dim2r, not as a Dim.
		/// </summary>
		public class to_xluft : ti_object
		{
			public Dim luft_temp = Dim_tools.celsius(20);
			public double luft_absfeu = Dim_tools.dim2r(5.791 * Dim.g / Dim.kg); 
			public Dim luft_druck = 1013.25 * Dim.hPa;
			public int object_id;

			public void init()
			{
				object_id = ts_tools.new_object_id();
			}

			public double luft_relfeu()
			{
				return ts_mat_functions.f_relfeuchte(luft_temp , luft_druck , luft_absfeu);
			}

			/// <summary>
			/// Only the three physical fields are copied. object_id is not copied.
			/// </summary>
			public to_xluft clone()
			{
				var x = ts_tools.create_object<to_xluft>();
				x.luft_temp = luft_temp;
				x.luft_absfeu = luft_absfeu;
				x.luft_druck = luft_druck;
				return x;
			}

			/// <summary>
			/// object_id takes no part in comparing or hashing, so a clone compares equal to its
			/// source.
			/// </summary>
			public int CompareTo(to_xluft b)
			{
				int d = luft_temp.CompareTo(b.luft_temp);
				if (d != 0) return d;

				d = luft_absfeu.CompareTo(b.luft_absfeu);
				if (d != 0) return d;

				d = luft_druck.CompareTo(b.luft_druck);
				return d;
			}

			public override int GetHashCode()
			{
				return ((((luft_temp.GetHashCode() * 2117564857) + luft_absfeu.GetHashCode()) * 2117564857) + luft_druck.GetHashCode());
			}

			/// <summary>
			/// Relative humidity and density are derived and never get a setter. A value written to
			/// absfeu is turned back into a plain double with dim2r.
			/// </summary>
			public void add_vars(to_expand_dict d , bool read_only)
			{
				d.add_dim(tq_expand_level.betrp , "Temperatur" , "temp" , () => luft_temp , "°C" , "0.#" , read_only ? null : (Dim x) => luft_temp = x);
				d.add_dim(tq_expand_level.betrp , "Absolute Feuchte" , "absfeu" , () => luft_absfeu , "g/kg" , "0.#" , read_only ? null : (Dim x) => luft_absfeu = x.dim2r());
				d.add_dim(tq_expand_level.betrp , "Relative Feuchte" , "relfeu" , () => luft_relfeu() , "%" , "0.#" , null);
				d.add_dim(tq_expand_level.betrp , "Luftdruck" , "druck" , () => luft_druck , "hPa" , "0.#" , read_only ? null : (Dim x) => luft_druck = x);
				d.add_dim(tq_expand_level.betrp , "Luftdichte" , "dichte" , () => f_luft_dichte(luft_temp , luft_druck , luft_relfeu()) , "kg/m3" , "0.##" , null);
			}

			public override string ToString()
			{
				return luft_temp.xformat_celsius("0.#") + ", " + luft_absfeu.xformat_dim(Dim.g / Dim.kg , "g/kg" , "0.#");
			}

		}

		public class to_xmed
		{
			public Dim med_temp = ns_tools.Dim_tools.celsius_0;

			public void add_vars(to_expand_dict d , bool read_only)
			{
				d.add_dim(tq_expand_level.betrp , "Temperatur" , "temp" , () => med_temp , "°C" , "0.#" , read_only ? null : (Dim x) => med_temp = x);
			}

			public override string ToString()
			{
				return med_temp.xformat_celsius("0.#");
			}
		}

		public class to_med_spec
		{
			private const string en_med = "med";
			private const string en_konz = "konz";

			/// <summary>
			/// A new spec means water at concentration 0.
			/// </summary>
			public to_medium med = ts_wt_main.med_wasser;
			public double konz = 0.0;

			public void add_vars(to_expand_dict d , bool read_only)
			{
				// The concentration is appended only for media that are dilutable.
				d.add_string(tq_expand_level.betrp_set , "Medium, xxx%" , "medium_full" , () => med.name + (!med.ist_verduennbar ? "" : ", " + Dim_tools.xformat_dim(konz , 0.01 , "%" , "0.#")) , null);
				d.add_string(tq_expand_level.betrp_set , "Medium" , "medium" , () => med.name , null);
				// Writing the key swaps the whole medium object through get_med.
				d.add_string(tq_expand_level.betrp_set , "Medium-Schlüssel" , "medium_key" , () => med.key , read_only ? null : (string x) => med = ts_wt_main.get_med(x));
				d.add_dim(tq_expand_level.betrp_set , "Konzentration" , en_konz , () => konz , "%" , "0.#" , read_only ? null : (Dim x) => konz = x.dim2r());
				d.add_dim(tq_expand_level.betrp_set , "Frostschutz" , "schutz" , () => med.f_temp_frost(konz) , "°C" , "0.#" , null);
			}

			public override string ToString()
			{
				return med.name + (!med.ist_verduennbar ? "" : ", " + Dim_tools.xformat_dim(konz , 0.01 , "%" , "0.#"));
			}

			/// <summary>
			/// A missing entry leaves the current medium or concentration unchanged.
			/// </summary>
			public void extract_dict_data(Dictionary<string , object> d)
			{
				string key = "";
				if (d.try_get_dict(en_med , ref key))
				{
					med = ts_wt_main.get_med(key);
				}
				d.try_get_dict(en_konz , ref konz);
			}

			/// <summary>
			/// Writes the same two keys that extract_dict_data reads, with the medium stored by its
			/// key.
			/// </summary>
			public Dictionary<string, object> as_dict_data()
			{
				Dictionary<string , object> d = new Dictionary<string, object>();
				d.set_dict(en_med, med.key);
				d.set_dict(en_konz, konz);
				return d;
			}

		}

		public partial class to_el_head
		{
			public sub_wrg frm;
			public tq_wrg_mode editmode;

			/// <summary>
			/// Walks l_element, giving each split element's extra_ the next slot. For [A, S with
			/// extra E, B] the result is A=0, S=1, E=2, B=3. The result is -1 when el is not found.
			/// </summary>
			public int index(to_element_ el)
			{
				int i = 0;
				foreach (var el1 in frm.l_element)
				{
					if (el1 == el) return i;
					++i;

					if (el1 is to_element_split_ split_x)
					{
						if (split_x.extra_ == el) return i;
						++i;
					}
				}

				return -1;
			}

			/// <summary>
			/// Reverses index using the same counting, so at(index(el)) returns el. An index out of
			/// range gives null.
			/// </summary>
			public to_element_ at(int idx)
			{
				int i = 0;
				foreach (var el1 in frm.l_element)
				{
					if (i == idx) return el1;
					++i;

					if (el1 is to_element_split_ split_x)
					{
						if (i == idx) return split_x.extra_;
						++i;
					}
				}

				return null;
			}

			public void remove(to_element_ el)
			{
				frm.remove_el(el);
			}

			public string expand(string s , to_element_ el)
			{
				return frm.expand_wrg(s , el);
			}
		}
    }
}
