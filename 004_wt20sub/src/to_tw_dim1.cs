/*
 * Runs the segment-wise cooler procedure of to_tw_dim with the medium given as a to_medium object.
 * WT_Nachrechnung and WT_Auslegung each run Vorbereiten, then the base procedure with a segment
 * factor, then Übernehmen, which copies the base segments into the richer Rohrreihendaten and
 * computes the overall results in Ergebnisse. WT_Nachrechn_Erhitzer_M1 is a separate rating for a
 * dry heater: each tube row is treated as a crossflow exchanger, and the loop repeats until the
 * heat flow stops changing. Static helpers give the pressure drop on the air side and of the tube
 * circuits and collectors. The nested classes hide the base data classes and add fields for these
 * steps.
 */
using ns_mat_classes;
using ns_tools;
using System;
using System.Reflection;
using static ns_tools.Dim;

namespace ns_wt20
{
    /// <summary> Abbruchbedingung der Auslegung: Luftaustrittstemperatur, Luftaustrittsfeuchte oder feste Rohrreihenzahl </summary>
    public enum tq_auslegung_mode
    {
        temp,
        absfeu,
        no_loop,
    }

    /// <summary>
    /// Nachfolger von to_tw_dim: dasselbe segmentweise Verfahren (trockene und feuchte Segmente), das Medium als to_medium,
    /// dazu die Nachrechnung eines Erhitzers nach FL, Luft-, Kreis- und Sammlerdruckverluste und die Ergebnisse der Auslegung.
    /// </summary>
    public class to_tw_dim1 : to_tw_dim
    {
        // Zeitwert eines 180°-Rohrbogens (Umlenkung zwischen zwei Kernrohren eines Kreises)
        public const double zeta_Bogen = 0.5;

        // Ein- und Austrittsverlust eines Sammlers (Stutzen -> Sammler, Sammler -> Kernrohre) in Staudrücken
        public const double zeta_Sammler = 1.0;

        // die Luftfunktionen und Konstanten von to_tw_dim, hier genannt für "using static ns_wt20.to_tw_dim1"
        public static new readonly Dim c_pL = to_tw_dim.c_pL;
        public static new readonly Dim c_pD = to_tw_dim.c_pD;
        public static new readonly Dim r_0 = to_tw_dim.r_0;
        public static new double Abs_Feuchte(Dim p_ges, Dim theta, double phi) => to_tw_dim.Abs_Feuchte(p_ges, theta, phi);
        public static new double Rel_Feuchte(Dim p_ges, Dim theta, Dim x) => to_tw_dim.Rel_Feuchte(p_ges, theta, x);
        public static new Dim Dichte_trL(Dim p_ges, Dim theta, double x) => to_tw_dim.Dichte_trL(p_ges, theta, x);
        public static new Dim Enthalpie(Dim theta, Dim x) => to_tw_dim.Enthalpie(theta, x);
        public static new Dim kin_Viskosität_L(Dim theta) => to_tw_dim.kin_Viskosität_L(theta);
        public static new double Prandtlzahl_L(Dim theta) => to_tw_dim.Prandtlzahl_L(theta);
        public static new Dim Wärmeleitfähigkeit_L(Dim theta) => to_tw_dim.Wärmeleitfähigkeit_L(theta);

        /// <summary>
        /// The medium's fluid property functions take the temperature and the concentration Konz;
        /// these five wrappers keep the calls in one form.
        /// </summary>
        public static Dim Dichte_K(to_medium med, double Konz, Dim theta)
        {
            return med.f_dichte_fl(theta, Konz);
        }

        public static Dim Wärmekapazität_K(to_medium med, double Konz, Dim theta)
        {
            return med.f_wkap_fl(theta, Konz);
        }

        public static Dim Wärmeleitfähigkeit_K(to_medium med, double Konz, Dim theta)
        {
            return med.f_wleitf_fl(theta, Konz);
        }

        public static Dim kinViskosität_K(to_medium med, double Konz, Dim theta)
        {
            return med.f_kinvis_fl(theta, Konz);
        }

        public static double Prandlzahl_K(to_medium med, double Konz, Dim theta)
        {
            return med.f_prantl_fl(theta, Konz);
        }

        /// <summary>
        /// The base call works on WT directly; its return value is ignored, and the same instance
        /// is returned so that calls can be chained.
        /// </summary>
        public static new WT_Daten Berechne_WT_Geometriedaten(WT_Daten WT)
        {
            to_tw_dim.Berechne_WT_Geometriedaten(WT);
            return WT;
        }

