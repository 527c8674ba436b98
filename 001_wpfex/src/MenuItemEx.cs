using System.Windows;
using System.Windows.Controls;

namespace ns_wpf_ex;

/// <summary>
/// A menu item with a radio group: RadioGroupIndex -1 (default) is a plain item, 0 a check item of its own,
/// and items of one parent with the same index above 0 exclude each other.
/// </summary>
public class MenuItemEx : MenuItem
{
  int radio_group_index = -1;

  public int RadioGroupIndex
  {
    get => radio_group_index;
    set
    {
      radio_group_index = value;
      // Only 0 lets WPF toggle the check; items of a group above 0 are checked in OnClick, so a
      // click never unchecks them.
      IsCheckable = value == 0;
    }
  }

  protected override void OnClick()
  {
    if (RadioGroupIndex > 0) IsChecked = true;
    base.OnClick();
  }

  protected override void OnChecked(RoutedEventArgs e)
  {
    base.OnChecked(e);
    if (RadioGroupIndex <= 0) return;
    // The container lookup finds generated items, the logical parent declared ones.
    var parent = ItemsControl.ItemsControlFromItemContainer(this) ?? Parent as ItemsControl;
    if (parent == null) return;
    foreach (var item in parent.Items)
    {
      if (item is MenuItemEx other && other != this && other.RadioGroupIndex == RadioGroupIndex) other.IsChecked = false;
    }
  }
}
