// Stand-in for the Extended WPF Toolkit (Xceed.Wpf.Toolkit), written for WT20: only what WT20 uses.
// Number fields: NumericUpDown<T> (Increment, FormatString), CommonNumericUpDown<T>, DoubleUpDown, IntegerUpDown.
using System;
using System.Globalization;
using System.Windows;
using Xceed.Wpf.Toolkit.Primitives;

namespace Xceed.Wpf.Toolkit
{
  public abstract class NumericUpDown<T> : UpDownBase<T>
  {
    public static readonly DependencyProperty IncrementProperty = DependencyProperty.Register(nameof(Increment), typeof(T), typeof(NumericUpDown<T>),
      new PropertyMetadata(default(T)));
    public T Increment
    { get => (T)GetValue(IncrementProperty);
      set => SetValue(IncrementProperty, value);
    }

    public static readonly DependencyProperty FormatStringProperty = DependencyProperty.Register(nameof(FormatString), typeof(string), typeof(NumericUpDown<T>),
      new PropertyMetadata("", (d, e) => ((NumericUpDown<T>)d).OnDisplayFormatChanged()));
    // virtual: a derived field may show another format (the text is always made through this property)
    public virtual string FormatString
    { get => (string)GetValue(FormatStringProperty);
      set => SetValue(FormatStringProperty, value);
    }
  }

  public abstract class CommonNumericUpDown<T> : NumericUpDown<T?> where T : struct, IFormattable, IComparable<T>
  {
    protected delegate T FromText(string s, NumberStyles style, IFormatProvider provider);

    readonly FromText _fromText;
    readonly Func<T, T, T> _add, _subtract;

    protected CommonNumericUpDown(FromText fromText, Func<T, T, T> add, Func<T, T, T> subtract)
    { _fromText = fromText;
      _add = add;
      _subtract = subtract;
    }

    internal static void SetDefaults(Type owner, T increment, T minimum, T maximum)
    { IncrementProperty.OverrideMetadata(owner, new PropertyMetadata((T?)increment));
      MinimumProperty.OverrideMetadata(owner, new PropertyMetadata((T?)minimum));
      MaximumProperty.OverrideMetadata(owner, new PropertyMetadata((T?)maximum));
    }

    /// <summary>
    /// The parse style is fixed at NumberStyles.Any. In the toolkit it comes from the
    /// ParsingNumberStyle property, whose default is also Any.
    /// </summary>
    protected override T? ConvertTextToValue(string text) => _fromText(text.Trim(), NumberStyles.Any, CultureInfo);
    protected override string ConvertValueToText() => Value?.ToString(FormatString, CultureInfo) ?? "";
    protected override void OnIncrement() => Value = Value.HasValue ? _add(Value.Value, Increment ?? default(T)) : default(T);
    protected override void OnDecrement() => Value = Value.HasValue ? _subtract(Value.Value, Increment ?? default(T)) : default(T);
  }

  public class DoubleUpDown : CommonNumericUpDown<double>
  {
    static DoubleUpDown()
    { SetDefaults(typeof(DoubleUpDown), 1d, double.NegativeInfinity, double.PositiveInfinity);
    }
    public DoubleUpDown() : base(double.Parse, (a, b) => a + b, (a, b) => a - b) { }
  }

  public class IntegerUpDown : CommonNumericUpDown<int>
  {
    static IntegerUpDown()
    { SetDefaults(typeof(IntegerUpDown), 1, int.MinValue, int.MaxValue);
    }
    public IntegerUpDown() : base(int.Parse, (a, b) => Saturate((long)a + b), (a, b) => Saturate((long)a - b)) { }
    static int Saturate(long v) => (int)Math.Max(int.MinValue, Math.Min(int.MaxValue, v));
  }
}
