/*
 * Maps rows of the material table (named by n_dbt unless a caller's metadata overrides it) to
 * objects that hold material keys and names, physical values, usage flags, article-number fields
 * for the lam_ and rah_ groups, and waste percentages. create_prop builds the table metadata: the
 * CREATE TABLE statement, the field order and per-field display properties. static_prop keeps one
 * shared copy, and prop() returns an instance's dynamic_prop if set, otherwise that shared copy.
 * The indexer, as_sql_string, odbc2obj, obj2odbc and the dictionary methods each dispatch on the
 * field name and hand unknown names to the base class. Public setters normalise a value and raise
 * OnPropertyChanged only on a real change, while copy_from, odbc2obj and extract_dict write the
 * backing fields directly.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using ns_tools;

namespace ns_mat_classes
{
/** @} */

/** @addtogroup mat_tables 
@{ */


// ########################################################################
// to_material


[Table(Name = n_dbt)]
/** @brief Materialdaten.

@image html to_material.svg

Klasse to_material

*/
public class to_material : to_db_, ti_ini_dict
{
/// <summary>
/// Serves as the Table attribute name and as the default table name that create_prop copies into a
/// blank res.n_dbt; the cn_ constants below are the keys every field-name switch in this class
/// matches against, so renaming one renames the column and the dictionary key together.
/// </summary>
public const string n_dbt = "material1";
/**
@var to_material.n_dbt
@hideinitializer
@brief Tabellenname.
*/

public const string dbt_comment = "Materialeigenschaften für Konstruktionsmaterialien";
/**
@var to_material.dbt_comment
@hideinitializer
@brief Tabellenkommentar.
*/

public const string cn_key = "key";
/**
@var to_material.cn_key
@hideinitializer
@brief Spaltenname.
@copydetails to_material.key
*/

public const string cn_zwtkey = "zwtkey";
/**
@var to_material.cn_zwtkey
@hideinitializer
@brief Spaltenname.
@copydetails to_material.zwtkey
*/

public const string cn_name = "name";
/**
@var to_material.cn_name
@hideinitializer
@brief Spaltenname.
@copydetails to_material.name
*/

public const string cn_short_name = "short_name";
/**
@var to_material.cn_short_name
@hideinitializer
@brief Spaltenname.
@copydetails to_material.short_name
*/

public const string cn_density = "density";
/**
@var to_material.cn_density
@hideinitializer
@brief Spaltenname.
@copydetails to_material.density
*/

public const string cn_heat_cond = "heat_cond";
/**
@var to_material.cn_heat_cond
@hideinitializer
@brief Spaltenname.
@copydetails to_material.heat_cond
*/

public const string cn_cp = "cp";
/**
@var to_material.cn_cp
@hideinitializer
@brief Spaltenname.
@copydetails to_material.cp
*/

public const string cn_comment = "comment";
/**
@var to_material.cn_comment
@hideinitializer
@brief Spaltenname.
@copydetails to_material.comment
*/

public const string cn_use_tube = "use_tube";
/**
@var to_material.cn_use_tube
@hideinitializer
@brief Spaltenname.
@copydetails to_material.use_tube
*/

public const string cn_use_coll = "use_coll";
/**
@var to_material.cn_use_coll
@hideinitializer
@brief Spaltenname.
@copydetails to_material.use_coll
*/

public const string cn_use_frame = "use_frame";
/**
@var to_material.cn_use_frame
@hideinitializer
@brief Spaltenname.
@copydetails to_material.use_frame
*/

public const string cn_use_fin = "use_fin";
/**
@var to_material.cn_use_fin
@hideinitializer
@brief Spaltenname.
@copydetails to_material.use_fin
*/

public const string cn_use_fitting = "use_fitting";
/**
@var to_material.cn_use_fitting
@hideinitializer
@brief Spaltenname.
@copydetails to_material.use_fitting
*/

public const string cn_active = "active";
/**
@var to_material.cn_active
@hideinitializer
@brief Spaltenname.
@copydetails to_material.active
*/
public const string cn_lam_art_idx = "lam_art_idx";
/**
@var to_material.cn_lam_art_idx
@hideinitializer
@brief Spaltenname.
@copydetails to_material.lam_art_idx
*/

public const string cn_lam_art_id = "lam_art_id";
/**
@var to_material.cn_lam_art_id
@hideinitializer
@brief Spaltenname.
@copydetails to_material.lam_art_id
*/

public const string cn_lam_price = "lam_price";
/**
@var to_material.cn_lam_price
@hideinitializer
@brief Spaltenname.
@copydetails to_material.lam_price
*/

public const string cn_lam_art_desc = "lam_art_desc";
/**
@var to_material.cn_lam_art_desc
@hideinitializer
@brief Spaltenname.
@copydetails to_material.lam_art_desc
*/

public const string cn_lam_verschnitt = "lam_verschnitt";
/**
@var to_material.cn_lam_verschnitt
@hideinitializer
@brief Spaltenname.
@copydetails to_material.lam_verschnitt
*/
public const string cn_rah_art_idx = "rah_art_idx";
/**
@var to_material.cn_rah_art_idx
@hideinitializer
@brief Spaltenname.
@copydetails to_material.rah_art_idx
*/

public const string cn_rah_art_id = "rah_art_id";
/**
@var to_material.cn_rah_art_id
@hideinitializer
@brief Spaltenname.
@copydetails to_material.rah_art_id
*/

public const string cn_rah_price = "rah_price";
/**
@var to_material.cn_rah_price
@hideinitializer
@brief Spaltenname.
@copydetails to_material.rah_price
*/

public const string cn_rah_art_desc = "rah_art_desc";
/**
@var to_material.cn_rah_art_desc
@hideinitializer
@brief Spaltenname.
@copydetails to_material.rah_art_desc
*/

public const string cn_rah_verschnitt = "rah_verschnitt";
/**
@var to_material.cn_rah_verschnitt
@hideinitializer
@brief Spaltenname.
@copydetails to_material.rah_verschnitt
*/
public const string mat_al_key = "Al";
/**
@var to_material.mat_al_key
@hideinitializer
*/

public const string mat_cu_key = "Cu";
/**
@var to_material.mat_cu_key
@hideinitializer
*/

public const string mat_fe_key = "Fe";
/**
@var to_material.mat_fe_key
@hideinitializer
*/

public const string mat_fezn_key = "FeZn";
/**
@var to_material.mat_fezn_key
@hideinitializer
*/

/// <summary>
/// mysql Tabellenstruktur
/// </summary>
/// <param name="res"> schon erledigter Teil, wird dazugefügt</param>
/// <returns> erledigter Teil </returns>
public static to_db_prop create_prop(to_db_prop res = null)
{
    // Works on the caller's metadata object if one is given, so a derived class can pre-fill parts
    // and let this method supply only what is still missing.
    if (res == null)
    {
        res = new to_db_prop();
    }
    // Each of the following "if null or blank" steps keeps a value the caller already set; only
    // gaps receive the material defaults.
    if (res.dbt_type == null)
    {
        res.dbt_type = typeof(to_material);
    }
    if (res.create_dbt_object == null)
    {
        // The shared static_prop gets a plain factory; any other metadata object gets a factory
        // that also stores itself in the new object's dynamic_prop, so that prop() on that object
        // returns this custom metadata instead of static_prop.
        if (res == static_prop)
        {
            res.create_dbt_object = ts_tools.create_object<to_material>;
        }
        else
        {
            // The lambda captures res, so every object built by this factory points at the same
            // metadata instance.
            res.create_dbt_object = () => { var f = ts_tools.create_object<to_material>(); f.dynamic_prop = res; return f; };
        }
    }
    // Filled before the CREATE statement is built, because that statement embeds res.n_dbt and the
    // quoted res.dbt_comment.
    if (string.IsNullOrWhiteSpace(res.n_dbt))
    {
        res.n_dbt = n_dbt;
    }
    if (string.IsNullOrWhiteSpace(res.dbt_comment))
    {
        res.dbt_comment = dbt_comment;
    }
    // The generated statement has id and revision plus the stored columns; lam_price,
    // lam_art_desc, rah_price and rah_art_desc get no column, matching their "calculated" marking
    // further down. A caller-supplied statement is kept as it is.
    if (string.IsNullOrWhiteSpace(res.n_dbt_create))
    {
        res.n_dbt_create = "CREATE TABLE IF NOT EXISTS `" + res.n_dbt + @"` (`id` INT UNSIGNED NOT NULL AUTO_INCREMENT COMMENT 'Unique id', `revision` INT UNSIGNED NOT NULL DEFAULT '0' COMMENT 'Revision counter', `key` VARCHAR(10) NOT NULL DEFAULT '' COMMENT 'Materialschlüssel', `zwtkey` VARCHAR(10) NOT NULL DEFAULT '' COMMENT 'Materialschlüssel wie in ZWT, WT3 u.a.', `name` VARCHAR(32) NOT NULL DEFAULT '' COMMENT 'Name, z.B. Kupfer', `short_name` VARCHAR(32) NOT NULL DEFAULT '' COMMENT 'Kurzname, z.B. Cu', `density` DOUBLE NOT NULL DEFAULT '0' COMMENT '[kg/m3] Materialdichte', `heat_cond` DOUBLE NOT NULL DEFAULT '0' COMMENT '[W/(m*K)] Wärmeleitfähigkeit', `cp` DOUBLE NOT NULL DEFAULT '0' COMMENT '[J/(kg*K)] Wärmekapazität, constant pressure', `comment` TEXT NOT NULL COMMENT 'Kommentar', `use_tube` BIT(1) NOT NULL DEFAULT b'0' COMMENT 'Benutzbar für Kernrohre?', `use_coll` BIT(1) NOT NULL DEFAULT b'0' COMMENT 'Benutzbar für Sammler?', `use_frame` BIT(1) NOT NULL DEFAULT b'0' COMMENT 'Benutzbar für Rahmen?', `use_fin` BIT(1) NOT NULL DEFAULT b'0' COMMENT 'Benutzbar für Lamellen?', `use_fitting` BIT(1) NOT NULL DEFAULT b'0' COMMENT 'Benutzbar für Anschlüsse?', `active` BIT(1) NOT NULL DEFAULT b'0' COMMENT 'Darf dieses Material grundsätzlich benutzt werden?', `lam_art_idx` TEXT NOT NULL COMMENT 'für Kalkulation', `lam_art_id` TEXT NOT NULL COMMENT 'Artikelnummern', `lam_verschnitt` DOUBLE NOT NULL DEFAULT '0' COMMENT 'Lamellenbandverschnitt', `rah_art_idx` TEXT NOT NULL COMMENT 'für Kalkulation', `rah_art_id` TEXT NOT NULL COMMENT 'Artikelnummern', `rah_verschnitt` DOUBLE NOT NULL DEFAULT '0' COMMENT 'Rahmenblechverschnitt', UNIQUE INDEX `id` (`id`)) COMMENT=" + ts_tools.quote_sql_string(res.dbt_comment) + ";";
    }
    // Unlike the steps above, table properties and the field list are always replaced, so values
    // pre-set by a caller for these two are overwritten; "sort" names the name column.
    res.l_dbt_prop = new Dictionary<string, object> { { cn_comment, dbt_comment }, { "sort", cn_name }, { "title", "Materialeigenschaften" } };
    // Field order for metadata consumers; it includes the four calculated fields, which are absent
    // from the CREATE statement.
    res.a_field = new string[] { cn_key, cn_zwtkey, cn_name, cn_short_name, cn_density, cn_heat_cond, cn_cp, cn_comment,
      cn_use_tube, cn_use_coll, cn_use_frame, cn_use_fin, cn_use_fitting, cn_active,
      cn_lam_art_idx, cn_lam_art_id, cn_lam_price, cn_lam_art_desc, cn_lam_verschnitt,
      cn_rah_art_idx, cn_rah_art_id, cn_rah_price, cn_rah_art_desc, cn_rah_verschnitt
    };
    if (res.l_field_prop == null) res.l_field_prop = new Dictionary<string, Dictionary<string, object>>(); // l_field_prop kann auch in abgeleitetem Dictionary schon erzeugt worden sein
    // Dictionary.Add throws on a duplicate key, so a pre-built l_field_prop must not already
    // contain id, revision or any of the names added below, and calling create_prop twice on the
    // same object fails here.
    res.l_field_prop.Add("id", new Dictionary<string, object> { { "type_name", "int" } });
    res.l_field_prop.Add("revision", new Dictionary<string, object> { { "type_name", "int" }, { "comment", "revision counter" } });
    // max_len 10 equals the VARCHAR(10) width and the byte limit passed to cut_utf8_bytes in the
    // key setter.
    res.l_field_prop.Add(cn_key, new Dictionary<string, object> { { "type_name", "string" }, { "comment", "Materialschlüssel" }, { "label", "Materialschlüssel" }, { "head", "Materialschlüssel" }, { "max_len", 10 } });
    res.l_field_prop.Add(cn_zwtkey, new Dictionary<string, object> { { "type_name", "string" }, { "comment", "Materialschlüssel wie in ZWT, WT3 u.a." }, { "label", "ZWT-Materialschlüssel" }, { "head", "ZWT-Materialschlüssel" }, { "max_len", 10 } });
    res.l_field_prop.Add(cn_name, new Dictionary<string, object> { { "type_name", "string" }, { "comment", "Name, z.B. Kupfer" }, { "label", "Name" }, { "head", "Name" }, { "max_len", 32 } });
    res.l_field_prop.Add(cn_short_name, new Dictionary<string, object> { { "type_name", "string" }, { "comment", "Kurzname, z.B. Cu" }, { "label", "Kurzname" }, { "head", "Kurzname" }, { "max_len", 32 } });
    // Dim fields carry a "dim" unit string that matches the factor the property applies, here
    // kg/m3 as in the density getter.
    res.l_field_prop.Add(cn_density, new Dictionary<string, object> { { "type_name", "Dim" }, { "comment", "Materialdichte" }, { "label", "Dichte" }, { "head", "Dichte" }, { "dim", "kg/m3" } });
    res.l_field_prop.Add(cn_heat_cond, new Dictionary<string, object> { { "type_name", "Dim" }, { "comment", "Wärmeleitfähigkeit" }, { "label", "Wärmeleitfähigkeit" }, { "head", "Wärmeleitfähigkeit" }, { "dim", "W/(m*K)" } });
    res.l_field_prop.Add(cn_cp, new Dictionary<string, object> { { "type_name", "Dim" }, { "comment", "Wärmekapazität, constant pressure" }, { "label", "Wärmekapazität" }, { "head", "Wärmekapazität" }, { "dim", "J/(kg*K)" } });
    res.l_field_prop.Add(cn_comment, new Dictionary<string, object> { { "type_name", "string" }, { "comment", "Kommentar" }, { "head", "Kommentar" } });
    res.l_field_prop.Add(cn_use_tube, new Dictionary<string, object> { { "type_name", "bool" }, { "comment", "Benutzbar für Kernrohre?" }, { "head", "für Kernrohre?" } });
    res.l_field_prop.Add(cn_use_coll, new Dictionary<string, object> { { "type_name", "bool" }, { "comment", "Benutzbar für Sammler?" }, { "head", "für Sammler?" } });
    res.l_field_prop.Add(cn_use_frame, new Dictionary<string, object> { { "type_name", "bool" }, { "comment", "Benutzbar für Rahmen?" }, { "head", "für Rahmen?" } });
    res.l_field_prop.Add(cn_use_fin, new Dictionary<string, object> { { "type_name", "bool" }, { "comment", "Benutzbar für Lamellen?" }, { "head", "für Lamellen?" } });
    res.l_field_prop.Add(cn_use_fitting, new Dictionary<string, object> { { "type_name", "bool" }, { "comment", "Benutzbar für Anschlüsse?" }, { "head", "für Anschlüsse?" } });
    res.l_field_prop.Add(cn_active, new Dictionary<string, object> { { "type_name", "bool" }, { "comment", "Darf dieses Material grundsätzlich benutzt werden?" }, { "head", "benutzbar?" } });

    // The lam_ fields form a chain in this metadata: lam_price and lam_art_desc name lam_art_idx
    // as idx_from, and lam_art_idx names lam_art_id as id_from with style id_ref, while lam_art_id
    // itself is marked id_list.
    res.l_field_prop.Add(cn_lam_art_idx, new Dictionary<string, object>
    {
        { "type_name", "string" },
        { "comment", "für Kalkulation" },
        { "head", "Index auf Artikelnummern: Lamellen" },
        { "id_from", cn_lam_art_id },
        { "style", "id_ref" }
    });
    res.l_field_prop.Add(cn_lam_art_id, new Dictionary<string, object>
    {
        { "type_name", "string" },
        { "comment", "Artikelnummern" },
        { "head", "Artikelnummern: Lamellen" },
        { "style", "id_list" }
    });
    // Marked calculated and given no comment or storage; the lam_price property reads it through
    // do_id_access under this name.
    res.l_field_prop.Add(cn_lam_price, new Dictionary<string, object>
    {
        { "type_name", "Dim" },
        { "calculated", "true" },
        { "head", "Preis pro kg: Lamellen" },
        { "dim", "currency" },
        { "idx_from", cn_lam_art_idx }
    });
    res.l_field_prop.Add(cn_lam_art_desc, new Dictionary<string, object>
    {
        { "type_name", "string" },
        { "calculated", "true" },
        { "head", "Artikelbeschreibung: Lamellen" },
        { "max_len", 32 },
        { "idx_from", cn_lam_art_idx }
    });
    // The unit is "%", while the lam_verschnitt property returns a fraction; the stored and SQL
    // value is the percent figure.
    res.l_field_prop.Add(cn_lam_verschnitt, new Dictionary<string, object> { { "type_name", "double" }, { "comment", "Lamellenbandverschnitt" }, { "head", "Lamellenbandverschnitt" }, { "dim", "%" } });

    // Same structure as the lam_ block above, with every rah_ field wired to the rah_
    // counterparts.
    res.l_field_prop.Add(cn_rah_art_idx, new Dictionary<string, object>
    {
        { "type_name", "string" },
        { "comment", "für Kalkulation" },
        { "head", "Index auf Artikelnummern: Rahmen" },
        { "id_from", cn_rah_art_id },
        { "style", "id_ref" }
    });
    res.l_field_prop.Add(cn_rah_art_id, new Dictionary<string, object>
    {
        { "type_name", "string" },
        { "comment", "Artikelnummern" },
        { "head", "Artikelnummern: Rahmen" },
        { "style", "id_list" }
    });
    res.l_field_prop.Add(cn_rah_price, new Dictionary<string, object>
    {
        { "type_name", "Dim" },
        { "calculated", "true" },
        { "head", "Preis pro kg: Rahmen" },
        { "dim", "currency" },
        { "idx_from", cn_rah_art_idx }
    });
    res.l_field_prop.Add(cn_rah_art_desc, new Dictionary<string, object>
    {
        { "type_name", "string" },
        { "calculated", "true" },
        { "head", "Artikelbeschreibung: Rahmen" },
        { "max_len", 32 },
        { "idx_from", cn_rah_art_idx }
    });
    res.l_field_prop.Add(cn_rah_verschnitt, new Dictionary<string, object> { { "type_name", "double" }, { "comment", "Rahmenblechverschnitt" }, { "head", "Rahmenblechverschnitt" }, { "dim", "%" } });
    // Both sets are created empty, so no field of this table is listed as lazy or as a fragment.
    res.l_lazy = new HashSet<string>();
    res.l_fragment = new HashSet<string>();
    // Registers the hook that receives a to_calc; for this table it leaves the calc unchanged.
    res.modify_calc = do_modify_calc;
    // Called last, after every field entry above has been added to res.
    res.finish_create_prop();
    return res;
}

/// <summary>
/// Creates an object with all backing fields at their declared defaults: empty strings, zero
/// numbers and false flags.
/// </summary>
public to_material() : base() { }

/// <summary>
/// Built once during type initialisation; prop() falls back to it for every object without its own
/// dynamic_prop.
/// </summary>
public static readonly to_db_prop static_prop = create_prop();

// #######################################################################
// Felder


protected string _key = "";
/// <summary>
/// The Column attribute points LINQ mapping at the backing field _key, not at the property, so
/// mapped loads skip the truncation in the setter.
/// </summary>
[Column(Storage = "_key", DbType = @"VARCHAR(10) NOT NULL DEFAULT ''")]
/// <summary>
/// Schlüssel
/// </summary>
public string key
{
    get { return _key; }
    set
    {
        // The limit 10 matches VARCHAR(10), so the stored key never exceeds what the column
        // declares; the comparison that follows runs on the shortened value, so a change beyond
        // the limit raises no notification.
        string _ = ts_tools.cut_utf8_bytes(value, 10);
        if (_ != _key)
        {
            _key = _; OnPropertyChanged(cn_key);
        }
    }
}


protected string _zwtkey = "";
[Column(Storage = "_zwtkey", DbType = @"VARCHAR(10) NOT NULL DEFAULT ''")]
/// <summary>
/// Materialschlüssel wie in ZWT, WT3 u.a.
/// </summary>
public string zwtkey
{
    get { return _zwtkey; }
    set
    {
        string _ = ts_tools.cut_utf8_bytes(value, 10);
        if (_ != _zwtkey)
        {
            _zwtkey = _; OnPropertyChanged(cn_zwtkey);
        }
    }
}



protected string _name = "";
[Column(Storage = "_name", DbType = @"VARCHAR(32) NOT NULL DEFAULT ''")]
/// <summary>
/// Name, z.B. Kupfer
/// </summary>
public string name
{
    get { return _name; }
    set
    {
        // Limit 32 matches VARCHAR(32) for name, as it does for short_name below.
        string _ = ts_tools.cut_utf8_bytes(value, 32);
        if (_ != _name)
        {
            _name = _; OnPropertyChanged(cn_name);
        }
    }
}


protected string _short_name = "";
[Column(Storage = "_short_name", DbType = @"VARCHAR(32) NOT NULL DEFAULT ''")]
/// <summary>
/// Kurzname, z.B. Cu
/// </summary>
public string short_name
{
    get { return _short_name; }
    set
    {
        string _ = ts_tools.cut_utf8_bytes(value, 32);
        if (_ != _short_name)
        {
            _short_name = _; OnPropertyChanged(cn_short_name);
        }
    }
}


/// <summary>
/// The database stores the plain number in kg/m3; the property wraps it into a Dim, for example
/// 2700 stored becomes 2700 * Dim.kg / Dim.m3.
/// </summary>
protected double _density = 0;
[Column(Storage = "_density", DbType = @"DOUBLE NOT NULL DEFAULT '0'")]
/// <summary>
/// Materialdichte
/// </summary>
public Dim density
{
    get { return _density * Dim.kg / Dim.m3; }
    set
    {
        // Dividing by the same unit product turns the incoming Dim back into the number in kg/m3,
        // which dim2r converts to the double that is compared and stored; a zero or repeated value
        // changes nothing and raises no event.
        var _ = Dim_tools.dim2r(value / (Dim.kg / Dim.m3));
        if (_ != _density)
        {
            _density = _; OnPropertyChanged(cn_density);
        }
    }
}


protected double _heat_cond = 0;
[Column(Storage = "_heat_cond", DbType = @"DOUBLE NOT NULL DEFAULT '0'")]
/// <summary>
/// Wärmeleitfähigkeit
/// </summary>
public Dim heat_cond
{
    // Stored in W/(m*K) and converted back the same way as density; cp below uses J/(kg*K).
    get { return _heat_cond * Dim.W / (Dim.m * Dim.K); }
    set
    {
        var _ = Dim_tools.dim2r(value / (Dim.W / (Dim.m * Dim.K)));
        if (_ != _heat_cond)
        {
            _heat_cond = _; OnPropertyChanged(cn_heat_cond);
        }
    }
}

protected double _cp = 0;
[Column(Storage = "_cp", DbType = @"DOUBLE NOT NULL DEFAULT '0'")]
/// <summary>
/// Wärmekapazität, constant pressure
/// </summary>
public Dim cp
{
    get { return _cp * Dim.J / (Dim.kg * Dim.K); }
    set
    {
        var _ = Dim_tools.dim2r(value / (Dim.J / (Dim.kg * Dim.K)));
        if (_ != _cp)
        {
            _cp = _; OnPropertyChanged(cn_cp);
        }
    }
}

protected string _comment = "";
[Column(Storage = "_comment", DbType = @"TEXT NOT NULL")]
/// <summary>
/// Kommentar
/// </summary>
public string comment
{
    get { return _comment; }
    set
    {
        // The comment is stored without trimming or length cut because its column is TEXT.
        string _ = value;
        if (_ != _comment) { _comment = _; OnPropertyChanged(cn_comment); }
    }
}


/// <summary>
/// The six flag properties share one pattern: store the bool and notify only when it flips;
/// as_sql_string writes them as "1" or "0" to fit BIT(1).
/// </summary>
protected bool _use_tube = false;
[Column(Storage = "_use_tube", DbType = @"BIT(1) NOT NULL DEFAULT b'0'")]
/// <summary>
/// Benutzbar für Kernrohre?
/// </summary>
public bool use_tube
{
    get { return _use_tube; }
    set
    {
        bool _ = value;
        if (_ != _use_tube)
        {
            _use_tube = _; OnPropertyChanged(cn_use_tube);
        }
    }
}


protected bool _use_coll = false;
[Column(Storage = "_use_coll", DbType = @"BIT(1) NOT NULL DEFAULT b'0'")]
/// <summary>
/// Benutzbar für Sammler?
/// </summary>
public bool use_coll
{
    get { return _use_coll; }
    set
    {
        bool _ = value;
        if (_ != _use_coll)
        {
            _use_coll = _; OnPropertyChanged(cn_use_coll);
        }
    }
}


protected bool _use_frame = false;
[Column(Storage = "_use_frame", DbType = @"BIT(1) NOT NULL DEFAULT b'0'")]
/// <summary>
/// Benutzbar für Rahmen?
/// </summary>
public bool use_frame
{
    get { return _use_frame; }
    set
    {
        bool _ = value;
        if (_ != _use_frame)
        {
            _use_frame = _; OnPropertyChanged(cn_use_frame);
        }
    }
}


protected bool _use_fin = false;
[Column(Storage = "_use_fin", DbType = @"BIT(1) NOT NULL DEFAULT b'0'")]
/// <summary>
/// Benutzbar für Lamellen?
/// </summary>
public bool use_fin
{
    get { return _use_fin; }
    set
    {
        bool _ = value;
        if (_ != _use_fin)
        {
            _use_fin = _; OnPropertyChanged(cn_use_fin);
        }
    }
}


protected bool _use_fitting = false;
[Column(Storage = "_use_fitting", DbType = @"BIT(1) NOT NULL DEFAULT b'0'")]
/// <summary>
/// Benutzbar für Anschlüsse?
/// </summary>
public bool use_fitting
{
    get { return _use_fitting; }
    set
    {
        bool _ = value;
        if (_ != _use_fitting)
        {
            _use_fitting = _; OnPropertyChanged(cn_use_fitting);
        }
    }
}


protected bool _active = false;
[Column(Storage = "_active", DbType = @"BIT(1) NOT NULL DEFAULT b'0'")]
/// <summary>
/// Darf dieses Material grundsätzlich benutzt werden?
/// </summary>
public bool active
{
    get { return _active; }
    set
    {
        bool _ = value;
        if (_ != _active)
        {
            _active = _; OnPropertyChanged(cn_active);
        }
    }
}


/// <summary>
/// Unlike the other string fields this one is trimmed at the end in both directions; the getter
/// trims as well, because odbc2obj, extract_dict and copy_from fill the backing field without
/// trimming.
/// </summary>
protected string _lam_art_idx = "";
/// <summary>
/// für Kalkulation
/// </summary>
[Column(Storage = "_lam_art_idx", DbType = @"TEXT NOT NULL")]
public string lam_art_idx
{
    get { return _lam_art_idx.TrimEnd(); }
    set
    {
        // A null value throws inside TrimEnd before any comparison, so callers must pass an empty
        // string rather than null.
        string _ = value.TrimEnd();
        if (_ != _lam_art_idx) { _lam_art_idx = _; OnPropertyChanged(cn_lam_art_idx); }
    }
}


protected string _lam_art_id = "";
[Column(Storage = "_lam_art_id", DbType = @"TEXT NOT NULL")]
/// <summary>
/// Artikelnummern
/// </summary>
public string lam_art_id
{
    get { return _lam_art_id.TrimEnd(); }
    set
    {
        string _ = value.TrimEnd();
        if (_ != _lam_art_id) { _lam_art_id = _; OnPropertyChanged(cn_lam_art_id); }
    }
}


/// <summary>
/// Read-only and not stored; the value comes from do_id_access with the cn_lam_price name, whose
/// metadata in create_prop names lam_art_idx as idx_from.
/// </summary>
public Dim lam_price => do_id_access<Dim>(cn_lam_price);


public string lam_art_desc => do_id_access<string>(cn_lam_art_desc);


/// <summary>
/// The backing value is the percent figure written to the database; the property scales by 100, so
/// stored 5 reads as 0.05 and setting 0.05 stores 5.
/// </summary>
protected double _lam_verschnitt = 0;
[Column(Storage = "_lam_verschnitt", DbType = @"DOUBLE NOT NULL DEFAULT '0'")]
/// <summary>
/// Lamellenbandverschnitt
/// </summary>
public double lam_verschnitt
{
    get { return _lam_verschnitt / 100.0; }
    set
    {
        // The comparison and the notification use the scaled percent value, not the fraction
        // passed in.
        double _ = value * 100.0;
        if (_ != _lam_verschnitt)
        {
            _lam_verschnitt = _; OnPropertyChanged(cn_lam_verschnitt);
        }
    }
}


protected string _rah_art_idx = "";
/// <summary>
/// für Kalkulation
/// </summary>
[Column(Storage = "_rah_art_idx", DbType = @"TEXT NOT NULL")]
public string rah_art_idx
{
    get { return _rah_art_idx.TrimEnd(); }
    set
    {
        string _ = value.TrimEnd();
        if (_ != _rah_art_idx) { _rah_art_idx = _; OnPropertyChanged(cn_rah_art_idx); }
    }
}


protected string _rah_art_id = "";
[Column(Storage = "_rah_art_id", DbType = @"TEXT NOT NULL")]
/// <summary>
/// Artikelnummern
/// </summary>
public string rah_art_id
{
    get { return _rah_art_id.TrimEnd(); }
    set
    {
        string _ = value.TrimEnd();
        if (_ != _rah_art_id) { _rah_art_id = _; OnPropertyChanged(cn_rah_art_id); }
    }
}


/// <summary>
/// The rah_ group mirrors the lam_ group: two trimmed article strings, two calculated lookups and
/// one waste percentage.
/// </summary>
public Dim rah_price => do_id_access<Dim>(cn_rah_price);


public string rah_art_desc => do_id_access<string>(cn_rah_art_desc);


protected double _rah_verschnitt = 0;
[Column(Storage = "_rah_verschnitt", DbType = @"DOUBLE NOT NULL DEFAULT '0'")]
/// <summary>
/// Rahmenblechverschnitt
/// </summary>
public double rah_verschnitt
{
    get { return _rah_verschnitt / 100.0; }
    set
    {
        double _ = value * 100.0;
        if (_ != _rah_verschnitt)
        {
            _rah_verschnitt = _; OnPropertyChanged(cn_rah_verschnitt);
        }
    }
}

/// <summary>
/// Empty hook installed as modify_calc by create_prop.
/// </summary>
static void do_modify_calc(to_calc calc)
{}

/// <summary> Hilfsfunktion für Access </summary>
public Dim lam_price_kg
{
    // A missing price becomes zero currency before dividing by Dim.kg, so the result is always a
    // price per kilogram and never null, for example 0 currency / kg when lam_price is null.
    get => (lam_price ?? 0.0 * Dim.currency) / Dim.kg;
}
public Dim rah_price_kg
{
    get => (rah_price ?? 0.0 * Dim.currency) / Dim.kg;
}

/// <summary>
/// Produces the base text followed by a space and the name; the condition is true on entry, so the
/// base call always runs.
/// </summary>
public override string ToString()
{
    string res = "";
    if (res == "")
    {
        res = base.ToString(); // to_db_.ToString
        res += " " + name;
    }
    return res;
}

/// <summary>
/// Objects made by a custom metadata factory carry dynamic_prop; all others share static_prop.
/// </summary>
public override to_db_prop prop() { return dynamic_prop ?? static_prop; }

/// <summary>
/// Adds nothing to the base finalisation.
/// </summary>
public override void finalize() { base.finalize(); }

/// <summary>
/// Throws InvalidCastException if src0 is not a to_material; the base part is copied first, then
/// every stored backing field.
/// </summary>
public override void copy_from(object src0)
{
    var src = (to_material)src0; base.copy_from(src);
    // Copies backing fields directly, so no setter runs: no truncation, trimming or
    // OnPropertyChanged, and the calculated lookups are not copied because they are not stored.
    _key = src._key; _zwtkey = src._zwtkey; _name = src._name; _short_name = src._short_name;
    _density = src._density; _heat_cond = src._heat_cond; _cp = src._cp; _comment = src._comment; _use_tube = src._use_tube; _use_coll = src._use_coll; _use_frame = src._use_frame; _use_fin = src._use_fin; _use_fitting = src._use_fitting; _active = src._active; _lam_art_idx = src._lam_art_idx; _lam_art_id = src._lam_art_id; _lam_verschnitt = src._lam_verschnitt; _rah_art_idx = src._rah_art_idx; _rah_art_id = src._rah_art_id; _rah_verschnitt = src._rah_verschnitt;
    // Copied last so the target ends with the source's dirty state rather than one produced during
    // the copy.
    dirty = src.dirty;
}
/// <summary>
/// Gives name-based access through the public properties, so values come back converted: Dim for
/// physical values and a fraction for the waste fields.
/// </summary>
public override object this[string field_name]
{
    get
    {
        // Names pass through ts_tools.lostr before matching the cn_ constants; any other name,
        // including id and revision, goes to the base indexer.
        switch (ts_tools.lostr(field_name))
        {
            case cn_key: return key;
            case cn_zwtkey: return zwtkey;
            case cn_name: return name;
            case cn_short_name: return short_name;
            case cn_density: return density;
            case cn_heat_cond: return heat_cond;
            case cn_cp: return cp;
            case cn_comment: return comment;
            case cn_use_tube: return use_tube;
            case cn_use_coll: return use_coll;
            case cn_use_frame: return use_frame;
            case cn_use_fin: return use_fin;
            case cn_use_fitting: return use_fitting;
            case cn_active: return active;
            case cn_lam_art_idx: return lam_art_idx;
            case cn_lam_art_id: return lam_art_id;
            case cn_lam_price: return lam_price;
            case cn_lam_art_desc: return lam_art_desc;
            case cn_lam_verschnitt: return lam_verschnitt;
            case cn_rah_art_idx: return rah_art_idx;
            case cn_rah_art_id: return rah_art_id;
            case cn_rah_price: return rah_price;
            case cn_rah_art_desc: return rah_art_desc;
            case cn_rah_verschnitt: return rah_verschnitt;
            default: return base[field_name];
        }
    }
    // Writes go through the properties, so truncation, unit conversion and change events apply;
    // the casts throw for a wrongly typed value, for example a double for density, which expects a
    // Dim.
    set
    {
        switch (ts_tools.lostr(field_name))
        {
            case cn_key: key = (string)value; break;
            case cn_zwtkey: zwtkey = (string)value; break;
            case cn_name: name = (string)value; break;
            case cn_short_name: short_name = (string)value; break;
            case cn_density: density = (Dim)value; break;
            case cn_heat_cond: heat_cond = (Dim)value; break;
            case cn_cp: cp = (Dim)value; break;
            case cn_comment: comment = (string)value; break;
            case cn_use_tube: use_tube = (bool)value; break;
            case cn_use_coll: use_coll = (bool)value; break;
            case cn_use_frame: use_frame = (bool)value; break;
            case cn_use_fin: use_fin = (bool)value; break;
            case cn_use_fitting: use_fitting = (bool)value; break;
            case cn_active: active = (bool)value; break;
            case cn_lam_art_idx: lam_art_idx = (string)value; break;
            case cn_lam_art_id: lam_art_id = (string)value; break;
            case cn_lam_verschnitt: lam_verschnitt = (double)value; break;
            case cn_rah_art_idx: rah_art_idx = (string)value; break;
            case cn_rah_art_id: rah_art_id = (string)value; break;
            case cn_rah_verschnitt: rah_verschnitt = (double)value; break;
            // The four calculated fields have no case here, so a write to them reaches the base
            // indexer.
            default: base[field_name] = value; break;
        }
    }
}
/// <summary>
/// Returns SQL literal text from the raw backing fields, not from the properties, so units are
/// omitted and waste values stay in percent.
/// </summary>
public override string as_sql_string(string field_name)
{
    switch (ts_tools.lostr(field_name))
    {
        // Strings are quoted by quote_sql_string; the calculated fields have no case and go to the
        // base.
        case cn_key: return _key.quote_sql_string();
        case cn_zwtkey: return _zwtkey.quote_sql_string();
        case cn_name: return _name.quote_sql_string();
        case cn_short_name: return _short_name.quote_sql_string();
        // G17 with the invariant culture gives enough digits to round-trip a double and always
        // uses a dot as the decimal separator.
        case cn_density: return _density.ToString("G17", CultureInfo.InvariantCulture);
        case cn_heat_cond: return _heat_cond.ToString("G17", CultureInfo.InvariantCulture);
        case cn_cp: return _cp.ToString("G17", CultureInfo.InvariantCulture);
        case cn_comment: return _comment.quote_sql_string();
        case cn_use_tube: return _use_tube ? "1" : "0";
        case cn_use_coll: return _use_coll ? "1" : "0";
        case cn_use_frame: return _use_frame ? "1" : "0";
        case cn_use_fin: return _use_fin ? "1" : "0";
        case cn_use_fitting: return _use_fitting ? "1" : "0";
        case cn_active: return _active ? "1" : "0";
        case cn_lam_art_idx: return _lam_art_idx.quote_sql_string();
        case cn_lam_art_id: return _lam_art_id.quote_sql_string();
        case cn_lam_verschnitt: return _lam_verschnitt.ToString("G17", CultureInfo.InvariantCulture);
        case cn_rah_art_idx: return _rah_art_idx.quote_sql_string();
        case cn_rah_art_id: return _rah_art_id.quote_sql_string();
        case cn_rah_verschnitt: return _rah_verschnitt.ToString("G17", CultureInfo.InvariantCulture);
        default: return base.as_sql_string(field_name);
    }
}
/// <summary>
/// Fills a backing field from a database value without any setter, so loading neither truncates,
/// trims nor raises OnPropertyChanged.
/// </summary>
public override void odbc2obj(string field_name, object o)
{
    switch (ts_tools.lostr(field_name))
    {
        case cn_key: _key = get_string(o); break;
        case cn_zwtkey: _zwtkey = get_string(o); break;
        case cn_name: _name = get_string(o); break;
        case cn_short_name: _short_name = get_string(o); break;
        case cn_density: _density = System.Convert.ToDouble(o); break;
        case cn_heat_cond: _heat_cond = System.Convert.ToDouble(o); break;
        case cn_cp: _cp = System.Convert.ToDouble(o); break;
        case cn_comment: _comment = get_string(o); break;
        case cn_use_tube: _use_tube = System.Convert.ToBoolean(o); break;
        case cn_use_coll: _use_coll = System.Convert.ToBoolean(o); break;
        case cn_use_frame: _use_frame = System.Convert.ToBoolean(o); break;
        case cn_use_fin: _use_fin = System.Convert.ToBoolean(o); break;
        case cn_use_fitting: _use_fitting = System.Convert.ToBoolean(o); break;
        case cn_active: _active = System.Convert.ToBoolean(o); break;
        case cn_lam_art_idx: _lam_art_idx = get_string(o); break;
        case cn_lam_art_id: _lam_art_id = get_string(o); break;
        case cn_lam_verschnitt: _lam_verschnitt = System.Convert.ToDouble(o); break;
        case cn_rah_art_idx: _rah_art_idx = get_string(o); break;
        case cn_rah_art_id: _rah_art_id = get_string(o); break;
        case cn_rah_verschnitt: _rah_verschnitt = System.Convert.ToDouble(o); break;
        default: base.odbc2obj(field_name, o); break;
    }
}
/// <summary>
/// The reverse of odbc2obj: returns the raw stored value for a column, with doubles in their stored
/// units and waste values as percent.
/// </summary>
public override object obj2odbc(string field_name)
{
    switch (ts_tools.lostr(field_name))
    {
        case cn_key: return _key;
        case cn_zwtkey: return _zwtkey;
        case cn_name: return _name;
        case cn_short_name: return _short_name;
        case cn_density: return _density;
        case cn_heat_cond: return _heat_cond;
        case cn_cp: return _cp;
        case cn_comment: return _comment;
        case cn_use_tube: return _use_tube;
        case cn_use_coll: return _use_coll;
        case cn_use_frame: return _use_frame;
        case cn_use_fin: return _use_fin;
        case cn_use_fitting: return _use_fitting;
        case cn_active: return _active;
        case cn_lam_art_idx: return _lam_art_idx;
        case cn_lam_art_id: return _lam_art_id;
        case cn_lam_verschnitt: return _lam_verschnitt;
        case cn_rah_art_idx: return _rah_art_idx;
        case cn_rah_art_id: return _rah_art_id;
        case cn_rah_verschnitt: return _rah_verschnitt;
        default: return base.obj2odbc(field_name);
    }
}
/// <summary>
/// No field of this class is handled here; every name, including those in the empty switch, goes to
/// the base check.
/// </summary>
public override bool is_loaded(string field_name)
{
    switch (ts_tools.lostr(field_name))
    {
    }
    return base.is_loaded(field_name);
}
/// <summary>
/// Adds the raw backing values on top of the base dictionary, using the same cn_ keys as the
/// switches; calculated fields are not included.
/// </summary>
public override Dictionary<string, object> as_dict()
{
    var res = base.as_dict();
    res.set_dict(cn_key, _key);
    res.set_dict(cn_zwtkey, _zwtkey);
    res.set_dict(cn_name, _name);
    res.set_dict(cn_short_name, _short_name);
    // Physical values enter as plain doubles in their column units, not as Dim.
    res.set_dict(cn_density, _density);
    res.set_dict(cn_heat_cond, _heat_cond);
    res.set_dict(cn_cp, _cp);
    res.set_dict(cn_comment, _comment);
    res.set_dict(cn_use_tube, _use_tube);
    res.set_dict(cn_use_coll, _use_coll);
    res.set_dict(cn_use_frame, _use_frame);
    res.set_dict(cn_use_fin, _use_fin);
    res.set_dict(cn_use_fitting, _use_fitting);
    res.set_dict(cn_active, _active);
    res.set_dict(cn_lam_art_idx, _lam_art_idx);
    res.set_dict(cn_lam_art_id, _lam_art_id);
    // Waste values enter as the stored percent, for example 5, not the 0.05 the property returns.
    res.set_dict(cn_lam_verschnitt, _lam_verschnitt);
    res.set_dict(cn_rah_art_idx, _rah_art_idx);
    res.set_dict(cn_rah_art_id, _rah_art_id);
    res.set_dict(cn_rah_verschnitt, _rah_verschnitt);
    return res;
}
/// <summary>
/// Reads the base part first, then each backing field by its cn_ key; each field is passed by ref
/// so the helper can write into it directly.
/// </summary>
public override void extract_dict(Dictionary<string, object> d)
{
    base.extract_dict(d);
    // Like odbc2obj, this path skips the setters, so no truncation, trimming or change event
    // applies to values read from the dictionary.
    d.try_get_dict(cn_key, ref _key);
    d.try_get_dict(cn_zwtkey, ref _zwtkey);
    d.try_get_dict(cn_name, ref _name);
    d.try_get_dict(cn_short_name, ref _short_name);
    d.try_get_dict(cn_density, ref _density);
    d.try_get_dict(cn_heat_cond, ref _heat_cond);
    d.try_get_dict(cn_cp, ref _cp);
    d.try_get_dict(cn_comment, ref _comment);
    d.try_get_dict(cn_use_tube, ref _use_tube);
    d.try_get_dict(cn_use_coll, ref _use_coll);
    d.try_get_dict(cn_use_frame, ref _use_frame);
    d.try_get_dict(cn_use_fin, ref _use_fin);
    d.try_get_dict(cn_use_fitting, ref _use_fitting);
    d.try_get_dict(cn_active, ref _active);
    d.try_get_dict(cn_lam_art_idx, ref _lam_art_idx);
    d.try_get_dict(cn_lam_art_id, ref _lam_art_id);
    d.try_get_dict(cn_lam_verschnitt, ref _lam_verschnitt);
    d.try_get_dict(cn_rah_art_idx, ref _rah_art_idx);
    d.try_get_dict(cn_rah_art_id, ref _rah_art_id);
    d.try_get_dict(cn_rah_verschnitt, ref _rah_verschnitt);
}
}


/** @} */

} // ns_mat_classes
