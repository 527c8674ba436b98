using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using fastJSON;

using ns_tools;
using ns_wpf_ex;
using ns_clarion;
using ns_mat_classes;

namespace ns_wt20
{
    /// <summary>
    /// sub_wrg: the menus and buttons of the modes, the schema in the database (choose, load, save), the connection of
    /// the elements, the marks and the SVG picture under the elements
    /// </summary>
    public partial class sub_wrg
    {
        private bool _contentLoaded;

        public void set_activity_state(tq_activity_state state)
        {
            ts_wt_main.set_std_activity_state(this, state);
        }

        /// <summary> opens the schema designer (design mode) in a docked panel: the chosen schema, a new one if none is chosen </summary>
        public static sub_wrg show_design()
        {
            // Usage 0 offers every schema.
            to_wrg_schema schema = select_schema(0, "");
            if (schema == null)
            {
                schema = ts_tools.create_object<to_wrg_schema>();
                // usage is stored as text and read with s2i.
                schema.usage = "1";
                schema.name = "Neues Schema";
            }
            sub_wrg sub = new sub_wrg();
            sub.set_editmode(tq_wrg_mode.design);
            sub.set_data(schema);
            sub.display_all();
            sub.layout = ts_wt_main.create_sub("sub_wrg", "WRG-Schema: " + schema.name, sub, ts_wt_main.settings.sub_as_float, tq_dock.right);
            return sub;
        }

        /// <summary> a schema of the table wrg_schema chosen by the user (usage 0: all, else the active ones of this usage), name preselected; null if none </summary>
        public static to_wrg_schema select_schema(int usage, string name)
        {
            // With usage 0 inactive schemas are listed too.
            List<to_wrg_schema> l = ts_wt_main.l_wrg_schema.Where(x => usage == 0 || x.active && x.usage.s2i() == usage).ToList();
            to_wrg_schema sel = frm_select.select(l, frm =>
            {
                frm.Title = "WRG-Schema wählen";
                frm.add_column("Name", "name");
                frm.add_column("Kommentar", "comment");
                frm.preselect_index = l.FindIndex(x => x.name == name);
            });
            // A clone, so edits never change the cached list entry.
            return sel?.clone();
        }

        /// <summary> "Schema laden": puts another (or the changed) schema under the operating points of this position </summary>
        private void load_schema(object sender, RoutedEventArgs e)
        {
            // Offers only schemas of the same usage, with the current name preselected.
            to_wrg_schema schema = select_schema(schema_bak.usage.s2i(), schema_bak.name);
            if (schema == null)
                return;
            set_data(schema);
            // The set values come first, so the operating point's own values override them.
            if (current_betrp_set != null)
                set_betrp(current_betrp_set.l_value);
            if (current_betrp != null)
                set_betrp(current_betrp.l_value);
            display_all();
        }

        /// <summary> stores the schema in the table wrg_schema: over its row, or as a new row under a new name </summary>
        private void save_schema(bool as_copy)
        {
            try
            {
                // Works on a clone, so a failed save leaves schema_bak as it was.
                to_wrg_schema schema = schema_bak.clone();
                get_data(ref schema);
                if (as_copy)
                {
                    string name = schema.name;
                    // Cancelling the prompt returns without saving anything.
                    if (ts_wpf_tools.prompt(ref name, "Als Kopie sichern", "Name des neuen Schemas") != ModalResult.OK)
                        return;
                    schema.name = name;
                    // A copy is always inserted, even when the schema already has an id.
                    schema.insert(ts_matdb.connection);
                }
                else if (schema.id == 0)
                    schema.insert(ts_matdb.connection);
                else
                    schema.update(ts_matdb.connection);
                // Replaces the cached entry with the same id. A clone keeps the cache and
                // schema_bak apart.
                ts_wt_main.l_wrg_schema.RemoveAll(x => x.id == schema.id);
                ts_wt_main.l_wrg_schema.Add(schema.clone());
                // Reached only after the database write succeeded; an exception goes to the catch
                // and keeps the old backup.
                schema_bak = schema;
                backup_schema_json = JSON.ToJSON(schema_bak.as_dict());
                if (layout != null)
                    layout.Title = "WRG-Schema: " + schema.name;
            }
            catch (Exception ex)
            {
                ts_ui_tools.exception_box(ex, "Das Schema wurde nicht gesichert.");
            }
        }

