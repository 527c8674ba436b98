/*
 * Sizes a finned-tube air coil for a given air flow and medium, and returns one result per
 * accepted combination of tube-row count and fin spacing. Auslegen_Click first estimates the air
 * states over Anzahl_Bereiche equal air-temperature steps to get the duty and the medium flow, and
 * picks a header through f_calc_sam. It then searches, for each row count, the smallest circuit
 * count whose medium pressure drop is acceptable, and stores that in a per-row table. A second
 * pass reads this table, steps the fin spacing for each admissible row count and marches segment
 * by segment, with alpha_innen supplying the inside coefficient, correcting the medium flow until
 * the medium inlet temperature is met. Variants whose area reserve lies between the filter limits
 * are cloned, passed to f_finalize_wt and added to l_result.
 */
using System;
using System.Collections.Generic;

using static ns_tools.ts_tools;
using static ns_tools.Dim_tools;
using static ns_tools.Dim;

using static ns_wt20.to_tw_dim1;

using ns_tools;
using ns_mat_classes;

namespace ns_wt20
{
	public class to_auslegung_fl
	{
		/// <summary>
		/// Holds data for the KVS variant; none of its fields are read here, where only the WT.KVS
		/// flag is checked to pick the KVS pressure limits.
		/// </summary>
		public class KVS_Daten
		{
			// *** KVS ***
			public Dim m_dot_max;
			public Dim Ventil_Bypass;
			public Dim m_dot_Bypass;
			public Dim theta_PWT_1;
			public Dim theta_PWT_2;
			public Dim Q_dot_PWT;
			public Dim theta_K_mix;
		}

		public class Filterdaten
		{
			public bool VDI;
			/// <summary>
			/// Allowed range of the area reserve (available minus required) over required: 0.0
			/// rejects any variant needing more area than it has, and 2.0 skips variants with more
			/// than three times the needed area.
			/// </summary>
			public double reserve_min = 0.0;
			public double reserve_max = 2.0;
			public Dim Mediumdruck_Erhitz = 1 * kPa;						// Mediumdruck (Differenzdruck auf der Medienseite, auf den alle Vorwiderstände bezogen sind)
			public Dim Mediumdruck_Kuhler = 1 * kPa;
			/// <summary>
			/// The _KVS pair replaces the two above when WT.KVS is set; cooler or heater is chosen
			/// by comparing the medium and air inlet temperatures.
			/// </summary>
			public Dim Mediumdruck_Erhitz_KVS = 1 * kPa;
			public Dim Mediumdruck_Kuhler_KVS = 1 * kPa;
			/// <summary>
			/// Highest header velocity, used to size the header diameter before f_calc_sam picks
			/// one.
			/// </summary>
			public Dim Sammler_w_max = 3 * m / s;
			/// <summary>
			/// Highest tube velocity, which sets the smallest circuit count tried.
			/// </summary>
			public Dim Rohr_w_max = 3 * m / s;
			public Dim Luftdruck_max = 100 * Pa;
			/// <summary>
			/// Fin spacing search range; cooler and heater differ, and the _VDI set is used instead
			/// when VDI is true.
			/// </summary>
			public Dim Lamabst_min_Erhitz = 2 * mm;
			public Dim Lamabst_min_Kuhler = 2.5 * mm;
			public Dim Lamabst_max_Erhitz = 6 * mm;
			public Dim Lamabst_max_Kuhler = 6 * mm;
			public Dim Lamabst_min_Erhitz_VDI = 2 * mm;
			public Dim Lamabst_min_Kuhler_VDI = 2.5 * mm;
			public Dim Lamabst_max_Erhitz_VDI = 6 * mm;
			public Dim Lamabst_max_Kuhler_VDI = 6 * mm;
			/// <summary>
			/// Amount added to the fin spacing on each try.
			/// </summary>
			public Dim Lamabst_Schritt = 0.5 * mm;
			/// <summary>
			/// Depth limits for the VDI check, scaled by fin spacing over 2 mm; the in-line or
			/// staggered tube layout picks one.
			/// </summary>
			public Dim WT_T_versetzt_max = 450 * mm;
			public Dim WT_T_fluchtend_max = 300 * mm;
			/// <summary>
			/// Highest row count tried when n_l is not fixed.
			/// </summary>
			public int max_Rohrreihen = 50;
			/// <summary>
			/// Highest rows per section; more rows split the coil into sections in series.
			/// </summary>
			public int max_RR_Fertigung = 16;
			/// <summary>
			/// Allowed rows per section; null or empty means no restriction.
			/// </summary>
			public to_range_set_s32 rr_set = null;
		}

		/// <summary>
		/// Result of the medium-side pass for one row count, keyed by that count and read back in
		/// the fin-spacing pass.
		/// </summary>
		public class Medien_Ergebnis
		{
			/// <summary>
			/// True only when the chosen circuit count keeps the drop within the plain limit, not
			/// just within the 1.3 tolerance.
			/// </summary>
			public bool Kriterien;
			public int kreise;
			public Dim Druckv;
			public Dim Geschw;
			public double Re;
			public int AnzRohr_K1;
			public int Kreise1_K;
			public int AnzRohr_K2;
			public int Kreise2_K;
			/// <summary>
			/// Tubes left over after the circuits; a nonzero value excludes this row count in the
			/// second pass.
			/// </summary>
			public int Leerrohr;
			public Dim Druckverlust;
		}

