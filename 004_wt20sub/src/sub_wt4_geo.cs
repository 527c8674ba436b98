/*
 * Turns a to_kuehler_input_tw2 into the WT geometry and RB boundary-condition records used by
 * to_tw_dim, choosing the circuit count when the input leaves it open. The rest of the file
 * declares unit-carrying constants and plain data classes. Two classes are base classes:
 * to_input_base carries the shared air and medium inputs, and to_output_base the shared results.
 * The to_auslegung and to_nachrechnung input and output classes derive from them and add only
 * their own fields.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using ns_wpf_ex;
using ns_tools;
using ns_mat_classes;

namespace ns_wt20
{
    public partial class sub_wt4 : UserControl, ti_transfer_data<to_kuehler_input_tw2>, ti_transfer_data<to_kuehler_result_tw2>, ti_subcontrol, ti_radio_scope, ti_position, ti_update
    {

        /// <summary>
        /// Fills the caller's WT and RB in place and reads data only. data.lam_mat is dereferenced
        /// without a null check, and data.raster_h is used as a divisor, so both must be set before
        /// calling.
        /// </summary>
        public static void extract_tw_dim(
            to_kuehler_input_tw2 data,
            ref to_tw_dim.WT_Daten WT,
            ref to_tw_dim.Randbedingungen RB)
        {

            // This stored value is kept whenever the circuit count is fixed or nachrechnung is
            // set.
            int KA = ts_tools.round_i(data.Kreise);

            if (!data.Kreise_fixed && !data.nachrechnung)
            {
                Dim du = 0.25 * Math.PI * data.rohr_idia * data.rohr_idia;
                // Circuits needed to keep the medium at or below the configured maximum velocity.
                // For example, 0.002 m³/s of flow at 1 m/s through a 16 mm bore (2.01e-4 m²) gives
                // about 9.95.
                double KAr = Dim_tools.dim2r(data.med_volstrom / (ts_wt_main.wt_calc_options.mm_med_geschw.max * du));
                // The value is rounded up, clamped to the options' circuit range, and then clamped
                // to 1..RH (in-line) or 1..2·RH. The last clamp wins: 9.95 becomes 10, stays 10
                // with range 1..20, then drops to 8 when RH is 4 and the tubes are not in line.
                KA = ts_tools.put_in_range(
                           ts_tools.put_in_range(ts_tools.ceil_i(KAr),
                                                                       ts_tools.round_i(Dim_tools.dim2r(ts_wt_main.wt_calc_options.mm_anz_kreise.min)),
                                                                       ts_tools.round_i(Dim_tools.dim2r(ts_wt_main.wt_calc_options.mm_anz_kreise.max))),
                           1, data.RH * (data.fluchtend ? 1 : 2));
            }

            // WT is passed by ref and may hold values from an earlier call, so the error flag and
            // type are reset.
            WT.Fehler = false;
            WT.WT_Typ = "";
            WT.b = data.LB;
            WT.h = data.HB;
            WT.d_i = data.rohr_idia;
            WT.d_a = data.rohr_adia;
            // If rohr_obj is null, a null key is passed together with mat_Al as the second
            // argument.
            WT.lambda_G = ts_wt_main.get_mat(data.rohr_obj?.mat_key, ts_wt_main.mat_Al).heat_cond;
            WT.s_l = data.raster_t;
            WT.s_q = data.raster_h;
            WT.delta_R = data.lam_staerke;
            WT.t_R = data.lam_teil;
            WT.lambda_R = data.lam_mat.heat_cond;
            // The 1e-05 absorbs floating error before flooring. A ratio of 600/25 that comes out
            // as 23.9999999 would otherwise floor to 23 instead of 24.
            WT.n_q = ts_tools.floor_i(1e-05 + Dim_tools.dim2r(data.HB / data.raster_h));
            WT.n_l = ts_tools.round_i(data.RR);
            WT.Rohranordnung_fluchtend = data.fluchtend;
            WT.Gegenstrom = data.Gegenstrom;
            WT.Kreise_K = KA;

            // Falls back to med_wasser when no medium is set; the name, density and mass flow
            // below all come from this object.
            ns_mat_classes.to_medium med =
                data.med != null
                ? data.med
                : ts_wt_main.med_wasser;

            RB.p_ges = data.luft_druck;
            RB.V_dot_L = data.luft_volstrom;
            RB.m_dot_L = data.luft_masstrom;
            RB.theta_Bezug = data.luft_temp_bez;
            RB.phi_Bezug = data.luft_relfeu_bez;
            // The reference absolute humidity is computed from pressure, temperature and relative
            // humidity, while the inlet and outlet values are copied as given.
            RB.x_Bezug = sub_wt4.Abs_Feuchte(data.luft_druck, data.luft_temp_bez, data.luft_relfeu_bez);
            RB.theta_LE = data.luft_temp_ein;
            RB.phi_LE = data.luft_relfeu_ein;
            RB.x_LE = data.luft_absfeu_ein;
            RB.theta_LA = data.luft_temp_aus;
            RB.phi_LA = data.luft_relfeu_aus;
            RB.x_LA = data.luft_absfeu_aus;

            RB.Kühlmittel_Typ = med.name;
            RB.Konz = data.med_konz;
            RB.V_dot_K = data.med_volstrom;
            // Mass flow is volume flow times the liquid density at inlet temperature and
            // concentration; data.med_masstrom is not used.
            RB.m_dot_K = data.med_volstrom * med.f_dichte_fl(data.med_temp_ein, data.med_konz);
            RB.theta_KE = data.med_temp_ein;
            RB.theta_KA = data.med_temp_aus;
        }


        public static readonly string[] a_einbau = { "Kanaleinbau", "Kammergehäuse", "Geräteeinbau", "Bundkragen" };

        public static readonly Dim luft_wkapp = 1.0 * Dim.kJ / (Dim.kg * Dim.K);
        public static readonly Dim dampf_wkapp = 1.86 * Dim.kJ / (Dim.kg * Dim.K);    // bei 30°C
        public static readonly Dim dampf_enth_0C = 2500.0 * Dim.kJ / Dim.kg;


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
            public Dim lam_abst;
            public Dim lam_wleitf;
            public double RH;
            public double RR;   // so viele Reihen sind für die Berechnung angesetzt
            public bool fluchtend;

            public double Kreise;
            public bool Kreise_fixed;

            public double luft_Nu;
            public double med_Nu;
            public double luft_Re;
            public double med_Re;


            public Dim W_L;
            public Dim W_K;
            public Dim W_W;
            public Dim W_Rtro;
            public Dim W_Rfeu;
            public Dim u_L;
            public Dim delta_pL;

            /// <summary>
            /// Overall coefficient from the dry-side resistances only; W_Rfeu is left out. For
            /// example, 0.02 + 0.005 + 0.001 + 0.004 = 0.03 gives 33.3.
            /// </summary>
            public Dim ktro => 1.0 / (W_L + W_K + W_W + W_Rtro);



        }


        public class to_input_base
        {
            public bool Gegenstrom;

            public Dim luft_druck;		// Gesamtdruck


            public Dim luft_volstrom;    	// für Ein- oder Austritt

            public Dim luft_dichte;		// Luftdaten am Eintritt
            public Dim luft_temp_ein;

            public double luft_relfeu_ein;
            public double luft_absfeu_ein;

            public String med_typ;
            public ns_mat_classes.to_medium med;
            public double med_konz;	    // Stoffkonzentration, zb. -25°C, 45%, ...
            public Dim med_volstrom;	// für Ein- oder Austritt

            public Dim med_masstrom;	// dito, mit eingabe
            public Dim med_temp_ein;
        }

        /// <summary>
        /// kondensat, med_druckv and verschaltung start at zero or empty, so results that a
        /// calculation never sets still read as defined values.
        /// </summary>
        public class to_output_base
        {
            public Dim A_WT;
            public Dim A_tro;
            public Dim A_feu;
            public Dim kondensat = 0.0 * Dim.l / Dim.hour;


            public double RR;       // so viele Reihen hat die Spaltenbreite
            public double RR_tro;
            public double RR_feu;

            public Dim leistung;
            public Dim leistung_tro;
            public Dim leistung_feu;

            public Dim med_druckv = 0.0 * Dim.kPa;
            public Dim med_temp_aus;    // ergebnis des einspaltigen algos
            public string verschaltung = "";

            public Dim med_volstrom;
            public Dim med_geschw;


            public double luft_Nu;
            public double med_Nu;
            public double luft_Re;
            public double med_Re;

            public to_prices prices;
        }


        /// <summary>
        /// Adds the outlet air state and a selected circuit count to the shared inputs.
        /// </summary>
        public class to_auslegung_input : to_input_base
        {
            public Dim luft_temp_aus;
            public double luft_relfeu_aus;
            public double luft_absfeu_aus; // sowieso nur berechenbar

            public int select_KA;
            public Dim med_temp_aus;     // ist sowieso eine Berechnungsgröße
        }


        public class to_auslegung_output : to_output_base
        {
        }


        /// <summary>
        /// Adds only the preset row count RR to the shared inputs.
        /// </summary>
        public class to_nachrechnung_input : to_input_base   // extract single data from gui to transfer object
        {
            public double RR;     // vorgabe RR
        }

        /// <summary>
        /// Adds the computed outlet air temperature and humidities to the shared results.
        /// </summary>
        public class to_nachrechnung_output : to_output_base
        {
            public Dim luft_temp_aus;

            public double luft_relfeu_aus;
            public double luft_absfeu_aus;

        }



    }
}
