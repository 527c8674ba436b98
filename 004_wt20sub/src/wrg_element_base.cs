/*
 * Defines the base element of the sub_wrg editor together with formula evaluation over element
 * variables and a small window that stacks line plots. An element announces its data links through
 * the needs_* and supplies_* flags and reads its inputs from the src_* elements' out_* properties.
 * add_vars turns those values into named variables, and get_vars collects them on each call.
 * to_el_head.eval compiles a formula against the variables of the given element and of every
 * element on the form. display1 uses eval on the s_hide formula to decide visibility, and
 * edit_display's dialog writes its values back through one closure that serves both the element
 * itself and a new copy.
 */
using MPFitLib;
using ns_clarion;
using ns_tools;
using ns_wpf_ex;
using OxyPlot;
using OxyPlot.Series;
using OxyPlot.Wpf;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using Thought.vCards;
using Xceed.Wpf.Toolkit;
using System.Collections.Concurrent;
using ns_wt20;
using HorizontalAlignment = System.Windows.HorizontalAlignment;
using VerticalAlignment = System.Windows.VerticalAlignment;

namespace ns_wt20 {
  public partial class sub_wrg : UserControl, ti_transfer_data<to_wrg_schema>, ti_transfer_data<to_wrg_data>, ti_subcontrol, ti_radio_scope, ti_position {

    public partial class to_el_head {
      /// <summary>
      /// Registers the getter under two keys, the plain name and the same name prefixed with "%".
      /// Both entries use one object as key and value. The indexer is assigned rather than Add
      /// called, so a repeated name overwrites the earlier entry instead of throwing. Example: name
      /// "k1.t" yields entries "k1.t" and "%k1.t".
      /// </summary>
      public static void add_var(Dictionary<to_function_signature, to_function_signature> d, string name, object fn) {
        var x = new to_function_signature { name = name, nr_par = 0, f = fn };
        d[x] = x;
        var p = new to_function_signature { name = "%" + name, nr_par = 0, f = fn }; // the form %id.var() that the variable menus insert
        d[p] = p;
      }

      /// <summary>
      /// Rebuilds the variable dictionary on every call, compiles s into a Func&lt;Dim&gt; with
      /// to_calc.s2expr and runs it once. The variables of el are registered without a prefix. The
      /// variables of every form element are registered as "id.key", so a formula on element k1 can
      /// write either "t" or "k1.t" for its own variable t.
      /// </summary>
      public Dim eval(string s, to_element_ el) {
        var d = new Dictionary<to_function_signature, to_function_signature>();
        if (el != null) {
          var v = el.get_vars();
          foreach (var y in v.d_var) {
            // Only variables with a Dim getter become formula variables; getters that return null
            // are skipped.
            if (y.Value.get_dim != null) {
              add_var(d, y.Key, y.Value.get_dim);
            };
          }
        }
        // el is usually in this list as well, so its variables end up under both the bare and the
        // id-qualified name.
        foreach (var x in frm.l_element) {
          var v = x.get_vars();
          foreach (var y in v.d_var) {
            if (y.Value.get_dim != null) {
              add_var(d, x.id + "." + y.Key, y.Value.get_dim);
            };
          }
        }
        // A fresh to_calc per evaluation, so no compiled state or dictionary carries over between
        // formulas.
        var tc = new to_calc();
        tc.local_function_dict.Add(d);
        try {
          var fn = to_calc.s2expr<Func<Dim>>(0, s, tc);
          var rv = fn();
          return rv;
        }
        catch (Exception ex) {
          // The element name is put in front of the formula in the report, so the failing element
          // can be identified; the exception is still rethrown with its stack intact.
          if (el == null) {
            ts_tools.comment_ex(ex, s);
          } else {
            ts_tools.comment_ex(ex, el.name + ": " + s);
          }
          throw;
        }
      }
    }

