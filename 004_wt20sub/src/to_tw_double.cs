/*
 * Rates and sizes a finned-tube coil that exchanges heat between moist air and a liquid coolant,
 * using plain doubles for moist-air and coolant property fits, geometry and two solvers. The coil
 * is split into n_l × Segment_Faktor segments held in WT.RR, keyed from 1.
 * Berechne_Wärmeströme_Luft marches the air through the segments in order, so each segment's
 * outlet becomes the next one's inlet. aktualisiere_Kühlmitteltemperaturen then spreads the
 * coolant temperature change over the segments by their share of the heat. WT_Nachrechnung keeps
 * the geometry and searches the coolant outlet temperature until air-side and coolant-side heat
 * agree, while WT_Auslegung adds tube rows until the target air outlet state is reached. Both
 * mutate and return the same WT_Daten, write RB.theta_KA, and throw te_wt_calc(0) once the static
 * Abbruch_flag is set.
 */
using System;
using System.Diagnostics;
using fastJSON;
using ns_mat_classes;
using ns_tools;
using static ns_mat_classes.ts_mat_functions;
using static ns_tools.Dim_tools;
using static ns_tools.Dim_tools.Dim_Konstanten;
using static ns_tools.Dim_tools.Func_dim;
using static ns_tools.ts_tools;

namespace ns_wt20
{
    /// <summary>
    /// Groups the data types and the static routines; only the click handlers and the two
    /// Einlesen_…RB readers are instance members.
    /// </summary>
    public class to_tw_double
    {
        // datentypen
        public class Rohrreihendaten
        {
            /// <summary>
            /// Per-segment state. Suffix 1 marks the entry side and 2 the exit side, for air (L)
            /// and coolant (K) alike; m is a mean. t_Lm is the air temperature halfway through the
            /// segment and t_Km the mean of t_K1 and t_K2. Berechne_Wärmeströme_Luft fills the air
            /// values, alpha values, K and Q_dot, while the coolant end temperatures come from the
            /// solvers and aktualisiere_Kühlmitteltemperaturen.
            /// </summary>
            public double t_L1;
            public double x_L1;
            public double rho_L1;
            public double t_L2;
            public double x_L2;
            public double phi_L2;
            public double t_Lm;
            public double x_Lm;
            public double t_K1;
            public double t_K2;
            public double t_Km;
            public double alpha_as;
            public double eta_R;
            /// <summary>
            /// Overall heat transfer coefficient referred to the outer area A_a, built in series
            /// from alpha_i, tube wall, alpha_as and the extra resistances.
            /// </summary>
            public double K;
            /// <summary>
            /// Effective specific heat of the moist air per kelvin of air cooling in this segment,
            /// in kJ/(kg K), including condensation.
            /// </summary>
            public double dh_nach_dt;
            public double alpha_i;
            public double Q_dot;

            /// <summary>
            /// All fields are doubles, so the memberwise copy is fully independent of the original.
            /// </summary>
            public Rohrreihendaten Clone()
            {
                return (Rohrreihendaten)MemberwiseClone();
            }
        }

        /// <summary>
        /// Geometry, results and error state of one coil. Each solver overwrites the derived
        /// geometry, RR and the result fields, then returns this same object.
        /// </summary>
        public class WT_Daten
        {
            /// <summary>
            /// Both solvers leave their inner loop when this is true after an air-side pass; the
            /// click handlers skip the calculation when it is set after the geometry is read.
            /// </summary>
            public bool Fehler;
            public int Fehlernummer;
            public string WT_Typ;
            public double b;
            public double h;
            public double d_i;
            public double d_a;
            /// <summary>
            /// Set by Berechne_WT_Geometriedaten to 4·V·psi/A_a; it serves as the characteristic
            /// length for the air-side Reynolds and Nusselt numbers.
            /// </summary>
            public double d_ae;
            public double lambda_G;
            /// <summary>
            /// s_l is the row pitch in air-flow direction, s_q the tube pitch across the flow, and
            /// s_s the diagonal pitch derived from both.
            /// </summary>
            public double s_l;
            public double s_q;
            public double s_s;
            /// <summary>
            /// delta_R is the fin thickness and t_R the fin pitch, so delta_R/t_R is the share of
            /// tube length covered by fin roots.
            /// </summary>
            public double delta_R;
            public double t_R;
            public double lambda_R;
            /// <summary>
            /// n_q is the tube count per row; n_l is the row count, which WT_Auslegung overwrites
            /// unless called with nachrechnung.
            /// </summary>
            public double n_q;
            public int n_l;
            public bool Rohranordnung_fluchtend;
            public bool Gegenstrom;
            /// <summary>
            /// Number of parallel coolant circuits; the total coolant mass flow is divided by it
            /// when forming the tube-side Reynolds number.
            /// </summary>
            public int Kreise_K;
            /// <summary>
            /// Free-volume fraction of the fin block; the air-side flow area is b·h·psi.
            /// </summary>
            public double psi;
            public double A_G;
            public double A_R;
            public double A_i;
            /// <summary>
            /// A_a always equals A_G + A_R, as expanding the three formulas shows.
            /// </summary>
            public double A_a;
            public double V;
            /// <summary>
            /// Filled for keys 1 to the segment count; both solvers start from a new instance, so
            /// results of an earlier run do not carry over.
            /// </summary>
            public to_autocreate_sorted_dict<int, Rohrreihendaten> RR;
            public double Q_dot_ges;
            public double Q_dot_K;
            public double m_dot_L_ges;
            public double m_dot_K_ges;
            public double alpha_a;
            public double delta_pL;
            public double Re_L;
            public double Nu_L;
            public double Pr_L;
            public double Re_M;
            public double Nu_M;
            public double Pr_M;
            /// <summary>
            /// Serialises the whole object, RR included, on every access.
            /// </summary>
            public string as_json => JSON.ToNiceJSON(this);
            public string Fehler_Zusatztext = "";
            public string Beschichtung = "";
            /// <summary>
            /// These resistances enter K in series. R_Fouling_i is scaled by A_a/A_i like
            /// 1/alpha_i, while R_Beschichtung and R_Fouling_a are added unscaled on the outer
            /// side.
            /// </summary>
            public double R_Beschichtung = 0;
            public double R_Fouling_a = 0;
            public double R_Fouling_i = 0;
            /// <summary>
            /// WT_Auslegung checks this after finishing a pass, so a pass with n_l = max_RR + 1 is
            /// still computed before the exception.
            /// </summary>
            public int max_RR = 20;
            /// <summary>
            /// Instance shortcut that passes this object to the static solver and returns its
            /// result.
            /// </summary>
            public WT_Daten WT_Nachrechnung(Randbedingungen RB, int Segment_Faktor, bool zeige_Fortschritt) => to_tw_double.WT_Nachrechnung(this, RB, Segment_Faktor, zeige_Fortschritt);
        }

        /// <summary>
        /// Progress figures kept only inside WT_Nachrechnung. INIT_Fortschritt_Gesamt moves through
        /// the thirds 0, 1/3 and 2/3 during search stages 1 to 3 and reaches 1 at stage 4.
        /// Berechnungs_Fortschritt holds the width of the heat-flow bracket during stage 4.
        /// </summary>
        public class Fortschrittsdaten
        {
            public double INIT_Fortschritt;
            public double INIT_Fortschritt_Bezug;
            public double INIT_Fortschritt_Gesamt;
            public double Berechnungs_Fortschritt;
            public double Berechnungsfortschritt_Bezug;
            public string INIT_Zusatztext = "";
            public string Berechnungs_Zusatztext = "";
        }

        /// <summary>
        /// Operating conditions, with temperatures in °C, x in kg water per kg dry air and phi as a
        /// fraction of saturation. theta_KA is an input for WT_Auslegung but is overwritten by
        /// WT_Nachrechnung with its result.
        /// </summary>
        public class Randbedingungen
        {
            public double p_ges;
            public double V_dot_L;
            public double m_dot_L;
            public double theta_Bezug;
            public double phi_Bezug;
            public double x_Bezug;
            public double theta_LE;
            public double phi_LE;
            public double x_LE;
            public double theta_LA;
            public double phi_LA;
            public double x_LA;
            public string Kühlmittel_Typ;
            public double Konz;
            public double V_dot_K;
            public double m_dot_K;
            public double theta_KE;
            public double theta_KA;
            public string as_json => JSON.ToNiceJSON(this);
            public bool med_fix = false;
        }

