/*
 * checks the heat-exchanger engines against the energy balance and against each other: rating a
 * heater and a cooler, designing for a duty and rating the result, settling a two-coil
 * heat-recovery loop, and the filters of the FL designer. The constructor loads tables, functions
 * and media into statics, hence the calc_globals collection. geometrie and luft build the inputs;
 * Q_Luft takes the heat from the air enthalpy change, Q_Wasser from the water temperature change,
 * and near compares two Dims by their ratio.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ns_mat_classes;
using ns_tools;
using ns_wt20;
using Xunit;
using static ns_tools.Dim;

namespace wt20_tests
{
	/// <summary>
	/// the heat-exchanger engines to_tw_dim1, to_nachrechnung_tw_6_2 and to_auslegung_fl with the air and water functions
	/// and the media of the database hwtdb that .ci/run loads
	/// </summary>
	[Collection(calc_globals.name)]
	public class engine_tests
	{
		/// <summary>
		/// set by the constructor before each test; luft and Q_Wasser read it.
		/// </summary>
		static to_medium wasser;

		public engine_tests()
		{
			db_tests.use_database();
			ts_matdb.load_global_tables_and_functions();
			ts_mat_functions.init_functions();
			ts_wt_main.l_medium = ts_matdb.create_dbt_cache<to_medium>().cache.ToList();
			wasser = ts_wt_main.get_med(to_medium.med_wasser_key);
		}

		// finned tubes 12 x 0.35 Cu, Al fins 0.12 mm, 30 x 26 mm pitch, 1 m x 0.6 m face
		static to_tw_dim1.WT_Daten geometrie(int n_l, int kreise)
		{
			return new to_tw_dim1.WT_Daten {
				b = 1 * m, h = 0.6 * m, d_a = 12 * mm, d_i = 11.3 * mm, lambda_G = 380 * W / (m * K),
				s_q = 30 * mm, s_l = 26 * mm, delta_R = 0.12 * mm, t_R = 2.5 * mm, lambda_R = 220 * W / (m * K),
				n_q = 20, n_l = n_l, Kreise_K = kreise, Gegenstrom = true,
			};
		}

		static to_tw_dim1.Randbedingungen luft(double t_LE, double phi_LE, double t_KE, Dim m_dot_K)
		{
			var RB = new to_tw_dim1.Randbedingungen {
				p_ges = 101325 * Pa, V_dot_L = 1.5 * m3 / s, theta_LE = Dim_tools.celsius(t_LE), phi_LE = phi_LE,
				theta_Bezug = Dim_tools.celsius(t_LE), phi_Bezug = phi_LE, theta_KE = Dim_tools.celsius(t_KE), m_dot_K = m_dot_K,
				med = wasser, Konz = 0,
			};
			// the reference state is the inlet state; the air mass flow is the volume flow times
			// the density of that moist air.
			RB.x_LE = RB.x_Bezug = to_tw_dim1.Abs_Feuchte(RB.p_ges, RB.theta_LE, phi_LE);
			RB.m_dot_L = RB.V_dot_L * to_tw_dim1.Dichte_trL(RB.p_ges, RB.theta_LE, RB.x_LE);
			RB.theta_K_Frost = wasser.f_temp_frost(0);
			return RB;
		}

		static Dim Q_Luft(to_tw_dim1.WT_Daten WT, to_tw_dim1.Randbedingungen RB)
		{
			// the air outlet is the state at index Anz_Segmente; heat is mass flow times the
			// enthalpy rise from inlet to there.
			var letztes = WT.RR[WT.Anz_Segmente];
			return RB.m_dot_L * (to_tw_dim1.Enthalpie(letztes.t_L2, (Dim)letztes.x_L2) - to_tw_dim1.Enthalpie(RB.theta_LE, (Dim)RB.x_LE));
		}

		static Dim Q_Wasser(to_tw_dim1.WT_Daten WT, to_tw_dim1.Randbedingungen RB)
		{
			// in counterflow the water leaves at segment 1, else at the last one; the heat is
			// positive for a heater and negative for a cooler, as in Q_Luft, since both take inlet
			// minus outlet in that sense.
			var t_KA = WT.Gegenstrom ? WT.RR[1].t_K2 : WT.RR[WT.Anz_Segmente].t_K2;
			return RB.m_dot_K * to_tw_dim1.Wärmekapazität_K(wasser, 0, ts_tools.mean(RB.theta_KE, t_KA)) * (RB.theta_KE - t_KA);
		}

		static void near(Dim expected, Dim actual, double rel)
		{
			// the ratio must be dimensionless, so both values need the same dimension; rel 0.01
			// accepts 0.99 to 1.01 times expected.
			Assert.InRange(Dim_tools.dim2r(actual / expected), 1 - rel, 1 + rel);
		}

		[Fact]
		public void heater_rating_balances_water_and_air_and_agrees_with_fl_and_tw6()
		{
			var RB = luft(0, 0.5, 80, 0.4 * kg / s);
			var WT = to_tw_dim1.WT_Nachrechnung(geometrie(2, 10), RB);
			// air 0 °C at 50 %, water 80 °C at 0.4 kg/s, 2 rows and 10 circuits: air and water
			// heat agree within 1 %.
			near(Q_Luft(WT, RB), Q_Wasser(WT, RB), 0.01);
			Assert.True(Q_Luft(WT, RB) > 10 * kW);
			Assert.InRange(RB.theta_LA.as_celsius(), 0, 80);
			Assert.InRange(RB.theta_KA.as_celsius(), 0, 80);
			Assert.Equal(0, Dim_tools.dim2r(WT.Kondensat / (kg / s)), 9);

			var RB_fl = luft(0, 0.5, 80, 0.4 * kg / s);
			// fresh boundary records, because a rating writes its outlet values such as theta_LA
			// into RB.
			var WT_fl = to_tw_dim1.WT_Nachrechn_Erhitzer_M1(geometrie(2, 10), RB_fl);
			near(Q_Luft(WT, RB), Q_Luft(WT_fl, RB_fl), 0.05);
			near(Q_Luft(WT_fl, RB_fl), Q_Wasser(WT_fl, RB_fl), 0.01);
			Assert.InRange(WT_fl.P_2, 0, 1);

			var RB_6 = luft(0, 0.5, 80, 0.4 * kg / s);
			var WT_6 = to_nachrechnung_tw_6_2.WT_Nachrechnung_1(geometrie(2, 10), RB_6);
			near(Q_Luft(WT, RB), Q_Luft(WT_6, RB_6), 0.03);
			// WT_6 keeps one RR record per computed segment, at least two per row.
			Assert.Equal(WT_6.Anz_Segmente_ist, WT_6.RR.Count);
			Assert.True(WT_6.Anz_Segmente_ist >= 2 * WT_6.n_l);
		}

		[Fact]
		public void cooler_rating_condenses_and_wet_air_pressure_drop_is_above_dry()
		{
			// a cooler: air 30 °C at 60 %, water 6 °C; the air is dried, so x_LA falls and
			// condensate forms.
			var RB = luft(30, 0.6, 6, 1.2 * kg / s);
			var WT = to_tw_dim1.WT_Nachrechnung(geometrie(4, 20), RB);
			near(Q_Wasser(WT, RB), Q_Luft(WT, RB), 0.01);
			Assert.True(RB.x_LA < RB.x_LE);
			Assert.True(WT.Kondensat > 0 * kg / s);
			Assert.InRange(RB.theta_LA.as_celsius(), 6, 30);

			to_tw_dim1.calc_luft_dp(WT, RB);
			Assert.True(WT.delta_pL > WT.delta_pL_tro);
			var dp_2 = to_tw_dim1.dp_luft_feucht(WT, RB, 2 * RB.V_dot_L, RB.theta_LE, 0, 0 * kg / s);
			// doubling the air flow more than doubles the dry pressure drop.
			Assert.True(dp_2 > 2 * WT.delta_pL_tro);
		}

		[Fact]
		public void design_for_a_duty_delivers_it_when_rated()
		{
			// the water flow 0 is left for the design to find; the targets are 35 °C air and 60 °C
			// water outlet.
			var RB = luft(0, 0.5, 80, 0 * kg / s);
			RB.theta_LA = Dim_tools.celsius(35);
			RB.x_LA = RB.x_LE;
			RB.theta_KA = Dim_tools.celsius(60);
			var WT = geometrie(1, 10);
			WT = to_tw_dim1.WT_Auslegung(WT, RB, tq_auslegung_mode.temp);
			var Q_soll = RB.m_dot_L * (to_tw_dim1.Enthalpie(Dim_tools.celsius(35), (Dim)RB.x_LE) - to_tw_dim1.Enthalpie(RB.theta_LE, (Dim)RB.x_LE));
			Assert.True(WT.reservefläche(Dim_tools.celsius(35)) >= 0);

			var RB_n = luft(0, 0.5, 80, WT.m_dot_K_ges);
			// the designed rows at the flow the design chose must deliver between 99 % and 150 %
			// of the duty.
			var WT_n = to_tw_dim1.WT_Nachrechnung(geometrie((int)WT.n_l, 10), RB_n);
			Assert.True(Q_Luft(WT_n, RB_n) >= 0.99 * Q_soll);
			Assert.True(Q_Luft(WT_n, RB_n) <= 1.5 * Q_soll);
		}

		// the medium loop of the WRG designer (frm_wrg, "dim"): exhaust air 25 °C and outside air 5 °C, 6 rows each, water 1000 kg/h
		[Fact]
		public void heat_recovery_loop_settles_at_the_flow_it_was_rated_with_and_moves_the_same_heat_through_both_boxes()
		{
			var m_dot = 1000 * kg / hour;
			var l_box = new[] { 25.0, 5.0 }.Select(t_LE => {
				var RB = new to_tw_dim.Randbedingungen {
					p_ges = 101325 * Pa, V_dot_L = 1 * m3 / s, theta_LE = Dim_tools.celsius(t_LE), phi_LE = 0.5, Kühlmittel_Typ = to_medium.med_wasser_key,
					m_dot_K = m_dot, V_dot_K = m_dot / (1000 * kg / m3), theta_KA = Dim_tools.celsius(15),
				};
				RB.x_LE = to_tw_dim.Abs_Feuchte(RB.p_ges, RB.theta_LE, RB.phi_LE);
				RB.m_dot_L = RB.V_dot_L * to_tw_dim.Dichte_trL(RB.p_ges, RB.theta_LE, RB.x_LE);
				var g = geometrie(6, 10);
				return (WT: new to_tw_dim.WT_Daten { b = g.b, h = g.h, d_a = g.d_a, d_i = g.d_i, lambda_G = g.lambda_G, s_q = g.s_q, s_l = g.s_l,
					delta_R = g.delta_R, t_R = g.t_R, lambda_R = g.lambda_R, n_q = (int)g.n_q, n_l = (int)g.n_l, Kreise_K = (int)g.Kreise_K, Gegenstrom = true }, RB);
			}).ToArray();

			int passes = 0;
			// passes repeat until the squared changes the coils report sum below (0.01 K)²;
			// starting at 1 K² makes the first pass run.
			for (var p_DeltaT = 1 * K2; p_DeltaT >= Dim_tools.pow2(0.01 * K); ++passes)
			{
				Assert.True(passes < 20, "the loop settles");
				p_DeltaT = 0 * K2;
				var p_one_over_k_A = 0 * (K / W);
				var p_mean = 0 * K;
				for (int i = 0; i < l_box.Length; ++i)
				{
					var RB = l_box[i].RB;
					// each coil takes the other's water outlet as its inlet: for two boxes, i 0
					// reads box 1 and i 1 reads box 0.
					RB.theta_KE = l_box[(i + l_box.Length - 1) % l_box.Length].RB.theta_KA;
					p_DeltaT += ts_wrg_kreis.nachrechnen(ref l_box[i].WT, RB, 1);
					// sums |ΔT/Q| over the coils, handed with cp at the mean inlet temperature to
					// durchsatz for the next water flow of every box.
					p_one_over_k_A += 1 / (l_box[i].WT.Q_dot_ges / (RB.theta_KE - RB.theta_KA)).abs();
					p_mean += RB.theta_KE;
				}
				var cp = to_tw_dim.Wärmekapazität_K(to_medium.med_wasser_key, 0, p_mean / l_box.Length);
				foreach (var b in l_box)
				{
					b.RB.m_dot_K = ts_wrg_kreis.durchsatz(l_box.Length, p_one_over_k_A, cp);
					b.RB.V_dot_K = b.RB.m_dot_K / to_tw_dim.Dichte_K(to_medium.med_wasser_key, 0, b.RB.theta_KE);
				}
			}

			// the loop must settle at the 1000 kg/h it started with.
			near(m_dot, l_box[0].RB.m_dot_K, 0.02);
			Assert.True(l_box[0].WT.Q_dot_ges.abs() > 10 * kW);
			near(l_box[0].WT.Q_dot_ges.abs(), l_box[1].WT.Q_dot_ges.abs(), 0.02);
		}

		[Fact]
		public void tw_dim_data_give_their_json_text()
		{
			var WT = new to_tw_dim.WT_Daten { b = 1 * m, n_l = 4, Gegenstrom = true };
			// as_json gives Dims as their ToString text, integers as long, and no entry for
			// as_json itself.
			var d = (Dictionary<string, object>)fastJSON.JSON.Parse(WT.as_json);
			Assert.Equal(WT.b.ToString(), d["b"]);
			Assert.Equal(4L, d["n_l"]);
			Assert.Equal(true, d["Gegenstrom"]);
			Assert.False(d.ContainsKey("as_json"));
		}

		[Fact]
		public void double_engine_air_viscosity_agrees_with_the_air_functions()
		{
			near(to_tw_dim.dyn_Viskosität_L(Dim_tools.celsius(100)), to_tw_double.dyn_Viskosität_L(100) * Pa * s, 0.02);
		}

		[Fact]
		public void fl_design_keeps_its_filter_limits()
		{
			var WT = geometrie(1, 10);
			WT.sam_obj = new to_dbt_collector { diameter = 42.4 * mm, thickness = 2 * mm };
			WT.sam_fix = true;
			var RB = luft(0, 0.5, 80, 0 * kg / s);
			RB.theta_LA = Dim_tools.celsius(30);
			RB.theta_KA = Dim_tools.celsius(60);
			var filter = new to_auslegung_fl.Filterdaten {
				reserve_min = 0.05, reserve_max = 0.5, Mediumdruck_Erhitz = 20 * kPa, Lamabst_min_Erhitz = 2 * mm, Lamabst_max_Erhitz = 4 * mm,
				Lamabst_Schritt = 0.5 * mm, max_Rohrreihen = 6,
			};
			// the callback copies each design's area reserve into its extra record, which the loop
			// below compares.
			to_auslegung_fl.Auslegen_Click(WT, RB, filter, 5, d => null, (wt, extra) => extra.reservefläche = (Dim)wt.Flächenreserve, out var l_res);
			Assert.NotEmpty(l_res);
			foreach (var r in l_res)
			{
				// every design offered keeps the reserve range, t_R between the Lamabst limits,
				// the row limit and 130 % of the medium pressure limit.
				Assert.InRange(r.WT.Flächenreserve, filter.reserve_min, filter.reserve_max);
				Assert.InRange(Dim_tools.dim2r(r.WT.t_R / mm), 2 - 1e-9, 4 + 1e-9);
				Assert.InRange(r.WT.n_l, 1, filter.max_Rohrreihen);
				Assert.True(r.WT.Delta_p_K <= 1.3 * filter.Mediumdruck_Erhitz);
				Assert.Equal(r.WT.Flächenreserve, Dim_tools.dim2r(r.extra.reservefläche), 9);
			}
		}

		[Fact]
		public void fl_design_reports_the_medium_flow_it_adjusted_to()
		{
			var WT = geometrie(1, 10);
			WT.sam_obj = new to_dbt_collector { diameter = 42.4 * mm, thickness = 2 * mm };
			WT.sam_fix = true;
			WT.waermekapaz_verh = 1.3;
			var RB = luft(0, 0.5, 80, 0 * kg / s);
			RB.theta_LA = Dim_tools.celsius(30);
			RB.theta_KA = Dim_tools.celsius(60);
			var filter = new to_auslegung_fl.Filterdaten { reserve_min = 0.05, reserve_max = 0.5, Mediumdruck_Erhitz = 20 * kPa, max_Rohrreihen = 6 };
			to_auslegung_fl.Auslegen_Click(WT, RB, filter, 5, d => null, null, out var l_res);
			Assert.NotEmpty(l_res);
			// med_volstrom is the mass flow over the density at the mean water temperature.
			Assert.All(l_res, r => near(r.WT.m_dot_K / to_tw_dim1.Dichte_K(wasser, 0, ts_tools.mean(RB.theta_KE, RB.theta_KA)), r.WT.med_volstrom, 1e-9));
		}

		[Fact]
		public void fl_design_offers_no_design_with_an_odd_tube_count()
		{
			var WT = geometrie(1, 10);
			WT.n_q = 25;  // odd with an odd number of rows: sub_wt5's calc_verschaltung lays out circuits of an even number of tubes only
			WT.sam_obj = new to_dbt_collector { diameter = 42.4 * mm, thickness = 2 * mm };
			WT.sam_fix = true;
			var RB = luft(0, 0.5, 80, 0 * kg / s);
			RB.theta_LA = Dim_tools.celsius(30);
			RB.theta_KA = Dim_tools.celsius(60);
			var filter = new to_auslegung_fl.Filterdaten { reserve_min = 0.05, reserve_max = 0.5, Mediumdruck_Erhitz = 20 * kPa, max_Rohrreihen = 6 };
			to_auslegung_fl.Auslegen_Click(WT, RB, filter, 5, d => null, null, out var l_res);
			Assert.NotEmpty(l_res);
			// rows times tubes per row is even in every design offered.
			Assert.All(l_res, r => Assert.Equal(0, ts_tools.round_i(r.WT.n_l) * r.WT.n_q % 2));
		}
	}
}
