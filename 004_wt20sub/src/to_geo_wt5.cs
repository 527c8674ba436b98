/*
 * Holds the geometry, materials, connection choices and stored results of one finned-tube
 * register, and turns them into a price breakdown. Most measurements sit in public double backing
 * fields in a fixed unit (mm, Pa, l, kg, currency), and the Dim properties convert on every read
 * and write. as_dict and extract_dict store those raw numbers under the cn_ keys; their _ex
 * helpers store Dim fields, nested tube, lamella and price dictionaries, and material keys under
 * the en_ keys. init sets built-in defaults, overlays geo_default through copy_from and then
 * issues a fresh wt_id. calc_prices registers this object and derived values with a calc logger,
 * runs the stored calculation script line by line, lets calc_extra build a WPF result grid from
 * its layout lines, and copies named results into a to_prices object.
 */
using ns_clarion;
using ns_tools;
using ns_wpf_ex;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using static ns_wt20.ts_wt_main;
using static ns_tools.Dim;
using static ns_tools.Dim_tools;

namespace ns_wt20
{

public partial class to_geo_wt5 : ti_copy_from, ti_ini_dict // to_geo_calc_
{
    // === Properties
    public tq_calc_state state { get => (tq_calc_state)_state; set { _state = (int)value; } }
    /// <summary>
    /// Kept as an int so the dictionary code can store and read it directly; the state property
    /// casts between this number and tq_calc_state.
    /// </summary>
    public int _state = 0;          // tq_calc_state

    public string version { get => _version; set { _version = value; } }
    public string _version = "";        // Version des Kalkulationsprogramms, bei dem mit gerechnet wurde

    public DateTime calc_time { get => _calc_time; set { _calc_time = value; } }
    public DateTime _calc_time = new DateTime();

    public string wt_id { get => _wt_id; set { _wt_id = value; } }
    public string _wt_id = "";     // GUID

    public int anzahl { get => _anzahl; set { _anzahl = value; } }
    public int _anzahl = 0;

    public string comment { get => _comment; set { _comment = value; } }
    public string _comment = "";

    public int i_einbau;        // tq_einbau

    public bool KVS { get => _KVS; set { _KVS = value; } }
    public bool _KVS = false;

    /// <summary>
    /// The backing field holds the value times 100, and the getter divides it back. init's KVS_WK =
    /// 0.68 stores _KVS_WK = 68, and as_dict writes that raw 68, so stored data is in the ×100
    /// form.
    /// </summary>
    public double KVS_WK { get => _KVS_WK / 100.0; set { _KVS_WK = value * 100.0; } }
    public double _KVS_WK = 0.0;

    public double waermekapaz_verh { get => _waermekapaz_verh; set { _waermekapaz_verh = value; } }
    public double _waermekapaz_verh = 0;

    public bool VDI { get => _VDI; set { _VDI = value; } }
    public bool _VDI = false;

    /// <summary>
    /// Same pattern for every Dim property with a double backing field: the setter divides by mm
    /// and stores a plain millimetre number through dim2r, and the getter multiplies it back by mm.
    /// The raw field is what as_dict writes under its cn_ key.
    /// </summary>
    public Dim abst_abdeck { get => _abst_abdeck * mm; set { _abst_abdeck = dim2r(value / mm); } }
    public double _abst_abdeck = 0.0;

    public Dim abst_sam { get => _abst_sam * mm; set { _abst_sam = dim2r(value / mm); } }
    public double _abst_sam = 0.0;

    public Dim abst_2sam_l { get => _abst_2sam_l * mm; set { _abst_2sam_l = dim2r(value / mm); } }
    public double _abst_2sam_l = 0.0;

    public Dim abst_2sam_t { get => _abst_2sam_t * mm; set { _abst_2sam_t = dim2r(value / mm); } }
    public double _abst_2sam_t = 0.0;

    public string baugr { get => _baugr; set { _baugr = value; } } // Baugruppen-Bezeichnung (Rahmen und mehr?)
    public string _baugr = "";

    public bool bautiefe_fix { get => _bautiefe_fix; set { _bautiefe_fix = value; } }
    public bool _bautiefe_fix = false;

    public Dim bautiefe_vorgabe { get => _bautiefe_vorgabe * mm; set { _bautiefe_vorgabe = dim2r(value / mm); } }
    public double _bautiefe_vorgabe = 0;

    public Dim bautiefe { get => _bautiefe * mm; set { _bautiefe = dim2r(value / mm); } }
    public double _bautiefe = 0;

    public bool lam_teil_fixed { get => _lam_teil_fixed; set { _lam_teil_fixed = value; } }
    public bool _lam_teil_fixed = false;

    public Dim lam_teil { get => _lam_teil * mm; set { _lam_teil = dim2r(value / mm); } }
    public double _lam_teil = 0; // Lamellenteilung bzw. Lamellenabstand

    public bool lam_staerke_fixed { get => _lam_staerke_fixed; set { _lam_staerke_fixed = value; } }
    public bool _lam_staerke_fixed = false;

    public Dim lam_staerke { get => _lam_staerke * mm; set { _lam_staerke = dim2r(value / mm); } }
    public double _lam_staerke = 0;  // Lamellendicke

    public Dim rohr_adia_org { get => _rohr_adia_org * mm; set { _rohr_adia_org = dim2r(value / mm); } }   // original
    public double _rohr_adia_org = 0;  // Außendurchmesser

    public Dim rohr_wandst_org { get => _rohr_wandst_org * mm; set { _rohr_wandst_org = dim2r(value / mm); } } // original
    public double _rohr_wandst_org = 0; // Wandstärke

    /// <summary>
    /// Derived from rohr_obj and not stored on its own; with no tube object it yields "".
    /// </summary>
    public string rohr_id { get => rohr_obj?.key ?? ""; }

    /// <summary>
    /// Reads the diameter from the selected tube object, not from rohr_adia_org; with no tube
    /// object it yields zero millimetres.
    /// </summary>
    public Dim rohr_adia { get => rohr_obj?.adia ?? 0.0 * mm; }

    public Dim rohr_idia { get => rohr_obj?.idia ?? 0.0 * mm; }

    public Dim rohr_aufw { get => _rohr_aufw * mm; set { _rohr_aufw = dim2r(value / mm); } }
    public double _rohr_aufw = 0; // Expansion/Aufwalzung des Kernrohrs

    public Dim raster_h { get => _raster_h * mm; set { _raster_h = dim2r(value / mm); } }
    public double _raster_h = 0; // Rasterabstand der Rohre in Höhenrichtung

    public Dim raster_t { get => _raster_t * mm; set { _raster_t = dim2r(value / mm); } }
    public double _raster_t = 0; // Rasterabstand der Rohre in Tiefenrichtung

    /// <summary>
    /// Tubes stacked in height: HB divided by the height pitch, minus the free rows, truncated.
    /// With init's HB 720 mm and raster_h 31.6 mm the ratio is 22.78, so RH = 22. The + 0.0001
    /// keeps an exact fit, such as 632 / 31.6 = 20, from truncating to 19 when the division lands
    /// just below the whole number.
    /// </summary>
    public int RH { get { return ts_tools.trunc_i(dim2r(HB / raster_h) - RH_frei + 0.0001); } } // Anzahl Rohre untereinander

    public int RH_frei { get => _RH_frei; set { _RH_frei = value; } }
    public int _RH_frei = 0;     // Fehlende obere Reihe(n) (off für hydraulischen Abgleich)

    public int teile { get => _teile; set { _teile = value; } } // Anzahl identische Röhrenregister (W)
    public int _teile = 0;

    public int RR { get => _RR; set { _RR = value; } } // Anzahl Rohre pro Reihe
    public int _RR = 0;

    public bool RR_fixed { get => _RR_fixed; set { _RR_fixed = value; } }
    public bool _RR_fixed = false;  // fixed > user-input

    public bool fluchtend { get => _fluchtend; set { _fluchtend = value; } }
    public bool _fluchtend = false;

    public int Kreise { get => _Kreise; set { _Kreise = value; } }
    public int _Kreise = 0;     // Anzahl Kreisläufe = 2, 3, 4 5 6, 8 oder 10

    public bool Kreise_fixed { get => _Kreise_fixed; set { _Kreise_fixed = value; } }
    public bool _Kreise_fixed = false;  // fixed > user-input

    public string EAL { get => _EAL; set { _EAL = value; } } // Ein-Aus-Luft, String nur \d{3} d.h. z.B. 111
    public string _EAL = "";

    /// <summary>
    /// Expected to hold one of the three ansch_anordnung_ constants below; abdeckblech_breite
    /// throws for any other value when Kreise is above 1.
    /// </summary>
    public int ansch_anordnung_as_int { get => _ansch_anordnung_as_int; set { _ansch_anordnung_as_int = value; } }
    public int _ansch_anordnung_as_int = 0;

    // Anschlussanordnung als Enum zur besseren Lesbarkeit
    public const int ansch_anordnung_standard = 0;
    /// <summary>
    /// abdeckblech_breite handles 0 and 1 the same way and adds a second collector width only for
    /// 2.
    /// </summary>
    public const int ansch_anordnung_fluchtend = 1;
    public const int ansch_anordnung_versetzt = 2;

    // Länge des Sammleranschlusses (nur Standardanschluß mit 2 Sammlern?)
    public Dim ansch_länge { get => _ansch_länge * mm; set { _ansch_länge = dim2r(value / mm); } }
    public double _ansch_länge = 0.0;

    public string ansch_lage { get => _ansch_lage; set { _ansch_lage = value; } }
    public string _ansch_lage = "";

    public string ansch_typ { get => _ansch_typ; set { _ansch_typ = value; } } // EE, RE, LN, CH
    public string _ansch_typ = "";

    // Sammler
    public string sammler_key { get => _sammler_key; set { _sammler_key = value; } }
    public string _sammler_key = "";

    public bool sam_fixed { get => _sam_fixed; set { _sam_fixed = value; } }
    public bool _sam_fixed = false;

    public Dim med_druck_max { get => _med_druck_max * Pa; set { _med_druck_max = dim2r(value / Pa); } }
    public double _med_druck_max = 0; // Nenndruck in Pa = N/m2

    public Dim inhalt { get => _inhalt * l; set { _inhalt = dim2r(value / l); } }
    public double _inhalt = 0;

    public Dim sum_gew { get => _sum_gew * kg; set { _sum_gew = dim2r(value / kg); } } // Summegewicht in kg
    public double _sum_gew = 0;

    public Dim sum_price { get => _sum_price * currency; set { _sum_price = dim2r(value / currency); } }
    public double _sum_price = 0;

