/*
 * A selection window lists grpos records in a database-backed grid and can narrow them to one
 * customer number chosen in a combo box. init fills the combo with an "all" entry plus each
 * distinct KDNR found in grpos, joined to its kun name, then calls set_filter. set_filter selects
 * the entry matching the public KDNR field and filters the grid, and changing the combo writes
 * KDNR back and filters again. A double-click closes with ModalResult OK, and on close the
 * selected row's object is stored in baugr for the caller.
 */
using ns_clarion;
using ns_mat_classes;
using ns_tools;
using ns_wpf_db;
using ns_wpf_ex;
using System;
using System.Collections.Generic;
using System.Data.Odbc;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ns_wt20 {
	/// <summary>
	/// Interaction logic for frm_baugr_select.xaml
	/// </summary>
	public partial class frm_baugr_select: WindowEx {

		/// <summary>
		/// Holds one row of the customer query; NAME stays empty when the join finds no kun row.
		/// </summary>
		private class to_kun_ref {
			public int KDNR;
			public string NAME="";

		}

		/// <summary>
		/// Read by the caller after closing; null when no grid row was selected.
		/// </summary>
		public to_grpos baugr = null;
		/// <summary>
		/// Customer number used for the grid filter and as the default for edited records; 0 means
		/// no filter.
		/// </summary>
		public int KDNR=0;

		/// <summary>
		/// Passes each distinct customer number in grpos to f, ordered by name (missing names sort
		/// as empty strings), then by number; does nothing when connection is null.
		/// </summary>
		static void get_bgr_kunden(OdbcConnection connection, Action<to_kun_ref> f) {
			if(connection!=null) {
				ts_db_tools.odbc_read(connection, @"SELECT DISTINCT grpos.`KDNR`, kun.`NAME` FROM `grpos` grpos LEFT JOIN `kun` kun ON grpos.`KDNR`=kun.`KDNR` ORDER by IFNULL(kun.`NAME`,'') COLLATE utf8mb4_german2_ci ASC, grpos.`KDNR` ASC;", reader => {
					while(reader.Read()) {
						to_kun_ref kun_ref = new to_kun_ref();

						kun_ref.KDNR=reader.GetInt32(0);
						// The LEFT JOIN yields a NULL name for numbers without a kun row, so the
						// read is skipped and NAME keeps its empty default.
						if(!reader.IsDBNull(1)) {
							kun_ref.NAME=reader.GetString(1);
						}

						f(kun_ref);
					}
				});
			}
		}


		public frm_baugr_select() {
			InitializeComponent();
			navigator.data_grid=data_grid;
			var prop = to_grpos.static_prop;
			data_grid.l_columns = new List<string>() { "kdnr", "kun.name", "name", "bgrid", "hb", "lb", "hges", "lges", "tges", "rahl", "rahr", "raho", "rahu" };
			data_grid.assign_dbt(ts_matdb.connection, prop);
			data_grid.sort=nameof(tb_grpos.name);
			data_grid.move_selection(tq_scroll_mode.cursor_first);

			data_grid.f_allow_del=data_grid.allow_del;
			// Records with KDNR 0 take the window's current KDNR before the form opens, so with
			// the filter on 42 such a record opens with KDNR 42.
			data_grid.f_edit_item=(dbt_obj,allow_update) => {
				var grpos = dbt_obj as to_grpos;
				if(grpos.KDNR==0) grpos.KDNR=KDNR;

				return ts_dbt_tools.create_dbt_form(dbt_obj, allow_update?tq_dialog_mode.edit:tq_dialog_mode.view, "");

			};

			data_grid.attach_search_edit(edt_search);

			data_grid.PreviewMouseDoubleClick += data_grid_PreviewMouseDoubleClick;
		}

		/// <summary>
		/// Run after the caller has set KDNR, so that set_filter preselects that customer.
		/// </summary>
		public void init() {
			//"Alle Firmen" > cb[0]
			cmb_firma.Items.Clear(); //clear is always safe, even if no items
			// This entry has no Tag, so set_filter and the selection handler read it as KDNR 0.
			cmb_firma.Items.Add(new ComboBoxItem() { Content="(Alle Firmen)" });

			//add kunden
			try {

				get_bgr_kunden(ts_matdb.connection, kun_ref => {

					// A customer without a name shows its number in parentheses, e.g. "(17)".
					ComboBoxItem item = new ComboBoxItem() { Content=ts_tools.IsNullOrWhiteSpace(kun_ref.NAME)? "(" + kun_ref.KDNR + ")" :kun_ref.NAME, Tag=kun_ref };
					cmb_firma.Items.Add(item);
				});

				// Inside the try, so a failed query skips the filter and only the exception box
				// appears.
				set_filter();

			} catch(Exception ex) {
				ts_ui_tools.exception_box(ex, "", false);
			}

		}

		public void set_filter() {

			ComboBoxItem found=null;
			// Scans every item and the last match wins; the "all" entry matches KDNR 0, and an
			// unknown KDNR leaves found null, so nothing is selected.
			foreach(var obj in cmb_firma.Items) {
				ComboBoxItem item=(ComboBoxItem)obj;
				to_kun_ref kun_ref = item.Tag as to_kun_ref;
				if((kun_ref?.KDNR??0)==KDNR) {
					found=item;
				}
			}
			// Setting SelectedItem can raise cmb_firma_SelectionChanged, which calls set_filter
			// again with the same KDNR.
			cmb_firma.SelectedItem=found;
				// A filter is set only for a customer found in the list; KDNR 0 or an unknown
				// number shows all rows.
				data_grid.set_filter(found!=null && KDNR!=0?$@"self.`KDNR`={KDNR}":"", "");
				data_grid.scroll(tq_scroll_mode.cursor_first, false);
		}

		protected override void OnClosed(EventArgs e) {
			// Reset first so that closing without a selected row returns null.
			baugr = null;
			var cache = data_grid.SelectedItem as tle_db_cache;
			if(cache!=null) {
				baugr=cache.obj as to_grpos;
			}
			base.OnClosed(e);

		}

		private void data_grid_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e) {
			// The event is marked handled before closing; an event already handled elsewhere does
			// not close the window.
			if(!e.Handled) {
				e.Handled=true;
				this.ModalResult=ModalResult.OK;
				Close();
			}
		}

		void btn_refresh_Click(object sender, RoutedEventArgs e) {
			data_grid.scroll(tq_scroll_mode.cursor_first, true);
		}

		private void btn_del_Click(object sender, RoutedEventArgs e) {
			data_grid.delete_selected();
		}

		private void btn_new_Click(object sender, RoutedEventArgs e) {
			data_grid.edit_record(null);
		}

		private void btn_edit_Click(object sender, RoutedEventArgs e) {
			data_grid.edit_selected();
		}

		private void cmb_firma_SelectionChanged(object sender, SelectionChangedEventArgs e) {
			ComboBoxItem sel_item = (ComboBoxItem)cmb_firma.SelectedItem;
			// The "all" entry has no Tag, so choosing it sets KDNR to 0 and removes the filter.
			to_kun_ref kun_ref=sel_item.Tag as to_kun_ref;
			KDNR=kun_ref?.KDNR??0;
			set_filter();
		}
	}
}
