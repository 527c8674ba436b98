using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

using ns_tools;

namespace ns_wpf_ex;

/// <summary>
/// The base of the program's windows. ShowModal returns the ModalResult that a ButtonEx or the form sets (closing
/// otherwise gives Cancel), Esc closes when CloseOnEsc, and with LocationPersistent the window keeps its place.
/// It also keeps the program ini: a per-user file of key/value pairs (texts, numbers, lists, dictionaries). A key
/// given with a control is put under the window's PersistentNamePrefix (else its type name): so the controls of
/// a window that are ti_persistent_data get their value on load and store it on close under their PersistentName.
/// </summary>
public class WindowEx : Window
{
  public ModalResult ModalResult { get; set; } = ModalResult.None;

  public bool CloseOnEsc { get; set; }

  public bool LocationPersistent { get; set; }

  public string PersistentNamePrefix { get; set; } = "";

  public static Brush DefaultBackColor => SystemColors.ControlBrush;

  public static readonly Brush brush_OK = frozen(Color.FromRgb(0xC8, 0xEE, 0xC8));

  public static readonly Brush brush_Cancel = frozen(Color.FromRgb(0xF6, 0xCE, 0xCE));

  /// <summary> the standard colour of a ButtonEx by its ModalResult </summary>
  public static readonly Dictionary<ModalResult, Brush> l_btn_col = new Dictionary<ModalResult, Brush>
  {
    { ModalResult.OK, brush_OK }, { ModalResult.Save, brush_OK },
    { ModalResult.Cancel, brush_Cancel }, { ModalResult.No, brush_Cancel }, { ModalResult.Abort, brush_Cancel },
  };

  static Brush frozen(Color c)
  {
    var b = new SolidColorBrush(c);
    b.Freeze();
    return b;
  }

  static WindowEx()
  {
    // One class handler for every TextBox of the program; text_menu_opening passes over those that
    // are not ti_textbox_menu.
    EventManager.RegisterClassHandler(typeof(TextBox), ContextMenuOpeningEvent, new ContextMenuEventHandler(text_menu_opening));
  }

  /// <summary> the ti_persistent_data controls that got their value on load: those still here store it on close </summary>
  readonly List<ti_persistent_data> l_persistent = new List<ti_persistent_data>();

  public WindowEx()
  {
    // Restored before the window is first shown, so it opens at its stored place without moving.
    SourceInitialized += (s, e) => restore_location();
    Loaded += (s, e) => ts_wpf_tools.step_controls(this, c =>
    {
      if (c is ti_force_update f) f.force_update();
      // Each control is loaded once per window even when Loaded fires again, and only with a
      // non-empty PersistentName.
      if (c is ti_persistent_data p && c is FrameworkElement fe && !string.IsNullOrEmpty(p.PersistentName) && !l_persistent.Contains(p))
      {
        l_persistent.Add(p);
        var o = read_program_ini(fe, p.PersistentName);
        if (o != null) p.do_on_load(o);
      }
    });
  }

  /// <summary> shows the window modally over owner (default: the active window) and returns its ModalResult </summary>
  public ModalResult ShowModal(Window owner = null)
  {
    ModalResult = ModalResult.None;
    // By default the active window other than this. An owner is set only when none is and it is
    // visible; centring applies only when no position was given.
    owner ??= Application.Current?.Windows.OfType<Window>().FirstOrDefault(w => w.IsActive && w != this);
    if (Owner == null && owner != null && owner != this && owner.IsVisible)
    {
      Owner = owner;
      if (WindowStartupLocation == WindowStartupLocation.Manual && double.IsNaN(Left) && double.IsNaN(Top))
        WindowStartupLocation = WindowStartupLocation.CenterOwner;
    }
    ShowDialog();
    return ModalResult;
  }

  protected override void OnKeyDown(KeyEventArgs e)
  {
    base.OnKeyDown(e);
    if (!e.Handled && CloseOnEsc && e.Key == Key.Escape)
    {
      e.Handled = true;
      ModalResult = ModalResult.Cancel;
      Close();
    }
  }

  protected override void OnClosing(CancelEventArgs e)
  {
    base.OnClosing(e);
    if (e.Cancel) return;
    // Any close that set no result (the title bar button, Alt+F4) counts as Cancel; a cancelled
    // close keeps the current result and location.
    if (ModalResult == ModalResult.None) ModalResult = ModalResult.Cancel;
    if (LocationPersistent) save_location();
  }

  protected override void OnClosed(EventArgs e)
  {
    foreach (var p in l_persistent)
    {
      // Only controls still in this window store their value; one moved to another window is
      // passed over.
      if (ts_wpf_tools.get_parent_form(p as DependencyObject) == this) p.do_on_closed();
    }
    base.OnClosed(e);
  }

  /// <summary> the zoom factor of a mouse wheel turn: 10 % a notch, up enlarges </summary>
  public static double wheel2scale_factor(MouseWheelEventArgs e)
  {
    // Delta / 120 notches: 120 gives 1.1, -240 gives 1 / 1.21, about 0.826.
    return Math.Pow(1.1, e.Delta / (double)Mouse.MouseWheelDeltaForOneLine);
  }

  #region location
  const string en_location = "location";