        // Nachrechnung mit Segmentfaktor_min Segmenten je Rohrreihe (0: eins)
        public static WT_Daten WT_Nachrechnung(WT_Daten WT, Randbedingungen RB)
        {
            // A Segmentfaktor_min of zero or less counts as one segment per row.
            int Segment_Faktor = Math.Max(1, WT.Segmentfaktor_min);
            // Vorbereiten must run first: it fixes V_dot_K and m_dot_L in RB and throws the frost
            // error before any calculation starts.
            Vorbereiten(WT, RB);
            to_tw_dim.WT_Nachrechnung(WT, RB, Segment_Faktor);
            return Übernehmen(WT, RB, Segment_Faktor);
        }

        /// <summary>
        /// The mode is passed unchanged to the base design procedure, which decides from it when to
        /// stop.
        /// </summary>
        public static WT_Daten WT_Auslegung(WT_Daten WT, Randbedingungen RB, tq_auslegung_mode mode)
        {
            int Segment_Faktor = Math.Max(1, WT.Segmentfaktor_min);
            Vorbereiten(WT, RB);
            to_tw_dim.WT_Auslegung(WT, RB, Segment_Faktor, mode);
            return Übernehmen(WT, RB, Segment_Faktor);
        }

        // Kühlmittelstrom der Randbedingungen für das Verfahren von to_tw_dim: Volumenstrom aus dem Massenstrom
        static void Vorbereiten(WT_Daten WT, Randbedingungen RB)
        {
            // A given mass flow takes priority: V_dot_K is recalculated from it at the medium's
            // inlet density. For example, 1000 kg/h at 1000 kg/m³ gives 1 m³/h.
            if (!Dim_tools.is_null_or_zero(RB.m_dot_K))
                RB.V_dot_K = RB.m_dot_K / Dichte_K(RB.med, RB.Konz, RB.theta_KE);
            // The air mass flow is only derived from the volume flow, at the inlet state, when no
            // mass flow is given.
            if (Dim_tools.is_null_or_zero(RB.m_dot_L))
                RB.m_dot_L = RB.V_dot_L * Dichte_trL(RB.p_ges, RB.theta_LE, RB.x_LE);
            // A null theta_K_Frost skips this check; otherwise a medium inlet colder than that
            // limit stops the calculation with e_4_frost.
            if (RB.theta_K_Frost is object && RB.theta_KE < RB.theta_K_Frost)
                throw new te_wt_calc(te_wt_calc.e_4_frost);
            // The message is passed as a function, so the string is only built when a reporter is
            // attached.
            WT.f_report_calc?.Invoke(() => "Berechnung " + ts_tools.format(WT.n_l) + " RR, " + Dim_tools.format_mm(WT.t_R, "0.#"));
        }

        // Segmente des Verfahrens von to_tw_dim in die Rohrreihendaten von to_tw_dim1 und die abgeleiteten Ergebnisse
        static WT_Daten Übernehmen(WT_Daten WT, Randbedingungen RB, int Segment_Faktor)
        {
            // A new dictionary on every call, so segments from an earlier run do not survive;
            // RR_Verfahren still holds the base segments.
            WT.RR = new to_autocreate_sorted_dict<int, Rohrreihendaten>();
            foreach (var kv in WT.RR_Verfahren)
                WT.RR[kv.Key] = new Rohrreihendaten(kv.Value);

            // Ergebnisse and calc_luft_dp read RR[1] and RR[Anz_Segmente], so they rely on the
            // segment keys running from 1 to this count.
            WT.Anz_Segmente = WT.RR.Count;
            WT.Anz_Segmente_ist = WT.Anz_Segmente;
            WT.Segmentfaktor_ist = Segment_Faktor;
            WT.m_dot_K = WT.m_dot_K_ges;

            foreach (var kv in WT.RR)
            {
                Rohrreihendaten RRD = kv.Value;
                RRD.segmentbreite = 1;
                // The base segments carry temperature and humidity; relative humidity and enthalpy
                // are added here. The humidity ratio x is cast to Dim, because Enthalpie and
                // Rel_Feuchte take it in that form.
                RRD.phi_L1 = Rel_Feuchte(RB.p_ges, RRD.t_L1, (Dim)RRD.x_L1);
                RRD.h_L1 = Enthalpie(RRD.t_L1, (Dim)RRD.x_L1);
                RRD.h_L2 = Enthalpie(RRD.t_L2, (Dim)RRD.x_L2);
                // Re and Nu are values for the whole exchanger, copied into every segment.
                RRD.Re_L = WT.Re_L;
                RRD.Nu_L = WT.Nu_L;
                RRD.Re_K = WT.Re_M;
                RRD.Nu_K = WT.Nu_M;
            }

            Ergebnisse(WT, RB);
            return WT;
        }

