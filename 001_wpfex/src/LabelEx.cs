/*
 * Adds a label whose left click moves focus to its Target: the first element inside a ti_area_box,
 * the target itself if focusable, or else the first element reachable from it. A CheckBox target
 * is also toggled. HasError defaults to false for subclasses to override.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using ns_tools;

namespace ns_wpf_ex;

public class LabelEx : Label,ti_error_label
{
  public const string rcs_info = @"$URL: https://svn.example/svn/repo/trunk/wpf_ex/LabelEx.cs $$Revision: 3604 $$Date: 2021-11-18 16:04:06 +0100 (Do, 18 Nov 2021) $$Author: jdoe $$Id: LabelEx.cs 3604 2021-11-18 15:04:06Z jdoe $";

  public LabelEx() 
  {
    MouseLeftButtonDown += Label_MouseLeftButtonDown;
    Padding = new Thickness(1);
  }
  
  void Label_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
  {
    if (e.ClickCount == 1)
    {
      Label lab = (Label) sender;
      UIElement? tgt = lab.Target;
      if (tgt != null)
      {
        if (tgt is ti_area_box)
        {
          if (tgt is FrameworkElement fe) ts_wpf_tools.focus_first_within(fe);
        }
        else if (tgt.Focusable)
        {
          tgt.Focus();
        }
        else
        {
          tgt.MoveFocus(new TraversalRequest(FocusNavigationDirection.First));
        }
        if (tgt is CheckBox cb)
        {
          // An indeterminate (null) checkbox stays null, and only true and false are swapped.
          cb.IsChecked = cb.IsChecked == null ? null : !cb.IsChecked;
        }
        e.Handled = true;
      }
      
    }

  }

  public virtual bool HasError() {return false;}

}
