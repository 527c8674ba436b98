/*
 * Nested element classes of sub_wrg, in four groups: medium-side elements, mass-flow elements,
 * heat-exchanger elements, and editable or display elements. Supplier elements set supplies_*
 * flags and expose out_* values. Heat-exchanger elements set the matching needs_* flags and build
 * their outputs from src_xluft / src_xmed or from betrp results. Edit elements store a unitless
 * number plus a unit string, and can sync it with a named variable through
 * head.frm.set_var/get_var. For the configuration dialog, setup_edit must run first to create the
 * text boxes, and retrieve_edit then reads those boxes from the source element and releases them.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using shapes = System.Windows.Shapes;
using WpfMath;
using WpfMath.Controls;
using ns_tools;
using ns_mat_classes;
using ns_wpf_ex;
using ns_clarion;

namespace ns_wt20
	{
	public partial class sub_wrg: UserControl, ti_transfer_data<to_wrg_schema>, ti_transfer_data<to_wrg_data>, ti_subcontrol, ti_radio_scope, ti_position
		{
    //########################################################################
    #region medium
    // -----------------------------------------------------------------------
		/// <summary>
    /// Element: Mediumseiten-Spezifikation
    /// </summary>
    public class to_element_med_spec: to_element_wrg_
      {
      //∙∙ fields ∙∙
      public to_med_spec my_med_spec= new to_med_spec();

      //∙∙ properties ∙∙
      public override string name_def{ get { return "Mediumspezifikation"; } }
      /// <summary>
      /// Both flags are true, so this element provides its medium specification to others;
      /// out_med_spec returns the field that edit_input writes to.
      /// </summary>
      public override to_med_spec out_med_spec{ get { return my_med_spec; } }
      public override bool supplies_med_spec{ get { return true; } }

      //∙∙ overrides ∙∙
      public override bool has_run_edit{  get { return true; } }
      /// <summary>
      /// Opens a modal dialog with a medium combo filled from ts_wt_main.l_medium, a concentration
      /// field and two read-only info fields. The stored spec changes only when the dialog ends
      /// with MB1; any other result leaves my_med_spec as it was.
      /// </summary>
      public override void edit_input()
        {
        frm_edit frm= new frm_edit();
        var cmb_med= frm.add_cmb("Medium");
        foreach(var med in ts_wt_main.l_medium)
          cmb_med.Items.Add(new ComboBoxItem{ Content=med.name, Tag=med });
        var edt_konz= frm.add_dim("Konzentration", "%");
        var edt_konz_range= frm.add_edt("(min … max)");
        var edt_temp_frost= frm.add_edt("Frostsicher bis");
        edt_konz_range.set_readonly(true);
        edt_temp_frost.set_readonly(true);
        // Refreshes the dependent fields. It returns early when no item is selected or the item
        // has no medium in Tag. For a medium that is not dilutable, concentration becomes
        // read-only and the range and frost fields are cleared.
        Action f= ()=>
          {
          var cbi= (ComboBoxItem)cmb_med.SelectedValue;
          var med= (to_medium)cbi?.Tag;
          if(med==null) return;
          edt_konz.set_readonly(!med.ist_verduennbar);
          var konz= edt_konz.ValueScaled;
          // Shows konz_min and konz_max formatted against a 0.01 unit with no decimals, followed
          // by the percent sign, so the limits read as percentages.
          edt_konz_range.Text= med.ist_verduennbar ? $"{med.konz_min.format_dim(0.01.dim(),"0")} … {med.konz_max.format_dim(0.01.dim(),"0")}{"%".attach_dim()}" : "";
          // The frost-protection temperature is computed from the concentration currently in the
          // edit box, so it follows every ValueChanged.
          edt_temp_frost.Text= med.ist_verduennbar ? med.f_temp_frost(konz.dim()).xformat_celsius("0.#") : "";
          // The limits only mark out-of-range input visually (see visualize_out_of_range); they do
          // not stop the dialog from accepting such a value.
          edt_konz.MinDim= med.konz_min.dim();
          edt_konz.MaxDim= med.konz_max.dim();
          edt_konz.visualize_out_of_range= true;
          };
        // Handlers are wired before the stored values are loaded below, so change events raised by
        // that loading run f and fill the dependent fields.
        cmb_med.SelectionChanged+= (s,e)=> f();
        edt_konz.ValueChanged+= (s,e)=> f();
        cmb_med.select_cmb_tag(my_med_spec.med);
        // The concentration is set after the medium, so f runs again with the stored concentration
        // rather than the field's initial value.
        edt_konz.ValueScaled= my_med_spec.konz;
        if(frm.ShowModal()==ModalResult.MB1)
          {
          // If nothing is selected, cbi is null and the null-conditional makes med null, so the
          // spec is saved without a medium.
          var cbi= (ComboBoxItem)cmb_med.SelectedValue;
          my_med_spec.med= (to_medium)cbi?.Tag;
          my_med_spec.konz= edt_konz.ValueScaled;
          }
        }
      /// <summary>
      /// Base variables are registered first; then the spec adds its own entries to the same
      /// dictionary.
      /// </summary>
      public override void add_vars(to_expand_dict d)
        {
        base.add_vars(d);
        my_med_spec.add_vars(d,false);
        }
      public override string ToString()
        {
        return out_med_spec.ToString();
        }
      }//to_element_med_spec
		/// <summary>
    /// Prototyp für Mediumsversorgungs-Elemente
    /// </summary>
    public class to_element_supplier: to_element_wrg_
      {
      //∙∙ fields ∙∙
      public to_med_spec my_med_spec;
      /// <summary>
      /// None of these fields has an initializer, so every out_* property returns null until the
      /// fields are assigned.
      /// </summary>
      public to_xluft my_xluft;
      public to_xmed my_xmed;
      public Dim my_luft_masstrom;
      public Dim my_med_masstrom;

      //∙∙ properties ∙∙
      public override to_med_spec out_med_spec{ get { return my_med_spec; } }
      public override to_xluft out_xluft{ get { return my_xluft; } }
      public override to_xmed out_xmed{ get { return my_xmed; } }
      public override Dim out_luft_masstrom{ get { return my_luft_masstrom; } }
      public override Dim out_med_masstrom{ get { return my_med_masstrom; } }
      /// <summary>
      /// The five supplies_* flags are the same five data kinds that to_element_wt declares through
      /// its needs_* flags.
      /// </summary>
      public override bool supplies_med_spec{ get { return true; } }
      public override bool supplies_xluft{ get { return true; } }
      public override bool supplies_xmed{ get { return true; } }
      public override bool supplies_luft_masstrom{ get { return true; } }
      public override bool supplies_med_masstrom{ get { return true; } }

      }//to_element_supplier
		/// <summary>
    /// Element: Mediumseiten-Sollwert
    /// </summary>
    public class to_element_sollwert: to_element_wrg_
      {
      //∙∙ fields ∙∙
      public Dim temp= Dim_tools.celsius_0;

      //∙∙ properties ∙∙
      public override string name_def{ get { return "Solltemperatur"; } }

      //∙∙ overrides ∙∙
      public override bool has_run_edit{  get { return true; } }
      /// <summary>
      /// Modal edit of the set temperature; the value is taken over only when the dialog returns
      /// MB1.
      /// </summary>
      public override void edit_input()
        {
        frm_edit frm= new frm_edit();
        var edt_temp= frm.add_dim("Solltemperatur", "°C");
        edt_temp.ValueDim= temp;
        var res= frm.ShowModal();
        if(res==ModalResult.MB1)
          {
          temp= edt_temp.ValueDim;
          }
        }
      public override void add_vars(to_expand_dict d)
        {
        base.add_vars(d);
        // Registered at betrp level under the key "temp". The getter and setter lambdas read and
        // write the live field, so later expansion and assignment always use the current value.
        d.add_dim(tq_expand_level.betrp, "Temperatur", "temp",
          ()=> temp, "°C", "0.#",
          x=> temp= x
          );
        }
      public override string ToString()
        {
        // Formats as Celsius with at most one decimal.
        return temp.xformat_celsius("0.#");
        }
      }//to_element_sollwert
  #endregion
    //########################################################################
    #region masstrom
    // -----------------------------------------------------------------------
		/// <summary>
    /// Prototyp für Masstrom-Elemente
    /// </summary>
    public abstract class to_element_masstrom_: to_element_wrg_
      {
      //∙∙ fields ∙∙
      public Dim masstrom= 1000*Dim.kg/Dim.hour;

      //∙∙ overrides ∙∙
      public override bool has_run_edit{ get { return true; } }
      public override void edit_input()
        {
        frm_edit frm= new frm_edit();
        var edt_masstrom= frm.add_dim("Massenstrom", "kg/h");
        edt_masstrom.ValueDim= masstrom;
        var res= frm.ShowModal();
        if(res==ModalResult.MB1)
          {
          masstrom= edt_masstrom.ValueDim;
          }
        }
      public override void add_vars(to_expand_dict d)
        {
        base.add_vars(d);
        // Registered under the key "in_masstrom", not "masstrom"; expressions that use this
        // variable must use that key.
        d.add_dim(tq_expand_level.betrp, "Massenstrom", "in_masstrom",
          ()=> masstrom, "kg/h", "0.#",
          x=> masstrom= x
          );
        }
      public override string ToString()
        {
        // The default value is shown in kg/h with the number 1000, because "0.#" drops the empty
        // decimal.
        return masstrom.xformat_dim(Dim.kg/Dim.hour,"kg/h","0.#");
        }
      }//to_element_masstrom_
  #endregion
    //########################################################################
    #region luftseite
    // -----------------------------------------------------------------------
		/// <summary>
    /// Element: Wärmeübertrager
    /// </summary>
    public partial class to_element_wt: to_element_wrg_
      {
      //∙∙ properties ∙∙
      public override string name_def{ get { return "Wärmeübertrager"; } }
      /// <summary>
      /// All five needs_* flags are true: a heat exchanger needs a medium spec, both inlet states
      /// and both mass flows.
      /// </summary>
      public override bool needs_med_spec{ get { return true; } }
      public override bool needs_xluft{ get { return true; } }
      public override bool needs_xmed{ get { return true; } }
      public override bool needs_luft_masstrom{ get { return true; } }
      public override bool needs_med_masstrom{ get { return true; } }
      /// <summary>
      /// Computed on each access, so the result switches from pass-through to the calculated outlet
      /// once betrp has been calculated.
      /// </summary>
      public override to_xluft out_xluft{ get { return my_out_xluft(); } }
      private to_xluft my_out_xluft()
        {
        // With no operating point, or one still in the virgin state, the upstream air state is
        // passed on unchanged.
        if(betrp==null || betrp.state==tq_calc_state.virgin)
          return src_xluft.out_xluft;
        else
          {
          // Builds a new to_xluft on each call from betrp's outlet temperature and humidity.
          // Pressure is taken as betrp.luft_druck, since the code keeps a single pressure value
          // for inlet and outlet.
          var r= ts_tools.create_object<to_xluft>();
          r.luft_temp= betrp.luft_temp_aus;
          r.luft_absfeu= betrp.luft_absfeu_aus;
          r.luft_druck= betrp.luft_druck;
          return r;
          }
        }
      public override bool supplies_xluft{ get { return true; } }
      /// <summary>
      /// After calculation, the medium outlet temperature comes from betrp. Before that, a
      /// placeholder state is returned whose medium temperature equals the upstream air
      /// temperature.
      /// </summary>
      public override to_xmed out_xmed
        {
        get
          {
          if(betrp!=null && betrp.state !=tq_calc_state.virgin)
            return new to_xmed{ med_temp= betrp.med_temp_aus };
          else
            return new to_xmed{ med_temp= src_xluft.out_xluft.luft_temp };
          }
        }
      public override bool supplies_xmed{ get { return true; } }

      //∙∙ overrides ∙∙
      public override bool has_run_edit{ get { return true; } }
      }//to_element_wt
		/// <summary>
    /// Element: Wärmeübertrager (Sonderfall: Summenübertrager)
    /// </summary>
    public class to_element_wt0: to_element_wrg_
      {

      //∙∙ properties ∙∙
      public override string name_def{ get { return "Wärmeübertrager (überbrückt)"; } }
      /// <summary>
      /// Declares the same needs as to_element_wt, but its outputs below pass both upstream states
      /// through unchanged, with no calculation.
      /// </summary>
      public override bool needs_med_spec{ get { return true; } }
      public override bool needs_xluft{ get { return true; } }
      public override bool needs_xmed{ get { return true; } }
      public override bool needs_luft_masstrom{ get { return true; } }
      public override bool needs_med_masstrom{ get { return true; } }
      public override to_xluft out_xluft{ get { return src_xluft.out_xluft; } }
      public override bool supplies_xluft{ get { return true; } }
      public override to_xmed out_xmed{ get { return src_xmed.out_xmed; } }
      public override bool supplies_xmed{ get { return true; } }

      }//to_element_wt0
  #endregion
    //########################################################################
    #region control
    // -----------------------------------------------------------------------
		/// <summary>
    /// Text-Element mit Bearbeitung
    /// </summary>
    public partial class to_element_edit_dim1: to_element_wrg_
      {
      //∙∙ fields ∙∙
      public string n_value= "Wert";

      //∙∙ methods ∙∙
      private void set_edt_props()
        {
        (control as DimUpDown)?.With(it=>
          {
          // Applies only when control is a DimUpDown; null unit or format strings are replaced by
          // empty strings.
          it.Dimension= s_dim??"";
          it.FormatString= format??"";
          })
        ;
        }

      //∙∙ overrides ∙∙
      public override void setup_edit(frm_edit frm)
        {
        // Adds label, unit and number-format boxes after the base fields; retrieve_edit expects
        // these boxes to exist on the source element.
        base.setup_edit(frm);
        edt_n_value= frm.add_edt("Wertbezeichnung");
        edt_n_value.Text= n_value;
        edt_s_dim= frm.add_edt("Dimension");
        edt_s_dim.Text= s_dim;
        edt_format= frm.add_edt("Zahlenformat");
        edt_format.Text= format;
        }
      /// <summary>
      /// src must be a to_element_edit_dim1 whose setup_edit has already run. Its boxes are read
      /// and then set to null, so each dialog's boxes are read once, after which set_edt_props
      /// applies the new unit and format.
      /// </summary>
      public override void retrieve_edit(frm_edit frm,to_element_ src)
        {
        var x= src as to_element_edit_dim1;
        base.retrieve_edit(frm,x);
        n_value= x.edt_n_value.Text;
        x.edt_n_value= null;
        s_dim= x.edt_s_dim.Text;
        x.edt_s_dim= null;
        format= x.edt_format.Text;
        x.edt_format= null;
        set_edt_props();
        }

      }//to_element_edit_dim1
 		/// <summary>
    /// Text-Element mit Bearbeitung
    /// </summary>
    public abstract class to_element_edit_: to_element_wrg_
      {
      //∙∙ fields ∙∙
      public string target="";
      /// <summary>
      /// Exists only between setup_edit and retrieve_edit; retrieve_edit releases it.
      /// </summary>
      private ns_wpf_ex.TextBoxEx edt_target;

      //∙∙ methods ∙∙
      public abstract void set_target();
      public abstract void get_target();

      //∙∙ overrides ∙∙
      public override void add_vars(to_expand_dict d)
        {
        base.add_vars(d);
        // The target variable name is registered at schema level.
        d.add_string(tq_expand_level.schema, "Zielvariable", "target",
          ()=> target,
          x=> target= x);
        }
      /// <summary>
      /// After the base display, the element reloads its value from the target variable, so the
      /// control shows the variable's current value.
      /// </summary>
      public override void display2()
        {
        base.display2();
        get_target();
        }
      public override void setup_edit(frm_edit frm)
        {
        base.setup_edit(frm);
        edt_target= frm.add_edt("Zielvariable");
        edt_target.Text=target;
        // The target box's menu offers the available variables through head.frm.supply_menu_var.
        edt_target.f_supply_menu+= head.frm.supply_menu_var;
        }
      public override void retrieve_edit(frm_edit frm,to_element_ src)
        {
        var x= src as to_element_edit_;
        base.retrieve_edit(frm,x);
        target= x.edt_target.Text;
        x.edt_target= null;
        }

      }//to_element_edit_
		/// <summary>
    /// Text-Element mit Bearbeitung (Dim)
    /// </summary>
    public abstract class to_element_edit_dim_: to_element_edit_
      {
      //∙∙ fields ∙∙
      public double value_nodim;
      public string s_dim;
      public string format;

      //∙∙ properties ∙∙
      public Dim Value
        {
        get
          {
          // Rebuilt on every get, so changing s_dim changes how the same stored number is read.
          return Dim_tools.redim(value_nodim, s_dim);
          }
        set
          {
          // Converts the value into a unitless number in s_dim, then pushes the rebuilt value back
          // into the control through refresh_edt.
          value_nodim= Dim_tools.undim(value, s_dim);
          refresh_edt(Value);
          }
        }//prop Value

      //∙∙ methods ∙∙
      protected abstract void refresh_edt(Dim x);
      protected abstract void set_edt_props();

      //∙∙ overrides ∙∙
      public override void add_vars(to_expand_dict d)
        {
        base.add_vars(d);
        // s_dim is read when add_vars runs, so the variable's unit is the one set at registration
        // time. The value is formatted with up to 15 significant digits.
        d.add_dim(tq_expand_level.none, "Wert", "value",
          ()=> Value, s_dim, "G15",
          x=> Value= x);
        // Exposes the raw stored number at betrp level, which bypasses the unit conversion.
        d.add_dim(tq_expand_level.betrp, "Wert (undimensioniert)", "value_nodim",
          ()=> value_nodim.dim(), "", "",
          x=> value_nodim= x.dim2r());
        d.add_string(tq_expand_level.schema, "Dimension", "s_dim",
          ()=> s_dim,
          x=> s_dim= x);
        d.add_string(tq_expand_level.schema, "Format", "format",
          ()=> format,
          x=> format= x);
         }
      public override string ToString()
        {
        // Returns "(leer)" when the value, unit or format is missing; otherwise returns "name:
        // value" formatted in s_dim.
        if(Value==null || s_dim==null || format==null)
          return "(leer)";
        else
          return name+": "+Value.xformat_dim(s_dim,format);
        }

      //∙∙ set_edit_output ∙∙
      public override void set_target()
        {
        // An empty target means the element is not bound to a variable. When bound, the value is
        // written out and the control's unit and format are reapplied.
        if(target!="")
          {
          head.frm.set_var(target,Value);
          set_edt_props();
          }
        }
      public override void get_target()
        {
        if(target!="")
          {
          // Anything that is not a Dim becomes null through the as cast before it reaches the
          // Value setter.
          Value= head.frm.get_var(target) as Dim;
          refresh_edt(Value);
          }
        }

      }//to_element_edit_dim_
		/// <summary>
    /// Text-Element mit Bearbeitung (Dim2)
    /// </summary>
    public class to_element_edit_dim2: to_element_edit_dim_
      {
      //∙∙ fields ∙∙
      DimUpDown edt_value;
      ns_wpf_ex.TextBoxEx edt_s_dim;
      ns_wpf_ex.TextBoxEx edt_format;

      //∙∙ properties ∙∙
      public override string name_def{ get { return "edit_dim2"; } }

      //∙∙ methods ∙∙
      protected override void refresh_edt(Dim x)
        {
        // Guards against calls that arrive before create_control1 has created the control.
        if(edt_value!=null)
          {
          edt_value.Dimension= s_dim;
          edt_value.ValueDim= x;
          }
        }
      public override void create_control1()
        {
        edt_value= new DimUpDown();
        grd.Children.Add(edt_value);
        control= edt_value;
        // Removing the handler before adding it keeps it attached at most once if create_control1
        // runs again.
        edt_value.ValueChanged-= Edt_ValueChanged;
        edt_value.ValueChanged+= Edt_ValueChanged;
        }

      //∙∙ handlers ∙∙
      private void Edt_ValueChanged(object sender,RoutedPropertyChangedEventArgs<object> e)
        {
        // Takes the control's value, notifies the form with this element's id if a listener is
        // set, then writes the value to the target variable.
        this.Value= edt_value.ValueDim;
        if(head.frm.f_signal_value_changed!=null)
          head.frm.f_signal_value_changed(this.id);
        this.set_target();
        }

      //∙∙ overrides ∙∙
      protected override void set_edt_props()
        {
        edt_value.Dimension= s_dim??"";
        edt_value.FormatString= format??"";
        edt_value.Width= grd.Width;
        edt_value.Height= grd.Height;
        edt_value.ToolTip= name;
        // If Value is null, the control keeps the value it already shows.
        edt_value.ValueDim= Value??edt_value.ValueDim;
        }
      public override void setup_edit(frm_edit frm)
        {
        base.setup_edit(frm);
        edt_s_dim= frm.add_edt("Dimension");
        edt_s_dim.Text= s_dim;
        edt_format= frm.add_edt("Zahlenformat");
        edt_format.Text= format;
        }
      /// <summary>
      /// src must be a to_element_edit_dim2 whose setup_edit has run. Its unit and format boxes are
      /// read and released, and the base class takes the target box.
      /// </summary>
      public override void retrieve_edit(frm_edit frm,to_element_ src)
        {
        var x= src as to_element_edit_dim2;
        base.retrieve_edit(frm,x);
        s_dim= x.edt_s_dim.Text;
        x.edt_s_dim= null;
        format= x.edt_format.Text;
        x.edt_format= null;
        set_edt_props();
        }

      }//to_element_edit_dim2
		/// <summary>
    /// Text-Element mit einer Checkbox.
    /// </summary>
    public class to_element_checkbox: to_element_edit_dim_
      {
      //∙∙ fields ∙∙
      CheckBoxEx edt_value;

      //∙∙ properties ∙∙
      public override string name_def{ get { return "checkbox"; } }

      //∙∙ methods ∙∙
      protected override void refresh_edt(Dim x)
        {
        // Any nonzero value shows as checked; null or zero shows as unchecked.
        if(edt_value!=null)
          edt_value.IsChecked= !x.is_null_or_zero();
        }
      public override void create_control1()
        {
        edt_value= new CheckBoxEx();
        grd.Children.Add(edt_value);
        control= edt_value;
        // Called here so that the check state and the change handler are set up as soon as the
        // control exists.
        set_edt_props();
        }
      public override void set_text(string s)
        {
        // no_hotkeys is applied to the caption text before display.
        edt_value.Content= s.no_hotkeys();
        }
      //∙∙ handlers ∙∙
      protected override void set_edt_props()
        {
        edt_value.Width= grd.Width;
        edt_value.Height= grd.Height;
        edt_value.ToolTip= name;
        edt_value.IsChecked= !Value.is_null_or_zero();
        // Removing the handler before adding it stops repeated set_edt_props calls from stacking
        // handlers.
        edt_value.CheckedChanged-= Edt_CheckedChanged;
        edt_value.CheckedChanged+= Edt_CheckedChanged;
        }
      private void Edt_CheckedChanged(object sender,RoutedEventArgs e)
        {
        // Stores 1 for checked and 0 otherwise; an indeterminate (null) state counts as unchecked
        // and becomes 0.
        this.Value= (double)(edt_value.IsChecked.GetValueOrDefault() ? 1 : 0);
        if(head.frm.f_signal_value_changed!=null)
          head.frm.f_signal_value_changed(this.id);
        this.set_target();
        }

      //∙∙ overrides ∙∙
      public override void setup_edit(frm_edit frm)
        {
        base.setup_edit(frm);
        }
      /// <summary>
      /// Only the base fields (target and the like) are read back; afterwards the control's size,
      /// tooltip and check state are refreshed.
      /// </summary>
      public override void retrieve_edit(frm_edit frm,to_element_ src)
        {
        var x= src as to_element_checkbox;
        base.retrieve_edit(frm,x);
        set_edt_props();
        }

      }//to_element_checkbox
  #endregion
    //########################################################################
    #region display
    // -----------------------------------------------------------------------
		/// <summary>
    /// Text-Element
    /// </summary>
    public abstract class to_element_display_: to_element_wrg_
      {
      //∙∙ overrides ∙∙
      public override void display2()
        {
        // Replaces the base display with content rendering alone.
        display_content();
        }
      public override string ToString()
        {
        return "(Text ist leer)";
        }

      }//to_element_display_
		/// <summary>
    /// Text-Element
    /// </summary>
    public class to_element_text: to_element_display_
      {
      }//to_element_text
		/// <summary>
    /// Text-Element mit TeX-Markup
    /// </summary>
    public class to_element_formula: to_element_display_
      {
      //∙∙ overrides ∙∙
      public override void set_text(String s)
        {
        // Assigning the formula triggers parsing. On error, the first reported error is rethrown,
        // or a generic exception if the error list is empty.
        var ctrl= (control as FormulaControl);
        ctrl.Formula= s;
        if(ctrl.HasError)
          {
          if(ctrl.Errors.IsNullOrEmpty())
            throw new Exception("Formel falsch");
          throw ctrl.Errors[0];
          }
        }
      public override void setup_edit(frm_edit frm)
        {
        base.setup_edit(frm);
        // Extends the schema text box's context menu with the formula editor and the TeX symbol
        // entries.
        edt_schema.f_supply_menu+= (it,ctx)=> supply_menu_formula(it,ctx);
        }
      // -----------------------------------------------------------------------
      public void supply_menu_formula(ti_textbox i_text,ItemsControl ctx)
        {
        // Groups the parser's symbols by their group, using the type as the key when the group is
        // empty; the dictionary creates each list on first access.
        var syms=TexFormulaParser.atom_symbols();
        var syms_sorted= new to_autocreate_sorted_dict<string,List<TexFormulaParser.to_atom_descr>>();
        foreach(var q in syms)
          syms_sorted[(q.group).if_s0(q.type)].Add(q);

        // Menüpunkt anhängen
        var mnu_edit= new MenuItem{ Header="Formel bearbeiten...", Tag=new to_text_op{ str="", i_textbox=i_text } };
        mnu_edit.Click+= mnue_ins_formula;
        ctx.Items.Add(mnu_edit);
        var mnus= new MenuItemEx{ Header="TeX-Sonderzeichen einfügen" };
        ctx.Items.Add(mnus);
        foreach(var q in syms_sorted)
          {
          var mnu1= new MenuItem{ Header=q.Key.no_hotkeys() };
          mnus.Items.Add(mnu1);
          // Symbols inside each group are sorted by name with string.CompareTo.
          foreach(var q1 in q.Value.as_sorted_list((a,b)=> a.name.CompareTo(b.name)) )
            {
            // This entry is skipped and never offered as an insertable command.
            if(q1.name=="_emptyDelimiter") continue;
            // Each item inserts a backslash followed by the symbol name into the text box.
            var mnu2= new MenuItem{ Header=@"\"+q1.name, Tag=new to_text_op{ str=@"\"+q1.name, i_textbox=i_text } };
            mnu2.Click+= to_text_op.mnue_ins_text;
            mnu1.Items.Add(mnu2);
            }
          }
        }//supply_menu_formula
      /// <summary>
      /// Edits the current selection, or the tag's default string if nothing is selected, in
      /// frm_formula; the result replaces the selection.
      /// </summary>
      public static void mnue_ins_formula(object sender, EventArgs e)
        {
        var top= (to_text_op)((MenuItem)sender).Tag;
        var ta= top.i_textbox;
        var str= ts_ui_tools.get_SelectedText(ta).if_s0(top.str);
        ts_wpf_tools.edit<frm_formula,string>(null,ref str,null);
        ts_ui_tools.set_SelectedText(ta,str);
        }//mnue_ins_formula

      public override void set_font_color()
        {
        var ctrl= (control as FormulaControl);
        ctrl.Foreground= font_color;
        // The weight is given as an OpenType number, e.g. 400 for normal and 700 for bold.
        ctrl.FontWeight= FontWeight.FromOpenTypeWeight(font_weight);
        }
      public override void create_control1()
        {
        // Scale 10 sets the rendered formula size; the control is left-aligned and vertically
        // centred in its grid cell.
        var ctrl=new FormulaControl{ Scale= 10 };
        ctrl.HorizontalAlignment= HorizontalAlignment.Left;
        ctrl.VerticalAlignment= VerticalAlignment.Center;
        grd.Children.Add(ctrl);
        control=ctrl;
        }
      public override void display_content()
        {
        // With a blank content_schema the element name is rendered as the formula; otherwise the
        // schema is expanded by head in the context of this element.
        var text= (content_schema.IsNullOrWhiteSpace() ? name : head.expand(content_schema,this));
        set_text(text);
        }

      }//to_element_formula
  #endregion
    //########################################################################

}//sub_wrg class
}//ns_wt20