    /// <summary>
    /// Text for showing the calculation state: a prefix chosen by state, followed by calc_time. For
    /// virgin, or any state without a case, only the time remains.
    /// </summary>
    public string status_crt
    {
        get
        {
            var res = "";
            switch (state)
            {
            case tq_calc_state.virgin: res = ""; break;
            case tq_calc_state.loaded: res = "geladen "; break;
            case tq_calc_state.ok: res = "gerechnet "; break;
            case tq_calc_state.dirty: res = "geändert "; break;
            }
            // DateTime.ToString() without arguments formats with the current culture, so the text
            // differs between machines.
            res += calc_time.ToString();
            return res;
        }
    }

    // ==== gelegte Details
    public ns_clarion.to_kernrohr rohr_obj = null;
    public ns_clarion.to_lamelle lamelle_obj = null;
    /// <summary>
    /// Field initialisers pick aluminium fins and galvanised steel frame, and init sets the same
    /// values again, so both paths start from the same materials.
    /// </summary>
    public ns_mat_classes.to_material lam_mat = mat_Al;
    public ns_mat_classes.to_material rah_mat = mat_FeZn;
    public ns_clarion.to_coating coating_obj = coating_none;

    /// <summary>
    /// LG, LB and HB are plain Dim fields with no mm backing number; they are stored under the en_
    /// keys with mm as the unit. HB also drives RH.
    /// </summary>
    public Dim LG = 0.0 * mm;
    public Dim LB = 0.0 * mm;
    public Dim HB = 0.0 * mm;
    public Dim rah_o = 0.0 * mm;
    public Dim rah_u = 0.0 * mm;
    public Dim rah_l = 0.0 * mm;
    public Dim rah_r = 0.0 * mm;
    public bool rah_ou;
    public Dim rah_staerke = 0.0 * mm;
    /// <summary>
    /// Per-side flags for a doubled frame edge. extract_dict_ex can set all four at once from the
    /// single key en_is_rah_doppelt.
    /// </summary>
    public bool is_rah_doppelt_l;
    public bool is_rah_doppelt_r;
    public bool is_rah_doppelt_o;
    public bool is_rah_doppelt_u;
    /// <summary>
    /// Per-side doubled edge widths. Only rah_doppelt_l, and only while is_rah_doppelt_l is set,
    /// reaches the price variables, as doppelte_abkantung.
    /// </summary>
    public Dim rah_doppelt_l = 0.0 * mm;
    public Dim rah_doppelt_r = 0.0 * mm;
    public Dim rah_doppelt_o = 0.0 * mm;
    public Dim rah_doppelt_u = 0.0 * mm;
    public string med_typ = "";      // Medium-Typ mit mehr Details als g_typ: W30/50, W40/60, S13, S50  (als Index, statt direkt?)
    /// <summary>
    /// Counts that the price script reads by name, for cover plates and centre stiffeners.
    /// </summary>
    public int abdeckblech_count;
    public bool mittenvst_fix;
    public int mittenvst_count;

    // === Anschluß und Verschaltung
    public ns_clarion.to_fitting _fit_obj = null;
    /// <summary>
    /// Setting fit_obj also rewrites fitting_sub_key from the new object, or to "" for null, so the
    /// key always follows the object. copy_from assigns _fit_obj directly and copies the key
    /// itself.
    /// </summary>
    public ns_clarion.to_fitting fit_obj { get { return _fit_obj; } set { _fit_obj = value; fitting_sub_key = fit_obj?.sub_key ?? ""; } }
    private ns_mat_classes.to_dbt_collector _sam_obj = null;
    /// <summary>
    /// Setting sam_obj rewrites sammler_key from the collector's key, or to "" for null. Assigning
    /// null or a lookup miss therefore clears the stored key.
    /// </summary>
    public ns_mat_classes.to_dbt_collector sam_obj { get { return _sam_obj; } set { _sam_obj = value; sammler_key = sam_obj?.key ?? ""; } }
    /// <summary>
    /// Stored key used with ansch_typ to find fit_obj again in l_fitting after loading.
    /// </summary>
    public string fitting_sub_key = "";

    /// <summary>
    /// Price breakdown from calc_prices. copy_from does not carry it over, and init clears it on
    /// geo_default before copying.
    /// </summary>
    public to_prices prices = null;

    // === Outputwerte
    /// <summary>
    /// Nettooberfläche des Registers (Gesamtoberfläche der außenliegenden Lamellen).
    /// </summary>
    public Dim A_WT = 0.0 * m2;

    public string verschaltung = "";

// ==================== Operations ===============================================
    public to_geo_wt5()
    {
        // Every new instance gets the built-in defaults, then any geo_default overlay and a new
        // id.
        init();
    }

    public void init()
    {
        // Fills every field with a default, then overlays geo_default if one exists. The order
        // matters: the overlay must come after the built-in values, and the new id must come last.
        anzahl = 1;
        q_einbau = tq_einbau.Kanaleinbau;
        // The tube and lamella are looked up by fixed keys in the catalogue lists; when the key is
        // missing the custom default objects are used, so neither starts as null.
        rohr_obj = l_kernrohr.FirstOrDefault(r => r.key == "C12x0.35") ?? default_custom_rohr;
        lamelle_obj = l_lamelle.FirstOrDefault(lam => lam.key == "12:30x26v1") ?? default_custom_lamelle;
        lam_mat = mat_Al;
        rah_mat = mat_FeZn;
        coating_obj = coating_none;

        // Example register used when nothing else is known: 1000 × 920 × 720 mm with 40 mm frames
        // on every side.
        LG = 1000.0 * mm;
        LB = 920.0 * mm;
        HB = 720.0 * mm;
        ansch_länge = 100.0 * mm;

        // The collector and cover clearances come from the shared calculation options, not from
        // literals, so a change there affects every new object.
        abst_abdeck = wt_calc_options.abst_abdeck;
        abst_sam = wt_calc_options.abst_sam;
        abst_2sam_l = wt_calc_options.abst_2sam_l;
        abst_2sam_t = wt_calc_options.abst_2sam_t;

        rah_staerke = 1.5 * mm;
        rah_doppelt_l = 0.0 * mm;
        rah_doppelt_r = 0.0 * mm;
        rah_doppelt_o = 0.0 * mm;
        rah_doppelt_u = 0.0 * mm;

        lam_teil = 2.5 * mm;
        lam_teil_fixed = false;
        lam_staerke = 0.12 * mm;
        rohr_adia_org = 13.2 * mm;
        rohr_wandst_org = 0.4 * mm;
        rohr_aufw = 0.0 * mm;
        raster_h = 31.6 * mm;
        raster_t = 27.8 * mm;

        rah_l = 40.0 * mm;
        rah_r = 40.0 * mm;
        rah_o = 40.0 * mm;
        rah_u = 40.0 * mm;

        RH_frei = 0;
        teile = 1;
        RR = 6;
        RR_fixed = false;
        fluchtend = false;
        Kreise = 1;
        Kreise_fixed = false;
        sammler_key = "42";
        med_druck_max = 16.0 * bar;
        ansch_typ = "LN";
        EAL = "111";
        KVS = false;
        KVS_WK = 0.68;
        waermekapaz_verh = 1.0;

        // geo_default itself is changed here: its price sum and price object are cleared before
        // copying, so a new register never starts with a price from the template.
        if (geo_default != null)
        {
            geo_default.sum_price = 0.0 * currency;
            geo_default.prices = null;
            copy_from(geo_default);
            // copy_from has just copied geo_default's tube object; this line looks the tube up
            // again by its id in l_kernrohr, so the new register points at the catalogue entry and
            // falls back to the custom tube if the id is missing.
            rohr_obj = l_kernrohr.FirstOrDefault(r => r.key == geo_default.rohr_id) ?? default_custom_rohr;
            lamelle_obj = to_lamelle.lamelle_default ?? default_custom_lamelle;
        }

        // copy_from has also copied geo_default's wt_id, so a fresh id is needed here or every new
        // register would share the template's id.
        new_wt_id();
    }

    public void new_wt_id()
    {
        // The "N" format gives 32 hex digits without hyphens or braces.
        wt_id = Guid.NewGuid().ToString("N");
    }

    public string wt_typ_string()
    {
        // Builds the type code from the current values, in the order part count, RH, LB in mm, RR,
        // Kreise, fin pitch in mm, tube material and outside diameter, fin material, and optional
        // lamella and coating suffixes. The "n * " prefix appears only when teile is 2 or more,
        // e.g. teile 3 gives "3 * W / …", and each suffix is added with a dash only when it is not
        // blank.
        return (teile < 2 ? "" : ts_tools.format(teile) + " * ")
            + "W / " + ts_tools.format(RH)
            + " / " + ts_tools.format_print(dim2r(LB / mm), "0")
            + " / " + ts_tools.format(RR) + " R / " + ts_tools.format(Kreise) + " K / "
            + ts_tools.format_print(dim2r(lam_teil / mm), "0.#")
            + " " + rohr_mat?.key + "," + ts_tools.format_print(dim2r(rohr_adia_org / mm), "0.0")
            + "/" + lam_mat?.key
            + (ts_tools.IsNullOrWhiteSpace(lamelle_obj?.suffix) ? "" : "-" + lamelle_obj?.suffix)
            + (ts_tools.IsNullOrWhiteSpace(coating_obj?.typ_suffix) ? "" : "-" + coating_obj?.typ_suffix);
    }

    public Dim calc_blech_xtiefe(Dim blech_tiefe, Dim rahmen_höhe, Dim abkantung, Dim blech_dicke)
    {
        // Unfolded strip width times thickness: depth plus both frame heights plus both folds.
        // Depth 100 mm, height 40 mm, fold 10 mm and thickness 1.5 mm give (100 + 80 + 20) × 1.5 =
        // 300 mm².
        return (blech_tiefe + rahmen_höhe * 2.0 + abkantung * 2.0) * blech_dicke;
    }

    public Dim calc_blech_c(Dim blech_breite, Dim blech_dicke, Dim rahmen_höhe, Dim abkantung, Dim blech_tiefe)
    {
        // Sheet volume of a C profile: width times the section from calc_blech_xtiefe, e.g. 500 mm
        // × 300 mm² = 150000 mm³.
        return blech_breite * calc_blech_xtiefe(blech_tiefe, rahmen_höhe, abkantung, blech_dicke);
    }

    public Dim calc_blech_kasten(Dim blech_breite, Dim blech_dicke, Dim rahmen_höhe, Dim abkantung, Dim blech_tiefe)
    {
        // Box form: the same flat volume minus four corner squares of frame height squared times
        // thickness. With the numbers above, each corner is 40 × 40 × 1.5 = 2400 mm³, so 150000 −
        // 9600 = 140400 mm³.
        var flaeche = blech_breite * calc_blech_xtiefe(blech_tiefe, rahmen_höhe, abkantung, blech_dicke);
        var ecke = rahmen_höhe * rahmen_höhe * blech_dicke;
        return flaeche - ecke * 4.0;
    }

