// Stand-in for the Extended WPF Toolkit (Xceed.Wpf.Toolkit), written for WT20: only what WT20 uses.
// ColorPicker: a combo box of the named colours (System.Windows.Media.Colors); a colour without a name is added as #AARRGGBB.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Xceed.Wpf.Toolkit
{
  /// <summary>
  /// Only SelectedColor is offered here. The toolkit's ColorPicker also has AvailableColors,
  /// StandardColors, RecentColors and an advanced colour mode, none of which this stub provides.
  /// </summary>
  public class ColorPicker : Control
  {
    static ColorPicker()
    { FocusableProperty.OverrideMetadata(typeof(ColorPicker), new FrameworkPropertyMetadata(false));
    }

    public static readonly DependencyProperty SelectedColorProperty = DependencyProperty.Register(nameof(SelectedColor), typeof(Color?), typeof(ColorPicker),
      new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (d, e) => ((ColorPicker)d).ShowSelected()));
    public Color? SelectedColor
    { get => (Color?)GetValue(SelectedColorProperty);
      set => SetValue(SelectedColorProperty, value);
    }

    static List<KeyValuePair<string, SolidColorBrush>> s_named;
    ComboBox _list;
    bool _showing;

    public ColorPicker()
    { Template = Templates.ColorList();
    }

    public override void OnApplyTemplate()
    { base.OnApplyTemplate();
      _list = GetTemplateChild("PART_ColorList") as ComboBox;
      if (_list == null)
        return;
      s_named ??= typeof(Colors).GetProperties(BindingFlags.Public | BindingFlags.Static).OrderBy(p => p.Name)
        .Select(p => Entry(p.Name, (Color)p.GetValue(null))).ToList();
      foreach (var entry in s_named)
        _list.Items.Add(entry);
      _list.SelectionChanged += (s, e) =>
      { if (!_showing && _list.SelectedItem is KeyValuePair<string, SolidColorBrush> entry)
          SelectedColor = entry.Value.Color;
      };
      ShowSelected();
    }

    static KeyValuePair<string, SolidColorBrush> Entry(string name, Color color)
    { var brush = new SolidColorBrush(color);
      brush.Freeze();
      return new KeyValuePair<string, SolidColorBrush>(name, brush);
    }

    void ShowSelected()
    { if (_list == null)
        return;
      object hit = null;
      if (SelectedColor is Color c)
      { hit = _list.Items.Cast<object>().FirstOrDefault(i => i is KeyValuePair<string, SolidColorBrush> entry && entry.Value.Color == c);
        if (hit == null)
          _list.Items.Add(hit = Entry(c.ToString(), c));
      }
      _showing = true;
      _list.SelectedItem = hit;
      _showing = false;
    }
  }
}
