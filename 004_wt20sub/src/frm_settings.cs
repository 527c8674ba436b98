/*
 * Settings dialog that maps a to_settings object onto checkboxes and three colour pickers and
 * back. The experimental checkbox is shown only when ts_wt_main.sachbearbeiter.allow_experimental
 * is set.
 */
using ns_tools;
using ns_wpf_ex;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Xceed.Wpf.Toolkit;

namespace ns_wt20
{
	public partial class frm_settings : WindowEx, ti_transfer_data<to_settings>
	{

		/// <summary>
		/// Holds the sabe_id given to set_data so that get_data can return it; -1 means none was
		/// given, and get_data then leaves data.sabe_id untouched.
		/// </summary>
		private int sabe_id = -1;

		public frm_settings()
		{
			InitializeComponent();
			chk_show_experimental.Visibility = (ts_wt_main.sachbearbeiter.allow_experimental ? Visibility.Visible : Visibility.Collapsed);
		}

		public void get_data(ref to_settings data)
		{
			if (sabe_id >= 0)
			{
				data.sabe_id = sabe_id;
			}
			data.show_menu = chk_show_menu.IsChecked.GetValueOrDefault();
			data.show_btn = chk_show_btn.IsChecked.GetValueOrDefault();
			data.show_updown = chk_show_updown.IsChecked.GetValueOrDefault();
			data.print_logo = chk_print_logo.IsChecked.GetValueOrDefault();
			data.sub_as_float = chk_float.IsChecked.GetValueOrDefault();
			data.result_active = chk_result_active.IsChecked.GetValueOrDefault();
			data.debug_dbt = chk_debug_dbt.IsChecked.GetValueOrDefault();
			data.mark_txtblk = chk_mark_txblk.IsChecked.GetValueOrDefault();
			// This is read even while the checkbox is collapsed, so the value set by set_data
			// passes through unchanged.
			data.show_experimental = chk_show_experimental.IsChecked.GetValueOrDefault();
			to_settings obj = data;
			Color? color = btn_clr_input.SelectedColor;
			// A picker with no colour yields White, not the to_settings default.
			obj.clr_input = ((!color.HasValue) ? Colors.White : color.GetValueOrDefault());
			to_settings obj2 = data;
			color = btn_clr_output.SelectedColor;
			obj2.clr_output = ((!color.HasValue) ? Colors.White : color.GetValueOrDefault());
			to_settings obj3 = data;
			color = btn_clr_result.SelectedColor;
			obj3.clr_result = ((!color.HasValue) ? Colors.White : color.GetValueOrDefault());
		}

		/// <summary>
		/// field_separator, decimal_separator, date_format and time_format are neither shown nor
		/// changed by this dialog.
		/// </summary>
		public void set_data(to_settings data)
		{
			// A negative sabe_id does not overwrite one already held.
			if (data.sabe_id >= 0)
			{
				sabe_id = data.sabe_id;
			}
			chk_show_menu.IsChecked = data.show_menu;
			chk_show_btn.IsChecked = data.show_btn;
			chk_show_updown.IsChecked = data.show_updown;
			chk_print_logo.IsChecked = data.print_logo;
			chk_float.IsChecked = data.sub_as_float;
			chk_result_active.IsChecked = data.result_active;
			chk_debug_dbt.IsChecked = data.debug_dbt;
			chk_mark_txblk.IsChecked = data.mark_txtblk;
			chk_show_experimental.IsChecked = data.show_experimental;
			btn_clr_input.SelectedColor = data.clr_input;
			btn_clr_output.SelectedColor = data.clr_output;
			btn_clr_result.SelectedColor = data.clr_result;
		}
	}
}
