/*
 * Holds the inputs for a heat-exchanger calculation in three field groups: g_ for geometry and
 * materials, then two parallel sets of air, coolant and flow settings prefixed a_ and n_. Each
 * field has a default value and a key constant. as_dict writes every field under its key, and
 * extract_dict reads the same keys back into the fields. Dimensioned values are passed with a
 * unit, or through the Celsius variants for temperatures. A key and unit pair must match in both
 * methods for a value to survive a round trip. The coolant is saved as a key into
 * ts_wt_main.l_medium or as free text marked with a leading "#".
 */
using System.Collections.Generic;
using System.Linq;
using ns_mat_classes;
using ns_tools;
using static ns_tools.Dim;
using static ns_tools.ts_tools;

namespace ns_wt20
{
public class to_kuehler_input_tw : ti_ini_dict
{
    #region en_...
    /// <summary>
    /// Geometry defaults. Most key constants use nameof, so the dictionary key follows the field
    /// name.
    /// </summary>
    public string g_WT_Typ = "VDI";
    public const string en_g_WT_Typ = nameof(g_WT_Typ);
    public Dim g_b = 920 * mm;
    public const string en_g_b = nameof(g_b);
    public Dim g_h = 720 * mm;
    public const string en_g_h = nameof(g_h);
    public Dim g_lam_teil = 2.4 * mm;
    /// <summary>
    /// The stored key is "g_t_R", not the field name. Renaming g_lam_teil keeps existing
    /// dictionaries readable, but changing this string breaks them. The same applies to g_delta_R,
    /// g_s_q, g_s_l, g_n_q and g_n_l below.
    /// </summary>
    public const string en_g_t_R = "g_t_R";
    public Dim g_lam_staerke = 0.15 * mm;
    public const string en_g_delta_R = "g_delta_R";
    public Dim g_lambda_R = 190 * W / (m * K);
    public const string en_g_lambda_R = nameof(g_lambda_R);
    public Dim g_d_a = 13.2 * mm;
    public const string en_g_d_a = nameof(g_d_a);
    public Dim g_d_i = 12.4 * mm;
    public const string en_g_d_i = nameof(g_d_i);
    public Dim g_raster_h = 31.6 * mm;
    public const string en_g_s_q = "g_s_q";
    public Dim g_raster_t = 27.8 * mm;
    public const string en_g_s_l = "g_s_l";
    /// <summary>
    /// Plain double with no unit, written under the key "g_n_q".
    /// </summary>
    public double g_RH = 22;
    public const string en_g_n_q = "g_n_q";
    public Dim g_lambda_W = 372 * W / (m * K);
    public const string en_g_lambda_W = nameof(g_lambda_W);
    /// <summary>
    /// Plain double with no unit, written under the key "g_n_l". It is a separate entry from n_n_l.
    /// </summary>
    public double g_RR = 6;
    public const string en_g_n_l = "g_n_l";
    public bool g_fluchtend = false;
    public const string en_g_fluchtend = nameof(g_fluchtend);
    public double g_Kreise = 1;
    public const string en_g_Kreise = nameof(g_Kreise);

