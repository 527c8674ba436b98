/*
 * Modal pick list: select<T> builds the window, lets the caller's f_init add columns, set
 * preselect_index or hook callbacks, then fills the grid, shows it and hands back the highlighted
 * row. Each column binds to a member path and formats by StringFormat or by a per-value converter
 * function, which add_column_dim and add_column_celsius supply. A double click on a data row fires
 * f_grid_dblclick and, unless accept_and_close_on_double_click is cleared, closes with OK.
 */
using ns_tools;
using ns_wpf_ex;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace ns_wt20
{
	public partial class frm_select : WindowEx
	{

		public Action<object> f_grid_click;

		public Action<object> f_grid_dblclick;

		public int preselect_index = -1;

		public bool accept_and_close_on_double_click = true;

		public frm_select()
		{
			InitializeComponent();
		}

		public void add_column(string header = "", string member = "", string format = "", Action<DataGridTextColumn> f_modify_col = null, Func<object, string> converter = null)
		{
			DataGridTextColumn dataGridTextColumn = new DataGridTextColumn
			{
				Header = header
			};
			if (!ts_tools.IsNullOrWhiteSpace(header))
			{
				dataGridTextColumn.Header = header;
			}
			Binding binding = new Binding(member);
			dataGridTextColumn.Binding = binding;
			if (converter != null)
			{
				// The converter function travels as ConverterParameter and takes precedence over
				// format, which the binding then ignores; the dim and celsius helpers apply format
				// inside their function instead.
				binding.Converter = new to_value_converter();
				binding.ConverterParameter = converter;
			}
			else if (!ts_tools.IsNullOrWhiteSpace(format))
			{
				binding.StringFormat = format;
			}
			if (f_modify_col != null)
			{
				f_modify_col(dataGridTextColumn);
			}
			data_grid.Columns.Add(dataGridTextColumn);
		}

		public void add_column_dim(string header = "", string member = "", Dim dim = null, string format = "", Action<DataGridTextColumn> f_modify_col = null)
		{
			// Takes either a Dim or a double cast to Dim, divides it by dim, and passes the
			// quotient through Dim_tools.dim2r before formatting.
			add_column(header, member, format, f_modify_col, (object x) => ts_tools.format_print(Dim_tools.dim2r(((!(x is Dim dim2)) ? ((Dim)(double)x) : dim2) / dim), format));
		}

		public void add_column_celsius(string header = "", string member = "", string format = "", Action<DataGridTextColumn> f_modify_col = null)
		{
			add_column(header, member, format, f_modify_col, (object x) => ts_tools.format_print(Dim_tools.as_celsius((Dim)x), format));
		}

		private void data_grid_MouseDown(object sender, SelectionChangedEventArgs e)
		{
			if (f_grid_click != null)
			{
				object selectedItem = data_grid.SelectedItem;
				if (selectedItem != null)
				{
					f_grid_click(selectedItem);
				}
			}
		}

		private void data_grid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
		{
			object selectedItem = data_grid.SelectedItem;
			if (selectedItem == null)
			{
				return;
			}
			// Double clicks on headers or outside the rows are ignored, even when a row is
			// selected.
			if (DataGridEx.interpret_click(sender, e).pos != tq_datagrid_pos.row)
			{
				return;
			}
			if (f_grid_dblclick != null)
			{
				f_grid_dblclick(selectedItem);
			}
			if (accept_and_close_on_double_click)
			{
				ModalResult = ModalResult.OK;
				Close();
			}
		}

		public static ModalResult select<T>(IEnumerable<T> l, out T item, Action<frm_select> f_init = null) where T : class
		{
			frm_select frm = new frm_select();
			frm.PersistentNamePrefix = "select<" + typeof(T).FullName + ">";
			if (f_init != null)
			{
				f_init(frm);
				frm.pnl_btn.check_spacing();
			}
			if (ts_tools.IsNullOrEmpty(frm.data_grid.Columns))
			{
				// If f_init added no column, one column with an empty binding path shows each item
				// itself.
				frm.add_column();
			}
			foreach (T entry in l)
			{
				frm.data_grid.Items.Add(entry);
			}
			if (frm.preselect_index >= 0 && frm.preselect_index < frm.data_grid.Items.Count)
			{
				frm.data_grid.SelectedIndex = frm.preselect_index;
			}
			ModalResult result = frm.ShowModal(null);
			// The selection is returned whatever the result; the second overload drops it unless
			// the result is OK.
			item = frm.data_grid.SelectedItem as T;
			return result;
		}

		public static T select<T>(IEnumerable<T> l, Action<frm_select> f_init = null) where T : class
		{
			T item;
			ModalResult result = select(l, out item, f_init);
			if (result == ModalResult.OK)
			{
				return item;
			}
			return default(T);
		}
	}
}
