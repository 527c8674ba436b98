using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;

using ns_tools;

namespace ns_wpf_ex;

/// <summary> a column of a VDataGridEx: heading, field (""= the record itself), converter with its parameter, alignment, cut to one line </summary>
public class to_db_grid_header
{
  public string head = "";
  public string name = "";
  public IValueConverter converter;
  public object parameter;
  public HorizontalAlignment align = HorizontalAlignment.Left;
  public bool ellipsis;
}

/// <summary> a text column with a Tag (in a VDataGridEx the field it shows) </summary>
public class DataGridTextColumnEx : DataGridTextColumn
{
  public object Tag { get; set; }
}

/// <summary> an ObservableCollection that may be changed from any thread: the change runs on the thread that made it, where its views are </summary>
public class DispatchingObservableCollection<T> : ObservableCollection<T>
{
  readonly Dispatcher dispatcher = Dispatcher.CurrentDispatcher;

  void run(Action a)
  {
    if (dispatcher.CheckAccess()) a();
    else dispatcher.Invoke(a);
  }

  protected override void InsertItem(int index, T item) => run(() => base.InsertItem(index, item));
  protected override void SetItem(int index, T item) => run(() => base.SetItem(index, item));
  protected override void RemoveItem(int index) => run(() => base.RemoveItem(index));
  protected override void MoveItem(int old_index, int new_index) => run(() => base.MoveItem(old_index, new_index));
  protected override void ClearItems() => run(() => base.ClearItems());
}

/// <summary>
/// A grid over the records of a database (ti_read_dlist) that shows only as many rows as fit: the rows
/// (tle_db_cache, obj the record) are a window of proxy.l_display that proxy fills in the background. The grid has
/// no scroll bar of its own; keys, the mouse wheel, DBNavigator, scroll and move_selection move the window, and a
/// click on a column head sorts by its field in the database.
/// </summary>
public class VDataGridEx : DataGridEx
{
  /// <summary> the value of a field of a row that holds no record (yet) </summary>
  class to_no_record
  {
    /// <summary>
    /// Every field reads null, so the column bindings obj[field] on rows without a record show
    /// empty cells.
    /// </summary>
    public object this[string field_name] => null;
  }

  /// <summary>
  /// Two distinct instances, so absent can tell an absent row from an unknown one by reference.
  /// </summary>
  public to_dl_proxy proxy { get; } = new to_dl_proxy { o_unknown = new to_no_record(), o_absent = new to_no_record() };

  public List<to_db_grid_header> l_header { get; set; } = new List<to_db_grid_header>();

  /// <summary> asked before the selected row goes: true when the record was deleted </summary>
  public Func<VDataGridEx, tle_db_cache, bool> f_allow_del;

  public string sort_tag { get; private set; } = "";

  /// <summary> where to go once the grid knows how many rows it shows </summary>
  tq_scroll_mode pending = tq_scroll_mode.start;

  FrameworkElement rows_area;

  public VDataGridEx()
  {
    AutoGenerateColumns = false;
    IsReadOnly = true;
    CanUserAddRows = false;
    CanUserDeleteRows = false;
    SelectionMode = DataGridSelectionMode.Single;
    VerticalScrollBarVisibility = ScrollBarVisibility.Disabled;
    // Fallback height for fit_rows before any row exists, e.g. FontSize 12 with LineSpacing 1.15
    // gives ceil(13.8) + 4 = 18.
    RowHeight = Math.Ceiling(FontSize * FontFamily.LineSpacing) + 4;
    Loaded += (s, e) =>
    {
      if (rows_area == null)
      {
        // Only the presenter of the grid's own ScrollViewer, not one inside a cell. The null check
        // keeps the SizeChanged handler from being added again on a later Loaded.
        rows_area = ts_wpf_tools.find_control(this, c => c is ScrollContentPresenter p && p.TemplatedParent is ScrollViewer v && v.TemplatedParent == this) as FrameworkElement;
        if (rows_area != null) rows_area.SizeChanged += (s1, e1) => fit_rows();
      }
      fit_rows();
    };
  }

  /// <summary> the records shown; the columns are made from l_header when it is set </summary>
  public ti_read_dlist database
  {
    get => proxy.database;
    set
    {
      // Order matters: the old cache goes before the swap, and the sort is passed on before
      // make_columns asks the new database what it can sort.
      proxy.clear_cache();
      proxy.database = value;
      value?.set_sort(sort_tag);
      make_columns();
      ItemsSource = proxy.l_display;
      move_selection(tq_scroll_mode.start);
    }
  }

  /// <summary> the field the database orders the rows by; setting it reads the rows anew from the start </summary>
  public string sort
  {
    get => sort_tag;
    set
    {
      sort_tag = value ?? "";
      database?.set_sort(sort_tag);
      // Only the sort column shows an arrow, always ascending.
      foreach (var c in Columns) c.SortDirection = direction((c as DataGridTextColumnEx)?.Tag as string);
      move_selection(tq_scroll_mode.start);
    }
  }

