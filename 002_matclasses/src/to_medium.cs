/*
 * Maps one row of the medium table, the material data of a fluid, onto a change-notifying object,
 * and turns its stored formula texts into callable functions of temperature and concentration.
 * create_prop builds the shared table description: DDL, column metadata and hooks. static_prop
 * holds the result, and prop() prefers a per-object dynamic_prop over it. Formula columns are kept
 * as strings; the matching f_ properties compile them lazily and cache the result until the string
 * changes. The indexer and the odbc, SQL and dictionary methods move every column by name, and a
 * few static helpers evaluate fixed Chebyshev fits.
 */
using System;
using System.Collections.Generic;
using ns_tools;

namespace ns_mat_classes; 
/// <summary>
/// Persistent medium record; each column has a cn_ name constant, a backing field, a typed property
/// and a branch in every name-based accessor, so a new column must be added in all of these places.
/// </summary>
[System.Data.Linq.Mapping.Table(Name="medium")]
public class to_medium: to_db_, ti_ini_dict
{
    /// <summary>
    /// The default table name that create_prop copies into a to_db_prop when its n_dbt is blank.
    /// </summary>
    public const string n_dbt = "medium"; // name of database table
    public const string dbt_comment = "Materialeigenschaften für alle Medien";

    public const string cn_name = "name"; // column name
    public const string cn_comment = "comment"; // column name
    public const string cn_key = "key"; // column name
    public const string cn_active = "active"; // column name
    public const string cn_dichte_fl = "dichte_fl"; // column name
    public const string cn_dynvis_fl = "dynvis_fl"; // column name
    public const string cn_wleitf_fl = "wleitf_fl"; // column name
    public const string cn_wkap_fl = "wkap_fl"; // column name
    public const string cn_ist_verduennbar = "ist_verduennbar"; // column name
    public const string cn_konz_ist_vol = "konz_ist_vol"; // column name
    public const string cn_temp_frost = "temp_frost"; // column name
    public const string cn_konz_min = "konz_min"; // column name
    public const string cn_konz_max = "konz_max"; // column name

    /// <summary>
    /// Key value under which the medium water is referenced from elsewhere; it is compared with the
    /// key column, which holds at most 15 UTF-8 bytes.
    /// </summary>
    public const string med_wasser_key = "Wasser"; // global medium keys

