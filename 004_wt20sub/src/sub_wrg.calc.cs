/*
 * Runs the calculation for the elements in l_element and manages the operating-point sets and
 * points shown in two combo boxes. The calculation buttons first check element connections and
 * then hand this control to a to_thread_calc_wrg that runs inside a progress window. one_calc_step
 * fetches each element's inputs, runs its action and appends the medium and air values to
 * ll_temp_history. calc_estimates fits an exponential curve to each of those histories with MPFit,
 * and implant_estimates feeds the fitted values back to the elements as inputs. When the selected
 * set or point changes, the current variable values are saved into the outgoing entry before the
 * incoming entry's values are loaded.
 */
using MPFitLib;
using ns_clarion;
using ns_tools;
using ns_wpf_ex;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
namespace ns_wt20
{
    public partial class sub_wrg : UserControl, ti_transfer_data<to_wrg_schema>, ti_transfer_data<to_wrg_data>, ti_subcontrol, ti_radio_scope, ti_position
    {
        /// <summary>
        /// Makes three passes over l_element and collects every message into one box. A missing
        /// required input or a repeated ID counts as an error and makes the method return false. A
        /// supplied value that no element takes is only a warning, so it does not block the
        /// calculation. With no elements and no messages, no box is shown and the result is true.
        /// </summary>
        bool check_connections()
        {
            bool err = false;
            List<string> l = new List<string>();
            // Both delegates append to l, and only err_msg sets err. This lets the message box
            // style and the return value tell errors apart from warnings.
            Action<to_element_, string> err_msg = delegate (to_element_ e, string s)
            {
                l.Add(e.element_name() + ": Vorgabe von " + s + " fehlt");
                err = true;
            };
            Action<to_element_, string> warn_msg = delegate (to_element_ e, string s)
            {
                l.Add(e.element_name() + ": " + s + " wird nicht benutzt");
            };
            HashSet<string> h = new HashSet<string>();
            foreach (var el in l_element)
            {
                if (el.needs_med_spec && el.src_med_spec == null)
                    err_msg(el, "Mediendefinition");
                if (el.needs_xluft && el.src_xluft == null)
                    err_msg(el, "Lufttemperatur und -Feuchte");
                if (el.needs_xmed && el.src_xmed == null)
                    err_msg(el, "Medientemperatur");
                if (el.needs_luft_masstrom && el.src_luft_masstrom == null)
                    err_msg(el, "Luftmassenstrom");
                if (el.needs_med_masstrom && el.src_med_masstrom == null)
                    err_msg(el, "Medienmassenstrom");
            }
            foreach (var el in l_element)
            {
                // A supplier gets a warning when no element in the whole list has a source set for
                // that quantity. It is not matched against a particular consumer.
                if (el.supplies_med_spec && l_element.get_first(el1 => el1.src_med_spec != null) == null)
                    warn_msg(el, "Mediendefinition");
                if (el.supplies_med_spec && l_element.get_first(el1 => el1.src_med_spec != null) == null)
                    warn_msg(el, "Mediendefinition");
                if (el.supplies_xluft && l_element.get_first(el1 => el1.src_xluft != null) == null)
                    warn_msg(el, "Lufttemperatur und -Feuchte");
                if (el.supplies_xmed && l_element.get_first(el1 => el1.src_xmed != null) == null)
                    warn_msg(el, "Medientemperatur");
                if (el.supplies_luft_masstrom && l_element.get_first(el1 => el1.src_luft_masstrom != null) == null)
                    warn_msg(el, "Luftmassenstrom");
                if (el.supplies_med_masstrom && l_element.get_first(el1 => el1.src_med_masstrom != null) == null)
                    warn_msg(el, "Medienmassenstrom");
            }
            // h holds the IDs seen so far, so each repeat after the first one is reported. For the
            // IDs a, b, a, only the third element is listed.
            foreach (var el in l_element)
            {
                if (h.Contains(el.id))
                {
                    l.Add(el.element_name() + ": ID \"" + el.id + "\" mehrfach verwendet");
                    err = true;
                }
                h.Add(el.id);
            }
            if (l.IsNullOrEmpty() == false)
                ts_ui_tools.msg_box(String.Join("\r\n", l), null, err ? "O!" : "O*");
            return !err;
        }
        /// <summary>
        /// Residual function in the form MPFit expects. It models y = p[0] + p[1]·exp(p[2]·x) and
        /// writes the residuals, weighted by Ey, into dy. The return value 0 lets the solver go on.
        /// When p[2] is negative, the curve approaches p[0] as x grows.
        /// </summary>
        public static int fit_regress_exp(double[] p, double[] dy, IList<double>[] dvec, object vars)
        {
            var x = ((to_regress_values)vars).X; var y = ((to_regress_values)vars).Y; var ey = ((to_regress_values)vars).Ey;
            for (int i = 0; i < dy.Length; i++)
            {
                var y_model = p[0] + p[1] * Math.Exp(p[2] * x[i]);
                dy[i] = (y[i] - y_model) / ey[i];
            }
            return 0;
        }