    public virtual void copy_from(object src0)
    {
        // The hard cast throws InvalidCastException when src0 is not a to_geo_wt5 or a subclass.
        var src = (to_geo_wt5)src0;

        // Values pass through the public properties; the Dim setters round through dim2r again,
        // and KVS_WK goes through its ÷100 and ×100 conversion.
        state = src.state;
        version = src.version;
        calc_time = src.calc_time;
        wt_id = src.wt_id;
        anzahl = src.anzahl;
        comment = src.comment;
        KVS = src.KVS;
        KVS_WK = src.KVS_WK;
        waermekapaz_verh = src.waermekapaz_verh;
        VDI = src.VDI;

        abst_abdeck = src.abst_abdeck;
        abst_sam = src.abst_sam;
        abst_2sam_l = src.abst_2sam_l;
        abst_2sam_t = src.abst_2sam_t;
        baugr = src.baugr;
        bautiefe_fix = src.bautiefe_fix;
        bautiefe_vorgabe = src.bautiefe_vorgabe;
        bautiefe = src.bautiefe;
        lam_teil_fixed = src.lam_teil_fixed;
        lam_teil = src.lam_teil;
        lam_staerke_fixed = src.lam_staerke_fixed;
        lam_staerke = src.lam_staerke;
        rohr_adia_org = src.rohr_adia_org;
        rohr_wandst_org = src.rohr_wandst_org;
        rohr_aufw = src.rohr_aufw;
        raster_h = src.raster_h;
        raster_t = src.raster_t;
        RH_frei = src.RH_frei;
        teile = src.teile;
        RR = src.RR;
        RR_fixed = src.RR_fixed;
        fluchtend = src.fluchtend;

        Kreise = src.Kreise;
        Kreise_fixed = src.Kreise_fixed;

        EAL = src.EAL;
        ansch_anordnung_as_int = src.ansch_anordnung_as_int;
        ansch_länge = src.ansch_länge;
        ansch_lage = src.ansch_lage;
        ansch_typ = src.ansch_typ;
        sammler_key = src.sammler_key;
        sam_fixed = src.sam_fixed;
        med_druck_max = src.med_druck_max;
        inhalt = src.inhalt;
        sum_gew = src.sum_gew;
        sum_price = src.sum_price;

        // Object fields such as the tube, lamella, materials and coating are reference
        // assignments, so the copy shares those objects with the source.
        i_einbau = src.i_einbau;
        rohr_obj = src.rohr_obj;
        lamelle_obj = src.lamelle_obj;
        lam_mat = src.lam_mat;
        rah_mat = src.rah_mat;
        coating_obj = src.coating_obj;

        LG = src.LG;
        LB = src.LB;
        HB = src.HB;
        rah_o = src.rah_o;
        rah_u = src.rah_u;
        rah_l = src.rah_l;
        rah_r = src.rah_r;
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
        med_typ = src.med_typ;
        abdeckblech_count = src.abdeckblech_count;
        mittenvst_fix = src.mittenvst_fix;
        mittenvst_count = src.mittenvst_count;

        // The backing fields are assigned directly, which skips the key-syncing setters;
        // fitting_sub_key is copied on the next line, and sammler_key was already copied above.
        _fit_obj = src._fit_obj;
        _sam_obj = src._sam_obj;
        fitting_sub_key = src.fitting_sub_key;
    }
    public to_geo_wt5 Clone()
    {
        // Creates an instance of the runtime type instead of to_geo_wt5, then fills it through
        // copy_from. The copy has no prices, A_WT or verschaltung from the source.
        var res = ts_tools.create_object<to_geo_wt5>(GetType());
        res.copy_from(this);
        return res;
    }

    private void as_dict_ex(Dictionary<string, object> d)
    {
        // Writes the en_ entries: Dim fields with mm as the unit, flags and counts as they are,
        // nested dictionaries for tube, lamella and prices, and only keys for the fin material and
        // coating. The per-side doubled frame values are always written separately.
        ts_tools.set_dict(d, en_lg, LG, mm);
        ts_tools.set_dict(d, en_lb, LB, mm);
        ts_tools.set_dict(d, en_hb, HB, mm);
        ts_tools.set_dict(d, en_rah_l, rah_l, mm);
        ts_tools.set_dict(d, en_rah_r, rah_r, mm);
        ts_tools.set_dict(d, en_rah_o, rah_o, mm);
        ts_tools.set_dict(d, en_rah_u, rah_u, mm);

        ts_tools.set_dict(d, en_rah_ou, rah_ou);
        ts_tools.set_dict(d, en_rah_staerke, rah_staerke, mm);

        ts_tools.set_dict(d, en_is_rah_doppelt_l, is_rah_doppelt_l);
        ts_tools.set_dict(d, en_is_rah_doppelt_r, is_rah_doppelt_r);
        ts_tools.set_dict(d, en_is_rah_doppelt_o, is_rah_doppelt_o);
        ts_tools.set_dict(d, en_is_rah_doppelt_u, is_rah_doppelt_u);

        ts_tools.set_dict(d, en_rah_doppelt_l, rah_doppelt_l, mm);
        ts_tools.set_dict(d, en_rah_doppelt_r, rah_doppelt_r, mm);
        ts_tools.set_dict(d, en_rah_doppelt_o, rah_doppelt_o, mm);
        ts_tools.set_dict(d, en_rah_doppelt_u, rah_doppelt_u, mm);

        ts_tools.set_dict(d, en_abdeckblech_count, abdeckblech_count);
        ts_tools.set_dict(d, en_mittenvst_fix, mittenvst_fix);
        ts_tools.set_dict(d, en_mittenvst_count, mittenvst_count);

        ts_tools.set_dict(d, en_einbau, i_einbau);

        ts_tools.set_dict(d, en_fitting_sub_key, fitting_sub_key);

        // With no tube or lamella object the entry is written with a null value.
        ts_tools.set_dict(d, en_rohr, rohr_obj?.as_dict());
        ts_tools.set_dict(d, en_lamelle, lamelle_obj?.as_dict());
        // Only the key is stored; extract_dict_ex resolves it back to a material object, or to
        // aluminium and no coating.
        ts_tools.set_dict(d, en_lam_mat, lam_mat.key ?? "");
        ts_tools.set_dict(d, en_coating, coating_obj.key ?? "");

        ts_tools.set_dict(d, en_prices, prices?.as_dict());
    }

    public Dictionary<string, object> as_dict()
    {
        // Writes the raw backing numbers under the cn_ keys, e.g. _abst_sam in mm and _KVS_WK in
        // its ×100 form, then adds the en_ entries. extract_dict reads the same keys back.
        var res = new Dictionary<string, object>();

        ts_tools.set_dict(res, cn_state, _state);
        ts_tools.set_dict(res, cn_version, _version);
        ts_tools.set_dict(res, cn_calc_time, _calc_time);
        ts_tools.set_dict(res, cn_wt_id, _wt_id);
        ts_tools.set_dict(res, cn_anzahl, _anzahl);
        ts_tools.set_dict(res, cn_comment, _comment);
        ts_tools.set_dict(res, cn_KVS, _KVS);
        ts_tools.set_dict(res, cn_KVS_WK, _KVS_WK);
        ts_tools.set_dict(res, cn_waermekapaz_verh, _waermekapaz_verh);
        ts_tools.set_dict(res, cn_VDI, _VDI);

        ts_tools.set_dict(res, cn_abst_abdeck, _abst_abdeck);
        ts_tools.set_dict(res, cn_abst_sam, _abst_sam);

        ts_tools.set_dict(res, cn_abst_2sam_l, _abst_2sam_l);
        ts_tools.set_dict(res, cn_abst_2sam_t, _abst_2sam_t);
        ts_tools.set_dict(res, cn_baugr, _baugr);
        ts_tools.set_dict(res, cn_bautiefe_fix, _bautiefe_fix);
        ts_tools.set_dict(res, cn_bautiefe_vorgabe, _bautiefe_vorgabe);
        ts_tools.set_dict(res, cn_bautiefe, _bautiefe);

        ts_tools.set_dict(res, cn_lam_teil_fixed, _lam_teil_fixed);
        ts_tools.set_dict(res, cn_lam_teil, _lam_teil);
        ts_tools.set_dict(res, cn_lam_staerke_fixed, _lam_staerke_fixed);
        ts_tools.set_dict(res, cn_lam_staerke, _lam_staerke);
        ts_tools.set_dict(res, cn_rohr_adia_org, _rohr_adia_org);
        ts_tools.set_dict(res, cn_rohr_wandst_org, _rohr_wandst_org);
        ts_tools.set_dict(res, cn_rohr_aufw, _rohr_aufw);

        ts_tools.set_dict(res, cn_raster_h, _raster_h);
        ts_tools.set_dict(res, cn_raster_t, _raster_t);

        ts_tools.set_dict(res, cn_RH_frei, _RH_frei);
        ts_tools.set_dict(res, cn_teile, _teile);
        ts_tools.set_dict(res, cn_RR, _RR);
        ts_tools.set_dict(res, cn_RR_fixed, _RR_fixed);
        ts_tools.set_dict(res, cn_fluchtend, _fluchtend);

        ts_tools.set_dict(res, cn_Kreise, _Kreise);
        ts_tools.set_dict(res, cn_Kreise_fixed, _Kreise_fixed);

        ts_tools.set_dict(res, cn_EAL, _EAL);
        ts_tools.set_dict(res, cn_ansch_anordnung_as_int, ansch_anordnung_as_int);
        ts_tools.set_dict(res, cn_ansch_länge, _ansch_länge);
        ts_tools.set_dict(res, cn_ansch_lage, _ansch_lage);
        ts_tools.set_dict(res, cn_ansch_typ, _ansch_typ);
        ts_tools.set_dict(res, cn_sammler_key, _sammler_key);

        ts_tools.set_dict(res, cn_sam_fixed, _sam_fixed);
        ts_tools.set_dict(res, cn_med_druck_max, _med_druck_max);

        ts_tools.set_dict(res, cn_inhalt, _inhalt);
        ts_tools.set_dict(res, cn_sum_gew, _sum_gew);
        ts_tools.set_dict(res, cn_sum_price, _sum_price);

        // Adds the geometry, tube, lamella, material and price entries to the same dictionary, so
        // one dictionary holds the whole register.
        as_dict_ex(res);
        return res;
    }