    /// <summary>
    /// Fills res, or a new to_db_prop if none is given, with this table's description; the type,
    /// factory, table name, comment and DDL are only set where still empty, but the table
    /// properties, field list, lazy and fragment sets and modify_calc are always replaced.
    /// </summary>
    public static to_db_prop create_prop(to_db_prop? res = null) {
        res ??= new to_db_prop();
        if (res.dbt_type == null)
            res.dbt_type = typeof(to_medium);

        if (res.create_dbt_object == null) {
            // A factory for the stored static_prop creates plain objects; for any other prop the
            // lambda below stamps res onto each new object as its dynamic_prop, so that object's
            // prop() returns res.
            if (res == static_prop) { // static and dynamic property?
                res.create_dbt_object = ts_tools.create_object<to_medium>;
            }
            else { // dynamic property?
                res.create_dbt_object = () => {
                    var o1 = ts_tools.create_object<to_medium>();
                    o1.dynamic_prop = res;
                    return o1;
                };
            }
        }

        // The name and comment are defaulted before the DDL below, because the CREATE TABLE text
        // reads res.n_dbt and res.dbt_comment; a caller-supplied table name therefore also renames
        // the created table.
        if (string.IsNullOrWhiteSpace(res.n_dbt))
            res.n_dbt = n_dbt;

        if (string.IsNullOrWhiteSpace(res.dbt_comment))
            res.dbt_comment = dbt_comment;

        // The DDL is only generated when none was provided, and the comment is passed through
        // quote_sql_string; the VARCHAR widths of 32 and 15 match the byte cuts done in the name
        // and key setters.
        if (string.IsNullOrWhiteSpace(res.n_dbt_create)) {
            res.n_dbt_create = $"CREATE TABLE IF NOT EXISTS `{res.n_dbt}` (" +
"`id` INT UNSIGNED NOT NULL AUTO_INCREMENT COMMENT 'Unique id', " +
"`revision` INT UNSIGNED NOT NULL DEFAULT '0' COMMENT 'Revision counter', " +
"`name` VARCHAR(32) NOT NULL DEFAULT '' COMMENT 'Materialname, z.B. Wasser', " +
"`comment` TEXT NOT NULL COMMENT 'Kommentar', " +
"`key` VARCHAR(15) NOT NULL DEFAULT '' COMMENT 'Schlüssel zum Referenzieren', " +
"`active` BIT(1) NOT NULL DEFAULT b'0' COMMENT 'Darf dieses Medium benutzt werden?', " +
"`dichte_fl` MEDIUMTEXT NOT NULL COMMENT '[°C, % => kg/m3] Dichte (flüssig)', " +
"`dynvis_fl` MEDIUMTEXT NOT NULL COMMENT '[°C, % => Pa*s] Dynamische Viskosität (flüssig)', " +
"`wleitf_fl` MEDIUMTEXT NOT NULL COMMENT '[°C, % => W/(m*K)] Wärmeleitfähigkeit (flüssig)', " +
"`wkap_fl` MEDIUMTEXT NOT NULL COMMENT '[°C, % => kJ/(kg*K)] Spezifische isobare Wärmekapazität (flüssig)', " +
"`ist_verduennbar` BIT(1) NOT NULL DEFAULT b'0' COMMENT 'Ist es ein verdünnbares Frostschutzmittel?', " +
"`konz_ist_vol` BIT(1) NOT NULL DEFAULT b'0' COMMENT 'Konzentration ist Vol% statt Gew%?', " +
"`temp_frost` MEDIUMTEXT NOT NULL COMMENT '[% => °C] Frostsicherheit', " +
"`konz_min` DOUBLE NOT NULL DEFAULT '0' COMMENT 'Mindestkonzentration, relevant nur wenn verdünnbar', " +
"`konz_max` DOUBLE NOT NULL DEFAULT '0' COMMENT 'Maximale Konzentration, relevant nur wenn verdünnbar', " +
"UNIQUE INDEX `id` (`id`)) " +
$"COMMENT={res.dbt_comment.quote_sql_string()};";
        }
        // Feldeigenschaften
        res.l_dbt_prop = new Dictionary<string, object?> {
            { to_db_prop.cn_comment, dbt_comment },
            { to_db_prop.cn_sort, cn_name },
            { to_db_prop.cn_title, "Medieneigenschaften" },
        };
        // Field order used for this table; id and revision are not listed here, but they still get
        // field properties below.
        res.a_field = new[] { cn_name, cn_comment, cn_key, cn_active, cn_dichte_fl, cn_dynvis_fl, cn_wleitf_fl, cn_wkap_fl, cn_ist_verduennbar, cn_konz_ist_vol, cn_temp_frost, cn_konz_min, cn_konz_max, };

        // An existing l_field_prop is kept, so the per-column entries below are added to whatever
        // the caller already put there.
        res.l_field_prop ??= new();

res.l_field_prop.Add("id", new Dictionary<string, object?>
{
    { to_db_prop.cn_type_name, "int" }, 
});
res.l_field_prop.Add("revision", new Dictionary<string, object?>
{
    { to_db_prop.cn_comment, "revision counter" }, 
    { to_db_prop.cn_type_name, "int" }, 
});
res.l_field_prop.Add(cn_name, new Dictionary<string, object?>
{
    { to_db_prop.cn_max_len, 32 },
    { to_db_prop.cn_comment, "Materialname, z.B. Wasser" },
    { to_db_prop.cn_head, "Name" },
    { to_db_prop.cn_type_name, "string" }, 
});
res.l_field_prop.Add(cn_comment, new Dictionary<string, object?>
{
    { to_db_prop.cn_comment, "Kommentar" },
    { to_db_prop.cn_head, "Kommentar" },
    { to_db_prop.cn_type_name, "string" }, 
});
res.l_field_prop.Add(cn_key, new Dictionary<string, object?>
{
    { to_db_prop.cn_max_len, 15 },
    { to_db_prop.cn_comment, "Schlüssel zum Referenzieren" },
    { to_db_prop.cn_head, "Schlüssel" },
    { to_db_prop.cn_type_name, "string" }, 
});
res.l_field_prop.Add(cn_active, new Dictionary<string, object?>
{
    { to_db_prop.cn_comment, "Darf dieses Medium benutzt werden?" },
    { to_db_prop.cn_head, "Benutzbar?" },
    { to_db_prop.cn_type_name, "bool" }, 
});
// For formula columns, cn_p0 and cn_p1 give the units of the first and second argument, and the
// number before the colon in cn_type_name is the argument count also passed to s2expr and add_fn
// (2 here, 1 for temp_frost).
res.l_field_prop.Add(cn_dichte_fl, new Dictionary<string, object?>
{
    { to_db_prop.cn_comment, "Dichte (flüssig)" },
    { to_db_prop.cn_dim, "kg/m3" },
    { to_db_prop.cn_head, "Dichte (flüssig)" },
    { to_db_prop.cn_p0, "°C" },
    { to_db_prop.cn_p1, "%" },
    { to_db_prop.cn_section, "" },
    { to_db_prop.cn_type_name, "2:kg/m3" }, 
});
res.l_field_prop.Add(cn_dynvis_fl, new Dictionary<string, object?>
{
    { to_db_prop.cn_comment, "Dynamische Viskosität (flüssig)" },
    { to_db_prop.cn_dim, "Pa*s" },
    { to_db_prop.cn_head, "dyn. Viskosität" },
    { to_db_prop.cn_p0, "°C" },
    { to_db_prop.cn_p1, "%" },
    { to_db_prop.cn_title, "Temperaturabhängige dynamische Viskosität" },
    { to_db_prop.cn_type_name, "2:Pa*s" }, 
});
res.l_field_prop.Add(cn_wleitf_fl, new Dictionary<string, object?>
{
    { to_db_prop.cn_comment, "Wärmeleitfähigkeit (flüssig)" },
    { to_db_prop.cn_dim, "W/(m*K)" },
    { to_db_prop.cn_head, "Wärmeleitfähigkeit" },
    { to_db_prop.cn_p0, "°C" },
    { to_db_prop.cn_p1, "%" },
    { to_db_prop.cn_title, "Temperaturabhängige Wärmeleitfähigkeit" },
    { to_db_prop.cn_type_name, "2:W/(m*K)" }, 
});
res.l_field_prop.Add(cn_wkap_fl, new Dictionary<string, object?>
{
    { to_db_prop.cn_comment, "Spezifische isobare Wärmekapazität (flüssig)" },
    { to_db_prop.cn_dim, "kJ/(kg*K)" },
    { to_db_prop.cn_head, "Wärmekapazität" },
    { to_db_prop.cn_p0, "°C" },
    { to_db_prop.cn_p1, "%" },
    { to_db_prop.cn_type_name, "2:kJ/(kg*K)" }, 
});
res.l_field_prop.Add(cn_ist_verduennbar, new Dictionary<string, object?>
{
    { to_db_prop.cn_comment, "Ist es ein verdünnbares Frostschutzmittel?" },
    { to_db_prop.cn_head, "Verdünnbar?" },
    { to_db_prop.cn_section, "" },
    { to_db_prop.cn_type_name, "bool" }, 
});
res.l_field_prop.Add(cn_konz_ist_vol, new Dictionary<string, object?>
{
    { to_db_prop.cn_comment, "Konzentration ist Vol% statt Gew%?" },
    { to_db_prop.cn_head, "Vol%?" },
    { to_db_prop.cn_title, "Konzentration ist Vol% statt Gew%?" },
    { to_db_prop.cn_type_name, "bool" }, 
});
// Frost safety takes only one argument, the concentration in percent, so it has only cn_p0 and
// type_name "1:°C".
res.l_field_prop.Add(cn_temp_frost, new Dictionary<string, object?>
{
    { to_db_prop.cn_comment, "Frostsicherheit" },
    { to_db_prop.cn_dim, "°C" },
    { to_db_prop.cn_head, "Frostsicherheit" },
    { to_db_prop.cn_p0, "%" },
    { to_db_prop.cn_type_name, "1:°C" }, 
});
// The minimum and maximum concentration are described with dimension "%", which matches what is
// stored in the column; the konz_min and konz_max properties themselves return fractions.
res.l_field_prop.Add(cn_konz_min, new Dictionary<string, object?>
{
    { to_db_prop.cn_comment, "Mindestkonzentration, relevant nur wenn verdünnbar" },
    { to_db_prop.cn_dim, "%" },
    { to_db_prop.cn_head, "Minkonz" },
    { to_db_prop.cn_title, "Mindestkonzentration" },
    { to_db_prop.cn_type_name, "double" }, 
});
res.l_field_prop.Add(cn_konz_max, new Dictionary<string, object?>
{
    { to_db_prop.cn_comment, "Maximale Konzentration, relevant nur wenn verdünnbar" },
    { to_db_prop.cn_dim, "%" },
    { to_db_prop.cn_head, "Maxkonz" },
    { to_db_prop.cn_title, "Maximale Konzentration" },
    { to_db_prop.cn_type_name, "double" }, 
});

        // Both sets start empty, so no column of this table is treated as lazy or as a fragment.
        res.l_lazy = new HashSet<string?>();
        res.l_fragment = new HashSet<string?>();

        // The hook must be set before finish_create_prop, which is called last so that it sees the
        // complete description.
        res.modify_calc = do_modify_calc;
        res.finish_create_prop();
        return res;
    }

