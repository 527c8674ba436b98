/*
 * Calculates the air-side pressure drop of a finned heat exchanger from a set of default
 * dimensions and operating values, and shows the result through data binding. The constructor
 * builds the tube list, creates the geometry and operating-point objects, and seeds them through
 * the to_luft_dp_data wrapper. It then syncs the combo boxes with set_data and get_data, and wires
 * every numeric and combo control to any_ValueChanged. any_ValueChanged reruns the whole
 * calculation on each change and rebinds the window. Choosing a tube rebuilds the lamella list,
 * and closing either drop-down on the custom entry opens an editor whose result becomes the stored
 * custom default.
 */
using ns_clarion;
using ns_mat_classes;
using ns_tools;
using ns_wpf_ex;
using System;
using System.Windows;
using System.Windows.Controls;

namespace ns_wt20 {
	/// <summary>
	/// Interaction logic for luft_dp.xaml
	/// </summary>
	public partial class frm_luft_dp : WindowEx, ti_transfer_data<to_geo_wt5> {
		#region locals
		const string s_fluchtend = "fl.";
		const string s_versetzt = "vers.";
		/// <summary>
		/// get_data uses these whenever the selected combo item carries no Tag; they are replaced
		/// when the custom editor is confirmed.
		/// </summary>
		to_kernrohr custom_rohr = ts_wt_main.default_custom_rohr;
		to_lamelle custom_lamelle = ts_wt_main.default_custom_lamelle;
		/// <summary>
		/// Static, so all open instances of this window share one geometry, operating point and
		/// wrapper; each constructor replaces them.
		/// </summary>
		static to_geo_wt5 geo;
		static to_betrp_wt5 betrp;
		static to_luft_dp_data luft_dp_data;
		bool started = false, changing = false;
		/// <summary>
		/// Binding source: every property except strukturaufschlag and luft_widerstand reads from
		/// geo or betrp, and writes to them where it has a setter, so edits made through bindings
		/// land directly in the objects the calculation reads.
		/// </summary>
		class to_luft_dp_data {
			public to_geo_wt5 geo;
			public to_betrp_wt5 betrp;
			public Dim strukturaufschlag { get; set; }
			public Dim rohr_adia { get => geo.rohr_adia; }
			public Dim lam_staerke {
				get => geo.lam_staerke;
				set => geo.lam_staerke = value;
			}
			public Dim lam_teil {
				get => geo.lam_teil;
				set => geo.lam_teil = value;
			}
			public int RR {
				get => geo.RR;
				set => geo.RR = value;
			}
			public Dim HB {
				get => geo.HB;
				set => geo.HB = value;
			}
			public Dim LB {
				get => geo.LB;
				set => geo.LB = value;
			}
			public Dim luft_volstrom {
				get => betrp.luft_volstrom;
				set => betrp.luft_volstrom = value;
			}
			public Dim luft_temp_ein {
				get => betrp.luft_temp_ein;
				set => betrp.luft_temp_ein = value;
			}
			public double luft_relfeu_ein {
				get => betrp.luft_relfeu_ein;
				set => betrp.luft_relfeu_ein = value;
			}
			public Dim kondensat {
				get => betrp.kondensat;
				set => betrp.kondensat = value;
			}
			public string wt_typ => geo.wt_typ_string();
			/// <summary>
			/// Zero when no lamella object is set.
			/// </summary>
			public double luft_C_xi => geo.lamelle_obj?.C_xi ?? 0;
			public Dim luft_widerstand { get; set; }
		}
		#endregion

