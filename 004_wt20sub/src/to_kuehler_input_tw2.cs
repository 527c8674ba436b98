/*
 * Holds the full input of one air cooler calculation as public fields, each with a name constant
 * that serves as its dictionary key. init sets the defaults, as_dict writes every field in a fixed
 * unit, and extract_dict reads the fields back in the same units. Catalogue objects (tube, fin,
 * collector, materials, medium) are stored only by their key and are looked up again in the
 * ts_wt_main lists when read. copy_from and Clone copy the fields one by one, and the object
 * fields are assigned as references. from_grpos takes the dimensions of a size record, and a frame
 * value of zero there is replaced by the fin's frame.
 */
using System.Collections.Generic;
using System.Linq;
using ns_clarion;
using ns_mat_classes;
using ns_tools;
using static ns_tools.Dim;
using static ns_tools.ts_tools;

namespace ns_wt20
{
/// <summary>
/// Eingabe des Luftkühlers sub_wt4: Maße und Rahmen, Rohr und Lamelle, Verschaltung, Luft- und Medienzustand;
/// to_kuehler_result_tw2 fügt die Ergebnisse hinzu
/// </summary>
public class to_kuehler_input_tw2 : ti_ini_dict, ti_copy_from
{
    public string comment;
    /// <summary>
    /// The en_ constants are the keys that as_dict and extract_dict use; because they come from
    /// nameof, renaming a field also renames its stored key, and dictionaries written before the
    /// rename no longer fill that field.
    /// </summary>
    public const string en_comment = nameof(comment);
    public bool nachrechnung;
    public const string en_nachrechnung = nameof(nachrechnung);
    public string baugr;
    public const string en_baugr = nameof(baugr);
    public int einbau;
    public const string en_einbau = nameof(einbau);
    /// <summary>
    /// Height between the frames; RH divides it by raster_h, and from_grpos derives it from the
    /// total height minus the top and bottom frame when the size record gives none.
    /// </summary>
    public Dim HB;
    public const string en_HB = nameof(HB);
    /// <summary>
    /// Length between the frames; wt_typ_string prints it in whole millimetres, and from_grpos
    /// derives it like HB from the total length and the left and right frame.
    /// </summary>
    public Dim LB;
    public const string en_LB = nameof(LB);
    public Dim bautiefe;
    public const string en_bautiefe = nameof(bautiefe);
    /// <summary>
    /// The four frame widths are taken from the size record in from_grpos, or from the fin when the
    /// record's value is zero.
    /// </summary>
    public Dim rah_l;
    public const string en_rah_l = nameof(rah_l);
    public Dim rah_r;
    public const string en_rah_r = nameof(rah_r);
    public Dim rah_o;
    public const string en_rah_o = nameof(rah_o);
    public Dim rah_u;
    public const string en_rah_u = nameof(rah_u);
    public bool rah_ou;
    public const string en_rah_ou = nameof(rah_ou);
    public Dim rah_staerke;
    public const string en_rah_staerke = nameof(rah_staerke);
    public bool is_rah_doppelt_l;
    public const string en_is_rah_doppelt_l = nameof(is_rah_doppelt_l);
    public bool is_rah_doppelt_r;
    public const string en_is_rah_doppelt_r = nameof(is_rah_doppelt_r);
    public bool is_rah_doppelt_o;
    public const string en_is_rah_doppelt_o = nameof(is_rah_doppelt_o);
    public bool is_rah_doppelt_u;
    public const string en_is_rah_doppelt_u = nameof(is_rah_doppelt_u);
    public Dim rah_doppelt_l;
    public const string en_rah_doppelt_l = nameof(rah_doppelt_l);
    public Dim rah_doppelt_r;
    public const string en_rah_doppelt_r = nameof(rah_doppelt_r);
    public Dim rah_doppelt_o;
    public const string en_rah_doppelt_o = nameof(rah_doppelt_o);
    public Dim rah_doppelt_u;
    public const string en_rah_doppelt_u = nameof(rah_doppelt_u);
    public int abdeckblech_count;
    public const string en_abdeckblech_count = nameof(abdeckblech_count);
    public bool mittenvst_fix;
    public const string en_mittenvst_fix = nameof(mittenvst_fix);
    public int mittenvst_count;
    public const string en_mittenvst_count = nameof(mittenvst_count);
    /// <summary>
    /// Fin pitch; init sets 2.5 mm, and wt_typ_string prints it with at most one decimal.
    /// </summary>
    public Dim lam_teil;
    public const string en_lam_teil = nameof(lam_teil);
    public bool lam_staerke_fixed;
    public const string en_lam_staerke_fixed = nameof(lam_staerke_fixed);
    public Dim lam_staerke;
    public const string en_lam_staerke = nameof(lam_staerke);
    public bool fluchtend;
    public const string en_fluchtend = nameof(fluchtend);
    /// <summary>
    /// Stored tube outer diameter as entered, printed in the type string with one decimal;
    /// rohr_adia below instead reads the current tube object.
    /// </summary>
    public Dim rohr_adia_org;
    public const string en_rohr_adia_org = nameof(rohr_adia_org);
    public Dim rohr_wandst_org;
    public const string en_rohr_wandst_org = nameof(rohr_wandst_org);
    public Dim rohr_aufw;
    public const string en_rohr_aufw = nameof(rohr_aufw);
    public Dim raster_h;
    public const string en_raster_h = nameof(raster_h);
    public Dim raster_t;
    public const string en_raster_t = nameof(raster_t);
    /// <summary>
    /// Number of tubes that RH subtracts from the count that fits into HB.
    /// </summary>
    public int RH_frei;
    public const string en_RH_frei = nameof(RH_frei);
    /// <summary>
    /// Row count as a double; wt_typ_string formats it with "0.#", so 2 prints as "2" and 1.5 as
    /// "1.5".
    /// </summary>
    public double RR;
    public const string en_RR = nameof(RR);
    /// <summary>
    /// Circuit count, a double like RR, but printed with no decimals in the type string.
    /// </summary>
    public double Kreise;
    public const string en_Kreise = nameof(Kreise);
    public bool Kreise_fixed;
    public const string en_Kreise_fixed = nameof(Kreise_fixed);
    public bool Gegenstrom;
    public const string en_Gegenstrom = nameof(Gegenstrom);
    public bool sam_fixed;
    public const string en_sam_fixed = nameof(sam_fixed);
    public int select_luft_bez;
    public const string en_select_luft_bez = nameof(select_luft_bez);
    public Dim luft_druck;
    public const string en_luft_druck = nameof(luft_druck);
    public Dim luft_temp_bez;
    public const string en_luft_temp_bez = nameof(luft_temp_bez);
    public double luft_relfeu_bez;
    public const string en_luft_relfeu_bez = nameof(luft_relfeu_bez);
    public bool luft_dichte_fixed;
    public const string en_luft_dichte_fixed = nameof(luft_dichte_fixed);
    public Dim luft_dichte;
    public const string en_luft_dichte = nameof(luft_dichte);
    public int select_luftstrom;
    public const string en_select_luftstrom = nameof(select_luftstrom);
    public Dim luft_volstrom;
    public const string en_luft_volstrom = nameof(luft_volstrom);
    public Dim luft_masstrom;
    public const string en_luft_masstrom = nameof(luft_masstrom);
    public int select_LE;
    public const string en_select_LE = nameof(select_LE);
    public Dim luft_temp_ein;
    public const string en_luft_temp_ein = nameof(luft_temp_ein);
    public double luft_relfeu_ein;
    public const string en_luft_relfeu_ein = nameof(luft_relfeu_ein);
    public double luft_absfeu_ein;
    public const string en_luft_absfeu_ein = nameof(luft_absfeu_ein);
    public int select_LA;
    public const string en_select_LA = nameof(select_LA);
    public Dim luft_temp_aus;
    public const string en_luft_temp_aus = nameof(luft_temp_aus);
    public double luft_relfeu_aus;
    public const string en_luft_relfeu_aus = nameof(luft_relfeu_aus);
    public double luft_absfeu_aus;
    public const string en_luft_absfeu_aus = nameof(luft_absfeu_aus);
    public string med_typ;
    public const string en_med_typ = nameof(med_typ);
    public double med_konz;
    public const string en_med_konz = nameof(med_konz);
    public int select_KA;
    public const string en_select_KA = nameof(select_KA);
    public Dim med_druck_max;
    public const string en_med_druck_max = nameof(med_druck_max);
    public Dim med_volstrom;
    public const string en_med_volstrom = nameof(med_volstrom);
    public Dim med_masstrom;
    public const string en_med_masstrom = nameof(med_masstrom);
    public Dim med_temp_ein;
    public const string en_med_temp_ein = nameof(med_temp_ein);
    public Dim med_temp_aus;
    public const string en_med_temp_aus = nameof(med_temp_aus);
    /// <summary>
    /// Saved and restored only through its key; extract_dict sets it to null when no entry in
    /// ts_wt_main.l_kernrohr has that key.
    /// </summary>
    public ns_clarion.to_kernrohr rohr_obj;
    public const string en_rohr_obj = nameof(rohr_obj);
    public ns_clarion.to_lamelle lamelle_obj;
    public const string en_lamelle_obj = nameof(lamelle_obj);
    public to_dbt_collector sam_obj;
    public const string en_sam_obj = nameof(sam_obj);
    public to_material lam_mat;
    public const string en_lam_mat = nameof(lam_mat);
    public to_material rah_mat;
    public const string en_rah_mat = nameof(rah_mat);
    public to_medium med;
    public const string en_med = nameof(med);

