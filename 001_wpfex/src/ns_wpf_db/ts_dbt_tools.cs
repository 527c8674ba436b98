using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

using ns_tools;
using ns_wpf_ex;

namespace ns_wpf_db;

/// <summary> what a record form may do with its record </summary>
public enum tq_dialog_mode
{
  edit, view, new_, normal, read_only,
}

/// <summary> forms and menus for the records of the database </summary>
public static class ts_dbt_tools
{
  /// <summary>
  /// A form with a row for each field of the record's table (to_db_prop: label, unit, comment as tool tip; calculated,
  /// read_only and no_edit fields cannot be changed). OK puts the values into the record through its fields and
  /// answers how to store it: OK (= Yes: the caller keeps it, a grid updates its row), Save (insert a new row) for
  /// new_ and for an edited record that has no row yet. view and read_only show a stored record unchanged (answer Cancel); a record without
  /// a row yet may be filled in there and gets Save. Cancel leaves the record as it was.
  /// </summary>
  public static ModalResult create_dbt_form(to_db_ obj, tq_dialog_mode mode = tq_dialog_mode.normal, string title = "")
  {
    var p = obj.prop();
    bool ro = (mode == tq_dialog_mode.view || mode == tq_dialog_mode.read_only) && obj.id != 0;
    var frm = new frm_edit { Title = ts_tools.if_s0(title, p.get_td_title(), p.n_dbt) };
    var l_store = new List<Action>();
    foreach (var fd in p.a_field)
    {
      if (p.get_fd_is_function(fd) || !obj.is_loaded(fd)) continue;
      var (ctl, f_get) = add_field(frm, p, fd, obj[fd]);
      if (ctl == null) continue;
      string comment = p.get_fd_comment(fd);
      if (comment != "") ctl.ToolTip = comment;
      bool fd_ro = ro || p.get_fd_calculated(fd) || p.get_fd_string(fd, to_db_prop.fd_read_only) != "" || p.get_fd_string(fd, to_db_prop.fd_no_edit) != "";
      ts_wpf_tools.set_readonly(ctl, fd_ro);
      if (!fd_ro) l_store.Add(() => obj[fd] = f_get());
    }
    foreach (var btn in frm.pnl_btn.Children.OfType<ButtonEx>())
    {
      bool ok = btn.ModalResult == ModalResult.OK;
      if (ok && ro)
      {
        btn.IsEnabled = false;
        btn.Visibility = Visibility.Collapsed;
      }
      else if (ok && mode != tq_dialog_mode.normal) btn.Content = ts_ui_tools.std_button_text(ModalResult.Save);
      else if (!ok && ro) btn.Content = "Schließen";
    }
    if (frm.ShowModal() != ModalResult.OK || ro) return ModalResult.Cancel;
    foreach (var f in l_store) f();
    return mode == tq_dialog_mode.new_ || (mode != tq_dialog_mode.normal && obj.id == 0) ? ModalResult.Save : ModalResult.OK;
  }

  /// <summary> the row of a field by its type, and how to read its value back (in the type of v) </summary>
  static (FrameworkElement, Func<object>) add_field(frm_edit frm, to_db_prop p, string fd, object v)
  {
    string caption = p.get_fd_label(fd).if_s0(fd);
    if (p.get_fd_is_bool(fd))
    {
      var chk = frm.add_chk(caption);
      chk.IsChecked = v is bool b && b;
      return (chk, () => chk.IsChecked == true);
    }
    if (p.get_fd_is_integer(fd) && p.exists_fd(fd, to_db_prop.fd_enum))
    {
      var cmb = frm.add_cmb(caption);
      foreach (var kv in p.as_enum(fd)) cmb.Items.Add(new ComboBoxItem { Content = kv.Value, Tag = kv.Key });
      ts_wpf_tools.select_cmb_tag(cmb, (int)ts_tools.as_signed(v));
      return (cmb, () => as_type((cmb.SelectedItem as ComboBoxItem)?.Tag ?? v, v));
    }
    if (p.get_fd_is_integer(fd))
    {
      var edt = frm.add_field(caption, new IntUpDownEx { Value = (int)ts_tools.as_signed(v), MinWidth = 120 });
      return (edt, () => as_type(edt.Value ?? 0, v));
    }
    if (p.get_fd_is_dim(fd) || p.get_fd_is_real(fd))
    {
      var edt = frm.add_dim(caption, p.get_fd_dim(fd));
      edt.ValueDim = v as Dim ?? ts_tools.as_real(v);
      if (p.get_fd_is_dim(fd)) return (edt, () => edt.ValueDim);
      return (edt, () => as_type(edt.ValueDim.dim2r(), v));
    }
    if (v is DateTime dt)
    {
      var edt = frm.add_field(caption, new DateTimePickerEx { Value = dt, MinWidth = 160 });
      return (edt, () => edt.Value ?? dt);
    }
    if (p.get_fd_is_string(fd) || v is string)
    {
      string s = to_db_.get_string(v);
      if (p.get_fd_style(fd) == to_db_prop.fs_multiline)
      {
        var xedt = frm.add_xedt(caption);
        xedt.Text = s;
        return (xedt, () => xedt.Text);
      }
      var edt = frm.add_edt(caption);
      edt.Text = s;
      if (p.get_fd_max_len(fd) > 0) edt.MaxLength = p.get_fd_max_len(fd);
      return (edt, () => edt.Text);
    }
    return (null, null);
  }

  static object as_type(object x, object like) =>
    like == null || x == null || x.GetType() == like.GetType() ? x : Convert.ChangeType(x, like.GetType(), CultureInfo.InvariantCulture);

  /// <summary> a text field menu entry that inserts a unit name at the selection: one submenu per physical dimension </summary>
  public static void supply_menu_dim(ti_textbox t, ItemsControl menu)
  {
    var mnue = new MenuItemEx { Header = "Maßeinheit einfügen" };
    var l_group = new List<(dimensions.to_dimension dim, MenuItemEx item)>();
    foreach (var d in dimensions.l_dim.Values)
    {
      var g = l_group.FirstOrDefault(x => x.dim.factor.dim_eq(d.factor));
      if (g.item == null)
      {
        g = (d, new MenuItemEx { Header = d.name });
        l_group.Add(g);
        mnue.Items.Add(g.item);
      }
      else
      {
        g.item.Header += ", " + d.name;
      }
      var item = new MenuItemEx { Header = d.name };
      item.Click += (s, e) => t.set_SelectedText(d.name);
      g.item.Items.Add(item);
    }
    menu.Items.Add(mnue);
  }
}
