/*
 * Holds the limits and defaults that a calculation uses: spacings, radius choices, gap ranges,
 * speeds, pressure losses, circle counts and the gap function. Each spacing has a fixed flag, and
 * the effective value comes from a local field or from a global default in ts_wt_main. as_dict and
 * extract_dict map every persisted field to a string key, giving units for dimensioned values.
 * extract_dict ends by calling refresh, which turns the stored expression text into f_auto_lam.
 */
namespace ns_wt20;

using ns_tools;
using ns_wpf_ex;
using System;
using System.Collections.Generic;
using System.Data.Linq;
using System.Reflection.Emit;
using System.Security.Policy;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using static ns_tools.ts_tools;

public class to_wt_calc_options : ti_ini_dict {
    /// <summary>
    /// These key strings are what is stored in the dictionary, and some differ from their field
    /// names: rr_range is "rr" and min_segment is "segment". Renaming a key leaves its saved value
    /// unread.
    /// </summary>
    const string en_abst_abdeck_fixed = "abst_abdeck_fixed";  // bool
    const string en_abst_abdeck = "abst_abdeck";  // Dim

    const string en_abst_sam_fixed = "abst_sam_fixed";  // bool
    const string en_abst_sam = "abst_sam";  // Dim

    const string en_abst_2sam_l_fixed = "abst_2sam_l_fixed";  // bool
    const string en_abst_2sam_l = "abst_2sam_l";  // Dim

    const string en_abst_2sam_t_fixed = "abst_2sam_t_fixed";  // bool
    const string en_abst_2sam_t = "abst_2sam_t";  // Dim

    const string en_rr_choice = "rr_choice";  // string
    const string en_rr_range = "rr";  // Dim

    const string en_lam_abst_e = "lam_abst_e";  // Dim
    const string en_lam_abst_k = "lam_abst_k";  // Dim

    const string en_lam_abst_e_vdi = "lam_abst_e_vdi";  // Dim
    const string en_lam_abst_k_vdi = "lam_abst_k_vdi";  // Dim

    const string en_lam_abst_step = "lam_abst_step";  // Dim

    const string en_fl_res = "fl_res";  // Dim

    const string en_med_geschw = "med_geschw";  // Dim

    const string en_anz_kreise = "anz_kreise";  // double
    const string en_kreise_gleich = "kreise_gleich";  // bool

    const string en_use_min_rr = "use_min_rr";  // bool

    const string en_luft_druckv = "luft_druckv";  // Dim

    const string en_med_druckv_e = "med_druckv_e";  // Dim
    const string en_med_druckv_k = "med_druckv_k";  // Dim

    const string en_med_druckv_we = "med_druckv_we";  // Dim
    const string en_med_druckv_wk = "med_druckv_wk";  // Dim

    const string en_min_segment = "segment";  // double (Ganzzahl)

    const string en_auto_lam = "auto_lam";  // string
    const string en_lam_abst_vorgabe = "lam_abst_vorgabe";  // string

    const string en_allow_befeuchtung = "allow_befeuchtung";  // bool

    const string en_sam_geschw_max = "sam_geschw_max";  // Dim

    // Abstände:
    //
    public bool   abst_abdeck_fixed = false;
    /// <summary>
    /// Each local value starts from the matching def0 value in ts_wt_main, but it only takes effect
    /// when its fixed flag is true.
    /// </summary>
    public Dim    abst_abdeck_local = ts_wt_main.abst_abdeck_def0;
    /// <summary>
    /// Unless fixed, the global ts_wt_main.abst_abdeck_def is read at each access, so later changes
    /// to the global show through. The same pattern holds for the three spacings below.
    /// </summary>
    public Dim    abst_abdeck => abst_abdeck_fixed ? abst_abdeck_local : ts_wt_main.abst_abdeck_def;

    public bool   abst_sam_fixed = false;
    public Dim    abst_sam_local = ts_wt_main.abst_sam_def0;
    public Dim    abst_sam    => abst_sam_fixed ? abst_sam_local : ts_wt_main.abst_sam_def;

    public bool   abst_2sam_l_fixed = false;
    public Dim    abst_2sam_l_local = ts_wt_main.abst_2sam_l_def0;
    public Dim    abst_2sam_l =>    abst_2sam_l_fixed ? abst_2sam_l_local : ts_wt_main.abst_2sam_l_def;