    private void extract_dict_ex(Dictionary<string, object> d)
    {
        // Reads the en_ entries written by as_dict_ex. It also resolves collector, fitting,
        // materials and coating against the catalogue lists, using fields that extract_dict has
        // already read, so it must run after them.
        ts_tools.try_get_dict(d, en_lg, ref LG, mm);
        ts_tools.try_get_dict(d, en_lb, ref LB, mm);
        ts_tools.try_get_dict(d, en_hb, ref HB, mm);
        ts_tools.try_get_dict(d, en_rah_l, ref rah_l, mm);
        ts_tools.try_get_dict(d, en_rah_r, ref rah_r, mm);
        ts_tools.try_get_dict(d, en_rah_o, ref rah_o, mm);
        ts_tools.try_get_dict(d, en_rah_u, ref rah_u, mm);

        ts_tools.try_get_dict(d, en_rah_ou, ref rah_ou);
        ts_tools.try_get_dict(d, en_rah_staerke, ref rah_staerke, mm);

        // The single en_is_rah_doppelt key, when present, sets all four sides first; the per-side
        // keys read next then override each side they contain. Reversing this order would let the
        // shared value overwrite per-side data.
        var is_rah_doppelt = false;
        if (ts_tools.try_get_dict(d, en_is_rah_doppelt, ref is_rah_doppelt))
        {
            is_rah_doppelt_l = is_rah_doppelt;
            is_rah_doppelt_r = is_rah_doppelt;
            is_rah_doppelt_o = is_rah_doppelt;
            is_rah_doppelt_u = is_rah_doppelt;
        }
        ts_tools.try_get_dict(d, en_is_rah_doppelt_l, ref is_rah_doppelt_l);
        ts_tools.try_get_dict(d, en_is_rah_doppelt_r, ref is_rah_doppelt_r);
        ts_tools.try_get_dict(d, en_is_rah_doppelt_o, ref is_rah_doppelt_o);
        ts_tools.try_get_dict(d, en_is_rah_doppelt_u, ref is_rah_doppelt_u);

        // Same two-step rule for the doubled widths: the shared en_rah_doppelt value fills all
        // four sides, then any per-side key replaces its side.
        var rah_doppelt = 0.0 * mm;
        if (ts_tools.try_get_dict(d, en_rah_doppelt, ref rah_doppelt, mm))
        {
            rah_doppelt_l = rah_doppelt;
            rah_doppelt_r = rah_doppelt;
            rah_doppelt_o = rah_doppelt;
            rah_doppelt_u = rah_doppelt;
        }
        ts_tools.try_get_dict(d, en_rah_doppelt_l, ref rah_doppelt_l, mm);
        ts_tools.try_get_dict(d, en_rah_doppelt_r, ref rah_doppelt_r, mm);
        ts_tools.try_get_dict(d, en_rah_doppelt_o, ref rah_doppelt_o, mm);
        ts_tools.try_get_dict(d, en_rah_doppelt_u, ref rah_doppelt_u, mm);
        ts_tools.try_get_dict(d, en_abdeckblech_count, ref abdeckblech_count);
        ts_tools.try_get_dict(d, en_mittenvst_fix, ref mittenvst_fix);
        ts_tools.try_get_dict(d, en_mittenvst_count, ref mittenvst_count);

        ts_tools.try_get_dict(d, en_einbau, ref i_einbau);

        // === Anschluß und Verschaltung
        var s = "";
        // The lookup goes through the sam_obj setter, which writes sammler_key back. A key that is
        // not in l_sammler therefore leaves sam_obj null and sammler_key "".
        if (sammler_key == "") sam_obj = null; else sam_obj = ts_wt_main.l_sammler.Where(sam => sam.key == sammler_key).FirstOrDefault();

        ts_tools.try_get_dict(d, en_fitting_sub_key, ref fitting_sub_key);

        // A fitting is looked up only when a connection type other than "RE" and a sub key are
        // both present; otherwise fit_obj stays as it was. On a lookup miss the setter clears
        // fitting_sub_key.
        if ((!ansch_typ.IsNullOrEmpty()) && (ansch_typ != "RE") && (!fitting_sub_key.IsNullOrEmpty()))
            fit_obj = ts_wt_main.l_fitting.FirstOrDefault(x => (x.kind_key == this.ansch_typ) && (x.sub_key == fitting_sub_key));

        // === gelegte Details
        var d0 = new Dictionary<string, object>();
        // When the key is present, a new tube object is built from the nested dictionary; when it
        // is absent, the current rohr_obj stays. d0 is reused for the lamella read.
        if (ts_tools.try_get_dict(d, en_rohr, ref d0))
        {
            rohr_obj = ts_tools.create_object<to_kernrohr>();
            rohr_obj.extract_dict(d0);
        }
        if (ts_tools.try_get_dict(d, en_lamelle, ref d0))
        {
            lamelle_obj = ts_tools.create_object<to_lamelle>();
            lamelle_obj.extract_dict(d0);
        }

        // The fin material and coating are reset to their defaults before reading, so a missing
        // key or an unknown value gives aluminium or no coating instead of the previous choice.
        lam_mat = mat_Al;
        if (ts_tools.try_get_dict(d, en_lam_mat, ref s)) lam_mat = ts_wt_main.get_mat(s, mat_Al);

        coating_obj = coating_none;
        if (ts_tools.try_get_dict(d, en_coating, ref s))
            coating_obj = ts_wt_main.l_coating.Where(coat => (coat.key == s)).FirstOrDefault() ?? coating_none;

        // prices is replaced only when a price dictionary is stored; otherwise the existing price
        // object stays.
        var d1 = new Dictionary<string, object>();
        if (ts_tools.try_get_dict(d, en_prices, ref d1))
        {
            prices = ts_tools.create_object<to_prices>();
            prices.extract_dict(d1);
        }
    }

    public void extract_dict(Dictionary<string, object> d)
    {
        // Reads each cn_ key into its raw backing field, bypassing the property setters. The
        // stored numbers must therefore already be in the field's unit, e.g. KVS_WK as the ×100
        // value.
        ts_tools.try_get_dict(d, cn_state, ref _state);
        ts_tools.try_get_dict(d, cn_version, ref _version);
        ts_tools.try_get_dict(d, cn_calc_time, ref _calc_time);
        ts_tools.try_get_dict(d, cn_wt_id, ref _wt_id);
        ts_tools.try_get_dict(d, cn_anzahl, ref _anzahl);
        ts_tools.try_get_dict(d, cn_comment, ref _comment);
        ts_tools.try_get_dict(d, cn_KVS, ref _KVS);
        ts_tools.try_get_dict(d, cn_KVS_WK, ref _KVS_WK);
        ts_tools.try_get_dict(d, cn_waermekapaz_verh, ref _waermekapaz_verh);
        ts_tools.try_get_dict(d, cn_VDI, ref _VDI);

        ts_tools.try_get_dict(d, cn_abst_abdeck, ref _abst_abdeck);
        ts_tools.try_get_dict(d, cn_abst_sam, ref _abst_sam);
        ts_tools.try_get_dict(d, cn_abst_2sam_l, ref _abst_2sam_l);
        ts_tools.try_get_dict(d, cn_abst_2sam_t, ref _abst_2sam_t);
        ts_tools.try_get_dict(d, cn_baugr, ref _baugr);

        ts_tools.try_get_dict(d, cn_bautiefe_fix, ref _bautiefe_fix);
        ts_tools.try_get_dict(d, cn_bautiefe_vorgabe, ref _bautiefe_vorgabe);
        ts_tools.try_get_dict(d, cn_bautiefe, ref _bautiefe);
        ts_tools.try_get_dict(d, cn_lam_teil_fixed, ref _lam_teil_fixed);
        ts_tools.try_get_dict(d, cn_lam_teil, ref _lam_teil);
        ts_tools.try_get_dict(d, cn_lam_staerke_fixed, ref _lam_staerke_fixed);
        ts_tools.try_get_dict(d, cn_lam_staerke, ref _lam_staerke);
        ts_tools.try_get_dict(d, cn_rohr_adia_org, ref _rohr_adia_org);
        ts_tools.try_get_dict(d, cn_rohr_wandst_org, ref _rohr_wandst_org);
        ts_tools.try_get_dict(d, cn_rohr_aufw, ref _rohr_aufw);
        ts_tools.try_get_dict(d, cn_raster_h, ref _raster_h);
        ts_tools.try_get_dict(d, cn_raster_t, ref _raster_t);

        ts_tools.try_get_dict(d, cn_RH_frei, ref _RH_frei);
        ts_tools.try_get_dict(d, cn_teile, ref _teile);
        ts_tools.try_get_dict(d, cn_RR, ref _RR);
        ts_tools.try_get_dict(d, cn_RR_fixed, ref _RR_fixed);
        ts_tools.try_get_dict(d, cn_fluchtend, ref _fluchtend);

        ts_tools.try_get_dict(d, cn_Kreise, ref _Kreise);
        ts_tools.try_get_dict(d, cn_Kreise_fixed, ref _Kreise_fixed);

        ts_tools.try_get_dict(d, cn_EAL, ref _EAL);
        ts_tools.try_get_dict(d, cn_ansch_anordnung_as_int, ref _ansch_anordnung_as_int);

        ts_tools.try_get_dict(d, cn_ansch_länge, ref _ansch_länge);
        ts_tools.try_get_dict(d, cn_ansch_lage, ref _ansch_lage);
        ts_tools.try_get_dict(d, cn_ansch_typ, ref _ansch_typ);
        ts_tools.try_get_dict(d, cn_sammler_key, ref _sammler_key);

        ts_tools.try_get_dict(d, cn_sam_fixed, ref _sam_fixed);
        ts_tools.try_get_dict(d, cn_med_druck_max, ref _med_druck_max);

        ts_tools.try_get_dict(d, cn_inhalt, ref _inhalt);
        ts_tools.try_get_dict(d, cn_sum_gew, ref _sum_gew);
        ts_tools.try_get_dict(d, cn_sum_price, ref _sum_price);

        // Called last because it resolves sam_obj and fit_obj from sammler_key, ansch_typ and
        // fitting_sub_key, which the lines above have just loaded.
        extract_dict_ex(d);
    }

    /// <summary>
    /// Dictionary keys for the raw backing fields. Changing a string here makes previously stored
    /// data unreadable under the new name.
    /// </summary>
    public const string cn_state = "state";
    public const string cn_version = "version";
    public const string cn_calc_time = "calc_time";
    public const string cn_wt_id = "wt_id";
    public const string cn_anzahl = "anzahl";
    public const string cn_comment = "comment";
    public const string cn_KVS = "KVS";
    public const string cn_KVS_WK = "KVS_WK";
    public const string cn_waermekapaz_verh = "waermekapaz_verh";
    public const string cn_VDI = "VDI";

    public const string cn_abst_abdeck = "abst_abdeck";
    public const string cn_abst_sam = "abst_sam";
    public const string cn_abst_2sam_l = "abst_2sam_l";
    public const string cn_abst_2sam_t = "abst_2sam_t";
    public const string cn_baugr = "baugr";

    public const string cn_bautiefe_fix = "bautiefe_fix";
    public const string cn_bautiefe_vorgabe = "bautiefe_vorgabe";
    public const string cn_bautiefe = "bautiefe";
    public const string cn_lam_teil_fixed = "lam_teil_fixed";
    public const string cn_lam_teil = "lam_teil"; // Lamellenteilung bzw. Lamellenabstand
    public const string cn_lam_staerke_fixed = "lam_staerke_fixed";
    public const string cn_lam_staerke = "lam_staerke";  // Lamellendicke

    public const string cn_rohr_adia_org = "rohr_adia_org";   // original
    public const string cn_rohr_wandst_org = "rohr_wandst_org"; // original

