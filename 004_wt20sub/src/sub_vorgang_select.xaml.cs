/*
 * User control that lists to_vorgang records in a database grid, limited to names that start with
 * a prefix. The prefix property rebuilds the SQL filter whenever its value changes. The prefix
 * text box, set_prefix1 and assign_connection all set it. A double-click or the edit button
 * reloads the selected record from the database, keeps it in vorgang and passes it to
 * on_dbl_click.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Threading;


using ns_clarion;

using ns_mat_classes;

using ns_wpf_ex;


using ns_tools;

namespace ns_wt20
  {
  /// <summary>
  /// Interaktionslogik für sub_vorgang_select.xaml
  /// </summary>
  public partial class sub_vorgang_select : System.Windows.Controls.UserControl
    {
        public to_vorgang vorgang;
        /// <summary>
        /// Optional callback. It is invoked only when a row is selected.
        /// </summary>
        public Action<to_vorgang> on_dbl_click;

        private string _prefix;
        public string prefix
        {
            get => _prefix;
            set
            {
                // The filter is rebuilt only when the value really changes and the grid exists.
                // For prefix AB the filter compares LEFT(self.`name`, 2) with AB as quoted by
                // quote_sql_string, plus the collate clause, so only names starting with AB
                // remain. The grid then scrolls to the last record.
                var lu = _prefix != value;
                _prefix = value;
                if (lu && data_grid != null) {
                    data_grid.set_filter("LEFT(self.`name`, " + value.Length + ")=" + value.quote_sql_string() + " " + ts_db_tools.collate);
                    data_grid.scroll(tq_scroll_mode.last, false);
                    }
                }
        }

        public sub_vorgang_select()
            {
            // Set through the field, not the setter, so no filter is applied during construction.
            this._prefix = "";
            this.InitializeComponent();
            this.navigator.data_grid = this.data_grid;
            this.data_grid.f_query_del = DBDataGridEx.query_del;
            var prop = to_vorgang.static_prop;
            // The kunde column is computed for each row from kunde_obj.NAME, and is empty when
            // there is none.
            this.data_grid.add_user_field("kunde", "Kunde", o => (o as to_vorgang)?.kunde_obj?.NAME ?? "", HorizontalAlignment.Left, false);
            this.data_grid.l_columns = new List<string>() { "name", "kunde", "kundenprojekt", "angelegt", "comment", "remarks", "sachbearbeiter" };
            this.data_grid.assign_dbt(ts_matdb.connection, prop);
            this.data_grid.sort = "name";
            this.data_grid.f_allow_del = this.data_grid.allow_del;
            this.data_grid.attach_search_edit((System.Windows.Controls.TextBox)this.edt_search);
            this.data_grid.PreviewMouseDoubleClick += data_grid_PreviewMouseDoubleClick;
            // Hooked last, so typing in the prefix box re-filters through the prefix setter.
            this.edt_prefix.TextChanged += this.edt_prefix_TextChanged;
            }

        public void set_prefix1(string s)
            {
            // Changing the text raises TextChanged, which already sets prefix. The direct
            // assignment covers the case where the text already equals s.
            this.edt_prefix.Text = s;
            this.prefix = s;
            }
        /// <summary> die Liste auf der aktuellen Datenbankverbindung, wieder mit dem Präfix des Sachbearbeiters gefiltert </summary>
        public void assign_connection()
            {
            this.data_grid.assign_dbt(ts_matdb.connection, to_vorgang.static_prop);
            this._prefix = null; // der Filter gilt für die neue Tabelle erneut
            this.set_prefix1(ts_wt_main.sachbearbeiter.prefix);
            }

        private void edt_prefix_TextChanged(object sender, TextChangedEventArgs e)
            {
            this.prefix = this.edt_prefix.Text;
            }

        private void data_grid_PreviewMouseDoubleClick(object sender, RoutedEventArgs e)
            {
            if (!e.Handled)
                {
                e.Handled = true;

                // vorgang is reset first, so it stays null when no row is selected, and
                // on_dbl_click is then not called.
                this.vorgang = null;

                to_db_ tmp;

                if ( (this.data_grid.SelectedItem as tle_db_cache) is tle_db_cache sel_item)
                    { // Vorgang frisch von der Datenbasis holen: sonst fehlen evtl. Inhalte für nicht spezifizierte Felder
                    tmp = sel_item.obj as to_db_; 

                    if (tmp != null)
                        {
                        // Reloads by id. If this returns null, the cached object stays and is
                        // used.
                        tmp = to_vorgang.static_prop.get_rec(ts_matdb.connection, tmp.id);

                        if (tmp != null) // vorher gecacheten Inhalt mit neuem Inhalt ersetzen.
                            sel_item.obj = tmp;
                        }

                    this.vorgang =  sel_item.obj as to_vorgang;

                    this.on_dbl_click?.Invoke (this.vorgang);
                    }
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
            // New records are created through ts_wt_main.show_vorgang_new, not through the grid's
            // edit_record.
            ts_wt_main.show_vorgang_new ();
            }

        private void btn_edit_Click(object sender, RoutedEventArgs e)
            {
            // Reuses the double-click path with the button's own event args, so it acts only while
            // those args are not yet handled.
            this.data_grid_PreviewMouseDoubleClick(sender, e);
            }
        }// Ende class
    }// Ende namespace
