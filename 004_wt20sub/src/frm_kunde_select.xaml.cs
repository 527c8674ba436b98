/*
 * Window for choosing a to_kun record from a database grid with navigator, search box and buttons
 * for new, edit, delete and refresh. The constructor binds the grid to the to_kun table on
 * ts_matdb.connection, sorted by name, and starts at the top. A double-click accepts and closes.
 * OnClosed copies the selected row into kunde for the caller.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;


using ns_mat_classes;

using ns_clarion;

using ns_wpf_ex;

using ns_wpf_db;

using ns_tools;

namespace ns_wt20
    {
    /// <summary>
    /// Interaktionslogik für frm_kunde_select.xaml
    /// </summary>
    public partial class frm_kunde_select : WindowEx
        {
        /// <summary>
        /// Result of the selection. It is set only when the window closes.
        /// </summary>
        public to_kun kunde;

        public frm_kunde_select()
            {
            this.InitializeComponent();

            this.navigator.data_grid = this.data_grid;
            this.data_grid.f_query_del = DBDataGridEx.query_del;

            to_db_prop prop = to_kun.static_prop;

            this.data_grid.l_columns = new List<string>() { "name", "bezeich", "einkauf", "plz", "ort"};
            this.data_grid.assign_dbt (ts_matdb.connection, prop);
            this.data_grid.sort = "name";
            this.data_grid.move_selection(tq_scroll_mode.top);
            this.data_grid.f_allow_del = this.data_grid.allow_del;

            // New and edited records open the generic record form. It uses edit mode when the grid
            // allows updates and view mode otherwise.
            this.data_grid.f_edit_item = (dbt_obj, allow_update) => ts_dbt_tools.create_dbt_form(dbt_obj, allow_update ? tq_dialog_mode.edit : tq_dialog_mode.view);
                
            this.data_grid.attach_search_edit(this.edt_search);
            this.data_grid.PreviewMouseDoubleClick += this.data_grid_PreviewMouseDoubleClick;
            }


        protected override void OnClosed (EventArgs e)
            {
            // Runs on every close, including a cancel. The result is null when no row is selected
            // or the row holds no to_kun.
            this.kunde = (this.data_grid.SelectedItem as tle_db_cache)?.obj as to_kun;

            base.OnClosed (e);
            }


        private void data_grid_PreviewMouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
            {
            // Handled stops the same event from closing twice. Setting ModalResult to OK before
            // Close is what separates this close from any other close of the window.
            if (!e.Handled)
                { // das Fenster ist nicht modal, deswegen muss man hier
                e.Handled = true;
                this.ModalResult = ModalResult.OK;

                this.Close();
                }
            }

        private void btn_refresh_Click(object sender, RoutedEventArgs e)
            {
            this.data_grid.scroll(tq_scroll_mode.last, true);
            }

        private void btn_del_Click(object sender, RoutedEventArgs e)
            {
            this.data_grid.delete_selected();
            }

        private void btn_new_Click(object sender, RoutedEventArgs e)
            {
            this.data_grid.edit_record();
            }

        private void btn_edit_Click(object sender, RoutedEventArgs e)
            {
            this.data_grid.edit_selected();
            }
        }
    }
