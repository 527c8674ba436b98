/*
 * Sizes and rates a finned-tube air cooler that runs on a liquid coolant, behind a WPF form. The
 * design path takes fixed air inlet and outlet states and returns the needed surface, also counted
 * in rows. The rating path takes a row count and returns the air and coolant outlet states. Each
 * button handler copies its form fields into an input object, adds a WT_Geometrie built by
 * Einlesen_WT_Geometrie, passes both to a static calculation and shows the result in a message
 * box. Both calculations split the heat flow into a dry part and a wet part, using nested
 * fixed-point loops that throw on their 1000th pass. Those loops call static moist-air and coolant
 * property functions that use only constants, so the calculations keep no state between calls.
 */
using ns_tools;
using ns_wpf_ex;
using System;
using System.Xml.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using OxyPlot;
using static ns_wt20.sub_wt2;

namespace ns_wt20 {
   public partial class sub_wt2: UserControl, ti_subcontrol, ti_radio_scope, ti_position {

      /// <summary>
      /// WT_Auslegung and WT_Nachrechnung match the Strömungsform against these texts by exact
      /// string equality, so the combo entries must carry exactly these words; any other text
      /// reaches a default branch that throws "TCH: Strömungsform".
      /// </summary>
      public const string s_Gegenstrom = "Gegenstrom";
      public const string s_Gleichstrom = "Gleichstrom";

      /// <summary>
      /// A WT_Typ equal to this text selects the VDI forms in Überströmlänge and Nusseltzahl_L;
      /// every other type text takes their default branches.
      /// </summary>
      public const string s_VDI = "VDI";

      /// <summary>
      /// med_typ must equal one of these four texts; for any other text each coolant property
      /// function throws, either with "NYI: ..." or with the viscosity message.
      /// </summary>
      public const string s_Wasser = "Wasser";
      public const string s_Antifrogen_L = "Antifrogen L";
      public const string s_Antifrogen_N = "Antifrogen N";
      public const string s_Pekasol2000 = "Pekasol 2000";

      /// <summary>
      /// The ratio luft_gaskonst / wasser_gaskonst, 287 / 461 ≈ 0.6226, links vapour partial
      /// pressure and absolute humidity in Abs_Feuchte, in the relative-humidity back-calculations
      /// and in Sättigungstemperatur_L.
      /// </summary>
      public const double luft_gaskonst = 287; // J/(kg*K)
      public const double wasser_gaskonst = 461; // J/(kg*K)
      public const double luft_Pr = 0.71; // Prandtl-Zahl für Luft
      public const double Cu_wkap = 328; // J/(kg*K) - Wärmekap. Kupfer
      public const double Al_wkap = 223.95; // J/(kg*K) - Wärmekap. Aluminum
      /// <summary>
      /// luft_wkapp and dampf_wkapp are in kJ/(kg*K) and dampf_enth_0C is in kJ/kg, so Enthalpie
      /// returns kJ per kg of dry air, and any enthalpy difference times a mass flow in kg/s is a
      /// power in kW.
      /// </summary>
      public const double luft_wkapp = 1; // kJ/(kg*K) - Wärmekap. Luft
      public const double dampf_wkapp = 1.86; // kJ/(kg*K) - Wärmekap. Wasserdampf
      public const double dampf_enth_0C = 2500; // kJ/kg - Verdampfungsenthalpie von H2O bei 0C

