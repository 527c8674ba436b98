/*
 * Edits the height and length dimensions of a frame around a finned section, each axis held in a
 * to_mass1 of finned length, two frame widths and a total. Every edit handler reads the whole form
 * into a fresh to_mass through get_data, adjusts one axis, and writes everything back with
 * set_data, which also stores the result in last_data. The totals are taken from last_data rather
 * than from their editors, so set_data must have run before handlers compute with them. The
 * changing flag, which set_data also raises, keeps the write-back from re-entering the handlers,
 * and starting silences them during construction.
 */
using ns_tools;
using System.Windows;
using System.Windows.Controls;


namespace ns_wt20
{
	public partial class frm_mass : ns_wpf_ex.WindowEx, ns_tools.ti_transfer_data<to_mass>
	{
		/// <summary>
		/// Passed through unchanged: set_data stores it and get_data copies it back into the
		/// outgoing data.
		/// </summary>
		private tq_einbau q_einbau;

		public frm_mass()
		{
			this.InitializeComponent();

			// Only materials flagged use_frame are offered; each item keeps the material object in
			// Tag so get_data can recover it and set_data can select it by tag.
			foreach ( var m in ts_wt_main.l_material )
				if ( m.use_frame )
					this.cmb_rah_mat.Items.Add( new ComboBoxItem( ) 
				{ Content = m.name, Tag = m } );

			// Cleared last, so value-changed events raised while the controls are built and filled
			// are ignored.
			starting = false;
		}

		/// <summary>
		/// Raised while a handler or set_data writes controls, so the ValueChanged events this
		/// causes return at once instead of recursing.
		/// </summary>
		bool changing = false;
		bool starting = true;


		/// <summary>
		/// Applies a new total to one axis and spreads the difference. Example: total 1000 mm to
		/// 1100 mm gives delta 100 mm; a variable frame adds 50 mm to r1 and to r2, a fixed frame
		/// adds all 100 mm to berippt.
		/// </summary>
		private void gesamt_changed(ref to_mass1 mass, Dim ges_new)
		{
			// mass.gesamt comes from last_data through get_data, so delta is measured against the
			// last value set, not the editor's current content.
			Dim delta = ( ges_new -mass.gesamt );
			mass.gesamt = ges_new;
			if ( chk_rahmen_variabel.IsChecked ?? false )
			{
				mass.r1 += delta * 0.5;
				mass.r2 += delta * 0.5;
			}
			else
			{
				mass.berippt += delta;
			}
		}

		/// <summary>
		/// Height total edited: recomputes the height axis with gesamt_changed and pushes the
		/// result back to all controls.
		/// </summary>
		private void edt_hg_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
		{
			if ( starting || changing ) return;
			changing = true;
			


			to_mass data = new to_mass();
			get_data(ref data);

			Dim hg = edt_HG.ValueDim;

			// ref lets gesamt_changed modify the struct stored in the to_mass field itself; a
			// by-value copy would lose the change.
			gesamt_changed(ref data.höhe, hg );

			set_data(data);

			changing = false;

		}

		/// <summary>
		/// Same sequence as the height handler, applied to the length axis with the LG editor.
		/// </summary>
		private void edt_lg_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
		{
			if ( starting || changing ) return;
			changing = true;
			to_mass data = new to_mass();
			get_data(ref data);

			Dim hg = edt_LG.ValueDim;

			gesamt_changed(ref data.länge, hg) ;

			set_data(data);

			changing = false;
		}



		/// <summary>
		/// Compares the given value with the axis total from last_data and, only when the frame is
		/// variable, adds half of that difference to each frame width; berippt and gesamt are not
		/// changed here.
		/// </summary>
		private void berippt_changed(ref to_mass1 mass, Dim ges_new)
		{
			Dim delta = ( ges_new - mass.gesamt );
			if ( chk_rahmen_variabel.IsChecked ?? false )
			{
				mass.r1 += delta * 0.5;
				mass.r2 += delta * 0.5;
			}
			else
			{
				// bei fixem Rahmen lassen wir das Berippt variabel (wie in WT bisher)
			}
		}

