/*
 * Dialog that edits a to_lamelle record through the ti_transfer_data pair: set_data copies its two
 * grid dimensions, two flags and two fin-form texts into the controls, and get_data reads them
 * back into the caller's record.
 */
using ns_clarion;
using ns_tools;
using ns_wpf_ex;
using System.Windows;
using System.Windows.Controls;

namespace ns_wt20
{
	public partial class frm_lamelle : WindowEx, ti_transfer_data<to_lamelle>
	{

		private const string c_field_separator = " \t;,:";

		private const string c_decimal_separator = ".,";

		public frm_lamelle()
		{
			InitializeComponent();
		}

		public void get_data(ref to_lamelle data)
		{
			data.raster_h = edt_raster_h.ValueDim;
			data.raster_t = edt_raster_t.ValueDim;
			// A checkbox left in the indeterminate (null) state is written back as false, as is
			// the next one.
			data.fluchtend = chk_fluchtend.IsChecked.GetValueOrDefault();
			data.glattrohr = chk_glattrohr.IsChecked.GetValueOrDefault();
			data.fin_form = edt_fin_form.Text;
			data.fin_form_short = edt_fin_form_short.Text;
		}

		public void set_data(to_lamelle data)
		{
			edt_raster_h.ValueDim = data.raster_h;
			edt_raster_t.ValueDim = data.raster_t;
			chk_fluchtend.IsChecked = data.fluchtend;
			chk_glattrohr.IsChecked = data.glattrohr;
			edt_fin_form.Text = data.fin_form;
			edt_fin_form_short.Text = data.fin_form_short;
		}
	}
}
