/*
 * Holds the result records of a dimensioning calculation and the exception that calculation
 * throws. to_data_tw_dim1 pairs the WT and RB records and turns them into a short summary.
 * to_data_tw_dim1_extra keeps price, weight and pressure-drop totals, with prices taken either
 * from fixed values or from a factory that runs once on first use. to_data_tw_dim1_bound wraps all
 * three records in bindable holders and exposes their current records. te_wt_calc stores a numeric
 * error code in HResult and puts a German text chosen by that code in front of its message.
 */
using System;
using ns_mat_classes;
using ns_tools;

namespace ns_wt20
{
    public class to_data_tw_dim1
    {
        public to_tw_dim1.WT_Daten WT = null;
        public to_tw_dim1.Randbedingungen RB = null;

        public override string ToString()
        {
            // The summary needs both records, so it returns "???" until WT and RB are both set.
            // Otherwise it joins n_l, t_R in millimetres with at most one decimal, and Kreise_K.
            if (WT == null || RB == null)
                return "???";
            else
                return ts_tools.format(WT.n_l) + " RR, " + Dim_tools.format_mm(WT.t_R,"0.#") + " / " + ts_tools.format(WT.Kreise_K) + " K";  
        }
    }

    public class to_data_tw_dim1_extra
    {
        public Dim reservefläche;
        public Dim fix_sum_price, fix_sum_gew;
        public Dim med_druckv_kernrohr;
        public Dim med_druckv_sammler;
        public to_prices fix_prices = null;
        public Func<to_prices> f_prices = null;
        
        /// <summary>
        /// Once f_prices is set, reads ignore fix_sum_price and take the total from stored_prices.
        /// The setter still writes fix_sum_price, so a written value only shows while f_prices is
        /// null.
        /// </summary>
        public Dim sum_price { get => f_prices == null ? fix_sum_price : stored_prices.sum_price1;  set => fix_sum_price = value; }
        public Dim sum_gew { get => f_prices == null ? fix_sum_gew : stored_prices.sum_gew1;  set => fix_sum_gew = value; }
        /// <summary>
        /// The null-coalescing is applied before the addition, so a missing core-tube or header
        /// drop counts as zero pascal and the sum has a value even when both are null.
        /// </summary>
        public Dim med_druckv => (med_druckv_kernrohr ?? 0d * Dim.Pa) + (med_druckv_sammler ?? 0d * Dim.Pa);
        /// <summary>
        /// Built from the two properties above, so it follows the same choice between fixed totals
        /// and factory prices.
        /// </summary>
        public Dim price_per_gew => sum_price / sum_gew;

        public to_prices stored_prices
        { get {
                // If fix_prices was never assigned, f_prices must be set by now. Its result is
                // cached, so later reads reuse the same object and the factory is not called again
                // unless it returned null.
                if(fix_prices==null) fix_prices = f_prices.Invoke();
                return fix_prices;
        } }
    }

    public class to_data_tw_dim1_bound
    {
        public to_bindable_data<to_tw_dim1.WT_Daten> WT_bound { get; set; }
        public to_bindable_data<to_tw_dim1.Randbedingungen> RB_bound { get; set; }
        public to_bindable_data<to_data_tw_dim1_extra> extra_bound { get; set; }

        /// <summary>
        /// These getters read the holders' current rec and depend on the constructor having filled
        /// all three holders.
        /// </summary>
        public to_tw_dim1.WT_Daten WT { get => WT_bound.rec; }
        public to_tw_dim1.Randbedingungen RB { get => RB_bound.rec; } 
        public to_data_tw_dim1_extra extra { get => extra_bound.rec; }

        /// <summary>
        /// Delegates to the WT record, so it fails when WT_bound holds no record.
        /// </summary>
        public ns_mat_classes.to_dbt_collector sam_obj { get => WT.sam_obj; }

