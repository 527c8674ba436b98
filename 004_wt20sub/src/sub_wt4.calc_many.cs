/*
 * Runs a sweep of lam_abst values, computes a design for each step, keeps the steps whose results
 * fall inside the configured ranges, and shows them in a selection grid. Clicking a row in that
 * grid runs a rating calculation for that row and loads the row's lam_abst, RR and Kreise into the
 * form. get_data reads the form controls into a to_kuehler_input_tw2, starting from backup_input
 * when one is set. set_data_g writes the geometry part back to the controls and set_data_a writes
 * the operating values. The add_output overloads build three-column rows (text, value, unit) that
 * show_output displays.
 */
using fastJSON;
using MPFitLib;
using ns_clarion;
using ns_mat_classes;
using ns_tools;
using ns_wpf_ex;
using OxyPlot;
using OxyPlot.Series;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace ns_wt20
{
    public partial class sub_wt4 : UserControl, ti_transfer_data<to_kuehler_input_tw2>, ti_transfer_data<to_kuehler_result_tw2>, ti_subcontrol
    {

        /// <summary>
        /// my_step runs the callback once per lam_abst from opt.mm_lam_abst_e.min to max in steps
        /// of lam_abst_step. The same data, input and WT objects are reused by every step, so
        /// values written in one step are still there when the next step starts. A step that throws
        /// is skipped without stopping the sweep.
        /// </summary>
        void Btn_calc_many_Click(bool trocken)
        {
            // Only the most recent per-step exception is kept. Earlier ones are overwritten, and
            // the result form receives this one even when some steps succeeded.
            Exception last_err = null;

            var l_result = new List<to_wt_par>();
            try
            {
                var data = new to_kuehler_input_tw2();
                get_data(ref data);
                to_auslegung_input input = get_auslegung_input(data);
                var WT = Einlesen_WT_Geometrie();

                to_wt_calc_options opt = ts_wt_main.wt_calc_options;
                my_step(opt.mm_lam_abst_e.min, opt.mm_lam_abst_e.max, opt.lam_abst_step, lam_abst =>
                {

                    // Every step starts from RR = 3. Kreise is WT.Kreise rounded up by ceil_i, so
                    // it reflects whatever WT holds after the previous step.
                    var row = new to_wt_par { lam_abst = lam_abst, RR = 3, Kreise = ts_tools.ceil_i(WT.Kreise) };

                    // WT must carry the row's RR before calc_auslegung runs, because the
                    // calculation receives WT and not just the row.
                    WT.RR = row.RR;

                    try
                    {
                        var ret = calc_auslegung(input, WT, row, trocken);

                        // Kreise is read again after the calculation, so the row records WT's
                        // value at that point rather than the value it started the step with.
                        row.Kreise = ts_tools.ceil_i(WT.Kreise);
                        data.med_temp_aus = ret.med_temp_aus;
                        data.med_volstrom = ret.med_volstrom;
                        // The required RR is padded by the minimum reserve and then rounded up.
                        // Example: ret.RR = 3.4 with mm_fl_res.min = 0.1 gives 3.4 × 1.1 = 3.74,
                        // which becomes 4.
                        row.RR_result = ts_tools.ceil_i(ret.RR * (1 + opt.mm_fl_res.min.dim2r()));


                        // A step is accepted only if all three checks pass: medium velocity,
                        // RR_result (converted through double into a Dim) and row.fl_res must each
                        // lie inside their configured min/max range.
                        if (ret.med_geschw.is_in_range(opt.mm_med_geschw.min, opt.mm_med_geschw.max) &&
                            ((Dim)(double)row.RR_result).is_in_range(opt.mm_rr_range.min, opt.mm_rr_range.max) &&
                            ((Dim)row.fl_res).is_in_range(opt.mm_fl_res.min, opt.mm_fl_res.max))
                        {

                            // calc_verschaltung, set_sammler and calc_prices run only for accepted
                            // steps, so rejected steps skip this extra work. Prices use the padded
                            // RR_result, not ret.RR.
                            calc_verschaltung(ret);


                            set_sammler(ret.med_volstrom);

                            row.prices = calc_prices(row.RR_result, WT.lam_abst);


                            row.luft_geschw = WT.u_L;
                            row.med_geschw = ret.med_geschw;
                            row.med_druckv = ret.med_druckv;

                            // Rejected steps leave nothing in l_result, so the grid can be empty,
                            // with only last_err shown.
                            l_result.Add(row);
                        }
                    }
                    catch (Exception exc)
                    {
                        last_err = exc;
                    }

                    return false;
                });

                edt_med_temp_aus.ValueDim = data.med_temp_aus;
                edt_med_volstrom.ValueDim = data.med_volstrom;



                var frm = new frm_select_wt_result();
                frm.last_err = last_err;

                // The grid gets its own list holding the same row objects in sweep order.
                var data_list = new List<to_wt_par>();
                foreach (var row in l_result)
                    data_list.Add(row);

                // Column generation is turned off and existing columns are cleared, so only the
                // columns below appear. They bind to the vis_ properties of to_wt_par.
                frm.data_grid.AutoGenerateColumns = false;
                frm.data_grid.Columns.Clear();

                // gu builds the second header line. gu("mm") gives a newline followed by "[" plus
                // "mm".pretty_dimension() plus "]". gu("") gives just a newline, so columns
                // without a unit stay two lines high like the others.
                var gu = new Func<string, string>(dim => "\n" + (dim == "" ? "" : "[" + dim.pretty_dimension() + "]"));

                frm.data_grid.Columns.Add(new DataGridTextColumn
                {
                    Header = "Lamellenabstand" + gu("mm"),
                    Binding = new System.Windows.Data.Binding("vis_lam_abst")
                });

                frm.data_grid.Columns.Add(new DataGridTextColumn
                {
                    Header = "Reserve" + gu("%"),
                    Binding = new System.Windows.Data.Binding("vis_fl_res")
                });

                frm.data_grid.Columns.Add(new DataGridTextColumn
                {
                    Header = "Rohrreihen" + gu(""),
                    Binding = new System.Windows.Data.Binding("vis_RR_result")
                });

                frm.data_grid.Columns.Add(new DataGridTextColumn
                {
                    Header = "Kreise" + gu(""),
                    Binding = new System.Windows.Data.Binding("vis_Kreise")
                });

                frm.data_grid.Columns.Add(new DataGridTextColumn
                {
                    Header = "Mediendruckverlust" + gu("kPa"),
                    Binding = new System.Windows.Data.Binding("vis_med_druckv")
                });

                frm.data_grid.Columns.Add(new DataGridTextColumn
                {
                    Header = "Mediengeschw." + gu("m/s"),
                    Binding = new System.Windows.Data.Binding("vis_med_geschw")
                });

                frm.data_grid.Columns.Add(new DataGridTextColumn
                {
                    Header = "Luftdruckverlust" + gu("Pa"),
                    Binding = new System.Windows.Data.Binding("vis_luft_druckv")
                });

                frm.data_grid.Columns.Add(new DataGridTextColumn
                {
                    Header = "Luftgeschw." + gu("m/s"),
                    Binding = new System.Windows.Data.Binding("vis_luft_geschw")
                });

                frm.data_grid.Columns.Add(new DataGridTextColumn
                {
                    Header = "Gewicht" + gu("kg"),
                    Binding = new System.Windows.Data.Binding("vis_sum_gew")
                });

                frm.data_grid.Columns.Add(new DataGridTextColumn
                {
                    Header = "Preis" + gu("currency"),
                    Binding = new System.Windows.Data.Binding("vis_sum_price")
                });

                frm.data_grid.Columns.Add(new DataGridTextColumn
                {
                    Header = "Spez. Preis" + gu("currency/kg"),
                    Binding = new System.Windows.Data.Binding("vis_sum_price_gew")
                });

                frm.data_grid.ItemsSource = data_list;
                // The trocken flag picks which pair of handlers the grid uses. All four forward it
                // unchanged to show_res.
                if (trocken)
                {
                    frm.f_grid_click = grid_click_trocken;
                    frm.f_grid_dblclick = grid_dblclick_trocken;
                }
                else
                {
                    frm.f_grid_click = grid_click_feucht;
                    frm.f_grid_dblclick = grid_dblclick_feucht;
                }

                // The selection form is shown modally. Errors from reading the form or building
                // the grid land in the outer catch; per-step errors never reach it.
                frm.ShowModal(null);
            }
            catch (Exception exc)
            {
                ts_ui_tools.exception_box(exc, "", false);
            }
        }


        /// <summary>
        /// A single click calls show_res with msg = false. The double-click handlers pass msg =
        /// true.
        /// </summary>
        void grid_click_trocken(object item)
        {
            show_res(item, false, true);
        }

        void grid_dblclick_trocken(object item)
        {
            show_res(item, true, true);
        }

        void grid_click_feucht(object item)
        {
            show_res(item, false, false);
        }

        void grid_dblclick_feucht(object item)
        {
            show_res(item, true, false);
        }

        /// <summary>
        /// Re-reads the form, forces WT to the clicked row's Kreise and RR_result, and runs
        /// calc_nachrechnung. It then writes the resulting lam_abst, RR and Kreise into the form
        /// via set_data. If item is not a to_wt_par, row is null, and the failure is reported
        /// through the exception box.
        /// </summary>
        void show_res(object item, bool msg, bool trocken)
        {
            try
            {
                // row is null when item is not a to_wt_par.
                var row = item as to_wt_par;

                var save_data = new to_kuehler_input_tw2();
                get_data(ref save_data);

                var WT = Einlesen_WT_Geometrie();
                WT.Kreise = row.Kreise;
                WT.RR = row.RR_result;


                var input = get_nachrechnung_input(save_data);
                var output = calc_nachrechnung(input, WT, row, trocken);

                // The form's lam_teil field takes WT.lam_abst, so the chosen row's lam_abst ends
                // up in edt_lam_teil.
                save_data.lam_teil = WT.lam_abst;
                save_data.RR = WT.RR;
                save_data.Kreise = WT.Kreise;

                set_data(save_data);

                // The outlet values in output are replaced by those read from the form into
                // save_data before the calculation. Whatever calc_nachrechnung stored in these
                // four fields is discarded. Prices come from the grid row, not from a new
                // calculation.
                output.med_temp_aus = save_data.med_temp_aus;
                output.luft_temp_aus = save_data.luft_temp_aus;
                output.luft_relfeu_aus = save_data.luft_relfeu_aus;
                output.luft_absfeu_aus = save_data.luft_absfeu_aus;
                output.prices = row.prices;

                show_Nachrechnung(output, WT, msg);

            }
            catch (Exception exc)
            {
                ts_ui_tools.exception_box(exc, "", false);
            }
        }



        /// <summary>
        /// Does nothing until started is set. Otherwise it refreshes the lamella combo tooltip and
        /// then the type key text.
        /// </summary>
        void raster_changed()
        {

            if (started)
            {
                var save_data = new to_kuehler_input_tw2();
                get_data(ref save_data);

                // get_data already falls back to custom_rohr, so t is null only when no combo tube
                // and no custom tube exist. In that case the tooltip shows "??".
                var t = save_data.rohr_obj;
                if (t == null)
                {
                    cmb_lamelle.ToolTip = "??";
                }
                else
                {
                    // Each line shows the original value, then "=>", then the current value, in mm
                    // with up to two decimals.
                    cmb_lamelle.ToolTip =
                        "Rohraußendurchmesser: " + t.adia_t_org.xformat_mm("0.##") + " => " + t.adia.xformat_mm("0.##") + "\r\n" +
                        "Wandstärke: " + t.wandst_org.xformat_mm("0.##") + " => " + t.wandst.xformat_mm("0.##");
                }

                wt_key_changed();
            }
        }

        /// <summary>
        /// Rebuilds the whole input through get_data just to derive the key string. It is skipped
        /// before started is set.
        /// </summary>
        void wt_key_changed()
        {
            if (started)
            {
                var data = new to_kuehler_input_tw2();
                get_data(ref data);
                edt_wt_key.Text = data.wt_typ_string();
            }
        }


        /// <summary>
        /// Adds an empty three-cell row, used as a spacer in the output table.
        /// </summary>
        void add_output(List<List<object>> l)
        {
            l.Add(new List<object> { "", "", "" });
        }

        /// <summary>
        /// Adds a text value with an empty unit cell.
        /// </summary>
        void add_output(List<List<object>> l, string text, string value)
        {
            l.Add(new List<object> { text, value, "" });
        }

        /// <summary>
        /// The dim argument chooses how value is converted; the third cell is the unit label.
        /// </summary>
        void add_output(List<List<object>> l, string text, Dim value, string dim = "")
        {
            // An empty dim gives the raw dim2r number and no unit.
            if (dim == "")
            {
                l.Add(new List<object> { text, value.dim2r(), "" });
            }
            else
                if (dim.StartsWith("-"))
            {
                // A dim starting with "-" gives the raw number unconverted, with the rest of dim
                // after the dash as the label.
                l.Add(new List<object> { text, value.dim2r(), dim.substring(1) });
            }
            else
            {
                if (dim == "%")
                {
                    // Percent divides by 0.01, so 0.15 is shown as 15 with unit "%".
                    l.Add(new List<object> { text, value.dim2r() / 0.01, "%" });
                }
                else if (dim == "°C")
                {
                    l.Add(new List<object> { text, value.as_celsius(), dim });
                }
                else if (dim == "€")
                {
                    // "€" stores a formatted currency string, not a number, with "currency" as the
                    // unit label.
                    l.Add(new List<object> { text, value.format_currency(), "currency" });
                }
                else
                {
                    // Any other unit is parsed by to_calc.s2rx with a trailing ";", and the value
                    // is divided by it. For "kPa", a pressure is shown as its number of kPa.
                    Dim factor = to_calc.s2rx(dim + ";");
                    l.Add(new List<object> { text, (value / factor).dim2r(), dim });

                }
            }
        }


        /// <summary>
        /// fill_datagrid receives two parallel arrays, each holding three per-column formatters for
        /// text, value and unit.
        /// </summary>
        ModalResult show_output(List<List<object>> l)
        {
            var frm = new frm_output();
            frm.fill_datagrid(l,
                new Func<object, string>[]
                {
                    o => (string)o,
                    o =>
                    {
                        // The value cell can hold a string, such as a currency text, which passes
                        // through unchanged. Anything else is cast to double, so a value of
                        // another type would fail here.
                        if (o is string s)
                            return s;
                        return ((double)o).format_print("0.###");
                    },
                    o => ((string)o).pretty_dimension()
                },
                new Func<object, string>[]
                {
                    o => (string)o,
                    o =>
                    {
                        if (o is string s)
                            return s;
                        return ((double)o).format("0.###");
                    },
                    o => ((string)o)
                });

            return frm.ShowModal(null);
        }

        /// <summary>
        /// get_data never replaces the data reference; it only fills its fields. So the caller's
        /// object receives the values even though this wrapper passes a local copy of the
        /// reference.
        /// </summary>
        public void get_data1(to_kuehler_input_tw2 data)
        {
            get_data(ref data);
        }

        public void set_data1(to_kuehler_input_tw2 data)
        {
            set_data(data);
        }

        /// <summary>
        /// When backup_input is set, data first receives a full copy of it. Any field not read from
        /// a control below keeps the backup's value, and every field read from a control overrides
        /// it.
        /// </summary>
        public void get_data(ref to_kuehler_input_tw2 data)
        {
            if (backup_input != null)
            {
                data.copy_from(backup_input);
            }

            {
                /*
                 * Restore manually changeable data, if backup_input contains different values then the window values.
                  */
                data.comment = edt_comment.Text;
                data.nachrechnung = chk_nachrechnung.IsChecked.GetValueOrDefault();
                data.baugr = edt_baugr.Text;

                data.einbau = cmb_einbau.SelectedIndex;

                data.HB = wt_sizes.höhe.berippt;
                data.LB = wt_sizes.länge.berippt;
                data.rah_l = wt_sizes.länge.r1;
                data.rah_r = wt_sizes.länge.r2;
                data.rah_o = wt_sizes.höhe.r1;
                data.rah_u = wt_sizes.höhe.r2;
                data.bautiefe = wt_sizes.bautiefe_vorgabe;

                data.rah_mat = wt_sizes.rah_mat;
                data.rah_ou = wt_sizes.rah_ou;

                data.rah_staerke = wt_sizes.rah_staerke;
                data.is_rah_doppelt_l = wt_sizes.is_rah_doppelt_l;
                data.is_rah_doppelt_r = wt_sizes.is_rah_doppelt_r;
                data.is_rah_doppelt_o = wt_sizes.is_rah_doppelt_o;
                data.is_rah_doppelt_u = wt_sizes.is_rah_doppelt_u;
                data.rah_doppelt_l = wt_sizes.rah_doppelt_l;
                data.rah_doppelt_r = wt_sizes.rah_doppelt_r;
                data.rah_doppelt_o = wt_sizes.rah_doppelt_o;
                data.rah_doppelt_u = wt_sizes.rah_doppelt_u;

                data.abdeckblech_count = wt_sizes.abdeckblech_count;
                data.mittenvst_fix = wt_sizes.mittenvst_fix;
                data.mittenvst_count = wt_sizes.mittenvst_count;

                data.lam_teil = edt_lam_teil.ValueDim;
                data.lam_staerke_fixed = chk_lam_staerke_fixed.IsChecked.GetValueOrDefault();
                data.lam_staerke = edt_lam_staerke.ValueDim;
            }

            // If a combo has no selection, or its Tag is not the expected type, the custom tube or
            // custom lamella is used instead.
            var rohr_obj = ((ComboBoxItem)cmb_rohr.SelectedValue)?.Tag as to_kernrohr ?? custom_rohr;
            var lamelle_obj = ((ComboBoxItem)cmb_lamelle.SelectedValue)?.Tag as to_lamelle ?? custom_lamelle;

            data.fluchtend = lamelle_obj?.fluchtend ?? custom_lamelle.fluchtend;

            data.rohr_obj = rohr_obj;
            // The tube and raster dimensions fall back to 0 mm when no tube or lamella object
            // exists.
            data.rohr_adia_org = rohr_obj?.adia_h_org ?? 0.mm();
            data.rohr_wandst_org = rohr_obj?.wandst_org ?? 0.mm();
            data.rohr_aufw = rohr_obj?.aufweitung ?? 0.mm();

            data.lamelle_obj = lamelle_obj;
            data.raster_h = lamelle_obj?.raster_h ?? 0.mm();
            data.raster_t = lamelle_obj?.raster_t ?? 0.mm();

            // RH_frei is stored as a whole number rounded from the edit's value.
            data.RH_frei = edt_RH_frei.ValueScaled.round_i();
            data.lam_mat = ((ComboBoxItem)cmb_lam_mat.SelectedValue)?.Tag as to_material;
            data.RR = edt_RR.ValueScaled;
            data.Kreise = edt_Kreise.ValueScaled;
            // Index 0 of the combo means Gegenstrom; set_data_a maps true back to index 0 and
            // false to index 1.
            data.Gegenstrom = cmb_Strömungsform.SelectedIndex == 0;

            data.select_luftstrom = ts_wpf_tools.get_radio(this, s_luftstrom);

            data.luft_volstrom = edt_luft_volstrom.ValueDim;
            data.luft_masstrom = edt_luft_masstrom.ValueDim;

            data.select_LE = ts_wpf_tools.get_radio(this, s_FLE);


            data.luft_temp_ein = edt_luft_temp_ein.ValueDim;
            data.luft_relfeu_ein = edt_luft_relfeu_ein.ValueScaled;
            data.luft_absfeu_ein = edt_luft_absfeu_ein.ValueScaled;



            data.select_LA = ts_wpf_tools.get_radio(this, s_LA);

            data.luft_temp_aus = edt_luft_temp_aus.ValueDim;
            data.luft_relfeu_aus = edt_luft_relfeu_aus.ValueScaled;
            data.luft_absfeu_aus = edt_luft_absfeu_aus.ValueScaled;


            // med_typ is the selected item's text, or "" with nothing selected. med is the item's
            // Tag and can be null.
            data.med_typ = (string)((ComboBoxItem)cmb_med_typ.SelectedValue)?.Content ?? "";
            data.med = (to_medium)((ComboBoxItem)cmb_med_typ.SelectedValue)?.Tag;
            data.med_konz = edt_med_konz.ValueScaled;
            data.select_KA = ts_wpf_tools.get_radio(this, s_KA);

            data.med_druck_max = edt_med_druck_max.ValueDim;
            data.med_volstrom = edt_med_volstrom.ValueDim;
            data.med_masstrom = edt_med_masstrom.ValueDim;

            data.med_temp_ein = edt_med_temp_ein.ValueDim;
            data.med_temp_aus = edt_med_temp_aus.ValueDim;



            data.Kreise_fixed = chk_kreise_fixed.IsChecked.GetValueOrDefault();


            data.sam_obj = (to_dbt_collector)((ComboBoxItem)cmb_sam_dia.SelectedValue)?.Tag;
            data.sam_fixed = chk_sam_fixed.IsChecked.GetValueOrDefault();

            // Reading the data also refreshes the sam_dia combo from the fully populated input.
            update_cmb_sam_dia(data);

        }

        /// <summary>
        /// Fills wt_sizes and the size edits. Totals add the frame widths, so LB 1000 mm with rah_l
        /// and rah_r of 50 mm each shows 1100 mm.
        /// </summary>
        public void set_data_g(to_kuehler_input_tw2 data)
        {
            edt_comment.Text = data.comment;
            chk_nachrechnung.IsChecked = data.nachrechnung;
            edt_baugr.Text = data.baugr;

            cmb_einbau.SelectedIndex = data.einbau;

            wt_sizes.höhe.berippt = data.HB;
            wt_sizes.länge.berippt = data.LB;
            wt_sizes.länge.r1 = data.rah_l;
            wt_sizes.länge.r2 = data.rah_r;
            wt_sizes.höhe.r1 = data.rah_o;
            wt_sizes.höhe.r2 = data.rah_u;
            wt_sizes.bautiefe_vorgabe = data.bautiefe;

            wt_sizes.rah_mat = data.rah_mat;
            wt_sizes.rah_ou = data.rah_ou;

            wt_sizes.rah_staerke = data.rah_staerke;
            wt_sizes.is_rah_doppelt_l = data.is_rah_doppelt_l;
            wt_sizes.is_rah_doppelt_r = data.is_rah_doppelt_r;
            wt_sizes.is_rah_doppelt_o = data.is_rah_doppelt_o;
            wt_sizes.is_rah_doppelt_u = data.is_rah_doppelt_u;
            wt_sizes.rah_doppelt_l = data.rah_doppelt_l;
            wt_sizes.rah_doppelt_r = data.rah_doppelt_r;
            wt_sizes.rah_doppelt_o = data.rah_doppelt_o;
            wt_sizes.rah_doppelt_u = data.rah_doppelt_u;

            wt_sizes.abdeckblech_count = data.abdeckblech_count;
            wt_sizes.mittenvst_fix = data.mittenvst_fix;
            wt_sizes.mittenvst_count = data.mittenvst_count;


            edt_b_berippt.ValueDim = data.LB;
            edt_b_gesamt.ValueDim = data.LB + data.rah_l + data.rah_r;

            edt_h_berippt.ValueDim = data.HB;
            edt_h_gesamt.ValueDim = data.HB + data.rah_o + data.rah_u;

            // Depth with fins is RR × raster_t; for example, 4 rows at 25 mm gives 100 mm.
            edt_t_berippt.ValueDim = data.RR * data.raster_t;
            edt_t_gesamt.ValueDim = data.bautiefe;


            // Frame widths appear in whole mm in the order l, r, o, u, for example "50, 50, 30,
            // 30".
            edt_rahmen.Text = (data.rah_l / Dim.mm).dim2r().format_print("0") + ", " + (data.rah_r / Dim.mm).dim2r().format_print("0") +
                ", " + (data.rah_o / Dim.mm).dim2r().format_print("0") + ", " + (data.rah_u / Dim.mm).dim2r().format_print("0");


            var lamelle_key = data.lamelle_obj?.key ?? "";
            {

                bool sel_lam = false;
                bool sel_rohr = false;

                var rohr_key = data.rohr_obj?.key ?? "";

                // The first item whose Tag key equals the stored tube key is selected.
                foreach (var k in cmb_rohr.Items)
                {
                    var u = (k as ComboBoxItem)?.Tag as to_kernrohr;
                    if (u != null && u.key == rohr_key)
                    {
                        cmb_rohr.SelectedItem = k;
                        sel_rohr = true;
                        break;
                    }
                }

                // With no key match, the first item with a null Tag is relabelled from custom_rohr
                // and selected. If no such item exists, the selection is left as it was.
                if (!sel_rohr)
                {
                    foreach (var k in cmb_rohr.Items)
                    {
                        var ci = k as ComboBoxItem;
                        var x = ci?.Tag;
                        if (x == null)
                        {
                            var rohr = custom_rohr;
                            // The custom tube's material is looked up by mat_key, with
                            // ts_wt_main.mat_Cu passed as the second argument.
                            var m = ts_wt_main.get_mat(rohr.mat_key, ts_wt_main.mat_Cu);
                            ci.Content = ts_wpf_tools.ComboBoxItem_Content(cmb_rohr, "* Sonderform",
                                "* " + m.short_name + " " + rohr.adia_display.format_mm("0.##") +
                                "x" + rohr.wandst_org.format_mm("0.##"));

                            cmb_rohr.SelectedItem = k;
                            break;
                        }
                    }
                }


                foreach (var k in cmb_lamelle.Items)
                {
                    var u = (k as ComboBoxItem)?.Tag as to_lamelle;
                    if (u != null && u.key == lamelle_key)
                    {
                        cmb_lamelle.SelectedItem = k;
                        sel_lam = true;
                        break;
                    }
                }

                // The lamella combo follows the same two-pass rule as the tube combo: match by key
                // first, otherwise relabel and select the null-Tag custom entry.
                if (!sel_lam)
                {
                    foreach (var k in cmb_lamelle.Items)
                    {
                        var ci = k as ComboBoxItem;

                        var x = ci?.Tag;
                        if (x == null)
                        {
                            var la = custom_lamelle;

                            // The label text depends only on the custom lamella's fluchtend flag.
                            string fluchtend = la.fluchtend ? s_fluchtend : s_versetzt;

                            ci.Content = ts_wpf_tools.ComboBoxItem_Content(cmb_lamelle, "* Sonderform",
                                "* " + la.raster_h.format_mm("0") + "x" + la.raster_t.format_mm("0") +
                                " " + la.fin_form + ", " + fluchtend);

                            cmb_lamelle.SelectedItem = k;
                            break;
                        }
                    }
                }
            }

            edt_lam_teil.ValueDim = data.lam_teil;

            ts_wpf_tools.select_cmb_tag(cmb_lam_mat, data.lam_mat);

            // Thickness can be typed, and its combo used, only when lam_staerke_fixed is set.
            edt_lam_staerke.IsReadOnly = !data.lam_staerke_fixed;
            cmb_lam_staerke.IsEnabled = data.lam_staerke_fixed;

            ts_wt_main.set_frm_props(edt_lam_staerke);
            auto_lam_staerke(data);



            // The edit ends with data.lam_staerke as it stands after auto_lam_staerke(data) has
            // run.
            edt_lam_staerke.ValueDim = data.lam_staerke;


            edt_RH_frei.ValueDim = data.RH_frei;
            edt_RR.ValueDim = data.RR;
            edt_Kreise.ValueDim = data.Kreise;
            chk_kreise_fixed.IsChecked = data.Kreise_fixed;
            // In nachrechnung mode the Kreise checkbox is locked, but the Kreise edit stays
            // editable. Otherwise the edit is editable only when Kreise is fixed.
            chk_kreise_fixed.IsEnabled = !data.nachrechnung;
            edt_Kreise.IsEnabled = data.Kreise_fixed || data.nachrechnung;

            chk_sam_fixed.IsChecked = data.sam_fixed;
            // The collector combo is usable only when sam_fixed is set.
            cmb_sam_dia.IsEnabled = data.sam_fixed;


        }

        /// <summary>
        /// Writes the operating values into the controls.
        /// </summary>
        public void set_data_a(to_kuehler_input_tw2 data)
        {
            cmb_Strömungsform.SelectedIndex = data.Gegenstrom ? 0 : 1;
            // The density button shows the air density in kg/m3 with up to two decimals.
            btn_luft_bez.Content = data.luft_dichte.xformat_dim(Dim.kg / Dim.m3, "kg/m3", "0.##");

            edt_luft_masstrom.ValueDim = data.luft_masstrom;
            edt_luft_volstrom.ValueDim = data.luft_volstrom;
            edt_luft_temp_ein.ValueDim = data.luft_temp_ein;
            edt_luft_relfeu_ein.ValueDim = data.luft_relfeu_ein;
            edt_luft_absfeu_ein.ValueDim = data.luft_absfeu_ein;


            edt_luft_temp_aus.ValueDim = data.luft_temp_aus;
            edt_luft_relfeu_aus.ValueDim = data.luft_relfeu_aus;
            edt_luft_absfeu_aus.ValueDim = data.luft_absfeu_aus;

            ts_wpf_tools.select_cmb_string(cmb_med_typ, data.med_typ);

            edt_med_druck_max.ValueDim = data.med_druck_max;
            edt_med_volstrom.ValueDim = data.med_volstrom;
            edt_med_masstrom.ValueDim = data.med_masstrom;

            edt_med_temp_ein.ValueDim = data.med_temp_ein;
            edt_med_temp_aus.ValueDim = data.med_temp_aus;

            edt_RR.ValueDim = data.RR;


            // Concentration can be edited only for a medium that reports ist_verduennbar. Its
            // limits come from the medium, or default to 0..1 when no medium is selected.
            edt_med_konz.IsReadOnly = data.med == null || !data.med.ist_verduennbar;
            edt_med_konz.ValueDim = data.med_konz;


            if (data.med != null)
            {
                edt_med_konz.MinDim = data.med.konz_min;
                edt_med_konz.MaxDim = data.med.konz_max;
            }
            else
            {
                edt_med_konz.MinDim = 0;
                edt_med_konz.MaxDim = 1;
            }
            edt_med_konz.visualize_out_of_range = true;

            // Medium velocity is shown only when Kreise is fixed or in nachrechnung mode, and a
            // tube is known; otherwise the edit keeps its old value. The velocity is c = volstrom
            // / (Kreise × π/4 × idia²). Example: 0.002 m³/s, 10 Kreise and idia 0.01 m give 0.002
            // / 7.854e-4 ≈ 2.55 m/s.
            if ((data.Kreise_fixed || data.nachrechnung) && data.rohr_obj != null)
            {
                var v = data.med_volstrom;
                var c = v / (data.Kreise * System.Math.PI / 4 * data.rohr_obj.idia.pow2());
                edt_med_geschw.ValueDim = c;
            }

            // set_frm_props runs after the limits and value are set.
            ts_wt_main.set_frm_props(edt_med_konz);
        }
    }
}
