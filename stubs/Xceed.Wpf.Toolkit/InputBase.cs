// Stand-in for the Extended WPF Toolkit (Xceed.Wpf.Toolkit), written for WT20: only what WT20 uses.
// InputBase: a control with a text, a culture and a read-only switch.
using System.Globalization;
using System.Windows;
using System.Windows.Controls;

namespace Xceed.Wpf.Toolkit.Primitives
{
  /// <summary>
  /// The toolkit's InputBase also carries Watermark, WatermarkTemplate, TextAlignment and
  /// IsUndoEnabled. This stub has only Text, CultureInfo and IsReadOnly.
  /// </summary>
  public abstract class InputBase : Control
  {
    static InputBase()
    { BorderThicknessProperty.OverrideMetadata(typeof(InputBase), new FrameworkPropertyMetadata(new Thickness(1)));
      BorderBrushProperty.OverrideMetadata(typeof(InputBase), new FrameworkPropertyMetadata(SystemColors.ControlDarkBrush));
      BackgroundProperty.OverrideMetadata(typeof(InputBase), new FrameworkPropertyMetadata(SystemColors.WindowBrush));
    }

    public static readonly DependencyProperty TextProperty = DependencyProperty.Register(nameof(Text), typeof(string), typeof(InputBase),
      new FrameworkPropertyMetadata("", FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
        (d, e) => ((InputBase)d).OnTextChanged((string)e.OldValue, (string)e.NewValue), (d, v) => v ?? ""));
    public string Text
    { get => (string)GetValue(TextProperty);
      set => SetValue(TextProperty, value);
    }
    protected virtual void OnTextChanged(string oldValue, string newValue) { }

    public static readonly DependencyProperty CultureInfoProperty = DependencyProperty.Register(nameof(CultureInfo), typeof(CultureInfo), typeof(InputBase),
      new PropertyMetadata(CultureInfo.CurrentCulture, (d, e) => ((InputBase)d).OnDisplayFormatChanged()));
    public CultureInfo CultureInfo
    { get => (CultureInfo)GetValue(CultureInfoProperty);
      set => SetValue(CultureInfoProperty, value);
    }

    public static readonly DependencyProperty IsReadOnlyProperty = DependencyProperty.Register(nameof(IsReadOnly), typeof(bool), typeof(InputBase),
      new PropertyMetadata(false));
    public bool IsReadOnly
    { get => (bool)GetValue(IsReadOnlyProperty);
      set => SetValue(IsReadOnlyProperty, value);
    }

    // culture or format changed: show the value anew
    internal virtual void OnDisplayFormatChanged() { }
  }
}