        // konstanten
        public const double R_L = 287.1;
        public const double R_D = 461.6;
        public const double lambda_CU = 328;
        public const double lambda_AL = 223.95;
        /// <summary>
        /// The specific heats are in kJ/(kg K) and r_0 in kJ/kg, so enthalpies are in kJ per kg of
        /// dry air. This is why heat-transfer terms in W are divided by 1000 in the exponentials.
        /// </summary>
        public const double c_pL = 1.007;
        public const double c_pD = 1.86;
        public const double r_0 = 2501;
        // globale deklarationen
        public static bool Abbruch_flag;
        // funktionen
        public static WT_Daten Einlesen_WT_Geometrie_Frank(bool auslegen)
        {
            // Returns a fresh WT_Daten with Fehler cleared and every geometry value zero; the
            // auslegen argument is not read.
            WT_Daten WT = new WT_Daten();
            WT.Fehler = false;
            return WT;
        }
        public static double Setze_Wärmeleitwiderstand_Beschichtung(string Beschichtung)
        {
            switch (Beschichtung)
            {
            // Each case returns layer thickness in m divided by thermal conductivity in W/(m K),
            // giving m²K/W; for example 0.0001 / 0.2 = 0.0005. Unknown strings fall to default and
            // give 0, the same as "ohne".
            case "ohne": return 0;
            case "4µ vinyl (grau)":
            case "4µ vinyl (gold)": return 0.000004 / 0.16;
            case "2µ hydrophil": return 0.000002 / 1;
            case "100µ Epoxy": return 0.0001 / 0.2;
            case "76µ Heresite": return 0.000076 / 0.865;
            default: return 0;
            }
        }
        public static WT_Daten Einlesen_WT_Geometrie(bool auslegen)
        {
            // Returns a WT_Daten with all geometry at zero; the argument is not read.
            WT_Daten WT = new WT_Daten();
            return WT;
        }
        /// <summary>
        /// Derives all secondary geometry from pitches, diameters, fin data, b and the tube counts.
        /// Every solver pass calls it first, so changing n_l takes effect here.
        /// </summary>
        public static WT_Daten Berechne_WT_Geometriedaten(WT_Daten WT)
        {
            // Diagonal pitch between staggered tubes, e.g. s_l = 0.03 and s_q = 0.04 give
            // sqrt(0.0009 + 0.0004) ≈ 0.0361.
            WT.s_s = root2(pow2(WT.s_l) + 0.25 * pow2(WT.s_q));
            // One minus the fin-material share and minus the tube share of the cell s_q·s_l·t_R;
            // the tube share uses only the length between fins, t_R − delta_R.
            WT.psi = 1 - WT.delta_R / WT.t_R - pi * pow2(WT.d_a) * (WT.t_R - WT.delta_R) / 4 / (WT.s_q * WT.s_l * WT.t_R);
            // Bare tube surface left free between fin roots, over the tube length b and all
            // n_q·n_l tubes.
            WT.A_G = pi * WT.d_a * (1 - WT.delta_R / WT.t_R) * WT.b * WT.n_q * WT.n_l;
            // Fin area: both faces of an s_q×s_l cell minus the two tube holes, times b/t_R fins
            // per tube.
            WT.A_R = (2 * WT.s_q * WT.s_l - pi / 2 * pow2(WT.d_a)) * WT.b / WT.t_R * WT.n_q * WT.n_l;
            WT.A_a = (2 * WT.s_q * WT.s_l + pi * WT.d_a * (WT.t_R - WT.delta_R - WT.d_a / 2)) * WT.b / WT.t_R * WT.n_q * WT.n_l;
            WT.A_i = pi * WT.d_i * WT.b * WT.n_q * WT.n_l;
            WT.V = WT.b * WT.s_q * WT.s_l * WT.n_q * WT.n_l;
            // Hydraulic diameter of the air passage: four times the free volume over the wetted
            // outer area.
            WT.d_ae = 4 * WT.V * WT.psi / WT.A_a;
            return WT;
        }
        /// <summary>
        /// Evaluates the saturation-pressure function at theta in °C, divides by Pa and converts
        /// with dim2r, so the result is a plain number of pascals.
        /// </summary>
        public static double p_Dsätt(double theta)
        {
            return dim2r(f_sattdru.Invoke(celsius(theta)) / Pa);
        }
        public static double Dichte_trL(double p_ges, double theta, double x)
        {
            // This intermediate is the relative humidity (same formula as Rel_Feuchte);
            // multiplying by the saturation pressure below gives the vapour partial pressure that
            // is removed from p_ges before applying the dry-air gas law.
            var p_D = x * p_ges / ((0.6219670710571924 + x) * p_Dsätt(theta));
            return (p_ges - p_D * p_Dsätt(theta)) / R_L / (273.15 + theta);
        }
        public static double Dichte_feuL(double p_ges, double theta, double x)
        {
            // Delegates to the dimensioned variant and strips the kg/m³ unit again.
            return dim2r(to_tw_dim.Dichte_feuL(p_ges * Pa, celsius(theta), x) / (kg / m3));
        }
        public static double Abs_Feuchte(double p_ges, double theta, double phi)
        {
            double p_D = p_Dsätt(theta);
            // When phi·p_sat would exceed the total pressure, p_D is replaced by p_ges − 1; for
            // phi = 1 this makes the denominator 1 Pa instead of zero or negative.
            if (phi * p_D > p_ges) p_D = p_ges - 1;
            // Humidity ratio from the vapour partial pressure phi·p_D against the rest of the
            // total pressure.
            return 0.6219670710571924 * phi * p_D / (p_ges - phi * p_D);
        }
        public static double Rel_Feuchte(double p_ges, double theta, double x)
        {
            double p_D = p_Dsätt(theta);
            // Inverse of Abs_Feuchte: solves x = k·phi·p_D/(p − phi·p_D) for phi with the same
            // constant k.
            return x * p_ges / ((0.6219670710571924 + x) * p_D);
        }
        public static double Enthalpie(double theta, double x)
        {
            // Moist-air enthalpy per kg dry air; e.g. theta = 20, x = 0.01 gives 20.14 +
            // 0.01·(2501 + 37.2) ≈ 45.52 kJ/kg.
            return c_pL * theta + x * (r_0 + c_pD * theta);
        }
        public static double dyn_Viskosität_L(double theta)
        {
            // Cubic fit in theta (°C) for the dynamic viscosity of air.
            return 1.72436E-05 + 5.04587E-08 * theta - 3.923361E-11 * pow2(theta) + 4.046118E-14 * pow3(theta);
        }
        public static double kin_Viskosität_L(double theta)
        {
            // Air density from a fixed constant over absolute temperature, so pressure and
            // humidity are ignored here.
            double rho_L = 353.18294999999995 / (273.15 + theta);
            return dyn_Viskosität_L(theta) / rho_L;
        }
        public static double Prandtlzahl_L(double theta)
        {
            // c_pL is in kJ/(kg K), hence the factor 1000 to match viscosity and conductivity in
            // SI units.
            return dyn_Viskosität_L(theta) * c_pL * 1000 / Wärmeleitfähigkeit_L(theta);
        }
        public static double Wärmeleitfähigkeit_L(double theta)
        {
            return 0.024178 + 7.634878E-05 * theta - 4.663859E-08 * pow2(theta) + 4.612639E-11 * pow3(theta);
        }
        public static double Taupunkttemperatur_L(double p_D)
        {
            // Two fits chosen by vapour pressure: below 244 Pa the first formula, from 244 up to
            // 20000 Pa the second; anything higher throws.
            if (p_D < 244) {
                return 6148.56 / (28.92517 - ln(p_D)) - 273.141;
            } else if (p_D < 20000) {
                return 4065 / (23.621 - ln(p_D)) - 236.2506;
            } else {
                throw new Exception("Taupunkttemperatur_L");
            }
        }
        /// <summary>
        /// Bisection for the outlet temperature t2 at which the secant slope (h1 − h2)/(t1 − t2) to
        /// saturated air at t2 equals the given dh_nach_dt. The search bracket is 0 °C to t1;
        /// dx_nach_dt is not read.
        /// </summary>
        public static double t2_L_Korrektur_alt(double p_ges, double dh_nach_dt, double dx_nach_dt, double t1, double x1, double t2_0)
        {
            double x;
            double t2;
            double h2;
            double dh_nach_dt_neu;
            var h1 = c_pL * t1 + x1 * (r_0 + c_pD * t1);
            int Zähler;
            double t2_unten = 0;
            double t2_oben = t1;

            // Starts halfway between t1 and the guess t2_0; a slope that is too large raises the
            // lower bound, one that is too small lowers the upper bound.
            t2 = mean(t1, t2_0);
            Zähler = 0;
            do  {
                Zähler = Zähler + 1;
                x = Abs_Feuchte(p_ges, t2, 1);
                h2 = c_pL * t2 + x * (r_0 + c_pD * t2);
                dh_nach_dt_neu = (h1 - h2) / (t1 - t2);

                if (dh_nach_dt_neu > dh_nach_dt) {
                    t2_unten = t2;
                    t2 = mean(t2_unten, t2_oben);
                } else if (dh_nach_dt_neu < dh_nach_dt) {
                    t2_oben = t2;
                    t2 = mean(t2_unten, t2_oben);
                }
            } while (abs(dh_nach_dt_neu - dh_nach_dt) >= 0.0001);

            return t2;
        }
        /// <summary>
        /// Finds the temperature on the saturation line whose enthalpy equals h1 − Q_dot/m_dot_L,
        /// i.e. an outlet state with the same heat removed but at phi = 1. Used when a segment
        /// outlet comes out supersaturated.
        /// </summary>
        public static double t2_L_Korrektur(double Q_dot, double m_dot_L, double p_ges, double t1, double x1)
        {
            double h_L_1 = c_pL * t1 + x1 * (r_0 + c_pD * t1);
            double h_L_2_soll = h_L_1 - Q_dot / m_dot_L;
            double t_2_L = t1;
            double x_2_L;
            double h_L_2;
            var dT = 2.0;
            var Zähler = 0;

            do  {
                t_2_L -= dT;
                x_2_L = Abs_Feuchte(p_ges, t_2_L, 1);
                h_L_2 = c_pL * t_2_L + x_2_L * (r_0 + c_pD * t_2_L);
                // Steps down from t1 by 2 K; each time the step crosses the target enthalpy, the
                // direction flips and the step halves (−2, +1, −0.5, …), converging on the target
                // from alternating sides.
                if ((h_L_2 < h_L_2_soll) && dT > 0 || (h_L_2 > h_L_2_soll) && (dT < 0)) dT *= -0.5;
                Zähler += 1;
            } while ((abs(h_L_2 - h_L_2_soll) >= 0.000000000010) && Zähler < 1000);

            return t_2_L;
        }
        public static double Wärmeübergangskoeffizient_Luft(WT_Daten WT)
        {
            // Nusseltzahl_L also stores Re_L, Pr_L, Nu_L and delta_pL on WT, so calling this
            // updates those fields. Air properties are taken at the first segment's inlet only.
            double Nu = Nusseltzahl_L(WT);
            double λ = Wärmeleitfähigkeit_L(WT.RR[1].t_L1);
            double α_L_i = λ * Nu / WT.d_ae;
            return α_L_i;
        }
        public static double Nusseltzahl_L(WT_Daten WT)
        {
            // Mean velocity in the free flow area b·h·psi using the inlet density of the first
            // segment.
            double u_m = WT.m_dot_L_ges / (WT.RR[1].rho_L1 * (WT.b * WT.h * WT.psi));
            double Re = u_m * WT.d_ae / kin_Viskosität_L(WT.RR[1].t_L1);
            double Pr = Prandtlzahl_L(WT.RR[1].t_L1);
            // Air-side Nusselt correlation with Re^0.625, Pr^(1/3) and (d_ae/s_l)^(1/3).
            var Nu = 0.31 * pow(Re, 0.625) * root3(Pr) * root3(WT.d_ae / WT.s_l);
            // Friction factor for the pressure drop; the loop adds one identical term per row
            // after the first, so n_l = 1 gives delta_pL = 0 and n_l = 4 gives three times the
            // single-row value.
            var f1 = 10.4 * root3(1 / Re) * pow(WT.d_ae / WT.s_l, 0.6);
            var Delta_p_L = 0.0;
            for (int i = 1; i <= WT.n_l - 1; i++) {
                var rho = WT.RR[1].rho_L1;
                Delta_p_L += f1 * WT.s_l / WT.d_ae * (rho * pow2(u_m) / 2);
            }
            WT.delta_pL = Delta_p_L;

            // Inline tube arrangements get two thirds of the staggered Nusselt number; the reduced
            // value is what gets stored and returned.
            if (WT.Rohranordnung_fluchtend) Nu = 2.0 / 3 * Nu;
            WT.Re_L = Re;
            WT.Nu_L = Nu;
            WT.Pr_L = Pr;
            return Nu;
        }
        /// <summary>
        /// Fin efficiency from the equivalent-circular-fin method: f is the ratio of equivalent fin
        /// radius to tube radius, m the resulting equivalent fin height, and the result is
        /// tanh(delta)/delta. For example, delta = 1 gives about 0.762; small delta tends toward 1.
        /// </summary>
        public static double Rippenwirkungsgrad(WT_Daten WT, double alpha_R)
        {
            double f, m;
            // Inline rows and single rows use a rectangular fin cell built from the larger and
            // smaller pitch. Staggered multi-row coils use a hexagonal cell from s_q and the
            // diagonal pitch s_s.
            if (WT.Rohranordnung_fluchtend || WT.n_l == 1) {
                if (WT.s_l > WT.s_q) {
                    f = 1.28 * WT.s_q / WT.d_a * root2(WT.s_l / WT.s_q - 0.2);
                } else {
                    f = 1.28 * WT.s_l / WT.d_a * root2(WT.s_q / WT.s_l - 0.2);
                }
            } else {
                f = 1.27 * WT.s_q / WT.d_a * root2(WT.s_s / WT.s_q - 0.3);
            }
            m = WT.d_a / 2 * (f - 1) * (1 + 0.35 * ln(f));
            // delta grows with the square root of alpha_R, so wetter fins (larger coefficient) get
            // a lower efficiency.
            var delta = root2(2 * alpha_R / (WT.delta_R * WT.lambda_R)) * m;
            return tanh(delta) / delta;
        }
        public static double Wärmeübergangskoeffizient_Kühlmittel(WT_Daten WT, string Kühlmittel_Typ, double Konz, double theta_Km)
        {
            double ρ_K = Dichte_K(Kühlmittel_Typ, Konz, theta_Km);
            double Viskosität_K = kinViskosität_K(Kühlmittel_Typ, Konz, theta_Km);
            double λ_K = Wärmeleitfähigkeit_K(Kühlmittel_Typ, Konz, theta_Km);
            // Reynolds number per circuit: 4·m/(π·d_i·ν·ρ) with the mass flow split over Kreise_K
            // circuits; abs lets a negative flow give the same Re.
            double Re_K = 4 * abs(WT.m_dot_K_ges) / (pi * WT.d_i * WT.Kreise_K * Viskosität_K * ρ_K);
            double Pr_K = Prandlzahl_K(Kühlmittel_Typ, Konz, theta_Km);
            double Nu_K = Nusseltzahl_K(WT, Re_K, Pr_K);
            double α_K_i = λ_K * Nu_K / WT.d_i;
            return α_K_i;
        }
        public static double Nusseltzahl_K(WT_Daten WT, double Re, double Pr)
        {
            double Nu;
            // The turbulent correlation is always evaluated first and then replaced when Re < 2300
            // by the laminar mean-Nusselt form combining 3.66, 0.7 and a Graetz-type term. Re_M,
            // Nu_M and Pr_M on WT hold the last call's values.
            Nu = (0.0120 * (pow(Re, 0.87) - 280)) * pow(Pr, 0.4) * (1 + pow(WT.d_i / WT.b, 2.0 / 3.0));
            if (Re < 2300) {
                Nu = root3(pow3(3.66) + pow3(0.7) + pow3(1.615 * root3(Re * Pr * WT.d_i / WT.b) - 0.7));
            }
            WT.Re_M = Re;
            WT.Nu_M = Nu;
            WT.Pr_M = Pr;
            return Nu;
        }
        public static double Dichte_K(string Kühlmittel_Typ, double Konz, double theta)
        {
            // When the medium lookup returns an object, its property function supplies the value
            // and the hard-coded fits below are skipped; the same pattern repeats in the other
            // coolant property functions.
            var med = ts_wt_main.get_med(Kühlmittel_Typ);
            if (med != null) {
                return dim2r(med.f_dichte_fl.Invoke(celsius(theta), Konz) / (kg / m3));
            } else
            {
                double ρ;
                switch (Kühlmittel_Typ)
                {
                    case "Wasser":
                        // Water below 0 °C is fixed at 1000; otherwise a cubic fit in theta is
                        // used.
                        if (theta < 0) {
                            ρ = 1000;
                        } else {
                            ρ = 1000.01796 + 0.02062 * theta - 0.00600 * pow2(theta) + 0.0000164104 * pow3(theta);
                        }
                        break;


                    case "Antifrogen N":
                        // Empirical fits in concentration Konz and theta per named coolant; Konz
                        // appears in denominators here, so Konz = 0 is not usable in this branch.
                        double ρ_konz = 1.22438086429079 - 12.0405834625189 / Konz - 0.000833713756775784 * theta + 280.134449562887 / pow2(Konz);
                        double ρ_theta = 4.17822025405548E-07 * pow2(theta) + 0.0162729019612546 * theta / Konz - 2325.04575501148 / pow3(Konz);
                        double ρ_konz_theta = 1.67271561328806E-09 * pow3(theta) - 7.19338085633715E-05 * pow2(theta) / Konz - 0.0833259451965616 * theta / pow2(Konz);
                        ρ = 1000 * (ρ_konz + ρ_theta + ρ_konz_theta);
                        break;


                    case "Antifrogen L":
                        ρ_konz = (1.000593902302 + Konz * (-0.00324363456523528 + Konz * (0.0000180969845828298 + Konz * -6.31679525732502E-08)));
                        ρ_theta = (theta * 0.00801646172649284);
                        ρ_konz_theta = (1 + Konz * (-0.00424056235488425 + Konz * 0.0000175113341027842));
                        double ρ_theta2 = (theta * (0.00798645325028532 + theta * 7.61569140936898E-06));
                        ρ = 1000 * (ρ_konz + ρ_theta) / (ρ_konz_theta + ρ_theta2);
                        break;

                    case "Pekasol2000":
                        // Converts Konz through a quadratic into the fraction X that the following
                        // fits use; the same conversion is repeated in the other property
                        // functions.
                        double X = (-0.002554 * pow2(Konz) + 1.2458 * Konz + 0.92454) / 100;
                        ρ_konz = 1001.24 - 0.0811309 * theta - 0.00375195 * pow2(theta);
                        ρ_theta = 259.101 - 0.452562 * theta + 0.0031855 * pow2(theta);
                        ρ_konz_theta = 39.3507 + 0.0257112 * theta - 0.000269182 * pow2(theta);
                        ρ = ρ_konz + ρ_theta * X + ρ_konz_theta * pow2(X);
                        break;
                    default:
                        // Any coolant name without a fit and without a lookup result throws, with
                        // the function name as message.
                        throw new Exception("Dichte_K");
                }
                return ρ;
            }
        }
        public static double Wärmekapazität_K(string Kühlmittel_Typ, double Konz, double theta)
        {
            var med = ts_wt_main.get_med(Kühlmittel_Typ);
            if (med != null) {
                // Specific heat is returned in kJ/(kg K), matching c_pL and the factor 1000 in
                // Prandlzahl_K.
                return dim2r(med.f_wkap_fl.Invoke(celsius(theta), Konz) / (kJ/(kg*K)));
            } else
            {
                double c_p;
                switch (Kühlmittel_Typ)
                {
                    case "Wasser":
                        if (theta < 0)
                        {
                            c_p = 4.18;
                        }
                        else
                        {
                            c_p = 4.21755 - 2.74E-03 * theta + 6.6476E-05 * pow2(theta) - 6.73039E-07 * pow3(theta) + 2.82408E-09 * pow4(theta);
                        }

                        break;


                    case "Antifrogen N":
                        var cp_konz = 4.18721572462015 + Konz * (-0.128473400618506 + Konz * (0.00172128557658911 + Konz * -7.25473110359279E-06));
                        var cp_theta = theta * (0.0055608043288931 + theta * 5.7083594194094E-06);
                        var cp_konz_theta = 1 + Konz * (-0.0280995830314945 + Konz * (0.000371176275682878 + Konz * -1.33645893913637E-06));
                        var cp_theta2 = theta * 0.00136822383359326;
                        c_p = (cp_konz + cp_theta) / (cp_konz_theta + cp_theta2);
                        break;


                    case "Antifrogen L":
                        cp_konz = (4.20516550637991 - 0.0445992244819161 * Konz + 0.0146673300618664 * theta);
                        cp_theta = (0.000177527345219887 * pow2(Konz) - 0.0000127564007507965 * pow2(theta) - 0.000103415624862362 * Konz * theta);
                        cp_konz_theta = (1 - 0.00862047955494431 * Konz + 0.00366772139720607 * theta + 0.0000504906901045242 * pow2(Konz));
                        cp_theta2 = (-0.00000526145004586746 * pow2(theta) - 0.0000330267342091514 * Konz * theta);
                        c_p = (cp_konz + cp_theta) / (cp_konz_theta + cp_theta2);
                        break;

                    case "Pekasol2000":
                        double X = ((-0.002554 * pow2(Konz) + 1.2458 * Konz + 0.92454) / 100);
                        cp_konz = (1 + 0.00029021 * theta - 0.000011903 * pow2(theta) + 0.00000016533 * pow3(theta)) * 4.2337;
                        cp_theta = (0.99998 - 0.0012041 * theta - 0.00010925 * pow2(theta) + 0.0000016847 * pow3(theta)) * -2.5569;
                        cp_konz_theta = (1 + 0.00043061 * theta - 0.00036573 * pow2(theta) + 0.0000052023 * pow3(theta)) * 1.4148;
                        cp_theta2 = (1 + 0.0053626 * theta - 0.0005818 * pow2(theta) + 0.0000078424 * pow3(theta)) * -0.46598;
                        c_p = cp_konz + cp_theta * X + cp_konz_theta * pow2(X) + cp_theta2 * pow3(X);
                        break;

                    default:
                        throw new Exception("Wärmekapazität_K");
                }
                return c_p;
            }
        }
        public static double Wärmeleitfähigkeit_K(string Kühlmittel_Typ, double Konz, double theta)
        {
            var med = ts_wt_main.get_med(Kühlmittel_Typ);
            if (med != null) {
                return dim2r(med.f_wleitf_fl.Invoke(celsius(theta), Konz) / (W / (m * K)));
            } else {
                double λ;
                double λ_konz;
                double λ_theta;
                double λ_konz_theta;
                switch (Kühlmittel_Typ) {
                    case "Wasser":
                        if (theta < 0)
                            λ = 1000;
                        else
                            λ = 0.001 * (708.06547 - 152.26276 * exp(-theta / 61.47898));
                        break;


                    case "Antifrogen N":
                        λ_konz = 0.578896057180452 + Konz * (-0.0119343918073561 + Konz * (0.000164555522934425 + Konz * -6.44546823660412E-07));
                        λ_theta = theta * (-0.00315999814024087 + theta * 0.0000126472880253299);
                        λ_konz_theta = 1 + Konz * (-0.013065688128841 + Konz * 0.000159436872612060);
                        var λ_theta2 = theta * (-0.00722867005518267 + theta * 0.0000292455401726651);
                        λ = (λ_konz + λ_theta) / (λ_konz_theta + λ_theta2);
                        break;


                    case "Antifrogen L":
                        // For this coolant the fallback calls Debugger.Break and then throws, so
                        // its conductivity is only available through the medium lookup.
                        System.Diagnostics.Debugger.Break();
                        throw new Exception("Wärmeleitfähigkeit_K");

                    case "Pekasol2000":
                        double X = ((-0.002554 * pow2(Konz) + 1.2458 * Konz + 0.92454) / 100);
                        λ_konz = 587.46 + 1.2479 * theta;
                        λ_theta = (-1.5194 - 0.0046189 * theta) * 100;
                        λ = (λ_konz + λ_theta * X) / 1000;
                        break;

                    default:
                        throw new Exception("Wärmeleitfähigkeit_K");
                }
                return λ;
            }
        }
        public static double kinViskosität_K(string Kühlmittel_Typ, double Konz, double theta)
        {
            var med = ts_wt_main.get_med(Kühlmittel_Typ);
            if (med != null) {
                return dim2r(med.f_kinvis_fl(celsius(theta), Konz) / (m2 / s));
            } else {
                double ν;
                double ν_konz;
                double ν_theta;
                double ν_konz_theta;
                switch (Kühlmittel_Typ) {
                    case "Wasser":
                        if (theta < 0)
                            ν = 0;
                        else
                            ν = 0.000001 * (0.11395 + 0.74514 * exp(-theta / 16.53508) + 0.92933 * exp(-theta / 60.02784));
                        break;


                    case "Antifrogen N":
                        // As in Wärmeleitfähigkeit_K, this coolant has no viscosity fit here and
                        // only works through the medium lookup.
                        System.Diagnostics.Debugger.Break();
                        throw new Exception("kinViskosität_K");

                    case "Antifrogen L":
                        ν_konz = (1.62332185893715 + Konz * (0.0359364271588099 + Konz * 0.00428207797257478));
                        ν_theta = (theta * (0.0151453428254536 + theta * (0.000935668882623524 + theta * -4.31328070344575E-06)));
                        ν_konz_theta = (1 + Konz * -0.00408766459237199);
                        double ν_theta2 = (theta * (0.0499443807458634 + theta * (0.0011606702008305 + theta * 0.00000953043902815835)));
                        ν = (ν_konz + ν_theta) / (ν_konz_theta + ν_theta2) * 0.000001;
                        break;


                    case "Pekasol2000":
                        double X = ((-0.002554 * pow2(Konz) + 1.2458 * Konz + 0.92454) / 100);
                        // Dynamic viscosity comes from the exponential of a polynomial in Tau =
                        // theta/100 and X; it is scaled by 0.001 and divided by Dichte_K to give a
                        // kinematic value.
                        var Tau = theta / 100;
                        var Eta_konz = 0.803322 - 3.18335 * Tau + 1.35797 * pow2(Tau) + 1.24694 * pow3(Tau);
                        var Eta_theta = -0.393199 - 0.274838 * Tau + 4.63776 * pow2(Tau) - 10.7461 * pow3(Tau);
                        var Eta_konz_theta = 1.9578 + 1.4665 * Tau - 7.16927 * pow2(Tau) + 15.4133 * pow3(Tau);
                        var Eta_theta2 = -0.39967 - 1.7779 * Tau + 4.7043 * pow2(Tau) - 8.2389 * pow3(Tau);
                        var Eta = exp(Eta_konz + Eta_theta * X + Eta_konz_theta * pow2(X) + Eta_theta2 * pow3(X));
                        ν = 0.001 * Eta / Dichte_K(Kühlmittel_Typ, Konz, theta);
                        break;

                    default:
                        throw new Exception("kinViskosität_K");
                }
                return ν;
            }
        }
        public static double Prandlzahl_K(string Kühlmittel_Typ, double Konz, double theta)
        {
            double ρ = Dichte_K(Kühlmittel_Typ, Konz, theta);
            var cp = Wärmekapazität_K(Kühlmittel_Typ, Konz, theta);
            var ν = kinViskosität_K(Kühlmittel_Typ, Konz, theta);
            var λ = Wärmeleitfähigkeit_K(Kühlmittel_Typ, Konz, theta);
            // Pr = ν·ρ·c_p/λ, with 1000 converting c_p from kJ to J.
            return 1000 * ν * ρ * cp / λ;
        }
        public Randbedingungen Einlesen_NachrechnungsRB()
        {
            // Returns a Randbedingungen with default values only.
            Randbedingungen RB = new Randbedingungen();
            return RB;
        }

