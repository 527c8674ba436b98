/*
 * Provides the input form and the calculations for a finned-tube air cooler. Air is cooled by a
 * liquid coolant, and the cooler can run partly dry and partly with condensation. The Auslegung
 * button runs WT_Auslegung, which takes fixed air inlet and outlet states and finds the needed
 * outer area, split into a dry and a wet zone. The Nachrechnung button runs WT_Nachrechnung, which
 * takes a fixed number of tube rows and iterates the outlet states. Both handlers read every
 * control through get_data, build a WT_Geometrie, call the static solver and show the result in a
 * message box. The solvers share static property functions for moist air and coolants. Dirty
 * tracking compares a JSON snapshot of the inputs.
 */
namespace ns_wt20
{
	using ns_mat_classes;
	using ns_tools;
	using ns_wpf_ex;
	using System;
	using System.Collections.Generic;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Input;
	using System.Windows.Markup;
	using static ns_tools.Dim;
	using static ns_tools.Dim_tools;

	public partial class sub_wt3 : UserControl, ti_transfer_data<to_kuehler_input_tw>, ti_subcontrol, ti_radio_scope, ti_position
	{
		/// <summary>
		/// The solvers compare these texts with the selected ComboBoxItem content, so the combo
		/// item texts must match them exactly. Any other Strömungsform text reaches a default
		/// branch that throws. Coolant type texts are only consulted when no to_medium is attached.
		/// </summary>
		public const string s_Gegenstrom = "Gegenstrom";
		public const string s_Gleichstrom = "Gleichstrom";
		public const string s_VDI = "VDI";
		public const string s_Wasser = "Wasser";
		public const string s_Antifrogen_L = "Antifrogen L";
		public const string s_Antifrogen_N = "Antifrogen N";
		public const string s_Pekasol2000 = "Pekasol 2000";

		/// <summary>
		/// These are the specific gas constants of dry air and water vapour. Their ratio, 287/461 ≈
		/// 0.6226, converts between vapour partial pressure and water content x (kg water per kg
		/// dry air) in Abs_Feuchte and in the back-calculations of relative humidity.
		/// </summary>
		public static readonly Dim luft_gaskonst = 287d * J / (kg * K);
		public static readonly Dim wasser_gaskonst = 461d * J / (kg * K);

		/// <summary>
		/// This constant Prandtl number of air is used by Nusseltzahl_L for every geometry type.
		/// </summary>
		public const double luft_Pr = 0.71;
		public static readonly Dim Cu_wkap = 328d * W / (m * K);
		public static readonly Dim Al_wkap = 223.95 * W / (m * K);
		/// <summary>
		/// The three constants below form the moist-air enthalpy in Enthalpie: h = cp_air·θ + x·(r0
		/// + cp_vapour·θ), with θ in °C. They also make up the moist-air heat capacity F_Formel_1
		/// used in the solvers.
		/// </summary>
		public static readonly Dim luft_wkapp = 1d * kJ / (kg * K);
		public static readonly Dim dampf_wkapp = 1.86 * kJ / (kg * K);
		public static readonly Dim dampf_enth_0C = 2500 * kJ / kg;

		/// <summary>
		/// Holds the serialized inputs taken at the last reset_dirty call. dirty compares against
		/// it.
		/// </summary>
		string backup_json = "";

