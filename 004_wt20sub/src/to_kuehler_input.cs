/*
 * Holds one set of input values with defaults, mostly as Dim quantities, and converts it to and
 * from a string-keyed dictionary. as_dict writes every field under a key constant from the region
 * below. Quantities go in with a unit, and temperatures go through the Celsius helpers.
 * extract_dict reads the same keys back with the matching units. The medium and the two materials
 * are stored by name or key rather than as objects, and are resolved again through ts_wt_main when
 * read. A second class carries a named subset of the same geometry and material fields, starting
 * at zero or null.
 */
using System.Collections.Generic;
using ns_tools;
using ns_mat_classes;

namespace ns_wt20
{
    public class to_kuehler_input : ti_ini_dict
    {
        #region serialization keys
        /// <summary>
        /// Both as_dict and extract_dict use each key, so changing a string here stops dictionaries
        /// written under the old key from loading into the matching field.
        /// </summary>
        private const string en_luft_volstrom_ein = "luft_volstrom_ein";
        private const string en_luft_temp_ein = "luft_temp_ein";
        private const string en_luft_feuchte_ein = "luft_feuchte_ein";
        private const string en_medium = "medium";
        private const string en_med_volstrom_ein = "med_volstrom_ein";
        private const string en_med_temp_ein = "med_temp_ein";
        private const string en_med_ant = "med_ant";
        private const string en_breite_berippt = "breite_berippt";
        private const string en_rohr_anz_h = "rohr_anz_h";
        private const string en_rohr_reihen = "rohr_reihen";
        private const string en_luft_druck_bez = "luft_druck_bez";
        private const string en_luft_temp_bez = "luft_temp_bez";
        private const string en_luft_dichte_bez = "luft_dichte_bez";
        private const string en_gleichstrom = "gleichstrom";
        private const string en_kreise = "kreise";
        private const string en_rohr_config = "rohr_config";
        private const string en_raster_t = "raster_t";
        private const string en_raster_h = "raster_h";
        private const string en_raster_versetzt = "raster_versetzt";
        private const string en_rohr_durchm_org = "rohr_durchm_org";
        private const string en_rohr_wandst = "rohr_wandst";
        private const string en_rohr_aufw = "rohr_aufw";
        private const string en_rohr_mat = "rohr_mat";
        private const string en_lam_mat = "lam_mat";
        private const string en_lam_staerke = "lam_staerke";
        private const string en_lam_strukt = "lam_strukt";
        private const string en_lam_extra = "lam_extra";
        private const string en_lam_abstand = "lam_abstand";
        #endregion

        public Dim luft_volstrom_ein = 1.8275641716086695 * (Dim.m3 / Dim.s);
        public Dim luft_temp_ein = Dim_tools.celsius(32);
        public double luft_feuchte_ein = 0.5;
        /// <summary>
        /// Starts as null. as_dict then writes an empty name, and extract_dict replaces it only
        /// when ts_wt_main.get_med returns a non-null medium.
        /// </summary>
        public to_medium medium = null;
        public Dim med_volstrom_ein = 0.0016 * (Dim.m3 / Dim.s);
        public Dim med_temp_ein = Dim_tools.celsius(7.0);
        public double med_ant = 0;
        public Dim breite_berippt = 920.0 * Dim.mm;
        public int rohr_anz_h = 22;
        public int rohr_reihen = 6;
        public Dim luft_druck_bez = 1013.0 * Dim.hPa;
        public Dim luft_temp_bez = Dim_tools.celsius(20.0);
        public bool gleichstrom = false;
        public int kreise = 10;
        public int rohr_config = 0;
        public Dim raster_t = 27.8 * Dim.mm;
        public Dim raster_h = 31.6 * Dim.mm;
        public bool raster_versetzt = true;
        public Dim rohr_durchm_org = 13.2 * Dim.mm;
        public Dim rohr_wandst = 0.4 * Dim.mm;
        public Dim rohr_aufw = 0 * Dim.mm;
        /// <summary>
        /// Both materials start as null and are written as an empty key until they are set.
        /// </summary>
        public to_material rohr_mat = null;
        public to_material lam_mat = null;
        public Dim lam_staerke = 0.12 * Dim.mm;
        public int lam_strukt = 0;
        public Dim lam_extra = 0 * Dim.mm;
        public Dim lam_abstand = 2.4 * Dim.mm;


        /// <summary>
        /// Each quantity is passed with the same unit that extract_dict reads it with, which keeps
        /// a round trip consistent: m3/s for both volume flows, mm for lengths and hPa for the
        /// reference pressure. Plain doubles, ints and bools go in without a unit.
        /// </summary>
        public Dictionary<string, object> as_dict()
        {
            Dictionary<string, object> d = new Dictionary<string, object>();

            d.set_dict(en_luft_volstrom_ein, luft_volstrom_ein, Dim.m3 / Dim.s);
            d.set_dict_celsius(en_luft_temp_ein, luft_temp_ein);
            d.set_dict(en_luft_feuchte_ein, luft_feuchte_ein);
            // A null medium is written as an empty string rather than being left out, so the key
            // is written even when there is no medium.
            d.set_dict(en_medium, medium?.name ?? "");
            d.set_dict(en_med_volstrom_ein, med_volstrom_ein, Dim.m3 / Dim.s);
            d.set_dict_celsius(en_med_temp_ein, med_temp_ein);
            d.set_dict(en_med_ant, med_ant);
            d.set_dict(en_breite_berippt, breite_berippt, Dim.mm);
            d.set_dict(en_rohr_anz_h, rohr_anz_h);
            d.set_dict(en_rohr_reihen, rohr_reihen);
            d.set_dict(en_luft_druck_bez, luft_druck_bez, Dim.hPa);
            d.set_dict_celsius(en_luft_temp_bez, luft_temp_bez);
            d.set_dict(en_gleichstrom, gleichstrom);
            d.set_dict(en_kreise, kreise);
            d.set_dict(en_rohr_config, rohr_config);
            d.set_dict(en_raster_t, raster_t, Dim.mm);
            d.set_dict(en_raster_h, raster_h, Dim.mm);
            d.set_dict(en_raster_versetzt, raster_versetzt);
            d.set_dict(en_rohr_durchm_org, rohr_durchm_org, Dim.mm);
            d.set_dict(en_rohr_wandst, rohr_wandst, Dim.mm);
            d.set_dict(en_rohr_aufw, rohr_aufw, Dim.mm);
            // Materials are written by their key, while the medium above is written by its name.
            d.set_dict(en_rohr_mat, rohr_mat?.key ?? "");
            d.set_dict(en_lam_mat, lam_mat?.key ?? "");
            d.set_dict(en_lam_staerke, lam_staerke, Dim.mm);
            d.set_dict(en_lam_strukt, lam_strukt);
            d.set_dict(en_lam_extra, lam_extra, Dim.mm);
            d.set_dict(en_lam_abstand, lam_abstand, Dim.mm);

            return d;
        }