        /// <summary>
        /// Rating run: geometry and inlet states are fixed, and the coolant outlet temperature
        /// RB.theta_KA is searched until the air-side heat Q_dot_ges and the coolant-side heat
        /// m·c_p·(theta_KA − theta_KE) agree. Stages 1 to 3 bracket the answer and stage 4 narrows
        /// it by linear interpolation. Throws te_wt_calc for stalled searches and aborts.
        /// </summary>
        public static WT_Daten WT_Nachrechnung(WT_Daten WT, Randbedingungen RB, int Segment_Faktor, bool zeige_Fortschritt = false)
        {
            double Q_dot1, c_pK;
            int n_Segmente, Stufe;
            double theta_KA1 = 0;
            int Zähler;
            int Zähler2;
            Fortschrittsdaten FD = new Fortschrittsdaten();
            WT = Berechne_WT_Geometriedaten(WT);
            // Each tube row is cut into Segment_Faktor segments; e.g. 4 rows with factor 3 give 12
            // segments.
            n_Segmente = WT.n_l * Segment_Faktor;
            WT.RR = new to_autocreate_sorted_dict<int, Rohrreihendaten>();
            WT.RR[1].t_L1 = RB.theta_LE;
            WT.RR[1].x_L1 = RB.x_LE;
            WT.RR[1].rho_L1 = Dichte_trL(RB.p_ges, WT.RR[1].t_L1, WT.RR[1].x_L1);
            WT.m_dot_L_ges = RB.m_dot_L;
            // The air-side coefficient is computed once from the first segment's inlet state and
            // reused for all segments and iterations.
            WT.alpha_a = Wärmeübergangskoeffizient_Luft(WT);
            // The first guess for the coolant outlet is the air inlet temperature, raised to 0 °C
            // when the air enters below freezing.
            RB.theta_KA = RB.theta_LE;
            if (RB.theta_LE < 0) RB.theta_KA = 0;
            // Coolant mass flow from volume flow times density at coolant inlet temperature; it
            // stays fixed for the whole rating run.
            WT.m_dot_K_ges = RB.V_dot_K * Dichte_K(RB.Kühlmittel_Typ, RB.Konz, RB.theta_KE);
            c_pK = Wärmekapazität_K(RB.Kühlmittel_Typ, RB.Konz, mean(RB.theta_KE, RB.theta_KA));
            WT.Q_dot_K = WT.m_dot_K_ges * c_pK * (RB.theta_KA - RB.theta_KE);

            // Linear first profile of coolant temperatures. With 4 segments, theta_KE = 6 and
            // theta_KA = 12 in counterflow, segment 1 gets t_K2 = 12 and t_K1 = 10.5 while segment
            // 4 ends at t_K1 = 6; in parallel flow segment 1 starts at t_K1 = 6.
            for (int i = 1; i <= n_Segmente; i++) {
                var RRi = WT.RR[i];
                if (WT.Gegenstrom) {
                    RRi.t_K2 = RB.theta_KA - (i - 1.0) / n_Segmente * (RB.theta_KA - RB.theta_KE);
                    RRi.t_K1 = RB.theta_KA - (double)i / n_Segmente * (RB.theta_KA - RB.theta_KE);
                } else {
                    RRi.t_K2 = RB.theta_KE + (double)i / n_Segmente * (RB.theta_KA - RB.theta_KE);
                    RRi.t_K1 = RB.theta_KE + (i - 1.0) / n_Segmente * (RB.theta_KA - RB.theta_KE);
                }
            }

            FD.INIT_Fortschritt = 1.0 / 3;
            FD.Berechnungs_Fortschritt = 1;
            FD.Berechnungsfortschritt_Bezug = 1;
            // True when the coolant enters colder than the air, i.e. the air is cooled; it flips
            // the sign tests in all stages.
            var Vertausch_RB = RB.theta_KE < RB.theta_LE;

            Stufe = 1;
            Zähler = 0;
            Zähler2 = 0;
            double Q_dot2;
            double theta_Kalt_Grenze = 0, Q_dot_kalt_grenze = 0, theta_Warm_Grenze = 0, Q_dot_warm_Grenze = 0;
            do {
                // Heat flow of the previous pass, used both for the convergence tests and for
                // detecting a pass that changes nothing.
                Q_dot1 = WT.Q_dot_ges;
                WT = Berechne_Wärmeströme_Luft(WT, n_Segmente, RB.p_ges, RB.Kühlmittel_Typ, RB.Konz);
                if (WT.Fehler) break;
                // Positive when the air side transfers more heat than the coolant side currently
                // absorbs, comparing magnitudes only.
                Q_dot2 = abs(WT.Q_dot_ges) - abs(WT.Q_dot_K);
                c_pK = Wärmekapazität_K(RB.Kühlmittel_Typ, RB.Konz, mean(RB.theta_KE, RB.theta_KA));
                switch (Stufe) {
                    case 1: // Anfangsinitialisierung
                        // Stage 1 sets the outlet directly from the energy balance, e.g. theta_KE
                        // = 6, Q_dot_ges = 12, m_dot_K_ges = 2, c_pK = 4 gives 7.5.
                        RB.theta_KA = RB.theta_KE + WT.Q_dot_ges / WT.m_dot_K_ges / c_pK;


                        // An outlet identical to the previous stage-1 value means the iteration is
                        // stuck, reported as error 1.
                        if (RB.theta_KA == theta_KA1) {
                            throw new te_wt_calc(1);
                        } else
                            theta_KA1 = RB.theta_KA;

                        // In the cooling case the outlet is put back to the air inlet temperature
                        // after recording it, so the next pass starts from the widest temperature
                        // difference.
                        if (Vertausch_RB)
                            RB.theta_KA = RB.theta_LE;

                        if (WT.Gegenstrom) {
                            // Error 1 is raised if the segment where coolant leaves already
                            // carries more (or, for cooling, less) heat than the whole coolant
                            // side while the total heat did not change between passes.
                            if ((Vertausch_RB && (WT.Q_dot_K < WT.RR[n_Segmente].Q_dot) || !Vertausch_RB && (WT.Q_dot_K > WT.RR[n_Segmente].Q_dot)) && Q_dot1 == WT.Q_dot_ges) {
                                throw new te_wt_calc(1);
                            }
                        } else if ((Vertausch_RB && (WT.Q_dot_K < WT.RR[1].Q_dot) || !Vertausch_RB && (WT.Q_dot_K > WT.RR[1].Q_dot)) && Q_dot1 == WT.Q_dot_ges) {
                            throw new te_wt_calc(1);
                        }

                        // Stage 2 starts once the magnitude comparison has the sign that marks one
                        // end of the bracket.
                        if ((Vertausch_RB && (Q_dot2 < 0) || !Vertausch_RB && (Q_dot2 > 0)) && Stufe == 1) {
                            Stufe = 2;
                            FD.INIT_Fortschritt_Gesamt = 1.0 / 3;
                        }

                        if (FD.INIT_Fortschritt_Bezug < abs(Q_dot2) && Stufe == 1) {
                            FD.INIT_Fortschritt_Bezug = abs(Q_dot2);
                            FD.INIT_Fortschritt_Gesamt = 0;
                            FD.INIT_Zusatztext = "Initialisierung - suche untere Grenztemperatur...";
                        } else if (Stufe == 1) {
                            FD.INIT_Fortschritt = abs(Q_dot2);
                            FD.INIT_Fortschritt_Gesamt = (1 - Q_dot2 / FD.INIT_Fortschritt_Bezug) / 3;
                        }

                        break;

                    case 2: // unteren Grenztemperatur suchen
                        // Each later stage waits until the air-side result settles for the current
                        // theta_KA: a change below 3e-6 after more than 5 passes, or below 1 after
                        // more than 500 passes.
                        if (abs(WT.Q_dot_ges - Q_dot1) < 0.000003 && Zähler > 5 || abs(WT.Q_dot_ges - Q_dot1) < 1 && Zähler > 500) {
                            Q_dot2 = abs(WT.Q_dot_ges) - abs(WT.Q_dot_K);
                            Zähler = 0;
                            // If the imbalance has the sign for this bracket end, the outlet
                            // becomes theta_Kalt_Grenze with its imbalance; otherwise the outlet
                            // moves halfway toward the air inlet temperature and is tested again.
                            if (Vertausch_RB && (WT.Q_dot_ges - WT.Q_dot_K < 0) || !Vertausch_RB && (WT.Q_dot_ges - WT.Q_dot_K > 0)) {
                                theta_Kalt_Grenze = RB.theta_KA;
                                Q_dot_kalt_grenze = WT.Q_dot_ges - WT.Q_dot_K;
                                Stufe = 3;
                                FD.INIT_Fortschritt_Gesamt = 2.0 / 3;
                                FD.INIT_Fortschritt_Bezug = 0;
                            } else {
                                RB.theta_KA = mean(RB.theta_KA, RB.theta_LE);
                            }

                            if (FD.INIT_Fortschritt_Bezug < abs(Q_dot2) && Stufe == 2) {
                                FD.INIT_Fortschritt_Bezug = abs(Q_dot2);
                                FD.INIT_Fortschritt_Gesamt = 1.0 / 3;
                            } else if (Stufe == 2) {
                                FD.INIT_Fortschritt = abs(Q_dot2);
                                FD.INIT_Fortschritt_Gesamt = 1.0 / 3 + (1 - Q_dot2 / FD.INIT_Fortschritt_Bezug) / 3;
                            }
                        }

                        break;

                    case 3: // obere Grenztemperatur suchen
                        if (abs(WT.Q_dot_ges - Q_dot1) < 0.000003 && Zähler > 5 || abs(WT.Q_dot_ges - Q_dot1) < 1 && Zähler > 500) {
                            Zähler = 0;
                            // Same search for the opposite bracket end, now halving the distance
                            // toward the coolant inlet temperature.
                            if (Vertausch_RB && (WT.Q_dot_ges - WT.Q_dot_K > 0) || !Vertausch_RB && (WT.Q_dot_ges - WT.Q_dot_K < 0)) {
                                theta_Warm_Grenze = RB.theta_KA;
                                Q_dot_warm_Grenze = WT.Q_dot_ges - WT.Q_dot_K;
                                Stufe = 4;
                                FD.INIT_Fortschritt_Gesamt = 1;
                                FD.Berechnungsfortschritt_Bezug = abs(Q_dot_kalt_grenze - Q_dot_warm_Grenze);
                                FD.Berechnungs_Fortschritt = abs(Q_dot_kalt_grenze - Q_dot_warm_Grenze);
                                // Linear interpolation for zero imbalance: with theta_Kalt_Grenze
                                // = 10, Q = −2 and theta_Warm_Grenze = 14, Q = 3 the new outlet is
                                // (10·3 − 14·(−2)) / (3 + 2) = 11.6.
                                RB.theta_KA = (theta_Kalt_Grenze * Q_dot_warm_Grenze - theta_Warm_Grenze * Q_dot_kalt_grenze) / (Q_dot_warm_Grenze - Q_dot_kalt_grenze);
                            } else {
                                RB.theta_KA = mean(RB.theta_KA, RB.theta_KE);
                            }

                            if (FD.INIT_Fortschritt_Bezug < abs(Q_dot2) && Stufe == 3) {
                                FD.INIT_Fortschritt_Bezug = abs(Q_dot2);
                                FD.INIT_Fortschritt_Gesamt = 2.0 / 3;
                                FD.INIT_Zusatztext = "Initialisierung - suche obere Grenztemperatur...";
                            } else if (Stufe == 3) {
                                FD.INIT_Fortschritt = abs(Q_dot2);
                                FD.INIT_Fortschritt_Gesamt = 2.0 / 3 + (1 - FD.INIT_Fortschritt / FD.INIT_Fortschritt_Bezug) / 3;
                            }
                        }

                        break;

                    case 4: // optimale Temperatur suchen
                        if (abs(WT.Q_dot_ges - Q_dot1) < 0.000003 && Zähler > 5 || abs(WT.Q_dot_ges - Q_dot1) < 1 && Zähler > 500) {
                            Zähler = 0;
                            Q_dot2 = abs(WT.Q_dot_ges) - abs(WT.Q_dot_K);
                            // The bracket end whose imbalance has the same sign as the new result
                            // is replaced. If the replaced end equals the current outlet exactly,
                            // no progress is possible and error 2 is thrown.
                            if (Q_dot2 < 0d) {
                                if (theta_Kalt_Grenze == RB.theta_KA) {
                                    throw new te_wt_calc(2);
                                }

                                theta_Kalt_Grenze = RB.theta_KA;
                                Q_dot_kalt_grenze = WT.Q_dot_ges - WT.Q_dot_K;
                            } else {
                                if (theta_Warm_Grenze == RB.theta_KA) {
                                    throw new te_wt_calc(2);
                                }

                                theta_Warm_Grenze = RB.theta_KA;
                                Q_dot_warm_Grenze = WT.Q_dot_ges - WT.Q_dot_K;
                            }

                            FD.Berechnungs_Fortschritt = abs(Q_dot_kalt_grenze - Q_dot_warm_Grenze);
                            RB.theta_KA = (theta_Kalt_Grenze * Q_dot_warm_Grenze - theta_Warm_Grenze * Q_dot_kalt_grenze) / (Q_dot_warm_Grenze - Q_dot_kalt_grenze);
                        }

                        break;
                }

                // Keeps the outlet on the physical side of the air temperature: in counterflow it
                // may not pass the air inlet temperature in the direction of the heat flow; in
                // parallel flow a warming coolant may not exceed the last segment's air outlet.
                if (WT.Gegenstrom) {
                    if (RB.theta_KA > RB.theta_LE && WT.Q_dot_ges >= 0 || (RB.theta_KA < RB.theta_LE && WT.Q_dot_ges <= 0)) {
                        RB.theta_KA = RB.theta_LE;
                    }
                    // The coolant leaves at segment 1 in counterflow and at the last segment in
                    // parallel flow, so the new outlet is written there before the profile is
                    // redistributed.
                    WT.RR[1].t_K2 = RB.theta_KA;
                } else {
                    if (RB.theta_KA > WT.RR[n_Segmente].t_L2 && WT.Q_dot_ges >= 0) {
                        RB.theta_KA = WT.RR[n_Segmente].t_L2;
                    }
                    WT.RR[n_Segmente].t_K2 = RB.theta_KA;
                }

                // Coolant-side heat for the current outlet, then the segment coolant temperatures
                // are redistributed by each segment's share of that heat.
                WT.Q_dot_K = WT.m_dot_K_ges * c_pK * (RB.theta_KA - RB.theta_KE);
                WT = aktualisiere_Kühlmitteltemperaturen(WT, n_Segmente, RB.theta_KE, RB.theta_KA, WT.Q_dot_K, true);
                Zähler2 += 1;
                Zähler += 1;

                // Checked once per pass, so an abort takes effect only after the current air-side
                // calculation finishes.
                if (Abbruch_flag) {
                    throw new te_wt_calc(0);
                }
            } while (!((abs(WT.Q_dot_ges - WT.Q_dot_K) < 0.004 && Stufe == 4) || (abs(WT.Q_dot_ges - WT.Q_dot_K) < 0.01 && Zähler2 > 2000)));

            return WT;
        }