        private MenuItemEx make_mnue(string header, RoutedEventHandler f_click)
        {
            MenuItemEx mnu = new MenuItemEx() { Header = header };
            mnu.Click += f_click;
            return mnu;
        }

        private ButtonEx make_btn(string text, RoutedEventHandler f_click)
        {
            ButtonEx btn = new ButtonEx() { Content = text, Padding = new Thickness(8, 1, 8, 1) };
            btn.Click += f_click;
            return btn;
        }

        /// <summary> menu item that puts a new element of type T (named after its name_def, with an id of its own) on the schema </summary>
        private MenuItemEx make_mnue_new<T>(string header) where T : to_element_, new()
        {
            return make_mnue(header, (s, e) =>
            {
                // Created through the same registry that set_data uses for loading.
                to_element_ el = d_reg_element[d_element_id[typeof(T)]]();
                el.name = el.name_def;
                string id0 = el.id;
                string id = id0;
                // Adds a number until the id is free: with "x" and "x2" taken, the new id is "x3".
                for (int i = 2; l_element.Any(x => x.id == id); i++)
                    id = id0 + i;
                el.id = id;
                el.create_control();
                // Counted before insertion. New elements stack 30 px apart and wrap after 20: n =
                // 0 gives top 10, n = 19 gives 580, n = 20 gives 10 again.
                int n = l_element.Count(x => x.persistent);
                insert_element(el, x =>
                {
                    // NaN means no size has been set yet.
                    if (double.IsNaN(x.grd.Width))
                        x.grd.Width = 140;
                    if (double.IsNaN(x.grd.Height))
                        x.grd.Height = 24;
                    x.grd.Margin = new Thickness(10, 10 + 30 * (n % 20), 0, 0);
                });
            });
        }

        /// <summary> the elements in the order of head.index: each, and after a split element its extra branch </summary>
        private IEnumerable<to_element_> elements_and_extras()
        {
            foreach (to_element_ el in l_element)
            {
                yield return el;
                if (el is to_element_split_ split)
                    yield return split.extra_;
            }
        }

        private static string connection_name(to_element_ el)
        {
            return el is to_element_extra_ x ? x.master_.element_name() + " (Abzweig)" : el.element_name();
        }

        /// <summary> a row of the connection dialog: the elements that supply what el needs; f_set stores the choice on OK </summary>
        private void add_connection(frm_edit frm, List<Action> l_set, to_element_ el, bool needs, string what,
            Func<to_element_, bool> supplies, to_element_ src, Action<to_element_> f_set)
        {
            if (!needs)
                return;
            ComboBoxEx cmb = frm.add_cmb(connection_name(el) + ": " + what);
            cmb.Items.Add(new ComboBoxItem() { Content = "(keine)" });
            foreach (to_element_ s in elements_and_extras())
            {
                // An element cannot supply itself; extra branches are offered as sources too.
                if (s == el || !supplies(s))
                    continue;
                ComboBoxItem item = new ComboBoxItem() { Content = connection_name(s), Tag = s };
                cmb.Items.Add(item);
                if (s == src)
                    cmb.SelectedItem = item;
            }
            // Falls back to "(keine)" when the current source is not a candidate; that item has no
            // Tag, so OK stores null.
            if (cmb.SelectedItem == null)
                cmb.SelectedIndex = 0;
            l_set.Add(() => f_set((cmb.SelectedItem as ComboBoxItem)?.Tag as to_element_));
        }

