/*
 * Nested element types of sub_wrg: to_element_ copies an element's name, id, content schema,
 * layout of its hosting grid, colours, font settings and registered variables to and from a
 * string-keyed dictionary, and builds context-menu entries that insert variable references into
 * text editors. Variables come from get_vars and are filtered by expansion level, so
 * as_dict/extract_dict carry schema-level values while as_dict_data/extract_dict_data carry only
 * wrg-level values. Subclasses register their variables in add_vars, build their WPF control in
 * create_control1, and fill and read back an edit form through setup_edit followed by
 * retrieve_edit. Grid-dependent values are applied in extract_dict only once grd exists, so the
 * control should be created first.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using ns_clarion;
using ns_tools;
using ns_wpf_ex;
using Xceed.Wpf.Toolkit;

namespace ns_wt20
{
    public partial class sub_wrg : UserControl, ti_transfer_data<to_wrg_schema>, ti_transfer_data<to_wrg_data>, ti_subcontrol, ti_radio_scope, ti_position
    {

        public partial class to_element_ : ti_ini_dict
        {
            /// <summary>
            /// Read under en_scale only when a grid exists (then set_scale is called), but as_dict
            /// writes it unconditionally.
            /// </summary>
            public double scale = 1; // das ist der aktuell gültige Skalierungsfaktor für Schriften
            public Brush font_color = Brushes.Black;
            public int font_weight = 400;
            public string s_hide = "";
            /// <summary>
            /// Registered as a variable and shown as a checkbox only by to_element_wrg_ subclasses
            /// whose has_run_edit is true.
            /// </summary>
            public bool inhibit_run_edit = false;

            /// <summary>
            /// Default control: a left-aligned, vertically centred TextBlock placed in grd, so grd
            /// must already exist; extract_dict may later override its alignment and margins.
            /// </summary>
            public virtual void create_control1() {
                TextBlock txt = new TextBlock();
                txt.HorizontalAlignment = HorizontalAlignment.Left;
                txt.VerticalAlignment = VerticalAlignment.Center;
                grd.Children.Add(txt);
                this.control = txt;
            }

            /// <summary>
            /// Only variables whose level equals the requested level are touched, and only when
            /// both getter and setter exist; a key missing from d leaves the variable unchanged.
            /// </summary>
            public void extract_dict_var(Dictionary<string, object> d, tq_expand_level level) {
                to_expand_dict ed = get_vars();
                foreach (var v1 in ed.d_var) { // erst alle sonstigen Variablen extrahieren, dann erst mit Dimensionen arbeiten.
                    to_expand_var expand_var = v1.Value;
                    if (expand_var.level == level) {
                        if (expand_var.get_dim == null) {
                            if (expand_var.get_string != null && expand_var.set_string != null) {
                                string s_value = "";
                                if (ts_tools.try_get_dict(d, v1.Key, ref s_value)) {
                                    expand_var.set_string(s_value);
                                }
                            }
                        }
                    }
                }
                // The variable table is fetched again after the string pass so that registrations
                // which pass a field such as a unit string to add_dim see the values just set.
                ed = get_vars();
                foreach (var v1 in ed.d_var) {
                    to_expand_var expand_var = v1.Value;
                    if (expand_var.level == level) {
                        if (expand_var.get_dim == null) { } else {
                            if (expand_var.get_dim != null && expand_var.set_dim != null) {
                                double v_value = 0.0;
                                if (ts_tools.try_get_dict(d, v1.Key, ref v_value)) {
                                    // The dictionary holds a plain number in the variable's unit;
                                    // redim turns it back into a Dim, the inverse of the undim
                                    // used in implant_dict_var.
                                    expand_var.set_dim(Dim_tools.redim(v_value, expand_var.dim));
                                }
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// Counterpart of extract_dict_var in a single pass: strings are written via
            /// get_string("", ""), dimensioned values as plain numbers via undim, and existing keys
            /// in d are overwritten.
            /// </summary>
            public void implant_dict_var(Dictionary<string, object> d, tq_expand_level level) {
                to_expand_dict ed = get_vars();
                foreach (var v1 in ed.d_var) {
                    to_expand_var expand_var = v1.Value;
                    if (expand_var.level == level) {
                        if (expand_var.get_dim == null) {
                            if (expand_var.get_string != null && expand_var.set_string != null) {
                                string s_value = expand_var.get_string("", "");
                                ts_tools.set_dict(d, v1.Key, s_value);
                            }
                        } else {
                            if (expand_var.get_dim != null && expand_var.set_dim != null) {
                                Dim v_value = expand_var.get_dim();
                                ts_tools.set_dict(d, v1.Key, Dim_tools.undim(v_value, expand_var.dim));
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// Each key is optional; a missing name, id or schema leaves the current field value in
            /// place.
            /// </summary>
            public void extract_dict(Dictionary<string, object> d) {
                string s = "";
                if (ts_tools.try_get_dict(d, en_name, ref s)) this.name = s;
                this.id = this.id;
                if (ts_tools.try_get_dict(d, en_id, ref s)) this.id = s;
                ts_tools.try_get_dict(d, en_content_schema, ref this.content_schema); // wenn undefiniert, bleibt es undefiniert.
                extract_dict_var(d, tq_expand_level.schema);
                // Without a grid, scale, layout, colours and font weight are not read at all, even
                // if present in d.
                if (grd != null) {
                    if (ts_tools.try_get_dict(d, en_scale, ref this.scale)) set_scale();
                    double x = 0; double y = 0; double w = 0; double h = 0;
                    // Missing position or size keys stay 0, so a dictionary without "w" and "h"
                    // leaves the grid with zero width and height.
                    ts_tools.try_get_dict(d, "x", ref x);
                    ts_tools.try_get_dict(d, "y", ref y);
                    ts_tools.try_get_dict(d, "w", ref w);
                    ts_tools.try_get_dict(d, "h", ref h);
                    grd.Margin = new Thickness(x, y, 0.0, 0.0);
                    grd.Width = w;
                    grd.Height = h;
                    if (control != null) {
                        // Center is only the initial value for the lookup; the control's alignment
                        // is changed only when the key exists.
                        int int_ha = (int)HorizontalAlignment.Center;
                        if (ts_tools.try_get_dict(d, en_halign, ref int_ha)) control.HorizontalAlignment = (HorizontalAlignment)int_ha;
                        int int_va = (int)VerticalAlignment.Center;
                        if (ts_tools.try_get_dict(d, en_valign, ref int_va)) control.VerticalAlignment = (VerticalAlignment)int_va;
                        // Missing margin keys fall back to 0 rather than keeping the control's
                        // current margin.
                        double ml = 0.0; double mr = 0.0; double mt = 0.0; double mb = 0.0;
                        ts_tools.try_get_dict(d, en_margin_l, ref ml);
                        ts_tools.try_get_dict(d, en_margin_r, ref mr);
                        ts_tools.try_get_dict(d, en_margin_t, ref mt);
                        ts_tools.try_get_dict(d, en_margin_b, ref mb);
                        control.Margin = new Thickness(ml, mt, mr, mb); // margins in order Left Top Right Bottom
                    };
                    uint u = 0;
                    // The presence of en_frame alone switches frame lines on in that colour;
                    // without it the lines are turned off, which as_dict mirrors by omitting the
                    // key.
                    if (ts_tools.try_get_dict(d, en_frame, ref u)) {
                        grd.GridLinesVisibility = GridEx.GridLinesVisibilityEnum.Horizontal | GridEx.GridLinesVisibilityEnum.Vertical;
                        grd.GridLineBrush = to_wrg_display.uint2brush(u);
                    } else grd.GridLinesVisibility = GridEx.GridLinesVisibilityEnum.None;
                    // A missing background key resets the grid to transparent instead of keeping
                    // the previous brush.
                    if (ts_tools.try_get_dict(d, en_back, ref u)) grd.Background = to_wrg_display.uint2brush(u);
                    else grd.Background = new SolidColorBrush(Colors.Transparent);
                    if (ts_tools.try_get_dict(d, en_font_color, ref u)) {
                        this.font_color = to_wrg_display.uint2brush(u);
                        set_font_color();
                    }
                    // set_font_color is called for a weight change as well as for a colour change.
                    if (ts_tools.try_get_dict(d, en_font_weight, ref this.font_weight)) set_font_color();
                }
            }

            /// <summary>
            /// Writes the same keys extract_dict reads; a blank content_schema is left out so that
            /// reading it back keeps the field undefined.
            /// </summary>
            public Dictionary<string, object> as_dict() {
                Dictionary<string, object> res = new Dictionary<string, object>();
                ts_tools.set_dict(res, en_name, this.name);
                ts_tools.set_dict(res, en_id, this.id);
                if (!ts_tools.IsNullOrWhiteSpace(this.content_schema)) ts_tools.set_dict(res, en_content_schema, this.content_schema);
                implant_dict_var(res, tq_expand_level.schema);

                if (this.grd != null) {
                    ts_tools.set_dict(res, "x", grd.Margin.Left);
                    ts_tools.set_dict(res, "y", grd.Margin.Top);
                    ts_tools.set_dict(res, "w", grd.Width);
                    ts_tools.set_dict(res, "h", grd.Height);
                    if (control != null) {
                        ts_tools.set_dict(res, en_halign, (int)control.HorizontalAlignment);
                        ts_tools.set_dict(res, en_valign, (int)control.VerticalAlignment);
                        ts_tools.set_dict(res, en_margin_l, control.Margin.Left);
                        ts_tools.set_dict(res, en_margin_r, control.Margin.Right);
                        ts_tools.set_dict(res, en_margin_t, control.Margin.Top);
                        ts_tools.set_dict(res, en_margin_b, control.Margin.Bottom);
                    }

                    if (grd.GridLinesVisibility != GridEx.GridLinesVisibilityEnum.None) ts_tools.set_dict(res, en_frame, to_wrg_display.brush2uint(grd.GridLineBrush));
                    // A null background is not written, whereas a transparent brush is written
                    // through brush2uint.
                    if (grd.Background != null) ts_tools.set_dict(res, en_back, to_wrg_display.brush2uint(grd.Background));
                }
                // Scale and font settings are written even without a grid, although extract_dict
                // reads them back only when a grid exists.
                ts_tools.set_dict(res, en_scale, this.scale);
                ts_tools.set_dict(res, en_font_color, to_wrg_display.brush2uint(this.font_color));
                ts_tools.set_dict(res, en_font_weight, this.font_weight);

                return res;
            }

            public virtual void extract_dict_data(Dictionary<string, object> d){ // Liest nur die in Drucksache löschbar zu machenden Daten.
                extract_dict_var(d, tq_expand_level.wrg);
            }

            public virtual Dictionary<string, object> as_dict_data() { // gibt nur die in Drucksache löschbar zu machenden Daten.
                Dictionary<string, object> res = new Dictionary<string, object>();
                implant_dict_var(res, tq_expand_level.wrg);
                return res;
            }

            /// <summary>
            /// Label is the one-based position in head followed by the id; an element at index 2
            /// with id "t1" yields the formatted 3, then ": t1".
            /// </summary>
            public string element_name() {
                return ts_tools.format(this.head.index(this) + 1) + ": " + this.id;
            }


            public string element_select_name() {
                return this.id;
            }

            /// <summary>
            /// The submenu appears only if the element has variables; entries are sorted by key and
            /// each inserts "%key%", or "%key[format,dim]%" when format and dim together are
            /// non-empty, so format "F2" with dim "" gives "%value[F2,]%".
            /// </summary>
            public void supply_menu_schema(ti_textbox i_text, ItemsControl ctx) {
                to_expand_dict ed = get_vars();
                if (!ts_tools.IsNullOrEmpty(ed.d_var)) {
                    MenuItemEx mnex = new MenuItemEx();
                    mnex.Header = "Lokale Variable einfügen";
                    ctx.Items.Add(mnex);
                    foreach (var v1 in ts_tools.as_sorted_list(ed.d_var, (a, b) => string.Compare(a.Key, b.Key))) {
                        MenuItem mni = new MenuItem();
                        mni.Header = ts_wpf_tools.no_hotkeys(v1.Value.description + " (" + v1.Key + ")");
                        mni.Tag = new to_text_op() { i_textbox = i_text, str = "%" + v1.Key + (v1.Value.format + v1.Value.dim == "" ? "" : "[" + v1.Value.format + "," + v1.Value.dim + "]") + "%" };
                        mni.Click += to_text_op.mnue_ins_text;
                        mnex.Items.Add(mni);
                    }
                }
            }

            /// <summary>
            /// Lists only dimensioned variables and inserts the function form "%key()", without a
            /// closing percent sign.
            /// </summary>
            public void supply_menu_var_fn(ti_textbox i_text, ItemsControl ctx) {
                to_expand_dict ed = get_vars();
                if (!ts_tools.IsNullOrEmpty(ed.d_var)) {
                    MenuItemEx mnex = new MenuItemEx();
                    mnex.Header = "Variablenzugriff einfügen (Funktion)";
                    ctx.Items.Add(mnex);
                    foreach (var v1 in ts_tools.as_sorted_list(ed.d_var, (a, b) => string.Compare(a.Key, b.Key))) {
                        if (v1.Value.get_dim != null) {
                            MenuItem mni = new MenuItem();
                            mni.Header = ts_wpf_tools.no_hotkeys(v1.Value.description + " (" + v1.Key + ")");
                            mni.Tag = new to_text_op() { i_textbox = i_text, str = "%" + v1.Key + "()" };
                            mni.Click += to_text_op.mnue_ins_text;
                            mnex.Items.Add(mni);
                        }
                    }
                }
            }

            /// <summary>
            /// Same filter as supply_menu_var_fn, but inserts the bare key with no percent signs or
            /// parentheses.
            /// </summary>
            public void supply_menu_var(ti_textbox i_text, ItemsControl ctx) {
                to_expand_dict ed = get_vars();
                if (!ts_tools.IsNullOrEmpty(ed.d_var)) {
                    MenuItemEx mnex = new MenuItemEx();
                    mnex.Header = "Variablenzugriff einfügen (Name)";
                    ctx.Items.Add(mnex);
                    foreach (var v1 in ts_tools.as_sorted_list(ed.d_var, (a, b) => string.Compare(a.Key, b.Key))) {
                        if (v1.Value.get_dim != null) {
                            MenuItem mni = new MenuItem();
                            mni.Header = ts_wpf_tools.no_hotkeys(v1.Value.description + " (" + v1.Key + ")");
                            mni.Tag = new to_text_op() { i_textbox = i_text, str = "" + v1.Key + "" };
                            mni.Click += to_text_op.mnue_ins_text;
                            mnex.Items.Add(mni);
                        }
                    }
                }
            }

            /// <summary>
            /// A caller-supplied tool tip is placed on its own line before the fixed hint; each
            /// call adds another menu handler from head.frm to the editor.
            /// </summary>
            public void supply_var_fn(MultilineEdit edt, string tool_tip = null) {
                edt.ToolTip = (tool_tip == null ? "" : tool_tip + "\r\n") + "Bezug zu WRG-Variablen in der Form %var_id() oder %element_id.var_id().";
                edt.f_supply_menu += head.frm.supply_menu_var_fn;
            }

            /// <summary>
            /// The base element has no value text; subclasses override this to format their value.
            /// </summary>
            public override string ToString() {
                return "";
            }
        }

        /// <summary>
        /// Main element: draws nothing and exposes nr_steps_calculated from head.frm at level none
        /// without a setter, so neither dictionary round trip reads or writes it.
        /// </summary>
        public class to_element_main : to_element_ {

            public override void display2() { }

            public override void display_content() { }

            public override void add_vars(to_expand_dict d) {
                base.add_vars(d);
                d.add_dim(tq_expand_level.none, "Wert", "nr_steps_calculated", () => head.frm.nr_steps_calculated, null, "", null);
            }
        }

        /// <summary>
        /// Numeric input with a unit label; its width, unit, format and value are schema-level
        /// variables and therefore travel with as_dict.
        /// </summary>
        public class to_element_edit_dim : to_element_ {
            public string s_dim = "";
            public string format = "";
            public Dim value;
            public double edit_width = 70;

            public override string name_def { get => "edit_dim"; }

            public override bool persistent => true;

            private TextBoxEx edt_s_dim;
            private TextBoxEx edt_format;
            private DimUpDown edt_edit_width;


            public override void add_vars(to_expand_dict d) {
                base.add_vars(d);
                // The width is stored as a plain number; dim2r strips any unit from the incoming
                // value.
                d.add_dim(tq_expand_level.schema, "Breite der Zahleneingabe", "edit_width", () => this.edit_width, "", "", (x) => this.edit_width = Dim_tools.dim2r(x));
                // The unit and format passed here are the field values at registration time.
                d.add_dim(tq_expand_level.schema, "Wert", "value", () => this.value, this.s_dim, format, (x) => this.value = x);
                d.add_string(tq_expand_level.schema, "Dimension", "dim", () => s_dim, (x) => s_dim = x);
                d.add_string(tq_expand_level.schema, "Zahlenformat", "format", () => format, (x) => format = x);
            }

            public override string ToString() {
                // A null value, unit or format gives "(leer)" instead of a formatted number.
                if (value == null || s_dim == null || format == null) return "(leer)";
                else return Dim_tools.xformat_dim(value, s_dim, format);
            }

            public override void set_text(string s) {
            }

            /// <summary>
            /// Relies on create_control1 having made control a DimUpDown.
            /// </summary>
            public override void set_font_color() {
                (control as DimUpDown).Foreground = font_color;
            }

            /// <summary>
            /// Three columns: auto width for the number editor, a fixed column and a star column
            /// that holds the unit label; the 150 by 20 default size is replaced by extract_dict
            /// when a grid size is read.
            /// </summary>
            public override void create_control1() {
                grd.GridLinesVisibility = GridEx.GridLinesVisibilityEnum.None;
                grd.Background = null;
                grd.Height = 20;
                grd.Width = 150;
                ts_wpf_tools.AddCol_Auto(grd);
                ts_wpf_tools.AddCol(grd, 1);
                ts_wpf_tools.AddCol_Star(grd);
                DimUpDown edt = new DimUpDown();
                grd.Children.Add(edt);
                this.control = edt;
                // Must follow the assignment of control, because set_edt_props reads its settings
                // through control.
                set_edt_props();
                DimensionLabel lab = new DimensionLabel();
                lab.Target = edt;
                Grid.SetColumn(lab, 2);
                grd.Children.Add(lab);
            }

            /// <summary>
            /// Input is blocked only while the wrg is in simulate mode.
            /// </summary>
            public override void display2() {
                (control as DimUpDown).IsEnabled = head.editmode != tq_wrg_mode.simulate;
            }

            /// <summary>
            /// Null unit or format strings are passed to the editor as empty strings.
            /// </summary>
            private void set_edt_props() {
                DimUpDown edt = control as DimUpDown;
                if (edt != null) {
                    edt.Width = edit_width;
                    edt.Dimension = s_dim ?? "";
                    edt.FormatString = format ?? "";
                }
            }

            /// <summary>
            /// The created editors are kept in fields so that retrieve_edit can read them from the
            /// same element afterwards.
            /// </summary>
            public override void setup_edit(frm_edit frm) {
                base.setup_edit(frm);
                edt_edit_width = frm.add_dim("Breite der Zahleneingabe", "");
                edt_edit_width.ValueScaled = this.edit_width;
                edt_s_dim = frm.add_edt("Dimension"); edt_s_dim.Text = s_dim;
                edt_format = frm.add_edt("Zahlenformat"); edt_format.Text = format;
            }

            /// <summary>
            /// src is the element whose setup_edit filled the form; it must be a
            /// to_element_edit_dim, and its editor references are cleared after reading.
            /// </summary>
            public override void retrieve_edit(frm_edit frm, to_element_ src) {
                to_element_edit_dim src1 = src as to_element_edit_dim;
                base.retrieve_edit(frm, src1);
                this.edit_width = src1.edt_edit_width.ValueScaled; src1.edt_edit_width = null;
                this.s_dim = src1.edt_s_dim.Text; src1.edt_s_dim = null;
                this.format = src1.edt_format.Text; src1.edt_format = null;
            }
        }

        public class to_element_function : to_element_ {
            public override bool persistent => true;
        }

        /// <summary>
        /// Base for persistent wrg elements: adds a content schema editor, a hide-in-print flag
        /// and, when has_run_edit is true, a flag that inhibits editing during simulation.
        /// </summary>
        public abstract class to_element_wrg_ : to_element_ {
            public override bool persistent => true;

            public MultilineEdit edt_schema;
            public CheckBoxEx chk_hide_in_print;
            public CheckBoxEx chk_inhibit_run_edit;

            public override void add_vars(to_expand_dict d) {
                base.add_vars(d);
                // Booleans are exposed as 1.0 or 0.0; any non-zero value read back counts as true.
                d.add_dim(tq_expand_level.schema, "Im Ausdruck verbergen", "hide_in_print", () => hide_in_print ? 1.0 : 0.0, "", "", (x) => hide_in_print = x != 0.0);
                if (has_run_edit) d.add_dim(tq_expand_level.schema, "Bearbeitung bei Simulation unterdrücken", "inhibit_run_edit", () => inhibit_run_edit ? 1.0 : 0.0, "", "", (x) => inhibit_run_edit = x != 0.0);
            }


            public override void setup_edit(frm_edit frm) {
                base.setup_edit(frm);
                edt_schema = frm.add_xedt("Anzeigeschema"); edt_schema.ToolTip = "Ein Anzeigeschema. Bezug zu WRG-Variablen in der Form %var_id% oder %element_id.var_id%";
                edt_schema.Text = content_schema;
                // Two menu suppliers are attached: the element's own local variables first, then
                // those offered by head.frm.
                edt_schema.f_supply_menu += supply_menu_schema;
                edt_schema.f_supply_menu += head.frm.supply_menu_schema;
                chk_hide_in_print = frm.add_chk("Im Ausdruck verbergen"); chk_hide_in_print.IsChecked = hide_in_print;
                if (has_run_edit) { chk_inhibit_run_edit = frm.add_chk("Bearbeitung bei Simulation unterdrücken"); chk_inhibit_run_edit.IsChecked = inhibit_run_edit; }
            }

            /// <summary>
            /// An unset checkbox state reads as false; inhibit_run_edit is read only when
            /// has_run_edit is true, matching setup_edit, which creates that checkbox only then.
            /// </summary>
            public override void retrieve_edit(frm_edit frm, to_element_ src) {
                to_element_wrg_ src1 = src as to_element_wrg_;
                base.retrieve_edit(frm, src1);
                this.content_schema = src1.edt_schema.Text;
                this.hide_in_print = src1.chk_hide_in_print.IsChecked.GetValueOrDefault();
                if (has_run_edit) this.inhibit_run_edit = src1.chk_inhibit_run_edit.IsChecked.GetValueOrDefault();

                src1.chk_inhibit_run_edit = null;
                src1.edt_schema = null;
                src1.chk_hide_in_print = null;
                src1.chk_inhibit_run_edit = null;
            }
        }

        public partial class to_element_edit_dim1 : to_element_wrg_ {
            /// <summary>
            /// The number is kept without a unit; the value property rebuilds the Dim from s_dim on
            /// each read.
            /// </summary>
            public double value_nodim;
            public string s_dim;
            public string format;

            public override string name_def { get => "edit_dim1"; }

            private TextBoxEx edt_n_value;
            private TextBoxEx edt_s_dim;
            private TextBoxEx edt_format;

            public Dim value { get => Dim_tools.redim(value_nodim, s_dim); }

            public override void create_control1() {
                base.create_control1();
            }

            public override bool has_run_edit => true;

            /// <summary>
            /// Opens a modal editor for a single value labelled n_value, using s_dim without a
            /// leading "-", and places it at the element's top-left screen point once loaded; only
            /// OK stores the value, converted back to a plain number in s_dim.
            /// </summary>
            public override void edit_input() {
                frm_edit frm = new frm_edit();
                DimUpDown edt_value = frm.add_dim(this.n_value, ts_tools.strip_start(this.s_dim, "-"));
                edt_value.ValueDim = Dim_tools.redim(this.value_nodim, this.s_dim);
                frm.Loaded += (s,e)=> {
                    Point pt = this.grd.PointToScreen(ts_wpf_tools.point0);
                    frm.Left = pt.X;
                    frm.Top = pt.Y;
                };
                if (frm.ShowModal() == ModalResult.OK) this.value_nodim = Dim_tools.undim(edt_value.ValueDim, this.s_dim);
            }

            public override void add_vars(to_expand_dict d) {
                base.add_vars(d);
                // value is read-only at level betrp and formatted with "G15"; changes go through
                // value_nodim, whose setter strips the unit.
                d.add_dim(tq_expand_level.betrp, "Wert", "value", () => value, s_dim, "G15", null);
                d.add_dim(tq_expand_level.betrp, "Wert (undimensioniert)", "value_nodim", () => value_nodim, "", "", (x) => value_nodim = Dim_tools.dim2r(x));
                d.add_string(tq_expand_level.schema, "Wertbezeichnung", "n_value", () => n_value, (x) => n_value = x);
                d.add_string(tq_expand_level.schema, "Dimension", "dim", () => s_dim, (x) => s_dim = x);
                d.add_string(tq_expand_level.schema, "Format", "format", () => format, (x) => format = x);
            }

            /// <summary>
            /// A null unit or format gives "(leer)"; otherwise the value is formatted in s_dim with
            /// format.
            /// </summary>
            public override string ToString() {
                if (s_dim == null || format == null) return "(leer)";
                else return Dim_tools.xformat_dim(value, s_dim, format);
            }
        }
    }
}