    protected string _name = ""; // Materialname, z.B. Wasser
    [System.Data.Linq.Mapping.Column(Storage="_name", DbType="VARCHAR(32) NOT NULL DEFAULT ''")]
    public string name
    {
        get => _name;
        set
        {
             // The value is cut to at most 32 UTF-8 bytes, the VARCHAR width, before the
             // comparison, so assigning an over-long string that cuts down to the current name
             // raises no change notification.
             var val = ts_tools.cut_utf8_bytes(value, 32); 
            if (val != _name) { _name = val; OnPropertyChanged(cn_name); }
        }
    }

    protected string _comment = ""; // Kommentar
    [System.Data.Linq.Mapping.Column(Storage="_comment", DbType="TEXT NOT NULL")]
    public string comment
    {
        get => _comment;
        set
        {
             var val = value; 
            if (val != _comment) { _comment = val; OnPropertyChanged(cn_comment); }
        }
    }

    protected string _key = ""; // Schlüssel zum Referenzieren
    [System.Data.Linq.Mapping.Column(Storage="_key", DbType="VARCHAR(15) NOT NULL DEFAULT ''")]
    public string key
    {
        get => _key;
        set
        {
             var val = ts_tools.cut_utf8_bytes(value, 15); 
            if (val != _key) { _key = val; OnPropertyChanged(cn_key); }
        }
    }

    protected bool _active = false; // Darf dieses Medium benutzt werden?
    [System.Data.Linq.Mapping.Column(Storage="_active", DbType="BIT(1) NOT NULL DEFAULT b'0'")]
    public bool active
    {
        get => _active;
        set
        {
             var val = value; 
            if (val != _active) { _active = val; OnPropertyChanged(cn_active); }
        }
    }

    /// <summary>
    /// Formula text for density as a function of temperature and concentration; an empty string
    /// means no formula.
    /// </summary>
    string _dichte_fl = ""; // [°C, % => kg/m3] Dichte (flüssig)
    [System.Data.Linq.Mapping.Column(Storage="_dichte_fl", DbType="MEDIUMTEXT NOT NULL")]
    public string s_dichte_fl
    {
        get => _dichte_fl;
        set
        {
             // Unlike the plain setters, the new value is stored before comparing; only a real
             // change resets the cached function through the f_dichte_fl setter (so add_fn is
             // called with null) and raises the notification.
             var p = _dichte_fl; _dichte_fl = value; if (p!=_dichte_fl) {f_dichte_fl = null; OnPropertyChanged(cn_dichte_fl); };
        }
    }
    /// <summary>
    /// Cache of the compiled density function; null means it must be compiled on the next read of
    /// f_dichte_fl.
    /// </summary>
    public Func<Dim, Dim, Dim>? _f_dichte_fl { get; protected set; } = null; 
    /// <summary>
    /// Fallback for an empty formula: it ignores both arguments and returns zero in kg/m3, so
    /// callers still get a value with the right dimension.
    /// </summary>
    static Dim _f0_dichte_fl(Dim p0, Dim p1) => 0 * Dim.kg / Dim.m3;
    /// <summary>
    /// On the first read after a reset, the text is compiled with s2expr for two arguments, using a
    /// calc context that static_prop creates for this object, or the fallback is used if the text
    /// is empty; the result is stored through the setter and reused until the text changes.
    /// </summary>
    public Func<Dim, Dim, Dim>? f_dichte_fl  {
        get {
            if (_f_dichte_fl == null) 
                f_dichte_fl = _dichte_fl == "" ? _f0_dichte_fl : to_calc.s2expr<Func<Dim, Dim, Dim>>(2, _dichte_fl, static_prop.create_calc(this));
            return _f_dichte_fl;
        }
        // Each assignment, including a reset to null, is also registered with add_fn under the
        // column name, with the arity and the argument units "°C; %".
        protected set { _f_dichte_fl = value; add_fn(cn_dichte_fl, 2, _f_dichte_fl, "°C; %");} 
    }

