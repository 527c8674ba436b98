/*
 * Moves heat-exchanger data between geometry and operating-point records and the WPF controls of
 * this user control. get_data reads the chosen tube and fin from their combo boxes, falling back
 * to the custom_rohr and custom_lamelle fields. set_data(to_geo_wt5) derives widths and depth,
 * selects or relabels combo items, fills the edit fields and ends with wt_key_changed.
 * set_data(to_betrp_wt5) stores the operating data and shows medium, air velocity and fouling,
 * taking the face area from the geo field. The event handlers forward to ts_wpf_tools.
 */
using ns_clarion;
using ns_mat_classes;
using ns_tools;
using ns_wpf_ex;
using Xceed.Wpf.Toolkit;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Data.Linq;
using ns_wt20;

namespace ns_wt20 {
    public partial class sub_wt5: UserControl, ti_transfer_data<to_wt5_data>, ti_transfer_data<to_geo_wt5>, ti_transfer_data<to_betrp_wt5>, ti_subcontrol, ti_radio_scope, ti_position, ti_update {

        public void get_data(ref to_geo_wt5 data) {
            // A missing selection or an untagged item (the custom "Sonderform" entry) falls back
            // to custom_rohr; if that is null too, the dimensions become 0 mm.
            to_kernrohr rohr = (cmb_rohr.SelectedValue as ComboBoxItem)?.Tag as to_kernrohr ?? custom_rohr;
            data.rohr_obj = rohr;
            data.rohr_adia_org = rohr?.adia_h_org ?? 0 * Dim.mm;
            data.rohr_wandst_org = rohr?.wandst_org ?? 0 * Dim.mm;
            data.rohr_aufw = rohr?.aufweitung ?? 0 * Dim.mm;

            to_lamelle lamelle = (cmb_lamelle.SelectedValue as ComboBoxItem)?.Tag as to_lamelle ?? custom_lamelle;
            // The fluchtend flag falls back to custom_lamelle even when lamelle is null.
            data.fluchtend = lamelle?.fluchtend ?? custom_lamelle.fluchtend;
            data.lamelle_obj = lamelle;
            data.raster_h = lamelle?.raster_h ?? 0 * Dim.mm;
            data.raster_t = lamelle?.raster_t ?? 0 * Dim.mm;
        }