		/// <summary>
		/// The coolant combos are filled before set_data runs. select_cmb_string can only select
		/// items that already exist, so a stored "* name" type can only be shown once its item has
		/// been added.
		/// </summary>
		public sub_wt3()
		{
			InitializeComponent();
			foreach (to_medium m in ts_wt_main.l_medium)
			{
				// Each medium from ts_wt_main.l_medium appears with a "* " prefix, and its Tag
				// holds the to_medium object. get_data later casts that Tag back, and a non-null
				// to_medium makes every coolant property function delegate to it.
				cmb_a_Kühlmittel_Typ.Items.Add(new ComboBoxItem() { Content = "* " + m.name, Tag = m });
				cmb_n_Kühlmittel_Typ.Items.Add(new ComboBoxItem() { Content = "* " + m.name, Tag = m });
			}
			to_kuehler_input_tw data = new();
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
		public Control self { get { return this; } }
		public void set_activity_state(tq_activity_state state)
		{
			ts_wt_main.set_std_activity_state(this, state);
		}
		public to_position_base position { get; set; }
		/// <summary>
		/// Re-reads every control through get_data, turns the data into a dictionary and serializes
		/// it with fastJSON. Each call to dirty therefore reads the whole form again.
		/// </summary>
		string as_json()
		{
			to_kuehler_input_tw data = new();
			get_data(ref data);
			Dictionary<string, dynamic?> d = data.as_dict();
			return fastJSON.JSON.ToJSON(d);
		}
		public void reset_dirty()
		{
			backup_json = as_json();
		}
		/// <summary>
		/// True as soon as the current serialization differs in text from the snapshot. Any change
		/// in any section counts, including the geometry section.
		/// </summary>
		public bool dirty
		{
			get
			{
				return as_json() != backup_json;
			}
		}

		/// <summary>
		/// A plain carrier for the geometry. raster_t and raster_h are the tube pitches,
		/// lam_staerke is the fin thickness and lam_teil is the fin pitch. RH multiplies every
		/// per-row tube area in the solvers. RR is only read by Nusseltzahl_L. Kreise divides the
		/// coolant flow in the velocity and Reynolds formulas.
		/// </summary>
		public class WT_Geometrie
		{
			public bool Fehler;
			public string WT_Typ;
			public Dim LB;
			public Dim HB;
			public Dim rohr_idia;
			public Dim rohr_adia;
			public Dim rohr_wleitf;
			public Dim raster_t;
			public Dim raster_h;
			public Dim lam_staerke;
			public Dim lam_teil;
			public Dim lam_wleitf;
			public double RH;
			public double RR;
			public bool fluchtend;
			public double Kreise;
		}

		/// <summary>
		/// Reads all controls again and copies only the g_ fields. Fehler is always false here, so
		/// the check in WT_Auslegung passes for geometry built by this method.
		/// </summary>
		public WT_Geometrie Einlesen_WT_Geometrie()
		{
			to_kuehler_input_tw data = new();
			get_data(ref data);
			WT_Geometrie WT = new()
			{
				Fehler = false,
				WT_Typ = data.g_WT_Typ,
				LB = data.g_b,
				HB = data.g_h,
				rohr_idia = data.g_d_i,
				rohr_adia = data.g_d_a,
				rohr_wleitf = data.g_lambda_W,
				raster_t = data.g_raster_t,
				raster_h = data.g_raster_h,
				lam_staerke = data.g_lam_staerke,
				lam_teil = data.g_lam_teil,
				lam_wleitf = data.g_lambda_R,
				RH = data.g_RH,
				RR = data.g_RR,
				fluchtend = data.g_fluchtend,
				Kreise = data.g_Kreise,
			};
			return WT;
		}
		/// <summary>
		/// Maps the a_ fields of the form into to_auslegung_input and runs the design calculation.
		/// Any exception is shown in a box instead of escaping the event handler. This covers a
		/// combo with no selection in get_data, a failing property correlation and an iteration
		/// limit.
		/// </summary>
		private void btn_WT_Auslegung_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				to_kuehler_input_tw data = new();
				get_data(ref data);

				to_auslegung_input input = new()
				{
					Strömungsform = data.a_Strömungsform,
					p_ges = data.a_p_ges,
					luft_volstrom = data.a_V_dot_L,
					luft_temp_bezug = data.a_theta_Bezug,
					luft_relfeu_bezug = data.a_phi_Bezug,
					luft_temp_ein = data.a_luft_temp_ein,
					luft_relfeu_ein = data.a_phi_LE,
					luft_absfeu_ein = data.a_x_LE,
					luft_temp_aus = data.a_luft_temp_aus,
					luft_relfeu_aus = data.a_phi_LA,
					luft_absfeu_aus = data.a_x_LA,
					med_typ = data.a_Kühlmittel_Typ,
					Kühlmittel = data.a_Kühlmittel,
					Konz = data.a_Konz,
					med_volstrom = data.a_V_dot_K,
					med_temp_ein = data.a_med_temp_ein
				};
				WT_Geometrie WT = Einlesen_WT_Geometrie();

				to_auslegung_output output = WT_Auslegung(input, WT);

				show_Auslegung(output);
			}
			catch (Exception ex)
			{
				ts_ui_tools.exception_box(ex);
			}
		}
		/// <summary>
		/// Relative humidities and water contents are plain fractions. The solver treats a relative
		/// humidity of exactly 0 as "not given" and then uses the matching water content instead.
		/// </summary>
		public class to_auslegung_input
		{
			public string Strömungsform;
			public Dim p_ges;
			public Dim luft_volstrom;
			public Dim luft_temp_bezug;
			public double luft_relfeu_bezug;
			public Dim luft_temp_ein;
			public double luft_relfeu_ein;
			public double luft_absfeu_ein;
			public Dim luft_temp_aus;
			public double luft_relfeu_aus;
			public double luft_absfeu_aus;
			public string med_typ;
			public ns_mat_classes.to_medium? Kühlmittel;
			public double Konz;
			public Dim med_volstrom;
			public Dim med_temp_ein;
		}
		/// <summary>
		/// The RR values are ratios of area to the outer area of one tube row, so they are row
		/// counts that can be fractional. A_WT is the sum of A_tr and A_feu.
		/// </summary>
		public class to_auslegung_output
		{
			public Dim A_WT;
			public Dim A_tr;
			public Dim A_feu;
			public double RR;
			public double RR_tr;
			public double RR_feu;
			public Dim Q_dot;
			public Dim med_temp_aus;
			public Dim V_med;
		}
		/// <summary>
		/// Runs the design steps in this order. First it works out air mass flow, humidity and
		/// enthalpies at both ends, and from them the duty and the coolant outlet temperature. Then
		/// it finds the dew point, the heat transfer coefficients, the areas and the resistances
		/// referred to the outer area. An iteration finds the surface state at the dry/wet
		/// boundary. The dry area comes from a log-mean temperature difference, and the wet area,
		/// after a second iteration, from a log-mean enthalpy difference.
		/// </summary>
		public static to_auslegung_output WT_Auslegung(to_auslegung_input input, WT_Geometrie WT)
		{
			if (WT.Fehler) throw new Exception("Eingabefehler");

			/* Eingabewerte */
			string Strömungsform = input.Strömungsform;	/* Strömungsform des Wärmeträgermediums im WT */

			/* Luftkreis */
			Dim p_ges = input.p_ges;	/* Gesamtdruck */
			Dim luft_volstrom = input.luft_volstrom;	/* Luftvolumenstrom */
			Dim luft_temp_bezug = input.luft_temp_bezug;	/* Temperatur im Messort des Luftvolumenstromes */
			double luft_relfeu_bezug = input.luft_relfeu_bezug;	/* rel. Feuchte im Messort des Luftvolumenstromes */
			Dim luft_temp_ein = input.luft_temp_ein;	/* T_LE */
			double luft_relfeu_ein = input.luft_relfeu_ein;	/* rel. Feuchte am Lufteintritt */
			double luft_absfeu_ein = input.luft_absfeu_ein;	/* Wassergehalt am Lufteintritt */
			Dim luft_temp_aus = input.luft_temp_aus;	/* T_LA */
			double luft_relfeu_aus = input.luft_relfeu_aus;	/* rel. Feuchte am Luftaustritt */
			double luft_absfeu_aus = input.luft_absfeu_aus;	/* Wassergehalt am Luftaustritt */

			/* Kühlmittelkreis */
			string med_typ = input.med_typ;	/* Wärmeträgermedium */
			to_medium? Kühlmittel = input.Kühlmittel;	/* Wärmeträgermedium */
			double Konz = input.Konz;	/* Konzentration des Wärmeträgermediums */
			Dim med_volstrom = input.med_volstrom;	/* Volumenstrom des Wärmeträgermediums */
			Dim med_temp_ein = input.med_temp_ein;	/* Temperatur des Wärmeträgermediums am Eintritt */

			// This is the density of the dry-air share at the point where the volume flow is
			// measured. luft_masstrom is therefore a dry-air mass flow, which matches enthalpies
			// given per kg of dry air.
			Dim luft_dichte = Dichte_trL(p_ges, luft_temp_bezug, luft_relfeu_bezug);
			Dim luft_masstrom = luft_volstrom * luft_dichte;
			// A nonzero relative humidity wins, and x is computed from it. Otherwise x is taken as
			// given and φ = x·p/((0.6226 + x)·p_s). For example, x = 0.01 at 20 °C and 101325 Pa
			// gives 1013.25/(0.6326·2337) ≈ 0.685.
			if (luft_relfeu_ein != 0)
			{
				luft_absfeu_ein = Abs_Feuchte(p_ges, luft_temp_ein, luft_relfeu_ein);
			}
			else
			{
				luft_relfeu_ein = dim2r(luft_absfeu_ein * p_ges / ((luft_gaskonst / wasser_gaskonst + (Dim)luft_absfeu_ein) * p_Dsätt(luft_temp_ein)));
			}
			if (luft_relfeu_aus != 0)
			{
				luft_absfeu_aus = Abs_Feuchte(p_ges, luft_temp_aus, luft_relfeu_aus);
			}
			else
			{
				luft_relfeu_aus = dim2r(luft_absfeu_aus * p_ges / ((luft_gaskonst / wasser_gaskonst + (Dim)luft_absfeu_aus) * p_Dsätt(luft_temp_aus)));
			}
			Dim luft_enth_ein = Enthalpie(luft_temp_ein, luft_absfeu_ein);
			Dim luft_enth_aus = Enthalpie(luft_temp_aus, luft_absfeu_aus);

			Dim med_masstrom = med_volstrom * Dichte_K(med_typ, Kühlmittel, Konz, med_temp_ein);	/* Massenstrom des Wärmeträgermediums */
			Dim med_wkap = Wärmekapazität_K(med_typ, Kühlmittel, Konz, med_temp_ein);
			double Pr_K = Prandlzahl_K(med_typ, Kühlmittel, Konz, med_temp_ein);
			// Q_dot is positive when the air loses enthalpy. The coolant takes up the same power,
			// so its outlet temperature rises by Q/(ṁ·cp). For example, 10 kW with 0.5 kg/s and
			// 4.19 kJ/(kg·K) gives about 4.8 K.
			Dim Q_dot = luft_masstrom * (luft_enth_ein - luft_enth_aus);
			Dim med_temp_aus = Q_dot / (med_masstrom * med_wkap) + med_temp_ein;

			Dim Taupunkttemp_luft;	/* Taupunkttemperatur im Lufteintritt / im Luftaustritt */
			// The dew point comes from the vapour partial pressure φ·p_s. Gegenstrom uses the air
			// inlet state and Gleichstrom the air outlet state.
			switch (Strömungsform)
			{
				case s_Gegenstrom:
					Taupunkttemp_luft = Taupunkttemperatur_L(luft_relfeu_ein * p_Dsätt(luft_temp_ein));
					break;
				case s_Gleichstrom:
					Taupunkttemp_luft = Taupunkttemperatur_L(luft_relfeu_aus * p_Dsätt(luft_temp_aus));
					break;
				default:
					throw new Exception("TCH: Strömungsform");
			}
			// This is the enthalpy of saturated air at the dew point, which is the air-side
			// enthalpy at the start of condensation. Both zone calculations use it as a reference.
			Dim Taupunkt_enth = Enthalpie(Taupunkttemp_luft, Abs_Feuchte(p_ges, Taupunkttemp_luft, 1));

			/* Wärmeübergangskoeffizienten */
			Dim alpha_L = Wärmeübergangskoeffizient_Luft(WT, p_ges, luft_masstrom, luft_temp_ein, luft_absfeu_ein, luft_temp_aus, luft_absfeu_aus);
			Dim alpha_K = Wärmeübergangskoeffizient_Kühlmittel(WT, med_typ, Kühlmittel, Konz, med_masstrom, med_temp_ein, med_temp_aus);

			/* Flächen */
			Dim A_Rippe = 2 * WT.LB / WT.lam_teil * (WT.raster_t * WT.HB - WT.RH * Math.PI * WT.rohr_adia * WT.rohr_adia / 4);
			Dim A_Rohr = WT.RH * Math.PI * WT.rohr_adia * WT.LB * ((Dim)1 - WT.lam_staerke / WT.lam_teil);
			Dim A_aussen = A_Rippe + A_Rohr;
			Dim A_innen = Math.PI * WT.rohr_idia * WT.LB * WT.RH;

			/* Wärmewiderstände bezogen auf die Außenfläche */
			Dim R_K = A_aussen / alpha_K / A_innen;
			Dim R_L = 1 / alpha_L;
			Dim R_Wand = A_aussen * Math.Log(dim2r(WT.rohr_adia / WT.rohr_idia)) / (WT.RH * 2 * Math.PI * WT.rohr_wleitf * WT.LB);

			/* Rippengeometrie */
			Dim lRq;
			Dim rRq;
			double eL;
			// The constants depend on the tube layout. For aligned tubes, lRq is the larger pitch
			// and rRq the smaller. For staggered tubes, lRq is the diagonal pitch √(t² + (h/2)²),
			// and rRq is raster_h unless raster_t is below raster_h/2. The VDI preset (staggered)
			// gives rRq = 31.6 mm, lRq ≈ 31.98 mm and eL ≈ 2.565.
			if (WT.fluchtend)
			{
				if (WT.raster_t >= WT.raster_h)
				{
					lRq = WT.raster_t;
					rRq = WT.raster_h;
				}
				else
				{
					lRq = WT.raster_h;
					rRq = WT.raster_t;
				}
				eL = 1.28 * dim2r(rRq / WT.rohr_adia) * Math.Sqrt(dim2r(lRq / rRq) - 0.2);
			}
			else
			{
				if (WT.raster_t >= 0.5 * WT.raster_h)
				{
					rRq = WT.raster_h;
				}
				else
				{
					rRq = 2 * WT.raster_t;
				}
				lRq = root2(WT.raster_t * WT.raster_t + WT.raster_h * WT.raster_h / 4);
				eL = 1.27 * dim2r(rRq / WT.rohr_adia) * Math.Sqrt(dim2r(lRq / rRq) - 0.3);
			}
			// ueC is an equivalent fin height used in every fin efficiency below. With the VDI
			// preset it is 6.6 mm·1.565·(1 + 0.35·ln 2.565) ≈ 13.7 mm. The formula needs eL > 1
			// for a positive height.
			Dim ueC = WT.rohr_adia / 2 * (eL - 1) * (1 + 0.35 * Math.Log(eL));

			/* Iteration der Oberflächentemperatur an der Grenze trocken/feucht */
			Dim theta_S = Taupunkttemp_luft;
			Dim theta_S_mem;
			Dim F_Formel;
			Dim F_Formel_1;
			Dim B_Formel;
			double H_Formel;
			Dim K_Formel;
			Dim R_Rippe;
			Dim W_Verh;
			Dim R_Verh;
			Dim luft_enth_grenz;
			Dim luft_temp_grenz;
			Dim med_temp_grenz;
			int cnt = 0;
			do
			{
				cnt++;
				if (cnt == 1000)
				{
					throw new Exception("Iteration für \"theta_SoG\" hat Limit erreicht! Die Berechnung wird abgebrochen!");
				}
				theta_S_mem = theta_S;

				Dim theta_mitt = (Taupunkttemp_luft + theta_S_mem) / 2;
				double x_Mitt = Abs_Feuchte(p_ges, theta_mitt, 1);

				// F_Formel is a heat-capacity-like factor. It is evaluated at the mean of the dew
				// point and the previous surface temperature, and adds to the dry-air and vapour
				// terms a term that grows with the saturation water content x_Mitt. F_Formel_1 is
				// the plain moist-air cp at the dew-point water content. The ratio F/F_1 turns the
				// dry fin parameter into a wet one.
				F_Formel = luft_wkapp + x_Mitt * dampf_wkapp + 3.7 / K * x_Mitt * (luft_gaskonst / wasser_gaskonst + (Dim)x_Mitt) * 1799.7 / ts_tools.pow2(as_celsius(theta_mitt) + 238.7) * (dampf_enth_0C + dampf_wkapp * as_celsius(theta_mitt) * K);
				F_Formel_1 = luft_wkapp + Abs_Feuchte(p_ges, Taupunkttemp_luft, 1) * dampf_wkapp;
				// This is the straight-fin parameter B = √(2α/(δ·λ)), scaled for wetting. The
				// efficiency tanh(X)/X with X = B·ueC is close to 1 for short fins and falls as X
				// grows. K_Formel then weights the fin area with this efficiency and the tube area
				// with 1.
				B_Formel = root2(2 * alpha_L / (WT.lam_staerke * WT.lam_wleitf) * F_Formel / F_Formel_1);
				double arg = dim2r(B_Formel * ueC);
				H_Formel = Math.Tanh(arg) / arg;
				K_Formel = (A_Rohr + H_Formel * A_Rippe) / A_aussen;
				// The fin's extra resistance is R_L·(1 − K)/K, scaled back by F_1/F. For K = 0.8
				// this is R_L·0.25 before scaling.
				R_Rippe = R_L * ((Dim)1 - K_Formel) / K_Formel * F_Formel_1 / F_Formel;
				W_Verh = luft_masstrom / (med_masstrom * med_wkap);
				R_Verh = (R_Rippe + R_Wand + R_K) / (F_Formel_1 * R_L);
				switch (Strömungsform)
				{
					case s_Gegenstrom:
						// The boundary air enthalpy comes from a linear balance between the
						// capacity ratio W_Verh and the resistance ratio R_Verh. The boundary air
						// temperature assumes dry cooling from the inlet with constant water
						// content. The new surface temperature divides the gap between dew point
						// and coolant by resistance share. With R_K + R_Wand = 1 and R_Rippe = 3,
						// the surface sits a quarter of the way from the coolant towards the dew
						// point.
						luft_enth_grenz = (Taupunkttemp_luft - med_temp_aus + W_Verh * luft_enth_ein + R_Verh * Taupunkt_enth) / (R_Verh + W_Verh);
						luft_temp_grenz = luft_temp_ein - (luft_enth_ein - luft_enth_grenz) / (luft_wkapp + Abs_Feuchte(p_ges, luft_temp_ein, luft_relfeu_ein) * dampf_wkapp);
						med_temp_grenz = Taupunkttemp_luft - R_Verh * (luft_enth_grenz - Taupunkt_enth);
						theta_S = med_temp_grenz + (R_K + R_Wand) / (R_K + R_Wand + R_Rippe) * (Taupunkttemp_luft - med_temp_grenz);
						break;
					case s_Gleichstrom:
						// Same balance for parallel flow, which starts from the air outlet side.
						// The denominator becomes R_Verh − W_Verh, so equal ratios make it zero.
						luft_enth_grenz = (Taupunkttemp_luft - med_temp_aus - W_Verh * luft_enth_aus + R_Verh * Taupunkt_enth) / (R_Verh - W_Verh);
						luft_temp_grenz = luft_temp_aus - (luft_enth_aus - luft_enth_grenz) / (luft_wkapp + Abs_Feuchte(p_ges, luft_temp_aus, luft_relfeu_aus) * dampf_wkapp);
						med_temp_grenz = Taupunkttemp_luft - R_Verh * (luft_enth_grenz - Taupunkt_enth);
						theta_S = med_temp_grenz + (R_K + R_Wand) / (R_K + R_Wand + R_Rippe) * (Taupunkttemp_luft - med_temp_grenz);
						break;
					default:
						throw new Exception("TCH: Strömungsform");
				}
			} while (abs(theta_S_mem - theta_S) >= 0.01 * K);

			/* Trockener Bereich */
			Dim Q_dot_tr;
			Dim theta_mitt_tr;
			switch (Strömungsform)
			{
				case s_Gegenstrom:
					// The dry zone's duty is the enthalpy drop up to the boundary. Its driving
					// force is the log-mean of the temperature differences at both ends: for 20 K
					// and 10 K this is 10/ln 2 ≈ 14.4 K. The two differences must be unequal and
					// of the same sign for the logarithm to be usable.
					Q_dot_tr = luft_masstrom * (luft_enth_ein - luft_enth_grenz);
					theta_mitt_tr = (luft_temp_ein - med_temp_aus - (luft_temp_grenz - med_temp_grenz)) / Math.Log(dim2r((luft_temp_ein - med_temp_aus) / (luft_temp_grenz - med_temp_grenz)));
					break;
				case s_Gleichstrom:
					Q_dot_tr = luft_masstrom * (luft_enth_grenz - luft_enth_aus);
					theta_mitt_tr = (luft_temp_grenz - med_temp_grenz - (luft_temp_aus - med_temp_aus)) / Math.Log(dim2r((luft_temp_grenz - med_temp_grenz) / (luft_temp_aus - med_temp_aus)));
					break;
				default:
					throw new Exception("TCH: Strömungsform");
			}
			// The dry fin efficiency uses B without the wetting factor. Area = duty × total
			// resistance / mean temperature difference, and dividing by one row's area gives the
			// dry row count.
			Dim B_tr = root2(2 * alpha_L / (WT.lam_wleitf * WT.lam_staerke));
			double arg_tr = dim2r(B_tr * ueC);
			double H_tr = Math.Tanh(arg_tr) / arg_tr;
			Dim K_tr = (A_Rohr + H_tr * A_Rippe) / A_aussen;
			Dim R_Rippe_tr = R_L * ((Dim)1 - K_tr) / K_tr;
			Dim A_tr = Q_dot_tr * (R_L + R_Rippe_tr + R_Wand + R_K) / theta_mitt_tr;
			double RR_tr = dim2r(A_tr / A_aussen);

			/* Feuchter Bereich: Iteration der mittleren Oberflächentemperatur am Austritt */
			Dim theta_SmA = (med_temp_ein + luft_temp_aus) / 2;
			Dim theta_SmA_mem;
			Dim h_SmA;
			Dim h_0;
			cnt = 0;
			do
			{
				cnt++;
				if (cnt == 1000)
				{
					throw new Exception("Iteration für \"theta_SmA\" hat Limit erreicht! Die Berechnung wird abgebrochen!");
				}
				theta_SmA_mem = theta_SmA;
				h_SmA = Enthalpie(theta_SmA_mem, Abs_Feuchte(p_ges, theta_SmA_mem, 1));
				// The saturation enthalpy is replaced by the secant line between the dew point and
				// the current surface temperature: F_Formel is the slope and h_0 is the value at 0
				// °C. The current surface temperature must differ from the dew point, otherwise
				// the slope divides by zero.
				F_Formel = (Taupunkt_enth - h_SmA) / (Taupunkttemp_luft - theta_SmA_mem);
				h_0 = h_SmA - F_Formel * as_celsius(theta_SmA_mem) * K;
				// F_Formel_1 here is the moist-air cp at the mean of the inlet and outlet water
				// contents, each recomputed from φ. Unlike the boundary iteration, it does not use
				// the dew-point content.
				F_Formel_1 = luft_wkapp + (Abs_Feuchte(p_ges, luft_temp_ein, luft_relfeu_ein) + Abs_Feuchte(p_ges, luft_temp_aus, luft_relfeu_aus)) / 2 * dampf_wkapp;
				B_Formel = root2(2 * alpha_L / (WT.lam_staerke * WT.lam_wleitf) * F_Formel / F_Formel_1);
				double arg = dim2r(B_Formel * ueC);
				H_Formel = Math.Tanh(arg) / arg;
				K_Formel = (A_Rohr + H_Formel * A_Rippe) / A_aussen;
				R_Rippe = R_L * ((Dim)1 - K_Formel) / K_Formel * F_Formel_1 / F_Formel;
				R_Verh = (R_Rippe + R_Wand + R_K) / (F_Formel_1 * R_L);
				switch (Strömungsform)
				{
					case s_Gegenstrom:
						// Solves for the surface enthalpy at the outlet end. It balances the
						// coolant temperature (inlet for Gegenstrom, outlet for Gleichstrom)
						// against the air outlet enthalpy through R_Verh. It then maps the
						// enthalpy back to a temperature along the same secant line.
						h_SmA = (as_celsius(med_temp_ein) * K + R_Verh * luft_enth_aus + h_0 / F_Formel) / (R_Verh + 1 / F_Formel);
						break;
					case s_Gleichstrom:
						h_SmA = (as_celsius(med_temp_aus) * K + R_Verh * luft_enth_aus + h_0 / F_Formel) / (R_Verh + 1 / F_Formel);
						break;
					default:
						throw new Exception("TCH: Strömungsform");
				}
				theta_SmA = celsius(dim2r((h_SmA - h_0) / F_Formel / K));
			} while (abs(theta_SmA_mem - theta_SmA) >= 0.01 * K);

			// The wet zone's duty is whatever the dry zone leaves of the total. Its driving force
			// is the log-mean enthalpy difference: air minus surface enthalpy at the boundary (at
			// the dew point) and at the outlet.
			Dim Q_dot_feu = Q_dot - Q_dot_tr;
			Dim h_mitt_feu;
			switch (Strömungsform)
			{
				case s_Gegenstrom:
					h_mitt_feu = (luft_enth_grenz - Taupunkt_enth - (luft_enth_aus - h_SmA)) / Math.Log(dim2r((luft_enth_grenz - Taupunkt_enth) / (luft_enth_aus - h_SmA)));
					break;
				case s_Gleichstrom:
					throw new Exception("TDB: h_SmE");
				default:
					throw new Exception("TCH: Strömungsform");
			}
			// Dividing the enthalpy potential by F_Formel_1 turns it into an equivalent
			// temperature difference. This gives area = Q·R_L·F_1/Δh_m. The F_Formel_1 left over
			// from the last wet-zone pass is used.
			Dim A_feu = Q_dot_feu * R_L * F_Formel_1 / h_mitt_feu;
			double RR_feu = dim2r(A_feu / A_aussen);
			Dim A_WT = A_tr + A_feu;
			double RR = dim2r(A_WT / A_aussen);
			// This is the coolant velocity in one circuit: volume flow / (Kreise·π·d_i²/4). For 2
			// m³/h, d_i = 12.4 mm and 4 circuits it is 5.556e-4/4.83e-4 ≈ 1.15 m/s.
			Dim V_med = med_volstrom / (WT.Kreise * Math.PI * 0.25 * WT.rohr_idia * WT.rohr_idia);
			return new to_auslegung_output()
			{
				A_WT = A_WT,
				A_tr = A_tr,
				A_feu = A_feu,
				RR = RR,
				RR_tr = RR_tr,
				RR_feu = RR_feu,
				Q_dot = Q_dot,
				med_temp_aus = med_temp_aus,
				V_med = V_med,
			};
		}
		/// <summary>
		/// Converts each Dim to a plain number by dividing by the display unit. Row counts have no
		/// unit, and the coolant temperature is shown in °C.
		/// </summary>
		public static void show_Auslegung(to_auslegung_output output)
		{
			ts_ui_tools.msg_box(
				"Wärmeübertragungsfläche " + ts_tools.format(dim2r(output.A_WT / m2)) + " m2\r\n" +
				"  trocken " + ts_tools.format(dim2r(output.A_tr / m2)) + " m2\r\n" +
				"  feucht " + ts_tools.format(dim2r(output.A_feu / m2)) + " m2\r\n" +
				"Anz. RR " + ts_tools.format(output.RR) + "\r\n" +
				"  trocken " + ts_tools.format(output.RR_tr) + "\r\n" +
				"  feucht " + ts_tools.format(output.RR_feu) + "\r\n" +
				"Austrittstemp (Kühlmittel) " + ts_tools.format(as_celsius(output.med_temp_aus)) + " °C\r\n" +
				"Leistung " + ts_tools.format(dim2r(output.Q_dot / kW)) + " kW\r\n" +
				"Geschwindigkeit (Kühlmittel) " + ts_tools.format(dim2r(output.V_med / (m / s))) + " m/s",
				"Ergebnis",
				"O"
			);
		}

