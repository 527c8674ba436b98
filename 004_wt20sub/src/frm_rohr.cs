/*
 * Dialog that edits a to_kernrohr tube record: the constructor lists only use_tube materials in
 * the combo, each carrying its to_material in Tag, set_data selects by mat_key and fills the
 * fields, and get_data reads them back.
 */
using ns_clarion;
using ns_mat_classes;
using ns_tools;
using ns_wpf_ex;
using System.Windows;
using System.Windows.Controls;

namespace ns_wt20
{
	public partial class frm_rohr : WindowEx, ti_transfer_data<to_kernrohr>
	{

		public frm_rohr()
		{
			InitializeComponent();
			cmb_mat.Items.Clear();
			foreach (to_material item in ts_wt_main.l_material)
			{
				if (item.use_tube)
				{
					cmb_mat.Items.Add(new ComboBoxItem
					{
						Content = item.name,
						Tag = item
					});
				}
			}
		}

		public void get_data(ref to_kernrohr data)
		{
			to_kernrohr tO = data;
			to_material mat = (cmb_mat.SelectedItem as ComboBoxItem)?.Tag as to_material;
			// With no selection, ts_wt_main.mat_Cu is used; a null key then becomes an empty
			// string.
			if (mat == null)
			{
				mat = ts_wt_main.mat_Cu;
			}
			string key = mat?.key;
			if (key == null)
			{
				key = "";
			}
			tO.mat_key = key;
			data.wandst_org = edt_wandst_org.ValueDim;
			// One input field sets both adia_t_org and adia_h_org to the same value.
			data.adia_t_org = (data.adia_h_org = edt_adia_org.ValueDim);
			data.aufweitung = edt_aufweitung.ValueDim;
			data.verzug = edt_verzug.ValueScaled;
		}

		public void set_data(to_kernrohr data)
		{
			foreach (object item in cmb_mat.Items)
			{
				// If no entry matches mat_key, the previous selection stays.
				if (item is ComboBoxItem comboBoxItem && comboBoxItem.Tag is to_material to_material && to_material.key == data.mat_key)
				{
					cmb_mat.SelectedItem = item;
					break;
				}
			}
			edt_wandst_org.ValueDim = data.wandst_org;
			edt_adia_org.ValueDim = data.adia_t_org;
			edt_aufweitung.ValueDim = data.aufweitung;
			edt_verzug.ValueScaled = data.verzug;
		}
	}
}