        /// <summary>
        /// Writes an MPFit result summary to the console. The degrees of freedom are nfunc minus
        /// nfree, and each parameter is printed with its xerror. The ACTUAL column appears only
        /// when xact is given.
        /// </summary>
        private static void PrintResult(double[] x, double[] xact, mp_result result)
        {
            if (x == null) return;
            Console.Write("  CHI-SQUARE = {0}    ({1} DOF)\n", result.bestnorm, result.nfunc - result.nfree);
            Console.Write("        NPAR = {0}\n", result.npar);
            Console.Write("       NFREE = {0}\n", result.nfree);
            Console.Write("     NPEGGED = {0}\n", result.npegged);
            Console.Write("       NITER = {0}\n", result.niter);
            Console.Write("        NFEV = {0}\n", result.nfev);
            Console.Write("\n");
            if (xact != null)
                for (int i = 0; i < result.npar; i++)
                    Console.Write("  P[{0}] = {1} +/- {2}     (ACTUAL {3})\n", i, x[i], result.xerror[i], xact[i]);
            else
                for (int i = 0; i < result.npar; i++)
                    Console.Write("  P[{0}] = {1} +/- {2}\n", i, x[i], result.xerror[i]);
        }
        /// <summary>
        /// OrderBy on a bool puts false first. Elements without an action come first, then elements
        /// that need no inputs, and among those, elements that supply something come before those
        /// that do not.
        /// </summary>
        void sort_fetch()
        {
            l_element_sorted = l_element.OrderBy(e => e.has_action).ThenBy(e => e.needs_any).ThenBy(e => !e.supplies_any).ToList();
        }
        /// <summary>
        /// Builds one history list for each element that needs a medium temperature, and three
        /// lists for each element that needs air state. fetch_results and implant_estimates depend
        /// on this exact order and count. For elements A (xmed), B (xluft) and C (xmed), A uses
        /// index 0, B uses 1–3 and C uses 4.
        /// </summary>
        public void init_results()
        {
            ll_temp_history.Clear();
            foreach (var el in l_element)
            {
                if (el.needs_xmed)
                    ll_temp_history.Add(new List<double>());
                if (el.needs_xluft)
                {
                    ll_temp_history.Add(new List<double>());
                    ll_temp_history.Add(new List<double>());
                    ll_temp_history.Add(new List<double>());
                }
            }
        }
        /// <summary>
        /// Walks the elements in the same order as init_results and appends one value to each list.
        /// For the three air lists, it appends temperature in °C, absolute humidity, and pressure
        /// divided by Dim.Pa. It assumes src_xmed or src_xluft is set whenever the matching needs
        /// flag is true, which check_connections verifies.
        /// </summary>
        public void fetch_results()
        {
            int i = 0;
            foreach (var el in l_element)
            {
                if (el.needs_xmed)
                {
                    ll_temp_history[i].Add(el.src_xmed.out_xmed.med_temp.as_celsius());
                    i++;
                }
                if (el.needs_xluft)
                {
                    ll_temp_history[i].Add(el.src_xluft.out_xluft.luft_temp.as_celsius()); i++;
                    ll_temp_history[i].Add(el.src_xluft.out_xluft.luft_absfeu); i++;
                    ll_temp_history[i].Add((el.src_xluft.out_xluft.luft_druck / Dim.Pa).dim2r()); i++;
                }
            }
        }
        /// <summary>
        /// Fits each history separately, using the step index as x and unit weights. Only the
        /// fitted p[0] is kept in l_estimated, in the same order as ll_temp_history. Reading d_y[1]
        /// and d_y[N-1] requires at least two recorded steps in every history.
        /// </summary>
        public void  calc_estimates()
        {
            l_estimated = new List<double>();
            foreach (var l in ll_temp_history)
            {
                int N = l.Count();

                var d_x = new double[N];
                var d_y = l.ToArray();
                var d_ey = new double[N];
                for (int i = 0; i < N; i++)
                {
                    d_x[i] = i;
                    d_ey[i] = 1.0;
                }
                // The starting guess uses the last value as the level and the difference of the
                // first two values, passed through sgn(), as the amplitude, with -0.3 as the rate.
                // For the history 50, 40, 35 this gives p = {35, sgn(10), -0.3}.
                double[] d = new double[] { d_y[N-1], (d_y[0] - d_y[1]).sgn(), -0.3 };

                var result = new mp_result(3);
                int status = 0;
                var vars = new to_regress_values();
                vars.X = d_x;
                vars.Y = d_y;
                vars.Ey = d_ey;
                // MPFit.Solve updates d in place, so d[0] holds the fitted level afterwards.
                // status and result are not used here.
                status = MPFit.Solve(fit_regress_exp, N, 3, d, null, null, vars, ref result);

                l_estimated.Add(d[0]);
            }
        }
        /// <summary>
        /// Feeds the estimates in to every element in fetch order. For each element, the element's
        /// medium and air sources are swapped for one shared supplier, fetch_data is called, and
        /// then the real sources are put back. Restoring the sources right away keeps the real
        /// connections for the later normal steps.
        /// </summary>
        public void implant_estimates()
        {
            to_element_supplier est = new to_element_supplier();
            int ii = 0;
            sort_fetch();
            foreach (var el in l_element_sorted)
            {
                // Recomputes the history index for this element by counting 1 for each xmed
                // element and 3 for each xluft element that comes before it in l_element. The
                // sorted order cannot be used here because the histories follow l_element.
                ii = 0;
                foreach (var el0 in l_element)
                {
                    if (el0 == el) break;
                    if (el0.needs_xmed) ii++;
                    if (el0.needs_xluft) ii += 3;
                }
                // Both sources are replaced even when the element does not need them, and both are
                // restored after fetch_data.
                var saved_xmed = el.src_xmed;
                el.src_xmed = est;
                var saved_xluft = el.src_xluft;
                el.src_xluft = est;
                if (el.needs_xmed)
                {
                    est.my_xmed = new to_xmed();
                    est.my_xmed.med_temp = Dim_tools.celsius(l_estimated[ii]);
                    ii++;
                }
                if (el.needs_xluft)
                {
                    est.my_xluft = ts_tools.create_object<to_xluft>();
                    // The three air values are read in the same order fetch_results wrote them,
                    // and the pressure is scaled back by Dim.Pa.
                    est.my_xluft.luft_temp = Dim_tools.celsius(l_estimated[ii]); ii++;
                    est.my_xluft.luft_absfeu = l_estimated[ii]; ii++;
                    est.my_xluft.luft_druck = l_estimated[ii] * Dim.Pa; ii++;
                }
                el.fetch_data();
                el.src_xmed = saved_xmed;
                el.src_xluft = saved_xluft;
            }
        }
        /// <summary>
        /// Has to run before a new calculation. It resets the histories and the step counter and
        /// lets every element prepare itself.
        /// </summary>
        public void first_step()
        {
            init_results();
            nr_steps_calculated = 0;
            foreach (var el in l_element)
                el.first_step();
        }
        public void last_step()
        {
            foreach (var el in l_element)
                el.last_step();
        }
        /// <summary>
        /// Runs one step in two phases. First all inputs are fetched, either normally in sort_fetch
        /// order or from the estimates. Then each element's action runs in list order and its
        /// control is refreshed. The histories are set up lazily if they are empty, and the step's
        /// values are recorded after all actions have run.
        /// </summary>
        public void one_calc_step(to_thread_calc_wrg thread, bool from_estimated = false)
        {
            if (from_estimated)
                implant_estimates();
            else
            {
                sort_fetch();
                foreach (var el in l_element_sorted)
                    el.fetch_data();
            }
            foreach (var el in l_element)
            {
                el.action(thread);
                if (el.control != null)
                    el.display();
            }
            if (ll_temp_history.IsNullOrEmpty())
                init_results();
            fetch_results();
            nr_steps_calculated++;
        }