    string _dynvis_fl = ""; // [°C, % => Pa*s] Dynamische Viskosität (flüssig)
    [System.Data.Linq.Mapping.Column(Storage="_dynvis_fl", DbType="MEDIUMTEXT NOT NULL")]
    public string s_dynvis_fl
    {
        get => _dynvis_fl;
        set
        {
             var p = _dynvis_fl; _dynvis_fl = value; if (p!=_dynvis_fl) {f_dynvis_fl = null; OnPropertyChanged(cn_dynvis_fl); };
        }
    }
    public Func<Dim, Dim, Dim>? _f_dynvis_fl { get; protected set; } = null; 
    static Dim _f0_dynvis_fl(Dim p0, Dim p1) => 0 * Dim.Pa * Dim.s;
    public Func<Dim, Dim, Dim>? f_dynvis_fl  {
        get {
            if (_f_dynvis_fl == null) 
                f_dynvis_fl = _dynvis_fl == "" ? _f0_dynvis_fl : to_calc.s2expr<Func<Dim, Dim, Dim>>(2, _dynvis_fl, static_prop.create_calc(this));
            return _f_dynvis_fl;
        }
        protected set { _f_dynvis_fl = value; add_fn(cn_dynvis_fl, 2, _f_dynvis_fl, "°C; %");} 
    }

    string _wleitf_fl = ""; // [°C, % => W/(m*K)] Wärmeleitfähigkeit (flüssig)
    [System.Data.Linq.Mapping.Column(Storage="_wleitf_fl", DbType="MEDIUMTEXT NOT NULL")]
    public string s_wleitf_fl
    {
        get => _wleitf_fl;
        set
        {
             var p = _wleitf_fl; _wleitf_fl = value; if (p!=_wleitf_fl) {f_wleitf_fl = null; OnPropertyChanged(cn_wleitf_fl); };
        }
    }
    public Func<Dim, Dim, Dim>? _f_wleitf_fl { get; protected set; } = null; 
    static Dim _f0_wleitf_fl(Dim p0, Dim p1) => 0 * Dim.W / (Dim.m * Dim.K);
    public Func<Dim, Dim, Dim>? f_wleitf_fl  {
        get {
            if (_f_wleitf_fl == null) 
                f_wleitf_fl = _wleitf_fl == "" ? _f0_wleitf_fl : to_calc.s2expr<Func<Dim, Dim, Dim>>(2, _wleitf_fl, static_prop.create_calc(this));
            return _f_wleitf_fl;
        }
        protected set { _f_wleitf_fl = value; add_fn(cn_wleitf_fl, 2, _f_wleitf_fl, "°C; %");} 
    }

    string _wkap_fl = ""; // [°C, % => kJ/(kg*K)] Spezifische isobare Wärmekapazität (flüssig)
    [System.Data.Linq.Mapping.Column(Storage="_wkap_fl", DbType="MEDIUMTEXT NOT NULL")]
    public string s_wkap_fl
    {
        get => _wkap_fl;
        set
        {
             var p = _wkap_fl; _wkap_fl = value; if (p!=_wkap_fl) {f_wkap_fl = null; OnPropertyChanged(cn_wkap_fl); };
        }
    }
    public Func<Dim, Dim, Dim>? _f_wkap_fl { get; protected set; } = null; 
    static Dim _f0_wkap_fl(Dim p0, Dim p1) => 0 * Dim.kJ / (Dim.kg * Dim.K);
    public Func<Dim, Dim, Dim>? f_wkap_fl  {
        get {
            if (_f_wkap_fl == null) 
                f_wkap_fl = _wkap_fl == "" ? _f0_wkap_fl : to_calc.s2expr<Func<Dim, Dim, Dim>>(2, _wkap_fl, static_prop.create_calc(this));
            return _f_wkap_fl;
        }
        protected set { _f_wkap_fl = value; add_fn(cn_wkap_fl, 2, _f_wkap_fl, "°C; %");} 
    }

    protected bool _ist_verduennbar = false; // Ist es ein verdünnbares Frostschutzmittel?
    [System.Data.Linq.Mapping.Column(Storage="_ist_verduennbar", DbType="BIT(1) NOT NULL DEFAULT b'0'")]
    public bool ist_verduennbar
    {
        get => _ist_verduennbar;
        set
        {
             var val = value; 
            if (val != _ist_verduennbar) { _ist_verduennbar = val; OnPropertyChanged(cn_ist_verduennbar); }
        }
    }

