/*
 * Calculates finned-tube heat exchangers between humid air and a liquid coolant, either rating a
 * given unit or adding tube rows until a target air outlet state is reached. WT_Nachrechnung and
 * WT_Auslegung both start the same way: they call Berechne_WT_Geometriedaten, set the first
 * segment's air inlet state and compute the air-side coefficient. They then alternate
 * Berechne_Wärmeströme_Luft and aktualisiere_Kühlmitteltemperaturen. Berechne_Wärmeströme_Luft
 * marches segment by segment along the air path using the humid-air and coolant property helpers.
 * aktualisiere_Kühlmitteltemperaturen spreads the coolant temperature change over the segments by
 * each segment's share of the heat. Results and intermediate values live in WT_Daten and
 * Randbedingungen objects that are changed in place, and the static Abbruch_flag can abort either
 * loop.
 */
using fastJSON;
using ns_mat_classes;
using ns_tools;
using System;
using static ns_tools.Dim;

namespace ns_wt20
{
    /// <summary>
    /// Mostly static methods. The instance members are the two boundary-condition readers and the
    /// two button handlers; the nested classes at the end carry inputs, per-segment results and
    /// progress values between the routines.
    /// </summary>
    public class to_tw_dim
    {


        // New WT object with no init

        public static WT_Daten Einlesen_WT_Geometrie_Frank(bool auslegen)
        {

            // Only the field initialisers apply, so every Dim field is default and n_l is 0.
            // Geometry must be filled in before Berechne_WT_Geometriedaten, which divides by t_R,
            // s_q, s_l and A_a.
            WT_Daten WT = new WT_Daten();

            // The button handlers test Fehler right after this call and only continue with the
            // calculation when it is false.
            WT.Fehler = false;

            return WT;

        }

        // Berechnung des Wärmedurchgangswiderstandes aufgrund der Beschichtung
        public static Dim Setze_Wärmeleitwiderstand_Beschichtung(string Beschichtung)
        {

            // The coating name must match exactly and case-sensitively; any other text, including
            // null, falls to the default and gives zero resistance, the same as "ohne".
            switch (Beschichtung)
            {
                case "ohne":
                    return 0 * m2 * K / W;

                case "4µ vinyl (grau)":
                case "4µ vinyl (gold)":
                    // Both vinyl colours share one value: 4e-6 divided by 0.16 gives 2.5e-5 m²K/W.
                    return (4e-6 / 0.16) * m2 * K / W;

                case "2µ hydrophil":
                    return 9.999999999999999e-06 * m2 * K / W;

                case "100µ Epoxy":
                    // 1e-4 times 5 gives 5e-4 m²K/W.
                    return 1e-4 * 5 * m2 * K / W;

                case "76µ Heresite":
                    return 8.786127167630059e-05 * m2 * K / W;

                default:
                    return 0 * m2 * K / W;
            }

        }


        public static WT_Daten Einlesen_WT_Geometrie(bool auslegen)
        {

            WT_Daten WT = new WT_Daten();

            return WT;

        }

        /// <summary>
        /// Derives area, volume and diameter values from the raw geometry and writes them into the
        /// same WT object, which it returns. It must run before Nusseltzahl_L and
        /// Berechne_Wärmeströme_Luft, because those read psi, A_G, A_R, A_a, A_i and d_ae. Each
        /// area is computed per tube and multiplied by n_q·n_l, so n_l must already hold its final
        /// value, as WT_Auslegung ensures before each call.
        /// </summary>
        public static WT_Daten Berechne_WT_Geometriedaten(WT_Daten WT)
        {

            // Diagonal pitch from the two pitch values; with s_l = 25 mm and s_q = 30 mm it is
            // √(625 + 225) ≈ 29.2 mm. Rippenwirkungsgrad uses it for staggered rows.
            WT.s_s = Dim_tools.root2((WT.s_l * WT.s_l) + (WT.s_q * WT.s_q / 4));

            // Free volume fraction of one tube cell: the fin share delta_R/t_R and the tube
            // cross-section across the fin gaps are subtracted from 1. Both d_ae and the air
            // velocity in Nusseltzahl_L depend on it.
            WT.psi = Dim_tools.dim2r(1 - (WT.delta_R / WT.t_R) - (Math.PI * Dim_tools.pow2(WT.d_a) * (WT.t_R - WT.delta_R) / (4 * WT.s_q * WT.s_l * (Dim)WT.t_R)));

            // Bare tube surface left between the fins, scaled by the open share 1 − delta_R/t_R of
            // the length b.
            WT.A_G = Math.PI * WT.d_a * (1 - (WT.delta_R / WT.t_R)) * WT.b * (double)WT.n_q * (double)WT.n_l;

            // Fin surface: both faces of each s_q × s_l fin cell minus the tube holes, times b/t_R
            // fins per tube.
            WT.A_R = ((2 * WT.s_q * WT.s_l) - (Math.PI * Dim_tools.pow2(WT.d_a) / 2)) * WT.b / WT.t_R * (double)WT.n_q * (double)WT.n_l;

            // Outer reference surface; K and the NTU exponent in Berechne_Wärmeströme_Luft are
            // based on it.
            WT.A_a = ((2 * WT.s_q * WT.s_l) + (Math.PI * WT.d_a * (WT.t_R - WT.delta_R - WT.d_a / 2))) * WT.b / WT.t_R * (double)WT.n_q * (double)WT.n_l;

            // Inner tube surface, used with A_a for the area ratio in the overall coefficient K.
            WT.A_i = Math.PI * WT.d_i * WT.b * (double)WT.n_q * (double)WT.n_l;

            // Block volume, b·s_q·s_l per tube.
            WT.V = WT.b * WT.s_q * WT.s_l * (double)WT.n_q * (double)WT.n_l;

            // Four times the free volume over the outer surface, the length scale for the air-side
            // Reynolds and Nusselt numbers.
            WT.d_ae = 4 * WT.V * WT.psi / WT.A_a;

            return WT;

        }

        /// <summary>
        /// The ratio R_L/R_D ≈ 0.622 turns absolute humidity into a vapour partial pressure in
        /// Dichte_trL and Rel_Feuchte.
        /// </summary>
        public static readonly Dim R_L = 287.1 * (J / (kg * K));

        public static readonly Dim R_D = 461.6 * (J / (kg * K));

        public static readonly Dim lambda_CU = 328 * (W / (m * K));

        public static readonly Dim lambda_AL = 223.95 * (W / (m * K));

        /// <summary>
        /// Constant heat capacities. Enthalpie, the outlet corrections and Prandtlzahl_L use these
        /// fixed values rather than temperature-dependent ones.
        /// </summary>
        public static readonly Dim c_pL = 1.007 * (kJ / (kg * K));

        public static readonly Dim c_pD = 1.86 * (kJ / (kg * K));

        /// <summary>
        /// Evaporation enthalpy counted from celsius_0 in every enthalpy sum here;
        /// Berechne_Wärmeströme_Luft also uses it to turn humidity drops into latent heat.
        /// </summary>
        public static readonly Dim r_0 = 2501 * (kJ / (kg));

        public static Dim p_Dsätt (Dim theta)
        {

            // Dichte_trL and Rel_Feuchte divide by this value, so it has to be non-zero at the
            // temperatures passed in.
            return ts_mat_functions.f_sattdru(theta);

        }

        public static Dim Dichte_trL(Dim p_ges, Dim theta, double x)
        {

            Dim p_Dsätt = to_tw_dim.p_Dsätt(theta);
            // Despite its name, p_D is the dimensionless relative humidity, the same expression
            // Rel_Feuchte returns. Multiplied by p_Dsätt it gives the vapour partial pressure
            // x·p_ges/(0.622 + x); for x = 0.01 and p_ges = 101325 Pa that is about 1603 Pa.
            Dim p_D = x * p_ges / ((R_L / R_D + x) * p_Dsätt);
            // Dry-air share of the pressure, about 99722 Pa in that example; the density is taken
            // from this part only.
            Dim p_L = p_ges - p_D * p_Dsätt;
            // Ideal-gas law with R_L, with the temperature measured from kelvin_0.
            return p_L / (R_L * (theta - Dim_tools.kelvin_0));

        }

        public static Dim Dichte_feuL(Dim p_ges, Dim theta, double x)
        {
            // Passes the relative humidity from Rel_Feuchte, not x, as the third argument.
            return ts_mat_functions.f_luft_dichte(theta, p_ges, Rel_Feuchte(p_ges, theta, (Dim)x));
        }

        public static double Abs_Feuchte(Dim p_ges, Dim theta, double phi)
        {
            // Each caller in this class passes phi = 1, so the result is the saturation humidity
            // at theta, stripped to a plain double.
            return Dim_tools.dim2r(ts_mat_functions.f_absfeuchte(theta, p_ges, phi));
        }


        public static double Rel_Feuchte(Dim p_ges, Dim theta, Dim x)
        {

            Dim p_Dsätt = to_tw_dim.p_Dsätt(theta);

            // phi = x·p_ges / ((0.622 + x)·p_Dsätt). With the 1603 Pa vapour pressure from the
            // Dichte_trL example and a p_Dsätt of 3206 Pa, phi is 0.5. Values above 1 mean
            // supersaturation, which Berechne_Wärmeströme_Luft corrects.
            return Dim_tools.dim2r((Dim)x * p_ges / ((R_L / R_D + x) * p_Dsätt));

        }

        public static Dim Enthalpie(Dim theta, Dim x)
        {

            // Sensible heat of the air plus x times evaporation and vapour heat, both counted from
            // celsius_0. At 20 °C and x = 0.01: 1.007·20 + 0.01·(2501 + 1.86·20) ≈ 20.14 + 25.38 =
            // 45.52 kJ/kg.
            return c_pL * (theta - Dim_tools.celsius_0) + x * (r_0 + c_pD * (theta - Dim_tools.celsius_0));

        }


        public static Dim dyn_Viskosität_L(Dim theta)
        {

            // Always evaluated at standard pressure and zero humidity, whatever the actual air
            // state.
            Dim eta_L = ts_mat_functions.f_luft_dynvis(theta, ts_tools.standard_druck, 0);

            return eta_L;

        }

