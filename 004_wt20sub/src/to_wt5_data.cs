/*
 * Holds the main calculation data and converts it to and from a string-keyed dictionary, using the
 * en_ constants below as keys. as_dict writes the geometry, each special value only when it is
 * set, and one nested dictionary per operating point; extract_dict reads the same keys back, so
 * both must keep the key names and the si_m unit in step.
 */
using ns_tools;
using System.Collections.Generic;

namespace ns_wt20
    {
/// <summary>Hauptdaten einer Luftheizer-Berechnung.</summary><remarks>Unabhängige Daten, die keine Eintragung im MdIX bekommen können.</remarks>
public class to_wt5_data : ti_ini_dict, ti_object
    {
    public to_geo_wt5 geo = ts_tools.create_object<to_geo_wt5>();
    public Dim special_strukturaufschlag;
    public double? special_Nu_C, special_Nu_n, special_C_xi, special_SD_r;
    /// <summary>
    /// Starts with one operating point named "1", so a new object has an entry before any load.
    /// </summary>
    public List<to_betrp_wt5> l_betrp = new List<to_betrp_wt5>() { new to_betrp_wt5() { name = "1" } };

    public void init()
        {
        }

    public System.Collections.Generic.Dictionary<string, object> as_dict()
        {
        Dictionary<string, object> r = new Dictionary<string, object>();
        r.set_dict(en_geo, geo.as_dict());
        // Unset special values are left out rather than written as null, so extract_dict sees them
        // as missing keys.
        if(special_strukturaufschlag != null)
            r.set_dict(en_special_strukturaufschlag, special_strukturaufschlag, Dim.si_m);
        if(special_Nu_C != null)
            r.set_dict(en_special_Nu_C, special_Nu_C);
        if(special_Nu_n != null)
            r.set_dict(en_special_Nu_n, special_Nu_n);
        if(special_C_xi != null)
            r.set_dict(en_special_C_xi, special_C_xi);
        if(special_SD_r != null)
            r.set_dict(en_special_SD_r, special_SD_r);
        List<Dictionary<string, object>> d1 = new List<Dictionary<string, object>>();
        foreach(to_betrp_wt5 betrp in l_betrp)
            d1.Add(betrp.as_dict());
        r.set_dict(en_l_betrp, d1);
        return r;
        }

    public void extract_dict(System.Collections.Generic.Dictionary<string, object> d)
        {
        Dictionary<string, object> d1 = new Dictionary<string, object>();
        // If the geo key is missing, geo keeps its current values instead of being reset.
        if(d.try_get_dict(en_geo, ref d1))
            geo.extract_dict(d1);
        double d2 = (double)0;
        // Each special value is cleared before its read, so a missing key yields null rather than
        // a value from an earlier load; d2 is shared but only copied on a successful read.
        special_strukturaufschlag = null;
        d.try_get_dict(en_special_strukturaufschlag, ref special_strukturaufschlag, Dim.si_m);
        special_Nu_C = null;
        if(d.try_get_dict(en_special_Nu_C, ref d2))
            special_Nu_C = d2;
        special_Nu_n = null;
        if(d.try_get_dict(en_special_Nu_n, ref d2))
            special_Nu_n = d2;
        special_C_xi = null;
        if(d.try_get_dict(en_special_C_xi, ref d2))
            special_C_xi = d2;
        special_SD_r = null;
        if(d.try_get_dict(en_special_SD_r, ref d2))
            special_SD_r = d2;
        List<Dictionary<string, object>> d3 = new List<Dictionary<string, object>>();
        // The list is replaced even when the key is missing, so such a load leaves no operating
        // points, not the default one.
        l_betrp = new List<to_betrp_wt5>();
        if(d.try_get_dict(en_l_betrp, ref d3))
            {
            foreach(Dictionary<string, object> d4 in d3)
                {
                to_betrp_wt5 betrp = new to_betrp_wt5();
                betrp.extract_dict(d4);
                l_betrp.Add(betrp);
                }
            }
        }

    public const string en_geo = "geo";
    public const string en_special_strukturaufschlag = "special_strukturaufschlag";
    public const string en_special_Nu_C = "special_Nu_C";
    public const string en_special_Nu_n = "special_Nu_n";
    public const string en_special_C_xi = "special_C_xi";
    public const string en_special_SD_r = "special_SD_r";
    public const string en_l_betrp = "l_betrp";
    }
}