        public void set_data(to_geo_wt5 geo) {
            // Duct and collar installs take the finned width LB as given and add both frames to
            // get LG; chamber and device installs go the other way, from LG to LB; any other
            // install type throws.
            switch(geo.q_einbau) {
                case tq_einbau.Kanaleinbau:
                case tq_einbau.Bundkragen:
                    geo.LG = geo.LB + geo.rah_l + geo.rah_r;
                    break;
                case tq_einbau.Kammergehäuse:
                case tq_einbau.Geräteeinbau:
                    // With one circuit only the frames are subtracted, e.g. LG 1000 mm and frames
                    // of 50 mm each give LB 900 mm.
                    if(geo.Kreise<= 1) {
                        geo.LB = geo.LG - (geo.rah_l + geo.rah_r);
                    } else {
                        // Arrangements 0 and 1 also subtract one header diameter plus the cover
                        // and header spacings: LG 1000, frames 50+50, diameter 40, abst_abdeck 20,
                        // abst_sam 30 give LB 810. Arrangement 2 adds abst_2sam_l and a second
                        // diameter: with abst_2sam_l 25 this gives 745.
                        int i = geo.ansch_anordnung_as_int;
                        switch(i) {
                            case 0:
                            case 1:
                                geo.LB = geo.LG - (geo.rah_l + geo.rah_r + (geo.sam_obj?.diameter ?? 0 * Dim.mm) + geo.abst_abdeck + geo.abst_sam);
                                break;
                            case 2:
                                geo.LB = geo.LG - (geo.rah_l + geo.rah_r + (geo.sam_obj?.diameter ?? 0 * Dim.mm) + (geo.abst_2sam_l + (geo.sam_obj?.diameter ?? 0 * Dim.mm)) * 1.0 + geo.abst_abdeck + geo.abst_sam);
                                break;
                            default:
                                throw new Exception(nameof(geo.ansch_anordnung_as_int));
                        }
                    }
                    break;
                default:
                    throw new Exception("geo.q_einbau in set_data");
            }
            // Without a fin object the key is empty, so it can match only an item whose fin key is
            // empty.
            string lam_key = geo.lamelle_obj?.key ?? "";
            {
                bool found = false;
                string rkey = geo.rohr_obj?.key ?? "";
                // The first pass selects the item whose tube key equals the geometry's key.
                foreach(var itm in cmb_rohr.Items) {
                    var rohr = (itm as ComboBoxItem)?.Tag as to_kernrohr;
                    if(rohr != null && rohr.key == rkey) {
                        cmb_rohr.SelectedItem = itm;
                        found = true;
                        break;
                    }
                }
                // If no key matches, the untagged item is reused for the custom tube: it is
                // relabeled with material short name and outer diameter x wall thickness and then
                // selected.
                if(!found) {
                    foreach(var itm in cmb_rohr.Items) {
                        var citm = itm as ComboBoxItem;
                        if(citm?.Tag == null) {
                            var rohr = custom_rohr;
                            var material = ts_wt_main.get_mat(rohr.mat_key, ts_wt_main.mat_Cu);
                            citm.Content = cmb_rohr.ComboBoxItem_Content("* Sonderform", "* " + material.short_name + " " +
                                rohr.adia_display.format_mm("0.##") + "x" + rohr.wandst_org.format_mm("0.##"));
                            cmb_rohr.SelectedItem = itm;
                            break;
                        }
                    }
                }
            }
            {
                bool found = false;
                foreach(var itm in cmb_lamelle.Items) {
                    var lamelle = (itm as ComboBoxItem)?.Tag as to_lamelle;
                    if(lamelle != null && lamelle.key == lam_key) {
                        cmb_lamelle.SelectedItem = itm;
                        found = true;
                        break;
                    }
                }
                // The same fallback for fins: the untagged item shows both pitches, the fin form
                // and aligned or staggered.
                if(!found) {
                    foreach(var itm in cmb_lamelle.Items) {
                        var citm = itm as ComboBoxItem;
                        if(citm?.Tag == null) {
                            var lam = custom_lamelle;
                            string s_fl = lam.fluchtend ? s_fluchtend : s_versetzt;
                            citm.Content = cmb_lamelle.ComboBoxItem_Content("* Sonderform", "* " + lam.raster_h.format_mm("0") + "x" + lam.raster_t.format_mm("0") + " " + lam.fin_form + ", " + s_fl);
                            cmb_lamelle.SelectedItem = itm;
                            break;
                        }
                    }
                }
            }
            edt_lam_teil.ValueDim = geo.lam_teil;
            cmb_einbau.SelectedIndex = geo.i_einbau;

            edt_b_berippt.ValueDim = geo.LB;
            edt_b_gesamt.ValueDim = geo.LG;
            edt_h_berippt.ValueDim = geo.HB;
            // Total height is the finned height plus the top and bottom frames.
            edt_h_gesamt.ValueDim = geo.HB + geo.rah_o + geo.rah_u;
            // Finned depth is rows times row pitch, e.g. 4 x 25 mm = 100 mm; adding the standard
            // overhang on both sides (10 mm each) gives 120 mm.
            var s_da = geo.RR * geo.raster_t;
            var s_din = s_da + 2.0 * ts_wt_main.überstand_standard;
            var s_da_Sam = geo.lamelle_obj?.min_rah_addon ?? 0.0 * Dim.mm;
            var s_diaSam = geo.sam_obj?.diameter ?? 0.0 * Dim.mm;
            var s_din_vers = s_da - geo.raster_t + s_diaSam + s_da_Sam * 2.0;
            var s_din_2Sam = s_diaSam * 2.0 + ts_wt_main.wt_calc_options.abst_2sam_t + s_da_Sam * 2;
            // The minimum depth is the largest of the overhang case, the staggered single-header
            // case and the two-header case.
            var s_din_min = Dim_tools.max(s_din, s_din_vers, s_din_2Sam);
            // The depth is written back into geo: the fixed preset when bautiefe_fix is set,
            // otherwise the computed minimum.
            geo.bautiefe = (geo.bautiefe_fix ? geo.bautiefe_vorgabe : s_din_min);
            edt_t_berippt.ValueDim = s_da;
            edt_t_gesamt.ValueDim = geo.bautiefe;

            // Frames are listed as left, right, top, bottom in whole millimetres, then the frame
            // material name.
            edt_rahmen.Text = (geo.rah_l / Dim.mm).dim2r().format_print("0") + ", " +
                (geo.rah_r / Dim.mm).dim2r().format_print("0") + ", " +
                (geo.rah_o / Dim.mm).dim2r().format_print("0") + ", " +
                (geo.rah_u / Dim.mm).dim2r().format_print("0") + ", " + geo.rah_mat.name;

            btn_eal.Content = l_wt_EAL[geo.EAL.if_s0("111")].name;
            cmb_lam_mat.select_cmb_tag(geo.lam_mat);
            cmb_lam_coating.select_cmb_tag(geo.coating_obj);
            // An unknown fitting type leaves the button empty.
            btn_ansch.Content = ts_wt_main.l_fitting_kind.FirstOrDefault(x => x.key == geo.ansch_typ)?.name ?? "";
            var fitsam = ((cmb_sam_dia.SelectedValue as ComboBoxItem)?.Tag as to_fitting_sammler);
            // The header combo is searched only when its current header differs; it takes the
            // first item with the same header and, if a fitting is set, the same fitting.
            if(geo.sam_obj != fitsam?.sammler)
                foreach(ComboBoxItem itm in cmb_sam_dia.Items) {
                    var dat = (to_fitting_sammler)itm.Tag;
                    if(dat.sammler == geo.sam_obj && (geo.fit_obj == null || dat.fitting == geo.fit_obj)) {
                        cmb_sam_dia.SelectedValue = itm;
                        break;
                    }
                }
            // From here on the code reads the instance field geo, not the parameter.
            var rohr_adorg =  this.geo.rohr_obj?.adia_display ?? 0 * Dim.mm;
            var inhalt_rohr = Math.PI * rohr_adorg * (1.0 - this.geo.lam_staerke / this.geo.lam_teil) * this.geo.LB * this.geo.RH * this.geo.RR;
            var inhalt_lamelle = (2.0 * this.geo.raster_h * this.geo.raster_t - Math.PI / 2 * rohr_adorg.pow2()) * this.geo.LB / this.geo.lam_teil * this.geo.RH * this.geo.RR;
            var rohr_idorg = this.geo.rohr_obj?.idia ?? 0 * Dim.mm;
            // Fluid volume is RR x RH x LB times the inner cross-section: a 10 mm bore gives 78.5
            // mm², so RR 4, RH 20 and LB 1 m give about 6.3 litres.
            this.geo.inhalt = this.geo.RR * this.geo.RH * this.geo.LB * rohr_idorg.pow2() * Math.PI / 4;
            // Runs last, after every control shows the new geometry.
            wt_key_changed();
        }

