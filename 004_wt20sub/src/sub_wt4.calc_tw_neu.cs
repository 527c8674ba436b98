/*
 * Reads the cooler input from the control, converts it into the geometry (WT) and
 * boundary-condition (RB) structures of the WT20 heat exchanger model, and runs either a rating or
 * a design calculation over tube-row segments. The results fill the control's output fields, a
 * detail table and a temperature plot. calc_verschaltung then splits the tubes into coolant
 * circuits and computes the coolant pressure drop. Two button handlers run the same sequence: one
 * on the plain double model with values in metres, kg/s and °C; the other on the Dim model, whose
 * values keep their units. If the user confirms the result table, a result position is added under
 * the current position in the tree.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Markup;
using OxyPlot;
using OxyPlot.Series;
using ns_clarion;
using ns_tools;
using ns_wpf_ex;
using static ns_wt20.sub_wt4;
using static ns_tools.ts_ui_tools;
using static ns_tools.ts_tools;
using static ns_tools.Dim_tools;

namespace ns_wt20
{
	using static ts_wt_main;

	/// <summary>
	/// Interaktionslogik für sub_wt4.xaml
	/// </summary>
	public partial class sub_wt4 : System.Windows.Controls.UserControl, ti_transfer_data<to_kuehler_input_tw2>, ti_transfer_data<to_kuehler_result_tw2>, ti_subcontrol, ti_radio_scope, ti_position, ti_update
	{
		#region Neuberechnung mit WT20

		/// <summary>
		/// Runs get_data, extract_tw, segmentation, the model run, display, the table, the plot and
		/// the optional save. Any exception from these steps goes to exception_box instead of
		/// leaving the handler.
		/// </summary>
		private void btn_calc_tw_neu_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				#region WT20

				to_kuehler_input_tw2 data = new to_kuehler_input_tw2();
				// The input is read fresh from the control's fields each time, so the calculation
				// always uses the current screen values.
				get_data(ref data);

				/*------------------ Datenstrukturen bestücken ------------------------*/
				var WT = new to_tw_double.WT_Daten();
				var RB = new to_tw_double.Randbedingungen();
				// extract_tw writes into both structures by ref and may pick the circuit count
				// itself; see its comment.
				extract_tw(data, ref WT, ref RB);

				double min_segment = Dim_tools.dim2r(wt_calc_options.mm_segment.min);
				// Each tube row is split into n_ra sub-segments so the total number of segments
				// reaches at least the configured minimum. Example: minimum 10 and n_l = 4 give
				// ceil(2.5) = 3, so 12 segments in all; with n_l ≥ minimum, n_ra stays 1.
				int n_ra = max(1, ceil_i(min_segment / WT.n_l));

				/*---------------------------------------------------------------------*/
				if (data.nachrechnung)
				{
					// With nachrechnung set, the geometry is given and the outlet states are
					// computed (rating).
					WT = to_tw_double.WT_Nachrechnung(WT, RB, n_ra, false);
				}
				else
				{
					// Otherwise the design routine is used. In this branch the coolant volume flow
					// is reported back instead of the outlet states.
					WT = to_tw_double.WT_Auslegung(WT, RB, n_ra, false);
				}
				// RR is read with keys 1 and WT_segments as the first and last segments, so this
				// count must match the n_ra passed to the model.
				int WT_segments = n_ra * WT.n_l;

				/* Ergebnisausgabe auf dem Display --------------------------------- */
				edt_A_WT.ValueDim = WT.A_R * Dim.m2;
				var Dichte_w = med_wasser.f_dichte_fl(celsius(4), 0);
				// Condensate flow is dry-air mass flow times the humidity drop from the inlet of
				// the first segment to the outlet of the last. Dividing by the density of water at
				// 4 °C turns it into a volume flow.
				edt_kondensat.ValueDim = WT.m_dot_L_ges * (WT.RR[1].x_L1 - WT.RR[WT_segments].x_L2) * Dim.kg / Dim.s / Dichte_w;

				// The coolant density is taken at the coolant inlet temperature and concentration.
				// It converts the coolant mass flow back into a volume flow.
				var rho_K = to_tw_double.Dichte_K(RB.Kühlmittel_Typ, RB.Konz, RB.theta_KE) * Dim.kg / Dim.m3;
				var Vol_Strom_K = WT.m_dot_K_ges * (Dim.kg / Dim.s) / rho_K;
				/*    A = D*D*PI/4             */
				var geschw = Vol_Strom_K / (WT.Kreise_K * 0.7853981633974483 * pow2(WT.d_i * Dim.m));
				// This is the mean coolant velocity per tube: volume flow divided by the number of
				// circuits times one tube's inner cross-section.
				edt_med_geschw.ValueDim = geschw;

				// set_sammler and calc_verschaltung run after the model, so they see the final
				// circuit count and row number.
				set_sammler(Vol_Strom_K);
				calc_verschaltung(WT);

				if (data.nachrechnung)
				{
					edt_luft_relfeu_aus.ValueDim = (Dim)WT.RR[WT_segments].phi_L2;
					// In counterflow the coolant leaves at segment 1; otherwise it leaves at the
					// last segment. The outlet temperature is read from whichever end that is.
					edt_med_temp_aus.ValueDim = celsius(WT.Gegenstrom ? WT.RR[1].t_K2 : WT.RR[WT_segments].t_K2);
					edt_luft_temp_aus.ValueDim = celsius(WT.RR[WT_segments].t_L2);
					edt_luft_absfeu_aus.ValueDim = (Dim)WT.RR[WT_segments].x_L2;
				}
				else
				{
					// In design mode the volume flow derived above is shown as the required
					// coolant flow.
					edt_med_volstrom.ValueDim = Vol_Strom_K;
				}

				edt_RR.ValueDim = WT.n_l;
				edt_luft_druckv.ValueDim = WT.delta_pL * Dim.Pa;
				edt_Kreise.ValueScaled = WT.Kreise_K;
				edt_leistung.ValueDim = WT.Q_dot_ges * Dim.kW;
				edt_luft_Re.ValueScaled = WT.Re_L;
				edt_luft_Nu.ValueScaled = WT.Nu_L;
				edt_med_Re.ValueScaled = WT.Re_M;
				edt_med_Nu.ValueScaled = WT.Nu_M;

				/* Detail-Ergebnisse im Popup anzeigen ------------------------------ */
				var results = new List<List<object>>();

				// The rows below form the popup table. The double model stores lengths in metres
				// and humidity in kg/kg, hence the factor 1000 for mm and g/kg.
				add_output(results, "Fehler in der Geometriedefinition?", WT.Fehler ? "** JA **" : "Nein");

				add_output(results, "Für vordefinierte WT-Typen", WT.WT_Typ);
				add_output(results, "Breite des Wärmeübertragers", (Dim)(WT.b * 1000), "-mm");
				add_output(results, "Höhe des Wärmeübertragers, h = s_q * n_q", (Dim)(WT.h * 1000), "-mm");
				add_output(results, "Rohr-Innendurchmesser", (Dim)(WT.d_i * 1000), "-mm");
				add_output(results, "Rohr-Außendurchmesser", (Dim)(WT.d_a * 1000), "-mm");
				add_output(results, "Äquivalenter Durchmesser", (Dim)(WT.d_ae * 1000), "-mm");
				add_output(results, "Wärmeleitfähigkeit des Rohres ", (Dim)WT.lambda_G, "-W/(m*K)");
				add_output(results, "Längsteilung der Rohre", (Dim)(WT.s_l * 1000), "-mm");
				add_output(results, "Querteilung der Rohre", (Dim)(WT.s_q * 1000), "-mm");
				add_output(results, "Große Schlüsselweite von Sechseckrippen bei versetzter Rohranordnung", (Dim)(WT.s_s * 1000), "-mm");
				add_output(results, "Rippendicke", (Dim)(WT.delta_R * 1000), "-mm");
				add_output(results, "Rippenteilung", (Dim)(WT.t_R * 1000), "-mm");
				add_output(results, "Wärmeleitfähigkeit der Rippen", (Dim)WT.lambda_R, "-W/(m*K)");
				add_output(results, "Rohranzahl quer zur Strömung", (Dim)WT.n_q, "");
				add_output(results, "Anzahl der Rohrreihen", (Dim)WT.n_l, "");
				add_output(results, "Fluchtenden Rohre?", WT.Rohranordnung_fluchtend.ToString());
				add_output(results, "Gegenströmer", WT.Gegenstrom.ToString());
				add_output(results, "Anzahl der Medienkreise", (Dim)WT.Kreise_K, "");
				add_output(results, "Hohlraumanteil", (Dim)WT.psi, "");
				add_output(results, "Glattrohroberfläche", (Dim)WT.A_G, "-m2");
				add_output(results, "Rippenoberfläche", (Dim)WT.A_R, "-m2");
				add_output(results, "Innere (Rohr-) Oberfläche", (Dim)WT.A_i, "-m2");
				add_output(results, "Äußere Oberfläche", (Dim)WT.A_a, "-m2");
				add_output(results, "Rohrbündelvolumen", (Dim)WT.V, "-m3");
				add_output(results, "Wärmestrom, der vom gesamten WT übertragen wird", (Dim)WT.Q_dot_ges, "-kW");
				add_output(results, "Gesamter trockener Luftmassenstrom", (Dim)WT.m_dot_L_ges, "-kg/s");
				add_output(results, "Gesamter Massenstrom Kältemittel", (Dim)WT.m_dot_K_ges, "-kg/s");
				add_output(results, "Alpha-Wert nach Nu", (Dim)WT.alpha_a, "-W/(m2*K)");
				add_output(results, "Luftdruckverlust", (Dim)WT.delta_pL, "-Pa");
				add_output(results, "Luft Re", (Dim)WT.Re_L);
				add_output(results, "Luft Nu", (Dim)WT.Nu_L);
				add_output(results, "Luft Pr", (Dim)WT.Pr_L);
				add_output(results, "Medium Re", (Dim)WT.Re_M);
				add_output(results, "Medium Nu", (Dim)WT.Nu_M);
				add_output(results, "Medium Pr", (Dim)WT.Pr_M);

				// For each segment of RR, a blank separator row and a header row are added,
				// followed by its air and coolant states.
				foreach (var item in WT.RR)
				{
					add_output(results);
					add_output(results, "Segment #" + format(item.Key),"");
					add_output(results, "Lufttemperatur Eintritt ", (Dim)item.Value.t_L1, "-°C");
					add_output(results, "Abs. Luftfeuchte Eintritt", (Dim)(item.Value.x_L1*1000), "-g/kg");
					add_output(results, "Dichte der trockenen Luft Eintritt", (Dim)item.Value.rho_L1, "-kg/m3");
					add_output(results, "Lufttemperatur Austritt", (Dim)item.Value.t_L2, "-°C");
					add_output(results, "Abs. Luftfeuchte Austritt", (Dim)(item.Value.x_L2 * 1000), "-g/kg");
					add_output(results, "Mittlere Lufttemperatur in der Rohrreihe", (Dim)item.Value.t_Lm, "-°C");
					add_output(results, "Eintrittstemperatur des Kühlmittels", (Dim)item.Value.t_K1, "-°C");
					add_output(results, "Austrittstemperatur des Kühlmittels", (Dim)item.Value.t_K2, "-°C");
					add_output(results, "Mittlere Kühlmitteltemperatur", (Dim)item.Value.t_Km, "-°C");
					add_output(results, "Scheinbarer (äußerer) Wärmeübergangskoeffizient", (Dim)item.Value.alpha_as, "-W/(m2*K)");
					add_output(results, "Rippenwirkungsgrad", (Dim)item.Value.eta_R);
					add_output(results, "Auf die äußere Fläche bezogener Wärmedurchgangskoeff.", (Dim)item.Value.K, "-W/(m2*K)");
					add_output(results, "Innerer Wärmeübergangskoeffizient", (Dim)item.Value.alpha_i, "-W/(m2*K)");
					add_output(results, "Wärmestrom, der von der Rohrreihe übertragen wird", (Dim)item.Value.Q_dot, "-kW");
				}
				// The plot draws each segment from key − 0.5 (inlet) to key + 0.5 (outlet), so the
				// segments line up along the exchanger depth.
				var plot_window = new to_plot_window((frm, myModel) =>
				{
					/* L U F T */
					var L1 = new LineSeries { ToolTip = "Luft", Title = "Luft" };
					foreach (var item in WT.RR)
					{
						L1.Points.Add(new DataPoint(item.Key - 0.5, item.Value.t_L1));
						L1.Points.Add(new DataPoint(item.Key + 0.5, item.Value.t_L2));
					}
					L1.MarkerType = MarkerType.Circle;
					myModel.Series.Add(L1);

					/* M E D I U M */
					var L2 = new LineSeries { ToolTip = RB.Kühlmittel_Typ, Title = RB.Kühlmittel_Typ };
					foreach (var item in WT.RR)
					{
						// In counterflow the coolant enters at the segment's outlet side, so t_K2
						// is drawn on the left and t_K1 on the right. Both curves then run in the
						// same direction along the depth.
						L2.Points.Add(new DataPoint(item.Key - 0.5, WT.Gegenstrom ? item.Value.t_K2 : item.Value.t_K1));
						L2.Points.Add(new DataPoint(item.Key + 0.5, WT.Gegenstrom ? item.Value.t_K1 : item.Value.t_K2));
					}
					L2.MarkerType = MarkerType.Circle;
					myModel.Series.Add(L2);
				});

				/*--------- Ergebnis nach Positions update ------------------------*/
				if (show_output(results) == ModalResult.OK)
				{
					// Prices depend on the row count and the fin pitch, which is converted from
					// metres into a Dim length.
					var prices = calc_prices(WT.n_l, WT.t_R * Dim.m);

					#region Ergebnis in Position speichern

					var node = position;
					if (!(node is null))
					{
						// The new result is attached to the tree item found for this control's
						// position. If there is no position or no matching item, nothing is
						// stored.
						var tree = sub_vorgang.get_tree(node.vorgang_info.sub.trv.Items);
						var tvi_pos = find_tvi(tree);
						if (!(tvi_pos is null))
						{
							// A new result position is initialised from the parent item's header,
							// shown as a child node and selected.
							var pos = new to_position_wt4_result();
							var sub = new sub_wt4 { position = pos };
							var tvi_new = new System.Windows.Controls.TreeViewItem();
							pos.init(tvi_pos.item.Header.ToString());
							pos.active = settings.result_active;
							pos.fill_tvi(tvi_new);
							tvi_pos.item.Items.Add(tvi_new);
							tvi_new.BringIntoView();
							tvi_new.IsSelected = true;

							// The result snapshot takes its values from the control's fields.
							// These were overwritten with the calculated values above, so it holds
							// the outputs, not the original inputs.
							get_data(ref pos.kuehler_result);
							pos.kuehler_result.verschaltung = edt_verschaltung.Text;
							pos.kuehler_result.med_druckv = edt_med_druckv.ValueDim;
							pos.kuehler_result.prices = prices;
						}
					}

					#endregion Ergebnis in Position speichern
				}
				#endregion WT20
			}
			catch (Exception x1)
			{
				// Any failure in reading, calculating or storing is shown to the user. Fields
				// already written before the failure keep their new values.
				exception_box(x1);
			}
		}

		/// <summary>
		/// Converts the Dim-based input into plain SI numbers for the double model: lengths in m,
		/// flows in m³/s or kg/s, temperatures in °C.
		/// </summary>
		public static void extract_tw(to_kuehler_input_tw2 data, ref to_tw_double.WT_Daten WT, ref to_tw_double.Randbedingungen RB)
		{
			// By default the circuit count is the user's value, rounded to an integer.
			int anz_kreise = round_i(data.Kreise);
			if (!data.Kreise_fixed && !data.nachrechnung)
			{
				/*    A = D*D*PI/4             */
				var suuf_KreisFlaeche = 0.7853981633974483 * data.rohr_idia * data.rohr_idia;
				// This is the smallest circuit count that keeps the coolant velocity at or below
				// the configured maximum. Example: 0.002 m³/s, 1.5 m/s and d_i = 10 mm give 0.002
				// / (1.5 × 7.854e-5) ≈ 16.98, so 17 circuits.
				var tmp_kreise = dim2r(data.med_volstrom / (wt_calc_options.mm_med_geschw.max * suuf_KreisFlaeche));
				// The ceiling is limited first to the configured circuit range and then to between
				// 1 and RH, doubled when fluchtend is false. Only in design mode without a fixed
				// count is the user's value replaced.
				anz_kreise = put_in_range(
					put_in_range(
						ceil_i(tmp_kreise),
					round_i(dim2r(wt_calc_options.mm_anz_kreise.min)),
						round_i(dim2r(wt_calc_options.mm_anz_kreise.max))),
					1, data.RH * (data.fluchtend ? 1 : 2));
			}

			/*------ Geometrie ---------*/

			WT.Fehler = false;
			WT.WT_Typ = "";
			// Each Dim is divided by its unit before dim2r, so the number is in that unit. For
			// example, a width in mm becomes metres.
			WT.b = dim2r(data.LB / Dim.m);
			WT.h = dim2r(data.HB / Dim.m);
			WT.d_i = dim2r(data.rohr_idia / Dim.m);
			WT.d_a = dim2r(data.rohr_adia / Dim.m);
			// The tube's thermal conductivity comes from its material key, with mat_Al passed as
			// the second argument to get_mat. The ?. operator passes a null key when no tube
			// object is set.
			WT.lambda_G = dim2r(get_mat(data.rohr_obj?.mat_key, mat_Al).heat_cond / (Dim.W / (Dim.m * Dim.K)));
			WT.s_l = dim2r(data.raster_t / Dim.m);
			WT.s_q = dim2r(data.raster_h / Dim.m);
			WT.delta_R = dim2r(data.lam_staerke / Dim.m);
			WT.t_R = dim2r(data.lam_teil / Dim.m);
			WT.lambda_R = dim2r(data.lam_mat.heat_cond / (Dim.W / (Dim.m * Dim.K)));
			// The 1e-5 offset stops a ratio such as 23.9999999 from a floating-point division from
			// being floored to 23 instead of 24.
			WT.n_q = floor_i(1e-5 + dim2r(data.HB / data.raster_h));
			// The row count is rounded from the input and decides the segment count in the
			// callers.
			WT.n_l = round_i(data.RR);
			WT.Rohranordnung_fluchtend = data.fluchtend;
			WT.Gegenstrom = data.Gegenstrom;
			WT.Kreise_K = anz_kreise;

			// If no medium is selected, water is used for the name and the density.
			ns_mat_classes.to_medium med = data.med ?? med_wasser;

			/*------ Rand- bzw. Betriebs-Bedingungen ---------*/
			RB.p_ges = dim2r(data.luft_druck / Dim.Pa);
			RB.V_dot_L = dim2r(data.luft_volstrom / (Dim.m3 / Dim.s));
			RB.m_dot_L = dim2r(data.luft_masstrom / (Dim.kg / Dim.s));

			RB.theta_Bezug = as_celsius(data.luft_temp_bez);
			RB.phi_Bezug = data.luft_relfeu_bez;
			// The reference absolute humidity is derived from pressure, temperature and relative
			// humidity. The inlet and outlet humidities are taken as entered.
			RB.x_Bezug = Abs_Feuchte(data.luft_druck, data.luft_temp_bez, data.luft_relfeu_bez);

			RB.theta_LE = as_celsius(data.luft_temp_ein);
			RB.phi_LE = data.luft_relfeu_ein;
			RB.x_LE = data.luft_absfeu_ein;

			RB.theta_LA = as_celsius(data.luft_temp_aus);
			RB.phi_LA = data.luft_relfeu_aus;
			RB.x_LA = data.luft_absfeu_aus;
			RB.Kühlmittel_Typ = med.name;
			RB.Konz = data.med_konz;
			RB.V_dot_K = dim2r(data.med_volstrom / (Dim.m3 / Dim.s));
			// The coolant mass flow is the volume flow times the medium density at the inlet
			// temperature and concentration.
			RB.m_dot_K = dim2r(data.med_volstrom * med.f_dichte_fl(data.med_temp_ein, data.med_konz) / (Dim.kg / Dim.s));
			RB.theta_KE = as_celsius(data.med_temp_ein);
			RB.theta_KA = as_celsius(data.med_temp_aus);

		}

		#endregion Neuberechnung mit WT20

		/// <summary>
		/// Splits all tubes into circuits with an even tube count each and shows the split as text.
		/// It also passes the split to med_druckv for the coolant pressure drop.
		/// </summary>
		private void calc_verschaltung(to_tw_dim.WT_Daten output)
		{
			to_kuehler_input_tw2 data = new to_kuehler_input_tw2();
			get_data(ref data);

			int ein_kreise = output.Kreise_K;
			// This is the total number of tubes carrying coolant: rows times the used tubes per
			// row (RH minus RH_frei).
			int rh_kreis = output.n_l * (data.RH - data.RH_frei);
			// The integer base count per circuit is rounded down to an even number by clearing the
			// lowest bit.
			int rh_kreis1 = idiv(rh_kreis, ein_kreise);

			rh_kreis1 &= ~0x01;

			// The tubes left over are spread by giving some circuits two extra tubes. res_rh_l is
			// how many circuits get n + 2. Example: 48 tubes and 5 circuits give 9 → 8, remainder
			// 8, so 4 circuits of 10 and 1 of 8.
			int res = rh_kreis - rh_kreis1 * ein_kreise;
			int res_rh_l = res >> 1;

			// The text reads "a à n" or "a à n, b à n+2". The second group is shown only when
			// res_rh_l is not zero.
			edt_verschaltung.Text = format(ein_kreise - res_rh_l) + " à " + format(rh_kreis1) + (res_rh_l == 0 ? "" : ", " + format(res_rh_l) + " à " + format(rh_kreis1 + 2));

			// The pressure drop is computed for both circuit groups with the tube counts shown in
			// the text.
			edt_med_druckv.ValueDim = med_druckv(data, ein_kreise - res_rh_l, rh_kreis1, res_rh_l, rh_kreis1 + 2);

		}

		/// <summary>
		/// Same sequence as btn_calc_tw_neu_Click, but on the to_tw_dim model. Values keep their
		/// Dim units, so no Dim.m2, Dim.kW or ×1000 conversions are needed here.
		/// </summary>
		private void btn_calc_tw_neu_dim_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				#region WT20

				to_kuehler_input_tw2 data = new to_kuehler_input_tw2();
				get_data(ref data);

				/*------------------ Datenstrukturen bestücken ------------------------*/
				var WT = new to_tw_dim.WT_Daten();
				var RB = new to_tw_dim.Randbedingungen();
				extract_tw_dim(data, ref WT, ref RB);

				double min_segment = Dim_tools.dim2r(wt_calc_options.mm_segment.min);
				// Segmentation as in the double variant, so WT_segments again gives the last key
				// used in RR.
				int n_ra = max(1, ceil_i(min_segment / WT.n_l));

				var slist = WT.as_json;
				/*---------------------------------------------------------------------*/
				if (data.nachrechnung)
				{
					WT = to_tw_dim.WT_Nachrechnung(WT, RB, n_ra, false);
				}
				else
				{
					// The design routine here receives tq_auslegung_mode.temp as its mode argument
					// instead of a flag.
					WT = to_tw_dim.WT_Auslegung(WT, RB, n_ra, tq_auslegung_mode.temp);
				}
				int WT_segments = n_ra * WT.n_l;

				/* Ergebnisausgabe auf dem Display --------------------------------- */
				edt_A_WT.ValueDim = WT.A_R;
				var Dichte_w = med_wasser.f_dichte_fl(celsius(4), 0);
				// Units follow from the Dim values: mass flow times humidity difference over
				// density gives a condensate volume flow.
				edt_kondensat.ValueDim = WT.m_dot_L_ges * (WT.RR[1].x_L1 - WT.RR[WT_segments].x_L2) / Dichte_w;

				var rho_K = to_tw_dim.Dichte_K(RB.Kühlmittel_Typ, RB.Konz, RB.theta_KE);
				var Vol_Strom_K = WT.m_dot_K_ges / rho_K;
				var geschw = Vol_Strom_K / (WT.Kreise_K * 0.7853981633974483 * pow2(WT.d_i));
				edt_med_geschw.ValueDim = geschw;

				set_sammler(Vol_Strom_K);
				calc_verschaltung(WT);

				if (data.nachrechnung)
				{
					edt_luft_relfeu_aus.ValueDim = (Dim)WT.RR[WT_segments].phi_L2;
					// Temperatures are already Dim values here, so they go into the fields without
					// celsius().
					edt_med_temp_aus.ValueDim = WT.Gegenstrom ? WT.RR[1].t_K2 : WT.RR[WT_segments].t_K2;
					edt_luft_temp_aus.ValueDim = WT.RR[WT_segments].t_L2;
					edt_luft_absfeu_aus.ValueDim = (Dim)WT.RR[WT_segments].x_L2;
				}
				else
				{
					edt_med_volstrom.ValueDim = Vol_Strom_K;
				}

				edt_RR.ValueDim = WT.n_l;
				edt_luft_druckv.ValueDim = WT.delta_pL;
				edt_Kreise.ValueScaled = WT.Kreise_K;
				edt_leistung.ValueDim = WT.Q_dot_ges;
				edt_luft_Re.ValueScaled = WT.Re_L;
				edt_luft_Nu.ValueScaled = WT.Nu_L;
				edt_med_Re.ValueScaled = WT.Re_M;
				edt_med_Nu.ValueScaled = WT.Nu_M;

				/* Detail-Ergebnisse im Popup anzeigen ------------------------------ */
				var results = new List<List<object>>();

				add_output(results, "Fehler in der Geometriedefinition?", WT.Fehler ? "** JA **" : "Nein");
				add_output(results, "Für vordefinierte WT-Typen", WT.WT_Typ);
				add_output(results, "Breite des Wärmeübertragers", (Dim)WT.b, "mm");
				add_output(results, "Höhe des Wärmeübertragers, h = s_q * n_q", (Dim)WT.h, "mm");
				add_output(results, "Rohr-Innendurchmesser", (Dim)WT.d_i, "mm");
				add_output(results, "Rohr-Außendurchmesser", (Dim)WT.d_a, "mm");
				add_output(results, "Äquivalenter Durchmesser", (Dim)WT.d_ae, "mm");
				add_output(results, "Wärmeleitfähigkeit des Rohres ", (Dim)WT.lambda_G, "W/(m*K)");
				add_output(results, "Längsteilung der Rohre", (Dim)WT.s_l, "mm");
				add_output(results, "Querteilung der Rohre", (Dim)WT.s_q, "mm");
				add_output(results, "Große Schlüsselweite von Sechseckrippen bei versetzter Rohranordnung", (Dim)WT.s_s, "mm");
				add_output(results, "Rippendicke", (Dim)WT.delta_R, "mm");
				add_output(results, "Rippenteilung", (Dim)WT.t_R, "mm");
				add_output(results, "Wärmeleitfähigkeit der Rippen", (Dim)WT.lambda_R, "W/(m*K)");
				add_output(results, "Rohranzahl quer zur Strömung", (Dim)WT.n_q);
				add_output(results, "Anzahl der Rohrreihen", (Dim)WT.n_l);
				add_output(results, "Fluchtenden Rohre?", WT.Rohranordnung_fluchtend.ToString());
				add_output(results, "Gegenströmer", WT.Gegenstrom.ToString());
				add_output(results, "Anzahl der Medienkreise", (Dim)WT.Kreise_K);
				add_output(results, "Hohlraumanteil", (Dim)WT.psi);
				add_output(results, "Glattrohroberfläche", WT.A_G, "m2");
				add_output(results, "Rippenoberfläche", WT.A_R, "m2");
				add_output(results, "Innere (Rohr-) Oberfläche", WT.A_i, "m2");
				add_output(results, "Äußere Oberfläche", WT.A_a, "m2");
				add_output(results, "Rohrbündelvolumen", WT.V, "m3");
				add_output(results, "Wärmestrom, der vom gesamten WT übertragen wird", WT.Q_dot_ges, "kW");
				add_output(results, "Gesamter trockener Luftmassenstrom", WT.m_dot_L_ges, "kg/s");
				add_output(results, "Gesamter Massenstrom Kältemittel", WT.m_dot_K_ges, "kg/s");
				add_output(results, "Alpha-Wert nach Nu", WT.alpha_a, "W/(m2*K)");
				add_output(results, "Luftdruckverlust", WT.delta_pL, "Pa");
				add_output(results, "Luft Re", (Dim)WT.Re_L);
				add_output(results, "Luft Nu", (Dim)WT.Nu_L);
				add_output(results, "Luft Pr", (Dim)WT.Pr_L);
				add_output(results, "Medium Re", (Dim)WT.Re_M);
				add_output(results, "Medium Nu", (Dim)WT.Nu_M);
				add_output(results, "Medium Pr", (Dim)WT.Pr_M);

				foreach (var item in WT.RR)
				{
					add_output(results);
					add_output(results, "Segment #" + format(item.Key),"");
					add_output(results, "Lufttemperatur Eintritt ", item.Value.t_L1, "°C");
					add_output(results, "Abs. Luftfeuchte Eintritt", (Dim)item.Value.x_L1, "g/kg");
					add_output(results, "Dichte der trockenen Luft Eintritt", item.Value.rho_L1, "kg/m3");
					add_output(results, "Lufttemperatur Austritt", item.Value.t_L2, "°C");
					add_output(results, "Abs. Luftfeuchte Austritt", (Dim)item.Value.x_L2, "g/kg");
					add_output(results, "Mittlere Lufttemperatur in der Rohrreihe", item.Value.t_Lm, "°C");
					add_output(results, "Eintrittstemperatur des Kühlmittels", item.Value.t_K1, "°C");
					add_output(results, "Austrittstemperatur des Kühlmittels", item.Value.t_K2, "°C");
					add_output(results, "Mittlere Kühlmitteltemperatur", item.Value.t_Km, "°C");
					add_output(results, "Scheinbarer (äußerer) Wärmeübergangskoeffizient", item.Value.alpha_as, "W/(m2*K)");
					add_output(results, "Rippenwirkungsgrad", (Dim)item.Value.eta_R);
					add_output(results, "Auf die äußere Fläche bezogener Wärmedurchgangskoeff.", item.Value.K, "W/(m2*K)");
					add_output(results, "Innerer Wärmeübergangskoeffizient", item.Value.alpha_i, "W/(m2*K)");
					add_output(results, "Wärmestrom, der von der Rohrreihe übertragen wird", item.Value.Q_dot, "kW");
				}

				var plot_window = new to_plot_window((frm, myModel) =>
				{
					/* L U F T */
					var L1 = new LineSeries { ToolTip = "Luft", Title = "Luft" };
					foreach (var item in WT.RR)
					{
						// OxyPlot needs plain doubles, so each Dim temperature is turned into a °C
						// number with as_celsius.
						L1.Points.Add(new DataPoint(item.Key - 0.5, as_celsius(item.Value.t_L1)));
						L1.Points.Add(new DataPoint(item.Key + 0.5, as_celsius(item.Value.t_L2)));
					}
					L1.MarkerType = MarkerType.Circle;
					myModel.Series.Add(L1);

					/* M E D I U M */
					var L2 = new LineSeries { ToolTip = RB.Kühlmittel_Typ, Title = RB.Kühlmittel_Typ };
					foreach (var item in WT.RR)
					{
						// Counterflow is drawn reversed here too, so the coolant curve runs along
						// the depth in the same direction as the air curve.
						L2.Points.Add(new DataPoint(item.Key - 0.5, as_celsius(WT.Gegenstrom ? item.Value.t_K2 : item.Value.t_K1)));
						L2.Points.Add(new DataPoint(item.Key + 0.5, as_celsius(WT.Gegenstrom ? item.Value.t_K1 : item.Value.t_K2)));
					}
					L2.MarkerType = MarkerType.Circle;
					myModel.Series.Add(L2);
				});

				/*--------- Ergebnis nach Positions update ------------------------*/
				if (show_output(results) == ModalResult.OK)
				{
					// The fin pitch is passed here as a Dim value; the double variant multiplies
					// it by Dim.m first.
					var prices = calc_prices(WT.n_l, WT.t_R);

					#region Ergebnis in Position speichern

					var node = position;
					if (!(node is null))
					{
						var tree = sub_vorgang.get_tree(node.vorgang_info.sub.trv.Items);
						var tvi_pos = find_tvi(tree);
						if (!(tvi_pos is null))
						{
							var pos = new to_position_wt4_result();
							var sub = new sub_wt4 { position = pos };
							var tvi_new = new System.Windows.Controls.TreeViewItem();
							pos.init(tvi_pos.item.Header.ToString());
							pos.active = settings.result_active;
							pos.fill_tvi(tvi_new);
							tvi_pos.item.Items.Add(tvi_new);
							tvi_new.BringIntoView();
							tvi_new.IsSelected = true;

							get_data(ref pos.kuehler_result);
							pos.kuehler_result.verschaltung = edt_verschaltung.Text;
							pos.kuehler_result.med_druckv = edt_med_druckv.ValueDim;
							pos.kuehler_result.prices = prices;
						}
					}

					#endregion Ergebnis in Position speichern
				}
				#endregion WT20
			}
			catch (Exception x1)
			{
				exception_box(x1);
			}
		}

	}
}