        /// <summary>
        /// Reads values back into the existing fields through ref arguments, using the same units
        /// as as_dict and the Celsius helpers for the three temperatures. The three object lookups
        /// come last because they need a name or key to be resolved through ts_wt_main.
        /// </summary>
        public void extract_dict(Dictionary<string, object> d)
        {
            d.try_get_dict(en_luft_volstrom_ein, ref luft_volstrom_ein, Dim.m3 / Dim.s);
            d.try_get_dict_celsius(en_luft_temp_ein, ref luft_temp_ein);
            d.try_get_dict(en_luft_feuchte_ein, ref luft_feuchte_ein);
            d.try_get_dict(en_med_volstrom_ein, ref med_volstrom_ein, Dim.m3 / Dim.s);
            d.try_get_dict_celsius(en_med_temp_ein, ref med_temp_ein);
            d.try_get_dict(en_med_ant, ref med_ant);
            d.try_get_dict(en_breite_berippt, ref breite_berippt, Dim.mm);
            d.try_get_dict(en_rohr_anz_h, ref rohr_anz_h);
            d.try_get_dict(en_rohr_reihen, ref rohr_reihen);
            d.try_get_dict(en_luft_druck_bez, ref luft_druck_bez, Dim.hPa);
            d.try_get_dict_celsius(en_luft_temp_bez, ref luft_temp_bez);
            d.try_get_dict(en_gleichstrom, ref gleichstrom);
            d.try_get_dict(en_kreise, ref kreise);
            d.try_get_dict(en_rohr_config, ref rohr_config);
            d.try_get_dict(en_raster_t, ref raster_t, Dim.mm);
            d.try_get_dict(en_raster_h, ref raster_h, Dim.mm);
            d.try_get_dict(en_raster_versetzt, ref raster_versetzt);
            d.try_get_dict(en_rohr_durchm_org, ref rohr_durchm_org, Dim.mm);
            d.try_get_dict(en_rohr_wandst, ref rohr_wandst, Dim.mm);
            d.try_get_dict(en_rohr_aufw, ref rohr_aufw, Dim.mm);
            d.try_get_dict(en_lam_staerke, ref lam_staerke, Dim.mm);
            d.try_get_dict(en_lam_strukt, ref lam_strukt);
            d.try_get_dict(en_lam_extra, ref lam_extra, Dim.mm);
            d.try_get_dict(en_lam_abstand, ref lam_abstand, Dim.mm);
            // One string buffer serves all three lookups. Each assignment is guarded by the bool
            // result of try_get_dict, so nothing is resolved when a read fails.
            string s = "";
            // The ?? keeps the current medium when get_med returns null for a name it does not
            // resolve.
            if (d.try_get_dict(en_medium, ref s)) medium = ts_wt_main.get_med(s) ?? medium;
            // get_mat also receives the current material, so what comes back for an unknown key is
            // decided by that method.
            if (d.try_get_dict(en_rohr_mat, ref s)) rohr_mat = ts_wt_main.get_mat(s, rohr_mat);
            if (d.try_get_dict(en_lam_mat, ref s)) lam_mat = ts_wt_main.get_mat(s, lam_mat);
        }

    }

    /// <summary>
    /// Named bundle of the raster_ fields and some rohr_ and lam_ fields of to_kuehler_input. It
    /// has no rohr_anz_h, rohr_reihen, rohr_config, lam_extra or lam_abstand, and no dictionary
    /// methods of its own.
    /// </summary>
    public class to_lam_rohr_raster
    {
        public string name;
        /// <summary>
        /// Returns name, so an instance shows as its name wherever it is turned into text. A null
        /// name gives null.
        /// </summary>
        public override string ToString()
        {
            return name;
        }

        /// <summary>
        /// All lengths start at zero and both materials at null, unlike the nonzero defaults in
        /// to_kuehler_input, so each value has to be set before use.
        /// </summary>
        public Dim raster_t = 0 * Dim.mm;
        public Dim raster_h = 0 * Dim.mm;
        /// <summary>
        /// Only this flag starts with a non-empty value, true, matching the default in
        /// to_kuehler_input.
        /// </summary>
        public bool raster_versetzt = true;
        public Dim rohr_durchm_org = 0 * Dim.mm;
        public Dim rohr_wandst = 0 * Dim.mm;
        public Dim rohr_aufw = 0 * Dim.mm;
        public to_material rohr_mat = null;
        public to_material lam_mat = null;
        public Dim lam_staerke = 0 * Dim.mm;
        public int lam_strukt = 0;
    }
}
