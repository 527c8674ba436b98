using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using ns_clarion;
using ns_mat_classes;
using ns_tools;
using ns_wpf_ex;
using static ns_wpf_ex.ts_wpf_tools;

namespace ns_wt20
{
    public partial class sub_wt5 : UserControl, ti_transfer_data<to_wt5_data>, ti_transfer_data<to_geo_wt5>, ti_transfer_data<to_betrp_wt5>, ti_subcontrol, ti_radio_scope, ti_position, ti_update
    {
        /// <summary>
        /// shows a heat exchanger: its operating points in cmb_betrp (the shown one stays if it belongs to data, else the
        /// first), the bindings "geo.…"/"betrp.…" of the view on data and the shown point, the special values, then geometry
        /// and operating point. The handlers that the filling of the controls sets off do not call it again (changing1).
        /// </summary>
        public void set_data(to_wt5_data data)
        {
            // This is the re-entry guard. It is reset in finally, so an exception thrown while the
            // controls are filled does not leave the view ignoring every later call.
            if (changing1)
                return;
            changing1 = true;
            try
            {
                wt5_data = data;
                // An empty l_betrp leaves betrp null. get_data then does nothing, and the
                // operating point part of the bindings gets null.
                if (betrp == null || !data.l_betrp.Contains(betrp))
                    betrp = data.l_betrp.FirstOrDefault();

                // The point is picked before the list is filled, so the loop can select its item.
                // A point that was dropped from data is never offered.
                cmb_betrp.Items.Clear();
                foreach (var b in data.l_betrp)
                {
                    var itm = new ComboBoxItem { Content = b.name, Tag = b };
                    cmb_betrp.Items.Add(itm);
                    if (b == betrp)
                        cmb_betrp.SelectedItem = itm;
                }

                // This is built after betrp is settled, so the "betrp.…" bindings point at the
                // shown point and not at a stale one.
                DataContext = new to_bindable_data<to_wt5_data_bound>(new to_wt5_data_bound(data, betrp));

                show_special(chk_strukturaufschlag_fixed, edt_strukturaufschlag, data.special_strukturaufschlag);
                show_special(chk_Nu_C_fixed, edt_Nu_C, data.special_Nu_C);
                show_special(chk_Nu_n_fixed, edt_Nu_n, data.special_Nu_n);
                show_special(chk_C_xi_fixed, edt_C_xi, data.special_C_xi);
                show_special(chk_SD_r_fixed, edt_SD_r, data.special_SD_r);
                set_special(data.geo);

                // refilling the header list selects other entries, and their handler writes them into geo
                var sam_obj = data.geo.sam_obj;
                var fit_obj = data.geo.fit_obj;
                update_cmb_sam_dia(data);
                data.geo.sam_obj = sam_obj;
                data.geo.fit_obj = fit_obj;

                // Geometry comes before the operating point, and only after the header objects
                // have been restored.
                set_data(data.geo);
                set_data(betrp);
            }
            finally
            {
                changing1 = false;
            }
        }

        /// <summary> a special value: fixed (checked) with its value, or free (the fin's value, set_special) </summary>
        static void show_special(CheckBoxEx chk, DimUpDown edt, Dim value)
        {
            // null means free. The edit then keeps its last value, so checking the box again
            // starts from that value.
            chk.IsChecked = value != null;
            if (value != null)
                edt.ValueDim = value;
        }

        static void show_special(CheckBoxEx chk, DimUpDown edt, double? value)
        {
            chk.IsChecked = value != null;
            if (value != null)
                edt.ValueScaled = value.Value;
        }

        /// <summary>
        /// the shown operating point with the choices of its controls (air and medium flow and humidity given by, rating or
        /// design, medium, fouling; the numbers are bound); data gets it, or a copy of it when data is another point
        /// </summary>
        public void get_data(ref to_betrp_wt5 data)
        {
            if (betrp == null)
                return;
            betrp.select_luftstrom = radio(s_luftstrom, betrp.select_luftstrom);
            betrp.select_FLE = radio(s_FLE, betrp.select_FLE);
            betrp.select_KA = radio(s_KA, betrp.select_KA);
            betrp.nachrechnung = chk_nachrechnung.IsChecked == true;
            // With nothing selected, or an item without such a Tag, the previous medium and
            // fouling values stay.
            betrp.med = (cmb_med_typ.SelectedValue as ComboBoxItem)?.Tag as to_medium ?? betrp.med;
            betrp.fouling_a = ((cmb_fouling_a.SelectedValue as ComboBoxItem)?.Tag as to_fouling)?.widerstand ?? betrp.fouling_a;
            betrp.fouling_i = ((cmb_fouling_i.SelectedValue as ComboBoxItem)?.Tag as to_fouling)?.widerstand ?? betrp.fouling_i;
            // A null data gets a clone, so the caller never holds the live shown point. When data
            // is the shown point itself, nothing is copied.
            if (data == null)
                data = betrp.Clone();
            else if (data != betrp)
                data.copy_from(betrp);
        }

