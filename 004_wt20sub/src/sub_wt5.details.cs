/*
 * Builds the detail views and actions of a calculation control. It sets up result columns and a
 * Details button for a selection form, and runs the calculation into betrp. It shows modal windows
 * of overall values and of per-segment values with clickable plots, and opens the price editor. It
 * also stores the current geometry as program defaults, toggles menu and button visibility, and
 * gathers the fixed override values. The betrp and geo fields pass results between the click
 * handlers, and calc_geo runs before each step that reads geo.
 */
using ns_clarion;
using ns_mat_classes;
using ns_tools;
using ns_wpf_ex;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ns_wt20 {
  public partial class sub_wt5 : UserControl, ti_transfer_data<to_wt5_data>, ti_transfer_data<to_geo_wt5>, ti_transfer_data<to_betrp_wt5>, ti_subcontrol, ti_radio_scope, ti_position, ti_update {

    /// <summary>
    /// Adds one column per result, each with a binding path, a unit factor and a format string. A
    /// Details button is inserted before the form's own buttons. Its handler fills a fresh
    /// to_betrp_wt5 from the selected row's WT and RB through store_result and shows the same
    /// window as btn_calc_details. With no row selected, or a row of another type, the click does
    /// nothing.
    /// </summary>
    static void init_frm_select_auslegung(frm_select frm, to_auswahl2diagram lbx_select) {
      frm.add_column(@"Typ"+"\r\n", "WT_bound.WT_Typ", "");
      frm.add_column(@"RR"+"\r\n", "WT_bound.n_l", "0");
      frm.add_column_dim(@"Lam"+"\r\n[mm]", "WT_bound.t_R", Dim.mm, "0.0");
      frm.add_column_dim(@"Reserve"+"\r\n[%]", "extra_bound.reservefläche", 0.01, "0.0");
      frm.add_column(@"Kreise"+"\r\n", "WT_bound.Kreise_K", "0");
      frm.add_column_dim(@"M-Geschwindigkeit"+"\r\n[m/s]", "WT_bound.med_geschw", Dim.m/Dim.s, "0.00");
      frm.add_column_dim(@"M-Widerstand"+"\r\n[kPa]", "extra_bound.med_druckv", Dim.kPa, "0.00");
      frm.add_column_dim(@"L-Geschwindigkeit"+"\r\n[m/s]", "WT_bound.luft_geschw", Dim.m/Dim.s, "0.00");
      frm.add_column_dim(@"L-Widerstand"+"\r\n[Pa]", "WT_bound.delta_pL", Dim.Pa, "0.00");
      frm.add_column_dim(@"Kondensat"+"\r\n[kg/h]", "WT_bound.Kondensat", Dim.kg/Dim.hour, "0.0");
      frm.add_column_dim(@"Gewicht"+"\r\n[kg]", "extra_bound.sum_gew", Dim.kg, "0.0");
      frm.add_column_dim(@"Preis"+"\r\n["+Dim_tools.currency_sign+"]", "extra_bound.sum_price", Dim.currency, "0.00");
      frm.add_column_dim(@"Preis/kg"+"\r\n["+Dim_tools.currency_sign+"/kg]", "extra_bound.price_per_gew", Dim.currency/Dim.kg, "0.00");

      var b = new ButtonEx{Width=80, Content="Details"};
      b.Click+=(object s, RoutedEventArgs e) => {
        var rd = frm.data_grid.SelectedItem as to_data_tw_dim1_bound;
        if (rd != null) {
          var betrp = new to_betrp_wt5();
          store_result(betrp, rd.WT, rd.RB);
          show_calc_details(betrp);
        }
      };

      // Index 0 places Details first. check_spacing runs after the insert so the new button is
      // spaced like the rest.
      frm.pnl_btn.Children.Insert(0, b);
      frm.pnl_btn.check_spacing();
    }

    /// <summary>
    /// The entry text has three parts joined by " / ": the row text, the reserve area at theta_LA
    /// shown with factor .01 and "%", and a price. The price is recomputed by geo.calc_prices on
    /// every call, with n_l rounded to an integer.
    /// </summary>
    object format_auslegung_entry(to_data_tw_dim1 x, to_dbt_collector sam_obj) {
      return x.ToString()+" / "+
        Dim_tools.xformat_dim(x.WT.reservefläche(x.RB.theta_LA), .01, "%", "0.#")+" / "+
        Dim_tools.xformat_dim(geo.calc_prices(x.WT.n_l.round_i(), x.WT.t_R, sam_obj, vorgang).sum_price1, Dim.currency, Dim_tools.currency_sign, "0.##");
    }

    /// <summary>
    /// calc_geo must run first so that calc_betrp reads current geo.RR and geo.lam_teil. geo.A_WT
    /// takes the outer surface A_a of the result. set_data then refreshes the control. If any step
    /// throws, later steps are skipped and the exception box is shown.
    /// </summary>
    void btn_calc_betrp_Click(object sender, RoutedEventArgs e) {
      to_tw_dim1.WT_Daten WT = null;
      try {
        calc_geo();
        WT = calc_betrp(geo, betrp, geo.RR, geo.lam_teil);
        geo.A_WT = WT.A_a;
        set_data(wt5_data);
      }
      catch (Exception ex) {
        ts_ui_tools.exception_box(ex, "", false);
      }
    }

    void btn_calc_details_Click(object sender, RoutedEventArgs e) {
      show_calc_details(betrp);
    }

    /// <summary>
    /// Returns at once when betrp or its WT is null. The window is filled and shown only when WT.RR
    /// is set. The grid has two auto columns for label and value plus a star column for the unit
    /// label.
    /// </summary>
    static void show_calc_details(to_betrp_wt5 betrp) {
      if (betrp?.WT == null)
        return;

      var frm = new WindowEx{CloseOnEsc=true, LocationPersistent=true, PersistentNamePrefix="frm_calc_details"};
      var y = 0;
      var vsp = new ScrollViewer();
      frm.Content=vsp;
      frm.Width=800;
      frm.Height=600;
      vsp.HorizontalScrollBarVisibility = ScrollBarVisibility.Auto;
      vsp.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;

      var grd = new GridEx();
      vsp.Content = grd;
      grd.FlowDirection = FlowDirection.LeftToRight;
      grd.HorizontalAlignment = HorizontalAlignment.Stretch;
      grd.VerticalAlignment = VerticalAlignment.Stretch;
      grd.Margin = new Thickness(5);

      var ss = "";
      // Puts a control in row y at column x, spanning dx columns. It does not advance y, so every
      // caller increments y itself.
      var add_ctrl = new Action<FrameworkElement, int, int>((ctrl, x, dx) => {
        grd.Children.Add(ctrl);
        ctrl.HorizontalAlignment = HorizontalAlignment.Left;
        ctrl.Margin = new Thickness(1);
        Grid.SetRow(ctrl, y);
        Grid.SetColumn(ctrl, x);
        Grid.SetColumnSpan(ctrl, dx);
        ss += y+"-"+x+"  ";
      });

      grd.AddCol_Auto(2);
      grd.AddCol_Star();

      if (betrp.WT.RR != null) {

        // The plot takes row 0 across all three columns. Its alignment is set to Stretch after
        // add_ctrl, because add_ctrl forces Left.
        var gp = make_plot(betrp);
        add_ctrl(gp, 0, 3);
        gp.HorizontalAlignment = HorizontalAlignment.Stretch;
        gp.VerticalAlignment = VerticalAlignment.Stretch;
        y++;

        // Each value gets its own row: a label in column 0, a read-only DimUpDown in column 1 and
        // its unit label in column 2.
        var add_lbl_value = new Action<string, Dim, string, string>((s_lbl, value, s_dim, format) => {
          var target = new DimUpDown { Dimension = s_dim, FormatString = format, Width = 60 };
          var lbl = new LabelEx { Content = s_lbl, Target = target };
          var ulbl = new DimensionLabel { Target=target };
          add_ctrl(lbl, 0, 1);
          add_ctrl(target, 1, 1);
          add_ctrl(ulbl, 2, 1);
          target.ValueDim = value;
          target.IsReadOnly = true;
          y++;
        });

        add_lbl_value(@"äquivalenter Durchmesser", betrp.WT.d_ae, "mm", "0.00");
        add_lbl_value(@"Hohlraumanteil", betrp.WT.psi, "%", "0.0");
        add_lbl_value(@"Glattrohroberfläche", betrp.WT.A_G, "m2", "0.00");
        add_lbl_value(@"Rippenoberfläche", betrp.WT.A_R, "m2", "0.00");
        add_lbl_value(@"innere Oberfläche", betrp.WT.A_i, "m2", "0.00");
        add_lbl_value(@"äußere Oberfläche", betrp.WT.A_a, "m2", "0.00");
        add_lbl_value(@"Rohrbündelvolumen", betrp.WT.V, "l", "0.0");
        add_lbl_value(@"Gesamtwärmestrom", Dim_tools.abs(betrp.WT.Q_dot_ges), "kW", "0.0");
        add_lbl_value(@"Wärmestrom Medium", Dim_tools.abs(betrp.WT.Q_dot_K), "kW", "0.0");

        add_lbl_value(@"alpha-Wert nach Nu", betrp.WT.alpha_a, "W/(m2*K)", "0.0");
        add_lbl_value(@"Luftdruckverlust", betrp.WT.delta_pL, "Pa", "0");
        add_lbl_value(@"Luftdruckverlust (trocken)", betrp.WT.delta_pL_tro, "Pa", "0");
        add_lbl_value(@"Re Luft", betrp.WT.Re_L, "", "0");
        add_lbl_value(@"Nu Luft", betrp.WT.Nu_L, "", "0.0");
        add_lbl_value(@"Re Medium", betrp.WT.Re_M, "", "0");
        add_lbl_value(@"Nu Medium", betrp.WT.Nu_M, "", "0.0");

        // Edot1 is the medium mass flow times its heat capacity at the mean of inlet and outlet
        // temperature. Edot2 is the dry air mass flow times the mean of the air heat capacities at
        // inlet and outlet. For example, 2000 W/K over 1000 W/K shows a ratio of 2.00.
        var Edot1 = betrp.med_masstrom*betrp.med.f_wkap_fl(ts_tools.mean(betrp.med_temp_ein, betrp.med_temp_aus), betrp.med_konz);
        var Edot2 = betrp.luft_masstrom_trocken * ts_tools.mean(ts_mat_functions.f_luft_wkap(betrp.luft_temp_ein, betrp.luft_druck, betrp.luft_relfeu_ein), ts_mat_functions.f_luft_wkap(betrp.luft_temp_aus, betrp.luft_druck, betrp.luft_relfeu_aus));

        add_lbl_value(@"Medium WKap-Strom", Edot1, "W/K", "0");
        add_lbl_value(@"Luft WKap-Strom", Edot2, "W/K", "0");
        add_lbl_value(@"WKap-Strom-Verhältnis", Edot1/Edot2, "", "0.00");

        {
          // The button row spans all three columns. Details opens the per-segment window, and the
          // second button, which has no text, closes with OK.
          var pnl = new StackPanelEx();
          add_ctrl(pnl, 0, 3);

          pnl.Spacing = 5;
          pnl.Orientation = Orientation.Horizontal;
          pnl.FlowDirection = FlowDirection.LeftToRight;
          pnl.HorizontalAlignment = HorizontalAlignment.Right;
          pnl.Margin = new Thickness(0, 5, 0, 0);
          y++;

          var add_btn = new Func<string, ModalResult, ButtonEx>((text, dlg_res) => {
            var btn = new ButtonEx { Content = text, ModalResult = dlg_res, MinWidth = 60 };
            pnl.Children.Add(btn);
            return btn;
          });

          var btn_details = add_btn(@"Details", ModalResult.None);
          btn_details.Click+=(s,e) => show_RR_details(betrp);
          add_btn("", ModalResult.OK);

          pnl.check_spacing();
        }

        // Row 0 holds the plot and is the only star row, so it takes any spare height. The plot,
        // 19 values and the button row make y = 21, which gives one star row plus 20 auto rows.
        grd.AddRow_Star();
        grd.AddRow_Auto(y-1);

        frm.Title=@"Temperaturverlauf, Details";
        frm.ShowModal();
      }
    }

    void btn_RR_details_Click(object sender, RoutedEventArgs e) {
      show_RR_details(betrp);
    }

    /// <summary>
    /// Returns unless betrp, WT and WT.RR are all set. Each segment fills one column, and the value
    /// names and units appear only once, at the left.
    /// </summary>
    static void show_RR_details(to_betrp_wt5 betrp) {
      if (betrp?.WT?.RR == null)
        return;

      var frm = new WindowEx { CloseOnEsc=true, LocationPersistent=true, PersistentNamePrefix="frm_RR_details" };
      var y = 0;
      var vsp = new ScrollViewer();
      frm.Content=vsp;
      frm.Width=800;
      frm.Height=600;
      vsp.HorizontalScrollBarVisibility = ScrollBarVisibility.Auto;
      vsp.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;

      var grd = new GridEx();
      vsp.Content = grd;
      grd.FlowDirection = FlowDirection.LeftToRight;
      grd.HorizontalAlignment = HorizontalAlignment.Stretch;
      grd.VerticalAlignment = VerticalAlignment.Stretch;
      grd.Margin = new Thickness(5);

      var ss = "";
      var add_ctrl = new Action<FrameworkElement, int, int>((ctrl, x, dx) => {
        grd.Children.Add(ctrl);
        ctrl.HorizontalAlignment = HorizontalAlignment.Left;
        ctrl.Margin = new Thickness(1);
        Grid.SetRow(ctrl, y);
        Grid.SetColumn(ctrl, x);
        Grid.SetColumnSpan(ctrl, dx);
        ss += y+"-"+x+"  ";
      });

      var plot_view = new OxyPlot.Wpf.PlotView {
        HorizontalAlignment = HorizontalAlignment.Stretch,
        VerticalAlignment = VerticalAlignment.Stretch,
        PanCursor = System.Windows.Input.Cursors.Hand,
      };
      // The span counts every entry in RR, including segments skipped below for zero width.
      add_ctrl(plot_view, 0, betrp.WT.RR.Count()+2);
      plot_view.HorizontalAlignment = HorizontalAlignment.Stretch;
      plot_view.VerticalAlignment = VerticalAlignment.Stretch;
      plot_view.Height = 300.0;
      y++;

      // l_dimlbl maps a row to its unit label, so the targets of later segments attach to that
      // same label. ll_values maps a row to the list of all segment values in that row, which the
      // plot uses.
      var l_dimlbl = new Dictionary<int, DimensionLabel>();

      var col = 0;

      var ll_values = new Dictionary<int, to_RR_values>();
      // For the first segment (col 0), this places the label, unit label and target in columns 0–2
      // and creates the row's value list. Clicking the label plots that list against tube row.
      // Later segments add only a target, in column col.
      var add_lbl_value = new Action<string, Dim, string, string>((s_lbl, value, s_dim, format) => {
        var target = new DimUpDown { Dimension = s_dim, FormatString = format, Width = 60 };
        if (col == 0) {
          var RR_values = new to_RR_values();
          ll_values[y] = RR_values;
          RR_values.name = s_lbl;
          RR_values.s_dim = s_dim;
          RR_values.l_value = new List<double>();
          var lbl = new LabelEx { Content = s_lbl, Target = target };
          var ulbl = new DimensionLabel { Target=target };
          l_dimlbl[y]=ulbl;
          add_ctrl(lbl, 0, 1);
          add_ctrl(ulbl, 1, 1);
          add_ctrl(target, 2, 1);
          lbl.Tag = ll_values[y];
          lbl.PreviewMouseDown += (s, args) => {
            var lin_axis1 = new OxyPlot.Axes.LinearAxis { Title = "Rohrreihe", Position = OxyPlot.Axes.AxisPosition.Bottom, MinimumMinorStep=1, MinimumMajorStep=1 };
            var lin_axis2 = new OxyPlot.Axes.LinearAxis { Title = s_lbl, Position = OxyPlot.Axes.AxisPosition.Left };
            var model = new OxyPlot.PlotModel { }; 
            model.Axes.Add(lin_axis1);
            model.Axes.Add(lin_axis2);
            var line_series = new OxyPlot.Series.LineSeries { Title = s_lbl, ToolTip = s_lbl };
            var k = 1;
            // A Segmentfaktor_ist of 0 is treated as 1. With factor 2, segments k=1 and k=2 plot
            // at x=0.75 and 1.25, around tube row 1. With factor 1, x equals k.
            var segmentfaktor = betrp.WT.Segmentfaktor_ist == 0 ? 1.0 : betrp.WT.Segmentfaktor_ist;
            foreach (var v in RR_values.l_value) {
              line_series.Points.Add(new OxyPlot.DataPoint((k-0.5)/segmentfaktor+0.5, v));
              k++;
            }
            line_series.MarkerType = OxyPlot.MarkerType.Circle;
            model.Series.Add(line_series);
            plot_view.Model = model;
          };
        }
        else {
          add_ctrl(target, col, 1);
          l_dimlbl[y].l_target.Add(target);
        }

        target.ValueDim = value;
        // The plotted value is read back from target.Value after assignment, with 0 when it is
        // null.
        ll_values[y].l_value.Add(target.Value ?? 0);
        target.IsReadOnly = true;
        y++;
      });

      // y0 is the first row below the plot. Each segment resets y to y0 so its values line up with
      // the same labels.
      var y0 = y;
      // Converts a segment number into an approximate tube row. With 12 segments and n_l = 4 there
      // are 3 segments per row, so segment 7 gives trunc(6/3)+1 = 3.
      var segmente_je_rr = betrp.WT.Anz_Segmente/(double)betrp.WT.n_l;
      foreach (var pos in betrp.WT.RR) {
        // Zero-width segments get no column and do not advance col.
        if (pos.Value.segmentbreite == 0)
          continue;
        y = y0;
        add_lbl_value(@"Rohrreihe (etwa) #", ts_tools.trunc_i((pos.Key-1)/segmente_je_rr)+1, "", "0");
        add_lbl_value(@"Segment #", pos.Key, "", "0");
        add_lbl_value(@"Lufttemperatur Eintritt ", pos.Value.t_L1, "°C", "0.0");
        add_lbl_value(@"Abs. Luftfeuchte Eintritt", pos.Value.x_L1, "g/kg", "0.0");
        add_lbl_value(@"Dichte der trockenen Luft Eintritt", pos.Value.rho_L1, "kg/m3", "0.00");

        add_lbl_value(@"Lufttemperatur Austritt", pos.Value.t_L2, "°C", "0.00");
        add_lbl_value(@"Abs. Luftfeuchte Austritt", pos.Value.x_L2, "g/kg", "0.0");
        add_lbl_value(@"Rel. Luftfeuchte Austritt", pos.Value.phi_L2, "%", "0.0");
        add_lbl_value(@"Mittlere Lufttemperatur in der Rohrreihe", pos.Value.t_Lm, "°C", "0.00");
        add_lbl_value(@"Abs. Luftfeuchte mittel", pos.Value.x_Lm, "g/kg", "0.0");

        add_lbl_value(@"Eintrittstemperatur des Kühlmittels", pos.Value.t_K1, "°C", "0.0");
        add_lbl_value(@"Austrittstemperatur des Kühlmittels", pos.Value.t_K2, "°C", "0.0");
        add_lbl_value(@"Mittlere Kühlmitteltemperatur", pos.Value.t_Km, "°C", "0.0");

        add_lbl_value(@"Scheinbarer (äußerer) Wärmeübergangskoeffizient", pos.Value.alpha_as, "W/(m2*K)", "0.0");
        add_lbl_value(@"Rippenwirkungsgrad", pos.Value.eta_R, "", "0.000");
        add_lbl_value(@"Auf die äußere Fläche bezogener Wärmedurchgangskoeff.", pos.Value.K, "W/(m2*K)", "0.0");
        add_lbl_value(@"Verhältnis zw. Enthalpie- und Temperaturänderung der Luft", pos.Value.dh_nach_dt, "kJ/(kg*K)", "0.000");
        add_lbl_value(@"Innerer Wärmeübergangskoeffizient", pos.Value.alpha_i, "W/(m2*K)", "0");
        add_lbl_value(@"Wärmestrom, der von dem Segment übertragen wird", pos.Value.Q_dot, "kW", "0.0");

        // After the first segment, which fills columns 0–2, col jumps to 3 and then counts up by
        // one per shown segment.
        col = col == 0 ? 3 : col+1;
      }

      {
        var pnl = new StackPanelEx();
        // The button row sits below the last value row and spans every used column. If no segment
        // was shown, y is still y0 and col is 0.
        add_ctrl(pnl, 0, col+1);

        pnl.Spacing = 5;
        pnl.Orientation = Orientation.Horizontal;
        pnl.FlowDirection = FlowDirection.LeftToRight;
        pnl.HorizontalAlignment = HorizontalAlignment.Right;
        pnl.Margin = new Thickness(0, 5, 0, 0);
        y++;

        var add_btn = new Func<string, ModalResult, ButtonEx>((text, dlg_res) => {
          var btn = new ButtonEx { Content = text, ModalResult = dlg_res, MinWidth = 60 };
          pnl.Children.Add(btn);
          return btn;
        });

        add_btn("", ModalResult.OK);

        pnl.check_spacing();
      }

      // Declares col+1 auto columns plus a trailing star column. All rows are auto, and the plot
      // keeps its fixed height of 300.
      grd.AddCol_Auto(col+1);
      grd.AddCol_Star();
      grd.AddRow_Auto(y);
      frm.Title="Weitere Werte, Details";
      frm.ShowModal();
    }

    /// <summary>
    /// Does nothing unless program_key.allow_price is set. Each pass recomputes geo and opens the
    /// price editor on geo.prices by ref. A Retry result starts another pass, and any other result
    /// ends the loop.
    /// </summary>
    void btn_price_details_Click(object sender, RoutedEventArgs e) {
      if (!ts_wt_main.program_key.allow_price)
        return;
      try {
        while (true) {
          calc_geo();
          var dlg_res = ts_wpf_tools.edit(null, ref geo.prices, (frm_price_details frm) => {
            frm.geo = geo;
            frm.vorgang = vorgang;
          });
          if (dlg_res == ModalResult.Retry)
            continue;
          break;
        }
      } catch (Exception ex) {
        ts_ui_tools.exception_box(ex);
      }
    }

    void btn_vorschau_Click(object sender, RoutedEventArgs e) {
      (position as to_position_wt5).show_preview(wt5_data.geo, wt5_data.l_betrp);
    }

    /// <summary>
    /// Stores the lamella and geometry data as dictionaries under "lamelle_default" and
    /// "geo_default" in the program ini. The same dictionaries are loaded into the static defaults.
    /// The geometry default then gets its price sum zeroed and prices cleared, so no price data is
    /// kept in the default.
    /// </summary>
    void btn_set_geo_default(object sender, RoutedEventArgs e) {
      {
        var value = geo.lamelle_obj.as_dict();
        WindowEx.modify_program_ini(null, "lamelle_default", value);
        to_lamelle.lamelle_default.extract_dict(value);
      }
      {
        var value = geo.as_dict();
        WindowEx.modify_program_ini(null, "geo_default", value);
        ts_wt_main.geo_default.extract_dict(value);
        ts_wt_main.geo_default.sum_price = 0 * Dim.currency;
        ts_wt_main.geo_default.prices = null;      
      }
    }

    /// <summary>
    /// Menu and button bar follow settings.show_menu and settings.show_btn, collapsing when off.
    /// </summary>
    public void update() {
      mnu.Visibility = ts_wt_main.settings.show_menu ? Visibility.Visible : Visibility.Collapsed;
      btn.Visibility = ts_wt_main.settings.show_btn ? Visibility.Visible : Visibility.Collapsed;
      return;
    }

    /// <summary>
    /// Each override is stored only while its checkbox is checked. Unchecked or indeterminate
    /// stores null. The override fields are set on wt5_data before it is assigned to data.
    /// </summary>
    public void get_data(ref to_wt5_data data) {
      wt5_data.special_strukturaufschlag = (chk_strukturaufschlag_fixed.IsChecked ?? false) ? edt_strukturaufschlag.ValueDim : null;
      wt5_data.special_Nu_C = (chk_Nu_C_fixed.IsChecked ?? false) ? edt_Nu_C.ValueScaled : (double?)null;
      wt5_data.special_Nu_n = (chk_Nu_n_fixed.IsChecked ?? false) ? edt_Nu_n.ValueScaled : (double?)null;
      wt5_data.special_C_xi = (chk_C_xi_fixed.IsChecked ?? false) ? edt_C_xi.ValueScaled : (double?)null;
      wt5_data.special_SD_r = (chk_SD_r_fixed.IsChecked ?? false) ? edt_SD_r.ValueScaled : (double?)null;
      data = wt5_data;
      return;
    }

  }
}
