/*
 * Grid window that passes the selected row to the optional f_grid_click and f_grid_dblclick
 * callbacks, skipping both when nothing is selected; a button shows last_err in the exception box.
 */
using ns_tools;
using ns_wpf_ex;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ns_wt20
{
	public partial class frm_select_wt_result : WindowEx
	{

		public Action<object> f_grid_click;

		public Action<object> f_grid_dblclick;

		public Exception last_err = null;

		public frm_select_wt_result()
		{
			InitializeComponent();
		}

		/// <summary>
		/// This handler takes SelectionChangedEventArgs, so it runs on selection changes rather
		/// than on mouse presses.
		/// </summary>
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
			if (f_grid_dblclick != null)
			{
				object selectedItem = data_grid.SelectedItem;
				if (selectedItem != null)
				{
					f_grid_dblclick(selectedItem);
				}
			}
		}

		private void btn_last_error_Click(object sender, RoutedEventArgs e)
		{
			ts_ui_tools.exception_box(last_err, "", false);
		}
	}
}