		/// <summary>
		/// Runs berippt_changed on the height axis with the value of edt_HG, then writes the form
		/// back.
		/// </summary>
		private void edt_HB_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
		{
			if ( starting || changing ) return;
			changing = true;

			to_mass data = new to_mass();
			get_data(ref data);

			Dim hg = edt_HG.ValueDim;

			berippt_changed(ref data.höhe, hg);

			set_data(data);

			changing = false;

		}

		private void edt_LB_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
		{
			if ( starting || changing ) return;
			changing = true;
			to_mass data = new to_mass();
			get_data(ref data);

			Dim hg = edt_LG.ValueDim;

			berippt_changed(ref data.länge, hg);

			set_data(data);

			changing = false;
		}

		/// <summary>
		/// Cast from cmb_rahmen_mode.SelectedIndex, so the member values must follow the order of
		/// the combo items.
		/// </summary>
		enum tq_rah_mode
		{
			verschieden = 0,
			alle_gleich = 1,
			lr_ou_gleich = 2,
		}

		/// <summary>
		/// Snapshot written by set_data that supplies the totals to get_data and rah_ValueChanged;
		/// until set_data runs it holds a freshly constructed to_mass.
		/// </summary>
		to_mass last_data = new to_mass(); 

		/// <summary>
		/// Shared by the four frame-width editors; the sender tells which edge changed and the
		/// selected mode decides which other widths follow it.
		/// </summary>
		private void rah_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
		{
			if ( starting || changing ) return;
			changing = true;

			to_mass data = new to_mass();
			get_data(ref data);

			var sen = (ns_wpf_ex.DimUpDown)sender;

			Dim val = sen.ValueDim;

			Dim HG = last_data.HG;
			Dim LG = last_data.LG;

			tq_rah_mode mode = (tq_rah_mode)cmb_rahmen_mode.SelectedIndex;

			switch ( mode )
			{
				// Independent widths: the edited value is already in data from get_data.
				case tq_rah_mode.verschieden:
					break; 
				
				case tq_rah_mode.alle_gleich:

					data.höhe.r1 = val; 
					data.höhe.r2 = val;
					data.länge.r1 = val;
					data.länge.r2 = val;
					break;

				case tq_rah_mode.lr_ou_gleich:
					// Left or right sets the length-axis pair, top or bottom the height-axis pair,
					// matching how get_data maps the editors to r1 and r2.
					if ( sen == edt_rah_l || sen == edt_rah_r )
					{
						data.länge.r1 = val;
						data.länge.r2 = val;
					}

					if ( sen == edt_rah_o || sen == edt_rah_u )
					{
						data.höhe.r1 = val;
						data.höhe.r2 = val;
					}

					break;
			}
			// With a fixed frame the totals stay put and the finned length absorbs the change.
			// Example: HG 1000 mm with top and bottom 40 mm each gives berippt 920 mm.
			if ( !(chk_rahmen_variabel.IsChecked ?? false) )
			{
				// B bleibt fix, 
				data.höhe.berippt = HG - ( data.höhe.r1 + data.höhe.r2 );
				data.länge.berippt = LG - ( data.länge.r1 + data.länge.r2 );
			}
			
			set_data( data );

			changing = false;
		}

		
		public void get_data(ref to_mass data)
		{
			data.q_einbau = q_einbau;

			data.höhe.berippt = edt_HB.ValueDim;
			data.höhe.r1 = edt_rah_o.ValueDim;
			data.höhe.r2 = edt_rah_u.ValueDim;

			data.länge.berippt = edt_LB.ValueDim;
			data.länge.r1 = edt_rah_l.ValueDim;
			data.länge.r2 = edt_rah_r.ValueDim;

			data.höhe.gesamt = last_data.höhe.gesamt;
			data.länge.gesamt = last_data.länge.gesamt;

			data.rah_ou = chk_rah_ou.IsChecked ?? false;
			data.rahmen_variabel = chk_rahmen_variabel.IsChecked ?? false;

			data.rah_staerke = edt_rah_staerke.ValueDim;
			data.is_rah_doppelt_l = chk_rah_doppelt.IsChecked ?? false;
			data.is_rah_doppelt_r = chk_rah_doppelt.IsChecked ?? false;
			data.is_rah_doppelt_o = chk_rah_doppelt.IsChecked ?? false;
			data.is_rah_doppelt_u = chk_rah_doppelt.IsChecked ?? false;

			data.rah_doppelt_l = edt_rah_doppelt.ValueDim;
			data.rah_doppelt_r = edt_rah_doppelt.ValueDim;
			data.rah_doppelt_o = edt_rah_doppelt.ValueDim;
			data.rah_doppelt_u = edt_rah_doppelt.ValueDim;

			// Falls back to ts_wt_main.mat_FeZn when no item is selected or its Tag is not a
			// material.
			data.rah_mat = ( cmb_rah_mat.SelectedItem as ComboBoxItem )?.Tag as ns_mat_classes.to_material ?? ts_wt_main.mat_FeZn ;

			data.bautiefe_vorgabe = edt_bautiefe.ValueDim;

			// The count editors are read as scaled doubles and rounded to int with
			// ts_tools.round_i.
			data.abdeckblech_count = ns_tools.ts_tools.round_i( edt_abdeckblech_count.ValueScaled );
			data.mittenvst_fix = chk_mittenvst_fix.IsChecked ?? false;
			data.mittenvst_count = ts_tools.round_i( edt_mittenvst_count.ValueScaled );
		}