    /// <summary>
    /// This a_ group and the n_ group below start from identical defaults. The a_ group also has
    /// outlet-air fields (luft_temp_aus, phi_LA, x_LA), which the n_ group lacks.
    /// </summary>
    public string a_Strömungsform = "Gegenstrom";
    public const string en_a_Strömungsform = nameof(a_Strömungsform);
    public Dim a_p_ges = 1013 * mbar;
    public const string en_a_p_ges = nameof(a_p_ges);
    public Dim a_V_dot_L = 6654.6572 * m3 / hour;
    public const string en_a_V_dot_L = nameof(a_V_dot_L);
    public Dim a_theta_Bezug = Dim_tools.celsius(20);
    public const string en_a_theta_Bezug = nameof(a_theta_Bezug);
    public double a_phi_Bezug = 0.5;
    public const string en_a_phi_Bezug = nameof(a_phi_Bezug);
    public Dim a_luft_temp_ein = Dim_tools.celsius(32);
    public const string en_a_luft_temp_ein = nameof(a_luft_temp_ein);
    public double a_phi_LE = 0.5015;
    public const string en_a_phi_LE = nameof(a_phi_LE);
    /// <summary>
    /// Kept as a plain double by converting the dimensioned g/kg value with Dim_tools.dim2r, so it
    /// is saved without a unit argument.
    /// </summary>
    public double a_x_LE = Dim_tools.dim2r(0 * g / kg);
    public const string en_a_x_LE = nameof(a_x_LE);
    public Dim a_luft_temp_aus = Dim_tools.celsius(17);
    public const string en_a_luft_temp_aus = nameof(a_luft_temp_aus);
    public double a_phi_LA = 0.99;
    public const string en_a_phi_LA = nameof(a_phi_LA);
    public double a_x_LA = Dim_tools.dim2r(0 * g / kg);
    public const string en_a_x_LA = nameof(a_x_LA);
    public string a_Kühlmittel_Typ = "Wasser";
    /// <summary>
    /// Resolved medium object, or null when the coolant is free text. It has no key of its own and
    /// is saved only through en_a_Kühlmittel_Typ.
    /// </summary>
    public to_medium a_Kühlmittel = null;
    public const string en_a_Kühlmittel_Typ = nameof(a_Kühlmittel_Typ);
    public double a_Konz = 0.45;
    public const string en_a_Konz = nameof(a_Konz);
    public Dim a_V_dot_K = 5760.7263 * l / hour;
    public const string en_a_V_dot_K = nameof(a_V_dot_K);
    public Dim a_med_temp_ein = Dim_tools.celsius(7);
    public const string en_a_med_temp_ein = nameof(a_med_temp_ein);

    public string n_Strömungsform = "Gegenstrom";
    public const string en_n_Strömungsform = nameof(n_Strömungsform);
    public Dim n_p_ges = 1013 * mbar;
    public const string en_n_p_ges = nameof(n_p_ges);
    public Dim n_V_dot_L = 6654.6572 * m3 / hour;
    public const string en_n_V_dot_L = nameof(n_V_dot_L);
    public Dim n_theta_Bezug = Dim_tools.celsius(20);
    public const string en_n_theta_Bezug = nameof(n_theta_Bezug);
    public double n_phi_Bezug = 0.5;
    public const string en_n_phi_Bezug = nameof(n_phi_Bezug);
    public Dim n_luft_temp_ein = Dim_tools.celsius(32);
    public const string en_n_luft_temp_ein = nameof(n_luft_temp_ein);
    public double n_phi_LE = 0.5015;
    public const string en_n_phi_LE = nameof(n_phi_LE);
    public double n_x_LE = Dim_tools.dim2r(0 * g / kg);
    public const string en_n_x_LE = nameof(n_x_LE);
    public string n_Kühlmittel_Typ = "Wasser";
    /// <summary>
    /// Same role as a_Kühlmittel, for the n_ group. It is saved only through en_n_Kühlmittel_Typ.
    /// </summary>
    public to_medium n_Kühlmittel = null;
    public const string en_n_Kühlmittel_Typ = nameof(n_Kühlmittel_Typ);
    public double n_Konz = 0.45;
    public const string en_n_Konz = nameof(n_Konz);
    public Dim n_V_dot_K = 5760.7263 * l / hour;
    public const string en_n_V_dot_K = nameof(n_V_dot_K);
    public Dim n_med_temp_ein = Dim_tools.celsius(7);
    public const string en_n_med_temp_ein = nameof(n_med_temp_ein);
    /// <summary>
    /// Present only in the n_ group, and written under its own key "n_n_l".
    /// </summary>
    public double n_n_l = 6;
    public const string en_n_n_l = nameof(n_n_l);
    #endregion

