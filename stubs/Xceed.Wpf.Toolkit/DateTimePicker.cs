// Stand-in for the Extended WPF Toolkit (Xceed.Wpf.Toolkit), written for WT20: only what WT20 uses.
// DateTimePicker: a date and time field (culture pattern "g"), Up/Down step one day, the button opens a calendar.
using System;
using System.Globalization;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Calendar = System.Windows.Controls.Calendar;
using Xceed.Wpf.Toolkit.Primitives;

namespace Xceed.Wpf.Toolkit
{
  public class DateTimePicker : UpDownBase<DateTime?>
  {
    Popup _popup;
    Calendar _calendar;
    bool _opening;

    public DateTimePicker()
    { Template = Templates.UpDown(true);
    }

    protected override DateTime? ConvertTextToValue(string text) => DateTime.Parse(text, CultureInfo, DateTimeStyles.AllowWhiteSpaces);
    protected override string ConvertValueToText() => Value?.ToString("g", CultureInfo) ?? "";
    protected override void OnIncrement() => Value = (Value ?? DateTime.Today).AddDays(1);
    protected override void OnDecrement() => Value = (Value ?? DateTime.Today).AddDays(-1);

    public override void OnApplyTemplate()
    { base.OnApplyTemplate();
      if (GetTemplateChild("PART_DropDown") is ButtonBase drop)
        drop.Click += (s, e) => OpenCalendar();
    }

    void OpenCalendar()
    { if (IsReadOnly)
        return;
      if (_popup == null)
      { _calendar = new Calendar();
        _calendar.SelectedDatesChanged += (s, e) =>
        { if (_opening || !(_calendar.SelectedDate is DateTime day))
            return;
          Value = day.Date + (Value?.TimeOfDay ?? TimeSpan.Zero);
          _popup.IsOpen = false;
          Focus();
        };
        // the calendar keeps the mouse captured after a click; release it so that the next click counts
        _calendar.PreviewMouseUp += (s, e) => { if (Mouse.Captured is CalendarItem) Mouse.Capture(null); };
        _popup = new Popup { Child = _calendar, PlacementTarget = this, Placement = PlacementMode.Bottom, StaysOpen = false };
      }
      _opening = true;
      _calendar.SelectedDate = Value?.Date;
      _calendar.DisplayDate = Value ?? DateTime.Today;
      _opening = false;
      _popup.IsOpen = true;
    }
  }
}