        private Randbedingungen Einlesen_AuslegungsRB()
        {
            // Returns a Randbedingungen with default values only.
            Randbedingungen RB = new Randbedingungen();
            return RB;
        }

        public static WT_Daten WT_Auslegung(WT_Daten WT, Randbedingungen RB, int Segment_Faktor, bool nachrechnung = false)
        {
            // funktionsparameter
            // WT_Auslegung                  - [ WT_Daten ]                         - Auslegungsdaten
            // WT                            - [ WT_Daten ]                         - Geometriedaten
            // RB                            - [ Randbedingungen ]                  - Randbedingungen
            // Segment_Faktor                - [ Integer ]                          - Anzahl Segmente je Rohrreihe
            // nachrechnung                  - [ Boolean ]                          - steuert den Abbruch der WT_Auslegung für Nachrechnung

            // *Zweck und Vorgehensweise:
            // Diese Funktion ruft den Simulationsalgorithmus auf und errechnet
            // die ungekoppelte Rohrheizflächen-Auslegung

            int n_Segmente, Zähler = 0, Zähler2 = 0;
            double c_pK;
            bool Vertausch_RB;
            double Q_dot1;

            // Unless nachrechnung is set, the row count restarts at 0 and the loop below tries 1,
            // 2, 3 … rows.
            if (!(nachrechnung)) WT.n_l = 0;
            WT.RR = new to_autocreate_sorted_dict<int, Rohrreihendaten>();
            c_pK = 0;

            do {
                if (!(nachrechnung)) WT.n_l = WT.n_l + 1;
                n_Segmente = WT.n_l * Segment_Faktor;
                WT = Berechne_WT_Geometriedaten(WT);
                WT.RR[1].t_L1 = RB.theta_LE;
                WT.RR[1].x_L1 = RB.x_LE;
                WT.RR[1].rho_L1 = Dichte_trL(RB.p_ges, WT.RR[1].t_L1, WT.RR[1].x_L1);
                WT.m_dot_L_ges = RB.m_dot_L;
                WT.alpha_a = Wärmeübergangskoeffizient_Luft(WT);
                // Required heat from the air enthalpy difference between inlet and target outlet;
                // it is overwritten at the end with the coolant-side value.
                WT.Q_dot_K = RB.m_dot_L * (Enthalpie(RB.theta_LE, RB.x_LE) - Enthalpie(RB.theta_LA, RB.x_LA));

                // Both coolant temperatures are given in design mode, so the same linear profile
                // as in the rating run is used as starting point.
                for (int i = 1; i <= n_Segmente; i++) {
                    var RRi = WT.RR[i];
                    if (WT.Gegenstrom) {
                        RRi.t_K2 = RB.theta_KA - (i - 1.0) / n_Segmente * (RB.theta_KA - RB.theta_KE);
                        RRi.t_K1 = RB.theta_KA - (double)i / n_Segmente * (RB.theta_KA - RB.theta_KE);
                    } else {
                        RRi.t_K2 = RB.theta_KE + (double)i / n_Segmente * (RB.theta_KA - RB.theta_KE);
                        RRi.t_K1 = RB.theta_KE + (i - 1.0) / n_Segmente * (RB.theta_KA - RB.theta_KE);
                    }
                }

                Vertausch_RB = (RB.theta_KE < RB.theta_LE) ;
                Zähler = 0;

                // With coolant temperatures fixed, this loop repeats the air-side pass and derives
                // the coolant mass flow that carries the computed heat until Q_dot_ges settles.
                do {
                    Q_dot1 = WT.Q_dot_ges;
                    WT = Berechne_Wärmeströme_Luft(WT, n_Segmente, RB.p_ges, RB.Kühlmittel_Typ, RB.Konz);
                    if (WT.Fehler) break;
                    var Q_dot2 = abs(WT.Q_dot_ges) - abs(WT.Q_dot_K);

                    if (WT.Gegenstrom) {
                        // Same outlet clamping as in WT_Nachrechnung; a clamped outlet changes the
                        // temperature difference used for the mass flow below.
                        if (RB.theta_KA > RB.theta_LE && WT.Q_dot_ges >= 0 || (RB.theta_KA < RB.theta_LE && WT.Q_dot_ges <= 0)) {
                            RB.theta_KA = RB.theta_LE;
                        }
                        WT.RR[1].t_K2 = RB.theta_KA;
                    } else {
                        if (RB.theta_KA > WT.RR[n_Segmente].t_L2 && WT.Q_dot_ges >= 0) {
                            RB.theta_KA = WT.RR[n_Segmente].t_L2;
                        }
                        WT.RR[n_Segmente].t_K2 = RB.theta_KA;
                    }

                    c_pK = Wärmekapazität_K(RB.Kühlmittel_Typ, RB.Konz, mean(RB.theta_KE, RB.theta_KA));
                    // Mass flow so that m·c_p·(theta_KA − theta_KE) equals the air-side heat;
                    // equal inlet and outlet temperatures would divide by zero.
                    WT.m_dot_K_ges = WT.Q_dot_ges / c_pK / (RB.theta_KA - RB.theta_KE);
                    // Passing Q_dot_ges as total makes each segment's coolant temperature change
                    // proportional to its own heat share.
                    WT = aktualisiere_Kühlmitteltemperaturen(WT, n_Segmente, RB.theta_KE, RB.theta_KA, WT.Q_dot_ges, false);
                    Zähler2 += 1;
                    Zähler += 1;

                    if (Abbruch_flag) {
                        throw new te_wt_calc(0);
                    }

                } while (!((abs(WT.Q_dot_ges - Q_dot1) < 0.000003 && Zähler > 5) || (abs(WT.Q_dot_ges - Q_dot1) < 1 && Zähler > 500)));

                // Exceeding max_RR rows is reported as error 1 with a text message.
                if (WT.n_l > WT.max_RR) {
                    throw new te_wt_calc(1, "Der gewünschte Luftaustrittszustand kann nicht erreicht werden! Die Berechnung wird abgebrochen!");
                }

                // In nachrechnung mode only the given row count is evaluated.
                if (nachrechnung) break;
            } while (!((WT.Q_dot_ges / abs(WT.Q_dot_ges) * WT.RR[n_Segmente].t_L2 <= WT.Q_dot_ges / abs(WT.Q_dot_ges) * RB.theta_LA) && (WT.RR[n_Segmente].x_L2 <= RB.x_LA)));

            // Replaces the enthalpy-based target with the coolant-side heat from the final mass
            // flow and temperatures.
            WT.Q_dot_K = WT.m_dot_K_ges * c_pK * (RB.theta_KA - RB.theta_KE);
            return WT;
        }
        /// <summary>
        /// Marches the air through segments 1..Anz_Segmente. Per segment, an outer loop iterates
        /// the wall temperature, the wet-fin efficiency and the overall coefficient K until the
        /// mid-segment air temperature and alpha_i settle. The outlet state then becomes the next
        /// segment's inlet, and the segment heats are summed into Q_dot_ges. Coolant temperatures
        /// t_K1/t_K2 are read, not changed.
        /// </summary>
        public static WT_Daten Berechne_Wärmeströme_Luft(WT_Daten WT, int Anz_Segmente, double p_ges, string Kühlmittel_Typ, double Konz)
        {
            bool Stark_Suchen;
            double theta_Wand;
            double Korrekturfaktor = 1;
            double theta_Wandstart, Z, f_Min, f_Max;
            double X, Y;
            double Z_alt;
            double x_W2_max;
            double alpha_Wasserfilm2;
            double eta_Rx;
            double x_Kond;
            double dh_nach_dnq;
            double alpha_i_alt;
            double RRi_t_Lm_alt;
            int d;

            for (int i = 1; i <= Anz_Segmente; i++) {
                var RRi = WT.RR[i];
                Stark_Suchen = true;
                // Holds the previous call's mean coolant temperature as damping partner for the
                // first wall estimate of later passes.
                theta_Wandstart = RRi.t_Km;
                X = 0;
                Y = 0;
                Z = 0;
                f_Min = 0;
                f_Max = 0;
                RRi.t_Km = mean(RRi.t_K2, RRi.t_K1);
                d = 0;

                do {
                    // The first pass takes the wall at the coolant mean temperature. Later passes
                    // use t_Lm − K/alpha_as·(t_Lm − t_Km), averaged with the previous wall value
                    // to damp oscillation; e.g. 20 − 0.6·12 = 12.8, averaged with 8, gives 10.4.
                    if (Stark_Suchen)
                    {
                        theta_Wand = RRi.t_Km;
                    }
                    else
                    {
                        theta_Wand = RRi.t_Lm - RRi.K / RRi.alpha_as * (RRi.t_Lm - RRi.t_Km);
                        theta_Wand = mean(theta_Wand, theta_Wandstart);
                    }
                    theta_Wandstart = theta_Wand;

                    // Saturation humidity at the wall, capped at the air's own humidity so that a
                    // wall above the dew point yields no condensation.
                    var x_W1_max = Abs_Feuchte(p_ges, theta_Wand, 1);
                    if (x_W1_max > RRi.x_L1) x_W1_max = RRi.x_L1;
                    double dh_nach_dt;
                    if (RRi.t_L1 - theta_Wand == 0)
                    {
                        dh_nach_dt = 1;
                    }
                    else
                    {
                        // Enhancement factor for a wet surface, e.g. t_L1 = 25, wall 10, x_L1 −
                        // x_W = 0.0024 gives 1 + 2483.6·0.00016 ≈ 1.397; a dry wall gives 1. Equal
                        // air and wall temperatures are set to 1 to avoid dividing by zero.
                        dh_nach_dt = 1 + r_0 / c_pL * (RRi.x_L1 - x_W1_max) / (RRi.t_L1 - theta_Wand);
                    }

                    // Wet-surface coefficient for the bare tube, raised with the factor to the
                    // power 0.81.
                    var alpha_Wasserfilm = WT.alpha_a * pow(dh_nach_dt, 0.81);
                    if (Stark_Suchen)
                    {
                        // On the first pass the mean air temperature is taken as the inlet value
                        // and the fin efficiency is seeded from the dry coefficient.
                        RRi.t_Lm = RRi.t_L1;
                        RRi.eta_R = Rippenwirkungsgrad(WT, WT.alpha_a);
                        Z_alt = RRi.t_Lm;
                    }

                    var n = 0;
                    var stop_iter = false;
                    // Finds the mean fin temperature Z so that f(Z) = eta_R − (t_Lm − Z)/(t_Lm −
                    // theta_Wand) is zero, recomputing eta_R from the wet coefficient at Z on
                    // every step. Case 0 tries the direct estimate and ends if eta_R is already
                    // stable.
                    do {
                        switch (n) {
                            case 0:
                                Z = RRi.t_Lm - (RRi.t_Lm - theta_Wand) * RRi.eta_R;
                                stop_iter = true;
                                break;

                            case 1:
                                // If the direct estimate did not settle, the bracket starts at the
                                // wall temperature.
                                Z = theta_Wand;
                                stop_iter = false;
                                break;

                            case 2:
                                X = theta_Wand;
                                // With Z at the wall f equals eta_R − 1, stored as f_Min; the
                                // other bracket end is the air mean temperature.
                                f_Min = RRi.eta_R - (RRi.t_Lm - Z) / (RRi.t_Lm - theta_Wand);
                                Z = RRi.t_Lm;
                                break;

                            case 3:
                                Y = RRi.t_Lm;
                                // At Z = t_Lm, f equals eta_R, stored as f_Max; the first
                                // interpolated Z lies between wall and air temperature.
                                f_Max = RRi.eta_R - (RRi.t_Lm - Z) / (RRi.t_Lm - theta_Wand);
                                Z = (X * f_Max - Y * f_Min) / (f_Max - f_Min);
                                break;

                            default:
                                // Moves the bracket end that has the same sign as f, then
                                // interpolates again with the end values f_Min and f_Max from
                                // cases 2 and 3. Stops on |f| < 1e-5 or a bracket narrower than
                                // 1e-10.
                                var f = RRi.eta_R - (RRi.t_Lm - Z) / (RRi.t_Lm - theta_Wand);
                                if (f > 0) {
                                    Y = Z;
                                } else if (f < 0) {
                                    X = Z;
                                }
                                Z = (X * f_Max - Y * f_Min) / (f_Max - f_Min);
                                if (abs(f) < 0.00001 || abs(Y - X) < 0.0000000001) stop_iter = true;
                                break;
                        }

                        Z_alt = Z;
                        // Wet-fin coefficient at the current fin temperature, with the same capped
                        // saturation humidity and factor as for the wall.
                        x_W2_max = Abs_Feuchte(p_ges, Z, 1);
                        if (x_W2_max > RRi.x_L1) x_W2_max = RRi.x_L1;
                        if (RRi.t_L1 - Z == 0)
                        {
                            dh_nach_dt = 1;
                        }
                        else
                        {
                            dh_nach_dt = 1 + r_0 / c_pL * (RRi.x_L1 - x_W2_max) / (RRi.t_L1 - Z);
                        }
                        alpha_Wasserfilm2 = WT.alpha_a * pow(dh_nach_dt, 0.81);
                        eta_Rx = RRi.eta_R;
                        RRi.eta_R = Rippenwirkungsgrad(WT, alpha_Wasserfilm2);
                        n += 1;
                        // After 1000 steps the fin loop is abandoned with error 100 naming the
                        // segment.
                        if (n == 1000) throw new te_wt_calc(100, "Funktion: Berechne_Wärmeströme_Luft\r\nVariable: konv02\r\nSegment: " + format(i));
                    } while (!(abs(RRi.eta_R - eta_Rx) < 0.00001 & stop_iter));

                    double x_Diff;
                    if (RRi.t_L1 - theta_Wand == 0) {
                        x_Diff = 0;
                    } else {
                        // Humidity drop per kelvin between air inlet and wall; zero or negative
                        // means no condensation in this segment.
                        x_Diff = (RRi.x_L1 - x_W1_max) / (RRi.t_L1 - theta_Wand);
                    }

                    if (x_Diff > 0)
                    {
                        // Condensation slope corrected for the fins: the fin share of condensate
                        // relative to the wall share, divided by the same ratio for the
                        // temperature differences, both weighted by A_R/A_G.
                        Korrekturfaktor = 1 + WT.A_R / WT.A_G * (RRi.x_L1 - x_W2_max) / (RRi.x_L1 - x_W1_max);
                        var Korrekturfaktor2 = (1 + WT.A_R / WT.A_G * (RRi.t_L1 - Z) / (RRi.t_L1 - theta_Wand));
                        x_Kond = x_Diff * Korrekturfaktor / Korrekturfaktor2;
                    }
                    else
                    {
                        x_Kond = 0;
                    }
                    // Humidity at the mid-segment air temperature along the condensation slope.
                    RRi.x_Lm = RRi.x_L1 - x_Kond * (RRi.t_L1 - RRi.t_Lm);
                    double Differenzterm_Wasserenthalpie;
                    if (RRi.x_L1 * RRi.t_L1 - RRi.x_Lm * RRi.t_Lm != 0)
                    {
                        // Sensible share of the water vapour per kelvin, set to 0 when the
                        // humidity-temperature products are equal and clamped to 0 if negative.
                        Differenzterm_Wasserenthalpie = c_pD * (RRi.x_L1 * RRi.t_L1 - RRi.x_Lm * RRi.t_Lm) / (RRi.t_L1 - RRi.t_Lm);
                    }
                    else
                    {
                        Differenzterm_Wasserenthalpie = 0;
                    }

                    if (Differenzterm_Wasserenthalpie < 0) Differenzterm_Wasserenthalpie = 0;
                    // Effective specific heat: dry air plus latent heat of the condensing water
                    // plus vapour sensible heat, in kJ/(kg K).
                    dh_nach_dnq = c_pL + x_Kond * r_0 + Differenzterm_Wasserenthalpie;
                    // Outer coefficient referred to A_a: bare tube at the wet wall coefficient
                    // plus fins at the wet-fin coefficient weighted by their efficiency.
                    RRi.alpha_as = alpha_Wasserfilm * WT.A_G / WT.A_a + alpha_Wasserfilm2 * RRi.eta_R * WT.A_R / WT.A_a;
                    alpha_i_alt = RRi.alpha_i;
                    RRi.alpha_i = Wärmeübergangskoeffizient_Kühlmittel(WT, Kühlmittel_Typ, Konz, RRi.t_Km);
                    // 1/K sums the inner coefficient, inner fouling and tube-wall conduction
                    // (cylinder formula with d_a/d_i), all scaled by A_a/A_i, plus the outer
                    // coefficient, coating and outer fouling.
                    RRi.K = 1 / (WT.A_a / WT.A_i * (1 / RRi.alpha_i + WT.R_Fouling_i + WT.d_a * ln(ns_tools.Dim_tools.dim2r(WT.d_a / WT.d_i)) / 2 / WT.lambda_G) + 1 / RRi.alpha_as + WT.R_Beschichtung + WT.R_Fouling_a);
                    RRi_t_Lm_alt = RRi.t_Lm;
                    // Air temperature halfway through the segment: exponential approach toward
                    // t_Km over half the segment's outer area; /1000 turns W into kW to match
                    // dh_nach_dnq in kJ/(kg K).
                    RRi.t_Lm = RRi.t_L1 - (RRi.t_L1 - RRi.t_Km) * (1 - exp(-RRi.K * WT.A_a / Anz_Segmente / 2 / WT.m_dot_L_ges / dh_nach_dnq / 1000));
                    Stark_Suchen = false;
                    d += 1;
                    // After 1000 outer passes the segment is abandoned with error 101.
                    if (d == 1000) throw new te_wt_calc(101, "Funktion: Berechne_Wärmeströme_Luft\r\nVariable: konv01, Segment: " + format(i));
                } while (!((abs(RRi.t_Lm - RRi_t_Lm_alt) < 0.001 && abs(alpha_i_alt - RRi.alpha_i) < 0.1) && abs(Z - Z_alt) < 0.1));

                // Same exponential over the full segment area gives the air outlet; the humidity
                // falls along the same condensation slope.
                RRi.t_L2 = RRi.t_L1 - (RRi.t_L1 - RRi.t_Km) * (1 - exp(-RRi.K * WT.A_a / Anz_Segmente / WT.m_dot_L_ges / dh_nach_dnq / 1000));
                RRi.x_L2 = RRi.x_L1 - x_Kond * (RRi.t_L1 - RRi.t_L2);
                RRi.phi_L2 = Rel_Feuchte(p_ges, RRi.t_L2, RRi.x_L2);
                RRi.dh_nach_dt = dh_nach_dnq;
                // Segment heat in kW, positive when the air cools.
                RRi.Q_dot = (RRi.t_L1 - RRi.t_L2) * dh_nach_dnq * WT.m_dot_L_ges;

                // Above saturation the outlet is moved onto the saturation line with the same
                // heat, and humidity and phi are recomputed there.
                if (RRi.phi_L2 > 1)
                {
                    RRi.t_L2 = t2_L_Korrektur(RRi.Q_dot, WT.m_dot_L_ges, p_ges, RRi.t_L1, RRi.x_L1);
                    RRi.x_L2 = Abs_Feuchte(p_ges, RRi.t_L2, 1);
                    RRi.phi_L2 = Rel_Feuchte(p_ges, RRi.t_L2, RRi.x_L2);
                }


                if (i < Anz_Segmente)
                {
                    // The outlet of this segment is the inlet of the next; the last segment's
                    // outlet is the coil outlet.
                    WT.RR[i + 1].t_L1 = RRi.t_L2;
                    WT.RR[i + 1].x_L1 = RRi.x_L2;
                    WT.RR[i + 1].rho_L1 = Dichte_trL(p_ges, RRi.t_L1, RRi.x_L1);
                }
            }
            // Q_dot_ges is the sum over all segments; a total of exactly zero is reported as error
            // 3.
            WT.Q_dot_ges = 0;
            for (int id = 1; id <= Anz_Segmente; id++)
            {
                var rry = WT.RR[id];
                WT.Q_dot_ges += rry.Q_dot;
            }
            if (WT.Q_dot_ges == 0)
                throw new te_wt_calc(3);

            return WT;
        }
        /// <summary>
        /// Redistributes the coolant temperature rise theta_KA − theta_KE over the segments in
        /// proportion to each segment's Q_dot / Q_dot_ges, e.g. a total rise of 6 K and a 25 % heat
        /// share give 1.5 K. Each segment's computed end is copied to the neighbouring segment's
        /// matching end.
        /// </summary>
        public static WT_Daten aktualisiere_Kühlmitteltemperaturen(WT_Daten WT, int Anz_Segmente, double theta_KE, double theta_KA, double Q_dot_ges, bool kleine_Wärmestrome_nullen)
        {
            // Only segments 1..Anz_Segmente−1 are recomputed; the last segment's far end keeps the
            // value set by the caller or the start profile.
            for (int i = 1; i <= Anz_Segmente - 1; i++)
            {
                var RRi = WT.RR[i];

                // With the flag set, heat flows below 1e-10 are set to exactly zero in the segment
                // data itself.
                if (kleine_Wärmestrome_nullen && abs(RRi.Q_dot) < 0.0000000001)
                {
                    RRi.Q_dot = 0.0;
                }
                if (WT.Gegenstrom)
                {
                    // Counterflow marches from segment 1, where the coolant leaves, toward the
                    // inlet, subtracting each share; the result may not pass theta_KE in the
                    // direction of the total change.
                    RRi.t_K1 = RRi.t_K2 - (theta_KA - theta_KE) * (RRi.Q_dot / Q_dot_ges);
                    if (theta_KA > theta_KE && RRi.t_K1 < theta_KE) RRi.t_K1 = theta_KE;
                    if (theta_KA < theta_KE && RRi.t_K1 > theta_KE) RRi.t_K1 = theta_KE;
                    WT.RR[i + 1].t_K2 = RRi.t_K1;
                }
                else
                {
                    // Parallel flow marches from the coolant inlet forward, adding each share; a
                    // warming coolant is capped at that segment's air outlet temperature.
                    RRi.t_K2 = RRi.t_K1 + (theta_KA - theta_KE) * (RRi.Q_dot / Q_dot_ges);
                    if (theta_KA > theta_KE && RRi.t_K2 > RRi.t_L2) RRi.t_K2 = RRi.t_L2;
                    WT.RR[i + 1].t_K1 = RRi.t_K2;
                }
            }

            return WT;
        }

        void CB_WT_Auslegung_Click()
        {
            // Clears the abort flag, reads geometry and design conditions, and runs the design
            // with one segment per row when the geometry reports no error.
            Abbruch_flag = false;

            WT_Daten WT = Einlesen_WT_Geometrie_Frank(true);
            if (!WT.Fehler) {
                var RB = Einlesen_AuslegungsRB();
                WT = WT_Auslegung(WT, RB, 1);
            }
        }
        void CB_WT_Nachrechnung_Click()
        {
            // Same sequence for the rating calculation with one segment per row.
            Abbruch_flag = false;
            WT_Daten WT = Einlesen_WT_Geometrie_Frank(false);
            if (!WT.Fehler)
            {
                var RB = Einlesen_NachrechnungsRB();
                WT = WT_Nachrechnung(WT, RB, 1);
            }
        }
    }
}