		/// <summary>
		/// Runs the two-pass search and throws when the air mass flow is null or zero, when no
		/// header is returned, or when the medium pressure drop cannot be computed while circuits
		/// are free. l_result starts empty on each call and stays empty if no variant passes.
		/// </summary>
		public static void Auslegen_Click
		(
			to_tw_dim1.WT_Daten wt,
			to_tw_dim1.Randbedingungen rb,
			Filterdaten filter,
			int Anzahl_Bereiche,
			Func<Dim, to_dbt_collector> f_calc_sam,
			Action<to_tw_dim1.WT_Daten, to_data_tw_dim1_extra> f_finalize_wt,
			out List<to_data_tw_dim1_bound> l_result
		)
		{
			// Keeps the caller's circuit count, because WT.Kreise_K is overwritten during the
			// search and this value is put back when Kreise_fix is set.
			int Kreise_KE = wt.Kreise_K;

			if (is_null_or_zero(rb.m_dot_L))
			{
				throw new Exception("Kein Luftstrom gegeben!");
			}

			l_result = new List<to_data_tw_dim1_bound>();

			var Medien_Ergebnisse = new to_autocreate_sorted_dict<int, Medien_Ergebnis>();

			WT_Daten WT;

			Dim Teilerstrecke, t_oben, t_unten, t_K2, ba;
			double eta_G, x_oben, x_unten, hier, Prg, deltax, xdiff, x_Temp, Pr_K_m;
			Dim alpha_G, alpha_R;

			int i;

			WT = wt;

			// A medium entering colder than the air marks a cooler; this picks the cooler or
			// heater limits throughout.
			bool Kühler = rb.theta_KE < rb.theta_LE;

			rb.x_Bezug = Abs_Feuchte(rb.p_ges, rb.theta_Bezug, rb.phi_Bezug);
			WT.m_dot_L_ges = rb.m_dot_L;
			rb.x_LE = Abs_Feuchte(rb.p_ges, rb.theta_LE, rb.phi_LE);

			// Face height is transverse pitch times tubes per row; w_L0 is the air velocity across
			// b·h at inlet density.
			WT.h = WT.s_q * WT.n_q;
			WT.w_L0 = rb.m_dot_L / Dichte_trL(rb.p_ges, rb.theta_LE, rb.x_LE) / (WT.b * WT.h);
			WT.WT_Typ = "";

			Dim Mediumdruck = WT.KVS ? (Kühler ? filter.Mediumdruck_Kuhler_KVS : filter.Mediumdruck_Erhitz_KVS) : (Kühler ? filter.Mediumdruck_Kuhler : filter.Mediumdruck_Erhitz);

			// Geometry is derived first; the segment table is then rebuilt, so no segment state
			// from an earlier call remains.
			WT = Berechne_WT_Geometriedaten(WT);

			WT.RR = new to_autocreate_sorted_dict<int, Rohrreihendaten>();

			// RR[0] holds only the air inlet state and the medium outlet temperature as start
			// values; RR[1] is the first segment and also carries coil-wide values such as inlet
			// enthalpy, medium flow, Re, velocity and mean K.
			Rohrreihendaten R1 = WT.RR[0];
			Rohrreihendaten R2 = WT.RR[1];

			// For the first estimate the cold surface is put 15 % of the way from the medium
			// toward the air temperature.
			eta_G = 0.85;
			// Air and medium temperatures are split into equal steps; the air temperatures set
			// here stay unchanged in all later marches.
			Teilerstrecke = (rb.theta_LE - rb.theta_LA) / Anzahl_Bereiche;
			Dim delta_t_K = (rb.theta_KA - rb.theta_KE) / Anzahl_Bereiche;

			R1.segmentbreite = 0;
			R1.t_L2 = rb.theta_LE;
			R1.phi_L2 = rb.phi_LE;
			R1.x_L2 = rb.x_LE;
			// The march follows the air path starting at the medium outlet, so the medium runs in
			// counterflow: after the last step of delta_t_K, t_K1 equals theta_KE.
			R1.t_K1 = rb.theta_KA;

			for (i = 1; i <= Anzahl_Bereiche; i++)
			{
				Rohrreihendaten RR = WT.RR[i];
				RR.t_L1 = WT.RR[i - 1].t_L2;
				RR.t_L2 = RR.t_L1 - Teilerstrecke;
				RR.t_Lm = mean(RR.t_L1, RR.t_L2);

				RR.t_K2 = WT.RR[i - 1].t_K1;
				RR.t_K1 = RR.t_K2 - delta_t_K;
				RR.t_Km = mean(RR.t_K1, RR.t_K2);

				RR.x_L1 = WT.RR[i - 1].x_L2;

				// Example: t_L1 = 30 °C and t_Km = 8 °C give t_oben = 8 + 0.15·22 = 11.3 °C, and
				// the air dries toward the saturation humidity at that surface temperature.
				t_oben = RR.t_Km + (1.0 - eta_G) * (RR.t_L1 - RR.t_Km);
				x_unten = Abs_Feuchte(rb.p_ges, t_oben, 1.0);
				deltax = dim2r((RR.t_L1 - RR.t_L2) / (RR.t_L1 - t_oben));        // deltax als Beta-Wert verwenden

				xdiff = deltax * (RR.x_L1 - x_unten);

				// A negative value means the surface is above the dew point; the air never gains
				// humidity here.
				if (xdiff < 0.0)
				{
					xdiff = 0.0;
				}

				RR.x_L2 = RR.x_L1 - xdiff;
				RR.phi_L2 = Rel_Feuchte(rb.p_ges, RR.t_L2, RR.x_L2);
				// Over-saturation is clamped to saturated air at the outlet temperature.
				if (RR.phi_L2 > 1.0)
				{
					RR.phi_L2 = 1.0;
					RR.x_L2 = Abs_Feuchte(rb.p_ges, RR.t_L2, RR.phi_L2);
				}
			}

			// Inlet enthalpy sits on RR[1] and outlet enthalpy on the last segment; their
			// difference times the air flow gives the duty.
			R2.h_L1 = Enthalpie(R1.t_L2, R1.x_L2);
			WT.RR[Anzahl_Bereiche].h_L2 = Enthalpie(WT.RR[Anzahl_Bereiche].t_L2, WT.RR[Anzahl_Bereiche].x_L2);

			Dim Q_dot = rb.m_dot_L * abs(R2.h_L1 - WT.RR[Anzahl_Bereiche].h_L2);

			// Medium flow is duty over heat capacity times the medium temperature span, scaled by
			// waermekapaz_verh; abs keeps duty and flow positive for heaters and coolers.
			WT.m_dot_K = Q_dot * WT.waermekapaz_verh / Wärmekapazität_K(rb.med, rb.Konz, mean(rb.theta_KE, rb.theta_KA)) / abs(rb.theta_KA - rb.theta_KE);

			R2.m_dot_K = WT.m_dot_K;
			rb.V_dot_K = WT.m_dot_K / Dichte_K(rb.med, rb.Konz, mean(rb.theta_KE, rb.theta_KA));
			WT.med_volstrom = rb.V_dot_K;

			// Sammler
			if (!WT.sam_fix || WT.sam_obj == null)
			{
				// Kontiniutätsgleichung

				// m_dot = rho * V_dot = rho * w * A_i;
				// A_i = Pi * Sqr(d_i) / 4;

				// m_dot = rho * w * Pi * Sqr(d_i) / 4

				Dim w = root2(1.27323954473516280 * rb.V_dot_K / filter.Sammler_w_max);

				// Header sized by continuity: 1.2732… is 4/π, so w holds the inner diameter
				// √(4·V/(π·w_max)) handed to f_calc_sam; a new header is picked unless sam_fix is
				// set and one is present.
				WT.sam_obj = f_calc_sam(w);

				if (WT.sam_obj == null)
				{
					throw new Exception("Kein Sammler auswählbar!");
				}
			}

			// Inner diameter is outer diameter minus two wall thicknesses; Sammler_W is the header
			// velocity V/(π/4·d²).
			WT.Sammler_d_i = WT.sam_obj.diameter - WT.sam_obj.thickness * 2;
			WT.Sammler_W = rb.V_dot_K / pi * 4 / pow2(WT.Sammler_d_i);

			// Mean of the medium outlet and inlet temperatures from the estimate; medium
			// properties for the whole first pass are taken here.
			R2.t_Km = mean(R2.t_K2, WT.RR[Anzahl_Bereiche].t_K1);
			R2.rho_K_m = Dichte_K(rb.med, rb.Konz, R2.t_Km);
			R2.ny_K_m = kinViskosität_K(rb.med, rb.Konz, R2.t_Km);

			if (!WT.n_l_fix)
			{
				// iterieren von einer Rohrreihe bis maximaler Rohrreihenzahl

				WT.n_l = 1;
			}

			do
			{
				// Upper circuit count by rows; n_q = 20 gives 10, 20, 30 and 40 for one, two,
				// three and four or more rows.
				switch (round_i(WT.n_l)) // Anzahl der Rohrreihen
				{
					case 1:
						{
							WT.Kreise_max_K = idiv(WT.n_q, 2);
							break;
						}
					case 2:
						{
							WT.Kreise_max_K = WT.n_q;
							break;
						}
					case 3:
						{
							WT.Kreise_max_K = floor_i(WT.n_q * WT.n_l / 2.0);
							break;
						}
					default:
						{
							WT.Kreise_max_K = WT.n_q * 2;
							break;
						}
				}

				// Mindestkreisanzahl, die sich aus Wasserfluß ergibt

				if (WT.Kreise_fix)
				{
					WT.Kreise_K = Kreise_KE;
				}
				else
				{
					// Smallest circuit count from the tube velocity limit (0.7854 is π/4); the
					// minus one and the increment at the start of the loop make the first try
					// max(floor(ratio), 1), so a ratio of 5.7 tries 5 first.
					WT.Kreise_K = max0(floor_i(dim2r(rb.V_dot_K / (0.7853981633974483 * pow2(WT.d_i) * filter.Rohr_w_max))) - 1);
				}

				// Adds one circuit per try until the drop is within 1.3 times the limit or the
				// maximum is reached; with Kreise_fix there is one try at the caller's count.
				do
				{
					if (!WT.Kreise_fix)
					{
						WT.Kreise_K = WT.Kreise_K + 1;
					}

					if (WT.Kreise_K > WT.Kreise_max_K)
					{
						WT.Kreise_K = WT.Kreise_max_K;
					}

					// Splits n_q·n_l tubes into circuits of an even count A1 and of A1+2. Example
					// n_q = 20, n_l = 3, 7 circuits: A1 = 8, Kreise1 = floor(0.5·(56+14−60)+0.5) =
					// 5, A2 = 10, Kreise2 = 2, filling all 60 tubes. With n_q = 15, n_l = 1 and 4
					// circuits: A1 = 2, Kreise1 = 1, three circuits of 4, one tube empty.
					WT.AnzRohr_K1 = floor_i(WT.n_q * WT.n_l / WT.Kreise_K / 2.0) * 2;
					WT.Kreise1_K = floor_i(0.5 * (WT.Kreise_K * WT.AnzRohr_K1 + 2 * WT.Kreise_K - WT.n_l * WT.n_q) + 0.5);

					WT.AnzRohr_K2 = WT.AnzRohr_K1 + 2;
					WT.Kreise2_K = WT.Kreise_K - WT.Kreise1_K;

					WT.Leerrohr = round_i(WT.n_l) * WT.n_q - WT.Kreise1_K * WT.AnzRohr_K1 - WT.Kreise2_K * WT.AnzRohr_K2;

					// Reynolds number and velocity are per circuit, with the medium mass flow
					// shared equally over all circuits.
					R2.Re_K = dim2r(4.0 * abs(WT.m_dot_K) / (pi * WT.d_i * WT.Kreise_K * R2.ny_K_m * R2.rho_K_m));
					R2.w_K = abs(WT.m_dot_K) / R2.rho_K_m / (0.7853981633974483 * pow2(WT.d_i)) / WT.Kreise_K;

					// Total medium drop is header drop plus circuit drop, both at the mean medium
					// temperature.
					WT.Sammler_dp = dp_sammler(WT.med_volstrom, rb.med, rb.Konz, mean(rb.theta_KE, rb.theta_KA), WT.h, WT.Sammler_d_i, 1.2);
					WT.Delta_p_K = med_druckv(rb.med, rb.Konz, WT.med_volstrom, mean(rb.theta_KE, rb.theta_KA), WT.b, WT.d_i, WT.Kreise1_K, WT.AnzRohr_K1, WT.Kreise2_K, WT.AnzRohr_K2);
					WT.Delta_p_K = WT.Sammler_dp + WT.Delta_p_K;

					if (WT.Kreise_fix)
					{
						break;
					}

					// A zero or non-normal drop would keep the circuit search from ending, so it
					// aborts.
					if (is_null_or_zero(WT.Delta_p_K) || !WT.Delta_p_K.IsNormal())
					{
						throw new Exception("Mediendruckverlust nicht errechenbar!");
					}

				} while (WT.Delta_p_K > 1.3 * Mediumdruck && WT.Kreise_K != WT.Kreise_max_K);

				// The entry for this row count is created on first access and records the last
				// circuit count tried, even when the 1.3 limit was not met.
				Medien_Ergebnis hSE = Medien_Ergebnisse[round_i(WT.n_l)];

				if (WT.Delta_p_K <= Mediumdruck)
				{
					hSE.Kriterien = true;
				}

				hSE.kreise = WT.Kreise_K;
				hSE.Druckverlust = WT.Delta_p_K;
				hSE.Geschw = R2.w_K;
				hSE.Re = R2.Re_K;
				hSE.AnzRohr_K1 = WT.AnzRohr_K1;
				hSE.Kreise1_K = WT.Kreise1_K;
				hSE.AnzRohr_K2 = WT.AnzRohr_K2;
				hSE.Kreise2_K = WT.Kreise2_K;
				hSE.Leerrohr = WT.Leerrohr;

				if (WT.n_l_fix)
				{
					break;
				}

				WT.n_l = WT.n_l + 1;
			}
			while (WT.n_l <= filter.max_Rohrreihen);

			// Es wird zuerst der Druckverlust der Medienseite ausgerechnet.
			// Dann erst wird der Lamellenabstand bestimmt.
			// Lamellenabstand
			Dim t_R_Start = filter.VDI ? (Kühler ? filter.Lamabst_min_Kuhler_VDI : filter.Lamabst_min_Erhitz_VDI) : (Kühler ? filter.Lamabst_min_Kuhler : filter.Lamabst_min_Erhitz);
			// Fin spacing range for the second pass.
			Dim t_R_End = filter.VDI ? (Kühler ? filter.Lamabst_max_Kuhler_VDI : filter.Lamabst_max_Erhitz_VDI) : (Kühler ? filter.Lamabst_max_Kuhler : filter.Lamabst_max_Erhitz);

			if (!WT.n_l_fix)
			{
				// iterieren von einer Rohrreihe bis maximaler Rohrreihenzahl
				WT.n_l = 1;
			}

			// Rohrreihen iterieren
			while (true)
			{
				Mediumdruck = WT.KVS ? (Kühler ? filter.Mediumdruck_Kuhler_KVS : filter.Mediumdruck_Erhitz_KVS) : (Kühler ? filter.Mediumdruck_Kuhler : filter.Mediumdruck_Erhitz);

				// Only row counts whose stored drop is within 1.3 times the limit and that have no
				// empty tube go on to the fin spacing search.
				if (!(Medien_Ergebnisse[round_i(WT.n_l)].Druckverlust > 1.3 * Mediumdruck) && Medien_Ergebnisse[round_i(WT.n_l)].Leerrohr == 0)   // mit Leerrohr (ungerade Rohranzahl) keine Verschaltung
				{
					if (!WT.t_R_fix)
					{
						// iterieren von min. bis max. Lamellenabstand
						WT.t_R = t_R_Start;
					}

					// Lamellenabstand iterieren; beim Abbruch geht es mit der nächsten Rohrreihe weiter
					for (bool erster_Schritt = true; ; erster_Schritt = false)
					{
						if (!erster_Schritt)
						{
							if (WT.t_R_fix)
							{
								break;
							}

							WT.t_R = WT.t_R + filter.Lamabst_Schritt;

							if (WT.t_R > t_R_End + 0.0001 * mm)
							{
								break;
							}
						}

						// Sections in series: one up to max_RR_Fertigung rows, else enough to keep
						// each at or below it; with 16, 20 rows give 2 and 33 rows give 3.
						WT.Reihenschaltung = 1;

						if (WT.n_l > filter.max_RR_Fertigung)
						{
							WT.Reihenschaltung = floor_i((WT.n_l - 1.0) / filter.max_RR_Fertigung) + 1;
						}

						if (filter.VDI)
						{
							// s_l * n_l / Reihenschaltung <= max. Tplus  (max. Tplus: fluchtend: 300mm, versetzt: 450mm)
							Dim Tplus = WT.t_R / (2.0 * mm) * (WT.Rohranordnung_fluchtend ? filter.WT_T_fluchtend_max : filter.WT_T_versetzt_max);

							int resmin = floor_i(dim2r(WT.s_l * WT.n_l / Tplus + 0.0001)) + 1;

							if (WT.Reihenschaltung < resmin)
							{
								WT.Reihenschaltung = resmin;
							}
						}

						// Row counts that do not split evenly into sections are skipped; continue
						// moves to the next fin spacing.
						if ((round_i(WT.n_l) % WT.Reihenschaltung) != 0)
						{
							continue;
						}

						if (!is_null_or_empty(filter.rr_set))
						{
							int rr_tmp = idiv(round_i(WT.n_l), WT.Reihenschaltung);
							if (!filter.rr_set.Contains(rr_tmp))
							{
								continue;
							}
						}

						// Geometry is recomputed for the current fin spacing and row count before
						// the heat transfer terms.
						WT = Berechne_WT_Geometriedaten(WT);

						// rho scales the tube radius to an equivalent fin; in-line or single-row
						// layouts use the smaller pitch with the ratio of larger to smaller,
						// staggered ones use s_s, and h_W from it is the fin height in the
						// efficiency term.
						if (WT.Rohranordnung_fluchtend || WT.n_l == 1)
						{
							if (WT.s_l > WT.s_q)
							{
								WT.rho = 1.28 * dim2r(WT.s_q / WT.d_a) * root2(dim2r(WT.s_l / WT.s_q) - 0.2);
							}
							else
							{
								WT.rho = 1.28 * dim2r(WT.s_l / WT.d_a) * root2(dim2r(WT.s_q / WT.s_l) - 0.2);
							}
						}
						else
						{
							WT.rho = 1.27 * dim2r(WT.s_q / WT.d_a) * root2(dim2r(WT.s_s / WT.s_q) - 0.3);
						}

						WT.h_W = WT.d_a / 2.0 * (WT.rho - 1) * (1.0 + 0.35 * Math.Log(WT.rho));

						R2.rho_L1 = Dichte_trL(rb.p_ges, R2.t_L1, R2.x_L1);

						// Air velocity at inlet density over the face area reduced by psi.
						R2.w_Lm = WT.m_dot_L_ges / R2.rho_L1 / (WT.b * WT.h * WT.psi);
						R2.Re_L = dim2r(R2.w_Lm * WT.d_ae / kin_Viskosität_L(mean(rb.theta_LE, rb.theta_LA)));
						// Pr_K_m here holds the air Prandtl number at the first segment's mean air
						// temperature.
						Pr_K_m = Prandtlzahl_L(R2.t_Lm);

						// Nu-Zahl nach PETERS bzw. Lamme für Luft
						R2.Nu_L =
							WT.SD_Nu_C *
							pow(R2.Re_L, WT.SD_Nu_n) *
							pow(Pr_K_m, 0.33333333333333331483) *
							pow(dim2r(WT.d_ae / WT.s_l), 0.33333333333333331483);

						// This outside coefficient is for dry air; moisture enters later through
						// Prg.
						WT.alpha_a = Wärmeleitfähigkeit_L(R2.t_L1) * R2.Nu_L / WT.d_ae;

						WT.Kondensat = WT.m_dot_L_ges * (R2.x_L1 - WT.RR[Anzahl_Bereiche].x_L2);

						WT.delta_pL = dp_luft_feucht(WT, rb, rb.V_dot_L, R2.t_Lm, rb.phi_LE, WT.Kondensat);
						WT.delta_pL_tro = dp_luft_feucht(WT, rb, rb.V_dot_L, R2.t_Lm, 0, 0 * kg / s);

						bool Reserve_zu_klein = false;

						// Repeats the segment march until the medium inlet temperature is met,
						// changing m_dot_K after each march; a reserve below reserve_min ends it
						// at once.
						while (true)
						{
							ba = 0 * m2;

							for (i = 1; i <= Anzahl_Bereiche; i++)
							{
								Rohrreihendaten RR = WT.RR[i];
								RR.x_L1 = WT.RR[i - 1].x_L2;
								RR.t_K2 = WT.RR[i - 1].t_K1;
								RR.t_Lm = mean(RR.t_L1, RR.t_L2);
								RR.t_Km = mean(RR.t_K1, RR.t_K2);
								RR.rho_L1 = Dichte_trL(rb.p_ges, RR.t_L1, RR.x_L1);
								RR.rho_L2 = Dichte_trL(rb.p_ges, R2.t_L2, R2.x_L2);
								hier = 0;

								// Prg raises the coefficient when air loses moisture, by one plus
								// the latent over sensible ratio of the step; it is 1 for dry air.
								Prg = 1 + dim2r(r_0 / c_pL * (RR.x_L1 - RR.x_L2) / (RR.t_L1 - RR.t_L2));			// Prandtl-Zahl der Rippe, berücksichtigt Wärmeübertragung und Wärmetransport
								alpha_G = WT.alpha_a * pow(Prg, WT.SD_r);         // Ersatz-WÜK der Lamellen

								alpha_R = WT.alpha_a * pow(Prg, WT.SD_r);             // Ersatz-WÜK des Rohres
								// The fin efficiency tanh(X)/X acts only on the A_R share of the
								// outer area.
								RR.X_hilf = root2(dim2r(2.0 * alpha_R / (WT.delta_R * WT.lambda_R) * pow2(WT.h_W)));
								RR.eta_R = tanh_div_x(RR.X_hilf);
								RR.alpha_as = alpha_G * WT.A_G / WT.A_a + alpha_R * RR.eta_R * WT.A_R / WT.A_a;

								// The inside coefficient uses the circuit count stored by the
								// first pass for this row count.
								alpha_innen(WT, rb, Medien_Ergebnisse[round_i(WT.n_l)].kreise, i);

								// Overall coefficient per outer area: inside film, inside fouling
								// and wall conduction scaled by A_a/A_i, plus outside, coating and
								// outside fouling resistances.
								RR.K = 1.0 / (WT.A_a / WT.A_i * (1.0 / RR.alpha_i + WT.R_Fouling_i + WT.d_a * Math.Log(dim2r(WT.d_a / WT.d_i)) / 2.0 / WT.lambda_G) + 1.0 / RR.alpha_as + WT.R_Beschichtung + WT.R_Fouling_a);

								// Iterates one segment until outlet humidity changes by less than
								// 0.0001 and the medium temperature by less than 0.05 K.
								do
								{
									RR.t_Km = mean(RR.t_K1, RR.t_K2);

									// Berechne x für Drt_L1.
									t_oben = RR.t_Lm - RR.K / RR.alpha_as * (RR.t_Lm - RR.t_Km);
									// t_oben is the base surface temperature from the share
									// K/alpha_as of the air-to-medium difference; its saturation
									// humidity, capped at x_L1, is the wet base state.
									t_unten = t_oben;
									x_oben = Abs_Feuchte(rb.p_ges, t_oben, 1.0);
									if (x_oben > RR.x_L1)
									{
										x_oben = RR.x_L1;
									}

									Prg = 1.0;
									if (RR.t_L1 != t_oben)
									{
										Prg =
											1 + dim2r(r_0 / c_pL * (RR.x_L1 - x_oben) / (RR.t_L1 - t_oben));
									}

									alpha_G = WT.alpha_a * pow(Prg, WT.SD_r);

									// Berechne x für Drt_L2.
									t_unten = RR.t_Lm - (RR.t_Lm - t_unten) * RR.eta_R;
									// The fin surface lies closer to the air temperature, by the
									// factor eta_R.
									x_unten = Abs_Feuchte(rb.p_ges, t_unten, 1.0);
									if (x_unten > RR.x_L1)
									{
										x_unten = RR.x_L1;
									}

									// hier damps x_unten by averaging with the previous iteration;
									// it is reset per segment, so the first average is the value
									// itself.
									if (hier == 0.0)
									{
										hier = x_unten;
									}

									x_unten = mean(x_unten, hier);
									hier = x_unten;

									// x_L2_Rip anhand von RR.eta_R interpolieren.
									Prg = 1.0;
									if (RR.t_L1 != t_unten)
									{
										{
											{
												Prg =
													1 +
													dim2r(r_0 / c_pL *
														(RR.x_L1 - x_unten) / (RR.t_L1 - t_unten));
											}
										}
									}

									alpha_R = WT.alpha_a * pow(Prg, WT.SD_r);

									RR.X_hilf = root2(dim2r(2.0 * alpha_R / (WT.delta_R * WT.lambda_R) * pow2(WT.h_W)));
									RR.eta_R = tanh_div_x(RR.X_hilf);
									RR.alpha_as = alpha_G * WT.A_G / WT.A_a + alpha_R * RR.eta_R * WT.A_R / WT.A_a;
									RR.K = 1.0 / (WT.A_a / WT.A_i * (1.0 / RR.alpha_i + WT.R_Fouling_i + WT.d_a * Math.Log(dim2r(WT.d_a / WT.d_i)) / 2.0 / WT.lambda_G) + 1.0 / RR.alpha_as + WT.R_Beschichtung + WT.R_Fouling_a);

									x_Temp = RR.x_L2;

									// Below 0.00005 the surface stays above the dew point and
									// outlet humidity equals inlet humidity.
									if (Math.Abs(RR.x_L1 - x_oben) < 0.00005)
									{
										RR.x_L2 = RR.x_L1;
									}
									else
									{
										// Otherwise the humidity drop follows the temperature drop
										// times the base humidity-to-temperature slope, corrected
										// between base and fin states by A_R/A_G.
										RR.x_L2 =
											dim2r(RR.x_L1 - (RR.t_L1 - RR.t_L2) * (RR.x_L1 - x_oben) / (RR.t_L1 - t_oben) *
												(1.0 + WT.A_R / WT.A_G *
													(RR.x_L1 - x_unten) / (RR.x_L1 - x_oben)) / (1.0 +
														WT.A_R / WT.A_G *
															(RR.t_L1 - t_unten) / (RR.t_L1 - t_oben)));
									}

									// Moist air enthalpy from 0 °C: dry air, plus water carrying
									// r_0 and the vapour's sensible heat.
									RR.h_L1 = c_pL * (RR.t_L1 - celsius_0) + RR.x_L1 * (r_0 + c_pD * (RR.t_L1 - celsius_0));
									RR.h_L2 = c_pL * (RR.t_L2 - celsius_0) + RR.x_L2 * (r_0 + c_pD * (RR.t_L2 - celsius_0));

									t_K2 = RR.t_K1;
									// Energy balance taken backwards: the medium temperature on
									// this segment's air inlet side is t_K2 minus m_L/m_K·Δh/c.
									RR.t_K1 = RR.t_K2 - WT.m_dot_L_ges / WT.m_dot_K * (RR.h_L1 - RR.h_L2) / Wärmekapazität_K(rb.med, rb.Konz, mean(rb.theta_KE, rb.theta_KA));

									RR.phi_L1 = Rel_Feuchte(rb.p_ges, RR.t_L1, RR.x_L1);
									RR.phi_L2 = Rel_Feuchte(rb.p_ges, RR.t_L2, RR.x_L2);

								} while (Math.Abs(x_Temp - RR.x_L2) >= 0.0001 || abs(t_K2 - RR.t_K1) >= 0.05 * K);

								// Segment area is duty over K times the log mean of the two end
								// differences, paired for counterflow.
								Q_dot = WT.m_dot_L_ges * (RR.h_L1 - RR.h_L2);

								RR.delta_theta_a = RR.t_L1 - RR.t_K2;
								RR.delta_theta_b = RR.t_L2 - RR.t_K1;
								RR.delta_theta_m = log_mean(RR.delta_theta_a, RR.delta_theta_b);
								RR.A_Bereich = Q_dot / RR.K / RR.delta_theta_m;

								RR.segmentbreite = dim2r(RR.A_Bereich / m2);
								ba = ba + RR.A_Bereich;

								// Reserve on the cumulative area, checked per segment so the march
								// stops as soon as it falls below reserve_min; A_a = 50 m² and ba
								// = 40 m² give 0.25.
								WT.Flächenreserve = dim2r((WT.A_a - ba) / ba);

								if (WT.Flächenreserve < filter.reserve_min)
								{
									Reserve_zu_klein = true;
									break;
								}
							}

							if (Reserve_zu_klein)
							{
								break;
							}

							// Otherwise the flow is scaled by achieved over required medium span
							// to the power 1.2: required 6 K and achieved 7.5 K give 1.25^1.2 ≈
							// 1.31 times the flow, and the march reruns.
							if (abs(WT.RR[Anzahl_Bereiche].t_K1 - rb.theta_KE) <= 0.05 * K) break;

							// Anpassen m_dot_K, so daß t_K1 = t_KE
							WT.m_dot_K = WT.m_dot_K * pow(dim2r((R2.t_K2 - WT.RR[Anzahl_Bereiche].t_K1) / (rb.theta_KA - rb.theta_KE)), 1.2);
						}

						if (Reserve_zu_klein)
						{
							// weiter mit der nächsten Rohrreihe
							break;
						}

						WT.Fläche_SOLL = ba;

						// Too much reserve: try the next wider spacing, or stop when the spacing
						// is fixed.
						if (WT.Flächenreserve > filter.reserve_max)
						{
							continue;
						}

						// RR[1].K is added to the others, so this gives the mean K over all
						// segments.
						for (i = 2; i <= Anzahl_Bereiche; i++)
						{
							R2.K = R2.K + WT.RR[i].K;
						}
						R2.K = R2.K / Anzahl_Bereiche;

						// Circuit data come back from the first-pass table, since WT still holds
						// those of the last row count tried there.
						Medien_Ergebnis MESscratch = Medien_Ergebnisse[round_i(WT.n_l)];
						WT.Kreise_K = MESscratch.kreise;
						WT.Kreise1_K = MESscratch.Kreise1_K;
						WT.AnzRohr_K1 = MESscratch.AnzRohr_K1;
						WT.Kreise2_K = MESscratch.Kreise2_K;
						WT.AnzRohr_K2 = MESscratch.AnzRohr_K2;
						WT.Leerrohr = MESscratch.Leerrohr;

						// Medium flow and pressure drops are redone with the adjusted m_dot_K.
						WT.med_volstrom = WT.m_dot_K / Dichte_K(rb.med, rb.Konz, mean(rb.theta_KE, rb.theta_KA));

						WT.Sammler_dp = dp_sammler(WT.med_volstrom, rb.med, rb.Konz, mean(rb.theta_KE, rb.theta_KA), WT.h, WT.Sammler_d_i, 1.2);
						WT.Delta_p_K = med_druckv(rb.med, rb.Konz, WT.med_volstrom, mean(rb.theta_KE, rb.theta_KA), WT.b, WT.d_i, WT.Kreise1_K, WT.AnzRohr_K1, WT.Kreise2_K, WT.AnzRohr_K2);
						WT.Delta_p_K = WT.Sammler_dp + WT.Delta_p_K;

						WT.Q_dot_ges = WT.m_dot_L_ges * (R2.h_L1 - WT.RR[Anzahl_Bereiche].h_L2);
						WT.Kondensat = WT.m_dot_L_ges * (R2.x_L1 - WT.RR[Anzahl_Bereiche].x_L2);

						WT.delta_pL = dp_luft_feucht(WT, rb, rb.V_dot_L, R2.t_Lm, rb.phi_LE, WT.Kondensat);
						WT.delta_pL_tro = dp_luft_feucht(WT, rb, rb.V_dot_L, R2.t_Lm, 0, 0 * kg / s);

						string WT_Zusatz = "* W ";
						WT.is_HE = false;
						// Labelled high-energy when K1 circuits have at least twice as many tubes
						// as rows and there are at least 8 rows.
						if ((WT.AnzRohr_K1 >= 2.0 * WT.n_l) & (WT.n_l >= 8))
						{
							WT.is_HE = true;
							WT_Zusatz = "* HE ";                            // Hochenergie-Wärmetauscher
						}

						// Label: sections, W or HE, tubes per row, width in mm, rows per section,
						// circuits, fin spacing in mm and outer tube diameter in mm.
						WT.WT_Typ = WT.Reihenschaltung.ToString() + WT_Zusatz + format_print(WT.n_q) + " / " +
									format_print(dim2r(WT.b / mm), "0") + " / " + format_print(WT.n_l / WT.Reihenschaltung, "0") + "R / " +
									format_print(WT.Kreise_K) + "K / " + format_print(dim2r(WT.t_R / mm), "0.0") + " Cu " +
									format_print(dim2r(WT.d_a / mm), "0.##") + " Al";

						// A clone is stored because WT keeps changing in later steps; the callback
						// gets that same clone and extra object that the stored result holds.
						var wt_copy     = WT.Clone();
						var wt_tw_extra = new to_data_tw_dim1_extra();
						var b           = new to_data_tw_dim1_bound(wt_copy, rb, wt_tw_extra);

						if (f_finalize_wt != null)
						{
							f_finalize_wt(wt_copy, wt_tw_extra);
						}

						l_result.Add(b);
					}
				}

				if (WT.n_l_fix)
				{
					break;
				}

				// After all fin spacings the second pass moves to the next row count and stops
				// past max_Rohrreihen.
				WT.n_l = WT.n_l + 1;

				if (WT.n_l > filter.max_Rohrreihen)
				{
					break;
				}
			}
		}

