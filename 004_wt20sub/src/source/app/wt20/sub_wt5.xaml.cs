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
		public to_geo_wt5 geo => wt5_data?.geo;
		public to_betrp_wt5 betrp;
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

		static void my_step( Dim lo, Dim hi, Dim step, Func< Dim, bool> f)
		{
			var nn= Dim_tools. dim2r(( hi- lo)/ step);
			if( double. IsInfinity( nn) || double. IsNaN( nn))
				return;

			var steps= ts_tools. floor_i( 1.0010+ ts_tools. abs( nn));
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

		internal System.Windows.Controls.Grid grid;
		internal System.Windows.Controls.ScrollViewer scrv;
		internal System.Windows.Controls.Menu mnu;
		internal ns_wpf_ex.MenuItemEx mnue_chk_nachrechnung_tw_6;
		internal ns_wpf_ex.MenuItemEx mnue_chk_nachrechnung_fl;
		internal ns_wpf_ex.MenuItemEx mnue_chk_nachrechnung_fl_rf0;
		internal ns_wpf_ex.TextBoxEx edt_wt_key;
		internal System.Windows.Controls.Grid grid_0;
		internal ns_wpf_ex.IntUpDownEx edt_anzahl;
		internal ns_wpf_ex.MultilineEdit edt_comment;
		internal ns_wpf_ex.CheckBoxEx chk_kvs;
		internal ns_wpf_ex.DimUpDown edt_kvs_wk;
		internal ns_wpf_ex.CheckBoxEx chk_vdi;
		internal ns_wpf_ex.ComboBoxEx cmb_rohr;
		internal ns_wpf_ex.ComboBoxEx cmb_lamelle;
		internal ns_wpf_ex.ComboBoxEx cmb_lam_mat;
		internal ns_wpf_ex.CheckBoxEx chk_lam_staerke_fixed;
		internal ns_wpf_ex.DimUpDown edt_lam_staerke;
		internal ns_wpf_ex.ComboBoxEx cmb_lam_staerke;
		internal ns_wpf_ex.ComboBoxEx cmb_lam_coating;
		internal ns_wpf_ex.ComboBoxEx cmb_einbau;
		internal ns_wpf_ex.TextBoxEx edt_baugr;
		internal ns_wpf_ex.ButtonEx btn_edt_baugr;
		internal ns_wpf_ex.GridEx grd_size;
		internal ns_wpf_ex.IntUpDownEx edt_teile;
		internal ns_wpf_ex.CheckBoxEx chk_RR_fixed;
		internal ns_wpf_ex.IntUpDownEx edt_RR;
		internal ns_wpf_ex.IntUpDownEx edt_RH_frei;
		internal ns_wpf_ex.CheckBoxEx chk_kreise_fixed;
		internal ns_wpf_ex.IntUpDownEx edt_Kreise;
		internal ns_wpf_ex.CheckBoxEx chk_lam_teil_fixed;
		internal ns_wpf_ex.DimUpDown edt_lam_teil;
		internal ns_wpf_ex.TextBoxEx edt_verschaltung;
		internal ns_wpf_ex.DimUpDown edt_A_WT;
		internal ns_wpf_ex.GridEx pnl_eal;
		internal ns_wpf_ex.ToggleButton cmb_ansch_anordnung;
		internal ns_wpf_ex.DimUpDown edt_ansch_länge;
		internal ns_wpf_ex.GridEx pnl_ansch_typ;
		internal ns_wpf_ex.CheckBoxEx chk_sam_fixed;
		internal ns_wpf_ex.ComboBoxEx cmb_sam_dia;
		internal ns_wpf_ex.DimUpDown edt_med_druck_max;
		internal System.Windows.Controls.Grid grid_1;
		internal ns_wpf_ex.GridEx grd_betr;
		internal ns_wpf_ex.MultilineEdit edt_betrp_comment;
		internal ns_wpf_ex.ToggleButton chk_nachrechnung;
		internal ns_wpf_ex.ToggleButton cmb_Strömungsform;
		internal ns_wpf_ex.ButtonEx btn_luft_bez;
		internal ns_wpf_ex.DimUpDown edt_luft_volstrom;
		internal ns_wpf_ex.DimUpDown edt_luft_masstrom;
		internal ns_wpf_ex.DimUpDown edt_luft_geschw;
		internal ns_wpf_ex.ComboBoxEx cmb_fouling_a;
		internal ns_wpf_ex.DimUpDown edt_luft_temp_ein;
		internal ns_wpf_ex.DimUpDown edt_luft_relfeu_ein;
		internal ns_wpf_ex.DimUpDown edt_luft_absfeu_ein;
		internal ns_wpf_ex.DimUpDown edt_luft_enth_ein;
		internal ns_wpf_ex.DimUpDown edt_luft_temp_aus;
		internal ns_wpf_ex.DimUpDown edt_luft_relfeu_aus;
		internal ns_wpf_ex.DimUpDown edt_luft_absfeu_aus;
		internal ns_wpf_ex.DimUpDown edt_luft_enth_aus;
		internal ns_wpf_ex.ComboBoxEx cmb_med_typ;
		internal ns_wpf_ex.StackPanelEx pnl_med_konz;
		internal ns_wpf_ex.DimUpDown edt_med_volstrom;
		internal ns_wpf_ex.DimUpDown edt_med_masstrom;
		internal ns_wpf_ex.DimUpDown edt_med_geschw;
		internal ns_wpf_ex.DimUpDown edt_med_temp_ein;
		internal ns_wpf_ex.DimUpDown edt_med_temp_aus;
		internal ns_wpf_ex.ComboBoxEx cmb_fouling_i;
		internal System.Windows.Controls.Grid grid_2;
		internal ns_wpf_ex.TextBoxEx edt_state_betrp;
		internal ns_wpf_ex.DimUpDown edt_reserve;
		internal ns_wpf_ex.DimUpDown edt_leistung;
		internal ns_wpf_ex.DimUpDown edt_leistung_tro;
		internal ns_wpf_ex.DimUpDown edt_leistung_feu;
		internal ns_wpf_ex.DimUpDown edt_kondensat;
		internal ns_wpf_ex.DimUpDown edt_luft_druckv;
		internal ns_wpf_ex.DimUpDown edt_luft_druckv_tr;
		internal ns_wpf_ex.DimUpDown edt_med_druckv;
		internal ns_wpf_ex.DimUpDown edt_inhalt;
		internal ns_wpf_ex.DimUpDown edt_druck_inhalt;
		internal ns_wpf_ex.DimUpDown edt_sum_gew;
		internal ns_wpf_ex.TextBoxEx edt_state_geo;
		internal ns_wpf_ex.DimUpDown edt_sum_price;
		internal ns_wpf_ex.GridEx grd_extra_prices;
		internal ns_wpf_ex.StackPanelEx pnl_special;
		internal ns_wpf_ex.CheckBoxEx chk_strukturaufschlag_fixed;
		internal ns_wpf_ex.DimUpDown edt_strukturaufschlag;
		internal ns_wpf_ex.CheckBoxEx chk_Nu_C_fixed;
		internal ns_wpf_ex.DimUpDown edt_Nu_C;
		internal ns_wpf_ex.CheckBoxEx chk_Nu_n_fixed;
		internal ns_wpf_ex.DimUpDown edt_Nu_n;
		internal ns_wpf_ex.CheckBoxEx chk_C_xi_fixed;
		internal ns_wpf_ex.DimUpDown edt_C_xi;
		internal ns_wpf_ex.CheckBoxEx chk_SD_r_fixed;
		internal ns_wpf_ex.DimUpDown edt_SD_r;
		internal ns_wpf_ex.CheckBoxEx chk_segments_fixed;
		internal ns_wpf_ex.DimUpDown edt_segments;
		internal ns_wpf_ex.DoubleUpDownEx edt_waermekapaz_verh;
		internal ns_wpf_ex.StackPanelEx btn;
		internal ns_wpf_ex.ButtonEx btn_save;
		internal ns_wpf_ex.ButtonEx btn_save_as;
		internal ns_wpf_ex.ButtonEx btn_calc_geo_fl;
		internal ns_wpf_ex.ButtonEx btn_calc_geo;
		internal ns_wpf_ex.ButtonEx btn_calc_betrp;
		internal ns_wpf_ex.ButtonEx btn_calc_details;
		internal ns_wpf_ex.ButtonEx btn_price_details;
		internal ns_wpf_ex.ButtonEx btn_vorschau;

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
			mi. Tag= rr;
			cmb_rohr. Items. Add( mi);
			}

		void add_lam_entry( to_lamelle lam)
		{
			var s1= lam. fluchtend ? s_fluchtend : s_versetzt;
			var mi= new System.Windows.Controls.ComboBoxItem();
			mi. Content= ns_wpf_ex.ts_wpf_tools.ComboBoxItem_Content( cmb_lamelle, lam. name+", "+ s1, lam. name+", "+ s1);
			mi. Tag= lam;
			cmb_lamelle. Items. Add( mi);
			}
		}
	}