    protected bool _konz_ist_vol = false; // Konzentration ist Vol% statt Gew%?
    [System.Data.Linq.Mapping.Column(Storage="_konz_ist_vol", DbType="BIT(1) NOT NULL DEFAULT b'0'")]
    public bool konz_ist_vol
    {
        get => _konz_ist_vol;
        set
        {
             var val = value; 
            if (val != _konz_ist_vol) { _konz_ist_vol = val; OnPropertyChanged(cn_konz_ist_vol); }
        }
    }

    string _temp_frost = ""; // [% => °C] Frostsicherheit
    [System.Data.Linq.Mapping.Column(Storage="_temp_frost", DbType="MEDIUMTEXT NOT NULL")]
    public string s_temp_frost
    {
        get => _temp_frost;
        set
        {
             var p = _temp_frost; _temp_frost = value; if (p!=_temp_frost) {f_temp_frost = null; OnPropertyChanged(cn_temp_frost); };
        }
    }
    public Func<Dim, Dim>? _f_temp_frost { get; protected set; } = null; 
    /// <summary>
    /// An empty frost formula yields Dim_tools.celsius_0 for any concentration, not a zero quantity
    /// as the other fallbacks do.
    /// </summary>
    static Dim _f0_temp_frost(Dim p0) => Dim_tools.celsius_0;
    public Func<Dim, Dim>? f_temp_frost  {
        get {
            if (_f_temp_frost == null) 
                f_temp_frost = _temp_frost == "" ? _f0_temp_frost : to_calc.s2expr<Func<Dim, Dim>>(1, _temp_frost, static_prop.create_calc(this));
            return _f_temp_frost;
        }
        protected set { _f_temp_frost = value; add_fn(cn_temp_frost, 1, _f_temp_frost, "%");} 
    }

    protected double _konz_min = 0; // Mindestkonzentration, relevant nur wenn verdünnbar
    [System.Data.Linq.Mapping.Column(Storage="_konz_min", DbType="DOUBLE NOT NULL DEFAULT '0'")]
    public double konz_min
    {
        // The column stores percent, while the property works in fractions: a stored 35 reads as
        // 0.35, and setting 0.35 stores 0.35 * 100. The indexer therefore returns fractions, while
        // obj2odbc, as_sql_string and as_dict pass the raw percent.
        get => _konz_min / 100;
        set
        {
             // The new value is scaled to percent before it is compared with the field, so the
             // change test works in stored units.
             var val = value * 100; 
            if (val != _konz_min) { _konz_min = val; OnPropertyChanged(cn_konz_min); }
        }
    }

    protected double _konz_max = 0; // Maximale Konzentration, relevant nur wenn verdünnbar
    [System.Data.Linq.Mapping.Column(Storage="_konz_max", DbType="DOUBLE NOT NULL DEFAULT '0'")]
    public double konz_max
    {
        get => _konz_max / 100;
        set
        {
             var val = value * 100; 
            if (val != _konz_max) { _konz_max = val; OnPropertyChanged(cn_konz_max); }
        }
    }

    /// <summary>
    /// Static method with the signature that to_db_prop.modify_calc expects; it only forwards to
    /// the modify_calc in scope, so the behaviour is defined there.
    /// </summary>
    static void do_modify_calc(to_calc calc) {
        modify_calc(calc);
    }

    /// <summary>
    /// The result is the base text followed by a space and the medium name.
    /// </summary>
    public override string ToString() {
        string res = "";
        if (res=="") {
            res = base.ToString();
            res += " " + name;
        }
        return res;
    }

    /// <summary>
    /// Built once, when the class is first used, by create_prop with no argument; every object
    /// without a dynamic_prop shares it.
    /// </summary>
    public static readonly to_db_prop static_prop = create_prop(); // properties
    /// <summary>
    /// A dynamic_prop set by a non-static factory takes precedence, so that object sees its own
    /// table name and field properties.
    /// </summary>
    public override to_db_prop prop() => dynamic_prop ?? static_prop;

    /// <summary>
    /// After the base has finished, each formula getter is read once, so all five functions are
    /// compiled and registered through add_fn now instead of on first use.
    /// </summary>
    public override void finalize() { // init functions that depend on properties
        base.finalize();
        _ = f_dichte_fl; _ = f_dynvis_fl; _ = f_wleitf_fl; _ = f_wkap_fl; _ = f_temp_frost;
    }
    /// <summary>
    /// Plain columns are copied straight into the fields without notifications, while the formula
    /// columns go through their s_ setters, so the compiled-function caches are reset wherever the
    /// text differs.
    /// </summary>
    public override void copy_from(object src0) {
        var src = (to_medium)src0;
        base.copy_from(src);
        this._name = src._name;
        this._comment = src._comment;
        this._key = src._key;
        this._active = src._active;
        this.s_dichte_fl = src.s_dichte_fl;
        this.s_dynvis_fl = src.s_dynvis_fl;
        this.s_wleitf_fl = src.s_wleitf_fl;
        this.s_wkap_fl = src.s_wkap_fl;
        this._ist_verduennbar = src._ist_verduennbar;
        this._konz_ist_vol = src._konz_ist_vol;
        this.s_temp_frost = src.s_temp_frost;
        this._konz_min = src._konz_min;
        this._konz_max = src._konz_max;
        // dirty is copied after all the fields, so the target ends up with the source's flag.
        this.dirty = src.dirty;
    }

