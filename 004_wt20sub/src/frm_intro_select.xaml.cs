/*
 * A selection window lists snippet records (name and content) in a database-backed grid sorted by
 * name, with search, new, edit, delete and refresh buttons. A double-click on the grid sets
 * ModalResult to OK and closes the window. On close the selected row's object is copied into
 * snippet for the caller.
 */
using ns_clarion;
using ns_mat_classes;
using ns_tools;
using ns_wpf_db;
using ns_wpf_ex;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ns_wt20 {
	/// <summary>
	/// Interaction logic for frm_intro_select.xaml
	/// </summary>
	public partial class frm_intro_select: WindowEx {

		/// <summary>
		/// Keeps its previous value, null at first, when no row is selected on close.
		/// </summary>
		public to_snippet snippet;


		public frm_intro_select() {
			InitializeComponent();
			navigator.data_grid=data_grid;
			var prop = to_snippet.static_prop;
			data_grid.l_columns = new List<string>() { "name", "content" };
			data_grid.assign_dbt(ts_matdb.connection, prop);
			data_grid.sort=nameof(tb_snippet.name);
			data_grid.move_selection(tq_scroll_mode.cursor_first);

			data_grid.f_allow_del=data_grid.allow_del;
			// Opens the record form editable or view-only depending on allow_update.
			data_grid.f_edit_item=(dbt_obj,allow_update)=>ts_dbt_tools.create_dbt_form(dbt_obj, allow_update?tq_dialog_mode.edit:tq_dialog_mode.view,"");
			data_grid.attach_search_edit(edt_search);

			data_grid.PreviewMouseDoubleClick += data_grid_PreviewMouseDoubleClick;
		}

		/// <summary>
		/// Runs on every close, not only after a double-click, so the caller tells the cases apart
		/// by ModalResult.
		/// </summary>
		protected override void OnClosed(EventArgs e) {
			var cache = data_grid.SelectedItem as tle_db_cache;
			if(cache!=null) {
				snippet=cache.obj as to_snippet;
			}
			base.OnClosed(e);
		}

		private void data_grid_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e) {
			// An event already handled elsewhere does not close the window.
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
	}
}