        /// <summary>
        /// Full calculation. It stops quietly if the connections are invalid or no operating point
        /// is selected. Any exception, including one stored by the worker as last_ex, is shown in a
        /// box, and last_step runs only after a run that succeeds.
        /// </summary>
        private void btn_calc_Click(object sender, RoutedEventArgs e)
        {
            if (check_connections() == false) return;
            if (current_betrp == null) return;
            try
            {
                first_step();
                var thread = new to_thread_calc_wrg();
                thread.use_nachrechnung_fl = mnue_chk_nachrechnung_fl.IsChecked;
                thread.use_nachrechnung_fl_rf0 = mnue_chk_nachrechnung_fl_rf0.IsChecked;
                thread.use_nachrechnung_tw_6 = mnue_chk_nachrechnung_tw_6.IsChecked;
                thread.use_frostschutz_fl = mnue_chk_frostschutz_fl.IsChecked;
                thread.use_frostschutz_fl_rf0 = mnue_chk_frostschutz_fl_rf0.IsChecked;
                thread.sub = this;
                thread.from_estimated = false;
                // The stop condition for the worker. An empty schema_bak.terminate expression
                // stops it right away. Otherwise the expression is evaluated through head.eval and
                // stops the run when its value is not zero.
                thread.terminate = () =>
                {
                    if (schema_bak.terminate.IsNullOrWhiteSpace())
                        return true;
                    var res = head.eval(schema_bak.terminate, null);
                    if (res != (Dim)0.0)
                        return true;
                    return false;
                };
                var frm = new frm_progress();
                frm.set_report(double.NaN);
                frm.run_thread(thread);
                if (thread.last_ex != null)
                    throw thread.last_ex;
                last_step();
            }
            catch (Exception ex)
            {
                ts_ui_tools.exception_box(ex);
            }
        }

