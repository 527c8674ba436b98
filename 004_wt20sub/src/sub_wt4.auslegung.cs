/*
 * Part of a WPF control that sizes and checks a finned-tube air cooler through a dry or wet energy
 * balance. A button handler reads the UI into a to_kuehler_input_tw2 via get_data, builds an input
 * object and a WT_Geometrie from it, runs the static calculation and shows the result. The sizing
 * ("Auslegung") path finds the needed heat-transfer area and RR count from the target air outlet
 * state. The check ("Nachrechnung") path starts from a given RR. The calculation writes its
 * thermal resistances into the shared WT_Geometrie object, and show_Auslegung reads them back from
 * there. Edit tracking compares the current input, serialized to JSON, with a stored snapshot.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

using ns_wpf_ex;
using ns_tools;
using ns_mat_classes;
using WpfMath;

using fastJSON;

namespace ns_wt20
{
    /// <summary>
    /// Interaktionslogik für sub_wt.xaml
    /// </summary>
    public partial class sub_wt4 : UserControl, ti_transfer_data<to_kuehler_input_tw2>, ti_transfer_data<to_kuehler_result_tw2>, ti_subcontrol, ti_radio_scope, ti_position, ti_update
    {
        public void set_activity_state(tq_activity_state state)
        {
            ts_wt_main.set_std_activity_state(this, state);
        }
        public to_position_base position
        {
            get; set;
        }

        /// <summary>
        /// Builds a fresh input object from the current UI state and serializes its dictionary
        /// form, so two calls give equal strings exactly when every field in that dictionary
        /// matches.
        /// </summary>
        string as_json()
        {
            to_kuehler_input_tw2 data = new to_kuehler_input_tw2();
            get_data(ref data);
            Dictionary<string, object> dict = data.as_dict();
            return JSON.ToJSON(dict);
        }

        /// <summary>
        /// Takes the snapshot that dirty compares against; call it after loading or saving so the
        /// control counts as unchanged at that point.
        /// </summary>
        public void reset_dirty()
        {
            backup_json = as_json();
        }
        /// <summary>
        /// Compares serialized strings rather than tracking edits, so changing a value and changing
        /// it back counts as clean again.
        /// </summary>
        public bool dirty
        {
            get => as_json() != backup_json;
        }

        /// <summary>
        /// Reads the UI a second time through get_data and copies only the geometric values; the
        /// fin pitch comes from lam_teil, and the tube and fin heat conductivities come from the
        /// selected material objects. Fehler is always false here, so the Eingabefehler check in
        /// the calculations never trips for geometry built this way.
        /// </summary>
        public WT_Geometrie Einlesen_WT_Geometrie()
        {
            to_kuehler_input_tw2 data = new to_kuehler_input_tw2();
            get_data(ref data);

            // Für Nachrechnung
            var wt_geo = new WT_Geometrie()
            {
                Fehler = false,
                LB = data.LB,
                HB = data.HB,
                rohr_idia = data.rohr_idia,
                rohr_adia = data.rohr_adia,
                rohr_wleitf = data.rohr_mat.heat_cond,
                raster_t = data.raster_t,
                raster_h = data.raster_h,
                lam_staerke = data.lam_staerke,
                lam_abst = data.lam_teil,
                lam_wleitf = data.lam_mat.heat_cond,
                RH = data.RH,
                RR = data.RR,
                fluchtend = data.fluchtend,
                Kreise = data.Kreise,
                Kreise_fixed = data.Kreise_fixed,
            };
            return wt_geo;
        }
        /// <summary>
        /// Copies the inputs that sizing and checking share. Air density is computed from the
        /// pressure and the reference ("bez") temperature and humidity, not from the inlet state,
        /// and the air mass flow later in the calculation depends on it.
        /// </summary>
        static void fill_input(to_kuehler_input_tw2 data, to_input_base res)
        {
            res.Gegenstrom = data.Gegenstrom;
            res.luft_druck = data.luft_druck;
            res.luft_volstrom = data.luft_volstrom;
            res.luft_dichte = Dichte_trL(data.luft_druck, data.luft_temp_bez, data.luft_relfeu_bez);
            res.luft_temp_ein = data.luft_temp_ein;
            res.luft_relfeu_ein = data.luft_relfeu_ein;
            res.luft_absfeu_ein = data.luft_absfeu_ein;
            res.med_typ = data.med_typ;
            res.med = data.med;
            res.med_konz = data.med_konz;
            res.med_volstrom = data.med_volstrom;
            res.med_masstrom = data.med_masstrom;
            res.med_temp_ein = data.med_temp_ein;
        }

        /// <summary>
        /// Writes the results common to both calculation modes into the edit fields, then updates
        /// the header display from the medium volume flow and recomputes the circuit layout from
        /// the same output.
        /// </summary>
        public void show_base(to_output_base output, WT_Geometrie WT)
        {
            edt_A_feu.ValueDim = output.A_feu;
            edt_A_tro.ValueDim = output.A_tro;
            edt_A_WT.ValueDim = output.A_WT;
            edt_kondensat.ValueDim = output.kondensat;
            edt_RR_feu.ValueDim = output.RR_feu;
            edt_RR_tro.ValueDim = output.RR_tro;
            edt_luft_Nu.ValueDim = output.luft_Nu;
            edt_med_Nu.ValueDim = output.med_Nu;

            edt_leistung.ValueDim = output.leistung;
            edt_luft_Re.ValueDim = output.luft_Re;
            edt_med_Re.ValueDim = output.med_Re;
            edt_med_geschw.ValueDim = output.med_geschw;

            set_sammler(output.med_volstrom);

            calc_verschaltung(output);
        }

        /// <summary>
        /// Any exception, including the iteration-limit and "select_KA" errors thrown by the
        /// calculation, is caught and shown in a message box, so the displayed results stay as they
        /// were before the failed run.
        /// </summary>
        private void btn_WT_Auslegung_Click(bool trocken)
        {
            try
            {
                to_kuehler_input_tw2 data = new to_kuehler_input_tw2();
                get_data(ref data);                
                to_auslegung_input input = get_auslegung_input(data);
                var WT = Einlesen_WT_Geometrie();
                var output = WT_Auslegung(input, WT, trocken);
                show_Auslegung(output, WT);
            }
            catch (Exception e)
            {
                ts_ui_tools.exception_box(e, "", false);
            }
        }

        /// <summary>
        /// Adds the sizing-only values: the target air outlet state and, for select_KA 1, the
        /// medium outlet temperature.
        /// </summary>
        private static to_auslegung_input get_auslegung_input(to_kuehler_input_tw2 data)
        {
            var res = new to_auslegung_input();
            fill_input(data, res);
            res.luft_temp_aus = data.luft_temp_aus;
            res.luft_relfeu_aus = data.luft_relfeu_aus;
            res.luft_absfeu_aus = data.luft_absfeu_aus;
            res.select_KA = data.select_KA;
            res.med_temp_aus = data.med_temp_aus;
            return res;
        }

        /// <summary>
        /// A true trocken flag assumes no condensation anywhere; false runs the wet model, which
        /// splits the coil into a dry and a wet section.
        /// </summary>
        public static to_auslegung_output WT_Auslegung(to_auslegung_input input, WT_Geometrie WT, bool trocken)
        {
            return trocken ? WT_Auslegung_trocken(input, WT)
                           : WT_Auslegung_feucht(input, WT);
        }

        public static to_auslegung_output WT_Auslegung_feucht(to_auslegung_input input, WT_Geometrie WT)
        {
            // ===========================================
            // *************** Programmcode ***************
            // ===========================================
            if (WT.Fehler) throw new Exception("Eingabefehler");

            // The Dim values carry physical units, and the Dim_tools.dim2r calls further down turn
            // dimensionless Dim ratios into plain doubles.
            Dim A_WT, A_tro, A_feu;
            bool GegenStrom = input.Gegenstrom;
            Dim luft_druck = input.luft_druck;
            Dim luft_volstrom = input.luft_volstrom;
            Dim luft_dichte, luft_masstrom;
            Dim luft_temp_ein = input.luft_temp_ein;
            Dim luft_temp_aus;
            double luft_relfeu_ein = input.luft_relfeu_ein;
            double luft_relfeu_aus;
            double luft_absfeu_ein = input.luft_absfeu_ein;
            luft_temp_aus = input.luft_temp_aus;
            luft_relfeu_aus = input.luft_relfeu_aus;
            double luft_absfeu_aus = input.luft_absfeu_aus;
            Dim luft_enth_ein, luft_enth_aus, luft_taupunkt_temp, luft_taupunkt_enth;
            string med_typ = input.med_typ;
            to_medium med = input.med;
            double med_konz = input.med_konz;
            Dim med_volstrom = input.med_volstrom;
            Dim med_masstrom = input.med_masstrom;
            Dim med_temp_ein = input.med_temp_ein;
            Dim med_temp_aus = input.med_temp_aus;
            luft_dichte = input.luft_dichte;
            luft_masstrom = luft_volstrom * luft_dichte;
            // The outlet absolute humidity is recomputed from the outlet temperature and relative
            // humidity, so the value passed in input.luft_absfeu_aus is overwritten.
            luft_absfeu_aus = Abs_Feuchte(luft_druck, luft_temp_aus, luft_relfeu_aus);
            // Unless humidification is allowed, the outlet humidity is capped at the inlet
            // humidity. If the computed value is 0.012 and the inlet value is 0.010, for example,
            // 0.010 is used.
            if (!ts_wt_main.wt_calc_options.allow_befeuchtung) luft_absfeu_aus = ts_tools.min(luft_absfeu_aus, luft_absfeu_ein);

            luft_enth_ein = Enthalpie(luft_temp_ein, luft_absfeu_ein);
            luft_enth_aus = Enthalpie(luft_temp_aus, luft_absfeu_aus);

            Dim cp_med, prandl_med;
            // The duty is positive when the air loses enthalpy, and the medium balances below add
            // that heat to the medium.
            Dim wärme_leistung = luft_masstrom * (luft_enth_ein - luft_enth_aus);
            // Medium properties are taken at the inlet temperature only; they are not updated for
            // the outlet temperature.
            cp_med = Wärmekapazität_K(med_typ, med, med_konz, med_temp_ein);
            prandl_med = Prandlzahl_K(med_typ, med, med_konz, med_temp_ein);


            // select_KA picks the medium quantity that is derived. With 0, the volume flow is
            // given. With 2, the mass flow is given. With 1, the outlet temperature is given and
            // both flows follow from Q = m·cp·ΔT. For example, 10 kW with cp 4 kJ/(kg·K) and ΔT 5
            // K gives 0.5 kg/s; case 1 therefore needs different inlet and outlet temperatures.
            // Any other value throws.
            switch (input.select_KA)
            {
                case 0:
                    med_masstrom = med_volstrom * Dichte_K(med_typ, med, med_konz, med_temp_ein);
                    med_temp_aus = wärme_leistung / (med_masstrom * cp_med) + med_temp_ein;
                    break;
                case 2:
                    med_volstrom = med_masstrom / Dichte_K(med_typ, med, med_konz, med_temp_ein);
                    med_temp_aus = wärme_leistung / (med_masstrom * cp_med) + med_temp_ein;
                    break;
                case 1:
                    med_masstrom = wärme_leistung / (cp_med * (med_temp_aus - med_temp_ein));
                    med_volstrom = med_masstrom / Dichte_K(med_typ, med, med_konz, med_temp_ein);
                    break;
                default:
                    throw new Exception("select_KA");
            }

            // The dew point uses the water vapour partial pressure (relative humidity times
            // saturation pressure). Counterflow takes the air inlet state; otherwise the outlet
            // state is used.
            if (GegenStrom)
            {
                luft_taupunkt_temp = Taupunkttemperatur_L(luft_relfeu_ein * p_Dsätt(luft_temp_ein));
            }
            else
            {
                luft_taupunkt_temp = Taupunkttemperatur_L(luft_relfeu_aus * p_Dsätt(luft_temp_aus));
            }
            // The saturation enthalpy at the dew point, with relative humidity 1, anchors the
            // wet-section balances below.
            luft_taupunkt_enth = Enthalpie(luft_taupunkt_temp, Abs_Feuchte(luft_druck, luft_taupunkt_temp, 1));

            Dim alpha_ein = Wärmeübergangskoeffizient_Luft(WT, luft_druck, luft_masstrom, luft_temp_ein, luft_absfeu_ein,
                luft_temp_aus, luft_absfeu_aus);
            Dim rohr_stroem_geschw = calc_kreise_med_geschw(WT, med_volstrom);
            Dim alpha_prim = Wärmeübergangskoeffizient_Kühlmittel(WT, med_typ, med, med_konz, med_masstrom, med_temp_ein, med_temp_aus);
            // The factor is π/4, so this is the cross-section of one tube at its outer diameter,
            // which is cut out of each fin.
            Dim wt_rohr_fläche = 0.7853981633974483 * WT.rohr_adia * WT.rohr_adia;
            // Fin area: two faces times the fin count LB/lam_abst, times the plate area
            // raster_t·HB minus the RH tube holes.
            Dim rippen_längs_fläche = 2f * WT.LB / WT.lam_abst * (WT.raster_t * WT.HB - WT.RH * wt_rohr_fläche);
            // Bare tube area between fins. The factor (1 − thickness/pitch) removes the part
            // covered by fin collars; a 0.1 mm fin at 2 mm pitch, for example, leaves 95 %.
            Dim gerippte_fläche = WT.RH * ts_tools.pi * WT.rohr_adia * WT.LB * (1f - WT.lam_staerke / WT.lam_abst);
            Dim austausch_leckstrom_spiel_fläche = rippen_längs_fläche + gerippte_fläche;
            // The medium-side area uses the inner diameter over the same RH tubes and length LB,
            // and W_K rescales the inner film resistance to the air-side area.
            Dim rohr_innen_fläche = ts_tools.pi * WT.rohr_idia * WT.LB * WT.RH;
            Dim W_K = austausch_leckstrom_spiel_fläche / alpha_prim / rohr_innen_fläche;
            Dim W_L = 1 / alpha_ein;
            // This is the conduction resistance of a cylindrical wall, ln(da/di)/(2πλL) per tube,
            // referred to the air-side area. All three resistances are stored on WT so
            // show_Auslegung can list them.
            Dim W_W = austausch_leckstrom_spiel_fläche *
                       ts_tools.ln(Dim_tools.dim2r(WT.rohr_adia / WT.rohr_idia)) / (WT.RH * 2 * ts_tools.pi * WT.rohr_wleitf * WT.LB);

            WT.W_K = W_K;
            WT.W_L = W_L;
            WT.W_W = W_W;

            // FH_Kanal serves as the fin height in every fin-efficiency term tanh(m·h)/(m·h)
            // below.
            Dim FH_Kanal = get_H_Räq(WT);
            // Point G separates the dry section from the wet one, and the tube temperature there
            // is found by fixed-point iteration starting at the air dew point.
            Dim rohr_temp_G_neu2 = luft_taupunkt_temp;
            Dim rohr_temp_G_neu1;
            Dim luft_enth_G, luft_temp_G, med_temp_G;
            int iterations;

            iterations = 0;
            // The loop stops once successive tube temperatures differ by less than 0.01 K. It
            // throws when the counter reaches 1000, so at most 999 passes complete.
            do
            {
                iterations++;
                if (iterations == 1000)
                    throw new Exception("Iteration für \"rohr_temp_G\" hat Limit erreicht! Die Berechnung wird abgebrochen!");

                rohr_temp_G_neu1 = rohr_temp_G_neu2;

                // WirkungsGrade
                Dim rohr_temp_mean = ts_tools.mean(luft_taupunkt_temp, rohr_temp_G_neu1);
                double rohr_abs_feu_ = Abs_Feuchte(luft_druck, rohr_temp_mean, 1);
                Dim luft_teiler = luft_wkapp + rohr_abs_feu_ * dampf_wkapp + 3.7 / Dim.K * rohr_abs_feu_ * (ts_tools.luft_gaskonst / ts_tools.wasser_gaskonst + rohr_abs_feu_) *
                            1799.7 / ts_tools.pow2(Dim_tools.as_celsius(rohr_temp_mean) + 238.7) * (dampf_enth_0C + dampf_wkapp * Dim_tools.as_celsius(rohr_temp_mean) * Dim.K);
                Dim luft_kondensat_teiler = luft_wkapp + Abs_Feuchte(luft_druck, luft_taupunkt_temp, 1) * dampf_wkapp;
                // This is the wet-fin parameter m, with the dry form sqrt(2α/(λ·t)) scaled by the
                // ratio of the slope term to the moist-air specific heat at dew point. The
                // efficiency tanh(mh)/(mh) gives about 0.762 for mh = 1.
                Dim kondensat_lamb = Dim_tools.root2(2f * alpha_ein / (WT.lam_staerke * WT.lam_wleitf) * luft_teiler / luft_kondensat_teiler);
                double FH_Räq_kondensat_lamb = (kondensat_lamb * FH_Kanal).dim2r();
                Dim rippen_wirkungsgr_kondensat = ts_tools.tanh(FH_Räq_kondensat_lamb) / FH_Räq_kondensat_lamb;
                // Surface efficiency: bare tube area counts fully and fin area is weighted by the
                // fin efficiency, divided by the total air-side area.
                Dim sum_W_Leit_W_K_Rip =
                              (gerippte_fläche + rippen_wirkungsgr_kondensat * rippen_längs_fläche) /
                              austausch_leckstrom_spiel_fläche;

                // Kondensat-WP WP
                Dim W1 = W_L * (1 - sum_W_Leit_W_K_Rip) / sum_W_Leit_W_K_Rip * luft_kondensat_teiler / luft_teiler;
                Dim W2 = luft_masstrom / (med_masstrom * cp_med);
                Dim W3 = (W1 + W_W + W_K) / (luft_kondensat_teiler * W_L);

                if (GegenStrom)
                {
                    // This gives the same value as luft_taupunkt_temp for counterflow.
                    Dim taupunkt_temp = Taupunkttemperatur_L(luft_relfeu_ein * p_Dsätt(luft_temp_ein));
                    luft_enth_G = (taupunkt_temp - med_temp_aus + W2 * luft_enth_ein + W3 * luft_taupunkt_enth)
                        / (W3 + W2);
                    luft_temp_G = luft_temp_ein - (luft_enth_ein - luft_enth_G) / (luft_wkapp + Abs_Feuchte(luft_druck, luft_temp_ein, luft_relfeu_ein) * dampf_wkapp);
                    med_temp_G = taupunkt_temp - W3 * (luft_enth_G - luft_taupunkt_enth);
                    // The tube temperature at G lies between the medium temperature and the dew
                    // point, placed by the share of inner and wall resistance in the total, and
                    // feeds the next pass.
                    rohr_temp_G_neu2 = med_temp_G + (W_K + W_W) / (W_K + W_W + W1) * (taupunkt_temp - med_temp_G);
                }
                else
                {
                    Dim taupunkt_temp = Taupunkttemperatur_L(luft_relfeu_aus * p_Dsätt(luft_temp_aus));
                    // In parallel flow the capacity term enters with the opposite sign, so the
                    // divisor is W3 − W2 rather than W3 + W2.
                    luft_enth_G = (taupunkt_temp - med_temp_aus - W2 * luft_enth_aus + W3 * luft_taupunkt_enth)
                        / (W3 - W2);
                    luft_temp_G = luft_temp_aus - (luft_enth_aus - luft_enth_G) / (luft_wkapp + Abs_Feuchte(luft_druck, luft_temp_aus, luft_relfeu_aus) * dampf_wkapp);
                    med_temp_G = taupunkt_temp - W3 * (luft_enth_G - luft_taupunkt_enth);
                    rohr_temp_G_neu2 = med_temp_G + (W_K + W_W) / (W_K + W_W + W1) * (taupunkt_temp - med_temp_G);
                }
            } while (Dim_tools.abs(rohr_temp_G_neu1 - rohr_temp_G_neu2) >= 0.01 * Dim.K);

            // The dry-section duty and log-mean temperature difference cover the stretch from the
            // air inlet to G in counterflow, or from G to the air outlet otherwise.
            Dim Leistung_tro, medium_temp_log_mean;

            if (GegenStrom)
            {
                Leistung_tro = luft_masstrom * (luft_enth_ein - luft_enth_G);
                medium_temp_log_mean = ts_tools.log_mean(luft_temp_ein - med_temp_aus, luft_temp_G - med_temp_G);
            }
            else
            {
                Leistung_tro = luft_masstrom * (luft_enth_G - luft_enth_aus);
                medium_temp_log_mean = ts_tools.log_mean(luft_temp_G - med_temp_G, luft_temp_aus - med_temp_aus);
            }


            // Dry fin efficiency comes from m = sqrt(2α/(λ·t)) over FH_Kanal. The fin resistance
            // W_L·(1−η)/η is 0.25·W_L for η = 0.8, for example, and is stored as W_Rtro.
            Dim iter_sqrt = Dim_tools.root2(2f * alpha_ein / (WT.lam_wleitf * WT.lam_staerke));

            double rad_lam = Dim_tools.dim2r(iter_sqrt * FH_Kanal);
            Dim wirk_grad_feu = (ts_tools.tanh(rad_lam) / rad_lam);
            Dim Rippen_wirk = (rippen_längs_fläche * wirk_grad_feu + gerippte_fläche) / austausch_leckstrom_spiel_fläche;
            Dim RP_Zähler = W_L * (1 - Rippen_wirk) / Rippen_wirk;
            WT.W_Rtro = RP_Zähler;

            // The area follows from Q = A·ΔT_lm / R_total, with all resistances referred to the
            // air-side area.
            A_tro = Leistung_tro * (W_L + RP_Zähler + W_W + W_K) /
                               medium_temp_log_mean;
            // The per-unit area austausch_leckstrom_spiel_fläche turns areas into RR counts; 12 m²
            // dry area over 4 m² per unit, for example, gives RR_tro 3.
            double rad_wtk = Dim_tools.dim2r(A_tro / austausch_leckstrom_spiel_fläche);



            // A second fixed-point loop, with the same 0.01 K tolerance and limit, finds the mean
            // wet-surface temperature, starting halfway between the medium inlet and the air
            // outlet temperatures.
            Dim mean_temp = ts_tools.mean(med_temp_ein, luft_temp_aus);
            Dim mean_temp_old, mean_enth, luft_teiler_feu;
            iterations = 0;
            do
            {
                iterations++;
                if (iterations == 1000)
                    throw new Exception("Iteration für \"theta_SmA\" hat Limit erreicht! Die Berechnung wird abgebrochen!");

                mean_temp_old = mean_temp;

                mean_enth = Enthalpie(mean_temp_old, Abs_Feuchte(luft_druck, mean_temp_old, 1));
                // The saturation enthalpy curve is replaced by its secant between the current mean
                // temperature and the dew point. WP_Exp is the slope, and mean_enth2 is that
                // line's value at 0 °C, so h = mean_enth2 + WP_Exp·θ. Equal temperatures would
                // leave the slope's divisor at zero.
                Dim WP_Exp = (luft_taupunkt_enth - mean_enth) / (luft_taupunkt_temp - mean_temp_old);

                // kondensat
                Dim mean_enth2 = mean_enth - WP_Exp * Dim_tools.as_celsius(mean_temp_old) * Dim.K;
                // The moist-air specific heat uses the mean of the inlet and outlet absolute
                // humidities, and the wet fin resistance is converted to enthalpy terms through it
                // and the slope; the result is stored as W_Rfeu.
                luft_teiler_feu = luft_wkapp + ts_tools.mean(Abs_Feuchte(luft_druck, luft_temp_ein, luft_relfeu_ein), Abs_Feuchte(luft_druck, luft_temp_aus, luft_relfeu_aus))  * dampf_wkapp;
                Dim kondensat_lamb = Dim_tools.root2(2f * alpha_ein / (WT.lam_staerke * WT.lam_wleitf) * WP_Exp / luft_teiler_feu);
                double FH_Räq_lamb = (kondensat_lamb * FH_Kanal).dim2r();
                Dim wirk_grad = ts_tools.tanh(FH_Räq_lamb) / FH_Räq_lamb;
                Dim Rippen_wirkungsgrad = (gerippte_fläche + wirk_grad * rippen_längs_fläche) / austausch_leckstrom_spiel_fläche;
                Dim RP_Zähler2 = W_L * (1 - Rippen_wirkungsgrad) / Rippen_wirkungsgrad * luft_teiler_feu / WP_Exp;
                WT.W_Rfeu = RP_Zähler2;
                Dim WTK = (RP_Zähler2 + W_W + W_K) / (luft_teiler_feu * W_L);

                // The two branches differ only in which medium temperature is paired with the air
                // outlet enthalpy.
                if (GegenStrom)
                {
                    mean_enth =
                        (Dim_tools.as_celsius(med_temp_ein) * Dim.K + WTK * luft_enth_aus + mean_enth2 / WP_Exp)
                        / (WTK + 1 / WP_Exp);
                }
                else
                {
                    mean_enth =
                        (Dim_tools.as_celsius(med_temp_aus) * Dim.K + WTK * luft_enth_aus + mean_enth2 / WP_Exp)
                        / (WTK + 1 / WP_Exp);
                }
                // The new mean temperature comes from inverting the secant line, θ = (h −
                // mean_enth2)/WP_Exp, read as degrees Celsius.
                mean_temp = Dim_tools.celsius(Dim_tools.dim2r((mean_enth - mean_enth2) / WP_Exp / Dim.K));
            } while (Dim_tools.abs(mean_temp_old - mean_temp) >= 0.01 * Dim.K);

            // The wet duty is whatever part of the total duty the dry section does not carry.
            Dim Leistung_feu = wärme_leistung - Leistung_tro;
            Dim log_mean_temp;

            // The wet section is sized from an enthalpy log-mean. Only counterflow is handled;
            // otherwise the method throws after both loops have run.
            if (GegenStrom)
            {
                log_mean_temp = ts_tools.log_mean(luft_enth_G - luft_taupunkt_enth, luft_enth_aus - mean_enth);
            }
            else
            {
                throw new Exception("TDB: h_SmE");
            }

            // Multiplying by the moist-air specific heat turns the enthalpy driving force back
            // into the W_L-based area relation.
            A_feu = Leistung_feu * W_L * luft_teiler_feu / log_mean_temp;

            double rad = Dim_tools.dim2r(A_feu / austausch_leckstrom_spiel_fläche);
            // Condensate is the air mass flow times the humidity drop, divided by the liquid water
            // density at the air outlet temperature, which gives a volume flow.
            var kondensat = luft_masstrom * (input.luft_absfeu_ein - luft_absfeu_aus) /
                         ns_mat_classes.ts_mat_functions.f_wasser_dichte_fl.Invoke(luft_temp_aus);


            // The areas add, so RR equals RR_tro plus RR_feu.
            A_WT = A_tro + A_feu;
            double RR = Dim_tools.dim2r(A_WT / austausch_leckstrom_spiel_fläche);

            // The Nusselt and Reynolds numbers are read from WT rather than from local variables.
            to_auslegung_output res = new to_auslegung_output
            {
                A_WT = A_WT,
                A_tro = A_tro,
                A_feu = A_feu,
                RR = RR,
                RR_tro = rad_wtk,
                RR_feu = rad,
                leistung = wärme_leistung,
                leistung_tro = Leistung_tro,
                leistung_feu = Leistung_feu,
                med_temp_aus = med_temp_aus,
                med_volstrom = med_volstrom,
                med_geschw = rohr_stroem_geschw,
                kondensat = kondensat,
                luft_Nu = WT.luft_Nu,
                med_Nu = WT.med_Nu,
                luft_Re = WT.luft_Re,
                med_Re = WT.med_Re,
            };
            return res;
        }

        public static to_auslegung_output WT_Auslegung_trocken(to_auslegung_input input, WT_Geometrie WT)
        {
            // ===========================================
            // *************** Programmcode ***************
            // ===========================================
            if (WT.Fehler) throw new Exception("Eingabefehler");
            Dim A_WT, A_tro, A_feu;
            bool GegenStrom = input.Gegenstrom;
            Dim luft_druck = input.luft_druck;
            Dim luft_volstrom = input.luft_volstrom;
            Dim luft_dichte, luft_masstrom;
            Dim luft_temp_ein = input.luft_temp_ein;
            Dim luft_temp_aus;
            double luft_relfeu_ein = input.luft_relfeu_ein;
            double luft_relfeu_aus;
            double luft_absfeu_ein = input.luft_absfeu_ein;
            luft_temp_aus = input.luft_temp_aus;
            luft_relfeu_aus = input.luft_relfeu_aus;
            double luft_absfeu_aus = input.luft_absfeu_aus;
            Dim luft_enth_ein, luft_enth_aus;
            string med_typ = input.med_typ;
            to_medium med = input.med;
            double med_konz = input.med_konz;
            Dim med_volstrom = input.med_volstrom;
            Dim med_masstrom = input.med_masstrom;
            Dim med_temp_ein = input.med_temp_ein;
            Dim med_temp_aus = input.med_temp_aus;
            luft_dichte = input.luft_dichte;
            luft_masstrom = luft_volstrom * luft_dichte;
            // Dry mode forces the outlet absolute humidity to the inlet value and recomputes the
            // outlet relative humidity from φ = x·p / ((R_L/R_W + x)·p_sat), overwriting the input
            // value.
            luft_absfeu_aus = luft_absfeu_ein;
            luft_relfeu_aus = Dim_tools.dim2r(luft_absfeu_aus * luft_druck / ((ts_tools.luft_gaskonst / ts_tools.wasser_gaskonst + luft_absfeu_aus) * p_Dsätt(luft_temp_aus)));
            luft_enth_ein = Enthalpie(luft_temp_ein, luft_absfeu_ein);
            luft_enth_aus = Enthalpie(luft_temp_aus, luft_absfeu_aus);

            Dim cp_med, prandl_med;
            Dim wärme_leistung = luft_masstrom * (luft_enth_ein - luft_enth_aus);
            cp_med = Wärmekapazität_K(med_typ, med, med_konz, med_temp_ein);
            prandl_med = Prandlzahl_K(med_typ, med, med_konz, med_temp_ein);


            switch (input.select_KA)
            {
                case 0:
                    med_masstrom = med_volstrom * Dichte_K(med_typ, med, med_konz, med_temp_ein);
                    med_temp_aus = wärme_leistung / (med_masstrom * cp_med) + med_temp_ein;
                    break;
                case 2:
                    med_volstrom = med_masstrom / Dichte_K(med_typ, med, med_konz, med_temp_ein);
                    med_temp_aus = wärme_leistung / (med_masstrom * cp_med) + med_temp_ein;
                    break;
                case 1:
                    med_masstrom = wärme_leistung / (cp_med * (med_temp_aus - med_temp_ein));
                    med_volstrom = med_masstrom / Dichte_K(med_typ, med, med_konz, med_temp_ein);
                    break;
                default:
                    throw new Exception("select_KA");
            }

            Dim alpha_ein = Wärmeübergangskoeffizient_Luft(WT, luft_druck, luft_masstrom, luft_temp_ein, luft_absfeu_ein,
                luft_temp_aus, luft_absfeu_aus);
            Dim rohr_stroem_geschw = calc_kreise_med_geschw(WT, med_volstrom);
            Dim alpha_prim = Wärmeübergangskoeffizient_Kühlmittel(WT, med_typ, med, med_konz, med_masstrom, med_temp_ein, med_temp_aus);
            Dim wt_rohr_fläche = 0.7853981633974483 * WT.rohr_adia * WT.rohr_adia;
            Dim rippen_längs_fläche = 2f * WT.LB / WT.lam_abst * (WT.raster_t * WT.HB - WT.RH * wt_rohr_fläche);
            Dim gerippte_fläche = WT.RH * ts_tools.pi * WT.rohr_adia * WT.LB * (1f - WT.lam_staerke / WT.lam_abst);
            Dim austausch_leckstrom_spiel_fläche = rippen_längs_fläche + gerippte_fläche;
            Dim rohr_innen_fläche = ts_tools.pi * WT.rohr_idia * WT.LB * WT.RH;
            Dim W_K = austausch_leckstrom_spiel_fläche / alpha_prim / rohr_innen_fläche;
            Dim W_L = 1 / alpha_ein;
            Dim W_W = austausch_leckstrom_spiel_fläche *
                       ts_tools.ln(Dim_tools.dim2r(WT.rohr_adia / WT.rohr_idia)) / (WT.RH * 2 * ts_tools.pi * WT.rohr_wleitf * WT.LB);

            WT.W_K = W_K;
            WT.W_L = W_L;
            WT.W_W = W_W;

            Dim FH_Kanal = get_H_Räq(WT);

            // With no condensation the dry duty is the whole duty.
            Dim Leistung_tro = luft_masstrom * (luft_enth_ein - luft_enth_aus);
            // Counterflow pairs the air inlet with the medium outlet and the air outlet with the
            // medium inlet; parallel flow pairs inlets with inlets and outlets with outlets.
            Dim luft_temp_log_mean = GegenStrom
                ? ts_tools.log_mean(luft_temp_ein - med_temp_aus, luft_temp_aus - med_temp_ein)
                : ts_tools.log_mean(luft_temp_ein - med_temp_ein, luft_temp_aus - med_temp_aus);

            Dim iter_sqrt = Dim_tools.root2(2f * alpha_ein / (WT.lam_wleitf * WT.lam_staerke));
            double rad_lam = Dim_tools.dim2r(iter_sqrt * FH_Kanal);
            Dim wirk_grad_feu = (ts_tools.tanh(rad_lam) / rad_lam);
            Dim Rippen_wirk = (rippen_längs_fläche * wirk_grad_feu + gerippte_fläche) / austausch_leckstrom_spiel_fläche;
            Dim RP_Zähler = W_L * (1 - Rippen_wirk) / Rippen_wirk;
            WT.W_Rtro = RP_Zähler;


            A_tro = Leistung_tro * (W_L + RP_Zähler + W_W + W_K) / luft_temp_log_mean;
            // Wet area, wet RR and wet duty are zero, and W_Rfeu is not assigned, so
            // show_Auslegung lists whatever that field already held on WT.
            A_feu = 0.0f * (Dim)Dim.m2;

            // The humidity difference here is zero by construction, so no condensate is reported.
            var kondensat = luft_masstrom * (input.luft_absfeu_ein - luft_absfeu_aus) /
                       ns_mat_classes.ts_mat_functions.f_wasser_dichte_fl.Invoke(luft_temp_aus);


            A_WT = A_tro + A_feu;
            double RR = Dim_tools.dim2r(A_WT / austausch_leckstrom_spiel_fläche);

            to_auslegung_output res = new to_auslegung_output
            {
                A_WT = A_WT,
                A_tro = A_tro,
                A_feu = A_feu,
                RR = RR,
                RR_tro = Dim_tools.dim2r(A_tro / austausch_leckstrom_spiel_fläche),

                RR_feu = 0.0f,
                leistung = wärme_leistung,
                med_temp_aus = med_temp_aus,
                med_volstrom = med_volstrom,
                leistung_tro = Leistung_tro,
                leistung_feu = 0.0f * Dim.kW,
                med_geschw = rohr_stroem_geschw,
                kondensat = kondensat,
                luft_Nu = WT.luft_Nu,
                med_Nu = WT.med_Nu,
                luft_Re = WT.luft_Re,
                med_Re = WT.med_Re,
            };
            return res;
        }

        /// <summary>
        /// Each add_output row holds a label, a value and a unit, and the rows are shown together
        /// by show_output. The resistance rows come from WT, so they reflect the last calculation
        /// run on this object.
        /// </summary>
        public void show_Auslegung(to_auslegung_output output, WT_Geometrie WT)
        {
            edt_Kreise.ValueDim = WT.Kreise;
            show_base(output, WT);
            edt_RR.ValueDim = (Dim)output.RR;
            edt_med_volstrom.ValueDim = output.med_volstrom;
            var ll = new List<List<object>>();
            add_output(ll, "Wärmeübertragungsfläche", output.A_WT, "m2");
            add_output(ll, "  trocken", output.A_tro, "m2");
            add_output(ll, "  feucht", output.A_feu, "m2");
            add_output(ll, "Anz. RR", (Dim)output.RR, "");
            add_output(ll, "  trocken", (Dim)output.RR_tro, "");
            add_output(ll, "  feucht", (Dim)output.RR_feu, "");
            add_output(ll, "Austrittstemp (Kühlmittel)", output.med_temp_aus, "°C");
            add_output(ll, "Geschwindigkeit (Kühlmittel)", output.med_geschw, "m/s");
            add_output(ll, "Leistung", output.leistung, "kW");
            add_output(ll, "W_L", WT.W_L, "m2*K/W");
            add_output(ll, "W_K", WT.W_K, "m2*K/W");
            add_output(ll, "W_W", WT.W_W, "m2*K/W");
            add_output(ll, "W_Rtro", WT.W_Rtro, "m2*K/W");
            add_output(ll, "W_Rfeu", WT.W_Rfeu, "m2*K/W");
            add_output(ll, "ktro", WT.ktro, "W/(m2*K)");
            add_output(ll, "Kondensat", output.kondensat, "l/h");

            add_output(ll, "Luft Reynolds", (Dim)output.luft_Re, "");
            add_output(ll, "Luft Nusselt", (Dim)output.luft_Nu, "");
            add_output(ll, "Med Reynolds", (Dim)output.med_Re, "");
            add_output(ll, "Med Nusselt", (Dim)output.med_Nu, "");

            show_output(ll);
        }

        /// <summary>
        /// Changes the passed geometry and parameter objects in place. It overrides the fin pitch
        /// from par, clears WT.RR before sizing, and writes the resulting RR and duty back into
        /// par.
        /// </summary>
        static to_auslegung_output calc_auslegung(to_auslegung_input input, WT_Geometrie WT, to_wt_par par, bool trocken)
        {
            WT.lam_abst = par.lam_abst;
            WT.RR = 0;
            var res = WT_Auslegung(input, WT, trocken);
            par.RR = res.RR;
            par.leistung = res.leistung;
            return res;
        }

        // Nachrechnung

        private void btn_WT_Nachrechnung_Click(bool trocken)
        {
            // The check path follows the same read, calculate and show sequence. It also prices
            // the design from the whole-number part of the RR count and the fin pitch before
            // display.
            try
            {
                to_kuehler_input_tw2 data = new to_kuehler_input_tw2();
                get_data(ref data);
                to_nachrechnung_input input = get_nachrechnung_input(data);
                var WT = Einlesen_WT_Geometrie();
                var output = WT_Nachrechnung(input, WT, trocken);
                output.prices = calc_prices(ts_tools.floor_i(output.RR), WT.lam_abst);
                show_Nachrechnung(output, WT, true);
            }
            catch (Exception e)
            {
                ts_ui_tools.exception_box(e, "", false);
            }
        }

        /// <summary>
        /// Unlike sizing, the check takes the RR count from the input and does not use any target
        /// outlet state.
        /// </summary>
        static to_nachrechnung_input get_nachrechnung_input(to_kuehler_input_tw2 data)
        {
            var res = new to_nachrechnung_input();
            fill_input(data, res);
            res.RR = data.RR;
            return res;
        }

        public static to_nachrechnung_output WT_Nachrechnung(to_nachrechnung_input input, WT_Geometrie WT, bool trocken)
        {
            return trocken ? WT_Nachrechnung_trocken(input, WT)
                           : WT_Nachrechnung_feucht(input, WT);
        }
    }
}