    public const string cn_rohr_aufw = "rohr_aufw";

    public const string cn_raster_h = "raster_h";
    public const string cn_raster_t = "raster_t";

    public const string cn_RH_frei = "RH_frei"; // Anzahl frei (C11)
    public const string cn_teile = "teile"; // Anzahl identische Einzelelemente (W)
    public const string cn_RR = "RR"; // Anzahl Rohre pro Reihe (in H5 F5 hidden value!?)
    public const string cn_RR_fixed = "RR_fixed";
    public const string cn_fluchtend = "fluchtend";
    public const string cn_Kreise = "Kreise"; // Anzahl Kreisläufe = 2, 3, 4 5 6, 8 oder 10
    public const string cn_Kreise_fixed = "Kreise_fixed";

    public const string cn_EAL = "EAL";
    public const string cn_ansch_anordnung_as_int = "ansch_anordnung_as_int";
    public const string cn_ansch_länge = "ansch_länge";
    public const string cn_ansch_lage = "ansch_lage";
    public const string cn_ansch_typ = "ansch_typ";
    public const string cn_sammler_key = "sammler_key";

    public const string cn_sam_fixed = "sam_fixed";
    public const string cn_med_druck_max = "med_druck_max"; // Nenndruck in Pa = N/m2

    public const string cn_inhalt = "inhalt"; // Inhalt an Wasser in l
    public const string cn_sum_gew = "sum_gew";
    public const string cn_sum_price = "sum_price";

    /// <summary>
    /// Dictionary keys for the en_ entries. en_is_rah_doppelt and en_rah_doppelt are only read, as
    /// shared values for all four sides.
    /// </summary>
    public const string en_lg = "lg";
    public const string en_lb = "lb";
    public const string en_hb = "hb";
    public const string en_rah_l = "rah_l";
    public const string en_rah_r = "rah_r";
    public const string en_rah_o = "rah_o";
    public const string en_rah_u = "rah_u";
    public const string en_einbau = "einbau";
    public const string en_med_typ = "med_typ";
    public const string en_rohr = "rohr";
    public const string en_lamelle = "lamelle";
    public const string en_rohr_mat = "rohr_mat";
    public const string en_lam_mat = "lam_mat";
    public const string en_coating = "coating";
    public const string en_rah_ou = "rah_ou";
    public const string en_rah_staerke = "rah_staerke";
    public const string en_is_rah_doppelt = "is_rah_doppelt";
    public const string en_is_rah_doppelt_l = "is_rah_doppelt_l";
    public const string en_is_rah_doppelt_r = "is_rah_doppelt_r";
    public const string en_is_rah_doppelt_o = "is_rah_doppelt_o";
    public const string en_is_rah_doppelt_u = "is_rah_doppelt_u";
    public const string en_rah_doppelt = "rah_doppelt";
    public const string en_rah_doppelt_l = "rah_doppelt_l";
    public const string en_rah_doppelt_r = "rah_doppelt_r";
    public const string en_rah_doppelt_o = "rah_doppelt_o";
    public const string en_rah_doppelt_u = "rah_doppelt_u";
    public const string en_abdeckblech_count = "abdeckblech_count";
    public const string en_mittenvst_fix = "mittenvst_fix";
    public const string en_mittenvst_count = "mittenvst_count";
    public const string en_prices = "prices";
    public const string en_fitting_sub_key = "fitting_sub_key";

// ==================== Plugin Operations ========================================
    public class to_calc_extra_grid
    {
        /// <summary>
        /// Layout state kept in calc_logger.extra_obj across the calc_extra calls of one script
        /// run. grd_outer gets one column per header column block.
        /// </summary>
        public GridEx grd_outer=new GridEx();
        public int cur_col_outer=0;
        /// <summary>
        /// Background holder of the current column block; #header with back sets its colour.
        /// </summary>
        public GridEx grd_back=null;
        /// <summary>
        /// Five-column grid of the current block: title, 2-wide gap, value, 2-wide gap, unit. #line
        /// and #group rows are added here.
        /// </summary>
        public GridEx grd=null;
        /// <summary>
        /// Next free row in grd; reset to 0 for each new column block.
        /// </summary>
        public int cur_row = 0;
    }

    public static Label new_label(string text)
    {
        var l = new Label();
        // WPF labels treat a single underscore as an access-key marker, so underscores are doubled
        // to show them literally.
        l.Content = text.Replace("_", "__");
        l.Padding = new Thickness(1);
        return l;
   }

    public void calc_extra(ns_tools.to_calc_logger calc_logger, string expr, string comment, bool do_log, int my_line_nr)
    {
        var grid = (to_calc_extra_grid)(calc_logger.extra_obj = calc_logger.extra_obj ?? new to_calc_extra_grid()); // made at the first layout line: the price runs without a screen too
        // Script layout lines are dispatched by their leading tag. #header starts a section, #line
        // shows one value, #group sums a category, #empty adds space, and any other text stops in
        // the debugger only when one is attached.
        if (ts_tools.strip_start(ref expr, "#header"))
        {
            // Parameters come as key/value pairs; unknown keys are ignored.
            var param_l = expr.split_paramstr();

            var title = "";
            int? bgr = null;

            // A header opens a new column block unless new_col=0 is given.
            var new_col=true;
            foreach (var p in param_l)
            {
                p.split_arg(out string k, out string v);
                switch (k)
                {
                case "title": title = v.Trim(); break;
                case "back": bgr = v.s2i(); break;
                case "new_col": new_col=v.s2i() != 0;  break;
                }
            }

            if (new_col)
            {
                // From the second block on, a 3-wide spacer column goes first, so the content
                // index moves by 2, e.g. the first block sits in column 0 and the second in column
                // 2.
                if (grid.grd != null)
                {
                    grid.grd_outer.AddCol(3);
                    grid.cur_col_outer += 2;
                }

                grid.grd_outer.AddCol_Auto();
                grid.grd_back = new GridEx();
                Grid.SetColumn(grid.grd_back, grid.cur_col_outer);
                grid.grd_outer.Children.Add(grid.grd_back);

                grid.grd = new GridEx();
                grid.grd.AddCol_Auto();
                grid.grd.AddCol(2);
                grid.grd.AddCol_Auto();
                grid.grd.AddCol(2);
                grid.grd.AddCol_Auto();

                grid.grd_back.Children.Add(grid.grd);
                grid.grd.Margin = new Thickness(5);

                grid.cur_row = 0;
            }

            if (bgr is int ibgr)
            {
                // The back value is an RGB integer split into its bytes, e.g. 0xFFCC00 gives red
                // 255, green 204 and blue 0.
                var color = Color.FromRgb((byte)((ibgr >> 16) & 255), (byte)((ibgr >> 8) & 255), (byte)(ibgr & 255));
                grid.grd_back.Background = new SolidColorBrush(color);
            }

            // The title is bold (weight 700), spans all five columns and takes one row.
            var l = new_label(title);
            l.FontWeight = FontWeight.FromOpenTypeWeight(700);
            Grid.SetRow(l, grid.cur_row);
            Grid.SetColumnSpan(l, 5);
            grid.grd.Children.Add(l);
            grid.grd.AddRow_Auto();
            grid.cur_row += 1;

        }
        else
        if (ts_tools.strip_start(ref expr, "#line"))
        {
            // #line parameters: title, value expression, unit, hint, number format, font weight
            // and any number of par/par_dim pairs for title placeholders.
            var param_l = expr.split_paramstr();

            var title = "";
            var value = "";
            var dim = "";
            var hint = "";
            string format = null;
            int? weight = null;
            // Each par starts a new pair [expression, unit]; par_dim fills the unit of the most
            // recent par, so it has to come after a par.
            var param2_l = new List<string[]>();
            string[] param2 = null;

            foreach (var p in param_l)
            {
                p.split_arg(out string k, out string v);
                switch (k)
                {
                case "title": title = v.Trim(); break;
                case "value": value = v.Trim(); break;
                case "dim": dim = v.Trim(); break;
                case "hint": hint = v.Trim(); break;
                case "format": format = v.Trim(); break;
                case "weight": weight = v.s2i(); break;

                case "par":
                        param2 = new string[2];
                        param2_l.Add(param2);
                        param2[0] = v.Trim(); param2[1]="" ;
                        break;
                case "par_dim": param2[1] = v.Trim(); break;
                }
            }

            // The value is evaluated by the calc logger; when it is zero the whole line, including
            // its placeholders, is left out.
            var dim_result = calc_logger.calc(value);

            if (!dim_result.is_zero())
            {
                var ind = 1;
                foreach (var p in param2_l)
                {
                        var dim_result2 = calc_logger.calc(p[0]);
                        // A leading "-" on a placeholder unit converts the value into that unit
                        // but leaves the unit text off. With par HB and par_dim mm, %1% gives the
                        // number followed by the unit; with "-mm" only the number.
                        var cancel_dim = ts_tools.strip_start(ref p[1], "-");
                        // Placeholders are numbered by the order of the par parameters, starting
                        // at %1%.
                        title=title.Replace("%"+ind.ToString()+"%",dim_result2.undim(p[1]).format_print()+(cancel_dim ? "" : p[1].attach_dim()));
                        ind++;
                }

                var label = new_label(title);
                // Without a format, kg values get one decimal place and every other unit two.
                var label2 = new_label(dim_result.undim(dim).format_print(format ?? (dim == "kg" ? "0.0" : "0.00")));
                label2.HorizontalAlignment = HorizontalAlignment.Right;
                var label3 = new_label(dim.pretty_dimension());

                if (hint != "")
                {
                    label.ToolTip = hint;
                    label2.ToolTip = hint;
                    label3.ToolTip = hint;
                }

                if (weight is int wei)
                {
                    var wei2 = FontWeight.FromOpenTypeWeight(wei);
                    label.FontWeight = wei2;
                    label2.FontWeight = wei2;
                    label3.FontWeight = wei2;
                }

                // The title, value and unit go into columns 0, 2 and 4, so the gap columns stay
                // empty.
                grid.grd.Add_Children(grid.cur_row, 0, 2, label, label2, label3);
                grid.grd.AddRow_Auto();
                grid.cur_row += 1;
            }
            
        }
        else
        if (ts_tools.strip_start(ref expr, "#group"))
        {
            // #group sums every active result row of type extra whose category matches, optionally
            // stores the sum as a variable, and shows it with a tooltip listing the parts.
            var param_l = expr.split_paramstr();

            var var_name = "";
            var title = "";
            var category = "";
            var dim = "";
            string format = null;
            int? weight = null;

            foreach (var p in param_l)
            {
                p.split_arg(out string k, out string v);
                switch (k)
                {
                case "var_name": var_name = v.Trim(); break;
                case "title": title = v.Trim(); break;
                case "category": category = v.Trim(); break;
                case "dim": dim = v.Trim(); break;
                case "format": format = v.Trim(); break;
                case "weight": weight = v.s2i(); break;
                }
            }

            // Without an explicit category the title is used as the category name.
            if (category=="") category = title;

            // The sum starts as zero in the requested unit, so adding the row values keeps that
            // unit.
            var dim_result = 0.0.redim(dim);

            foreach (var row in calc_logger.l_result)
                    if ((row.category == category) && row.active && (row.usage == tq_extra_usage.extra))
                        dim_result += calc_logger.calc(row.var_name);

            // The sum is registered even when it is zero, so later script lines can use var_name.
            if (var_name != "")
                calc_logger.register_var(var_name, dim_result);

            if (!dim_result.is_zero())
            {
                var label = new_label(title);
                var label2 = new_label(dim_result.undim(dim).format_print(format ?? (dim == "kg" ? "0.0" : "0.00")));
                label2.HorizontalAlignment = HorizontalAlignment.Right;
                var label3 = new_label(dim.pretty_dimension());

                // Tooltip grid with the same five-column layout as the main grid.
                var grid2 = new GridEx();
                grid2.AddCol_Auto();
                grid2.AddCol(2);
                grid2.AddCol_Auto();
                grid2.AddCol(2);
                grid2.AddCol_Auto();

                var row2 = 0;
                    foreach (var row in calc_logger.l_result)
                        if ((row.category == category) && row.active && (row.usage == tq_extra_usage.extra))
                        {
                            var dim_result2 = calc_logger.calc(row.var_name);

                            // Entries use every second row: a 1-high spacer row goes before each
                            // entry except the first, so entries land in rows 0, 2, 4 and so on.
                            if (row2 != 0)
                                grid2.AddRow(1);
                            grid2.AddRow_Auto();
                            var lc = new LabelEx();
                            var lc2 = new LabelEx();
                            var lc3 = new LabelEx();
                            lc.Content = row.title;
                            // The tooltip amounts are formatted as currency regardless of the
                            // group's dim.
                            lc2.Content = dim_result2.format_currency();
                            lc2.HorizontalAlignment = HorizontalAlignment.Right;
                            lc3.Content = row.dim.pretty_dimension();

                            grid2.Add_Children(row2, 0, 2, lc, lc2, lc3);
                            row2 +=2;
                        }

                label.ToolTip = grid2;
                label2.ToolTip = grid2;
                label3.ToolTip = grid2;
                if (weight is int wei)
                {
                    var wei2 = FontWeight.FromOpenTypeWeight(wei);
                    label.FontWeight = wei2;
                    label2.FontWeight = wei2;
                    label3.FontWeight = wei2;
                }

                grid.grd.Add_Children(grid.cur_row, 0, 2, label, label2, label3);
                grid.grd.AddRow_Auto();
                grid.cur_row += 1;
            }
        }
        else
        if (ts_tools.strip_start(ref expr, "#empty"))
        {
            // An 8-high blank row that also uses up one row index.
            grid.grd.AddRow(8);
            grid.cur_row += 1;
        }
        else if (Debugger.IsAttached) { Debugger.Break(); }
    }