    public bool   abst_2sam_t_fixed = false;
    public Dim    abst_2sam_t_local = ts_wt_main.abst_2sam_t_def0;
    public Dim    abst_2sam_t =>    abst_2sam_t_fixed ? abst_2sam_t_local : ts_wt_main.abst_2sam_t_def;

    // Limits für Radien:
    //
    public to_range_set_s32 rr_set() {
        // Starts from every integer between the rounded min and max of mm_rr_range; with the
        // defaults 1 and 50 that is 1 through 50.
        to_range_set_s32 set = new();
        set.AddRange(ts_tools.round_i(mm_rr_range.min.dim2r()), ts_tools.round_i(mm_rr_range.max.dim2r()));

        to_range_set_s32 set_choice = new();
        // A blank rr_choice falls back to the global ts_wt_main.s_rr_choice.
        set_choice.AddRange(!string.IsNullOrWhiteSpace(rr_choice) ? rr_choice: ts_wt_main.s_rr_choice);
        // An empty choice set leaves the full range in place instead of cutting it to nothing.
        // Otherwise only the chosen values inside the range remain: with the defaults, the values
        // of "1..6;8;10;12;14;16" within 1 to 50.
        if (!set_choice.is_empty())
            set.Intersection(set_choice);

        return set;
    }
    public string   rr_choice = "1..6;8;10;12;14;16";
    public tr_min_max<Dim>  mm_rr_range = new tr_min_max<Dim>() { min = (Dim)1, max = (Dim)50 };

    // VDI Defaults
    //
    public tr_min_max<Dim>  mm_lam_abst_e = new tr_min_max<Dim>(){ min = 2*Dim.mm, max = 6*Dim.mm };
    /// <summary>
    /// Both gap range pairs start equal to their _vdi counterparts but are stored under separate
    /// keys, so either pair can be changed alone.
    /// </summary>
    public tr_min_max<Dim>  mm_lam_abst_k = new tr_min_max<Dim>(){ min = 2.5d*Dim.mm, max = 6*Dim.mm };
    
    public tr_min_max<Dim>  mm_lam_abst_e_vdi = new tr_min_max<Dim>(){ min = 2*Dim.mm, max = 6*Dim.mm };
    public tr_min_max<Dim>  mm_lam_abst_k_vdi = new tr_min_max<Dim>(){ min = 2.5d*Dim.mm, max = 6*Dim.mm };
    public Dim      lam_abst_step = 0.5*Dim.mm;

    // Flächenverlust bei max. axialem Versatz:
    public tr_min_max<Dim>  mm_fl_res = new tr_min_max<Dim>(){ min = (Dim)0, max = (Dim)0.5 };

    // Grenzen für Geschwindigkeiten:
    // init Scale (Eintrag, Austrag)
    public tr_min_max<Dim>  mm_med_geschw = new tr_min_max<Dim>() { min = 0*Dim.m/Dim.s, max = 100*Dim.m/Dim.s };
    /// <summary>
    /// Stored in m/s, the unit passed to set_dict and try_get_dict for it.
    /// </summary>
    public Dim sam_geschw_max = 2.5 * Dim.m / Dim.s;

    // Anzahl Kreise
    public tr_min_max<Dim>  mm_anz_kreise = new tr_min_max<Dim>(){ min = (Dim)1, max = (Dim)9999 };
    public bool             kreise_gleich = true;

    // maximaler radialer Versatz
    public bool             use_min_rr = false;

    // maximaler Luft-Druckverlust
    public tr_min_max<Dim>  mm_luft_druckv = new tr_min_max<Dim>(){ min = 0*Dim.Pa, max = 500*Dim.Pa };