    /// <summary>
    /// Field access by name is case-insensitive through lostr(); known columns use the public
    /// properties (so konz values are fractions and the setters cut, notify and reset caches), and
    /// any other name goes to the base indexer.
    /// </summary>
    public override object? this[string field_name] {
        get { 
            // The cn_ constants are all lower case, so the lowered name matches them whatever its
            // case.
            switch (field_name.lostr()) {
                case cn_name:			return name;
                case cn_comment:			return comment;
                case cn_key:			return key;
                case cn_active:			return active;
                case cn_dichte_fl:			return s_dichte_fl;
                case cn_dynvis_fl:			return s_dynvis_fl;
                case cn_wleitf_fl:			return s_wleitf_fl;
                case cn_wkap_fl:			return s_wkap_fl;
                case cn_ist_verduennbar:			return ist_verduennbar;
                case cn_konz_ist_vol:			return konz_ist_vol;
                case cn_temp_frost:			return s_temp_frost;
                // Returns the fraction, not the stored percent; the setter in the same indexer
                // likewise expects a fraction.
                case cn_konz_min:			return konz_min;
                case cn_konz_max:			return konz_max;
                default: return base[field_name];
            }
        }
        set {
            switch (field_name.lostr()) {
                case cn_name:			name = (string)value!; break;
                case cn_comment:			comment = (string)value!; break;
                case cn_key:			key = (string)value!; break;
                case cn_active:			active = (bool)value!; break;
                case cn_dichte_fl:			s_dichte_fl = (string)value!; break;
                case cn_dynvis_fl:			s_dynvis_fl = (string)value!; break;
                case cn_wleitf_fl:			s_wleitf_fl = (string)value!; break;
                case cn_wkap_fl:			s_wkap_fl = (string)value!; break;
                case cn_ist_verduennbar:			ist_verduennbar = (bool)value!; break;
                case cn_konz_ist_vol:			konz_ist_vol = (bool)value!; break;
                case cn_temp_frost:			s_temp_frost = (string)value!; break;
                case cn_konz_min:			konz_min = (double)value!; break;
                case cn_konz_max:			konz_max = (double)value!; break;
                default: base[field_name] = value; break;
            }
        }
    }

    /// <summary>
    /// Renders one column as an SQL literal: strings are quoted, bits become "1" or "0", and
    /// doubles use the stored percent with G17 and the invariant culture, so a period is always the
    /// decimal separator and the value keeps full precision.
    /// </summary>
    public override string as_sql_string(string field_name) {
        switch (field_name.lostr()) {
            case cn_name: return _name.quote_sql_string();
            case cn_comment: return _comment.quote_sql_string();
            case cn_key: return _key.quote_sql_string();
            case cn_active: return _active ? "1" : "0";
            case cn_dichte_fl: return s_dichte_fl.quote_sql_string();
            case cn_dynvis_fl: return s_dynvis_fl.quote_sql_string();
            case cn_wleitf_fl: return s_wleitf_fl.quote_sql_string();
            case cn_wkap_fl: return s_wkap_fl.quote_sql_string();
            case cn_ist_verduennbar: return _ist_verduennbar ? "1" : "0";
            case cn_konz_ist_vol: return _konz_ist_vol ? "1" : "0";
            case cn_temp_frost: return s_temp_frost.quote_sql_string();
            // G17 gives enough digits for the double to be read back to the same value, so a write
            // followed by a read does not drift.
            case cn_konz_min: return _konz_min.ToString("G17", System.Globalization.CultureInfo.InvariantCulture);
            case cn_konz_max: return _konz_max.ToString("G17", System.Globalization.CultureInfo.InvariantCulture);
        }
        return base.as_sql_string(field_name);
    }

    /// <summary>
    /// Loads a database value by column name; plain columns are written to their fields without
    /// notification, and doubles stay in percent just as they are read.
    /// </summary>
    public override void odbc2obj(string field_name, object o) {
        switch (field_name.lostr()) {
            case cn_name: _name = get_string(o)!; break;
            case cn_comment: _comment = get_string(o)!; break;
            case cn_key: _key = get_string(o)!; break;
            case cn_active: _active = Convert.ToBoolean(o); break;
            // Formula columns go through the setter, so a changed text drops any compiled
            // function.
            case cn_dichte_fl: s_dichte_fl = get_string(o)!; break;
            case cn_dynvis_fl: s_dynvis_fl = get_string(o)!; break;
            case cn_wleitf_fl: s_wleitf_fl = get_string(o)!; break;
            case cn_wkap_fl: s_wkap_fl = get_string(o)!; break;
            case cn_ist_verduennbar: _ist_verduennbar = Convert.ToBoolean(o); break;
            case cn_konz_ist_vol: _konz_ist_vol = Convert.ToBoolean(o); break;
            case cn_temp_frost: s_temp_frost = get_string(o)!; break;
            case cn_konz_min: _konz_min = Convert.ToDouble(o); break;
            case cn_konz_max: _konz_max = Convert.ToDouble(o); break;
            default: base.odbc2obj(field_name, o); break;
        }
    }
    /// <summary>
    /// The inverse of odbc2obj: it returns the raw field values, including percent for konz_min and
    /// konz_max, for use as database parameters.
    /// </summary>
    public override object? obj2odbc(string field_name) {
        switch (field_name.lostr()) {
            case cn_name: return _name;
            case cn_comment: return _comment;
            case cn_key: return _key;
            case cn_active: return _active;
            case cn_dichte_fl: return s_dichte_fl;
            case cn_dynvis_fl: return s_dynvis_fl;
            case cn_wleitf_fl: return s_wleitf_fl;
            case cn_wkap_fl: return s_wkap_fl;
            case cn_ist_verduennbar: return _ist_verduennbar;
            case cn_konz_ist_vol: return _konz_ist_vol;
            case cn_temp_frost: return s_temp_frost;
            case cn_konz_min: return _konz_min;
            case cn_konz_max: return _konz_max;
            default: return base.obj2odbc(field_name);
        }
    }
    /// <summary>
    /// No column of this class is loaded lazily, so the answer comes from the base alone.
    /// </summary>
    public override bool is_loaded(string field_name) {
        return base.is_loaded(field_name);
    }