        // Kennwerte aus den Segmenten: Austrittszustand, Kondensat, Ströme und Geschwindigkeiten
        static void Ergebnisse(WT_Daten WT, Randbedingungen RB)
        {
            // Only the first and the last segment enter the results: the air inlet side and the
            // air outlet side.
            Rohrreihendaten erstes = WT.RR[1];
            Rohrreihendaten letztes = WT.RR[WT.Anz_Segmente];

            // The outlet state is written back into RB, so callers read theta_LA, x_LA and phi_LA
            // from the boundary conditions.
            RB.theta_LA = letztes.t_L2;
            RB.x_LA = letztes.x_L2;
            RB.phi_LA = letztes.phi_L2;

            // The heat capacity is taken at the mean of the medium's inlet and outlet
            // temperatures.
            Dim cp_K = Wärmekapazität_K(RB.med, RB.Konz, ts_tools.mean(RB.theta_KE, RB.theta_KA));
            WT.W_dot_K = WT.m_dot_K_ges * cp_K;
            WT.W_dot_L = WT.m_dot_L_ges * c_pL;
            // Temperature change of the air relative to the largest possible change. Example: air
            // at 30 °C, medium at 6 °C and a last segment leaving at 14 °C give (14 − 30) / (6 −
            // 30) = 0.667.
            WT.P_2 = Dim_tools.dim2r((letztes.t_L2 - RB.theta_LE) / (RB.theta_KE - RB.theta_LE));
            // Condensate is the drop in humidity ratio times the dry air flow, clamped at zero.
            // Example: 10000 kg/h with x falling from 0.010 to 0.008 gives 20 kg/h; heating
            // without dehumidifying gives 0.
            WT.Kondensat = WT.m_dot_L_ges * Math.Max(0, erstes.x_L1 - letztes.x_L2);

            WT.med_volstrom = WT.m_dot_K_ges / Dichte_K(RB.med, RB.Konz, RB.theta_KE);
            // The velocity uses the cross-section of Kreise_K tubes of inner diameter d_i, which
            // carry the volume flow in parallel.
            WT.med_geschw = Dim_tools.abs(WT.med_volstrom) / (0.25 * Math.PI * WT.Kreise_K * Dim_tools.pow2(WT.d_i));
            // Without a given volume flow, the air volume flow is derived from the mass flow at
            // the density of the first segment's inlet.
            Dim V_dot_L = Dim_tools.is_null_or_zero(RB.V_dot_L) ? WT.m_dot_L_ges / erstes.rho_L1 : RB.V_dot_L;
            WT.luft_geschw = V_dot_L / (WT.b * WT.h);
        }