    // Rohre untereinander, Rohrmaße und Werkstoffe aus Rohr und Sammler
    public int RH => trunc_i(Dim_tools.dim2r(HB / raster_h) - RH_frei + 0.0001);
    /// <summary>
    /// With no tube object both diameters are 0 mm, so later code sees a zero size rather than a
    /// null.
    /// </summary>
    public Dim rohr_adia => rohr_obj?.adia ?? 0 * mm;
    public Dim rohr_idia => rohr_obj?.idia ?? 0 * mm;
    /// <summary>
    /// The material key comes from the tube or collector object, and mat_Cu is passed to get_mat as
    /// the fallback when there is no object.
    /// </summary>
    public to_material rohr_mat => ts_wt_main.get_mat(rohr_obj?.mat_key, ts_wt_main.mat_Cu);
    public to_material sam_mat => ts_wt_main.get_mat(sam_obj?.mat_key, ts_wt_main.mat_Cu);

    /// <summary>
    /// Every field gets a default through init, so a dictionary that lacks some keys still leaves a
    /// complete object behind.
    /// </summary>
    public to_kuehler_input_tw2()
    {
        init();
    }

    /// <summary>
    /// Sets every field to its default value. The values that are not zero are the fin pitch of 2.5
    /// mm and fin thickness of 0.12 mm, air at 1013.25 hPa, 20 °C and 50 % with a density of 1.2
    /// kg/m³, a medium running from 70 to 50 °C, water as the medium, aluminium fins and an FeZn
    /// frame. The tube, fin and collector objects start as null.
    /// </summary>
    public void init()
    {
        comment = "";
        nachrechnung = false;
        baugr = "";
        einbau = 0;
        HB = 0 * mm;
        LB = 0 * mm;
        bautiefe = 0 * mm;
        rah_l = 0 * mm;
        rah_r = 0 * mm;
        rah_o = 0 * mm;
        rah_u = 0 * mm;
        rah_ou = false;
        rah_staerke = 0 * mm;
        is_rah_doppelt_l = false;
        is_rah_doppelt_r = false;
        is_rah_doppelt_o = false;
        is_rah_doppelt_u = false;
        rah_doppelt_l = 0 * mm;
        rah_doppelt_r = 0 * mm;
        rah_doppelt_o = 0 * mm;
        rah_doppelt_u = 0 * mm;
        abdeckblech_count = 0;
        mittenvst_fix = false;
        mittenvst_count = 0;
        lam_teil = 2.5 * mm;
        lam_staerke_fixed = false;
        lam_staerke = 0.12 * mm;
        fluchtend = false;
        rohr_adia_org = 0 * mm;
        rohr_wandst_org = 0 * mm;
        rohr_aufw = 0 * mm;
        raster_h = 0 * mm;
        raster_t = 0 * mm;
        RH_frei = 0;
        // One row and one circuit, not zero, so the type string and any division by these counts
        // start from usable values.
        RR = 1;
        Kreise = 1;
        Kreise_fixed = false;
        // Counterflow is the default arrangement.
        Gegenstrom = true;
        sam_fixed = false;
        select_luft_bez = 0;
        luft_druck = 1013.25 * hPa;
        luft_temp_bez = Dim_tools.celsius(20);
        luft_relfeu_bez = 0.5;
        luft_dichte_fixed = false;
        luft_dichte = 1.2 * kg / m3;
        select_luftstrom = 0;
        luft_volstrom = 0 * m3 / hour;
        luft_masstrom = 0 * kg / hour;
        select_LE = 0;
        luft_temp_ein = Dim_tools.celsius(20);
        luft_relfeu_ein = 0.5;
        luft_absfeu_ein = 0;
        select_LA = 0;
        luft_temp_aus = Dim_tools.celsius(20);
        luft_relfeu_aus = 0.5;
        luft_absfeu_aus = 0;
        med_typ = "";
        med_konz = 0;
        select_KA = 0;
        med_druck_max = 0 * kPa;
        med_volstrom = 0 * l / hour;
        med_masstrom = 0 * kg / hour;
        med_temp_ein = Dim_tools.celsius(70);
        med_temp_aus = Dim_tools.celsius(50);
        rohr_obj = null;
        lamelle_obj = null;
        sam_obj = null;
        lam_mat = ts_wt_main.mat_Al;
        rah_mat = ts_wt_main.mat_FeZn;
        med = ts_wt_main.med_wasser;
    }
    /// <summary>
    /// Each value is stored as a plain number in the unit given as the last argument: lengths in
    /// mm, air pressure in hPa, medium pressure in kPa, flows per hour, densities in kg/m³.
    /// Temperatures go through set_dict_celsius. The derived properties RH, rohr_adia, rohr_idia,
    /// rohr_mat and sam_mat are not stored.
    /// </summary>
    public Dictionary<string, object> as_dict()
    {
        var d = new Dictionary<string, object>();
        set_dict(d, en_comment, comment);
        set_dict(d, en_nachrechnung, nachrechnung);
        set_dict(d, en_baugr, baugr);
        set_dict(d, en_einbau, einbau);
        set_dict(d, en_HB, HB, mm);
        set_dict(d, en_LB, LB, mm);
        set_dict(d, en_bautiefe, bautiefe, mm);
        set_dict(d, en_rah_l, rah_l, mm);
        set_dict(d, en_rah_r, rah_r, mm);
        set_dict(d, en_rah_o, rah_o, mm);
        set_dict(d, en_rah_u, rah_u, mm);
        set_dict(d, en_rah_ou, rah_ou);
        set_dict(d, en_rah_staerke, rah_staerke, mm);
        set_dict(d, en_is_rah_doppelt_l, is_rah_doppelt_l);
        set_dict(d, en_is_rah_doppelt_r, is_rah_doppelt_r);
        set_dict(d, en_is_rah_doppelt_o, is_rah_doppelt_o);
        set_dict(d, en_is_rah_doppelt_u, is_rah_doppelt_u);
        set_dict(d, en_rah_doppelt_l, rah_doppelt_l, mm);
        set_dict(d, en_rah_doppelt_r, rah_doppelt_r, mm);
        set_dict(d, en_rah_doppelt_o, rah_doppelt_o, mm);
        set_dict(d, en_rah_doppelt_u, rah_doppelt_u, mm);
        set_dict(d, en_abdeckblech_count, abdeckblech_count);
        set_dict(d, en_mittenvst_fix, mittenvst_fix);
        set_dict(d, en_mittenvst_count, mittenvst_count);
        set_dict(d, en_lam_teil, lam_teil, mm);
        set_dict(d, en_lam_staerke_fixed, lam_staerke_fixed);
        set_dict(d, en_lam_staerke, lam_staerke, mm);
        set_dict(d, en_fluchtend, fluchtend);
        set_dict(d, en_rohr_adia_org, rohr_adia_org, mm);
        set_dict(d, en_rohr_wandst_org, rohr_wandst_org, mm);
        set_dict(d, en_rohr_aufw, rohr_aufw, mm);
        set_dict(d, en_raster_h, raster_h, mm);
        set_dict(d, en_raster_t, raster_t, mm);
        set_dict(d, en_RH_frei, RH_frei);
        set_dict(d, en_RR, RR);
        set_dict(d, en_Kreise, Kreise);
        set_dict(d, en_Kreise_fixed, Kreise_fixed);
        set_dict(d, en_Gegenstrom, Gegenstrom);
        set_dict(d, en_sam_fixed, sam_fixed);
        set_dict(d, en_select_luft_bez, select_luft_bez);
        set_dict(d, en_luft_druck, luft_druck, hPa);
        // Temperatures are kept as Dim internally and written in °C; extract_dict reads them back
        // with try_get_dict_celsius, so the two methods must stay in step.
        set_dict_celsius(d, en_luft_temp_bez, luft_temp_bez);
        set_dict(d, en_luft_relfeu_bez, luft_relfeu_bez);
        set_dict(d, en_luft_dichte_fixed, luft_dichte_fixed);
        set_dict(d, en_luft_dichte, luft_dichte, kg / m3);
        set_dict(d, en_select_luftstrom, select_luftstrom);
        set_dict(d, en_luft_volstrom, luft_volstrom, m3 / hour);
        set_dict(d, en_luft_masstrom, luft_masstrom, kg / hour);
        set_dict(d, en_select_LE, select_LE);
        set_dict_celsius(d, en_luft_temp_ein, luft_temp_ein);
        set_dict(d, en_luft_relfeu_ein, luft_relfeu_ein);
        set_dict(d, en_luft_absfeu_ein, luft_absfeu_ein);
        set_dict(d, en_select_LA, select_LA);
        set_dict_celsius(d, en_luft_temp_aus, luft_temp_aus);
        set_dict(d, en_luft_relfeu_aus, luft_relfeu_aus);
        set_dict(d, en_luft_absfeu_aus, luft_absfeu_aus);
        set_dict(d, en_med_typ, med_typ);
        set_dict(d, en_med_konz, med_konz);
        set_dict(d, en_select_KA, select_KA);
        set_dict(d, en_med_druck_max, med_druck_max, kPa);
        set_dict(d, en_med_volstrom, med_volstrom, l / hour);
        set_dict(d, en_med_masstrom, med_masstrom, kg / hour);
        set_dict_celsius(d, en_med_temp_ein, med_temp_ein);
        set_dict_celsius(d, en_med_temp_aus, med_temp_aus);
        // Objects are stored by key alone, and a null object becomes "", which extract_dict then
        // looks up like any other key.
        set_dict(d, en_rohr_obj, rohr_obj?.key ?? "");
        set_dict(d, en_lamelle_obj, lamelle_obj?.key ?? "");
        set_dict(d, en_sam_obj, sam_obj?.key ?? "");
        set_dict(d, en_lam_mat, lam_mat?.key ?? "");
        set_dict(d, en_rah_mat, rah_mat?.key ?? "");
        set_dict(d, en_med, med?.key ?? "");
        return d;
    }

