/*
 * Copies heat exchanger geometry, air data and coolant data between the window's input fields and
 * a to_data_tw_dim object. get_data reads the fields into the object and set_data writes the
 * object back into the fields. The constructor fills the medium combo box first, because set_data
 * can only select a medium that is already listed. Outlet temperatures are left out in both
 * directions, since they are computed elsewhere.
 */
using System.Windows;
using System.Windows.Controls;
using ns_mat_classes;
using ns_tools;
using ns_wpf_ex;

namespace ns_wt20 {
	/// <summary>
	/// Maske zum Festlegen eines oder zweier Designdatensätze.
	/// </summary>
	public partial class frm_wrg_data : WindowEx, ti_transfer_data<to_data_tw_dim> {

		// Konstruktor
		public frm_wrg_data() {

			InitializeComponent();

			// Each medium becomes an item with its name as Content and the medium object as Tag;
			// only the name string is later read back and matched.
			foreach (to_medium m in ts_wt_main.l_medium) {
				this.cmb_med_typ.Items.Add(new ComboBoxItem() {
					Content = m.name, Tag = m
				});
			}
		}

		// ti_transfer_data<> members

		public void get_data(ref to_data_tw_dim data) {
			// Wärmetauscherdaten
			data.WT.b = this.edt_b.ValueDim;
			data.WT.h = this.edt_h.ValueDim;
			data.WT.d_i = this.edt_d_i.ValueDim;
			data.WT.d_a = this.edt_d_a.ValueDim;
			data.WT.lambda_G = this.edt_lambda_G.ValueDim;
			data.WT.s_l = this.edt_s_l.ValueDim;
			data.WT.s_q = this.edt_s_q.ValueDim;
			data.WT.delta_R = this.edt_delta_R.ValueDim;
			data.WT.t_R = this.edt_t_R.ValueDim;
			data.WT.lambda_R = this.edt_lambda_R.ValueDim;
			// An empty integer field is stored as 0, and an unchecked or undetermined check box as
			// false.
			data.WT.n_q = this.edt_n_q.Value ?? 0;
			data.WT.n_l = this.edt_n_l.Value ?? 0;
			data.WT.Rohranordnung_fluchtend = this.edt_Rohranordnung_fluchtend.IsChecked ?? false;
			data.WT.Kreise_K = this.edt_Kreise_K.Value ?? 0;

			// Luftdaten
			data.RB.p_ges = this.edt_luft_druck_bez.ValueDim;
			data.RB.V_dot_L = this.edt_luft_volstrom.ValueDim;
			// Air volume flow and mass flow are both taken as entered, and neither is converted
			// from the other here.
			data.RB.m_dot_L = this.edt_luft_masstrom.ValueDim;
			data.RB.theta_Bezug = this.edt_luft_temp_bez.ValueDim;
			data.RB.phi_Bezug = this.edt_luft_relfeu_bez.ValueScaled;
			data.RB.theta_LE = this.edt_luft_temp_ein.ValueDim;
			data.RB.phi_LE = this.edt_luft_relfeu_ein.ValueScaled;
			// theta_LA wird nicht eingelesen, da berechnet

			// Wärmeträgerdaten
			data.RB.Kühlmittel_Typ = (this.cmb_med_typ.SelectedValue as ComboBoxItem)?.Content as string ?? "";
			// Concentration goes through ValueScaled like the humidities, not ValueDim like the
			// flow and temperature fields.
			data.RB.Konz = this.pnl_med_konz.ValueScaled;
			data.RB.V_dot_K = this.edt_med_volstrom.ValueDim;
			data.RB.theta_KE = this.edt_med_temp_ein.ValueDim;
			// theta_Ku wird nicht eingelesen, da berechnet
			// theta_KA wird nicht eingelesen, da berechnet
		}

		/// <summary>
		/// Mirrors get_data field for field; the medium is picked by matching its stored name
		/// against the combo box entries.
		/// </summary>
		public void set_data(to_data_tw_dim data) {
			// Wärmetauscherdaten
			this.edt_b.ValueDim = data.WT.b;
			this.edt_h.ValueDim = data.WT.h;
			this.edt_d_i.ValueDim = data.WT.d_i;
			this.edt_d_a.ValueDim = data.WT.d_a;
			this.edt_lambda_G.ValueDim = data.WT.lambda_G;
			this.edt_s_l.ValueDim = data.WT.s_l;
			this.edt_s_q.ValueDim = data.WT.s_q;
			this.edt_delta_R.ValueDim = data.WT.delta_R;
			this.edt_t_R.ValueDim = data.WT.t_R;
			this.edt_lambda_R.ValueDim = data.WT.lambda_R;
			this.edt_n_q.Value = data.WT.n_q;
			this.edt_n_l.Value = data.WT.n_l;
			this.edt_Rohranordnung_fluchtend.IsChecked = data.WT.Rohranordnung_fluchtend;
			this.edt_Kreise_K.Value = data.WT.Kreise_K;

			// Luftdaten
			this.edt_luft_druck_bez.ValueDim = data.RB.p_ges;
			this.edt_luft_volstrom.ValueDim = data.RB.V_dot_L;
			this.edt_luft_masstrom.ValueDim = data.RB.m_dot_L;
			this.edt_luft_temp_bez.ValueDim = data.RB.theta_Bezug;
			this.edt_luft_relfeu_bez.ValueScaled = data.RB.phi_Bezug;
			this.edt_luft_temp_ein.ValueDim = data.RB.theta_LE;
			this.edt_luft_relfeu_ein.ValueScaled = data.RB.phi_LE;
			// theta_LA wird nicht eingelesen, da berechnet

			// Wärmeträgerdaten
			ts_wpf_tools.select_cmb_string(this.cmb_med_typ, data.RB.Kühlmittel_Typ);
			this.pnl_med_konz.ValueScaled = data.RB.Konz;
			this.edt_med_volstrom.ValueDim = data.RB.V_dot_K;
			this.edt_med_temp_ein.ValueDim = data.RB.theta_KE;
			// theta_Ku wird nicht eingelesen, da berechnet
			// theta_KA wird nicht eingelesen, da berechnet
		}
	}
}
