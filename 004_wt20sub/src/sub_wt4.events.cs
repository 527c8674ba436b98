/*
 * Reads, derives and writes back the inputs and results of an air-and-medium heat-transfer
 * calculation shown in this WPF control. Most control events end in any_ValueChanged. It reads the
 * current input into a fresh object with get_data, fills dependent values in modify_data and
 * writes everything back with set_data. The changing and changing1 flags break the loops that form
 * because set_data updates controls and modify_data fires further handlers. The first set_data
 * call keeps first_input as the baseline that btn_diff_Click compares against. Other handlers save
 * the position, open edit dialogs and copy the input to the clipboard as JSON or CSV.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using ns_tools;
using ns_wpf_ex;
using ns_clarion;
using ns_mat_classes;
using static ns_tools.Dim;

namespace ns_wt20
{
public partial class sub_wt4 : UserControl, ti_transfer_data<to_kuehler_input_tw2>, ti_transfer_data<to_kuehler_result_tw2>, ti_subcontrol, ti_radio_scope, ti_position, ti_update
{
//------------------------------------------------------------------------------------
	public void set_data(to_kuehler_input_tw2 data)
	{
		// Stops nested calls: writing to the controls below can raise events that lead back into
		// set_data, and those calls return at once while changing1 is set.
		if (changing1) return;
		changing1=true;

		try
		{
			bool init=false;
			// backup_input is null only before the first load, so both clones are taken exactly
			// once; first_input then stays as the baseline used by btn_diff_Click.
			if (backup_input==null)
			{
				backup_input=data.Clone();
				first_input=data.Clone();
				init=true;
			}
			backup_input.copy_from(data);
			set_data_g(data);
			set_data_a(data);
			// With a medium object present, the frost-protection value comes from its
			// concentration and the combo is matched by tag; otherwise the combo is matched by the
			// stored type string.
			if (data.med!=null)
			{
				edt_med_schutz.ValueDim=data.med.f_temp_frost(data.med_konz);
				cmb_med_typ.select_cmb_tag(data.med);
			}
			else
			{
				cmb_med_typ.select_cmb_string(data.med_typ);
			}
			this.set_radio(s_luftstrom, data.select_luftstrom);
			// The radio index goes with the alternative fields it picks between; for
			// select_luftstrom, 0 means volume flow is the input and 1 means mass flow, matching
			// the switch in modify_data.
			select_input_field(data.select_luftstrom, edt_luft_volstrom, edt_luft_masstrom);
			this.set_radio(s_FLE, data.select_LE);
			select_input_field(data.select_LE, edt_luft_relfeu_ein, edt_luft_absfeu_ein);
			this.set_radio(s_LA, data.select_LA);
			// In recalculation mode the KA radios are disabled before their value is set, medium
			// volume flow stays editable and the outlet temperature is read-only.
			bool q=chk_nachrechnung.IsChecked??false;
			this.step_radio(s_KA, rb => rb.IsEnabled=!q);
			this.set_radio(s_KA, data.select_KA);

			if (q)
			{
				edt_med_volstrom.IsReadOnly=false;
				edt_med_temp_aus.IsReadOnly=true;
			}
			else
			{
				select_input_field(data.select_KA, edt_med_volstrom, edt_med_temp_aus, edt_med_masstrom);
				select_input_field(data.select_LA, edt_luft_temp_aus, edt_luft_absfeu_aus);
			}
			edt_luft_enth_ein.ValueDim=Enthalpie(data.luft_temp_ein, data.luft_absfeu_ein);
			edt_luft_enth_aus.ValueDim=Enthalpie(data.luft_temp_aus, data.luft_absfeu_aus);
			// Face velocity is volume flow over the face area, e.g. 2 m³/s through 920 mm × 720 mm
			// (0.6624 m²) gives about 3.02 m/s.
			edt_luft_geschw.ValueDim=data.luft_volstrom/(data.LB*data.HB);
			// Only with a fixed circuit count: one tube's inner cross-section is πd²/4, e.g. d =
			// 10 mm gives about 78.5 mm², so 0.0005 m³/s over 10 circuits gives about 0.64 m/s.
			if (data.Kreise_fixed)
			{
				Dim RA=Math.PI/4*data.rohr_idia*data.rohr_idia;
				Dim geschw=data.med_volstrom/(data.Kreise*RA);
				edt_med_geschw.ValueDim=geschw;
			}

			// The collector combo is searched only when its selected item's Tag differs from
			// data.sam_obj; if no item's Tag matches, the current selection stays.
			if (data.sam_obj!=(to_dbt_collector)((ComboBoxItem)cmb_sam_dia.SelectedValue)?.Tag)
			{
				foreach (ComboBoxItem obj in cmb_sam_dia.Items)
				{
					if (obj.Tag==data.sam_obj)
					{
						cmb_sam_dia.SelectedValue=obj;
						break;
					}
				}
			}
			// The brush depends on whether lam_teil is greater than lam_staerke.
			edt_lam_teil.Foreground=assert_brush(data.lam_teil>data.lam_staerke);

			// On first load the baseline is run through modify_data and then refilled from the
			// controls, so first_input holds the derived values the form shows.
			if (init)
			{
				modify_data(first_input);
				get_data(ref first_input);
			}

			ts_wt_main.set_frm_props(this);
		}
		finally
		{
			// The flag is reset in finally so that an exception does not block every later
			// set_data.
			changing1=false;
		}
	}

	/// <summary>
	/// Fills dependent fields in place from whichever value each radio selection marks as input.
	/// Its last two calls also act on the controls.
	/// </summary>
	public void modify_data(to_kuehler_input_tw2 data)
	{
		Dim rho_L=data.luft_dichte;
		// Index 0 gives mass = volume × density, e.g. 2 m³/s × 1.2 kg/m³ = 2.4 kg/s; index 1
		// divides back. Any other index leaves both values untouched.
		switch (data.select_luftstrom)
		{
			case 0:
				data.luft_masstrom=data.luft_volstrom*rho_L;
				break;
			case 1:
				data.luft_volstrom=data.luft_masstrom/rho_L;
				break;
		}

		switch (data.select_LE)
		{
			case 0:
				data.luft_absfeu_ein=Abs_Feuchte(data.luft_druck, data.luft_temp_ein, data.luft_relfeu_ein);
				break;
			case 1:
				// Inverts the absolute-humidity relation: φ = x·p / ((R_air/R_water +
				// x)·p_sat(t)), using the gas-constant ratio from ts_tools.
				data.luft_relfeu_ein=(((data.luft_absfeu_ein*data.luft_druck)/((ts_tools.luft_gaskonst/ts_tools.wasser_gaskonst+data.luft_absfeu_ein)*p_Dsätt(data.luft_temp_ein)))).dim2r();
				break;
		}

		// Outlet absolute humidity is always recomputed from the outlet relative humidity,
		// whatever select_LA holds.
		data.luft_absfeu_aus=Abs_Feuchte(data.luft_druck, data.luft_temp_aus, data.luft_relfeu_aus);

		lamelle_changed(false);
		// chk_nachrechnung_Click calls any_ValueChanged. Reached from any_ValueChanged, that call
		// returns because changing is set. Reached from the first set_data, the nested set_data
		// returns because changing1 is set.
		chk_nachrechnung_Click(null, null);
	}

	/// <summary>
	/// get_data1 fills the shared part first; the result fields are then read from their edit
	/// boxes, with Re, Nu and RR taken as scaled values.
	/// </summary>
	public void get_data(ref to_kuehler_result_tw2 data)
	{
		get_data1(data);

		data.A_tro=edt_A_tro.ValueDim;
		data.A_feu=edt_A_feu.ValueDim;
		data.A_WT=edt_A_WT.ValueDim;
		data.kondensat=edt_kondensat.ValueDim;

		data.leistung=edt_leistung.ValueDim;
		data.leistung_tro=edt_leistung_tro.ValueDim;
		data.leistung_feu=edt_leistung_feu.ValueDim;
		data.med_geschw=edt_med_geschw.ValueDim;
		data.RR_tro=edt_RR_tro.ValueScaled;
		data.RR_feu=edt_RR_feu.ValueScaled;
		data.luft_Nu=edt_luft_Nu.ValueScaled;
		data.med_Nu=edt_med_Nu.ValueScaled;

		data.luft_Re=edt_luft_Re.ValueScaled;
		data.med_Re=edt_med_Re.ValueScaled;
		data.verschaltung=edt_verschaltung.Text;
		data.luft_druckv=edt_luft_druckv.ValueDim;
		data.med_druckv=edt_med_druckv.ValueDim;
	}

	/// <summary>
	/// Besides the fields mirrored by get_data, this also shows the weight and price sums from
	/// data.prices.
	/// </summary>
	public void set_data(to_kuehler_result_tw2 data)
	{
		set_data1(data);

		edt_A_tro.ValueDim=data.A_tro;
		edt_A_feu.ValueDim=data.A_feu;
		edt_A_WT.ValueDim=data.A_WT;
		edt_kondensat.ValueDim=data.kondensat;
		edt_leistung.ValueDim=data.leistung;
		edt_leistung_tro.ValueDim=data.leistung_tro;
		edt_leistung_feu.ValueDim=data.leistung_feu;
		edt_med_geschw.ValueDim=data.med_geschw;
		edt_RR_tro.ValueDim=data.RR_tro;
		edt_RR_feu.ValueDim=data.RR_feu;
		edt_luft_Nu.ValueDim=data.luft_Nu;
		edt_med_Nu.ValueDim=data.med_Nu;
		edt_luft_Re.ValueDim=data.luft_Re;
		edt_med_Re.ValueDim=data.med_Re;
		edt_verschaltung.Text=data.verschaltung;
		edt_luft_druckv.ValueDim=data.luft_druckv;
		edt_med_druckv.ValueDim=data.med_druckv;
		edt_sum_gew.ValueDim=data.prices.sum_gew;
		edt_sum_price.ValueDim=data.prices.sum_price;
	}

//------------------------------------------------------------------------------------
	protected override void OnGotKeyboardFocus(System.Windows.Input.KeyboardFocusChangedEventArgs e)
	{
		base.OnGotKeyboardFocus(e);
	}

	protected override void OnLostKeyboardFocus(System.Windows.Input.KeyboardFocusChangedEventArgs e)
	{
		base.OnLostKeyboardFocus(e);
	}

	/// <summary>
	/// Every radio-group click leads to the same full recalculation.
	/// </summary>
	void luftstrom_Click(object sender, System.Windows.RoutedEventArgs e)
	{
		any_ValueChanged(null, null);
	}

	void FLE_Click(object sender, System.Windows.RoutedEventArgs e)
	{
		any_ValueChanged(null, null);
	}

	void LA_Click(object sender, System.Windows.RoutedEventArgs e)
	{
		any_ValueChanged(null, null);
	}

	void KA_Click(object sender, System.Windows.RoutedEventArgs e)
	{
		any_ValueChanged(null, null);
	}

	/// <summary>
	/// The reference-value dialog works on a copy read from the controls; only on OK is the copy
	/// written back and the form recalculated.
	/// </summary>
	void luft_bez_clicked(object sender, System.Windows.RoutedEventArgs e)
	{
		to_kuehler_input_tw2 dummy=new to_kuehler_input_tw2();
		get_data(ref dummy);

		if (ts_wpf_tools.edit<frm_refvals, to_kuehler_input_tw2>(null, ref dummy)==ModalResult.OK)
		{
			set_data(dummy);
			any_ValueChanged(null, null);
		}
	}

	/// <summary>
	/// The central recalculation: read the controls, derive, write back. It does nothing before
	/// started is set, and nested calls return while changing is true.
	/// </summary>
	public void any_ValueChanged(object sender, System.Windows.RoutedPropertyChangedEventArgs<object> e)
	{
		if (changing) return;
		changing=true;

		try
		{
			if (started)
			{
				to_kuehler_input_tw2 data=new to_kuehler_input_tw2();
				get_data(ref data);
				modify_data(data);
				set_data(data);
			}
		}
		finally
		{
			changing=false;
		}
	}

	void edt_RR_chk_Click(object sender, System.Windows.RoutedEventArgs e)
	{
		any_ValueChanged(null, null);
	}

	void cmb_sam_dia_chk_Click(object sender, System.Windows.RoutedEventArgs e)
	{
		any_ValueChanged(null, null);
	}

	void edt_Kreise_chk_Click(object sender, System.Windows.RoutedEventArgs e)
	{
		any_ValueChanged(null, null);
	}

	void edt_t_R_chk_Click(object sender, System.Windows.RoutedEventArgs e)
	{
		any_ValueChanged(null, null);
	}

	void btn_size_Click(object sender, System.Windows.RoutedEventArgs e)
	{
		// wt_sizes is edited in place through ref, and a recalculation follows only on OK.
		if (ts_wpf_tools.edit<frm_mass, to_mass>(null, ref wt_sizes)==ModalResult.OK)
		{
			any_ValueChanged(null, null);
		}
	}

	void btn_save_Click(object sender, System.Windows.RoutedEventArgs e)
	{
		// The position's data is copied back before the process is saved; the dirty state is then
		// cleared and the tree icons refreshed.
		position.copy_back();
		position.vorgang_info.sub.mnue_vorgang_save(null, null);
		reset_dirty();

		var sub=position.vorgang_info.sub;
		sub.fixup_trv_bmp();
	}

	void btn_save_as_Click(object sender, System.Windows.RoutedEventArgs e)
	{
		var name=position.name;
		if (ts_wpf_tools.prompt(ref name, "Position sichern als", "Neuer Name")!=ModalResult.OK) return;

		// The clone is taken before renaming, so it keeps the old name and is added as a new
		// position, while this position takes the new name and is saved.
		var posc=position.clone();
		position.name=name;
		sub_vorgang sub=position.vorgang_info.sub;
		sub.add_pos(posc, sub.find_trv(position));
		sub.refresh_pos_title(position);
		sub.fixup_trv_pos(posc, position);
		sub.fixup_trv_bmp();
		position.copy_back();
		position.vorgang_info.sub.mnue_vorgang_save(null, null);
		reset_dirty();
	}

//---------------------------------------------------
	static List<string> dump_dict(string prefix, Dictionary<string, object> a)
	{
		var sep=ts_wt_main.settings.field_separator;
		string prx=ts_tools.IsNullOrEmpty(prefix)?"":prefix+".";
		var ret=new List<string>();
		foreach (var v in a)
		{
			var key=v.Key;
			var val=v.Value;
			bool showall=false;
			if (val is Dictionary<string, object> a1)
			{
				var lst1=dump_dict(prx+key, a1);
				ret.AddRange(lst1);
			}
			else if (showall||val!=null)
			{
				var s=ts_tools.add_quotes(prx+key)+sep+ts_wt_main.as_csv(val);
				ret.Add(s);
			}
		}
		return ret;
	}

	void mnue_export_json(object sender, System.Windows.RoutedEventArgs e)
	{
		// Input is read fresh from the controls. A null dictionary or an empty text ends the
		// export without any message.
		to_kuehler_input_tw2 data=new to_kuehler_input_tw2();
		get_data(ref data);
		var json_obj=data.as_dict();
		if (json_obj==null) return;
		var txt=fastJSON.JSON.ToNiceJSON(json_obj);
		if (string.IsNullOrEmpty(txt)) return;

		if (ts_ui_tools.set_clipboard_text(txt))
		{
			ts_ui_tools.msg_box("Die Rechnungsdaten wurden als JSON in der Zwischenablage abgelegt.");
		}
		else
		{
			ts_ui_tools.msg_box("Fehler mit Zwischenablage");
		}
	}

	void mnue_export_csv(object sender, System.Windows.RoutedEventArgs e)
	{
		to_kuehler_input_tw2 data=new to_kuehler_input_tw2();
		get_data(ref data);
		var dict=data.as_dict();
		if (dict==null) return;
		var csv_lines=dump_dict("", dict);
		// Lines are joined with CRLF, and an empty dictionary gives empty text, so nothing is
		// copied.
		var txt=string.Join("\r\n", csv_lines);
		if (string.IsNullOrEmpty(txt)) return;

		if (ts_ui_tools.set_clipboard_text(txt))
		{
			ts_ui_tools.msg_box("Die Rechnungsdaten wurden als CSV in der Zwischenablage abgelegt.");
		}
		else
		{
			ts_ui_tools.msg_box("Fehler mit Zwischenablage");
		}
	}
//---------------------------------------------------

	void chk_nachrechnung_Click(object sender, System.Windows.RoutedEventArgs e)
	{
		// Recalculation mode makes RR and lam_teil editable, makes the outlet air fields
		// read-only, and disables circuit fixing, the geometry button and the LA/KA radios.
		// Leaving it restores editability from the current radio selections.
		bool nach=chk_nachrechnung.IsChecked??false;

		chk_kreise_fixed.IsEnabled=!nach;
		edt_RR.IsReadOnly=!nach;
		edt_lam_teil.IsReadOnly=!nach;
		edt_luft_temp_aus.IsReadOnly=nach;
		edt_luft_relfeu_aus.IsReadOnly=nach;
		edt_luft_absfeu_aus.IsReadOnly=nach;
		btn_calc_geo.IsEnabled=!nach;

		this.step_radio(s_LA, rb => rb.IsEnabled=!nach);
		this.step_radio(s_KA, rb => rb.IsEnabled=!nach);

		if (nach)
		{
			edt_med_volstrom.IsReadOnly=false;
			edt_med_temp_aus.IsReadOnly=true;
			edt_med_masstrom.IsReadOnly=true;
		}
		else
		{
			select_input_field(this.get_radio(s_KA), edt_med_volstrom, edt_med_temp_aus, edt_med_masstrom);
			select_input_field(this.get_radio(s_LA), edt_luft_temp_aus, edt_luft_absfeu_aus);
		}

		ts_wt_main.set_frm_props(this);
		any_ValueChanged(null, null);
	}

	void cmb_rohr_raster_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
	{
		// Before started is set, selection changes made while loading do nothing here.
		if (started) lamelle_changed(false);
	}

	void cmb_rohr_raster_DropDownClosed(object sender, EventArgs e)
	{
		var data=new to_kuehler_input_tw2();
		get_data(ref data);
		// Passes true when the selected tube has no key, i.e. the custom entry.
		bool lam=string.IsNullOrEmpty(data.rohr_obj?.key);
		lamelle_changed(lam);
	}

	void cmb_rohr_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
	{
		var data=new to_kuehler_input_tw2();
		get_data(ref data);
		cmb_lamelle.Items.Clear();
		var rohr=data.rohr_obj;
		if (rohr!=null)
		{
			foreach (to_lamelle lamelle in ts_wt_main.l_lamelle)
			{
				// && binds tighter than ||, so experimental fins are listed only when the user may
				// see them and the setting shows them; non-experimental fins are always listed if
				// the tube key matches.
				if (ts_wt_main.sachbearbeiter.allow_experimental&&
					ts_wt_main.settings.show_experimental||
					lamelle.experimental==false)
				{
					if (lamelle.rohr_key==rohr.rohr_key)
					{
						add_lam_entry(lamelle);
					}
				}
			}
		}
		// The custom entry is always appended last. Index 0 is selected afterwards, which is this
		// entry when no fin matched or no tube is selected.
		cmb_lamelle.Items.Add(new ComboBoxItem()
		{
			Content=cmb_lamelle.ComboBoxItem_Content("* Sonderform", "??")
		});
		cmb_lamelle.SelectedIndex=0;
	}

	void cmb_rohr_DropDownClosed(object sender, EventArgs e)
	{
		to_kuehler_input_tw2 data=new to_kuehler_input_tw2();
		get_data(ref data);
		var rohr=data.rohr_obj;
		// A missing tube or one with an empty key opens the editor seeded from custom_rohr. On OK
		// the result becomes the default and is stored in the program ini.
		if (rohr==null||rohr.key=="")
		{
			rohr=ts_tools.create_object<to_kernrohr>();
			rohr.copy_from(custom_rohr);
			if (ts_wpf_tools.edit<frm_rohr, to_kernrohr>(null, ref rohr)==ModalResult.OK)
			{
				ts_wt_main.default_custom_rohr=rohr;
				custom_rohr=rohr;
				WindowEx.modify_program_ini(null, "rohr_custom", ts_wt_main.default_custom_rohr.as_dict());
			}
			// Runs on OK and on cancel alike, rewriting the controls from the data read before the
			// dialog.
			set_data(data);
		}
	}

	void cmb_lamelle_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
	{
	}

	void cmb_lamelle_DropDownClosed(object sender, EventArgs e)
	{
		to_kuehler_input_tw2 data=new to_kuehler_input_tw2();
		get_data(ref data);
		var lamelle=data.lamelle_obj;
		if (lamelle==null||lamelle.key=="")
		{
			lamelle=ts_tools.create_object<to_lamelle>();
			lamelle.copy_from(custom_lamelle);

			// ?? binds looser than *, so a missing tube falls back to 0 mm in the title.
			var title="Lamellen, "+(data.rohr_obj?.adia_t_org??0.0*mm).format_mm()+Dim_tools.attach_dim("mm")+" Ø ("+data.rohr_obj?.rohr_key+")";

			if (ts_wpf_tools.edit<frm_lamelle, to_lamelle>(null, ref lamelle, frm => frm.Title=title)==ModalResult.OK)
			{
				ts_wt_main.default_custom_lamelle=lamelle;
				custom_lamelle=lamelle;
				data.lamelle_obj=lamelle;
				WindowEx.modify_program_ini(null, "lam_custom", ts_wt_main.default_custom_lamelle.as_dict());
				// Unlike the tube handler, the form is rewritten only on OK, with the new custom
				// fin put into data first.
				set_data(data);
			}
		}
	}

	void cmb_lam_staerke_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
	{
		if (started) any_ValueChanged(null, null);
	}

	void btn_calc_feucht_Click(object sender, System.Windows.RoutedEventArgs e)
	{
		any_ValueChanged(null, null);
		if (chk_nachrechnung.IsChecked??false)
		{
			// The argument is true from the trocken button and false from the feucht button;
			// inputs are recalculated first in both cases.
			btn_WT_Nachrechnung_Click(false);
		}
		else
		{
			Btn_calc_many_Click(false);
		}
	}

	void btn_calc_trocken_Click(object sender, System.Windows.RoutedEventArgs e)
	{
		any_ValueChanged(null, null);
		if (chk_nachrechnung.IsChecked??false)
		{
			btn_WT_Nachrechnung_Click(true);
		}
		else
		{
			Btn_calc_many_Click(true);
		}
	}

	void btn_g_default_Click(object sender, System.Windows.RoutedEventArgs e)
	{
		to_kuehler_input_tw2 data=new to_kuehler_input_tw2();
		// A new input object supplies the defaults, and only the geometry part is written.
		set_data_g(data);
	}

	void btn_a_default_Click(object sender, System.Windows.RoutedEventArgs e)
	{
		to_kuehler_input_tw2 data=new to_kuehler_input_tw2();
		set_data_a(data);
	}

	void btn_g_default_hwt_Click(object sender, System.Windows.RoutedEventArgs e)
	{
		var data=new to_kuehler_input_tw2();
		// Fixed geometry preset; only the geometry section is written, and no recalculation
		// follows.
		data.LB=920*mm;
		data.HB=720*mm;
		data.lam_teil=(2.4)*mm;
		data.lam_staerke=(0.15)*mm;
		data.raster_h=(31.6)*mm;
		data.raster_t=(27.8)*mm;
		data.RH_frei=0;
		data.RR=6;
		data.fluchtend=false;

		set_data_g(data);
	}

	void luft_ValueChanged(object sender, System.Windows.RoutedPropertyChangedEventArgs<object> e)
	{
	}

	void med_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
	{
		// Medium changes go straight to med_changed without checking started.
		med_changed();
	}

	void med_ValueChanged(object sender, System.Windows.RoutedPropertyChangedEventArgs<object> e)
	{
		med_changed();
	}

	void lam_form_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
	{
		if (started) any_ValueChanged(null, null);
	}

	void lam_mat_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
	{
		if (started) any_ValueChanged(null, null);
	}

	void chk_fluchtend_Click(object sender, System.Windows.RoutedEventArgs e)
	{
		raster_changed();
	}

	void edt_lam_staerke_chk_Click(object sender, System.Windows.RoutedEventArgs e)
	{
		if (started) any_ValueChanged(null, null);
	}

	void cmb_einbau_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
	{
		if (started)
		{
			// The combo index is cast to the enum, so item order must follow the enum order;
			// rah_ou is true only for Geräteeinbau and Kammergehäuse.
			tq_einbau einbau=(tq_einbau)cmb_einbau.SelectedIndex;
			wt_sizes.rah_ou=einbau==tq_einbau.Geräteeinbau||einbau==tq_einbau.Kammergehäuse;
		}
	}

	void btn_baugr_Click(object sender, System.Windows.RoutedEventArgs e)
	{
		var data=new to_kuehler_input_tw2();
		get_data(ref data);
		frm_baugr_select frm=new()
		{
			KDNR=position?.vorgang_info?.sub?.KDNR??0
		};

		frm.init();
		if (frm.ShowModal(null)==ModalResult.OK)
		{
			if (frm.baugr!=null)
			{
				// The chosen size is applied only when the form returns OK with a non-null
				// selection.
				data.from_grpos(frm.baugr);
				set_data(data);
			}
		}
	}

	void btn_diff_Click(object sender, System.Windows.RoutedEventArgs e)
	{
		var data0=first_input.as_dict();
		var data1=new to_kuehler_input_tw2();
		get_data(ref data1);
		var data2=data1.as_dict();

		// Compares the first loaded input with the current controls; lines are sorted before
		// display.
		var lines=ts_wt_main.diff_dict("", data0, data2);
		lines.Sort();
		ts_ui_tools.msg_box(string.Join("\r\n", lines));
	}

	void btn_contents_Click(object sender, System.Windows.RoutedEventArgs e)
	{
		var data=new to_kuehler_input_tw2();
		get_data(ref data);

		var json_obj=data.as_dict();
		ts_wt_main.show_json(json_obj);
	}

	void btn_price_details_click(object sender, System.Windows.RoutedEventArgs e)
	{
		var data=new to_kuehler_result_tw2();
		get_data(ref data);
		// Result data is read fresh from the controls, so the dialog opens on the current prices.
		if (ts_wpf_tools.edit<frm_price_details, to_prices>(null, ref data.prices, frm =>
		{
			frm.vorgang=vorgang;
		})==ModalResult.OK)
		{
		}
	}

	public void update()
	{
		// Menu and button bar visibility follow the global settings each time this is called.
		mnu.Visibility=ts_wt_main.settings.show_menu?Visibility.Visible:Visibility.Collapsed;
		btn.Visibility=ts_wt_main.settings.show_btn?Visibility.Visible:Visibility.Collapsed;
	}

	void calc_verschaltung(to_tw_double.WT_Daten output)
	{
		var data=new to_kuehler_input_tw2();
		get_data(ref data);

		int n_95=output.Kreise_K;
		int n_L=output.n_l;
		// Total tubes = tubes per row × used rows. The remainder after even-sized circuits is
		// halved into the count of circuits that get two extra tubes. E.g. 20 × 4 = 80 tubes, 6
		// circuits, quotient 13, cleared to even 12, leftover 8, rest 4: "2 à 12, 4 à 14", which
		// sums to 80 when the leftover is even.
		int n_nommel=n_L*(data.RH-data.RH_frei);
		int maxmel=ts_tools.idiv(n_nommel, n_95);
		maxmel=maxmel&~1;
		int rest=(n_nommel-maxmel*n_95);
		rest>>=1;
		n_95-=rest;

		edt_verschaltung.Text=ts_tools.format(n_95)+" à "+ts_tools.format(maxmel)+(rest==0?"":
			", "+ts_tools.format(rest)+" à "+ts_tools.format(maxmel+2));

		// The medium pressure drop is computed from this split into two circuit groups.
		edt_med_druckv.ValueDim=med_druckv(data, n_95, maxmel, rest, maxmel+2);
	}
 }
}