		/// <summary>
		/// Writes data to every control and keeps it in last_data; changing is held true meanwhile
		/// and then restored to its earlier value, so a call from inside a handler leaves that
		/// handler's flag as it was.
		/// </summary>
		public void set_data(to_mass data)
		{
			bool old_chg = this.changing;
			try
			{
				this.changing = true;

				last_data = data;

				q_einbau = data.q_einbau;

				edt_HB.ValueDim = data.höhe.berippt;
				edt_rah_o.ValueDim = data.höhe.r1;
				edt_rah_u.ValueDim = data.höhe.r2;
				edt_HG.ValueDim = data.höhe.gesamt;

				edt_LB.ValueDim = data.länge.berippt;
				edt_rah_l.ValueDim = data.länge.r1;
				edt_rah_r.ValueDim = data.länge.r2;
				edt_LG.ValueDim = data.länge.gesamt;

				chk_rah_ou.IsChecked = data.rah_ou;
				chk_rahmen_variabel.IsChecked = data.rahmen_variabel;

				edt_rah_staerke.ValueDim = data.rah_staerke;

				// The single double-frame check box and editor show the top-edge values.
				chk_rah_doppelt.IsChecked = data.is_rah_doppelt_o;
				edt_rah_doppelt.ValueDim = data.rah_doppelt_o;

				ns_wpf_ex.ts_wpf_tools.select_cmb_tag( cmb_rah_mat, data.rah_mat );

				edt_bautiefe.ValueDim = data.bautiefe_vorgabe;

				edt_abdeckblech_count.ValueDim = data.abdeckblech_count;
				chk_mittenvst_fix.IsChecked = data.mittenvst_fix;
				edt_mittenvst_count.ValueDim = data.mittenvst_count;

				// Label visibility is updated here because setting IsChecked in code does not
				// raise chk_rah_ou_Click.
				set_rahmen_durchgehend( data.rah_ou );
			}
			finally
			{
				this.changing = old_chg;
			}

		    
		}

		private void chk_rah_ou_Click(object sender, RoutedEventArgs e)
		{
			bool ou = chk_rah_ou?.IsChecked ?? false;

			set_rahmen_durchgehend(ou);
		}

		/// <summary>
		/// When true the l_lr_o and l_lr_u labels show and l_ou_l and l_ou_r hide; when false the
		/// reverse.
		/// </summary>
		private void set_rahmen_durchgehend(bool ou)
		{
			l_lr_o.Visibility = l_lr_u.Visibility = ou ? Visibility.Visible : Visibility.Hidden;
			l_ou_l.Visibility = l_ou_r.Visibility = ou ? Visibility.Hidden : Visibility.Visible;
		}
	}