        // Nachrechnung eines Erhitzers nach FL: jede Rohrreihe ein Kreuzstrom (Luft unvermischt, Medium vermischt),
        // die Reihen im Gegen- oder Gleichstrom hintereinander (VDI-Wärmeatlas, Abschnitt C1), trockene Oberfläche
        public static WT_Daten WT_Nachrechn_Erhitzer_M1(WT_Daten WT, Randbedingungen RB)
        {
            Vorbereiten(WT, RB);
            Berechne_WT_Geometriedaten(WT);

            // Each tube row is one segment, and the segment factor is always 1 here; n_l is
            // rounded in case it is not whole.
            int n = ts_tools.round_i(WT.n_l);
            WT.Anz_Segmente = n;
            WT.Anz_Segmente_ist = n;
            WT.Segmentfaktor_ist = 1;
            WT.m_dot_L_ges = RB.m_dot_L;
            // V_dot_K was set by Vorbereiten from the mass flow when one was given, so this gives
            // that mass flow back.
            WT.m_dot_K = RB.V_dot_K * Dichte_K(RB.med, RB.Konz, RB.theta_KE);
            WT.m_dot_K_ges = WT.m_dot_K;
            WT.RR = new to_autocreate_sorted_dict<int, Rohrreihendaten>();

            // The outer area is split equally among the rows.
            Dim A_Reihe = WT.A_a / n;
            // Heat capacity of humid air per kg of dry air, at the inlet humidity, which stays
            // fixed on a dry surface.
            Dim cp_L = c_pL + RB.x_LE * c_pD;
            Dim Q_alt = 0 * kW;
            // The outlet temperatures start at the inlet values, so the mean temperatures in the
            // first iteration are the inlet temperatures.
            RB.theta_KA = RB.theta_KE;
            RB.theta_LA = RB.theta_LE;
            // P is indexed by row from 1 to n; element 0 is unused.
            double[] P = new double[n + 1];
            double R = 0;

            // Reihen von der Lufteintrittsseite an; t_K: Medium an der Lufteintrittsseite (Gegenstrom: Austritt theta_KA)
            Func<Dim, Dim> Reihen = (t_K) =>
            {
                // Marches the rows from the air inlet, using P and R from the enclosing method, so
                // it may only be called once P has been filled in that iteration. It returns the
                // medium temperature after the last row: in counterflow, the medium inlet of row
                // n; in parallel flow, the medium outlet of row n.
                Dim t_L = RB.theta_LE;
                for (int i = 1; i <= n; i++)
                {
                    Rohrreihendaten RRD = WT.RR[i];
                    RRD.t_L1 = t_L;
                    if (WT.Gegenstrom)
                    {
                        RRD.t_K2 = t_K;
                        // In counterflow the temperature at the row's medium outlet t_K2 is known,
                        // and the inlet t_K1 is solved from the row balance t_K1 − t_K2 =
                        // P·R·(t_K1 − t_L), which gives t_K1 = t_K2 + P·R / (1 − P·R)·(t_K2 −
                        // t_L).
                        RRD.t_K1 = t_K + P[i] * R / (1 - P[i] * R) * (t_K - t_L);
                        t_K = RRD.t_K1;
                    }
                    else
                    {
                        RRD.t_K1 = t_K;
                        // In parallel flow the row's medium inlet is known, and the medium loses R
                        // times the air's temperature change.
                        RRD.t_K2 = t_K - P[i] * R * (t_K - t_L);
                        t_K = RRD.t_K2;
                    }
                    // P is the air's temperature change relative to the difference between the
                    // row's medium inlet and the air inlet.
                    RRD.t_L2 = t_L + P[i] * (RRD.t_K1 - t_L);
                    t_L = RRD.t_L2;
                }
                return t_K;
            };

            // At most 50 passes; each pass recomputes the material values from the temperatures of
            // the previous pass.
            for (int Iteration = 0; Iteration < 50; Iteration++)
            {
                Dim theta_Lm = ts_tools.mean(RB.theta_LE, RB.theta_LA);
                WT.W_dot_L = WT.m_dot_L_ges * cp_L;
                WT.W_dot_K = WT.m_dot_K * Wärmekapazität_K(RB.med, RB.Konz, ts_tools.mean(RB.theta_KE, RB.theta_KA));
                // R is the ratio of air to medium capacity flow, which the row effectiveness below
                // needs.
                R = Dim_tools.dim2r(WT.W_dot_L / WT.W_dot_K);

                WT.alpha_a = Wärmeübergangskoeffizient_Luft_FL(WT, RB, theta_Lm);
                double eta_R = Rippenwirkungsgrad(WT, WT.alpha_a);
                // Effective outer coefficient: the bare tube area counts fully, the fin area is
                // weighted by the fin efficiency, and both are related to the total outer area.
                Dim alpha_as = WT.alpha_a * (WT.A_G / WT.A_a + eta_R * WT.A_R / WT.A_a);

                for (int i = 1; i <= n; i++)
                {
                    Rohrreihendaten RRD = WT.RR[i];
                    if (Iteration == 0)
                        RRD.t_Km = RB.theta_KE;
                    // Called for every row before K, which reads RRD.alpha_i.
                    to_auslegung_fl.alpha_innen(WT, RB, WT.Kreise_K, i);
                    RRD.eta_R = eta_R;
                    RRD.alpha_as = alpha_as;
                    // Overall coefficient related to the outer area: the inner film, inner fouling
                    // and tube wall conduction are scaled by A_a / A_i, then the outer film,
                    // coating and outer fouling are added.
                    RRD.K = 1 / ((WT.A_a / WT.A_i) * (1 / RRD.alpha_i + WT.R_Fouling_i + WT.d_a / 2 * ts_tools.ln(Dim_tools.dim2r(WT.d_a / WT.d_i)) / WT.lambda_G) + 1 / alpha_as + WT.R_Beschichtung + WT.R_Fouling_a);
                    double NTU = Dim_tools.dim2r(RRD.K * A_Reihe / WT.W_dot_L);
                    // Crossflow effectiveness with the air unmixed and the medium mixed, related
                    // to the air. Example: NTU 1 and R 0.5 give 1 − e^−1 = 0.632, e^−0.316 = 0.729
                    // and P = (1 − 0.729) / 0.5 = 0.542.
                    P[i] = (1 - Math.Exp(-R * (1 - Math.Exp(-NTU)))) / R;
                }

                // Gegenstrom: die Medientemperaturen hängen linear vom Austritt ab; zwei Durchgänge geben den, bei dem das
                // Medium mit theta_KE in die letzte Reihe tritt
                Dim t_K_Start = RB.theta_KE;
                if (WT.Gegenstrom)
                {
                    Dim f0 = Reihen(RB.theta_KE);
                    Dim f1 = Reihen(RB.theta_LE);
                    // The march is linear in its start value, so the secant through the runs
                    // started at theta_KE and theta_LE hits the start value exactly; with that
                    // start, the medium enters the last row at theta_KE.
                    t_K_Start = RB.theta_KE + (RB.theta_KE - f0) * Dim_tools.dim2r((RB.theta_LE - RB.theta_KE) / (f1 - f0));
                }
                // The final march writes the row temperatures with the start value that was found.
                Reihen(t_K_Start);

                RB.theta_LA = WT.RR[n].t_L2;
                // In counterflow the medium leaves at row 1, on the air inlet side; in parallel
                // flow it leaves at row n.
                RB.theta_KA = WT.Gegenstrom ? WT.RR[1].t_K2 : WT.RR[n].t_K2;
                // Both heat flows are negative when the air is heated. They agree because every
                // row balance uses the same R.
                WT.Q_dot_ges = WT.W_dot_L * (RB.theta_LE - RB.theta_LA);
                WT.Q_dot_K = WT.W_dot_K * (RB.theta_KA - RB.theta_KE);

                for (int i = 1; i <= n; i++)
                {
                    Rohrreihendaten RRD = WT.RR[i];
                    RRD.t_Km = ts_tools.mean(RRD.t_K1, RRD.t_K2);
                    RRD.t_Lm = ts_tools.mean(RRD.t_L1, RRD.t_L2);
                    // On a dry surface the humidity ratio stays at its inlet value in every row,
                    // and dh/dt is just cp_L.
                    RRD.x_L1 = RRD.x_L2 = RRD.x_Lm = RB.x_LE;
                    RRD.rho_L1 = Dichte_trL(RB.p_ges, RRD.t_L1, RB.x_LE);
                    RRD.phi_L1 = Rel_Feuchte(RB.p_ges, RRD.t_L1, (Dim)RB.x_LE);
                    RRD.phi_L2 = Rel_Feuchte(RB.p_ges, RRD.t_L2, (Dim)RB.x_LE);
                    RRD.h_L1 = Enthalpie(RRD.t_L1, (Dim)RB.x_LE);
                    RRD.h_L2 = Enthalpie(RRD.t_L2, (Dim)RB.x_LE);
                    RRD.dh_nach_dt = cp_L;
                    RRD.Q_dot = WT.W_dot_L * (RRD.t_L1 - RRD.t_L2);
                    RRD.segmentbreite = 1;
                    RRD.Re_L = WT.Re_L;
                    RRD.Nu_L = WT.Nu_L;
                }

                // Stops when the heat flow changes by at most 0.01 % from the previous pass; the
                // earliest stop is after the second pass.
                if (Iteration > 0 && Dim_tools.abs(WT.Q_dot_ges - Q_alt) <= 0.0001 * Dim_tools.abs(WT.Q_dot_ges))
                    break;
                Q_alt = WT.Q_dot_ges;
            }

            // The medium-side Re and Nu of the exchanger are taken from row 1.
            WT.Re_M = WT.RR[1].Re_K;
            WT.Nu_M = WT.RR[1].Nu_K;
            Ergebnisse(WT, RB);
            return WT;
        }

