/*
 * Event handlers and helpers for a WPF user control that keep its combo boxes, numeric editors and
 * the shared wt5_data model in step, and that turn the model into calculation inputs. The
 * selection and value handlers act only once started is set. Many of them read the controls into
 * wt5_data with get_data, change geo or betrp, and push the result back with set_data.
 * field_changed rebuilds a to_calc_dep table of derived values when betrp or its select switches
 * change, then lets dep.calc refresh the bound fields. extract_tw_dim copies geo, betrp and a
 * lamelle into the WT and RB structures, while calc_kreise, calc_verschaltung and med_druckv split
 * tubes over circuits and balance pressure drop between circuit sizes.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using fastJSON;
using ns_clarion;
using ns_mat_classes;
using ns_tools;
using ns_wpf_ex;
using OxyPlot;
using OxyPlot.Wpf;

namespace ns_wt20
{
  public partial class sub_wt5 :
  UserControl,
  ti_transfer_data<to_wt5_data>,
  ti_transfer_data<to_geo_wt5>,
  ti_transfer_data<to_betrp_wt5>,
  ti_subcontrol,
  ti_radio_scope,
  ti_position,
  ti_update
  {
    /// <summary>
    /// Rebuilds the lamelle list so that it offers only entries whose rohr_key matches the rohr now
    /// chosen, optionally followed by a special entry.
    /// </summary>
    private void cmb_rohr_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      if (started)
      {
        // The filter below reads geo.rohr_obj, so the control values are copied into the model
        // before the list is cleared.
        get_data(ref wt5_data.geo);
        cmb_lamelle.Items.Clear();
        to_kernrohr obj = geo.rohr_obj;
        if (obj != null)
        {
          foreach (to_lamelle lam in ts_wt_main.l_lamelle)
          { 
            // Because && binds tighter than ||, an experimental lamelle is listed only when the
            // user may see experimental entries and the setting shows them; a non-experimental
            // lamelle always passes on to the rohr_key test.
            if (ts_wt_main.sachbearbeiter.allow_experimental && ts_wt_main.settings.show_experimental 
                || lam.experimental == false)
            {
              if (lam.rohr_key == obj.rohr_key)
              {
                 add_lam_entry(lam);
              }
            }
          }
        }

        // The "* Sonderform" item is appended last, after all catalogue entries.
        if (ts_wt_main.program_key.allow_special)
        {
          cmb_lamelle.Items.Add(new ComboBoxItem
          {
            Content = ts_wpf_tools.ComboBoxItem_Content(cmb_lamelle, "* Sonderform", "??")
          });
        }

        // When the list has entries, selecting the first one makes the lamelle combo raise its own
        // SelectionChanged, which refreshes the special values through set_special.
        cmb_lamelle.SelectedIndex = 0;
      }
    }

    /// <summary>
    /// Acts only when no catalogue rohr is selected (null object or empty key). The dialog edits a
    /// new object filled by copy_from from custom_rohr, so custom_rohr and the ini entry
    /// "rohr_custom" are replaced only when the dialog returns OK.
    /// </summary>
    private void cmb_rohr_DropDownClosed(object sender, EventArgs e)
    {
      to_kernrohr obj = geo.rohr_obj;
      if (obj == null || obj.key == "")
      {
        obj = ts_tools.create_object<to_kernrohr>();
        obj.copy_from(custom_rohr);
        if (ts_wpf_tools.edit<frm_rohr, to_kernrohr>(null, ref obj, null) == ModalResult.OK)
        {
          ts_wt_main.default_custom_rohr = obj;
          custom_rohr = obj;
          WindowEx.modify_program_ini(null, "rohr_custom", ts_wt_main.default_custom_rohr.as_dict());
        }
      }
    }

    /// <summary>
    /// A new lamelle reloads the editable parameters from it, except those whose fixed box is
    /// checked.
    /// </summary>
    private void cmb_lamelle_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      if (started)
      {
        get_data(ref wt5_data.geo);
        set_special(wt5_data.geo);
      }
    }

    /// <summary>
    /// For each parameter whose fixed checkbox is explicitly unchecked, loads the value from geo's
    /// lamelle; a missing lamelle gives 0. An indeterminate (null) checkbox matches neither false
    /// here nor true in get_special, so that field is left as it is in both.
    /// </summary>
    private void set_special(to_geo_wt5 geo)
    {
      var lam = geo?.lamelle_obj;

      if (chk_strukturaufschlag_fixed.IsChecked==false)
      {
        // ?? binds looser than *, so the fallback is the whole product 0 * Dim.mm, a zero length.
        edt_strukturaufschlag.ValueDim = lam?.strukturaufschlag ?? 0 * Dim.mm;
      }

      if (chk_Nu_C_fixed.IsChecked == false)
      {
        edt_Nu_C.ValueScaled = lam?.SD_Nu_C ?? 0;
      }

      if (chk_Nu_n_fixed.IsChecked == false)
      {
        edt_Nu_n.ValueScaled = lam?.SD_Nu_n ?? 0;
      }

      if (chk_C_xi_fixed.IsChecked == false)
      {
        edt_C_xi.ValueScaled = lam?.C_xi ?? 0;
      }

      if (chk_SD_r_fixed.IsChecked == false)
      {
        edt_SD_r.ValueScaled = lam?.SD_r ?? 0;
      }

      if (chk_segments_fixed.IsChecked == false)
      {
        // segments are not taken from the lamelle; unless fixed, they are reset to 10.
        edt_segments.ValueScaled = 10;
      }
    }

    /// <summary>
    /// Returns a clone of geo.lamelle_obj in which each parameter whose fixed box is checked is
    /// replaced by the editor value, or null when geo has no lamelle. Working on the clone leaves
    /// the catalogue lamelle unchanged; segments are not copied into the result.
    /// </summary>
    public to_lamelle get_special(to_geo_wt5 geo)
    {
      if (geo.lamelle_obj == null)
      {
        return null;
      }

      var lam1 = geo.lamelle_obj.clone();

      if (chk_strukturaufschlag_fixed.IsChecked == true)
      {
        lam1.strukturaufschlag = edt_strukturaufschlag.ValueDim;
      }

      if (chk_Nu_C_fixed.IsChecked == true)
      {
        lam1.SD_Nu_C = edt_Nu_C.ValueScaled;
      }

      if (chk_Nu_n_fixed.IsChecked == true)
      {
        lam1.SD_Nu_n = edt_Nu_n.ValueScaled;
      }

      if (chk_C_xi_fixed.IsChecked == true)
      {
        lam1.C_xi = edt_C_xi.ValueScaled;
      }

      if (chk_SD_r_fixed.IsChecked == true)
      {
        lam1.SD_r = edt_SD_r.ValueScaled;
      }

      return lam1;
    }


    private void cmb_lamelle_DropDownClosed(object sender, EventArgs e)
    {
      // Mirrors cmb_rohr_DropDownClosed, but also assigns the accepted object to geo.lamelle_obj
      // and stores it under "lam_custom".
      to_lamelle obj = geo.lamelle_obj;
      if (obj == null || obj.key == "")
      {
        obj = ts_tools.create_object<to_lamelle>();
        obj.copy_from(custom_lamelle);
        // Without a rohr the title shows a diameter of 0 mm and an empty key in the parentheses.
        Dim d_a = geo.rohr_obj?.adia_display ?? 0 * Dim.mm;
        string s = "Lamellen" +
          ", " + d_a.format_mm("0.##") + Dim_tools.attach_dim("mm") + " Ø (" + geo.rohr_obj?.rohr_key + ")";
        if (ts_wpf_tools.edit<frm_lamelle, to_lamelle>(null, ref obj, frm => frm.Title = s) == ModalResult.OK)
        {
          ts_wt_main.default_custom_lamelle = obj;
          custom_lamelle = obj;
          geo.lamelle_obj = obj;
          WindowEx.modify_program_ini(null, "lam_custom", ts_wt_main.default_custom_lamelle.as_dict());
        }
      }
    }

    private void cmb_lam_staerke_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      if (started)
      {
        // Passing nulls runs the general value-changed path without a specific sender.
        any_ValueChanged(null, null);
      }
    }

    private void btn_baugr_Click(object sender, RoutedEventArgs e)
    {
      frm_baugr_select frm = new frm_baugr_select();
      // The customer number falls back to 0 when position, vorgang_info or sub is null.
      frm.KDNR = position?.vorgang_info?.sub?.KDNR ?? 0;
      frm.init();
      if (frm.ShowModal() == ModalResult.OK)
      {
        if (frm.baugr != null)
        {
          // The chosen group position overwrites geo, and set_data shows the new values in the
          // controls.
          geo.from_grpos(frm.baugr);
          set_data(wt5_data);
        }
      }
    }

    private void btn_diff_Click(object sender, RoutedEventArgs e)
    {
      // Compares the parsed backup_json with the current model dictionary; the sorted list of
      // differing keys is shown in one message box, one entry per line.
      Dictionary<string, object> d1 = fastJSON.JSON.Parse(backup_json) as Dictionary<string, object>;
      Dictionary<string, object> d2 = wt5_data.as_dict();
      List<string> l = ts_wt_main.diff_dict("", d1, d2);
      l.Sort();
      ts_ui_tools.msg_box(string.Join("\r\n", l), "", "O*");
    }

    private void btn_contents_Click(object sender, RoutedEventArgs e)
    {
      dynamic d = wt5_data.as_dict();
      ts_wt_main.show_json(d);
    }

    private void med_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      // Skipped while changing1 is set, so that programmatic changes to the controls do not write
      // back into betrp.
      if (started && !changing1)
      {
        if (betrp != null)
        {
          var cb = (ComboBoxItem)cmb_med_typ.SelectedValue;
          // An empty selection leaves cb null, so betrp.med becomes null.
          betrp.med = (to_medium)cb?.Tag;
          // set_data runs again because the medium feeds densities and frost temperature shown
          // elsewhere.
          set_data(wt5_data);
        }
      }
    }

    private void fouling_i_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      if (started)
      {
        if (betrp == null)
        {
          return;
        }

        to_fouling foul = (to_fouling)((ComboBoxItem)cmb_fouling_i.SelectedValue).Tag;
        // A selected item without a to_fouling tag yields a zero fouling resistance, in m²·K/W.
        betrp.fouling_i = foul?.widerstand ?? 0 * Dim.m2 * Dim.K / Dim.W;
      }
    }

    private void fouling_a_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      if (started)
      {
        if (betrp == null)
        {
          return;
        }

        to_fouling foul = (to_fouling)((ComboBoxItem)cmb_fouling_a.SelectedValue).Tag;
        // Same rule as fouling_i, for the fouling_a resistance.
        betrp.fouling_a = foul?.widerstand ?? 0 * Dim.m2 * Dim.K / Dim.W;
      }
    }

    /// <summary>
    /// Finds the binding path of the changed DimUpDown, trying the Value, ValueDim and
    /// ValueScaledEx properties in that order, and passes it to field_changed. When the sender is
    /// not a DimUpDown or none of the properties is bound, "*" is passed instead.
    /// </summary>
    private void dimupdown_changed(object sender)
    {
      string n_field = "*";
      DimUpDown upd = sender as DimUpDown;

      Binding binding;

      if (upd != null)
      {
        binding = BindingOperations.GetBinding(upd, Xceed.Wpf.Toolkit.Primitives.UpDownBase<double?>.ValueProperty);

        if (binding?.Path?.Path == null)
        {
          binding = BindingOperations.GetBinding(upd, DimUpDown.ValueDimProperty);
        }

        if (binding?.Path?.Path == null)
        {
          binding = BindingOperations.GetBinding(upd, DimUpDown.ValueScaledExProperty);
        }

        if (binding?.Path?.Path != null)
        {
          n_field = binding.Path.Path;
        }
      } 

      field_changed(n_field);
    }

    private void field_changed(string n_field)
    {
      // Refreshing bound values inside dep.calc can raise further ValueChanged events; this flag
      // drops those nested calls, and the finally block clears it even when a calculation throws.
      if (field_changing == false)
      {
        field_changing = true;

        try
        {
          bool new_depends = false;
          // The dependency table is rebuilt only when the betrp object or one of its three select
          // switches differs from the values cached in dep_switches; otherwise the existing dep is
          // reused.
          if (dep_switches.betrp != betrp)
          {
            new_depends = true;
            dep_switches.betrp = betrp;
          }

          if (betrp != null)
          {
          if (dep_switches.select_luftstrom != betrp.select_luftstrom)
          {
            new_depends = true;
            dep_switches.select_luftstrom = betrp.select_luftstrom;
          }

          if (dep_switches.select_FLE != betrp.select_FLE)
          {
            new_depends = true;
            dep_switches.select_FLE = betrp.select_FLE;
          }

          if (dep_switches.select_KA != betrp.select_KA)
          {
            new_depends = true;
            dep_switches.select_KA = betrp.select_KA;
          }
          }

          if (new_depends)
          {
            // Each entry has the form "target:source,source,…" with a lambda that computes the
            // target. When betrp is null, the rebuilt table stays empty.
            dep = new to_calc_dep();

            if (betrp != null)
            {
              // The switch decides which air flow the user enters: 0 takes the volume flow and
              // derives the moist mass flow as volume × density; 1 derives the volume flow from
              // mass ÷ density. Any other value throws.
              switch (betrp.select_luftstrom)
              {
                case 0:
                  dep.Add(
                    "betrp.luft_masstrom_feucht:betrp.luft_volstrom,betrp.luft_dichte",
                    () => betrp.luft_masstrom_feucht = betrp.luft_volstrom * betrp.luft_dichte);
                  break;
                case 1:
                  dep.Add(
                    "betrp.luft_volstrom:betrp.luft_masstrom_feucht,betrp.luft_dichte",
                    () => betrp.luft_volstrom = betrp.luft_masstrom_feucht / betrp.luft_dichte);
                  break;
                default:
                  throw new Exception("select_luftstrom");
              }

              // Dry air mass flow comes from the moist mass flow and the absolute humidity at the
              // reference (bez) pressure, temperature and relative humidity.
              dep.Add(
                "betrp.luft_masstrom_trocken:betrp.luft_masstrom_feucht,betrp.luft_druck,betrp.luft_temp_bez,betrp.luft_relfeu_bez",
                () => betrp.luft_masstrom_trocken = sub_wt4.Masse_trL(
                  betrp.luft_masstrom_feucht,
                  sub_wt4.Abs_Feuchte(
                    betrp.luft_druck,
                    betrp.luft_temp_bez,
                    betrp.luft_relfeu_bez)
                )
              );

              // Face velocity = moist mass flow ÷ density at inlet conditions ÷ (HB × LB); e.g. 1
              // kg/s, 1.2 kg/m³ and 0.5 m² give about 1.67 m/s. A zero area gives 0 m/s instead of
              // dividing by zero.
              dep.Add(
                "edt_luft_geschw.ValueDim:geo.HB,geo.LB,betrp.luft_volstrom",
                () =>
                {
                  Dim A = geo.HB * geo.LB;
                  Dim rho =
                    ns_mat_classes.ts_mat_functions.f_luft_dichte.Invoke(
                      betrp.luft_temp_ein,
                      betrp.luft_druck,
                      betrp.luft_relfeu_ein);
                  edt_luft_geschw.ValueDim = A.is_zero() ? 0 * Dim.m / Dim.s : betrp.luft_masstrom_feucht/rho/A;
                });

              // 0 means the relative inlet humidity is entered and the absolute one derived; 1
              // means the reverse. Any other value throws.
              switch (betrp.select_FLE)
              {
                case 0:
                  dep.Add(
                    "betrp.luft_absfeu_ein:betrp.luft_druck,betrp.luft_temp_ein,betrp.luft_relfeu_ein,betrp.luft_dichte",
                    () => betrp.luft_absfeu_ein =
                      to_tw_dim1.Abs_Feuchte(betrp.luft_druck, betrp.luft_temp_ein, betrp.luft_relfeu_ein));
                  break;
                case 1:
                  dep.Add(
                    "betrp.luft_relfeu_ein:betrp.luft_druck,betrp.luft_temp_ein,betrp.luft_absfeu_ein,betrp.luft_dichte",
                    () => betrp.luft_relfeu_ein =
                      ns_mat_classes.ts_mat_functions.f_relfeuchte(betrp.luft_temp_ein, betrp.luft_druck,
                        betrp.luft_absfeu_ein));
                  break;
                default:
                  throw new Exception("select_FLE");
              }

              // Added after the humidity switch, so inlet enthalpy follows the absolute humidity
              // whichever way it was obtained.
              dep.Add(
                "betrp.luft_enth_ein:betrp.luft_temp_ein,betrp.luft_absfeu_ein",
                () => betrp.luft_enth_ein = to_tw_dim1.Enthalpie(betrp.luft_temp_ein, betrp.luft_absfeu_ein));

              // 0 means the medium volume flow is entered and the mass flow derived from the
              // density at med_temp_ein and med_konz; 1 divides the mass flow by the same density.
              // Any other value throws.
              switch (betrp.select_KA)
              {
                case 0:
                  dep.Add(
                    "betrp.med_masstrom:betrp.med_volstrom,betrp.med,betrp.med_konz,betrp.med_temp_ein",
                    () => betrp.med_masstrom = betrp.med_volstrom *
                                               to_tw_dim1.Dichte_K(betrp.med, betrp.med_konz, betrp.med_temp_ein));
                  break;
                case 1:
                  dep.Add(
                    "betrp.med_volstrom:betrp.med_masstrom,betrp.med,betrp.med_konz,betrp.med_temp_ein",
                    () => betrp.med_volstrom = betrp.med_masstrom /
                                               to_tw_dim1.Dichte_K(betrp.med, betrp.med_konz, betrp.med_temp_ein));
                  break;
                default:
                  throw new Exception("select_KA");
              }

              dep.Add(
                "betrp.frostschutz:betrp.med_konz",
                () => betrp.frostschutz = betrp.med.f_temp_frost(betrp.med_konz)
              );
            }
          }

          // DataContext must be a to_bindable_data<to_wt5_data_bound>, or the cast throws.
          // dep.calc gets the edited path and a callback that refreshes one named bound property.
          var bind_data = (to_bindable_data<to_wt5_data_bound>)DataContext;
          dep.calc(n_field, (string x) => bind_data.refresh(x));
        }
        finally
        {
          field_changing = false;
        }
      }
    }

    private void luft_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
    {
      if (started && !changing1)
      {
        // Air and medium editors share the same path into the dependency table.
        dimupdown_changed(sender);
      }
    }

    private void med_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
    {
      if (started && !changing1)
      {
        dimupdown_changed(sender);
      }
    }

    private void lam_mat_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      if (started)
      {
        // An empty selection sets lam_mat to null.
        geo.lam_mat = (to_material)((ComboBoxItem)cmb_lam_mat.SelectedValue)?.Tag;
      }
    }

    private void lam_coating_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      if (started)
      {
        // Unlike lam_mat, a coating change also triggers wt_key_changed.
        geo.coating_obj = (to_coating)((ComboBoxItem)cmb_lam_coating.SelectedValue)?.Tag;
        wt_key_changed();
      }
    }

    //****************************************************************************
    // Betriebspunkt ***************************************************************
    //****************************************************************************

    private void btn_betrp_add_Click(object sender, RoutedEventArgs e)
    {
      // The suggested name is the current count, e.g. "2" when two points exist.
      string name = wt5_data.l_betrp.Count().ToString();

      if (ts_wpf_tools.prompt(ref name, "", "Name des neuen Betriebspunkts") == ModalResult.OK)
      {
        // A new point starts as a clone of the current one when there is one. Its tmp_id is reset
        // because the clone would otherwise share the source's id.
        if (betrp == null)
        {
          betrp = new to_betrp_wt5();
        }
        else
        {
          betrp = betrp.clone();
          betrp.tmp_id = 0;
        }

        wt5_data.l_betrp.Add(betrp);
        betrp.name = name;
        // The added point becomes the current betrp before the controls are refreshed.
        set_data(wt5_data);
      }
    }

    private void btn_betrp_edit_Click(object sender, RoutedEventArgs e)
    {
      // Restore selected BP
      var default_tmp_id = -1;
      // Numbers all points 1…n and remembers the id of the current one, so that after the dialog
      // has reordered, deleted or cloned entries the same point can be selected again. It stays -1
      // when betrp is not in the list.
      int next_tmp_id = 1;
      foreach (var b in wt5_data.l_betrp)
      {
        b.tmp_id = next_tmp_id;
        if (b == betrp)
        {
          default_tmp_id = b.tmp_id;
        }

        next_tmp_id++;
      }

      // Edit BP
      if (ts_wpf_tools.edit<frm_betrp<to_betrp_wt5>, List<to_betrp_wt5>>(null, ref wt5_data.l_betrp,
        frm =>
        {
          frm.Title = "Betriebspunkte";

          // Returning false on cancel tells the dialog the rename did not happen.
          frm.f_rename = tag =>
          {
            var b = (to_betrp_wt5)tag;
            string name = b.name;
            if (ts_wpf_tools.prompt(ref name, "Neuer Name") != ModalResult.OK)
            {
              return false;
            }

            b.name = name;
            return true;
          };

          // Returns null on cancel; a clone gets tmp_id 0, which never matches the remembered id.
          frm.f_clone = tag => 
          {
            var b = (to_betrp_wt5)tag;
            string name = b.name;
            if (ts_wpf_tools.prompt(ref name, "Name des neuen Betriebspunktes") != ModalResult.OK)
            {
              return null;
            }

            b = b.clone();
            b.name = name;
            b.tmp_id = 0;
            return b;
          };
        }) ==
          ModalResult.OK)
      {
        // Falls back to the first point when the remembered one was deleted; with an empty list
        // betrp keeps its previous reference.
        if (wt5_data.l_betrp.IsNullOrEmpty() == false)
        {
          betrp = wt5_data.l_betrp[0];
          foreach (var b in wt5_data.l_betrp)
          {
            if (default_tmp_id == b.tmp_id)
            {
              betrp = b;
              break;
            }
          }
        }
        set_data(wt5_data);
      }
    }

    private void edt_lam_staerke_chk_Click(object sender, RoutedEventArgs e)
    {
    }

    public static void extract_tw_dim(to_geo_wt5 geo, to_betrp_wt5 betrp,
      ref to_tw_dim1.WT_Daten WT,
      ref to_tw_dim1.Randbedingungen RB,
      int RR, Dim lam_abst, int kreise, to_lamelle lam = null)
    {
      // Callers may pass a lamelle with fixed parameters (such as from get_special); otherwise
      // geo's own lamelle is used.
      if (lam == null)
      {
        lam = geo.lamelle_obj;
      }

      WT.b = geo.LB;
      WT.h = geo.HB;
      WT.d_i = geo.rohr_idia;
      WT.d_a = geo.rohr_adia;
      WT.lambda_G = ts_wt_main.get_mat(geo.rohr_obj?.mat_key, ts_wt_main.mat_Al).heat_cond;
      WT.s_l = geo.raster_t;
      WT.s_q = geo.raster_h;

      // For a glattrohr lamelle the fin thickness is worked out with the block length LB in place
      // of the fin spacing.
      WT.delta_R = auto_lam_staerke(geo, (lam?.glattrohr ?? false) ? geo.LB : lam_abst);
      WT.t_R = lam_abst;
      WT.lambda_R = geo.lam_mat.heat_cond;
      // Tubes per row = floor(HB / raster_h + 1e-5); the small offset stops a quotient such as
      // 19.9999999 from a rounding error flooring to 19, e.g. 500 mm / 25 mm gives 20.
      WT.n_q = (1E-5 + (geo.HB / geo.raster_h).dim2r()).floor_i();
      WT.Reihenschaltung = geo.teile;
      // Total tube rows are RR rows per part times the number of parts.
      WT.n_l = RR * geo.teile;
      WT.Rohranordnung_fluchtend = geo.fluchtend;
      WT.Gegenstrom = betrp.Gegenstrom;
      WT.Kreise_K = kreise;
      // Coating resistance is its thickness divided by its thermal conductivity.
      WT.R_Beschichtung = geo.coating_obj.dicke / geo.coating_obj.wleitf;
      WT.R_Fouling_a = betrp.fouling_a;
      WT.R_Fouling_i = betrp.fouling_i;

      WT.max_RR = ((Dim)ts_wt_main.wt_calc_options.rr_set().max()).dim2r().round_i();
      WT.Noppenhöhe = lam?.strukturaufschlag ?? 0 * Dim.mm;
      // Without a lamelle these parameters get fixed fallback values.
      WT.SD_Nu_C = lam?.SD_Nu_C ?? 0.31;
      WT.SD_Nu_n = lam?.SD_Nu_n ?? 0.625;
      WT.C_xi = lam?.C_xi ?? 10.5;
      WT.SD_r = lam?.SD_r ?? 0.81;
      WT.waermekapaz_verh = geo.waermekapaz_verh;
      WT.Kreise_fix = geo.Kreise_fixed;
      WT.sam_fix = geo.sam_fixed;
      // Side effect: geo.sam_obj is replaced by the l_sammler entry with the matching key, or null
      // if none matches.
      geo.sam_obj = ts_wt_main.l_sammler.Where(sam => sam.key == geo.sammler_key).FirstOrDefault();
      WT.sam_obj = geo.sam_obj;
      WT.n_l_fix = geo.RR_fixed;
      WT.t_R_fix = geo.lam_teil_fixed;
      WT.KVS = geo.KVS;

      var med = betrp.med;

      RB.p_ges = betrp.luft_druck;
      RB.V_dot_L = betrp.luft_volstrom;
      RB.theta_Bezug = betrp.luft_temp_bez;
      RB.phi_Bezug = betrp.luft_relfeu_bez;
      RB.x_Bezug = sub_wt4.Abs_Feuchte(betrp.luft_druck, betrp.luft_temp_bez, betrp.luft_relfeu_bez);
      RB.theta_LE = betrp.luft_temp_ein;
      // Inlet relative humidity is recomputed from the absolute humidity and capped at 1. x_LE is
      // then derived from the capped value, so it can be lower than a supersaturated
      // luft_absfeu_ein.
      var luft_relfeu_ein = ts_mat_functions.f_relfeuchte(betrp.luft_temp_ein, betrp.luft_druck, betrp.luft_absfeu_ein);
      if (luft_relfeu_ein>1)
      {
        luft_relfeu_ein = 1;
      }

      RB.m_dot_L = betrp.luft_masstrom_trocken;
      RB.phi_LE = luft_relfeu_ein;
      RB.x_LE = sub_wt4.Abs_Feuchte(betrp.luft_druck, betrp.luft_temp_ein, luft_relfeu_ein);
      RB.theta_LA = betrp.luft_temp_aus;
      RB.med = betrp.med;
      RB.Konz = betrp.med_konz;
      RB.theta_K_Frost = betrp.med.f_temp_frost(betrp.med_konz);
      RB.theta_KE = betrp.med_temp_ein;

      // nachrechnung supplies the medium flow and leaves the outlet temperature to the
      // calculation; otherwise the outlet temperature is the target. The field not set here keeps
      // whatever RB held on entry.
      if (betrp.nachrechnung)
      {
        // Nachrechnung
        RB.V_dot_K = betrp.med_volstrom;
        RB.m_dot_K = betrp.med_volstrom * med.f_dichte_fl(betrp.med_temp_ein, betrp.med_konz);
      }
      else
      {
        // Vorrechnung
        RB.theta_KA = betrp.med_temp_aus;
      }
    }

    /// <summary>
    /// Returns the medium pressure drop when Anzahl1 circuits of Rohre1 tubes and Anzahl2 circuits
    /// of Rohre2 tubes run in parallel. It bisects the per-circuit flow v1 so that both groups see
    /// the same drop, evaluated at the mean of inlet and outlet temperature.
    /// </summary>
    private Dim med_druckv(int Anzahl1, int Rohre1, int Anzahl2, int Rohre2)
    {
      var d = geo.rohr_obj?.idia ?? 0 * Dim.mm;
      var L = geo.LB;
      var V = betrp.med_volstrom;
      var theta = ts_tools.mean(betrp.med_temp_ein, betrp.med_temp_aus);
      // Starts from an equal split with bounds [0, 2·v1]; e.g. V=10, Anzahl1=3, Anzahl2=1 gives
      // v1=2.5 in [0, 5].
      var v1 = V / (Anzahl1 + Anzahl2);
      var v2 = v1;
      var vl = v1 * 0;
      var vr = v1 * 2;
      var dp1 = 0 * Dim.kPa;
      var dp2 = 0 * Dim.kPa;
      for (var m = 0; m < 60; m++)
      {
        dp1 =
          to_tw_dim1.dp_kreis(v1, betrp.med, betrp.med_konz, theta, L, d, Rohre1, 1);
        if (Anzahl2 < 1)
        {
          // With a single group the equal-split drop is returned at once.
          break;
        }

        dp2 =
          to_tw_dim1.dp_kreis(v2, betrp.med, betrp.med_konz, theta, L, d, Rohre2, 1);
        // A larger drop in group 1 means it carries too much flow, so v1 becomes the upper bound;
        // otherwise it becomes the lower bound. In the example, vr=2.5 gives v1=1.25 and
        // v2=(10−3.75)/1=6.25.
        if (dp1 > dp2)
        {
          vr = v1;
        }
        else
        {
          vl = v1;
        }

        for (;;)
        {
          v1 = ts_tools.mean(vl, vr);
          v2 = (V - v1 * Anzahl1) / Anzahl2;
          if (!v2.IsNormal())
          {
            throw new Exception("med_druckv: Parameter falsch");
          }

          // When the remaining flow for group 2 is not positive, the upper bound shrinks and the
          // midpoint is taken again.
          if (v2.sgn() > 0)
          {
            break;
          }

          vr = v1;
        }
      }

      if (Anzahl2 > 0)
      {
        // After 60 steps the last two drops must agree to a relative 1e-7, or the method throws.
        if (((dp1 - dp2) / (dp1 + dp2)).abs() > 1E-7)
        {
          throw new Exception("med_druckv: Drücke konvergieren nicht");
        }
      }

      return dp1;
    }

    private string calc_verschaltung(int RR)
    {
      int rohre_per_kreis;
      int kreise1;
      int kreise2;
      calc_kreise(RR, out rohre_per_kreis, out kreise1, out kreise2);
      // Gives e.g. "3×4R,1×6R=18R". An odd tube count leaves a remainder that calc_kreise cannot
      // place, so the check fails and the method throws.
      int n0esol = RR*(geo.RH-geo.RH_frei);
      int pruefe_n0 = (kreise1*rohre_per_kreis) + (kreise2*(rohre_per_kreis+2)); 
      if (n0esol != pruefe_n0) throw new Exception("TCH");
      return kreise1.format() + "×" + rohre_per_kreis.format() + "R" +
        (kreise2==0 ? "" :
        "," + kreise2.format() + "×" + (rohre_per_kreis + 2).format() + "R")
        + "=" + n0esol.format() + "R";
    }

    /// <summary>
    /// Berechnung der Rohranzahl unterschiedlicher Kreise
    /// </summary>
    /// <param name="RR"></param>
    /// <param name="rohre_per_kreis">even (!) number of rohre per circuit</param>
    /// <param name="kreise1">number of circuits with 'rohre_per_kreis' rohre</param>
    /// <param name="kreise2">number of circuits with 'rohre_per_kreis' + 2 rohre</param>
    private void calc_kreise(int RR, out int rohre_per_kreis, out int kreise1, out int kreise2)
    {
      int kreise = geo.Kreise;
      // Trace with n0=18 and Kreise=4, taking idiv as 4: clearing the low bit keeps 4,
      // kreise2=(18−16)>>1=1 and kreise1=3, so 3·4+1·6=18.
      int n0 = RR*(geo.RH-geo.RH_frei);
      rohre_per_kreis = n0.idiv(kreise);
      // Clearing bit 0 rounds the quotient down to even, e.g. 5 becomes 4.
      rohre_per_kreis &= ~1;
      kreise2 = n0 - rohre_per_kreis*kreise;
      kreise2 >>= 1;
      kreise1 = kreise - kreise2;
      // Fewer than two tubes per circuit, e.g. n0=6 with Kreise=4, gives kreise2=3; the result
      // becomes three circuits of 2 tubes, so the circuit count drops to n0/2.
      if (rohre_per_kreis == 0)
      {
         rohre_per_kreis = 2;
         kreise1 = kreise2; // overwriting!!!
         kreise2 = 0;
      }
    }

    private void calc_geo()
    {
      get_special(geo);
      get_data(ref wt5_data);
      // When calc_prices returns null, geo.prices and the sums stay as they were.
      to_prices prices = geo.calc_prices(geo.RR, geo.lam_teil, geo.sam_obj, vorgang);
      if (prices == null)
      {
        return;
      }

      var old_prices = geo.prices;
      geo.prices = prices;
      // Carries priority, usage and active over from old extra prices to new ones with the same
      // var_name, so user choices survive a recalculation; old extras without a match are dropped.
      if (old_prices != null)
      {
        foreach (var old in old_prices.l_extra_prices)
        {
          var by_var_name = prices.l_extra_prices.Find(x => x.var_name == old.var_name);
          if (by_var_name != null)
          {
            by_var_name.priority = old.priority;
            by_var_name.usage = old.usage;
            by_var_name.active = old.active;
          }
        }
      }
      geo.sum_gew = prices.sum_gew1;
      geo.sum_price = prices.sum_price1;
      update_extra_prices();
    }

    public static PlotView make_plot(to_betrp_wt5 betrp)
    {
      // betrp.WT and betrp.med must be set, since the medium name labels the plot.
      create_plot(out PlotView plot1, out PlotModel plot1_model);
      fill_plot(betrp.WT, betrp.med.name, plot1, plot1_model);
      return plot1;
    }
  }
}
