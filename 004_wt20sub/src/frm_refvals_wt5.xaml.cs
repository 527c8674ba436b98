/*
 * A dialog edits the reference air state of to_betrp_wt5: pressure (entered directly or via
 * altitude), temperature, relative humidity and density. set_data backs up the first data it
 * receives, fills the editors and sets started, and get_data reads the editors back. While
 * started, altitude and pressure are kept consistent through the barometric formula and its
 * inverse. Density is recalculated from temperature, pressure and humidity unless the
 * fixed-density box is checked, and the radio group decides whether altitude or pressure is
 * editable.
 */
using ns_mat_classes;
using ns_tools;
using ns_wpf_ex;
using System;
using System.Collections.Generic;
using System.Data.Odbc;
using System.Windows;
using System.Windows.Controls;

namespace ns_wt20 {
	public partial class frm_refvals_wt5 : WindowEx, ti_transfer_data<to_betrp_wt5> {
		/// <summary>
		/// Radio group name; index 0 makes altitude editable and index 1 pressure, following the
		/// editor order passed to select_input_field.
		/// </summary>
		public const string s_p_ref_input = "p_ref_input";

		/// <summary>
		/// 288.15 K / 0.0065 K/m gives about 44331 m, the height at which the formula reaches zero
		/// pressure.
		/// </summary>
		static readonly Dim ref_height=288.15 *Dim.K/ (0.0065 * Dim.K / Dim.m); //scale height of the international barometric formula
		static readonly Dim ref_pressure=1013.25*ns_tools.Dim.mbar; //official reference pressure
		const double ref_exp=5.255; //official exponent for ref pressure and ref height


		/// <summary>
		/// Keeps the change handlers from recalculating while set_data is filling the editors.
		/// </summary>
		public bool started=false;

		/// <summary>
		/// Copy of the first data passed to set_data; eintritt_Click reads inlet temperature and
		/// humidity from it, so set_data must have run first.
		/// </summary>
		to_betrp_wt5 data_bak;

		public frm_refvals_wt5() {
			InitializeComponent();
		}

		public void get_data(ref to_betrp_wt5 data) {
			data.select_luft_bez = ts_wpf_tools.get_radio(this, s_p_ref_input);
			data.luft_druck = edt_luft_druck.ValueDim;
			data.luft_temp_bez = edt_luft_temp_bez.ValueDim;
			data.luft_relfeu_bez= edt_luft_relfeu_bez.ValueScaled;
			data.luft_dichte = edt_luft_dichte.ValueDim;
			data.luft_dichte_fixed = chk_luft_dichte_fixed.IsChecked.GetValueOrDefault();
		}

		public void set_data(to_betrp_wt5 data) {
			
			// Only the first call clones, so later resets keep the original values.
			if(data_bak==null) data_bak = ts_tools.clone(data);

			// Does nothing while started is false, as on the first call and after standard_Click.
			edt_luft_dichte_chk_Click(null, null);
			
			ts_wpf_tools.set_radio(this, s_p_ref_input, data.select_luft_bez);


			select_input_field(data.select_luft_bez, edt_luft_hoehe, edt_luft_druck);

			edt_luft_dichte.ValueDim = data.luft_dichte;
			chk_luft_dichte_fixed.IsChecked=data.luft_dichte_fixed;
			edt_luft_druck.ValueDim = data.luft_druck;
			edt_luft_temp_bez.ValueDim = data.luft_temp_bez;
			edt_luft_relfeu_bez.ValueScaled = data.luft_relfeu_bez;
			// Altitude is always derived from the pressure; 1013.25 mbar gives 0 m.
			edt_luft_hoehe.ValueDim = rev_intbaro(edt_luft_druck.ValueDim);
			// Set before the last call so that it applies read-only states and recomputes density.
			started = true;

			edt_luft_dichte_chk_Click(null,null);

		}

		private void p_ref_input_Click(object sender, RoutedEventArgs e) {
			select_input_field(ts_wpf_tools.get_radio(this, s_p_ref_input), edt_luft_hoehe, edt_luft_druck);
		}