        /// <summary> "Verbindungen": which element supplies each input (medium, air, medium temperature, mass flows) of each element </summary>
        private void mnue_connect_Click(object sender, RoutedEventArgs e)
        {
            frm_edit frm = new frm_edit() { Title = "Verbindungen" };
            List<Action> l_set = new List<Action>();
            foreach (to_element_ el in elements_and_extras().ToList())
            {
                add_connection(frm, l_set, el, el.needs_med_spec, "Medium", x => x.supplies_med_spec, el.src_med_spec, x => el.src_med_spec = x);
                add_connection(frm, l_set, el, el.needs_xluft, "Luft", x => x.supplies_xluft, el.src_xluft, x => el.src_xluft = x);
                add_connection(frm, l_set, el, el.needs_xmed, "Medientemperatur", x => x.supplies_xmed, el.src_xmed, x => el.src_xmed = x);
                add_connection(frm, l_set, el, el.needs_luft_masstrom, "Luftmassenstrom", x => x.supplies_luft_masstrom, el.src_luft_masstrom, x => el.src_luft_masstrom = x);
                add_connection(frm, l_set, el, el.needs_med_masstrom, "Medienmassenstrom", x => x.supplies_med_masstrom, el.src_med_masstrom, x => el.src_med_masstrom = x);
            }
            // No combo boxes means no element needs any input.
            if (l_set.Count == 0)
            {
                ts_ui_tools.msg_box("Kein Element braucht eine Vorgabe.", "Verbindungen");
                return;
            }
            if (frm.ShowModal() != ModalResult.OK)
                return;
            // Setters run only on OK, so Cancel leaves every connection unchanged.
            foreach (Action f_set in l_set)
                f_set();
            display_all();
        }

        /// <summary> "Texte skalieren/anpassen": scales the texts of all elements and their boxes with them </summary>
        private void mnue_scale_font_Click(object sender, RoutedEventArgs e)
        {
            frm_edit frm = new frm_edit() { Title = "Texte skalieren/anpassen" };
            DimUpDown edt_scale = frm.add_dim("Skalierungsfaktor (relativ)", "");
            edt_scale.ValueScaled = 1;
            if (frm.ShowModal() != ModalResult.OK)
                return;
            double scale = edt_scale.ValueScaled;
            foreach (to_element_ el in l_element)
            {
                if (el.control == null)
                    continue;
                // The factor is relative: 1 changes nothing, and 1.2 applied twice gives 1.44. Box
                // sizes come from the laid-out size, so a box sized by its content gets a fixed
                // size here.
                el.scale *= scale;
                el.set_scale();
                el.grd.Width = el.grd.ActualWidth * scale;
                el.grd.Height = el.grd.ActualHeight * scale;
            }
        }

        /// <summary> "Elementliste": each element with its kind, its name and the elements it takes its inputs from </summary>
        private void mnue_list_Click(object sender, RoutedEventArgs e)
        {
            List<string> l = new List<string>();
            foreach (to_element_ el in l_element)
            {
                if (!el.persistent)
                    continue;
                List<string> l_src = new List<string>();
                Action<string, to_element_> add_src = (what, src) =>
                {
                    if (src != null)
                        l_src.Add(what + " ← " + connection_name(src));
                };
                add_src("Medium", el.src_med_spec);
                add_src("Luft", el.src_xluft);
                add_src("Medientemperatur", el.src_xmed);
                add_src("Luftmassenstrom", el.src_luft_masstrom);
                add_src("Medienmassenstrom", el.src_med_masstrom);
                l.Add(el.element_name() + " (" + el.class_id + ", " + el.name + ")" + (l_src.Count == 0 ? "" : ": " + string.Join("; ", l_src)));
            }
            ts_ui_tools.msg_box(string.Join("\r\n", l), "Elementliste");
        }

        /// <summary> "Test": checks that every input of every element is connected and every id is used once </summary>
        private void mnue_check_Click(object sender, RoutedEventArgs e)
        {
            if (check_connections())
                ts_ui_tools.msg_box("Alle Vorgaben der Elemente sind verbunden.", "Test", "O*");
        }

