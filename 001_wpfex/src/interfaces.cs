using System;
using System.Windows;
using System.Windows.Controls;

using ns_tools;

namespace ns_wpf_ex;

/// <summary> how a virtual grid moves its window over the records </summary>
public enum tq_scroll_mode
{
  start, top, current, cursor_first, last, up, down, page_up, page_down, ctrl_home, ctrl_end,
}

/// <summary> what a click in a DataGrid hit </summary>
public enum tq_datagrid_pos
{
  unknown, all, cell, col_header, row_header, row, scrollbar,
}

/// <summary> marks the control within which radio buttons of one GroupName exclude each other (ts_wpf_tools.find_radio_scope) </summary>
public interface ti_radio_scope
{
}

/// <summary> a radio button as ts_wpf_tools.step_radio hands it out (RadioButtonEx, RadioButtonEx1) </summary>
public interface ti_RadioButtonEx
{
  bool IsFocused { get; }
  bool? IsChecked { get; set; }
  bool IsEnabled { set; }
  string GroupName { get; set; }
  object Tag { get; set; }
  event RoutedEventHandler Click;
}

/// <summary> a number field with spinner (DoubleUpDownEx, IntUpDownEx) </summary>
public interface ti_UpDown
{
  bool ShowButtonSpinner { get; set; }
  bool IsReadOnly { get; set; }
  bool IsEnabled { set; }
}

/// <summary> a text field whose context menu callers extend: f_supply_menu adds items after the standard ones </summary>
public interface ti_textbox_menu
{
  Action<ti_textbox, ItemsControl> f_supply_menu { get; set; }
}

/// <summary> a label that tells whether the input it labels is wrong </summary>
public interface ti_error_label
{
  bool HasError();
}

/// <summary> marks a label that shows the unit of its target (DimensionLabel) </summary>
public interface ti_dim_label
{
}

/// <summary> the answer of MultilineEdit.f_verify for a wrong text: the part to select and the message (null means the text is right) </summary>
public class to_verify_edit
{
  public int start;
  public int length;
  public string msg;
}
