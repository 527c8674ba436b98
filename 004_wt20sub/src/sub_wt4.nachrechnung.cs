/*
 * Rates a finned-tube air/medium heat exchanger of given geometry and checks the result.
 * WT_Nachrechnung_feucht handles a surface that is partly wet: it splits the area into a dry part,
 * from the air inlet to the dew point, and a wet part. WT_Nachrechnung_trocken handles an all-dry
 * surface. Both first derive fin and tube areas from WT, then iterate on the medium outlet
 * temperature theta_SmA until the medium-side and air-side duties agree. They write the
 * resistances they find back into the shared WT object. calc_nachrechnung copies selection
 * parameters into WT and input before delegating. show_Nachrechnung shows an output and can store
 * it as a new tree position, and calc_prices and calc_kreise_med_geschw supply cost and
 * circuit/velocity figures.
 */
using ns_clarion;
using ns_mat_classes;
using ns_tools;
using ns_wpf_ex;
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using static ns_tools.Dim;

namespace ns_wt20
{
    public partial class sub_wt4 : UserControl, ti_transfer_data<to_kuehler_input_tw2>, ti_transfer_data<to_kuehler_result_tw2>, ti_subcontrol, ti_radio_scope, ti_position, ti_update
    {
        #region transfer / event / update functions
        /// <summary>
        /// Wet-surface rating for counterflow. An outer loop damps and re-solves theta_SmA. Inside
        /// each pass, one loop finds the wall temperature at the dew point and a second finds the
        /// wall state at the wet end. The loops yield the dry and wet areas, and the wet duty
        /// follows from the remaining area. The non-counterflow branches throw. WT is mutated:
        /// W_Rfeu, W_Rtro, W_K, W_L and W_W are written.
        /// </summary>
        public static to_nachrechnung_output WT_Nachrechnung_feucht(to_nachrechnung_input input, WT_Geometrie WT)
        {
            Dim A_Lam_und_Ri, A_Rohre_außen, A_WT;  // Lamellen- und Rippenfläche; Rohraußenfläche; Gesamtfläche
            Dim A_wrohr;    // wasserführende Fläche
            Dim A_ges, A_tro, A_feu;

            bool Gegenstrom = input.Gegenstrom;

            Dim luft_druck = input.luft_druck;
            Dim luft_volstrom = input.luft_volstrom;
            Dim luft_dichte, luft_massestrom;

            Dim luft_temp_ein = input.luft_temp_ein;
            Dim luft_temp_aus;

            double luft_relfeu_ein = input.luft_relfeu_ein;
            double luft_relfeu_aus;

            double luft_absfeu_ein = input.luft_absfeu_ein;
            double luft_absfeu_aus;

            Dim luft_enth_ein, luft_enth_aus;
            Dim luft_taupunkttemperatur, luft_taupunktenth;

            string med_typ = input.med_typ;
            to_medium med = input.med;
            double med_konz = input.med_konz;
            Dim med_volstrom = input.med_volstrom;
            Dim med_massestrom;

            Dim med_temp_ein = input.med_temp_ein;

            Dim leistung, leistung_tro, leistung_feu;

            Dim med_waermekap, med_Pr;

            double RR = input.RR;
            double RR_tro, RR_feu;

            Dim theta_SmA, theta_SmA_save;

            Dim alpha_L, alpha_K;

            Dim W_K, W_L, W_W, W_Rtro, W_Rfeu;  // Wärmedurchgangswiderstände;

            Dim H_Räq;

            Dim theta_W, theta_W_save;

            int count, nn;

            Dim a_, b_, xx, xx_tro;
            double phi, phi_tro, phi_arg_tro;
            Dim F_Q_feu, F_Q_tro;

            Dim kap_verh, wid_verh;

            Dim luft_temp_tp, luft_enth_tp, wand_temp_tp;

            Dim delta_theta_tro;    // log. Temp.-diff.
            Dim delta_h_feu;        // log. Enthalpiediff.

            Dim wand_temp_feu, wand_temp_feu_save, wand_enth_feu, enth_achse;

            Dim luft_taupunkt_ein, luft_enth_null;

            double NTU, exp_NTU;
            Dim luft_enth_satt, luft_temp_satt;

            Dim WF_t_R_B;
            Dim A_rohr_innen, med_geschw, kondensat;

            luft_dichte = input.luft_dichte;
            luft_massestrom = luft_volstrom * luft_dichte;

            luft_enth_ein = Enthalpie(luft_temp_ein, luft_absfeu_ein);

            med_massestrom = med_volstrom * Dichte_K(med_typ, med, med_konz, med_temp_ein);
            med_waermekap = Wärmekapazität_K(med_typ, med, med_konz, med_temp_ein);
            med_Pr = (Dim)Prandlzahl_K(med_typ, med, med_konz, med_temp_ein);

            // Cross-section of one tube from its outer diameter, punched out of each fin face for
            // every tube row.
            WF_t_R_B = Math.PI / 4 * WT.rohr_adia * WT.rohr_adia;

            // Fin area counts both faces of each fin. The fin count is LB / lam_abst; for example,
            // 1000 mm / 2.5 mm gives 400 fins and 800 faces. Each face is raster_t * HB minus RH
            // tube holes.
            A_Lam_und_Ri = 2.0 * WT.LB / WT.lam_abst * (WT.raster_t * WT.HB - WT.RH * WF_t_R_B);

            // Bare tube area between fins: RH tubes × circumference × LB × the fraction not
            // covered by fin thickness. For example, 0.12 mm fins at 2.5 mm pitch leave 0.952 of
            // the length.
            A_Rohre_außen = WT.RH * Math.PI * WT.rohr_adia * WT.LB * ((Dim)1.0 - WT.lam_staerke / WT.lam_abst);

            A_WT = A_Lam_und_Ri + A_Rohre_außen;

            // A_WT is the area for one RR unit; the rated total scales it by RR.
            A_ges = A_WT * RR;

            // Inner (medium-side) tube area, used to refer the medium-side coefficient to the
            // outer area A_WT.
            A_wrohr = Math.PI * WT.rohr_idia * WT.LB * WT.RH;

            // Starting guess for the medium outlet temperature is halfway between the two inlet
            // temperatures.
            theta_SmA = ts_tools.mean(med_temp_ein, luft_temp_ein);
            theta_SmA_save = theta_SmA;

            // The first pass has no outlet air state yet, so the inlet state stands in for the
            // air-side coefficient and humidity terms.
            luft_temp_aus = luft_temp_ein;
            luft_absfeu_aus = luft_absfeu_ein;

            nn = 0;
            do
            {
                nn++;
                // The pass counter throws on its 1000th pass, so at most 999 passes are computed.
                if (nn == 1000)
                    throw new Exception("Iteration für \"rohr_temp_G\" hat Limit erreicht! Die Berechnung wird abgebrochen!");

                // Under-relaxation: only 10 % of the change from the last pass is kept. If save is
                // 10 °C and the new value is 20 °C, the next trial is 11 °C. On the first pass
                // both are equal, so the start guess is used unchanged.
                theta_SmA = theta_SmA_save + 0.1 * (theta_SmA - theta_SmA_save);
                theta_SmA_save = theta_SmA;

                // Duty from the medium-side energy balance, mass flow × heat capacity × (outlet −
                // inlet). It is positive when the medium warms up.
                leistung = med_massestrom * med_waermekap * (theta_SmA - med_temp_ein);

                // The same duty removed from the air gives its outlet enthalpy, which drives the
                // humidity and log-mean terms below.
                luft_enth_aus = luft_enth_ein - leistung / luft_massestrom;

                if (Gegenstrom)
                {
                    // Relative humidity from absolute humidity x: x·p / ((R_air/R_vapour +
                    // x)·p_sat(T)), clipped to 1.0 for supersaturated estimates.
                    luft_relfeu_aus = Dim_tools.dim2r(luft_absfeu_aus * luft_druck / ((ts_tools.luft_gaskonst / ts_tools.wasser_gaskonst + (Dim)luft_absfeu_aus) * p_Dsätt(luft_temp_aus)));
                    if (luft_relfeu_aus > 1.0)
                        luft_relfeu_aus = 1.0;
                }
                else
                    throw new Exception("Die Berechnung für einen Gleichstrom-WT ist noch nicht verfügbar!");

                // The dew point comes from the vapour partial pressure, relfeu × p_sat. In
                // counterflow this is the inlet air.
                if (Gegenstrom)
                    luft_taupunkttemperatur = Taupunkttemperatur_L(luft_relfeu_ein * p_Dsätt(luft_temp_ein));
                else
                    luft_taupunkttemperatur = Taupunkttemperatur_L(luft_relfeu_aus * p_Dsätt(luft_temp_aus));

                // Enthalpy of saturated air at the dew point. It anchors the boundary between the
                // dry and wet zones.
                luft_taupunktenth = Enthalpie(luft_taupunkttemperatur, Abs_Feuchte(luft_druck, luft_taupunkttemperatur, 1.0));

                // Both coefficients depend on the current outlet estimates and theta_SmA, so they
                // are recomputed on every outer pass.
                alpha_L = Wärmeübergangskoeffizient_Luft(WT, luft_druck, luft_massestrom, luft_temp_ein, luft_absfeu_ein, luft_temp_aus, luft_absfeu_aus);
                alpha_K = Wärmeübergangskoeffizient_Kühlmittel(WT, med_typ, med, med_konz, med_massestrom, med_temp_ein, theta_SmA);

                // All resistances are referred to the outer area A_WT, so the medium-side term is
                // scaled by A_WT / A_wrohr.
                W_K = A_WT / alpha_K / A_wrohr;
                W_L = 1.0 / alpha_L;
                // Conduction through the tube wall as a cylinder: ln(da/di) / (2π·λ·L) over RH
                // tubes of length LB, times A_WT.
                W_W = A_WT * ts_tools.ln(Dim_tools.dim2r(WT.rohr_adia / WT.rohr_idia)) / (WT.RH * 2.0 * Math.PI * WT.rohr_wleitf * WT.LB);

                // H_Räq is the length that multiplies xx in the fin-efficiency argument below.
                H_Räq = get_H_Räq(WT);

                // The wall-temperature iteration starts at the dew point and stops when successive
                // values differ by less than 0.01 K.
                theta_W = luft_taupunkttemperatur;
                count = 0;
                do
                {
                    count++;
                    if (count == 1000)
                        throw new Exception("Iteration für \"rohr_temp_G\" hat Limit erreicht! Die Berechnung wird abgebrochen!");

                    theta_W_save = theta_W;

                    // Saturated humidity is taken at the midpoint between the dew point and the
                    // current wall estimate.
                    Dim temp_mittel = ts_tools.mean(luft_taupunkttemperatur, theta_W_save);
                    double absfeu_satt = Abs_Feuchte(luft_druck, temp_mittel, 1.0);

                    // a_ is the slope of saturated-air enthalpy over temperature at temp_mittel:
                    // the dry and vapour heat capacities plus a term for how saturated humidity
                    // rises with temperature, weighted by the vapour enthalpy.
                    a_ = luft_wkapp + absfeu_satt * dampf_wkapp + 3.7 / K * absfeu_satt * (ts_tools.luft_gaskonst / ts_tools.wasser_gaskonst + (Dim)absfeu_satt) * 1799.7 / ts_tools.pow2(Dim_tools.as_celsius(temp_mittel) + 238.7) * (dampf_enth_0C + dampf_wkapp * Dim_tools.as_celsius(temp_mittel) * K);

                    // b_ is the humid-air specific heat at the dew-point humidity. The ratio a_ /
                    // b_ turns enthalpy driving forces into temperature-equivalent ones.
                    b_ = luft_wkapp + Abs_Feuchte(luft_druck, luft_taupunkttemperatur, 1.0) * dampf_wkapp;

                    // Fin parameter m = √(2·α_L / (δ·λ) · a_/b_). The wet fin uses the effective
                    // coefficient α_L·a_/b_.
                    xx = Dim_tools.root2(2.0 * alpha_L / (WT.lam_staerke * WT.lam_wleitf) * a_ / b_);

                    double phi_arg = Dim_tools.dim2r(xx * H_Räq);
                    // Fin efficiency tanh(mH)/(mH). For mH = 1 this is 0.7616 / 1, about 0.76.
                    phi = ts_tools.tanh(phi_arg) / phi_arg;

                    // Surface efficiency: tube area counts fully and fin area is weighted by phi.
                    // With A_R = 1, A_L = 9 and phi = 0.8, F = (1 + 7.2) / 10 = 0.82.
                    F_Q_feu = (A_Rohre_außen + phi * A_Lam_und_Ri) / A_WT;

                    // The fin loss is expressed as an extra resistance in series with W_L. With F
                    // = 0.82 this is W_L·0.22, scaled by b_/a_ for the wet case.
                    W_Rfeu = W_L * ((Dim)1.0 - F_Q_feu) / F_Q_feu * b_ / a_;
                    // Stored in WT during the loop so that show_Nachrechnung can list it later.
                    WT.W_Rfeu = W_Rfeu;

                    // kap_verh compares air mass flow with the medium capacity rate. wid_verh
                    // compares the wall-side resistances with the air resistance expressed per
                    // unit enthalpy (b_·W_L).
                    kap_verh = luft_massestrom / (med_massestrom * med_waermekap);
                    wid_verh = (W_Rfeu + W_W + W_K) / (b_ * W_L);

                    if (Gegenstrom)
                    {
                        Dim taupunkt = Taupunkttemperatur_L(luft_relfeu_ein * p_Dsätt(luft_temp_ein));
                        // Air enthalpy at the dew-point section is a weighted combination of inlet
                        // enthalpy and saturated dew-point enthalpy, set by kap_verh and wid_verh.
                        luft_enth_tp = (taupunkt - theta_SmA + kap_verh * luft_enth_ein + wid_verh * luft_taupunktenth) / (wid_verh + kap_verh);
                        // Air temperature at that section follows from sensible cooling only,
                        // dividing the enthalpy drop by the inlet humid specific heat.
                        luft_temp_tp = luft_temp_ein - (luft_enth_ein - luft_enth_tp) / (luft_wkapp + Abs_Feuchte(luft_druck, luft_temp_ein, luft_relfeu_ein) * dampf_wkapp);
                        // The wall temperature there lies below the dew point in proportion to
                        // wid_verh and the enthalpy gap.
                        wand_temp_tp = taupunkt - wid_verh * (luft_enth_tp - luft_taupunktenth);
                        // The new theta_W interpolates between that wall value and the dew point
                        // by the share of W_K + W_W in the total wall-side resistance.
                        theta_W = wand_temp_tp + (W_K + W_W) / (W_K + W_W + W_Rfeu) * (taupunkt - wand_temp_tp);
                    }
                    else
                    {
                        Dim taupunkt = Taupunkttemperatur_L(luft_relfeu_aus * p_Dsätt(luft_temp_aus));
                        luft_enth_tp = (taupunkt - theta_SmA - kap_verh * luft_enth_aus + wid_verh * luft_taupunktenth) / (wid_verh - kap_verh);
                        luft_temp_tp = luft_temp_aus - (luft_enth_aus - luft_enth_tp) / (luft_wkapp + Abs_Feuchte(luft_druck, luft_temp_aus, luft_relfeu_aus) * dampf_wkapp);
                        wand_temp_tp = taupunkt - wid_verh * (luft_enth_tp - luft_taupunktenth);
                        theta_W = wand_temp_tp + (W_K + W_W) / (W_K + W_W + W_Rfeu) * (taupunkt - wand_temp_tp);
                    }

                } while (Dim_tools.abs(theta_W_save - theta_W) >= 0.01 * K);

                // In counterflow the dry zone runs from the air inlet to the dew-point section.
                // The air inlet faces the medium outlet theta_SmA, and the other end faces the
                // wall at the dew point.
                if (Gegenstrom)
                {
                    leistung_tro = luft_massestrom * (luft_enth_ein - luft_enth_tp);
                    // log_mean gives the logarithmic mean temperature difference of the two end
                    // differences.
                    delta_theta_tro = ts_tools.log_mean(luft_temp_ein - theta_SmA, luft_temp_tp - wand_temp_tp);
                }
                else
                {
                    leistung_tro = luft_massestrom * (luft_enth_tp - luft_enth_aus);
                    delta_theta_tro = ts_tools.log_mean(luft_temp_tp - wand_temp_tp, luft_temp_aus - theta_SmA);
                }

                // Dry fin parameter without the a_/b_ enhancement, so phi_tro is at least as large
                // as the wet phi for a_ ≥ b_.
                xx_tro = Dim_tools.root2(2.0 * alpha_L / (WT.lam_wleitf * WT.lam_staerke));
                phi_arg_tro = Dim_tools.dim2r(xx_tro * H_Räq);
                phi_tro = ts_tools.tanh(phi_arg_tro) / phi_arg_tro;

                F_Q_tro = (A_Rohre_außen + phi_tro * A_Lam_und_Ri) / A_WT;

                // Same series-resistance form as the wet case but without the b_/a_ factor.
                W_Rtro = W_L * ((Dim)1.0 - F_Q_tro) / F_Q_tro;
                WT.W_Rtro = W_Rtro;

                // Dry area needed to carry leistung_tro: duty × total resistance / log-mean
                // difference. RR_tro expresses it in units of A_WT.
                A_tro = leistung_tro * (W_L + W_Rtro + W_W + W_K) / delta_theta_tro;
                RR_tro = Dim_tools.dim2r(A_tro / A_WT);

                // The wet-end wall iteration starts at the mean of the medium inlet and the
                // current air outlet temperature and stops below a 0.01 K change.
                wand_temp_feu = ts_tools.mean(med_temp_ein, luft_temp_aus);
                count = 0;
                do
                {
                    count++;
                    if (count == 1000)
                        throw new Exception("Iteration für \"theta_SmA\" hat Limit erreicht! Die Berechnung wird abgebrochen!");

                    wand_temp_feu_save = wand_temp_feu;

                    // Wall enthalpy is taken as saturated air at the wall temperature.
                    wand_enth_feu = Enthalpie(wand_temp_feu_save, Abs_Feuchte(luft_druck, wand_temp_feu_save, 1.0));

                    // a_ here is the secant slope of the saturation line between the wall and the
                    // dew point, replacing the tangent slope used above.
                    a_ = (luft_taupunktenth - wand_enth_feu) / (luft_taupunkttemperatur - wand_temp_feu_save);
                    // enth_achse is the intercept of that straight line at 0 °C, so h = enth_achse
                    // + a_·t along the line.
                    enth_achse = wand_enth_feu - a_ * Dim_tools.as_celsius(wand_temp_feu_save) * K;

                    double absfeu_ein = Abs_Feuchte(luft_druck, luft_temp_ein, luft_relfeu_ein);
                    double absfeu_aus = Abs_Feuchte(luft_druck, luft_temp_aus, luft_relfeu_aus);

                    // b_ uses the mean of inlet and outlet absolute humidity, since the wet zone
                    // spans the whole humidity drop.
                    b_ = luft_wkapp + ts_tools.mean(absfeu_ein, absfeu_aus) * dampf_wkapp;

                    xx = Dim_tools.root2(2.0 * alpha_L / (WT.lam_staerke * WT.lam_wleitf) * a_ / b_);

                    double phi_arg_feu = Dim_tools.dim2r(xx * H_Räq);
                    phi = ts_tools.tanh(phi_arg_feu) / phi_arg_feu;

                    F_Q_feu = (A_Rohre_außen + phi * A_Lam_und_Ri) / A_WT;

                    W_Rfeu = W_L * ((Dim)1.0 - F_Q_feu) / F_Q_feu * b_ / a_;

                    wid_verh = (W_Rfeu + W_W + W_K) / (b_ * W_L);

                    // The new wall enthalpy balances the medium inlet temperature (in enthalpy
                    // units via K), the outlet air enthalpy weighted by wid_verh, and the
                    // saturation line.
                    if (Gegenstrom)
                        wand_enth_feu = (Dim_tools.as_celsius(med_temp_ein) * K + wid_verh * luft_enth_aus + enth_achse / a_) / (wid_verh + 1.0 / a_);
                    else
                        wand_enth_feu = (Dim_tools.as_celsius(theta_SmA) * K + wid_verh * luft_enth_aus + enth_achse / a_) / (wid_verh + 1.0 / a_);

                    // The wall enthalpy is mapped back to a temperature through the straight line
                    // h = enth_achse + a_·t.
                    wand_temp_feu = Dim_tools.celsius(Dim_tools.dim2r((wand_enth_feu - enth_achse) / a_ / K));

                } while (Dim_tools.abs(wand_temp_feu_save - wand_temp_feu) >= 0.01 * K);

                // The wet area is whatever remains of the rated area after the dry part.
                A_feu = A_ges - A_tro;

                if (Gegenstrom)
                {
                    // Log-mean enthalpy difference between air and saturated wall: the dew-point
                    // end against the air outlet end.
                    delta_h_feu = ts_tools.log_mean(luft_enth_tp - luft_taupunktenth, luft_enth_aus - wand_enth_feu);
                }
                else
                {
                    luft_taupunkt_ein = Taupunkttemperatur_L(luft_relfeu_ein * p_Dsätt(luft_temp_ein));
                    luft_enth_null = (Dim)0.0;
                    delta_h_feu = ts_tools.log_mean(luft_enth_ein - luft_enth_null, luft_enth_tp - luft_taupunktenth);
                    throw new Exception("TDB: h_SmE");
                }

                // Wet duty: area × enthalpy driving force / (W_L·b_). The b_ factor converts W_L
                // from a temperature to an enthalpy basis.
                leistung_feu = A_feu * delta_h_feu / (W_L * b_);

                leistung = leistung_tro + leistung_feu;

                // The medium outlet temperature implied by the total duty. The outer loop ends
                // once this differs from the damped trial value by less than 0.01 K.
                theta_SmA = leistung / (med_massestrom * med_waermekap) + med_temp_ein;

                // Air-side NTU over the whole rated area, with the humid specific heat b_.
                NTU = Dim_tools.dim2r(A_ges / (luft_massestrom * b_ * W_L));
                exp_NTU = ts_tools.exp(-NTU);

                // Effective saturated enthalpy reached by an exponential approach. For NTU = 2,
                // exp = 0.135 and Δh is divided by 0.865.
                luft_enth_satt = luft_enth_ein - (luft_enth_ein - luft_enth_aus) / (1.0 - exp_NTU);
                luft_temp_satt = Sättigungstemperatur_L(luft_enth_satt, luft_druck);

                // The outlet air temperature approaches luft_temp_satt exponentially with the same
                // NTU.
                luft_temp_aus = luft_temp_satt + (luft_temp_ein - luft_temp_satt) * exp_NTU;

                // Absolute humidity solved from h = cp_air·t + x·(r0 + cp_vapour·t) at the new
                // outlet temperature.
                luft_absfeu_aus = Dim_tools.dim2r((luft_enth_aus - luft_wkapp * Dim_tools.as_celsius(luft_temp_aus) * K) / (dampf_enth_0C + dampf_wkapp * Dim_tools.as_celsius(luft_temp_aus) * K));
                // When humidification is disallowed, the outlet humidity may not exceed the inlet
                // humidity.
                if (!ts_wt_main.wt_calc_options.allow_befeuchtung)
                    luft_absfeu_aus = ts_tools.min(luft_absfeu_aus, luft_absfeu_ein);

                luft_relfeu_aus = Dim_tools.dim2r(luft_absfeu_aus * luft_druck / ((ts_tools.luft_gaskonst / ts_tools.wasser_gaskonst + (Dim)luft_absfeu_aus) * p_Dsätt(luft_temp_aus)));

            } while (Dim_tools.abs(theta_SmA_save - theta_SmA) >= 0.01 * K);

            // Values from the last converged pass are published on WT for display.
            WT.W_K = W_K;
            WT.W_L = W_L;
            WT.W_W = W_W;

            RR_feu = Dim_tools.dim2r(A_feu / A_WT);
            A_ges = A_tro + A_feu;

            A_rohr_innen = Math.PI / 4 * WT.rohr_idia * WT.rohr_idia;
            // Velocity per circuit: volume flow over Kreise parallel tube cross-sections. For 1
            // l/s, 10 mm bore (78.5 mm²) and 4 circuits this is 0.001 / 3.14e-4 ≈ 3.2 m/s.
            med_geschw = med_volstrom / (WT.Kreise * A_rohr_innen);

            // Condensate as a volume flow: air mass flow × humidity drop / liquid water density at
            // the outlet temperature.
            kondensat = luft_massestrom * (luft_absfeu_ein - luft_absfeu_aus) / ts_mat_functions.f_wasser_dichte_fl(luft_temp_aus);

            to_nachrechnung_output umget = new to_nachrechnung_output();
            umget.A_WT = A_ges;
            umget.A_tro = A_tro;
            umget.A_feu = A_feu;
            umget.RR = RR;
            umget.RR_tro = RR_tro;
            umget.RR_feu = RR_feu;
            umget.luft_temp_aus = luft_temp_aus;
            umget.luft_relfeu_aus = luft_relfeu_aus;
            umget.luft_absfeu_aus = luft_absfeu_aus;
            umget.med_temp_aus = theta_SmA;
            umget.leistung = leistung;
            umget.leistung_tro = leistung_tro;
            umget.leistung_feu = leistung_feu;
            umget.med_geschw = med_geschw;
            umget.med_volstrom = med_volstrom;
            umget.kondensat = kondensat;
            // Nusselt and Reynolds values are read from WT rather than computed here.
            umget.luft_Nu = WT.luft_Nu;
            umget.med_Nu = WT.med_Nu;
            umget.luft_Re = WT.luft_Re;
            umget.med_Re = WT.med_Re;
            return umget;

        }