		public frm_luft_dp() {
			InitializeComponent();
			foreach (to_kernrohr rr in ts_wt_main.l_kernrohr) {
				// && binds tighter than ||, so a tube is listed if it is not experimental, or if
				// the user is allowed to see experimental entries and has chosen to show them.
				if (ts_wt_main.sachbearbeiter.allow_experimental && ts_wt_main.settings.show_experimental || !rr.experimental) {
					add_rohr_entry(rr);
				}
			}
			geo = ts_tools.create_object<to_geo_wt5>();
			geo.lam_staerke_fixed = true; geo.Kreise_fixed = true; geo.lam_teil_fixed = true; geo.RR_fixed = true;
			betrp = ts_tools.create_object<to_betrp_wt5>();
			betrp.luft_druck = 1003 * Dim.mbar;
			betrp.luft_dichte_fixed = false;
			// The initializer's setters write through to geo and betrp, so these defaults end up
			// in those objects.
			luft_dp_data = new to_luft_dp_data {
				geo = geo,
				betrp = betrp,
				lam_staerke = 0.12 * Dim.mm,
				lam_teil = 2.5 * Dim.mm,
				RR = 4,
				HB = 825 * Dim.mm, LB = 1060 * Dim.mm,
				luft_volstrom = 5091 * Dim.m3 / Dim.hour,
				luft_temp_ein = Dim_tools.celsius(20.20),
				luft_relfeu_ein = 0.4683,
				kondensat = 15.9 * Dim.l / Dim.hour,
			};
			// set_data selects the combo entries that match geo's tube and lamella, then get_data
			// copies the chosen objects and their dimensions back into geo.
			set_data(geo);
			get_data(ref geo);
			// Handlers are attached only after the initial sync, and the calculation is then run
			// once explicitly with no sender.
			ts_wpf_tools.step_controls(this, (c) => { // makes all controls react on ValueChanged
				switch (c) {
				case DimUpDown d:
					d.ValueChanged += any_ValueChanged;
					break;
				case IntUpDownEx d:
					d.ValueChanged += any_ValueChanged;
					break;
				case ComboBox cb:
					cb.SelectionChanged += any_SelectionChanged;
					break;
				}
			});
			started = true;
			any_ValueChanged(null, null);
		}
		#region methods
		void any_SelectionChanged(object sender, SelectionChangedEventArgs e) {
			any_ValueChanged(sender, null);
		}
		public void any_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e) {
			// Guards against re-entry, because replacing the DataContext can make bound controls
			// raise ValueChanged again and recurse; finally clears the flag even when the
			// calculation throws.
			if (!changing) {
				changing = true;
				try {
					// Nothing is calculated until the constructor has finished setting up geo.
					if (started) {
						luft_dp_data.strukturaufschlag = geo.lamelle_obj.strukturaufschlag;
						to_tw_dim1.WT_Daten wt1 = new to_tw_dim1.WT_Daten();
						to_tw_dim1.Randbedingungen rb = new to_tw_dim1.Randbedingungen();
						// Copies geometry and operating values into the wt1 and rb structures used
						// by the to_tw_dim1 routines; wt1 is then completed by
						// Berechne_WT_Geometriedaten before the pressure-drop call reads it.
						sub_wt5.extract_tw_dim(geo, betrp, ref wt1, ref rb, geo.RR, geo.lam_teil, geo.Kreise, null);
						wt1 = to_tw_dim1.Berechne_WT_Geometriedaten(wt1);
						// kondensat is a volume flow, and multiplying it by this water density
						// gives the mass flow passed to dp_luft_feucht. For example, the default
						// 15.9 l/h at roughly 1 kg/l is about 15.9 kg/h.
						Dim rho_l = ts_wt_main.med_wasser.f_dichte_fl(rb.theta_Bezug, (Dim)0.0);
						Dim h = to_tw_dim1.dp_luft_feucht(wt1, rb, rb.V_dot_L, rb.theta_LE, rb.phi_LE, luft_dp_data.kondensat * rho_l);
						luft_dp_data.luft_widerstand = h;
						// Creating a new wrapper each time changes the DataContext, so all
						// bindings re-read their values, including luft_widerstand.
						DataContext = new to_bindable_data<to_luft_dp_data>(luft_dp_data);
					}
				} finally {
					changing = false;
				}
			}
		}
		/// <summary>
		/// Ignores the incoming object: it stores the selected tube in the static geo, points data
		/// at geo, and then fills in tube and lamella dimensions, using 0 mm where no object is
		/// present.
		/// </summary>
		public void get_data(ref to_geo_wt5 data) {
			// No selection, or an item without a Tag (the custom entry), maps to custom_rohr.
			geo.rohr_obj = (cmb_rohr.SelectedValue as ComboBoxItem)?.Tag as to_kernrohr ?? custom_rohr;
			data = geo;
			var rr = geo.rohr_obj;
			data.rohr_obj = rr;
			data.rohr_adia_org = rr?.adia_h_org ?? 0 * Dim.mm;
			data.rohr_wandst_org = rr?.wandst_org ?? 0 * Dim.mm;
			data.rohr_aufw = rr?.aufweitung ?? 0 * Dim.mm;
			to_lamelle lam = (cmb_lamelle.SelectedValue as ComboBoxItem)?.Tag as to_lamelle ?? custom_lamelle;
			data.fluchtend = lam?.fluchtend ?? custom_lamelle.fluchtend;
			data.lamelle_obj = lam;
			data.raster_h = lam?.raster_h ?? 0 * Dim.mm;
			data.raster_t = lam?.raster_t ?? 0 * Dim.mm;
		}
		/// <summary>
		/// Only the combo selections, the density button and the lamella pitch are pushed to
		/// controls; other values reach the screen through the DataContext set in any_ValueChanged.
		/// </summary>
		public void set_data(to_geo_wt5 data) {
			btn_luft_bez.Content = Dim_tools.xformat_dim(betrp.luft_dichte, Dim.kg / Dim.m3, "kg/m3", "0.##");
			// Does nothing before the constructor sets started; after that it re-reads the current
			// combo selections into geo.
			cmb_lamelle_SelectionChanged(null, null);
			string key = data.lamelle_obj?.key ?? "";
			bool found = false;
			var rohr_key = data.rohr_obj?.key ?? "";
			// Matches tubes by key. If no listed tube has the key, the item without a Tag is
			// relabelled with the custom tube's material and dimensions and selected instead.
			foreach (var o in cmb_rohr.Items) {

				if (!(o is ComboBoxItem item)) continue;
				to_kernrohr rohr = item.Tag as to_kernrohr;
				if (rohr?.key == rohr_key) {
					cmb_rohr.SelectedItem = o; found = true;
					break;
				}
			}
			if (!found) {
				foreach (var o in cmb_rohr.Items) {
					var item = o as ComboBoxItem;
					var tag = item?.Tag;
					if (tag is null) {
						to_kernrohr r = custom_rohr;
						to_material mat_rohr = ts_wt_main.get_mat(r.mat_key, ts_wt_main.mat_Cu);
						item.Content = cmb_rohr.ComboBoxItem_Content("* Sonderform", "* " + mat_rohr.short_name + " " + Dim_tools.format_mm(r.adia_display, "0.##") + "x" + Dim_tools.format_mm(r.wandst_org, "0.##"));
						cmb_rohr.SelectedItem = o;
						break;
					}
				}
			}
			found = false;
			// Lamellae are matched the same way, against the list cmb_rohr_SelectionChanged built
			// for the current tube; the fallback is the untagged item appended there.
			foreach (var o in cmb_lamelle.Items) {
				if (!(o is ComboBoxItem item)) continue;
				to_lamelle lamelle = item.Tag as to_lamelle;
				if (lamelle?.key == key) {
					cmb_lamelle.SelectedItem = o; found = true;
					break;
				}
			}
			if (!found) {
				foreach (var o in cmb_lamelle.Items) {
					var item = o as ComboBoxItem;
					var tag = item?.Tag;
					if (tag is null) {
						to_lamelle lam = custom_lamelle;
						var s = lam.fluchtend ? s_fluchtend : s_versetzt;
						item.Content = cmb_lamelle.ComboBoxItem_Content("* Sonderform", "* " + Dim_tools.format_mm(lam.raster_h, "0") + "x" + Dim_tools.format_mm(lam.raster_t, "0") + " " + lam.fin_form + ", " + s);
						cmb_lamelle.SelectedItem = o;
						break;
					}
				}
			}
			edt_lam_teil.ValueDim = data.lam_teil;
		}
		#endregion
		#region handlers
		void cmb_rohr_SelectionChanged(object sender, SelectionChangedEventArgs e) {
			// The lamella list depends on the tube: only lamellae with the same rohr_key are
			// offered, and an untagged custom item is always appended last.
			cmb_lamelle.Items.Clear();
			var rr = (cmb_rohr.SelectedValue as ComboBoxItem)?.Tag as to_kernrohr ?? custom_rohr;
			if (rr != null) {
				foreach (var lam in ts_wt_main.l_lamelle) {
					if (ts_wt_main.sachbearbeiter.allow_experimental && ts_wt_main.settings.show_experimental || !lam.experimental) {
						if (lam.rohr_key == rr.rohr_key) {
							add_lam_entry(lam);
						}
					}
				}
			}
			cmb_lamelle.Items.Add(
				new ComboBoxItem() {
					Content = cmb_lamelle.ComboBoxItem_Content("* Sonderform", "??"),
				});
			// Index 0 is the first matching lamella, or the custom item when none match.
			cmb_lamelle.SelectedIndex = 0;
		}
		void cmb_rohr_DropDownClosed(object sender, EventArgs e) {
			// Only the custom tube (null object or empty key) opens the editor. It edits a copy,
			// so cancelling leaves custom_rohr untouched; on OK the result becomes the shared
			// default and is written to the program ini under rohr_custom.
			var data = geo.rohr_obj;
			if (data == null || data.key == "") {
				data = ts_tools.create_object<to_kernrohr>();
				data.copy_from(custom_rohr);
				if (ts_wpf_tools.edit<frm_rohr, to_kernrohr>(null, ref data) == ModalResult.OK) {
					ts_wt_main.default_custom_rohr = data;
					custom_rohr = data;
					geo.rohr_obj = data;
					modify_program_ini(null, "rohr_custom", ts_wt_main.default_custom_rohr.as_dict());
				}
			}
		}
		void cmb_lamelle_SelectionChanged(object sender, SelectionChangedEventArgs e) { //Lamellenform
			if (started) {
				get_data(ref geo);
			}
		}
		void cmb_lamelle_DropDownClosed(object sender, EventArgs e) {
			var data = geo.lamelle_obj;
			if (data == null || data.key == "") {
				data = ts_tools.create_object<to_lamelle>();
				data.copy_from(custom_lamelle);
				// The title names the current tube's diameter and key, using 0 mm when no tube is
				// set.
				string subject = "Lamellen, " + Dim_tools.format_mm(geo.rohr_obj?.adia_display ?? 0 * Dim.mm, "0.##") + Dim_tools.attach_dim("mm") + " Ø (" + geo.rohr_obj?.rohr_key + ")";
				if (ts_wpf_tools.edit<frm_lamelle, to_lamelle>(null, ref data, (frm) => frm.Title = subject) == ModalResult.OK) {
					ts_wt_main.default_custom_lamelle = data;
					custom_lamelle = data;
					geo.lamelle_obj = data;
					// As for the tube, the confirmed lamella becomes the shared default and is
					// stored under lam_custom.
					modify_program_ini(null, "lam_custom", ts_wt_main.default_custom_lamelle.as_dict());
				}
			}
		}
		/// <summary>
		/// Tag holds the object itself, which get_data reads back from the selected item.
		/// </summary>
		void add_rohr_entry(to_kernrohr rr) {
			cmb_rohr.Items.Add(
					new ComboBoxItem() {
						Content = cmb_rohr.ComboBoxItem_Content(rr.name, rr.name),
						Tag = rr,
					});
		}

		void add_lam_entry(to_lamelle lam) {
			string s = lam.fluchtend ? s_fluchtend : s_versetzt;
			cmb_lamelle.Items.Add(
					 new ComboBoxItem() {
						 Content = cmb_lamelle.ComboBoxItem_Content(lam.name + ", " + s, lam.name + ", " + s),
						 Tag = lam,
					 });
		}

		void luft_bez_Clicked(object sender, RoutedEventArgs e) {
			// betrp is passed by ref, so the dialog may replace it; set_data then refreshes the
			// density shown on the button.
			if (ts_wpf_tools.edit<frm_refvals_wt5, to_betrp_wt5>(null, ref betrp) == ModalResult.OK) {
				set_data(geo);
			}
		}
		#endregion
	}
}
