/*
 * A WPF user control that collects the inputs for rating a finned-tube air cooler into a
 * to_kuehler_input record and runs the rating when the calculate button is pressed. get_data reads
 * every editor into the record and set_data writes a record back into the editors; load, save,
 * as_json and dirty all go through this pair and fastJSON. The constructor fills the combo boxes
 * and the tube-raster presets, then calls set_data before setting started, so the preset handler
 * cannot overwrite the defaults. The calculation nests fixed-point loops: an outer loop on the
 * medium outlet temperature, and two inner loops for surface temperatures. Each loop moves halfway
 * toward its newest estimate and stops after 50 passes or when the change falls below a small
 * tolerance. Every pass writes lines to a log, and the log is shown in a message box at the end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Security.AccessControl;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ns_mat_classes; using static ns_mat_classes.ts_mat_functions;
using ns_tools; using static ns_tools.ts_tools; using static ns_tools.Dim_tools;
using ns_wpf_ex;

namespace ns_wt20
{
	/// <summary>
	/// Interaction logic for sub_wt.xaml
	/// </summary>

	public partial class sub_wt: UserControl , ti_transfer_data<to_kuehler_input>, ti_subcontrol, ti_radio_scope, ti_position
	{
		/// <summary>
		/// Multiplies the fin area per tube length in btn_calc_Click; a value of 1 leaves that area
		/// unchanged.
		/// </summary>
		private const double fa_korr= 1;
		/// <summary>
		/// Specific heat of water vapour. It is added as x·dampf_wkap to the dry-air heat capacity
		/// to give the heat capacity of humid air.
		/// </summary>
		private static readonly Dim dampf_wkap= 1.86*Dim.kJ/(Dim.kg*Dim.K);
		private static readonly Dim wasser_enthalp_verdampf= 2.5009e3*Dim.kJ/Dim.kg;
		/// <summary>
		/// Dimensionless molar-mass ratio used as x = ratio·p_sat/(p − p_sat) to get the saturation
		/// humidity ratio in fkttemp_smz1.
		/// </summary>
		private static readonly double wasser_luft_molmasse= Dim_tools.dim2r(wasser_molmasse/luft_molmasse);

		/// <summary>
		/// Wraps a record for a combo box so the box shows f(item) as its text while keeping a
		/// reference to the record itself.
		/// </summary>
		public class to_cmb_item<T>
		{
			public T item;
			public Func<T, string> f;
			public to_cmb_item(T item, Func<T, string> f)
			{
				this.item= item;
				this.f= f;
			}

			public override string ToString()
			{
                return f(item);
            }
		}

		/// <summary>
		/// Selects the entry whose wrapped record equals rec under ==. If no entry matches, for
		/// example when rec is null, the selection stays at -1. An entry that is not a
		/// to_cmb_item&lt;T&gt; makes the cast throw.
		/// </summary>
		public static void set_cmb<T>(ComboBox cmb, T rec) where T: to_db_
		{
			cmb.SelectedIndex=-1;
			foreach(var item1 in cmb.Items)
			{
				to_cmb_item<T> item= (to_cmb_item<T>)item1;
				if (item.item==rec)
				{
					cmb.SelectedItem= item;
					break;
				}
			}
		}

		/// <summary>
		/// Returns default(T), which is null here, when nothing is selected, so callers can receive
		/// a null medium or material.
		/// </summary>
		public static T get_cmb<T>(ComboBox cmb) where T:to_db_
		{
			to_cmb_item<T> item= (to_cmb_item<T>)cmb.SelectedItem;
			return item==null ? default(T) : item.item;

        }


        /// <summary>
        /// Stays false until the constructor's set_data has run, so
        /// cmb_rohr_config_SelectionChanged ignores the selection events raised during setup.
        /// </summary>
        private bool started= false;
		/// <summary>
		/// JSON snapshot of the inputs, taken by reset_dirty and compared by dirty.
		/// </summary>
		private string backup_json= "";

		public sub_wt()
		{
			started= false;
			InitializeComponent();
			to_kuehler_input data= new to_kuehler_input();
			// Holds a label for the item being added, so a failure is reported with the name of
			// the material or medium that caused it.
			string s= "";
			try
			{
				foreach(var mat in ts_wt_main.l_material)
				{
					s= "Material "+mat.name;
					cmb_lam_mat.Items.Add(new to_cmb_item<to_material>(mat, (m)=>m.name));
					cmb_rohr_mat.Items.Add(new to_cmb_item<to_material>(mat, (m) => m.name));
				}
				// Aluminium fins and copper tubes are the defaults. The medium is the one whose
				// key is "Wasser"; if several have that key, the last one wins.
				data.lam_mat= ts_wt_main.mat_Al;
				data.rohr_mat= ts_wt_main.mat_Cu;
				foreach(var med in ts_wt_main.l_medium)
				{
					s= "Medium "+med.name;
					cmb_medium.Items.Add(new to_cmb_item<to_medium>(med, (m)=>m.name));
					if (med.key=="Wasser")
					{
						data.medium= med;
					}
				}
				// Adds the geometry presets as raw to_lam_rohr_raster objects, not wrapped in
				// to_cmb_item, because the selection handler casts SelectedItem directly to that
				// type.
				cmb_rohr_config.Items.Add(new to_lam_rohr_raster()
				{
					name= "VDI",
					raster_t= 27.8*Dim.mm,
					raster_h= 31.6*Dim.mm,
					raster_versetzt= true,
					rohr_durchm_org= 13.2*Dim.mm,
					rohr_wandst= 0.4*Dim.mm,
					rohr_aufw= 0.0*Dim.mm,
					rohr_mat= ts_wt_main.mat_Cu,
					lam_mat= ts_wt_main.mat_Al,
					lam_staerke= 0.15*Dim.mm,
					lam_strukt= 0,
				});
				// The value 25.980762… mm equals 30·√3/2 mm, and 21.650635… mm equals 25·√3/2 mm.
				cmb_rohr_config.Items.Add(new to_lam_rohr_raster()
				{
					name= "Al 0.12 30/26/12x0.35 Lam1",
					raster_t= 25.980762113533157*Dim.mm,
					raster_h= 30.0*Dim.mm,
					raster_versetzt= true,
					rohr_durchm_org= 12.0*Dim.mm,
					rohr_wandst= 0.35*Dim.mm,
					rohr_aufw= 0.6*Dim.mm,
					rohr_mat= ts_wt_main.mat_Cu,
					lam_mat= ts_wt_main.mat_Al,
					lam_staerke= 0.12*Dim.mm,
					lam_strukt= 1,
				});
				cmb_rohr_config.Items.Add(new to_lam_rohr_raster()
				{
					name= "Al 0.12 30/26/12x0.35 gl",
					raster_t= 25.980762113533157*Dim.mm,
					raster_h= 30.0*Dim.mm,
					raster_versetzt= true,
					rohr_durchm_org= 12.0*Dim.mm,
					rohr_wandst= 0.35*Dim.mm,
					rohr_aufw= 0.6*Dim.mm,
					rohr_mat= ts_wt_main.mat_Cu,
					lam_mat= ts_wt_main.mat_Al,
					lam_staerke= 0.12*Dim.mm,
					lam_strukt= 0,
				});
				cmb_rohr_config.Items.Add(new to_lam_rohr_raster()
				{
					name= "Al 0.12 25/22/9.5x0.3 Lam1",
					raster_t= 21.650635094610966*Dim.mm,
					raster_h= 24.0*Dim.mm,
					raster_versetzt= true,
					rohr_durchm_org= 9.5*Dim.mm,
					rohr_wandst= 0.3*Dim.mm,
					rohr_aufw= 0.6*Dim.mm,
					rohr_mat= ts_wt_main.mat_Cu,
					lam_mat= ts_wt_main.mat_Al,
					lam_staerke= 0.10*Dim.mm,
					lam_strukt= 1,
				});
				cmb_rohr_config.Items.Add(new to_lam_rohr_raster()
				{
					name= "Al 0.12 30/30/12x0.35 Lam1",
					raster_t= 30.0*Dim.mm,
					raster_h= 30.0*Dim.mm,
					raster_versetzt= false,
					rohr_durchm_org= 12.0*Dim.mm,
					rohr_wandst= 0.35*Dim.mm,
					rohr_aufw= 0.6*Dim.mm,
					rohr_mat= ts_wt_main.mat_Cu,
					lam_mat= ts_wt_main.mat_Al,
					lam_staerke= 0.12*Dim.mm,
					lam_strukt= 1,
				});
				cmb_rohr_config.Items.Add(new to_lam_rohr_raster()
				{
					name= "Al 0.12 30/30/12x0.35 glatt",
					raster_t= 30.0*Dim.mm,
					raster_h= 30.0*Dim.mm,
					raster_versetzt= false,
					rohr_durchm_org= 12.0*Dim.mm,
					rohr_wandst= 0.35*Dim.mm,
					rohr_aufw= 0.6*Dim.mm,
					rohr_mat= ts_wt_main.mat_Cu,
					lam_mat= ts_wt_main.mat_Al,
					lam_staerke= 0.12*Dim.mm,
					lam_strukt= 0,
				});
				cmb_rohr_config.Items.Add(new to_lam_rohr_raster()
				{
					name= "Cu 0.12 30/26/12x0.35 Lam1",
					raster_t= 25.980762113533157*Dim.mm,
					raster_h= 30.0*Dim.mm,
					raster_versetzt= true,
					rohr_durchm_org= 12.0*Dim.mm,
					rohr_wandst= 0.35*Dim.mm,
					rohr_aufw= 0.6*Dim.mm,
					rohr_mat= ts_wt_main.mat_Cu,
					lam_mat= ts_wt_main.mat_Cu,
					lam_staerke= 0.12*Dim.mm,
					lam_strukt= 1,
				});

				// Must run before started is set. Inside set_data, assigning SelectedIndex raises
				// SelectionChanged, and the guard there must still return early at this point.
				set_data(data);
				started= true;
			}
			catch(Exception ex)
			{
				ts_ui_tools.exception_box(ex, s, false);
			}
        }

		/// <summary>
		/// Nusselt number on the medium side, in three branches by rey. Up to 2300 the laminar
		/// terms are combined with a cube root. Above 10000 a friction-factor correlation is used.
		/// In between, the two are blended linearly with fak = (rey−2300)/7700; for example, rey =
		/// 6150 gives fak = 0.5, an equal mix. The last argument, inner diameter over finned width,
		/// adds a length correction in every branch.
		/// </summary>
		private static double nusselt_med(double rey, double pra, double dinnen_div_breite_berippt)
		{
			if (rey <= 2300)
			{
				double nunull= 3.66, nutur= 1.615*root3(rey*pra*dinnen_div_breite_berippt);
				return root3(pow3(nunull)+pow3(0.7)+pow3(nutur-0.7));
			}
			else if (rey <= 10000)
			{
				double fak= (rey-2300)/7700, nu0= Math.Pow(2/(1+22*pra), 1.0/6)*Math.Sqrt(2300*pra*dinnen_div_breite_berippt),
					nu1= 1.615*root3(2300*pra*dinnen_div_breite_berippt), nu4= 49.371+pow3(nu1-0.7)+pow3(nu0),
					nu5= 38.5*pra/(1+12.7*Math.Sqrt(0.00385)*(Math.Pow(pra, 2.0/3)-1))*(1+Math.Pow(dinnen_div_breite_berippt, 2.0/3));
				return (1-fak)*root3(nu4)+fak*nu5;
			}
			else
			{
				double fa= Math.Pow(1.8*log10(rey)-1.5, -2.0);
				return fa/8*rey*pra/(1+12.7*Math.Sqrt(fa/8)*(Math.Pow(pra, 2.0/3)-1))*(1+Math.Pow(dinnen_div_breite_berippt, 2.0/3));
			}
		}

		private Dim fkttemp_smz(Dim enthalp_sm, Dim druck_bez)
		{
			Dim ret= fkttemp_smz1(enthalp_sm, druck_bez);
			return ret;
		}

		/// <summary>
		/// Bisection for the temperature at which saturated air at druck_bez has the enthalpy
		/// enthalp_sm. The search runs 50 halvings over −100…350 °C, which narrows 450 K to about
		/// 4e-13 K. The interval moves up while the computed enthalpy is still below the target and
		/// x_sm is positive. When the saturation pressure exceeds druck_bez, x_sm turns negative,
		/// so the search moves down.
		/// </summary>
		private Dim fkttemp_smz1(Dim enthalp_sm, Dim druck_bez)
		{
			Dim a= Dim_tools.celsius(-100), b= Dim_tools.celsius(350), temp_sm= a;
			for(int i= 0; i<50; i++)
			{
				temp_sm= mean(a, b);
				Dim sattdru_sm= f_sattdru(temp_sm);
				Dim x_sm= wasser_luft_molmasse*sattdru_sm/(druck_bez-sattdru_sm);
				Dim s_ttemp= temp_sm-Dim_tools.celsius_0;
				Dim enthalp= f_luft_wkap(s_ttemp, druck_bez, 0)*s_ttemp
					+x_sm*(wasser_enthalp_verdampf+dampf_wkap*s_ttemp);
				if (enthalp<enthalp_sm && x_sm>0)
				{
					a= temp_sm;
				}
				else
				{
					b= temp_sm;
				}
            }
			return temp_sm;
		}
		
		private const string ext_kuehler_input= ".kuehler_input";
		/// <summary>
		/// The default extension is appended only when the user types a file name without one. The
		/// loaded record fully replaces the editor contents through set_data.
		/// </summary>
		private void btn_load_Click(object sender, RoutedEventArgs e)
		{
			Microsoft.Win32.OpenFileDialog dlg= new Microsoft.Win32.OpenFileDialog();
			dlg.DefaultExt= ext_kuehler_input;
			bool? ok= dlg.ShowDialog();
			if (ok==true)
			{
				string filename= dlg.FileName;
                string s= ts_tools.file_read_all_text(filename);
                Dictionary<string, object> dict= fastJSON.JSON.Parse(s) as Dictionary<string, object>;
				var data= new to_kuehler_input();
				data.extract_dict(dict);
				set_data(data);
            }
		}

		/// <summary>
		/// Saves a new record built from the editors, so the file always reflects what is currently
		/// on screen.
		/// </summary>
		private void btn_save_Click(object sender, RoutedEventArgs e)
		{
			Microsoft.Win32.SaveFileDialog dlg= new Microsoft.Win32.SaveFileDialog();
			dlg.DefaultExt= ext_kuehler_input;
			bool? ok= dlg.ShowDialog();
			if (ok==true)
			{
				string filename= dlg.FileName;
				to_kuehler_input data= new to_kuehler_input();
				get_data(ref data);
				var dict= data.as_dict();
                string s= fastJSON.JSON.ToJSON(dict);
				ts_tools.file_write_all_text(filename, s);
			}
		}

	    private void btn_calc_Click(object sender, RoutedEventArgs e)
	    {
		    try
		    {
			    to_kuehler_input data= new to_kuehler_input();
			    get_data(ref data);
                List<string> sa= new List<string>();
                // Air mass flow is the volume flow times the dry-air density at the reference
                // state. The vapour partial pressure is the saturation pressure at inlet
                // temperature times the relative humidity, and the dew point comes from it. The
                // medium mass flow is built in the same way from its density at the inlet
                // temperature.
                Dim dichte_sg_mittel= f_luft_dichte(data.luft_temp_bez, data.luft_druck_bez, 0),
				    volstrom_sm_bez= data.luft_volstrom_ein*dichte_sg_mittel,
				    temp_sm_ein_verdampft= f_sattdru(data.luft_temp_ein), // Pa
				    dampfdru_sm_ein= temp_sm_ein_verdampft*data.luft_feuchte_ein,
				    temp_sm_ein_tau= f_taupunkt(dampfdru_sm_ein),
				    x_sm_ein= f_absfeuchte(data.luft_temp_ein, data.luft_druck_bez, data.luft_feuchte_ein),
				    enthalp_sm_ein= f_luft_enthalp(data.luft_temp_ein, data.luft_druck_bez, data.luft_feuchte_ein),
				    dichte_sm_mittel= data.luft_druck_bez/luft_gaskonst/data.luft_temp_ein*(1+x_sm_ein)/(1+wasser_gaskonst/luft_gaskonst*x_sm_ein),
				    kaltwas_temp_frost= data.medium.f_temp_frost(data.med_ant),
				    kaltwas_dichte= data.medium.f_dichte_fl(data.med_temp_ein, data.med_ant),
				    kaltwas_volstrom_d_bez= data.med_volstrom_ein*kaltwas_dichte;
			    var kaltwas_spez_wkap_mittel= data.medium.f_wkap_fl(data.med_temp_ein, data.med_ant);
			    var kaltwas_leitf_mittel= data.medium.f_wleitf_fl(data.med_temp_ein, data.med_ant);
			    var kaltwas_kinvis_mittel= data.medium.f_kinvis_fl(data.med_temp_ein, data.med_ant);
			    // Medium Prandtl number ν·ρ·cp/λ, computed once at the inlet temperature and
			    // reused in every iteration.
			    var kaltwas_prandtl_mittel= dim2r(kaltwas_kinvis_mittel*kaltwas_dichte*kaltwas_spez_wkap_mittel/kaltwas_leitf_mittel);

			    // Outer diameter is the nominal diameter plus the expansion; inner diameter
			    // subtracts two walls. For the VDI preset: 13.2 + 0 = 13.2 mm outside and 12.4 mm
			    // inside.
			    Dim rohr_durchm_aussen= data.rohr_durchm_org+data.rohr_aufw, rohr_durchm_innen= rohr_durchm_aussen-2*data.rohr_wandst,
				    rohr_horz_teilung= data.raster_h, rohr_vert_teilung= data.raster_t;
			    // Takes raster_h when raster_t is at least half of raster_h, otherwise 2·raster_t.
			    // For the 30/25.98 presets, 25.98 ≥ 15, so the result is 30 mm.
			    Dim rohr_spalt_vert= rohr_vert_teilung >= rohr_horz_teilung/2 ? rohr_horz_teilung : (2*rohr_vert_teilung);
			    // The diagonal pitch is √(t² + h²/4); for 25.98/30 this gives √(675 + 225) = 30
			    // mm. The local lam_abstand is the reciprocal of the entered fin pitch, that is,
			    // fins per length.
			    Dim rohr_dreieck_spalt= root2(pow2(rohr_vert_teilung)+pow2(rohr_horz_teilung)/4), lam_abstand= 1/data.lam_abstand;

			    Dim laenge_temp_smg_mittel= data.rohr_anz_h*data.raster_h, flaeche_temp_smg_mittel= laenge_temp_smg_mittel*data.breite_berippt;
			    // Fin area of one raster cell, both faces, minus the tube hole. For the 30/25.98
			    // preset with a 12.6 mm outer diameter: 779.4 − 124.7 = 654.7 mm², times 2 gives
			    // 1309.4 mm².
			    Dim flaeche_bestroem_gesamt= 2*(data.raster_h*data.raster_t-pow2(rohr_durchm_aussen)*pi/4);
			    Dim l_rohr_aussen= rohr_durchm_aussen*Math.PI;
			    // Bare tube surface per tube length is the circumference times the share of the
			    // pitch not covered by fin material.
			    Dim flaeche_rohr_aussen= (data.lam_abstand-data.lam_staerke)/data.lam_abstand*l_rohr_aussen;
			    Dim flaeche_rip_aussen= flaeche_bestroem_gesamt*lam_abstand*fa_korr;
			    Dim flaeche_aussen= flaeche_rip_aussen+flaeche_rohr_aussen;
			    // Equivalent fin-radius factor, with separate constants for staggered and inline
			    // layouts. Worked for the 30/25.98/12.6 preset: 1.27·(30/12.6)·√(1 − 0.3) ≈ 2.530,
			    // then stive = 1.530·(1 + 0.35·ln 2.530) ≈ 2.027, so the radius is about 12.8 mm.
			    // A diagonal-to-gap ratio below 0.3 (or 0.2 inline) makes the root NaN.
			    double prv= data.raster_versetzt ? 1.27*dim2r(rohr_spalt_vert/rohr_durchm_aussen)*Math.Sqrt(dim2r(rohr_dreieck_spalt/rohr_spalt_vert)-0.3) :
				    1.28*dim2r(rohr_spalt_vert/rohr_durchm_aussen)*Math.Sqrt(dim2r(rohr_dreieck_spalt/rohr_spalt_vert)-0.2);
			    double stive= (prv-1)*(1+0.35*Math.Log(prv));
			    // Radius Zone mit gleicher Stirnfläche Kreis
			    Dim rad_halb_umstroem= stive*rohr_durchm_aussen/2;
			    // Tubes per row × rows × finned width gives total tube length, so
			    // flaeche_aussen_ber is the total outer area.
			    Dim rohr_anz= (data.rohr_anz_h*data.rohr_reihen)*data.breite_berippt;
			    Dim flaeche_aussen_ber= flaeche_aussen*rohr_anz;
			    // Face velocity: mass flow divided by humid density and face area. lam_spalt then
			    // scales it up to the narrowest gap, by h/(h − d) across the tubes and by
			    // pitch/(pitch − fin wall) between the fins.
			    Dim vergl_laenge= volstrom_sm_bez/dichte_sm_mittel/flaeche_temp_smg_mittel;
			    Dim lam_wand_ges= data.lam_staerke+data.lam_extra;
			    Dim lam_spalt= vergl_laenge*rohr_horz_teilung*data.lam_abstand/((rohr_horz_teilung-rohr_durchm_aussen)*(data.lam_abstand-lam_wand_ges));
			    Dim kinvis_sm_ein= f_luft_kinvis(data.luft_temp_ein, data.luft_druck_bez, 0);
			    Dim leitf_sm_ein= f_luft_wleitf(data.luft_temp_ein, data.luft_druck_bez, 0);
			    Dim spez_wkap_sm_mittel= f_luft_wkap(data.luft_temp_ein, data.luft_druck_bez, 0);
			    double phi_extra;
			    // Coefficient for the air-side correlation, chosen by layout and row count.
			    // Staggered uses 1, 2, 3 and more rows; any other count, including zero, falls to
			    // 0.38. Inline uses 0.22 only above three rows.
			    if (data.raster_versetzt)
			    {
				    switch(data.rohr_reihen)
				    { case 1: phi_extra= 0.2; break;
					    case 2: phi_extra= 0.33; break;
					    case 3: phi_extra= 0.36; break;
					    default: phi_extra= 0.38; break;
				    }
			    }
			    else
				    phi_extra= data.rohr_reihen>3 ? 0.22 : 0.2;

			    Dim temp_md_aus;
			    // Starting guess for the medium outlet. When the medium is colder than the air: +6
			    // K for up to 8 rows, otherwise 95 % of the approach. When it is warmer: −20 K.
			    if (data.med_temp_ein<data.luft_temp_ein)
			    {
				    if (data.rohr_reihen<=8)
					    temp_md_aus= data.med_temp_ein+6*Dim.K;
				    else
					    temp_md_aus= data.med_temp_ein+(data.luft_temp_ein-data.med_temp_ein)*0.95;
                }
			    else
				    temp_md_aus= data.med_temp_ein-20*Dim.K;
			    Dim temp_md_aus_hyp= temp_md_aus;
			    Dim wstw_aussen, spez_wkap_feucht, enthalp_sm_aus;
                // Outer loop. Each pass averages the current guess with the hypothesis from the
                // previous pass, so the first pass keeps the start value. The loop stops after 50
                // passes or when the two differ by at most 0.0005 K.
                for (int iter= 0; ; iter++)
			    {
				    sa.Add($"Iteration i = {iter+1}");
				    sa.Add($"------------------");
                    temp_md_aus= (temp_md_aus_hyp+temp_md_aus)/2;
				    sa.Add($"temp_md_aus_hyp:\t{as_celsius(temp_md_aus)}°C");
				    Dim temp_md_mittel= (data.med_temp_ein+temp_md_aus_hyp)/2;
				    sa.Add($"temp_med_mittel:\t{as_celsius(temp_md_mittel)}°C");
				    Dim kaltwas_spez_wkap_mittel_iter= data.medium.f_wkap_fl(temp_md_mittel, data.med_ant);
				    // Heat duty taken up by the medium; it is positive when the medium warms. The
				    // air outlet enthalpy drops by duty over air mass flow and is clamped at zero.
				    Dim wa_gesamt= kaltwas_volstrom_d_bez*kaltwas_spez_wkap_mittel_iter*(temp_md_aus-data.med_temp_ein);
				    sa.Add($"warmleist_ges:\t{wa_gesamt}");
				    enthalp_sm_aus= max0(enthalp_sm_ein-wa_gesamt/volstrom_sm_bez);
				    sa.Add($"enthalp_luft_aus:\t{enthalp_sm_aus}");
				    Dim temp_smg, enthalp_smg, x_smg;
				    // With gleichstrom set, the inner loop throws NotImplementedException. The
				    // exception is caught below and shown, so only the other flow arrangement
				    // yields results.
				    if (data.gleichstrom)
				    {
					    temp_smg= Dim_tools.r2dim(0);
					    enthalp_smg= Dim_tools.r2dim(0);
					    x_smg= Dim_tools.r2dim(0);
                    }
				    else
				    {
					    // The boundary state is the inlet dew point, with its enthalpy evaluated
					    // at full saturation (humidity 1).
					    temp_smg= temp_sm_ein_tau;
					    enthalp_smg= f_luft_enthalp(temp_smg, data.luft_druck_bez, 1);
					    x_smg= Dim_tools.r2dim(0);
                    }
					
                    sa.Add($"temp_smg:\t{format(as_celsius(temp_smg), "F2")}°C");
				    sa.Add($"enthalp_smg:\t{enthalp_smg.ToString("F2")}");
                    // Air-side Reynolds number uses gap velocity and outer diameter. The Nusselt
                    // number is phi_extra·Re^0.6·(A/perimeter)^−0.15·Pr^(1/3), and the heat
                    // transfer coefficient is Nu·λ/d_outer.
                    double rzvert= dim2r(lam_spalt*rohr_durchm_aussen/kinvis_sm_ein),
					    prandtl_sm_mittel= f_luft_prandtl(data.luft_temp_ein, data.luft_druck_bez, data.luft_feuchte_ein),
					    XX2= phi_extra*Math.Pow(rzvert, 0.6)*Math.Pow(dim2r(flaeche_aussen/l_rohr_aussen), -0.15)*Math.Pow(prandtl_sm_mittel, 1.0/3);
				    Dim wl_aussen_ber= XX2*leitf_sm_ein/rohr_durchm_aussen;
				    // Fin parameter √(2α/(λ·t)) with the equivalent radius gives the efficiency
				    // tanh(x)/x. The surface efficiency weights the bare tube fully and the fins
				    // by that efficiency. wstw_rip is the extra resistance (1 − η)/η on top of
				    // 1/α.
				    Dim wleitf_rip= data.lam_mat.heat_cond, a2= root2(2*wl_aussen_ber/wleitf_rip/data.lam_staerke);
				    double a2dkd= dim2r(a2*rad_halb_umstroem), atandiva2dkd= tanh_div_x(a2dkd), stim_rip= dim2r((flaeche_rohr_aussen+atandiva2dkd*flaeche_rip_aussen)/flaeche_aussen);
				    wstw_aussen= 1/wl_aussen_ber;
				    Dim wstw_rip= wstw_aussen*(1-stim_rip)/stim_rip;
				    Dim rohr_wleitf= data.rohr_mat.heat_cond;
				    // Wall conduction ln(do/di)/(2πλ), referred to the outer area per length so it
				    // can be added to the other resistances.
				    Dim rohr_wstw= flaeche_aussen*Math.Log(dim2r(rohr_durchm_aussen/rohr_durchm_innen))/(2*Math.PI*rohr_wleitf);
				    Dim rohr_querschnitt= pi*pow2(rohr_durchm_innen)/4;
				    // Velocity per circuit: the medium volume flow is split evenly over kreise
				    // parallel circuits.
				    Dim rohr_geschw_ein= data.med_volstrom_ein/(double)data.kreise/rohr_querschnitt;
				    double rohr_re_ein= dim2r(rohr_geschw_ein*rohr_durchm_innen/kaltwas_kinvis_mittel);
				    double sussesubta= nusselt_med(rohr_re_ein, kaltwas_prandtl_mittel, dim2r(rohr_durchm_innen/data.breite_berippt));
				    Dim zubahg= sussesubta*kaltwas_leitf_mittel/rohr_durchm_innen;
				    // Medium-side resistance referred to the outer area:
				    // A_outer/(π·d_inner·α_inner).
				    Dim rohr_wstw_med= flaeche_aussen/pi/rohr_durchm_innen/zubahg;
				    // Starting surface temperature, 10 % of the way from the dew point toward the
				    // medium inlet temperature.
				    Dim temp_smsm_aus_hyp= temp_sm_ein_tau-(temp_sm_ein_tau-data.med_temp_ein)*0.1;
				    Dim temp_smsm_aus= temp_smsm_aus_hyp;
				    spez_wkap_feucht= spez_wkap_sm_mittel+x_sm_ein*dampf_wkap;
				    var ntfv= 0;
			        Dim wl_gesm_sog, temp_luft_aus_iter, temp_sm_ein_sog_aus;
				    // Inner loop for the surface temperature. It uses the same halving step as the
				    // outer loop, with a cap of 50 passes and a tolerance of 0.001 K.
				    while (true)
				    {
					    ntfv++;
					    sa.Add($"  Iteration i = {iter+1}, j = {ntfv}");
					    temp_smsm_aus= (temp_smsm_aus_hyp+temp_smsm_aus)/2;
					    Dim temppm= (temp_sm_ein_tau+temp_smsm_aus)/2, 
						    x_2pm= f_absfeuchte(temppm, data.luft_druck_bez, 1), enthalp_tmpm= spez_wkap_sm_mittel+x_2pm*dampf_wkap;
					    // Adds a latent term, built from x_2pm and the evaporation enthalpy at
					    // temppm, to the sensible capacity. Dividing by Dim.K gives it
					    // heat-capacity units. The larger sum wl_gswkap_snd raises the fin
					    // parameter, which lowers fin efficiency on a wet surface.
					    Dim l2pm= 3.7*x_2pm*(wasser_luft_molmasse+x_2pm)*1799.7/Math.Pow(238.7+as_celsius(temppm), 2)*(wasser_enthalp_verdampf+dampf_wkap*(temppm-Dim_tools.celsius_0))/Dim.K;
					    Dim wl_gswkap_snd= enthalp_tmpm+l2pm;
					    Dim aa32= root2(2*wl_aussen_ber/(wleitf_rip*data.lam_staerke)*wl_gswkap_snd/spez_wkap_feucht);
					    Dim atandiva2dkd_iter= tanh_div_x(dim2r(aa32*rad_halb_umstroem)), stim_rip_iter= dim2r((flaeche_rohr_aussen+atandiva2dkd_iter*flaeche_rip_aussen)/flaeche_aussen);
					    Dim lam_abstand2= wstw_aussen*(1-stim_rip_iter)/stim_rip_iter*spez_wkap_feucht/wl_gswkap_snd;
					    Dim 
						    wl2= volstrom_sm_bez/kaltwas_volstrom_d_bez/kaltwas_spez_wkap_mittel;
					    Dim a4= (lam_abstand2+rohr_wstw+rohr_wstw_med)/(spez_wkap_feucht*wstw_aussen);
					    if (data.gleichstrom)
						    throw new NotImplementedException("unbekannte Stromführung in 'Iteration i'");
                        // Solves a linear balance for the intermediate enthalpy. Inputs are the
                        // medium outlet temperature, the air inlet enthalpy weighted by wl2, and
                        // the boundary enthalpy weighted by a4. The air temperature and surface
                        // temperature at that point follow from it.
                        wl_gesm_sog= (temp_sm_ein_tau-temp_md_aus+wl2*enthalp_sm_ein+a4*enthalp_smg)/(wl2+a4);
					    temp_luft_aus_iter= data.luft_temp_ein-(enthalp_sm_ein-wl_gesm_sog)/(spez_wkap_sm_mittel+x_sm_ein*dampf_wkap);
					    temp_sm_ein_sog_aus= temp_sm_ein_tau-a4*(wl_gesm_sog-enthalp_smg);
					    // New surface temperature guess, placed between temp_sm_ein_sog_aus and
					    // the dew point in proportion to the wall-plus-medium share of the total
					    // resistance.
					    temp_smsm_aus_hyp= temp_sm_ein_sog_aus+(rohr_wstw_med+rohr_wstw)/(rohr_wstw_med+rohr_wstw+lam_abstand2)*(temp_sm_ein_tau-temp_sm_ein_sog_aus);
					    sa.Add($"  temp_sog_hyp:\t{format(as_celsius(temp_smsm_aus), "F2")}°C");
					    sa.Add($"  temp_sog:\t{format(as_celsius(temp_smsm_aus_hyp), "F2")}°C");
					    if (ntfv>=50 || abs(temp_smsm_aus-temp_smsm_aus_hyp)<=0.001*Dim.K)
						    break;
				    }
				    Dim x_aus_iter;
				    if (data.gleichstrom)
				        throw new NotImplementedException("unbekannte Stromführung in 'Iteration k'");
				    else
				        x_aus_iter= volstrom_sm_bez*(enthalp_sm_ein-wl_gesm_sog);
				    Dim temp_diff_ein2= data.luft_temp_ein-temp_md_aus_hyp, temp_diff_aus2= temp_luft_aus_iter-temp_sm_ein_sog_aus;
				    Dim ktm2= log_mean(temp_diff_ein2, temp_diff_aus2);
				    // Area needed to transfer that heat flow: heat flow times the total
				    // resistance, divided by the log-mean temperature difference.
				    Dim flaeche_sim_n2= x_aus_iter*(wstw_aussen+wstw_rip+rohr_wstw+rohr_wstw_med)/ktm2;
				    int ntf2= 0;
				    // Starts the second inner loop 35 % of the way from the medium inlet toward
				    // the air inlet temperature.
				    Dim win2_2= data.med_temp_ein+0.35*(data.luft_temp_ein-data.med_temp_ein);
				    Dim win2_2_hyp= win2_2;
				    Dim enthalp_win;
				    while (true)
				    {
					    ntf2++;
					    if (data.gleichstrom)
						    throw new NotImplementedException("unbekannte Stromführung in 'Iteration k'");
					    win2_2= (win2_2+win2_2_hyp)/2;
					    enthalp_win= f_luft_enthalp(win2_2, data.luft_druck_bez, 1);
					    // Linearises the saturation enthalpy between win2_2 and the dew point as a
					    // slope and intercept. The fin efficiency is then recomputed with that
					    // slope in place of the heat capacity.
					    Dim steigung2= (enthalp_smg-enthalp_win)/(temp_sm_ein_tau-win2_2);
					    Dim achsenabschnitt2= enthalp_win-steigung2*win2_2;
					    a2dkd= dim2r(root2(2*wl_aussen_ber/(wleitf_rip*data.lam_staerke)*steigung2/spez_wkap_feucht)*rad_halb_umstroem);
					    atandiva2dkd= Math.Tanh(a2dkd)/a2dkd;
					    Dim wl_rip_der_dkd= dim2r((flaeche_rohr_aussen+atandiva2dkd*flaeche_rip_aussen)/flaeche_aussen);
					    Dim lam_abstand4= wstw_aussen*(1-wl_rip_der_dkd)/wl_rip_der_dkd*spez_wkap_feucht/steigung2;
					    Dim wl_sim2= (lam_abstand4+rohr_wstw+rohr_wstw_med)/(spez_wkap_feucht*wstw_aussen);
					    // Intersects the medium/air balance with the linearised saturation line;
					    // win2_2_hyp is the temperature at that enthalpy.
					    enthalp_win= (temp_md_aus+wl_sim2*enthalp_sm_aus+achsenabschnitt2/steigung2)/(wl_sim2+1/steigung2);
					    win2_2_hyp= (enthalp_win-achsenabschnitt2)/steigung2;
					    if (ntf2>=50 || abs(win2_2-win2_2_hyp)<=0.001*Dim.K)
						    break;
				    }
				    // Area left over after the first zone; it carries the heat flow of the second
				    // zone.
				    Dim flaeche_umst= flaeche_aussen_ber-flaeche_sim_n2;
                    Dim temp_diff2;
				    if (data.gleichstrom)
					    temp_diff2= log_mean(enthalp_sm_ein-x_smg, wl_gesm_sog-enthalp_smg);
				    else
					    temp_diff2= log_mean(wl_gesm_sog-enthalp_smg, enthalp_sm_aus-enthalp_win);
				    // Heat flow of the second zone: area × log-mean enthalpy difference /
				    // (1/α_outer · humid cp). Added to the first zone, it gives the total used to
				    // set the next hypothesis.
				    Dim x_sog3= flaeche_umst*temp_diff2/wstw_aussen/spez_wkap_feucht;
				    Dim wa_gesamt_iter= x_aus_iter+x_sog3;
				    temp_md_aus_hyp= data.med_temp_ein+wa_gesamt_iter/kaltwas_volstrom_d_bez/kaltwas_spez_wkap_mittel;
                    sa.Add($"------------------");
                    if (iter+1>=50 || abs(temp_md_aus-temp_md_aus_hyp)<=0.0005*Dim.K)
					    break;
			    }
			    // Air-side NTU: total outer area / (air mass flow · humid cp · 1/α_outer).
			    double ntu_sm= dim2r(flaeche_aussen_ber/volstrom_sm_bez/spez_wkap_feucht/wstw_aussen);
			    Dim temp_sog_aus, enthalp_sog_aus;
			    // Despite the names, temp_sog_aus holds an enthalpy, h_in − (h_in − h_out)/(1 −
			    // e^−NTU), and fkttemp_smz turns it into the temperature stored in
			    // enthalp_sog_aus. With NTU = 2, the drop is scaled by 1/0.8647 ≈ 1.156.
			    temp_sog_aus= max0(enthalp_sm_ein-(enthalp_sm_ein-enthalp_sm_aus)/(1-Math.Exp(-ntu_sm)));
			    enthalp_sog_aus= fkttemp_smz(temp_sog_aus, data.luft_druck_bez);

			    // Outlet air temperature approaches the surface temperature as e^−NTU. The
			    // humidity ratio solves h = cp·t + x·(r0 + cpD·t) for x, shown ×1000 in g/kg.
			    Dim temp_sm_aus= enthalp_sog_aus+(data.luft_temp_ein-enthalp_sog_aus)*Math.Exp(-ntu_sm), luft_temp_aus0= temp_sm_aus-Dim_tools.celsius_0;
			    double luft_feuchte_aus= dim2r((enthalp_sm_aus-spez_wkap_sm_mittel*luft_temp_aus0)/(wasser_enthalp_verdampf+dampf_wkap*luft_temp_aus0));
			    sa.Add($"  luft_temp_aus:\t{format(as_celsius(temp_sm_aus), "F2")}°C");
			    sa.Add($"  luft_absfeuchte_aus:\t{format(luft_feuchte_aus*1000, "F2")}g/kg");
			    ts_ui_tools.msg_box(string.Join("\r\n", sa), "Ergebnisse");
		    }
		    catch(Exception ex)
		    {
			    ts_ui_tools.exception_box(ex);
		    }
	    }

	    /// <summary>
	    /// Integer editors are read through Value.Value, which throws if the field is empty. The
	    /// preset combo box is stored as an index, and the materials and medium come back null when
	    /// nothing is selected.
	    /// </summary>
	    public void get_data(ref to_kuehler_input data)
		{
			data.luft_volstrom_ein= edt_luft_volstrom_ein.ValueDim;
			data.luft_temp_ein= edt_luft_temp_ein.ValueDim;
			data.luft_feuchte_ein= edt_luft_feuchte_ein.ValueScaled;
			data.medium= get_cmb<to_medium>(cmb_medium);
			data.med_volstrom_ein= edt_med_volstrom_ein.ValueDim;
			data.med_temp_ein= edt_med_temp_ein.ValueDim;
			data.med_ant= edt_med_ant.ValueScaled;
			data.breite_berippt= edt_breite_berippt.ValueDim;
			data.rohr_anz_h= edt_rohr_anz_h.Value.Value;
			data.rohr_reihen= edt_rohr_reihen.Value.Value;
			data.luft_druck_bez= edt_luft_druck_bez.ValueDim;
			data.luft_temp_bez= edt_luft_temp_bez.ValueDim;
			data.gleichstrom= chk_gleichstrom.IsChecked.GetValueOrDefault();
			data.kreise= edt_kreise.Value.Value;
			data.rohr_config= cmb_rohr_config.SelectedIndex;
			data.raster_t= edt_raster_t.ValueDim;
			data.raster_h= edt_raster_h.ValueDim;
			data.raster_versetzt= chk_raster_versetzt.IsChecked.GetValueOrDefault();
			data.rohr_durchm_org= edt_rohr_durchm_org.ValueDim;
			data.rohr_wandst= edt_rohr_wandst.ValueDim;
			data.rohr_aufw= edt_rohr_aufw.ValueDim;
			data.rohr_mat= get_cmb<to_material>(cmb_rohr_mat);
			data.lam_mat= get_cmb<to_material>(cmb_lam_mat);
			data.lam_staerke= edt_lam_staerke.ValueDim;
			data.lam_strukt= cmb_lam_strukt.SelectedIndex;
			data.lam_extra= edt_lam_extra.ValueDim;
			data.lam_abstand= edt_lam_abst.ValueDim;
		}
		/// <summary>
		/// Setting cmb_rohr_config.SelectedIndex can fire the preset handler, which rewrites the
		/// geometry fields. The lines after it then write the record's own geometry values again,
		/// so values in a loaded file win over the preset.
		/// </summary>
		public void set_data(to_kuehler_input data)
		{
			edt_luft_volstrom_ein.ValueDim= data.luft_volstrom_ein;
			edt_luft_temp_ein.ValueDim= data.luft_temp_ein;
			edt_luft_feuchte_ein.ValueDim= data.luft_feuchte_ein;
			set_cmb(cmb_medium, data.medium);
			edt_med_volstrom_ein.ValueDim= data.med_volstrom_ein;
			edt_med_temp_ein.ValueDim= data.med_temp_ein;
			edt_med_ant.ValueDim= data.med_ant;
			edt_breite_berippt.ValueDim= data.breite_berippt;
			edt_rohr_anz_h.Value= data.rohr_anz_h;
			edt_rohr_reihen.Value= data.rohr_reihen;
			edt_luft_druck_bez.ValueDim= data.luft_druck_bez;
			edt_luft_temp_bez.ValueDim= data.luft_temp_bez;
			chk_gleichstrom.IsChecked= data.gleichstrom;
			edt_kreise.Value= data.kreise;
			cmb_rohr_config.SelectedIndex= data.rohr_config;
			edt_raster_t.ValueDim= data.raster_t;
			edt_raster_h.ValueDim= data.raster_h;
			chk_raster_versetzt.IsChecked= data.raster_versetzt;
			edt_rohr_durchm_org.ValueDim= data.rohr_durchm_org;
			edt_rohr_wandst.ValueDim= data.rohr_wandst;
			edt_rohr_aufw.ValueDim= data.rohr_aufw;
			set_cmb(cmb_rohr_mat, data.rohr_mat);
			set_cmb(cmb_lam_mat, data.lam_mat);
			edt_lam_staerke.ValueDim= data.lam_staerke;
			cmb_lam_strukt.SelectedIndex= data.lam_strukt;
			edt_lam_extra.ValueDim= data.lam_extra;
			edt_lam_abst.ValueDim= data.lam_abstand;
		}

		/// <summary>
		/// Copies only the geometry and materials of the chosen preset over the current inputs and
		/// keeps every other field, by reading through get_data and writing back through set_data.
		/// </summary>
		private void cmb_rohr_config_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			if (!started)
				return;
			ComboBox scr= (ComboBox)e.Source;
			to_lam_rohr_raster sel= (to_lam_rohr_raster)scr.SelectedItem;
			to_kuehler_input data= new to_kuehler_input();
			get_data(ref data);
			data.raster_t= sel.raster_t;
			data.raster_h= sel.raster_h;
			data.raster_versetzt= sel.raster_versetzt;
			data.rohr_durchm_org= sel.rohr_durchm_org;
			data.rohr_wandst= sel.rohr_wandst;
			data.rohr_aufw= sel.rohr_aufw;
			data.rohr_mat= sel.rohr_mat;
			data.lam_mat= sel.lam_mat;
			data.lam_staerke= sel.lam_staerke;
			data.lam_strukt= sel.lam_strukt;
			set_data(data);
		}


		protected override void OnGotKeyboardFocus(KeyboardFocusChangedEventArgs e)
		{
			base.OnGotKeyboardFocus(e);
		}

		protected override void OnLostKeyboardFocus(KeyboardFocusChangedEventArgs e)
		{
			base.OnLostKeyboardFocus(e);
		}

		public Control self => this;

		/// <summary>
		/// Activity handling is delegated to the shared standard routine in ts_wt_main.
		/// </summary>
		public void set_activity_state(tq_activity_state state)
		{
			ts_wt_main.set_std_activity_state(this, state);
		}

		public to_position_base position { get; set; }

		/// <summary>
		/// Serialises the current editor state the same way btn_save_Click does, so dirty compares
		/// what a save would write.
		/// </summary>
		private string as_json()
		{
			var data= new to_kuehler_input();
			get_data(ref data);
			var dict= data.as_dict();
            return fastJSON.JSON.ToJSON(dict);
        }
        public void reset_dirty()
		{
			backup_json= as_json();
		}

		/// <summary>
		/// Reserialises all inputs on every read and compares the result with the snapshot from
		/// reset_dirty.
		/// </summary>
		public bool dirty
		{
			get
			{
				return as_json()!=backup_json;
			}
		}
	}
}