        int radio(string group, int old)
        {
            var idx = get_radio(this, group);
            // get_radio gives a negative index when no radio of the group is checked. The stored
            // choice then stays.
            return idx < 0 ? old : idx;
        }

        /// <summary>
        /// One step of the main design (calc_geo_selection), the fin pitch lam_abst, inside the calculation thread:
        /// designs the rows with to_tw_dim1 (the fewest of the allowed ones that reach the air outlet temperature with the
        /// least reserve), rates the circuit counts from the fewest on (tube velocity, pressure drop of the tubes) and for
        /// each the headers from the smallest on (header velocity, pressure drop of tubes and headers), designs again with
        /// the first circuit count that has a fitting header, and keeps the design in l_result when reserve and air
        /// pressure drop are within the options. Progress: one step per pitch. true ends the design (aborted).
        /// </summary>
        bool sammler_step(to_thread_calc_geo thread, to_lamelle special, Dim delta_temp, Dim lam_abst, List<to_data_tw_dim1_bound> l_result)
        {
            // The step is counted before the abort check, so the progress reaches one step per
            // pitch even when aborted.
            thread.signal_odo(1);
            if (thread.is_aborted() || delta_temp.is_zero())
                return true;

            var opt = ts_wt_main.wt_calc_options;
            var theta_LA = betrp.luft_temp_aus; // the design writes the reached outlet temperature into RB.theta_LA
            var theta_Km = ts_tools.mean(betrp.med_temp_ein, betrp.med_temp_aus);
            var kühler = betrp.med_temp_ein < betrp.luft_temp_ein;
            // Cooler means the medium enters colder than the air. The limit depends on that and on
            // KVS.
            var med_druckv_max = geo.KVS ? (kühler ? opt.mm_med_druckv_wk.max : opt.mm_med_druckv_we.max) : (kühler ? opt.mm_med_druckv_k.max : opt.mm_med_druckv_e.max);
            var rr_set = opt.rr_set();
            // A fixed count gives a range of exactly that count. Otherwise there is at least one
            // circuit.
            var kreise_min = geo.Kreise_fixed ? geo.Kreise : Math.Max(1, ts_tools.round_i(opt.mm_anz_kreise.min.dim2r()));
            // At most RH circuits when the tubes are in line, 2·RH otherwise, and never more than
            // the option allows.
            var kreise_max = geo.Kreise_fixed ? geo.Kreise : Math.Min(ts_tools.round_i(opt.mm_anz_kreise.max.dim2r()), geo.RH * (geo.fluchtend ? 1 : 2));
            // The list is sorted by inner diameter, so the first header that fits is the smallest.
            // A fixed header may be null; the loop skips it.
            var l_sam = geo.sam_fixed ? new List<to_dbt_collector> { geo.sam_obj } : ts_wt_main.l_sammler.OrderBy(x => x.diameter_inner).ToList();

            void auslegen(int kreise, int rr, out to_tw_dim1.WT_Daten WT, out to_tw_dim1.Randbedingungen RB)
            {
                WT = new to_tw_dim1.WT_Daten { f_report_calc = thread.signal_message };
                RB = new to_tw_dim1.Randbedingungen();
                extract_tw_dim(geo, betrp, ref WT, ref RB, rr, lam_abst, kreise, special);
                // rr 0 lets the design find the row count from the temperature. Any other rr is
                // computed with exactly those rows.
                WT = to_tw_dim1.WT_Auslegung(WT, RB, rr == 0 ? tq_auslegung_mode.temp : tq_auslegung_mode.no_loop);
            }

            // rows for this circuit count: fixed, or the fewest allowed ones from rr on (0: from the design's) with the least reserve
            bool reihen(int kreise, int rr, out int rr_ist, out to_tw_dim1.WT_Daten WT, out to_tw_dim1.Randbedingungen RB)
            {
                WT = null;
                RB = null;
                rr_ist = geo.RR;
                if (geo.RR_fixed)
                {
                    auslegen(kreise, geo.RR, out WT, out RB);
                    return true;
                }
                if (rr == 0)
                {
                    auslegen(kreise, 0, out WT, out RB);
                    // Rounded up per part. For example, n_l 7 with teile 2 gives rr 4.
                    rr = ts_tools.ceil_i(WT.n_l / geo.teile);
                }
                for (; rr <= rr_set.max(); rr++)
                {
                    if (!rr_set.Contains(rr))
                        continue;
                    // Only the design from rr 0 can already have the rows. Any other count is
                    // designed anew.
                    if (WT == null || ts_tools.round_i(WT.n_l) != rr * geo.teile)
                        auslegen(kreise, rr, out WT, out RB);
                    rr_ist = rr;
                    // Counts rise from the first allowed one, so the first with enough reserve is
                    // the fewest rows.
                    if (WT.reservefläche(theta_LA) >= opt.mm_fl_res.min.dim2r())
                        return true;
                }
                return false;
            }

            // pressure drop of the tubes of k circuits over the rows of WT: an even number of tubes a circuit, the rest in
            // circuits of two tubes more; null when there are fewer tubes than two a circuit or an odd number of tubes (no layout)
            Dim druckv_rohre(to_tw_dim1.WT_Daten WT, to_tw_dim1.Randbedingungen RB, int k)
            {
                var n0 = ts_tools.round_i(WT.n_l) * (geo.RH - geo.RH_frei);
                // "& ~1" rounds down to even. For example, n0 24 and k 5 give 4 tubes; kreise2 =
                // (24−20)/2 = 2, so 3 circuits of 4 tubes and 2 of 6. kreise2 stays below k.
                var rohre = (n0 / k) & ~1;
                if (rohre == 0 || n0 % 2 != 0)
                    return null;
                var kreise2 = (n0 - rohre * k) / 2;
                return to_tw_dim1.med_druckv(RB.med, RB.Konz, Dim_tools.abs(WT.med_volstrom), theta_Km, geo.LB, WT.d_i, k - kreise2, rohre, kreise2, rohre + 2);
            }

            try
            {
                // The rows are designed once for this start count. They are redone at 228 only
                // when another count wins.
                var kreise_0 = ts_tools.put_in_range(geo.Kreise, kreise_min, kreise_max);
                if (!reihen(kreise_0, 0, out var rr, out var WT, out var RB))
                    return false;

                // circuits and header
                var V = Dim_tools.abs(WT.med_volstrom);
                var A_rohr = Math.PI / 4 * Dim_tools.pow2(WT.d_i);
                int kreise = 0;
                to_dbt_collector sam = null;
                Dim dp_rohr = null, dp_sam = null;
                for (var k = kreise_min; k <= kreise_max && kreise == 0; k++)
                {
                    var w = V / (k * A_rohr);
                    // More circuits lower the velocity, so a count that is too fast moves on to
                    // the next one.
                    if (w > opt.mm_med_geschw.max)
                        continue;
                    dp_rohr = druckv_rohre(WT, RB, k);
                    // From here a larger k only gets slower. A null stays null, so the loop stops
                    // instead of trying on.
                    if (w < opt.mm_med_geschw.min || dp_rohr is null)
                        break;
                    // A single circuit needs no header, so sam stays null. Setting kreise ends the
                    // loop through its condition.
                    if (k <= 1)
                    {
                        if (dp_rohr <= med_druckv_max)
                        {
                            kreise = k;
                            dp_sam = 0 * Dim.Pa;
                        }
                        continue;
                    }
                    foreach (var s in l_sam)
                    {
                        if (s == null || V / s.area_inner > opt.sam_geschw_max)
                            continue;
                        // Header length is HB·(k−1)/k. For example, HB 1 m with k 4 gives 0.75 m.
                        var dp = to_tw_dim1.dp_sammler(V, RB.med, RB.Konz, theta_Km, geo.HB * (k - 1) / k, s.diameter_inner, 1.2);
                        if (dp_rohr + dp <= med_druckv_max)
                        {
                            kreise = k;
                            sam = s;
                            dp_sam = dp;
                            break;
                        }
                    }
                }
                if (kreise == 0)
                    return false;
                if (kreise != kreise_0)
                {
                    // The search starts at the rows found for kreise_0, not at the fewest allowed.
                    if (!reihen(kreise, rr, out rr, out WT, out RB))
                        return false;
                    dp_rohr = druckv_rohre(WT, RB, kreise);
                    if (dp_rohr is null || dp_rohr + dp_sam > med_druckv_max)
                        return false;
                }

                var reserve = WT.reservefläche(theta_LA);
                // Too much reserve rejects the pitch, just like too little.
                if (!((Dim)reserve).is_in_range(opt.mm_fl_res.min, opt.mm_fl_res.max))
                    return false;
                WT.sam_obj = sam;
                WT.Sammler_dp = dp_sam;
                WT.Delta_p_K = dp_rohr + dp_sam;
                WT.Flächenreserve = reserve;
                to_tw_dim1.calc_luft_dp(WT, RB);
                if (WT.delta_pL > opt.mm_luft_druckv.max)
                    return false;

                var extra = new to_data_tw_dim1_extra { reservefläche = reserve, med_druckv_kernrohr = dp_rohr, med_druckv_sammler = dp_sam };
                if (ts_wt_main.program_key.allow_price)
                    extra.f_prices = () => geo.calc_prices(rr, lam_abst, sam, vorgang);
                l_result.Add(new to_data_tw_dim1_bound(WT, RB, extra));
                // false goes on with the next pitch even after a result was added.
                return false;
            }
            catch (Exception)
            {
                // no design at this pitch (air outlet not reached within the rows, frost, no convergence), unless aborted
                return thread.is_aborted();
            }
        }
    }
}