        public void set_data(to_betrp_wt5 betrp) {
            // A null record leaves the stored betrp and all controls unchanged.
            if(betrp is null)
                return;
            this.betrp = betrp;
            ts_wpf_tools.set_radio(this, s_KA, betrp.select_KA);
            ts_wpf_tools.set_radio(this, s_FLE, betrp.select_FLE);
            ts_wpf_tools.set_radio(this, s_luftstrom, betrp.select_luftstrom);
            btn_luft_bez.Content = betrp.luft_dichte.xformat_dim(Dim.kg / Dim.m3, "kg/m3", "0.##");
            chk_nachrechnung.IsChecked = betrp.nachrechnung;
            // Runs the checkbox handler with null arguments so its effect follows the loaded
            // value.
            chk_nachrechnung_Click(null, null);
            if(betrp.med != null) {
                // The frost temperature is recomputed from the current concentration before the
                // medium is shown.
                betrp.frostschutz = betrp.med.f_temp_frost(betrp.med_konz);
                cmb_med_typ.select_cmb_tag(betrp.med);
            } else
                cmb_med_typ.select_cmb_string(betrp.med_typ);
            // Concentration is editable and visible only for a dilutable medium; its range comes
            // from the medium, otherwise from 0 to 1.
            var b = betrp.med != null && betrp.med.ist_verduennbar;
            edt_med_konz.set_readonly(!b);
            edt_med_konz.Visibility = b ? Visibility.Visible : Visibility.Collapsed;
            edt_med_konz.ValueDim = betrp.med_konz;
            if(betrp.med != null) {
                edt_med_konz.MinDim = betrp.med.konz_min;
                edt_med_konz.MaxDim = betrp.med.konz_max;
            } else {
                edt_med_konz.MinDim = 0.0;
                edt_med_konz.MaxDim = 1.0;
            }
            edt_med_konz.visualize_out_of_range = true;
            lbl_konz.Visibility = b ? Visibility.Visible : Visibility.Collapsed;
            pnl_med_konz.check_spacing();


            // Air velocity is humid mass flow / density / face area, e.g. 2 kg/s / 1.2 kg/m3 / 0.5
            // m² ≈ 3.33 m/s; a zero area gives 0 m/s and avoids division by zero.
            var s_querschnitt = geo.HB * geo.LB;
            var d_luft = ts_mat_functions.f_luft_dichte(betrp.luft_temp_ein, betrp.luft_druck, betrp.luft_relfeu_ein);
            edt_luft_geschw.ValueDim = s_querschnitt.is_zero() ? 0.0 * Dim.m / Dim.s : betrp.luft_masstrom_feucht / d_luft / s_querschnitt;
            // Outlet enthalpy is recomputed from outlet temperature and absolute humidity and
            // stored in betrp.
            betrp.luft_enth_aus = to_tw_dim1.Enthalpie(betrp.luft_temp_aus, betrp.luft_absfeu_aus);

            // A fouling item is selected only if its resistance equals the stored value exactly.
            cmb_fouling_a.select_cmb_tag_ex(o => ((to_fouling)o).widerstand == betrp.fouling_a);
            cmb_fouling_i.select_cmb_tag_ex(o => ((to_fouling)o).widerstand == betrp.fouling_i);
            ts_wt_main.set_frm_props(edt_med_konz);
        }

        /// <summary>
        /// These handlers only forward the event to the shared helpers in ts_wpf_tools.
        /// </summary>
        private void cmb2DoubleUpDown_0(object sender, SelectionChangedEventArgs e) {
            ts_wpf_tools.cmb2DoubleUpDown_0(sender, e);
        }

        private void cmb2DoubleUpDown_1(object sender, EventArgs e) {
            ts_wpf_tools.cmb2DoubleUpDown_1(sender, e);
        }

        private void cmb2DoubleUpDown_2(object sender, KeyEventArgs e) {
            ts_wpf_tools.cmb2DoubleUpDown_2(sender, e);
        }

        private void autoselect_Click(object sender, RoutedEventArgs e) {
            ts_wpf_tools.autoselect_Click(sender, e);
        }

        private void autocheck_Changed(object sender, RoutedEventArgs e) {
            ts_wpf_tools.autocheck_Changed(sender, e);
        }

    }
}
