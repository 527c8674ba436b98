/*
 * Fields and helper routines for a WPF user control that edits one position's wt5 data. The
 * control reads its data through `position` and `wt5_data`, while `geo` and `vorgang` are derived
 * from them. Editor controls are held in fields, and string and integer constants name the option
 * keys and their choices. Static helpers step through a value range, colour a check result and
 * make one of several input fields editable. The instance helpers search the position tree and
 * fill the tube and fin combo boxes.
 */
using System;
using System.Collections.Generic;

using ns_clarion;
using ns_tools;
using ns_wpf_ex;

namespace ns_wt20
{
	public partial class sub_wt5: System.Windows.Controls.UserControl, ns_tools.ti_transfer_data<to_wt5_data>,
		ns_tools.ti_transfer_data<to_geo_wt5>,
		ns_tools.ti_transfer_data<to_betrp_wt5>,
		ti_subcontrol,
		ns_wpf_ex.ti_radio_scope,
		ti_position,
		ti_update
	{
		public to_position_base position { get; set; }
		public to_wt5_data wt5_data;
		/// <summary>
		/// Null whenever `wt5_data` is null.
		/// </summary>
		public to_geo_wt5 geo => wt5_data?.geo;
		public to_betrp_wt5 betrp;
		/// <summary>
		/// Needs `position` and its `vorgang_info` to be set. It is null only when `sub` is null.
		/// </summary>
		public to_vorgang vorgang => position.vorgang_info.sub?.vorgang;

		public const string s_sonderform="Sonderform";
		public const string s_luftstrom="luftstrom";
		public const int luftstrom_vol=0;       // 0 - Volumenstrom vorgegeben
		public const int luftstrom_mas=1;       // 1 - Massenstrom vorgeben
		public const string s_FLE="FLE";
		public const int FLE_relfeu=0;          // 0 rel. feuchte vorgeben
		public const int FLE_absfeu=1;          // 1 absolut feuchte vorgeben
		public const string s_KA="KA";
		public const int KA_med_volstrom=0;     // 0 - Volumenstrom vorgeben
		public const int KA_med_masstrom=1;     // 1 - Massenstrom vorgeben
		public const string s_fluchtend="fl.";
		public const string s_versetzt="vers.";
		public const string ansch_LN="LN";
		public const string ansch_PN="PN";
		public const string ansch_RE="RE";
		public const string ansch_SG85="SG85";
		public const string ansch_SG120="SG120";
		public const string ansch_LF="LF";
		public const string ansch_ET4370="ET4370";
		public const string ansch_VA="VA";
		public const string ansch_LM="LM";
		public const string ansch_GG="GG";

		to_kernrohr custom_rohr;
		to_lamelle custom_lamelle;
		string backup_json;
		bool started;
		bool changing;
		bool changing1;

		ns_wpf_ex.ButtonEx btn_eal;

		ns_wpf_ex.ButtonEx btn_ansch;
		const int segments_default=10;

		ns_wpf_ex. DimUpDown edt_med_konz;
		ns_wpf_ex. DimensionLabel lbl_konz;
		ns_wpf_ex. DimUpDown edt_med_schutz;

		ns_wpf_ex. DimUpDown edt_b_berippt;
		ns_wpf_ex. DimUpDown edt_b_gesamt;
		ns_wpf_ex. DimUpDown edt_h_berippt;
		ns_wpf_ex. DimUpDown edt_h_gesamt;
		ns_wpf_ex. DimUpDown edt_t_berippt;
		ns_wpf_ex. DimUpDown edt_t_gesamt;

		/// <summary>
		/// Calls `f` on values from the lower end upward in `step` increments and stops as soon as
		/// `f` returns true. Example: lo=0, hi=1, step=0.25 gives nn=4 and steps=floor(5.001)=5, so
		/// f sees 0, 0.25, 0.5, 0.75 and 1. The 1.0010 adds the endpoint and absorbs rounding just
		/// below a whole number. A zero step makes nn infinite or NaN, so `f` is never called.
		/// </summary>
		static void my_step( Dim lo, Dim hi, Dim step, Func< Dim, bool> f)
		{
			var nn= Dim_tools. dim2r(( hi- lo)/ step);
			if( double. IsInfinity( nn) || double. IsNaN( nn))
				return;

			var steps= ts_tools. floor_i( 1.0010+ ts_tools. abs( nn));
			// With a negative nn, such as lo=1 and hi=0, counting starts at `hi` so the same span
			// is covered.
			var c2= nn< 0 ? hi : lo;

			for( var i2=0; i2< steps; i2++)
			{
				if( f( c2))
					return;
				c2+= step;
				}
			}

		public static System.Windows.Media.SolidColorBrush assert_brush( bool cond)
		{ return cond ? System.Windows.Media.Brushes.Black : System.Windows.Media.Brushes.Red; }

		static int select2idx( System.Windows.FrameworkElement sender)
		{
			var idx= ns_wpf_ex.ts_wpf_tools.tag2int( sender?. Tag);
			return idx;
			}

		/// <summary>
		/// Every non-null field except the one at `idx` becomes read-only, and `set_frm_props` is
		/// then applied to it. An index outside the array leaves all of them read-only.
		/// </summary>
		public static void select_input_field( int idx, params Xceed.Wpf.Toolkit.Primitives.InputBase[] fl)
		{
			for( var i=0; i< fl. Length; i++)
				if( fl[ i] != null)
				{
					ns_wpf_ex.ts_wpf_tools.set_readonly( fl[ i], i!= idx);
					ns_wt20.ts_wt_main.set_frm_props( fl[ i]);
					}
			}

		public static int select_input_field( System.Windows.FrameworkElement sender, params Xceed.Wpf.Toolkit.Primitives.InputBase[] fl)
		{
			// The index comes from the sender's `Tag`. Focus is moved only when that index is a
			// valid position in `fl`.
			var idx= select2idx( sender);
			select_input_field( idx, fl);
			if( idx>= 0 && idx< fl. Length)
				fl[ idx]. Focus();
         return idx;
         }

		ns_wpf_ex. TextBoxEx edt_rahmen;

		ns_wpf_ex. ComboBoxEx cmb_betrp;
		ns_wpf_ex. ButtonEx btn_betrp_add;
		ns_wpf_ex. ButtonEx btn_betrp_edit;
		ns_wpf_ex. ButtonEx btn_betrp_load;

		bool field_changing;

		to_calc_dep dep;

		to_dep_switches dep_switches;


		/// <summary>
		/// Depth-first search in pre-order. It returns the first node whose `pos` equals
		/// `position`, or null if none matches.
		/// </summary>
		tle_pos_tree find_tvi( List< tle_pos_tree> l)
		{
			foreach( var n in l)
			{
				if( n. pos== position)
					return n;
				var node_hit= find_tvi( n. l_kids);
				if( node_hit!= null)
					return node_hit;
				}

			return null;
		}

		void add_rohr_entry( to_kernrohr rr)
		{
			var mi= new System.Windows.Controls.ComboBoxItem();
			mi. Content= ns_wpf_ex.ts_wpf_tools.ComboBoxItem_Content( cmb_rohr, rr. name, rr. name);
			// The `Tag` keeps the tube object so a selected item can be mapped back to it.
			mi. Tag= rr;
			cmb_rohr. Items. Add( mi);
			}

		void add_lam_entry( to_lamelle lam)
		{
			// For example, the label reads "name, fl." for aligned fins and "name, vers." for
			// offset ones.
			var s1= lam. fluchtend ? s_fluchtend : s_versetzt;
			var mi= new System.Windows.Controls.ComboBoxItem();
			mi. Content= ns_wpf_ex.ts_wpf_tools.ComboBoxItem_Content( cmb_lamelle, lam. name+", "+ s1, lam. name+", "+ s1);
			mi. Tag= lam;
			cmb_lamelle. Items. Add( mi);
			}
		}
	}