  /// <summary>
  /// "" never counts as sorted, so the column showing the record itself never gets an arrow.
  /// </summary>
  ListSortDirection? direction(string name) => name != "" && name == sort_tag ? ListSortDirection.Ascending : null;

  void make_columns()
  {
    Columns.Clear();
    foreach (var h in l_header ?? new List<to_db_grid_header>())
    {
      object par = h.parameter;
      // Only a Func<object, string> parameter is wrapped to cut its result to one line; other
      // parameters pass unchanged.
      if (h.ellipsis && par is Func<object, string> f) par = (Func<object, string>)(x => one_line(f(x)));
      var style = new Style(typeof(TextBlock));
      style.Setters.Add(new Setter(FrameworkElement.HorizontalAlignmentProperty, h.align));
      if (h.ellipsis) style.Setters.Add(new Setter(TextBlock.TextTrimmingProperty, TextTrimming.CharacterEllipsis));
      Columns.Add(new DataGridTextColumnEx
      {
        Header = h.head,
        Tag = h.name,
        ElementStyle = style,
        CanUserSort = database?.sortable(h.name) == true,
        SortDirection = direction(h.name),
        Binding = new Binding(h.name == "" ? nameof(tle_db_cache.obj) : $"{nameof(tle_db_cache.obj)}[{h.name}]")
        {
          Mode = BindingMode.OneWay,
          Converter = h.converter,
          ConverterParameter = par,
        },
      });
    }
  }

  /// <summary> the first line, at most DBDataGridEx.max_cell_string_len characters; "…" marks a cut </summary>
  static string one_line(string s)
  {
    s = s ?? "";
    int end = s.IndexOfAny(new[] { '\r', '\n' });
    int max = DBDataGridEx.max_cell_string_len;
    // For instance, with a maximum of 40, "ab\ncd" gives "ab…" and a single 50-character line
    // gives its first 40 characters plus "…".
    if (end < 0 && s.Length <= max) return s;
    return ts_tools.substring(s, 0, Math.Min(end < 0 ? s.Length : end, max)) + "…";
  }

  /// <summary> the database orders the rows: a click on a sortable column head makes its field the sort </summary>
  protected override void OnSorting(DataGridSortingEventArgs e)
  {
    // Always handled, so the DataGrid never sorts the proxy's list itself; a head that is not
    // sortable does nothing.
    e.Handled = true;
    if (e.Column is DataGridTextColumnEx c && c.Tag is string tag && database?.sortable(tag) == true) sort = tag;
  }

  /// <summary> as many rows as fit; a changed number reads the window anew from its first record </summary>
  void fit_rows()
  {
    if (rows_area == null || rows_area.ActualHeight <= 0) return;
    // Uses the measured first row when there is one, else RowHeight, e.g. an area 200 high with
    // rows of 18 fits 11 rows. There is always at least 1.
    double h = GetRow(0)?.ActualHeight ?? 0;
    int n = Math.Max(1, (int)(rows_area.ActualHeight / (h > 0 ? h : RowHeight)));
    if (n == proxy.nr_rows) return;
    // The first known count runs the move left pending by go; later changes reload and keep the
    // selected index.
    bool first = proxy.nr_rows == 0;
    proxy.nr_rows = n;
    if (first) move_selection(pending);
    else reload(SelectedIndex);
  }

  tle_db_cache row(int i) => i >= 0 && i < proxy.l_display.Count ? proxy.l_display[i] as tle_db_cache : null;

  bool absent(tle_db_cache c) => c == null || c.state == tq_db_state.absent || c.obj == proxy.o_absent;

  void select_row(int i)
  {
    int n = proxy.l_display.Count;
    if (n > 0) SelectedIndex = Math.Max(0, Math.Min(i, n - 1));
  }

  /// <summary> reads the rows anew from the first record shown on (from the start when none is shown) </summary>
  void reload(int select)
  {
    // The first row holding a record anchors the new read; with none, the grid starts over.
    var c = proxy.l_display.OfType<tle_db_cache>().FirstOrDefault(x => x.state == tq_db_state.active);
    if (c == null)
    {
      move_selection(tq_scroll_mode.start);
      return;
    }
    proxy.clear_cache();
    proxy.display_idx = 0;
    proxy.start_engine(c, false);
    select_row(select);
  }

  /// <summary> the window may move delta rows on (backwards when negative) </summary>
  bool can_scroll(int delta)
  {
    var c = row(delta < 0 ? 0 : proxy.nr_rows - 1);
    if (c == null || c.state != tq_db_state.active) return false;  // an end, or the row is still read
    // More lies beyond when the edge row links on, or the proxy has not yet reached that end.
    return delta < 0 ? c.prev != null || !proxy.start_reached : c.next != null || !proxy.end_reached;
  }