    /// <summary>
    /// Von ts_wt_main.calc_frontend_from_geo angelegt und gepflegt (evtl. auch save_script braucht diese Liste).
    /// </summary>
    public ns_tools.to_calc_logger calc_prices_setup(int RR, Dim lam_abst, ns_mat_classes.to_dbt_collector sam_obj, ns_clarion.to_vorgang vorgang)
    {
        // Builds a fresh logger for one price run and registers everything the script refers to by
        // name: this object, the counts, the collector, tube, material, fitting and lamella
        // objects, and the derived values below. It must run before calc_prices_dbt.
        var calc_logger = new ns_tools.to_calc_logger();
        // Layout lines in the script are passed to calc_extra, which builds the result grid in the
        // logger's extra_obj.
        calc_logger.f_calc_extra = calc_extra;
        if (calc_logger.o_calc.local_dict == null)
            calc_logger.o_calc.local_dict = new Dictionary<string, to_calc.tle_calc>();
        // Gives the script an artikel_preis function that converts its argument to an int article
        // number and looks up the price.
        calc_logger.o_calc.local_dict["artikel_preis"] = new to_calc.tle_calc_f_1() { f = (art_nr) => get_artikel_preis(dim2i(art_nr)) };

        // Two collectors when there is more than one circuit, none for a single circuit.
        var anz_sam = Kreise <= 1 ? 0 : 2;
        // Without a collector, an empty one is registered so script references to sam_obj and its
        // values still resolve.
        if (sam_obj == null) sam_obj = ts_tools.create_object<ns_mat_classes.to_dbt_collector>(); // hier: neutrales Objekt wenn kein Sammler zu anlageninput passt
        
        calc_logger.register_obj<to_geo_wt5>(this); // für Zugriff auf einige geo/frontend-Feldwerte (Rohrlänge etc.)
        // Registers the RR argument, not the RR property; the parameter shadows it.
        calc_logger.register_var(cn_RR, RR); // wird hinter dem Rücken der Berechnung verändert: aktuelle Anzahl Rohre pro Reihe (berücksichtigt auch Matrix-Verschaltung)
        calc_logger.register_var("lam_abst", lam_abst); // wird berechnet: Lamellenabstand in Tiefenrichtung
        calc_logger.register_obj(sam_obj, "sam_obj"); // wird aus geo/frontend geholt: Sammler, zieht dann den Preis und die Daten
        calc_logger.register_var("sam_anz", anz_sam); // wird im Spreadsheet hart vorgegeben: Anzahl Sammler pro Anlage (immer 2?)
        calc_logger.register_var("kunden_rabatt", vorgang?.kunde_obj?.RABATT ?? 0); // Rabatt pro Kunde

        var rohr_obj1 = rohr_obj; // src Rohr
        calc_logger.register_obj(rohr_obj1, en_rohr); // wird aus geo/frontend geholt: Kernrohr mit Materialbezeichnung, aufweitung, Materialgröße, Preis, -> pre-calc der Grid
        // Locals shadow the fields: missing materials fall back to copper for collector, aluminium
        // for fins and galvanised steel for the frame, while the fields stay unchanged.
        var sam_mat = this.sam_mat ?? mat_Cu; // gelegt wie oben (Sammler-Material)
        calc_logger.register_obj(sam_mat, "sam_mat");
        var lam_mat = this.lam_mat ?? mat_Al; // gelegt wie oben (Lamellen-Material)
        calc_logger.register_obj(lam_mat, "lam_mat");
        var rah_mat = this.rah_mat ?? mat_FeZn; // gelegt wie oben (Rahmen-Material)
        calc_logger.register_obj(rah_mat, "rah_mat");
        var fit_obj2 = fit_obj ?? new to_fitting(); // gelegt wie oben: Anschlußfitting: Preis/weight-pre-calc
        calc_logger.register_obj(fit_obj2, "fit_obj");
        var lam_obj = lamelle_obj ?? new to_lamelle(); // gelegt wie oben: Einzelteil, lam_mat_typ-pre-calc, aber ohne Preis
        calc_logger.register_obj(lam_obj, "lam_obj");

        // -- Abgeleitete Parameter, ohne eigene Variablen (Berechnung direkt beim register!)
        var rohr_dichte = rohr_mat?.density ?? 0.0 * kg / m3;
        calc_logger.register_var("rohr_dichte", rohr_dichte);

        var rohr_aufweitung = rohr_obj1?.aufweitung ?? 0.0 * mm; // rohr aufweitung?; 2 faches für unten?
        calc_logger.register_var("rohr_aufweitung", rohr_aufweitung);

        var rohr_querschnitt = rohr_obj1?.rohr_material_querschnitt ?? 0.0 * mm2;
        calc_logger.register_var("rohr_querschnitt", rohr_querschnitt);

        var rohr_price_per_kg = rohr_obj1?.price_per_kg ?? 0.0 * currency / kg;
            calc_logger.register_var("rohr_price_per_kg", rohr_price_per_kg);

        // Price per metre for tubes and collectors is registered as zero, so only the per-kg part
        // adds to the price.
        var rohr_price_per_m = 0.0 * currency / m;
        calc_logger.register_var("rohr_price_per_m", rohr_price_per_m);

        var sam_dichte = sam_mat?.density ?? 0.0 * kg / m3;
        calc_logger.register_var("sam_dichte", sam_dichte);

        var sam_diameter = sam_obj?.diameter ?? 0.0 * mm;
        calc_logger.register_var("sam_diameter", sam_diameter);

        var sam_diameter_inner = sam_obj?.diameter_inner ?? 0.0 * mm;
        calc_logger.register_var("sam_diameter_inner", sam_diameter_inner);

        var sam_price_per_kg = sam_obj?.price_per_kg ?? 0.0 * currency / kg;
        calc_logger.register_var("sam_price_per_kg", sam_price_per_kg);

        var sam_price_per_m = 0.0 * currency / m;
        calc_logger.register_var("sam_price_per_m", sam_price_per_m);

        var lam_dichte = lam_mat?.density ?? 0.0 * kg / m3;
        calc_logger.register_var("lam_dichte", lam_dichte);

        var stanz_area = lam_obj?.stanz_area ?? 0.0 * mm2; // lam_obj
        calc_logger.register_var("stanz_area", stanz_area);

        var lam_price_per_kg = lam_mat?.lam_price_kg ?? 0.0 * currency / kg; // lam_mat
        calc_logger.register_var("lam_price_per_kg", lam_price_per_kg);

        var lam_verschnitt = lam_mat?.lam_verschnitt ?? 0; // lam_mat (da schon customer preview sichtbar, auch lam_obj?)
        calc_logger.register_var("lam_verschnitt", lam_verschnitt);

        var rah_dichte = rah_mat?.density ?? 0.0 * kg / m3;
        calc_logger.register_var("rah_dichte", rah_dichte);

        // The doubled edge width is taken from the left side only, and only while that side's flag
        // is set.
        var doppelte_abkantung = is_rah_doppelt_l ? rah_doppelt_l : 0.0 * mm;
        calc_logger.register_var("doppelte_abkantung", doppelte_abkantung);

        var abdeckblech_breite = this.abdeckblech_breite(sam_obj);
        calc_logger.register_var("abdeckblech_breite", abdeckblech_breite);

        var rah_price_per_kg = rah_mat?.rah_price_kg ?? 0.0 * currency / kg;  // rah_mat
        calc_logger.register_var("rah_price_per_kg", rah_price_per_kg);

        var rah_verschnitt = rah_mat?.rah_verschnitt ?? 0; // rah_mat
        calc_logger.register_var("rah_verschnitt", rah_verschnitt);

        // Two connections are assumed, one fitting each, so ansch_gew and ansch_price double the
        // fitting's weight and price.
        var anz_ansch = 2; // selbes Material, selbe Größe, daher keine Preise anteilig/separat für Vorlauf/Rücklauf - Vorgabe: immer 2?
        calc_logger.register_var("anz_ansch", anz_ansch);

        var fit_weight = fit_obj2?.weight ?? 0.0 * kg; // fit_obj
        calc_logger.register_var("fit_weight", fit_weight);

        var fit_price = fit_obj2?.price_per_unit ?? 0.0 * currency; // fit_obj
        calc_logger.register_var("fit_price", fit_price);

        return calc_logger;
    }

