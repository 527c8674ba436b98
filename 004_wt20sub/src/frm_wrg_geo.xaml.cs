/*
 * Edits a to_geo_wt5 record by choosing a core tube, a fin type offered for that tube, and the fin
 * material, thickness and coating. set_data clones the record into the geo field, binds the clone
 * as DataContext and selects the combo entries that match its keys. get_data hands back that clone
 * with the tube and fin fields taken from the current selections. The tube and fin combos each end
 * with an untagged "* Sonderform" entry. Closing a dropdown on that entry opens an editor, and an
 * OK result becomes the shared default and is written to the program ini. Changing the tube
 * rebuilds the fin list.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ns_tools;
using ns_wpf_ex;
using ns_clarion;
using ns_mat_classes;
using System.Windows.Threading;

namespace ns_wt20
{
    /// <summary>
    /// Interaction logic for frm_wrg_geo.xaml
    /// </summary>
    public partial class frm_wrg_geo : WindowEx, ti_transfer_data<to_geo_wt5>
    {
        /// <summary>
        /// Working copy, created only by set_data and changed by the bindings and selection
        /// handlers. set_data must run before get_data or the cancel path, because both read it.
        /// </summary>
        to_geo_wt5 geo;

        /// <summary>
        /// Label suffixes for fin entries: s_fluchtend when fluchtend is true, otherwise
        /// s_versetzt.
        /// </summary>
        const string s_fluchtend = "fl.";
        const string s_versetzt = "vers.";
        /// <summary>
        /// Start from the shared defaults. They are replaced here and in ts_wt_main when the custom
        /// editors return OK.
        /// </summary>
        to_lamelle custom_lamelle = ts_wt_main.default_custom_lamelle;
        to_kernrohr custom_rohr = ts_wt_main.default_custom_rohr;

        public frm_wrg_geo()
        {
            InitializeComponent();

            // && binds tighter than ||, so an experimental tube is listed only when the user
            // allows experimental entries and the settings show them.
            foreach (var rr in ts_wt_main.l_kernrohr)
                if ( ts_wt_main.sachbearbeiter.allow_experimental && ts_wt_main.settings.show_experimental || !rr.experimental)
                    add_rohr_entry( rr );
            // The untagged last entry is the custom placeholder. set_data and the DropDownClosed
            // handlers recognise it by its missing Tag.
            cmb_rohr.Items.Add(new ComboBoxItem { Content = cmb_rohr.ComboBoxItem_Content("* Sonderform", "??"), });

            foreach (var mat in ts_wt_main.l_material)
                if ( mat.use_fin )
                    cmb_lam_mat.Items.Add(new ComboBoxItem { Content = mat.name, Tag = mat, });

            // The thickness list comes first from the calc options, then from the global value,
            // then from the literal default.
            string ss = !string.IsNullOrWhiteSpace(ts_wt_main.wt_calc_options.s_lam_abst_vorgabe)
                ? ts_wt_main.wt_calc_options.s_lam_abst_vorgabe
                : !string.IsNullOrWhiteSpace(ts_wt_main.s_lam_abst_global)
                    ? ts_wt_main.s_lam_abst_global
                    : "0.12; 0.18";
            // Each ';'-separated part becomes one entry. For "0.12; 0.18", the labels 0.12 and
            // 0.18 get the Tags 0.12*Dim.mm and 0.18*Dim.mm.
            var sa = ss.Split(';');
            cmb_lam_staerke.Items.Clear();
            foreach (var s in sa)
                cmb_lam_staerke.Items.Add( new ComboBoxItem { Content = ts_tools.format_print( ts_tools.s2r(s), "0.##" ), 
                                                             Tag = ts_tools.s2r(s) * Dim.mm, } );

            foreach (var cc in ts_wt_main.l_coating)
                    cmb_lam_coating.Items.Add(new ComboBoxItem { Content = cc.name, Tag = cc, });
        }

        #region Interface ti_transfer_data
        public void get_data(ref to_geo_wt5 data)
        {
            // Replaces the caller's reference with the working copy itself, so everything edited
            // in the dialog comes back.
            data = geo;

            // When the placeholder or nothing is selected, there is no tagged tube, so custom_rohr
            // is used. The ?? 0 guards only cover a null custom object.
            to_kernrohr obj_rohr = (cmb_rohr.SelectedValue as ComboBoxItem)?.Tag as to_kernrohr ?? custom_rohr;

            data.rohr_obj = obj_rohr;
            data.rohr_adia_org = obj_rohr?.adia_h_org ?? 0 * Dim.mm;
            data.rohr_wandst_org = obj_rohr?.wandst_org ?? 0 * Dim.mm;
            data.rohr_aufw = obj_rohr?.aufweitung ?? 0 * Dim.mm;

            to_lamelle obj_lamelle = (cmb_lamelle.SelectedValue as ComboBoxItem)?.Tag as to_lamelle ?? custom_lamelle;
            // The fin fields below follow the same fallback to custom_lamelle.
            data.fluchtend = obj_lamelle?.fluchtend ?? custom_lamelle.fluchtend;

            data.lamelle_obj = obj_lamelle;

            data.raster_h = obj_lamelle?.raster_h ?? 0 * Dim.mm;
            data.raster_t = obj_lamelle?.raster_t ?? 0 * Dim.mm;
        }//
        public void set_data(to_geo_wt5 data)
        {
            // Cloning keeps edits away from the caller's object until get_data returns the copy.
            geo = data.clone();
            DataContext = new to_bindable_data<to_geo_wt5>(geo);

            // A missing object gives an empty key, which matches no tagged entry.
            string lamelle_key = data.lamelle_obj?.key ?? "";
            bool found = true;
            bool found_rohr = false;
            string rohr_key = data.rohr_obj?.key ?? "";
            // Selecting a tube raises cmb_rohr_SelectionChanged when the selection changes, and
            // that rebuilds cmb_lamelle. So the fin search below sees the fins of the selected
            // tube.
            foreach (var cbi in cmb_rohr.Items)
            {
                var kr = (cbi as ComboBoxItem)?.Tag as to_kernrohr;
                if (kr != null)
                {
                    if (kr.key == rohr_key)
                    {
                        cmb_rohr.SelectedItem = cbi;
                        found_rohr = true;
                        break;
                    }

                }
            }//
            // No tube matched. The placeholder is then labelled with the custom tube's material
            // short name (mat_Cu passed as get_mat's fallback), its diameter and its wall
            // thickness in mm, e.g. "* <name> 9.52x0.35", and it is selected.
            if (!found_rohr)
                // вариант Sonderform
                foreach (var cbi in cmb_rohr.Items)
                {
                    var cb = cbi as ComboBoxItem;
                    if (cb.Tag == null)
                    {
                        var rr = this.custom_rohr;
                        var mat = ts_wt_main.get_mat(rr.mat_key, ts_wt_main.mat_Cu);
                        cb.Content = cmb_rohr.ComboBoxItem_Content("* Sonderform", "* " + mat.short_name + " "
                                                        + rr.adia_display.format_mm("0.##") + "x" + rr.wandst_org.format_mm("0.##"));
                        cmb_rohr.SelectedItem = cbi;
                        break;
                    }
                }//

            // Resets the flag left at true above, before the fin search.
            found = false;
            foreach (var cbi in cmb_lamelle.Items)
            {
                var lam = (cbi as ComboBoxItem)?.Tag as to_lamelle;
                if (lam != null)
                {
                    if (lam.key == lamelle_key)
                    {
                        cmb_lamelle.SelectedItem = cbi;
                        found = true;
                        break;
                    }

                }
            }//
            // No fin matched. The placeholder shows the custom fin's two raster values rounded to
            // whole millimetres, its fin_form and the alignment suffix.
            if (!found)
                // ищем Sonderform
                foreach (var cbi in cmb_lamelle.Items)
                {
                    var cb = cbi as ComboBoxItem;
                    if (cb.Tag == null)
                    {
                        var lam = custom_lamelle;
                        var lam_info = lam.fluchtend ? s_fluchtend : s_versetzt;
                        cb.Content = cmb_lamelle.ComboBoxItem_Content("* Sonderform", "* " + lam.raster_h.format_mm("0") + "x" + lam.raster_t.format_mm("0") + " " + lam.fin_form + ", " + lam_info);
                        cmb_lamelle.SelectedItem = cbi;
                        break;
                    }
                }//

            edt_lam_teil.ValueDim = data.lam_teil;

            // These combo selections fire the handlers that write lam_mat and coating_obj back
            // into geo.
            cmb_lam_mat.select_cmb_tag(data.lam_mat);
            cmb_lam_coating.select_cmb_tag(data.coating_obj);
        }// 

        #endregion

        /// <summary>
        /// Refills the fin list with fins whose rohr_key equals the selected tube's rohr_key. The
        /// experimental rule is the same as for tubes. The custom tube gets only the placeholder.
        /// Index 0 selects the first matching fin, or the placeholder when none match.
        /// </summary>
        private void cmb_rohr_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var cmbx = cmb_lamelle;
            
            cmbx.Items.Clear();

            to_kernrohr rohr = (cmb_rohr.SelectedValue as ComboBoxItem)?.Tag as to_kernrohr;
            if (rohr != null)
            {
                foreach (var lam in ts_wt_main.l_lamelle)
                    if (ts_wt_main.sachbearbeiter.allow_experimental && ts_wt_main.settings.show_experimental || !lam.experimental)
                        if (lam.rohr_key == rohr.rohr_key)
                            add_lam_entry(lam);
            }//
            cmbx.Items.Add(new ComboBoxItem { Content = cmbx.ComboBoxItem_Content("* Sonderform", "??"), });
            cmbx.SelectedIndex = 0;
        }// cmb_rohr_SelectionChanged

        /// <summary>
        /// Runs each time the dropdown closes on the placeholder or on a tube with an empty key.
        /// Only an OK result changes custom_rohr, the shared default and the "rohr_custom" ini
        /// entry.
        /// </summary>
        private void cmb_rohr_DropDownClosed(object sender, EventArgs e)
        {
            var obj = (cmb_rohr.SelectedValue as ComboBoxItem)?.Tag as to_kernrohr;
            if (obj == null || obj.key == "")
            {
                // The editor works on a copy, so a cancel leaves custom_rohr untouched.
                obj = ts_tools.create_object<to_kernrohr>();
                obj.copy_from(custom_rohr);

                if (ts_wpf_tools.edit<frm_rohr, to_kernrohr>(null, ref obj, null) == ModalResult.OK)
                {
                    ts_wt_main.default_custom_rohr = obj;
                    custom_rohr = obj;                    
                    modify_program_ini(null, "rohr_custom", ts_wt_main.default_custom_rohr.as_dict());
                }//
            }//
        }// cmb_rohr_DropDownClosed

        private void cmb_lamelle_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }// cmb_lamelle_SelectionChanged

        /// <summary>
        /// Works like the tube handler, and on OK it also stores the new fin in geo.lamelle_obj.
        /// </summary>
        private void cmb_lamelle_DropDownClosed(object sender, EventArgs e)
        {
            var obj = (cmb_lamelle.SelectedValue as ComboBoxItem)?.Tag as to_lamelle;
            if (obj == null || obj.key == "")
            {
                obj = ts_tools.create_object<to_lamelle>();
                obj.copy_from(custom_lamelle);

                // The title uses the tube held in geo rather than the current combo selection. A
                // null tube shows 0 mm and an empty key.
                string title = "Lamellen, " + (geo.rohr_obj?.adia_display ?? 0 * Dim.mm).format_mm("0.##") + Dim_tools.attach_dim("mm") + " Ø (" + geo.rohr_obj?.rohr_key + ")";
                if (ts_wpf_tools.edit<frm_lamelle, to_lamelle>(null, ref obj, frm => frm.Title = title) == ModalResult.OK)
                {
                    ts_wt_main.default_custom_lamelle = obj;
                    custom_lamelle = obj;
                    geo.lamelle_obj = obj;
                    modify_program_ini(null, "lam_custom", ts_wt_main.default_custom_lamelle.as_dict());
                }//
            }//
        }// cmb_lamelle_DropDownClosed

        private void lam_mat_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Writes the selection straight into geo; with nothing selected, null is stored.
            geo.lam_mat = (cmb_lam_mat.SelectedValue as ComboBoxItem)?.Tag as to_material;
        }// lam_mat_SelectionChanged
        private void lam_coating_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            geo.coating_obj = (cmb_lam_coating.SelectedValue as ComboBoxItem)?.Tag as to_coating;
        }// lam_coating_SelectionChanged

        private void add_rohr_entry(to_kernrohr rr)
        {
            cmb_rohr.Items.Add(new ComboBoxItem { Content = cmb_rohr.ComboBoxItem_Content(rr.name, rr.name), Tag = rr });
        }
        private void add_lam_entry(to_lamelle lam)
        {
            // Fin entries show the name plus the suffix, e.g. "<name>, fl." when fluchtend is
            // true.
            var lam_info = lam.fluchtend ? s_fluchtend : s_versetzt;
            cmb_lamelle.Items.Add(new ComboBoxItem { Content = cmb_lamelle.ComboBoxItem_Content(lam.name + ", " + lam_info, lam.name + ", " + lam_info), Tag = lam });
        }

        /// <summary>
        /// These three handlers only forward to the shared ts_wpf_tools helpers of the same names.
        /// </summary>
        private void cmb2DoubleUpDown_0(object sender, SelectionChangedEventArgs e)
        {
            ts_wpf_tools.cmb2DoubleUpDown_0(sender, e);
        }

        private void cmb2DoubleUpDown_1(object sender, EventArgs e)
        {
            ts_wpf_tools.cmb2DoubleUpDown_1(sender, e);
        }

        private void cmb2DoubleUpDown_2(object sender, KeyEventArgs e)
        {
            ts_wpf_tools.cmb2DoubleUpDown_2(sender, e);
        }
    }// class frm_wrg_geo : WindowEx, ti_transfer_data<to_geo_wt5>
}