    /// <summary>
    /// Reads the fields in the same units that as_dict writes. The six object keys are resolved
    /// against the catalogue lists in ts_wt_main, and each is only touched when try_get_dict
    /// reports that its key exists.
    /// </summary>
    public void extract_dict(Dictionary<string, object> d)
    {
        // One buffer shared by all six key lookups; each lookup assigns it before it is read.
        string s = "";
        try_get_dict(d, en_comment, ref comment);
        try_get_dict(d, en_nachrechnung, ref nachrechnung);
        try_get_dict(d, en_baugr, ref baugr);
        try_get_dict(d, en_einbau, ref einbau);
        try_get_dict(d, en_HB, ref HB, mm);
        try_get_dict(d, en_LB, ref LB, mm);
        try_get_dict(d, en_bautiefe, ref bautiefe, mm);
        try_get_dict(d, en_rah_l, ref rah_l, mm);
        try_get_dict(d, en_rah_r, ref rah_r, mm);
        try_get_dict(d, en_rah_o, ref rah_o, mm);
        try_get_dict(d, en_rah_u, ref rah_u, mm);
        try_get_dict(d, en_rah_ou, ref rah_ou);
        try_get_dict(d, en_rah_staerke, ref rah_staerke, mm);
        try_get_dict(d, en_is_rah_doppelt_l, ref is_rah_doppelt_l);
        try_get_dict(d, en_is_rah_doppelt_r, ref is_rah_doppelt_r);
        try_get_dict(d, en_is_rah_doppelt_o, ref is_rah_doppelt_o);
        try_get_dict(d, en_is_rah_doppelt_u, ref is_rah_doppelt_u);
        try_get_dict(d, en_rah_doppelt_l, ref rah_doppelt_l, mm);
        try_get_dict(d, en_rah_doppelt_r, ref rah_doppelt_r, mm);
        try_get_dict(d, en_rah_doppelt_o, ref rah_doppelt_o, mm);
        try_get_dict(d, en_rah_doppelt_u, ref rah_doppelt_u, mm);
        try_get_dict(d, en_abdeckblech_count, ref abdeckblech_count);
        try_get_dict(d, en_mittenvst_fix, ref mittenvst_fix);
        try_get_dict(d, en_mittenvst_count, ref mittenvst_count);
        try_get_dict(d, en_lam_teil, ref lam_teil, mm);
        try_get_dict(d, en_lam_staerke_fixed, ref lam_staerke_fixed);
        try_get_dict(d, en_lam_staerke, ref lam_staerke, mm);
        try_get_dict(d, en_fluchtend, ref fluchtend);
        try_get_dict(d, en_rohr_adia_org, ref rohr_adia_org, mm);
        try_get_dict(d, en_rohr_wandst_org, ref rohr_wandst_org, mm);
        try_get_dict(d, en_rohr_aufw, ref rohr_aufw, mm);
        try_get_dict(d, en_raster_h, ref raster_h, mm);
        try_get_dict(d, en_raster_t, ref raster_t, mm);
        try_get_dict(d, en_RH_frei, ref RH_frei);
        try_get_dict(d, en_RR, ref RR);
        try_get_dict(d, en_Kreise, ref Kreise);
        try_get_dict(d, en_Kreise_fixed, ref Kreise_fixed);
        try_get_dict(d, en_Gegenstrom, ref Gegenstrom);
        try_get_dict(d, en_sam_fixed, ref sam_fixed);
        try_get_dict(d, en_select_luft_bez, ref select_luft_bez);
        try_get_dict(d, en_luft_druck, ref luft_druck, hPa);
        try_get_dict_celsius(d, en_luft_temp_bez, ref luft_temp_bez);
        try_get_dict(d, en_luft_relfeu_bez, ref luft_relfeu_bez);
        try_get_dict(d, en_luft_dichte_fixed, ref luft_dichte_fixed);
        try_get_dict(d, en_luft_dichte, ref luft_dichte, kg / m3);
        try_get_dict(d, en_select_luftstrom, ref select_luftstrom);
        try_get_dict(d, en_luft_volstrom, ref luft_volstrom, m3 / hour);
        try_get_dict(d, en_luft_masstrom, ref luft_masstrom, kg / hour);
        try_get_dict(d, en_select_LE, ref select_LE);
        try_get_dict_celsius(d, en_luft_temp_ein, ref luft_temp_ein);
        try_get_dict(d, en_luft_relfeu_ein, ref luft_relfeu_ein);
        try_get_dict(d, en_luft_absfeu_ein, ref luft_absfeu_ein);
        try_get_dict(d, en_select_LA, ref select_LA);
        try_get_dict_celsius(d, en_luft_temp_aus, ref luft_temp_aus);
        try_get_dict(d, en_luft_relfeu_aus, ref luft_relfeu_aus);
        try_get_dict(d, en_luft_absfeu_aus, ref luft_absfeu_aus);
        try_get_dict(d, en_med_typ, ref med_typ);
        try_get_dict(d, en_med_konz, ref med_konz);
        try_get_dict(d, en_select_KA, ref select_KA);
        try_get_dict(d, en_med_druck_max, ref med_druck_max, kPa);
        try_get_dict(d, en_med_volstrom, ref med_volstrom, l / hour);
        try_get_dict(d, en_med_masstrom, ref med_masstrom, kg / hour);
        try_get_dict_celsius(d, en_med_temp_ein, ref med_temp_ein);
        try_get_dict_celsius(d, en_med_temp_aus, ref med_temp_aus);
        // FirstOrDefault gives null for a key missing from the list, so an unknown or empty key
        // clears the tube, fin or collector rather than keeping the previous one.
        if (try_get_dict(d, en_rohr_obj, ref s)) rohr_obj = ts_wt_main.l_kernrohr.FirstOrDefault(x => x.key == s);
        if (try_get_dict(d, en_lamelle_obj, ref s)) lamelle_obj = ts_wt_main.l_lamelle.FirstOrDefault(x => x.key == s);
        if (try_get_dict(d, en_sam_obj, ref s)) sam_obj = ts_wt_main.l_sammler.FirstOrDefault(x => x.key == s);
        // Materials fall back to the same defaults as init: aluminium for the fins and FeZn for
        // the frame.
        if (try_get_dict(d, en_lam_mat, ref s)) lam_mat = ts_wt_main.get_mat(s, ts_wt_main.mat_Al);
        if (try_get_dict(d, en_rah_mat, ref s)) rah_mat = ts_wt_main.get_mat(s, ts_wt_main.mat_FeZn);
        // Unlike the other objects, a medium key that get_med cannot resolve keeps the current
        // medium.
        if (try_get_dict(d, en_med, ref s)) med = ts_wt_main.get_med(s) ?? med;
    }