    /// <summary>
    /// tle_calc-Ergebnisse in prices ablegen
    /// </summary>
    public static void calc_prices_store(to_prices prices, ns_tools.to_calc_logger calc_logger)
    {
        // Reads the result names the script is expected to define and stores them in the price
        // object, so the script and this list must agree on those names.
        prices.rohr_gew = calc_logger.calc("rohr_gew");
        prices.rohr_price = calc_logger.calc("rohr_price");

        prices.sam_gew = calc_logger.calc("sam_gesamt_gew");
        prices.sam_price = calc_logger.calc("sam_gesamt_price");

        prices.lam_price = calc_logger.calc("lam_price");
        prices.lam_gew = calc_logger.calc("lam_gew");

        prices.rah_gew = calc_logger.calc("rah_gew");
        prices.rah_price = calc_logger.calc("rah_price");

        prices.ansch_gew = calc_logger.calc("ansch_gew");
        prices.ansch_price = calc_logger.calc("ansch_price");

        // Total weight is the script's sum_gew variable and the final price is Endpreis_Kunde.
        prices.sum_gew1 = calc_logger.calc(cn_sum_gew);
        prices.sum_price1 = calc_logger.calc("Endpreis_Kunde");

        // Each result row is evaluated again and added to l_extra_prices; rows already in the list
        // stay there.
        foreach (var row in calc_logger.l_result)
        {
            row.value = calc_logger.calc(row.var_name);
            prices.l_extra_prices.Add(row);
        }
    }

    /// <summary>
    /// für layout layout, nicht verwendet, weil dbt-parser nicht bereit ist für c-Kommentare
    /// </summary>
    [Obsolete]
    public static void calc_prices_calls(ns_tools.to_calc_logger calc_logger)
    {
        // Hard-coded form of the price script, run line by line with no line number. Comment lines
        // and empty lines go to the logger like formulas.
        calc_logger.calc("// === Kernrohre", "", true, -1);
        // Tube count and length, e.g. RR 6 and 22 rows with no free rows give 132 tubes, and at LB
        // 920 mm that is 121.44 m of tube.
        calc_logger.calc("rohr_anz := RR * (RH - RH_frei)", "", true, -1);
        calc_logger.calc("rohr_länge := rohr_anz * LB  // TODO: Haarnadelbögen, Aufweitungsverzug", "", true, -1);
        calc_logger.calc("rohr_gew := rohr_länge * rohr_querschnitt * rohr_dichte", "", true, -1);
        calc_logger.calc("rohr_price := rohr_gew * rohr_price_per_kg + rohr_länge * rohr_price_per_m", "", true, -1);
        calc_logger.calc("", "", true, -1);

        calc_logger.calc("// === Sammler", "", true, -1);
        calc_logger.calc("// TODO: Eingabefeld für Anschlußlänge!", "", true, -1);
        // Collector length below the connection: HB 720 mm with 4 circuits gives 720 × 0.75 = 540
        // mm, plus ansch_länge 100 mm makes 640 mm. With one circuit the net length is 0.
        calc_logger.calc("sam_netto_länge := HB * (1 - 1.0 / Kreise)", "", true, -1);
        calc_logger.calc("sam_länge := ansch_länge + sam_netto_länge", "", true, -1);
        calc_logger.calc("sam_querschnitt := pi / 4 * (pow2(sam_diameter) - pow2(sam_diameter_inner))", "", true, -1);

        calc_logger.calc("sam_gew := sam_länge * sam_querschnitt * sam_dichte", "", true, -1);
        calc_logger.calc("sam_gesamt_gew := sam_anz * sam_gew", "", true, -1);
        calc_logger.calc("sam_gesamt_price := sam_anz * (sam_gew * sam_price_per_kg + sam_länge * sam_price_per_m)", "", true, -1);
        calc_logger.calc("", "", true, -1);

        calc_logger.calc("// === Lamellen", "", true, -1);
        calc_logger.calc("lam_t := RR * raster_t", "", true, -1);
        calc_logger.calc("lam_h := HB", "", true, -1);
        calc_logger.calc("lam_stärke := lam_staerke", "", true, -1);
        // Number of fins across the width; lam_abst comes from the lam_abst argument of
        // calc_prices_setup.
        calc_logger.calc("lam_count := LB / lam_abst", "", true, -1);
        calc_logger.calc("lam_x := lam_count * lam_stärke * lam_dichte", "", true, -1);
        calc_logger.calc("lam_gew_netto := (lam_t * lam_h - stanz_area ) * lam_x", "", true, -1);
        // Dividing by 1 − scrap share raises the price, e.g. a share of 0.1 multiplies it by about
        // 1.11.
        calc_logger.calc("lam_price := lam_gew_netto * lam_price_per_kg / (1 - lam_verschnitt)", "", true, -1);
        calc_logger.calc("lam_gew := lam_gew_netto", "", true, -1);
        calc_logger.calc("", "", true, -1);

        calc_logger.calc("// === Bleche (Rahmen, Abdeckblech, Mittenverstärkung)", "", true, -1);
        calc_logger.calc("rah_t := bautiefe", "", true, -1);
        calc_logger.calc("rah_b := LB + rah_l + rah_r  // Gesamtbreite über Rahmen", "", true, -1);
        calc_logger.calc("rah_h := HB + rah_o + rah_u  // Gesamthöhe", "", true, -1);
        calc_logger.calc("rah_stärke := rah_staerke", "", true, -1);

        calc_logger.calc("rah_kante := rah_t + doppelte_abkantung * 2  // TODO: Kantung/Biegeverkürzung berücksichtigen!", "", true, -1);
        calc_logger.calc("// TODO: Ausklinkungen, Kantung berücksichtigen!", "", true, -1);
        calc_logger.calc("// Sonderfall wenn ohne Rahmen", "", true, -1);
        // Each frame side is an unfolded strip of twice the flange plus the edge, times its
        // length; the side is zero when LB or HB is zero.
        calc_logger.calc("rah_f_o := iff(is_zero(LB); 0 * mm; (rah_o * 2 + rah_kante) * rah_b)", "", true, -1);
        calc_logger.calc("rah_f_u := iff(is_zero(LB); 0 * mm; (rah_u * 2 + rah_kante) * rah_b)", "", true, -1);
        calc_logger.calc("rah_f_l := iff(is_zero(HB); 0 * mm; (rah_l * 2 + rah_kante) * rah_h)", "", true, -1);
        calc_logger.calc("rah_f_r := iff(is_zero(HB); 0 * mm; (rah_r * 2 + rah_kante) * rah_h)", "", true, -1);

        calc_logger.calc("// Abdeckblech; TODO: Sonderfall für Kreise=1", "", true, -1);
        calc_logger.calc("abd_1 := rah_l  // Über linken Rahmen", "", true, -1);
        calc_logger.calc("abd := abd_1 + abdeckblech_breite", "", true, -1);
        calc_logger.calc("abdeckblech_f := rah_h * abd  // Höhe des Abdeckblechs enthält Rahmen o/u", "", true, -1);

        calc_logger.calc("mvst_count := mittenvst_count  // Mittenverstärkung", "", true, -1);
        calc_logger.calc("mvst := HB * bautiefe", "", true, -1);
        calc_logger.calc("// Abdeckblech getrennt (Eigene Stärke und Material)?", "", true, -1);

        calc_logger.calc("rah_f := rah_f_o + rah_f_u + rah_f_l + rah_f_r", "", true, -1);
        // One sheet thickness and density for frame, cover plates and stiffeners, each area
        // multiplied by its count.
        calc_logger.calc("rah_gew := rah_stärke * rah_dichte * (rah_f + abdeckblech_f * abdeckblech_count + mvst * mvst_count)", "", true, -1);
        calc_logger.calc("rah_price := rah_gew * rah_price_per_kg / (1 - rah_verschnitt)", "", true, -1);
        calc_logger.calc("", "", true, -1);

        calc_logger.calc("// === Anschlüsse", "", true, -1);
        calc_logger.calc("ansch_gew := anz_ansch * fit_weight", "", true, -1);
        calc_logger.calc("ansch_price := anz_ansch * fit_price", "", true, -1);
        calc_logger.calc("// TODO: Sammlerlänge ggf. verkürzen wegen Anschluß", "", true, -1);
    }

    [Obsolete]
    static void calc_prices_list(ns_tools.to_calc_logger calc_logger)
    {
        // Same formulas as calc_prices_calls, kept as a list of strings; line_nr is counted up
        // during the run, but each line is passed with −1.
        var calcs = new List<string> {
        "// === Kernrohre",
        "rohr_anz := RR * (RH - RH_frei)",
        "rohr_länge := rohr_anz * LB  // TODO: Haarnadelbögen, Aufweitungsverzug",
        "rohr_gew := rohr_länge * rohr_querschnitt * rohr_dichte",
        "rohr_price := rohr_gew * rohr_price_per_kg + rohr_länge * rohr_price_per_m",
        "",
        "// === Sammler",
        "// TODO: Eingabefeld für Anschlußlänge!",
        "sam_netto_länge := HB * (1 - 1.0 / Kreise)",
        "sam_länge := ansch_länge + sam_netto_länge",
        "sam_querschnitt := pi / 4 * (pow2(sam_diameter) - pow2(sam_diameter_inner))",
        "sam_gew := sam_länge * sam_querschnitt * sam_dichte",
        "sam_gesamt_gew := sam_anz * sam_gew",
        "sam_gesamt_price := sam_anz * (sam_gew * sam_price_per_kg + sam_länge * sam_price_per_m)",
        "",
        "// === Lamellen",
        "lam_t := RR * raster_t",
        "lam_h := HB",
        "lam_stärke := lam_staerke",
        "lam_count := LB / lam_abst",
        "lam_x := lam_count * lam_stärke * lam_dichte",
        "lam_gew_netto := (lam_t * lam_h - stanz_area ) * lam_x",
        "lam_price := lam_gew_netto * lam_price_per_kg / (1 - lam_verschnitt)",
        "lam_gew := lam_gew_netto",
        "",
        "// === Bleche (Rahmen, Abdeckblech, Mittenverstärkung)",
        "rah_t := bautiefe",
        "rah_b := LB + rah_l + rah_r  // Gesamtbreite über Rahmen",
        "rah_h := HB + rah_o + rah_u  // Gesamthöhe",
        "rah_stärke := rah_staerke",

        "rah_kante := rah_t + doppelte_abkantung * 2  // TODO: Kantung/Biegeverkürzung berücksichtigen!",
        "// TODO: Ausklinkungen, Kantung berücksichtigen!",
        "// Sonderfall wenn ohne Rahmen",
        "rah_f_o := iff(is_zero(LB); 0 * mm; (rah_o * 2 + rah_kante) * rah_b)",
        "rah_f_u := iff(is_zero(LB); 0 * mm; (rah_u * 2 + rah_kante) * rah_b)",
        "rah_f_l := iff(is_zero(HB); 0 * mm; (rah_l * 2 + rah_kante) * rah_h)",
        "rah_f_r := iff(is_zero(HB); 0 * mm; (rah_r * 2 + rah_kante) * rah_h)",

        "// Abdeckblech; TODO: Sonderfall für Kreise=1",
        "abd_1 := rah_l  // Über linken Rahmen",
        "abd := abd_1 + abdeckblech_breite",
        "abdeckblech_f := rah_h * abd  // Höhe des Abdeckblechs enthält Rahmen o/u",

        "mvst_count := mittenvst_count  // Mittenverstärkung",
        "mvst := HB * bautiefe",
        "// Abdeckblech getrennt (Eigene Stärke und Material)?",

        "rah_f := rah_f_o + rah_f_u + rah_f_l + rah_f_r",
        "rah_gew := rah_stärke * rah_dichte * (rah_f + abdeckblech_f * abdeckblech_count + mvst * mvst_count)",
        "rah_price := rah_gew * rah_price_per_kg / (1 - rah_verschnitt)",
        "",
        "// === Anschlüsse",
        "ansch_gew := anz_ansch * fit_weight",
        "ansch_price := anz_ansch * fit_price",
        "// TODO: Sammlerlänge ggf. verkürzen wegen Anschluß",
        };

        // The logger's line counter starts at 0 and goes up by one per entry, so messages refer to
        // the entry index.
        calc_logger.line_nr = 0;
        foreach (var s in calcs)
        {
            calc_logger.calc(s, "", true, -1);
            calc_logger.line_nr += 1;
        }
    }