        // Luftseitiger Wärmeübergang mit den Kennwerten der Lamelle (Nu = C * Re^n * Pr^(1/3) * (d_ae/s_l)^(1/3))
        static Dim Wärmeübergangskoeffizient_Luft_FL(WT_Daten WT, Randbedingungen RB, Dim theta_Lm)
        {
            // The velocity in the narrowest cross-section is the face velocity at inlet density
            // divided by psi; the viscosity and Prandtl number come from the mean air temperature.
            Dim rho_L = Dichte_trL(RB.p_ges, RB.theta_LE, RB.x_LE);
            Dim wm_L = WT.m_dot_L_ges / rho_L / (WT.b * WT.h * WT.psi);
            double Re = Dim_tools.dim2r(wm_L * WT.d_ae / kin_Viskosität_L(theta_Lm));
            double Pr = Prandtlzahl_L(theta_Lm);
            double Nu = WT.SD_Nu_C * ts_tools.pow(Re, WT.SD_Nu_n) * ts_tools.root3(Pr) * ts_tools.root3(Dim_tools.dim2r(WT.d_ae / WT.s_l));
            // An in-line tube arrangement gets two thirds of the staggered Nusselt number.
            if (WT.Rohranordnung_fluchtend)
                Nu = 2.0 / 3.0 * Nu;
            // Stored on WT as a side effect; the heater rating copies Re_L and Nu_L into every
            // row.
            WT.Re_L = Re;
            WT.Nu_L = Nu;
            WT.Pr_L = Pr;
            return Wärmeleitfähigkeit_L(theta_Lm) * Nu / WT.d_ae;
        }

        // Luftseitige Druckverluste feucht (mit dem Kondensat) und trocken
        public static void calc_luft_dp(WT_Daten WT, Randbedingungen RB)
        {
            // The air's mean temperature between the inlet of segment 1 and the outlet of the last
            // segment.
            Dim theta_m = ts_tools.mean(WT.RR[1].t_L1, WT.RR[WT.Anz_Segmente].t_L2);
            Dim V_dot_L = Dim_tools.is_null_or_zero(RB.V_dot_L) ? WT.m_dot_L_ges / WT.RR[1].rho_L1 : RB.V_dot_L;
            // The wet drop uses the inlet humidity and the condensate; the dry drop uses phi 0 and
            // no condensate, so no correction is applied to it.
            WT.delta_pL = dp_luft_feucht(WT, RB, V_dot_L, theta_m, RB.phi_LE, WT.Kondensat ?? 0 * kg / s);
            WT.delta_pL_tro = dp_luft_feucht(WT, RB, V_dot_L, theta_m, 0, 0 * kg / s);
        }

