/*
 * A WPF dialog that edits a to_mass record through an embedded sub_wrg schema editor plus frame,
 * depth and count controls. On its first call, set_data picks a schema by the mounting kind and
 * loads it into sub. It then subscribes to sub's change signal and writes the dimension variables;
 * get_data reads them back together with the other controls. The changing flag stops re-entry:
 * set_data raises it while writing variables, and signal_value_changed only acts when it is clear.
 * get_data expects set_data to have run first, because q_einbau is only assigned there.
 */
using ns_tools;
using ns_wpf_ex;
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;

namespace ns_wt20
{
    /// <summary>
    /// Interaktionslogik für frm_mass1.xaml
    /// </summary>
    public partial class frm_mass1 : WindowEx, ti_transfer_data<to_mass>
    {
        /// <summary>
        /// Its schema stays null until set_data finds one by name, so the schema is chosen and
        /// loaded only once per dialog.
        /// </summary>
        private to_wrg_data wrg_data = new to_wrg_data();
        /// <summary>
        /// Embedded editor placed in grd_img; every dimension variable is read from and written to
        /// its variable map.
        /// </summary>
        private sub_wrg sub = new sub_wrg();
        /// <summary>
        /// True while variables are being written, so that change signals raised by those writes
        /// are ignored.
        /// </summary>
        private bool changing = false;

        /// <summary>
        /// Variable names looked up in sub's variable map, and schema names matched against the
        /// name of each entry in l_wrg_schema.
        /// </summary>
        public const string
            var_LG = "LG",
            var_HG = "HG",
            var_LB = "LB",
            var_HB = "HB",
            var_RO = "RO",
            var_RU = "RU",
            var_RL = "RL",
            var_RR = "RR",
            var_abst_abdeck_sam = "abst_abdeck_sam",
            var_abst_sam_rah = "abst_sam_rah",
            schema_Kanaleinbau = "Einbau Kanaleinbau",
            schema_Kammergehäuse = "Einbau Kammergehäuse",
            schema_Geräteeinbau = "Einbau Geräteeinbau",
            schema_Bundkragen = "Einbau Bundkragen";

        /// <summary>
        /// Mounting kind stored by set_data and copied out by get_data; it decides which variables
        /// are read and written.
        /// </summary>
        private tq_einbau q_einbau;

        public frm_mass1()
        {
            InitializeComponent();
            CloseOnEsc = true;
            LocationPersistent = true;

            // Only materials with use_frame are offered; the material object sits in Tag so that
            // get_data and select_cmb_tag work on objects, not on display names.
            foreach (var x in ts_wt_main.l_material)
                if (x.use_frame)
                    cmb_rah_mat.Items.Add(new ComboBoxItem() { Content = x.name, Tag = x });

            // One auto column and rows auto, auto, star; sub is added here but is placed at row 0,
            // column 0 only in set_data.
            ts_wpf_tools.AddCol_Auto(grd_img);
            ts_wpf_tools.AddRow_Auto(grd_img);
            ts_wpf_tools.AddRow_Auto(grd_img);
            ts_wpf_tools.AddRow_Star(grd_img);
            grd_img.Children.Add(sub);
            sub.set_editmode(sub_wrg.tq_wrg_mode.dialog);
        }

        /// <summary>
        /// Handler for sub's change signal, keyed by variable id: it reads every value through
        /// get_data and writes them all back through set_data.
        /// </summary>
        private void signal_value_changed(string id)
        {
            // Skips the call while a write is already running, so set_data's own writes can't call
            // back into this handler.
            if (!changing)
            {
                changing = true;
                try
                {
                    to_mass data = new to_mass();
                    get_data(ref data);
                    // Each known id passes with no extra step; an unknown id breaks into the
                    // debugger and throws.
                    switch (id)
                    {
                        case var_LG:
                            break;
                        case var_LB:
                            break;
                        case var_HG:
                            break;
                        case var_HB:
                            break;
                        case var_RO:
                            break;
                        case var_RU:
                            break;
                        case var_RL:
                            break;
                        case var_RR:
                            break;
                        case var_abst_abdeck_sam:
                            break;
                        case var_abst_sam_rah:
                            break;
                        default:
                            Debugger.Break();
                            throw new Exception("unknown id \"" + id + "\" in signal_value_changed");
                    }

                    // set_data clears changing in its own finally, and this method's finally then
                    // clears it again.
                    set_data(data);
                }
                finally
                {
                    changing = false;
                }
            }
        }