        public static Dim kin_Viskosität_L(Dim theta)
        {
            // Reference density of 1.2930 kg/m³ at celsius_0, scaled by the temperature ratio
            // measured from kelvin_0. It ignores pressure and humidity, and halves at twice the
            // absolute temperature.
            Dim rho_L = 1.2930 * kg / m3 * (Dim_tools.celsius_0 - Dim_tools.kelvin_0) / (theta - Dim_tools.kelvin_0);

            // Kinematic viscosity is the dynamic viscosity divided by that density.
            return to_tw_dim.dyn_Viskosität_L(theta) / rho_L;
        }

        public static double Prandtlzahl_L(Dim theta)
        {

            // Uses the constant c_pL, so only viscosity and conductivity vary with theta.
            return Dim_tools.dim2r(to_tw_dim.dyn_Viskosität_L(theta) * to_tw_dim.c_pL / to_tw_dim.Wärmeleitfähigkeit_L(theta));

        }

        public static Dim Wärmeleitfähigkeit_L(Dim theta)
        {

            Dim lambda_L = ts_mat_functions.f_luft_wleitf(theta, ts_tools.standard_druck, 0);

            return lambda_L;

        }

        public static Dim Taupunkttemperatur_L(Dim p_D)
        {

            Dim theta_TPLu = ts_mat_functions.f_taupunkt(p_D);

            return theta_TPLu;

        }

    /// <summary>
    /// Bisection for a saturated outlet temperature t2 at which the enthalpy slope from the inlet
    /// state (t1, x1) to saturation at t2 equals dh_nach_dt. The bracket starts between (Dim)0 and
    /// t1, and the first guess is the mean of t1 and t2_0. A slope that is too large moves deltamax
    /// down, otherwise deltamin moves up. The search stops once the slope is within 1e-4 of the
    /// target.
    /// </summary>
    public static Dim t2_L_Korrektur_alt(Dim p_ges, Dim dh_nach_dt, Dim dx_nach_dt, Dim t1, Dim x1, Dim t2_0)
        {

            Dim t2_1 = t2_0;

            Dim t2_2, x2, h2i, deltat, deltamin, deltamax, h2soll;

            // Target enthalpy is the inlet enthalpy, the same sum Enthalpie(t1, x1) gives.
            h2soll = c_pL * (t1 - Dim_tools.celsius_0) + x1 * (r_0 + c_pD * (t1 - Dim_tools.celsius_0));

            deltamin = t1;
            deltamax = (Dim)0;

            t2_1 = ts_tools.mean(t1, t2_0);

            do
            {
                t2_2 = t2_1;
                // The trial outlet humidity is forced onto saturation at the trial temperature.
                x2 = Abs_Feuchte(p_ges, t2_2, 1);
                h2i = c_pL * (t2_1 - Dim_tools.celsius_0) + x2 * (r_0 + c_pD * (t2_1 - Dim_tools.celsius_0));

                deltat = (h2soll - h2i) / (t1 - t2_1);

                if (deltat > dh_nach_dt)
                {
                    deltamax = t2_1;
                    t2_1 = ts_tools.mean(deltamax, deltamin);
                }
                else if (deltat < dh_nach_dt)
                {
                    deltamin = t2_1;
                    t2_1 = ts_tools.mean(deltamax, deltamin);

                }
            } while ((Dim_tools.abs(deltat - dh_nach_dt) >= 0.0001));

            return t2_1;
        }

        /// <summary>
        /// Finds the temperature on the saturation line whose enthalpy equals the inlet enthalpy
        /// minus Q_dot/m_dot_L. Berechne_Wärmeströme_Luft calls it when a segment outlet would
        /// exceed full humidity, so the segment keeps its heat flow but ends saturated.
        /// </summary>
        public static Dim t2_L_Korrektur(Dim Q_dot, Dim m_dot_L, Dim p_ges, Dim t1, Dim x1)
        {

            Dim t2, x2, h2_1, h2_2, delta_t, deltah;

            h2_2 = c_pL * (t1 - Dim_tools.celsius_0) + x1 * (r_0 + c_pD * (t1 - Dim_tools.celsius_0));

            // deltah is the target outlet enthalpy, not a difference: an inlet of 45.52 kJ/kg and
            // Q_dot/m_dot_L = 10 kJ/kg give 35.52 kJ/kg.
            deltah = h2_2 - Q_dot / m_dot_L;

            t2 = t1;

            // Steps start 2 K below t1, and every overshoot reverses and halves the step. A first
            // miss goes to t1 − 2 K, then back up by 1 K, then down by 0.5 K.
            delta_t = 2 * K; // K
            int count = 0;
            bool counter;
            do
            {

                t2 = t2 - delta_t;

                x2 = Abs_Feuchte(p_ges, t2, 1);
                h2_1 = c_pL * (t2 - Dim_tools.celsius_0) + x2 * (r_0 + c_pD * (t2 - Dim_tools.celsius_0));

                // The sign tests turn the step only when the trial enthalpy has crossed the target
                // in the current direction of travel.
                if ((h2_1 < deltah && delta_t > 0 * K) || (h2_1 > deltah && delta_t < 0 * K))
                    delta_t = delta_t * -0.5;
                count = count + 1;
                // The expression equals h2_1 − deltah. The search stops at an error below 1e-11
                // J/kg or after 1000 trials; in the latter case the last trial temperature is
                // returned as is.
                counter = Dim_tools.abs(h2_1 - h2_2 + Q_dot / m_dot_L) >= 0.00000000001 * J / kg && count < 1000;
            } while (counter);

            return t2;
        }

        /// <summary>
        /// Requires Berechne_WT_Geometriedaten to have run and RR[1].t_L1 and RR[1].rho_L1 to be
        /// set, since the air properties come from the first segment's inlet. The call also stores
        /// delta_pL and the air Re, Nu and Pr through Nusseltzahl_L.
        /// </summary>
        public static Dim Wärmeübergangskoeffizient_Luft(WT_Daten WT)
        {

            Dim Nu_L = Nusseltzahl_L(WT);

            Dim lambda_L = to_tw_dim.Wärmeleitfähigkeit_L(WT.RR[1].t_L1);

            // α = λ·Nu / d_ae, one value for the whole exchanger before any humidity factor is
            // applied.
            Dim alpha_L_WTubes = lambda_L * Nu_L / WT.d_ae;

            return alpha_L_WTubes;

        }

        public static Dim Nusseltzahl_L(WT_Daten WT)
        {

            // Mean air velocity in the free cross-section b·h·psi, using the inlet density of
            // segment 1.
            Dim wm_L = WT.m_dot_L_ges / WT.RR[1].rho_L1 / (WT.b * WT.h * WT.psi);

            double Re_L_WTubes = Dim_tools.dim2r(wm_L * WT.d_ae / to_tw_dim.kin_Viskosität_L(WT.RR[1].t_L1));

            double Pr_L_Wtubes = to_tw_dim.Prandtlzahl_L(WT.RR[1].t_L1);

            // Nu = 0.31·Re^0.625·Pr^(1/3)·(d_ae/s_l)^(1/3).
            double Nu_L_WTubes = Dim_tools.dim2r(0.31 * ts_tools.pow(Re_L_WTubes, (double)0.625) * ts_tools.root3(Pr_L_Wtubes) * Dim_tools.root3(WT.d_ae / WT.s_l));

            // Per-row friction factor from the same Re and d_ae/s_l.
            double zeta_L_WTubes = 10.4 / ts_tools.root3(Re_L_WTubes) * ts_tools.pow(Dim_tools.dim2r(WT.d_ae / WT.s_l), (double)0.6);

            Dim den_delta_pL = 0 * Pa;

            // Adds one identical term per gap between rows, n_l − 1 in all, so a single row gives
            // zero pressure loss. Every term uses the inlet density of segment 1.
            for (int i = 1; i <= WT.n_l - 1; i++)
            {
                Dim rho_L = WT.RR[1].rho_L1;
                den_delta_pL = den_delta_pL + zeta_L_WTubes * (WT.s_l / WT.d_ae) * (rho_L * Dim_tools.pow2(wm_L) / 2);

            }

            WT.delta_pL = den_delta_pL;

            // Inline rows get two thirds of the staggered Nusselt number. This comes after the
            // pressure loss, so delta_pL is not scaled.
            if (WT.Rohranordnung_fluchtend)
                Nu_L_WTubes = 2.0 / 3.0 * Nu_L_WTubes;

            WT.Re_L = Re_L_WTubes;
            WT.Nu_L = Nu_L_WTubes;
            WT.Pr_L = Pr_L_Wtubes;

            return Nu_L_WTubes;

        }

        /// <summary>
        /// Returns the fin efficiency tanh(β)/β for a given outer coefficient alpha_R, with the
        /// rectangular fin cell replaced by an equivalent fin height L. Berechne_Wärmeströme_Luft
        /// calls it repeatedly with humid-air coefficients, so eta_R follows condensation.
        /// </summary>
        public static double Rippenwirkungsgrad(WT_Daten WT, Dim alpha_R)
        {

            double xi;

            // Inline layouts and single rows take the smaller pitch as the base and the ratio of
            // the larger to the smaller pitch. Staggered rows use s_q and the diagonal pitch s_s.
            if (WT.Rohranordnung_fluchtend || WT.n_l == 1)
            {
                if (WT.s_l > WT.s_q)
                    xi = Dim_tools.dim2r(1.28 * WT.s_q / WT.d_a * Dim_tools.root2(WT.s_l / WT.s_q - 0.2));
                else
                    xi = Dim_tools.dim2r(1.28 * WT.s_l / WT.d_a * Dim_tools.root2(WT.s_q / WT.s_l - 0.2));
            }
            else
                xi = Dim_tools.dim2r(1.27 * WT.s_q / WT.d_a * Dim_tools.root2(WT.s_s / WT.s_q - 0.3));

            // Inline example with s_q = s_l = 25 mm and d_a = 10 mm: xi = 1.28·2.5·√0.8 ≈ 2.862,
            // and L = 5 mm·1.862·(1 + 0.35·ln 2.862) ≈ 12.7 mm.
            Dim L = WT.d_a / 2 * (xi - 1) * (1 + 0.35 * ts_tools.ln(xi));

            // β = L·√(2·alpha_R / (delta_R·lambda_R)); a larger coefficient or a thinner fin
            // raises β and lowers the efficiency.
            double beta = Dim_tools.dim2r(Dim_tools.root2(2 * alpha_R / (WT.delta_R * WT.lambda_R)) * L);

            return ts_tools.tanh(beta) / beta;

        }

