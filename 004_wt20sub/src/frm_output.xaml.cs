/*
 * A window shows a table of raw values and can copy all of them to the clipboard. fill_datagrid
 * stores the raw rows and export formatters, turns each cell into display text with the formatter
 * of the same column index, and adds one text column per display formatter. The context-menu entry
 * formats the stored rows again with the export formatters, joining cells with tabs and rows with
 * CRLF.
 */
using ns_tools;
using ns_wpf_ex;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace ns_wt20 {
	public partial class frm_output: WindowEx {

		/// <summary>
		/// Raw rows, kept so that the export can format them differently from the display.
		/// </summary>
		List<List<object>> l_data;
		Func<object, string>[] f_export=null;

		public frm_output() {
			InitializeComponent();


			ContextMenu context_menu = new ContextMenu();
			MenuItem mit = new MenuItem() { Header="Alle Zellen exportieren" }; mit.Click+=mit_export; context_menu.Items.Add(mit);
			dataGrid.ContextMenu=context_menu;
		}

		/// <summary>
		/// Does nothing before fill_datagrid has stored data; rows [[1,2],[3,4]] with plain text
		/// formatters give "1\t2\r\n3\t4".
		/// </summary>
		void mit_export(object sender, RoutedEventArgs e) {
			e.Handled=true;

			if(l_data!=null) {
				List<string> l = new List<string>();

				foreach(var row in l_data) {
					List<string> l_row = new List<string>();
					int i=0; foreach(var col in row) {
						// The cell index picks the formatter, so rows need no more cells than
						// f_export has entries.
						string s=f_export[i](col);
						l_row.Add(s);
						i++;
					}
					string row_str=string.Join("\t", l_row);

					l.Add(row_str);
				}

				string result = string.Join("\r\n", l);

				if(ts_ui_tools.set_clipboard_text(result)) {
					ts_ui_tools.msg_box("Alle Zellen wurden (durch Tab/Zeilenumbrüche getrennt) in der Zwischenablage abgelegt.", "", "O*");
				} else {

					ts_ui_tools.msg_box("Fehler mit Zwischenablage", null, null);

				}
			}
		}



		/// <summary>
		/// Each call adds f_format.Length more columns to any already in the grid.
		/// </summary>
		public void fill_datagrid(List<List<object>> l, Func<object, string>[] f_format, Func<object, string>[] f_export) {
			l_data=l;
			this.f_export=f_export;

			ObservableCollection<ObservableCollection<string>> dat = new ObservableCollection<ObservableCollection<string>>();
			foreach(var row in l) {
				ObservableCollection<string> r=new ObservableCollection<string>();
				int i=0; foreach(var col in row) {

					r.Add(f_format[i](col));
					i++;
				}
				dat.Add(r);
			}


			for(int i=0; i<f_format.Length; i++) {

				// The binding path "[i]" indexes into each row's collection, so column i shows
				// cell i as formatted by f_format[i].
				dataGrid.Columns.Add(new DataGridTextColumnEx() { Binding=new Binding("["+i+"]") });
			}


			dataGrid.ItemsSource=dat;



		}
	}
}