        /// <summary>
        /// Runs ten calculation threads one after another after a single first_step. The histories
        /// and the step counter therefore keep growing across all ten runs.
        /// </summary>
        private void btn_calc_10_Click(object sender, RoutedEventArgs e)
        {
            if (check_connections() == false) return;
            if (current_betrp == null) return;
            // thru iteration
            first_step();
            try
            {
                for (int i = 0; i < 10; i++)
                {
                    var thread = new to_thread_calc_wrg();
                    thread.use_nachrechnung_fl = mnue_chk_nachrechnung_fl.IsChecked;
                    thread.use_nachrechnung_fl_rf0 = mnue_chk_nachrechnung_fl_rf0.IsChecked;
                    thread.use_nachrechnung_tw_6 = mnue_chk_nachrechnung_tw_6.IsChecked;
                    thread.use_frostschutz_fl = mnue_chk_frostschutz_fl.IsChecked;
                    thread.use_frostschutz_fl_rf0 = mnue_chk_frostschutz_fl_rf0.IsChecked;
                    thread.sub = this;
                    thread.from_estimated = false;
                    var frm = new frm_progress();
                    frm.set_report(double.NaN);
                    frm.run_thread(thread);
                    if (thread.last_ex != null)
                        throw thread.last_ex;
                }
            }
            catch (Exception ex)
            {
                ts_ui_tools.exception_box(ex);
            }
        }

