/*
 * Lists the rows of one database table in a grid and exports them to the clipboard as CSV. The
 * constructor wires the grid to the navigator, the search box, a delete query and a form factory,
 * and the button handlers delegate to the grid. Export takes its columns from the table
 * description, c_dbt, and its rows from step_rec on the grid's connection.
 */
namespace ns_wt20;

using ns_mat_classes;
using ns_tools;
using ns_wpf_db;
using ns_wpf_ex;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

/// <summary>
/// Interaction logic for frm_dbt.xaml
/// </summary>
public partial class frm_dbt : WindowEx
{
    public frm_dbt()
    {
        InitializeComponent();

        navigator.data_grid = data_grid;
        data_grid.f_query_del = DBDataGridEx.query_del;
        // The form opens in normal mode when the grid allows updates, and read-only otherwise.
        data_grid.f_edit_item = (dbt_obj, allow_update) =>
                ts_dbt_tools.create_dbt_form(dbt_obj, allow_update ?
                tq_dialog_mode.normal : tq_dialog_mode.read_only);
        data_grid.attach_search_edit(edt_search);
    }

    private void btn_init_Click(object sender, RoutedEventArgs e) {
        // Functions are initialised after the global tables are loaded.
        ts_matdb.load_global_tables_and_functions();
        ts_mat_functions.init_functions();
    }

    private void btn_new_Click(object sender, RoutedEventArgs e)
    {
        data_grid.edit_record();
    }

    private void btn_edit_Click(object sender, RoutedEventArgs e)
    {
        data_grid.edit_selected();
    }

    private void btn_del_Click(object sender, RoutedEventArgs e)
    {
        data_grid.delete_selected();
    }

    private void btn_refresh_Click(object sender, RoutedEventArgs e)
    {
        // Reloads by scrolling back to the first record.
        data_grid.scroll(tq_scroll_mode.start, true);
    }

    private void btn_export_Click(object sender, RoutedEventArgs e)
    {
        var c_dbt = data_grid.c_dbt;
        var sep = ts_wt_main.settings.field_separator;
        //
        var lines = new List<string>();
        {
            var sa_head = new List<string>();
            // Function fields are skipped here and again in each row, so the headers stay aligned
            // with the values.
            foreach (var column in c_dbt.a_field) {
                if (c_dbt.get_fd_is_function(column))
                    continue;
                //
                sa_head.Add(ts_wt_main.as_csv(c_dbt.get_fd_head(column)));
            }
            var line = string.Join(sep, sa_head);
            lines.Add(line);
        }
        //-----------------------------------------------------------
        c_dbt.step_rec<to_db_>(data_grid.connection, (rec) => {
            var sa_column = new List<string>();
            foreach(var column in c_dbt.a_field) {
                if (c_dbt.get_fd_is_function(column))
                    continue;
                //
                object value = rec[column];
                //
                if (c_dbt.get_fd_is_dim(column)) {
                    var dim = c_dbt.get_fd_dim(column);
                    var dim_f = DBDataGridEx.as_dim(dim);
                    value = dim_f((Dim)value);
                }
                sa_column.Add(ts_wt_main.as_csv(value));
            }
            var line = string.Join(sep, sa_column);
            lines.Add(line);
            return false;
        });
        //
        var str_clipboard = string.Join("\r\n", lines);
        bool clip_ok = ts_ui_tools.set_clipboard_text(str_clipboard);
        if (clip_ok)
            ts_ui_tools.msg_box("Die Datenbanktabelle wurde als CSV in der Zwischenablage abgelegt.", "", "O*");
        else
            ts_ui_tools.msg_box("Fehler mit Zwischenablage.");
    }
}
