/*
 * Collects reference air conditions for a cooler: pressure entered directly or derived from
 * altitude, plus temperature, relative humidity and density. A radio group decides whether
 * altitude or pressure is editable, and the other is recalculated with the barometric formula in
 * intbaro and rev_intbaro. Unless the density is fixed, each change recomputes it with
 * ts_mat_functions.f_luft_dichte. The started flag, set at the end of set_data, keeps these
 * handlers inert until the form is filled.
 */
using ns_mat_classes;
using ns_tools;
using System;
using System.Windows;
using System.Windows.Controls;
using ns_wpf_ex;

namespace ns_wt20
{
	/// <summary> Eingabe der Referenzwerte für Kühler, ziemlich verkorkste Entscheidungen aus der Vergangenheit (Relfeuchte statt absoluter Luftdichte, 
	/// dazu Überdruck, aber keine Absolutdruckangabe </summary>
	public partial class frm_refvals : ns_wpf_ex.WindowEx, ns_tools.ti_transfer_data<to_kuehler_input_tw2>
	{
		/// <summary>
		/// Group name of the radio buttons read by get_radio and written by set_radio; the index
		/// chooses the editable field.
		/// </summary>
		public const string s_p_ref_input = "p_ref_input";

		public frm_refvals()
		{
			this.InitializeComponent();

		}

		/// <summary>
		/// Only the field at idx stays editable; callers pass altitude first, so idx 0 makes
		/// altitude the input and pressure read-only, and an idx outside the array makes every
		/// field read-only.
		/// </summary>
		public static void select_input_field(int idx, params Xceed.Wpf.Toolkit.Primitives.InputBase[] a)
		{
			for ( int i = 0; i < a.Length; i++ )
			{
				a[i].IsReadOnly = i != idx;
				ts_wt_main.set_frm_props( a[i] );
			}
		}

		public bool started = false;

		public void get_data(ref to_kuehler_input_tw2 data)
		{
			data.select_luft_bez = ts_wpf_tools.get_radio(this, s_p_ref_input);
			data.luft_druck = edt_luft_druck.ValueDim;
			data.luft_temp_bez = edt_luft_temp_bez.ValueDim;
			// Relative humidity is read as a scaled number, not a dimensioned value.
			data.luft_relfeu_bez = edt_luft_relfeu_bez.ValueScaled; 
			data.luft_dichte = edt_luft_dichte.ValueDim;
			data.luft_dichte_fixed = this.chk_luft_dichte_fixed.IsChecked ?? false;
		}


		public void set_data(to_kuehler_input_tw2 data)
		{
			edt_luft_dichte_chk_Click( null, null ); // bewirkt nur Einstellung der Enabled-Flags, passt vor Validierung
			ts_wpf_tools.set_radio(this, s_p_ref_input, data.select_luft_bez );
			select_input_field( data.select_luft_bez, edt_luft_hoehe, edt_luft_druck );
			this.edt_luft_dichte.ValueDim = data.luft_dichte;
			this.chk_luft_dichte_fixed.IsChecked = data.luft_dichte_fixed;

			this.edt_luft_druck.ValueDim = data.luft_druck;
			this.edt_luft_temp_bez.ValueDim = data.luft_temp_bez;
			this.edt_luft_relfeu_bez.ValueScaled = data.luft_relfeu_bez;

			// Altitude is not stored in data; it is derived from the pressure just written.
			this.edt_luft_hoehe.ValueDim = rev_intbaro( edt_luft_druck.ValueDim );
			// Set last so the field assignments above do not trigger recalculation.
			this.started = true;
		}

		private void p_ref_input_Click(object sender, RoutedEventArgs e)
		{
			select_input_field( ts_wpf_tools.get_radio( this, s_p_ref_input ), edt_luft_hoehe, edt_luft_druck );
		}

		/// <summary>
		/// Pressure follows the altitude only while pressure is read-only; density is refreshed
		/// either way.
		/// </summary>
		private void luft_hoehe_Changed(object sender, RoutedEventArgs e)
		{
			if ( this.started )
			{
				if ( this.edt_luft_druck.IsReadOnly )
				{
					this.edt_luft_druck.ValueDim = intbaro( edt_luft_hoehe.ValueDim );
				}
				this.luft_ValueChanged(null, null);
			}
		}


		private void luft_druck_Changed(object sender, RoutedEventArgs e)
		{
			if ( this.started )
			{
				if ( this.edt_luft_hoehe.IsReadOnly )
				{
					this.edt_luft_hoehe.ValueDim = rev_intbaro( this.edt_luft_druck.ValueDim );
				}
				this.luft_ValueChanged(null, null);
			}
		}

		private void luft_ValueChanged(object sender, RoutedEventArgs e)
		{
			if ( this.started )
			{
				bool fixed_ = this.chk_luft_dichte_fixed.IsChecked ?? false;
				if ( !fixed_ )
				{
					this.edt_luft_dichte.ValueDim = ts_mat_functions.f_luft_dichte( edt_luft_temp_bez.ValueDim, edt_luft_druck.ValueDim, edt_luft_relfeu_bez.ValueDim );
				}
			}
		}


		/// <summary>
		/// A fixed density makes the density field editable and locks temperature and humidity;
		/// otherwise the reverse, and the density is recomputed.
		/// </summary>
		private void edt_luft_dichte_chk_Click(object sender, RoutedEventArgs e)
		{
			if ( this.started )
			{
				

				bool fixed_ = this.chk_luft_dichte_fixed.IsChecked ?? false;
				this.edt_luft_dichte.IsReadOnly = !fixed_;
				this.edt_luft_temp_bez.IsReadOnly = fixed_;
				this.edt_luft_relfeu_bez.IsReadOnly = fixed_;

				ts_wt_main.set_frm_props( this );

				this.luft_ValueChanged(null, null);
			}
		}

		/// <summary>
		/// About 44331 m, the altitude at which 1 - h/ref_height in intbaro reaches zero.
		/// </summary>
		static readonly Dim ref_height = 288.15 * Dim.K / ( 0.0065 * Dim.K / Dim.m ) ; // 288.15 K / ( 6.5 K/km )
		static readonly Dim ref_pressure = 1013.25 * Dim.mbar; 
		const double ref_exp = 5.255;

		/// <summary> Gibt den atmosphärischen Druck als Funktion der Höhe an, gerechnet bis 11000 m ü NN.
		/// Modell siehe <A>https://en.wikipedia.org/wiki/Atmospheric_pressure</A>.
		/// Vorsicht: das muß mit dem Modell oder den Flugspiegeln irgendwie verträglich sein. </summary>
		public static Dim intbaro( Dim hr)
		{
			// Example: 0 m gives 1013.25 mbar; 1000 m gives 1013.25 · (1 - 0.02256)^5.255, about
			// 898.8 mbar.
			Dim pr = ref_pressure * Math.Pow( 1.0 - Dim_tools.dim2r( hr / ref_height ), ref_exp );
			return pr;
		}

		/// <summary> Gibt für einen festgelegten barometrischen Druck die zugehörige Höhe ü NN an </summary>
		public static Dim rev_intbaro(Dim pr)
		{
			// Inverts intbaro as h = ref_height · (1 - (p/p_ref)^(1/x)); 1013.25 mbar maps back to
			// 0 m and lower pressures to positive altitudes, and x must equal ref_exp for the
			// round trip to hold.
			double pr_ref = Dim_tools.dim2r( pr / ref_pressure );
			const double x = 5.255;
			Dim ret = ref_height * ( 1.0 - Math.Pow( pr_ref, 1/x ) );
			return ret;
		}
	} // endclass
} // namespace
