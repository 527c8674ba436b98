/*
 * Event handlers and helpers for a heat-exchanger position editor, a WPF UserControl. It works on
 * the shared fields wt5_data, its geo, and the selected operating point betrp, along with the
 * flags started, changing and changing1. Most handlers write user input into geo or betrp and then
 * call set_data(wt5_data) to refresh every control. Dirty tracking compares a JSON serialization
 * of wt5_data with a snapshot taken by reset_dirty. startup must run once data is loaded: it picks
 * the first operating point, runs the derivation handlers, takes the clean snapshot and only then
 * fills the controls.
 */
using ns_mat_classes;
using ns_wpf_ex;
using ns_tools;
using fastJSON;
using ns_wt20;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Xceed.Wpf.Toolkit.Primitives;
using static ns_wpf_ex.ts_wpf_tools;
using System.Collections.Generic;
using System.Linq;

namespace ns_wt20
	{
///////////////////////////////////////////////////////////////////////////////
	public partial class sub_wt5 : UserControl,
		ti_transfer_data<to_wt5_data>, ti_transfer_data<to_geo_wt5>, ti_transfer_data<to_betrp_wt5>,
		ti_subcontrol, ti_radio_scope, ti_position, ti_update
		{
		#region Events-GUI //////////////////////////////////////////////////////
		/// <summary>
		/// Reads the global string "wrg-std 1" as JSON and offers its top-level entries in a
		/// selection dialog. The button the user presses decides whether the stored supply-air or
		/// exhaust-air state is the air inlet. Any exception is shown in a message box rather than
		/// propagated.
		/// </summary>
		void btn_betrp_load_Click(object sender, RoutedEventArgs e)
			{
			if (betrp != null)
				{
				try
					{
					var json = ts_wt_main.get_global_string("wrg-std 1", "");
					var d = JSON.Parse(json);
					if (d is Dictionary<string, object> dict)
						{
						if (!dict.IsNullOrEmpty())
							{
							// Each entry's Value is expected to be a nested dictionary with keys
							// such as "ZTLE.temp". The dialog columns index into it by those keys.
							var l_items = dict.Select(ee => new to_key_value<string, object>() { Key = ee.Key, Value = ee.Value });
							to_key_value<string, object> selected;
							var json_result = frm_select.select(l_items, out selected, frm =>
								{
								frm.add_column("Name", "Key");
								frm.add_column("Eintritt Zuluft [°C]", "Value[ZTLE.temp]");
								frm.add_column("Eintritt Abluft [°C]", "Value[ATLE.temp]");
								// The default buttons are replaced by three whose ModalResult
								// encodes the choice: OK means Zuluft, Cancel means Abluft and
								// Abort means leave.
								frm.pnl_btn.Children.Clear();
								frm.pnl_btn.Children.Add(new ButtonEx() { Content = "Zuluft", ModalResult = ModalResult.OK });
								frm.pnl_btn.Children.Add(new ButtonEx() { Content = "Abluft", ModalResult = ModalResult.Cancel });
								frm.pnl_btn.Children.Add(new ButtonEx() { Content = "Abbruch", ModalResult = ModalResult.Abort });
								frm.preselect_index = 0;
								});
							// If nothing is selected or the value is not a dictionary, betrp is
							// left untouched.
							Dictionary<string, object> d_item = selected?.Value as Dictionary<string, object>;
							if (d_item != null)
								{
								string it1, it2;
								// it1 is the key prefix of the stream used as air inlet and it2
								// the opposite stream. Any other result, such as Abort, returns
								// before anything is written.
								if (json_result == ModalResult.OK) // Zuluft
									{
									it1 = "ZTLE.";
									it2 = "ATLE.";
									}
								else if (json_result == ModalResult.Cancel) // Abluft
									{
									it1 = "ATLE.";
									it2 = "ZTLE.";
									}
								else
									return;
								// The starting values 20 °C and 0 are passed by ref to the try_get
								// helpers, which may overwrite them from the dictionary.
								Dim temp1 = Dim_tools.celsius(20);
								Dim absfeu1 = (Dim) 0;
								ts_tools.try_get_dict_celsius(d_item, it1 + "temp", ref temp1);
								// Absolute humidity is read with a g/kg unit factor.
								ts_tools.try_get_dict(d_item, it1 + "absfeu", ref absfeu1, Dim.g / Dim.kg);
								Dim temp2 = Dim_tools.celsius(20);
								ts_tools.try_get_dict_celsius(d_item, it2 + "temp", ref temp2);
								// KVS_WK is used as a temperature ratio and waermekapaz_verh as a
								// capacity ratio. Example: temp1=20, temp2=0, ratio 0.5, capacity
								// ratio 1 gives temp1_aus=10, help=1/1.5≈0.667, temp1_ein=20−15=5
								// and temp2_aus=0+15=15.
								double wrgsbvl = geo.KVS_WK;
								double wrgaufl = geo.waermekapaz_verh;
								Dim temp_diff = temp1 - temp2;
								Dim temp1_aus = temp1 - wrgsbvl * temp_diff;
								double help = wrgsbvl * (wrgaufl + 1) / (wrgsbvl * wrgaufl + 1);
								Dim temp1_ein = temp1 - (temp1 - temp1_aus) / help;
								Dim temp2_aus = temp2 + (temp1 - temp1_aus) / help;
								// select_FLE is forced to 1 and the radio group is set to match,
								// so the UI shows the input mode the loaded values fit.
								betrp.luft_temp_ein = temp1;
								betrp.luft_absfeu_ein = Dim_tools.dim2r(absfeu1);
								betrp.select_FLE = 1;
								set_radio(this, s_FLE, (double) betrp.select_FLE);
								field_changed("betrp.luft_absfeu_ein");
								// Only with geo.KVS are the outlet and medium temperatures set. In
								// the example above, med_temp_aus = 15 + 1·(5−15) = 5. The medium
								// flow is then rederived from the air flow.
								if ((geo).KVS)
									{
									betrp.luft_temp_aus = temp1_aus;
									betrp.med_temp_ein = temp2_aus;
									betrp.med_temp_aus = temp2_aus + wrgaufl * (temp1_ein - temp2_aus);
									medstrom_from_luftstrom();
									}
								// This pushes the changed operating point into the controls
								// through the to_betrp_wt5 transfer interface.
								set_data(betrp);
								}
							}
						}
					}
				catch (Exception ex)
					{
					ts_ui_tools.exception_box(ex);
					}
				}
			}
		/// <summary>
		/// Sizes the medium so that its heat-capacity flow equals that of the dry air: mass flow =
		/// air mass flow × cp_air / cp_medium. Example: 2 kg/s air with cp 1.0 against a medium
		/// with cp 4.0 gives 0.5 kg/s. Volume flow follows from the medium density at inlet
		/// temperature and concentration. betrp and betrp.med must be set.
		/// </summary>
		public void medstrom_from_luftstrom()
			{
			Dim luft_wkap = ts_mat_functions.f_luft_wkap.Invoke(betrp.luft_temp_ein, betrp.luft_druck, (Dim)betrp.luft_relfeu_ein);
			Dim must_wkap = betrp.med.f_wkap_fl.Invoke(betrp.med_temp_ein, (Dim) betrp.med_konz);
			betrp.med_masstrom = betrp.luft_masstrom_trocken * (luft_wkap / must_wkap);
			betrp.med_volstrom = betrp.med_masstrom / betrp.med.f_dichte_fl.Invoke(betrp.med_temp_ein, (Dim)betrp.med_konz);
			}
		/// <summary>
		/// Rebuilds the extra-price rows from scratch. Clearing first keeps repeated calls from
		/// duplicating rows.
		/// </summary>
		public void update_extra_prices()
			{
			grd_extra_prices.Children.Clear();
			if (geo?.prices?.l_extra_prices == null)
				return;
			int row = 0;
			foreach (var extra in geo.prices.l_extra_prices)
				{
				// Only Geo-usage extras with a currency-dimensioned value get a row, and row
				// counts only those rows.
				if (extra.usage == tq_extra_usage.Geo &&  extra.value.dim_eq(Dim.currency))
					{
					AddRow_Auto(grd_extra_prices);
					DockPanel pnl1 = new DockPanel();
					grd_extra_prices.Children.Add(pnl1);
					Grid.SetRow(pnl1, row);
					Grid.SetColumn(pnl1, 0);

					LabelEx lbl1 = new LabelEx() { Content = extra.title };
					lbl1.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
					pnl1.Children.Add(lbl1);

					// The checkbox writes straight back to extra.active. The lambda captures the
					// per-iteration extra, so each box updates its own entry.
					CheckBoxEx chk = new CheckBoxEx(){IsChecked=extra.active };
					chk.HorizontalAlignment = System.Windows.HorizontalAlignment.Right;
					pnl1.Children.Add(chk);
					chk.CheckedChanged += (object s, RoutedEventArgs e) =>
						{
						extra.active = chk.IsChecked.GetValueOrDefault();
						};

					// The value is read-only and skipped by Tab; only the active flag is editable
					// here.
					DimUpDown udn1 = new DimUpDown();
					grd_extra_prices.Children.Add(udn1);
					((InputBase)udn1).IsReadOnly = true;
					((InputBase)udn1).IsTabStop = false;
					udn1.FormatString = Dim_tools.currency_format;
					udn1.Dimension = "currency";
					udn1.ValueDim = extra.value;
					Grid.SetRow(udn1, row);
					Grid.SetColumn(udn1, 2);

					DimensionLabel lbl2 = new DimensionLabel();
					grd_extra_prices.Children.Add(lbl2);
					Grid.SetRow(lbl2, row);
					Grid.SetColumn(lbl2, 4);

					// Both labels point at the value editor.
					lbl1.Target = udn1;
					lbl2.Target = udn1;

					++row;
					}
				}

			ts_wpf_tools.set_frm_props(grd_extra_prices);
			}
		void rb_KA_Click(object sender, RoutedEventArgs e)
			{
			med_ValueChanged(sender, null);
			}
		/// <summary>
		/// Copies the three radio-group selections into betrp as integers.
		/// </summary>
		void rbt_Click(object sender, RoutedEventArgs e)
			{
			ts_tools.nop();
			if (betrp != null)
				{
				betrp.select_KA = (int) get_radio(this, s_KA);
				betrp.select_FLE = (int) get_radio(this, s_FLE);
				betrp.select_luftstrom = (int) get_radio(this, s_luftstrom);
				if (betrp.select_KA < 0 || betrp.select_FLE < 0 || betrp.select_luftstrom < 0)
					{
					ts_tools.nop();
					}
				}
			}
		/// <summary>
		/// Ignored before started. Each item's Tag holds the collector/fitting pair built by
		/// update_cmb_sam_dia, and clearing the selection sets both to null.
		/// </summary>
		void cmb_sam_dia_SelectionChanged(object sender, SelectionChangedEventArgs e)
			{
			if (started)
				{
				var tmp = (to_fitting_sammler) ((ComboBoxItem) cmb_sam_dia.SelectedValue)?.Tag;
				geo.sam_obj = tmp?.sammler;
				geo.fit_obj = tmp?.fitting;
				set_data(wt5_data);
				}
			}
		/// <summary>
		/// changing1 suppresses this while the combo box is changed programmatically. The item Tag
		/// carries the operating point object itself, so no copy is made.
		/// </summary>
		void cmb_betrp_SelectionChanged(object sender, SelectionChangedEventArgs e)
			{
			if (!changing1)
				{
				var item = cmb_betrp.SelectedItem as ComboBoxItem;
				if (item != null)
					betrp = (to_betrp_wt5)item.Tag;
				else
					betrp = null;
				set_data(wt5_data);
				}
			}
		/// <summary>
		/// Order matters: the derivation handlers run before reset_dirty, so their results count as
		/// the clean state, and the snapshot is taken before the controls are filled. With an empty
		/// list, betrp keeps its previous value.
		/// </summary>
		public void startup()
			{
			if (!wt5_data.l_betrp.IsNullOrEmpty())
				betrp = wt5_data.l_betrp[0];
			luft_ValueChanged(null, null);
			med_ValueChanged(null, null);
			any_ValueChanged(null, null);
			reset_dirty();
			set_data(wt5_data);
			update_extra_prices();
			chk_segments_fixed.IsChecked = false;
			edt_segments.ValueScaled = 10;
			}
		#endregion Events-GUI ////////////////////////////////////////////////////
		#region ti_position
		public Control self => this;
		public void set_activity_state(tq_activity_state state)
			{
			ts_wt_main.set_std_activity_state(this,  state);
			}
		/// <summary>
		/// Serializes wt5_data through its dictionary form. dirty repeats this on every read and
		/// compares it against backup_json, so any difference in the output marks the position as
		/// changed.
		/// </summary>
		string as_json()
			{
			var dict = wt5_data.as_dict();
			var json = JSON.ToJSON(dict);
			return json;
			}
		public void reset_dirty() { backup_json = as_json(); }
		public bool dirty => (as_json() != backup_json);
		#endregion ti_position
		#region update_cmb_sam_dia
		/// <summary>
		/// Rebuilds the collector list and then restores the selection by position, not by item.
		/// velo is shown only when betrp exists and either rerating is on or select_KA is 0.
		/// </summary>
		void update_cmb_sam_dia(to_wt5_data data)
			{
			int index_backup = cmb_sam_dia.SelectedIndex;
			bool show_velo = betrp != null && (betrp.nachrechnung || betrp.select_KA == 0);
			cmb_sam_dia.Items.Clear();
			// Without a connection type, one entry is added per collector. Its text is the medium
			// velocity, e.g. 0.002 m³/s through 0.001 m² shows "2 m/s".
			if (geo.ansch_typ == "" || geo.ansch_typ == ansch_RE)/* ohne Anschluss*/
				{
				pnl_ansch_typ.ToolTip = null;
				foreach (var sam in ts_wt_main.l_sammler)
					{
					string tmp = (show_velo) ? Dim_tools.xformat_dim(betrp.med_volstrom / sam.area_inner, "m/s", "0.##") : "";
					cmb_sam_dia.Items.Add(new ComboBoxItem() { Content = tmp, Tag = new to_fitting_sammler() { fitting = null, sammler = sam } });
					}
				}
			else
				{
				// The tooltip lists every fitting of the chosen kind. The entries, however, are
				// only collector/fitting pairs whose insert diameter is within 1 mm of the
				// collector diameter.
				string tmp = "Verfügbare Anschlüsse:";
				foreach (var fit in ts_wt_main.l_fitting)
					{
					if (fit.kind_key == geo.ansch_typ)
						tmp += "\r\n" + fit.name;
					}
				pnl_ansch_typ.ToolTip = tmp;
				foreach (var sam in ts_wt_main.l_sammler)
					{
					foreach (var fit in ts_wt_main.l_fitting)
						{
						if (fit.kind_key == geo.ansch_typ && (fit.diameter_insert - sam.diameter).abs() < 1 * Dim.mm)
							{
							tmp = fit.name + (show_velo ? ", " + Dim_tools.xformat_dim(betrp.med_volstrom / sam.area_inner, "m/s", "0.##") : "");
							cmb_sam_dia.Items.Add(new ComboBoxItem() { Content = tmp, Tag = new to_fitting_sammler() { fitting = fit, sammler = sam } });
							}
						}
					}
				}

			cmb_sam_dia.SelectedIndex = index_backup;
			}
		#endregion update_cmb_sam_dia
		#region calc_kreise_med_geschw
		/// <summary>
		/// The circuit count is ceil(volume flow / (max velocity × one tube's area)), clamped to
		/// the option range and then to 1..RH, or 1..2·RH when not fluchtend. The outer clamp wins.
		/// Example: 0.001 m³/s, 1.5 m/s and a 10 mm bore give 8.49, which rounds to 9; with RH=4
		/// and not fluchtend this becomes 8, giving a velocity of about 1.59 m/s. This writes
		/// geo.Kreise as a side effect.
		/// </summary>
		Dim calc_kreise_med_geschw(Dim med_volstrom)
			{
			Dim area_1kreis = Math.PI / 4 * geo.rohr_idia * geo.rohr_idia;
			if (!geo.Kreise_fixed)
				{
				double anz = Dim_tools.dim2r(med_volstrom / (ts_wt_main.wt_calc_options.mm_med_geschw.max * area_1kreis));
				geo.Kreise = ts_tools.put_in_range(
					ts_tools.put_in_range(ts_tools.ceil_i(anz),
						ts_tools.round_i(Dim_tools.dim2r(ts_wt_main.wt_calc_options.mm_anz_kreise.min)),
						ts_tools.round_i(Dim_tools.dim2r(ts_wt_main.wt_calc_options.mm_anz_kreise.max))),
					1, geo.RH * (geo.fluchtend ? 1 : 2));
				}
			Dim med_geschw = med_volstrom / (geo.Kreise * area_1kreis);
			return med_geschw;
			}
		#endregion calc_kreise_med_geschw
		#region auto_lam_staerke
		/// <summary>
		/// A fixed thickness returns the stored value. Otherwise the configured delegate gets
		/// lam_teil. Without a delegate, geo.lam_teil decides: below 2.01 mm gives 0.12 mm, else
		/// 0.18 mm.
		/// </summary>
		public static Dim auto_lam_staerke(to_geo_wt5 geo, Dim lam_teil)
			{
			if (geo.lam_staerke_fixed)
				{
				return geo.lam_staerke;
				}
			else
				{
				if (ts_wt_main.wt_calc_options.f_auto_lam != null)
					return ts_wt_main.wt_calc_options.f_auto_lam.Invoke(lam_teil);
				else if (geo.lam_teil < 2.01 * Dim.mm)
					return 0.12 * Dim.mm;
				else
					return 0.18 * Dim.mm;
				}
			}
		#endregion auto_lam_staerke
		#region choose_lamelleneinteilung
		void med_changed()
			{
			any_ValueChanged(null, null);
			}
		#endregion choose_lamelleneinteilung
		#region choose_sammler
		/// <summary>
		/// Returns the first collector, in list order, whose velocity is within the limit, so the
		/// order of l_sammler decides the pick. It returns null if none fits. A fixed collector
		/// returns geo.sam_obj as is.
		/// </summary>
		to_dbt_collector choose_sammler(Dim med_volstrom)
			{
			if (geo.sam_fixed)
				{
				return geo.sam_obj;
				}
			foreach (var sam in ts_wt_main.l_sammler)
				{
				var geschw = med_volstrom / sam.area_inner;
				if (geschw <= ts_wt_main.wt_calc_options.sam_geschw_max)
					return sam;
				}
			return null;
			}
		#endregion choose_sammler
		#region lamelle_changed
		/// <summary>
		/// When editing, the dialog works on a copy. Only OK stores the result as the current and
		/// default lamella, copies its fluchtend into geo and writes it into the program ini under
		/// "rr_custom". raster_changed runs either way.
		/// </summary>
		void lamelle_changed(bool edit)
			{
			if (edit)
				{
				ns_clarion.to_lamelle tmp = custom_lamelle;
				if (ns_wpf_ex.ts_wpf_tools.edit<frm_rr, ns_clarion.to_lamelle>(null, ref tmp) == ModalResult.OK)
					{
					ts_wt_main.default_custom_lamelle = tmp;
					custom_lamelle = tmp;
					geo.fluchtend = custom_lamelle.fluchtend;
					WindowEx.modify_program_ini(null, "rr_custom", ((to_db_) ts_wt_main.default_custom_lamelle).as_dict());
					}
				}
			raster_changed();
			}
		#endregion lamelle_changed
		#region raster_changed
		/// <summary>
		/// The tooltip shows the tube's original and adjusted outer diameter and wall thickness, or
		/// "??" when no tube is set.
		/// </summary>
		void raster_changed()
			{
			if (started)
				{
				var rohr = geo.rohr_obj;
				if (rohr == null)
					cmb_lamelle.ToolTip = "??";
				else
					cmb_lamelle.ToolTip = $"Rohraußendurchmesser: {Dim_tools.xformat_mm(rohr.adia_t_org, "0.##")} => {Dim_tools.xformat_mm(rohr.adia, "0.##")}\r\nWandstärke: {Dim_tools.xformat_mm(rohr.wandst_org, "0.##")} => {Dim_tools.xformat_mm(rohr.wandst, "0.##")}";
				wt_key_changed();
				}
			}
		#endregion raster_changed
		#region wt_key_changed
		void wt_key_changed()
			{
			if (started)
				edt_wt_key.Text = geo.wt_typ_string();
			}
		#endregion wt_key_changed
		#region mnue_wt_key_Click
		/// <summary>
		/// The dialog edits wt5_data.geo by ref, so on OK it may be a new object, and the full
		/// refresh picks it up.
		/// </summary>
		private void mnue_wt_key_Click(object sender, RoutedEventArgs e)
			{
			if (ns_wpf_ex.ts_wpf_tools.edit<frm_wt_typ, to_geo_wt5>(null, ref wt5_data.geo) == ModalResult.OK)
				set_data(wt5_data);
			}
		#endregion mnue_wt_key_Click

		#region cmb_einbau_SelectionChanged
		/// <summary>
		/// The selected index is cast to tq_einbau, so the item order must match the enum order.
		/// The build-group editor is enabled only for Geräteeinbau.
		/// </summary>
		void cmb_einbau_SelectionChanged(object sender, SelectionChangedEventArgs e)
			{
			if (started)
				{
				geo.i_einbau = cmb_einbau.SelectedIndex;
				var enum_einbau = (tq_einbau) cmb_einbau.SelectedIndex;
				geo.rah_ou = enum_einbau == tq_einbau.Geräteeinbau || enum_einbau == tq_einbau.Kammergehäuse;
				bool einbaugr_active = enum_einbau == tq_einbau.Geräteeinbau;
				edt_baugr.IsEnabled = einbaugr_active;
				btn_edt_baugr.IsEnabled = einbaugr_active;
				}
			}
		#endregion cmb_einbau_SelectionChanged
		#region ... GotKeyboardFocus

		protected override void OnGotKeyboardFocus(KeyboardFocusChangedEventArgs e)
			{
			base.OnGotKeyboardFocus(e);
			}
		#endregion ... GotKeyboardFocus
		#region ... Lost Keyboard Focus
		protected override void OnLostKeyboardFocus(KeyboardFocusChangedEventArgs e)
			{
			base.OnLostKeyboardFocus(e);
			}
		#endregion ... Lost Keyboard Focus
		#region ... Radiogruppen
		void luftstrom_Click(object sender, RoutedEventArgs e)
			{
			any_ValueChanged(null, null);
			}
		void FLE_Click(object sender, RoutedEventArgs e)
			{
			any_ValueChanged(null, null);
			}
		void LA_Click(object sender, RoutedEventArgs e)
			{
			any_ValueChanged(null, null);
			}
		void KA_Click(object sender, RoutedEventArgs e)
			{
			any_ValueChanged(null, null);
			}
		/// <summary>
		/// On OK the air-side values are rederived, and a change of luft_dichte is announced after
		/// the refresh.
		/// </summary>
		void luft_bez_Clicked(object sender, RoutedEventArgs e)
			{
			if (betrp != null)
				{
				if (ns_wpf_ex.ts_wpf_tools.edit<frm_refvals_wt5, to_betrp_wt5>(null, ref betrp) ==  ModalResult.OK)
					{
					set_data(wt5_data);
					luft_ValueChanged(null,null);
					field_changed("betrp.luft_dichte");
					}
				}
			}
		#endregion ... Radiogruppen
		/// <summary>
		/// The changing flag stops re-entry: calls triggered while this runs return at once.
		/// finally clears the flag even if an exception is thrown.
		/// </summary>
		public void any_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
			{
			if (!changing)
				{
				changing = true;
				try
					{
					if (started)
						{
						}
					}
				finally
					{
					changing = false;
					}
				} // changing
			}
		void edt_RR_chk_Click(object sender, RoutedEventArgs e)
			{
			any_ValueChanged(null, null);
			}
		void cmb_sam_dia_chk_Click(object sender, RoutedEventArgs e)
			{
			any_ValueChanged(null, null);
			}
		/// <summary>
		/// autocheck_Changed runs before the recalculation, so the new fixed/auto state is in place
		/// first.
		/// </summary>
		void edt_Kreise_chk_Click(object sender, RoutedEventArgs e)
			{
			autocheck_Changed(sender, e);
			any_ValueChanged(null, null);
			}
		void edt_t_R_chk_Click(object sender, RoutedEventArgs e)
			{
			any_ValueChanged(null, null);
			}
		#region size
		/// <summary>
		/// Copies geo into a to_mass for the dialog. Total height is HB plus the top and bottom
		/// frames, e.g. 600 + 20 + 20 = 640 mm. The frame is variable except for Kanaleinbau.
		/// </summary>
		void btn_size_Click(object sender, RoutedEventArgs e)
			{
			to_mass master = new to_mass();
			master.q_einbau = geo.q_einbau;
			master.länge.berippt = geo.LB;
			master.länge.gesamt = geo.LG;
			master.höhe.berippt = geo.HB;
			master.höhe.gesamt = geo.HB + (geo.rah_o + geo.rah_u);
			master.länge.r1 = geo.rah_l;
			master.länge.r2 = geo.rah_r;
			master.höhe.r1 = geo.rah_o;
			master.höhe.r2 = geo.rah_u;
			master.bautiefe_fix = geo.bautiefe_fix;
			master.bautiefe_vorgabe = geo.bautiefe_vorgabe;
			master.rah_mat = geo.rah_mat;
			master.rah_ou = geo.rah_ou;
			master.rahmen_variabel = geo.q_einbau != tq_einbau.Kanaleinbau;
			master.rah_staerke = geo.rah_staerke;
			master.is_rah_doppelt_l = geo.is_rah_doppelt_l;
			master.is_rah_doppelt_r = geo.is_rah_doppelt_r;
			master.is_rah_doppelt_o = geo.is_rah_doppelt_o;
			master.is_rah_doppelt_u = geo.is_rah_doppelt_u;
			master.rah_doppelt_l = geo.rah_doppelt_l;
			master.rah_doppelt_r = geo.rah_doppelt_r;
			master.rah_doppelt_o = geo.rah_doppelt_o;
			master.rah_doppelt_u = geo.rah_doppelt_u;

			master.abdeckblech_count = geo.abdeckblech_count;
			master.mittenvst_fix = geo.mittenvst_fix;
			master.mittenvst_count = geo.mittenvst_count;

			master.abst_abdeck = geo.abst_abdeck;
			master.abst_sam = geo.abst_sam;

			if (ns_wpf_ex.ts_wpf_tools.edit<frm_mass1, to_mass>(null, ref master) == ModalResult.OK)
				{
				geo.abst_abdeck = master.abst_abdeck;
				geo.abst_sam = master.abst_sam;
				// The mounting type decides which size is authoritative. Kanaleinbau and
				// Bundkragen keep the finned sizes. The housing types keep the total length and
				// derive HB = 640 − (20+20) = 600. Any other value throws after the distances have
				// already been written.
				switch (geo.q_einbau)
					{
					case tq_einbau.Kanaleinbau:
					case tq_einbau.Bundkragen:
						geo.LB = master.länge.berippt;
						geo.HB = master.höhe.berippt;
						break;

					case tq_einbau.Kammergehäuse:
					case tq_einbau.Geräteeinbau:
						geo.LG = master.länge.gesamt;
						geo.HB = master.höhe.gesamt - (master.höhe.r1 + master.höhe.r2);
						break;

					default:
						throw new Exception("data.q_einbau in set_data");

					}
				geo.rah_l = master.länge.r1;
				geo.rah_r = master.länge.r2;
				geo.rah_o = master.höhe.r1;
				geo.rah_u = master.höhe.r2;
				geo.bautiefe_fix = master.bautiefe_fix;
				geo.bautiefe_vorgabe = master.bautiefe_vorgabe;
				geo.rah_mat = master.rah_mat;
				geo.rah_ou = master.rah_ou;
				geo.rah_staerke = master.rah_staerke;
				geo.is_rah_doppelt_l = master.is_rah_doppelt_l;
				geo.is_rah_doppelt_r = master.is_rah_doppelt_r;
				geo.is_rah_doppelt_o = master.is_rah_doppelt_o;
				geo.is_rah_doppelt_u = master.is_rah_doppelt_u;
				geo.rah_doppelt_l = master.rah_doppelt_l;
				geo.rah_doppelt_r = master.rah_doppelt_r;
				geo.rah_doppelt_o = master.rah_doppelt_o;
				geo.rah_doppelt_u = master.rah_doppelt_u;
				geo.abdeckblech_count = master.abdeckblech_count;
				geo.mittenvst_fix = master.mittenvst_fix;
				geo.mittenvst_count = master.mittenvst_count;
				geo.rah_ou = master.rah_ou;
				set_data(wt5_data);
				}
			}
		#endregion size
		#region rest
		/// <summary>
		/// copy_back moves the editor data into the position before the process saves it.
		/// reset_dirty then marks that state as clean.
		/// </summary>
		void btn_save_Click(object sender, RoutedEventArgs e) // save
			{
			position.copy_back();
			var vorg = position.vorgang_info.sub;
			vorg.mnue_vorgang_save(null, null);
			reset_dirty();
			vorg.fixup_trv_bmp();
			}
		private void btn_save_as_Click(object sender, RoutedEventArgs e) // save as
			{
			var name1 = this.position.name;
			if (ts_wpf_tools.prompt(ref name1, "Position sichern als", "Neuer Name", false) == ModalResult.OK)
				{
				// The clone is taken before copy_back and keeps the old name. It is inserted next
				// to the current entry in the tree, while the renamed position receives the
				// current edits and is saved.
				var master = position.clone();
				this.position.name = name1;
				var vorg = position.vorgang_info.sub;
				vorg.add_pos(master, vorg.find_trv(this.position));
				vorg.refresh_pos_title(this.position);
				vorg.fixup_trv_pos(master, this.position);
				vorg.fixup_trv_bmp();
				position.copy_back();
				var vorg1 = position.vorgang_info.sub;
				vorg1.mnue_vorgang_save(null, null);
				reset_dirty();
				}
			}
		/// <summary>
		/// Puts pretty-printed JSON on the clipboard and returns silently when there is nothing to
		/// export.
		/// </summary>
		void mnue_export_json(object sender, RoutedEventArgs e)
			{
			var dict1 = wt5_data.as_dict();
			if (dict1 == null)
				return;
			var txt = JSON.ToNiceJSON(dict1);
			if (string.IsNullOrEmpty(txt))
				return;
			if (ts_ui_tools.set_clipboard_text(txt))
				ts_ui_tools.msg_box("Die Rechnungsdaten wurden als JSON in der Zwischenablage abgelegt.");
			else
				ts_ui_tools.msg_box("Fehler mit Zwischenablage");
			}
		void mnue_export_csv(object sender, RoutedEventArgs e)
			{
			var dict1 = wt5_data.as_dict();
			if (dict1 == null)
				return;
			// Each line from dump_dict becomes one CSV row, joined with CRLF.
			var txt = String.Join("\r\n", ts_wt_main.dump_dict("", dict1));
			if (string.IsNullOrEmpty(txt))
				return;
			if (ts_ui_tools.set_clipboard_text(txt))
				ts_ui_tools.msg_box("Die Rechnungsdaten wurden als CSV in der Zwischenablage abgelegt.");
			else
				ts_ui_tools.msg_box("Fehler mit Zwischenablage");
			}
		/// <summary>
		/// Rerating locks the design outputs and enables the KA radios. In rerating,
		/// select_input_field uses KA to choose between the volume-flow and mass-flow editors;
		/// otherwise both are read-only.
		/// </summary>
		void chk_nachrechnung_Click(object sender, RoutedEventArgs e)
			{
			var nachr = chk_nachrechnung.IsChecked.Value;
			if (betrp != null)
				betrp.nachrechnung = nachr;
			ts_wpf_tools.set_readonly(edt_waermekapaz_verh, nachr);
			ts_wpf_tools.set_readonly(edt_luft_temp_aus, nachr);
			set_readonly(btn_calc_geo, nachr);
			set_readonly(btn_calc_geo_fl, nachr);
			set_readonly(edt_med_temp_aus, nachr);
			step_radio(this, s_KA, rb => rb.IsEnabled = nachr);
			if (nachr)
				select_input_field(get_radio(this, s_KA), edt_med_volstrom, edt_med_masstrom);
			else
				{
				ts_wpf_tools.set_readonly(edt_med_volstrom, true);
				ts_wpf_tools.set_readonly(edt_med_masstrom, true);
				}
			ts_wpf_tools.set_frm_props(this);
			set_data(wt5_data);
			}
		void cmb_rohr_raster_SelectionChanged(object sender, SelectionChangedEventArgs e)
			{
			if (started)
				{
				lamelle_changed(false);
				}
			}
		/// <summary>
		/// When the selected tube has no key, closing the list opens the custom lamella editor;
		/// otherwise it recalculates without a dialog.
		/// </summary>
		void cmb_rohr_raster_DropDownClosed(object sender, EventArgs e)
			{
			lamelle_changed(string.IsNullOrEmpty(geo.rohr_obj?.key));
			}
		#endregion rest
		}
	}