        /// <summary>
        /// Order of the estimate run: fit the current histories, implant the estimates into the
        /// elements, then clear the histories so the new run records fresh values. calc_estimates
        /// has to come before init_results because it reads the old histories.
        /// </summary>
        private void btn_estimate_Click(object sender, RoutedEventArgs e)
        {
            if (check_connections() == false) return;
            if (current_betrp == null) return;
            // read estimated values, calculate and fetch data
            try
            {
                calc_estimates();
                implant_estimates();
                init_results();
                var thread = new to_thread_calc_wrg();
                thread.use_nachrechnung_fl = mnue_chk_nachrechnung_fl.IsChecked;
                thread.use_nachrechnung_fl_rf0 = mnue_chk_nachrechnung_fl_rf0.IsChecked;
                thread.use_nachrechnung_tw_6 = mnue_chk_nachrechnung_tw_6.IsChecked;
                thread.use_frostschutz_fl = mnue_chk_frostschutz_fl.IsChecked;
                thread.use_frostschutz_fl_rf0 = mnue_chk_frostschutz_fl_rf0.IsChecked;
                thread.sub = this;
                thread.from_estimated = true;
                var frm = new frm_progress();
                frm.set_report(double.NaN);
                frm.run_thread(thread);
                if (thread.last_ex != null)
                    throw thread.last_ex;
            }
            catch (Exception ex)
            {
                ts_ui_tools.exception_box(ex);
            }
        }
        /// <summary>
        /// Resolves a variable name for expression expansion. A plain name is looked up in the
        /// variables of the context element. A name like "X.v" picks the element whose select name
        /// is X and looks up v there. Other forms, or names that cannot be resolved, give null.
        /// </summary>
        public string wrg_lookup(string id, string dim, string fmt, object context)
        {
            var a_id = id.Split('.');
            switch (a_id.Length)
            {
                case 1: if (true)
                    {
                        if (context is to_element_ el)
                        {
                            var d_var = el.get_vars();
                            return d_var.lookup(a_id[0], dim, fmt, context);
                        }
                        break;
                    }
                case 2: if (true)
                    {
                        var el = l_element.FirstOrDefault(e => e.element_select_name() == a_id[0]);
                        if (el != null)
                        {
                            var d_var = el.get_vars();
                            return d_var.lookup(a_id[1], dim, fmt, context);
                        }
                        break;
                    }
            }
            return null;
        }
        /// <summary>
        /// Passes wrg_lookup as the resolver with el as the context, so plain names in s resolve
        /// against el.
        /// </summary>
        public string expand_wrg(string s, to_element_ el)
        {
            return to_expand_dict.expand(s, wrg_lookup, el);
        }
        /// <summary>
        /// Shows each element's variables as description and key. A trailing " +" marks variables
        /// that have a set_dim.
        /// </summary>
        private void btn_welsaza_Click(object sender, RoutedEventArgs e)
        {
            var l = new List<string>();
            foreach (var el in l_element)
            {
                var d_var = el.get_vars();
                if (d_var.d_var.IsNullOrEmpty() == false)
                {
                    l.Add(el.element_select_name() + ":");
                    foreach (var kvp in d_var.d_var)
                        l.Add("  " + kvp.Value.description + " (" + kvp.Key + ")" + (kvp.Value.set_dim == null ? "" : " +"));
                }
            }
            ts_ui_tools.msg_box(String.Join("\r\n", l));
        }
        /// <summary>
        /// Same listing as btn_welsaza_Click, with each variable's current value added after a
        /// colon.
        /// </summary>
        private void btn_welsaza1_Click(object sender, RoutedEventArgs e)
        {
            var l = new List<string>();
            foreach (var el in l_element)
            {
                var d_var = el.get_vars();
                if (d_var.d_var.IsNullOrEmpty() == false)
                {
                    l.Add(el.element_select_name() + ":");
                    foreach (var kvp in d_var.d_var)
                        l.Add("  " + kvp.Value.description + " (" + kvp.Key + ")" + (kvp.Value.set_dim == null ? "" : " +") + ": " + kvp.Value.get_string("", ""));
                }
            }
            ts_ui_tools.msg_box(String.Join("\r\n", l));
        }
        private void btn_welsaza2_Click(object sender, RoutedEventArgs e)
        {
            ts_ui_tools.msg_box(String.Join("\r\n", get_vars(true, tq_expand_level.all)));
        }