    /// <summary>
    /// A window holding a grid of plots stacked vertically. Each add or add_xy appends a star-sized
    /// row; from the second plot on, a 5-unit spacer row goes in first. For example, the first plot
    /// sits in row 0, the spacer in row 1, and the second plot in row 2. plot_view and model refer
    /// only to the most recently added plot.
    /// </summary>
    public class to_show_info_diagram {
      public WindowEx frm;
      public GridEx pnl;
      public PlotView plot_view;
      public PlotModel model;
      /// <summary>
      /// Grid row for the next plot; it advances by 2 per plot to leave room for the spacer row.
      /// </summary>
      public int row = 0;
      public to_show_info_diagram() {
        frm = new WindowEx();
        frm.CloseOnEsc = true;
        frm.LocationPersistent = true;
        frm.PersistentNamePrefix = "show_info_diagram";
        pnl = new GridEx { HorizontalAlignment = HorizontalAlignment.Stretch, VerticalAlignment = VerticalAlignment.Stretch };
      }
      /// <summary>
      /// Plots the values against their position. The bottom axis has a minimum step of 1 because x
      /// values are whole sample indices. A title of "-" leaves out the left axis, so OxyPlot
      /// supplies a default one.
      /// </summary>
      public OxyPlot.Series.LineSeries add(IEnumerable<double> l, string title) {
        if (row != 0) {
          ts_wpf_tools.AddRow(pnl, 5);
        }
        ts_wpf_tools.AddRow_Star(pnl);
        plot_view = new PlotView {
          HorizontalAlignment = HorizontalAlignment.Stretch,
          VerticalAlignment = VerticalAlignment.Stretch,
          PanCursor = System.Windows.Input.Cursors.Hand
        };
        model = new PlotModel();
        var ax = new OxyPlot.Axes.LinearAxis {
          Title = "Zeit [Schritte]",
          Position = OxyPlot.Axes.AxisPosition.Bottom,
          MinimumMinorStep = 1,
          MinimumMajorStep = 1
        };
        model.Axes.Add(ax);
        if (title != "-") {
          var ay = new OxyPlot.Axes.LinearAxis {
            Title = title,
            Position = OxyPlot.Axes.AxisPosition.Left,
          };
          model.Axes.Add(ay);
        }
        var series = new OxyPlot.Series.LineSeries();
        refresh_series(series, l);
        series.MarkerType = OxyPlot.MarkerType.Circle;
        model.Series.Add(series);
        plot_view.Model = model;
        pnl.Children.Add(plot_view);
        Grid.SetRow(plot_view, row);
        row += 2;
        return series;
      }
      /// <summary>
      /// Clears the series and refills it, with x taken from the position in l. Example: [3.5, 4.0]
      /// becomes (0, 3.5), (1, 4.0). The plot is not redrawn until refresh or InvalidatePlot runs.
      /// </summary>
      public static void refresh_series(OxyPlot.Series.LineSeries series, IEnumerable<double> l) {
        var ix = 0;
        series.Points.Clear();
        foreach (var y in l) {
          series.Points.Add(new OxyPlot.DataPoint(ix, y));
          ix++;
        }
      }
      /// <summary>
      /// Like add but with given x/y points; either axis title "-" suppresses that axis.
      /// </summary>
      public OxyPlot.Series.LineSeries add_xy(IEnumerable<OxyPlot.DataPoint> l, string title_x, string title_y) {
        if (row != 0) {
          ts_wpf_tools.AddRow(pnl, 5);
        }
        ts_wpf_tools.AddRow_Star(pnl);
        plot_view = new PlotView {
          HorizontalAlignment = HorizontalAlignment.Stretch,
          VerticalAlignment = VerticalAlignment.Stretch,
          PanCursor = System.Windows.Input.Cursors.Hand
        };
        model = new PlotModel();
        {
          if (title_x != "-") {
            var ax = new OxyPlot.Axes.LinearAxis {
              Title = title_x,
              Position = OxyPlot.Axes.AxisPosition.Bottom,
            };
            model.Axes.Add(ax);
          }
        }
        {
          if (title_y != "-") {
            var ay = new OxyPlot.Axes.LinearAxis {
              Title = title_y,
              Position = OxyPlot.Axes.AxisPosition.Left,
            };
            model.Axes.Add(ay);
          }
        }
        var series = new OxyPlot.Series.LineSeries();
        refresh_series_xy(series, l);
        series.MarkerType = OxyPlot.MarkerType.Circle;
        model.Series.Add(series);
        plot_view.Model = model;
        pnl.Children.Add(plot_view);
        Grid.SetRow(plot_view, row);
        row += 2;
        return series;
      }
      public static void refresh_series_xy(OxyPlot.Series.LineSeries series, IEnumerable<OxyPlot.DataPoint> l) {
        series.Points.Clear();
        foreach (var x in l) {
          series.Points.Add(x);
        }
      }
      /// <summary>
      /// Redraws only the last added plot; earlier plot views are not invalidated here.
      /// </summary>
      public void refresh() {
        plot_view.InvalidatePlot();
      }
      /// <summary>
      /// pnl is attached as content only here, so all plots must be added before it is shown.
      /// </summary>
      public void Show() {
        frm.Content = pnl;
        frm.Show();
      }