    /// <summary>
    /// The base dictionary is extended with every column under its cn_ name, using the raw backing
    /// fields, so the formula texts and the percent values are written unconverted.
    /// </summary>
    public override Dictionary<string, object?>? as_dict() { // all necessary object information (except n_dbt) as dict
        var res = base.as_dict();
        ts_tools.set_dict(res, cn_name, _name);
        ts_tools.set_dict(res, cn_comment, _comment);
        ts_tools.set_dict(res, cn_key, _key);
        ts_tools.set_dict(res, cn_active, _active);
        ts_tools.set_dict(res, cn_dichte_fl, _dichte_fl);
        ts_tools.set_dict(res, cn_dynvis_fl, _dynvis_fl);
        ts_tools.set_dict(res, cn_wleitf_fl, _wleitf_fl);
        ts_tools.set_dict(res, cn_wkap_fl, _wkap_fl);
        ts_tools.set_dict(res, cn_ist_verduennbar, _ist_verduennbar);
        ts_tools.set_dict(res, cn_konz_ist_vol, _konz_ist_vol);
        ts_tools.set_dict(res, cn_temp_frost, _temp_frost);
        ts_tools.set_dict(res, cn_konz_min, _konz_min);
        ts_tools.set_dict(res, cn_konz_max, _konz_max);
        return res;
    }
    /// <summary>
    /// Reads back only the keys that are present, since try_get_dict works on the fields by ref; it
    /// bypasses the setters, so there are no notifications, no byte cuts and no reset of compiled
    /// functions.
    /// </summary>
    public override void extract_dict(Dictionary<string, object?>? d) { // fill object with the information of the dict
        base.extract_dict(d);
        ts_tools.try_get_dict(d, cn_name, ref _name);
        ts_tools.try_get_dict(d, cn_comment, ref _comment);
        ts_tools.try_get_dict(d, cn_key, ref _key);
        ts_tools.try_get_dict(d, cn_active, ref _active);
        // Because _dichte_fl is written directly here, a function compiled before this call stays
        // cached for the old text.
        ts_tools.try_get_dict(d, cn_dichte_fl, ref _dichte_fl);
        ts_tools.try_get_dict(d, cn_dynvis_fl, ref _dynvis_fl);
        ts_tools.try_get_dict(d, cn_wleitf_fl, ref _wleitf_fl);
        ts_tools.try_get_dict(d, cn_wkap_fl, ref _wkap_fl);
        ts_tools.try_get_dict(d, cn_ist_verduennbar, ref _ist_verduennbar);
        ts_tools.try_get_dict(d, cn_konz_ist_vol, ref _konz_ist_vol);
        ts_tools.try_get_dict(d, cn_temp_frost, ref _temp_frost);
        ts_tools.try_get_dict(d, cn_konz_min, ref _konz_min);
        ts_tools.try_get_dict(d, cn_konz_max, ref _konz_max);
    }

    // some additional calculations

    public Dim f_kinvis_fl(Dim T, Dim ant) {
        // Kinematische Viskosität
        return f_dynvis_fl!(T, ant) / f_dichte_fl!(T, ant);
    }

    /// <summary>
    /// The product of dynamic viscosity and heat capacity divided by thermal conductivity, all
    /// taken at the same temperature and concentration; dim2r turns the dimensioned quotient into a
    /// plain double.
    /// </summary>
    public double f_prantl_fl(Dim T, Dim ant) {
        // Prantl number
        return Dim_tools.dim2r(f_dynvis_fl!(T,ant) * f_wkap_fl!(T,ant) / f_wleitf_fl!(T,ant));
    }

    /// <summary>
    /// Evaluates a rational fit in Chebyshev polynomials of the scaled x and y: z is the numerator,
    /// r the denominator with a constant term of 1, and c holds interleaved coefficients for both.
    /// The quotient then gets a fixed factor and offset.
    /// </summary>
    protected static double evalcratl(int order, double x, double y, double[] c) {
        const int model_max_order = 12;
        int n, n1, i = 0;
        double z, r;
        var px = new double[model_max_order + 1];
        var py = new double[model_max_order + 1];

        // Example: x = 0 gives -1, x = 30 gives 0 and x = 60 gives 1; y = 50 gives 0 and y = 100
        // gives 0.5.
        x = (x - 30.0) / 30.0; // Scale: [0, 60] -> [-1 1]
        y = (y - 50) / (100.0); // Scale: [0, 100] -> [-0.5 .. 0 .. 0.5]

        // The number of polynomial terms follows from the order; idiv rounds, so order 14 gives
        // idiv(8, 4) + 3 = 5, and the clamp below only applies from n = 8 upward.
        n = ts_tools.idiv(order - 6, 4) + 3;
        if (n > 7) { // Saturate when the order goes above the limit of fit
            x = Math.Min(x, 1.0);
            x = Math.Max(x, -1.0);
            y = Math.Min(y, 1.0);
            y = Math.Max(y, -1.0);
        }

        px[0] = 1.0;
        py[0] = 1.0;
        px[1] = x;
        py[1] = y;

        // Chebyshev recurrence T[i] = 2·x·T[i-1] − T[i-2], built from T[0] = 1 and T[1] = x;
        // entries above n − 1 stay zero from the array's initialisation.
        for (i = 2; i <= n - 1; i++) { // Compute T[n]
            px[i] = 2.0 * x * px[i - 1] - px[i - 2];
            py[i] = 2.0 * y * py[i - 1] - py[i - 2];
        }

        // The constant numerator term is c[0], and c[1] and c[2] are the first-degree denominator
        // terms; after that each pass takes two numerator and two denominator coefficients and
        // raises the degree n1 by one.
        n1 = 1;
        z = c[0];
        r = 1.0 + c[1] * px[n1] + c[2] * py[n1];
        i = 3;
        // Each pass adds c[i] and c[i+1] to z at degree n1, then c[i+2] and c[i+3] to r at degree
        // n1 + 1, and i advances by four in all.
        while (i < order) {
            z = z + c[i] * px[n1]; i++;
            z = z + c[i] * py[n1]; n1++;
            r = r + c[i + 1] * px[n1];
            r = r + c[i + 2] * py[n1]; i += 3;
        }
        // A zero denominator yields 0 instead of dividing by zero.
        if (r==0)
            return 0;
        return z / r * 263.33 + 263.57;
    }