        // Druckverlust der Luft im Rohrbündel: je Rohrreihe zeta = C_xi / Re^(1/3) * (d_ae/s_l)^0.6 auf die Geschwindigkeit
        // im engsten Querschnitt (Lamellenspalt abzüglich Noppenhöhe); nass mit dem Faktor luft_dp_korr_feu des Kondensats je Fläche
        public static Dim dp_luft_feucht(WT_Daten WT, Randbedingungen RB, Dim V_dot, Dim theta, double phi, Dim m_dot_W)
        {
            Dim rho_L = ts_mat_functions.f_luft_dichte(theta, RB.p_ges, phi);
            Dim w_L = V_dot / (WT.b * WT.h);
            // The fin gap is the pitch minus the fin thickness. Example: t_R 2.5 mm, delta_R 0.12
            // mm and a Noppenhöhe of 0.3 mm give 2.38 mm and a velocity factor of 2.38 / 2.08 =
            // 1.144.
            Dim Spalt = WT.t_R - WT.delta_R;
            Dim wm_L = w_L / WT.psi * Dim_tools.dim2r(Spalt / (Spalt - (WT.Noppenhöhe ?? 0 * mm)));
            double Re = Dim_tools.dim2r(wm_L * WT.d_ae / kin_Viskosität_L(theta));
            double zeta = WT.C_xi / ts_tools.root3(Re) * ts_tools.pow(Dim_tools.dim2r(WT.d_ae / WT.s_l), 0.6);
            // The drop is the number of rows times zeta, times the flow length per row s_l / d_ae,
            // times the dynamic pressure.
            Dim dp = WT.n_l * zeta * (WT.s_l / WT.d_ae) * rho_L * Dim_tools.pow2(wm_L) / 2;
            // The wet correction applies only with condensate; it receives the condensate per
            // outer area and the face velocity.
            if (!Dim_tools.is_null_or_zero(m_dot_W))
                dp = dp * ts_mat_functions.f_luft_dp_korr_feu(m_dot_W / WT.A_a, w_L);
            return dp;
        }

        // Rohrreibungszahl: laminar 64/Re, turbulent nach Blasius
        static double Rohrreibungszahl(double Re)
        {
            // Example: Re 1000 gives 0.064 and Re 10000 gives 0.3164 / 10 = 0.0316; the switch is
            // at Re 2300.
            return Re < 2300 ? 64 / Re : 0.3164 / ts_tools.pow(Re, 0.25);
        }

        // Druckverlust von n parallelen Kreisen mit zusammen dem Volumenstrom V: je Kreis "rohre" Kernrohre der Länge L
        // (Rohrreibung) und rohre - 1 Umlenkbögen
        public static Dim dp_kreis(Dim V, to_medium med, double Konz, Dim theta, Dim L, Dim d, int rohre, int n)
        {
            Dim rho = Dichte_K(med, Konz, theta);
            // Each of the n circuits carries V / n through a tube of diameter d.
            Dim w = Dim_tools.abs(V) / n / (0.25 * Math.PI * Dim_tools.pow2(d));
            double Re = Dim_tools.dim2r(w * d / kinViskosität_K(med, Konz, theta));
            // With no flow the drop is zero, which also keeps Re = 0 out of the laminar formula 64
            // / Re.
            if (Re == 0)
                return 0 * Pa;
            // Example: rohre 4 means friction over four tube lengths plus three bends, each with
            // zeta_Bogen 0.5.
            return (Rohrreibungszahl(Re) * rohre * Dim_tools.dim2r(L / d) + (rohre - 1) * zeta_Bogen) * rho * Dim_tools.pow2(w) / 2;
        }

        // Druckverlust der beiden Sammler (Verteiler und Sammler der Länge L): Ein- und Austritt und Reibung; der Strom
        // nimmt längs des Sammlers gleichmäßig ab, daher die Reibung mit L/3; factor: Zuschlag
        public static Dim dp_sammler(Dim V, to_medium med, double Konz, Dim theta, Dim L, Dim d_i, double factor)
        {
            Dim rho = Dichte_K(med, Konz, theta);
            // A collector carries the full flow.
            Dim w = Dim_tools.abs(V) / (0.25 * Math.PI * Dim_tools.pow2(d_i));
            double Re = Dim_tools.dim2r(w * d_i / kinViskosität_K(med, Konz, theta));
            if (Re == 0)
                return 0 * Pa;
            // The factor 2 covers the distributor and the collector, each with zeta_Sammler and
            // one third of its friction loss.
            return factor * 2 * (zeta_Sammler + Rohrreibungszahl(Re) * Dim_tools.dim2r(L / d_i) / 3) * rho * Dim_tools.pow2(w) / 2;
        }