        /// <summary>
        /// Only clears both combo boxes. It does not fill them again.
        /// </summary>
        private void fill_cmb_betrp()
        {
            cmb_set.Items.Clear();
            cmb_betrp.Items.Clear();
        }
        /// <summary>
        /// Rebuilds the set combo box and reselects the previous set by reference. If that set is
        /// no longer in l_betrp_set, current_betrp_set becomes null.
        /// </summary>
        void refresh_betrp_set()
        {
            var sel_set = current_betrp_set;
            cmb_set.Items.Clear();
            ComboBoxItem sel_set_item = null;
            foreach (var betrp_set in l_betrp_set)
            {
                var item = new ComboBoxItem() { Content = betrp_set.name, Tag = betrp_set };
                cmb_set.Items.Add(item);
                if (item.Tag == sel_set)
                    sel_set_item = item;
            }
            if (sel_set_item != null)
            {
                cmb_set.SelectedItem = sel_set_item;
                current_betrp_set = sel_set;
            }
            else
                current_betrp_set = null;
        }
        /// <summary>
        /// Switching sets saves the set-level variable values into the outgoing set before the
        /// incoming set's values are loaded, because set_betrp overwrites them. The point list is
        /// then rebuilt, and its first point is selected, or none if no set is selected.
        /// </summary>
        private void sel_set_changed(object sender, RoutedEventArgs e)
        {
            var sel_item = (cmb_set.SelectedItem as ComboBoxItem)?.Tag as to_wrg_betrp_set;
            // Exits early when the selection already matches, so reselecting the same set does not
            // save and reload its values.
            if (current_betrp_set == sel_item)
                return;
            var l_header = get_vars(true, tq_expand_level.betrp_set);
            if (current_betrp_set != null)
                current_betrp_set.l_value = get_betrp(l_header);
            if (sel_item != null)
                set_betrp(sel_item.l_value);
            current_betrp_set = sel_item;
            refresh_betrp();
            cmb_betrp.SelectedIndex = sel_item == null ? -1 : 0;
        }
        /// <summary>
        /// Appends the set, rebuilds the combo box and selects the new last entry.
        /// refresh_betrp_set keeps the previous set as current until the selection changes.
        /// </summary>
        public void add_set(to_wrg_betrp_set betrp_set)
        {
            // add betrp set
            l_betrp_set.Add(betrp_set);
            refresh_betrp_set();
            cmb_set.SelectedIndex = cmb_set.Items.Count - 1;
        }
        private void add_set(object sender, RoutedEventArgs e)
        {
            // The default name counts the existing entries, so two sets give "Satz 3". Cancelling
            // the prompt adds nothing.
            string name = "Satz " + (cmb_set.Items.Count + 1).format();
            if (ts_wpf_tools.prompt(ref name, "", "Name des neuen Betriebspunktsatzes", false, null) != ModalResult.OK)
                return;
            var betrp_set = new to_wrg_betrp_set() { name = name };
            add_set(betrp_set);
        }