        /// <summary>
        /// Dry-surface rating. The first loop sizes A_tro and W_Rtro while iterating theta_SmA with
        /// the same damping and 1000-pass limit as the wet case. The second loop keeps A_tro and
        /// W_Rtro fixed and bisects theta_SmA to 1e-5 K so that the medium-side duty matches what
        /// that area can transfer. The outlet humidity stays at the inlet value.
        /// </summary>
        public static to_nachrechnung_output WT_Nachrechnung_trocken(to_nachrechnung_input input, WT_Geometrie WT)
        {
            Dim A_Lam_und_Ri, A_Rohre_außen, A_WT;  // Lamellen- und Rippenfläche; Rohraußenfläche; Gesamtfläche
            Dim A_wrohr;    // wasserführende Fläche
            Dim A_ges, A_tro;

            bool Gegenstrom = input.Gegenstrom;

            Dim luft_druck = input.luft_druck;
            Dim luft_volstrom = input.luft_volstrom;
            Dim luft_dichte, luft_massestrom;

            Dim luft_temp_ein = input.luft_temp_ein;
            Dim luft_temp_aus;

            double luft_relfeu_ein = input.luft_relfeu_ein;
            double luft_relfeu_aus;

            double luft_absfeu_ein = input.luft_absfeu_ein;
            double luft_absfeu_aus;

            Dim luft_enth_ein, luft_enth_aus;

            string med_typ = input.med_typ;
            to_medium med = input.med;
            double med_konz = input.med_konz;
            Dim med_volstrom = input.med_volstrom;
            Dim med_massestrom;

            Dim med_temp_ein = input.med_temp_ein;

            Dim theta_SmA, theta_SmA_save;

            Dim med_waermekap, med_Pr;

            Dim leistung, leistung_tro;

            Dim alpha_L, alpha_K;

            Dim W_K, W_L, W_W, W_Rtro;  // Wärmedurchgangswiderstände;

            Dim H_Räq;

            int nn;

            Dim delta_theta_tro;    // log. Temp.-diff.

            Dim xx;
            double phi;
            Dim F_Q_tro;
            double RR_tro;

            double RR = input.RR;

            Dim WF_t_R_B;

            Dim theta_unten, theta_oben;

            Dim A_rohr_innen, med_geschw, kondensat;

            luft_dichte = input.luft_dichte;
            luft_massestrom = luft_volstrom * luft_dichte;

            luft_enth_ein = Enthalpie(luft_temp_ein, luft_absfeu_ein);

            med_massestrom = med_volstrom * Dichte_K(med_typ, med, med_konz, med_temp_ein);
            med_waermekap = Wärmekapazität_K(med_typ, med, med_konz, med_temp_ein);
            med_Pr = (Dim)Prandlzahl_K(med_typ, med, med_konz, med_temp_ein);

            WF_t_R_B = Math.PI / 4 * WT.rohr_adia * WT.rohr_adia;

            A_Lam_und_Ri = 2.0 * WT.LB / WT.lam_abst * (WT.raster_t * WT.HB - WT.RH * WF_t_R_B);

            A_Rohre_außen = WT.RH * Math.PI * WT.rohr_adia * WT.LB * ((Dim)1.0 - WT.lam_staerke / WT.lam_abst);

            A_WT = A_Lam_und_Ri + A_Rohre_außen;

            A_ges = A_WT * RR;

            A_wrohr = Math.PI * WT.rohr_idia * WT.LB * WT.RH;

            theta_SmA = ts_tools.mean(med_temp_ein, luft_temp_ein);
            theta_SmA_save = theta_SmA;

            luft_temp_aus = luft_temp_ein;
            luft_absfeu_aus = luft_absfeu_ein;

            nn = 0;
            do
            {
                nn++;
                if (nn == 1000)
                    throw new Exception("Iteration für \"rohr_temp_G\" hat Limit erreicht! Die Berechnung wird abgebrochen!");

                theta_SmA = theta_SmA_save + 0.1 * (theta_SmA - theta_SmA_save);
                theta_SmA_save = theta_SmA;

                leistung = med_massestrom * med_waermekap * (theta_SmA - med_temp_ein);

                luft_enth_aus = luft_enth_ein - leistung / luft_massestrom;

                alpha_L = Wärmeübergangskoeffizient_Luft(WT, luft_druck, luft_massestrom, luft_temp_ein, luft_absfeu_ein, luft_temp_aus, luft_absfeu_aus);
                alpha_K = Wärmeübergangskoeffizient_Kühlmittel(WT, med_typ, med, med_konz, med_massestrom, med_temp_ein, theta_SmA);

                W_K = A_WT / alpha_K / A_wrohr;
                W_L = 1.0 / alpha_L;
                W_W = A_WT * ts_tools.ln(Dim_tools.dim2r(WT.rohr_adia / WT.rohr_idia)) / (WT.RH * 2.0 * Math.PI * WT.rohr_wleitf * WT.LB);

                H_Räq = get_H_Räq(WT);

                // With no condensation, the air-side duty is just mass flow × enthalpy drop.
                leistung_tro = luft_massestrom * (luft_enth_ein - luft_enth_aus);

                // Counterflow pairs the air inlet with the medium outlet and the air outlet with
                // the medium inlet; the other arrangement pairs inlets with inlets.
                delta_theta_tro = Gegenstrom ? ts_tools.log_mean(luft_temp_ein - theta_SmA, luft_temp_aus - med_temp_ein) : ts_tools.log_mean(luft_temp_ein - med_temp_ein, luft_temp_aus - theta_SmA);

                xx = Dim_tools.root2(2.0 * alpha_L / (WT.lam_wleitf * WT.lam_staerke));
                double phi_arg = Dim_tools.dim2r(xx * H_Räq);
                phi = ts_tools.tanh(phi_arg) / phi_arg;

                F_Q_tro = (A_Rohre_außen + phi * A_Lam_und_Ri) / A_WT;

                W_Rtro = W_L * ((Dim)1.0 - F_Q_tro) / F_Q_tro;
                WT.W_Rtro = W_Rtro;

                // Area needed for this duty, reused unchanged in the bisection below.
                A_tro = leistung_tro * (W_L + W_Rtro + W_W + W_K) / delta_theta_tro;
                RR_tro = Dim_tools.dim2r(A_tro / A_WT);

                leistung = leistung_tro;
                theta_SmA = leistung / (med_massestrom * med_waermekap) + med_temp_ein;

                // Outlet air temperature at constant humidity, from t = (h − x·r0) / (x·cp_vapour
                // + cp_air).
                luft_temp_aus = Dim_tools.celsius(Dim_tools.dim2r((luft_enth_aus - luft_absfeu_aus * dampf_enth_0C) / (luft_absfeu_aus * dampf_wkapp + luft_wkapp) / K));

                luft_relfeu_aus = Dim_tools.dim2r(luft_absfeu_aus * luft_druck / ((ts_tools.luft_gaskonst / ts_tools.wasser_gaskonst + (Dim)luft_absfeu_aus) * p_Dsätt(luft_temp_aus)));

            } while (Dim_tools.abs(theta_SmA_save - theta_SmA) >= 0.01 * K);

            A_Lam_und_Ri = 2.0 * WT.LB / WT.lam_abst * (WT.raster_t * WT.HB - WT.RH * WF_t_R_B);
            A_Rohre_außen = WT.RH * Math.PI * WT.rohr_adia * WT.LB * ((Dim)1.0 - WT.lam_staerke / WT.lam_abst);

            A_WT = A_Lam_und_Ri + A_Rohre_außen;

            A_wrohr = Math.PI * WT.rohr_idia * WT.LB * WT.RH;

            // The bisection brackets theta_SmA between the medium inlet and the air inlet
            // temperature. For 6 °C and 26 °C the first trial is 16 °C.
            theta_unten = med_temp_ein;
            theta_oben = luft_temp_ein;
            // Starting at the air inlet makes the first midpoint differ from save. If both inlet
            // temperatures are equal, the loop ends after one pass.
            theta_SmA = luft_temp_ein;
            do
            {
                theta_SmA_save = theta_SmA;
                theta_SmA = ts_tools.mean(theta_unten, theta_oben);

                leistung = med_massestrom * med_waermekap * (theta_SmA - med_temp_ein);

                luft_enth_aus = luft_enth_ein - leistung / luft_massestrom;

                luft_temp_aus = Dim_tools.celsius(Dim_tools.dim2r((luft_enth_aus - luft_absfeu_aus * dampf_enth_0C) / (luft_absfeu_aus * dampf_wkapp + luft_wkapp) / K));

                delta_theta_tro = Gegenstrom ? ts_tools.log_mean(luft_temp_ein - theta_SmA, luft_temp_aus - med_temp_ein) : ts_tools.log_mean(luft_temp_ein - med_temp_ein, luft_temp_aus - theta_SmA);

                alpha_L = Wärmeübergangskoeffizient_Luft(WT, luft_druck, luft_massestrom, luft_temp_ein, luft_absfeu_ein, luft_temp_aus, luft_absfeu_aus);
                alpha_K = Wärmeübergangskoeffizient_Kühlmittel(WT, med_typ, med, med_konz, med_massestrom, med_temp_ein, theta_SmA);

                W_K = A_WT / alpha_K / A_wrohr;
                W_L = 1.0 / alpha_L;
                W_W = A_WT * ts_tools.ln(Dim_tools.dim2r(WT.rohr_adia / WT.rohr_idia)) / (WT.RH * 2.0 * Math.PI * WT.rohr_wleitf * WT.LB);

                // Duty the fixed area A_tro can carry at this trial outlet temperature, with
                // freshly computed coefficients.
                leistung_tro = A_tro * delta_theta_tro / (W_L + W_Rtro + W_W + W_K);

                // If the medium-side duty is smaller in magnitude than the area can carry, the
                // outlet temperature is raised; otherwise it is lowered.
                if (Dim_tools.abs(leistung) < Dim_tools.abs(leistung_tro))
                    theta_unten = theta_SmA;
                else
                    theta_oben = theta_SmA;

            } while (Dim_tools.abs(theta_SmA_save - theta_SmA) >= 1e-05 * K);

            WT.W_K = W_K;
            WT.W_L = W_L;
            WT.W_W = W_W;

            A_ges = A_tro;

            A_rohr_innen = Math.PI / 4 * WT.rohr_idia * WT.rohr_idia;
            med_geschw = med_volstrom / (WT.Kreise * A_rohr_innen);

            kondensat = luft_massestrom * (luft_absfeu_ein - luft_absfeu_aus) / ts_mat_functions.f_wasser_dichte_fl(luft_temp_aus);

            // There is no wet zone, so the wet fin resistance shown later is zero.
            WT.W_Rfeu = 0.0 * m2 * K / W;

            to_nachrechnung_output umget = new to_nachrechnung_output();
            umget.A_WT = A_ges;
            umget.A_tro = A_tro;
            umget.A_feu = 0.0 * mm2;
            umget.RR = RR;
            umget.RR_tro = RR_tro;
            umget.RR_feu = 0.0;
            umget.luft_temp_aus = luft_temp_aus;
            // Relative humidity is found by searching F in [0, 1] such that Abs_Feuchte returns
            // the outlet absolute humidity.
            umget.luft_relfeu_aus = ts_tools.invert_fn(F => Abs_Feuchte(luft_druck, luft_temp_aus, F), luft_absfeu_aus, 0.0, 1.0);
            umget.luft_absfeu_aus = luft_absfeu_aus;
            umget.med_temp_aus = theta_SmA;
            umget.leistung = leistung;
            umget.leistung_tro = leistung_tro;
            umget.leistung_feu = 0.0 * kW;
            umget.med_geschw = med_geschw;
            umget.med_volstrom = med_volstrom;
            umget.kondensat = kondensat;
            umget.luft_Nu = WT.luft_Nu;
            umget.med_Nu = WT.med_Nu;
            umget.luft_Re = WT.luft_Re;
            umget.med_Re = WT.med_Re;
            return umget;
        }


