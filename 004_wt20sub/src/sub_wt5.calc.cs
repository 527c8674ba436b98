/*
 * Computes, plots and stores heat-exchanger results for a WPF control that edits a geometry (geo)
 * and an operating point (betrp). Rating or design of one operating point runs on a worker through
 * frm_progress; that thread calls back into calc_betrp, which picks the rating branch in
 * Nachrechnung or the design routine, and store_result copies the result into betrp. Two button
 * handlers run a design search: one through to_auslegung_fl with limits from the global options,
 * the other through a geometry thread. Both sort the candidates, let the user pick one, write it
 * into geo, then call calc_geo and set_data to refresh the control. fill_plot redraws the air and
 * medium temperatures along the tube rows from any stored result.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.Common;
using System.Diagnostics;
using System.Drawing;
using System.IO.Compression;
using System.IO.Ports;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.Remoting.Contexts;
using System.Security.Cryptography;
using System.Security.RightsManagement;
using System.Security.Policy;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Animation;
using ns_clarion;
using ns_mat_classes;
using ns_wpf_ex;
using ns_tools;

using PolygonPoints = System.Collections.Generic.IList<System.Windows.Point>;
using ArcSegments = System.Collections.Generic.IList<System.Windows.Media.ArcSegment>;
using OxyPlot;
using OxyPlot.Series;
using System.Windows.Media.Media3D;
using ns_wt20;

namespace ns_wt20 {
    /// <summary>
    /// WT5: Plattenwärmetauscher
    /// </summary>
    public partial class sub_wt5: UserControl, ti_transfer_data<to_wt5_data>, ti_transfer_data<to_geo_wt5>, ti_transfer_data<to_betrp_wt5>, ti_subcontrol, ti_radio_scope, ti_position, ti_update {

        /// <summary>
        /// diagram and coordinate system for output of pressure over heat
        /// </summary>
        /// <param name="plot_view"></param>
        /// <param name="myModel"></param>
        static void create_plot(out OxyPlot.Wpf.PlotView plot_view, out PlotModel myModel) {
            // The view stretches to fill its host; the model gets axes here and receives its
            // series later in fill_plot.
            plot_view = new OxyPlot.Wpf.PlotView() {
                HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch,
                VerticalAlignment = System.Windows.VerticalAlignment.Stretch,
                PanCursor = System.Windows.Input.Cursors.Hand,
            };
            // Integer minimum steps keep the X ticks on whole tube-row numbers.
            var axisX = new OxyPlot.Axes.LinearAxis {
                Title = "Rohrreihe",
                Position = OxyPlot.Axes.AxisPosition.Bottom,
                MinimumMinorStep = 1,
                MinimumMajorStep = 1,
            };
            var axisY = new OxyPlot.Axes.LinearAxis {
                Title = "Temperatur in °C",
                Position = OxyPlot.Axes.AxisPosition.Left,
            };
            myModel = new PlotModel();
            myModel.Axes.Add(axisX);
            myModel.Axes.Add(axisY);
        }

        /// <summary>
        /// fill diagram with WT-calc results and update
        /// </summary>
        static void fill_plot(to_tw_dim1.WT_Daten WT, string med_name, OxyPlot.Wpf.PlotView plot_view, PlotModel myModel) {
            // Clearing first lets the same model be refilled for each new result without stacking
            // old lines.
            myModel.Series.Clear();
            // The summed segment widths divided by n_l give the width of one tube row, b, so a
            // cumulative width idx maps to idx / b rows. Example: three segments of width 2 and
            // n_l = 3 give b = 2, and the boundaries 0, 2, 4, 6 plot at 0.5, 1.5, 2.5, 3.5.
            double idx = 0;
            foreach (var kv in WT.RR) {
                idx += kv.Value.segmentbreite;
            }
            var b = idx / WT.n_l;
            {
                // Each segment adds two points, its inlet air temperature at its start and its
                // outlet temperature at its end, so neighbouring segments meet at the same x.
                var lineSerie = true ? new LineSeries { ToolTip = "=> Luft", Title = "=> Luft" } : new LineSeries();
                idx = 0;
                foreach (var kv in WT.RR) {
                    // A zero-width segment would add two points at one x; skipping it leaves idx
                    // unchanged.
                    if (kv.Value.segmentbreite == 0) {
                        continue;
                    }
                    // The +0.5 offset makes row 1 span 0.5 to 1.5, centring each row on its
                    // integer tick.
                    lineSerie.Points.Add(new DataPoint(idx / b + 0.5, Dim_tools.as_celsius(kv.Value.t_L1)));
                    idx += kv.Value.segmentbreite;
                    lineSerie.Points.Add(new DataPoint(idx / b + 0.5, Dim_tools.as_celsius(kv.Value.t_L2)));
                }
                lineSerie.MarkerType = MarkerType.Circle;
                myModel.Series.Add(lineSerie);
            }

            {
                // In counterflow the medium enters at the far end, so t_K2 is drawn at the segment
                // start and t_K1 at its end, and the label arrow points the other way.
                var lineSerie = true ? new LineSeries { ToolTip = WT.Gegenstrom ? "<= " + med_name : "=> " + med_name, Title = WT.Gegenstrom ? "<= " + med_name : "=> " + med_name } : new LineSeries();
                idx = 0;
                foreach (var kv in WT.RR) {
                    if (kv.Value.segmentbreite == 0) {
                        continue;
                    }
                    lineSerie.Points.Add(new DataPoint(idx / (double)b + 0.5, Dim_tools.as_celsius(WT.Gegenstrom ? kv.Value.t_K2 : kv.Value.t_K1)));
                    idx += kv.Value.segmentbreite;
                    lineSerie.Points.Add(new DataPoint(idx / (double)b + 0.5, Dim_tools.as_celsius(WT.Gegenstrom ? kv.Value.t_K1 : kv.Value.t_K2)));
                }
                lineSerie.MarkerType = MarkerType.Circle;
                myModel.Series.Add(lineSerie);
            }

            // Resetting to null before assigning the same instance makes the Model property
            // actually change, so the view picks up the replaced series.
            plot_view.Model = null;
            plot_view.Model = myModel;
        }

        /// <param name="betrp">has values med_temp_ein, med_temp_aus, luft_temp_ein, luft_temp_aus</param>
        to_tw_dim1.WT_Daten calc_betrp(to_geo_wt5 geo, to_betrp_wt5 betrp, int RR, Dim lam_abst) {
            // The menu check states are read here and handed to the worker in the thread object,
            // so the calculation itself does not read them from the controls.
            var thread = new to_thread_calc_betrp {
                sub = this,
                special = get_special(geo),
                betrp = betrp,
                RR = RR,
                lam_abst = lam_abst,
                use_nachrechnung_fl = mnue_chk_nachrechnung_fl.IsChecked,
                use_nachrechnung_fl_rf0 = mnue_chk_nachrechnung_fl_rf0.IsChecked,
                use_nachrechnung_tw_6 = mnue_chk_nachrechnung_tw_6.IsChecked,
            };
            var frm_p = new frm_progress();
            frm_p.set_report(Double.NaN);
            frm_p.run_thread(thread);
            // The worker stores any exception in last_ex; rethrowing it here passes it to the
            // caller instead of returning a missing result.
            if (thread.last_ex != null) {
                throw thread.last_ex;
            }

            { // Mitberechnung der Druckverluste im Medium-System (Bypass-Regelung)
                // This runs after the worker's store_result, so these two values replace any
                // pressure drops store_result set from Sammler_dp; they are computed from geo.RR
                // and the current betrp state.
                calc_med_druckv(geo.RR, out var med_druckv_kernrohr, out var med_druckv_sammler);
                betrp.med_druckv_kernrohr = med_druckv_kernrohr;
                betrp.med_druckv_sammler = med_druckv_sammler;
            }

            return thread.result;
        }

        /// <summary>
        /// Nachrechnung wie in sub_wt.xaml
        /// </summary>
        public static to_tw_dim1.WT_Daten Nachrechnung(to_tw_dim1.WT_Daten WT, to_tw_dim1.Randbedingungen RB, bool use_nachrechnung_fl_rf0, bool use_nachrechnung_fl, bool use_nachrechnung_tw_6) {
            if (RB.m_dot_K.IsNaN() || RB.m_dot_L.IsNaN()) {
                ts_tools.nop();
            }
            // A zero mass flow on either side yields a result with no heat transfer: outlet
            // temperatures equal the inlets, all powers and alpha_a are zero, and one segment
            // carries the inlet air and medium state at both ends. Anz_Segmente = 1 together with
            // entry 1 keeps the first- and last-segment lookups in store_result valid.
            if (RB.m_dot_K.is_zero() || RB.m_dot_L.is_zero()) {
                // für 0 kg/h crasht die Berechnung im CLarion-code
                // Ergebnis -> formeln anwenden
                WT = to_tw_dim1.Berechne_WT_Geometriedaten(WT);
                WT.m_dot_L_ges = RB.m_dot_L;
                WT.m_dot_K_ges = RB.m_dot_K;
                RB.theta_LA = RB.theta_LE;
                RB.theta_KA = RB.theta_KE;
                WT.Q_dot_ges = 0 * Dim.kW;
                WT.Q_dot_K = 0 * Dim.kW;
                WT.alpha_a = 0 * Dim.W / (Dim.m2 * Dim.K);
                WT.Anz_Segmente = 1;
                WT.RR = new to_autocreate_sorted_dict<int, to_tw_dim1.Rohrreihendaten>();
                {
                    var d = WT.RR[1];
                    // werte des ersten segments
                    d.t_L1 = RB.theta_LE;
                    d.t_L2 = RB.theta_LE;
                    d.t_K1 = RB.theta_KE;
                    d.t_K2 = RB.theta_KE;
                    d.phi_L1 = RB.phi_LE;
                    d.phi_L2 = RB.phi_LE;
                    d.x_L1 = RB.x_LE;
                    d.x_L2 = RB.x_LE;
                }
            } else if (((use_nachrechnung_fl_rf0 && (RB.theta_LE < RB.theta_KE || RB.x_LE == 0)) ||
                (use_nachrechnung_fl && RB.theta_LE < RB.theta_KE))) {
                WT = to_tw_dim1.WT_Nachrechn_Erhitzer_M1(WT, RB);
            } else if (use_nachrechnung_tw_6) {
                WT = to_nachrechnung_tw_6_2.WT_Nachrechnung_1(WT, RB);
                // The tw_6 routine reports its actual segment count separately; copying it makes
                // RR[Anz_Segmente] address the last segment it computed.
                WT.Anz_Segmente = WT.Anz_Segmente_ist;
            } else {
                WT = to_tw_dim1.WT_Nachrechnung(WT, RB);
            }
            // The air-side pressure drop is added for every branch, including the zero-flow
            // result.
            to_tw_dim1.calc_luft_dp(WT, RB);
            return WT;
        }

        /// <summary>
        /// calculate one operating point inside the calculation thread
        /// </summary>
        to_tw_dim1.WT_Daten calc_betrp(to_betrp_wt5 betrp, int RR, Dim lam_abst, to_thread_calc_betrp thread, to_lamelle special) {
            // Clearing betrp.WT first means a calculation that throws leaves no earlier result
            // attached to this operating point.
            betrp.WT = null;
            var WT = new to_tw_dim1.WT_Daten();
            // Progress messages from the calculation go to the worker thread's signal_message.
            WT.f_report_calc = thread.signal_message;
            var RB = new to_tw_dim1.Randbedingungen();
            // extract_tw_dim fills WT and RB from the geometry field, the operating point, the
            // requested row count and fin spacing, and the special fin data.
            extract_tw_dim(geo, betrp, ref WT, ref RB, RR, lam_abst, geo.Kreise, special);
            if (betrp.nachrechnung) {
                WT = Nachrechnung(WT, RB, thread.use_nachrechnung_fl_rf0, thread.use_nachrechnung_fl, thread.use_nachrechnung_tw_6);
            } else {
                // Without the rating flag the operating point is designed, using the no_loop mode.
                WT = to_tw_dim1.WT_Auslegung(WT, RB, tq_auslegung_mode.no_loop);
            }
            store_result(betrp, WT, RB);
            return WT;
        }

        /// <summary>
        /// store the calculation result to internal data structure
        /// </summary>
        public static void store_result(to_betrp_wt5 betrp, to_tw_dim1.WT_Daten WT, to_tw_dim1.Randbedingungen RB) {
            // Segment 1 is the air inlet end and segment Anz_Segmente the air outlet end, so air
            // outlet states come from the last entry.
            betrp.WT = WT;
            var f_WT_0 = WT.RR[1];
            var f_WT_last = WT.RR[WT.Anz_Segmente];
            // The magnitude is stored so heaters and coolers both report a positive power.
            betrp.leistung = Dim_tools.abs(WT.Q_dot_ges);
            if (WT.med_geschw is null) {
                ts_tools.nop();
            } else {
                betrp.med_geschw = WT.med_geschw;
            }
            if (betrp.nachrechnung) {
                betrp.reserve = 0;
                // In counterflow the medium leaves at segment 1, otherwise at the last segment.
                betrp.med_temp_aus = (WT.Gegenstrom ? f_WT_0.t_K2 : f_WT_last.t_K2);
                betrp.luft_temp_aus = f_WT_last.t_L2;
            } else {
                // A zero Flächenreserve from the calculation falls back to reservefläche evaluated
                // at the air outlet temperature.
                betrp.reserve = WT.Flächenreserve != 0 ? WT.Flächenreserve : WT.reservefläche(RB.theta_LA);
                betrp.med_volstrom = WT.med_volstrom;
                betrp.med_masstrom = WT.m_dot_K_ges;
            }

            betrp.luft_relfeu_aus = f_WT_last.phi_L2;
            betrp.luft_absfeu_aus = f_WT_last.x_L2;
            // A null or zero dry-air flow in the result keeps the value already in betrp; the
            // design handler relies on this by nulling m_dot_L_ges before calling here.
            if (!Dim_tools.is_null_or_zero(WT.m_dot_L_ges)) {
                betrp.luft_masstrom_trocken = WT.m_dot_L_ges;
            }
            // Condensate is dry-air flow times the drop in absolute humidity from inlet to outlet.
            // Example: 2 kg/s dry air and a drop of 0.003 kg/kg give 0.006 kg/s water, turned into
            // a volume flow by the water density at luft_temp_bez; that mass times r_0 is the
            // latent power, and the rest of the total is the sensible part.
            var m_dot_W_v = betrp.luft_masstrom_trocken * (f_WT_0.x_L1 - f_WT_last.x_L2);
            var m_dot_W = m_dot_W_v / ts_wt_main.med_wasser.f_dichte_fl(betrp.luft_temp_bez, (Dim)0);
            betrp.kondensat = m_dot_W;
            betrp.leistung_feu = m_dot_W_v * to_tw_dim1.r_0;
            betrp.leistung_tro = betrp.leistung - betrp.leistung_feu;
            // Null pressure drops leave the previous values in betrp untouched.
            if (WT.delta_pL is null) {
                ts_tools.nop();
            } else {
                betrp.luft_druckv = WT.delta_pL;
            }
            if (WT.delta_pL_tro is null) {
                ts_tools.nop();
            } else {
                betrp.luft_druckv_tro = WT.delta_pL_tro;
            }
            betrp.luft_Re = WT.Re_L;
            betrp.luft_Nu = WT.Nu_L;
            betrp.med_Re = WT.Re_M;
            betrp.med_Nu = WT.Nu_M;
            // When a collector pressure drop is known, the total medium drop is split into the
            // core-tube part and the collector part.
            if (!Dim_tools.is_null_or_zero(WT.Sammler_dp)) {
                betrp.med_druckv_kernrohr = WT.Delta_p_K - WT.Sammler_dp;
                betrp.med_druckv_sammler = WT.Sammler_dp;
            }
            betrp.state = tq_calc_state.ok;
            betrp.version = ts_wt_main.get_pgm_version();
            betrp.calc_time = DateTime.Now;
        }

        /// <summary>
        /// A heater has air warming and medium cooling, a cooler the reverse, so both tests agree
        /// and the XOR is false. Example: air 20 to 30 and medium 70 to 50 gives true ^ true =
        /// false and passes; medium 50 to 70 instead gives true ^ false and is rejected.
        /// </summary>
        private void btn_calc_geo_fl_Click(object sender, RoutedEventArgs e) {
            if (betrp.luft_temp_ein < betrp.luft_temp_aus ^ betrp.med_temp_ein > betrp.med_temp_aus) {
                ns_tools.ts_ui_tools.msg_box("Bitte Temperaturen überprüfen! Erhitzer/Kühler?");
                return;
            }
            // For a consistent heater the air inlet lies below the medium outlet and the medium
            // inlet above the air outlet; for a cooler neither holds. Example: air 20 to 30 and
            // medium 70 to 50 gives 20 < 50 and 70 > 30, so both are true and the check passes.
            if (betrp.luft_temp_ein < betrp.med_temp_aus ^ betrp.med_temp_ein > betrp.luft_temp_aus) {
                ns_tools.ts_ui_tools.msg_box("Unmögliche Überschneidung der Temperaturbereiche!");
                return;
            }
            try {
                var WT = new to_tw_dim1.WT_Daten();
                var RB_dim = new to_tw_dim1.Randbedingungen();
                // The design starts from the current row count and fin spacing, with no special
                // fin data.
                extract_tw_dim(geo, betrp, ref WT, ref RB_dim, geo.RR, geo.lam_teil, geo.Kreise, null);
                var to_fl = new to_auslegung_fl.Filterdaten();
                // Reserve bounds are converted to plain numbers with dim2r, while the pressure,
                // velocity and fin-spacing limits are passed as dimensioned values.
                to_fl.reserve_min = Dim_tools.dim2r(ts_wt_main.wt_calc_options.mm_fl_res.min);
                to_fl.reserve_max = Dim_tools.dim2r(ts_wt_main.wt_calc_options.mm_fl_res.max);
                to_fl.Mediumdruck_Erhitz = ts_wt_main.wt_calc_options.mm_med_druckv_e.max;
                to_fl.Mediumdruck_Kuhler = ts_wt_main.wt_calc_options.mm_med_druckv_k.max;
                to_fl.Mediumdruck_Erhitz_KVS = ts_wt_main.wt_calc_options.mm_med_druckv_we.max;
                to_fl.Mediumdruck_Kuhler_KVS = ts_wt_main.wt_calc_options.mm_med_druckv_wk.max;
                to_fl.Sammler_w_max = ts_wt_main.wt_calc_options.sam_geschw_max;
                to_fl.Rohr_w_max = ts_wt_main.wt_calc_options.mm_med_geschw.max;
                to_fl.Luftdruck_max = ts_wt_main.wt_calc_options.mm_luft_druckv.max;
                to_fl.VDI = geo.VDI;
                to_fl.Lamabst_min_Erhitz = ts_wt_main.wt_calc_options.mm_lam_abst_e.min;
                to_fl.Lamabst_min_Kuhler = ts_wt_main.wt_calc_options.mm_lam_abst_k.min;
                to_fl.Lamabst_max_Erhitz = ts_wt_main.wt_calc_options.mm_lam_abst_e.max;
                to_fl.Lamabst_max_Kuhler = ts_wt_main.wt_calc_options.mm_lam_abst_k.max;
                to_fl.Lamabst_min_Erhitz_VDI = ts_wt_main.wt_calc_options.mm_lam_abst_e_vdi.min;
                to_fl.Lamabst_min_Kuhler_VDI = ts_wt_main.wt_calc_options.mm_lam_abst_k_vdi.min;
                to_fl.Lamabst_max_Erhitz_VDI = ts_wt_main.wt_calc_options.mm_lam_abst_e_vdi.max;
                to_fl.Lamabst_max_Kuhler_VDI = ts_wt_main.wt_calc_options.mm_lam_abst_k_vdi.max;
                to_fl.Lamabst_Schritt = ts_wt_main.wt_calc_options.lam_abst_step;
                to_fl.WT_T_versetzt_max = ts_wt_main.vdi_max_versetzt;
                to_fl.WT_T_fluchtend_max = ts_wt_main.vdi_max_fluchtend;
                to_fl.max_Rohrreihen = ts_tools.round_i(Dim_tools.dim2r(ts_wt_main.wt_calc_options.mm_rr_range.max));
                to_fl.rr_set = new to_range_set_s32();
                // A blank row choice in the options falls back to the default choice string; with
                // an empty set the manufacturing maximum defaults to 16 rows.
                to_fl.rr_set.AddRange(string.IsNullOrWhiteSpace(ts_wt_main.wt_calc_options.rr_choice) ? ts_wt_main.s_rr_choice : ts_wt_main.wt_calc_options.rr_choice);
                to_fl.max_RR_Fertigung = ts_tools.is_null_or_empty(to_fl.rr_set) ? 16 : to_fl.rr_set.max();

                // The wait cursor is reset in the finally block, so it is restored on the early
                // return and on exceptions as well.
                System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;
                List<to_data_tw_dim1_bound> l_res;
                to_data_tw_dim1_bound selected;
                to_tw_dim1.WT_Daten _WT;
                to_tw_dim1.Randbedingungen _RB;
                try {
                    // The segment count comes from the edit field only while its checkbox is
                    // ticked.
                    var segments = chk_segments_fixed.IsChecked == true ? ts_tools.round_i(edt_segments.ValueScaled) : segments_default;
                    // The callback completes each candidate WT and its extra data: heat capacity
                    // rates, total medium flow, segment count, medium volume flow from the density
                    // at the medium inlet temperature, air and medium velocities, Re and Nu taken
                    // from segment 1, reserve, a deferred price function and the medium pressure
                    // split.
                    to_auslegung_fl.Auslegen_Click(WT, RB_dim, to_fl, segments, calc_sam, (wt, extra) => {
                        wt.W_dot_K = wt.m_dot_K * to_tw_dim1.Wärmekapazität_K(RB_dim.med, (double)RB_dim.Konz, RB_dim.theta_KE);
                        wt.W_dot_L = wt.m_dot_L_ges * to_tw_dim1.c_pL;
                        wt.m_dot_K_ges = wt.m_dot_K;
                        wt.Q_dot_K = wt.Q_dot_ges;
                        wt.Anz_Segmente = wt.RR.Count - 1;
                        var dichte = to_tw_dim1.Dichte_K(RB_dim.med, (double)RB_dim.Konz, RB_dim.theta_KE);
                        wt.med_volstrom = wt.m_dot_K_ges / dichte;
                        // Velocity is volume flow over the total bore area of all circuits.
                        // Example: 0.001 m³/s through 4 circuits of d_i = 0.01 m, each 7.85e-5 m²,
                        // gives about 3.18 m/s.
                        wt.med_geschw = wt.med_volstrom / (0.25 * Math.PI * wt.Kreise_K * Dim_tools.pow2(wt.d_i));
                        wt.luft_geschw = RB_dim.V_dot_L / (wt.h * wt.b);
                        wt.Re_L = wt.RR[1].Re_L;
                        wt.Re_M = wt.RR[1].Re_K;
                        wt.Nu_L = wt.RR[1].Nu_L;
                        wt.Nu_M = wt.RR[1].Nu_K;
                        extra.reservefläche = (Dim)wt.Flächenreserve;
                        // Prices are not computed here; the closure calls calc_prices later with
                        // this candidate's row count, fin spacing and collector.
                        extra.f_prices = () => geo.calc_prices(ts_tools.round_i(wt.n_l), wt.t_R, wt.sam_obj, vorgang);
                        to_tw_dim1.calc_luft_dp(wt, RB_dim);
                        extra.med_druckv_kernrohr = wt.Delta_p_K - wt.Sammler_dp;
                        extra.med_druckv_sammler = wt.Sammler_dp;
                    }, out l_res);
                    if (ts_tools.IsNullOrEmpty(l_res)) {
                        ts_ui_tools.msg_box("Es wurde kein passender Wärmetauscher gefunden.");
                        return;
                    }
                    // sortiere nach aufsteigend rr + t_R
                    l_res.Sort((a, b) => ts_tools.concat_rel(a.WT.n_l.CompareTo(b.WT.n_l), a.WT.t_R.CompareTo(b.WT.t_R)));
                } finally {
                    System.Windows.Input.Mouse.OverrideCursor = null;
                }
                var lbx_select = new to_auswahl2diagram();
                lbx_select.med_name = betrp.med.name;
                // A null selection means the dialog was cancelled, and geo and betrp stay
                // unchanged.
                selected = frm_select.select(l_res, frm => init_frm_select_auslegung(frm, lbx_select));
                if (selected is null) {
                    return;
                }
                _WT = selected.WT;
                _RB = selected.RB;
                // Nulling the air flow makes store_result keep betrp's own dry-air flow instead of
                // the candidate's.
                _WT.m_dot_L_ges = null;
                store_result(betrp, _WT, _RB);
                geo.teile = _WT.Reihenschaltung;
                // Rows per part are the total rows divided by the number of parts in series.
                // Example: n_l = 8 and Reihenschaltung = 2 give geo.RR = 4.
                geo.RR = ts_tools.idiv(ts_tools.round_i(_WT.n_l), geo.teile);
                geo.Kreise = _WT.Kreise_K;
                // A candidate with a fixed collector keeps the collector and fitting already in
                // geo.
                if (!_WT.sam_fix) {
                    geo.sam_obj = selected.sam_obj;
                    geo.fit_obj = null;
                }
                geo.lam_teil = _WT.t_R;
                geo.A_WT = _WT.A_a;
                geo.verschaltung = calc_verschaltung(ts_tools.round_i(_WT.n_l));

                // calc_geo rebuilds the dependent geometry before geo is marked valid, and
                // set_data then redisplays all data.
                calc_geo();
                geo.state = tq_calc_state.ok;
                geo.version = ts_wt_main.get_pgm_version();
                geo.calc_time = DateTime.Now;
                foreach (var betrp in wt5_data.l_betrp) {
                    try {
                    } catch {
                        ts_tools.nop();
                    }
                }
                set_data(wt5_data);
            } catch (Exception ex) {
                // Any failure is shown in a message box; changes already written to geo or betrp
                // before the failure remain.
                ns_tools.ts_ui_tools.exception_box(ex);
            }
        }
        /// <summary>
        /// A fixed collector is returned unchanged. Otherwise the combo items are scanned in list
        /// order, skipping entries without a collector, and the first with an inner diameter of at
        /// least dia is returned; if none fits, the last valid one is returned, and null if the
        /// list holds none.
        /// </summary>
        to_dbt_collector calc_sam(Dim dia) {
            if (geo.sam_fixed) {
                return geo.sam_obj;
            }
            to_dbt_collector sel = null;
            foreach (var item in cmb_sam_dia.Items) {
                if (!(((item as ComboBoxItem)?.Tag as to_fitting_sammler)?.sammler is to_dbt_collector sam)) {
                    continue;
                }
                sel = sam;
                if (sam.diameter_inner >= dia) {
                    break;
                }
            }
            return sel;
        }

        /// <summary>
        /// Hauptauslegung AIV
        /// </summary>
        private void btn_calc_geo_Click(object sender, RoutedEventArgs e) {
            // The design search runs on a worker behind the progress form, and an exception it
            // recorded is rethrown into the catch below.
            try {
                var thread = new to_thread_calc_geo {
                    sub = this,
                    special = get_special(geo),
                };
                var frm_p = new frm_progress();
                frm_p.set_report(Double.NaN);
                frm_p.run_thread(thread);
                if (thread.last_ex != null) {
                    throw thread.last_ex;
                }
                var l_res = thread.l_result;
                if (ts_tools.IsNullOrEmpty(l_res)) {
                    ts_ui_tools.msg_box("Es wurde kein passender Wärmetauscher gefunden.");
                    return;
                }
                // sortiere nach aufsteigend rr + t_R
                l_res.Sort((a, b) => ts_tools.concat_rel(a.WT.n_l.CompareTo(b.WT.n_l), a.WT.t_R.CompareTo(b.WT.t_R)));
                // The preselected candidate is the first with the lowest total price, and a
                // candidate without extra data counts as zero. Example: prices 5, 3, 3 give index
                // 1.
                var best_idx = ts_tools.first_min_idx(l_res, x => x.extra?.sum_price ?? 0 * Dim.currency);
                var lbx_select = new to_auswahl2diagram();
                lbx_select.med_name = betrp.med.name;
                // The user may still pick any candidate; the dialog only starts on the cheapest
                // one.
                var selected = frm_select.select(l_res, frm => {
                    init_frm_select_auslegung(frm, lbx_select);
                    frm.preselect_index = best_idx;
                });
                if (selected is null) {
                    return;
                }
                var WT = selected.WT;
                var RB = selected.RB;
                store_result(betrp, WT, RB);
                // Unlike the filter-based handler, the full row count goes to geo.RR, the
                // collector is always replaced and teile is left as it was.
                geo.RR = ts_tools.round_i(WT.n_l);
                geo.Kreise = WT.Kreise_K;
                geo.sam_obj = selected.sam_obj;
                geo.lam_teil = WT.t_R;
                geo.A_WT = WT.A_a;
                geo.verschaltung = calc_verschaltung(ts_tools.round_i(WT.n_l));

                calc_geo();
                geo.state = tq_calc_state.ok;
                geo.version = ts_wt_main.get_pgm_version();
                geo.calc_time = DateTime.Now;
                foreach (var betrp in wt5_data.l_betrp) {
                    try {
                    } catch {
                        ts_tools.nop();
                    }
                }
                set_data(wt5_data);
            } catch (Exception ex) {
                ns_tools.ts_ui_tools.exception_box(ex);
            }
        }

        /// <summary>
        /// The required power comes from the air enthalpy change: the outlet humidity stays at the
        /// inlet value when the air is heated, otherwise it is the saturation humidity at the
        /// outlet temperature. The medium mass flow follows as |P / (c · ΔT)|, with c taken at the
        /// mean medium temperature.
        /// </summary>
        List<to_data_tw_dim1_bound> calc_geo_selection_sigrid(to_thread_calc_geo thread, to_lamelle special) {
            var l_result = new List<to_data_tw_dim1_bound>();
            var opt = ts_wt_main.wt_calc_options;
            var mode = tq_auslegung_mode.no_loop;
            // Berechnung Wärmeleistung
            var temp_aus = (betrp.luft_temp_ein < betrp.luft_temp_aus) ? (Dim)betrp.luft_absfeu_ein : ts_mat_functions.f_absfeuchte(betrp.luft_temp_aus, betrp.luft_druck, 1);
            var delta_h = to_tw_dim1.Enthalpie(betrp.luft_temp_ein, betrp.luft_absfeu_ein) - to_tw_dim1.Enthalpie(betrp.luft_temp_aus, temp_aus);
            var P = delta_h * betrp.luft_masstrom_trocken;
            var c_0 = to_tw_dim1.Wärmekapazität_K(betrp.med, betrp.med_konz, (betrp.med_temp_ein + betrp.med_temp_aus) / 2);
            var delta_T = c_0 * (betrp.med_temp_ein - betrp.med_temp_aus);
            var m_dot_K = Dim_tools.abs(P / delta_T);
            var med_volstrom = m_dot_K / to_tw_dim1.Dichte_K(betrp.med, betrp.med_konz, betrp.med_temp_ein);
            // delta_temp is the larger of the medium and air temperature spans and is passed to
            // each collector step.
            var delta_temp = Dim_tools.max(Dim_tools.abs(betrp.med_temp_ein - betrp.med_temp_aus), Dim_tools.abs(betrp.luft_temp_ein - betrp.luft_temp_aus));
            to_range_set_s32 rr_set;
            if (geo.RR_fixed) {
                rr_set = new to_range_set_s32();
                rr_set.Add(geo.RR);
            } else {
                rr_set = opt.rr_set();
            }

            Dim lam_step_min = opt.mm_lam_abst_e.min;
            Dim lam_step_max = opt.mm_lam_abst_e.max;
            Dim lam_step = opt.lam_abst_step;
            // A fixed fin spacing collapses the range to one value, so both passes below visit it
            // once.
            if (geo.lam_teil_fixed) {
                // single step
                lam_step_min = lam_step_max = geo.lam_teil;
            }
            // The first pass only counts the fin spacings my_step visits, so thread.odo_steps
            // gives the progress total before the calculation pass starts.
            int lam_count = 0;
            my_step(lam_step_min, lam_step_max, lam_step, lam_abst => {
                lam_count++;
                return false;
            });
            thread.odo_steps = lam_count;
            my_step(lam_step_min, lam_step_max, lam_step, lam_abst => {
                // Without fixed rows, the row choice is parsed again for each spacing; if none of
                // its ranges touches 1 to the maximum row count, the callback returns true without
                // calculating. Parse errors are ignored and the calculation goes ahead.
                if (!geo.RR_fixed && (!opt.rr_choice.is_null_or_empty())) {
                    try {
                        var temp_rr_set = to_range_set_s32.from_string_unexcept(opt.rr_choice);
                        // check per iteration if rr is touched by rr_set
                        if (temp_rr_set.decompose_range_touch(1, opt.mm_rr_range.max, 1).Count == 0) {
                            return true;
                        }
                    } catch {
                        ts_tools.nop();
                    }
                }
                // sammler_step calculates the candidates for this fin spacing and appends them to
                // l_result.
                return sammler_step(thread, special, delta_temp, lam_abst: lam_abst, l_result: l_result);
            });
            return l_result;
        }

        /// <summary>
        /// Same power and medium-flow derivation as the variant above, plus a collector chosen for
        /// the medium volume flow and a circuit count.
        /// </summary>
        private List<to_data_tw_dim1_bound> calc_geo_selection(to_thread_calc_geo thread, to_lamelle special) {
            var l_result = new List<to_data_tw_dim1_bound>();
            var opt = ts_wt_main.wt_calc_options;
            // Berechnung Wärmeleistung
            var temp_aus = (betrp.luft_temp_ein < betrp.luft_temp_aus) ? (Dim)betrp.luft_absfeu_ein : ts_mat_functions.f_absfeuchte(betrp.luft_temp_aus, betrp.luft_druck, 1);
            var delta_h = to_tw_dim1.Enthalpie(betrp.luft_temp_ein, betrp.luft_absfeu_ein) - to_tw_dim1.Enthalpie(betrp.luft_temp_aus, temp_aus);
            var P = delta_h * betrp.luft_masstrom_trocken;
            var c_0 = to_tw_dim1.Wärmekapazität_K(betrp.med, betrp.med_konz, (betrp.med_temp_ein + betrp.med_temp_aus) / 2);
            var delta_T = c_0 * (betrp.med_temp_ein - betrp.med_temp_aus);
            var m_dot_K = Dim_tools.abs(P / delta_T);
            var V_dot_K = m_dot_K / to_tw_dim1.Dichte_K(betrp.med, betrp.med_konz, betrp.med_temp_ein);
            var sam_obj1 = choose_sammler(V_dot_K);
            var delta_temp = Dim_tools.max(Dim_tools.abs(betrp.med_temp_ein - betrp.med_temp_aus), Dim_tools.abs(betrp.luft_temp_ein - betrp.luft_temp_aus));
            var kreise = geo.Kreise;
            if (!geo.Kreise_fixed && !betrp.nachrechnung) {
                // The minimum circuit count keeps the medium velocity at or below the allowed
                // maximum, then is clamped to the option range and to 1 .. RH (2·RH when
                // staggered). Example: 0.002 m³/s, 1.5 m/s and a bore of 0.012 m (1.131e-4 m²)
                // give 11.8, rounded up to 12.
                var FLA_rohr = 0.25 * Math.PI * geo.rohr_idia * geo.rohr_idia;
                var kreise_min = Dim_tools.dim2r(V_dot_K / (opt.mm_med_geschw.max * FLA_rohr));
                kreise = ts_tools.put_in_range(ts_tools.put_in_range(ts_tools.ceil_i(kreise_min), ts_tools.round_i(Dim_tools.dim2r(opt.mm_anz_kreise.min)), ts_tools.round_i(Dim_tools.dim2r(opt.mm_anz_kreise.max))), 1,
                    geo.RH * (geo.fluchtend ? 1 : 2));
            }
            to_range_set_s32 rr_set;
            if (geo.RR_fixed) {
                rr_set = new to_range_set_s32();
                rr_set.Add(geo.RR);
            } else {
                rr_set = opt.rr_set();
            }

            Dim lam_step_min = opt.mm_lam_abst_e.min;
            Dim lam_step_max = opt.mm_lam_abst_e.max;
            Dim lam_step = opt.lam_abst_step;
            if (geo.lam_teil_fixed) {
                // single step
                lam_step_min = lam_step_max = geo.lam_teil;
            }
            int lam_count = 0;
            my_step(lam_step_min, lam_step_max, lam_step, lam_abst => {
                lam_count++;
                return false;
            });
            thread.odo_steps = lam_count;
            my_step(lam_step_min, lam_step_max, lam_step, lam_abst => {
                if (!geo.RR_fixed && (!opt.rr_choice.is_null_or_empty())) {
                    try {
                        var temp_rr_set = to_range_set_s32.from_string_unexcept(opt.rr_choice);
                        // check per iteration if rr is touched by rr_set
                        if (temp_rr_set.decompose_range_touch(1, opt.mm_rr_range.max, 1).Count == 0) {
                            return true;
                        }
                    } catch {
                        ts_tools.nop();
                    }
                }
                return sammler_step(thread, special, delta_temp, lam_abst: lam_abst, l_result: l_result);
            });
            return l_result;
        }

        /// <summary>
        /// calculate med_druckv_kernrohr, med_druckv_sammler
        /// </summary>
        /// <param name="RR"></param>
        /// <param name="med_druckv_kernrohr">iSELF</param>
        /// <param name="med_druckv_sammler">DruckVSammler</param>
        void calc_med_druckv(int RR, out Dim med_druckv_kernrohr, out Dim med_druckv_sammler) {
            // Debug builds stop here if no circuit layout is set; calc_kreise turns RR into
            // circuits, rows and a row grouping for the core-tube pressure drop.
            Debug.Assert(geo.verschaltung is object);
            calc_kreise(RR, out var Kreise, out var Reihen, out var RR_group);
            med_druckv_kernrohr = med_druckv(Reihen, Kreise, RR_group, Kreise + 2);
            // The collector drop uses the operating point's volume flow and mean medium
            // temperature and the collector's inner diameter; its length argument is HB · (Kreise
            // − 1) / Kreise, e.g. 0.75 for HB = 1 and 4 circuits.
            med_druckv_sammler = to_tw_dim1.dp_sammler(betrp.med_volstrom, betrp.med, betrp.med_konz, (betrp.med_temp_ein + betrp.med_temp_aus) / 2, (geo.HB * (geo.Kreise - 1)) / geo.Kreise, geo.sam_obj.diameter_inner, 1.2);
            // ! to be comparable with KVS-Value given in Prospekt
        }
    }
}
