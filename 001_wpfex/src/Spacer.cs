/*
 * Adds a small, normally invisible element for spacing. It paints a red rectangle over its
 * arranged area only when force_draw is set or in design mode.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.ComponentModel;

using ns_tools;

namespace ns_wpf_ex;

public class Spacer : FrameworkElement
{
  public const string rcs_info = @"$URL: https://svn.example/svn/repo/trunk/wpf_ex/Spacer.cs $$Revision: 3604 $$Date: 2021-11-18 16:04:06 +0100 (Do, 18 Nov 2021) $$Author: jdoe $$Id: Spacer.cs 3604 2021-11-18 15:04:06Z jdoe $";
  private const double default_size = 4;
  private const double default_element_size = 100.0;
  
  protected static Brush brush;

  static Spacer()
  {
    brush = new SolidColorBrush(Color.FromArgb(255,255,0,0));
  }
  
  public bool force_draw = false;

  Rect _rect = Rect.Empty;

  public Spacer()
  {
    Width = default_size;
    Height = default_size;
    this.Loaded += Test_Loaded;
  }
  
  protected override void OnVisualParentChanged(DependencyObject oldParent) 
  {
    base.OnVisualParentChanged(oldParent);
    // Once the element has a parent it is set to 100 by 100 with no margin. Test_Loaded then
    // shrinks dimensions that are still at 100.
    if (Parent != null)
    {
      Width = default_element_size;
      Height = default_element_size;
      Margin = new Thickness();
    }
  }
  
  private void Test_Loaded(object sender, RoutedEventArgs e)
  {
    // A dimension still at 100 or unset (NaN) falls back to 4, and any other value is kept.
    if (Width == default_element_size || Double.IsNaN(Width)) Width = default_size;
    if (Height == default_element_size || Double.IsNaN(Height)) Height = default_size;
    Margin = new Thickness();
    
  }
  
  protected override Size ArrangeOverride(Size finalSize)
  {
    // Stores the arranged area after max0 for OnRender, which draws nothing before the first
    // arrange because _rect starts empty.
    _rect = new Rect(0,0,finalSize.Width.max0(),finalSize.Height.max0());
    return finalSize;
  }
  
  protected override void OnRender(DrawingContext drawingContext)
  {
    if (force_draw || DesignerProperties.GetIsInDesignMode(this)) 
    {
      drawingContext.DrawRectangle(brush, null, _rect);
    }
  }

}
