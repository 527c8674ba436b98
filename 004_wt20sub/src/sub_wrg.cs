/*
 * Hosts a WPF drawing of schema elements and also supplies static helpers for temperature mixing,
 * air humidification and value dictionaries. The static constructor fills a registry that maps
 * class ids to element factories, and the instance constructor puts a head object and a "main"
 * element into l_element. insert_element then adds each further element to that list and to the
 * grd_obj grid. set_editmode rebuilds the menu and button bar for design or simulate mode, and
 * mnue_move_all_Click shifts and scales every element and the SVG background. Befeuchten keeps its
 * results in a small static LRU cache and locks that cache for the whole computation, so
 * concurrent callers are serialized.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using fastJSON;

using ns_tools;
using ns_wpf_ex;
using ns_mat_classes;
using ns_clarion;

namespace ns_wt20
{
    public partial class sub_wrg : UserControl, ti_transfer_data<to_wrg_schema>, ti_transfer_data<to_wrg_data>,
        ti_subcontrol, ti_radio_scope, ti_position
    {
        /// <summary>
        /// Static, so every sub_wrg instance shares it. It is created on the first Befeuchten call
        /// with room for 5 entries and compares keys with to_Befeuchten_par.comparer.
        /// </summary>
        public static ns_tools.to_lru_cache<to_Befeuchten_par, to_xluft> Befeuchten_cache;
        public Xceed.Wpf.AvalonDock.Layout.LayoutAnchorable layout;
        public to_el_head head;

        /// <summary>
        /// Schema object that schema_dirty serializes and whose svg_scale mnue_move_all_Click
        /// updates when the drawing is scaled.
        /// </summary>
        private ns_clarion.to_wrg_schema schema_bak;
        private SVGImage.SVG.SVGImage img;

        /// <summary>
        /// Public string keys; each value equals its constant name without the en_ prefix.
        /// </summary>
        public const string en_kind = "kind";
        public const string en_content = "content";
        public const string en_src_med_spec = "src_med_spec";
        public const string en_src_luft = "src_luft";
        public const string en_src_med = "src_med";
        public const string en_src_luft_masstrom = "src_luft_masstrom";
        public const string en_src_med_masstrom = "src_med_masstrom";
        public const string en_extra = "extra";
        public const string en_wt_idx = "wt_idx";

        internal Grid grd_menu;
        internal Grid grd_content;
        internal GridEx grd_img;
        internal GridEx grd_obj;
        internal GridEx grd_deco;
        internal StackPanelEx pnl_btn;

        /// <summary>
        /// Estimates the temperature after mixing T1 with share 1-prop and T2 with share prop.
        /// Without a medium it returns the plain weighted mean. With a medium it repeatedly
        /// reweights each side by its mean heat capacity over the range between that side's
        /// temperature and the current estimate.
        /// </summary>
        public static ns_tools.Dim mix_media(ns_tools.Dim T1, ns_tools.Dim T2, double prop,
            to_medium med = null, double konz = 0)
        {
            // First estimate: with prop 0.25, T1 gets weight 0.75 and T2 gets weight 0.25.
            Dim Tauf = ts_tools.proportional_add(T1, T2, (Dim)(1 - prop), (Dim)prop);
            // Refinement is skipped when prop is within 1E-6 of 0 or 1, or when T1 equals T2. In
            // those cases the estimate coincides with an end temperature, and the divisions below
            // by (T1 - Tauf) or (T2 - Tauf) would be by zero.
            if (med != null && ts_tools.abs(prop) > 1E-6 && ts_tools.abs(1 - prop) > 1E-6 && !(T1 >= T2 && T1 <= T2))
            {
                // A fixed count of five passes, with no convergence test.
                for (int i = 0; i < 5; i++)
                {
                    // Integral of the medium's heat capacity at concentration konz from Tauf to
                    // T1, divided by the span, which gives the mean heat capacity on the T1 side.
                    // The next line does the same for the T2 side.
                    Dim cp1 = ts_tools.integrate(t => med.f_wkap_fl(t, (Dim)konz), Tauf, T1, 3) / (T1 - Tauf);
                    Dim cp2 = ts_tools.integrate(t => med.f_wkap_fl(t, (Dim)konz), Tauf, T2, 3) / (T2 - Tauf);
                    Tauf = ts_tools.proportional_add(T1, T2, (1 - prop) * cp1, prop * cp2);
                }
            }
            return Tauf;
        }

        /// <summary>
        /// Computes the air state after water at Temp_Wasser is added. Befeuchtungsgrad is the
        /// fraction of the way from the current absolute humidity to the saturation humidity found
        /// by a bisection search. Identical requests are answered from Befeuchten_cache.
        /// </summary>
        public static to_xluft Befeuchten(to_xluft src, 
            double Befeuchtungsgrad, Dim Temp_Wasser)
        {
            // Created lazily on the first call. The lock below then guards both the lookup and the
            // insert.
            if (Befeuchten_cache == null)
                Befeuchten_cache = new to_lru_cache<to_Befeuchten_par, to_xluft>(5,
                    to_Befeuchten_par.comparer);
            lock (Befeuchten_cache)
            {
                // The key holds a clone of src, so a caller that later changes its own air object
                // does not alter the stored key.
                to_Befeuchten_par par = new to_Befeuchten_par()
                {
                    src = src.clone(),
                    Befeuchtungsgrad = Befeuchtungsgrad,
                    Temp_Wasser = Temp_Wasser
                };
                // On a cache hit the stored to_xluft object itself is returned.
                to_xluft r = Befeuchten_cache.get(par);
                if (r != null)
                    return r;
                double Duald;
                double absfeu_neu;

                Dim p = src.luft_druck;
                Dim Tauf = src.luft_temp;
                double rel = src.luft_relfeu();
                // Absolute humidity and enthalpy of the incoming air, from its pressure,
                // temperature and relative humidity.
                double absfeu_alt = to_tw_dim1.Abs_Feuchte(p, Tauf, rel);
                Dim h_alt = to_tw_dim1.Enthalpie(Tauf, (Dim)absfeu_alt);
                // Enthalpy of the water: its heat capacity from to_tw_dim1.Wärmekapazität_K times
                // its temperature above 0 °C.
                Dim h_wasser = to_tw_dim1.Wärmekapazität_K(ts_wt_main.med_wasser, 0, Temp_Wasser) 
                    * (Temp_Wasser - Dim_tools.celsius_0);
                // The search runs between the dew point, found from the partial vapour pressure
                // rel times the saturation pressure, and 100 °C.
                Dim Ttaup = to_tw_dim1.Taupunkttemperatur_L(rel * to_tw_dim1.p_Dsätt(Tauf));
                Dim Tmax = Dim_tools.celsius(100);
                int j_count = 0;
                Dim h_aus;
                // Bisection over a saturated test state. It looks for the saturation point where
                // the line from the incoming state has a slope dh/dx equal to the water enthalpy.
                do
                {
                    Dim Tauf_test = ts_tools.mean(Ttaup, Tmax);
                    Duald = to_tw_dim1.Abs_Feuchte(p, Tauf_test, 1);
                    Dim h_test = to_tw_dim1.Enthalpie(Tauf_test, (Dim)Duald);
                    // Slope between the incoming state and the saturated test state: enthalpy
                    // difference divided by humidity difference.
                    h_aus = (h_alt - h_test) / (absfeu_alt - Duald);
                    // If the slope is at least h_wasser, the target lies at lower temperature, so
                    // the upper bound moves down; otherwise the lower bound moves up.
                    if (h_aus >= h_wasser)
                        Tmax = Tauf_test;
                    else
                        Ttaup = Tauf_test;
                    j_count++;
                    // Stops after 101 passes even if the slope is not yet within 1 J/kg of
                    // h_wasser. Duald then keeps the value from the last pass.
                    if (j_count > 100)
                        break;
                } while (Dim_tools.abs(h_aus - h_wasser) >= 1 * Dim.J / Dim.kg);
                // Linear step toward saturation. For example, absfeu_alt 0.005, Duald 0.011 and
                // Befeuchtungsgrad 0.5 give 0.008.
                absfeu_neu = absfeu_alt + Befeuchtungsgrad * (Duald - absfeu_alt);
                // Adds to the starting enthalpy the water enthalpy times the humidity gap to the
                // saturation point found by the search.
                Dim Hneu = h_alt + (Duald - absfeu_alt) * h_wasser;
                // Solves the moist-air enthalpy relation for temperature in °C using the r_0, c_pL
                // and c_pD constants, then adds celsius_0 to return to the absolute scale.
                Dim Tneu = (Hneu - absfeu_neu * to_tw_dim1.r_0) / (to_tw_dim1.c_pL + absfeu_alt * to_tw_dim1.c_pD) + Dim_tools.celsius_0;
                // Only pressure, temperature and absolute humidity are set on the result.
                to_xluft ret = ts_tools.create_object<to_xluft>();
                ret.luft_druck = src.luft_druck;
                ret.luft_temp = Tneu;
                ret.luft_absfeu = absfeu_neu;
                // The result is stored under the key built before the lookup, so a repeated
                // request returns it directly.
                Befeuchten_cache.insert(par, ret);
                return ret;
            }
        }

        /// <summary>
        /// JSON snapshots used for change detection; schema_dirty compares against
        /// backup_schema_json.
        /// </summary>
        private string backup_schema_json = "";
        private string backup_json = "";

        public to_position_base position { get; set; }
        /// <summary>
        /// Copies entries from l_value_ext into l_value, overwriting existing keys. Each key must
        /// have the form "object.variable", and the named object and variable must exist in
        /// context. Only variables of the requested level are copied, unless level is all.
        /// Dimensioned variables are rebuilt from their numeric value with the variable's dim.
        /// </summary>
        public static void l_value_extract(Dictionary<string, object> l_value,
            Dictionary<string, object> l_value_ext, Dictionary<string, to_expand_dict> context, tq_expand_level level)
        {
            foreach (KeyValuePair<string, object> it in l_value_ext)
            {
                string key = it.Key;
                // For example, "wt1.temp" gives ["wt1", "temp"]. A key with no dot or with two
                // dots fails the length check.
                string[] fgl = key.Split('.');
                if (fgl.Length != 2)
                {
                    // Any malformed or unknown key triggers a debugger break and is then skipped.
                    Debugger.Break();
                    continue;
                }
                if (!context.ContainsKey(fgl[0]))
                {
                    Debugger.Break();
                    continue;
                }
                to_expand_dict obj = context[fgl[0]];
                if (!obj.d_var.ContainsKey(fgl[1]))
                {
                    Debugger.Break();
                    continue;
                }
                to_expand_var evar = obj.d_var[fgl[1]];
                // tq_expand_level.all accepts every variable; any other level accepts only
                // variables with exactly that level.
                if (level == tq_expand_level.all || evar.level == level)
                {
                    object v = it.Value;
                    // A null get_dim marks a plain value that is stored as is. Otherwise the value
                    // is converted to double and turned into a Dim with evar.dim.
                    if (evar.get_dim == null)
                        l_value[key] = v;
                    else
                        l_value[key] = Dim_tools.redim(Convert.ToDouble(v), evar.dim);
                }
            }
        }
        /// <summary>
        /// The reverse of l_value_extract. It returns a new dictionary in which dimensioned values
        /// are reduced to plain numbers in their variable's dim, while plain values are copied
        /// unchanged.
        /// </summary>
        public static Dictionary<string, object> l_value_as_dict(Dictionary<string, object> l_value, 
            Dictionary<string, to_expand_dict> context, tq_expand_level level)
        {
            Dictionary<string, object> ret = new Dictionary<string, object>();
            foreach (KeyValuePair<string, object> it in l_value)
            {
                string key = it.Key;
                object v = it.Value;
                string[] fgl = key.Split('.');
                if (fgl.Length != 2)
                {
                    Debugger.Break();
                    continue;
                }
                // Unlike l_value_extract, unknown objects and variables are skipped silently; only
                // a malformed key breaks into the debugger.
                if (!context.ContainsKey(fgl[0]))
                    continue;
                to_expand_dict obj = context[fgl[0]];
                if (!obj.d_var.ContainsKey(fgl[1]))
                    continue;
                to_expand_var evar = obj.d_var[fgl[1]];
                if (level == tq_expand_level.all || evar.level == level)
                {
                    object n = null;
                    // When get_dim is set, the stored value is cast to Dim, so it must hold a Dim.
                    if (evar.get_dim == null)
                        n = v;
                    else
                        n = Dim_tools.undim((Dim)v, evar.dim);
                    ret[key] = n;
                }
            }
            return ret;
        }
        /// <summary>
        /// Returns the master of a to_element_extra_ and any other element unchanged.
        /// </summary>
        public static to_element_ self_or_master(to_element_ src)
        {
            to_element_extra_ c1 = src as to_element_extra_;
            return c1 != null ? c1.master_ : src;
        }
        /// <summary>
        /// Builds a menu entry whose header is the text padded with spaces on a goldenrod
        /// background. set_editmode uses it as a group heading in the "Neu" menu.
        /// </summary>
        private static MenuItem make_menue_head(string s)
        {
            return new MenuItem()
            {
                Header = new TextBlock()
                {
                    Text = " " + ts_wpf_tools.no_hotkeys(s) + " ",
                    Background = Brushes.Goldenrod
                }
            };
        }

        /// <summary>
        /// Registry from a class id to a factory that creates the element and stamps it with that
        /// id.
        /// </summary>
        public static readonly Dictionary<string, Func<to_element_>> 
            d_reg_element = new Dictionary<string, Func<to_element_>>();
        /// <summary>
        /// Reverse lookup from element type to its class id.
        /// </summary>
        public static Dictionary<Type, string> d_element_id = new Dictionary<Type, string>();

        /// <summary>
        /// Registers both directions at once. Dictionary.Add throws on a repeated id or type, so
        /// each id and each type can be registered only once.
        /// </summary>
        private static void add_reg<T>(string class_id) where T : to_element_, new()
        {
            d_reg_element.Add(class_id, () =>
            {
                to_element_ el = ts_tools.create_object<T>();
                el.class_id = class_id;
                return el;
            });
            d_element_id.Add(typeof(T), class_id);
        }

        /// <summary>
        /// Runs once before first use and registers 26 element types. Note that to_element_ventil
        /// is registered as "valve" and to_element_y as "yfitting".
        /// </summary>
        static sub_wrg()
        {
            add_reg<to_element_edit_dim>("edit_dim");
            add_reg<to_element_edit_dim1>("edit_dim1");
            add_reg<to_element_edit_dim2>("edit_dim2");
            add_reg<to_element_checkbox>("checkbox");
            add_reg<to_element_sollwert>("sollwert");
            add_reg<to_element_med_spec>("med_spec");
            add_reg<to_element_wt0>("wt0");
            add_reg<to_element_wt>("wt");
            add_reg<to_element_luft_ein>("luft_ein");
            add_reg<to_element_luft_aus>("luft_aus");
            add_reg<to_element_luft_masstrom>("luft_masstrom");
            add_reg<to_element_luft_volstrom>("luft_volstrom");
            add_reg<to_element_med_masstrom>("med_masstrom");
            add_reg<to_element_med_strom>("med_strom");
            add_reg<to_element_med_strom1>("med_strom1");
            add_reg<to_element_med_aus>("med_aus");
            add_reg<to_element_text>("text");
            add_reg<to_element_formula>("formula");
            add_reg<to_element_wt_extra>("wt_extra");
            add_reg<to_element_ventil>("valve");
            add_reg<to_element_y>("yfitting");
            add_reg<to_element_bypass_pwt>("bypass_pwt");
            add_reg<to_element_value>("value");
            add_reg<to_element_befeuchtung>("befeuchtung");
            add_reg<to_element_regler>("Regler");
            add_reg<to_element_diagram>("diagram");
        }

        /// <summary>
        /// These are static, so all sub_wrg instances share them.
        /// </summary>
        static tq_mouse_release release = tq_mouse_release.vanished;
        static bool active = false;
        static Point start, delta;
        static GridEx act = null;
        // ReSharper disable once InconsistentNaming
        public List<to_element_> l_element;
        // ReSharper disable once InconsistentNaming
        public List<to_wrg_betrp_set> l_betrp_set;
        /// <summary>
        /// Selected set and operating point; simulate mode has combo boxes for choosing them.
        /// </summary>
        public to_wrg_betrp_set current_betrp_set;
        public to_wrg_betrp current_betrp;
        public Action<string> f_signal_value_changed;
        /// <summary>
        /// Static, so shared by all instances.
        /// </summary>
        static to_element_ last_el = null;

        List<to_element_> l_element_sorted;
        public List<double> l_estimated;
        public int nr_steps_calculated;
        public double min_element_visible = 3;
        public double element_raster = 0;
        public List<List<double>> ll_temp_history = new List<List<double>>();
        public to_wrg_betrp_header default_header;

        private ComboBoxEx cmb_set, cmb_betrp;
        private MultilineEdit edt_betrp_comment;
        private MenuItemEx mnue_chk_nachrechnung_fl;
        private MenuItemEx mnue_chk_nachrechnung_fl_rf0;
        private MenuItemEx mnue_chk_nachrechnung_tw_6;
        private MenuItemEx mnue_chk_frostschutz_fl;
        private MenuItemEx mnue_chk_frostschutz_fl_rf0;

        public Control self => this;

        /// <summary>
        /// The "main" element is created here, so it is always the first entry in l_element.
        /// </summary>
        public sub_wrg()
        {
            InitializeComponent();
            head = new to_el_head { frm = this };
            l_element = new List<to_element_>();
            add_main_element();
            PreviewMouseWheel += wnd_PreviewMouseWheel;
        }
        /// <summary>
        /// Adds a new element to the list and the grid in a fixed order. The head is assigned
        /// before f_store runs, and scaling and font colour are applied before the grid joins
        /// grd_obj. display is called last, once the grid is in the visual tree.
        /// </summary>
        public void insert_element(to_element_ el, Action<to_element_> f_store = null)
        {
            l_element.Add(el);
            ts_wt_main.set_frm_props(el.grd);
            el.head = head;
            // The optional f_store callback sees the element after the head is set but before
            // scaling.
            if (f_store != null) f_store(el);
            el.set_scale();
            el.set_font_color();
            grd_obj.Children.Add(el.grd);
            el.display();
        }
        /// <summary>
        /// The main element has its head set but is never added to grd_obj, so it has no visible
        /// grid here.
        /// </summary>
        private void add_main_element()
        {
            to_element_main el = ts_tools.create_object<to_element_main>();
            el.id = "main";
            l_element.Add(el);
            el.head = head;
        }
        /// <summary>
        /// Rebuilds the menu area and button bar for the given mode. The design mode adds menus for
        /// creating elements, editing, lists and a test, plus buttons to save the schema. The
        /// simulate mode adds calculation options, set and operating-point selectors, and
        /// simulation buttons. The dialog mode leaves both areas empty.
        /// </summary>
        public void set_editmode(tq_wrg_mode editmode)
        {
            head.editmode = editmode;
            grd_menu.Children.Clear();
            grd_menu.RowDefinitions.Clear();
            pnl_btn.Children.Clear();
            // Reset to null so that only simulate mode, which creates them again, has live combo
            // boxes.
            cmb_set = null;
            cmb_betrp = null;
            switch (editmode)
            {
                case tq_wrg_mode.design:
                {
                    // One auto-sized row for the menu, followed by a 5-pixel spacing row.
                    ts_wpf_tools.AddRow_Auto(grd_menu);
                    ts_wpf_tools.AddRow(grd_menu, 5);
                    Menu mnu = new Menu();
                    grd_menu.Children.Add(mnu);
                    MenuItemEx mnue_neu = new MenuItemEx() { Header = "Neu" };
                    mnu.Items.Add(mnue_neu);
                    mnue_neu.Items.Add(make_menue_head("Aktives Element"));
                    mnue_neu.Items.Add(make_mnue_new<to_element_wt>("Wärmetauscher"));
                    mnue_neu.Items.Add(make_menue_head("Vorgabe"));
                    mnue_neu.Items.Add(make_mnue_new<to_element_luft_ein>("Luft: Temperatur, Feuchte, Druck"));
                    mnue_neu.Items.Add(make_mnue_new<to_element_luft_volstrom>("Luft: Volumenstrom"));
                    mnue_neu.Items.Add(make_mnue_new<to_element_med_spec>("Medium: Typ"));
                    mnue_neu.Items.Add(make_mnue_new<to_element_med_strom1>("Mediendurchsatz"));
                    mnue_neu.Items.Add(make_menue_head("Ausgabe"));
                    mnue_neu.Items.Add(make_mnue_new<to_element_luft_aus>("Luft: Temperatur, Feuchte"));
                    mnue_neu.Items.Add(make_mnue_new<to_element_med_aus>("Medium: Temperatur"));
                    mnue_neu.Items.Add(make_menue_head("Sonstiges"));
                    mnue_neu.Items.Add(make_mnue_new<to_element_wt_extra>("Wärmeeinspeisung (Platten-WT)"));
                    mnue_neu.Items.Add(make_mnue_new<to_element_sollwert>("Temperatursollwert"));
                    mnue_neu.Items.Add(make_mnue_new<to_element_text>("Text"));
                    mnue_neu.Items.Add(make_mnue_new<to_element_formula>("Formel"));
                    mnue_neu.Items.Add(make_mnue_new<to_element_edit_dim1>("Dimensioniertes Eingabefeld (Dialog)"));
                    mnue_neu.Items.Add(make_mnue_new<to_element_edit_dim2>("Dimensioniertes Eingabefeld (in-place)"));
                    mnue_neu.Items.Add(make_mnue_new<to_element_checkbox>("Checkbox (in-place)"));
                    mnue_neu.Items.Add(make_mnue_new<to_element_bypass_pwt>("Bypass/Extrawärme"));
                    mnue_neu.Items.Add(make_mnue_new<to_element_value>("Gerechneter Wert"));
                    mnue_neu.Items.Add(make_mnue_new<to_element_befeuchtung>("Luftbefeuchtung"));
                    mnue_neu.Items.Add(make_mnue_new<to_element_ventil>("Ventil"));
                    mnue_neu.Items.Add(make_mnue_new<to_element_y>("Y-Stück"));
                    mnue_neu.Items.Add(make_mnue_new<to_element_regler>("Regler"));
                    mnue_neu.Items.Add(make_mnue_new<to_element_diagram>("Diagramm"));
                    mnu.Items.Add(make_mnue("Verbindungen", mnue_connect_Click));
                    MenuItemEx mnue_bearb = new MenuItemEx() { Header = "Bearbeiten" };
                    mnu.Items.Add(mnue_bearb);
                    mnue_bearb.Items.Add(make_mnue("Zeichnung skalieren/verschieben", 
                        mnue_move_all_Click));
                    mnue_bearb.Items.Add(make_mnue("Texte skalieren/anpassen", mnue_scale_font_Click));
                    MenuItemEx mnue_list = new MenuItemEx() { Header = "Listen" };
                    mnu.Items.Add(mnue_list);
                    mnue_list.Items.Add(make_mnue("Elementliste", mnue_list_Click));
                    mnue_list.Items.Add(make_mnue("Variablenliste (aus Oberfläche)", var_schema_ui_click));
                    mnu.Items.Add(make_mnue("Test", mnue_check_Click));
                    // Both buttons call save_schema; the argument selects saving as a copy.
                    ButtonEx btn = make_btn("Sichern", (s, e) => save_schema(false));
                    pnl_btn.Children.Add(btn);
                    ButtonEx btn2 = make_btn("Als Kopie sichern", (s, e) => save_schema(true));
                    pnl_btn.Children.Add(btn2);
                    btn.Focus();
                    pnl_btn.check_spacing();
                }
                    break;
                case tq_wrg_mode.simulate:
                {
                    // Two auto-sized rows, each followed by a 5-pixel spacer. The menu goes in row
                    // 0 and the selector panel in row 2.
                    ts_wpf_tools.AddRow_Auto(grd_menu);
                    ts_wpf_tools.AddRow(grd_menu, 5);
                    ts_wpf_tools.AddRow_Auto(grd_menu);
                    ts_wpf_tools.AddRow(grd_menu, 5);
                    Menu mnu = new Menu();
                    grd_menu.Children.Add(mnu);
                    MenuItemEx mnue_neu = new MenuItemEx() { Header = "Optionen" };
                    mnu.Items.Add(mnue_neu);
                    // All five option items share RadioGroupIndex 0.
                    mnue_chk_nachrechnung_tw_6 = new MenuItemEx()
                    {
                        Header = "WT-Nachrechnung nach TW 6",
                        IsChecked = false,
                        RadioGroupIndex = 0
                    };
                    mnue_neu.Items.Add(mnue_chk_nachrechnung_tw_6);
                    mnue_chk_nachrechnung_fl = new MenuItemEx()
                    {
                        Header = "Erhitzer-Nachrechnung nach FL",
                        IsChecked = false,
                        RadioGroupIndex = 0
                    };
                    mnue_neu.Items.Add(mnue_chk_nachrechnung_fl);
                    mnue_chk_nachrechnung_fl_rf0 = new MenuItemEx()
                    {
                        Header = "WT-Nachrechnung nach FL (wenn ohne Entfeuchtung)",
                        IsChecked = false,
                        RadioGroupIndex = 0
                    };
                    mnue_neu.Items.Add(mnue_chk_nachrechnung_fl_rf0);
                    mnue_chk_frostschutz_fl = new MenuItemEx()
                    {
                        Header = "Frostschutzregelung nach FL",
                        IsChecked = false,
                        RadioGroupIndex = 0
                    };
                    mnue_neu.Items.Add(mnue_chk_frostschutz_fl);
                    mnue_chk_frostschutz_fl_rf0 = new MenuItemEx()
                    {
                        Header = "Frostschutzregelung nach FL (wenn ohne Entfeuchtung)",
                        IsChecked = false,
                        RadioGroupIndex = 0
                    };
                    mnue_neu.Items.Add(mnue_chk_frostschutz_fl_rf0);

                    StackPanelEx panel = new StackPanelEx() { Orientation = Orientation.Horizontal, Spacing = 1 };
                    Grid.SetRow(panel, 2);
                    grd_menu.Children.Add(panel);
                    cmb_set = new ComboBoxEx();
                    cmb_set.SelectionChanged += sel_set_changed;
                    panel.Children.Add(cmb_set);
                    panel.Children.Add(make_btn("+", add_set));
                    panel.Children.Add(make_btn("…", change_set));
                    panel.Children.Add(new Spacer { MinWidth = 10 });
                    cmb_betrp = new ComboBoxEx();
                    cmb_betrp.SelectionChanged += sel_betrp_changed;
                    panel.Children.Add(cmb_betrp);
                    panel.Children.Add(make_btn("+", add_betrp));
                    panel.Children.Add(make_btn("…", change_betrp));
                    panel.Children.Add(make_btn("Standard einsetzen", 
                        load_btrp_std));
                    panel.Children.Add(new Spacer { MinWidth = 10 });
                    LabelEx lbl = new LabelEx() { Content = "Kommentar" , VerticalAlignment = VerticalAlignment.Center};
                    panel.Children.Add(lbl);
                    panel.Children.Add(new Spacer { MinWidth = 2 });
                    edt_betrp_comment = new MultilineEdit() { Width = 150 };
                    lbl.Target = edt_betrp_comment;
                    panel.Children.Add(edt_betrp_comment);
                    panel.check_spacing();
                    // Called only after cmb_betrp has been created above.
                    fill_cmb_betrp();
                    ButtonEx btn2 = make_btn("Sichern", (s, e) =>
                    {
                        // Runs the position's copy_back when one is set, then saves through
                        // position.vorgang_info.
                        to_position_base pos = position;
                        if (pos?.copy_back != null)
                            pos.copy_back();
                        pos.vorgang_info.sub.mnue_vorgang_save(null, null);
                    });
                    pnl_btn.Children.Add(btn2);
                    ButtonEx btn_sim = make_btn("Simulieren", btn_calc_Click);
                    pnl_btn.Children.Add(btn_sim);
                    ButtonEx btnfrisch = make_btn("WT auffrischen", load_wt_all_Click);
                    pnl_btn.Children.Add(btnfrisch);
                    pnl_btn.Children.Add(make_btn("10 Schritte", btn_calc_10_Click));
                    pnl_btn.Children.Add(make_btn("Schätzen", btn_estimate_Click));
                    ButtonEx btn1 = make_btn("Schema laden", (load_schema));
                    pnl_btn.Children.Add(btn1);
                    btn_sim.Focus();
                    pnl_btn.check_spacing();
                }
                    break;
                // Dialog mode leaves the menu area and button bar empty.
                case tq_wrg_mode.dialog:
                    break;
                default:
                    // Any other mode value throws.
                    throw new Exception("tq_wrg_mode");
            }
        }
        /// <summary>
        /// Opens a dialog to scale and shift the whole drawing, including every element grid and
        /// the SVG image. The offsets are first set to the smallest left and top margins found.
        /// </summary>
        private void mnue_move_all_Click(object sender, RoutedEventArgs e)
        {
            double minx = double.MaxValue;
            double miny = double.MaxValue;
            foreach (to_element_ el in l_element)
            {
                if (el.grd != null)
                {
                    minx = ts_tools.min(minx, el.grd.Margin.Left);
                    miny = ts_tools.min(miny, el.grd.Margin.Top);
                }
                // The image margins are included in the minimum search as well.
                if (img != null)
                {
                    minx = ts_tools.min(minx, img.Margin.Left);
                    miny = ts_tools.min(miny, img.Margin.Top);
                }
            }
            frm_edit dlg = new frm_edit() { Title = "Gesamte Zeichnung skalieren/verschieben" };
            DimUpDown edt_scale = dlg.add_dim("Skalierungsfaktor (relativ)", "");
            DimUpDown edt_shiftx = dlg.add_dim("Horizontal (positiv: nach rechts)", "");
            DimUpDown edt_shifty = dlg.add_dim("Vertikal (positiv: nach unten)", "");
            edt_scale.ValueScaled = 1;
            // The default shifts cancel the smallest margins. For example, with minima of 40 and
            // 25, pressing OK unchanged moves the element at (40, 25) to (0, 0).
            edt_shiftx.ValueScaled = -minx;
            edt_shifty.ValueScaled = -miny;
            if (dlg.ShowModal() == ModalResult.OK)
            {
                double d_x = edt_shiftx.ValueScaled;
                double d_y = edt_shifty.ValueScaled;
                double scale = edt_scale.ValueScaled;
                foreach (to_element_ el in l_element)
                {
                    if (el.grd != null)
                    {
                        // Scales each position about the origin and then shifts it. For example, a
                        // margin of 100 with scale 2 and d_x -40 becomes 160.
                        el.grd.Margin = new Thickness(
                            el.grd.Margin.Left * scale + d_x, 
                            el.grd.Margin.Top * scale + d_y, 0, 0);
                        // Only elements that have a control are resized; all others are only
                        // moved.
                        if (el.control != null)
                        {
                            el.scale *= scale;
                            el.grd.Width = el.grd.Width * scale;
                            el.grd.Height = el.grd.Height * scale;
                            el.set_scale();
                        }
                    }
                }
                if (img != null)
                {
                    // An svg_scale of 0 is left as is, and the image is then only moved, not
                    // scaled.
                    if (schema_bak.svg_scale != 0)
                    {
                        schema_bak.svg_scale *= scale;
                        img.LayoutTransform = new System.Windows.Media.ScaleTransform(schema_bak.svg_scale, schema_bak.svg_scale);
                    }
                    img.Margin = new Thickness(
                        img.Margin.Left * scale + d_x,
                        img.Margin.Top * scale + d_y, 0, 0);
                }
            }
        }

        /// <summary>
        /// Static, so shared by all instances.
        /// </summary>
        static to_element_ element_clip = null;
        to_element_ hover = null;

        /// <summary>
        /// True when the current JSON of schema_bak differs from the snapshot in
        /// backup_schema_json.
        /// </summary>
        public bool schema_dirty => backup_schema_json != JSON.ToJSON(((to_db_)schema_bak).as_dict());
    }
}