    /// <summary>
    /// Returns without a change when the source is null or of another type. Because the method is
    /// virtual, a derived type can override it, and Clone reaches that override.
    /// </summary>
    public virtual void copy_from(object src0)
    {
        var src = src0 as to_kuehler_input_tw2;
        if (src == null) return;
        comment = src.comment;
        nachrechnung = src.nachrechnung;
        baugr = src.baugr;
        einbau = src.einbau;
        HB = src.HB;
        LB = src.LB;
        bautiefe = src.bautiefe;
        rah_l = src.rah_l;
        rah_r = src.rah_r;
        rah_o = src.rah_o;
        rah_u = src.rah_u;
        rah_ou = src.rah_ou;
        rah_staerke = src.rah_staerke;
        is_rah_doppelt_l = src.is_rah_doppelt_l;
        is_rah_doppelt_r = src.is_rah_doppelt_r;
        is_rah_doppelt_o = src.is_rah_doppelt_o;
        is_rah_doppelt_u = src.is_rah_doppelt_u;
        rah_doppelt_l = src.rah_doppelt_l;
        rah_doppelt_r = src.rah_doppelt_r;
        rah_doppelt_o = src.rah_doppelt_o;
        rah_doppelt_u = src.rah_doppelt_u;
        abdeckblech_count = src.abdeckblech_count;
        mittenvst_fix = src.mittenvst_fix;
        mittenvst_count = src.mittenvst_count;
        lam_teil = src.lam_teil;
        lam_staerke_fixed = src.lam_staerke_fixed;
        lam_staerke = src.lam_staerke;
        fluchtend = src.fluchtend;
        rohr_adia_org = src.rohr_adia_org;
        rohr_wandst_org = src.rohr_wandst_org;
        rohr_aufw = src.rohr_aufw;
        raster_h = src.raster_h;
        raster_t = src.raster_t;
        RH_frei = src.RH_frei;
        RR = src.RR;
        Kreise = src.Kreise;
        Kreise_fixed = src.Kreise_fixed;
        Gegenstrom = src.Gegenstrom;
        sam_fixed = src.sam_fixed;
        select_luft_bez = src.select_luft_bez;
        luft_druck = src.luft_druck;
        luft_temp_bez = src.luft_temp_bez;
        luft_relfeu_bez = src.luft_relfeu_bez;
        luft_dichte_fixed = src.luft_dichte_fixed;
        luft_dichte = src.luft_dichte;
        select_luftstrom = src.select_luftstrom;
        luft_volstrom = src.luft_volstrom;
        luft_masstrom = src.luft_masstrom;
        select_LE = src.select_LE;
        luft_temp_ein = src.luft_temp_ein;
        luft_relfeu_ein = src.luft_relfeu_ein;
        luft_absfeu_ein = src.luft_absfeu_ein;
        select_LA = src.select_LA;
        luft_temp_aus = src.luft_temp_aus;
        luft_relfeu_aus = src.luft_relfeu_aus;
        luft_absfeu_aus = src.luft_absfeu_aus;
        med_typ = src.med_typ;
        med_konz = src.med_konz;
        select_KA = src.select_KA;
        med_druck_max = src.med_druck_max;
        med_volstrom = src.med_volstrom;
        med_masstrom = src.med_masstrom;
        med_temp_ein = src.med_temp_ein;
        med_temp_aus = src.med_temp_aus;
        // These are reference assignments, so the copy and the source point to the same tube, fin,
        // collector, material and medium objects.
        rohr_obj = src.rohr_obj;
        lamelle_obj = src.lamelle_obj;
        sam_obj = src.sam_obj;
        lam_mat = src.lam_mat;
        rah_mat = src.rah_mat;
        med = src.med;
    }