  void restore_location()
  {
    if (!LocationPersistent || !(read_program_ini(this, en_location) is Dictionary<string, object> d)) return;
    double x = 0, y = 0, w = 0, h = 0;
    bool maximized = false;
    // Left and top are required; width, height and maximized are optional.
    if (!ts_tools.try_get_dict(d, "left", ref x) || !ts_tools.try_get_dict(d, "top", ref y)) return;
    ts_tools.try_get_dict(d, "width", ref w);
    ts_tools.try_get_dict(d, "height", ref h);
    ts_tools.try_get_dict(d, "maximized", ref maximized);
    var screen = new Rect(SystemParameters.VirtualScreenLeft, SystemParameters.VirtualScreenTop,
                          SystemParameters.VirtualScreenWidth, SystemParameters.VirtualScreenHeight);
    if (!screen.Contains(new Point(x + 30, y + 10))) return; // the title bar must stay reachable
    WindowStartupLocation = WindowStartupLocation.Manual;
    Left = x;
    Top = y;
    // The size is restored only for windows that do not size to their content, and only when both
    // values are positive.
    if (SizeToContent == SizeToContent.Manual && w > 0 && h > 0)
    {
      Width = w;
      Height = h;
    }
    if (maximized) WindowState = WindowState.Maximized;
  }

  void save_location()
  {
    // Maximized or minimized, RestoreBounds holds the normal place, so the next start gets the
    // normal size and then maximizes.
    var r = WindowState == WindowState.Normal ? new Rect(Left, Top, ActualWidth, ActualHeight) : RestoreBounds;
    modify_program_ini(this, en_location, new Dictionary<string, object>
    {
      { "left", r.Left }, { "top", r.Top }, { "width", r.Width }, { "height", r.Height },
      { "maximized", WindowState == WindowState.Maximized },
    });
  }
  #endregion

  #region program ini
  static readonly object ini_lock = new object();
  /// <summary>
  /// Loaded at the first use; read and written only under ini_lock.
  /// </summary>
  static Dictionary<string, object> d_ini;

  static string ini_path => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                                         Assembly.GetEntryAssembly()?.GetName().Name ?? "wpf_ex", "program_ini.json");

  /// <summary> the pairs of the file, read at the first use; a file that cannot be read counts as empty </summary>
  static Dictionary<string, object> ini()
  {
    if (d_ini == null)
    {
      try
      {
        if (File.Exists(ini_path)) d_ini = fastJSON.JSON.Parse(File.ReadAllText(ini_path)) as Dictionary<string, object>;
      }
      catch (Exception)
      {
        // A file that fails to parse, or holds no dictionary, counts as empty; the next write then
        // replaces it with the new pairs only.
        d_ini = null;
      }
      d_ini ??= new Dictionary<string, object>();
    }
    return d_ini;
  }

  string ini_prefix => string.IsNullOrEmpty(PersistentNamePrefix) ? GetType().FullName : PersistentNamePrefix;

  static string ini_key(FrameworkElement ctrl, string key)
  {
    if (ctrl == null) return key;
    var frm = ctrl as WindowEx ?? ts_wpf_tools.get_parent_form(ctrl) as WindowEx;
    // For instance, prefix "app.dlg_main" and key "location" give "app.dlg_main/location"; outside
    // a WindowEx the bare key is used.
    return frm == null ? key : frm.ini_prefix + "/" + key;
  }

  /// <summary> the value of key (with a control: of key in the control's window), null if there is none </summary>
  public static object read_program_ini(FrameworkElement ctrl, string key)
  {
    lock (ini_lock)
    {
      return ini().TryGetValue(ini_key(ctrl, key), out var o) ? o : null;
    }
  }

  /// <summary> stores the value of a ti_persistent_data control (null removes it) </summary>
  public static void modify_program_ini(FrameworkElement ctrl, object value)
  {
    string name = (ctrl as ti_persistent_data)?.PersistentName;
    modify_program_ini(ctrl, string.IsNullOrEmpty(name) ? ctrl.Name : name, value);
  }

  /// <summary> stores value under key (with a control: in the control's window; null removes it) and writes the file </summary>
  public static void modify_program_ini(FrameworkElement ctrl, string key, object value)
  {
    lock (ini_lock)
    {
      var d = ini();
      key = ini_key(ctrl, key);
      if (value != null)
        d[key] = fastJSON.JSON.Parse(fastJSON.JSON.ToJSON(value)); // kept as it reads back from the file
      else if (!d.Remove(key))
        return;
      try
      {
        Directory.CreateDirectory(Path.GetDirectoryName(ini_path));
        File.WriteAllText(ini_path, fastJSON.JSON.ToNiceJSON(d));
      }
      catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
      {
        ts_ui_tools.exception_box(ex, "Die Programmeinstellungen konnten nicht gespeichert werden.", false);
      }
    }
  }
  #endregion

  /// <summary>
  /// the context menu of a text field that is ti_textbox_menu (also the text part of a ComboBoxEx) and has no menu of
  /// its own: the standard text operations, then what f_supply_menu adds
  /// </summary>
  static void text_menu_opening(object sender, ContextMenuEventArgs e)
  {
    var box = (TextBox)sender;
    // For the text part of a ComboBoxEx the ti_textbox_menu is its TemplatedParent.
    var owner = box is ti_textbox_menu ? box : box.TemplatedParent;
    if (box.ContextMenu != null || !(owner is ti_textbox_menu m && owner is ti_textbox t)) return;
    var menu = new ContextMenu();
    foreach (var op in to_textbox_tools.new_standard_textmenu(t))
    {
      if (op == null) continue;
      // An empty text marks a separator.
      if (op.text == "")
      {
        menu.Items.Add(new Separator());
        continue;
      }
      var mnue = new MenuItem { Header = op.text, IsEnabled = op.enabled };
      mnue.Click += (s, a) => op.f(t);
      menu.Items.Add(mnue);
    }
    m.f_supply_menu?.Invoke(t, menu);
    menu.PlacementTarget = box;
    menu.IsOpen = true;
    e.Handled = true;
  }
}
