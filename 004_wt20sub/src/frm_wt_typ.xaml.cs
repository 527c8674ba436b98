/*
 * Edits the basic type data of a heat exchanger geometry: part count, length, rows, circuits, fin
 * pitch, tube, lamella, fin material and tube count in height. The constructor fills the
 * fin-material and tube lists, and picking a tube rebuilds the lamella list. set_data pushes a
 * to_geo_wt5 into the controls and get_data writes them back, converting between tube count and HB
 * through raster_h.
 */
using ns_clarion;
using ns_mat_classes;
using ns_tools;
using ns_wpf_ex;
using System.Windows;
using System.Windows.Controls;

namespace ns_wt20 {
	/// <summary>
	/// Interaction logic for frm_wt_typ.xaml
	/// </summary>
	public partial class frm_wt_typ : WindowEx, ti_transfer_data<to_geo_wt5> {
		/// <summary>
		/// Keeps cmb_rohr_SelectionChanged idle while the constructor fills the lists.
		/// </summary>
		bool started = false;
		public frm_wt_typ() {
			InitializeComponent();

			foreach (var mat in ts_wt_main.l_material) {
				if (mat.use_fin) {
					cmb_lam_mat.Items.Add(
					new ComboBoxItem() {
						Content = mat.name,
						Tag = mat,
					});
				}
			}
			foreach (var rr in ts_wt_main.l_kernrohr) {
				// Unlike the lamella list, this list never offers experimental tubes.
				if (!rr.experimental) {
					cmb_rohr.Items.Add(
						new ComboBoxItem() {
							Content = rr.name,
							Tag = rr,
						});
				}
			}
			started = true;
		}

		void add_lam_entry(to_lamelle lam) {
			string s = lam.fluchtend ? "fl." : "vers.";
			cmb_lamelle.Items.Add(
				new ComboBoxItem() {
					Content = cmb_lamelle.ComboBoxItem_Content(lam.name + ", " + s, lam.name + ", " + s),
					Tag = lam,
				});
		}
		void cmb_rohr_SelectionChanged(object sender, SelectionChangedEventArgs e) {
			if (started) {
				cmb_lamelle.Items.Clear();
				var rr = (cmb_rohr.SelectedItem as ComboBoxItem).Tag as to_kernrohr;
				if (rr != null) {
					foreach (var lam in ts_wt_main.l_lamelle) {
						if (ts_wt_main.sachbearbeiter.allow_experimental && ts_wt_main.settings.show_experimental || !lam.experimental) {
							if (lam.rohr_key == rr.rohr_key) {
								add_lam_entry(lam);
							}
						}

					}
				}
				cmb_lamelle.SelectedIndex = 0;
			}
		}

		public void get_data(ref to_geo_wt5 data) {
			data.teile = ts_tools.round_i(edt_teile.ValueScaled);
			data.LB = edt_lb.ValueDim;
			data.RR = ts_tools.round_i(edt_rr.ValueScaled);
			data.Kreise = ts_tools.round_i(edt_kreise.ValueScaled);
			data.lam_teil = edt_lam_abst.ValueDim;
			data.rohr_obj = (cmb_rohr.SelectedItem as ComboBoxItem).Tag as to_kernrohr;
			// Keeps the previous lamella when none is selected, for example after a tube with no
			// matching lamellae left the list empty.
			data.lamelle_obj = (cmb_lamelle.SelectedItem as ComboBoxItem)?.Tag as to_lamelle ?? data.lamelle_obj;
			data.lam_mat = (cmb_lam_mat.SelectedItem as ComboBoxItem).Tag as to_material;
			// HB is the tube count times the vertical raster already on data; for example, 33
			// tubes at 25 mm give 825 mm.
			data.HB = edt_rohre_h.ValueScaled * data.raster_h;
		}

		public void set_data(to_geo_wt5 data) {
			edt_teile.ValueScaled = data.teile;
			edt_lb.ValueDim = data.LB;
			edt_rr.ValueScaled = data.RR;
			edt_kreise.ValueScaled = data.Kreise;
			edt_lam_abst.ValueDim = data.lam_teil;
			// Items are matched by comparing their Tag with data's objects using ==.
			cmb_rohr.SelectedItem = cmb_rohr.Items.get_first(x => (x as ComboBoxItem).Tag as to_kernrohr == data.rohr_obj);
			cmb_lamelle.SelectedItem = cmb_lamelle.Items.get_first(x => (x as ComboBoxItem).Tag as to_lamelle == data.lamelle_obj);
			cmb_lam_mat.SelectedItem = cmb_lam_mat.Items.get_first(x => (x as ComboBoxItem).Tag as to_material == data.lam_mat); ;
			// This inverts the HB rule; the added 0.0001 keeps a quotient such as 32.99999 from
			// truncating to 32.
			edt_rohre_h.ValueScaled = ts_tools.trunc_i((data.HB / data.raster_h).dim2r() + 0.0001);
		}
	}
}