    // maximaler Medium-Druckverlust in Einlaufkanalen
    public tr_min_max<Dim>  mm_med_druckv_e = new tr_min_max<Dim>(){ min = 0*Dim.kPa, max = 25*Dim.kPa };
    /// <summary>
    /// The constants are written in kPa but stored in Pa. This is consistent because the same unit
    /// is given on both read and write: the default 50 kPa is written as 50000.
    /// </summary>
    public tr_min_max<Dim>  mm_med_druckv_k = new tr_min_max<Dim>(){ min = 0*Dim.kPa, max = 50*Dim.kPa };
    // maximaler Medium-Druckverlust in Einlauf#s#Auslaufkanal
    public tr_min_max<Dim>  mm_med_druckv_we = new tr_min_max<Dim>(){ min = 0*Dim.kPa, max = 150*Dim.kPa };
    public tr_min_max<Dim>  mm_med_druckv_wk = new tr_min_max<Dim>(){ min = 0*Dim.kPa, max = 150*Dim.kPa };

    // minimales Segment bei Teilbefüllung festlegen
    public tr_min_max<Dim>  mm_segment = new tr_min_max<Dim>(){ min = (Dim)1, max = (Dim)9999 };

    // den min. laminaren Übergangsspalt zwischen Einträgen [refers to Global.mod]:
    public string s_auto_lam = "";
    public string s_lam_abst_vorgabe = "";
    /// <summary>
    /// Stays null until refresh runs, which extract_dict does at its end; an instance that is never
    /// loaded from a dictionary must call refresh before using it.
    /// </summary>
    public Func<Dim, Dim> f_auto_lam = null;  // [x -> y < x]

    // im Entdampfer nicht benutzt==>false:
    //
    public bool   allow_befeuchtung = false;

    /// <summary>
    /// Persists the local spacing values and flags rather than the effective spacings, so a value
    /// that is not fixed still follows the global default after it is read back.
    /// </summary>
    public Dictionary<string, object> as_dict() {
        var result = new Dictionary<string, object>();
        set_dict(result, en_abst_abdeck_fixed, abst_abdeck_fixed);
        // The unit given here must match the one in extract_dict for the same key, or values come
        // back scaled.
        set_dict(result, en_abst_abdeck, abst_abdeck_local, Dim.mm);

        set_dict(result, en_abst_sam_fixed, abst_sam_fixed);
        set_dict(result, en_abst_sam, abst_sam_local, Dim.mm);

        set_dict(result, en_abst_2sam_l_fixed, abst_2sam_l_fixed);
        set_dict(result, en_abst_2sam_l, abst_2sam_l_local, Dim.mm);

        set_dict(result, en_abst_2sam_t_fixed, abst_2sam_t_fixed);
        set_dict(result, en_abst_2sam_t, abst_2sam_t_local, Dim.mm);

        set_dict(result, en_rr_choice, rr_choice);
        // Ranges without a unit argument, like this one and mm_fl_res, mm_anz_kreise and
        // mm_segment, are stored as plain numbers.
        set_dict(result, en_rr_range, mm_rr_range);

        set_dict(result, en_lam_abst_e, mm_lam_abst_e, Dim.mm);
        set_dict(result, en_lam_abst_k, mm_lam_abst_k, Dim.mm);

        set_dict(result, en_lam_abst_e_vdi, mm_lam_abst_e_vdi, Dim.mm);
        set_dict(result, en_lam_abst_k_vdi, mm_lam_abst_k_vdi, Dim.mm);

        set_dict(result, en_lam_abst_step, lam_abst_step, Dim.mm);

        set_dict(result, en_fl_res, mm_fl_res);

        set_dict(result, en_med_geschw, mm_med_geschw, Dim.m / Dim.s);

        set_dict(result, en_anz_kreise, mm_anz_kreise);
        set_dict(result, en_kreise_gleich, kreise_gleich);

        set_dict(result, en_use_min_rr, use_min_rr);

        set_dict(result, en_luft_druckv, mm_luft_druckv, Dim.Pa);

        set_dict(result, en_med_druckv_e, mm_med_druckv_e, Dim.Pa);
        set_dict(result, en_med_druckv_k, mm_med_druckv_k, Dim.Pa);

        set_dict(result, en_med_druckv_we, mm_med_druckv_we, Dim.Pa);
        set_dict(result, en_med_druckv_wk, mm_med_druckv_wk, Dim.Pa);

        set_dict(result, en_min_segment, mm_segment);

        set_dict(result, en_auto_lam, s_auto_lam);
        set_dict(result, en_lam_abst_vorgabe, s_lam_abst_vorgabe);

        set_dict(result, en_allow_befeuchtung, allow_befeuchtung);

        set_dict(result, en_sam_geschw_max, sam_geschw_max, Dim.m / Dim.s);

        return result;
    }

