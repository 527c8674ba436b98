/*
 * Adds a label whose text shows the unit of the dimension edit controls it targets, and whose
 * context menu lets the user switch that unit or the number format. Content is a function object
 * that recomputes the unit text from Target on each evaluation. Opening the context menu rebuilds
 * the entries from dimensions.l_dim. Each change is applied through change_dim or change_fmt to
 * Target and to every element in l_target, and the label is then refreshed. Exceptions raised
 * while applying a change are rethrown by the per-control helpers and end in the click handlers'
 * empty catch blocks.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Xceed.Wpf.Toolkit;
using Xceed.Wpf.Toolkit.Core.Input;

using ns_tools;

namespace ns_wpf_ex;

public class DimensionLabel : LabelEx,ti_error_label,ti_dim_label
{
  public const string rcs_info = @"$URL: https://svn.example/svn/repo/trunk/wpf_ex/DimensionLabel.cs $$Revision: 3604 $$Date: 2021-11-18 16:04:06 +0100 (Do, 18 Nov 2021) $$Author: jdoe $$Id: DimensionLabel.cs 3604 2021-11-18 15:04:06Z jdoe $";
  public static bool allow_custom_dim = true;
  public static bool allow_format_change = true;
  
  /// <summary>
  /// Extra elements that receive the same unit and format changes as Target; the label text is
  /// still computed from Target alone.
  /// </summary>
  public List<UIElement> l_target = new List<UIElement>();
  
  public DimensionLabel() 
  {
    Content = new ts_tools.to_function_as_string(()=>
    {
      if (Target == null) return @"(no target)"; 
      string?dim = "(invalid)";
      // The last ti_dim_edit visited decides the text; a dimension beginning with "-" shows as
      // empty. If none is visited, "(invalid)" stays.
      ts_wpf_tools.step_controls(Target,tgt=>
      {
        if (tgt is ti_dim_edit dim_edit)
        {
          string x = dim_edit.DimensionOverride ?? dim_edit.Dimension ?? "";
          dim = x.StartsWith("-") ? "" : x.pretty_dimension();
        }
      });
      return dim;
    });
    
    ContextMenu ctx = new ContextMenu();
    ContextMenu = ctx;
    ContextMenuOpening += ctx_ContextMenuOpening;
  }

  public override bool HasError()
  {
    if (Target == null) return true;
    // res stays true only while every visited dimension edit fails dim_ok, so one valid edit makes
    // the result false; with no dimension edit at all the result is true. Example: edits reporting
    // ok=false and ok=true give true & !false & !true = false.
    bool res = true;
    ts_wpf_tools.step_controls(Target,tgt=>
    {
      if (tgt is ti_dim_edit dim_edit)
      {
        res &= !dim_edit.dim_ok();
      }
    });
    return res;
  }

  /// <summary>
  /// Returns the last DimUpDown that step_controls visits from Target, or null.
  /// </summary>
  DimUpDown?get_target_ctrl()
  {
    DimUpDown?result = null;
    if (Target != null)
    {
      ts_wpf_tools.step_controls(Target,tgt=>
      {
        if (tgt is DimUpDown dim)
        {
          result = dim;
        }
      });
    }
    return result;
  }
   
  void ctx_ContextMenuOpening(object obj_sender,ContextMenuEventArgs e) 
  {
    DimUpDown?target_ctrl = get_target_ctrl();
    // Setting Handled suppresses the menu when there is no DimUpDown or its base dimension is null
    // or starts with "*".
    if (target_ctrl == null) {e.Handled = true; return;}
    if (target_ctrl.Dimension == null || target_ctrl.Dimension.StartsWith("*")) {e.Handled = true; return;}
    
    ContextMenu muc = ContextMenu;
    muc.Items.Clear();

    // to_cur comes from the base Dimension and marks the default entry by background; to_curdim is
    // the effective unit and marks the checked entry.
    dimensions.to_dimension?to_cur = DimUpDown.get_dim(target_ctrl.Dimension);
    dimensions.to_dimension to_curdim = target_ctrl.get_dim() ?? dimensions.dim_one;
    // The unit-less entry is offered only when the current dimension's offset is dim_eq to 1.
    if (to_curdim.offset.dim_eq(1))
    {
      MenuItemEx mnue = new MenuItemEx{Header = "(keine Einheit)",Tag = new KeyValuePair<string,dimensions.to_dimension>("",dimensions.dim_one)};
      if (to_cur == null) mnue.Background = Brushes.LightGoldenrodYellow;
      else if (to_cur.name == "") mnue.Background = Brushes.LightGoldenrodYellow;
      if (to_curdim.name == "") mnue.IsChecked = true;
      mnue.Click += mnue_change_dim_predef_Click;
      muc.Items.Add(mnue);
    }
    
    List<KeyValuePair<string,dimensions.to_dimension>> lx = new List<KeyValuePair<string,dimensions.to_dimension>>();
    foreach (var pair in dimensions.l_dim)
    {
      // Only units with the same offset and the same ordinal flag are offered.
      if (pair.Value.offset.dim_eq(to_curdim.offset) && pair.Value.offset.is_ordinal == to_curdim.offset.is_ordinal)
      {
        lx.Add(pair);
      }
    }
    // Orders by factor first and by name only among equal factors.
    lx.Sort((KeyValuePair<string,dimensions.to_dimension>a,KeyValuePair<string,dimensions.to_dimension>b) => 
      ts_tools.concat_rel(
        a.Value.factor.CompareTo(b.Value.factor),
        a.Key.CompareTo(b.Key)
      ) 
    );
    
    foreach (var pair in lx)
    {
      MenuItemEx mnue = new MenuItemEx{Header = pair.Key,Tag = pair};
      if (pair.Key == (to_cur?.name ?? "")) mnue.Background = Brushes.LightGoldenrodYellow;
      if (pair.Key == to_curdim.name) mnue.IsChecked = true;
      mnue.Click += mnue_change_dim_predef_Click;
      muc.Items.Add(mnue);
    }
    
    if (allow_custom_dim)
    {
      MenuItemEx mnu_custom = new MenuItemEx{Header = "Neue Maßeinheit"};
      mnu_custom.Click += mnue_change_dim_custom_Click;
      muc.Items.Add(mnu_custom);
    }
    
    if (allow_format_change)
    {
      MenuItemEx mnu_format = new MenuItemEx{Header = "Zahlenformat ändern"};
      mnu_format.Click += mnue_change_dim_format_Click;
      muc.Items.Add(mnu_format);
    }
    
    // With at most one entry there is nothing to choose between, so the menu is suppressed.
    if (muc.Items.Count <= 1) e.Handled = true;
    
  }
  
  void mnue_change_dim_predef_Click(object sender,RoutedEventArgs e)
  {
    try
    {
      // The Tag holds the pair set while building the menu; only its key, the unit name, is passed
      // on.
      var pair = ((e.Source as MenuItemEx)!.Tag as KeyValuePair<string,dimensions.to_dimension>?)!.Value;
      change_dim(pair.Key);
    }
    catch {}
  }
  
  void mnue_change_dim_custom_Click(object sender, RoutedEventArgs e)
  {
    try
    {
      DimUpDown?target_ctrl = get_target_ctrl();
      if (target_ctrl != null)
      {
        string?dim = target_ctrl.DimensionOverride ?? target_ctrl.Dimension;
        
        // The prompt is only offered when the current unit is empty or known, so that its factor
        // can be looked up.
        if (ts_tools.IsNullOrWhiteSpace(dim) || dimensions.l_dim.ContainsKey(dim))
        {
          Dim factor_old = ts_tools.IsNullOrWhiteSpace(dim) ? 1 : dimensions.l_dim[dim!].factor;
          if (ts_wpf_tools.prompt(ref dim,"Neue Maßeinheit","") == ModalResult.Ok)
          {
            Dim?factor_new = null;
            if (ts_tools.IsNullOrWhiteSpace(dim))
            {
              factor_new = 1;
            }
            else if (dimensions.l_dim.ContainsKey(dim))
            {
              factor_new = dimensions.l_dim[dim].factor;
            }
            else
            {
              // An unknown name is evaluated as an expression by to_calc.s2rx.
              factor_new = to_calc.s2rx(dim);
            }
            // The new unit is applied only when dim_eq reports its factor equal to the old one;
            // otherwise nothing changes.
            if (factor_old.dim_eq(factor_new))
            {
              change_dim(dim);
            }
          }
        }
      }
    }
    catch {}
  }
  
  void change_dim(string dim)
  {
    change_dim_sub(Target,dim);
    if (!l_target.IsNullOrEmpty())
    {
      foreach (UIElement element in l_target)
      {
        change_dim_sub(element,dim);
      }
    }
    refresh_label();
  }
  

  public void refresh_label()
  {
    // WPF raises no change for the same object, so Content passes through null to make the label
    // redisplay and re-evaluate its text.
    object? temp = Content;
    Content = null;
    Content = temp;
  }
  
  void change_dim_sub(UIElement self,string dim)
  {
    ts_wpf_tools.step_controls(self,tgt=>
    {
      if (tgt is DimUpDown dud)
      {
        var old_dim = dud.ValueDim;
        try
        {
          // Choosing the control's own base Dimension clears the override, rather than storing a
          // copy of it.
          dud.DimensionOverride = dim == dud.Dimension ? null : dim;
          // Reassigns the value read before the switch so it is set again under the new unit.
          dud.ValueDim = old_dim;
        }
        catch
        {
          dud.DimensionOverride = null;
          // Controls changed before the failing one keep the new unit.
          throw;
        }
      }
    });
  }

  void mnue_change_dim_format_Click(object sender, RoutedEventArgs e)
  {
    try
    {
      DimUpDown?target_ctrl = get_target_ctrl();
      if (target_ctrl != null)
      {
        string?fmt = target_ctrl.FormatString;
        
        if (ts_wpf_tools.prompt(ref fmt,"Neues Zahlenformat","Beispiele:\r\n0\tMindestens eine Vorkommastelle, keine Nachkommastellen\r\n0.00\tMindestens eine Vorkommastelle, zwei Nachkommastellen\r\n0.##\tMindestens eine Vorkommastelle, mindestens zwei Nachkommastellen\r\nG8\tMaximal 8 Zeichen\r\nOriginalformat: "+target_ctrl.FormatStringBase+"\r\n") == ModalResult.Ok)
        {
          double dummy = 1.0;
          // ToString throws on a format it cannot use, which skips change_fmt and ends in the
          // catch below. The result itself is not used.
          string teststring = dummy.ToString(fmt);
          // Entering the base format clears the override.
          change_fmt(fmt == target_ctrl.FormatStringBase ? null : fmt);
        }
      }
    }
    catch {}
  }
  
  void change_fmt(string?fmt)
  {
    change_fmt_sub(Target,fmt);
    if (!l_target.IsNullOrEmpty())
    {
      foreach (UIElement element in l_target)
      {
        change_fmt_sub(element,fmt);
      }
    }
    object? temp = Content;
    Content = null;
    Content = temp;    
  }
  
  void change_fmt_sub(UIElement self,string?fmt)
  {
    ts_wpf_tools.step_controls(self,tgt=>
    {
      if (tgt is DimUpDown dud)
      {
        try
        {
          dud.FormatStringOverride = fmt;
        }
        catch
        {
          dud.FormatStringOverride = null;
          throw;
        }
      }
    });
  }
  

}