        // Druckverlust der Kernrohre: Kreise1 Kreise mit AnzRohr1 Rohren parallel zu Kreise2 Kreisen mit AnzRohr2 Rohren;
        // der Volumenstrom teilt sich so, dass beide Gruppen denselben Druckverlust haben
        public static Dim med_druckv(to_medium med, double Konz, Dim V, Dim theta, Dim L, Dim d, int Kreise1, int AnzRohr1, int Kreise2, int AnzRohr2)
        {
            // If one group has no circuits or no tubes, the whole flow goes through the other
            // group.
            if (Kreise2 < 1 || AnzRohr2 < 1)
                return dp_kreis(V, med, Konz, theta, L, d, AnzRohr1, Kreise1);
            if (Kreise1 < 1 || AnzRohr1 < 1)
                return dp_kreis(V, med, Konz, theta, L, d, AnzRohr2, Kreise2);

            // Anteil a des Volumenstroms in Gruppe 1, Intervallhalbierung
            double a_u = 0, a_o = 1, a = 0.5;
            for (int i = 0; i < 60; i++)
            {
                a = (a_u + a_o) / 2;
                if (dp_kreis(a * V, med, Konz, theta, L, d, AnzRohr1, Kreise1) > dp_kreis((1 - a) * V, med, Konz, theta, L, d, AnzRohr2, Kreise2))
                    a_o = a;
                else
                    a_u = a;
            }
            // Returns group 1's drop, which at the split found equals group 2's.
            return dp_kreis(a * V, med, Konz, theta, L, d, AnzRohr1, Kreise1);
        }

        [Serializable]
        public new class WT_Daten : to_tw_dim.WT_Daten
        {
            // Segmente, wie sie die Aufrufer lesen und füllen (Segment 1 am Lufteintritt)
            public new to_autocreate_sorted_dict<int, Rohrreihendaten> RR = new to_autocreate_sorted_dict<int, Rohrreihendaten>();

            // Segmente des Verfahrens von to_tw_dim
            public to_autocreate_sorted_dict<int, to_tw_dim.Rohrreihendaten> RR_Verfahren { get => base.RR; }

            // Rohrreihen; die Auslegung zählt sie als Zahl
            public new double n_l { get => base.n_l; set => base.n_l = (int)Math.Round(value); }

            /// <summary>
            /// Number of segments in RR; reservefläche and calc_luft_dp index RR up to this value.
            /// </summary>
            public int Anz_Segmente = 0;
            public int Anz_Segmente_ist = 0;
            /// <summary>
            /// The requested segments per row, where zero counts as one; Segmentfaktor_ist is the
            /// factor actually used in the last run.
            /// </summary>
            public int Segmentfaktor_min = 0;
            public int Segmentfaktor_ist = 0;

            // Geometrie und Fertigung
            public ns_mat_classes.to_dbt_collector sam_obj = null;
            public bool sam_fix = false;
            public bool KVS = false;
            public bool Kreise_fix = false;
            public bool n_l_fix = false;
            public bool t_R_fix = false;
            public int Reihenschaltung = 1;
            /// <summary>
            /// Reduces the free fin gap in dp_luft_feucht; null counts as 0 mm there.
            /// </summary>
            public Dim Noppenhöhe = 0 * mm;
            public double waermekapaz_verh = 1;

            // Kennwerte der Lamelle: Nu = SD_Nu_C * Re^SD_Nu_n ..., Druckverlustbeiwert C_xi, Exponent SD_r der feuchten Übertragung
            public double SD_Nu_C = 0.31;
            public double SD_Nu_n = 0.625;
            public double C_xi = 10.5;
            public double SD_r = 0.81;

            /// <summary>
            /// Called by Vorbereiten with a message factory when it is set.
            /// </summary>
            public Action<Func<string>> f_report_calc = null;

            // Ergebnisse
            public Dim m_dot_K = default(Dim);
            public Dim W_dot_K = default(Dim);
            public Dim W_dot_L = default(Dim);
            /// <summary>
            /// Dimensionless air temperature change, set by Ergebnisse.
            /// </summary>
            public double P_2;
            /// <summary>
            /// Condensate mass flow; calc_luft_dp treats null as zero.
            /// </summary>
            public Dim Kondensat = default(Dim);
            public Dim med_volstrom = default(Dim);
            public Dim med_geschw = default(Dim);
            public Dim luft_geschw = default(Dim);
            public Dim delta_pL_tro = default(Dim);
            public Dim Sammler_dp = default(Dim);
            public Dim Delta_p_K = default(Dim);
            public double Flächenreserve = 0;

            // Auslegung nach FL
            public Dim w_L0 = default(Dim);
            public Dim Sammler_d_i = default(Dim);
            public Dim Sammler_W = default(Dim);
            public int Kreise_max_K;
            public int AnzRohr_K1;
            public int Kreise1_K;
            public int AnzRohr_K2;
            public int Kreise2_K;
            public int Leerrohr;
            public double rho;
            public Dim h_W = default(Dim);
            public Dim Fläche_SOLL = default(Dim);
            public bool is_HE = false;

            /// <summary>
            /// Flächenreserve für die Luftaustrittstemperatur theta: Fläche des Wärmetauschers durch die Fläche, in der die Luft
            /// theta erreicht, minus eins. Wird theta nicht erreicht, gibt die Übertragungszahl des letzten Segments den Rest an.
            /// </summary>
            public double reservefläche(Dim theta)
            {
                double Segmente = 0;
                for (int i = 1; i <= Anz_Segmente; i++)
                {
                    Rohrreihendaten RRD = RR[i];
                    Dim d1 = RRD.t_L1 - theta, d2 = RRD.t_L2 - theta;
                    if (d1.sgn() != d2.sgn() || d2.is_zero())
                        return Anz_Segmente / (Segmente + Dim_tools.dim2r(d1 / (RRD.t_L1 - RRD.t_L2))) - 1;
                    Segmente = Segmente + 1;
                }
                Rohrreihendaten letztes = RR[Anz_Segmente];
                Dim t_Km = ts_tools.mean(letztes.t_K1, letztes.t_K2);
                double q_Segment = Dim_tools.dim2r((letztes.t_L2 - t_Km) / (letztes.t_L1 - t_Km));
                double q_Rest = Dim_tools.dim2r((theta - t_Km) / (letztes.t_L2 - t_Km));
                if (q_Segment <= 0 || q_Segment >= 1 || q_Rest <= 0)
                    return -1;
                return Anz_Segmente / (Segmente + Math.Log(q_Rest) / Math.Log(q_Segment)) - 1;
            }

            /// <summary>
            /// MemberwiseClone is shallow; only RR is rebuilt with cloned segments, so changing a
            /// row of the copy leaves the original alone. The base segments behind RR_Verfahren,
            /// sam_obj and f_report_calc remain shared.
            /// </summary>
            public WT_Daten Clone()
            {
                var WT = (WT_Daten)MemberwiseClone();
                WT.RR = new to_autocreate_sorted_dict<int, Rohrreihendaten>();
                foreach (var kv in RR)
                    WT.RR[kv.Key] = (Rohrreihendaten)kv.Value.Clone();
                return WT;
            }
        }