      public void ShowModal() {
        frm.Content = pnl;
        frm.ShowModal();
      }
    }


    public partial class to_element_ : ti_ini_dict {
      /// <summary>
      /// Gives access to the form, edit mode, formula evaluation and expansion, and element
      /// removal.
      /// </summary>
      public to_el_head head;
      private string _id;
      /// <summary>
      /// Source elements whose out_* values this element reads. Each pairs with a needs_* flag and
      /// is queried by the "Quelle" variables in add_vars.
      /// </summary>
      public to_element_ src_med_spec;
      public to_element_ src_xluft;
      public to_element_ src_xmed;
      public to_element_ src_luft_masstrom;
      public to_element_ src_med_masstrom;
      public GridEx grd;
      public FrameworkElement control;
      public string content_schema;
      public bool hide_in_print;
      /// <summary>
      /// Key strings for persisted properties; en_name and en_id also serve as variable keys in
      /// add_vars.
      /// </summary>
      const string en_name = "name";
      const string en_id = "id";
      const string en_content_schema = "content_schema";
      const string en_hide_in_print = "hide_in_print";
      const string en_x = "x";
      const string en_y = "y";
      const string en_w = "w";
      const string en_h = "h";
      const string en_margin_l = "margin_l";
      const string en_margin_r = "margin_r";
      const string en_margin_t = "margin_t";
      const string en_margin_b = "margin_b";
      const string en_frame = "frame";
      const string en_back = "back";
      const string en_halign = "halign";
      const string en_valign = "valign";
      const string en_scale = "scale";
      const string en_font_color = "font_color";
      const string en_font_weight = "font_weight";
      /// <summary>
      /// Returns the scale factor of a unit text. A leading "-" is stripped first, so "-%" gives
      /// 0.01 just as "%" does. Empty text means factor 1. Units with an offset, such as °C, throw
      /// because a factor alone cannot convert them. Anything not found in dimensions.l_dim is
      /// parsed as an expression by to_calc.s2rx.
      /// </summary>
      public static Dim lookup_dim(string s_dim) {
        s_dim = ts_tools.strip_start(s_dim, "-");
        if (s_dim == "") {
          return 1;
        } else if (s_dim == "°C") {
          Debugger.Break();
          throw new Exception("°C must be caught manually");
        } else if (s_dim == "%") {
          return new Dim(0.01);
        } else if (dimensions.l_dim.ContainsKey(s_dim)) {
          var dim = dimensions.l_dim.get_dim(s_dim);
          if (!dim.offset.is_zero()) {
            Debugger.Break();
            throw new Exception("Dimension has offset");
          }
          return dim.factor;
        } else {
          var v = to_calc.s2rx(s_dim);
          return v;
        }
      }
      public virtual string name_def { get { return ""; } }
      public virtual bool persistent { get { return false; } }
      public virtual bool has_action { get { return false; } }
      public string class_id { get; set; }
      public string name { get; set; }
      /// <summary>
      /// ts_tools.if_s0 chooses between s and name, and then only characters accepted by
      /// is_xid_char are kept.
      /// </summary>
      string id_filter(string s) {
        return ts_tools.with_only(ts_tools.if_s0(s, name),
          x => ts_tools.is_xid_char(x));
      }
      /// <summary>
      /// The filter also runs on get, so the value read is always the filtered one, even when _id
      /// was never set.
      /// </summary>
      public string id {
        get {
          return id_filter(_id);
        }
        set {
          _id = id_filter(value);
        }
      }
      /// <summary>
      /// Overridden by derived elements that take input from a source element; the flags decide
      /// which "Quelle" variables exist and how create_control colours the element.
      /// </summary>
      public virtual bool needs_med_spec { get { return false; } }
      public virtual bool needs_xluft { get { return false; } }
      public virtual bool needs_xmed { get { return false; } }
      public virtual bool needs_luft_masstrom { get { return false; } }
      public virtual bool needs_med_masstrom { get { return false; } }