        /// <summary>
        /// The coolant mass flow splits across Kreise_K parallel circuits. Its magnitude is used,
        /// so a negative m_dot_K_ges gives the same Reynolds number. Properties are taken at
        /// theta_Km, which Berechne_Wärmeströme_Luft passes as the segment's mean coolant
        /// temperature.
        /// </summary>
        public static Dim Wärmeübergangskoeffizient_Kühlmittel(WT_Daten WT, string Kühlmittel_Typ, double Konz, Dim theta_Km)
        {

            Dim rho_WT = Dichte_K(Kühlmittel_Typ, Konz, theta_Km);

            Dim nu_WT = kinViskosität_K(Kühlmittel_Typ, Konz, theta_Km);

            Dim lambda_WT = Wärmeleitfähigkeit_K(Kühlmittel_Typ, Konz, theta_Km);

            // Re = 4·|ṁ| / (π·d_i·Kreise_K·ν·ρ).
            double Re_WT = Dim_tools.dim2r(4 * Dim_tools.abs(WT.m_dot_K_ges) / (Math.PI * WT.d_i * WT.Kreise_K * nu_WT * rho_WT));

            double Pr_WT = to_tw_dim.Prandlzahl_K(Kühlmittel_Typ, Konz, theta_Km);

            double Nu_WT = to_tw_dim.Nusseltzahl_K(WT, Re_WT, Pr_WT);

            Dim alpha_WT = lambda_WT * Nu_WT / WT.d_i;

            return alpha_WT;

        }

        /// <summary>
        /// Chooses the tube-side Nusselt number from Re and Pr and stores Re, Nu and Pr on WT as a
        /// side effect. b acts as the tube length in the ratio d_i/b.
        /// </summary>
        public static double Nusseltzahl_K(WT_Daten WT, double Re, double Pr)
        {

            // Turbulent form, computed first and kept for Re ≥ 2300; at Re = 2300 the bracket
            // Re^0.87 − 280 is about 560.
            double Nu_WT = 0.012 * (ts_tools.pow(Re, 0.87) - 280) * ts_tools.pow(Pr, 0.4) * (1 + ts_tools.pow(Dim_tools.dim2r(WT.d_i / WT.b), 2.0 / 3.0));

            // Laminar branch. For Re = 1000, Pr = 7 and d_i/b = 0.01, the product is 70 and its
            // cube root 4.12, giving Nu ≈ ∛(49.0 + 0.34 + 211) ≈ 6.39.
            if (Re < 2300)
                Nu_WT = ts_tools.root3(ts_tools.pow3(3.66) + ts_tools.pow3(0.7) + ts_tools.pow3(1.615 * ts_tools.root3(Re * Pr * Dim_tools.dim2r(WT.d_i / WT.b)) - 0.7));

            WT.Re_M = Re;
            WT.Nu_M = Nu_WT;
            WT.Pr_M = Pr;

            return Nu_WT;

        }

        public static Dim Dichte_K(string Kühlmittel_Typ, double Konz, Dim theta)
        {

            // Looks the medium up by name on every call, so Prandlzahl_K does four lookups per
            // call.
            to_medium myMed = ts_wt_main.get_med(Kühlmittel_Typ);

            return myMed.f_dichte_fl(theta, Konz);

        }

        public static Dim Wärmekapazität_K(string Kühlmittel_Typ, double Konz, Dim theta)
        {

            to_medium myMed = ts_wt_main.get_med(Kühlmittel_Typ);

            return myMed.f_wkap_fl(theta, Konz);

        }

        /// <summary>
        /// Konz is a Dim here while the sibling methods take a double; callers pass their double
        /// concentration straight through.
        /// </summary>
        public static Dim Wärmeleitfähigkeit_K(string Kühlmittel_Typ, Dim Konz, Dim theta)
        {

            to_medium myMed = ts_wt_main.get_med(Kühlmittel_Typ);

            return myMed.f_wleitf_fl(theta, Konz);

        }

        public static Dim kinViskosität_K(string Kühlmittel_Typ, double Konz, Dim theta)
        {

            to_medium myMed = ts_wt_main.get_med(Kühlmittel_Typ);

            return myMed.f_kinvis_fl(theta, Konz);

        }

        public static double Prandlzahl_K(string Kühlmittel_Typ, double Konz, Dim theta)
        {

            Dim rho_WT = Dichte_K(Kühlmittel_Typ, Konz, theta);

            Dim c_WT = Wärmekapazität_K(Kühlmittel_Typ, Konz, theta);

            Dim nu_WT = kinViskosität_K(Kühlmittel_Typ, Konz, theta);

            Dim lambda_WT = Wärmeleitfähigkeit_K(Kühlmittel_Typ, Konz, theta);

            // Pr = ν·ρ·c / λ, with the dynamic viscosity rebuilt from kinematic viscosity times
            // density.
            return Dim_tools.dim2r(nu_WT * rho_WT * c_WT / lambda_WT);

        }





        /// <summary>
        /// WT_Nachrechnung reads p_ges, theta_LE, x_LE, m_dot_L, V_dot_K, theta_KE, Kühlmittel_Typ
        /// and Konz from this object, so those must be filled in before the call.
        /// </summary>
        public Randbedingungen Einlesen_NachrechnungsRB()
        {

            Randbedingungen RB = new Randbedingungen();
            return RB;
        }