		/// <summary>
		/// Sets segment i's inside coefficient alpha_i from medium properties at its mean
		/// temperature and the given circuit count, blending laminar and turbulent Nusselt numbers;
		/// density, viscosity, conductivity, heat capacity, velocity, Re and Nu are also written to
		/// the segment.
		/// </summary>
		public static void alpha_innen(WT_Daten wt, Randbedingungen rb, int kreise, int i)
		{
			// Mediummittelwert
			wt.RR[i].rho_K_m = Dichte_K(rb.med, rb.Konz, wt.RR[i].t_Km);
			wt.RR[i].ny_K_m = kinViskosität_K(rb.med, rb.Konz, wt.RR[i].t_Km);
			wt.RR[i].lambda_K_m = Wärmeleitfähigkeit_K(rb.med, rb.Konz, wt.RR[i].t_Km);
			wt.RR[i].c_K_m = Wärmekapazität_K(rb.med, rb.Konz, wt.RR[i].t_Km);

			// Velocity per circuit, with the mass flow shared equally over kreise circuits.
			wt.RR[i].w_K = 4.0 * abs(wt.m_dot_K) / (pi * pow2(wt.d_i) * kreise * wt.RR[i].rho_K_m);

			wt.RR[i].alpha_i = 1.0;
			wt.RR[i].Re_K = dim2r(wt.RR[i].w_K * wt.d_i / wt.RR[i].ny_K_m);

			// Pr-Zahl des Kälteträgers mit der Mitteltemperatur
			double Pr_K_m = Prandlzahl_K(rb.med, rb.Konz, wt.RR[i].t_Km);

			// Vorher die laminare Berechnung, dann die turbulente Berechnung.
			// Übergang bei: laminar  <2300
			//               turbulent>2300
			double h_Nu_K1c;
			if (wt.RR[i].Re_K < 2300)
			{
				// Laminar value with b as the tube length in the entrance terms.
				h_Nu_K1c = dim2r(root3(pow3(3.66) + pow3(0.7) + pow3(1.615 * root3(wt.RR[i].Re_K * Pr_K_m * wt.d_i / wt.b) - 0.7) + pow3(pow(2.0 / (1.0 + 22.0 * Pr_K_m), 1.0 / 6.0) * root2(wt.RR[i].Re_K * Pr_K_m * wt.d_i / wt.b))));
			}
			else
			{
				// Above 2300 the laminar term is held at Re 2300 for the blend.
				h_Nu_K1c = dim2r(root3(pow3(3.66) + pow3(0.7) + pow3(1.615 * root3(2300 * Pr_K_m * wt.d_i / wt.b) - 0.7) + pow3(pow(2.0 / (1.0 + 22.0 * Pr_K_m), 1.0 / 6.0) * root2(2300 * Pr_K_m * wt.d_i / wt.b))));
			}

			// Gnilinsky-Methode für den turbulenten Bereich
			double epsilon = 1 / pow2(1.8 * Math.Log10(wt.RR[i].Re_K) - 1.5);
			// Turbulent value with friction factor epsilon and the (d_i/b)^(2/3) entrance term; it
			// is always computed but gets zero weight at or below 2300.
			double h_Nu_K2 = dim2r(epsilon / 8.0 * wt.RR[i].Re_K * Pr_K_m / (1 + 12.70 * root2(epsilon / 8.0) * (pow(Pr_K_m, 2.0 / 3.0) - 1)) * (1 + pow(dim2r(wt.d_i / wt.b), 2.0 / 3.0)));

			double h_Nu_K3;
			if (wt.RR[i].Re_K <= 2300)
			{
				h_Nu_K3 = 0;
			}
			else
			{
				// turbulenter Bereich
				h_Nu_K3 = (wt.RR[i].Re_K - 2300) / 7700;
				// Turbulent weight rises linearly from 0 at 2300 to 1 at 10000; Re 5000 gives
				// 0.351.
				if (h_Nu_K3 > 1)
				{
					h_Nu_K3 = 1;
				}
			}
			// Übergangsbereich: anteilige Bestimmung anhand der Relation zwischen Re und ReTrans

			wt.RR[i].Nu_K = (1 - h_Nu_K3) * h_Nu_K1c + h_Nu_K3 * h_Nu_K2;
			// Inside coefficient from conductivity times Nu over inner diameter.
			wt.RR[i].alpha_i = wt.RR[i].lambda_K_m * wt.RR[i].Nu_K / wt.d_i;
		}

	}
}