      public bool needs_any {
        get {
          return needs_med_spec || needs_xluft || needs_xmed || needs_luft_masstrom || needs_med_masstrom;
        }
      }
      /// <summary>
      /// The base getters throw. add_vars only reads them when the matching supplies_* flag is
      /// true, and the read happens only when the registered lambda is called.
      /// </summary>
      public virtual to_med_spec out_med_spec {
        get {
          throw new Exception("abstract out_med_spec");
        }
      }
      public virtual to_xluft out_xluft {
        get {
          throw new Exception("abstract out_xluft");
        }
      }
      public virtual to_xmed out_xmed {
        get {
          throw new Exception("abstract out_xmed");
        }
      }
      public virtual Dim out_luft_masstrom {
        get {
          throw new Exception("abstract out_luft_masstrom");
        }
      }
      public virtual Dim out_med_masstrom {
        get {
          throw new Exception("abstract out_med_masstrom");
        }
      }
      /// <summary>
      /// Overridden by elements that produce the matching out_* value; each flag gates the
      /// "Ergebnis" variables in add_vars.
      /// </summary>
      public virtual bool supplies_med_spec { get { return false; } }
      public virtual bool supplies_xluft { get { return false; } }
      public virtual bool supplies_xmed { get { return false; } }
      public virtual bool supplies_luft_masstrom { get { return false; } }
      public virtual bool supplies_med_masstrom { get { return false; } }
      public bool supplies_any {
        get {
          return supplies_med_spec || supplies_xluft || supplies_xmed || supplies_luft_masstrom || supplies_med_masstrom;
        }
      }
      /// <summary>
      /// Empty hooks for derived elements; the base does nothing here.
      /// </summary>
      public virtual void first_step() {
      }
      public virtual void last_step() {
      }
      public virtual void fetch_data() {
      }
      public virtual void action(to_thread_calc_wrg thread) {
        //ignore
      }
      /// <summary>
      /// Only a TextBlock control shows text; for any other control type the call has no effect.
      /// </summary>
      public virtual void set_text(string s) {
        var l = control as TextBlock;
        if (l != null) {
          l.Text = s;
        }
      }
      /// <summary>
      /// font_weight is passed as an OpenType weight, for example 400 for normal or 700 for bold.
      /// </summary>
      public virtual void set_font_color() {
        var l = control as TextBlock;
        if (l != null) {
          l.Foreground = this.font_color;
          l.FontWeight = FontWeight.FromOpenTypeWeight(font_weight);
        }
      }
      /// <summary>
      /// Hands display1 to grd.call_async instead of running it directly.
      /// </summary>
      public void display() {
        grd.call_async(display1);
      }
      /// <summary>
      /// In design mode, visibility is left unchanged and the name is shown. Otherwise a blank
      /// s_hide, or a formula result that Dim_tools.is_null_or_zero accepts, shows the element; any
      /// other result hides it. Hidden keeps the element's layout space. Errors from eval are not
      /// caught here.
      /// </summary>
      public void display1() {
        if (head.editmode == tq_wrg_mode.design) {
          display2();
        } else if (ts_tools.IsNullOrWhiteSpace(s_hide) || Dim_tools.is_null_or_zero(head.eval(s_hide, this))) {
          grd.Visibility = Visibility.Visible;
          display2();
        } else {
          grd.Visibility = Visibility.Hidden;
        }
      }
      /// <summary>
      /// Design mode shows the element's name; run mode shows the expanded content.
      /// </summary>
      public virtual void display2() {
        if (head.editmode == tq_wrg_mode.design) {
          set_text(element_name());
        } else {
          display_content();
        }
      }
      /// <summary>
      /// Builds a new dictionary on each call, so the values always come from the current add_vars
      /// overrides.
      /// </summary>
      public to_expand_dict get_vars() {
        var rv = new to_expand_dict();
        add_vars(rv);
        return rv;
      }
      /// <summary>
      /// Registers this element's variables for formulas and content expansion. Derived elements
      /// override this to add their own. The lambdas read out_* and src_* values at the moment they
      /// are queried, not at registration, so values reflect the current calculation step.
      /// </summary>
      public virtual void add_vars(to_expand_dict d) {
        d.add_string(tq_expand_level.none, "Klassen-ID", "class_id", () => class_id);
        d.add_string(tq_expand_level.none, "Name (Vorgabe)", "name_def", () => name_def);
        d.add_string(tq_expand_level.schema, "Name", en_name, () => name);
        d.add_string(tq_expand_level.schema, "Element-ID", en_id, () => id);
        if (supplies_med_spec) {
          // A nullable concentration is turned into a Dim, or null when there is no value.
          d.add_dim(tq_expand_level.betrp_set, "Ergebnis: Medienkonzentration", "out_med_spec__konz", () => {
            var v = out_med_spec?.konz;
            return v.HasValue ? (Dim)v.Value : null;
          }, "%", "");
        }
        if (supplies_xluft) {
          d.add_dim(tq_expand_level.betrp, "Ergebnis: Lufttemperatur", "out_xluft__temp", () => out_xluft?.luft_temp, "°C", "");
          d.add_dim(tq_expand_level.betrp, "Ergebnis: Luftdruck", "out_xluft__druck", () => out_xluft?.luft_druck, "hPa", "");
          d.add_dim(tq_expand_level.betrp, "Ergebnis: Luft abs. Feuchte", "out_xluft__absfeu", () => {
            var v = out_xluft?.luft_absfeu;
            return v.HasValue ? (Dim)v.Value : null;
          }, "g/kg", "");
          d.add_dim(tq_expand_level.betrp, "Ergebnis: Luft rel. Feuchte", "out_xluft__relfeu", () => {
            var v = out_xluft?.luft_relfeu();
            return v.HasValue ? (Dim)v.Value : null;
          }, "%", "");
        }
        if (supplies_xmed) {
          d.add_dim(tq_expand_level.betrp, "Ergebnis: Medientemperatur", "out_xmed__temp", () => out_xmed?.med_temp, "°C", "");
        }
        if (supplies_luft_masstrom) {
          d.add_dim(tq_expand_level.betrp, "Ergebnis: Luftmassenstrom ", "out_luft_masstrom", () => out_luft_masstrom, "kg/h", "");
        }
        if (supplies_med_masstrom) {
          d.add_dim(tq_expand_level.betrp, "Ergebnis: Medienmassenstrom ", "out_med_masstrom", () => out_med_masstrom, "kg/h", "");
        }
        if (needs_med_spec) {
          // The null-conditional chain gives null when no source is linked or the source has no
          // result.
          d.add_dim(tq_expand_level.betrp_set, "Quelle: Medienkonzentration", "src_med_spec__konz", () => {
            var v = src_med_spec?.out_med_spec?.konz;
            return v.HasValue ? (Dim)v.Value : null;
          }, "%", "");
        }
        if (needs_xluft) {
          d.add_dim(tq_expand_level.betrp, "Quelle: Lufttemperatur", "src_xluft__temp", () => src_xluft?.out_xluft?.luft_temp, "°C", "");
          d.add_dim(tq_expand_level.betrp, "Quelle: Luftdruck", "src_xluft__druck", () => src_xluft?.out_xluft?.luft_druck, "hPa", "");
          d.add_dim(tq_expand_level.betrp, "Quelle: Luft abs. Feuchte", "src_xluft__absfeu", () => {
            var v = src_xluft?.out_xluft?.luft_absfeu;
            return v.HasValue ? (Dim)v.Value : null;
          }, "g/kg", "");
          d.add_dim(tq_expand_level.betrp, "Quelle: Luft rel. Feuchte", "src_xluft__relfeu", () => {
            var v = src_xluft?.out_xluft?.luft_relfeu();
            return v.HasValue ? (Dim)v.Value : null;
          }, "%", "");
        }
        if (needs_xmed) {
          d.add_dim(tq_expand_level.betrp, "Quelle: Medientemperatur", "src_xmed__temp", () => src_xmed?.out_xmed.med_temp, "°C", "");
        }
        if (needs_luft_masstrom) {
          d.add_dim(tq_expand_level.betrp, "Quelle: Luftmassenstrom ", "src_luft_masstrom", () => src_luft_masstrom?.out_luft_masstrom, "kg/h", "");
        }
        if (needs_med_masstrom) {
          d.add_dim(tq_expand_level.betrp, "Quelle: Medienmassenstrom ", "src_med_masstrom", () => src_med_masstrom?.out_med_masstrom, "kg/h", "");
        }
        // Registered with a setter so the hide formula can also be written back through the
        // dictionary.
        d.add_string(tq_expand_level.schema, "Verbergen (Formel)?", "s_hide", () => s_hide, x => s_hide = x);
      }
      /// <summary>
      /// Without a content schema the element shows ToString(); otherwise the schema is expanded by
      /// head.expand with this element's variables.
      /// </summary>
      public virtual void display_content() {
        string s;
        if (ts_tools.IsNullOrWhiteSpace(content_schema)) {
          s = ToString();
        } else {
          var e = content_schema;
          s = head.expand(e, this);
        }
        set_text(s);
      }
      public virtual bool has_run_edit {
        get { return false; }
      }
      public virtual void edit_input() {
      }
      public virtual void setup_edit(frm_edit frm) {
      }
      public virtual void retrieve_edit(frm_edit frm, to_element_ src) {
      }
      public virtual void show_info() {
      }
      /// <summary>
      /// Opens the common property dialog and fills it from the current visual state. Width and
      /// height come from ActualWidth and ActualHeight, the size actually rendered. The setup
      /// closure copies the dialog values onto any element. OK applies them to this element, Delete
      /// removes it, and Copy applies them to a new element of the same runtime type.
      /// </summary>
      public virtual void edit_display() {
        var frm = new frm_edit();
        var edt_name = frm.add_edt("Name");
        var edt_id = frm.add_edt("ID");
        var edt_width = frm.add_dim("Breite", "");
        var edt_height = frm.add_dim("Höhe", "");
        var edt_scale = frm.add_dim("Skalierung", "");
        var edt_font_color = frm.add_color("Textfarbe");
        var edt_font_weight = frm.add_dim("Schriftdicke", "");
        var edt_back = frm.add_color_opt("Hintergrund", "Opak", out var chk_back);
        var edt_frame = frm.add_color_opt("Rahmen", "Opak", out var chk_frame);
        var edt_halign = frm.add_toggle("Horizontal", "Linksbündig|Zentriert|Rechtsbündig|Gestreckt");
        var edt_valign = frm.add_toggle("Vertikal", "Oben|Zentriert|Unten|Gestreckt");
        var edt_margin_l = frm.add_dim("Rand links", "");
        var edt_margin_r = frm.add_dim("Rand rechts", "");
        var edt_margin_t = frm.add_dim("Rand oben", "");
        var edt_margin_b = frm.add_dim("Rand unten", "");
        var edt_s_hide = frm.add_xedt("Verbergen (Formel)?");

        var btn_delete = new ButtonEx {
          Content = "Löschen",
          Width = 80,
          ModalResult = ModalResult.delete,
          IsDefault = false
        };
        // Both buttons are inserted at index 0, so "Kopie" ends up before "Löschen" at the start
        // of the button panel.
        frm.pnl_btn.Children.Insert(0, btn_delete);


        var btn_copy = new ButtonEx {
          Content = "Kopie",
          Width = 80,
          ModalResult = ModalResult.copy,
          IsDefault = false
        };
        frm.pnl_btn.Children.Insert(0, btn_copy);
        edt_name.Text = name;
        edt_id.Text = id;
        edt_width.ValueScaled = grd.ActualWidth;
        edt_height.ValueScaled = grd.ActualHeight;
        edt_scale.ValueScaled = scale;
        edt_font_color.SelectedColor = to_wrg_display.brush2color(this.font_color as SolidColorBrush);
        edt_font_weight.ValueScaled = this.font_weight;
        edt_font_weight.MinDim = 0;
        edt_font_weight.MaxDim = 1000;
        edt_font_weight.visualize_out_of_range = true;
        edt_font_weight.ToolTip = "Schriftdicke (0..1000, 400=Standard)";
        var be = grd.Background as SolidColorBrush;
        // A transparent or non-solid background counts as no background; the colour picker then
        // offers LightYellow as a starting value.
        if (be != null && be.Color != Colors.Transparent) {
          chk_back.IsChecked = true;
          edt_back.SelectedColor = to_wrg_display.brush2color(be);
        } else {
          chk_back.IsChecked = false;
          edt_back.SelectedColor = Colors.LightYellow;
        }

        var bf = grd.GridLineBrush as SolidColorBrush;
        chk_frame.IsChecked = bf != null && bf.Color != Colors.Transparent&& grd.GridLinesVisibility != GridEx.GridLinesVisibilityEnum.None;
        edt_frame.SelectedColor = to_wrg_display.brush2color(bf);
        // The toggle entries follow the enum order of WPF's HorizontalAlignment and
        // VerticalAlignment (Left/Top, Center, Right/Bottom, Stretch), so the index maps directly
        // to the enum value.
        edt_halign.SelectedIndex = (int)control.HorizontalAlignment;
        edt_valign.SelectedIndex = (int)control.VerticalAlignment;
        edt_margin_l.ValueScaled = control.Margin.Left;
        edt_margin_r.ValueScaled = control.Margin.Right;
        edt_margin_t.ValueScaled = control.Margin.Top;
        edt_margin_b.ValueScaled = control.Margin.Bottom;
        edt_s_hide.Text = s_hide;
        supply_var_fn(edt_s_hide, null);

        // Lets derived elements add their own fields after the common ones.
        setup_edit(frm);
        frm.Title = d_element_id[this.GetType()];
        // Works on el, not on this, so the same values can go onto the copy. this is passed to
        // retrieve_edit as the source, so derived fields read from the dialog that belongs to the
        // original.
        Action<to_element_> setup = el => {
          el.name = edt_name.Text;
          el.id = edt_id.Text;
          el.grd.Width = edt_width.ValueScaled;
          el.grd.Height = edt_height.ValueScaled;
          el.scale = edt_scale.ValueScaled;
          el.font_color = to_wrg_display.color2brush(edt_font_color.SelectedColor);
          el.font_weight = ts_tools.round_i(edt_font_weight.ValueScaled);
          el.grd.Background = to_wrg_display.color2brush(chk_back.IsChecked.GetValueOrDefault() ? edt_back.SelectedColor : Colors.Transparent);
          el.grd.GridLineBrush = to_wrg_display.color2brush(edt_frame.SelectedColor);
          el.grd.Background = to_wrg_display.color2brush(chk_back.IsChecked.GetValueOrDefault() ? edt_back.SelectedColor : Colors.Transparent);
          el.grd.GridLineBrush = to_wrg_display.color2brush(edt_frame.SelectedColor);
          el.grd.GridLinesVisibility = chk_frame.IsChecked.GetValueOrDefault()? (GridEx.GridLinesVisibilityEnum
            .HorizontalBorders| 
            GridEx.GridLinesVisibilityEnum.VerticalBorders
            ): GridEx.GridLinesVisibilityEnum.None;
          el.control.HorizontalAlignment = (HorizontalAlignment)edt_halign.SelectedIndex;
          el.control.VerticalAlignment = (VerticalAlignment)edt_valign.SelectedIndex;
          // The Thickness constructor takes left, top, right, bottom, so the argument order
          // differs from the order of the dialog fields.
          el.control.Margin = new Thickness(
            edt_margin_l.ValueScaled, edt_margin_t.ValueScaled,
            edt_margin_r.ValueScaled, edt_margin_b.ValueScaled);
          // Runs after scale and font fields are assigned so the control shows the new values.
          el.set_scale();
          el.set_font_color();
          el.s_hide = edt_s_hide.Text;
          el.retrieve_edit(frm, this);
        };

        switch (frm.ShowModal()) {
        case ModalResult.ok:
          setup(this);
          break;
        case ModalResult.delete:
          head.remove(this);
          break;
        case ModalResult.copy:
          // Creates an instance of the actual derived type, builds its controls, copies the
          // properties, and then lets the form insert it, with setup applying the dialog values.
          var nee = ts_tools.create_object<to_element_>(this.GetType());
          nee.create_control();
          nee.copy_from(this);
          head.frm.insert_element(nee, setup);
          break;
        default:
          break;
        }
      }
      /// <summary>
      /// A LayoutTransform is used so that layout takes the scaled size into account. control must
      /// already exist.
      /// </summary>
      public void set_scale() {
        control.LayoutTransform = new ScaleTransform(scale, scale);
      }
      /// <summary>
      /// Background colour shows the data role: supplies and needs is LightYellow, supplies only is
      /// LightGreen, needs only is LightBlue, and neither is White. Mouse events are forwarded to
      /// the form together with this element. create_control1 must set control before set_scale
      /// uses it.
      /// </summary>
      public void create_control() {
        grd = new GridEx();
        grd.Background = new SolidColorBrush(
          supplies_any ? (needs_any ? Colors.LightYellow : Colors.LightGreen) : (needs_any ? Colors.LightBlue : Colors.White)
          );
        grd.GridLineBrush = new SolidColorBrush(Colors.Gray);
        grd.GridLinesVisibility = GridEx.GridLinesVisibilityEnum.HorizontalBorders |
                                        GridEx.GridLinesVisibilityEnum.VerticalBorders;
        grd.HorizontalAlignment = HorizontalAlignment.Left;
        grd.VerticalAlignment = VerticalAlignment.Top;


        grd.PreviewMouseDown += (s, e) => head.frm.element_MouseDown(s, e, this);
        grd.PreviewMouseMove += (s, e) => head.frm.element_MouseMove(s, e, this);
        grd.PreviewMouseUp += (s, e) => head.frm.element_MouseUp(s, e, this);
        grd.LostMouseCapture += (s, e) => head.frm.element_LostMouseCapture(s, e, this);

        create_control1();
        set_scale();
        ts_wt_main.set_frm_props(grd);
      }
    }
  }
}
