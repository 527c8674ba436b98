/*
 * Defines elements of the sub_wrg simulation. A bypass element bisects the bypass fraction of a
 * medium flow until a mixed medium temperature hits its target, and a companion extra element
 * republishes that element's mixed medium and bypass mass flow. An element that changes the air
 * state passes the upstream air through sub_wrg.Befeuchten. A PI controller evaluates setpoint and
 * actual-value formulas, clamps both its integral sum and its output, and logs every step. A
 * diagram element collects x/y points and hands copies to a chart on the UI dispatcher. In each
 * element's first_step, base.first_step runs first, then fetch_data, then action.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Threading;
using Xceed.Wpf.Toolkit;
using Microsoft.Win32;
using ToggleButton = System.Windows.Controls.Primitives.ToggleButton;
using OxyPlot;
using OxyPlot.Series;
using OxyPlot.Annotations;
using OxyPlot.Axes;

using ns_tools;
using ns_wpf_ex;
using ns_clarion;
using ns_wpf_db;

namespace ns_wt20
{
  public partial class sub_wrg
  {
    public partial class to_element_bypass_pwt : to_element_split_
    {
      /// <summary>
      /// Bypass share of the mass flow, written at the end of action as BypassZU * delta_grad and
      /// read by to_element_bypass_pwt_extra.out_med_masstrom; it reads as zero kg/h until action
      /// has run.
      /// </summary>
      internal Dim res_bypass_masstrom = 0 * Dim.kg / Dim.hour;

      /// <summary>
      /// Outer loop bisects delta_grad, the bypass fraction in [0, 1]. The first pass forces
      /// delta_grad = 0, and later passes use the midpoint of grad_min and grad_max. The inner loop
      /// recalculates the exchanger with the reduced flow, and repeats only when Fremdenergie is
      /// set. The outer loop ends when the mixed temperature is within 0.05 K of theta_K_mix_Soll,
      /// or when the midpoint no longer changes.
      /// </summary>
      public override void action(to_thread_calc_wrg thread)
      {
        betrp.nachrechnung = true;

        to_tw_dim1.WT_Daten         d = new to_tw_dim1.WT_Daten();
        to_tw_dim1.Randbedingungen  b = new to_tw_dim1.Randbedingungen();

        // d and b are filled once and reused by every iteration; the loop overwrites b.m_dot_K and
        // may overwrite b.theta_KE, so values needed later are copied first.
        sub_wt5.extract_tw_dim(wt_element.geo, betrp, ref d, ref b, wt_element.geo.RR, wt_element.geo.lam_teil,
          wt_element.geo.Kreise
          ,null);
        d.f_report_calc = thread.signal_message;

        int iCount;
        var delta_grad = 0.0;
        iCount       = 1;
        delta_grad   = 0.0;
        // Captures the full mass flow before the loop rewrites b.m_dot_K; every split below is a
        // fraction of this value.
        var BypassZU = b.m_dot_K;        // MassenstromUntergrenze   [kg/h]

        double grad_max, grad_min;
        // The 0.7 only matters for the first Fremdenergie pass; after each exchanger calculation
        // it is replaced by the achieved ratio.
        var delta_grad_Ungen = 0.7;                       // Verhältnis: erreichter Temp.grad zu gewünschtem Temp.grad
        grad_max = 1.0;
        grad_min = 0.0;
        Dim th_KE2 = b.theta_KE;
        // th_KE1 keeps the original inlet temperature, while th_KE2 follows the Fremdenergie
        // adjustments. Without Fremdenergie both stay equal, so KVS_Q_dot_PWT comes out zero.
        Dim th_KE1 = th_KE2;
        Dim m_med_mix;

        do {
          // Example: the second pass takes mean(1, 0) = 0.5. If the mix is still below target,
          // grad_min becomes 0.5 and the next try is 0.75; otherwise the next try is 0.25. If the
          // forced first pass at 0 already reaches the target, grad_max becomes 0, the midpoint
          // equals delta_grad, and the loop stops with no bypass.
          delta_grad = ts_tools.mean(grad_max, grad_min);     // MassenstromUntergrenze für Bypass: 0 bedeutet: Pwt immer in Betrieb
          if (iCount == 1) delta_grad = 0.0;
          iCount++;
          int iCount2 = 0;

          do {
            if (thread.is_aborted()) throw new te_wt_calc(0, "");

            // Example: BypassZU = 1000 kg/h and delta_grad = 0.25 give 750 kg/h through the
            // exchanger and 250 kg/h bypassed.
            b.m_dot_K     = (BypassZU * (1 - delta_grad));                                  // MassenstromUntergrenze für Bypass
            Dim m_dot_ByP = BypassZU * delta_grad;

            //Fremdenergie
            if (Fremdenergie) {
              // Raises the medium inlet so that, at the last achieved ratio, the air outlet would
              // reach theta_ZU_SOLL. Example: theta_LE = -10 °C, theta_ZU_SOLL = 5 °C and ratio
              // 0.7 give -10 + 15/0.7 ≈ 11.43 °C.
              th_KE2   = b.theta_LE + ((theta_ZU_SOLL - b.theta_LE) / delta_grad_Ungen);
              b.theta_KE = th_KE2;
            }
            // Uses the Erhitzer_M1 calculation, whose P_2 becomes the ratio, when a
            // frost-protection flag is set and the air enters colder than the medium; the first
            // flag additionally needs x_LE to be nonzero.
            if ((thread.use_frostschutz_fl_rf0 && (b.theta_LE < b.theta_KE) && (b.x_LE != 0.0))
              || (thread.use_frostschutz_fl && (b.theta_LE < b.theta_KE)))
            {
              d                    = to_tw_dim1.WT_Nachrechn_Erhitzer_M1(d, b);
              delta_grad_Ungen = d.P_2;
            }
            else {
              d.Segmentfaktor_min    = 0;    // HEM-Faktor=1 i.d. WT_Nachrechnung
              d                      = to_tw_dim1.WT_Nachrechnung(d, b);
              // The ratio is taken from the last segment's air outlet. Example: theta_LE = 0 °C,
              // theta_KE = 20 °C and t_L2 = 14 °C give 0.7.
              delta_grad_Ungen   = Dim_tools.dim2r((d.RR[d.Anz_Segmente].t_L2 - b.theta_LE) / (b.theta_KE - b.theta_LE));
            }

            //Fremdenergie
            if (!Fremdenergie) break;

            // Without Fremdenergie the inner loop runs once. Otherwise it repeats until t_L2 is
            // within 0.05 K of theta_ZU_SOLL or iCount2 passes 100, which allows at most 101
            // calculations.
            iCount2++;
          } while ((iCount2 <= 100) && (Dim_tools.abs(d.RR[d.Anz_Segmente].t_L2 - theta_ZU_SOLL) >= 0.05 * Dim.K));

          // The last segment's medium temperatures, with the exchanger share 1 - delta_grad, give
          // the mixed medium temperature that drives the bisection.
          to_tw_dim1.Rohrreihendaten reihe = d.RR[d.Anz_Segmente];
          m_med_mix = mix_media(reihe.t_K1, reihe.t_K2, 1 - delta_grad, b.med, b.Konz);

          // With Frostschutzregelung off, only the single pass at delta_grad = 0 is run. The
          // second early exit checks the first segment's t_K2 rather than m_med_mix.
          if ((!Frostschutzregelung) || ((delta_grad == 0.0) && (d.RR[1].t_K2 >= theta_K_mix_Soll))) break;
          // A mix below target raises the lower bound, so the next midpoint bypasses more flow;
          // otherwise the upper bound drops.
          if (m_med_mix < theta_K_mix_Soll) grad_min = delta_grad;
          else grad_max = delta_grad;

        }
        while (!(Dim_tools.abs(m_med_mix - theta_K_mix_Soll) < 0.05 * Dim.K) && ts_tools.mean(grad_max, grad_min) != delta_grad);

        // Uses the full BypassZU and the heat capacity at the current b.theta_KE, which may
        // already be the adjusted value.
        KVS_Q_dot_PWT            = BypassZU * to_tw_dim1.Wärmekapazität_K(b.med, b.Konz, b.theta_KE) * (th_KE1 - th_KE2);
        // res_mix combines the extra medium temperature with th_KE1 at the final fraction, while
        // res_pwt keeps the unadjusted inlet temperature.
        res_mix.med_temp     = mix_media(xmed_extra.med_temp, th_KE1, delta_grad, b.med, b.Konz);
        res_pwt.med_temp     = th_KE1;

        // The two mass flows sum to BypassZU; out_bypass holds the fraction itself.
        res_med_masstrom = b.m_dot_K;
        res_bypass_masstrom = BypassZU * delta_grad;
        out_bypass = delta_grad;

      }

    }

    /// <summary>
    /// Companion element whose outputs all come from its master's results, so they only reflect a
    /// calculation after the master's action has run.
    /// </summary>
    public class to_element_bypass_pwt_extra : to_element_extra_
    {
      public new to_element_bypass_pwt master
      {
        // Explicit cast: a master_ of any other element type throws InvalidCastException here,
        // while the setter accepts any value.
        get { return (to_element_bypass_pwt)master_; }
        set { master_ = value; }
      }

      public override bool needs_xmed { get { return true; } }
      public override bool supplies_xmed { get { return true; } }
      public override to_xmed out_xmed { get { return master.res_mix; } }

      public override bool supplies_med_masstrom { get { return true; } }
      public override Dim out_med_masstrom
      {
        get {
          var res = master.res_bypass_masstrom;
          if (!res.is_zero()) ts_tools.nop();
          return res;
        }
      }
    }

    public class to_element_befeuchtung : to_element_wrg_
    {
      public override string name_def { get { return "Befeuchtung"; } }

      public override bool needs_xluft { get { return true; } }
      /// <summary>
      /// A missing upstream gives a fresh default object. A Befeuchtungsgrad of zero or below
      /// returns the upstream object itself, unchanged. Only a positive value runs Befeuchten.
      /// </summary>
      public override to_xluft out_xluft
      {
        get {
          var xluft = src_xluft?.out_xluft;
          if (xluft == null) return ts_tools.create_object<to_xluft>();
          if (Befeuchtungsgrad <= 0.0) return xluft;
          return sub_wrg.Befeuchten(xluft, Befeuchtungsgrad, wasser_temp);
        }
      }
      public override bool supplies_xluft { get { return true; } }

      /// <summary>
      /// Kept as the scaled double from the "%" editor; the add_vars setter converts incoming Dim
      /// values with dim2r.
      /// </summary>
      public double Befeuchtungsgrad = 0.0;
      public Dim wasser_temp = Dim_tools.celsius(20);

      public override bool has_run_edit { get { return true; } }

      /// <summary>
      /// Fields are written only on OK; cancelling leaves both values as they were.
      /// </summary>
      public override void edit_input()
      {
        var frm = new frm_edit();
        var g = frm.add_dim("Befeuchtungsgrad", "%");
        var t = frm.add_dim("Wassertemperatur", "°C");
        g.ValueDim = Befeuchtungsgrad;
        t.ValueDim = wasser_temp;
        if (frm.ShowModal() != ModalResult.OK) return;
        Befeuchtungsgrad = g.ValueScaled;
        wasser_temp = t.ValueDim;
      }

      public override void add_vars(to_expand_dict d)
      {
        base.add_vars(d);
        d.add_dim(tq_expand_level.betrp, "Befeuchtungsgrad", "Befeuchtungsgrad", () => Befeuchtungsgrad, "%"
          , setter: x => Befeuchtungsgrad = Dim_tools.dim2r(x));
        d.add_dim(tq_expand_level.betrp, "Wassertemperatur", "wasser_temp", () => wasser_temp, "°C", setter: x => wasser_temp = x);
        // Reading out_xluft here evaluates the upstream air and the current Befeuchtungsgrad at
        // call time.
        out_xluft.add_vars(d, true);
      }

      public override string ToString()
      {
        return Dim_tools.xformat_dim(Befeuchtungsgrad, 0.01, "%", "0");
      }
    }

    /// <summary>
    /// PI controller. Schema fields, meaning formulas, units and default factors, are edited
    /// through setup_edit/retrieve_edit, and run values through edit_input. first_step fixes the
    /// limits and the initial sum, and action computes each new Stellwert from soll and ist.
    /// </summary>
    public class to_element_regler : to_element_wrg_
    {
      public override string name_def { get { return "Regler"; } }

      /// <summary>
      /// Unit names: input_dim strips the unit from soll - ist, and output_dim re-attaches one to
      /// the result.
      /// </summary>
      public string input_dim = "", output_dim = "";
      public string src_soll = "", src_ist = "";
      public double factor_p_def = 0.0, factor_i_def = 0.0;
      public string s_min = "", s_max = "", s_start = "";
      /// <summary>
      /// NaN factors mean "not set" and are filled from the defaults by set_factor. min, max and
      /// start apply only when the matching _fix flag is true; otherwise the formulas s_min, s_max
      /// and s_start are used.
      /// </summary>
      public double factor_p = double.NaN, factor_i = double.NaN, min = 0.0, max = 0.0, start = 0.0;
      public bool min_fix = false, max_fix = false, start_fix = false;
      public bool active = true;
      public double stellwert_inactive;
      /// <summary>
      /// Histories with one entry per action call, recreated in first_step; show_info treats a null
      /// l_delta as "never run".
      /// </summary>
      public List<double> l_delta, l_stellwert, l_sum;

      public double sum = 0.0;
      public Dim soll;
      public Dim ist;
      public Dim stellwert = null;

      TextBoxEx edt_input_dim, edt_output_dim;
      MultilineEdit edt_src_soll, edt_src_ist;
      DimUpDown edt_factor_p_def, edt_factor_i_def;
      MultilineEdit edt_s_min, edt_s_max, edt_s_start;

      /// <summary>
      /// Only NaN is replaced, so an explicit 0 factor is kept.
      /// </summary>
      void set_factor()
      {
        if (double.IsNaN(factor_p)) factor_p = factor_p_def;
        if (double.IsNaN(factor_i)) factor_i = factor_i_def;
      }

      /// <summary>
      /// Effective clamping limits for sum and output, resolved in first_step.
      /// </summary>
      private double min_run, max_run;

      public override bool has_run_edit { get { return true; } }

      /// <summary>
      /// The tooltips show the current formula results. A failing formula is reported with
      /// exception_box and shows 0.
      /// </summary>
      public override void edit_input()
      {
        var frm = new frm_edit();

        set_factor();
        var fpdef = frm.add_dim("Faktor P", "");
        var fidef = frm.add_dim("Faktor I", "");
        var min = frm.add_dim_opt("Minimalwert", $"*{output_dim}", "Fix?", out CheckBoxEx minfix);
        var max = frm.add_dim_opt("Maximalwert", $"*{output_dim}", "Fix?", out CheckBoxEx maxfix);
        var start = frm.add_dim_opt("Startwert (I≠0)", $"*{output_dim}", "Fix?", out CheckBoxEx startfix);
        fpdef.ValueDim = factor_p;
        fidef.ValueDim = factor_i;
        fpdef.ToolTip = "Vorgabe: " + factor_p_def.format_print();
        fidef.ToolTip = "Vorgabe: " + factor_i_def.format_print();

        var vmin = 0.0;
        try { vmin = head.eval(this.s_min, this).dim2r(); } catch (Exception e) { e.exception_box(); }
        min.ValueDim = this.min;
        minfix.IsChecked = this.min_fix;
        min.ToolTip = "Vorgabe: " + vmin.format_print();

        var vmax = 0.0;
        try { vmax = head.eval(this.s_max, this).dim2r(); } catch (Exception e) { e.exception_box(); }
        max.ValueDim = this.max;
        maxfix.IsChecked = this.max_fix;
        max.ToolTip = "Vorgabe: " + vmax.format_print();

        var vstart = 0.0;
        try { vstart = head.eval(this.s_start, this).dim2r(); } catch (Exception e) { e.exception_box(); }
        start.ValueDim = this.start;
        startfix.IsChecked = this.start_fix;
        start.ToolTip = "Vorgabe: " + vstart.format_print();

        // A checked box here means the controller is inactive and outputs stellwert_inactive.
        var sti = frm.add_dim_opt("Stellwert", $"*{output_dim}", "Fix?", out CheckBoxEx stfix);
        sti.ValueScaled = this.stellwert_inactive;
        stfix.IsChecked = !this.active;

        if (frm.ShowModal() != ModalResult.OK) return;

        this.factor_p = fpdef.ValueScaled;
        this.factor_i = fidef.ValueScaled;
        this.min = min.ValueScaled;
        this.min_fix = minfix.IsChecked.GetValueOrDefault();
        this.max = max.ValueScaled;
        this.max_fix = maxfix.IsChecked.GetValueOrDefault();
        max_run = max_fix ? max.ValueScaled : vmax;
        this.start = start.ValueScaled;
        this.start_fix = startfix.IsChecked.GetValueOrDefault();
        this.active = !stfix.IsChecked.GetValueOrDefault();
        this.stellwert_inactive = sti.ValueScaled;
      }

      public override void setup_edit(frm_edit frm)
      {
        base.setup_edit(frm);

        edt_input_dim = frm.add_edt("Eingabedimension (Differenz)");
        edt_output_dim = frm.add_edt("Ausgabedimension");
        edt_src_soll = frm.add_xedt("Sollwert (Formel)");
        edt_src_ist = frm.add_xedt("Istwert (Formel)");

        edt_factor_p_def = frm.add_dim("Faktor P (Vorgabe)", "");
        edt_factor_i_def = frm.add_dim("Faktor I (Vorgabe)", "");

        edt_s_min = frm.add_xedt("Formel für Minimalwert");
        edt_s_max = frm.add_xedt("Formel für Maximalwert");
        edt_s_start = frm.add_xedt("Formel für Startwert (I≠0)");

        edt_input_dim.Text = input_dim;
        edt_output_dim.Text = output_dim;

        supply_var_fn(edt_src_soll, "Berechnung des Sollwerts.");
        edt_src_soll.Text = src_soll;

        supply_var_fn(edt_src_ist, "Berechnung des Istwerts.");
        edt_src_ist.Text = src_ist;

        edt_factor_p_def.ValueDim = factor_p_def;
        edt_factor_i_def.ValueDim = factor_i_def;

        edt_s_min.Text = s_min;
        supply_var_fn(edt_s_min);
        edt_s_min.f_supply_menu += ts_dbt_tools.supply_menu_dim;
        edt_s_max.Text = s_max;
        supply_var_fn(edt_s_max);
        edt_s_max.f_supply_menu += ts_dbt_tools.supply_menu_dim;

        edt_s_start.ToolTip = "Startwert der Summe, die um Differenz * I-Faktor bei jedem Schritt geändert wird.";
        edt_s_start.Text = s_start;
        supply_var_fn(edt_s_start);
        edt_s_start.f_supply_menu += ts_dbt_tools.supply_menu_dim;
      }

      /// <summary>
      /// src is cast with as; if it is not a to_element_regler, s is null and the first editor
      /// access throws. Each editor reference is nulled after reading.
      /// </summary>
      public override void retrieve_edit(frm_edit frm, to_element_ src)
      {
        var s = src as to_element_regler;
        base.retrieve_edit(frm, s);

        input_dim = s.edt_input_dim.Text; s.edt_input_dim = null;
        output_dim = s.edt_output_dim.Text; s.edt_output_dim = null;
        src_soll = s.edt_src_soll.Text; s.edt_src_soll = null;
        src_ist = s.edt_src_ist.Text; s.edt_src_ist = null;
        factor_p_def = s.edt_factor_p_def.ValueScaled; s.edt_factor_p_def = null;
        factor_i_def = s.edt_factor_i_def.ValueScaled; s.edt_factor_i_def = null;
        s_min = s.edt_s_min.Text; s.edt_s_min = null;
        s_max = s.edt_s_max.Text; s.edt_s_max = null;
        s_start = s.edt_s_start.Text; s.edt_s_start = null;
      }

      /// <summary>
      /// Order matters: factors are filled before action uses them, and limits are resolved before
      /// sum is clamped. max_run is raised to at least min_run. Example: min 5 and max 3 pin the
      /// output to 5. With factor_i = 0, sum starts at 0 and stays there, because each step adds 0
      /// * delta before clamping to the range.
      /// </summary>
      public override void first_step()
      {
        set_factor();
        l_delta = new List<double>();
        l_stellwert = new List<double>();
        l_sum = new List<double>();
        min_run = min_fix ? min : head.eval(s_min, this).dim2r();
        max_run = max_fix ? max : head.eval(s_max, this).dim2r();
        max_run = max_run.max(min_run);
        ist = head.eval(src_ist, this);

        base.first_step();
        fetch_data();
        // The start value is not clamped here; the first action clamps it together with the first
        // integral step.
        sum = (factor_i == 0.0) ? 0.0 : (start_fix ? start : head.eval(s_start, this).dim2r());
        action(null);
      }

      private const string en_input_dim = "input_dim", en_output_dim = "output_dim", en_src_soll = "src_soll", en_src_ist = "src_ist",  
          en_s_min = "s_min", en_s_max = "s_max";

      public override void fetch_data()
      {
        soll = head.eval(src_soll, this);
        ist = head.eval(src_ist, this);
      }

      public override bool has_action { get { return true; } }

      /// <summary>
      /// Example: factor_p 2, factor_i 0.5, sum 1, delta 3 and range [0, 10] give sum 2.5 and
      /// output 8.5. With delta 6, the sum is 4 and the output of 16 is clamped to 10. Clamping the
      /// sum keeps it from growing past the limits. When inactive, the unclamped stellwert_inactive
      /// is output, the sum is kept, and all three lists are still appended.
      /// </summary>
      public override void action(sub_wrg.to_thread_calc_wrg thread)
      {
        double new_stellwert;
        var delta = Dim_tools.undim(soll - ist, input_dim);
        if (active) {
          sum = (sum + factor_i * delta).put_in_range(min_run, max_run);
          new_stellwert = (factor_p * delta + sum).put_in_range(min_run, max_run);
        } else {
          new_stellwert = stellwert_inactive;
        }
        stellwert = Dim_tools.redim(new_stellwert, output_dim);
        l_delta.Add(delta);
        l_stellwert.Add(new_stellwert);
        l_sum.Add(sum);
      }

      public override void add_vars(to_expand_dict d)
      {
        base.add_vars(d);
        // Stellwert and the run values are exposed at betrp level, while the formulas and defaults
        // are schema level.
        d.add_dim(tq_expand_level.betrp, "Stellwert", "stellwert", () => stellwert, output_dim);
        d.add_string(tq_expand_level.schema, "Eingabedimension", en_input_dim, () => input_dim, x => input_dim = x);
        d.add_string(tq_expand_level.schema, "Ausgabedimension", en_output_dim, () => output_dim, x => output_dim = x);
        d.add_string(tq_expand_level.schema, "Sollwert (Formel)", en_src_soll, () => src_soll, x => src_soll = x);
        d.add_string(tq_expand_level.schema, "Istwert (Formel)", en_src_ist, () => src_ist, x => src_ist = x);
        d.add_string(tq_expand_level.schema, "Minimum (Formel)", en_s_min, () => s_min, x => s_min = x);
        d.add_string(tq_expand_level.schema, "Maximum (Formel)", en_s_max, () => s_max, x => s_max = x);
        d.add_string(tq_expand_level.schema, "Startwert (Formel)", "s_start", () => s_start, x => s_start = x);
        d.add_dim(tq_expand_level.schema, "Faktor P (Vorgabe)", "factor_p_def", () => factor_p_def, "", "", x => factor_p_def = x.dim2r());
        d.add_dim(tq_expand_level.schema, "Faktor I (Vorgabe)", "factor_i_def", () => factor_i_def, "", "", x => factor_i_def = x.dim2r());
        d.add_dim(tq_expand_level.betrp, "Faktor P", "factor_p", () => factor_p, "", "", x => factor_p = x.dim2r());
        d.add_dim(tq_expand_level.betrp, "Faktor I", "factor_i", () => factor_i, "", "", x => factor_i = x.dim2r());
        d.add_dim(tq_expand_level.betrp, "Minimum", "min", () => min, "", "", x => min = x.dim2r());
        d.add_dim(tq_expand_level.betrp, "Maximum", "max", () => max, "", "", x => max = x.dim2r());
        d.add_dim(tq_expand_level.betrp, "Startwert", "start", () => start, "", "", x => start = x.dim2r());
        // Exposed as 1/0; the setter treats any nonzero value as active.
        d.add_dim(tq_expand_level.betrp, "Aktiv?", "active", () => active ? 1 : 0, "", "", x => active = !x.is_zero());
        d.add_dim(tq_expand_level.betrp, "Stellwert wenn inaktiv", "stellwert_inactive", () => stellwert_inactive, "", "", x => stellwert_inactive = x.dim2r());
      }

      public override string ToString()
      {
        // Before set_factor has run, the factors may still be NaN.
        return "PI-Regler " + factor_p.format_print("0.###") + " " + factor_i.format_print("0.###");
      }

      /// <summary>
      /// Nothing to show until first_step has created the histories.
      /// </summary>
      public override void show_info()
      {
        if (l_delta == null) return;
        var frm = new to_show_info_diagram();
        frm.add(l_delta, "Soll - Ist [" + input_dim + "]");
        frm.add(l_sum, "Summe []");
        frm.add(l_stellwert, "Stellwert [" + output_dim + "]");
        frm.ShowModal();
      }

      public override void extract_dict_data(Dictionary<string, object> d)
      {
        base.extract_dict_data(d);
      }

      public override Dictionary<string, object> as_dict_data()
      {
        var res = base.as_dict_data();
        return res;
      }
    }

    public partial class to_element_diagram : to_element_wrg_
    {
      /// <summary>
      /// Collected points, recreated in first_step and trimmed to max_point in action.
      /// </summary>
      public List<DataPoint> l;

      public override string name_def { get { return "Diagramm"; } }

      public Dim x, y;

      TextBoxEx edt_name_x, edt_name_y;
      MultilineEdit edt_src_x, edt_src_y;
      TextBoxEx edt_dim_x, edt_dim_y;
      CheckBoxEx chk_extra_window;
      CheckBoxEx chk_close_after_sim;
      DimUpDown edt_max_point;

      public override void setup_edit(frm_edit frm)
      {
        base.setup_edit(frm);

        edt_name_x = frm.add_edt("X-Achsenbeschriftung");
        edt_src_x = frm.add_xedt("X-Werte (Formel)");
        edt_dim_x = frm.add_edt("X-Dimension");
        edt_name_y = frm.add_edt("Y-Achsenbeschriftung");
        edt_src_y = frm.add_xedt("Y-Werte (Formel)");
        edt_dim_y = frm.add_edt("Y-Dimension");
        chk_extra_window = frm.add_chk("Im eigenen Fenster");
        chk_close_after_sim = frm.add_chk("Fenster nach Simulation schließen");
        edt_max_point = frm.add_dim("Max. Anz. Punkte im Diagramm", "");

        edt_name_x.Text = name_x;
        edt_name_x.ToolTip = "\"-\" => keine Achse";
        edt_src_x.Text = s_src_x;
        supply_var_fn(edt_src_x);
        edt_dim_x.Text = s_dim_x;
        
        edt_name_y.Text = name_y;
        edt_name_y.ToolTip = "\"-\" => keine Achse";
        edt_src_y.Text = s_src_y;
        supply_var_fn(edt_src_y);
        edt_dim_y.Text = s_dim_y;
        chk_extra_window.IsChecked = extra_window;
        chk_extra_window.ToolTip = "Wenn angehakt, dann im eigenen Fenster, sonst innerhalb Oberfläche";
        chk_close_after_sim.IsChecked = close_after_sim;
        edt_max_point.FormatString = "0"; edt_max_point.ValueScaled = max_point;
        edt_max_point.ToolTip = "0 => keine Beschränkung";
      }

      public override void retrieve_edit(frm_edit frm, to_element_ src)
      {
        var s = src as to_element_diagram;
        base.retrieve_edit(frm, s);

        name_x = s.edt_name_x.Text; s.edt_name_x = null;
        s_src_x = s.edt_src_x.Text; s.edt_src_x = null;
        s_dim_x = s.edt_dim_x.Text; s.edt_dim_x = null;
        name_y = s.edt_name_y.Text; s.edt_name_y = null;
        s_src_y = s.edt_src_y.Text; s.edt_src_y = null;
        s_dim_y = s.edt_dim_y.Text; s.edt_dim_y = null;
        extra_window = s.chk_extra_window.IsChecked.GetValueOrDefault(); s.chk_extra_window = null;
        close_after_sim = s.chk_close_after_sim.IsChecked.GetValueOrDefault(); s.chk_close_after_sim = null;
        // Rounded to an integer; 0 means action never trims.
        max_point = s.edt_max_point.ValueScaled.round_i(); s.edt_max_point = null;
      }

      /// <summary>
      /// Closes any earlier window and clears the host grid, so each run starts with a new chart.
      /// series is reset so that the first action adds a fresh series.
      /// </summary>
      public override void first_step()
      {
        if (frm != null) {
          frm.frm.Close();
          frm = null;
        }
        grd.Children.Clear();

        frm = new to_show_info_diagram();
        frm.frm.PersistentNamePrefix = "wrg-diagram " + name;
        // Once the user closes the window, frm becomes null and action stops posting updates.
        frm.frm.Closing += (s, e) => frm = null;
        
        series = null;
        l = new List<DataPoint>();

        base.first_step();
        fetch_data();
        action(null);

        // Showing or embedding is queued on the grid's dispatcher, after the first point has been
        // added.
        if (extra_window)
          grd.call_async(() => frm.Show());
        else
          grd.call_async(() => {
            grd.Children.Clear();
            grd.Children.Add(frm.pnl);
          });
      }

      /// <summary>
      /// Without close_after_sim, the chart stays visible after the run.
      /// </summary>
      public override void last_step()
      {
        if (close_after_sim) {
          if (frm != null) {
            frm.frm.Close();
            frm = null;
          }
          grd.Children.Clear();
        }
      }

      public override void fetch_data()
      {
        x = head.eval(s_src_x, this);
        y = head.eval(s_src_y, this);
      }

      public override bool has_action { get { return true; } }

      /// <summary>
      /// Example: with max_point 100, the 101st point removes the oldest one. A copy lc is passed
      /// to the UI callback, so later changes to l do not reach a queued update. The first callback
      /// creates the series, and later ones refresh it.
      /// </summary>
      public override void action(sub_wrg.to_thread_calc_wrg thread)
      {
        l.Add(new DataPoint(Dim_tools.undim(x, s_dim_x), Dim_tools.undim(y, s_dim_y)));

        if (max_point > 0) {
          while (l.Count > max_point) l.RemoveAt(0);
        }

        if (frm != null) {
          var lc = new List<DataPoint>(l);
          grd.call_async(() => {
            if (series == null) {
              series = frm.add_xy(lc, name_x + " [" + s_dim_x + "]", name_y + " [" + s_dim_y + "]");
            } else {
              to_show_info_diagram.refresh_series_xy(series, lc);
              frm.refresh();
            }
          });
        }
      }
    }
  }

}