        // Hauptfunktion zur Berechnung der WT in der Nachrechnung
        public static WT_Daten WT_Nachrechnung(WT_Daten WT, Randbedingungen RB, int Segment_Faktor, Boolean zeige_Fortschritt = false)
        {

            // Rating loop. With coolant inlet temperature and flow fixed, it searches for the
            // coolant outlet temperature theta_KA at which the coolant duty Q_dot_K matches the
            // air-side total Q_dot_ges. Phase 1 sets theta_KA from the energy balance until the
            // coolant side outruns the air side. Phases 2 and 3 halve towards theta_LE and
            // theta_KE until each side of the balance has a bracketing temperature, and phase 4
            // narrows that bracket by linear interpolation. RB.theta_KA and WT are overwritten
            // along the way.
            Dim Q_dot_WT_ges_alt;
            Dim Q_dot_WT_Zähler;
            int Anz_Segmente;
            bool delta_positiv;
            int Init_Methode, counter;

            Dim theta_u_Grenz, theta_o_Grenz, Q_dot_WT_ges_u, Q_dot_WT_ges_o;

            // Progress record; INIT_Fortschritt_Gesamt climbs in thirds (0, 1/3, 2/3, 1) as the
            // phases advance.
            Fortschrittsdaten o = new Fortschrittsdaten();

            WT = to_tw_dim.Berechne_WT_Geometriedaten(WT);

            // Each tube row is split into Segment_Faktor segments; segment 1 sits at the air
            // inlet.
            Anz_Segmente = WT.n_l * Segment_Faktor;
            // A fresh dictionary for each call. The code relies on indexing it to create missing
            // entries, as RR[1] is written straight away.
            WT.RR = new to_autocreate_sorted_dict<int, Rohrreihendaten>();

            // Randbedingungen übernehmen

            WT.RR[1].t_L1 = RB.theta_LE;

            WT.RR[1].x_L1 = RB.x_LE;

            // Only segment 1 gets an inlet density here; Nusseltzahl_L reads it for velocity and
            // pressure loss.
            WT.RR[1].rho_L1 = to_tw_dim.Dichte_trL(RB.p_ges, WT.RR[1].t_L1, WT.RR[1].x_L1);

            WT.m_dot_L_ges = RB.m_dot_L;

            // Luftseitigen Wärmeübergang berechnen

            WT.alpha_a = to_tw_dim.Wärmeübergangskoeffizient_Luft(WT);

            // Nachrechnung

            RB.theta_KA = RB.theta_LE;
            // The starting guess for the coolant outlet is the air inlet temperature, raised to
            // celsius_0 when the air enters below it.
            if (RB.theta_LE < Dim_tools.celsius_0)
                RB.theta_KA = Dim_tools.celsius_0;  //0°C ist der Schichtpunkt

            // The coolant mass flow is fixed for the whole run from the volume flow and the
            // density at the coolant inlet temperature.
            WT.m_dot_K_ges = RB.V_dot_K * Dichte_K(RB.Kühlmittel_Typ, RB.Konz, RB.theta_KE);

            Dim cp_K = Wärmekapazität_K(RB.Kühlmittel_Typ, RB.Konz, ts_tools.mean(RB.theta_KE, RB.theta_KA));

            // Coolant duty for the starting guess; it is recomputed at the end of every pass.
            WT.Q_dot_K = WT.m_dot_K_ges * cp_K * (RB.theta_KA - RB.theta_KE);

            // Spreads the coolant temperature linearly over the segments. In counterflow the
            // coolant leaves at segment 1 and enters at the last; in parallel flow it is the
            // reverse. Example with 4 segments, theta_KE = 6 °C and theta_KA = 12 °C: in
            // counterflow segment 1 gets t_K1 = 10.5 °C and t_K2 = 12 °C, and segment 4 gets 6 and
            // 7.5 °C. Parallel flow gives segment 1 6 and 7.5 °C.
            for (int segment = 1; segment <= Anz_Segmente; segment++)
            {
                to_tw_dim.Rohrreihendaten RRD = WT.RR[segment];

                if (WT.Gegenstrom)
                {
                    RRD.t_K2 = RB.theta_KA - (double)(segment - 1) / (double)Anz_Segmente * (RB.theta_KA - RB.theta_KE);
                    RRD.t_K1 = RB.theta_KA - (double)segment / (double)Anz_Segmente * (RB.theta_KA - RB.theta_KE);
                }
                else
                {
                    RRD.t_K2 = RB.theta_KE + (double)segment / (double)Anz_Segmente * (RB.theta_KA - RB.theta_KE);
                    RRD.t_K1 = RB.theta_KE + (double)(segment - 1) / (double)Anz_Segmente * (RB.theta_KA - RB.theta_KE);
                }
            }

            // True when the coolant enters colder than the air, so the air is cooled and both
            // Q_dot_ges and Q_dot_K are positive; the phase tests flip their comparisons on this
            // flag.
            if (RB.theta_KE < RB.theta_LE)
                delta_positiv = true;
            else
                delta_positiv = false;

            o.INIT_Fortschritt = 0.3333333333333333 * kW;
            o.Berechnungs_Fortschritt = 1 * kW;
            o.Berechnungsfortschritt_Bezug = 1 * kW;
            Init_Methode = 1;
            counter = 0;
            Q_dot_WT_ges_u = 0 * kW;
            // Bracket temperatures and residuals start at celsius_0 and zero and only become
            // meaningful once phases 2 and 3 record them.
            theta_u_Grenz = Dim_tools.celsius_0;
            theta_o_Grenz = Dim_tools.celsius_0;
            Q_dot_WT_ges_o = 0 * kW;

            int Iterationen = 0;
            // Holds the previous phase-1 outlet temperature so that an exactly repeated value can
            // be detected.
            Dim zw_arg = Dim_tools.celsius_0;

            WT.Q_dot_ges = 0 * kW;
            do
            {

                // Keeps the previous air-side total; phases 2 to 4 act only once this total has
                // settled between passes.
                Q_dot_WT_ges_alt = WT.Q_dot_ges;

                // Air-side march with the current coolant temperatures; it fills Q_dot_ges and
                // each segment's Q_dot.
                WT = Berechne_Wärmeströme_Luft(WT, Anz_Segmente, RB.p_ges, RB.Kühlmittel_Typ, RB.Konz);

                if (WT.Fehler)
                    break;

                cp_K = Wärmekapazität_K(RB.Kühlmittel_Typ, RB.Konz, ts_tools.mean(RB.theta_KE, RB.theta_KA));

                // Positive when the air side moves more heat than the coolant side at the current
                // theta_KA, compared as magnitudes.
                Q_dot_WT_Zähler = Dim_tools.abs(WT.Q_dot_ges) - Dim_tools.abs(WT.Q_dot_K);

                switch (Init_Methode)
                {
                    case 1:
                        // Phase 1: the outlet temperature that would carry the current air-side
                        // heat, theta_KE + Q/(ṁ·cp).
                        RB.theta_KA = RB.theta_KE + WT.Q_dot_ges / WT.m_dot_K_ges / cp_K;

                        // An exact repeat of the last phase-1 outlet value ends the run with
                        // te_wt_calc(1).
                        if (RB.theta_KA == zw_arg)
                            throw new te_wt_calc(1);
                        zw_arg = RB.theta_KA;

                        // When cooling, the guess is reset to theta_LE, so phase 1 holds the
                        // coolant outlet at the air inlet temperature and the computed value
                        // serves only the repeat check.
                        if (delta_positiv)
                            RB.theta_KA = RB.theta_LE;

                        // Also ends with te_wt_calc(1) when the coolant duty lies beyond the heat
                        // flow of the segment where the coolant enters (the last in counterflow,
                        // the first in parallel flow) and the air-side total did not change this
                        // pass.
                        if (WT.Gegenstrom)
                        {
                            if ((delta_positiv && WT.Q_dot_K < WT.RR[Anz_Segmente].Q_dot || !delta_positiv && WT.Q_dot_K > WT.RR[Anz_Segmente].Q_dot) && (Q_dot_WT_ges_alt == WT.Q_dot_ges))
                                throw new te_wt_calc(1);
                        }
                        else
                        {
                            if ((delta_positiv && WT.Q_dot_K < WT.RR[1].Q_dot || !delta_positiv && WT.Q_dot_K > WT.RR[1].Q_dot) && (Q_dot_WT_ges_alt == WT.Q_dot_ges))
                                throw new te_wt_calc(1);
                        }

                        // Once the coolant side outruns the air side, phase 2 starts.
                        if ((delta_positiv && Q_dot_WT_Zähler < 0 * kW || !delta_positiv && Q_dot_WT_Zähler > 0 * kW) && Init_Methode == 1)
                        {
                            Init_Methode = 2;
                            o.INIT_Fortschritt_Gesamt = 0.3333333333333333;
                        }

                        // The largest residual seen so far becomes the progress reference; later
                        // residuals report the share already closed within the first third.
                        if (o.INIT_Fortschritt_Bezug < Dim_tools.abs(Q_dot_WT_Zähler) && Init_Methode == 1)
                        {
                            o.INIT_Fortschritt_Bezug = Dim_tools.abs(Q_dot_WT_Zähler);
                            o.INIT_Fortschritt_Gesamt = 0;
                            o.INIT_Zusatztext = "Initialisierung - suche untere Grenztemperatur...";
                        }
                        else
                            if (Init_Methode == 1)
                        {
                            o.INIT_Fortschritt = Dim_tools.abs(Q_dot_WT_Zähler);
                            o.INIT_Fortschritt_Gesamt = (1 - Dim_tools.dim2r(Q_dot_WT_Zähler / o.INIT_Fortschritt_Bezug)) / 3;

                        }
                        break;

                    case 2:
                        // Phase 2 acts only after Q_dot_ges has settled: a change below 3e-6 kW
                        // after more than 5 passes, or below 1 kW after more than 500. Phases 3
                        // and 4 use the same gate, and counter restarts each time it opens.
                        if ((Dim_tools.abs(WT.Q_dot_ges - Q_dot_WT_ges_alt) < (0.000003) * kW && counter > 5) || Dim_tools.abs(WT.Q_dot_ges - Q_dot_WT_ges_alt) < 1 * kW && counter > 500)
                        {
                            Q_dot_WT_Zähler = Dim_tools.abs(WT.Q_dot_ges) - Dim_tools.abs(WT.Q_dot_K);
                            counter = 0;

                            // If the coolant side now exceeds the air side, this theta_KA becomes
                            // the lower bracket with its residual and phase 3 starts. Otherwise
                            // theta_KA moves halfway towards theta_LE.
                            if ((delta_positiv && (WT.Q_dot_ges - WT.Q_dot_K) < 0 * kW) || (!delta_positiv && (WT.Q_dot_ges - WT.Q_dot_K) > 0 * kW))
                            {
                                theta_u_Grenz = RB.theta_KA;
                                Q_dot_WT_ges_u = (WT.Q_dot_ges - WT.Q_dot_K);
                                Init_Methode = 3;
                                o.INIT_Fortschritt_Gesamt = 0.66666666666666666666666666666667;
                                o.INIT_Fortschritt_Bezug = 0 * kW;
                            }
                            else
                                RB.theta_KA = (ts_tools.mean(RB.theta_KA, RB.theta_LE));

                            if (o.INIT_Fortschritt_Bezug < Dim_tools.abs(Q_dot_WT_Zähler) && Init_Methode == 2)
                            {
                                o.INIT_Fortschritt_Bezug = Dim_tools.abs(Q_dot_WT_Zähler);
                                o.INIT_Fortschritt_Gesamt = 0.3333333333333333;
                            }
                            else
                                if (Init_Methode == 2)
                            {
                                o.INIT_Fortschritt = Dim_tools.abs(Q_dot_WT_Zähler);
                                o.INIT_Fortschritt_Gesamt = 0.3333333333333333 + (1 - Dim_tools.dim2r(Q_dot_WT_Zähler / o.INIT_Fortschritt_Bezug)) / 3;
                            }
                        }
                        break;

                    case 3:
                        // Mirrors phase 2 from the other side, halving towards theta_KE until the
                        // air side exceeds the coolant side.
                        if ((Dim_tools.abs(WT.Q_dot_ges - Q_dot_WT_ges_alt) < (0.000003) * kW && counter > 5) || Dim_tools.abs(WT.Q_dot_ges - Q_dot_WT_ges_alt) < 1 * kW && counter > 500)
                        {

                            counter = 0;

                            // This theta_KA becomes the upper bracket, and phase 4 starts from the
                            // interpolated zero between the two brackets.
                            if ((delta_positiv && (WT.Q_dot_ges - WT.Q_dot_K) > 0 * kW) || (!delta_positiv && (WT.Q_dot_ges - WT.Q_dot_K) < 0 * kW))
                            {
                                theta_o_Grenz = RB.theta_KA;
                                Q_dot_WT_ges_o = WT.Q_dot_ges - WT.Q_dot_K;
                                Init_Methode = 4;
                                o.INIT_Fortschritt_Gesamt = 1;
                                o.Berechnungsfortschritt_Bezug = Dim_tools.abs(Q_dot_WT_ges_u - Q_dot_WT_ges_o);
                                o.Berechnungs_Fortschritt = Dim_tools.abs(Q_dot_WT_ges_u - Q_dot_WT_ges_o);
                                // Linear interpolation in kelvin for the zero of the residual:
                                // (T_u·Q_o − T_o·Q_u)/(Q_o − Q_u). With T_u = 280 K, Q_u = −2 kW,
                                // T_o = 290 K and Q_o = 3 kW it gives (840 + 580)/5 = 284 K.
                                RB.theta_KA = Dim_tools.kelvin(Dim_tools.dim2r(((Dim_tools.as_kelvin(theta_u_Grenz) * Q_dot_WT_ges_o) - (Dim_tools.as_kelvin(theta_o_Grenz) * Q_dot_WT_ges_u)) / (Q_dot_WT_ges_o - Q_dot_WT_ges_u)));
                            }
                            else
                                RB.theta_KA = ts_tools.mean(RB.theta_KA, RB.theta_KE);

                            if (o.INIT_Fortschritt_Bezug < Dim_tools.abs(Q_dot_WT_Zähler) && Init_Methode == 3)
                            {
                                o.INIT_Fortschritt_Bezug = Dim_tools.abs(Q_dot_WT_Zähler);
                                o.INIT_Fortschritt_Gesamt = 0.66666666666666666666666666666667;
                                o.INIT_Zusatztext = "Initialisierung - suche obere Grenztemperatur...";
                            }
                            else
                                if (Init_Methode == 3)
                            {
                                o.INIT_Fortschritt = Dim_tools.abs(Q_dot_WT_Zähler);
                                o.INIT_Fortschritt_Gesamt = 0.666666666666666666666666666666 + (1 - Dim_tools.dim2r(o.INIT_Fortschritt / (o.INIT_Fortschritt_Bezug))) / 3;
                            }
                        }
                        break;

                    case 4:
                        // Phase 4: after settling, the sign of the magnitude difference picks
                        // which bracket the current theta_KA replaces, and a new interpolation
                        // follows.
                        if ((Dim_tools.abs(WT.Q_dot_ges - Q_dot_WT_ges_alt) < (0.000003) * kW && counter > 5) || Dim_tools.abs(WT.Q_dot_ges - Q_dot_WT_ges_alt) < 1 * kW && counter > 500)
                        {
                            counter = 0;
                            Q_dot_WT_Zähler = Dim_tools.abs(WT.Q_dot_ges) - Dim_tools.abs(WT.Q_dot_K);

                            if (Q_dot_WT_Zähler < 0 * kW)
                            {

                                // If a bracket would be replaced by the same temperature, the
                                // search is stuck and te_wt_calc(2) ends it.
                                if (theta_u_Grenz == RB.theta_KA)
                                    throw new te_wt_calc(2);

                                theta_u_Grenz = RB.theta_KA;
                                Q_dot_WT_ges_u = WT.Q_dot_ges - WT.Q_dot_K;
                            }
                            else
                            {
                                if (theta_o_Grenz == RB.theta_KA)
                                    throw new te_wt_calc(2);

                                theta_o_Grenz = RB.theta_KA;
                                Q_dot_WT_ges_o = WT.Q_dot_ges - WT.Q_dot_K;
                            }

                            o.Berechnungs_Fortschritt = Dim_tools.abs(Q_dot_WT_ges_u - Q_dot_WT_ges_o);
                            RB.theta_KA = Dim_tools.kelvin(Dim_tools.dim2r(((Dim_tools.as_kelvin(theta_u_Grenz) * Q_dot_WT_ges_o) - (Dim_tools.as_kelvin(theta_o_Grenz) * Q_dot_WT_ges_u)) / (Q_dot_WT_ges_o - Q_dot_WT_ges_u)));
                        }
                        break;
                }

                // Keeps the outlet guess within the air temperatures. In counterflow it may not
                // pass the air inlet temperature in the direction of the heat flow; in parallel
                // flow it may not rise above the air leaving the last segment. The result goes to
                // the segment where the coolant leaves.
                if (WT.Gegenstrom)
                {
                    if ((RB.theta_KA > RB.theta_LE && WT.Q_dot_ges >= 0 * kW) || (RB.theta_KA < RB.theta_LE && WT.Q_dot_ges <= 0 * kW))
                    {
                        RB.theta_KA = RB.theta_LE;
                    }
                    WT.RR[1].t_K2 = RB.theta_KA;

                }
                else
                {
                    if (RB.theta_KA > WT.RR[Anz_Segmente].t_L2 && WT.Q_dot_ges >= 0 * kW)
                    {
                        RB.theta_KA = WT.RR[Anz_Segmente].t_L2;
                    }
                    WT.RR[Anz_Segmente].t_K2 = RB.theta_KA;

                }

                // cp_K was taken at the mean of theta_KE and the theta_KA from before this pass's
                // update.
                WT.Q_dot_K = WT.m_dot_K_ges * cp_K * (RB.theta_KA - RB.theta_KE);

                // Redistributes the segment coolant temperatures by each segment's Q_dot over
                // Q_dot_K, zeroing tiny segment flows first.
                WT = aktualisiere_Kühlmitteltemperaturen(WT, Anz_Segmente, RB.theta_KE, RB.theta_KA, WT.Q_dot_K, true);

                counter++;
                // Iterationen is never reset. The loop ends in phase 4 once the duties agree
                // within 0.004 kW, or after 2000 passes once they agree within 0.01 kW in any
                // phase.
                Iterationen++;

                // Set from outside to abort; checked once per pass.
                if (Abbruch_flag)
                    throw new te_wt_calc(0);

            } while ((Dim_tools.abs(WT.Q_dot_ges - WT.Q_dot_K) >= (Dim)0.004 * kW || Init_Methode != 4) && (Dim_tools.abs(WT.Q_dot_ges - WT.Q_dot_K) >= 0.01 * kW || Iterationen <= 2000));

            return WT;
        }