    /// <summary>
    /// Builds a new dictionary on each call with one entry per key constant. Dimensioned values are
    /// written together with the unit given here, and extract_dict reads them back with the same
    /// unit.
    /// </summary>
    public Dictionary<string, object> as_dict()
    {
        var data = new Dictionary<string, object>();
        #region GW
        set_dict(data, en_g_WT_Typ, g_WT_Typ);
        set_dict(data, en_g_b, g_b, mm);
        set_dict(data, en_g_h, g_h, mm);
        set_dict(data, en_g_t_R, g_lam_teil, mm);
        set_dict(data, en_g_delta_R, g_lam_staerke, mm);
        set_dict(data, en_g_lambda_R, g_lambda_R, W/(m*K));
        set_dict(data, en_g_d_a, g_d_a, mm);
        set_dict(data, en_g_d_i, g_d_i, mm);
        set_dict(data, en_g_s_q, g_raster_h, mm);
        set_dict(data, en_g_s_l, g_raster_t, mm);
        set_dict(data, en_g_n_q, g_RH);
        set_dict(data, en_g_lambda_W, g_lambda_W, W/(m*K));
        set_dict(data, en_g_n_l, g_RR);
        set_dict(data, en_g_fluchtend, g_fluchtend);
        set_dict(data, en_g_Kreise, g_Kreise);
        #endregion

        #region Außen
        set_dict(data, en_a_Strömungsform, a_Strömungsform);
        set_dict(data, en_a_p_ges, a_p_ges, mbar);
        set_dict(data, en_a_V_dot_L, a_V_dot_L, m3/hour);
        // Temperatures are passed through the Celsius helper instead of a unit, matching
        // try_get_dict_celsius in extract_dict.
        set_dict_celsius(data, en_a_theta_Bezug, a_theta_Bezug);
        set_dict(data, en_a_phi_Bezug, a_phi_Bezug);
        set_dict_celsius(data, en_a_luft_temp_ein, a_luft_temp_ein);
        set_dict(data, en_a_phi_LE, a_phi_LE);
        set_dict(data, en_a_x_LE, a_x_LE);
        set_dict_celsius(data, en_a_luft_temp_aus, a_luft_temp_aus);
        set_dict(data, en_a_phi_LA, a_phi_LA);
        set_dict(data, en_a_x_LA, a_x_LA);
        // If a medium object is set, its key is written. Otherwise "#" is prepended to the
        // free-text type. For example, a null a_Kühlmittel with type "Wasser" gives "#Wasser".
        set_dict(data, en_a_Kühlmittel_Typ, a_Kühlmittel?.key ?? $"#{a_Kühlmittel_Typ}");
        set_dict(data, en_a_Konz, a_Konz);
        set_dict(data, en_a_V_dot_K, a_V_dot_K, l/hour);
        set_dict_celsius(data, en_a_med_temp_ein, a_med_temp_ein);
        #endregion

        #region Neben
        set_dict(data, en_n_Strömungsform, n_Strömungsform);
        set_dict(data, en_n_p_ges, n_p_ges, mbar);
        set_dict(data, en_n_V_dot_L, n_V_dot_L, m3 / hour);
        set_dict_celsius(data, en_n_theta_Bezug, n_theta_Bezug);
        set_dict(data, en_n_phi_Bezug, n_phi_Bezug);
        set_dict_celsius(data, en_n_luft_temp_ein, n_luft_temp_ein);
        set_dict(data, en_n_phi_LE, n_phi_LE);
        set_dict(data, en_n_x_LE, n_x_LE);
        // Same coolant encoding as for the a_ group.
        set_dict(data, en_n_Kühlmittel_Typ, n_Kühlmittel?.key ?? $"#{n_Kühlmittel_Typ}");
        set_dict(data, en_n_Konz, n_Konz);
        set_dict(data, en_n_V_dot_K, n_V_dot_K, l/hour);
        set_dict_celsius(data, en_n_med_temp_ein, n_med_temp_ein);
        set_dict(data, en_n_n_l, n_n_l);
        #endregion
        return data;
    }

