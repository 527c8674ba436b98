/*
 * A settings window for delimited text, where four combo boxes offer fixed choices for the field
 * separator, decimal separator, date format and time format. Each separator keeps its character in
 * Tag and a German caption in Content, while each format entry uses the pattern text itself as
 * Content. get_data copies the selections into a to_settings object, and set_data selects the
 * entry whose Tag or Content equals the stored value.
 */
using System.Windows.Controls;

using ns_tools;
using ns_wpf_ex;

namespace ns_wt20
{
	/// <summary>
	/// Interaktionslogik für frm_csv.xaml
	/// </summary>
	public partial class frm_csv : WindowEx, ti_transfer_data<to_settings>
	{
		public frm_csv()
		{
			this.InitializeComponent();
			
			// Clearing first removes any items the markup may define, so only the choices added
			// here remain.
			cmb_field_separator.Items.Clear();
			cmb_field_separator.Items.Add(new ComboBoxItem(){Content="Leerzeichen", Tag=" "});
			cmb_field_separator.Items.Add(new ComboBoxItem(){Content="Tabulator", Tag="\t"});
			cmb_field_separator.Items.Add(new ComboBoxItem(){Content="Semikolon", Tag=";"});
			cmb_field_separator.Items.Add(new ComboBoxItem(){Content="Komma", Tag=","});
			cmb_field_separator.Items.Add(new ComboBoxItem(){Content="Doppelpunkt", Tag=":"});
			
			cmb_decimal_separator.Items.Clear();
			cmb_decimal_separator.Items.Add(new ComboBoxItem(){Content="Punkt", Tag="."});
			cmb_decimal_separator.Items.Add(new ComboBoxItem(){Content="Komma", Tag=","});
			
			cmb_date_format.Items.Clear();
			// Patterns use .NET custom format syntax; for example, hh:mm tt below is the 12-hour
			// clock with an AM/PM designator.
			cmb_date_format.Items.Add(new ComboBoxItem(){Content="dd.MM.yyyy"});
			cmb_date_format.Items.Add(new ComboBoxItem(){Content="dd.MM.yy"});
			cmb_date_format.Items.Add(new ComboBoxItem(){Content="yyyy-MM-dd"});
			cmb_date_format.Items.Add(new ComboBoxItem(){Content="dd/MM/yyyy"});
			cmb_date_format.Items.Add(new ComboBoxItem(){Content="MM/dd/yyyy"});
			
			cmb_time_format.Items.Clear();
			cmb_time_format.Items.Add(new ComboBoxItem(){Content="HH:mm"});
			cmb_time_format.Items.Add(new ComboBoxItem(){Content="HH:mm:ss"});
			cmb_time_format.Items.Add(new ComboBoxItem(){Content="hh:mm tt"});
		}
		
		#region ti_transfer_data<to_settings>
		public void get_data(ref to_settings data) {
			// With no selection, the null-conditional chain yields null and the field gets an
			// empty string.
			data.field_separator=((ComboBoxItem)cmb_field_separator.SelectedItem)?.Tag as string ?? "";
			data.decimal_separator=((ComboBoxItem)cmb_decimal_separator.SelectedItem)?.Tag as string ?? "";
			data.date_format=((ComboBoxItem)cmb_date_format.SelectedItem)?.Content as string ?? "";
			data.time_format=((ComboBoxItem)cmb_time_format.SelectedItem)?.Content as string ?? "";
		}
		
		public void set_data(to_settings data) {
			// Matching is an exact, case-sensitive string comparison, against Tag for the
			// separators and against Content for the formats.
			cmb_field_separator.SelectedItem=ts_tools.get_first(cmb_field_separator.Items, (object x)=> ((ComboBoxItem)x).Tag as string == data.field_separator);
			cmb_decimal_separator.SelectedItem=ts_tools.get_first(cmb_decimal_separator.Items, (object x)=> ((ComboBoxItem)x).Tag as string == data.decimal_separator);
			cmb_date_format.SelectedItem=ts_tools.get_first(cmb_date_format.Items, (object x)=> ((ComboBoxItem)x).Content as string == data.date_format);
			cmb_time_format.SelectedItem=ts_tools.get_first(cmb_time_format.Items, (object x)=> ((ComboBoxItem)x).Content as string == data.time_format);
		}
		#endregion
	}
}