        /// <summary>
        /// Besides the rating inputs, WT_Auslegung reads theta_LA, x_LA and theta_KA from this
        /// object as fixed targets.
        /// </summary>
        Randbedingungen Einlesen_AuslegungsRB()
        {

            Randbedingungen RB = new Randbedingungen();

            return RB;

        }

        /// <summary>
        /// Design loop. With both coolant temperatures fixed, it adds tube rows one at a time from
        /// n_l = 1. For each row count it iterates the air side while solving the coolant mass flow
        /// from the heat balance, until the chosen mode's outlet target is reached. In no_loop mode
        /// the given n_l is computed once. The returned WT holds m_dot_K_ges, Q_dot_ges and the
        /// segment states of the last row count.
        /// </summary>
        public static WT_Daten WT_Auslegung(WT_Daten WT, Randbedingungen RB,
        int Segment_Faktor, tq_auslegung_mode mode)
        {
            int Anz_Segmente;
            Dim zw_arg01;

            int counter = 0;
            Dim Q_dot_WT_ges_alt;

            // Reset so the first pass in the looping modes has one row.
            if (mode != tq_auslegung_mode.no_loop)
                WT.n_l = 0;

            // Created once for all row counts, so entries left from a smaller row count serve as
            // starting values when rows are added.
            WT.RR = new to_autocreate_sorted_dict<int, Rohrreihendaten>();

            // Keeps the last coolant heat capacity for the final Q_dot_K after the loop.
            zw_arg01 = 0 * kJ / (kg * K);

            do
            {

                if (mode != tq_auslegung_mode.no_loop)
                    WT.n_l = WT.n_l + 1;

                Anz_Segmente = WT.n_l * Segment_Faktor;

                WT = Berechne_WT_Geometriedaten(WT);

                // Randbedingungen übernehmen

                WT.RR[1].t_L1 = RB.theta_LE;

                WT.RR[1].x_L1 = RB.x_LE;

                WT.RR[1].rho_L1 = Dichte_trL(RB.p_ges, WT.RR[1].t_L1, WT.RR[1].x_L1);

                WT.m_dot_L_ges = RB.m_dot_L;

                // Luftseitigen Wärmeübergang berechnen

                WT.alpha_a = Wärmeübergangskoeffizient_Luft(WT);

                // Abbruchbedingung Auslegung

                WT.Q_dot_K = RB.m_dot_L * (Enthalpie(RB.theta_LE, RB.x_LE) - Enthalpie(RB.theta_LA, RB.x_LA));

                // The same linear coolant temperature start as in WT_Nachrechnung, here between
                // the fixed theta_KE and theta_KA.
                for (int segment = 1; segment <= Anz_Segmente; segment++)
                {
                    to_tw_dim.Rohrreihendaten RRD = WT.RR[segment];

                    if (WT.Gegenstrom)
                    {
                        RRD.t_K2 = RB.theta_KA - (double)(segment - 1) / (double)Anz_Segmente * (RB.theta_KA - RB.theta_KE);
                        RRD.t_K1 = RB.theta_KA - (double)segment / (double)Anz_Segmente * (RB.theta_KA - RB.theta_KE);
                    }
                    else
                    {
                        RRD.t_K2 = RB.theta_KE + (double)segment / (double)Anz_Segmente * (RB.theta_KA - RB.theta_KE);
                        RRD.t_K1 = RB.theta_KE + (double)(segment - 1) / (double)Anz_Segmente * (RB.theta_KA - RB.theta_KE);
                    }
                }

                // Coolant flow and air-side total restart from zero for each row count; counter
                // gates the inner stop test.
                WT.m_dot_K_ges = 0 * (kg / s);
                counter = 0;
                WT.Q_dot_ges = 0 * kW;

                do
                {
                    Q_dot_WT_ges_alt = WT.Q_dot_ges;

                    WT = Berechne_Wärmeströme_Luft(WT, Anz_Segmente, RB.p_ges, RB.Kühlmittel_Typ, RB.Konz);

                    if (WT.Fehler)
                        break;

                    if (WT.Gegenstrom)
                    {
                        // The same outlet clamp as in WT_Nachrechnung. It can change RB.theta_KA,
                        // and the caller sees the changed value afterwards.
                        if ((RB.theta_KA > RB.theta_LE && WT.Q_dot_ges >= 0 * kW) || (RB.theta_KA < RB.theta_LE && WT.Q_dot_ges <= 0 * kW))
                        {
                            RB.theta_KA = RB.theta_LE;
                        }
                        WT.RR[1].t_K2 = RB.theta_KA;

                    }
                    else
                    {
                        if (RB.theta_KA > WT.RR[Anz_Segmente].t_L2 && WT.Q_dot_ges >= 0 * kW)
                        {
                            RB.theta_KA = WT.RR[Anz_Segmente].t_L2;
                        }
                        WT.RR[Anz_Segmente].t_K2 = RB.theta_KA;

                    }

                    zw_arg01 = Wärmekapazität_K(RB.Kühlmittel_Typ, RB.Konz, ts_tools.mean(RB.theta_KE, RB.theta_KA));

                    // The coolant mass flow that carries the air-side heat between theta_KE and
                    // theta_KA, so the coolant side matches the air side by construction in every
                    // pass.
                    WT.m_dot_K_ges = WT.Q_dot_ges / zw_arg01 / (RB.theta_KA - RB.theta_KE);

                    // Here the segment shares come from Q_dot_ges itself, and small flows are not
                    // zeroed.
                    WT = aktualisiere_Kühlmitteltemperaturen(WT, Anz_Segmente, RB.theta_KE, RB.theta_KA, WT.Q_dot_ges, false);

                    counter++;

                    if (Abbruch_flag)
                        throw new te_wt_calc(0);

                } while ((Dim_tools.abs(WT.Q_dot_ges - Q_dot_WT_ges_alt) >= (Dim)0.000003 * kW || counter <= 5) && (Dim_tools.abs(WT.Q_dot_ges - Q_dot_WT_ges_alt) >= 1 * kW || counter <= 500));

                // The row limit is checked before the stop test, so up to max_RR rows may meet the
                // target and the pass with max_RR + 1 rows throws. In no_loop mode a preset n_l
                // above max_RR throws after its single pass.
                if (WT.n_l > WT.max_RR)
                    throw new te_wt_calc(1, "Der gewünschte Luftaustrittszustand kann nicht erreicht werden! Die Berechnung wird abgebrochen!");

                // no_loop stops at once. temp stops when the last segment's outlet is at or below
                // theta_LA while cooling, or above it while heating; the XOR with Q_dot_ges < 0
                // flips the test. absfeu stops once the outlet humidity is at or below x_LA.
                if (mode == tq_auslegung_mode.no_loop || (mode == tq_auslegung_mode.temp && ((WT.RR[Anz_Segmente].t_L2 <= RB.theta_LA) ^ (WT.Q_dot_ges < 0 * kW))) || (mode == tq_auslegung_mode.absfeu && WT.RR[Anz_Segmente].x_L2 <= RB.x_LA))
                    break;
            } while (true);

            // Gives the air-side total of the last completed inner pass, since m_dot_K_ges was
            // derived from it with the same heat capacity and temperatures.
            WT.Q_dot_K = WT.m_dot_K_ges * zw_arg01 * (RB.theta_KA - RB.theta_KE);

            return WT;
        }