    /// <summary>
    /// Fills the fields from a dictionary using the same keys and units as as_dict. Only the
    /// coolant entries depend on the bool that try_get_dict returns.
    /// </summary>
    public void extract_dict(Dictionary<string, object> d)
    {
        // Scratch buffer shared by both coolant reads. Each block uses it only when its own
        // try_get_dict call returns true.
        string s = "";
        #region GW
        try_get_dict(d, en_g_WT_Typ, ref g_WT_Typ);
        try_get_dict(d, en_g_b, ref g_b, mm);
        try_get_dict(d, en_g_h, ref g_h, mm);
        try_get_dict(d, en_g_t_R, ref g_lam_teil, mm);
        try_get_dict(d, en_g_delta_R, ref g_lam_staerke, mm);
        try_get_dict(d, en_g_lambda_R, ref g_lambda_R, W/(m*K));
        try_get_dict(d, en_g_d_a, ref g_d_a, mm);
        try_get_dict(d, en_g_d_i, ref g_d_i, mm);
        try_get_dict(d, en_g_s_q, ref g_raster_h, mm);
        try_get_dict(d, en_g_s_l, ref g_raster_t, mm);
        try_get_dict(d, en_g_n_q, ref g_RH);
        try_get_dict(d, en_g_lambda_W, ref g_lambda_W, W/(m*K));
        try_get_dict(d, en_g_n_l, ref g_RR);
        try_get_dict(d, en_g_fluchtend, ref g_fluchtend);
        try_get_dict(d, en_g_Kreise, ref g_Kreise);
        #endregion

        #region Außen
        try_get_dict(d, en_a_Strömungsform, ref a_Strömungsform);
        try_get_dict(d, en_a_p_ges, ref a_p_ges, mbar);
        try_get_dict(d, en_a_V_dot_L, ref a_V_dot_L, m3/hour);
        try_get_dict_celsius(d, en_a_theta_Bezug, ref a_theta_Bezug);
        try_get_dict(d, en_a_phi_Bezug, ref a_phi_Bezug);
        try_get_dict_celsius(d, en_a_luft_temp_ein, ref a_luft_temp_ein);
        try_get_dict(d, en_a_phi_LE, ref a_phi_LE);
        try_get_dict(d, en_a_x_LE, ref a_x_LE);
        try_get_dict_celsius(d, en_a_luft_temp_aus, ref a_luft_temp_aus);
        try_get_dict(d, en_a_phi_LA, ref a_phi_LA);
        try_get_dict(d, en_a_x_LA, ref a_x_LA);
        // The else pairs with the StartsWith test, so a missing key leaves both coolant fields
        // unchanged.
        if(try_get_dict(d, en_a_Kühlmittel_Typ, ref s))
            if(s.StartsWith("#"))
            {
                // A "#" entry is free text. The type is set from the rest of the string via
                // ts_tools.substring, and any resolved medium is cleared.
                a_Kühlmittel_Typ = ts_tools.substring(s,1);
                a_Kühlmittel = null;
            }
            else
            {
                // Otherwise the string is treated as a medium key, and the first entry in
                // ts_wt_main.l_medium with an equal key is used. If none matches, a_Kühlmittel
                // becomes null.
                a_Kühlmittel = ts_wt_main.l_medium.Where(med => med.key == s).FirstOrDefault();
                // The type becomes display text: "* " plus the medium's name, or plus the raw key
                // if nothing matched. If the object is null, a later as_dict writes "#" followed
                // by this prefixed text.
                a_Kühlmittel_Typ = "* " + (a_Kühlmittel?.name ?? s);
            }
        try_get_dict(d, en_a_Konz, ref a_Konz);
        try_get_dict(d, en_a_V_dot_K, ref a_V_dot_K, l/hour);
        try_get_dict_celsius(d, en_a_med_temp_ein, ref a_med_temp_ein);
        #endregion

        #region Neben
        try_get_dict(d, en_n_Strömungsform, ref n_Strömungsform);
        try_get_dict(d, en_n_p_ges, ref n_p_ges, mbar);
        try_get_dict(d, en_n_V_dot_L, ref n_V_dot_L, m3/hour);
        try_get_dict_celsius(d, en_n_theta_Bezug, ref n_theta_Bezug);
        try_get_dict(d, en_n_phi_Bezug, ref n_phi_Bezug);
        try_get_dict_celsius(d, en_n_luft_temp_ein, ref n_luft_temp_ein);
        try_get_dict(d, en_n_phi_LE, ref n_phi_LE);
        try_get_dict(d, en_n_x_LE, ref n_x_LE);
        // Reuses s, which may still hold the a_ coolant value. Only the value taken when this call
        // returns true is used.
        if(try_get_dict(d, en_n_Kühlmittel_Typ, ref s))
            if(s.StartsWith("#"))
            {
                n_Kühlmittel_Typ = ts_tools.substring(s,1);
                n_Kühlmittel = null;
            }
            else
            {
                // Same lookup as for a_Kühlmittel. The first entry with an equal key wins, and no
                // match leaves null.
                n_Kühlmittel = ts_wt_main.l_medium.Where(med => med.key == s).FirstOrDefault();
                n_Kühlmittel_Typ = "* " + (n_Kühlmittel?.name ?? s);
            }
        try_get_dict(d, en_n_Konz, ref n_Konz);
        try_get_dict(d, en_n_V_dot_K, ref n_V_dot_K, l/hour);
        try_get_dict_celsius(d, en_n_med_temp_ein, ref n_med_temp_ein);
        // Read last. Its key is distinct from g_n_l, so it does not overwrite g_RR.
        try_get_dict(d, en_n_n_l, ref n_n_l);
        #endregion
    }
}
}