		/// <summary>
		/// Maps the n_ fields into to_nachrechnung_input. The row count comes from edt_n_n_l, and
		/// errors are shown in a box just as in the design handler.
		/// </summary>
		private void btn_WT_Nachrechnung_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				to_kuehler_input_tw data = new();
				get_data(ref data);
				to_nachrechnung_input input = new()
				{
					Strömungsform = data.n_Strömungsform,
					p_ges = data.n_p_ges,
					luft_volstrom = data.n_V_dot_L,
					luft_temp_bezug = data.n_theta_Bezug,
					luft_relfeu_bezug = data.n_phi_Bezug,
					luft_temp_ein = data.n_luft_temp_ein,
					luft_relfeu_ein = data.n_phi_LE,
					luft_absfeu_ein = data.n_x_LE,
					med_typ = data.n_Kühlmittel_Typ,
					Kühlmittel = data.n_Kühlmittel,
					Konz = data.n_Konz,
					med_volstrom = data.n_V_dot_K,
					med_temp_ein = data.n_med_temp_ein,
					RR = data.n_n_l
				};
				WT_Geometrie WT = Einlesen_WT_Geometrie();

				to_nachrechnung_output output = WT_Nachrechnung(input, WT);

				show_Nachrechnung(output);
			}
			catch (Exception ex)
			{
				ts_ui_tools.exception_box(ex);
			}
		}
		/// <summary>
		/// No outlet air state is given. The solver derives it, and RR fixes the total outer area
		/// as A_aussen·RR.
		/// </summary>
		public class to_nachrechnung_input
		{
			public string Strömungsform;
			public Dim p_ges;
			public Dim luft_volstrom;
			public Dim luft_temp_bezug;
			public double luft_relfeu_bezug;
			public Dim luft_temp_ein;
			public double luft_relfeu_ein;
			public double luft_absfeu_ein;
			public string med_typ;
			public ns_mat_classes.to_medium? Kühlmittel;
			public double Konz;
			public Dim med_volstrom;
			public Dim med_temp_ein;
			public double RR;
		}
		public class to_nachrechnung_output
		{
			public Dim luft_temp_aus;
			public double luft_relfeu_aus;
			public double luft_absfeu_aus;
			public Dim med_temp_aus;
			public Dim Q_dot;
			public Dim V_med;
		}

		/// <summary>
		/// Repeats the design steps inside an outer loop over the coolant outlet temperature. Each
		/// pass turns the current guess into a duty and an air outlet enthalpy. It reruns the
		/// boundary and wet-zone iterations with the air outlet state from the previous pass, and
		/// takes the wet area as the remainder of the fixed area. From the achievable duty it
		/// derives a new coolant outlet temperature and a new air outlet state. The loop ends when
		/// the result stays within 0.01 K of the damped input.
		/// </summary>
		public static to_nachrechnung_output WT_Nachrechnung(to_nachrechnung_input input, WT_Geometrie WT)
		{
			string Strömungsform = input.Strömungsform;
			Dim p_ges = input.p_ges;
			Dim luft_volstrom = input.luft_volstrom;
			Dim luft_temp_bezug = input.luft_temp_bezug;
			double luft_relfeu_bezug = input.luft_relfeu_bezug;
			Dim luft_temp_ein = input.luft_temp_ein;
			double luft_relfeu_ein = input.luft_relfeu_ein;
			double luft_absfeu_ein = input.luft_absfeu_ein;
			string med_typ = input.med_typ;
			ns_mat_classes.to_medium? Kühlmittel = input.Kühlmittel;
			double Konz = input.Konz;
			Dim med_volstrom = input.med_volstrom;
			Dim med_temp_ein = input.med_temp_ein;
			double RR = input.RR;

			Dim luft_dichte = Dichte_trL(p_ges, luft_temp_bezug, luft_relfeu_bezug);
			Dim luft_masstrom = luft_volstrom * luft_dichte;
			if (luft_relfeu_ein != 0)
			{
				luft_absfeu_ein = Abs_Feuchte(p_ges, luft_temp_ein, luft_relfeu_ein);
			}
			else
			{
				luft_relfeu_ein = dim2r(luft_absfeu_ein * p_ges / ((luft_gaskonst / wasser_gaskonst + (Dim)luft_absfeu_ein) * p_Dsätt(luft_temp_ein)));
			}
			Dim luft_enth_ein = Enthalpie(luft_temp_ein, luft_absfeu_ein);
			Dim med_masstrom = med_volstrom * Dichte_K(med_typ, Kühlmittel, Konz, med_temp_ein);
			Dim med_wkap = Wärmekapazität_K(med_typ, Kühlmittel, Konz, med_temp_ein);
			double Pr_K = Prandlzahl_K(med_typ, Kühlmittel, Konz, med_temp_ein);

			/* Flächen */
			Dim A_Rippe = 2 * WT.LB / WT.lam_teil * (WT.raster_t * WT.HB - WT.RH * Math.PI * WT.rohr_adia * WT.rohr_adia / 4);
			Dim A_Rohr = WT.RH * Math.PI * WT.rohr_adia * WT.LB * ((Dim)1 - WT.lam_staerke / WT.lam_teil);
			Dim A_aussen = A_Rippe + A_Rohr;
			Dim A_innen = Math.PI * WT.rohr_idia * WT.LB * WT.RH;
			Dim A_WT = A_aussen * RR;

			Dim R_Wand = A_aussen * Math.Log(dim2r(WT.rohr_adia / WT.rohr_idia)) / (WT.RH * 2 * Math.PI * WT.rohr_wleitf * WT.LB);

			/* Rippengeometrie */
			Dim lRq;
			Dim rRq;
			double eL;
			if (WT.fluchtend)
			{
				if (WT.raster_t >= WT.raster_h)
				{
					lRq = WT.raster_t;
					rRq = WT.raster_h;
				}
				else
				{
					lRq = WT.raster_h;
					rRq = WT.raster_t;
				}
				eL = 1.28 * dim2r(rRq / WT.rohr_adia) * Math.Sqrt(dim2r(lRq / rRq) - 0.2);
			}
			else
			{
				if (WT.raster_t >= 0.5 * WT.raster_h)
				{
					rRq = WT.raster_h;
				}
				else
				{
					rRq = 2 * WT.raster_t;
				}
				lRq = root2(WT.raster_t * WT.raster_t + WT.raster_h * WT.raster_h / 4);
				eL = 1.27 * dim2r(rRq / WT.rohr_adia) * Math.Sqrt(dim2r(lRq / rRq) - 0.3);
			}
			Dim ueC = WT.rohr_adia / 2 * (eL - 1) * (1 + 0.35 * Math.Log(eL));

			/* Iteration der Austrittstemperatur des Kühlmittels */
			Dim med_temp_aus = (med_temp_ein + luft_temp_ein) / 2;
			Dim med_temp_aus_mem = med_temp_aus;
			Dim luft_temp_aus = luft_temp_ein;
			double luft_absfeu_aus = luft_absfeu_ein;
			double luft_relfeu_aus;
			Dim luft_enth_aus;
			Dim Q_dot;
			int cnt = 0;
			do
			{
				cnt++;
				if (cnt == 1000)
				{
					throw new Exception("Iteration für \"theta_SoG\" hat Limit erreicht! Die Berechnung wird abgebrochen!");
				}
				// Damping: the new guess moves only 10 % from the last guess towards the value
				// computed at the end of the previous pass. For example, 10 °C and 15 °C give 10.5
				// °C. On the first pass both are the start value, so nothing changes.
				med_temp_aus = med_temp_aus_mem + 0.1 * (med_temp_aus - med_temp_aus_mem);
				med_temp_aus_mem = med_temp_aus;
				// The duty follows from the coolant balance at the damped guess, and the air
				// outlet enthalpy from the same duty per kg of dry air.
				Q_dot = med_masstrom * med_wkap * (med_temp_aus - med_temp_ein);
				luft_enth_aus = luft_enth_ein - Q_dot / luft_masstrom;

				switch (Strömungsform)
				{
					case s_Gleichstrom:
						throw new Exception("Die Berechnung für einen Gleichstrom-WT ist noch nicht verfügbar!");
					case s_Gegenstrom:
						break;
					default:
						throw new Exception("TCH: Strömungsform");
				}

				// φ is computed from the previous pass's outlet water content and temperature, and
				// values above saturation are capped at 1.
				luft_relfeu_aus = dim2r(luft_absfeu_aus * p_ges / ((luft_gaskonst / wasser_gaskonst + (Dim)luft_absfeu_aus) * p_Dsätt(luft_temp_aus)));
				if (luft_relfeu_aus > 1)
				{
					luft_relfeu_aus = 1;
				}

				Dim Taupunkttemp_luft;
				switch (Strömungsform)
				{
					case s_Gegenstrom:
						Taupunkttemp_luft = Taupunkttemperatur_L(luft_relfeu_ein * p_Dsätt(luft_temp_ein));
						break;
					case s_Gleichstrom:
						Taupunkttemp_luft = Taupunkttemperatur_L(luft_relfeu_aus * p_Dsätt(luft_temp_aus));
						break;
					default:
						throw new Exception("TCH: Strömungsform");
				}
				Dim Taupunkt_enth = Enthalpie(Taupunkttemp_luft, Abs_Feuchte(p_ges, Taupunkttemp_luft, 1));

				// Both coefficients are recomputed every outer pass because they depend on the
				// current outlet temperatures.
				Dim alpha_L = Wärmeübergangskoeffizient_Luft(WT, p_ges, luft_masstrom, luft_temp_ein, luft_absfeu_ein, luft_temp_aus, luft_absfeu_aus);
				Dim alpha_K = Wärmeübergangskoeffizient_Kühlmittel(WT, med_typ, Kühlmittel, Konz, med_masstrom, med_temp_ein, med_temp_aus);
				Dim R_K = A_aussen / alpha_K / A_innen;
				Dim R_L = 1 / alpha_L;

				/* Iteration der Oberflächentemperatur an der Grenze trocken/feucht */
				Dim theta_S = Taupunkttemp_luft;
				Dim theta_S_mem;
				Dim F_Formel;
				Dim F_Formel_1;
				Dim B_Formel;
				double H_Formel;
				Dim K_Formel;
				Dim R_Rippe;
				Dim W_Verh;
				Dim R_Verh;
				Dim luft_enth_grenz;
				Dim luft_temp_grenz;
				Dim med_temp_grenz;
				int cnt_S = 0;
				do
				{
					cnt_S++;
					if (cnt_S == 1000)
					{
						throw new Exception("Iteration für \"theta_SoG\" hat Limit erreicht! Die Berechnung wird abgebrochen!");
					}
					theta_S_mem = theta_S;
					Dim theta_mitt = (Taupunkttemp_luft + theta_S_mem) / 2;
					double x_Mitt = Abs_Feuchte(p_ges, theta_mitt, 1);
					F_Formel = luft_wkapp + x_Mitt * dampf_wkapp + 3.7 / K * x_Mitt * (luft_gaskonst / wasser_gaskonst + (Dim)x_Mitt) * 1799.7 / ts_tools.pow2(as_celsius(theta_mitt) + 238.7) * (dampf_enth_0C + dampf_wkapp * as_celsius(theta_mitt) * K);
					F_Formel_1 = luft_wkapp + Abs_Feuchte(p_ges, Taupunkttemp_luft, 1) * dampf_wkapp;
					B_Formel = root2(2 * alpha_L / (WT.lam_staerke * WT.lam_wleitf) * F_Formel / F_Formel_1);
					double arg = dim2r(B_Formel * ueC);
					H_Formel = Math.Tanh(arg) / arg;
					K_Formel = (A_Rohr + H_Formel * A_Rippe) / A_aussen;
					R_Rippe = R_L * ((Dim)1 - K_Formel) / K_Formel * F_Formel_1 / F_Formel;
					W_Verh = luft_masstrom / (med_masstrom * med_wkap);
					R_Verh = (R_Rippe + R_Wand + R_K) / (F_Formel_1 * R_L);
					switch (Strömungsform)
					{
						case s_Gegenstrom:
							luft_enth_grenz = (Taupunkttemp_luft - med_temp_aus + W_Verh * luft_enth_ein + R_Verh * Taupunkt_enth) / (R_Verh + W_Verh);
							luft_temp_grenz = luft_temp_ein - (luft_enth_ein - luft_enth_grenz) / (luft_wkapp + Abs_Feuchte(p_ges, luft_temp_ein, luft_relfeu_ein) * dampf_wkapp);
							med_temp_grenz = Taupunkttemp_luft - R_Verh * (luft_enth_grenz - Taupunkt_enth);
							theta_S = med_temp_grenz + (R_K + R_Wand) / (R_K + R_Wand + R_Rippe) * (Taupunkttemp_luft - med_temp_grenz);
							break;
						case s_Gleichstrom:
							luft_enth_grenz = (Taupunkttemp_luft - med_temp_aus - W_Verh * luft_enth_aus + R_Verh * Taupunkt_enth) / (R_Verh - W_Verh);
							luft_temp_grenz = luft_temp_aus - (luft_enth_aus - luft_enth_grenz) / (luft_wkapp + Abs_Feuchte(p_ges, luft_temp_aus, luft_relfeu_aus) * dampf_wkapp);
							med_temp_grenz = Taupunkttemp_luft - R_Verh * (luft_enth_grenz - Taupunkt_enth);
							theta_S = med_temp_grenz + (R_K + R_Wand) / (R_K + R_Wand + R_Rippe) * (Taupunkttemp_luft - med_temp_grenz);
							break;
						default:
							throw new Exception("TCH: Strömungsform");
					}
				} while (abs(theta_S_mem - theta_S) >= 0.01 * K);

				/* Trockener Bereich */
				Dim Q_dot_tr;
				Dim theta_mitt_tr;
				switch (Strömungsform)
				{
					case s_Gegenstrom:
						Q_dot_tr = luft_masstrom * (luft_enth_ein - luft_enth_grenz);
						theta_mitt_tr = (luft_temp_ein - med_temp_aus - (luft_temp_grenz - med_temp_grenz)) / Math.Log(dim2r((luft_temp_ein - med_temp_aus) / (luft_temp_grenz - med_temp_grenz)));
						break;
					case s_Gleichstrom:
						Q_dot_tr = luft_masstrom * (luft_enth_grenz - luft_enth_aus);
						theta_mitt_tr = (luft_temp_grenz - med_temp_grenz - (luft_temp_aus - med_temp_aus)) / Math.Log(dim2r((luft_temp_grenz - med_temp_grenz) / (luft_temp_aus - med_temp_aus)));
						break;
					default:
						throw new Exception("TCH: Strömungsform");
				}
				Dim B_tr = root2(2 * alpha_L / (WT.lam_wleitf * WT.lam_staerke));
				double arg_tr = dim2r(B_tr * ueC);
				double H_tr = Math.Tanh(arg_tr) / arg_tr;
				Dim K_tr = (A_Rohr + H_tr * A_Rippe) / A_aussen;
				Dim R_Rippe_tr = R_L * ((Dim)1 - K_tr) / K_tr;
				Dim A_tr = Q_dot_tr * (R_L + R_Rippe_tr + R_Wand + R_K) / theta_mitt_tr;

				/* Feuchter Bereich: Iteration der mittleren Oberflächentemperatur am Austritt */
				Dim theta_SmA = (med_temp_ein + luft_temp_aus) / 2;
				Dim theta_SmA_mem;
				Dim h_SmA;
				Dim h_0;
				cnt_S = 0;
				do
				{
					cnt_S++;
					if (cnt_S == 1000)
					{
						throw new Exception("Iteration für \"theta_SmA\" hat Limit erreicht! Die Berechnung wird abgebrochen!");
					}
					theta_SmA_mem = theta_SmA;
					h_SmA = Enthalpie(theta_SmA_mem, Abs_Feuchte(p_ges, theta_SmA_mem, 1));
					F_Formel = (Taupunkt_enth - h_SmA) / (Taupunkttemp_luft - theta_SmA_mem);
					h_0 = h_SmA - F_Formel * as_celsius(theta_SmA_mem) * K;
					F_Formel_1 = luft_wkapp + (Abs_Feuchte(p_ges, luft_temp_ein, luft_relfeu_ein) + Abs_Feuchte(p_ges, luft_temp_aus, luft_relfeu_aus)) / 2 * dampf_wkapp;
					B_Formel = root2(2 * alpha_L / (WT.lam_staerke * WT.lam_wleitf) * F_Formel / F_Formel_1);
					double arg = dim2r(B_Formel * ueC);
					H_Formel = Math.Tanh(arg) / arg;
					K_Formel = (A_Rohr + H_Formel * A_Rippe) / A_aussen;
					R_Rippe = R_L * ((Dim)1 - K_Formel) / K_Formel * F_Formel_1 / F_Formel;
					R_Verh = (R_Rippe + R_Wand + R_K) / (F_Formel_1 * R_L);
					switch (Strömungsform)
					{
						case s_Gegenstrom:
							h_SmA = (as_celsius(med_temp_ein) * K + R_Verh * luft_enth_aus + h_0 / F_Formel) / (R_Verh + 1 / F_Formel);
							break;
						case s_Gleichstrom:
							h_SmA = (as_celsius(med_temp_aus) * K + R_Verh * luft_enth_aus + h_0 / F_Formel) / (R_Verh + 1 / F_Formel);
							break;
						default:
							throw new Exception("TCH: Strömungsform");
					}
					theta_SmA = celsius(dim2r((h_SmA - h_0) / F_Formel / K));
				} while (abs(theta_SmA_mem - theta_SmA) >= 0.01 * K);

				// The wet area is the fixed total minus the dry area just found. Inverting the
				// design relation then gives the wet duty that this area can carry.
				Dim A_feu = A_WT - A_tr;
				Dim h_mitt_feu;
				switch (Strömungsform)
				{
					case s_Gegenstrom:
						h_mitt_feu = (luft_enth_grenz - Taupunkt_enth - (luft_enth_aus - h_SmA)) / Math.Log(dim2r((luft_enth_grenz - Taupunkt_enth) / (luft_enth_aus - h_SmA)));
						break;
					case s_Gleichstrom:
						throw new Exception("TDB: h_SmE");
					default:
						throw new Exception("TCH: Strömungsform");
				}
				Dim Q_dot_feu = A_feu * h_mitt_feu / (R_L * F_Formel_1);
				Q_dot = Q_dot_tr + Q_dot_feu;
				// The coolant outlet temperature that follows from the duty becomes the undamped
				// target for the next pass. The loop condition compares it with the damped value
				// this pass started from.
				med_temp_aus = Q_dot / (med_masstrom * med_wkap) + med_temp_ein;

				/* Luftaustrittszustand */
				double NTU = dim2r(A_WT / (luft_masstrom * F_Formel_1 * R_L));
				Dim h_Sm = luft_enth_ein - (luft_enth_ein - luft_enth_aus) / (1 - Math.Exp(-NTU));
				Dim theta_Sm = Sättigungstemperatur_L(h_Sm, p_ges);
				luft_temp_aus = theta_Sm + (luft_temp_ein - theta_Sm) * Math.Exp(-NTU);
				luft_absfeu_aus = dim2r((luft_enth_aus - luft_wkapp * as_celsius(luft_temp_aus) * K) / (dampf_enth_0C + dampf_wkapp * as_celsius(luft_temp_aus) * K));
				luft_relfeu_aus = dim2r(luft_absfeu_aus * p_ges / ((luft_gaskonst / wasser_gaskonst + (Dim)luft_absfeu_aus) * p_Dsätt(luft_temp_aus)));
			} while (abs(med_temp_aus_mem - med_temp_aus) >= 0.01 * K);

			// Same per-circuit velocity as in the design result.
			Dim V_med = med_volstrom / (WT.Kreise * Math.PI * 0.25 * WT.rohr_idia * WT.rohr_idia);
			return new to_nachrechnung_output()
			{
				luft_temp_aus = luft_temp_aus,
				luft_relfeu_aus = luft_relfeu_aus,
				luft_absfeu_aus = luft_absfeu_aus,
				med_temp_aus = med_temp_aus,
				Q_dot = Q_dot,
				V_med = V_med,
			};
		}
		/// <summary>
		/// Relative humidity is shown in percent (divided by 0.01) and water content in g/kg
		/// (multiplied by 1000).
		/// </summary>
		public static void show_Nachrechnung(to_nachrechnung_output output)
		{
			ts_ui_tools.msg_box(
				"Luftaustrittstemp " + ts_tools.format(as_celsius(output.luft_temp_aus)) + " °C\r\n" +
				"Luftaustrittsfeuchte " + ts_tools.format(output.luft_relfeu_aus / 0.01) + " % r.F.\r\n" +
				"Luftaustrittsfeuchte " + ts_tools.format(output.luft_absfeu_aus * 1000) + " g/kg\r\n" +
				"Austrittstemp (Kühlmittel) " + ts_tools.format(as_celsius(output.med_temp_aus)) + " °C\r\n" +
				"Leistung " + ts_tools.format(dim2r(output.Q_dot / kW)) + " kW\r\n" +
				"Geschwindigkeit (Kühlmittel) " + ts_tools.format(dim2r(output.V_med / (m / s))) + " m/s",
				"Ergebnis",
				"O"
			);
		}

		/* Wärmeübergangskoeffizient für bewegte Luft */
		public static Dim Wärmeübergangskoeffizient_Luft(WT_Geometrie WT, Dim p_ges, Dim luft_masstrom, Dim luft_temp_ein, double luft_absfeu_ein, Dim luft_temp_aus, double luft_absfeu_aus)
		{
			Dim alpha_L;
			Dim Ueberstroemlaeng;
			Dim Dichte_feuLmittel = Dichte_feuL(p_ges, (luft_temp_ein + luft_temp_aus) / 2, (luft_absfeu_ein + luft_absfeu_aus) / 2);
			Dim dyn_Vis_Luftmittel = dyn_Viskosität_L((luft_temp_ein + luft_temp_aus) / 2);
			Dim c_wleift_Luft = Wärmeleitfähigkeit_L((luft_temp_ein + luft_temp_aus) / 2);
			Ueberstroemlaeng = Überströmlänge(WT);
			Dim u_F = luft_masstrom * (1 + luft_absfeu_ein) / (WT.LB * WT.HB * Dichte_feuLmittel);
			Dim umfang = u_F / ((Dim)1 - WT.rohr_adia / WT.raster_h - ((Dim)1 - WT.rohr_adia / WT.raster_h) * WT.lam_staerke / WT.lam_teil);
			double Reynoldszahl = dim2r(umfang * Ueberstroemlaeng * Dichte_feuLmittel / dyn_Vis_Luftmittel);
			double Nusseltzahl = Nusseltzahl_L(WT, Reynoldszahl);
			alpha_L = c_wleift_Luft * Nusseltzahl / Ueberstroemlaeng;
			return alpha_L;
		}
		/// <summary>
		/// VDI-type geometry uses a length built from the tube diameter and both pitches. Every
		/// other type name falls back to the outer tube diameter.
		/// </summary>
		public static Dim Überströmlänge(WT_Geometrie WT)
		{
			Dim Länge;
			switch (WT.WT_Typ)
			{
				case s_VDI:
					const double PI = Math.PI;
					Länge = PI / 2 * root2(pow2(WT.rohr_adia) + pow2(WT.raster_h * root2(1 / PI * WT.raster_t / WT.raster_h) - WT.rohr_adia / 2));
					break;
				default:
					Länge = WT.rohr_adia;
					break;
			}
			return Länge;
		}
		/// <summary>
		/// The VDI correlation reduces to 0.2·Re^0.694·Pr. Other types use val·Re^0.6·(area
		/// ratio)^−0.15·Pr^(1/3). For aligned tubes val is 0.22 above three rows and 0.2 otherwise.
		/// For staggered tubes only exact row counts 1, 2 and 3 pick 0.2, 0.33 and 0.36; any other
		/// value, such as 2.5 or 6, gets 0.38.
		/// </summary>
		public static double Nusseltzahl_L(WT_Geometrie WT, double Re)
		{
			double Nuss;
			double val;

			switch (WT.WT_Typ)
			{
				case s_VDI:
					Nuss = Re * luft_Pr * 0.2 * Math.Pow(Re, -0.306);
					break;
				default:
					if (WT.fluchtend)
					{
						if (WT.RR > 3)
						{
							val = 0.22;
						}
						else
						{
							val = 0.2;
						}
					}
					else
					{
						switch (WT.RR)
						{
							case 1: val = 0.2; break;
							case 2: val = 0.33; break;
							case 3: val = 0.36; break;
							default: val = 0.38; break;
						}
					}

					// fak1 and fak2 form an area ratio per fin pitch: fin surface plus exposed
					// tube against the bare tube surface.
					Dim fak1 = 2 * WT.HB * WT.raster_t + WT.RH * Math.PI * WT.rohr_adia * (WT.lam_teil - WT.lam_staerke - WT.rohr_adia / 2);
					Dim fak2 = Math.PI * WT.rohr_adia * WT.lam_teil * WT.RH;
					Nuss = val * Math.Pow(Re, 0.6) * Math.Pow(dim2r(fak1 / fak2), -0.15) * Math.Pow(luft_Pr, 1d / 3);
					break;
			}
			return Nuss;
		}

		/* Wärmeübergangskoeffizient für bewegte Kühlmediums */
		public static Dim Wärmeübergangskoeffizient_Kühlmittel(WT_Geometrie WT, string med_typ, to_medium? Kühlmittel, double Konz, Dim med_masstrom, Dim med_temp_ein, Dim med_temp_aus)
		{
			Dim alpha_K;
			Dim Dichte_K1;      /* Dichte des Kühlmittels in kg/m3 */
			Dim kinVis_K;           /* kinViskosität des Kühlmittels in m2/s */
			Dim c_wleit_K;          /* Wärmeleitfähigkeit des Kühlmittels in W/(m*K) */
			double Prandltzahl;
			double Reynoldszahl;
			double Nusseltzahl;

			// Properties are taken at the mean coolant temperature. Re = 4ṁ/(π·d_i·ν·ρ) with the
			// mass flow shared over RH·Kreise tubes. α = λ·Nu/d_i.
			Dichte_K1 = Dichte_K(med_typ, Kühlmittel, Konz, (med_temp_ein + med_temp_aus) / 2);
			kinVis_K = kinViskosität_K(med_typ, Kühlmittel, Konz, (med_temp_ein + med_temp_aus) / 2);		/* kinematische Viskosität, m2/s */
			c_wleit_K = Wärmeleitfähigkeit_K(med_typ, Kühlmittel, Konz, (med_temp_ein + med_temp_aus) / 2);
			Reynoldszahl = dim2r(4 * med_masstrom / (Math.PI * WT.rohr_idia * WT.RH * kinVis_K * Dichte_K1 * WT.Kreise));
			Prandltzahl = Prandlzahl_K(med_typ, Kühlmittel, Konz, (med_temp_ein + med_temp_aus) / 2);

			Nusseltzahl = Nusseltzahl_K(WT, Reynoldszahl, Prandltzahl);
			alpha_K = c_wleit_K * Nusseltzahl / WT.rohr_idia;

			return alpha_K;
		}
		/// <summary>
		/// Nu = 0.012·(Re^0.87 − 280)·Pr^0.4·(1 + (d_i/LB)^(2/3)). The bracket is only positive for
		/// Re above about 650.
		/// </summary>
		public static double Nusseltzahl_K(WT_Geometrie WT, double Re, double Pr)
		{
			double Nuss;
			Nuss = 0.012 * (Math.Pow(Re, 0.87) - 280) * Math.Pow(Pr, 0.4) * (1 + Math.Pow(dim2r(WT.rohr_idia / WT.LB), 2d / 3));
			return Nuss;
		}

		/// <summary>
		/// A selected to_medium always takes precedence. Otherwise the type text picks a built-in
		/// fit with temperature in °C and concentration in percent (Konz·100). Water at 20 °C gives
		/// 1000.018 + 0.412 − 2.4 + 0.131 ≈ 998.2 kg/m³, and a constant 1000 below 0 °C. Antifrogen
		/// N divides by the concentration, so it needs a nonzero Konz, and unknown type names
		/// throw.
		/// </summary>
		public static Dim Dichte_K(string med_typ, to_medium? Kühlmittel, double Konz, Dim theta)
		{
			if (Kühlmittel != null)
			{
				return Kühlmittel.f_dichte_fl(theta, (Dim)Konz);
			}

			double Dichte_K;
			double Theta = as_celsius(theta);
			double Konz_prz = Konz * 100;
			switch (med_typ)
			{
				case s_Wasser:
					if (Theta < 0)
					{
						Dichte_K = 1000;
					}
					else
					{
						Dichte_K = 1000.01796 + 0.02062 * Theta - 0.006 * Theta * Theta + 1.64104E-5 * Theta * Theta * Theta;
					}
					break;
				case s_Antifrogen_N:
					{
						double t1 = 1.22438086429079 - 12.0405834625189 / Konz_prz - 0.000833713756775784 * Theta + 280.134449562887 / (Konz_prz * Konz_prz);
						double t2 = 0.000000417822025405548 * Theta * Theta + 0.0162729019612546 * Theta / Konz_prz - 2325.04575501148 / (Konz_prz * Konz_prz * Konz_prz);
						double t3 = 1.67271561328806E-9 * Theta * Theta * Theta - 0.0000719338085633715 * Theta * Theta / Konz_prz - 0.0833259451965616 * Theta / (Konz_prz * Konz_prz);
						Dichte_K = 1000 * (t1 + t2 + t3);
						break;
					}
				case s_Antifrogen_L:
					{
						double t1 = 1.000593902302 + Konz_prz * (-0.00324363456523528 + Konz_prz * (0.0000180969845828298 + Konz_prz * -6.31679525732502E-8));
						double t2 = Theta * 0.00801646172649284;
						double t3 = 1 + Konz_prz * (-0.00424056235488425 + Konz_prz * 0.0000175113341027842);
						double t4 = Theta * (0.00798645325028532 + Theta * 0.00000761569140936898);
						Dichte_K = 1000 * (t1 + t2) / (t3 + t4);
						break;
					}
				case s_Pekasol2000:
					{
						// For Pekasol, the concentration is first mapped through a quadratic to a
						// fraction, and the property is a polynomial in that fraction with
						// temperature-dependent coefficients. The same mapping appears in the heat
						// capacity and conductivity fits.
						double pekasol = (-0.002554 * Konz_prz * Konz_prz + 1.2458 * Konz_prz + 0.92454) / 100;
						double t1 = 1001.24 - 0.0811309 * Theta - 0.00375195 * Theta * Theta;
						double t2 = 259.101 - 0.452562 * Theta + 0.0031855 * Theta * Theta;
						double t3 = 39.3507 + 0.0257112 * Theta - 0.000269182 * Theta * Theta;
						Dichte_K = t1 + t2 * pekasol + t3 * pekasol * pekasol;
						break;
					}
				default:
					throw new Exception("NYI: " + med_typ);
			}
			return Dichte_K * kg / m3;
		}
		/// <summary>
		/// The result is in kJ/(kg·K), with the same to_medium precedence and type dispatch as
		/// Dichte_K. Water at 20 °C gives 4.2176 − 0.0548 + 0.0266 − 0.0054 + 0.0005 ≈ 4.184.
		/// </summary>
		public static Dim Wärmekapazität_K(string med_typ, to_medium? Kühlmittel, double Konz, Dim theta)
		{
			if (Kühlmittel != null)
			{
				return Kühlmittel.f_wkap_fl(theta, (Dim)Konz);
			}

			double cp;
			double Theta = as_celsius(theta);
			switch (med_typ)
			{
				case s_Wasser:
					if (Theta < 0)
					{
						cp = 4.18;
					}
					else
					{
						cp = 4.21755 - 0.00274 * Theta + 0.000066476 * Theta * Theta - 0.000000673039 * Theta * Theta * Theta + 0.00000000282408 * Theta * Theta * Theta * Theta;
					}
					break;
				case s_Antifrogen_N:
					{
						double konz_prz = Konz * 100;
						double t1 = 4.18721572462015 + konz_prz * (-0.128473400618506 + konz_prz * (0.00172128557658911 + konz_prz * -7.25473110359279E-6));
						double t2 = Theta * (0.0055608043288931 + Theta * 0.0000057083594194094);
						double t3 = 1 + konz_prz * (-0.0280995830314945 + konz_prz * (0.000371176275682878 + konz_prz * -1.33645893913637E-6));
						double t4 = Theta * 0.00136822383359326;
						cp = (t1 + t2) / (t3 + t4);
						break;
					}
				case s_Antifrogen_L:
					{
						double konz_prz = Konz * 100;
						double t1 = 4.20516550637991 - 0.0445992244819161 * konz_prz + 0.0146673300618664 * Theta;
						double t2 = 0.000177527345219887 * konz_prz * konz_prz - 0.0000127564007507965 * Theta * Theta - 0.000103415624862362 * konz_prz * Theta;
						double t3 = 1 - 0.00862047955494431 * konz_prz + 0.00366772139720607 * Theta + 0.0000504906901045242 * konz_prz * konz_prz;
						double t4 = -0.00000526145004586746 * Theta * Theta - 0.0000330267342091514 * konz_prz * Theta;
						cp = (t1 + t2) / (t3 + t4);
						break;
					}
				case s_Pekasol2000:
					{
						double konz_prz = Konz * 100;
						double pekasol = (-0.002554 * konz_prz * konz_prz + 1.2458 * konz_prz + 0.92454) / 100;
						double t1 = (1 + 0.00029021 * Theta - 0.0000119030 * Theta * Theta + 0.00000016533 * Theta * Theta * Theta) * 4.2337;
						double t2 = (0.99998 - 0.0012041 * Theta - 0.00010925 * Theta * Theta + 0.0000016847 * Theta * Theta * Theta) * -2.5569;
						double t3 = (1 + 0.00043061 * Theta - 0.00036573 * Theta * Theta + 0.0000052023 * Theta * Theta * Theta) * 1.4148;
						double t4 = (1 + 0.0053626 * Theta - 0.0005818 * Theta * Theta + 0.0000078424 * Theta * Theta * Theta) * -0.46598;
						cp = t1 + t2 * pekasol + t3 * pekasol * pekasol + t4 * pekasol * pekasol * pekasol;
						break;
					}
				default:
					throw new Exception("NYI: " + med_typ);
			}
			return cp * kJ / (kg * K);
		}
		/// <summary>
		/// The result is in W/(m·K). For water at or above 0 °C it is 0.001·(708.07 −
		/// 152.26·e^(−θ/61.48)), which is about 0.598 at 20 °C. The Pekasol fit is scaled from mW
		/// to W by the final division by 1000.
		/// </summary>
		public static Dim Wärmeleitfähigkeit_K(string med_typ, to_medium? Kühlmittel, double Konz, Dim theta)
		{
			if (Kühlmittel != null)
			{
				return Kühlmittel.f_wleitf_fl(theta, (Dim)Konz);
			}

			Dim lambda;
			double Theta = as_celsius(theta);
			double konz_prz = Konz * 100;
			switch (med_typ)
			{
				case s_Wasser:
					if (Theta < 0)
					{
						lambda = (Dim)1000;
					}
					else
					{
						lambda = (Dim)(0.001 * (708.06547 - 152.26276 * Math.Exp(-Theta / 61.47898)));
					}
					break;
				case s_Antifrogen_N:
					{
						Dim t1 = (Dim)(0.578896057180452 + konz_prz * (-0.0119343918073561 + konz_prz * (0.000164555522934425 + konz_prz * -6.44546823660412E-7)));
						Dim t2 = (Dim)(Theta * (-0.00315999814024087 + Theta * 0.0000126472880253299));
						Dim t3 = (Dim)(1 + konz_prz * (-0.013065688128841 + konz_prz * 0.00015943687261206));
						Dim t4 = (Dim)(Theta * (-0.00722867005518267 + Theta * 0.0000292455401726651));
						lambda = (t1 + t2) / (t3 + t4);
						break;
					}
				case s_Antifrogen_L:
					{
						throw new Exception("Die Wärmeleitfähigkeit des Kühlmittels " + med_typ + " ist nicht verfügbar!");
					}
				case s_Pekasol2000:
					{
						double pekasol = (-0.002554 * konz_prz * konz_prz + 1.2458 * konz_prz + 0.92454) / 100;
						Dim t1 = (Dim)(587.46 + 1.2479 * Theta);
						Dim t2 = (Dim)((-1.5194 - 0.0046189 * Theta) * 100);
						lambda = (t1 + t2 * pekasol) / 1000;
						break;
					}
				default:
					throw new Exception("NYI: " + med_typ);
			}
			return lambda * W / (m * K);
		}
		/// <summary>
		/// The result is in m²/s. Water uses two decaying exponentials, giving about 1.002e-6 m²/s
		/// at 20 °C, and throws below 0 °C. Prandlzahl_K and the coolant heat transfer coefficient
		/// both call this, so such a case stops the whole calculation.
		/// </summary>
		public static Dim kinViskosität_K(string med_typ, to_medium? Kühlmittel, double Konz, Dim theta)
		{
			if (Kühlmittel != null)
			{
				return Kühlmittel.f_kinvis_fl(theta, (Dim)Konz);
			}

			double kVis;
			double Theta = as_celsius(theta);
			double konz_prz = Konz * 100;
			switch (med_typ)
			{
				case s_Wasser:
					if (Theta < 0)
					{
						throw new Exception("Temperatur des Kühlmittels " + med_typ + " ist kleiner als 0 °C!");
					}
					else
					{
						kVis = 0.000001 * (0.11395 + 0.74514 * Math.Exp(-Theta / 16.53508) + 0.92933 * Math.Exp(-Theta / 60.02784));
					}
					break;
				case s_Antifrogen_N:
					throw new Exception("Kinematische Viskosität des Kühlmittels " + med_typ + " ist nicht verfügbar!");
				case s_Antifrogen_L:
					{
						double t1 = 1.62332185893715 + konz_prz * (0.0359364271588099 + konz_prz * 0.00428207797257478);
						double t2 = Theta * (0.0151453428254536 + Theta * (0.000935668882623524 + Theta * -0.00000431328070344575));
						double t3 = 1 + konz_prz * -0.00408766459237199;
						double t4 = Theta * (0.0499443807458634 + Theta * (0.0011606702008305 + Theta * 0.00000953043902815835));
						kVis = (t1 + t2) / (t3 + t4) * 0.000001;
						break;
					}
				case s_Pekasol2000:
					throw new Exception("Kinematische Viskosität des Kühlmittels " + med_typ + " ist nicht verfügbar!");
				default:
					throw new Exception("Kinematische Viskosität des Kühlmittels " + med_typ + " ist nicht verfügbar!");
			}
			return kVis * m2 / s;
		}
		/// <summary>
		/// Pr = ν·ρ·cp/λ, with units cancelling through Dim. Water at 20 °C gives
		/// 1.002e-6·998.2·4184/0.598 ≈ 7.0. Since every property function is called, any type
		/// without a viscosity or conductivity fit throws here.
		/// </summary>
		public static double Prandlzahl_K(string med_typ, to_medium? Kühlmittel, double Konz, Dim theta)
		{
			Dim dichte = Dichte_K(med_typ, Kühlmittel, Konz, theta);
			Dim wkap = Wärmekapazität_K(med_typ, Kühlmittel, Konz, theta);
			Dim visk = kinViskosität_K(med_typ, Kühlmittel, Konz, theta);
			Dim wlei = Wärmeleitfähigkeit_K(med_typ, Kühlmittel, Konz, theta);
			return dim2r(visk * dichte * wkap / wlei);
		}
		/// <summary>
		/// Saturation vapour pressure uses 611 Pa times an exponential polynomial in °C, with one
		/// fit below 0 °C and another from 0 up to 100 °C. At 20 °C the exponent is about 1.3414,
		/// giving ≈ 2337 Pa. Every moist-air function calls this, so any temperature at or above
		/// 100 °C throws.
		/// </summary>
		public static Dim p_Dsätt(Dim theta)
		{
			double t = as_celsius(theta);
			double p_Dsätt;
			/* Begrenzung des Intervalls, Fehlermeldung mit Ende !!! */
			/* Zahlenwerte aber im Reallbereich */
			if (t < 0)
			{
				p_Dsätt = 611 * Math.Exp(-0.0004909965 + 0.08183197 * t - 0.0005552967 * t * t - 0.00002228376 * t * t * t - 0.0000006211808 * t * t * t * t);
			}
			else if (t < 100)
			{
				p_Dsätt = 611 * Math.Exp(-0.000191275 + 0.072580 * t - 0.000293900 * t * t + 0.000000984100 * t * t * t - 0.000000001920 * t * t * t * t);
			}
			else
			{
				throw new Exception("NYI: theta>=100");
			}
			return p_Dsätt * Pa;
		}
		/// <summary>
		/// This is the density of dry air alone, (p − φ·p_s)/(R_L·T), with T as an absolute Dim
		/// temperature. At 101325 Pa, 20 °C and φ = 0.5 it is 100157/(287·293.15) ≈ 1.19 kg/m³.
		/// </summary>
		public static Dim Dichte_trL(Dim p_ges, Dim theta, double phi)
		{
			return (p_ges - phi * p_Dsätt(theta)) / luft_gaskonst / theta;
		}
		/// <summary>
		/// This is the density of moist air with water content X: the dry-air value times (1 +
		/// X)/(1 + (R_D/R_L)·X).
		/// </summary>
		public static Dim Dichte_feuL(Dim p_ges, Dim theta, double X)
		{
			return p_ges / luft_gaskonst / theta * (1 + X) / ((Dim)1 + wasser_gaskonst / luft_gaskonst * X);
		}
		/// <summary>
		/// x = 0.6226·p_s/(p/φ − p_s), and φ = 1 gives the saturation content. At 20 °C, φ = 0.5
		/// and 101325 Pa the result is 1454.8/200313 ≈ 0.00726 kg/kg.
		/// </summary>
		public static double Abs_Feuchte(Dim p_ges, Dim theta, double phi)
		{
			double x;
			Dim p_Dsätt = sub_wt3.p_Dsätt(theta);
			x = dim2r(luft_gaskonst / wasser_gaskonst * p_Dsätt / (p_ges / phi - p_Dsätt));
			return x;
		}
		/// <summary>
		/// Enthalpy is per kg of dry air with 0 °C as reference, and the temperature is first
		/// turned into a °C value carried in K units. At 20 °C and x = 0.00726 it is 20 +
		/// 0.00726·2537.2 ≈ 38.4 kJ/kg.
		/// </summary>
		public static Dim Enthalpie(Dim theta, double X)
		{
			Dim hh;
			/* Berechnung der spezifischen Enthalpie feuchter Luft */
			Dim th = as_celsius(theta) * K;
			hh = luft_wkapp * th + X * (dampf_enth_0C + dampf_wkapp * th);
			return hh;
		}
		/// <summary>
		/// A cubic fit in °C. At 20 °C it gives about 1.824e-5 Pa·s.
		/// </summary>
		public static Dim dyn_Viskosität_L(Dim theta)
		{
			double Theta = as_celsius(theta);
			double V_R;           /* dynamische Viskosität in Pa.s */
			V_R = 1.72436E-5 + 5.04587E-8 * Theta - 3.923361E-11 * Theta * Theta + 4.046118E-14 * Theta * Theta * Theta;
			return V_R * Pa * s;
		}
		/// <summary>
		/// A cubic fit in °C. At 20 °C it gives about 0.0257 W/(m·K).
		/// </summary>
		public static Dim Wärmeleitfähigkeit_L(Dim theta)
		{
			double Theta = as_celsius(theta);
			double w_leit;           /* spezifische Wärmeleitfähigkeit in W/(m*K) */
			w_leit = 0.024178 + 7.634878E-5 * Theta - 4.663859E-8 * Theta * Theta + 4.612639E-11 * Theta * Theta * Theta;
			return w_leit * W / (m * K);
		}
		/// <summary>
		/// The inverse of the vapour pressure uses separate fits below 244 Pa and below 20000 Pa,
		/// and throws above. For 1168.4 Pa (20 °C at 50 %) it gives 4065/(23.621 − 7.0634) − 236.25
		/// ≈ 9.26 °C.
		/// </summary>
		public static Dim Taupunkttemperatur_L(Dim p_D)
		{
			double Theta;
			double p_DD = dim2r(p_D / Pa);
			if (p_DD < 244)
			{
				Theta = 6148.56 / (28.92517 - Math.Log(p_DD)) - 273.141;
			}
			else if (p_DD < 20000)
			{
				Theta = 4065 / (23.621 - Math.Log(p_DD)) - 236.2506;
			}
			else
			{
				throw new Exception("NYI: p_D>=20000");
			}
			return celsius(Theta);
		}
		/// <summary>
		/// Bisection between 0 and 60 °C, where theta is the lower bound and theta_min the upper
		/// bound, to find where saturated-air enthalpy equals h_S. It stops once the tested
		/// enthalpy is within 0.01 kJ/kg and returns the following midpoint. An h_S outside the
		/// saturation enthalpies at those two temperatures (about 9.4 kJ/kg at 0 °C and 101325 Pa)
		/// never gets close enough and throws on the 1000th pass.
		/// </summary>
		public static Dim Sättigungstemperatur_L(Dim h_S, Dim p_ges)
		{
			Dim theta_test1;
			Dim theta_test2;
			Dim theta = celsius(0);
			Dim theta_min = celsius(60);
			theta_test1 = (theta_min + theta) / 2;
			int cnt = 0;
			Dim h_Dift;
			double x_Tan;
			do
			{
				cnt++;
				if (cnt == 1000)
				{
					throw new Exception("Iteration für \"theta_Sm\" hat Limit erreicht! Das Berechnungsergebnis ist fehlerhaft!");
				}
				theta_test2 = theta_test1;
				x_Tan = dim2r(luft_gaskonst / wasser_gaskonst * p_Dsätt(theta_test2) / (p_ges - p_Dsätt(theta_test2)));
				h_Dift = Enthalpie(theta_test2, x_Tan);
				if (h_Dift > h_S)
				{
					theta_test1 = (theta_test2 + theta) / 2;
					theta_min = theta_test2;
				}
				else
				{
					theta_test1 = (theta_test2 + theta_min) / 2;
					theta = theta_test2;
				}
			} while (abs(h_Dift - h_S) >= 0.01 * kJ / kg);
			return theta_test1;
		}

		/// <summary>
		/// Selects the first item whose content text equals s exactly. Without a match the previous
		/// selection stays.
		/// </summary>
		public static void select_cmb_string(ComboBox cmb, string s)
		{
			foreach (object o in cmb.Items)
			{
				if (((o as ComboBoxItem)?.Content as string) == s)
				{
					cmb.SelectedItem = o;
					break;
				}
			}
		}

		/// <summary>
		/// Each combo must hold a selected ComboBoxItem, otherwise the dereference throws.
		/// Dimensioned fields use ValueDim and plain numbers use ValueScaled. The s_q field feeds
		/// raster_h, s_l feeds raster_t, t_R feeds the fin pitch and delta_R the fin thickness.
		/// </summary>
		public void get_data(ref to_kuehler_input_tw data)
		{
			data.g_WT_Typ = (string)(cmb_g_WT_Typ.SelectedValue as ComboBoxItem)!.Content;
			data.g_b = edt_g_b.ValueDim;
			data.g_h = edt_g_h.ValueDim;
			data.g_lam_teil = edt_g_t_R.ValueDim;
			data.g_lam_staerke = edt_g_delta_R.ValueDim;
			data.g_lambda_R = edt_g_lambda_R.ValueDim;
			data.g_d_a = edt_g_d_a.ValueDim;
			data.g_d_i = edt_g_d_i.ValueDim;
			data.g_raster_h = edt_g_s_q.ValueDim;
			data.g_raster_t = edt_g_s_l.ValueDim;
			data.g_RH = edt_g_n_q.ValueScaled;
			data.g_lambda_W = edt_g_lambda_W.ValueDim;
			data.g_RR = edt_g_n_l.ValueScaled;
			data.g_fluchtend = chk_g_fluchtend.IsChecked.GetValueOrDefault();
			data.g_Kreise = edt_g_Kreise.ValueScaled;

			data.a_Strömungsform = (string)(cmb_a_Strömungsform.SelectedValue as ComboBoxItem)!.Content;
			data.a_p_ges = edt_a_p_ges.ValueDim;
			data.a_V_dot_L = edt_a_V_dot_L.ValueDim;
			data.a_theta_Bezug = edt_a_theta_Bezug.ValueDim;
			data.a_phi_Bezug = edt_a_phi_Bezug.ValueScaled;
			data.a_luft_temp_ein = edt_a_luft_temp_ein.ValueDim;
			data.a_phi_LE = edt_a_phi_LE.ValueScaled;
			data.a_x_LE = edt_a_x_LE.ValueScaled;
			data.a_luft_temp_aus = edt_a_luft_temp_aus.ValueDim;
			data.a_phi_LA = edt_a_phi_LA.ValueScaled;
			data.a_x_LA = edt_a_x_LA.ValueScaled;
			data.a_Kühlmittel_Typ = (string)(cmb_a_Kühlmittel_Typ.SelectedValue as ComboBoxItem)!.Content;
			// The Tag cast yields the to_medium attached by the constructor. For an item without a
			// Tag, Kühlmittel is null, and the property functions then fall back to the type text.
			data.a_Kühlmittel = (to_medium)(cmb_a_Kühlmittel_Typ.SelectedValue as ComboBoxItem)!.Tag;
			data.a_Konz = edt_a_Konz.ValueScaled;
			data.a_V_dot_K = edt_a_V_dot_K.ValueDim;
			data.a_med_temp_ein = edt_a_med_temp_ein.ValueDim;

			data.n_Strömungsform = (string)(cmb_n_Strömungsform.SelectedValue as ComboBoxItem)!.Content;
			data.n_p_ges = edt_n_p_ges.ValueDim;
			data.n_V_dot_L = edt_n_V_dot_L.ValueDim;
			data.n_theta_Bezug = edt_n_theta_Bezug.ValueDim;
			data.n_phi_Bezug = edt_n_phi_Bezug.ValueScaled;
			data.n_luft_temp_ein = edt_n_luft_temp_ein.ValueDim;
			data.n_phi_LE = edt_n_phi_LE.ValueScaled;
			data.n_x_LE = edt_n_x_LE.ValueScaled;
			data.n_Kühlmittel_Typ = (string)(cmb_n_Kühlmittel_Typ.SelectedValue as ComboBoxItem)!.Content;
			data.n_Kühlmittel = (to_medium)(cmb_n_Kühlmittel_Typ.SelectedValue as ComboBoxItem)!.Tag;
			data.n_Konz = edt_n_Konz.ValueScaled;
			data.n_V_dot_K = edt_n_V_dot_K.ValueDim;
			data.n_med_temp_ein = edt_n_med_temp_ein.ValueDim;
			data.n_n_l = edt_n_n_l.ValueScaled;
		}
		/// <summary>
		/// This is the inverse of the g_ part of get_data. Plain numbers are wrapped as Dim before
		/// being written to the editors.
		/// </summary>
		public void set_data_g(to_kuehler_input_tw data)
		{
			select_cmb_string(cmb_g_WT_Typ, data.g_WT_Typ);
			edt_g_b.ValueDim = data.g_b;
			edt_g_h.ValueDim = data.g_h;
			edt_g_t_R.ValueDim = data.g_lam_teil;
			edt_g_delta_R.ValueDim = data.g_lam_staerke;
			edt_g_lambda_R.ValueDim = data.g_lambda_R;
			edt_g_d_a.ValueDim = data.g_d_a;
			edt_g_d_i.ValueDim = data.g_d_i;
			edt_g_s_q.ValueDim = data.g_raster_h;
			edt_g_s_l.ValueDim = data.g_raster_t;
			edt_g_n_q.ValueDim = (Dim)data.g_RH;
			edt_g_lambda_W.ValueDim = data.g_lambda_W;
			edt_g_n_l.ValueDim = (Dim)data.g_RR;
			chk_g_fluchtend.IsChecked = data.g_fluchtend;
			edt_g_Kreise.ValueDim = (Dim)data.g_Kreise;
		}
		public void set_data_a(to_kuehler_input_tw data)
		{
			select_cmb_string(cmb_a_Strömungsform, data.a_Strömungsform);
			edt_a_p_ges.ValueDim = data.a_p_ges;
			edt_a_V_dot_L.ValueDim = data.a_V_dot_L;
			edt_a_theta_Bezug.ValueDim = data.a_theta_Bezug;
			edt_a_phi_Bezug.ValueDim = (Dim)data.a_phi_Bezug;
			edt_a_luft_temp_ein.ValueDim = data.a_luft_temp_ein;
			edt_a_phi_LE.ValueDim = (Dim)data.a_phi_LE;
			edt_a_x_LE.ValueDim = (Dim)data.a_x_LE;
			edt_a_luft_temp_aus.ValueDim = data.a_luft_temp_aus;
			edt_a_phi_LA.ValueDim = (Dim)data.a_phi_LA;
			edt_a_x_LA.ValueDim = (Dim)data.a_x_LA;
			// The coolant is reselected by display text only. A to_medium stored in the data is
			// not restored directly, so its type text must include the "* " prefix used by the
			// constructor.
			select_cmb_string(cmb_a_Kühlmittel_Typ, data.a_Kühlmittel_Typ);
			edt_a_Konz.ValueDim = (Dim)data.a_Konz;
			edt_a_V_dot_K.ValueDim = data.a_V_dot_K;
			edt_a_med_temp_ein.ValueDim = data.a_med_temp_ein;
		}
		public void set_data_n(to_kuehler_input_tw data)
		{
			select_cmb_string(cmb_n_Strömungsform, data.n_Strömungsform);
			edt_n_p_ges.ValueDim = data.n_p_ges;
			edt_n_V_dot_L.ValueDim = data.n_V_dot_L;
			edt_n_theta_Bezug.ValueDim = data.n_theta_Bezug;
			edt_n_phi_Bezug.ValueDim = (Dim)data.n_phi_Bezug;
			edt_n_luft_temp_ein.ValueDim = data.n_luft_temp_ein;
			edt_n_phi_LE.ValueDim = (Dim)data.n_phi_LE;
			edt_n_x_LE.ValueDim = (Dim)data.n_x_LE;
			select_cmb_string(cmb_n_Kühlmittel_Typ, data.n_Kühlmittel_Typ);
			edt_n_Konz.ValueDim = (Dim)data.n_Konz;
			edt_n_V_dot_K.ValueDim = data.n_V_dot_K;
			edt_n_med_temp_ein.ValueDim = data.n_med_temp_ein;
			edt_n_n_l.ValueDim = (Dim)data.n_n_l;
		}

		/// <summary>
		/// The three sections are independent. Each default button below resets just one of them to
		/// the to_kuehler_input_tw defaults.
		/// </summary>
		public void set_data(to_kuehler_input_tw data)
		{
			set_data_g(data);
			set_data_a(data);
			set_data_n(data);
		}

		private void btn_g_default_Click(object sender, RoutedEventArgs e)
		{
			to_kuehler_input_tw data = new();
			set_data_g(data);
		}
		private void btn_a_default_Click(object sender, RoutedEventArgs e)
		{
			to_kuehler_input_tw data = new();
			set_data_a(data);
		}
		private void btn_n_default_Click(object sender, RoutedEventArgs e)
		{
			to_kuehler_input_tw data = new();
			set_data_n(data);
		}

		/// <summary>
		/// Fills only the geometry section with a VDI-type staggered coil. Kreise is not set here,
		/// so it keeps the to_kuehler_input_tw default.
		/// </summary>
		private void btn_g_default_hwt_Click(object sender, RoutedEventArgs e)
		{
			to_kuehler_input_tw data = new();
			data.g_WT_Typ = s_VDI;
			data.g_b = 920 * mm;
			data.g_h = 720 * mm;
			data.g_lam_teil = 2.4 * mm;
			data.g_lam_staerke = 0.15 * mm;
			data.g_lambda_R = 190 * W / (m * K);
			data.g_d_a = 13.2 * mm;
			data.g_d_i = 12.4 * mm;
			data.g_raster_h = 31.6 * mm;
			data.g_raster_t = 27.8 * mm;
			data.g_RH = 22;
			data.g_lambda_W = 372 * W / (m * K);
			data.g_RR = 6;
			data.g_fluchtend = false;
			set_data_g(data);
		}
	}
}
