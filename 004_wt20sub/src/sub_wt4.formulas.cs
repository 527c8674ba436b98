/*
 * Holds the heat-exchanger formulas of the sub_wt4 control together with a few of its input
 * handlers. calc_verschaltung splits the tube count into circuits, and med_druckv balances the
 * coolant flow between two circuit groups by bisection until both groups have the same pressure
 * drop. The static formulas give the air-side coefficient (through the flow length and the air
 * Nusselt number) and the coolant-side coefficient (through Reynolds, Prandtl and Nusselt
 * numbers). Coolant properties come from the to_medium object when one is given, otherwise from
 * fixed correlations per coolant name. The remaining methods cover moist-air state values, fin
 * thickness, header choice, fin editing and a batch run over fin pitch and row count.
 */
using ns_clarion;
using ns_mat_classes;
using ns_tools;
using ns_wpf_ex;
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using static ns_tools.Dim;

#pragma warning disable CS1591
namespace ns_wt20
{
    public partial class sub_wt4 : UserControl, ti_transfer_data<to_kuehler_input_tw2>,
        ti_transfer_data<to_kuehler_result_tw2>, ti_subcontrol, ti_radio_scope, ti_position, ti_update
    {
        #region Verschaltung
        /// <summary>
        /// Writes the circuit layout text and the coolant pressure drop into output. Example with
        /// RR 3.0, RH 10, RH_frei 0 and 4 circuits: 30 tubes; a quotient of 7 is made even to 6; 30
        /// − 24 = 6 tubes are left over, halved to 3. That gives 1 circuit of 6 tubes and 3
        /// circuits of 8 tubes ("1 à 6, 3 à 8"), which uses all 30 tubes.
        /// </summary>
        void calc_verschaltung(to_output_base output)
        {
            //---
            to_kuehler_input_tw2 data = new to_kuehler_input_tw2();
            // Fills data from the control's current input; everything below reads this fresh copy
            // rather than cached fields.
            get_data(ref data);
            //---
            int Anzahl1, Rohre1, Anzahl2, Rohre2;
            //---
            int Kreise = ts_tools.round_i(data.Kreise);
            // Only whole tube rows count, so a fractional row value such as 3.7 becomes 3.
            int RR = ts_tools.floor_i(output.RR);
            // Tube total is whole rows times the usable tubes per row, which is RH minus the
            // RH_frei positions left empty.
            int Rohre_ges = RR * (data.RH - data.RH_frei);
            //---
            Rohre1 = ts_tools.idiv(Rohre_ges, Kreise);
            // Clears the lowest bit so every circuit of the first group gets an even tube count,
            // for example 7 becomes 6.
            Rohre1 &= ~1;
            // The leftover has the same parity as Rohre_ges because Rohre1 * Kreise is even. An
            // odd total therefore leaves one tube that the shift below drops.
            Rohre2 = Rohre_ges - Rohre1 * Kreise;
            // Each circuit of the second group takes two extra tubes, so half the leftover is the
            // number of such circuits. From here on Rohre2 holds a circuit count, not a tube
            // count.
            Rohre2 >>= 1;
            //---
            Anzahl1 = Kreise - Rohre2;
            //---
            output.verschaltung = ts_tools.format(Anzahl1) + " à " + ts_tools.format(Rohre1)
                + (Rohre2 == 0 ? "" : ", " + ts_tools.format(Rohre2) + " à " + ts_tools.format(Rohre1 + 2));
            //--- Druckverlust Medium
            Dim dp = med_druckv(data, Anzahl1, Rohre1, Rohre2, Rohre1 + 2);
            // This is the first group's drop. After the balancing in med_druckv it equals the
            // second group's drop, because parallel circuits share the same inlet and outlet.
            output.med_druckv = dp;
        }

        /// <summary>
        /// Inhalt Rohre pro Kreis wird berücksichtigt.
        /// </summary>
        Dim med_druckv(to_kuehler_input_tw2 data, int Anzahl1, int Rohre1, int Anzahl2, int Rohre2)
        {
            //--- Rohrinnendurchmesser
            Dim D = data.rohr_obj?.idia ?? 0 * mm;
            //--- 
            Dim LB = data.LB;
            //--- 
            Dim volstrom = data.med_volstrom;
            //---
            Dim med_temp_ein = data.med_temp_ein,
                med_temp_aus = data.med_temp_aus;
            //---
            Dim rauh_roh = 0.015 * mm;
            //---
            Dim v = data.med.f_kinvis_fl(ts_tools.mean(med_temp_ein, med_temp_aus), data.med_konz);
            // Density and kinematic viscosity are both taken once at the mean of inlet and outlet
            // temperature. They stay fixed through the whole iteration.
            Dim rho = data.med.f_dichte_fl(ts_tools.mean(med_temp_ein, med_temp_aus), data.med_konz);
            //---
            Dim dp_Um = 3.5; // Umlenkverluste zurück ans innere Rohrende und nach oben wieder raus
            //---
            Dim A = Math.PI * 0.25 * Dim_tools.pow2(D);
            // Starting guess: the total flow is split evenly over all circuits of both groups,
            // ignoring their different tube counts.
            Dim vstrom_per_rohr = volstrom / (Anzahl1 + Anzahl2); // Volumenstrom pro Rohr
            // Mean velocity follows from flow over the inner cross-section A = π·D²/4.
            Dim w = vstrom_per_rohr / A; // Geschwindigkeit im Rohr
            // This starting friction factor is overwritten in the first pass.
            double Lambda1 = 0.03;
            // Both groups start with the same per-circuit flow; the loop then shifts flow between
            // them.
            Dim vstrom_per_rohr2 = vstrom_per_rohr; // Volumenstrom pro Rohr der zweiten Gruppe
            Dim w2 = w; // Geschwindigkeit im Rohr der zweiten Gruppe
            // This starting friction factor is overwritten in the first pass, and only when a
            // second group exists.
            double Lambda2 = 0.03;

            //--- Grenzen für die Intervallschachtelung
            Dim Vsch1 = vstrom_per_rohr * 0, Vsch2 = vstrom_per_rohr * 2;
            // Bisection bounds were set just above to 0 and twice the even share for the first
            // group's per-circuit flow. Sixty halvings shrink that interval by a factor of 2^60.
            Dim dp = 0 * kPa, dp2 = 0 * kPa;
            // Kept outside the loop so the last Reynolds numbers stay available after the final
            // pass.
            double Re1 = 0;
            double Re2 = 0;
            //---
            double rel_rauh = Dim_tools.dim2r(rauh_roh / D);
            //---
            for (int itcount = 0; itcount < 60; itcount++)
            {
                // Reynolds number from w·D/ν. Zero flow gives Re 0, and the laminar branch then
                // divides by zero and yields an infinite friction factor.
                Re1 = Dim_tools.dim2r(w * D / v);
                //---
                if (Re1 < 2300)
                {
                    // Laminar friction factor 64/Re, used up to Re 2300. Above that, the factor is
                    // solved from the Colebrook-White relation with 20 steps of
                    // ts_tools.iterate_function, starting from 0.03.
                    Lambda1 = 64 / Re1;
                }
                else
                {
                    //--- Lambda iterieren:
                    Lambda1 = ts_tools.iterate_function(20, 0.03, x => 1 / ts_tools.pow2(-2 * ts_tools.log10(2.51 / Re1 / ts_tools.root2(x) + rel_rauh / 3.71)));
                }
                // Darcy–Weisbach loss over Rohre1 tubes in series per circuit, each of length LB:
                // λ·(n·LB/D)·ρ·w²/2. Example: λ 0.03, 6 tubes of 1 m, D 10 mm, ρ 1000 kg/m³, w 1
                // m/s gives 0.03·600·500 Pa = 9 kPa.
                dp = Lambda1 * Rohre1 * LB / D * rho / 2 * Dim_tools.pow2(w);
                // Adds the turn losses as 3.5 dynamic pressures. When there is no second group,
                // the loop breaks right after this, so the even-split result of the first pass is
                // returned.
                dp += dp_Um * rho / 2 * Dim_tools.pow2(w);
                //---
                if (Anzahl2 < 1) break;
                //---
                Re2 = Dim_tools.dim2r(w2 * D / v);
                //---
                if (Re2 < 2300)
                {
                    // Same laminar/turbulent choice as for the first group, using the second
                    // group's velocity.
                    Lambda2 = 64 / Re2;
                }
                else
                {
                    //--- Lambda iterieren:
                    Lambda2 = ts_tools.iterate_function(20, 0.03, x => 1 / ts_tools.pow2(-2 * ts_tools.log10(2.51 / Re2 / ts_tools.root2(x) + rel_rauh / 3.71)));
                }
                // The second group's circuits have Rohre2 tubes each, the first group's count plus
                // two, so an equal flow gives a higher drop there.
                dp2 = Lambda2 * Rohre2 * LB / D * rho / 2 * Dim_tools.pow2(w2);
                // Same turn-loss allowance of 3.5 dynamic pressures as in the first group.
                dp2 += dp_Um * rho / 2 * Dim_tools.pow2(w2);
                //---
                if (dp > dp2)
                {
                    //---
                    Vsch2 = vstrom_per_rohr;
                }
                else
                {
                    //---
                    Vsch1 = vstrom_per_rohr;
                }
                //---
                while (true)
                {
                    // Bisection step. If group 1 lost more pressure, its per-circuit flow was too
                    // high, so the upper bound was lowered to the current flow; otherwise the
                    // lower bound was raised. The new guess is the midpoint.
                    vstrom_per_rohr = ts_tools.mean(Vsch1, Vsch2);
                    // Mass balance: the total minus what the Anzahl1 circuits of group 1 carry,
                    // shared by the Anzahl2 circuits of group 2.
                    vstrom_per_rohr2 = (volstrom - vstrom_per_rohr * Anzahl1) / Anzahl2; // Volumenstrom pro Rohr
                    // Accepts the midpoint only when group 2 keeps a positive flow.
                    if (vstrom_per_rohr2.sgn() > 0) break;
                    // Otherwise the group-1 guess was too large for the total, so the upper bound
                    // drops to it and the midpoint is retried. Each retry halves the distance to
                    // the lower bound.
                    Vsch2 = vstrom_per_rohr;
                }
                //--- Geschwindigkeiten neu bestimmen
                w = vstrom_per_rohr / A;
                // New velocities for the next pass, which recomputes both drops with the shifted
                // flows.
                w2 = vstrom_per_rohr2 / A;
            }
            // The convergence check only applies when two groups were balanced.
            if (Anzahl2 > 0)
            {
                // Relative gap between the two drops, measured against their sum. The threshold is
                // 1E-7, which with 60 bisection passes leaves a very narrow flow interval.
                if ((dp - dp2) / (dp + dp2) > 1E-7)
                {
                    // Raised when the groups could not be balanced. Btn_calc_many_Click_old
                    // catches it per parameter combination.
                    throw new Exception("med_druckv: Drücke konvergieren nicht");
                }
            }
            // Returns the first group's drop; when balanced, it stands for the whole parallel
            // arrangement.
            return dp;
        }
        #endregion

        #region wt.cpp
        /// <summary>
        ///! Berechnung des äquivalenten Kreisrings für die Ermittlung der
        ///mittleren Nusseltzahl im Gleichstrom- und Gegenstromwärmeübergänger. Seite 30/31
        /// </summary>
        /// <param name="WT"></param>
        private static Dim get_H_Räq(WT_Geometrie WT)
        {
            // Equivalent annulus height from the tube pitches. It needs positive pitches and outer
            // diameter, and the expressions under the square roots must not go negative.
            double k_eff;
            Dim Tb;
            Dim Ta;
            // The inline (fluchtend) and staggered layouts use different pitch choices and
            // constants.
            if (WT.fluchtend == true)
            {
                // Ta is always the larger and Tb the smaller of the two pitches, whichever
                // direction they lie in.
                if (WT.raster_t >= WT.raster_h)
                {
                    Ta = WT.raster_t;
                    Tb = WT.raster_h;
                }
                else
                {
                    Ta = WT.raster_h;
                    Tb = WT.raster_t;
                }
                // Example: Tb/d = 2.5 and Ta/Tb = 1.2 give 1.28·2.5·√1.0 = 3.2 for k_eff.
                k_eff = 1.28 * Dim_tools.dim2r(Tb / WT.rohr_adia) * ts_tools.root2(Dim_tools.dim2r(Ta / Tb) - 0.2);
            }
            else
            {
                // Staggered: Tb is raster_h unless raster_t is less than half of it, in which case
                // Tb is twice raster_t.
                if (WT.raster_t >= 0.5 * WT.raster_h)
                {
                    Tb = WT.raster_h;
                }
                else
                {
                    Tb = WT.raster_t * 2;
                }
                // Ta is the diagonal distance to the neighbouring tube in the next row:
                // √(raster_t² + raster_h²/4).
                Ta = Dim_tools.root2(WT.raster_t * WT.raster_t + WT.raster_h * WT.raster_h / 4);
                k_eff = 1.27 * Dim_tools.dim2r(Tb / WT.rohr_adia) * ts_tools.root2(Dim_tools.dim2r(Ta / Tb) - 0.3);
            }
            // H = (d/2)·(k−1)·(1 + 0.35·ln k). Example: d 10 mm, k 2 gives 5 mm·1·(1 + 0.35·0.693)
            // ≈ 6.2 mm. A k of 1 gives 0.
            Dim H_Räq = (WT.rohr_adia / 2) * (k_eff - 1) * (1 + 0.35 * ts_tools.ln(k_eff));
            return H_Räq;
        }

        /// <summary>
        ///! Berechnung der Wärmeübergangzahl von Luft zum WT auf der Luftseite
        ///(Seite 30/31)
        /// </summary>
        /// <param name="WT"></param>
        /// <param name="luft_druck"></param>
        /// <param name="luft_masstrom"></param>
        /// <param name="luft_temp_ein"></param>
        /// <param name="luft_absfeu_ein"></param>
        /// <param name="luft_temp_aus"></param>
        /// <param name="luft_absfeu_aus"></param>
        public static Dim Wärmeübergangskoeffizient_Luft(WT_Geometrie WT, Dim luft_druck, Dim luft_masstrom, Dim luft_temp_ein,
            double luft_absfeu_ein, Dim luft_temp_aus, double luft_absfeu_aus)
        {
            // Air-side coefficient α = λ·Nu/H, with H the flow length from Überströmlänge.
            Dim H_erg;
            // All air properties are taken at the mean of inlet and outlet temperature, and
            // density also at the mean humidity.
            Dim Luft_Dichte = Dichte_feuL(luft_druck, ts_tools.mean(luft_temp_ein, luft_temp_aus), ts_tools.mean(luft_absfeu_ein, luft_absfeu_aus));
            Dim luft_visko = dyn_Viskosität_L(ts_tools.mean(luft_temp_ein, luft_temp_aus));
            Dim luft_wleitf = Wärmeleitfähigkeit_L(ts_tools.mean(luft_temp_ein, luft_temp_aus));
            H_erg = Überströmlänge(WT);
            // Face velocity over the frontal area LB·HB. The mass flow is first multiplied by (1 +
            // inlet humidity).
            Dim u_L = luft_masstrom * (1 + luft_absfeu_ein) / (WT.LB * WT.HB * Luft_Dichte);
            // Divides by the free-area fraction (1 − d/raster_h)·(1 − lam_staerke/lam_abst).
            // Example: d 10 mm, raster_h 25 mm gives 0.6; fin 0.12 mm at 2 mm pitch gives 0.94.
            // The product is 0.564, so 2 m/s becomes about 3.55 m/s.
            Dim u_L_korr = u_L / ((1 - WT.rohr_adia / WT.raster_h) - (1 - WT.rohr_adia / WT.raster_h) * WT.lam_staerke / WT.lam_abst);
            double Re = Dim_tools.dim2r(u_L_korr * H_erg * Luft_Dichte / luft_visko);
            double Nu = Nusseltzahl_L(WT, Re);
            // Re, Nu and the face velocity are written back into WT, so the caller's geometry
            // object is changed.
            WT.luft_Re = Re;
            WT.luft_Nu = Nu;
            WT.u_L = u_L;
            //---
            Dim alpha = luft_wleitf * Nu / H_erg;
            // The result is in W/(m²·K) units as carried by Dim.
            return alpha;
        }

        /// <summary>
        ///! Berechnung der wirksamen, langwegigsten Überströmlänge Seite 30/31
        /// </summary>
        /// <param name="WT"></param>
        public static Dim Überströmlänge(WT_Geometrie WT)
        {
            // Only the s_VDI type uses the longer path formula; every other type uses the outer
            // tube diameter as the length.
            switch (WT.WT_Typ)
            {
                case s_VDI:
                    return Math.PI * 0.5 * Dim_tools.root2(Dim_tools.pow2(WT.rohr_adia) +
                        Dim_tools.pow2(WT.raster_h * Dim_tools.root2(3.1830988618379069E-001 * WT.raster_t / WT.raster_h) - WT.rohr_adia / 2));
                default:
                    return WT.rohr_adia;
            }
        }

        /// <summary>
        ///! Berechnung der Nusseltzahl aus der Reynoldszahl in Luftströmung {0...3}
        /// </summary>
        /// <param name="WT"></param>
        /// <param name="Re"></param>
        public static double Nusseltzahl_L(WT_Geometrie WT, double Re)
        {
            double exponent;
            // The s_VDI branch depends only on Re and the Prandtl constant. The other types also
            // use row count, layout and surface ratio.
            switch (WT.WT_Typ)
            {
                // Re·Pr·0.2·Re^−0.306 equals 0.2·Pr·Re^0.694.
                case s_VDI:
                    // Berechnung nach VDI-Hbl.
                    return Re * luft_Pr * 0.2 * ts_tools.pow(Re, -0.306);

                default:

                    // The value named exponent is used as the leading factor of the correlation
                    // below, not as a power.
                    if (!WT.fluchtend)
                    {
                        // Staggered: the factor is chosen by the row count rounded up, so 2.3 rows
                        // count as 3 and give 0.36. Counts of 4 or more, or 0 and below, give
                        // 0.38.
                        switch (ts_tools.ceil_i(WT.RR))
                        {
                            case 1:
                                exponent = 0.2;
                                break;
                            case 2:
                                exponent = 0.33;
                                break;
                            case 3:
                                exponent = 0.36;
                                break;
                            default:
                                exponent = 0.38;
                                break;
                        }
                    }
                    else
                    {
                        // Inline: more than three rows give 0.22, otherwise 0.20.
                        if (WT.RR > (Dim)3.0)
                        {
                            exponent = 0.22;

                        }
                        else
                        {
                            exponent = 0.20;
                        }
                    }

                    // This local LB is an area term, two pitch faces plus the tube surface between
                    // fins. It is not the tube length used elsewhere.
                    Dim LB = 2 * WT.HB * WT.raster_t + WT.RH * Math.PI * WT.rohr_adia * (WT.lam_abst - WT.lam_staerke - WT.rohr_adia / 2);
                    Dim luft_plattenoberfläche = Math.PI * WT.rohr_adia * WT.lam_abst * WT.RH;

                    // Nu = factor·Re^0.6·(LB / plate surface)^−0.15·Pr^(1/3).
                    return exponent * ts_tools.pow(Re, 0.6) * ts_tools.pow(Dim_tools.dim2r(LB / luft_plattenoberfläche), -0.15) * ts_tools.pow(luft_Pr, 1.0 / 3);
            }
        }

        /// <summary>
        ///! Berechnung der Wärmeübergangszahl von Wasser zum WT (Kühlmittelkreislauf) Seite 30/31
        /// </summary>
        /// <param name="WT"></param>
        /// <param name="med_typ"></param>
        /// <param name="med"></param>
        /// <param name="med_konz"></param>
        /// <param name="med_masstrom"></param>
        /// <param name="med_temp_ein"></param>
        /// <param name="med_temp_aus"></param>
        public static Dim Wärmeübergangskoeffizient_Kühlmittel(WT_Geometrie WT, string med_typ, to_medium med, double med_konz, Dim med_masstrom, Dim med_temp_ein, Dim med_temp_aus)
        {
            //----
            Dim med_dichte = Dichte_K(med_typ, med, med_konz, ts_tools.mean(med_temp_ein, med_temp_aus));
            // Viscosity, density and conductivity are all taken at the mean of inlet and outlet
            // temperature, like the Prandtl number below.
            Dim med_visc = kinViskosität_K(med_typ, med, med_konz, ts_tools.mean(med_temp_ein, med_temp_aus));
            Dim med_wleitf = Wärmeleitfähigkeit_K(med_typ, med, med_konz, ts_tools.mean(med_temp_ein, med_temp_aus));
            double med_Re;
            double med_Pr;
            double med_Nu;
            //---
            med_Re = Dim_tools.dim2r(4 * med_masstrom / (Math.PI * WT.rohr_idia * WT.Kreise * med_visc * med_dichte));
            med_Pr = Prandlzahl_K(med_typ, med, med_konz, ts_tools.mean(med_temp_ein, med_temp_aus));
            med_Nu = Nusseltzahl_K(WT, med_Re, med_Pr);
            // Re and Nu are stored in WT as a side effect, as with the air side.
            WT.med_Re = med_Re;
            WT.med_Nu = med_Nu;
            //---
            Dim alpha = med_wleitf * med_Nu / WT.rohr_idia;
            return alpha;
        }

        /// <summary>
        ///! Berechnung der Nusseltzahl Kühlmittel nach KREITH Seite 201. L/D=Const
        ///Seite 30/32
        /// </summary>
        /// <param name="WT"></param>
        /// <param name="Re"></param>
        /// <param name="Pr"></param>
        public static double Nusseltzahl_K(WT_Geometrie WT, double Re, double Pr)
        {
            double c_verh;
            //---
            c_verh = Dim_tools.dim2r(WT.rohr_idia / WT.LB);
            //--- neue Formel: 
            if (ts_mat_functions.f_med_nusselt != null)
            {
                // When a Nusselt function has been registered in ts_mat_functions, it replaces all
                // three branches below.
                return ts_mat_functions.f_med_nusselt(Re, Pr, c_verh);
            }
            //--- veraltete, aufgetrennte Formel für laminaren, übergangs und turbulente Strömung
            else
            {
                double Nus;
                /// laminare Strömung bis Re=2300
                if (Re <= 2300)
                {
                    // Wilkes Shah
                    double val1 = 3.66;
                    // Laminar part from (Re·Pr·d/L)^(1/3). The line below joins it with 3.66 and
                    // 0.7 as a cube-root sum.
                    double val2 = 1.615 * ts_tools.root3(Re * Pr * c_verh);
                    Nus = ts_tools.root3(ts_tools.pow3(val1) + ts_tools.pow3(0.7) + ts_tools.pow3(val2 - 0.7));
                }
                /// übergangsströmung bis Re=10000
                else if (Re <= 10000)
                {
                    // Blend weight from 0 at Re 2300 to 1 at Re 10000. Re 6150 gives 0.5, an even
                    // mix.
                    double varz = (Re - 2300) / 7700;
                    //- Cengel/ Ghajar:  Transitional flow regime 2300 ≤ Re ≤ 10 000
                    double part_1 = ts_tools.pow(2 / (1 + 22 * Pr), 1d / 6) * ts_tools.root2(2300 * Pr * c_verh);
                    double part_2 = 1.615 * ts_tools.root3(2300 * Pr * c_verh);
                    // 49.371 equals 3.66³ + 0.7³, so this is the laminar formula evaluated at Re
                    // 2300 plus the part_1 term.
                    double nu = ts_tools.root3(49.371 + ts_tools.pow3(part_2 - 0.7) + ts_tools.pow3(part_1));
                    // Same form as the turbulent branch with fzahl/8 held at 0.00385, so 38.5 is
                    // 0.00385·10000. The turbulent branch at Re 10000 gives fzahl/8 ≈ 0.00385, so
                    // the blend ends close to it.
                    double nu_turb = 38.5 * Pr / (1.0 + 12.7 * ts_tools.root2(0.00385) * (ts_tools.pow(Pr, 2.0 / 3) - 1.0)) * (1 + ts_tools.pow(c_verh, 2.0 / 3));
                    // Linear interpolation between the value at Re 2300 and the value at Re 10000;
                    // the actual Re enters only through varz.
                    Nus = (1d - varz) * nu + varz * nu_turb;
                }
                /// turbulente Strömung von Re>10000
                else
                {
                    // fzahl = (1.8·log10 Re − 1.5)^−2. For Re 10000: 1.8·4 − 1.5 = 5.7, so fzahl ≈
                    // 0.0308.
                    double fzahl = ts_tools.pow(1.8 * ts_tools.log10(Re) - 1.5, -2);
                    double Nusselt_1 = (fzahl / 8) * Re * Pr / (1 + 12.7 * ts_tools.root2(fzahl / 8) * (ts_tools.pow(Pr, 2.0 / 3) - 1)) * (1 + ts_tools.pow(c_verh, 2.0 / 3));
                    Nus = Nusselt_1;
                }
                return Nus;
            }
        }

        /// <summary>
        ///! ermittelt die Dichte Kühlmittel (liquid, kg/m³) im Kreislauf S.42
        /// </summary>
        /// <param name="med"></param>
        /// <param name="med_konz"></param>
        /// <param name="med_temp"></param>
        public static Dim Dichte_K(string med_typ, to_medium med, double med_konz, Dim med_temp)
        {
            // A given medium object always wins. The coolant name is only used when med is null.
            if (med != null) return med.f_dichte_fl(med_temp, med_konz);
            Dim Med_Dichte;
            // The correlations take Celsius temperatures and a concentration in percent, so 0.3
            // becomes 30.
            double theta = med_temp.as_celsius();
            double konz = med_konz * 100;
            switch (med_typ)
            {
                // Water: 1000 below 0 °C, otherwise a cubic. At 20 °C: 1000.018 + 0.412 − 2.4 +
                // 0.131 ≈ 998.2 kg/m³.
                case s_Wasser:
                    if (theta < 0)
                        Med_Dichte = 1000;
                    else
                        Med_Dichte = 1000.01796 + 0.02062 * theta - 0.006 * theta * theta + 1.64104e-005 * theta * theta * theta;
                    break;

                // The Antifrogen N terms divide by konz, so this coolant needs a nonzero
                // concentration.
                case s_Antifrogen_N:

                    Dim p = 1.22438086429079 - 12.0405834625189 / konz - 0.000833713756775784 * theta + 280.134449562887 / (konz * konz);
                    Dim q = 4.17822025405548e-007 * theta * theta + 0.0162729019612546 * theta / konz - 2325.04575501148 / (konz * konz * konz);
                    Dim r = 1.67271561328806e-009 * theta * theta * theta - 7.19338085633715e-005 * theta * theta / konz - 0.0833259451965616 * theta / (konz * konz);
                    Med_Dichte = 1000 * (p + q + r);
                    break;
                case s_Antifrogen_L:

                    p = 1.000593902302 + konz * (-0.00324363456523528 + konz * (1.80969845828298e-005 + konz * -6.31679525732502e-008));
                    q = theta * 0.00801646172649284;
                    r = 1 + konz * (-0.00424056235488425 + konz * 1.75113341027842e-005);
                    Dim s = theta * (0.00798645325028532 + theta * 7.61569140936898e-006);
                    Med_Dichte = 1000 * (p + q) / (r + s);
                    break;

                // Kpf converts the percent concentration into the fraction used by the Pekasol
                // polynomials. The same conversion appears in the heat-capacity and conductivity
                // methods.
                case s_Pekasol2000:

                    Dim Kpf = (-0.002554 * konz * konz + 1.2458 * konz + 0.92454) / 100;
                    p = 1001.24 - 0.0811309 * theta - 0.00375195 * theta * theta;
                    q = 259.101 - 0.452562 * theta + 0.0031855 * theta * theta;
                    r = 39.3507 + 0.0257112 * theta - 0.000269182 * theta * theta;
                    Med_Dichte = p + q * Kpf + r * Kpf * Kpf;
                    break;

                // Any other coolant name throws unless a medium object was supplied.
                default:
                    throw new Exception("NYI: " + med_typ);
            }
            // Plain numbers become kg/m³ only here, so every branch must produce a value in those
            // units.
            return Med_Dichte * kg / m3;
        }

        /// <summary>
        ///! ermittelt die Wärmekapazität des eingesetzten Kühlmittels Seite 42
        /// </summary>
        /// <param name="med"></param>
        /// <param name="med_konz"></param>
        /// <param name="med_temp"></param>
        public static Dim Wärmekapazität_K(string med_typ, to_medium med, double med_konz, Dim med_temp)
        {
            // Same fallback order as Dichte_K: the medium object first, then correlations by name.
            if (med != null) return med.f_wkap_fl(med_temp, med_konz);
            Dim Med_W_Kap;
            double theta = med_temp.as_celsius();
            double konz = med_konz * 100;
            switch (med_typ)
            {
                // Water in kJ/(kg·K): 4.18 below 0 °C, otherwise a quartic. At 20 °C: 4.21755 −
                // 0.0548 + 0.0266 − 0.0054 + 0.0005 ≈ 4.184.
                case s_Wasser:
                    if (theta < 0)
                        Med_W_Kap = 4.18;
                    else
                        Med_W_Kap = 4.21755 - 0.00274 * theta + 6.6476e-005 * theta * theta - 6.73039e-007 * theta * theta * theta + 2.82408e-009 * theta * theta * theta * theta;
                    break;
                // Rational fit of the same shape as Antifrogen N's conductivity: (p + q) / (r +
                // s).
                case s_Antifrogen_N:
                    Dim p = 4.18721572462015 + konz * (-0.128473400618506 + konz * (0.00172128557658911 + konz * -7.25473110359279e-006));
                    Dim q = theta * (0.0055608043288931 + theta * 5.7083594194094e-006);
                    Dim r = 1 + konz * (-0.0280995830314945 + konz * (0.000371176275682878 + konz * -1.33645893913637e-006));
                    Dim s = theta * 0.00136822383359326;
                    Med_W_Kap = (p + q) / (r + s);
                    break;
                case s_Antifrogen_L:
                    p = 4.20516550637991 - 0.0445992244819161 * konz + 0.0146673300618664 * theta;
                    q = 0.000177527345219887 * konz * konz - 1.27564007507965e-005 * theta * theta - 0.000103415624862362 * konz * theta;
                    r = 1 - 0.00862047955494431 * konz + 0.00366772139720607 * theta + 5.04906901045242e-005 * konz * konz;
                    s = -5.26145004586746e-006 * theta * theta - 3.30267342091514e-005 * konz * theta;
                    Med_W_Kap = (p + q) / (r + s);
                    break;
                // The Pekasol value is a polynomial in Kpf whose coefficients each vary with
                // temperature.
                case s_Pekasol2000:
                    double Kpf = (-0.002554 * konz * konz + 1.2458 * konz + 0.92454) / 100;
                    p = (1 + 0.00029021 * theta - 0.000011903 * theta * theta + 0.00000016533 * theta * theta * theta) * 4.2337;
                    q = (0.99998 - 0.0012041 * theta - 0.00010925 * theta * theta + 0.0000016847 * theta * theta * theta) * Kpf * -2.5569;
                    r = (1 + 0.00043061 * theta - 0.00036573 * theta * theta + 0.0000052023 * theta * theta * theta) * Kpf * Kpf * 1.4148;
                    s = (1 + 0.0053626 * theta - 0.0005818 * theta * theta + 0.0000078424 * theta * theta * theta) * Kpf * Kpf * Kpf * -0.46598;
                    Med_W_Kap = (p + q + r + s);
                    break;
                default:
                    throw new Exception("NYI: " + med_typ);
            }
            // The branches yield kJ/(kg·K) as plain numbers, and the unit is attached here.
            return Med_W_Kap * kJ / (kg * K);
        }

        /// <summary>
        ///! ermittelt die Wärmeleitfähigkeit Kühlmittel im Kreislauf Seite 42
        /// </summary>
        /// <param name="med"></param>
        /// <param name="med_konz"></param>
        /// <param name="med_temp"></param>
        public static Dim Wärmeleitfähigkeit_K(string med_typ, to_medium med, double med_konz, Dim med_temp)
        {
            // Same fallback order as the other coolant properties.
            if (med != null) return med.f_wleitf_fl(med_temp, med_konz);
            Dim Med_W_Leitf;
            double theta = med_temp.as_celsius();
            double konz = med_konz * 100;
            switch (med_typ)
            {
                // Water: the exponential fit at 20 °C gives 0.001·(708.07 − 152.26·0.722) ≈ 0.598
                // W/(m·K). Below 0 °C the branch sets 1000.
                case s_Wasser:
                    if (theta < 0)
                        Med_W_Leitf = 1000;
                    else
                        Med_W_Leitf = 0.001 * (708.06547 - 152.26276 * ts_tools.exp(-theta / 61.47898));
                    break;

                case s_Antifrogen_N:

                    Dim p = 0.578896057180452 + konz * (-0.0119343918073561 + konz * (0.000164555522934425 + konz * -6.44546823660412e-007));
                    Dim q = theta * (-0.00315999814024087 + theta * 1.26472880253299e-005);
                    Dim r = 1 + konz * (-0.013065688128841 + konz * 0.00015943687261206);
                    Dim s = theta * (-0.00722867005518267 + theta * 2.92455401726651e-005);
                    Med_W_Leitf = (p + q) / (r + s);
                    break;
                // Without a medium object, Antifrogen L stops here, so its Prandtl number can only
                // come from a medium object.
                case s_Antifrogen_L:

                    throw new Exception("Die Wärmeleitfähigkeit des Kühlmittels " + med_typ + " ist nicht verfügbar!");

                case s_Pekasol2000:

                    Dim Kpf = (-0.002554 * konz * konz + 1.2458 * konz + 0.92454) / 100;
                    p = 587.46 + 1.2479 * theta;
                    q = (-1.5194 - 0.0046189 * theta) * 100;
                    Med_W_Leitf = (p + q * Kpf) / 1000;
                    break;

                default:

                    throw new Exception("NYI: " + med_typ);
            }
            // Attaches W/(m·K) to the plain number from the branch.
            return Med_W_Leitf * W / (m * K);
        }

        /// <summary>
        ///! ermittelt die kinematische Viskosität Kühlmittel im Kreislauf
        /// </summary>
        /// <param name="med"></param>
        /// <param name="med_konz"></param>
        /// <param name="med_temp"></param>
        public static Dim kinViskosität_K(string med_typ, to_medium med, double med_konz, Dim med_temp)
        {
            // Without a medium object, only water at or above 0 °C and Antifrogen L have a
            // viscosity fit. The other names throw.
            if (med != null) return med.f_kinvis_fl(med_temp, med_konz);
            Dim Med_Viskos;
            double theta = med_temp.as_celsius();
            double konz = med_konz * 100;
            switch (med_typ)
            {
                // Water at 20 °C: 1e-6·(0.11395 + 0.74514·0.298 + 0.92933·0.717) ≈ 1.00e-6 m²/s.
                case s_Wasser:
                    if (theta < 0)
                        throw new Exception("Temperatur des Kühlmittels " + med_typ + " ist kleiner als 0 °C!");
                    else
                        Med_Viskos = 1e-006 * (0.11395 + 0.74514 * ts_tools.exp(-theta / 16.53508) + 0.92933 * ts_tools.exp(-theta / 60.02784));
                    break;
                case s_Antifrogen_N:
                    throw new Exception("Kinematische Viskosität des Kühlmittels " + med_typ + " ist nicht verfügbar!");

                case s_Antifrogen_L:

                    Dim p = 1.62332185893715 + konz * (0.0359364271588099 + konz * 0.00428207797257478);
                    Dim q = theta * (0.0151453428254536 + theta * (0.000935668882623524 + theta * -4.31328070344575e-006));
                    Dim r = 1 + konz * -0.00408766459237199;
                    Dim s = theta * (0.0499443807458634 + theta * (0.0011606702008305 + theta * 9.53043902815835e-006));
                    // The fit returns mm²/s, and the factor 1e-6 converts it to m²/s.
                    Med_Viskos = (p + q) / (r + s) * 1e-006;
                    break;
                case s_Pekasol2000:
                    throw new Exception("Kinematische Viskosität des Kühlmittels " + med_typ + " ist nicht verfügbar!");

                default:
                    throw new Exception("Kinematische Viskosität des Kühlmittels " + med_typ + " ist nicht verfügbar!");
            }
            return Med_Viskos * m2 / s;
        }

        /// <summary>
        /// Pr = ν·ρ·c_p/λ from the four property methods. Without a medium object, only water at or
        /// above 0 °C gets through all four, since every other name throws in either viscosity or
        /// conductivity.
        /// </summary>
        public static double Prandlzahl_K(string med_typ, to_medium med, double med_konz, Dim med_temp)
        {
            Dim med_dichte = Dichte_K(med_typ, med, med_konz, med_temp);
            Dim med_wkapaz = Wärmekapazität_K(med_typ, med, med_konz, med_temp);
            Dim med_visc = kinViskosität_K(med_typ, med, med_konz, med_temp);
            Dim med_wleitf = Wärmeleitfähigkeit_K(med_typ, med, med_konz, med_temp);
            return Dim_tools.dim2r(med_visc * med_dichte * med_wkapaz / med_wleitf);
        }

        ///<summary>
        /// ermittelt die theoretisch mögliche maximale Wasserdampfsättigungspartialdruck nach VDI-HEFT-Atlas G2 Seite 4
        ///</summary>
        ///<param name="dampf_temp">Lufttemperatur in Grad Celsius</param>
        public static Dim p_Dsätt(Dim dampf_temp)
        {
            // Saturation vapour pressure is taken entirely from ts_mat_functions.
            return ts_mat_functions.f_sattdru(dampf_temp);
        }

        /// <summary>
        ///! ermittelt die Trockenluftdichte bei Lufttemperatur theta, Kapitel IV-V.3 Seite 4
        ///* Dichte trockner Luft.
        /// </summary>
        /// <param name="luft_druck"></param>
        /// <param name="luft_temp"></param>
        /// <param name="luft_relfeu">relative Feuchte</param>
        /// <returns></returns>
        public static Dim Dichte_trL(Dim luft_druck, Dim luft_temp, double luft_relfeu)
        {
            // Divides the partial pressure of dry air, total minus relative humidity times
            // saturation pressure, by the gas constant and by luft_temp minus Dim_tools.kelvin_0.
            return (luft_druck - luft_relfeu * p_Dsätt(luft_temp)) / ts_tools.luft_gaskonst / (luft_temp - Dim_tools.kelvin_0);
        }

        /// <summary>
        ///! ermittelt die feuchte Luftdichte (Gas) im Wärmetauscher auf der Luftseite
        ///* Dichte feuchter Luft.
        /// </summary>
        /// <param name="luft_druck"></param>
        /// <param name="luft_temp"></param>
        /// <param name="luft_absfeu">absolute Feuchte</param>
        public static Dim Dichte_feuL(Dim luft_druck, Dim luft_temp, double luft_absfeu)
        {
            // ρ = p/(R_L·T)·(1 + x)/(1 + R_D/R_L·x), with x the absolute humidity.
            return luft_druck / ts_tools.luft_gaskonst / luft_temp
                * (1 + luft_absfeu) / (1 + ts_tools.wasser_gaskonst / ts_tools.luft_gaskonst * luft_absfeu);
        }

        /// <summary>
        ///! Wasserdampfanteil der Luft
        ///* absolute Feuchte (beladung)
        /// </summary>
        /// <param name="luft_druck"></param>
        /// <param name="luft_temp"></param>
        /// <param name="luft_relfeu">relative Feuchte</param>
        public static double Abs_Feuchte(Dim luft_druck, Dim luft_temp, double luft_relfeu)
        {
            // x = R_L/R_D·p_s/(p/φ − p_s). The relative humidity φ divides the pressure, so it
            // must be nonzero.
            var p_D = p_Dsätt(luft_temp);
            return Dim_tools.dim2r(ts_tools.luft_gaskonst / ts_tools.wasser_gaskonst * p_D / (luft_druck / luft_relfeu - p_D));
        }

        /// <summary>
        ///! ermittelt den trockenen Massenstromanteil
        ///* Luft mit x_LuftFeu ghoben
        /// </summary>
        /// <param name="luft_masstrom_feucht"></param>
        /// <param name="luft_absfeu"></param>
        public static Dim Masse_trL(Dim luft_masstrom_feucht, double luft_absfeu)
        {
            // Removes the vapour share. Example: 1.01 kg/s moist at x 0.01 gives 1 kg/s dry.
            return luft_masstrom_feucht / (luft_absfeu + 1);
        }

        /// <summary>
        ///! Enthalpie der feuchten Luft je kg trockene Luft Seite 4
        ///* benötigt DLL_Medium für wkap von Wasserdampf und liquid und wlatent(mathe(4017), mathe(type_force))
        ///* kann für Kühlfeuchte verwendet werden mit rel feuchte 1.0 (mathe(4018), mathe(type_force))
        /// </summary>
        /// <param name="luft_temp"></param>
        /// <param name="X">Wasserdampfanteil (absolut feuchte)</param>
        public static Dim Enthalpie(Dim luft_temp, double X)
        {
            // Uses Celsius, so dry air at 0 °C has enthalpy 0. The result is per kg of dry air.
            double t = luft_temp.as_celsius();
            //---
            return luft_wkapp * t * K + X * (dampf_enth_0C + dampf_wkapp * t * K); // [J/kg]
        }


        /// <summary>
        ///! ermittelt die Dynamische Luftviskosität in Pa * s 
        /// </summary>
        /// <returns></returns>
        public static Dim dyn_Viskosität_L(Dim luft_temp)
        {
            // Evaluated at a fixed 1013 hPa and a third argument of 0, whatever the actual air
            // pressure.
            return ts_mat_functions.f_luft_dynvis(luft_temp, 1013 * hPa, 0);
        }

        /// <summary>
        ///! ermittelt die Wärmeleitfähigkeit der LUFT in W /(m * K) Seite 10
        /// </summary>
        /// <param name="luft_temp"> Lufttemperatur in Grad Celsius</param>
        public static Dim Wärmeleitfähigkeit_L(Dim luft_temp)
        {
            // Same fixed 1013 hPa and 0 arguments as the viscosity.
            return ts_mat_functions.f_luft_wleitf(luft_temp, 1013 * hPa, 0);
        }

        /// <summary>
        ///! ermittelt die taupunkttemperatur aus Wasserdampfdruck p_Dsätt in °C Seite 5
        ///* Es handelt sich hierbei um die Lufttemperatur, bei der die Luft mit Wasserdampf gesättigt ist (rel Feuchte = 1). Seite 5
        /// </summary>
        /// <param name="p_D"></param>
        public static Dim Taupunkttemperatur_L(Dim p_D)
        {
            // Passes the vapour pressure directly to ts_mat_functions.
            return ts_mat_functions.f_taupunkt(p_D);
        }

        /// <summary>
        ///! ermittelt die Sättigungstemperatur aus der Enthalpie Seite 6<br></br>
        ///? Sättigungstemperatur
        /// </summary>
        public static Dim Sättigungstemperatur_L(Dim h_S, Dim luft_druck)
        {
            // Bisection between 0 °C and 60 °C on the saturated-air enthalpy, starting at the 30
            // °C midpoint.
            Dim theta_Sm, theta_Smp, h_Sk;
            Dim theta_k = Dim_tools.celsius(0);
            Dim theta_Sm1 = Dim_tools.celsius(60);
            theta_Sm = ts_tools.mean(theta_Sm1, theta_k);
            //---
            int exit_count = 0;
            // Saturation humidity at the current guess, recomputed every pass.
            double theta_Swl;
            do
            {
                exit_count++;
                // At the 1000th pass it throws. This happens when h_S lies outside what 0–60 °C
                // can reach, because the interval then shrinks toward one end without meeting the
                // tolerance.
                if (exit_count == 1000) throw new Exception("Iteration für \"theta_Sm\" hat Limit erreicht! Das Berechnungsergebnis ist fehlerhaft!");
                theta_Smp = theta_Sm;
                // Saturation humidity (R_L/R_D)·p_s/(p − p_s) at the tested temperature, using the
                // given total pressure.
                theta_Swl = (ts_tools.luft_gaskonst / ts_tools.wasser_gaskonst * p_Dsätt(theta_Smp) / (luft_druck - p_Dsätt(theta_Smp))).dim2r();
                h_Sk = Enthalpie(theta_Smp, theta_Swl);
                // Enthalpy too high means the temperature is too high. The midpoint moves toward
                // the lower bound, and the tested value becomes the new upper bound.
                if (h_Sk > h_S)
                {
                    theta_Sm = ts_tools.mean(theta_Smp, theta_k);
                    theta_Sm1 = theta_Smp;
                }
                else
                {
                    // Otherwise the midpoint moves up, and the tested value becomes the new lower
                    // bound.
                    theta_Sm = ts_tools.mean(theta_Smp, theta_Sm1);
                    theta_k = theta_Smp;
                }
            } while (Dim_tools.abs(h_Sk - h_S) >= 0.01 * kJ / kg);
            // Returns the midpoint computed in the last pass, taken next to the guess that met the
            // 0.01 kJ/kg tolerance.
            return theta_Sm;
        }
        #endregion

        public void auto_lam_staerke(to_kuehler_input_tw2 data)
        {
            // A user-fixed fin thickness is never overwritten.
            if (data.lam_staerke_fixed) return;
            //---
            if (ts_wt_main.wt_calc_options.f_auto_lam != null)
            {
                // A registered rule from the calculation options replaces the built-in thresholds
                // below.
                data.lam_staerke = ts_wt_main.wt_calc_options.f_auto_lam(data.lam_teil);
                return;
            }
            //---
            if (data.lam_teil < 2.01 * mm)
            {
                // Fin pitches below 2.01 mm get 0.12 mm, so a 2.0 mm pitch still counts as the
                // fine pitch. Everything else gets 0.18 mm.
                data.lam_staerke = 0.12 * mm;
            }
            else
            {
                data.lam_staerke = 0.18 * mm;
            }
        }

        private void med_changed()
        {
            // Reuses the common change handler with null sender and arguments.
            any_ValueChanged(null, null);
        }

        private void set_sammler(Dim med_volstrom)
        {
            to_kuehler_input_tw2 data = new to_kuehler_input_tw2();
            // Works on a fresh copy of the inputs and writes it back at the end.
            get_data(ref data);
            //---
            if (data.sam_fixed) return;
            //---
            data.sam_obj = null;
            // Takes the first header in list order whose inner cross-section keeps the velocity
            // (flow / inner area) within sam_geschw_max. Later entries are not compared, so the
            // list order decides the choice.
            foreach (var sam in ts_wt_main.l_sammler)
            {
                var geschw = med_volstrom / sam.area_inner;
                if (geschw <= ts_wt_main.wt_calc_options.sam_geschw_max)
                {
                    data.sam_obj = sam;
                    break;
                }
            }
            // Writes back even when no header was found, which clears the shown selection.
            set_data(data);
        }

        private void lamelle_changed(bool edit)
        {
            //---
            to_kuehler_input_tw2 data = new to_kuehler_input_tw2();
            get_data(ref data);
            if (edit)
            {
                var lamelle = custom_lamelle;
                // Opens the fin editor modally. Only OK changes anything; a cancel leaves the
                // inputs as they were.
                if (ts_wpf_tools.edit<frm_rr, to_lamelle>(null, ref lamelle) == ModalResult.OK)
                {
                    // The edited fin becomes the default for later sessions and the current custom
                    // fin. Its inline flag carries into the inputs.
                    ts_wt_main.default_custom_lamelle = lamelle;
                    custom_lamelle = lamelle;
                    data.fluchtend = lamelle.fluchtend;
                    // Stores the fin under the key "rr_custom" in the program ini.
                    WindowEx.modify_program_ini(null, "rr_custom", (ts_wt_main.default_custom_lamelle as to_db_).as_dict());
                }
            }
            // Runs with or without an edit, so the raster is always refreshed from the current
            // inputs.
            set_data(data);
            raster_changed();
        }

        private void Btn_calc_many_Click_old(bool trocken)
        {
            // Only the most recent per-combination error is kept and passed to the result form.
            Exception last_err = null;
            var l_result = new List<to_wt_par>();
            try
            {
                to_kuehler_input_tw2 input = new to_kuehler_input_tw2();
                get_data(ref input);
                var nach_input = get_nachrechnung_input(input);
                // The geometry is read once. Each combination only varies fin pitch and row count
                // through wt_par.
                var WT = Einlesen_WT_Geometrie();
                //---
                var opt = ts_wt_main.wt_calc_options;
                //---
                my_step(opt.mm_lam_abst_e.min, opt.mm_lam_abst_e.max, opt.lam_abst_step, lam_abst =>
                {
                    // Inner loop over row counts in steps of 1, floored to whole rows for each
                    // parameter set.
                    my_step(opt.mm_rr_range.min, opt.mm_rr_range.max, 1.0 * Dim.one, rr0 =>
                    {
                        int rr = ts_tools.floor_i(rr0.dim2r());
                        // The circuit count is rounded up from the geometry's Kreise value.
                        var wt_par = new to_wt_par() { lam_abst = lam_abst, RR = rr, Kreise = ts_tools.ceil_i(WT.Kreise) };
                        try
                        {
                            var nach_out = calc_nachrechnung(nach_input, WT, wt_par, trocken);
                            // Only combinations whose coolant velocity lies within the configured
                            // min–max range are kept.
                            if (nach_out.med_geschw.is_in_range(opt.mm_med_geschw.min, opt.mm_med_geschw.max))
                            {
                                // calc_verschaltung and set_sammler read from and write to the
                                // control's inputs for each kept combination, so the control ends
                                // up showing the last one.
                                calc_verschaltung(nach_out);
                                set_sammler(nach_out.med_volstrom);
                                // Prices use the floored row count from the result and the
                                // geometry's fin pitch.
                                wt_par.prices = calc_prices(ts_tools.floor_i(nach_out.RR), WT.lam_abst);
                                l_result.Add(wt_par);
                            }
                        }
                        catch (Exception e)
                        {
                            // A failing combination, such as a pressure balance that did not
                            // converge, is skipped, and the loops go on.
                            last_err = e;
                        }
                        return false;
                    });
                    return false;
                });
                //---
                var frm = new frm_select_wt_result();
                frm.last_err = last_err;
                //---
                var l_string = new List<to_string_wrapper>();
                foreach (var result in l_result)
                {
                    l_string.Add(new to_string_wrapper() { Value = result.ToString(), Tag = result });
                }
                // Each row shows the result's text and keeps the parameter set in Tag for the
                // click handlers.
                frm.data_grid.ItemsSource = l_string;
                //---
                if (trocken)
                {
                    // Dry and wet runs get different click handlers on the result grid.
                    frm.f_grid_click = grid_click_trocken;
                    frm.f_grid_dblclick = grid_dblclick_trocken;
                }
                else
                {
                    frm.f_grid_click = grid_click_feucht;
                    frm.f_grid_dblclick = grid_dblclick_feucht;
                }
                //---
                frm.ShowModal();
            }
            catch (Exception ex)
            {
                // Errors outside the per-combination try, such as reading the inputs, end the run
                // with a message box.
                ex.exception_box("", false);
            }
        }
    }
}