        public to_data_tw_dim1_bound(to_tw_dim1.WT_Daten _WT, to_tw_dim1.Randbedingungen _RB, to_data_tw_dim1_extra _extra)
        {
            WT_bound = new to_bindable_data<to_tw_dim1.WT_Daten>(_WT);
            RB_bound = new to_bindable_data<to_tw_dim1.Randbedingungen>(_RB);
            extra_bound = new to_bindable_data<to_data_tw_dim1_extra>(_extra);
        }



    }





    public class te_wt_calc : System.Exception
    {
        public const int e_0_abbruch = 0;
        public const int e_1_qm_klein = 1;
        public const int e_2_ungenau = 2;
        public const int e_3_qm_0 = 3;
        public const int e_4_frost = 4;
        public const int e_5_tm_klein = 5;
        public const int e_6_tla_nicht_erreicht = 6;
        public const int e_7_geo_falsch = 7;
        public const int e_8_eingabe_falsch = 8;
        public const int e_9_temp_falsch = 9;
        public const int e_10_segment = 10;
        public const int e_100_konv_luft1 = 100;
        public const int e_101_konv_luft2 = 101;
        public const int e_102_konv_q_dot = 102;



        /// <summary>
        /// The code lives in the base HResult, which the constructor sets.
        /// </summary>
        public int Fehlernummer { get => HResult; }
        /// <summary>
        /// This returns the overridden Message, so it holds the code's text followed by the
        /// constructor message, not the extra text alone.
        /// </summary>
        public string Fehler_Zusatztext { get => Message; }

        public te_wt_calc(int nr, string message = "") : base(message) { HResult = nr; }



        public override string Message
        {
            get
            {
                string Ausgabetext;
                switch (Fehlernummer)
                {
                    case e_0_abbruch: Ausgabetext = "Benutzerabbruch"; break;
                    case e_1_qm_klein: Ausgabetext = "Hinweis: Der Kühlmittelmassenstrom ist sehr klein!"; break;
                    case e_2_ungenau: Ausgabetext = "Das Berechnungsergebnis ist ungenau!"; break;
                    case e_3_qm_0: Ausgabetext = "Der Wärmestrom ist Null. Eingabedaten prüfen!"; break;
                    case e_4_frost: Ausgabetext = "Die Frostschutztemperatur wird unterschritten. Eingabedaten prüfen!"; break;
                    case e_5_tm_klein: Ausgabetext = "Die Temperatur des Kühlmittels ist zu klein!"; break;
                    case e_6_tla_nicht_erreicht: Ausgabetext = "Der gewünschte Luftaustrittszustand kann nicht erreicht werden! "; break;
                    case e_7_geo_falsch: Ausgabetext = "Fehlerhafte Geometriedatenberechnung!"; break;
                    case e_8_eingabe_falsch: Ausgabetext = "Die Eingbedaten für den Wärmeübertrager sind fehlerhaft oder unvollständig!"; break;
                    case e_9_temp_falsch: Ausgabetext = "Die Temperaturrandbedingungen können nicht erfüllt werden!"; break;
                    case e_10_segment: Ausgabetext = "Interner Fehler, Anzahl Segmente stimmen nicht"; break;
                    case e_100_konv_luft1: Ausgabetext = "Keine Konvergenz bei der Berechnung der mittleren Lufttemperatur!"; break;
                    case e_101_konv_luft2: Ausgabetext = "Keine Konvergenz bei der Berechnung der mittleren Lufttemperatur!"; break;
                    case e_102_konv_q_dot: Ausgabetext = "Konvergenz der Leistungen nicht erreicht"; break;
                    // For an unknown code the prefix is empty, so the message starts with the line
                    // break.
                    default: Ausgabetext = ""; break;
                }
                // For example, new te_wt_calc(3, "x") gives "Der Wärmestrom ist Null. Eingabedaten
                // prüfen!\r\nx".
                return Ausgabetext + "\r\n" + base.Message;
            }
        }

    }



}