        /// <summary>
        /// Fills the caller's record from the "value" entry of each schema variable and from the
        /// frame, depth and count controls.
        /// </summary>
        public void get_data(ref to_mass data)
        {
            var vars = sub.get_vars_ex();
            // Throws when a name is missing, so optional variables are checked with ContainsKey
            // before this is called.
            Func<string, Dim> getDim = n =>
            {
                if (!vars.ContainsKey(n))
                {
                    Debugger.Break();
                    throw new Exception("Variable " + n + " nicht vorhanden");
                }
                var d = vars[n];
                to_expand_var var = d.d_var["value"];
                return var.get_dim();
            };

            data.q_einbau = q_einbau;

            // Kanaleinbau and Bundkragen read LB and HB into the berippt fields; the other two
            // kinds read LG and HG into gesamt plus the optional distances. Fields of the branch
            // not taken keep whatever the caller passed in.
            switch (data.q_einbau)
            {
                case tq_einbau.Kanaleinbau:
                    data.länge.berippt = getDim(var_LB);
                    data.höhe.berippt = getDim(var_HB);
                    break;
                case tq_einbau.Bundkragen:
                    data.länge.berippt = getDim(var_LB);
                    data.höhe.berippt = getDim(var_HB);
                    break;
                case tq_einbau.Kammergehäuse:
                case tq_einbau.Geräteeinbau:
                    if (vars.ContainsKey(var_abst_abdeck_sam))
                        data.abst_abdeck = getDim(var_abst_abdeck_sam);
                    if (vars.ContainsKey(var_abst_sam_rah))
                        data.abst_sam = getDim(var_abst_sam_rah);
                    data.länge.gesamt = getDim(var_LG);
                    data.höhe.gesamt = getDim(var_HG);
                    break;
                default:
                    throw new Exception("data.q_einbau in set_data");
            }
            // The four R variables are read for every mounting kind.
            data.höhe.r1 = getDim(var_RO);
            data.höhe.r2 = getDim(var_RU);
            data.länge.r1 = getDim(var_RL);
            data.länge.r2 = getDim(var_RR);

            data.rah_staerke = edt_rah_staerke.ValueDim;
            // One checkbox and one edit feed all four sides, so the four doubled flags and widths
            // always match.
            data.is_rah_doppelt_l = chk_rah_doppelt.IsChecked == true;
            data.is_rah_doppelt_r = chk_rah_doppelt.IsChecked == true;
            data.is_rah_doppelt_o = chk_rah_doppelt.IsChecked == true;
            data.is_rah_doppelt_u = chk_rah_doppelt.IsChecked == true;
            data.rah_doppelt_l = edt_rah_doppelt.ValueDim;
            data.rah_doppelt_r = edt_rah_doppelt.ValueDim;
            data.rah_doppelt_o = edt_rah_doppelt.ValueDim;
            data.rah_doppelt_u = edt_rah_doppelt.ValueDim;
            // Falls back to mat_FeZn when nothing is selected or the Tag is not a to_material.
            data.rah_mat = (cmb_rah_mat.SelectedItem as ComboBoxItem)?.Tag as ns_mat_classes.to_material ?? ts_wt_main.mat_FeZn;
            data.bautiefe_fix = chk_bautiefe_fix.IsChecked == true;
            data.bautiefe_vorgabe = edt_bautiefe.ValueDim;
            // Both counts are taken from ValueScaled and turned into integers with round_i.
            data.abdeckblech_count = edt_abdeckblech_count.ValueScaled.round_i();
            data.mittenvst_fix = chk_mittenvst_fix.IsChecked == true;
            data.mittenvst_count = edt_mittenvst_count.ValueScaled.round_i();
        }