        /// <summary>
        /// Marches the air through the segments in order from RR[1], each segment taking the
        /// previous outlet as its inlet. For each segment, an outer loop estimates the wetted
        /// surface temperature xi_Dach and the mean air temperature t_Lm. An inner loop finds the
        /// fin temperature F0 that agrees with the fin efficiency under humid heat transfer. From
        /// these come the overall coefficient K, the outlet state and the segment heat flow Q_dot,
        /// positive when the air is cooled. t_K1 and t_K2 are read but not changed here.
        /// </summary>
        public static WT_Daten Berechne_Wärmeströme_Luft(WT_Daten WT, int Anz_Segmente, Dim p_ges, string Kühlmittel_Typ, double Konz)
        {
            bool Iter_t;
            Dim cp_F;
            double xiw, xiw_F0;
            Dim F0, xi_Dach;
            double xi_M2, xi, xi_M1M;
            double PHI_M2, PHI_M1M, PHI_M2M;
            Dim K02, K2;
            Dim dx_nach_dt, dh_nach_dt, alpha_i, alpha_as;
            Dim zw_arg, zw_arg3;
            Dim t_Lm_alt;

            // The local humid enhancement factor, not WT.psi.
            double psi = 1;
            Dim F;

            for (int segment = 1; segment <= Anz_Segmente; segment++)
            {
                to_tw_dim.Rohrreihendaten RRD = WT.RR[segment];

                Iter_t = true;

                // Holds the previous surface temperature estimate for damping.
                zw_arg = RRD.t_Km;

                // Bracket values restart at celsius_0 and zero for every segment.
                F0 = Dim_tools.celsius_0;
                K2 = Dim_tools.celsius_0;
                K02 = Dim_tools.celsius_0;
                xi_M2 = 0;
                PHI_M2 = 0;

                // Mean coolant temperature of the segment, used as the sink temperature for the
                // whole segment.
                RRD.t_Km = ts_tools.mean(RRD.t_K2, RRD.t_K1);

                int count = 0;


                do
                {

                    // The first pass takes the coolant mean as the surface temperature. Later
                    // passes split the air-to-coolant difference by the ratio K/alpha_as and
                    // average with the previous estimate to damp oscillation.
                    if (Iter_t)
                        xi_Dach = RRD.t_Km;
                    else
                    {
                        xi_Dach = (RRD.t_Lm - WT.RR[segment].K / WT.RR[segment].alpha_as * (RRD.t_Lm - RRD.t_Km));
                        xi_Dach = ts_tools.mean(xi_Dach, zw_arg);
                    }

                    zw_arg = xi_Dach;

                    // Saturation humidity at the surface, capped at the air humidity. A surface
                    // that would be wetter than the air therefore gives psi = 1 and counts as dry.
                    xiw = Abs_Feuchte(p_ges, xi_Dach, 1);

                    if (xiw > RRD.x_L1)
                        xiw = RRD.x_L1;

                    psi = 1;

                    // psi = 1 + (r_0/c_pL)·(x_L1 − xiw)/(t_L1 − xi_Dach) adds latent heat to the
                    // sensible driving force. It stays 1 when the surface is at the air
                    // temperature, which also avoids a zero divisor.
                    if (RRD.t_L1 != xi_Dach)
                        psi = 1 + Dim_tools.dim2r(r_0 / c_pL * (RRD.x_L1 - xiw) / (RRD.t_L1 - xi_Dach));

                    // Bare-tube coefficient with the condensation factor raised to the power 0.81.
                    alpha_as = WT.alpha_a * ts_tools.pow(psi, 0.81);

                    // On the first pass the air mean starts at the inlet temperature, and the fin
                    // efficiency comes from the dry coefficient.
                    if (Iter_t)
                    {
                        RRD.t_Lm = RRD.t_L1;
                        RRD.eta_R = Rippenwirkungsgrad(WT, WT.alpha_a);
                        F = RRD.t_Lm;
                    }

                    int count2 = 0;
                    bool flag_quit = false;
                    bool cond_check;

                    // Inner loop for F0. The residual eta_R − (t_Lm − F0)/(t_Lm − xi_Dach) should
                    // reach zero, while eta_R itself depends on F0 through the humid coefficient.
                    do
                    {
                        switch (count2)
                        {
                            // First try the direct fin mean temperature from the efficiency. With
                            // flag_quit set, the loop ends at once if eta_R then moves by less
                            // than 1e-5.
                            case 0:
                                F0 = RRD.t_Lm - (RRD.t_Lm - xi_Dach) * RRD.eta_R;
                                flag_quit = true;
                                break;

                            // Otherwise bracket the root, first at the surface temperature and
                            // then at the air temperature.
                            case 1:
                                F0 = xi_Dach;
                                flag_quit = false;
                                break;

                            // At F0 = xi_Dach the quotient is 1, so xi_M2 = eta_R − 1, e.g. −0.2
                            // for eta_R = 0.8.
                            case 2:
                                K2 = xi_Dach;
                                xi_M2 = RRD.eta_R - Dim_tools.dim2r((RRD.t_Lm - F0) / (RRD.t_Lm - xi_Dach));
                                F0 = RRD.t_Lm;
                                break;

                            // At F0 = t_Lm the quotient is 0, so PHI_M2 = eta_R, and interpolating
                            // between both ends gives the next F0. With xi_Dach = 280 K, t_Lm =
                            // 290 K and eta_R = 0.8 both times: (280·0.8 − 290·(−0.2))/1 = 282 K,
                            // the same as the case 0 value 290 − 10·0.8.
                            case 3:
                                K02 = RRD.t_Lm;
                                PHI_M2 = RRD.eta_R - Dim_tools.dim2r((RRD.t_Lm - F0) / (RRD.t_Lm - xi_Dach));
                                F0 = Dim_tools.kelvin((Dim_tools.as_kelvin(K2) * PHI_M2 - Dim_tools.as_kelvin(K02) * xi_M2) / (PHI_M2 - xi_M2));
                                break;
                            // Later passes move the bracket end whose residual sign matches and
                            // interpolate again with the end residuals from cases 2 and 3. The
                            // loop quits when the residual is below 1e-5 or the bracket is
                            // narrower than 1e-10 K.
                            default:

                                xi = RRD.eta_R - Dim_tools.dim2r((RRD.t_Lm - F0) / (RRD.t_Lm - xi_Dach));

                                if (xi > 0)
                                    K02 = F0;
                                else
                                    if (xi < 0)
                                    K2 = F0;

                                F0 = Dim_tools.kelvin((Dim_tools.as_kelvin(K2) * PHI_M2 - Dim_tools.as_kelvin(K02) * xi_M2) / (PHI_M2 - xi_M2));

                                if (ts_tools.abs(xi) < (double)0.00001 || Dim_tools.abs(K02 - K2) < 0.0000000001 * K)
                                    flag_quit = true;
                                break;
                        }

                        F = F0;

                        // The humid factor at the fin temperature gives the fin coefficient
                        // alpha_i, and the efficiency is recomputed from it. The loop ends only
                        // when eta_R is steady and flag_quit is set.
                        xiw_F0 = Abs_Feuchte(p_ges, F0, 1);

                        if (xiw_F0 > RRD.x_L1)
                            xiw_F0 = RRD.x_L1;

                        psi = 1;

                        if (RRD.t_L1 != F0)
                            psi = 1 + Dim_tools.dim2r(r_0 / c_pL * (RRD.x_L1 - xiw_F0) / (RRD.t_L1 - F0));

                        alpha_i = WT.alpha_a * ts_tools.pow(psi, 0.81);

                        PHI_M1M = RRD.eta_R;

                        RRD.eta_R = Rippenwirkungsgrad(WT, alpha_i);

                        count2++;

                        // After 1000 inner passes, the segment is reported as not converging with
                        // te_wt_calc(100).
                        if (count2 == 1000)
                            throw new te_wt_calc(100, "Funktion: Berechne_Wärmeströme_Luft\r\nVariable: konv02\r\nSegment: " + ts_tools.format(segment));
                        cond_check = ts_tools.abs(RRD.eta_R - PHI_M1M) < (0.00001) & flag_quit;
                    } while (!(cond_check));

                    // Humidity drop per kelvin between the air and the surface; zero when they
                    // share a temperature.
                    zw_arg3 = 0 / K;
                    if (RRD.t_L1 != xi_Dach)
                        zw_arg3 = (RRD.x_L1 - xiw) / (RRD.t_L1 - xi_Dach);

                    dh_nach_dt = 0 / K;
                    // Only a positive ratio counts as dehumidifying. The bare-tube ratio is then
                    // weighted by fin area A_R against tube area A_G, with the fin side using F0
                    // and its saturation humidity. dh_nach_dt ends up as the humidity drop per
                    // kelvin of air cooling.
                    if (zw_arg3 > 0 / K) //Gemischtanteil überwiegend (man achte auf die Vorzeichen!)
                    {
                        xi_M1M = 1 + Dim_tools.dim2r(WT.A_R / WT.A_G * (RRD.x_L1 - xiw_F0) / (RRD.x_L1 - xiw));
                        PHI_M2M = 1 + Dim_tools.dim2r(WT.A_R / WT.A_G * (RRD.t_L1 - F0) / (RRD.t_L1 - xi_Dach));
                        dh_nach_dt = zw_arg3 * xi_M1M / PHI_M2M;
                    }

                    //Der Luftaustrittszustand ergibt sich aus dem Lufteintrittszustand, dem Steigungsfaktor dh_nach_dt (nach dt), der Wärmekapazität der Luft cp_L
                    //unter Berücksichtigung von Verdampfung/Kondensation (Gemischtanteil)
                    RRD.x_Lm = RRD.x_L1 - Dim_tools.dim2r(dh_nach_dt * (RRD.t_L1 - RRD.t_Lm));

                    // The vapour's share of sensible heat per kelvin between inlet and mean state;
                    // negative values are clipped to zero.
                    cp_F = 0 * J / (kg * K);

                    if ((RRD.x_L1 * (RRD.t_L1 - Dim_tools.celsius_0)) != (RRD.x_Lm * (RRD.t_Lm - Dim_tools.celsius_0)))
                        cp_F = c_pD * (RRD.x_L1 * (RRD.t_L1 - Dim_tools.celsius_0) - RRD.x_Lm * (RRD.t_Lm - Dim_tools.celsius_0)) / (RRD.t_L1 - RRD.t_Lm);

                    if (cp_F < 0 * J / (kg * K))
                        cp_F = 0 * J / (kg * K);

                    // dx_nach_dt is the effective heat capacity per kelvin: c_pL plus the latent
                    // heat of the condensed water plus cp_F. It scales both the NTU exponent and
                    // Q_dot.
                    dx_nach_dt = c_pL + dh_nach_dt * r_0 + cp_F;

                    // Outer coefficient averaged over area: bare tubes with alpha_as, fins with
                    // alpha_i times the efficiency.
                    RRD.alpha_as = ((alpha_as * WT.A_G) / WT.A_a + alpha_i * RRD.eta_R * WT.A_R / WT.A_a);

                    // Keeps the previous coolant coefficient for the convergence test; it starts
                    // at zero from the field initialiser.
                    alpha_i = RRD.alpha_i;

                    RRD.alpha_i = Wärmeübergangskoeffizient_Kühlmittel(WT, Kühlmittel_Typ, Konz, RRD.t_Km);

                    // Overall coefficient on the outer area. The inner film, inner fouling and
                    // tube wall conduction are scaled by A_a/A_i; the outer film, coating and
                    // outer fouling are added directly.
                    RRD.K = 1 / ((WT.A_a / WT.A_i) * (1 / RRD.alpha_i + WT.R_Fouling_i + WT.d_a / 2 * ts_tools.ln(Dim_tools.dim2r(WT.d_a / WT.d_i)) / WT.lambda_G) + 1 / RRD.alpha_as + WT.R_Beschichtung + WT.R_Fouling_a);

                    t_Lm_alt = RRD.t_Lm;

                    // Mean air temperature at half the segment, with NTU =
                    // K·A_a/(Anz_Segmente·ṁ_L·dx_nach_dt) halved in the exponent. With a
                    // full-segment NTU of 0.4, t_L1 = 30 °C and t_Km = 10 °C: t_Lm = 30 − 20·(1 −
                    // e^−0.2) ≈ 26.4 °C.
                    RRD.t_Lm = RRD.t_L1 - (RRD.t_L1 - RRD.t_Km) * (1 - ts_tools.exp(-Dim_tools.dim2r(RRD.K * WT.A_a / (double)Anz_Segmente / 2 / WT.m_dot_L_ges / dx_nach_dt)));

                    Iter_t = false;

                    count++;

                    // After 1000 outer passes, te_wt_calc(101) reports the segment.
                    if (count == 1000)
                        throw new te_wt_calc(101, "Funktion: Berechne_Wärmeströme_Luft\r\nVariable: konv01, Segment: " + ts_tools.format(segment));

                } while (Dim_tools.abs(RRD.t_Lm - t_Lm_alt) >= (0.001) * K | Dim_tools.abs(alpha_i - RRD.alpha_i) >= (0.1) * kW / (m2 * K) | Dim_tools.abs(F - F0) >= ((Dim)0.1) * K);

                // Full-segment outlet with the exponent not halved: 30 − 20·(1 − e^−0.4) ≈ 23.4 °C
                // in the example.
                RRD.t_L2 = RRD.t_L1 - (RRD.t_L1 - RRD.t_Km) * (1 - ts_tools.exp(-Dim_tools.dim2r(RRD.K * WT.A_a / Anz_Segmente / WT.m_dot_L_ges / dx_nach_dt)));

                // The outlet humidity follows the same slope dh_nach_dt along the full temperature
                // drop.
                RRD.x_L2 = RRD.x_L1 - Dim_tools.dim2r(dh_nach_dt * (RRD.t_L1 - RRD.t_L2));

                RRD.phi_L2 = Rel_Feuchte(p_ges, RRD.t_L2, (Dim)RRD.x_L2);

                // Stores the effective heat capacity dx_nach_dt, not the humidity slope.
                RRD.dh_nach_dt = dx_nach_dt;

                // Segment heat flow, positive when the air is cooled.
                RRD.Q_dot = (RRD.t_L1 - RRD.t_L2) * dx_nach_dt * WT.m_dot_L_ges;

                // Above saturation, the outlet is moved onto the saturation line with the same
                // enthalpy drop, and its humidity values are recomputed there.
                if (RRD.phi_L2 > 1)
                {
                    // Korrektur
                    RRD.t_L2 = t2_L_Korrektur(RRD.Q_dot, WT.m_dot_L_ges, p_ges, RRD.t_L1, RRD.x_L1);
                    RRD.x_L2 = to_tw_dim.Abs_Feuchte(p_ges, RRD.t_L2, 1);
                    RRD.phi_L2 = to_tw_dim.Rel_Feuchte(p_ges, RRD.t_L2, RRD.x_L2);
                };

                // The next segment's inlet takes this outlet; its density is computed from this
                // segment's inlet state.
                if (segment < Anz_Segmente)
                {

                    WT.RR[segment + 1].t_L1 = RRD.t_L2;

                    WT.RR[segment + 1].x_L1 = RRD.x_L2;

                    WT.RR[segment + 1].rho_L1 = Dichte_trL(p_ges, RRD.t_L1, RRD.x_L1);

                }
            }

            WT.Q_dot_ges = 0 * kW;
            for (int segment = 1; segment <= Anz_Segmente; segment++)
            {
                to_tw_dim.Rohrreihendaten RRD = WT.RR[segment];

                WT.Q_dot_ges = WT.Q_dot_ges + RRD.Q_dot;
            }

            // A zero total is rejected with te_wt_calc(3). WT_Auslegung divides by this total for
            // both the coolant mass flow and the segment shares.
            if (WT.Q_dot_ges == 0 * kW)
                throw new te_wt_calc(3);

            return WT;
        }