		/// <summary>
		/// Only a[idx] becomes editable; an idx outside the array leaves all of them read-only.
		/// </summary>
		public static void select_input_field(int idx, params Xceed.Wpf.Toolkit.Primitives.InputBase[] a) {
			for(int i=0; i<a.Length; i++) {
				a[i].IsReadOnly=i!=idx;
				ts_wt_main.set_frm_props(a[i]);
			}
		}

		private void luft_hoehe_Changed(object sender, RoutedEventArgs e) {
			if(started) {
				// Only the read-only side is derived, so a value the user typed is never
				// overwritten.
				if(edt_luft_druck.IsReadOnly) {
					edt_luft_druck.ValueDim=intbaro(edt_luft_hoehe.ValueDim);
				}
				luft_ValueChanged(null, null);
			}
		}

		private void luft_druck_Changed(object sender, RoutedEventArgs e) {
			if(started) {
				if(edt_luft_hoehe.IsReadOnly) {
					edt_luft_hoehe.ValueDim=rev_intbaro(edt_luft_druck.ValueDim);
				}
				luft_ValueChanged(null, null);
			}
		}

		//calc hpa as f(height) internaitonal reference atmoshere
		//https://de.wikipedia.org/wiki/Barometrische_H%C3%B6henformel#Internationale_H%C3%B6henformel
		public static Dim intbaro(Dim hr) {
			// p = 1013.25 mbar * (1 - h/44331 m)^5.255; 1000 m gives about 898.8 mbar.
			Dim pr = ref_pressure*Math.Pow(1-(hr/ref_height).dim2r(), ref_exp);
			return pr;
		}

		//reverse calc hpa as f(height) internaitonal reference atmoshere
		public static Dim rev_intbaro(Dim pr) {
			// h = 44331 m * (1 - (p/1013.25 mbar)^(1/5.255)); 898.8 mbar gives back about 1000 m.
			Dim hr = ref_height*(1-Math.Pow((pr/ref_pressure).dim2r(), 1/ref_exp));
			return hr;
		}

		//use EVT changed
		private void luft_ValueChanged(object sender, RoutedEventArgs e) {
			if(started) {

				bool chk=chk_luft_dichte_fixed.IsChecked.GetValueOrDefault();
				if(!chk) {

					edt_luft_dichte.ValueDim=ts_mat_functions.f_luft_dichte(edt_luft_temp_bez.ValueDim, edt_luft_druck.ValueDim, edt_luft_relfeu_bez.ValueDim);

				}
			}
		}

		/// <summary>
		/// Checked means density is typed in while temperature and humidity are locked; unchecked
		/// reverses this and recomputes density.
		/// </summary>
		private void edt_luft_dichte_chk_Click(object sender, RoutedEventArgs e) {
			if(started) {
				bool chk=chk_luft_dichte_fixed.IsChecked.GetValueOrDefault();
				edt_luft_dichte.IsReadOnly=!chk;
				edt_luft_temp_bez.IsReadOnly=chk;
				edt_luft_relfeu_bez.IsReadOnly=chk;
				ts_wt_main.set_frm_props(this);
				luft_ValueChanged(null, null);
			}
		}

		void standard_Click(object sender, RoutedEventArgs e) {
			// Clearing started makes set_data fill all editors without handlers recalculating,
			// then recompute once at the end.
			started=false;

			to_betrp_wt5 data = ts_tools.create_object<to_betrp_wt5>();

			set_data(data);

		}

		void eintritt_Click(object sender, RoutedEventArgs e) {
			to_betrp_wt5 data = new to_betrp_wt5();
			get_data(ref data);
			// Switches to pressure input and swaps the reference temperature and humidity for the
			// inlet values from data_bak, with density computed rather than fixed.
			data.select_luft_bez=1;
			data.luft_temp_bez=data_bak.luft_temp_ein;
			data.luft_relfeu_bez=data_bak.luft_relfeu_ein;
			data.luft_dichte_fixed=false;

			set_data(data);
		}
	}
}