        /// <summary>
        /// Fills the result editors from output. With msg set, it lists results and prices in a
        /// dialog. On OK, it appends a new result position under the matching tree node and fills
        /// it from the current editor data.
        /// </summary>
        public void show_Nachrechnung(to_nachrechnung_output output, WT_Geometrie WT, bool msg)
        {
            // show_base handles the shared fields; the lines below add those specific to this
            // control.
            show_base(output, WT);

            edt_luft_relfeu_aus.ValueDim = (Dim)output.luft_relfeu_aus;
            edt_leistung_feu.ValueDim = output.leistung_feu;
            edt_leistung_tro.ValueDim = output.leistung_tro;
            edt_med_temp_aus.ValueDim = output.med_temp_aus;
            edt_luft_temp_aus.ValueDim = output.luft_temp_aus;
            edt_luft_absfeu_aus.ValueDim = (Dim)output.luft_absfeu_aus;
            edt_verschaltung.Text = output.verschaltung;
            edt_med_druckv.ValueDim = output.med_druckv;

            if (msg)
            {
                // Prices are estimated for the whole number of RR, rounded down.
                to_prices prices = calc_prices(ts_tools.floor_i(output.RR), WT.lam_abst);

                List<List<object>> output_list = new List<List<object>>();
                add_output(output_list, "Luftaustrittstemp", output.luft_temp_aus, "°C");
                add_output(output_list, "Luftaustrittsfeuchte", (Dim)output.luft_relfeu_aus, "%");
                add_output(output_list, "Luftaustrittsfeuchte", (Dim)output.luft_absfeu_aus, "g/kg");
                add_output(output_list, "Austrittstemp (Kühlmittel)", output.med_temp_aus, "°C");
                add_output(output_list, "Geschwindigkeit (Kühlmittel)", output.med_geschw, "m/s");
                add_output(output_list, "Leistung", output.leistung, "kW");
                add_output(output_list, "Leistung trocken", output.leistung_tro, "kW");
                add_output(output_list, "Leistung feucht", output.leistung_feu, "kW");
                add_output(output_list, "W_L", WT.W_L, "m2*K/W");
                add_output(output_list, "W_K", WT.W_K, "m2*K/W");
                add_output(output_list, "W_W", WT.W_W, "m2*K/W");
                add_output(output_list, "W_Rtro", WT.W_Rtro, "m2*K/W");
                add_output(output_list, "W_Rfeu", WT.W_Rfeu, "m2*K/W");
                add_output(output_list, "ktro", WT.ktro, "W/(m2*K)");
                add_output(output_list, "Kondensat", output.kondensat, "l/h");
                add_output(output_list, "Luft Reynolds", (Dim)output.luft_Re, "");
                add_output(output_list, "Luft Nusselt", (Dim)output.luft_Nu, "");
                add_output(output_list, "Med Reynolds", (Dim)output.med_Re, "");
                add_output(output_list, "Med Nusselt", (Dim)output.med_Nu, "");
                add_output(output_list, "Verschaltung", output.verschaltung);
                add_output(output_list, "Medienwiderstand", output.med_druckv, "kPa");
                add_output(output_list, "Rohr-Preis", prices.rohr_price, "currency");
                add_output(output_list, "Sammler-Preis", prices.sam_price, "currency");
                add_output(output_list, "Lamellen-Preis", prices.lam_price, "currency");
                add_output(output_list, "Rahmen-Preis", prices.rah_price, "currency");
                add_output(output_list, "Gesamt-Preis", prices.sum_price, "currency");
                // Nothing is stored unless the dialog returns OK, this control has a position, and
                // find_tvi locates its node.
                if (show_output(output_list) == ModalResult.OK)
                {
                    if (position != null)
                    {
                        List<tle_pos_tree> mymyTree = sub_vorgang.get_tree(position.vorgang_info.sub.trv.Items);

                        tle_pos_tree sub_tree = find_tvi(mymyTree);

                        if (sub_tree != null)
                        {
                            to_position_wt4_result my_position = new to_position_wt4_result();
                            sub_wt4 new_kuehl_01 = new sub_wt4();
                            new_kuehl_01.position = my_position;

                            TreeViewItem tvi = new TreeViewItem();

                            // The new position is named after the parent node header, and its tree
                            // item is added, scrolled into view and selected.
                            my_position.init(sub_tree.item.Header.ToString());
                            my_position.active = ts_wt_main.settings.result_active;
                            my_position.fill_tvi(tvi);
                            sub_tree.item.Items.Add(tvi);
                            tvi.BringIntoView();
                            tvi.IsSelected = true;

                            // get_data fills the result from the current editors. Verschaltung,
                            // pressure drop and prices are then taken from output, not from the
                            // prices computed above.
                            get_data(ref my_position.kuehler_result);
                                my_position.kuehler_result.verschaltung = output.verschaltung;
                                    my_position.kuehler_result.med_druckv = output.med_druckv;
                                        my_position.kuehler_result.prices = output.prices;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Copies the fin pitch and RR from par into WT and input before rating, so the same WT and
        /// input objects carry these values afterwards. The duty is written back into par.
        /// </summary>
        static to_nachrechnung_output calc_nachrechnung(to_nachrechnung_input input, WT_Geometrie WT, to_wt_par par, bool trocken)
        {
            WT.lam_abst = par.lam_abst;
            WT.RR = par.RR_result;
            input.RR = par.RR_result;

            // WT_Nachrechnung receives the trocken flag.
            to_nachrechnung_output output = WT_Nachrechnung(input, WT, trocken);
            par.leistung = output.leistung;
            return output;
        }

        /// <summary>
        /// Rebuilds the collector list. When egal holds, each entry also shows the medium velocity
        /// in that collector.
        /// </summary>
        void update_cmb_sam_dia(to_kuehler_input_tw2 data)
        {
            int old_index = cmb_sam_dia.SelectedIndex;
            // Velocities are shown for a rating run or when select_KA is 0.
            bool egal = data.nachrechnung || data.select_KA == 0;
            cmb_sam_dia.Items.Clear();
            foreach (to_dbt_collector to_dbt_collector in ts_wt_main.l_sammler)
            {
                string mystr = to_dbt_collector.name + Dim_tools.attach_dim("mm") + " ∅" + (egal ? ", " + (data.med_volstrom / to_dbt_collector.area_inner / (m / s)).format_print() + Dim_tools.attach_dim("m/s") : "");
                cmb_sam_dia.Items.Add(new ComboBoxItem() { Content = mystr, Tag = to_dbt_collector });
            }
            // The selection is restored by position, so it relies on l_sammler keeping its order.
            cmb_sam_dia.SelectedIndex = old_index;
        }

        /// <summary>
        /// Estimates weight and price of tubes, collectors, fins and frame from the current editor
        /// data. A missing material or part object contributes zero weight or price.
        /// </summary>
        public to_prices calc_prices(int RR, Dim lam_abst)
        {
            to_prices output = new to_prices();

            to_kuehler_input_tw2 data = new to_kuehler_input_tw2();
            get_data(ref data);
            // Tube count is RR × (RH − RH_frei); each tube is LB long.
            int tmp_rr = RR * (data.RH - data.RH_frei);
            Dim rohr_tot_length = tmp_rr * data.LB;
            Dim rohr_density = data.rohr_mat?.density ?? 0.0 * kg / m3;
            to_kernrohr kernrohr = data.rohr_obj;
            Dim rohr_mat_querschnitt = kernrohr?.rohr_material_querschnitt ?? 0.0 * mm2;
            Dim rohr_weight = rohr_tot_length * rohr_mat_querschnitt * rohr_density;
            // rohre kosten nur materialien
            Dim price_per_rohr_kg = kernrohr?.price_per_kg ?? 0.0 * currency / kg;
            Dim price_per_rohr_m = 0.0 * currency / m;
            output.rohr_price = rohr_weight * price_per_rohr_kg + rohr_tot_length * price_per_rohr_m;
            output.rohr_gew = rohr_weight;
            //
            Dim sam_length = 120.0 * mm;
            int seiten = 2;
            // Collectors exist only for more than one circuit: two sides, each 120 mm plus HB·(1 −
            // 1/Kreise). For HB 600 mm and 4 circuits this gives 2·(120 + 450) = 1140 mm.
            Dim sammler_tot_length = (data.Kreise <= 1 ? (0.0 * mm) : (seiten * (sam_length + data.HB * (1.0 - 1.0 / data.Kreise))));
            to_material sam_mat = data.sam_mat;
            Dim sam_density = sam_mat?.density ?? 0 * kg / m3;
            Dim sammler_mat_querschnitt = Math.PI / 4 * (Dim_tools.pow2(data.sam_obj?.diameter ?? 0.0 * mm) - Dim_tools.pow2(data.sam_obj?.diameter_inner ?? 0.0 * mm));
            //
            Dim sammler_weight = sammler_tot_length * sammler_mat_querschnitt * sam_density;
            Dim price_per_sam_kg = data.sam_obj?.price_per_kg ?? 0.0 * currency / kg;
            Dim price_per_sam_m = 0.0 * currency / m;
            output.sam_price = sammler_weight * price_per_sam_kg + sammler_tot_length * price_per_sam_m;
            output.sam_gew = sammler_weight;

            //
            Dim luft_durchgangs = data.raster_t;
            Dim rasterb = data.HB;
            Dim stegDicke = data.lam_staerke;
            // Fin count LB / lam_abst, as in the area calculation.
            double lamellen_anzahl = Dim_tools.dim2r(data.LB / lam_abst);

            to_material lam_mat = data.lam_mat;
            Dim l_mat_dichte = lam_mat?.density ?? 0.0 * kg / m3;
            Dim mehr_lamellen = lamellen_anzahl * stegDicke * l_mat_dichte;
            Dim lamellen_weight_brutto = luft_durchgangs * rasterb * mehr_lamellen;
            // Net fin plate: raster_t × HB minus the punched area, times count, thickness and
            // density.
            Dim lamellen_weight = (luft_durchgangs * rasterb - (data.lamelle_obj?.stanz_area ?? 0.0 * mm2)) * mehr_lamellen;

            Dim lamprice_kg = lam_mat?.lam_price_kg ?? 0.0 * currency / kg;
            double lam_verschnitt = lam_mat?.lam_verschnitt ?? 0.0;
            // Dividing by (1 − verschnitt) adds scrap. A value of 0.2 raises the price by a factor
            // of 1.25.
            output.lam_price = lamellen_weight * lamprice_kg / (1 - lam_verschnitt);
            output.lam_gew = lamellen_weight;
            //
            Dim bautiefe = (Dim)data.bautiefe;

            Dim rahmen_b = data.LB;
            Dim rahmen_h = data.HB;
            Dim aussen_b = rahmen_b + (Dim)data.rah_l + (Dim)data.rah_r;
            Dim aussen_h = rahmen_h + (Dim)data.rah_o + (Dim)data.rah_u;
            Dim rahmenprofil = (Dim)2.0 * mm;
            to_material rah_mat = data.rah_mat;
            Dim rah_dichte = rah_mat?.density ?? 0 * kg / m3;
            Dim sygma = 0.0 * mm;
            Dim bautiefe_plus = bautiefe + sygma * (Dim)2.0;
            // Each frame strip is 2 × flange plus depth wide and runs the full outer width or
            // height.
            Dim rz_otqu = (data.rah_o * 2.0 + bautiefe_plus) * aussen_b;
            Dim rz_utqu = (data.rah_u * 2.0 + bautiefe_plus) * aussen_b;
            Dim rz_lsqu = (data.rah_l * 2.0 + bautiefe_plus) * aussen_h;
            Dim rz_rsqu = (data.rah_r * 2.0 + bautiefe_plus) * aussen_h;
            int anschlussÖffnungen = 1;
            Dim startöffnung = data.rah_l;
            Dim deckstab_querschnitt = 40 * mm;    // Querschnitt des Deckstabes.
            Dim öffnungs = data.sam_obj?.diameter ?? 0.0 * mm; // Durchmesser der Anschlussöffnung.
            Dim deckstab_durchmesser = 10 * mm;   // Durchmesser des halbrundes Deckstabes.
            // One connection plate spans the left flange, the fixed 40 mm and 10 mm widths, and
            // the collector diameter, over the outer height.
            Dim deckstab = startöffnung + deckstab_querschnitt + öffnungs + deckstab_durchmesser;
            Dim deckstabquadrat = aussen_h * deckstab;
            int oeffnungenquadrat = 0;
            Dim oeffnungsquadrat = rahmen_h * data.bautiefe;
            // Frame weight is 2 mm sheet × density × total strip area. Because oeffnungenquadrat
            // is 0, the last term adds nothing.
            Dim rahmen_weight = rahmenprofil* rah_dichte * (rz_otqu + rz_utqu
                 + rz_lsqu + rz_rsqu + deckstabquadrat * anschlussÖffnungen
                 + oeffnungsquadrat * oeffnungenquadrat);
            Dim rah_price_kg = rah_mat?.rah_price_kg ?? 0.0 * currency / kg;
            double rah_verschnitt = rah_mat?.rah_verschnitt ?? 0.0;
            output.rah_price = rahmen_weight * rah_price_kg / (1.0 - rah_verschnitt);
            output.rah_gew = rahmen_weight;
            return output;
        }

        /// <summary>
        /// Returns the medium velocity per circuit. Unless WT.Kreise_fixed is set, it first
        /// overwrites WT.Kreise.
        /// </summary>
        static Dim calc_kreise_med_geschw(WT_Geometrie WT, Dim med_volstrom)
         {
             // berechnung für rohrquerschnitt
             Dim A_rohr = Math.PI / 4 * WT.rohr_idia * WT.rohr_idia;

             if (!WT.Kreise_fixed)
             {
                 // bestimmung kreiszahl mit max medgeschwindigkeit
                 double limit_Kreise = Dim_tools.dim2r(med_volstrom / (ts_wt_main.wt_calc_options.mm_med_geschw.max * A_rohr));
                 // The circuit count is the smallest giving at most the maximum velocity, for
                 // example ceil(16.99) = 17. It is clamped to the configured min/max, then to 1 …
                 // RH (fluchtend) or 1 … 2·RH.
                 WT.Kreise = ts_tools.put_in_range((double)ts_tools.put_in_range(ts_tools.ceil_i(limit_Kreise), ts_tools.round_i(Dim_tools.dim2r(ts_wt_main.wt_calc_options.mm_anz_kreise.min)), ts_tools.round_i(Dim_tools.dim2r(ts_wt_main.wt_calc_options.mm_anz_kreise.max))), 1.0, WT.RH * (WT.fluchtend ? 1 : 2));
             }

             // berechnung für realitäsnahe max med geschwindigkeit
              Dim med_geschw = med_volstrom / (WT.Kreise * A_rohr);

              // The velocity uses the possibly adjusted WT.Kreise.
              return med_geschw;
         }
         #endregion

        }
    }