	/// <summary>
	/// One axis of the dimensions; extra sums everything except berippt.
	/// </summary>
	public struct to_mass1
	{
		public Dim berippt;
		public Dim r1;
		public Dim r2;
		public Dim abst_abdeck;
		public Dim abst_sam;
		public Dim gesamt;

		/// <summary> Gesamt ohne berippt </summary>
		public Dim extra => r1 + r2 + abst_abdeck+abst_sam;

		/// <summary>
		/// Use create instead of new so the spacings are taken from ts_wt_main.wt_calc_options;
		/// gesamt keeps its default.
		/// </summary>
		public static to_mass1 create()
		{
			to_mass1 ret = new to_mass1();
			ret.init();
			return ret;
		}

		public void init()
		{
			this.berippt = 0.0 * Dim.mm;
			this.r1 = 0.0 * Dim.mm;
			this.r2 = 0.0 * Dim.mm;

			this.abst_abdeck = ts_wt_main.wt_calc_options.abst_abdeck;
			this.abst_sam = ts_wt_main.wt_calc_options.abst_sam;
		}

		/// <summary>
		/// Sets berippt so that berippt plus extra equals ges. Example: ges 1000 mm, r1 and r2 40
		/// mm each, spacings 10 mm and 5 mm gives berippt 905 mm.
		/// </summary>
		public void set_berippt(Dim ges)
		{
			this.berippt = ges - extra;
		}

	}

	/// <summary>
	/// A class, so instances are shared by reference, while höhe and länge are structs that must be
	/// changed through ref or direct field access.
	/// </summary>
	public class to_mass
	{
		public tq_einbau q_einbau;
		public to_mass1 höhe = to_mass1.create();
		public to_mass1 länge = to_mass1.create();

		public bool rah_ou;
		public bool rahmen_variabel;

		public Dim rah_staerke = 0.0 * Dim.mm;

		public bool is_rah_doppelt_l;
		public bool is_rah_doppelt_r;
		public bool is_rah_doppelt_o;
		public bool is_rah_doppelt_u;

		public Dim rah_doppelt_l = 0.0 * Dim.mm;
		public Dim rah_doppelt_r = 0.0 * Dim.mm;
		public Dim rah_doppelt_o = 0.0 * Dim.mm;
		public Dim rah_doppelt_u = 0.0 * Dim.mm;

		public ns_mat_classes.to_material rah_mat;

		/// <summary> Indikator, daß user die Bautiefe manuell festlegen will, true -> manuell, Wert wird aus alter Eins berechnet, sofern vorhanden, sonst Defaultverfahren </summary>
		public bool bautiefe_fix = false;
		/// <summary> User-Vorgabe zur Bautiefe wird bei bautiefe_fix=true hier geladen/gerettet. </summary>
		public Dim bautiefe_vorgabe = 0.0 * Dim.mm;

		/// <summary> Anzahl insgesamt inkl. bereits mittig vorhandene</summary>
		public int abdeckblech_count;
		public bool mittenvst_fix;
		public int mittenvst_count;


		// --- abgeleitete ---
		public Dim HB => höhe.berippt;
		public Dim LB => länge.berippt;

		/// <summary>
		/// r1 is top and r2 bottom on the height axis, r1 left and r2 right on the length axis, as
		/// in get_data.
		/// </summary>
		public Dim rah_o => höhe.r1;
		public Dim rah_u => höhe.r2;

		public Dim rah_l => länge.r1;
		public Dim rah_r => länge.r2;

		public Dim HG => höhe.gesamt;
		public Dim LG => länge.gesamt;

		/// <summary>
		/// These read and write only the length axis; the height axis keeps the spacings set by its
		/// init.
		/// </summary>
		public Dim abst_abdeck { get => länge.abst_abdeck; set => länge.abst_abdeck = value; }
		public Dim abst_sam { get => länge.abst_sam; set => länge.abst_sam = value; }
	}
}
