/*
 * Shows a searchable, sortable grid of to_ans records from ts_matdb.connection and lets the user
 * pick, create, edit or delete entries. Double-clicking a row closes the dialog with
 * ModalResult.OK. OnClosed then copies the selected grid row's cached object into ans. The grid
 * calls back into edit_item for new and existing records, which stamps KDNR_INT onto the record
 * before opening the shared edit form.
 */
using ns_clarion;
using ns_mat_classes;
using ns_tools;
using ns_wpf_db;
using ns_wpf_ex;
using ns_wt20;
using System;
using System.Windows.Controls;
using System.Windows.Input;

#nullable enable
namespace ns_wt20; 

public partial class frm_ans_select : WindowEx {
  /// <summary>
  /// Filled only in OnClosed from the selected row, whatever ModalResult the dialog closes with;
  /// null when no row is selected or the row is not a tle_db_cache holding a to_ans.
  /// </summary>
  public to_ans? ans;
  /// <summary>
  /// Copied into KDNR of every record passed to edit_item, so it must be set before the user
  /// creates or edits an entry.
  /// </summary>
  public int KDNR_INT;
  public frm_ans_select() {
    this.InitializeComponent();
    this.navigator.data_grid = (VDataGridEx)this.data_grid;

    to_db_prop                     dbt_prop          = to_ans.static_prop;
    this.data_grid.l_columns                         = ["name", "land", "plz", "ort", "memo"];
    this.data_grid.assign_dbt(ts_matdb.connection, dbt_prop);
    this.data_grid.sort = "name";
    this.data_grid.move_selection(tq_scroll_mode.last);
    this.data_grid.f_allow_del          = data_grid.allow_del;
    this.data_grid.f_edit_item          = edit_item;
    this.data_grid.attach_search_edit(this.edt_search);
    this.data_grid.PreviewMouseDoubleClick += this.data_grid_PreviewMouseDoubleClick;
  }
 
  protected override void OnClosed(EventArgs e) {
    // Reset first so that a dialog closed without a usable selection reports null rather than a
    // value from an earlier close.
    this.ans                                         = null;
    if (this.data_grid.SelectedItem is tle_db_cache cache)
      this.ans                                       = cache.obj as to_ans;
    base.OnClosed(e);
  }

  private void data_grid_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e) {
    // Skips the close if another handler has already consumed the double click, and marks it
    // handled so it is acted on once.
    if (e.Handled) return;
    e.Handled                                        = true;
    this.ModalResult                                 = ModalResult.OK;
    this.Close();
  }

  private void btn_refresh_Click(object sender, System.Windows.RoutedEventArgs e) {
    this.data_grid.scroll(tq_scroll_mode.current, refresh: true);
  }

  private void btn_del_Click(object sender, System.Windows.RoutedEventArgs e) {
    this.data_grid.delete_selected();
  }

  private void btn_new_Click(object sender, System.Windows.RoutedEventArgs e) {
    this.data_grid.edit_record(null);
  }

  private void btn_edit_Click(object sender, System.Windows.RoutedEventArgs e) {
    this.data_grid.edit_selected();
  }

  /// <summary>
  /// Invoked by the grid through f_edit_item; allow_update true opens the form in edit mode, false
  /// in new_ mode.
  /// </summary>
  private ModalResult edit_item(to_db_ dbt_obj, Boolean allow_update) {
    to_ans ans                                     = (to_ans)dbt_obj;
    ans.KDNR                                       = this.KDNR_INT;
    return ts_dbt_tools.create_dbt_form(dbt_obj, allow_update ? tq_dialog_mode.edit : tq_dialog_mode.new_, "");
  }

}
