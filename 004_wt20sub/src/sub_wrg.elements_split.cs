/*
 * Defines medium-side WRG elements: an outlet probe that records temperatures, a plate heat
 * exchanger that adds heat, a formula-driven value, and elements that split or merge the medium
 * stream (valve, Y-piece, bypass). Most elements read their inputs from src_* elements in
 * fetch_data and keep results in new_* fields. action then copies them to the res_* fields that
 * the out_* properties return, so until action runs, readers still see the previous step. Each
 * splitting element owns a paired extra element, created in its constructor with a back-reference
 * to its master, which serves as a second inlet or outlet. Schema settings are edited through
 * setup_edit and copied back in retrieve_edit, run-time settings through edit_input, and add_vars
 * exposes fields as named variables at schema or betrp level.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using ns_clarion;
using ns_mat_classes;
using ns_tools;
using ns_wpf_ex;
using System.Windows;

namespace ns_wt20
{
    public partial class sub_wrg : ti_transfer_data<to_wrg_schema>, ti_transfer_data<to_wrg_data>, ti_subcontrol
    {
        // ------------- to_element_med_aus ------------------------------------------------------------------

        public class to_element_med_aus : to_element_wrg_
        {
            /// <summary>
            /// Outlet probe: it supplies nothing itself but reads the temperature of its xmed
            /// source and records one Celsius value per action call in l_temp, which show_info
            /// plots.
            /// </summary>
            public override string name_def
            {
                get { return "Medium: Austritt"; }
            }

            public override bool needs_xmed
            {
                get { return true; }
            }

            /// <summary>
            /// Null until first_step runs, which show_info checks for; entry 0 is the temperature
            /// at first_step, then one entry per action call.
            /// </summary>
            public List<double> l_temp;

            public override void first_step()
            {
                l_temp = new List<double>();
                // base.first_step runs before the recording call, and action(null) appends the
                // starting temperature so the series begins with the initial state; action does
                // not use the thread argument.
                base.first_step(); action(null);
            }

            public override bool has_action { get { return true; } }

            public override void action(to_thread_calc_wrg thread)
            {
                // Reads src_xmed directly, so the value is whatever the source has published when
                // action is called; src_xmed must be connected.
                l_temp.Add(Dim_tools.as_celsius(src_xmed.out_xmed.med_temp));
            }

            public override void show_info()
            {
                // Nothing to show before first_step has created the list.
                if (l_temp == null)
                {
                    return;
                }

                to_show_info_diagram frm = new to_show_info_diagram();

                frm.add(l_temp, "Temperatur [°C]");

                frm.ShowModal();
            }

            public override void add_vars(to_expand_dict d)
            {
                base.add_vars(d);
                // The source's variables are added only when an xmed source is connected.
                if (src_xmed != null)
                {
                    src_xmed.out_xmed.add_vars(d, true);
                }
            }

            public override string ToString()
            {
                // Falls back to "???" when there is no source or the source has no xmed output.
                return src_xmed?.out_xmed?.ToString() ?? "???";
            }
        }

        // ------------- to_element_wt_extra ------------------------------------------------------------------

        public class to_element_wt_extra : to_element_wrg_
        {
            /// <summary>
            /// Plate heat exchanger adding heat to the medium: fetch_data works out the power and
            /// the resulting outlet temperature into new_xmed, action publishes it as res_xmed,
            /// which out_xmed returns. Power starts at 0 kW.
            /// </summary>
            public static readonly Dim def_leistung = 0 * Dim.kW;

            /// <summary>
            /// Manual power, used when leistung_fix is set or no formula text exists.
            /// </summary>
            public Dim    in_leistung = def_leistung;
            public bool   leistung_fix = false;
            /// <summary>
            /// s_calc_leistung_def is the schema default formula; s_calc_leistung, set at run time,
            /// overrides it when not empty.
            /// </summary>
            public string s_calc_leistung_def = "";
            public string s_calc_leistung     = "";

            /// <summary>
            /// Power actually used in the last fetch_data, exposed read-only as calc_leistung.
            /// </summary>
            public Dim out_leistung = def_leistung;

            /// <summary>
            /// new_xmed holds the fetch_data result until action copies the reference to res_xmed;
            /// res_xmed starts as a fresh to_xmed so out_xmed is non-null before the first action.
            /// </summary>
            public to_xmed new_xmed;
            public to_xmed res_xmed = new to_xmed();

            /// <summary>
            /// Schema editor control created by setup_edit and released in retrieve_edit.
            /// </summary>
            private MultilineEdit edt_calc_leistung_def;

            public override string name_def
            {
                get { return "Platten-WT"; }
            }

            public override bool needs_med_spec
            {
                get { return true; }
            }

            public override bool needs_xmed
            {
                get { return true; }
            }

            public override bool needs_med_masstrom
            {
                get { return true; }
            }

            public override to_xmed out_xmed
            {
                get { return res_xmed; }
            }

            public override bool supplies_xmed
            {
                get { return true; }
            }

            public override void fetch_data()
            {
                // The xmed, med_spec and med_masstrom sources must all be connected; each is read
                // once per fetch.
                to_xmed     xmed = src_xmed.out_xmed;
                to_med_spec ms = src_med_spec.out_med_spec;
                Dim         d_med_masstrom = src_med_masstrom.out_med_masstrom;

                // Wenn s_calc_leistung leer ist, wird s_calc_leistung_def gewählt

                string s_calc_p_W = ts_tools.if_s0(s_calc_leistung, s_calc_leistung_def);

                // A fixed power takes precedence over any formula; when both formulas are empty
                // the manual power is used as well.
                if (leistung_fix || s_calc_p_W == "")
                {
                    out_leistung = in_leistung;
                }
                else
                {
                    out_leistung = head.eval(s_calc_p_W, this);
                }

                // Erwärmung
                Dim dt_temp = d_med_masstrom.is_zero() ? out_leistung : out_leistung / d_med_masstrom;

                // dt_temp is the enthalpy rise per kilogram, P / mass flow; with zero mass flow it
                // stays the plain power, but the loop below then does not run and the outlet
                // temperature equals the inlet temperature. Example: 10 kW at 0.5 kg/s gives 20
                // kJ/kg.
                Dim med_temp2 = xmed.med_temp;
                // Fixed-point iteration with four passes: cp is taken at the mean of the inlet
                // temperature and the current outlet estimate, ΔT = dt_temp / cp, and the estimate
                // is rebuilt from the inlet temperature. If cp is 4.2 kJ/(kg·K), the 20 kJ/kg
                // example gives about 4.8 K, and each pass refines cp for the new mean.
                for (int i = 0; i < 4 && !d_med_masstrom.is_zero(); i++)
                {
                    Dim w_cp = ms.med.f_wkap_fl(ts_tools.mean(xmed.med_temp, med_temp2), ms.konz);
                    Dim d_temp = dt_temp / w_cp;

                    med_temp2 = xmed.med_temp + d_temp;
                }

                // Only med_temp is set on the new object; other fields of the inlet xmed are not
                // copied over.
                new_xmed = new to_xmed();
                new_xmed.med_temp = med_temp2;
            }

            public override bool has_action { get { return true; } }

            public override void action(to_thread_calc_wrg thread)
            {
                // Publishing step: out_xmed reads res_xmed, so consumers see the previous result
                // until action runs, even though fetch_data has already computed new_xmed.
                res_xmed = new_xmed;
            }

            public override bool has_run_edit { get { return true; } }

            public override void edit_input()
            {
                // Run-time dialog: values are written back only on OK; cancelling leaves power,
                // fix flag and formula unchanged.
                frm_edit frm = new frm_edit();

                DimUpDown dedt_leistung = frm.add_dim_opt("Wärmeeinspeisung", "kW", "Fix?", out var chk_leistung_fix);
                dedt_leistung.ValueDim = in_leistung;
                chk_leistung_fix.IsChecked = leistung_fix;

                MultilineEdit edt_Pwt = frm.add_xedt("Wärmeeinspeisung (neu)");
                // An empty formula text here means the schema default formula applies.
                supply_var_fn(edt_Pwt, "Zusätzliche Wärmeeinspeisung via Platten-WT. Vorgabewert (wenn leer): Siehe Schema.");
                edt_Pwt.Text = s_calc_leistung;

                if (frm.ShowModal() == ModalResult.OK)
                {
                    in_leistung   = dedt_leistung.ValueDim;
                    // An undetermined checkbox state counts as not fixed.
                    leistung_fix  = chk_leistung_fix.IsChecked.GetValueOrDefault();
                    s_calc_leistung = edt_Pwt.Text;
                }
            }

            public override void setup_edit(frm_edit frm)
            {
                // The control is stored on this instance so that retrieve_edit, called with this
                // instance as src, can read it back.
                base.setup_edit(frm);

                edt_calc_leistung_def = frm.add_xedt("Wärmeeinspeisung (Vorgabe)");
                supply_var_fn(edt_calc_leistung_def, "Zusätzliche Wärmeeinspeisung via Platten-WT.");
                edt_calc_leistung_def.Text = s_calc_leistung_def;
            }

            public override void retrieve_edit(frm_edit frm, to_element_ src)
            {
                // src is the instance whose setup_edit created the controls; its editor text is
                // copied into this element, and the cast result is used unchecked, so src must be
                // a to_element_wt_extra.
                var s = src as to_element_wt_extra;

                base.retrieve_edit(frm, s);

                s_calc_leistung_def = s.edt_calc_leistung_def.Text;
                // Clears the control reference once it has been read; a second retrieve_edit
                // without a new setup_edit would find it null.
                s.edt_calc_leistung_def = null;
            }

            public override void add_vars(to_expand_dict d)
            {
                base.add_vars(d);
                // Run-time (betrp) variables: in_leistung and the formula are writable, while
                // calc_leistung has no setter and is read-only. leistung_fix is exposed as 1/0,
                // and any non-zero value written sets it.
                d.add_dim(tq_expand_level.betrp, "Wärmeeinspeisung (Vorgabe)", "in_leistung", () => in_leistung, "kW", "0.#", value => in_leistung = value);
                d.add_dim(tq_expand_level.betrp, "Wärmeeinspeisung fix", "leistung_fix", () => leistung_fix ? 1 : 0, "", "", value => leistung_fix = value != 0);
                d.add_dim(tq_expand_level.betrp, "Wärmeeinspeisung (gerechnet)", "calc_leistung", () => out_leistung, "kW", "0.#");
                d.add_string(tq_expand_level.betrp, "Wärmeeinspeisung (Formel)",   "s_calc_leistung",     () => s_calc_leistung, value => s_calc_leistung = value);
                // The default formula is a schema-level variable, unlike the run-time override
                // above.
                d.add_string(tq_expand_level.schema, "Wärmeeinspeisung (Formel, Vorgabe)", "s_calc_leistung_def", () => s_calc_leistung_def, value => s_calc_leistung_def = value);
            }
        }

        // ------------- to_element_value ------------------------------------------------------------------

        public class to_element_value : to_element_wrg_
        {
            /// <summary>
            /// Evaluates a formula to a single value: fetch_data evaluates the run-time formula, or
            /// the schema default when that is empty, into new_value. action then publishes it as
            /// res_value, exposed as variable value in unit value_dim.
            /// </summary>
            public string s_calc_value_def = "";

            /// <summary>
            /// Run-time override; empty means the default formula is used.
            /// </summary>
            private string s_calc_value = "";
            /// <summary>
            /// Unit text, shown in the edit dialog caption and passed as the unit of the value
            /// variable.
            /// </summary>
            private string value_dim    = "";

            private Dim res_value;
            private Dim new_value;

            private MultilineEdit edt_calc_value_def;
            private TextBoxEx     edt_value_dim;

            public override string name_def
            {
                get { return "Gerechneter Wert"; }
            }

            public override void first_step()
            {
                // fetch_data and action both run here so res_value holds an evaluated result from
                // the first step on.
                base.first_step();
                fetch_data();
                action(null);
            }

            public override void fetch_data()
            {
                // Wenn s_calc_value leer ist, wird s_calc_value_def gewählt
                string s_calc = ts_tools.if_s0(s_calc_value, s_calc_value_def);
                // Evaluation goes through head.eval with this element as context, so formulas can
                // refer to %var_id() or %element_id.var_id(), as the edit dialog's tooltip says.
                new_value = head.eval(s_calc, this);
            }

            public override bool has_action { get { return true; } }

            public override void action(to_thread_calc_wrg thread)
            {
                res_value = new_value;
            }

            public override bool has_run_edit { get { return true; } }

            public override void edit_input()
            {
                frm_edit frm = new frm_edit();

                MultilineEdit edt_formel = frm.add_xedt($"Berechnung eines Wertes (Formel) [{value_dim}]");
                edt_formel.ToolTip = "Berechnung des Wertes. Bezug zu WRG-Variablen in der Form %var_id() oder %element_id.var_id()";

                // The dialog is pre-filled with the effective formula, so the default text appears
                // when no override exists.
                edt_formel.Text = ts_tools.if_s0(s_calc_value, s_calc_value_def);

                if (frm.ShowModal() == ModalResult.OK)
                {
                    // Saving an empty or unchanged text stores the default formula text as the
                    // override. Later changes to s_calc_value_def then no longer reach this
                    // element until s_calc_value is emptied again through its variable.
                    s_calc_value = ts_tools.if_s0(edt_formel.Text, s_calc_value_def);
                }
            }

            public override void setup_edit(frm_edit frm)
            {
                base.setup_edit(frm);

                edt_calc_value_def = frm.add_xedt("Berechnung eines Wertes (Vorgabe)");
                supply_var_fn(edt_calc_value_def, "Berechnung des Wertes.");
                edt_calc_value_def.Text = s_calc_value_def;

                edt_value_dim = frm.add_edt("Dimension");
                edt_value_dim.Text = value_dim;
            }

            public override void retrieve_edit(frm_edit frm, to_element_ src)
            {
                // Same pattern as the other elements: the schema controls are read from src's
                // editor and then nulled.
                var s = src as to_element_value;
                
                base.retrieve_edit(frm, s);

                s_calc_value_def = s.edt_calc_value_def.Text;
                s.edt_calc_value_def = null;

                value_dim = s.edt_value_dim.Text;
                s.edt_value_dim = null;
            }

            public override void add_vars(to_expand_dict d)
            {
                base.add_vars(d);
                // Dimension and default formula are schema-level; the override formula and the
                // read-only result are run-time level.
                d.add_string(tq_expand_level.schema, "Dimension",        "value_dim",     () => value_dim, value => value_dim = value);
                d.add_string(tq_expand_level.schema, "Formel (Vorgabe)", "s_calc_value_def", () => s_calc_value_def, value => s_calc_value_def = value);

                d.add_string(tq_expand_level.betrp,  "Formel", "s_calc_value", () => s_calc_value, value => s_calc_value = value);
                // value_dim is passed as a string when add_vars runs, so a later change of the
                // dimension only shows once the variables are registered again.
                d.add_dim(tq_expand_level.betrp,  "Wert", "value", () => res_value, value_dim, "");
            }
        }

        // ------------- to_element_split_ ------------------------------------------------------------------

        public class to_element_split_ : to_element_wrg_
        {
            /// <summary>
            /// Link to the paired extra element, the second inlet or outlet of the split;
            /// subclasses create it in their constructor and expose it through a typed extra
            /// property.
            /// </summary>
            public to_element_extra_ extra_;
        }

        public class to_element_extra_ : to_element_
        {
            /// <summary>
            /// Back-reference to the owning split element, set by the master's constructor; typed
            /// master properties cast it.
            /// </summary>
            public to_element_split_ master_;
        }

        // ------------- to_element_ventil ------------------------------------------------------------------

        public class to_element_ventil : to_element_split_
        {
            /// <summary>
            /// Valve that divides the incoming mass flow: the share res_bypass goes to its extra
            /// element and the rest leaves through the valve's own output. Example: 2 kg/s with
            /// bypass 0.25 gives 1.5 kg/s here and 0.5 kg/s at the extra.
            /// </summary>
            public    Dim    new_med_masstrom;
            public    Dim    res_med_masstrom = 0 * Dim.kg / Dim.s;

            /// <summary>
            /// Bypass share as a plain fraction from dim2r; new_bypass comes from fetch_data, and
            /// res_bypass is the published value used by both outputs.
            /// </summary>
            public    double new_bypass = 0;
            public    double res_bypass = 0;

            public string s_calc_bypass     = "";
            public string s_calc_bypass_def = "";

            /// <summary>
            /// Schema editor control, set in setup_edit and cleared in retrieve_edit.
            /// </summary>
            public MultilineEdit edt_calc_bypass_def;

            public to_element_ventil()
            {
                // The extra element is created through create_object and linked back, so each
                // valve owns its bypass outlet from construction on.
                extra = ts_tools.create_object<to_element_ventil_extra>();
                extra.master = this;
            }

            public override string name_def
            {
                get { return "Ventil"; }
            }

            public override bool needs_med_masstrom
            {
                get { return true; }
            }

            public override bool supplies_med_masstrom
            {
                get { return true; }
            }

            public override Dim out_med_masstrom
            {
                // Main flow is the published mass flow times (1 − bypass); the extra element
                // returns mass flow times bypass, so the two add up to res_med_masstrom.
                get { return res_med_masstrom * (1 - res_bypass); }
            }

            public to_element_ventil_extra extra
            {
                // Hard cast of extra_: an extra_ of another element type makes this getter throw.
                get { return (to_element_ventil_extra) extra_; }
                set { extra_ = value; }
            }

            public override void first_step()
            {
                // Computes and publishes at once so both outputs carry values from the start.
                fetch_data();
                action(null);
            }

            public override void fetch_data()
            {
                // The incoming flow is stored undivided; the split happens in the two output
                // getters.
                new_med_masstrom = src_med_masstrom.out_med_masstrom;

                // Wenn s_calc_bypass leer ist, wird s_calc_bypass_def gewählt
                string s_calc = ts_tools.if_s0(s_calc_bypass, s_calc_bypass_def);
                // With no formula at all there is no bypass and all flow goes through the main
                // output.
                if (s_calc == "")
                {
                    new_bypass = 0;
                }
                else
                {
                    // A null evaluation result counts as 0, and the Dim result becomes a plain
                    // number, so a formula yielding 0.3 sends 30 % to the extra element; values
                    // outside 0..1 are used as they are.
                    new_bypass = Dim_tools.dim2r(head.eval(s_calc, this) ?? 0);
                }
            }

            public override bool has_action
            {
                get { return true; }
            }

            public override void action(to_thread_calc_wrg thread)
            {
                // Both values are published together, so the main and bypass outputs come from the
                // same step.
                res_med_masstrom = new_med_masstrom;
                res_bypass   = new_bypass;
            }

            public override void setup_edit(frm_edit frm)
            {
                base.setup_edit(frm);

                edt_calc_bypass_def = frm.add_xedt("Bypass (Formel, Vorgabe)");
                supply_var_fn(edt_calc_bypass_def, "Berechnung des Bypassanteils.");
                edt_calc_bypass_def.Text = s_calc_bypass_def;
            }

            public override void retrieve_edit(frm_edit frm, to_element_ src)
            {
                var s = src as to_element_ventil;

                base.retrieve_edit(frm, s);

                s_calc_bypass_def = s.edt_calc_bypass_def.Text;
                s.edt_calc_bypass_def = null;
            }

            public override bool has_run_edit
            {
                get { return true; }
            }

            public override void edit_input()
            {
                frm_edit frm = new frm_edit();

                MultilineEdit edt_calc = frm.add_xedt("Bypass (Formel)");

                // The tooltip shows the default formula, which fetch_data uses while this override
                // is empty.
                supply_var_fn(edt_calc, $"Berechnung des Bypassanteils. Vorgabe: {s_calc_bypass_def}");

                edt_calc.Text = s_calc_bypass;

                if (frm.ShowModal() == ModalResult.OK)
                {
                    // Stored as entered; an empty text reverts to the default at the next
                    // fetch_data.
                    s_calc_bypass = edt_calc.Text;
                }
            }

            public override void add_vars(to_expand_dict d)
            {
                base.add_vars(d);
                d.add_string(tq_expand_level.schema, "Bypass (Formel, Vorgabe)", "s_calc_bypass_def", () => s_calc_bypass_def, x => s_calc_bypass_def = x);
                // The bypass share is read-only at run time, as is the bypass mass flow, which is
                // computed the same way as to_element_ventil_extra.out_med_masstrom.
                d.add_dim(tq_expand_level.betrp, "Bypass (%)", "res_bypass", () => res_bypass, "%", "0.#");
                d.add_string(tq_expand_level.betrp, "Bypass (Formel)", "s_calc_bypass", () => s_calc_bypass, x => s_calc_bypass = x);

                d.add_dim(tq_expand_level.betrp, "Massenstrom Bypass", "out_med_masstrom_extra", () => res_med_masstrom * res_bypass, "kg/s", "0.#");
            }
        }

        // ------------- to_element_ventil_extra -------------------------------------------------------------

        public class to_element_ventil_extra : to_element_extra_
        {
            /// <summary>
            /// Bypass outlet of a valve: it has no state of its own and supplies the master's
            /// published mass flow times the bypass share.
            /// </summary>
            public override bool supplies_med_masstrom
            {
                get { return true; }
            }

            public override Dim out_med_masstrom
            {
                // Reads the master's res_* values, so this output changes only when the master's
                // action runs.
                get { return master.res_med_masstrom * master.res_bypass; }
            }

            public to_element_ventil master
            {
                get { return (to_element_ventil) master_; }
                set { master_ = value; }
            }
        }

        // ------------- to_element_y ------------------------------------------------------------------------

        public class to_element_y : to_element_split_
        {
            /// <summary>
            /// Y-piece merging two medium streams: its own sources form one inlet and the sources
            /// of its extra element the other. fetch_data sums the mass flows and mixes the
            /// temperatures, and action publishes both.
            /// </summary>
            public      Dim  new_med_masstrom;
            public      Dim  res_med_masstrom;

            public       to_xmed    new_xmed;
            public       to_xmed    res_xmed = new to_xmed();

            public to_element_y()
            {
                // The extra element is the second inlet; it declares its own mass-flow and xmed
                // needs.
                extra_ = ts_tools.create_object<to_element_y_extra>();
                ((to_element_y_extra) extra_).master = this;
            }

            public override string name_def
            {
                get { return "Y-Stück"; }
            }

            public override bool needs_med_masstrom
            {
                get { return true; }
            }

            public override bool needs_xmed
            {
                get { return true; }
            }

            public override bool supplies_med_masstrom
            {
                get { return true; }
            }

            public override Dim out_med_masstrom
            {
                get { return res_med_masstrom; }
            }

            public override bool supplies_xmed
            {
                get { return true; }
            }

            public override to_xmed out_xmed
            {
                get { return res_xmed; }
            }

            public to_element_y_extra extra
            {
                get { return (to_element_y_extra) extra_; }
                set { extra_ = value; }
            }

            public override void first_step()
            {
                fetch_data();
                action(null);
            }

            public override void fetch_data()
            {
                Dim my_d_med_masstrom     = src_med_masstrom.out_med_masstrom;
                // The second inlet's flow is read through the extra element's sources, so both the
                // master and the extra must be connected.
                Dim extra_d_med_masstrom  = extra.src_med_masstrom.out_med_masstrom;

                new_med_masstrom = my_d_med_masstrom + extra_d_med_masstrom;

                to_xmed my_xmed    = src_xmed.out_xmed;
                to_xmed extra_xmed = extra.src_xmed.out_xmed;

                // Only med_temp is set on the new object.
                new_xmed = new to_xmed();
                if (!new_med_masstrom.is_zero())
                {
                    // The mixing weight is the second inlet's share of the total flow. Example: 1
                    // kg/s here and 3 kg/s at the extra give 4 kg/s in total and a weight of 0.75
                    // for the extra temperature.
                    new_xmed.med_temp = mix_media(my_xmed.med_temp, extra_xmed.med_temp, Dim_tools.dim2r(extra_d_med_masstrom / new_med_masstrom));
                }
                else
                {
                    // With no flow at all the two temperatures are averaged, which avoids dividing
                    // by a zero total.
                    new_xmed.med_temp = ts_tools.mean(my_xmed.med_temp, extra_xmed.med_temp);
                }
            }

            public override bool has_action
            {
                get { return true; }
            }

            public override void action(to_thread_calc_wrg thread)
            {
                res_med_masstrom = new_med_masstrom;
                res_xmed     = new_xmed;
            }
        }

        // ------------- to_element_y_extra -------------------------------------------------------------

        public class to_element_y_extra : to_element_extra_
        {
            /// <summary>
            /// Second inlet of a Y-piece: it only declares its needs, and the master reads its
            /// src_med_masstrom and src_xmed in fetch_data.
            /// </summary>
            public to_element_y master
            {
                get { return (to_element_y) master_; }
                set { master_ = value; }
            }

            public override bool needs_med_masstrom
            {
                get { return true; }
            }

            public override bool needs_xmed
            {
                get { return true; }
            }
        }

        // ------------- to_element_bypass_pwt ---------------------------------------------------------

        public partial class to_element_bypass_pwt : to_element_split_
        {
            /// <summary>
            /// Operating point, created on the first fetch_data and reused afterwards; fetch_data
            /// fills it with air and medium inlet conditions.
            /// </summary>
            public to_betrp_wt5  betrp;
            /// <summary>
            /// The to_element_wt chosen in the schema editor; null when none is selected.
            /// </summary>
            public to_element_wt wt_element;

            /// <summary>
            /// Formulas evaluated in fetch_data into theta_K_mix_Soll and theta_ZU_SOLL.
            /// </summary>
            public      string s_med_temp_soll       = "";
            public      string s_luft_temp_soll      = "";

            /// <summary>
            /// res_pwt is the object out_xmed returns; xmed_extra holds the extra element's source
            /// xmed after fetch_data.
            /// </summary>
            public      to_xmed     res_mix     = ts_tools.create_object<to_xmed>();
            public      to_xmed     res_pwt     = ts_tools.create_object<to_xmed>();
            public      to_xmed     xmed_extra  = new to_xmed();

            /// <summary>
            /// Main mass flow returned by out_med_masstrom; starts at 1000 kg/h.
            /// </summary>
            public      Dim    res_med_masstrom  = 1000 * Dim.kg / Dim.hour;

            /// <summary>
            /// Setpoints start at 20 °C and 0 °C until fetch_data evaluates the formulas;
            /// KVS_Q_dot_PWT starts at 0 kW and is exposed read-only as fremdleistung.
            /// </summary>
            private     Dim    theta_ZU_SOLL     = Dim_tools.celsius(20);
            private     Dim    theta_K_mix_Soll  = Dim_tools.celsius_0;
            private     Dim    KVS_Q_dot_PWT     = 0 * Dim.kW;

            public      double out_bypass;

            /// <summary>
            /// Run-time values of the two switches, used only while the matching fix flag is off.
            /// </summary>
            private bool _Fremdenergie  = true;
            public  bool _Frostschutzregelung  = true;

            private ComboBoxEx     cmb_wt;

            private MultilineEdit  edt_s_med_temp_soll;
            private MultilineEdit  edt_s_luft_temp_soll;
            private ToggleButton   tog_fix_Fremdenergie;
            private ToggleButton   tog_fix_Frostschutzregelung;

            private CheckBoxEx chk_fix_Fremdenergie;
            private CheckBoxEx chk_fix_Frostschutzregelung;

            /// <summary>
            /// fix_* flags, set in the schema, make the getters return the def_* values instead of
            /// the run-time ones.
            /// </summary>
            public bool fix_Fremdenergie  = false, fix_Frostschutzregelung  = false;
            public bool def_Fremdenergie  = true,  def_Frostschutzregelung  = true;

            public bool Fremdenergie
            {
                get
                {
                    // Example: with fix_Fremdenergie true and def_Fremdenergie false, the getter
                    // returns false whatever was last written.
                    return fix_Fremdenergie ? def_Fremdenergie : _Fremdenergie;
                }

                set
                {
                    // The setter stores the run-time value even while fixed; it takes effect once
                    // the fix flag is cleared.
                    _Fremdenergie = value;
                }
            }

            public bool Frostschutzregelung
            {
                get
                {
                    return fix_Frostschutzregelung ? def_Frostschutzregelung : _Frostschutzregelung;
                }

                set
                {
                    _Frostschutzregelung = value;
                }
            }

            public to_element_bypass_pwt()
            {
                // Creates and links the extra element the same way as the other split elements.
                extra_ = ts_tools.create_object<to_element_bypass_pwt_extra>();
                ((to_element_bypass_pwt_extra) extra_).master = this;
            }

            public override string name_def
            {
                get { return "Bypass"; }
            }

            public override bool needs_med_spec
            {
                get { return true; }
            }

            public override bool needs_xluft
            {
                get { return true; }
            }

            public override bool needs_xmed
            {
                get { return true; }
            }

            public override bool needs_luft_masstrom
            {
                get { return true; }
            }

            public override bool needs_med_masstrom
            {
                get { return true; }
            }

            public override bool has_run_edit
            {
                get
                {
                    return true;
                }
            }

            public override void edit_input()
            {
                frm_edit frm = new frm_edit();
                // Toggle index 0 stands for false and 1 for true, in the order of the captions.
                var tog_Fremdenergie = frm.add_toggle("Fremdenergie", "Keine|Berechnet");
                var tog_Frostschutzregelung = frm.add_toggle("Frostschutzregelung", "Deaktiviert|Aktiv");

                // Fixed switches are shown but cannot be changed at run time.
                tog_Fremdenergie.IsEnabled = !fix_Fremdenergie;
                tog_Frostschutzregelung.IsEnabled = !fix_Frostschutzregelung;

                // Shows the effective values, so a fixed switch displays its default.
                tog_Fremdenergie.SelectedIndex = Fremdenergie ? 1 : 0;
                tog_Frostschutzregelung.SelectedIndex = Frostschutzregelung ? 1 : 0;

                frm.Loaded += (s, e) =>
                {
                };


                if (frm.ShowModal() == ModalResult.OK)
                {
                    // On OK both setters run; for a fixed switch this only updates the hidden
                    // run-time value.
                    Fremdenergie = tog_Fremdenergie.SelectedIndex != 0;
                    Frostschutzregelung = tog_Frostschutzregelung.SelectedIndex != 0;
                }
            }

            public override void setup_edit(frm_edit frm)
            {
                base.setup_edit(frm);

                cmb_wt = frm.add_cmb("Lufterhitzer");

                ComboBoxItem cmb_wt_sel = null;

                // Lists every to_element_wt of the head's form as "id: name" with the element in
                // Tag; the current wt_element is preselected, and if it is not in the list nothing
                // is selected.
                foreach (var e_lst in head.frm.l_element)
                {
                    if (e_lst is to_element_wt tp)
                    {
                        ComboBoxItem cmb_wt_tp = new ComboBoxItem() { Content = tp.id + ": " + tp.name, Tag = tp };
                        cmb_wt.Items.Add(cmb_wt_tp);

                        if (tp == wt_element)
                        {
                            cmb_wt_sel = cmb_wt_tp;
                        }
                    }
                }

                cmb_wt.SelectedItem = cmb_wt_sel;

                edt_s_med_temp_soll = frm.add_xedt("Soll-Medientemperatur nach Y-Stück");
                supply_var_fn(edt_s_med_temp_soll, null);
                edt_s_med_temp_soll.Text = s_med_temp_soll;

                edt_s_luft_temp_soll = frm.add_xedt("Soll-Luftaustemperatur");
                supply_var_fn(edt_s_luft_temp_soll, null);
                edt_s_luft_temp_soll.Text = s_luft_temp_soll;

                // Each schema toggle holds the default value and its checkbox the fix flag.
                tog_fix_Fremdenergie       = frm.add_toggle_opt("Fremdenergie",        "Keine|Berechnet",      "Fix", out chk_fix_Fremdenergie);
                tog_fix_Frostschutzregelung = frm.add_toggle_opt("Frostschutzregelung", "Deaktiviert|Aktiv",    "Fix", out chk_fix_Frostschutzregelung);

                tog_fix_Fremdenergie.SelectedIndex  = def_Fremdenergie ? 1 : 0;
                tog_fix_Frostschutzregelung.SelectedIndex = def_Frostschutzregelung ? 1 : 0;

                chk_fix_Fremdenergie.IsChecked   = fix_Fremdenergie;
                chk_fix_Frostschutzregelung.IsChecked = fix_Frostschutzregelung;
            }

            public override void retrieve_edit(frm_edit frm, to_element_ src)
            {
                var s = src as to_element_bypass_pwt;

                base.retrieve_edit(frm, s);

                s_med_temp_soll = s.edt_s_med_temp_soll.Text;
                s.edt_s_med_temp_soll = null;

                s_luft_temp_soll = s.edt_s_luft_temp_soll.Text;
                s.edt_s_luft_temp_soll = null;

                // The element comes back from the selected item's Tag; no selection yields null.
                wt_element = (s.cmb_wt.SelectedItem as ComboBoxItem)?.Tag as to_element_wt;

                // Read from src's controls like the other values; index 0 means false.
                def_Fremdenergie = s.tog_fix_Fremdenergie.SelectedIndex != 0;
                def_Frostschutzregelung = s.tog_fix_Frostschutzregelung.SelectedIndex != 0;

                fix_Fremdenergie    = s.chk_fix_Fremdenergie.IsChecked.GetValueOrDefault();
                fix_Frostschutzregelung = s.chk_fix_Frostschutzregelung.IsChecked.GetValueOrDefault();

                s.cmb_wt = null;
            }

            public override bool supplies_xmed
            {
                get { return true; }
            }

            public override bool supplies_med_masstrom
            {
                get { return true; }
            }

            public override to_xmed out_xmed
            {
                get
                {
                    // Without Fremdenergie the output temperature is the inlet temperature: the
                    // getter copies it into res_pwt, so reading out_xmed changes res_pwt. With
                    // Fremdenergie, res_pwt is returned as it stands.
                    if (!Fremdenergie)
                    {
                        to_xmed xmed = src_xmed.out_xmed;
                        res_pwt.med_temp = xmed.med_temp;
                    }

                    return res_pwt;
                }
            }

            public override Dim out_med_masstrom
            {
                get
                {
                    return res_med_masstrom;
                }
            }

            public to_element_bypass_pwt_extra extra
            {
                get { return (to_element_bypass_pwt_extra)extra_; }
                set { extra_ = value; }
            }

            public override void add_vars(to_expand_dict d)
            {
                base.add_vars(d);
                // Run-time switches go through the properties, so writing one while fixed changes
                // only the hidden value; any non-zero value means true.
                d.add_dim(tq_expand_level.betrp, "Fremdenergie?",             "fremdenergie",              () => Fremdenergie ? 1 : 0, "", "", x => Fremdenergie = !x.is_zero());
                d.add_dim(tq_expand_level.betrp, "Frostschutzregelung?",            "frostschutzregelung",              () => Frostschutzregelung ? 1 : 0, "", "", x => Frostschutzregelung = !x.is_zero());
                // Fremdleistung, bypass share and both mass flows are read-only results.
                d.add_dim(tq_expand_level.betrp, "Fremdleistung",             "fremdleistung",              () => KVS_Q_dot_PWT, "kW", "0.##");
                d.add_dim(tq_expand_level.betrp, "Bypass",                  "bypass",          () => out_bypass, "%", "0.##");
                d.add_dim(tq_expand_level.betrp, "Haupt-Massenstrom",       "main_med_masstrom",    () => out_med_masstrom, "kg/h", "0.##");
                d.add_dim(tq_expand_level.betrp, "Bypass-Massenstrom",      "bypass_med_masstrom",  () => extra.out_med_masstrom, "kg/h", "0.##");
                d.add_string(tq_expand_level.schema, "Soll-Medientemperatur nach Y-Stück (Formel)", "s_med_temp_soll", () => s_med_temp_soll, x => s_med_temp_soll = x);
                d.add_string(tq_expand_level.schema, "Soll-Luftaustemperatur (Formel)", "s_luft_temp_soll", () => s_luft_temp_soll, x => s_luft_temp_soll = x);
                // Schema-level defaults and fix flags, stored as 1/0; any non-zero value written
                // means true.
                d.add_dim(tq_expand_level.schema, "Fremdenergie (Vorgabe)",  "def_Fremdenergie",       () => def_Fremdenergie?1:0, "", "", x => def_Fremdenergie = x != 0);
                d.add_dim(tq_expand_level.schema, "Fremdenergie aktiv  (Vorgabe)?", "fix_Fremdenergie",    () => fix_Fremdenergie ? 1 : 0, "", "", x => fix_Fremdenergie = x != 0);
                d.add_dim(tq_expand_level.schema, "Frostschutzregelung (Vorgabe)",   "def_Frostschutzregelung",() => def_Frostschutzregelung?1:0, "", "", x => def_Frostschutzregelung = x != 0);
                d.add_dim(tq_expand_level.schema, "Frostschutzregelung aktiv (Vorgabe)?",  "fix_Frostschutzregelung",    () => fix_Frostschutzregelung ? 1 : 0, "", "", x => fix_Frostschutzregelung = x != 0);
            }

            public override void fetch_data()
            {
                // Both setpoints are evaluated first, from the formulas entered in the schema
                // editor.
                theta_ZU_SOLL           = head.eval(s_luft_temp_soll, this);
                theta_K_mix_Soll        = head.eval(s_med_temp_soll,  this);

                // Created on the first call and reused, so later calls overwrite the same
                // operating point.
                if (betrp == null)
                {
                    betrp = ts_tools.create_object<to_betrp_wt5>();
                }

                to_xluft xair = src_xluft.out_xluft;

                // The air inlet state is copied before luft_volstrom is derived from
                // betrp.luft_dichte below.
                betrp.luft_temp_ein = xair.luft_temp;
                betrp.luft_absfeu_ein = xair.luft_absfeu;
                betrp.luft_druck    = xair.luft_druck;

                to_xmed  xmed = src_xmed.out_xmed;

                betrp.med_temp_ein = xmed.med_temp;

                to_med_spec  ms = src_med_spec.out_med_spec;

                betrp.med       = ms.med;
                betrp.med_konz  = ms.konz;

                // Volume flow is the dry air mass flow divided by the density read from betrp.
                betrp.luft_masstrom_trocken = src_luft_masstrom.out_luft_masstrom;
                betrp.luft_volstrom         = betrp.luft_masstrom_trocken / betrp.luft_dichte;

                betrp.med_masstrom          = src_med_masstrom.out_med_masstrom;

                // Medium density at inlet temperature and concentration; example: 1000 kg/h at
                // 1000 kg/m³ gives 1 m³/h.
                Dim d = to_tw_dim1.Dichte_K(betrp.med, betrp.med_konz, betrp.med_temp_ein);
                betrp.med_volstrom          = betrp.med_masstrom / d;

                // Keeps a reference to the xmed of the extra element's source.
                xmed_extra                  = extra.src_xmed.out_xmed;
            }
        }
    }
}