        /// <summary>
        /// Walks the coolant along the segments. Each segment gets a temperature change equal to
        /// its share RRD.Q_dot / Q_dot_ges of the span theta_KA − theta_KE, and the result is
        /// chained into the neighbour. The caller's Q_dot_ges is the air-side total in WT_Auslegung
        /// and the coolant duty in WT_Nachrechnung. The coolant outlet (counterflow) or inlet
        /// (parallel flow) of segment 1 must already be set; the last segment is updated only from
        /// its neighbour.
        /// </summary>
        public static WT_Daten aktualisiere_Kühlmitteltemperaturen(WT_Daten WT, int Anz_Segmente, Dim theta_KE,
        Dim theta_KA, Dim Q_dot_ges, bool kleine_Wärmestrome_nullen)
        {
            for (int segment = 1; segment <= Anz_Segmente - 1; segment++)
            {
                to_tw_dim.Rohrreihendaten RRD = WT.RR[segment];

                // With the flag set, flows below 1e-10 kW are zeroed in the stored segment itself.
                if (kleine_Wärmestrome_nullen && Dim_tools.abs(RRD.Q_dot) < 0.0000000001 * kW)
                    RRD.Q_dot = 0 * kW;

                if (WT.Gegenstrom)
                {

                    // Counterflow steps back from the coolant outlet at segment 1. Example with
                    // theta_KE = 6 °C, theta_KA = 12 °C and shares of 0.5 and 0.3: segment 1 runs
                    // from 9 to 12 °C, and segment 2 from 7.2 to 9 °C.
                    RRD.t_K1 = RRD.t_K2 - (theta_KA - theta_KE) * (RRD.Q_dot / Q_dot_ges);

                    // The coolant may not pass its inlet temperature in either direction.
                    if (theta_KA > theta_KE && RRD.t_K1 < theta_KE)
                        RRD.t_K1 = theta_KE;

                    if (theta_KA < theta_KE && RRD.t_K1 > theta_KE)
                        RRD.t_K1 = theta_KE;

                    WT.RR[segment + 1].t_K2 = RRD.t_K1;
                }
                else
                {
                    // Parallel flow steps forward from the coolant inlet at segment 1.
                    RRD.t_K2 = RRD.t_K1 + (theta_KA - theta_KE) * (RRD.Q_dot / Q_dot_ges);

                    // When the coolant is heated, a segment's coolant outlet is capped at that
                    // segment's air outlet temperature.
                    if (theta_KA > theta_KE && RRD.t_K2 > RRD.t_L2)
                        RRD.t_K2 = RRD.t_L2;

                    WT.RR[segment + 1].t_K1 = RRD.t_K2;
                }
            }

            return WT;
        }