        /// <summary>
        /// "WT auffrischen": each heat exchanger of the schema takes the geometry of the WT5 position of this process that
        /// has its name (or id), from its open panel if there is one; its operating point is calculated anew
        /// </summary>
        private void load_wt_all_Click(object sender, RoutedEventArgs e)
        {
            to_vorgang_info vi = position?.vorgang_info;
            // Without an open process panel the list is empty, and every WT element is reported as
            // missing.
            List<to_position_wt5> l_pos = vi?.sub == null ? new List<to_position_wt5>()
                : sub_vorgang.get_tree_flat(vi.sub.trv.Items).OfType<to_position_wt5>().ToList();
            List<string> l_missing = new List<string>();
            foreach (to_element_wt el in l_element.OfType<to_element_wt>())
            {
                // Matches by name first and by id as a fallback.
                to_position_wt5 pos = l_pos.FirstOrDefault(p => p.name == el.name) ?? l_pos.FirstOrDefault(p => p.name == el.id);
                if (pos == null)
                {
                    l_missing.Add(el.element_name() + " (" + el.name + ")");
                    continue;
                }
                to_geo_wt5 geo = pos.wt5_data.geo;
                // An open panel's current geometry takes precedence over the stored wt5_data.
                if (vi.l_position_info.FirstOrDefault(p => p.position == pos)?.i_sub.self is sub_wt5 sub)
                {
                    to_wt5_data data = new to_wt5_data();
                    sub.get_data(ref data);
                    geo = data.geo;
                }
                // Cloned so the element does not share geometry with the position. Dropping betrp
                // makes the operating point be calculated anew.
                el.geo = geo.clone();
                el.betrp = null;
            }
            display_all();
            if (l_missing.Count > 0)
                ts_ui_tools.msg_box("Keine WT-Position mit dem Namen des Elements gefunden:\r\n" + string.Join("\r\n", l_missing), "WT auffrischen", "O!");
        }

        /// <summary> frames an element (brush null: red) in grd_deco, over the elements </summary>
        public void mark_element(to_element_ el, Brush brush)
        {
            if (el?.grd == null)
                return;
            // Drawn 2 px outside the element and not hit-testable, so clicks still reach the
            // element.
            grd_deco.Children.Add(new System.Windows.Shapes.Rectangle()
            {
                Stroke = brush ?? Brushes.Red,
                StrokeThickness = 2,
                HorizontalAlignment = HorizontalAlignment.Left,
                VerticalAlignment = VerticalAlignment.Top,
                Margin = new Thickness(el.grd.Margin.Left - 2, el.grd.Margin.Top - 2, 0, 0),
                Width = el.grd.ActualWidth + 4,
                Height = el.grd.ActualHeight + 4,
                IsHitTestVisible = false,
            });
        }

        /// <summary> shows every element (those without a control, such as the main element, have nothing to show) </summary>
        public void display_all()
        {
            foreach (to_element_ el in l_element)
                if (el.grd != null)
                    el.display();
        }

        /// <summary> the SVG picture of the schema (svg_content at svg_x, svg_y, scaled by svg_scale) under the elements </summary>
        private void set_img()
        {
            grd_img.Children.Clear();
            img = null;
            // Without SVG content img stays null, and get_data then keeps the backup's image
            // fields.
            if (string.IsNullOrWhiteSpace(schema_bak.svg_content))
                return;
            img = new SVGImage.SVG.SVGImage()
            {
                SizeType = SVGImage.SVG.SVGImage.eSizeType.ViewBoxToSizeNoStretch,
                HorizontalAlignment = HorizontalAlignment.Left,
                VerticalAlignment = VerticalAlignment.Top,
                Margin = new Thickness(schema_bak.svg_x, schema_bak.svg_y, 0, 0),
            };
            // The SVG text is read as UTF-8.
            using (MemoryStream stream = new MemoryStream(Encoding.UTF8.GetBytes(schema_bak.svg_content)))
                img.SetImage(stream);
            // A scale of 0 is treated as unscaled.
            if (schema_bak.svg_scale != 0)
                img.LayoutTransform = new ScaleTransform(schema_bak.svg_scale, schema_bak.svg_scale);
            grd_img.Children.Add(img);
        }
    }
}