        [Serializable]
        public new class Rohrreihendaten : to_tw_dim.Rohrreihendaten
        {
            public double segmentbreite;
            public double phi_L1;
            public Dim rho_L2;
            public Dim h_L1;
            public Dim h_L2;
            public Dim w_Lm;
            public double Re_L;
            public double Nu_L;

            // Kühlmittel (Mittelwerte im Segment)
            public Dim m_dot_K;
            public Dim rho_K_m;
            public Dim ny_K_m;
            public Dim lambda_K_m;
            public Dim c_K_m;
            public Dim w_K;
            public double Re_K;
            public double Nu_K;

            // Bereich der Auslegung nach FL
            public double X_hilf;
            public Dim delta_theta_a;
            public Dim delta_theta_b;
            public Dim delta_theta_m;
            public Dim A_Bereich;

            public Rohrreihendaten()
            {
            }

            // Segment aus dem Verfahren von to_tw_dim
            public Rohrreihendaten(to_tw_dim.Rohrreihendaten RRD)
            {
                // Copies the public instance fields of the base segment type. Fields declared in
                // this class keep their defaults until Übernehmen sets them, and reference values
                // are shared, not duplicated.
                foreach (FieldInfo f in typeof(to_tw_dim.Rohrreihendaten).GetFields(BindingFlags.Public | BindingFlags.Instance))
                    f.SetValue(this, f.GetValue(RRD));
            }
        }

        [Serializable]
        public new class Randbedingungen : to_tw_dim.Randbedingungen
        {
            to_medium _med;

            // Medium; das Verfahren von to_tw_dim findet es über den Schlüssel
            public to_medium med
            {
                get => _med;
                // Keeps Kühlmittel_Typ equal to the medium's key, so the base procedure finds the
                // same medium; a null medium sets it to null.
                set
                {
                    _med = value;
                    Kühlmittel_Typ = value?.key;
                }
            }

            /// <summary>
            /// Lowest allowed medium inlet temperature; null turns off the frost check in
            /// Vorbereiten.
            /// </summary>
            public Dim theta_K_Frost;
        }
    }
}