        /// <summary>
        /// Shared abort switch. WT_Nachrechnung and WT_Auslegung read it once per pass and throw
        /// te_wt_calc(0) when it is set; the button handlers clear it before starting.
        /// </summary>
        public static bool Abbruch_flag = false;

        private void CB_WT_Auslegung_Click()
        {
            Abbruch_flag = false;

            //Create some variables
            WT_Daten WT = Einlesen_WT_Geometrie_Frank(true); //New WT Record (No Init) ...
            if (WT.Fehler)
            {
                //An error occured
            }
            else
            {
                Randbedingungen RB = Einlesen_AuslegungsRB();
                // Design run with one segment per row and the outlet temperature as the target.
                WT = WT_Auslegung(WT, RB, 1, tq_auslegung_mode.temp);
                if (WT.Fehler)
                {
                    //An error occured again
                }
            }
        }

        private void CB_WT_Nachrechnung_Click()
        {


            Abbruch_flag = false;

            WT_Daten WT = to_tw_dim.Einlesen_WT_Geometrie_Frank(false);
            if (WT.Fehler)
            {
                //An error occured
            }
            else
            {
                Randbedingungen RB = Einlesen_NachrechnungsRB();
                // Rating run with one segment per row, leaving zeige_Fortschritt at false.
                WT = to_tw_dim.WT_Nachrechnung(WT, RB, 1);
                if (WT.Fehler)
                {
                    //An error occured again
                }
            }

        }

        /// <summary>
        /// Geometry, materials, derived areas and results, passed to the calculation routines and
        /// changed by them; as_json gives a readable JSON form.
        /// </summary>
        [Serializable]
        public class WT_Daten
        {
            /// <summary>
            /// Both loops test Fehler after each air-side pass, and the button handlers test it
            /// after each call.
            /// </summary>
            public bool Fehler = false;
            public int Fehlernummer = 0;
            public string Fehler_Zusatztext = "";
            public String WT_Typ;

            // Datensatz- und Materialdaten
            public Dim b = default(Dim);
            /// <summary>
            /// Together with b, sets the free air cross-section b·h·psi in Nusseltzahl_L.
            /// </summary>
            public Dim h = default(Dim);
            public Dim d_i = default(Dim);
            public Dim d_a = default(Dim);
            /// <summary>
            /// Derived by Berechne_WT_Geometriedaten, which overwrites any value set before.
            /// </summary>
            public Dim d_ae = default(Dim);
            public Dim lambda_G = default(Dim);
            /// <summary>
            /// s_l enters the pressure loss per row as s_l/d_ae, s_q is the other pitch, and s_s is
            /// derived from both.
            /// </summary>
            public Dim s_l = default(Dim);
            public Dim s_q = default(Dim);
            public Dim s_s = default(Dim);
            /// <summary>
            /// delta_R and t_R enter as the ratio delta_R/t_R; t_R also sets the fin count b/t_R
            /// per tube, and delta_R is the thickness in the fin parameter β.
            /// </summary>
            public Dim delta_R = default(Dim);
            public Dim t_R = default(Dim);
            public Dim lambda_R = default(Dim);

            /// <summary>
            /// Every derived area is multiplied by both counts; WT_Auslegung changes n_l.
            /// </summary>
            public int n_q = 0;
            public int n_l = 0;
            /// <summary>
            /// When true, the fin efficiency uses the other xi formula and the air Nusselt number
            /// drops to two thirds.
            /// </summary>
            public bool Rohranordnung_fluchtend = false;
            /// <summary>
            /// Counterflow ordering, where the coolant leaves at segment 1, instead of parallel
            /// flow.
            /// </summary>
            public bool Gegenstrom = false;
            /// <summary>
            /// Number of parallel coolant circuits dividing the tube-side mass flow in the Reynolds
            /// number.
            /// </summary>
            public int Kreise_K = 0;

            /// <summary>
            /// Coating name in the form Setze_Wärmeleitwiderstand_Beschichtung accepts.
            /// </summary>
            public String Beschichtung = "";

            /// <summary>
            /// Resistances in m²K/W on the outer-area basis of K; the inner fouling value is scaled
            /// by A_a/A_i there.
            /// </summary>
            public Dim R_Beschichtung = 0 * m2 * K / W;
            public Dim R_Fouling_a = 0 * m2 * K / W;
            public Dim R_Fouling_i = 0 * m2 * K / W;

            // Hilfsgrößen
            public double psi;
            /// <summary>
            /// Whole-exchanger areas and volume derived by Berechne_WT_Geometriedaten.
            /// </summary>
            public Dim A_G = default(Dim);
            public Dim A_R = default(Dim);
            public Dim A_i = default(Dim);
            public Dim A_a = default(Dim);
            public Dim V = default(Dim);

            // Formelvariablen
            public to_autocreate_sorted_dict<int, Rohrreihendaten> RR = default(to_autocreate_sorted_dict<int, Rohrreihendaten>);

            /// <summary>
            /// Q_dot_ges is the air-side total from the last march and Q_dot_K the coolant-side
            /// duty; the rating loop iterates until they agree.
            /// </summary>
            public Dim Q_dot_ges = default(Dim);
            public Dim Q_dot_K = default(Dim);
            public Dim m_dot_L_ges = default(Dim);
            public Dim m_dot_K_ges = default(Dim);

            /// <summary>
            /// One air-side coefficient for all segments, refined per segment by the humid factor.
            /// </summary>
            public Dim alpha_a = default(Dim);
            public Dim delta_pL = default(Dim);
            /// <summary>
            /// These air and coolant Re, Nu and Pr values are still written by Nusseltzahl_L and
            /// Nusseltzahl_K on every call.
            /// </summary>
            [Obsolete("obsolete")]
            public double Re_L = default(double);
            [Obsolete("obsolete")]
            public double Nu_L = default(double);
            [Obsolete("obsolete")]
            public double Pr_L = default(double);
            [Obsolete("obsolete")]
            public double Re_M = default(double);
            [Obsolete("obsolete")]
            public double Nu_M = default(double);
            [Obsolete("obsolete")]
            public double Pr_M = default(double);

            /// <summary>
            /// Highest row count WT_Auslegung accepts before it throws.
            /// </summary>
            public int max_RR = 20;

            /// <summary>
            /// Instance shortcut to the static rating routine; it returns the same object it was
            /// called on.
            /// </summary>
            public WT_Daten WT_Nachrechnung(Randbedingungen RB, int Segment_Faktor, Boolean zeige_Fortschritt) => to_tw_dim.WT_Nachrechnung(this, RB, Segment_Faktor, zeige_Fortschritt);

            public string as_json
            {
                get
                {
                    // Serialises the object, including all segment data in RR, through fastJSON.
                    return JSON.ToNiceJSON(this);
                }
            }
        }

        /// <summary>
        /// Per-segment state with index 1 at the air inlet. Suffix 1 marks a stream's entry, 2 its
        /// exit and m its mean, so t_K1 is the coolant entry side in both flow arrangements.
        /// </summary>
        [Serializable]
        public class Rohrreihendaten
        {
            // Luft
            public Dim t_L1;
            /// <summary>
            /// Humidity values are plain doubles, the same form Abs_Feuchte returns.
            /// </summary>
            public double x_L1;
            public Dim rho_L1;
            public Dim t_L2;
            public double x_L2;

            /// <summary>
            /// A value above 1 triggers the saturation correction.
            /// </summary>
            public double phi_L2;                 //Outputs
            public Dim t_Lm;
            public double x_Lm;

            // Kühlmittel
            public Dim t_K1;
            public Dim t_K2;
            public Dim t_Km;

            // Wärmedurchgang
            public Dim alpha_as;
            public double eta_R;
            /// <summary>
            /// Overall coefficient on the outer area; t_Lm converges together with it.
            /// </summary>
            public Dim K;
            /// <summary>
            /// Holds the effective heat capacity dx_nach_dt written at the end of the segment.
            /// </summary>
            public Dim dh_nach_dt;

            /// <summary>
            /// Starts at zero, so the first convergence check sees the full change of the coolant
            /// coefficient.
            /// </summary>
            public Dim alpha_i = 0 * W / (m2 * Dim.K);
            public Dim Q_dot;

            /// <summary>
            /// MemberwiseClone gives a shallow copy of all fields.
            /// </summary>
            public Rohrreihendaten Clone()
            {
                return (Rohrreihendaten)this.MemberwiseClone();
            }
        }

        /// <summary>
        /// Progress values kept by WT_Nachrechnung: the INIT_ fields track the bracketing phases,
        /// and the Berechnungs_ fields the width of the phase-4 bracket in kW.
        /// </summary>
        [Serializable]
        public class Fortschrittsdaten
        {
            public Dim INIT_Fortschritt = 0 * kW;
            public Dim INIT_Fortschritt_Bezug = 0 * kW;
            public double INIT_Fortschritt_Gesamt;
            public String INIT_Zusatztext = "";

            public Dim Berechnungs_Fortschritt;
            public Dim Berechnungsfortschritt_Bezug;
            public String Berechnungs_Zusatztext = "";
        }

        /// <summary>
        /// theta_KA is a fixed coolant outlet in WT_Auslegung but a working value that
        /// WT_Nachrechnung overwrites. Both routines may clamp it to the air temperatures, so the
        /// caller's object changes.
        /// </summary>
        [Serializable]
        public class Randbedingungen
        {
            // Zustand am Luftein- und -austritt

            public bool med_fix = false;
            public Dim p_ges;
            public Dim V_dot_L;
            public Dim m_dot_L;
            public Dim theta_Bezug;
            public Double phi_Bezug;
            public Double x_Bezug;
            public Dim theta_LE;
            public Double phi_LE;
            public Double x_LE;
            public Dim theta_LA;
            public Double phi_LA;
            public Double x_LA;
            // Zustand Wasser im Vorlauf
            public String Kühlmittel_Typ;
            public Double Konz;
            public Dim V_dot_K;
            public Dim m_dot_K;
            public Dim theta_KE;
            public Dim theta_KA;

            public string as_json
            {
                get
                {
                    // The same fastJSON export as WT_Daten.as_json.
                    return JSON.ToNiceJSON(this);
                }
            }
        }


    }
}
