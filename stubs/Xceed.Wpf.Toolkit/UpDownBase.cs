// Stand-in for the Extended WPF Toolkit (Xceed.Wpf.Toolkit), written for WT20: only what WT20 uses.
// UpDownBase<T>: a text box with a value of type T, spinner buttons, Up/Down keys and the mouse wheel;
// typed text becomes the value on Enter or when the focus leaves.
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;

namespace Xceed.Wpf.Toolkit.Primitives
{
  public abstract class UpDownBase<T> : InputBase
  {
    public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(nameof(Value), typeof(T), typeof(UpDownBase<T>),
      new FrameworkPropertyMetadata(default(T), FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
        (d, e) => ((UpDownBase<T>)d).OnValueChanged((T)e.OldValue, (T)e.NewValue), (d, v) => ((UpDownBase<T>)d).Clamp((T)v)));
    public T Value
    { get => (T)GetValue(ValueProperty);
      set => SetValue(ValueProperty, value);
    }

    public static readonly DependencyProperty MinimumProperty = DependencyProperty.Register(nameof(Minimum), typeof(T), typeof(UpDownBase<T>),
      new PropertyMetadata(default(T), (d, e) => d.CoerceValue(ValueProperty)));
    public T Minimum
    { get => (T)GetValue(MinimumProperty);
      set => SetValue(MinimumProperty, value);
    }

    public static readonly DependencyProperty MaximumProperty = DependencyProperty.Register(nameof(Maximum), typeof(T), typeof(UpDownBase<T>),
      new PropertyMetadata(default(T), (d, e) => d.CoerceValue(ValueProperty)));
    public T Maximum
    { get => (T)GetValue(MaximumProperty);
      set => SetValue(MaximumProperty, value);
    }

    public static readonly DependencyProperty ShowButtonSpinnerProperty = DependencyProperty.Register(nameof(ShowButtonSpinner), typeof(bool), typeof(UpDownBase<T>),
      new PropertyMetadata(true));
    public bool ShowButtonSpinner
    { get => (bool)GetValue(ShowButtonSpinnerProperty);
      set => SetValue(ShowButtonSpinnerProperty, value);
    }

    public static readonly RoutedEvent ValueChangedEvent = EventManager.RegisterRoutedEvent(nameof(ValueChanged), RoutingStrategy.Bubble,
      typeof(RoutedPropertyChangedEventHandler<object>), typeof(UpDownBase<T>));
    public event RoutedPropertyChangedEventHandler<object> ValueChanged
    { add => AddHandler(ValueChangedEvent, value);
      remove => RemoveHandler(ValueChangedEvent, value);
    }

    TextBox _box;
    bool _syncing, _fromUI, _pushing, _dirty;

    protected UpDownBase()
    { Template = Templates.UpDown(false);
    }

    protected abstract T ConvertTextToValue(string text);
    protected abstract string ConvertValueToText();
    protected abstract void OnIncrement();
    protected abstract void OnDecrement();

    protected virtual void OnValueChanged(T oldValue, T newValue)
    { SyncTextAndValueProperties(false, null);
      RaiseEvent(new RoutedPropertyChangedEventArgs<object>(oldValue, newValue, ValueChangedEvent));
    }

    // true: the value is taken from text; false: the text is made from the value (FormatString, CultureInfo)
    protected bool SyncTextAndValueProperties(bool updateValueFromText, string text)
    { if (_syncing)
        return true;
      _syncing = true;
      try
      { if (updateValueFromText)
          Value = string.IsNullOrWhiteSpace(text) ? default(T) : ConvertTextToValue(text);
        else
          Text = ConvertValueToText();
        _dirty = false;
        return true;
      }
      catch (Exception ex) when (ex is FormatException || ex is OverflowException || ex is ArgumentException)
      { return false;
      }
      finally
      { _syncing = false;
      }
    }