    /// <summary>
    /// Kinematic viscosity fit with arguments in °C and vol%, evaluated by evalcratl at order 14
    /// with these fixed coefficients.
    /// </summary>
    static double Antifrogen_N_kinvis(double x, double y) { // [°C, %-vol]
        var coeff = new double[15] {
            -9.987774354075845398e-01, 3.304573822681762197e-02, 1.510795783927961743e+00,
            -3.166037783974420603e-02, -1.510417702332995872e+00, -1.648824385036182418e-02, 
            5.853717670978802934e-01,  1.668871233775147711e-02, -5.857345161236978820e-01,
            4.014411616367587133e-03,  9.407858943387734333e-02, -3.962020714025677373e-03,
            -9.408039014438192354e-02, -2.363822328720854011e-05, 1.011777623041601531e-05,
        };
        var res = evalcratl(14, x, y, coeff);
        return res;
    }

    /// <summary>
    /// Evaluates a two-dimensional Chebyshev polynomial of total degree n − 1: each product
    /// T[a](x)·T[b](y) with a + b &lt; n is weighted by one coefficient and summed.
    /// </summary>
    static double evalcpoly(int order, double x, double y, double[] c) {
        const int model_max_order = 12;
        int n, j=0;
        double z;
        var px = new double[model_max_order + 1];
        var py = new double[model_max_order + 1];
        var pf = new double[71];

        x = (x - 50.0) / 50.0; // Scale [0, 100] -> [-1 1]
        y = (y - 40.0) / (80.0); // Scale [-40, 120] -> [-1 1]

        // Only orders of the form n·(n+1)/2 − 1 are accepted, so that order + 1 equals the number
        // of products; for example order 20 gives n = 6 and 21 products. Any other order throws.
        switch (order) {
            case 5: n = 3; break;
            case 9: n = 4; break;
            case 14: n = 5; break;
            case 20: n = 6; break;
            case 27: n = 7; break;
            case 35: n = 8; break;
            case 44: n = 9; break;
            case 54: n = 10; break;
            case 65: n = 11; break;
            default: throw new Exception("invalid order");
        }

        // Inputs outside [-1, 1] are clamped only for n of 7 or more, which means orders 27 and
        // above; lower orders extrapolate.
        if (n > 6) { // Saturate when the order goes above the limit of fit
            x = Math.Min(x, 1.0); x = Math.Max(x, -1.0);
            y = Math.Min(y, 1.0); y = Math.Max(y, -1.0);
        }

        px[0] = 1.0; py[0] = 1.0;
        px[1] = x; py[1] = y;

        for (int i = 2; i <= n - 1; i++) { // Compute T[n]
            px[i] = 2.0 * x * px[i - 1] - px[i - 2];
            py[i] = 2.0 * y * py[i - 1] - py[i - 2];
        }

        {
            // Products are filled degree by degree, and within each degree the x degree falls:
            // index 0 is 1, then x·1 and 1·y, then T2(x), x·y and T2(y), and so on, and c must
            // follow the same order.
            for (int i = 0; i <= n - 1; i++) {
                for (int k1 = i; k1 >= 0; k1--) {
                    pf[j] = px[k1] * py[i - k1]; j++;
                }
            }
        }

        z = 0;
        // The sum runs up to order inclusive, which is exactly the n·(n+1)/2 filled products, so c
        // needs order + 1 entries.
        for (int i = 0; i <= order; i++) {
            z = z + c[i] * pf[i];
        }
        return z;
    }

    /// <summary>
    /// Thermal conductivity fit with arguments in °C and vol%, evaluated by evalcpoly at order 20,
    /// whose n = 6 uses all 21 coefficients.
    /// </summary>
    static double Antifrogen_L_wleitf(double x, double y) { // [°C, %-vol]
        var coeff = new double[21] {
             3.959332785951171536e-01, -2.029656763567258897e-01, 1.231288983228767495e-02,
             1.324139152995413321e-02, -7.850802358724938266e-02, -3.610731153651854599e-03, 
             4.027567015790862138e-04,  1.985168060873017667e-02, 8.951146869988322585e-03,
             1.475017055844289616e-03, -2.589470781031580450e-03, 9.505302716769880683e-03,
            -7.368718844481936969e-03,  3.485918390121068802e-04, 4.101513502622299179e-05, 
             2.077728910083178809e-04, -1.172236561468264392e-03, 1.931950080067655438e-03,
            -1.728704240234565276e-03, -2.321287272289494451e-04, 1.638093348718977940e-05,
        };
        return evalcpoly(20, x, y, coeff);
    }
}
