using System;
using System.Windows;
using System.Windows.Controls;
using ns_mat_classes;
using ns_tools;
using ns_wpf_ex;

namespace ns_wt20
{
	/// <summary>
	/// Maske zum Festlegen der Wärmeträgerdaten.
	/// </summary>
	public partial class frm_wrg_med : WindowEx, ti_transfer_data<to_data_tw_dim> {

		// RadioButtons
		private const string s_med		= "med";

		// Optionen
		private const int sel_med_vol 	= 0;
		private const int sel_med_mass	= 1;

		// interne Variablen
		private bool changing;


		// Konstruktor
		public frm_wrg_med() {
			changing = false;

			InitializeComponent();

			foreach (to_medium m in ts_wt_main.l_medium) {
				this.cmb_med_typ.Items.Add(new ComboBoxItem() {
					Content = m.name, Tag = m
				});
			}

			// RadioButtons belegen
			ts_wpf_tools.set_radio(this, s_med, sel_med_vol);

			set_med_enabled();
		}

		// ti_transfer_data<> members

		public void get_data(ref to_data_tw_dim data) {
			// Wärmeträgerdaten
			data.RB.Kühlmittel_Typ = (this.cmb_med_typ.SelectedValue as ComboBoxItem)?.Content as string ?? "";
			data.RB.Konz = this.edt_med_konz.ValueScaled;
			bool mf = med_fix();
			data.RB.med_fix = mf;
			// When the flow is not fixed, temperature and flows in data are left as they were.
			if (mf) {
				data.RB.theta_KE = this.edt_med_temp.ValueDim;
				data.RB.V_dot_K = this.edt_med_volstrom.ValueDim;
				data.RB.m_dot_K = this.edt_med_masstrom.ValueDim;
				// theta_Ku wird nicht eingelesen, da berechnet
			}
		}

		public void set_data(to_data_tw_dim data) {
			// Wärmeträgerdaten
			ts_wpf_tools.select_cmb_string(this.cmb_med_typ, data.RB.Kühlmittel_Typ);
			this.edt_med_konz.ValueScaled = data.RB.Konz;
			this.chk_med_fix.IsChecked = data.RB.med_fix;
			this.edt_med_temp.ValueDim = data.RB.theta_KE;
			this.edt_med_volstrom.ValueDim = data.RB.V_dot_K;
			this.edt_med_masstrom.ValueDim = data.RB.m_dot_K;
			// theta_KAd wird nicht eingelesen, da berechnet

			set_med_enabled();
		}

		// interne Methoden bzw. Ereignisbehandlungsmethoden

		private void chk_med_fix_Click(object sender, RoutedEventArgs e) {
			set_med_enabled();
			switch (sel_med()) {
			case sel_med_vol:
				this.edt_med_volstrom.Focus();
				break;
			case sel_med_mass:
				this.edt_med_masstrom.Focus();
				break;
			}
		}

		// Mengenangabe geändert
		private void med_ValueChanged(object sender, RoutedPropertyChangedEventArgs<Object> e) {

			// zeitweilige Unterbrechung dieser Routine verhindern
			if (med_fix() && !changing) {
				// changing blocks re-entry: writing the derived flow field can raise this handler
				// again and would recompute in the opposite direction. finally clears the flag
				// even if the density lookup throws.
				try {
					// zeitweilige Unterbrechung verhindern
					this.changing = true;

					// benötigt wird nur get_data() nicht set_data()
					to_data_tw_dim ds = new to_data_tw_dim();
					ds.WT = new to_tw_dim.WT_Daten();
					ds.RB = new to_tw_dim.Randbedingungen();
					get_data(ref ds);
					Dim rho_med = to_tw_dim.Dichte_K(ds.RB.Kühlmittel_Typ, ds.RB.Konz, this.edt_med_temp.ValueDim);

					switch (sel_med()) {
					case sel_med_vol:
						// Messangabe = Volumenstrom
						this.edt_med_masstrom.ValueDim = ds.RB.V_dot_K * rho_med;
						break;
					case sel_med_mass:
						// Messangabe = Massenstrom
						this.edt_med_volstrom.ValueDim = ds.RB.m_dot_K / rho_med;
						break;
					}
					// theta_Ku wird nicht aktualisiert, da berechnet
				}
				finally {
					// Änderungens-Ereignisse zulassen (wieder freigeben)
					this.changing = false;
				}
			}
		}

		// Messangabe Änderung von Volumen- auf Massenstrom oder umgekehrt
		private void med_Click(object sender, RoutedEventArgs e) {
			set_med_enabled();
		}

		private void med_SelectionChanged(object sender, SelectionChangedEventArgs e) {
			// A different medium changes the density, so the dependent flow is recomputed; the
			// handler ignores its arguments, so nulls are passed.
			med_ValueChanged(null, null);
			set_med_enabled();
		}

		// Methoden ohne Ereignisbehandlung

		private int sel_med() {
			return ts_wpf_tools.get_radio(this, s_med);
		}

		private bool med_fix() {
			return this.chk_med_fix.IsChecked ?? false;
		}

		private void set_med_enabled() {

			// "fix" wegen Übersichtlichkeit weiter unten lokal speichern
			bool menv_fix = med_fix();
			// aktuelle Option
			int sel = sel_med();

			// Eingabefelder dazu

			// Temperatur
			this.edt_med_temp.IsEnabled = menv_fix;
			// Volumenstrom
			this.edt_med_volstrom.IsEnabled = menv_fix && sel == sel_med_vol;
			// Masenstrom
			this.edt_med_masstrom.IsEnabled = menv_fix && sel == sel_med_mass;


			// Optionsfelder dazu
			ts_wpf_tools.step_radio(this, s_med, rb => rb.IsEnabled = menv_fix);

			// auf verdünnbarkeit prüfen
			string med_name = (this.cmb_med_typ.SelectedValue as ComboBoxItem)?.Content as string ?? "";
			to_medium med = ts_wt_main.get_med(med_name);

			// The concentration can only be edited for media that can be diluted.
			this.edt_med_konz.IsEnabled = med.ist_verduennbar;
		}
	}
}