      /// <summary>
      /// Fills every input with a worked default case, and the design and rating groups get the
      /// same air and coolant values. x_LE and x_LA are 0 while the relative humidities are set, so
      /// the calculations derive the absolute humidities from the relative ones.
      /// </summary>
      public sub_wt2()
      {
         // Has to run first, because it creates the edt_ and chk_ controls that the lines below
         // assign.
         this.InitializeComponent();

         // Geometry defaults are in mm and W/(m*K). Einlesen_WT_Geometrie divides the lengths by
         // 1000, so 920 mm becomes LB = 0.92 m.
         this.edt_g_b.Value = 920;
         this.edt_g_h.Value = 720;
         this.edt_g_t_R.Value = 2.4;
         this.edt_g_delta_R.Value = 0.15;
         this.edt_g_lambda_R.Value = 190;
         this.edt_g_d_a.Value = 13.2;
         this.edt_g_d_i.Value = 12.4;
         this.edt_g_s_q.Value = 31.6;
         this.edt_g_s_l.Value = 27.8;
         // n_q = 22 becomes WT.RH, the multiplier on every per-tube term in the area formulas. n_l
         // = 6 becomes WT.RR, which only selects the kd factor in Nusseltzahl_L.
         this.edt_g_n_q.Value = 22;
         this.edt_g_lambda_W.Value = 372;
         this.edt_g_n_l.Value = 6;

         // Unchecked means the non-fluchtend branch is used both for the fin length psi_r and for
         // kd.
         this.chk_g_fluchtend.IsChecked = false;

         // The calculations multiply p_ges by 100, so 1013 mbar becomes 101300 Pa.
         this.edt_a_p_ges.Value = 1013;            // mbar
         // The calculations divide by 3600 (6654.6572 m3/h ≈ 1.8485 m3/s), and the air density at
         // the reference state then turns this into a dry-air mass flow.
         this.edt_a_V_dot_L.Value = 6654.6572;     // m3/h
         this.edt_a_theta_Bezug.Value = 20;        // C
         this.edt_a_phi_Bezug.Value = 50;          // %
         this.edt_a_luft_temp_ein.Value = 32;      // C
         this.edt_a_phi_LE.Value = 50.15;          // %
         this.edt_a_x_LE.Value = 0;                // g/kg
         this.edt_a_luft_temp_aus.Value = 17;      // C
         this.edt_a_phi_LA.Value = 99;             // %
         this.edt_a_x_LA.Value = 0;                // g/kg

         // Konz goes into the glycol correlations in Vol%; the water correlations ignore it.
         this.edt_a_Konz.Value = 45;               // Vol%
         this.edt_a_V_dot_K.Value = 5760.7263;     // l/h
         this.edt_a_med_temp_ein.Value = 7;        // oC

         this.edt_n_p_ges.Value = 1013;            // mbar
         this.edt_n_V_dot_L.Value = 6654.6572;     // m3/h
         this.edt_n_theta_Bezug.Value = 20;        // C
         this.edt_n_phi_Bezug.Value = 50;          // %
         this.edt_n_luft_temp_ein.Value = 32;      // C
         this.edt_n_phi_LE.Value = 50.15;          // %
         this.edt_n_x_LE.Value = 0;                // g/kg

         this.edt_n_Konz.Value = 45;               // Vol%
         this.edt_n_V_dot_K.Value = 5760.7263;     // l/h
         this.edt_n_med_temp_ein.Value = 7;        // oC

         // edt_n_n_l is the row count for the rating run. It is separate from edt_g_n_l, which
         // feeds WT.RR.
         this.edt_n_n_l.Value = 6;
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

      public void set_activity_state(tq_activity_state state)
      {
         ts_wt_main.set_std_activity_state(this, state);
      }

      public to_position_base position { get; set; }

      string backup_json = "";

      string as_json()
      {
         return "";
      }

      public void reset_dirty()
      {
         this.backup_json = this.as_json();
      }

      public bool dirty => this.as_json() != this.backup_json;

      /// <summary>
      /// Builds a WT_Geometrie from the geometry fields. Every length goes from mm to m and the
      /// conductivities stay in W/(m*K). Fehler is set to false here, so geometry read this way
      /// passes the check at the start of WT_Auslegung.
      /// </summary>
      public sub_wt2.WT_Geometrie Einlesen_WT_Geometrie()
      {
         var WT = new sub_wt2.WT_Geometrie
         {
            Fehler = false,
            WT_Typ = (string)((ComboBoxItem)this.cmb_g_WT_Typ.SelectedValue).Content,     // Streng genommen sollte man hier das System.Windows.Controls.ComboBoxItem in einen string konvertieren
            // Die Größe des gesamten WTs ist über LB und HB in m anzugeben.
            LB = (double)this.edt_g_b.Value / 1000, // mm -> m
            HB = (double)this.edt_g_h.Value / 1000, // mm -> m
            rohr_idia = (double)this.edt_g_d_i.Value / 1000,  // mm -> m
            rohr_adia = (double)this.edt_g_d_a.Value / 1000,  // mm -> m
            rohr_wleitf = (double)this.edt_g_lambda_W.Value,  // W/(m*K)
            raster_t = (double)this.edt_g_s_l.Value / 1000,      // mm -> m
            raster_h = (double)this.edt_g_s_q.Value / 1000,      // mm -> m
            lam_staerke = (double)this.edt_g_delta_R.Value / 1000,  // mm -> m
            lam_teil = (double)this.edt_g_t_R.Value / 1000,   // mm -> m
            lam_wleitf = (double)this.edt_g_lambda_R.Value,       // W/(m*K)
            RH = (double)this.edt_g_n_q.Value,
            RR = (double)this.edt_g_n_l.Value,
            fluchtend = this.chk_g_fluchtend.IsChecked == true
         };

         return WT;
      }

      /// <summary>
      /// Any exception from reading the controls, from the calculation or from the display is
      /// caught and shown with exception_box. The calculation writes nothing back to the form.
      /// </summary>
      private void btn_WT_Auslegung_Click(object sender, RoutedEventArgs e)
      {
         try
         {
            #region ........................................................................ Ein-/Aus/Messwerte

            // Casting SelectedValue to ComboBoxItem and reading its Content expects each combo box
            // to hold ComboBoxItem entries with string content; any other item throws into the
            // catch below.
            var input = new sub_wt2.to_auslegung_input
            {
               Strömungsform = (string)((ComboBoxItem)this.cmb_a_Strömungsform.SelectedValue).Content, // Streng genommen sollte man hier das System.Windows.Controls.ComboBoxItem in einen string konvertieren

               p_ges = (double)this.edt_a_p_ges.Value,             // mbar
               luft_volstrom = (double)this.edt_a_V_dot_L.Value,   // m3/h
               luft_temp_bezug = (double)this.edt_a_theta_Bezug.Value,       // °C
               luft_relfeu_bezug = (double)this.edt_a_phi_Bezug.Value,       // % r.F.
               luft_temp_ein = (double)this.edt_a_luft_temp_ein.Value,       // °C
               luft_relfeu_ein = (double)this.edt_a_phi_LE.Value,           // % r.F.
               luft_absfeu_ein = (double)this.edt_a_x_LE.Value,             // g/kg
               luft_temp_aus = (double)this.edt_a_luft_temp_aus.Value,      // °C
               luft_relfeu_aus = (double)this.edt_a_phi_LA.Value,           // % r.F.
               luft_absfeu_aus = (double)this.edt_a_x_LA.Value,             // g/kg

               med_typ = (string)((ComboBoxItem)this.cmb_a_Kühlmittel_Typ.SelectedValue).Content,   // Streng genommen sollte man hier das System.Windows.Controls.ComboBoxItem in einen string konvertieren
               Konz = (double)this.edt_a_Konz.Value,               // Vol%
               med_volstrom = (double)this.edt_a_V_dot_K.Value,    // l/h
               med_temp_ein = (double)this.edt_a_med_temp_ein.Value,        // oC
            };
            #endregion Ein-/Aus/Messwerte

            // Die Geometrie des WTs wird im Formular eingelesen und liegt in der Struktur WT später vor.
            var WT = Einlesen_WT_Geometrie();

            // WT_Auslegung does all the work and returns a plain result object; show_Auslegung
            // only formats it.
            var output = WT_Auslegung(input, WT);
            show_Auslegung(output);
         }
         catch (Exception ex)
         {
            ts_ui_tools.exception_box(ex, "");
         }
      }

      /// <summary>
      /// Starts from fixed air inlet and outlet states. An energy balance gives the cooling load
      /// and the coolant outlet temperature. The theta_SoG loop and a log-mean temperature
      /// difference then give the dry surface. A second loop, which replaces the saturation
      /// enthalpy by a straight line, gives the wet surface. Both surfaces are returned as m2 and
      /// as multiples of the per-row surface A_lam.
      /// </summary>
      public static to_auslegung_output WT_Auslegung(to_auslegung_input input, WT_Geometrie WT)
      {
         // Fehler is a flag carried in the geometry; this throw stops the run before any property
         // function is called.
         if (WT.Fehler)
         {
            throw new Exception("Eingabefehler");
         }

         double A_tr, A_rohr, A_lam, A_Rohr;
         var Strömungsform = input.Strömungsform;
         // Every property function below expects Pa.
         var p_ges = input.p_ges * 100;                      // mbar -> Pa
         // luft_masstrom holds a volume flow in m3/s here and becomes a mass flow only at
         // luft_vstrom.
         var luft_masstrom = input.luft_volstrom / 3600;     // m3/h -> m3/s
         double dichte_luft_ein, luft_temp_ein, luft_absfeu_ein, luft_temp_aus;
         double luft_temp_bezug;
         double luft_relfeu_bezug, luft_relfeu_ein, luft_relfeu_aus;
         luft_temp_bezug = input.luft_temp_bezug;
         // Percentages become fractions and g/kg becomes kg/kg (50.15 % → 0.5015), the forms
         // Abs_Feuchte and Enthalpie work with.
         luft_relfeu_bezug = input.luft_relfeu_bezug / 100;
         luft_temp_ein = input.luft_temp_ein;
         luft_relfeu_ein = input.luft_relfeu_ein / 100;
         luft_absfeu_ein = input.luft_absfeu_ein / 1000;
         luft_temp_aus = input.luft_temp_aus;
         luft_relfeu_aus = input.luft_relfeu_aus / 100;
         double luft_absfeu_aus = input.luft_absfeu_aus / 1000;
         double h_Luft_ein, h_Luft_aus;
         var med_typ = input.med_typ;
         var Konz = input.Konz;
         // 5760.7263 l/h / 3600000 ≈ 0.0016002 m3/s.
         var med_masstrom = input.med_volstrom / 3600000;     // l/h -> m3/s
         double dichte_med, med_temp_ein, med_temp_aus = 0;
         med_temp_ein = input.med_temp_ein;
         double Q_dot;
         // The density comes from the reference state (theta_Bezug, phi_Bezug), not from the inlet
         // state, so the entered volume flow is read at that reference. 20 °C and 50 % give
         // p_Dsätt ≈ 2337 Pa and (101300 − 1168) / 287 / 293.15 ≈ 1.190 kg/m3.
         dichte_luft_ein = Dichte_trL(p_ges, luft_temp_bezug, luft_relfeu_bezug);
         // 1.8485 m3/s × 1.190 ≈ 2.200 kg/s of dry air; this flow multiplies every enthalpy
         // difference below.
         double luft_vstrom = luft_masstrom * dichte_luft_ein;    // kg/s
         // A nonzero relative humidity wins over an entered absolute one. 32 °C and 0.5015 give
         // p_Dsätt ≈ 4754 Pa and x ≈ 0.6226 × 4754 / (101300 / 0.5015 − 4754) ≈ 0.0150 kg/kg. If
         // both are 0, the else branch yields a relative humidity of 0, i.e. dry air.
         if (luft_relfeu_ein != 0)
         {
            // Wenn die Luft-Einlassfeuchte vorhanden ist, dann wird die absolute Einlassfeuchte
            // aus dieser berechnet.
            luft_absfeu_ein = Abs_Feuchte(p_ges, luft_temp_ein, luft_relfeu_ein);
         }
         else
         {
            // Wenn die Luft-Einlassfeuchte nicht vorhanden ist, aber die absolute Einlassfeuchte schon vorliegt, 
            // dann wird die relative Einlassfeuchte aus dieser berechnet.
            luft_relfeu_ein = luft_absfeu_ein * p_ges / ((luft_gaskonst / wasser_gaskonst + luft_absfeu_ein) * p_Dsätt(luft_temp_ein));
         }
         // Same rule at the outlet. The defaults 17 °C and 99 % give p_Dsätt ≈ 1936 Pa and x ≈
         // 0.0120 kg/kg.
         if (luft_relfeu_aus != 0)
         {
            // Wenn die Luft-Auslassfeuchte vorhanden ist, dann wird die absolute Auslassfeuchte
            // aus dieser berechnet.
            luft_absfeu_aus = Abs_Feuchte(p_ges, luft_temp_aus, luft_relfeu_aus);
         }
         else
         {
            // Wenn die Luft-Auslassfeuchte nicht vorhanden ist, aber die absolute Auslassfeuchte schon vorliegt, 
            // dann wird die relative Auslassfeuchte aus dieser berechnet.
            luft_relfeu_aus = luft_absfeu_aus * p_ges / ((luft_gaskonst / wasser_gaskonst + luft_absfeu_aus) * p_Dsätt(luft_temp_aus));
         }

         // Inlet: 32 + 0.0150 × (2500 + 1.86 × 32) ≈ 70.4 kJ/kg. Outlet: 17 + 0.0120 × 2531.6 ≈
         // 47.4 kJ/kg.
         h_Luft_ein = Enthalpie(luft_temp_ein, luft_absfeu_ein);
         h_Luft_aus = Enthalpie(luft_temp_aus, luft_absfeu_aus);

         // Coolant volume flow in m3/s times density in kg/m3, so dichte_med holds the coolant
         // mass flow in kg/s. It is used that way in the temperature rise, in t and as the mass
         // flow passed to the coolant heat transfer coefficient. All three property calls here use
         // the coolant inlet temperature.
         dichte_med = med_masstrom * Dichte_K(med_typ, Konz, med_temp_ein);
         double spez_wkap_med = Wärmekapazität_K(med_typ, Konz, med_temp_ein);       // J/(kg*K)
         double med_Pr = Prandlzahl_K(med_typ, Konz, med_temp_ein);


         // Wärmeleistung (kW)
         Q_dot = luft_vstrom * (h_Luft_ein - h_Luft_aus);
         // With the defaults the load above is about 2.200 × (70.4 − 47.4) ≈ 50.6 kW. Dividing it
         // by mass flow times heat capacity (the heat capacity correlations return about 4.18 for
         // water at 20 °C) gives the coolant temperature rise in kelvin.
         double benoetigte_Tenp_Differenz = Q_dot / (dichte_med * spez_wkap_med);
         med_temp_aus = benoetigte_Tenp_Differenz + med_temp_ein;


         // Abschätzung der Taupunkttemperatur von Luft
         double Taupunkt_Luft_ein;
         // Counter flow uses the dew point of the inlet air and co-flow that of the outlet air.
         // Both come from the partial vapour pressure phi × p_Dsätt; for the default inlet, 0.5015
         // × 4754 ≈ 2384 Pa gives about 20.3 °C.
         switch (Strömungsform)
         {
            case s_Gegenstrom:
               // Im Falle eines Gegenstrom-WTs
               Taupunkt_Luft_ein = Taupunkttemperatur_L(luft_relfeu_ein * p_Dsätt(luft_temp_ein));
               break;
            case s_Gleichstrom:
               // Im Falle eines Gleichstrom-WTs
               Taupunkt_Luft_ein = Taupunkttemperatur_L(luft_relfeu_aus * p_Dsätt(luft_temp_aus));
               break;
            default:
               throw new Exception("TCH: Strömungsform");
         }

         // Saturated (phi = 1) enthalpy at that dew point. Both iterations below use it as the
         // enthalpy where condensation starts.
         double h_Sw_Tw_Sw_Ein = Enthalpie(Taupunkt_Luft_ein, Abs_Feuchte(p_ges, Taupunkt_Luft_ein, 1));

         // Iterationsverfahren zur Abschätzung der theta_SoG, wenn die relative Luftfeuchte am Ein- und Austritt gleich ist
         double alpha_Luft = Wärmeübergangskoeffizient_Luft(WT, p_ges, luft_vstrom, luft_temp_ein, luft_absfeu_ein,
            luft_temp_aus, luft_absfeu_aus);
         // The coolant properties are evaluated at the mean of the coolant inlet and outlet
         // temperatures, so med_temp_aus must be set before this call. alpha_Luft above gets the
         // dry-air mass flow and both air states.
         double alpha_Wasser = Wärmeübergangskoeffizient_Kühlmittel(WT, med_typ, Konz, dichte_med, med_temp_ein, med_temp_aus);

         // Die Öberfläche ist die Überfläche pro WT
         A_tr = 2.0 * WT.LB / WT.lam_teil * (WT.raster_t * WT.HB - WT.RH * Math.PI * WT.rohr_adia * WT.rohr_adia / 4.0);
         // With the default geometry the fin area above, 2 × 0.92 / 0.0024 × (0.0278 × 0.72 − 22 ×
         // π × 0.0132² / 4), is about 13.04 m2. This tube area between the fins is 22 × π × 0.0132
         // × 0.92 × (1 − 0.15 / 2.4) ≈ 0.787 m2, so A_lam ≈ 13.82 m2 per row.
         A_rohr = WT.RH * Math.PI * WT.rohr_adia * WT.LB * (1.0 - WT.lam_staerke / WT.lam_teil);
         A_lam = A_tr + A_rohr;
         // Inner tube surface per row: π × 0.0124 × 0.92 × 22 ≈ 0.788 m2 by default.
         A_Rohr = Math.PI * WT.rohr_idia * WT.LB * WT.RH;
         // All resistances are referred to the outer surface A_lam so they can simply be added
         // later. For that reason the inner film resistance is scaled by A_lam / A_Rohr.
         double R_alpha_i = A_lam / alpha_Wasser / A_Rohr;
         double R_alpha_a = 1.0 / alpha_Luft;
         // Conduction through the tube wall, ln(d_a / d_i) / (2π λ LB) per tube, shared over RH
         // tubes and scaled by A_lam. 13.2 / 12.4 mm gives ln ≈ 0.0625.
         double R_lambda = A_lam * Math.Log(WT.rohr_adia / WT.rohr_idia) / (WT.RH * 2.0 * Math.PI * WT.rohr_wleitf * WT.LB);
         double psi_r, g_r, ls, u;

         // For fluchtend rows, u is the larger and ls the smaller of the two pitches. That makes u
         // / ls ≥ 1, so the root argument is at least 0.8.
         if (WT.fluchtend)
         {
            if (WT.raster_t >= WT.raster_h)
            {
               u = WT.raster_t;
               ls = WT.raster_h;
            }
            else
            {
               u = WT.raster_h;
               ls = WT.raster_t;
            }
            g_r = 1.28 * ls / WT.rohr_adia * Math.Sqrt(u / ls - 0.2);
         }
         else
         {
            // Otherwise ls is raster_h unless raster_t is below half of it, and u is √(raster_t² +
            // (raster_h / 2)²). With 27.8 and 31.6 mm this gives ls = 0.0316 m, u ≈ 0.0320 m and
            // g_r ≈ 1.27 × 2.394 × √0.712 ≈ 2.565.
            if (WT.raster_t >= 0.5 * WT.raster_h)
            {
               ls = WT.raster_h;
            }
            else
            {
               ls = 2.0 * WT.raster_t;
            }
            u = Math.Sqrt(WT.raster_t * WT.raster_t + WT.raster_h * WT.raster_h / 4.0);
            g_r = 1.27 * ls / WT.rohr_adia * Math.Sqrt(u / ls - 0.3);
         }

         // By default ≈ 0.0066 × 1.565 × (1 + 0.35 × ln 2.565) ≈ 0.0137 m. Every fin parameter is
         // multiplied by this length before tanh(x)/x gives the fin efficiency.
         psi_r = WT.rohr_adia / 2.0 * (g_r - 1.0) * (1.0 + 0.35 * Math.Log(g_r));

         // The theta_SoG loop starts at the dew point and repeats until two successive estimates
         // differ by less than 0.01 K.
         double iterK = Taupunkt_Luft_ein;

         double iterV;
         int FMcounter = 0;
         double y3E, y3SmE, ySoG;
         do {
            FMcounter++;
            // The throw comes at the start of the 1000th pass, so at most 999 passes complete.
            if (FMcounter == 1000) {
               throw new Exception("Iteration für \"theta_SoG\" hat Limit erreicht!"
                  + " Die Berechnung wird abgebrochen!");
            }
            iterV = iterK;
            // The saturation humidity at the mean of the dew point and the current estimate builds
            // a humid factor that is at least 1. Its ratio to fi_d_oG raises the fin parameter and
            // lowers U below their dry values.
            double fi_d = 1.0 + Abs_Feuchte(p_ges, (Taupunkt_Luft_ein + iterV) / 2, 1)
               * dampf_wkapp + 3.7 * Abs_Feuchte(p_ges, (Taupunkt_Luft_ein + iterV) / 2, 1)
                  * (luft_gaskonst / wasser_gaskonst + Abs_Feuchte(p_ges, (Taupunkt_Luft_ein + iterV) / 2,
                     1)) * 1799.7 / Math.Pow((Taupunkt_Luft_ein + iterV) / 2 + 238.7, 2)
                        * (dampf_enth_0C+ dampf_wkapp * (Taupunkt_Luft_ein + iterV) / 2);
            // Dry counterpart of fi_d, taken at the dew point only.
            double fi_d_oG = 1.0 + Abs_Feuchte(p_ges, Taupunkt_Luft_ein, 1) * dampf_wkapp;
            double fi_r = Math.Sqrt(2 * alpha_Luft / (WT.lam_staerke * WT.lam_wleitf) * fi_d / fi_d_oG);
            // tanh(x)/x tends to 1 for small x and to 1/x for large x; a zero argument would give
            // 0/0.
            double psi = Math.Tanh(fi_r * psi_r) / (fi_r * psi_r);
            // Surface efficiency weighted by area: the tube part counts fully and the fin part
            // counts by psi. So beta ≤ 1, and U is 0 only when psi is 1.
            double beta = (A_rohr + psi * A_tr) / A_lam;
            double U = R_alpha_a * (1.0 - beta) / beta * fi_d_oG / fi_d;
            // Air mass flow over coolant capacity flow. It does not change between passes, but it
            // is recomputed on every pass.
            double t = luft_vstrom / (dichte_med * spez_wkap_med);
            // Total resistance over the outer film resistance, scaled by the dry humid factor; it
            // weights the dew-point enthalpy in y3E.
            double Tau = (U + R_lambda + R_alpha_i) / (fi_d_oG * R_alpha_a);
            switch (Strömungsform)
            {
               case s_Gegenstrom:
                  // Im Falle eines Gegenstrom-WTs
                  y3E = (Taupunkttemperatur_L(luft_relfeu_ein * p_Dsätt(luft_temp_ein)) - med_temp_aus + t * h_Luft_ein + Tau * h_Sw_Tw_Sw_Ein) / (Tau + t);
                  y3SmE = luft_temp_ein - (h_Luft_ein - y3E) / (1.0 + Abs_Feuchte(p_ges, luft_temp_ein, luft_relfeu_ein) * dampf_wkapp);
                  ySoG = Taupunkttemperatur_L(luft_relfeu_ein * p_Dsätt(luft_temp_ein)) - Tau * (y3E - h_Sw_Tw_Sw_Ein);
                  // The new estimate moves ySoG toward the dew point by the fraction (R_alpha_i +
                  // R_lambda) / (R_alpha_i + R_lambda + U) of the gap. y3E, y3SmE and ySoG from
                  // the last pass are used after the loop.
                  iterK = ySoG + (R_alpha_i + R_lambda) / (R_alpha_i + R_lambda + U) * (Taupunkttemperatur_L(luft_relfeu_ein * p_Dsätt(luft_temp_ein)) - ySoG);
                  break;
               case s_Gleichstrom:
                  // Im Falle eines Gleichstrom-WTs
                  y3E = (Taupunkttemperatur_L(luft_relfeu_aus * p_Dsätt(luft_temp_aus)) - med_temp_aus - t * h_Luft_aus + Tau * h_Sw_Tw_Sw_Ein) / (Tau - t);
                  y3SmE = luft_temp_aus - (h_Luft_aus - y3E) / (1.0 + Abs_Feuchte(p_ges, luft_temp_aus, luft_relfeu_aus) * dampf_wkapp);
                  ySoG = Taupunkttemperatur_L(luft_relfeu_aus * p_Dsätt(luft_temp_aus)) - Tau * (y3E - h_Sw_Tw_Sw_Ein);
                  iterK = ySoG + (R_alpha_i + R_lambda) / (R_alpha_i + R_lambda + U) * (Taupunkttemperatur_L(luft_relfeu_aus * p_Dsätt(luft_temp_aus)) - ySoG);
                  break;
               default:
                  throw new Exception("TCH: Strömungsform");
            }
         } while (Math.Abs(iterV - iterK) >= 0.01);

         // The dry part ends where the air enthalpy reaches y3E. Counter flow measures its heat
         // flow from the inlet enthalpy down to y3E; co-flow measures it from the outlet enthalpy
         // up to y3E.
         double Q_dot_tr, dTm_tr;
         switch (Strömungsform)
         {
            case s_Gegenstrom:
               // Im Falle eines Gegenstrom-WTs
               Q_dot_tr = luft_vstrom * (h_Luft_ein - y3E);
               // Log-mean of the two end differences: air inlet minus coolant outlet, and y3SmE
               // minus ySoG. Equal differences make it 0/0, and differences of opposite sign make
               // the logarithm NaN; either value then passes into the areas.
               dTm_tr = (luft_temp_ein - med_temp_aus - (y3SmE - ySoG)) / Math.Log((luft_temp_ein - med_temp_aus) / (y3SmE - ySoG));
               break;
            case s_Gleichstrom:
               // Im Falle eines Gleichstrom-WTs
               Q_dot_tr = luft_vstrom * (y3E - h_Luft_aus);
               dTm_tr = (y3SmE - ySoG - (luft_temp_aus - med_temp_aus)) / Math.Log((y3SmE - ySoG) / (luft_temp_aus - med_temp_aus));
               break;
            default:
               throw new Exception("TCH: Strömungsform");
         }

         // Fin parameter without the humid factors, so beta_oG and UoG describe the dry surface
         // used for A_trocken.
         double fi_r_oG = Math.Sqrt(2 * alpha_Luft / (WT.lam_wleitf * WT.lam_staerke));
         double psi_r_oG = Math.Tanh(fi_r_oG * psi_r) / (fi_r_oG * psi_r);

         double beta_oG = (A_rohr + psi_r_oG * A_tr) / A_lam;
         double UoG = R_alpha_a * (1.0 - beta_oG) / beta_oG;
         // kW × 1000 gives W. W times the summed resistances in m2·K/W, divided by the log-mean
         // difference in K, gives m2.
         double A_trocken = Q_dot_tr * 1000 * (R_alpha_a + UoG + R_lambda + R_alpha_i) / dTm_tr;
         // Dry surface in rows; a surface equal to A_lam, about 13.82 m2 by default, is exactly
         // one row.
         double RR_tr = A_trocken / A_lam;

         // The second loop starts at the mean of the coolant inlet and air outlet temperatures, 12
         // °C with the defaults.
         double avg_temp_Luft_Stoer_alt = (med_temp_ein + luft_temp_aus) / 2;

         // Iterationsverfahren zur Bestimmung der Wärmeleistung
         FMcounter = 0;
         double h_Wasser_Stoer;
         double avg_temp_Luft_Stoer_neu;
         double avg_relfeu_Luft;
         double m_SW, P;
         // Each pass replaces the saturation enthalpy by a straight line through the dew point and
         // the current mean temperature. The loop repeats until that temperature moves less than
         // 0.01 K, and it throws on the 1000th pass.
         do {
            FMcounter++;
            if (FMcounter == 1000) {
               throw new Exception("Iteration für \"theta_SmA\" hat Limit erreicht!"
                  + " Die Berechnung wird abgebrochen!");
            }
            avg_temp_Luft_Stoer_neu = avg_temp_Luft_Stoer_alt;
            h_Wasser_Stoer = Enthalpie(avg_temp_Luft_Stoer_neu, Abs_Feuchte(p_ges, avg_temp_Luft_Stoer_neu, 1));
            // Slope of that line. If the current temperature equals the dew point, the division is
            // by zero and yields an infinity or NaN.
            m_SW = (h_Sw_Tw_Sw_Ein - h_Wasser_Stoer) / (Taupunkt_Luft_ein - avg_temp_Luft_Stoer_neu);
            // Intercept of the same line, so that h = P + m_SW × theta.
            P = h_Wasser_Stoer - m_SW * avg_temp_Luft_Stoer_neu;
            // Humid factor 1 + mean x × 1.86. With 0.0150 and 0.0120 kg/kg it is about 1.025, and
            // it is the same on every pass.
            avg_relfeu_Luft = 1 + (Abs_Feuchte(p_ges, luft_temp_ein, luft_relfeu_ein) + Abs_Feuchte(p_ges, luft_temp_aus, luft_relfeu_aus)) / 2 * dampf_wkapp;
            // Same fin parameter as in the first loop, but scaled by the line slope over the humid
            // factor.
            double fi_r_Stoer = Math.Sqrt(2 * alpha_Luft / (WT.lam_staerke * WT.lam_wleitf) * m_SW / avg_relfeu_Luft);
            double psi_Stoer = Math.Tanh(fi_r_Stoer * psi_r) / (fi_r_Stoer * psi_r);
            double beta_Stoer = (A_rohr + psi_Stoer * A_tr) / A_lam;

            // Fin resistance for the wet surface; it grows as beta_Stoer falls.
            double U_Stoer = R_alpha_a * (1 - beta_Stoer) / beta_Stoer * avg_relfeu_Luft / m_SW;
            // Total resistance over the outer film term. It weights the air outlet enthalpy
            // against the coolant temperature and the line.
            double T = (U_Stoer + R_lambda + R_alpha_i) / (avg_relfeu_Luft * R_alpha_a);

            // H_Wasser3:
            switch (Strömungsform)
            {
               // Counter flow pairs the coolant inlet with the air outlet; co-flow pairs the
               // coolant outlet with the air outlet.
               case s_Gegenstrom:
                  // Im Falle eines Gegenstrom-WTs
                  h_Wasser_Stoer = (med_temp_ein + T * h_Luft_aus + P / m_SW) / (T + 1.0 / m_SW);
                  break;
               case s_Gleichstrom:
                  // Im Falle eines Gleichstrom-WTs
                  h_Wasser_Stoer = (med_temp_aus + T * h_Luft_aus + P / m_SW) / (T + 1.0 / m_SW);
                  break;
               default:
                  throw new Exception("TCH: Strömungsform");
            }
            // Reads the new mean temperature back through the line as (h − P) / m_SW; the loop
            // condition compares it with the previous value.
            avg_temp_Luft_Stoer_alt = (h_Wasser_Stoer - P) / m_SW;
         }
         while (Math.Abs(avg_temp_Luft_Stoer_neu - avg_temp_Luft_Stoer_alt) >= 0.01);

         // The wet heat flow is whatever remains of the total load after the dry part.
         double Q_dot_feu = Q_dot - Q_dot_tr;
         double dTm_feu;
         switch (Strömungsform)
         {
            // Log-mean of enthalpy differences between air and saturated surface, at the dew-point
            // end and at the outlet end. It has the same 0/0 and NaN cases as dTm_tr.
            case s_Gegenstrom:
               // Im Falle eines Gegenstrom-WTs (Benötigte logarithmische Temperaturdifferenz)
               dTm_feu = (y3E - h_Sw_Tw_Sw_Ein - (h_Luft_aus - h_Wasser_Stoer)) / Math.Log((y3E - h_Sw_Tw_Sw_Ein) / (h_Luft_aus - h_Wasser_Stoer));
               break;
            case s_Gleichstrom:
               // Im Falle eines Gleichstrom-WTs
               double y10 = Taupunkttemperatur_L(luft_relfeu_ein * p_Dsätt(luft_temp_ein));
               double h_Luft_Null = 0;    // Enthalpie bei T = 0 °C

               // Im Falle eines Gleichstrom-WTs (Benötigte logarithmische Temperaturdifferenz)
               dTm_feu = (h_Luft_ein - h_Luft_Null - (y3E - h_Sw_Tw_Sw_Ein)) / Math.Log((h_Luft_ein - h_Luft_Null) / (y3E - h_Sw_Tw_Sw_Ein));
               throw new Exception("TDB: h_SmE");
            default:
               throw new Exception("TCH: Strömungsform");
         }

         // Built like A_trocken, but with only the outer film resistance, scaled by the humid
         // factor, over an enthalpy difference in kJ/kg instead of a temperature difference.
         double A_wet = Q_dot_feu * 1000 * R_alpha_a * avg_relfeu_Luft / dTm_feu;
         double RR_feu = A_wet / A_lam;
         // The total surface; the row result below is therefore RR_tr + RR_feu, not rounded to
         // whole rows.
         double A_gesamt = A_trocken + A_wet;

         {
            double RR_gesamt = A_gesamt / A_lam;
            // Surfaces in m2, rows as unrounded multiples of A_lam, load in kW, coolant outlet in
            // °C.
            var output = new to_auslegung_output
            {
               A_WT = A_gesamt,
               A_tr = A_trocken,
               A_feu = A_wet,
               RR = RR_gesamt,
               RR_tr = RR_tr,
               RR_feu = RR_feu,
               Q_dot = Q_dot,
               med_temp_aus = med_temp_aus,
            };
            return output;
         }
      }

      /// <summary>
      /// Joins the design result into one CRLF-separated text. Each number passes through the
      /// format() extension with its unit appended, and the text is shown in a box titled
      /// "Ergebnis".
      /// </summary>
      public static void show_Auslegung(to_auslegung_output output)
      {
         var s = "Wärmeübertragungsfläche " + output.A_WT.format() + " m2"
            + "\r\n  trocken " + output.A_tr.format() + " m2"
            + "\r\n  feucht " + output.A_feu.format() + " m2"
            + "\r\nAnz. RR " + output.RR.format()
            + "\r\n  trocken " + output.RR_tr.format()
            + "\r\n  feucht " + output.RR_feu.format()
            + "\r\nLeistung " + output.Q_dot.format() + " kW"
            + "\r\nAustrittstemp (Kühlmittel) " + output.med_temp_aus.format() + " °C"
         ;
         ts_ui_tools.msg_box(s, "Ergebnis");
      }

      /// <summary>
      /// Same pattern as the design handler, but with the n_ fields. The geometry group is shared,
      /// while the row count comes from edt_n_n_l.
      /// </summary>
      private void btn_WT_Nachrechnung_Click(object sender, RoutedEventArgs e)
      {
         try
         {
            #region ........................................................................ Ein-/Aus/Messwerte

            // No outlet air state is read here; the rating run computes it.
            var input = new sub_wt2.to_nachrechnung_input
            {
               Strömungsform = (string)((ComboBoxItem)this.cmb_n_Strömungsform.SelectedValue).Content, // Streng genommen sollte man hier das System.Windows.Controls.ComboBoxItem in einen string konvertieren

               p_ges = (double)this.edt_n_p_ges.Value,             // mbar
               luft_volstrom = (double)this.edt_n_V_dot_L.Value,   // m3/h
               luft_temp_bezug = (double)this.edt_n_theta_Bezug.Value,       // °C
               luft_relfeu_bezug = (double)this.edt_n_phi_Bezug.Value,       // % r.F.
               luft_temp_ein = (double)this.edt_n_luft_temp_ein.Value,       // °C
               luft_relfeu_ein = (double)this.edt_n_phi_LE.Value,           // % r.F.
               luft_absfeu_ein = (double)this.edt_n_x_LE.Value,             // g/kg

               med_typ = (string)((ComboBoxItem)this.cmb_n_Kühlmittel_Typ.SelectedValue).Content,   // Streng genommen sollte man hier das System.Windows.Controls.ComboBoxItem in einen string konvertieren
               Konz = (double)this.edt_n_Konz.Value,               // Vol%
               med_volstrom = (double)this.edt_n_V_dot_K.Value,    // l/h
               med_temp_ein = (double)this.edt_n_med_temp_ein.Value,        // oC
               RR = (double)this.edt_n_n_l.Value
            };
            #endregion Ein-/Aus/Messwerte

            // Die Geometrie des WTs wird im Formular eingelesen und liegt in der Struktur WT später vor.
            var WT = Einlesen_WT_Geometrie();

            // Any exception, including a non-converging loop, ends in the catch below, and nothing
            // is shown as a result.
            var output = WT_Nachrechnung(input, WT);
            show_Nachrechnung(output);
         }
         catch (Exception ex)
         {
            ts_ui_tools.exception_box(ex, "");
         }
      }

      /// <summary>
      /// Rates a given row count. It guesses the coolant outlet temperature and gets the load and
      /// the air outlet enthalpy by energy balance. It then splits the surface into dry and wet
      /// parts with the same two inner loops as WT_Auslegung, recomputes load and outlet states
      /// from those surfaces, and repeats until the coolant outlet temperature settles within 0.01
      /// K.
      /// </summary>
      public static to_nachrechnung_output WT_Nachrechnung(to_nachrechnung_input input
         , WT_Geometrie WT)
      {
         double A_tr, A_rohr, A_lam, A_Rohr;
         var Strömungsform = input.Strömungsform;
         var p_ges = input.p_ges * 100;                      // mbar -> Pa
         var luft_masstrom = input.luft_volstrom / 3600;     // m3/h -> m3/s
         double dichte_luft_ein, luft_temp_ein, luft_absfeu_ein, luft_temp_aus;
         double luft_temp_bezug;
         double luft_relfeu_bezug, luft_relfeu_ein, luft_relfeu_aus;
         luft_temp_bezug = input.luft_temp_bezug;
         luft_relfeu_bezug = input.luft_relfeu_bezug / 100;
         luft_temp_ein = input.luft_temp_ein;
         luft_relfeu_ein = input.luft_relfeu_ein / 100;
         luft_absfeu_ein = input.luft_absfeu_ein / 1000;
         var med_typ = input.med_typ;
         var Konz = input.Konz;
         var med_masstrom = input.med_volstrom / 3600000;     // l/h -> m3/s
         double dichte_med, med_temp_ein, med_temp_aus;
         med_temp_ein = input.med_temp_ein;

         double Q_dot;
         // The row count comes from the input and not from WT.RR; WT.RR still selects kd inside
         // alpha_Luft.
         double RR = input.RR;

         int FMcounter;
         dichte_luft_ein = Dichte_trL(p_ges, luft_temp_bezug, luft_relfeu_bezug);
         double luft_vstrom = luft_masstrom * dichte_luft_ein;    // kg/s
         if (luft_relfeu_ein != 0)
         {
            // Wenn die Luft-Einlassfeuchte vorhanden ist, dann wird die absolute Einlassfeuchte
            // aus dieser berechnet.
            luft_absfeu_ein = Abs_Feuchte(p_ges, luft_temp_ein, luft_relfeu_ein);
         }
         else
         {
            // Wenn die Luft-Einlassfeuchte nicht vorhanden ist, aber die absolute Einlassfeuchte schon vorliegt, 
            // dann wird die relative Einlassfeuchte aus dieser berechnet.
            luft_relfeu_ein = luft_absfeu_ein * p_ges / ((luft_gaskonst / wasser_gaskonst + luft_absfeu_ein) * p_Dsätt(luft_temp_ein));
         }
         double h_Luft_ein;
         // Enthalpie der Luft am WT-Eingang
         h_Luft_ein = Enthalpie(luft_temp_ein, luft_absfeu_ein);

         // As in WT_Auslegung, this is the coolant mass flow in kg/s.
         dichte_med = med_masstrom * Dichte_K(med_typ, Konz, med_temp_ein);

         double spez_wkap_med = Wärmekapazität_K(med_typ, Konz, med_temp_ein);       // J/(kg*K)
         double med_Pr = Prandlzahl_K(med_typ, Konz, med_temp_ein);

         // Die Öberfläche ist die Überfläche pro WT
         A_tr = 2.0 * WT.LB / WT.lam_teil * (WT.raster_t * WT.HB - WT.RH * Math.PI * WT.rohr_adia * WT.rohr_adia / 4.0);
         A_rohr = WT.RH * Math.PI * WT.rohr_adia * WT.LB * (1.0 - WT.lam_staerke / WT.lam_teil);
         A_lam = A_tr + A_rohr;

         // Total available surface, 13.82 × 6 ≈ 82.9 m2 by default. It stays fixed while the dry
         // part inside the loop changes.
         double A_Ges = A_lam * RR;

         // The first guess is the mean of coolant inlet and air inlet, (7 + 32) / 2 = 19.5 °C.
         med_temp_aus = (med_temp_ein + luft_temp_ein) / 2;
         double med_temp_aus_alt = med_temp_aus;
         // The air outlet starts at the inlet state, so on the first pass the outlet relative
         // humidity equals the inlet one.
         luft_temp_aus = luft_temp_ein;
         double luft_absfeu_aus = luft_absfeu_ein;
         double h_Luft_aus;
         FMcounter = 0;
         // Outer loop. Each pass ends with a fresh coolant outlet temperature and fresh air outlet
         // values; the condition compares the fresh temperature with the damped one from the start
         // of the pass.
         do {
            FMcounter++;
            // As with the inner loops, the throw at the start of the 1000th pass ends the run.
            if (FMcounter == 1000) {
               throw new Exception("Iteration für \"theta_SoG\" hat Limit erreicht!"
                  + " Die Berechnung wird abgebrochen!");
            }
            // Damping: moves only one tenth of the way from the last damped value toward the value
            // computed at the end of the previous pass. On the first pass both are equal, so the
            // guess stands.
            med_temp_aus = med_temp_aus_alt + 0.1 * (med_temp_aus - med_temp_aus_alt);
            med_temp_aus_alt = med_temp_aus;
            // Load from the coolant side. The air outlet enthalpy follows from the same load on
            // the air side.
            Q_dot = dichte_med * spez_wkap_med * (med_temp_aus - med_temp_ein);
            h_Luft_aus = h_Luft_ein - Q_dot / luft_vstrom;

            switch (Strömungsform)
            {
               case s_Gleichstrom:
                  throw new Exception("Die Berechnung für einen Gleichstrom-WT ist noch nicht verfügbar!");
               case s_Gegenstrom:
                  break;
               default:
                  throw new Exception("TCH: Strömungsform");
            }

            // Recomputed from the current outlet temperature and absolute humidity, which the end
            // of each pass updates.
            luft_relfeu_aus = luft_absfeu_aus * p_ges / ((luft_gaskonst / wasser_gaskonst + luft_absfeu_aus) * p_Dsätt(luft_temp_aus));

            // States above saturation are held at saturation for the dew point and humidity terms
            // below.
            if (luft_relfeu_aus > 1)
            {
               // relfeu_aus auf 100% = 1 (1.00001092188553 aus GESTIS Stoffdatenbank) setzen.
               luft_relfeu_aus = 1;
            }


            // Abschätzung der Taupunkttemperatur von Luft
            double Taupunkt_Luft_ein;
            switch (Strömungsform)
            {
               case s_Gegenstrom:
                  // Im Falle eines Gegenstrom-WTs
                  Taupunkt_Luft_ein = Taupunkttemperatur_L(luft_relfeu_ein * p_Dsätt(luft_temp_ein));
                  break;
               case s_Gleichstrom:
                  // Im Falle eines Gleichstrom-WTs
                  Taupunkt_Luft_ein = Taupunkttemperatur_L(luft_relfeu_aus * p_Dsätt(luft_temp_aus));
                  break;
               default:
                  throw new Exception("TCH: Strömungsform");
            }

            // Saturated enthalpy at the dew point, as in WT_Auslegung.
            double h_Sw_Tw_Sw_Ein = Enthalpie(Taupunkt_Luft_ein, Abs_Feuchte(p_ges, Taupunkt_Luft_ein, 1));

            // Iterationsverfahren zur Abschätzung der theta_SoG, wenn die relative Luftfeuchte am Ein- und Austritt gleich ist
            double alpha_Luft = Wärmeübergangskoeffizient_Luft(WT, p_ges, luft_vstrom, luft_temp_ein, luft_absfeu_ein, luft_temp_aus, luft_absfeu_aus);
            // Both coefficients are re-evaluated on every outer pass, because the air outlet state
            // and the coolant outlet temperature change between passes.
            double alpha_Wasser = Wärmeübergangskoeffizient_Kühlmittel(WT, med_typ, Konz, dichte_med, med_temp_ein, med_temp_aus);

            // Die Öberfläche ist die Überfläche pro WT
            A_tr = 2.0 * WT.LB / WT.lam_teil * (WT.raster_t * WT.HB - WT.RH * Math.PI * WT.rohr_adia * WT.rohr_adia / 4.0);
            A_rohr = WT.RH * Math.PI * WT.rohr_adia * WT.LB * (1.0 - WT.lam_staerke / WT.lam_teil);
            A_lam = A_tr + A_rohr;
            A_Rohr = Math.PI * WT.rohr_idia * WT.LB * WT.RH;
            double R_alpha_i = A_lam / alpha_Wasser / A_Rohr;
            double R_alpha_a = 1.0 / alpha_Luft;
            double R_lambda = A_lam * Math.Log(WT.rohr_adia / WT.rohr_idia) / (WT.RH * 2.0 * Math.PI * WT.rohr_wleitf * WT.LB);
            double psi_r, g_r, l, u;
            // Same pitch choice as in WT_Auslegung; l here plays the role of ls there.
            if (WT.fluchtend)
            {
               if (WT.raster_t >= WT.raster_h)
               {
                  u = WT.raster_t;
                  l = WT.raster_h;
               }
               else
               {
                  u = WT.raster_h;
                  l = WT.raster_t;
               }

               g_r = 1.28 * l / WT.rohr_adia * Math.Sqrt(u / l - 0.2);
            }
            else
            {
               if (WT.raster_t >= 0.5 * WT.raster_h)
               {
                  l = WT.raster_h;
               }
               else
               {
                  l = 2.0 * WT.raster_t;
               }
               u = Math.Sqrt(WT.raster_t * WT.raster_t + WT.raster_h * WT.raster_h / 4.0);
               g_r = 1.27 * l / WT.rohr_adia * Math.Sqrt(u / l - 0.3);
            }

            psi_r = WT.rohr_adia / 2.0 * (g_r - 1.0) * (1.0 + 0.35 * Math.Log(g_r));
            double iterK = Taupunkt_Luft_ein;
            double iterV;
            double y3E, y3SmE, ySoG;
            int FMcounter_innen = 0;
            // Inner theta_SoG loop with its own counter, reset for each outer pass.
            do {
               FMcounter_innen++;
               if (FMcounter_innen == 1000) {
                  throw new Exception("Iteration für \"theta_SoG\" hat Limit erreicht!"
                     + " Die Berechnung wird abgebrochen!");
               }
               iterV = iterK;
               double fi_d = 1.0 + Abs_Feuchte(p_ges, (Taupunkt_Luft_ein + iterV) / 2, 1) * dampf_wkapp + 3.7 * Abs_Feuchte(p_ges, (Taupunkt_Luft_ein + iterV) / 2, 1) * (luft_gaskonst / wasser_gaskonst + Abs_Feuchte(p_ges, (Taupunkt_Luft_ein + iterV) / 2, 1)) * 1799.7 / Math.Pow((Taupunkt_Luft_ein + iterV) / 2 + 238.7, 2) * (dampf_enth_0C + dampf_wkapp * (Taupunkt_Luft_ein + iterV) / 2);
               double fi_d_oG_a = 1.0 + Abs_Feuchte(p_ges, Taupunkt_Luft_ein, 1) * dampf_wkapp;
               double fi_r = Math.Sqrt(2 * alpha_Luft / (WT.lam_staerke * WT.lam_wleitf) * fi_d / fi_d_oG_a);
               double psi = Math.Tanh(fi_r * psi_r) / (fi_r * psi_r);
               double beta = (A_rohr + psi * A_tr) / A_lam;
               double U = R_alpha_a * (1.0 - beta) / beta * fi_d_oG_a / fi_d;
               double t = luft_vstrom / (dichte_med * spez_wkap_med);
               double Tau = (U + R_lambda + R_alpha_i) / (fi_d_oG_a * R_alpha_a);
               switch (Strömungsform)
               {
                  case s_Gegenstrom:
                     // Im Falle eines Gegenstrom-WTs
                     y3E = (Taupunkttemperatur_L(luft_relfeu_ein * p_Dsätt(luft_temp_ein)) - med_temp_aus + t * h_Luft_ein + Tau * h_Sw_Tw_Sw_Ein) / (Tau + t);
                     y3SmE = luft_temp_ein - (h_Luft_ein - y3E) / (1.0 + Abs_Feuchte(p_ges, luft_temp_ein, luft_relfeu_ein) * dampf_wkapp);
                     ySoG = Taupunkttemperatur_L(luft_relfeu_ein * p_Dsätt(luft_temp_ein)) - Tau * (y3E - h_Sw_Tw_Sw_Ein);
                     iterK = ySoG + (R_alpha_i + R_lambda) / (R_alpha_i + R_lambda + U) * (Taupunkttemperatur_L(luft_relfeu_ein * p_Dsätt(luft_temp_ein)) - ySoG);
                     break;
                  case s_Gleichstrom:
                     // Im Falle eines Gleichstrom-WTs
                     y3E = (Taupunkttemperatur_L(luft_relfeu_aus * p_Dsätt(luft_temp_aus)) - med_temp_aus - t * h_Luft_aus + Tau * h_Sw_Tw_Sw_Ein) / (Tau - t);
                     y3SmE = luft_temp_aus - (h_Luft_aus - y3E) / (1.0 + Abs_Feuchte(p_ges, luft_temp_aus, luft_relfeu_aus) * dampf_wkapp);
                     ySoG = Taupunkttemperatur_L(luft_relfeu_aus * p_Dsätt(luft_temp_aus)) - Tau * (y3E - h_Sw_Tw_Sw_Ein);
                     iterK = ySoG + (R_alpha_i + R_lambda) / (R_alpha_i + R_lambda + U) * (Taupunkttemperatur_L(luft_relfeu_aus * p_Dsätt(luft_temp_aus)) - ySoG);
                     break;
                  default:
                     throw new Exception("TCH: Strömungsform");
               }
            } while (Math.Abs(iterV - iterK) >= 0.01);

            // Dry heat flow and its log-mean temperature difference, with the same ending enthalpy
            // y3E and the same edge cases as in WT_Auslegung.
            double Q_dot_tr, dTm_tr;
            switch (Strömungsform)
            {
               case s_Gegenstrom:
                  // Im Falle eines Gegenstrom-WTs
                  Q_dot_tr = luft_vstrom * (h_Luft_ein - y3E);
                  dTm_tr = (luft_temp_ein - med_temp_aus - (y3SmE - ySoG)) / Math.Log((luft_temp_ein - med_temp_aus) / (y3SmE - ySoG));
                  break;
               case s_Gleichstrom:
                  // Im Falle eines Gleichstrom-WTs
                  Q_dot_tr = luft_vstrom * (y3E - h_Luft_aus);
                  dTm_tr = (y3SmE - ySoG - (luft_temp_aus - med_temp_aus)) / Math.Log((y3SmE - ySoG) / (luft_temp_aus - med_temp_aus));
                  break;
               default:
                  throw new Exception("TCH: Strömungsform");
            }

            double fi_r_oG = Math.Sqrt(2 * alpha_Luft / (WT.lam_wleitf * WT.lam_staerke));
            double psi_r_oG = Math.Tanh(fi_r_oG * psi_r) / (fi_r_oG * psi_r);

            double beta_oG = (A_rohr + psi_r_oG * A_tr) / A_lam;
            double UoG = R_alpha_a * (1.0 - beta_oG) / beta_oG;
            // Here the dry surface is not turned into rows; it is subtracted from the fixed total.
            double A_trocken = Q_dot_tr * 1000 * (R_alpha_a + UoG + R_lambda + R_alpha_i) / dTm_tr;

            // The second loop starts from the current estimate of the air outlet temperature, not
            // from the entered one.
            double avg_temp_Luft_Stoer_alt = (med_temp_ein + luft_temp_aus) / 2;

            // Iterationsverfahren zur Bestimmung der Wärmeleistung
            FMcounter_innen = 0;
            double h_Wasser_Stoer;
            double avg_temp_Luft_Stoer_neu;
            double avg_relfeu_Luft;
            double m_SW, P;
            do {
               FMcounter_innen++;
               if (FMcounter_innen == 1000) {
                  throw new Exception("Iteration für \"theta_SmA\" hat Limit erreicht!"
                     + " Die Berechnung wird abgebrochen!");
               }
               avg_temp_Luft_Stoer_neu = avg_temp_Luft_Stoer_alt;
               h_Wasser_Stoer = Enthalpie(avg_temp_Luft_Stoer_neu, Abs_Feuchte(p_ges, avg_temp_Luft_Stoer_neu, 1));

               m_SW = (h_Sw_Tw_Sw_Ein - h_Wasser_Stoer) / (Taupunkt_Luft_ein - avg_temp_Luft_Stoer_neu);
               P = h_Wasser_Stoer - m_SW * avg_temp_Luft_Stoer_neu;
               avg_relfeu_Luft = 1 + (Abs_Feuchte(p_ges, luft_temp_ein, luft_relfeu_ein) + Abs_Feuchte(p_ges, luft_temp_aus, luft_relfeu_aus)) / 2 * dampf_wkapp;
               double fi_r_Stoer = Math.Sqrt(2 * alpha_Luft / (WT.lam_staerke * WT.lam_wleitf) * m_SW / avg_relfeu_Luft);
               double psi_Stoer = Math.Tanh(fi_r_Stoer * psi_r) / (fi_r_Stoer * psi_r);
               double beta_Stoer = (A_rohr + psi_Stoer * A_tr) / A_lam;
               double U_Stoer = R_alpha_a * (1 - beta_Stoer) / beta_Stoer * avg_relfeu_Luft / m_SW;
               double T = (U_Stoer + R_lambda + R_alpha_i) / (avg_relfeu_Luft * R_alpha_a);

               // H_Wasser3:
               switch (Strömungsform)
               {
                  case s_Gegenstrom:
                     // Im Falle eines Gegenstrom-WTs
                     h_Wasser_Stoer = (med_temp_ein + T * h_Luft_aus + P / m_SW) / (T + 1.0 / m_SW);
                     break;
                  case s_Gleichstrom:
                     // Im Falle eines Gleichstrom-WTs
                     h_Wasser_Stoer = (med_temp_aus + T * h_Luft_aus + P / m_SW) / (T + 1.0 / m_SW);
                     break;
                  default:
                     throw new Exception("TCH: Strömungsform");
               }
               avg_temp_Luft_Stoer_alt = (h_Wasser_Stoer - P) / m_SW;
            }
            while (Math.Abs(avg_temp_Luft_Stoer_neu - avg_temp_Luft_Stoer_alt) >= 0.01);

            // The wet surface is whatever part of A_Ges the dry part does not need. If A_trocken
            // exceeds A_Ges this is negative, and so is Q_dot_feu.
            double A_feu = A_Ges - A_trocken;
            double dTm_feu;
            switch (Strömungsform)
            {
               case s_Gegenstrom:
                  // Im Falle eines Gegenstrom-WTs
                  dTm_feu = (y3E - h_Sw_Tw_Sw_Ein - (h_Luft_aus - h_Wasser_Stoer)) / Math.Log((y3E - h_Sw_Tw_Sw_Ein) / (h_Luft_aus - h_Wasser_Stoer));
                  break;
               case s_Gleichstrom:
                  // Im Falle eines Gleichstrom-WTs
                  double y10 = Taupunkttemperatur_L(luft_relfeu_ein * p_Dsätt(luft_temp_ein));
                  double h_Luft_Null = 0;    // Enthalpie bei T = 0 °C

                  dTm_feu = (h_Luft_ein - h_Luft_Null - (y3E - h_Sw_Tw_Sw_Ein)) / Math.Log((h_Luft_ein - h_Luft_Null) / (y3E - h_Sw_Tw_Sw_Ein));
                  throw new Exception("TDB: h_SmE");
               default:
                  throw new Exception("TCH: Strömungsform");
            }

            // The A_wet formula of WT_Auslegung solved for heat flow, in kW.
            double Q_dot_feu = A_feu * dTm_feu / (1000 * R_alpha_a * avg_relfeu_Luft);
            Q_dot = Q_dot_tr + Q_dot_feu;
            // This fresh value is both the next pass's damping target and the value compared in
            // the loop condition.
            med_temp_aus = Q_dot / (dichte_med * spez_wkap_med) + med_temp_ein;

            // Outer conductance over air capacity flow, using the humid factor and R_alpha_a from
            // the last inner loop pass.
            double NTU = A_Ges / (luft_vstrom * avg_relfeu_Luft * 1000 * R_alpha_a);
            // Solves h_Luft_aus = h_S + (h_Luft_ein − h_S) e^−NTU for h_S, the saturation enthalpy
            // that would give this outlet enthalpy.
            double h_S = h_Luft_ein - (h_Luft_ein - h_Luft_aus) / (1 - Math.Exp(-NTU));
            // Bisection between 0 and 60 °C; outside that range it throws.
            double theta_S = Sättigungstemperatur_L(h_S, p_ges);
            // The air temperature approaches theta_S by the same factor e^−NTU as the enthalpy.
            luft_temp_aus = theta_S + (luft_temp_ein - theta_S) * Math.Exp(-NTU);
            // Enthalpie solved for X at the new outlet temperature and enthalpy.
            luft_absfeu_aus = (h_Luft_aus - luft_wkapp * luft_temp_aus) / (dampf_enth_0C + dampf_wkapp * luft_temp_aus);
            // This value is not capped here; the cap near the top of the next pass limits it to 1
            // there.
            luft_relfeu_aus = luft_absfeu_aus * p_ges / ((luft_gaskonst / wasser_gaskonst + luft_absfeu_aus) * p_Dsätt(luft_temp_aus));
         } while (Math.Abs(med_temp_aus_alt - med_temp_aus) >= 0.01);

         {
            // Converts back to the form's units: fractions to %, kg/kg to g/kg.
            var output = new to_nachrechnung_output
            {
               luft_temp_aus = luft_temp_aus,
               luft_relfeu_aus = luft_relfeu_aus * 100,
               luft_absfeu_aus = luft_absfeu_aus * 1000,
               med_temp_aus = med_temp_aus,
               Q_dot = Q_dot,
            };
            return output;
         }
      }

      /// <summary>
      /// Joins the rating result into CRLF-separated text through format() and shows it in a box
      /// titled "Ergebnis".
      /// </summary>
      public static void show_Nachrechnung(to_nachrechnung_output output)
      {
         var s = "Luftaustrittstemp " + output.luft_temp_aus.format() + " °C"
            + "\r\nLuftaustrittsfeuchte " + output.luft_relfeu_aus.format() + " % r.F."
            + "\r\nLuftaustrittsfeuchte " + output.luft_absfeu_aus.format() + " g/kg"
            + "\r\nAustrittstemp (Kühlmittel) " + output.med_temp_aus.format() + " °C"
            + "\r\nLeistung " + output.Q_dot.format() + " kW"
         ;
         ts_ui_tools.msg_box(s, "Ergebnis");
      }

      /// <summary>
      /// Evaluates air density, viscosity and conductivity at the mean air temperature and mean
      /// absolute humidity. Both callers pass the dry-air mass flow in kg/s as luft_masstrom.
      /// </summary>
      public static double Wärmeübergangskoeffizient_Luft(WT_Geometrie WT, double p_ges, double luft_masstrom
         , double luft_temp_ein, double luft_absfeu_ein, double luft_temp_aus, double luft_absfeu_aus)
      {
         double alpha_Luft;
         double dichte_Luft = Dichte_feuL(p_ges, (luft_temp_ein + luft_temp_aus) / 2, (luft_absfeu_ein + luft_absfeu_aus) / 2);
         double dyn_visk = dyn_Viskosität_L((luft_temp_ein + luft_temp_aus) / 2);
         double lambda = Wärmeleitfähigkeit_L((luft_temp_ein + luft_temp_aus) / 2);
         double Re_zahl;           // Dimensionslose Reynolds-Zahl der Luft am WT-Ein-/Austritt
         double Nu_zahl;           // Dimensionslose Nusselt-Zahl der Luft am WT-Ein-/Austritt

         // Überströmlänge (m)
         {
            double l_uheb;
            l_uheb = Überströmlänge(WT);

            // Bestimmung des luftseitigen Wärmeübergangskoeffizienten alpha_Luft aus der Nusseltzahl
            double volstrom_Luft = luft_masstrom * (1.0 + luft_absfeu_ein) / (WT.LB * WT.HB * dichte_Luft);
            // The line above turns the moist-air mass flow into a face velocity; this line divides
            // it by the free-area fraction (1 − d_a / s_q)(1 − δ / t_R). By default: 2.233 kg/s
            // over 0.6624 m2 × 1.176 kg/m3 ≈ 2.87 m/s, and the fraction 0.5823 × 0.9375 ≈ 0.546
            // raises this to about 5.25 m/s.
            double v_korrg = volstrom_Luft / (1 - WT.rohr_adia / WT.raster_h - (1 - WT.rohr_adia / WT.raster_h) * WT.lam_staerke / WT.lam_teil);

            // The overflow length from Überströmlänge serves as the characteristic length.
            Re_zahl = v_korrg * l_uheb * dichte_Luft / dyn_visk;
            Nu_zahl = Nusseltzahl_L(WT, Re_zahl);

            // alpha_Luft (W/(m²*K))
            alpha_Luft = lambda * Nu_zahl / (l_uheb);
            // alpha = λ Nu / l, with the same length as in Re.
            return alpha_Luft;
         }
      }  // Function WärmeÜbergangskoeffizient_L

      /// <summary>
      /// The VDI type uses a length built from the outer diameter and both pitches; every other
      /// type uses the outer tube diameter.
      /// </summary>
      public static double Überströmlänge(WT_Geometrie WT)
      {
         switch (WT.WT_Typ)
         {
            case s_VDI:
               // Überströmlänge (m)
               return Math.PI / 2.0 * Math.Sqrt(
                  Math.Pow(WT.rohr_adia, 2.0) + Math.Pow(WT.raster_h * Math.Sqrt(1.0 / Math.PI * WT.raster_t / WT.raster_h) - WT.rohr_adia / 2.0 ,2.0));
            default:      
               // Überströmlänge (m)
               return WT.rohr_adia;
         }
      }

      /// <summary>
      /// The VDI type uses a Prandtl-scaled Reynolds power; every other type uses a kd factor
      /// chosen by arrangement and row count, scaled by an area ratio.
      /// </summary>
      public static double Nusseltzahl_L(WT_Geometrie WT, double Re)
      {
         switch (WT.WT_Typ)
         {
            case s_VDI:
               // Equal to 0.2 × Pr × Re^0.694.
               return Re * luft_Pr * 0.2 * Math.Pow(Re, -0.306);
            default: // s_Rohrbündel
               double kd;
               if (WT.fluchtend)
               {
                  // For fluchtend rows kd is 0.22 above three rows and 0.2 otherwise, including
                  // non-integer counts up to 3.
                  if (WT.RR > 3)
                  {
                     kd = 0.22;
                  }
                  else
                  {
                     kd = 0.2;
                  }
               }
               else // (nf)
               {
                  // Constant patterns on a double: only exactly 1, 2 or 3 match. Any other value,
                  // including 0 and non-integers, uses 0.38.
                  switch (WT.RR)
                  {
                     case 1:
                        kd = 0.2;
                        break;
                     case 2:
                        kd = 0.33;
                        break;
                     case 3:
                        kd = 0.36;
                        break;
                     default: // > 3
                        kd = 0.38;
                        break;
                  }
               }
               
               double tauR, tauL;
               // Both terms are per fin pitch lam_teil: tauR is the tube outer surface over that
               // pitch, and tauL is 2 × HB × raster_t plus a tube term. Their ratio enters with
               // exponent −0.15.
               tauL = 2.0 * WT.HB * WT.raster_t + WT.RH * Math.PI * WT.rohr_adia * (WT.lam_teil - WT.lam_staerke - WT.rohr_adia / 2.0);
               tauR = Math.PI * WT.rohr_adia * WT.lam_teil * WT.RH;

               return kd * Math.Pow(Re, 0.6) * Math.Pow(tauL / tauR, -0.15) * Math.Pow(luft_Pr, (1.0 / 3.0));
         }
       }

      #region ........................................................................ Alfa med

      /// <summary>
      /// med_masstrom receives the coolant mass flow in kg/s. All properties are taken at the mean
      /// of the coolant inlet and outlet temperatures.
      /// </summary>
      public static double Wärmeübergangskoeffizient_Kühlmittel(WT_Geometrie WT, string med_typ,
                                                    double Konz, double med_masstrom,
                                                    double med_temp_ein, double med_temp_aus)
      {
         double dichte_med = Dichte_K(med_typ, Konz, (med_temp_ein + med_temp_aus) / 2);
         double kin_visk = kinViskosität_K(med_typ, Konz, (med_temp_ein + med_temp_aus) / 2);
         double lambda = Wärmeleitfähigkeit_K(med_typ, Konz, (med_temp_ein + med_temp_aus) / 2);
         double Pr;
         // Tube Reynolds number with the flow split over RH tubes: 4 ṁ / (π d_i RH ν ρ) equals ρ v
         // d_i / μ per tube.
         double Re = 4.0 * med_masstrom / (Math.PI * WT.rohr_idia * WT.RH * kin_visk * dichte_med);
         Pr = Prandlzahl_K(med_typ, Konz, (med_temp_ein + med_temp_aus) / 2);
         double Nu = Nusseltzahl_K(WT, Re, Pr);
         // alpha = λ Nu / d_i in W/(m²*K).
         double alpha_Kühlmittel = lambda * Nu / WT.rohr_idia;
         return alpha_Kühlmittel;
      }  // Function WärmeÜbergangskoeffizient_K

      public static double Nusseltzahl_K(WT_Geometrie WT, double Re, double Pr)
      {
         // Nu is positive only when Re^0.87 exceeds 280, i.e. Re above about 650. The last factor
         // adds (d_i / LB)^(2/3), which is about 0.057 by default.
         double eta = 0.012 * (Math.Pow(Re, 0.87) - 280.0) * Math.Pow(Pr, 0.4) * (1.0 + Math.Pow(WT.rohr_idia / WT.LB, 2.0 / 3.0));
         return eta;
      }
      #endregion

      /// <summary>
      /// theta is in °C and Konz in Vol%. Each medium has its own fit, and an unknown medium
      /// throws.
      /// </summary>
      public static double Dichte_K(string med_typ, double Konz, double theta)
      {
         double myDichte, dichte_Wasser, dichte_Glykol, dichte_Zusatzstoff;
         switch (med_typ)
         {
            case s_Wasser:
               // Wasser (ohne Konzentration-Einfluss)
               // Diese Approximation wurde mit Hilfe einer Korrelation korrigiert. (Februar 2017)
               if (theta >= 0)
               {
                  // Cubic fit in theta; 20 °C gives about 998.2 kg/m3. Below 0 °C a fixed 1000 is
                  // returned.
                  myDichte = 1000.01796 + 0.02062 * theta - 0.006 * theta * theta + 0.0000164104 * theta * theta * theta;
               }
               else
               {
                  myDichte = 1000.0;
               }
               break;
            // Konz sits in several denominators, so a concentration of 0 gives infinities or NaN.
            case s_Antifrogen_N:
               // Antifrogen N
               //New Korrelation Mitte Febr. 2017
               dichte_Wasser = 1.22438086429079 - 12.0405834625189 / Konz - 0.000833713756775784 * theta + 280.134449562887 / (Konz * Konz);
               dichte_Glykol = 0.000000417822025405548 * theta * theta + 0.0162729019612546 * theta / Konz - 2325.04575501148 / (Konz * Konz * Konz);
               dichte_Zusatzstoff = 0.00000000167271561328806 * theta * theta * theta - 0.0000719338085633715 * theta * theta / Konz - 0.0833259451965616 * theta / (Konz * Konz);

               myDichte = 1000 * (dichte_Wasser + dichte_Glykol + dichte_Zusatzstoff);
               break;
            // Rational fit: a Konz polynomial plus a theta term, divided by a Konz and theta
            // polynomial, scaled to kg/m3.
            case s_Antifrogen_L:
               // Antifrogen L
               //New Korrelation Mitte Febr. 2017
               dichte_Wasser = 1.000593902302 + Konz * (-0.00324363456523528 + Konz * (0.0000180969845828298 + Konz * -0.0000000631679525732502));
               dichte_Glykol = theta * 0.00801646172649284;
               dichte_Zusatzstoff = 1 + Konz * (-0.00424056235488425 + Konz * 0.0000175113341027842);

               double dichte_Zusatzstoff_2 = theta * (0.00798645325028532 + theta * 0.00000761569140936898);

               myDichte = 1000 * (dichte_Wasser + dichte_Glykol) / (dichte_Zusatzstoff + dichte_Zusatzstoff_2);
               break;
            // n is a mass-share-like factor from Konz; 45 Vol% gives (−5.172 + 56.061 + 0.925) /
            // 100 ≈ 0.518.
            case s_Pekasol2000:
               // Pekasol2000
               double n = (-0.002554 * Konz * Konz + 1.2458 * Konz + 0.92454) / 100;

               dichte_Wasser = 1001.24 - 0.0811309 * theta - 0.00375195 * theta * theta;
               dichte_Glykol = 259.101 - 0.452562 * theta + 0.0031855 * theta * theta;
               dichte_Zusatzstoff = 39.3507 + 0.0257112 * theta - 0.000269182 * theta * theta;

               // Quadratic mix of the three temperature fits in n.
               myDichte = dichte_Wasser + dichte_Glykol * n + dichte_Zusatzstoff * n * n;
               break;
            default:
               throw new Exception("NYI: " + med_typ);
         }
         //Dichte des Mediums (kg/m³)
         return myDichte;
      }  // Function Dichte_K

      /// <summary>
      /// For water the fits return about 4.18 at 20 °C, a value in kJ/(kg*K); Prandlzahl_K
      /// multiplies by 1000 for that reason.
      /// </summary>
      public static double Wärmekapazität_K(string med_typ, double Konz, double theta)
      {
         double spez_wkap_med, Zaehler, Nenner;
         double spez_wkap_med_wasser, spez_wkap_med_glykol, spez_wkap_med_zusatzstoff;
         switch (med_typ)
         {
            case s_Wasser:
               // Wasser (ohne Konzentration-Einfluss)
               // diese Approximation wurde mit Hilfe einer Korrelation korrigiert (Febr. 2017)
               if (theta >= 0)
               {
                  // Quartic fit; 20 °C gives 4.2176 − 0.0548 + 0.0266 − 0.0054 + 0.0005 ≈ 4.184.
                  // Below 0 °C a fixed 4.18 is returned.
                  spez_wkap_med = 4.21755 - 0.00274 * theta + 0.000066476 * theta * theta - 0.000000673039 * theta * theta * theta + 0.00000000282408 * theta * theta * theta * theta;
               }
               else
               {
                  spez_wkap_med = 4.18;
               }
               break;
            // Rational fit, with numerator and denominator each a cubic in Konz plus theta terms.
            case s_Antifrogen_N:
               // Antifrogen N
               //New Korrelation Mitte Febr. 2017
               Zaehler = 4.18721572462015 + Konz * (-0.128473400618506 + Konz * (0.00172128557658911 + Konz * -0.00000725473110359279));
               Zaehler += theta * (0.0055608043288931 + theta * 0.0000057083594194094);

               Nenner = 1 + Konz * (-0.0280995830314945 + Konz * (0.000371176275682878 + Konz * -0.00000133645893913637));
               Nenner += theta * (0.00136822383359326);

               spez_wkap_med = Zaehler / Nenner;
               break;
            case s_Antifrogen_L:
               // Antifrogen L
               //New Korrelation Mitte Febr. 2017
               Zaehler = 4.20516550637991 - 0.0445992244819161 * Konz + 0.0146673300618664 * theta;
               Zaehler += 0.000177527345219887 * Konz * Konz - 0.0000127564007507965 * theta * theta - 0.000103415624862362 * Konz * theta;

               Nenner = 1 - 0.00862047955494431 * Konz + 0.00366772139720607 * theta + 0.0000504906901045242 * Konz * Konz;
               Nenner += -0.00000526145004586746 * theta * theta - 0.0000330267342091514 * Konz * theta;

               spez_wkap_med = Zaehler / Nenner;
               break;
            case s_Pekasol2000:
               // Pekasol2000
               double n = (-0.002554 * Konz * Konz + 1.2458 * Konz + 0.92454) / 100;

               spez_wkap_med_wasser = (1 + 0.00029021 * theta - 0.000011903 * theta * theta + 0.00000016533 * theta * theta * theta) * 4.2337;
               spez_wkap_med_glykol = (0.99998 - 0.0012041 * theta - 0.00010925 * theta * theta + 0.0000016847 * theta * theta * theta) * -2.5569;
               spez_wkap_med_zusatzstoff = (1 + 0.00043061 * theta - 0.00036573 * theta * theta + 0.0000052023 * theta * theta * theta) * 1.4148;

               double spez_wkap_med_zusatzstoff_2 = (1 + 0.0053626 * theta - 0.0005818 * theta * theta + 0.0000078424 * theta * theta * theta) * -0.46598;

               // Water term plus glycol and additive terms weighted by n, n² and n³; n is computed
               // as in Dichte_K.
               spez_wkap_med = spez_wkap_med_wasser + spez_wkap_med_glykol * n + spez_wkap_med_zusatzstoff * n * n + spez_wkap_med_zusatzstoff_2 * n * n * n;
               break;
            default:
               throw new Exception("NYI: " + med_typ);
         }

         return spez_wkap_med;
      }  // Function Wärmekapazität_K

      /// <summary>
      /// Returns W/(m*K). For Antifrogen L it throws.
      /// </summary>
      public static double Wärmeleitfähigkeit_K(string med_typ, double Konz, double theta)
      {
         double lambda;
         switch (med_typ)
         {
            case s_Wasser:
                //New Korrelation Mitte Febr. 2017
                if (theta >= 0)
                {
                   // 20 °C gives 0.001 × (708.065 − 152.263 × 0.7223) ≈ 0.598 W/(m*K).
                   lambda = 0.001 * (708.06547 - 152.26276 * Math.Exp(-theta / 61.47898));
                }
                else
                {
                   lambda = 1000;
                }
               break;
            case s_Antifrogen_N:
               // Antifrogen N
               //New Korrelation Mitte Febr. 2017
               double Zaehler = 0.578896057180452 + (-0.0119343918073561 * Konz) + (0.000164555522934425 * Konz * Konz) + (-0.000000644546823660412 * Konz * Konz * Konz);
               // Rational fit, with numerator and denominator each taking Konz and quadratic theta
               // terms.
               Zaehler += theta * (-0.00315999814024087 + theta * 0.0000126472880253299);

               double Nenner = 1 + Konz * (-0.013065688128841 + Konz * 0.00015943687261206);
               Nenner += theta * (-0.00722867005518267 + theta * 0.0000292455401726651);

               lambda = Zaehler / Nenner;
               break;
            case s_Antifrogen_L:
               // Antifrogen L
               throw new Exception("Die Wärmeleitfähigkeit des Kühlmittels " + med_typ + "ist nicht verfügbar!");
            case s_Pekasol2000:
               // Pekasol2000
               double n = (-0.002554 * Konz * Konz + 1.2458 * Konz + 0.92454) / 100;

               double lambda_Wasser = 587.46 + 1.2479 * theta;
               double lambda_Glykol = (-1.5194 - 0.0046189 * theta) * 100;

               // Linear water and glycol terms mixed by n and divided by 1000 to give W/(m*K).
               lambda = (lambda_Wasser + lambda_Glykol * n) / 1000;

               break;
            default:
               throw new Exception("NYI: " + med_typ);
         }
         // Wärmeleitfähigkeit des Mediums (W/(m*K))
         return lambda;
      }  // Function Wärmeleitfähigkeit_K

      /// <summary>
      /// Returns m²/s. For water the only fit shown requires theta ≥ 0. Antifrogen N, Pekasol 2000
      /// and any unknown medium throw.
      /// </summary>
      public static double kinViskosität_K(string med_typ, double Konz, double theta)
      {
         double eta_kin;
         switch (med_typ)
         {
            case s_Wasser:
                //New Korrelation Mitte Febr. 2017
                if (theta < 0)
                {
                   throw new Exception("Temperatur des Kühlmittels " + med_typ + "ist kleiner als 0 °C!");
                }
                else
                {
                   // Two exponential decays plus a constant; 20 °C gives (0.114 + 0.222 + 0.666) ×
                   // 10⁻⁶ ≈ 1.00 × 10⁻⁶ m²/s.
                   eta_kin = 0.000001 * (0.11395 + 0.74514 * Math.Exp(-theta / 16.53508) + 0.92933 * Math.Exp(-theta / 60.02784));
                }
                break;
            case s_Antifrogen_N:
               // Antifrogen N
               throw new Exception("Kinematische Viskosität des Kühlmittels " + med_typ + "ist nicht verfügbar!");
            case s_Antifrogen_L:
               // Antifrogen L
               // New Korrelation Mitte Febr. 2017
               double Zaehler = 1.62332185893715 + Konz * (0.0359364271588099 + Konz * 0.00428207797257478);
               Zaehler += theta * (0.0151453428254536 + theta * (0.000935668882623524 + theta * (-0.00000431328070344575)));
               
               // The Antifrogen L fit is a rational form in Konz and a cubic in theta, scaled by
               // 10⁻⁶ to m²/s.
               double Nenner = 1 + Konz * -0.00408766459237199;
               Nenner += theta * (0.0499443807458634 + theta * (0.0011606702008305 + theta * 0.00000953043902815835));

               eta_kin = (Zaehler / Nenner) * 0.000001;
               break;
            case s_Pekasol2000:
                    throw new Exception("Kinematische Viskosität des Kühlmittels " + med_typ + "ist nicht verfügbar!");
            default:
               throw new Exception("Kinematische Viskosität des Kühlmittels " + med_typ + "ist nicht verfügbar!");
         }
         // Kinematische Viskosität des Mediums (m²/s)
         return eta_kin;
      }  // Function kinViskosität_K

      /// <summary>
      /// Pr = ν ρ c_p / λ, with the factor 1000 turning c_p from kJ into J. kinViskosität_K throws
      /// for Antifrogen N and Pekasol 2000, and Wärmeleitfähigkeit_K throws for Antifrogen L, so of
      /// the four named media only Wasser returns a value.
      /// </summary>
      public static double Prandlzahl_K(string med_typ, double Konz, double theta)
      {
         // Dichte Kühlmittel
         double dichte_med = Dichte_K(med_typ, Konz, theta);
         // Wärmekapazität Kühlmittel
         double spez_wkap_med = Wärmekapazität_K(med_typ, Konz, theta);
         // Kinematische Viskosität Kühlmittel
         double eta_kin = kinViskosität_K(med_typ, Konz, theta);
         // Wärmeleitfähigkeit Kühlmittel
         double lambda = Wärmeleitfähigkeit_K(med_typ, Konz, theta);

         // Prandlzahl des Kühlmittels
         double Pr = 1000 * eta_kin * dichte_med * spez_wkap_med / lambda;
         // For water at 20 °C: 1000 × 1.002 × 10⁻⁶ × 998.2 × 4.184 / 0.598 ≈ 7.0.
         return Pr;
      }  // Function Prandtlzahl_K

      /// <summary>
      /// 611 Pa times the exponential of a quartic in theta, with one fit below 0 °C and another
      /// from 0 up to 100 °C. 20 °C gives about 2337 Pa and 32 °C about 4754 Pa.
      /// </summary>
      public static double p_Dsätt(double theta)
      {
         // Sättigungsdampfdruck in Pa
         if (theta < 0)
         {
            return 611 * Math.Exp(-0.0004909965 + 0.08183197 * theta - 0.0005552967 * theta * theta - 0.00002228376 * theta * theta * theta - 0.0000006211808 * theta * theta * theta * theta);
         }
         else if (theta < 100)
         {
            return 611 * Math.Exp(-0.000191275 + 0.07258 * theta - 0.0002939 * theta * theta + 0.0000009841 * theta * theta * theta - 0.00000000192 * theta * theta * theta * theta);
         }
         else
         {
            // Anything at or above 100 °C throws; a caller's exception handler catches it.
            throw new Exception("NYI: theta>=100");
         }
      }  // Function p_Dsätt

      /// <summary>
      /// Ideal gas law for the dry-air partial pressure (p_ges − phi × p_Dsätt), giving kg of dry
      /// air per m3; p_ges is in Pa and phi a fraction.
      /// </summary>
      public static double Dichte_trL(double p_ges, double theta, double phi)
      {
         // Dichte von trockender Luft
         return (p_ges - phi * p_Dsätt(theta)) / luft_gaskonst / (273.15 + theta);
      }  // Function Dichte_trL

      /// <summary>
      /// Moist-air density with X in kg/kg. 24.5 °C and X = 0.0135 give about 1.176 kg/m3 at 101300
      /// Pa.
      /// </summary>
      public static double Dichte_feuL(double p_ges, double theta, double X)
      {
         // Dichte von feuchter Luft
         return p_ges / luft_gaskonst / (273.15 + theta) * (1 + X) / (1 + wasser_gaskonst / luft_gaskonst * X);
      }  // Function Dichte_feuL

      /// <summary>
      /// phi is a fraction. For phi = 0, p_ges / 0 is +∞ in double arithmetic and the result is 0.
      /// phi = 1 gives saturation. If p_ges / phi is not above p_D0, the result is infinite or
      /// negative.
      /// </summary>
      public static double Abs_Feuchte(double p_ges, double theta, double phi)
      {
         // Berechnung der absoluten bzw. spezifischen Luftfeuchte
         var p_D0 = p_Dsätt(theta);
         return luft_gaskonst / wasser_gaskonst * p_D0 / (p_ges / phi - p_D0);
      }  // Function Abs_Feuchte

      /// <summary>
      /// Returns kJ per kg of dry air, with 0 for dry air at 0 °C. It is linear in X, so the rating
      /// run can solve it for X directly.
      /// </summary>
      public static double Enthalpie(double theta, double X)
      {
         // Enthalpie von feuchter Luft
         return luft_wkapp * theta + X * (dampf_enth_0C + dampf_wkapp * theta);
      }  // Function Enthalpie

      /// <summary>
      /// Cubic fit in kg/(m*s); 20 °C gives about 1.824 × 10⁻⁵.
      /// </summary>
      public static double dyn_Viskosität_L(double theta)
      {
         // Dynamische Viskosität der Luft (kg/(m*s))
         return 1.72436E-05 + 5.04587E-08 * theta - 3.923361E-11 * theta * theta + 4.046118E-14 * theta * theta * theta;
      }  // Function dyn_Viskosität

      /// <summary>
      /// Cubic fit in W/(m*K); 20 °C gives about 0.0257.
      /// </summary>
      public static double Wärmeleitfähigkeit_L(double theta)
      {
         // Wärmeleitfähigkeit_L
         return 0.024178 + 7.634878E-05 * theta - 4.663859E-08 * theta * theta + 4.612639E-11 * theta * theta * theta;
      }  // Function Wärmeleitfähigkeit_L

      /// <summary>
      /// Inverse vapour-pressure fits with p_D in Pa. 2384 Pa gives 4065 / (23.621 − 7.777) −
      /// 236.25 ≈ 20.3 °C. p_D = 0 gives Log = −∞ and a result of −273.141; a negative p_D gives
      /// NaN.
      /// </summary>
      public static double Taupunkttemperatur_L(double p_D)
      {
         // Berechnung der Taupunkttemperatur
         double theta_T;
         // The two fits meet near 244 Pa; the branch chosen only changes which formula is used.
         if (p_D < 244)
         {
            // Gilt für p_D < 244 Pa
            theta_T = 6148.56 / (28.92517 - Math.Log(p_D)) - 273.141;
         }
         else if (p_D < 20000)
         {
            // Gilt für p_D >= 244 Pa
            theta_T = 4065 / (23.621 - Math.Log(p_D)) - 236.2506;
         }
         else
         {
            throw new Exception("NYI: p_D>=20000");
         }
         return theta_T;
      }  // Function Taupunkttemperatur_L

      /// <summary>
      /// Bisection on [0, 60] °C for the temperature whose saturated enthalpy equals h_S, starting
      /// at 30 °C. At 101300 Pa that range covers roughly 9.4 to 458 kJ/kg. A target outside it
      /// collapses the interval onto an end, and the counter then throws.
      /// </summary>
      public static double Sättigungstemperatur_L(double h_S, double p_ges)
      {
         // Berechnung der Sättigungstemperatur bei gegebener Enthalpie (Taupunkt Luft)
         double iterV;
         double iterK = 0;
         double iterH = 60;
         double theta_Sm = (iterH + iterK) / 2;
         iterV = theta_Sm;       // iter = Taupunktstemp. -  iterV ersten Iterationsversuch, iterK Ursprung, iterH Max
         double x1;
         double h_Sm;
         int FMcounter = 0;
         do {
            FMcounter++;
            if (FMcounter == 1000) {
               throw new Exception("Iteration für \"theta_Sm\" hat Limit erreicht!"
                  + " Das Berechnungsergebnis ist fehlerhaft!");
            }
            iterV = theta_Sm;
            // Saturation humidity at iterV, the Abs_Feuchte formula with phi = 1.
            x1 = luft_gaskonst / wasser_gaskonst * p_Dsätt(iterV) / (p_ges - p_Dsätt(iterV));
            h_Sm = Enthalpie(iterV, x1);
            // Saturated enthalpy rises with temperature, so a value above the target lowers the
            // upper bound, and a value at or below it raises the lower bound.
            if (h_Sm > h_S)
            {
               theta_Sm = (iterV + iterK) / 2;
               iterH = iterV;
            }
            else
            {
               theta_Sm = (iterV + iterH) / 2;
               iterK = iterV;
            }

         }
         while (Math.Abs(h_Sm - h_S) >= 0.01);

            return theta_Sm;
      }  // Function Sättigungstemperatur_L

      /// <summary>
      /// Design inputs in the form's units: mbar, m3/h, °C, % r.F., g/kg, Vol% and l/h.
      /// WT_Auslegung does the conversions, and a nonzero relative humidity overrides the absolute
      /// humidity at each end.
      /// </summary>
      public class to_auslegung_input
      {
         public string Strömungsform;
         public double p_ges;
         public double luft_volstrom;
         public double luft_temp_bezug;
         public double luft_relfeu_bezug;
         public double luft_temp_ein;
         public double luft_relfeu_ein;
         public double luft_absfeu_ein;
         public double luft_temp_aus;
         public double luft_relfeu_aus;
         public double luft_absfeu_aus;
         public string med_typ;
         public double Konz;
         public double med_volstrom;
         public double med_temp_ein;
      }

      /// <summary>
      /// Surfaces in m2, RR values as unrounded multiples of the per-row surface, Q_dot in kW,
      /// med_temp_aus in °C.
      /// </summary>
      public class to_auslegung_output
      {
         public double A_WT;
         public double A_tr;
         public double A_feu;
         public double RR;
         public double RR_tr;
         public double RR_feu;
         public double Q_dot;
         public double med_temp_aus;
      }

      /// <summary>
      /// Same units as the design input, but without the outlet air state. RR only multiplies the
      /// per-row surface, so fractional rows are accepted.
      /// </summary>
      public class to_nachrechnung_input
      {
         public string Strömungsform;
         public double p_ges;
         public double luft_volstrom;
         public double luft_temp_bezug;
         public double luft_relfeu_bezug;
         public double luft_temp_ein;
         public double luft_relfeu_ein;
         public double luft_absfeu_ein;
         public string med_typ;
         public double Konz;
         public double med_volstrom;
         public double med_temp_ein;
         public double RR;
      }

      /// <summary>
      /// Outlet humidities are returned in % r.F. and g/kg; Q_dot is in kW.
      /// </summary>
      public class to_nachrechnung_output
      {
         public double luft_temp_aus;
         public double luft_relfeu_aus;
         public double luft_absfeu_aus;
         public double med_temp_aus;
         public double Q_dot;
      }

      /// <summary>
      /// All lengths are in m and the conductivities in W/(m*K), as filled by
      /// Einlesen_WT_Geometrie.
      /// </summary>
      public class WT_Geometrie
      {
         /// <summary>
         /// Read only by WT_Auslegung, which throws when it is true.
         /// </summary>
         public bool Fehler;
         public string WT_Typ;
         public double LB;
         public double HB;
         public double rohr_idia;
         public double rohr_adia;
         public double rohr_wleitf;
         /// <summary>
         /// raster_t is filled from s_l and sets the plate depth in A_tr; raster_h is filled from
         /// s_q and sets the free-area fraction for the air velocity.
         /// </summary>
         public double raster_t;
         public double raster_h;
         /// <summary>
         /// lam_staerke is filled from delta_R and lam_teil from t_R. Their ratio reduces the bare
         /// tube area, and 2 × LB / lam_teil counts the fin faces.
         /// </summary>
         public double lam_staerke;
         public double lam_teil;
         public double lam_wleitf;
         /// <summary>
         /// RH multiplies every per-tube term. RR only selects kd in Nusseltzahl_L.
         /// </summary>
         public double RH;
         public double RR;
         /// <summary>
         /// Selects the pitch rule for psi_r and the kd rule for Nusseltzahl_L.
         /// </summary>
         public bool fluchtend;
      }
   }
}