        /// <summary>
        /// Loads the schema on the first call. If no schema has the matching name, it shows a
        /// message and returns without writing anything, leaving the schema null so that the next
        /// call tries again.
        /// </summary>
        public void set_data(to_mass data)
        {
            if (wrg_data.schema == null)
            {
                string schema_name;
                switch (data.q_einbau)
                {
                    case tq_einbau.Kanaleinbau:
                        schema_name = schema_Kanaleinbau;
                        break;
                    case tq_einbau.Kammergehäuse:
                        schema_name = schema_Kammergehäuse;
                        break;
                    case tq_einbau.Geräteeinbau:
                        schema_name = schema_Geräteeinbau;
                        break;
                    case tq_einbau.Bundkragen:
                        schema_name = schema_Bundkragen;
                        break;
                    default:
                        throw new Exception("data.q_einbau in set_data");
                }

                var wrgSchema = ts_wt_main.l_wrg_schema.Find(x => x.name == schema_name);
                if (wrgSchema == null)
                {
                    ts_ui_tools.msg_box("Schema '" + schema_name + "' nicht gefunden");
                    return;
                }

                wrg_data.schema = wrgSchema;

                sub.set_data(wrg_data);
                // Removing the handler before adding it keeps a single subscription if this block
                // ever runs again.
                sub.f_signal_value_changed -= signal_value_changed;
                sub.f_signal_value_changed += signal_value_changed;
                Grid.SetColumn(sub, 0);
                Grid.SetRow(sub, 0);
            }

            // Fetched after the schema load above, so the map holds that schema's variables.
            var vars = sub.get_vars_ex();
            Action<string, Dim> setDim = (n, res) =>
            {
                if (!vars.ContainsKey(n))
                {
                    Debugger.Break();
                    throw new Exception("Variable " + n + " nicht vorhanden");
                }
                var d = vars[n];
                to_expand_var var = d.d_var["value"];
                var.set_dim(res);
            };

            // Raised so that change signals from set_dim are ignored by signal_value_changed while
            // the writes run.
            changing = true;
            try
            {
                q_einbau = data.q_einbau;
                // Mirrors the branches in get_data, so a value written here is read back from the
                // same variable.
                switch (data.q_einbau)
                {
                    case tq_einbau.Kanaleinbau:
                    case tq_einbau.Bundkragen:
                        setDim(var_LB, data.länge.berippt);
                        setDim(var_HB, data.höhe.berippt);
                        break;
                    case tq_einbau.Kammergehäuse:
                    case tq_einbau.Geräteeinbau:
                        if (vars.ContainsKey(var_abst_abdeck_sam))
                            setDim(var_abst_abdeck_sam, data.abst_abdeck);
                        if (vars.ContainsKey(var_abst_sam_rah))
                            setDim(var_abst_sam_rah, data.abst_sam);
                        setDim(var_LG, data.länge.gesamt);
                        setDim(var_HG, data.höhe.gesamt);
                        break;
                    default:
                        throw new Exception("data.q_einbau in set_data");
                }
                setDim(var_RO, data.höhe.r1);
                setDim(var_RU, data.höhe.r2);
                setDim(var_RL, data.länge.r1);
                setDim(var_RR, data.länge.r2);
            }
            finally
            {
                // Cleared before the controls below are set; those controls are not schema
                // variables.
                changing = false;
            }

            edt_rah_staerke.ValueDim = data.rah_staerke;
            // Only the left-side flag and width are shown, because get_data copies this one
            // checkbox and edit to all four sides.
            chk_rah_doppelt.IsChecked = data.is_rah_doppelt_l;
            edt_rah_doppelt.ValueDim = data.rah_doppelt_l;
            cmb_rah_mat.select_cmb_tag(data.rah_mat);
            chk_bautiefe_fix.IsChecked = data.bautiefe_fix;
            edt_bautiefe.ValueDim = data.bautiefe_vorgabe;
            // The counts are written through ValueDim, while get_data reads them through
            // ValueScaled.
            edt_abdeckblech_count.ValueDim = data.abdeckblech_count;
            chk_mittenvst_fix.IsChecked = data.mittenvst_fix;
            edt_mittenvst_count.ValueDim = data.mittenvst_count;
        }
    }
}