  /// <summary> moves the selection delta rows (cursor) or the window (not cursor), the window as far as it must </summary>
  void step(int delta, bool cursor)
  {
    int n = proxy.nr_rows, sel = Math.Max(SelectedIndex, 0), target = sel + delta;
    if (cursor)
    {
      if (target >= 0 && target < n)
      {
        if (!absent(row(target))) select_row(target);
        return;
      }
      // Leaving the window, the cursor moves it only by the overshoot, e.g. n = 10, selection 8,
      // delta +3: target 11, window moves 2.
      delta = target < 0 ? target : target - (n - 1);
    }
    if (!can_scroll(delta)) return;
    proxy.scroll(delta);
    if (absent(row(delta < 0 ? 0 : n - 1)))
    {
      move_selection(delta < 0 ? tq_scroll_mode.start : tq_scroll_mode.last);  // past an end: that end's page
      return;
    }
    // The window moved by delta, so the row index shifts back, e.g. target 11 - 2 = 9, the last
    // row.
    select_row((cursor ? target : sel) - delta);
  }

  /// <summary>
  /// Moves the selection: up, down, page_up, page_down by rows (the window follows), start, top, cursor_first and
  /// ctrl_home to the first record, last and ctrl_end to the last one, read anew; current stays on its row, read anew.
  /// </summary>
  public void move_selection(tq_scroll_mode mode) => go(mode, true);

  /// <summary>
  /// Moves the window as move_selection moves the selection. The first and last records are always read anew (a
  /// changed filter or sort takes effect), the row moves read what the cache lacks; refresh reads the window anew
  /// where it stays (current).
  /// </summary>
  public void scroll(tq_scroll_mode mode, bool refresh)
  {
    if (mode != tq_scroll_mode.current || refresh) go(mode, false);
  }

  void go(tq_scroll_mode mode, bool cursor)
  {
    int n = proxy.nr_rows;
    if (n == 0 || database == null)
    {
      // Before the rows are counted, or without a database, only the latest mode is kept, and
      // fit_rows runs it.
      pending = mode;
      return;
    }
    // A page keeps one row of the old page in view, e.g. 10 rows move 9.
    int page = Math.Max(1, n - 1);
    switch (mode)
    {
      case tq_scroll_mode.up: step(-1, cursor); break;
      case tq_scroll_mode.down: step(1, cursor); break;
      case tq_scroll_mode.page_up: step(-page, cursor); break;
      case tq_scroll_mode.page_down: step(page, cursor); break;
      case tq_scroll_mode.current: reload(SelectedIndex); break;
      case tq_scroll_mode.last:
      case tq_scroll_mode.ctrl_end:
        proxy.clear_cache();
        proxy.refresh(true);
        select_row(n - 1);
        break;
      default:
        proxy.clear_cache();
        proxy.refresh(false);
        select_row(0);
        break;
    }
  }

  /// <summary> deletes the selected record when f_allow_del agrees and reads the window anew </summary>
  public void delete_selected()
  {
    // Reloads only when f_allow_del returns true; without f_allow_del nothing is deleted.
    if (SelectedItem is tle_db_cache c && c.state == tq_db_state.active && f_allow_del != null && f_allow_del(this, c)) reload(SelectedIndex);
  }

  protected override void OnPreviewKeyDown(KeyEventArgs e)
  {
    base.OnPreviewKeyDown(e);
    if (e.Handled) return;
    var mod = Keyboard.Modifiers;
    // Only plain arrows and page keys and Ctrl+Home and Ctrl+End are taken; any other key or
    // modifier is left to the DataGrid.
    tq_scroll_mode? mode = mod == ModifierKeys.None ? e.Key switch
    {
      Key.Up => tq_scroll_mode.up,
      Key.Down => tq_scroll_mode.down,
      Key.PageUp => tq_scroll_mode.page_up,
      Key.PageDown => tq_scroll_mode.page_down,
      _ => null,
    } : mod == ModifierKeys.Control ? e.Key switch
    {
      Key.Home => tq_scroll_mode.ctrl_home,
      Key.End => tq_scroll_mode.ctrl_end,
      _ => null,
    } : null;
    if (mode == null) return;
    move_selection(mode.Value);
    e.Handled = true;
  }

  protected override void OnPreviewMouseWheel(MouseWheelEventArgs e)
  {
    base.OnPreviewMouseWheel(e);
    if (e.Handled || e.Delta == 0) return;
    // The wheel moves the window, not the selection: one notch up (Delta > 0) goes back
    // WheelScrollLines rows, e.g. 3.
    step(-Math.Sign(e.Delta) * Math.Max(1, SystemParameters.WheelScrollLines), false);
    e.Handled = true;
  }
}
