// Stand-in for the Extended WPF Toolkit (Xceed.Wpf.Toolkit), written for WT20: only what WT20 uses.
// The control templates, built in code (the stand-in has no theme dictionary).
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Shapes;

namespace Xceed.Wpf.Toolkit
{
  internal static class Templates
  {
    static ControlTemplate s_spin, s_drop, s_color;

    // border around: text box PART_TextBox, [button PART_DropDown], spinner PART_IncreaseButton / PART_DecreaseButton
    internal static ControlTemplate UpDown(bool dropDown)
    { ref ControlTemplate t = ref (dropDown ? ref s_drop : ref s_spin);
      if (t != null)
        return t;
      var border = new FrameworkElementFactory(typeof(Border));
      border.SetValue(Border.BorderBrushProperty, new TemplateBindingExtension(Control.BorderBrushProperty));
      border.SetValue(Border.BorderThicknessProperty, new TemplateBindingExtension(Control.BorderThicknessProperty));
      border.SetValue(Border.BackgroundProperty, new TemplateBindingExtension(Control.BackgroundProperty));
      var dock = new FrameworkElementFactory(typeof(DockPanel));
      border.AppendChild(dock);

      // The toolkit puts these arrows into a ButtonSpinner control named PART_Spinner. This stub
      // uses plain RepeatButtons in a one-column UniformGrid, whose visibility is bound to the
      // templated parent's ShowButtonSpinner.
      var spinner = new FrameworkElementFactory(typeof(UniformGrid));
      spinner.SetValue(UniformGrid.ColumnsProperty, 1);
      spinner.SetValue(DockPanel.DockProperty, Dock.Right);
      spinner.SetBinding(UIElement.VisibilityProperty, new Binding("ShowButtonSpinner")
        { RelativeSource = RelativeSource.TemplatedParent, Converter = new BooleanToVisibilityConverter() });
      spinner.AppendChild(ArrowButton(typeof(RepeatButton), "PART_IncreaseButton", "M0,4 L4,0 L8,4 Z"));
      spinner.AppendChild(ArrowButton(typeof(RepeatButton), "PART_DecreaseButton", "M0,0 L4,4 L8,0 Z"));
      dock.AppendChild(spinner);
      if (dropDown)
      { var drop = ArrowButton(typeof(Button), "PART_DropDown", "M0,0 L4,4 L8,0 Z");
        drop.SetValue(DockPanel.DockProperty, Dock.Right);
        dock.AppendChild(drop);
      }

      var box = new FrameworkElementFactory(typeof(TextBox), "PART_TextBox");
      box.SetValue(Control.BorderThicknessProperty, new Thickness(0));
      box.SetValue(Control.BackgroundProperty, Brushes.Transparent);
      box.SetValue(Control.ForegroundProperty, new TemplateBindingExtension(Control.ForegroundProperty));
      box.SetValue(Control.VerticalContentAlignmentProperty, VerticalAlignment.Center);
      box.SetValue(Control.IsTabStopProperty, false);
      box.SetValue(TextBox.TextAlignmentProperty, dropDown ? TextAlignment.Left : TextAlignment.Right);
      box.SetValue(TextBoxBase.IsReadOnlyProperty, new TemplateBindingExtension(Primitives.InputBase.IsReadOnlyProperty));
      dock.AppendChild(box);

      return t = new ControlTemplate(typeof(Control)) { VisualTree = border };
    }

    static FrameworkElementFactory ArrowButton(System.Type type, string name, string arrow)
    { var geometry = Geometry.Parse(arrow);
      geometry.Freeze();
      var path = new FrameworkElementFactory(typeof(Path));
      path.SetValue(Path.DataProperty, geometry);
      path.SetResourceReference(Shape.FillProperty, SystemColors.ControlTextBrushKey);
      var button = new FrameworkElementFactory(type, name);
      button.SetValue(FrameworkElement.WidthProperty, 16.0);
      button.SetValue(Control.PaddingProperty, new Thickness(0));
      button.SetValue(UIElement.FocusableProperty, false);
      button.SetValue(Control.IsTabStopProperty, false);
      button.AppendChild(path);
      return button;
    }

    // a combo box PART_ColorList; its items are name/brush pairs, shown as a swatch and the name
    internal static ControlTemplate ColorList()
    { if (s_color != null)
        return s_color;
      var swatch = new FrameworkElementFactory(typeof(Rectangle));
      swatch.SetValue(FrameworkElement.WidthProperty, 14.0);
      swatch.SetValue(FrameworkElement.HeightProperty, 14.0);
      swatch.SetValue(FrameworkElement.MarginProperty, new Thickness(0, 0, 4, 0));
      swatch.SetValue(Shape.StrokeProperty, Brushes.Gray);
      swatch.SetBinding(Shape.FillProperty, new Binding("Value"));
      var name = new FrameworkElementFactory(typeof(TextBlock));
      name.SetBinding(TextBlock.TextProperty, new Binding("Key"));
      name.SetValue(FrameworkElement.VerticalAlignmentProperty, VerticalAlignment.Center);
      var item = new FrameworkElementFactory(typeof(StackPanel));
      item.SetValue(StackPanel.OrientationProperty, Orientation.Horizontal);
      item.AppendChild(swatch);
      item.AppendChild(name);
      var list = new FrameworkElementFactory(typeof(ComboBox), "PART_ColorList");
      list.SetValue(ItemsControl.ItemTemplateProperty, new DataTemplate { VisualTree = item });
      return s_color = new ControlTemplate(typeof(Control)) { VisualTree = list };
    }
  }
}