    public static void calc_prices_dbt(ns_tools.to_calc_logger calc_logger, string kalkulation_script)
    {
        // Each line of the stored script is evaluated in order, so a variable must be assigned
        // before a later line uses it.
        var calcs = kalkulation_script.split_ln();

        calc_logger.line_nr = 0;
        foreach (var s in calcs)
        {
            // Each line is passed with its own 0-based index as the line number.
            calc_logger.calc(s, "", true, calc_logger.line_nr);
            calc_logger.line_nr += 1;
        }
    }

    /// <summary>
    /// Preisberechnung.
    /// </summary>
    public to_prices calc_prices(int RR, Dim lam_abst, ns_mat_classes.to_dbt_collector sam_obj, ns_clarion.to_vorgang vorgang)
    {
        // Returns null without a price licence; callers must handle a null price result.
        if (!program_key.allow_price) return null;

        var prices = new to_prices();
        var calc_logger = calc_prices_setup(RR, lam_abst, sam_obj, vorgang);

        // The price formulas come from the global string "kalkulation9"; with "" as the default, a
        // missing entry runs an empty script.
        var kalkulation_script = get_global_string("kalkulation9", "");
        calc_prices_dbt(calc_logger, kalkulation_script);

        // Results are read after the whole script has run, and the logger is kept on the price
        // object together with the grid it built.
        calc_prices_store(prices, calc_logger);
        prices.calc_logger = calc_logger;

        return prices;
    }

    /// <summary>
    /// Breite des Abdeckblechs, vgl. "Bleche (Rahmen, Abdeckblech, Mittenverstärkung)".
    /// </summary>
    Dim abdeckblech_breite(ns_mat_classes.to_dbt_collector sam_obj)
    {
        // Cover-plate width beside the frame; the script adds rah_l to it.
        Dim res;

        // A single circuit has no collectors, so only the larger of the two clearances counts.
        if (Kreise <= 1)
        {
            res = max(abst_sam, abst_abdeck);
        }
        else switch (ansch_anordnung_as_int)
        {
        case ansch_anordnung_standard:
        case ansch_anordnung_fluchtend:
        {
            // One collector width between the two clearances, e.g. 20 mm + 42 mm + 15 mm = 77 mm.
            res = abst_sam + (sam_obj?.diameter ?? 0.0 * mm) + abst_abdeck;
            break;
        }
        case ansch_anordnung_versetzt:
        {
            // Offset arrangement with two collectors side by side: 20 + 42 + 30 + 42 + 15 = 149 mm
            // with abst_2sam_l 30 mm.
            res = abst_sam + (sam_obj?.diameter ?? 0.0 * mm) + abst_2sam_l + (sam_obj?.diameter ?? 0.0 * mm) * 1.0 + abst_abdeck;
            break;
        }
        // Any arrangement other than the three constants raises an exception instead of returning
        // a width.
        default: throw new System.Exception("ansch_anordnung_as_int");
        }

        return res;
    }

    public void from_grlager(to_grlager gr)
    {
        var l = new List<object>();
        l.Add(gr.KDNR);
        l.Add(gr.LAGERKZ);
        l.Add(gr.NAME);
        l.Add(gr.ZEICHNUNG);
        l.Add(gr.STDRECH);

        l.Add(gr.GROESSE);
        l.Add(gr.ANZAHL);
        l.Add(gr.EINB);
        l.Add(gr.SEITE);
        l.Add(gr.EAL);

        l.Add(gr.MEDIUM);
        l.Add(gr.WTTYP);

        // Only some record columns are applied: tube, fin material and thickness, collector, frame
        // material, thickness and sizes, HB, LB, RR, Kreise and fin pitch.
        rohr_obj = find_rohr(gr.ROHR, gr.ROHMAT, gr.ROHFORM, gr.ROHD1, gr.ROHD2, gr.ROHSTAERKE);
        l.Add(gr.LAGKEY);
        lam_mat = get_mat_zwt(gr.LAMMAT, mat_Al);
        l.Add(gr.LAMFORM);
        lam_staerke = gr.LAMSTAERKE;

        l.Add(gr.BESKEY);

        // The collector is marked as fixed; assigning sam_obj also sets sammler_key, or "" when
        // find_sammler finds nothing.
        sam_fixed = true;
        sam_obj = find_sammler(gr.SAMMAT, gr.SAMDIM);
        l.Add(gr.EINANZ);
        l.Add(gr.EINDIM);
        l.Add(gr.AUSANZ);
        l.Add(gr.AUSDIM);

        rah_mat = get_mat_zwt(gr.RAHMAT, mat_FeZn);
        rah_staerke = gr.RAHSTAERKE;
        l.Add(gr.FLAMAT);
        HB = gr.HB;
        LB = gr.LB;
        l.Add(gr.TB);
        l.Add(gr.HGES);
        l.Add(gr.LGES);
        l.Add(gr.TGES);
        rah_o = gr.RAHO;
        rah_u = gr.RAHU;
        rah_l = gr.RAHL;
        rah_r = gr.RAHR;
        l.Add(gr.ANZ);
        l.Add(gr.RH);
        // Tube and circuit counts are rounded to int, and circuits and fin pitch are marked as
        // fixed.
        RR = gr.RR.round_i();
        Kreise_fixed = true;
        Kreise = gr.K.round_i();
        lam_teil_fixed = true;
        lam_teil = gr.LAMTEIL;
        l.Add(gr.ANZFL);
        l.Add(gr.PRTAU);
        l.Add(gr.PRFL);
        l.Add(gr.ARTNR);
        l.Add(gr.CODE);
        l.Add(gr.W_TYP);
        l.Add(gr.W_L1);
        l.Add(gr.W_L);
        l.Add(gr.W_BH);
        l.Add(gr.W_BL);
        l.Add(gr.W_H);
        l.Add(gr.W_H1);
        l.Add(gr.W_T);
        l.Add(gr.W_A);
        l.Add(gr.W_C);
        l.Add(gr.W_C1);
        l.Add(gr.W_D);
        l.Add(gr.W_E);
        l.Add(gr.W_F);
        l.Add(gr.W_W);
        l.Add(gr.W_X);
        l.Add(gr.W_Y);
        l.Add(gr.W_Z);
        l.Add(gr.W_BLECHL);
        l.Add(gr.W_UEBERL);
        l.Add(gr.W_BLECHR);
        l.Add(gr.W_UEBERR);
        l.Add(gr.W_YBIS);
        l.Add(gr.W_EINDIM);
        l.Add(gr.W_AUSDIM);
        l.Add(gr.W_YRASTER);
        l.Add(gr.W_VKLINK);
        l.Add(gr.W_KOESEN);
        l.Add(gr.W_STAHL);
        l.Add(gr.W_AUSF);
        l.Add(gr.USER);
        l.Add(gr.DATUM);
        l.Add(gr.BEMERKUNG);
    }

    public void from_grpos(to_grpos gr)
    {
        var l = new List<object>();
        l.Add(gr.KDNR);
        // Applies one position record: the assembly name, an optional fixed depth, frame sizes, HB
        // and LG.
        baugr = gr.NAME;

        // A non-zero total depth is treated as a fixed depth; at zero, bautiefe_vorgabe keeps its
        // value.
        bautiefe_fix = !gr.TGES.is_zero();
        if (bautiefe_fix) bautiefe_vorgabe = gr.TGES;

        // Zero frame values fall back to the lamella's defaults, or to zero without a lamella
        // object. Both must be set before HB is derived.
        rah_o = gr.RAHO.if_0(lamelle_obj?.rah_o ?? 0.0 * mm);
        rah_u = gr.RAHU.if_0(lamelle_obj?.rah_u ?? 0.0 * mm);
        rah_l = gr.RAHL.if_0(lamelle_obj?.rah_l ?? 0.0 * mm);
        rah_r = gr.RAHR.if_0(lamelle_obj?.rah_r ?? 0.0 * mm);

        // Without a net height, HB is the total height minus the frame just set, e.g. HGES 800 mm
        // with 40 mm top and bottom gives 720 mm.
        HB = gr.HB.if_0(gr.HGES - (rah_o + rah_u));
        LG = gr.LGES;
        l.Add(gr.EINB);
        l.Add(gr.PRIO);
        l.Add(gr.BGRID);
        l.Add(gr.MTYP);

        l.Add(gr.YRASTER);
    }

    public static to_kernrohr find_rohr(string ROHR, string ROHMAT, string ROHFORM, Dim ROHD1, Dim ROHD2, Dim ROHSTAERKE)
    {
        return null;
    }

    public static ns_mat_classes.to_dbt_collector find_sammler(string sam_mat, string sam_dim)
    {
        // The material name is mapped through get_mat_zwt with copper as the fallback; only its
        // key is compared.
        var mat_key = get_mat_zwt(sam_mat, mat_Cu)?.key;

        // Returns the first collector with that material whose nominal size equals "DN " plus
        // sam_dim, e.g. sam_dim "25" must match "DN 25" exactly.
        foreach (var sam in l_sammler)
            if ( (sam.mat_key == mat_key)
                && (sam.nenndurchmesser == ("DN "+sam_dim)) )
                    return sam;

        return null;
    }
}

}