    protected override void OnTextChanged(string oldValue, string newValue)
    { base.OnTextChanged(oldValue, newValue);
      if (_box != null && _box.Text != Text)
      { _pushing = true;
        int caret = _box.CaretIndex;
        _box.Text = Text;
        _box.CaretIndex = Math.Min(caret, Text.Length);
        _pushing = false;
      }
      if (!_fromUI)
        SyncTextAndValueProperties(true, newValue);
    }

    internal override void OnDisplayFormatChanged() => SyncTextAndValueProperties(false, null);

    T Clamp(T v)
    { var cmp = Comparer<T>.Default;
      if (v == null)
        return v;
      if (Minimum != null && cmp.Compare(v, Minimum) < 0)
        return Minimum;
      if (Maximum != null && cmp.Compare(v, Maximum) > 0)
        return Maximum;
      return v;
    }

    // typed text becomes the value; text that does not parse goes back to the value
    void Commit()
    { if (!_dirty)
        return;
      SyncTextAndValueProperties(true, Text);
      SyncTextAndValueProperties(false, null);
    }

    void Spin(bool up)
    { if (IsReadOnly || !IsEnabled)
        return;
      Commit();
      if (up)
        OnIncrement();
      else
        OnDecrement();
    }

    public override void OnApplyTemplate()
    { base.OnApplyTemplate();
      if (_box != null)
      { _box.TextChanged -= Box_TextChanged;
        _box.PreviewKeyDown -= Box_PreviewKeyDown;
      }
      _box = GetTemplateChild("PART_TextBox") as TextBox;
      if (_box != null)
      { _box.Text = Text;
        _box.TextChanged += Box_TextChanged;
        _box.PreviewKeyDown += Box_PreviewKeyDown;
      }
      if (GetTemplateChild("PART_IncreaseButton") is ButtonBase up)
        up.Click += (s, e) => Spin(true);
      if (GetTemplateChild("PART_DecreaseButton") is ButtonBase down)
        down.Click += (s, e) => Spin(false);
    }

    void Box_TextChanged(object sender, TextChangedEventArgs e)
    { if (_pushing)
        return;
      // Typed text goes only to Text, and _fromUI keeps OnTextChanged from parsing it, so Value
      // changes only on Enter or when the focus leaves. The toolkit behaves this way only when
      // UpdateValueOnEnterKey is set; by default it updates Value on each text change.
      _fromUI = true;
      try
      { Text = _box.Text;
        _dirty = true;
      }
      finally
      { _fromUI = false;
      }
    }

    void Box_PreviewKeyDown(object sender, KeyEventArgs e)
    { switch (e.Key)
      { case Key.Up:
        case Key.Down:
          if (!IsReadOnly)
          { Spin(e.Key == Key.Up);
            e.Handled = true;
          }
          break;
        case Key.Enter:
          Commit();
          break;
      }
    }

    protected override void OnPreviewMouseWheel(MouseWheelEventArgs e)
    { base.OnPreviewMouseWheel(e);
      if (!e.Handled && IsKeyboardFocusWithin && !IsReadOnly)
      { Spin(e.Delta > 0);
        e.Handled = true;
      }
    }

    // the focus goes on to the text box; Shift+Tab out of the text box passes this control
    protected override void OnGotKeyboardFocus(KeyboardFocusChangedEventArgs e)
    { base.OnGotKeyboardFocus(e);
      if (ReferenceEquals(e.NewFocus, this) && _box != null)
      { if (e.OldFocus is Visual old && old.IsDescendantOf(this))
          MoveFocus(new TraversalRequest(FocusNavigationDirection.Previous));
        else
          _box.Focus();
      }
    }

    protected override void OnIsKeyboardFocusWithinChanged(DependencyPropertyChangedEventArgs e)
    { base.OnIsKeyboardFocusWithinChanged(e);
      if (!(bool)e.NewValue)
        Commit();
    }
  }
}
