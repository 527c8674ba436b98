using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Xceed.Wpf.Toolkit;

using ns_tools;

namespace ns_wpf_ex;

/// <summary> a number field edt_X with a list of preset values cmb_X beside it (items: Tag the value as Dim, Content its text) </summary>
public static partial class ts_wpf_tools
{
  /// <summary> SelectionChanged of cmb_X: the chosen value goes into edt_X </summary>
  public static void cmb2DoubleUpDown_0(object sender, SelectionChangedEventArgs e) => cmb2edt(sender as ComboBox);

  /// <summary> DropDownClosed of cmb_X: the chosen value goes into edt_X (also when the same one is chosen again), which gets the focus </summary>
  public static void cmb2DoubleUpDown_1(object sender, EventArgs e) => cmb2edt(sender as ComboBox)?.Focus();

  /// <summary> PreviewKeyDown of edt_X: F4 or Alt+Down opens the list cmb_X </summary>
  public static void cmb2DoubleUpDown_2(object sender, KeyEventArgs e)
  {
    // With Alt held, WPF reports Key.System and puts the real key in SystemKey; without this
    // Alt+Down never matches. Alt+F4 also opens the list.
    var key = e.Key == Key.System ? e.SystemKey : e.Key;
    if (key != Key.F4 && !(key == Key.Down && (Keyboard.Modifiers & ModifierKeys.Alt) != 0)) return;
    if (partner(sender as FrameworkElement, "cmb_") is ComboBox cmb && cmb.IsEnabled)
    {
      cmb.Focus();
      cmb.IsDropDownOpen = true;
      // Handled keeps the key from reaching edt_X once the list is open.
      e.Handled = true;
    }
  }

  static FrameworkElement cmb2edt(ComboBox cmb)
  {
    if (cmb?.SelectedItem == null) return null;
    var item = cmb.SelectedItem as ComboBoxItem;
    // Tag wins over Content. A bound item that is not a ComboBoxItem is taken as it is.
    object v = item?.Tag ?? item?.Content ?? cmb.SelectedItem;
    var edt = partner(cmb, "edt_");
    if (edt is DimUpDown dud && v is Dim d) dud.ValueDim = d;
    else if (edt is DoubleUpDown dbl && (v is Dim || v is string)) dbl.Value = v is Dim d2 ? d2.dim2r() : ts_tools.s2r((string)v);
    return edt;
  }
}