        /// <summary>
        /// Remembers the current set and point by name, opens the set editor on l_betrp_set, and
        /// after OK restores the selection by name. If a name is gone, it falls back to the first
        /// set or point. With duplicate names, the first match wins.
        /// </summary>
        private void change_set(object sender, RoutedEventArgs e)
        {
            string sel_set_name = "";
            int ii = 1;
            foreach (var betrp_set in l_betrp_set)
            {
                if (betrp_set.name == current_betrp_set?.name)
                    sel_set_name = betrp_set.name;
                ii++;
            }
            string sel_name = "";
            if (current_betrp_set != null)
            {
                ii = 1;
                foreach (var betrp in current_betrp_set.l_wrg_betrp)
                {
                    if (betrp == current_betrp)
                        sel_name = betrp.name;
                    ii++;
                }
            }
            // The editor gets callbacks for renaming and for cloning with the variable context,
            // plus a context menu that lists the variables of the selected set. Returning false or
            // null from a callback after a cancelled prompt tells the editor nothing changed.
            if (ts_wpf_tools.edit<frm_betrp<to_wrg_betrp_set, Dictionary<string, to_expand_dict>>, List<to_wrg_betrp_set>>(null, ref l_betrp_set, frm =>
            {
                frm.context = get_vars_ex();
                frm.Title = "Betriebspunktsätze";
                frm.f_rename = tag =>
                {
                    var betrp_set = (to_wrg_betrp_set)tag;
                    var name = betrp_set.name;
                    if (ts_wpf_tools.prompt(ref name, "Neuer Name", "", false, null) != ModalResult.OK)
                        return false;
                    betrp_set.name = name;
                    return true;
                };
                frm.f_clone = tag =>
                {
                    var betrp_set = (to_wrg_betrp_set)tag;
                    var name = betrp_set.name;
                    if (ts_wpf_tools.prompt(ref name, "Neuer Name", "", false, null) != ModalResult.OK)
                        return null;
                    betrp_set = betrp_set.clone(frm.context);
                    betrp_set.name = name;
                    return betrp_set;
                };
                var cm = new ContextMenu();
                var item = new MenuItemEx();
                item.Header = "Variablenliste";
                item.Click += (s1, e1) =>
                {
                    var betrp_set = (frm.lbx_betrp.SelectedItem as ListBoxItem)?.Tag as to_wrg_betrp_set;
                    show_l_value(betrp_set?.l_value);
                };
                cm.Items.Add(item);
                frm.lbx_betrp.ContextMenu = cm;
            }) == ModalResult.OK)
            {
                current_betrp_set = l_betrp_set.IsNullOrEmpty() ? null : l_betrp_set[0];
                foreach (var betrp_set in l_betrp_set)
                    if (sel_set_name == betrp_set.name)
                    {
                        current_betrp_set = betrp_set;
                        break;
                    }
                refresh_betrp_set();
                current_betrp = current_betrp_set == null || current_betrp_set.l_wrg_betrp.IsNullOrEmpty() ? null : current_betrp_set.l_wrg_betrp[0];
                if (current_betrp != null)
                    foreach (var betrp in current_betrp_set.l_wrg_betrp)
                        if (sel_name == betrp.name)
                        {
                            current_betrp = betrp;
                            break;
                        }
                refresh_betrp();
            }
        }
        /// <summary>
        /// Rebuilds the point list of the current set and reselects the previous point by
        /// reference, or sets current_betrp to null. When no set is selected, the list stays empty
        /// and current_betrp is not changed.
        /// </summary>
        void refresh_betrp()
        {
            var sel_betrp = current_betrp;
            cmb_betrp.Items.Clear();
            ComboBoxItem sel_betrp_item = null;
            if (current_betrp_set != null)
            {
                foreach (var betrp in current_betrp_set.l_wrg_betrp)
                {
                    var item = new ComboBoxItem() { Content = betrp.name, Tag = betrp };
                    if (item.Tag == sel_betrp)
                        sel_betrp_item = item;
                    cmb_betrp.Items.Add(item);
                }
                if (sel_betrp_item != null)
                {
                    cmb_betrp.SelectedItem = sel_betrp_item;
                    current_betrp = sel_betrp;
                }
                else
                    current_betrp = null;
            }
        }
        /// <summary>
        /// Saves the outgoing point's point-level values and comment, then loads the incoming point
        /// and redisplays. current_betrp is assigned only at the end, so display_all runs while it
        /// still refers to the outgoing point.
        /// </summary>
        private void sel_betrp_changed(object sender, RoutedEventArgs e)
        {
            var sel_item = (cmb_betrp.SelectedItem as ComboBoxItem)?.Tag as to_wrg_betrp;
            if (current_betrp == sel_item) return;
            var l_header = get_vars(true, tq_expand_level.betrp);
            default_header.l_header = l_header;
            if (current_betrp != null)
            {
                current_betrp.l_value = get_betrp(l_header);
                current_betrp.comment = edt_betrp_comment.Text;
            }
            if (sel_item != null)
            {
                set_betrp(sel_item.l_value);
                edt_betrp_comment.Text = sel_item.comment;
            }
            display_all();
            current_betrp = sel_item;
        }
        /// <summary>
        /// Takes the current variable values as the new point's values and appends it to
        /// current_betrp_set, which must not be null. It then selects the point as the last combo
        /// entry and makes it current.
        /// </summary>
        public void add_betrp(to_wrg_betrp betrp)
        {
            var l = get_vars(true, tq_expand_level.betrp);
            default_header.l_header = l;
            betrp.l_value = get_betrp(l);
            //  add betrp
            current_betrp_set.l_wrg_betrp.Add(betrp);
            refresh_betrp();
            cmb_betrp.SelectedIndex = cmb_betrp.Items.Count - 1;
            current_betrp = betrp;
        }

        private void add_betrp(object sender, RoutedEventArgs e)
        {
            if (current_betrp_set == null) return;
            // Default name from the point count, so a set with three points proposes "Punkt 4".
            // Cancelling the prompt leaves the set unchanged.
            string name = "Punkt " + (current_betrp_set.l_wrg_betrp.Count + 1).format();
            if (ts_wpf_tools.prompt(ref name, "", "Name des neuen Betriebspunkts", false, null) != ModalResult.OK)
                return;
            var betrp = new to_wrg_betrp() { name = name };
            add_betrp(betrp);
        }
    }
}