    /// <summary>
    /// Creates an instance of the runtime type, so a derived object clones as its own type; that
    /// type therefore needs a public parameterless constructor. The constructor runs init first,
    /// and copy_from then overwrites the defaults.
    /// </summary>
    public to_kuehler_input_tw2 Clone()
    {
        var c = (to_kuehler_input_tw2)System.Activator.CreateInstance(GetType());
        c.copy_from(this);
        return c;
    }

    // Typbezeichnung: W / Rohre / Länge / Reihen R / Kreise K / Lamellenteilung Rohr,Außendurchmesser/Lamelle
    public string wt_typ_string()
    {
        // Example: RH 38, LB 1200 mm, RR 2, Kreise 4, lam_teil 2.5 mm and rohr_adia_org 12 mm give
        // "W / 38 / 1200 / 2 R / 4 K / 2.5 " followed by the tube material key, ",12.0/", the fin
        // material key and, only when the fin suffix is not blank, "-" and the suffix. A null
        // material adds nothing, since concatenating a null string yields an empty string.
        return "W / " + format(RH)
            + " / " + format_print(Dim_tools.dim2r(LB / mm), "0")
            + " / " + format_print(RR, "0.#") + " R / " + format_print(Kreise, "0") + " K / "
            + format_print(Dim_tools.dim2r(lam_teil / mm), "0.#")
            + " " + rohr_mat?.key + "," + format_print(Dim_tools.dim2r(rohr_adia_org / mm), "0.0")
            + "/" + lam_mat?.key
            + (IsNullOrWhiteSpace(lamelle_obj?.suffix) ? "" : "-" + lamelle_obj?.suffix);
    }

    // Maße einer Baugröße: Rahmen (sonst die der Lamelle), berippte Höhe und Länge, Bautiefe
    public void from_grpos(to_grpos gr)
    {
        // The frames must be set before HB and LB, because those two subtract the new frame
        // values. Example: HGES 1100 mm, RAHO 50 mm, RAHU 50 mm and HB 0 give HB 1000 mm. A TGES
        // of zero keeps the previous bautiefe.
        baugr = gr.NAME;
        if (!gr.TGES.is_zero()) bautiefe = gr.TGES;
        // The fin's frame value is the alternative that if_0 uses when the record has zero; with
        // no fin the alternative is 0 mm.
        rah_o = gr.RAHO.if_0(lamelle_obj?.rah_o ?? 0.0 * mm);
        rah_u = gr.RAHU.if_0(lamelle_obj?.rah_u ?? 0.0 * mm);
        rah_l = gr.RAHL.if_0(lamelle_obj?.rah_l ?? 0.0 * mm);
        rah_r = gr.RAHR.if_0(lamelle_obj?.rah_r ?? 0.0 * mm);
        HB = gr.HB.if_0(gr.HGES - (rah_o + rah_u));
        LB = gr.LB.if_0(gr.LGES - (rah_l + rah_r));
    }
}
}