    /// <summary>
    /// Reads the same keys with the same units as as_dict, writing into the fields by ref.
    /// </summary>
    public void extract_dict(Dictionary<string, object> d) {
        try_get_dict(d, en_abst_abdeck_fixed, ref abst_abdeck_fixed);
        try_get_dict(d, en_abst_abdeck, ref abst_abdeck_local, Dim.mm);

        try_get_dict(d, en_abst_sam_fixed, ref abst_sam_fixed);
        try_get_dict(d, en_abst_sam, ref abst_sam_local, Dim.mm);

        try_get_dict(d, en_abst_2sam_l_fixed, ref abst_2sam_l_fixed);
        try_get_dict(d, en_abst_2sam_l, ref abst_2sam_l_local, Dim.mm);

        try_get_dict(d, en_abst_2sam_t_fixed, ref abst_2sam_t_fixed);
        try_get_dict(d, en_abst_2sam_t, ref abst_2sam_t_local, Dim.mm);

        try_get_dict(d, en_rr_choice, ref rr_choice);
        try_get_dict(d, en_rr_range, ref mm_rr_range);

        try_get_dict(d, en_lam_abst_e, ref mm_lam_abst_e, Dim.mm);
        try_get_dict(d, en_lam_abst_k, ref mm_lam_abst_k, Dim.mm);

        try_get_dict(d, en_lam_abst_e_vdi, ref mm_lam_abst_e_vdi, Dim.mm);
        try_get_dict(d, en_lam_abst_k_vdi, ref mm_lam_abst_k_vdi, Dim.mm);

        try_get_dict(d, en_lam_abst_step, ref lam_abst_step, Dim.mm);

        try_get_dict(d, en_fl_res, ref mm_fl_res);

        try_get_dict(d, en_med_geschw, ref mm_med_geschw, Dim.m / Dim.s);

        try_get_dict(d, en_anz_kreise, ref mm_anz_kreise);
        try_get_dict(d, en_kreise_gleich, ref kreise_gleich);

        try_get_dict(d, en_use_min_rr, ref use_min_rr);

        try_get_dict(d, en_luft_druckv, ref mm_luft_druckv, Dim.Pa);

        try_get_dict(d, en_med_druckv_e, ref mm_med_druckv_e, Dim.Pa);
        try_get_dict(d, en_med_druckv_k, ref mm_med_druckv_k, Dim.Pa);

        try_get_dict(d, en_med_druckv_we, ref mm_med_druckv_we, Dim.Pa);
        try_get_dict(d, en_med_druckv_wk, ref mm_med_druckv_wk, Dim.Pa);

        try_get_dict(d, en_min_segment, ref mm_segment);

        try_get_dict(d, en_auto_lam, ref s_auto_lam);
        try_get_dict(d, en_lam_abst_vorgabe, ref s_lam_abst_vorgabe);

        try_get_dict(d, en_allow_befeuchtung, ref allow_befeuchtung);

        try_get_dict(d, en_sam_geschw_max, ref sam_geschw_max, Dim.m / Dim.s);

        // Must come after s_auto_lam is read so that f_auto_lam matches the loaded text.
        refresh();
    }

    /// <summary>
    /// The local text wins over the global one, and the built-in expression is used only when both
    /// are blank.
    /// </summary>
    public void refresh() {
        //
        // Standard-Spalt (die Funktion wird für jeden einen Spalt aufgerufen):
        //
        if (!string.IsNullOrWhiteSpace(s_auto_lam))
            f_auto_lam = to_calc.s2expr<Func<Dim, Dim>>(1, s_auto_lam);
        else if (!string.IsNullOrWhiteSpace(ts_wt_main.s_auto_lam_global))
            f_auto_lam = to_calc.s2expr<Func<Dim, Dim>>(1, ts_wt_main.s_auto_lam_global);
        else
            f_auto_lam = to_calc.s2expr<Func<Dim, Dim>>(1, "iff(x<2.01*mm, 0.12*mm, 0.18*mm)");
    }
}
