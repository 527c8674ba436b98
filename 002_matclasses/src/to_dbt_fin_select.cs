/*
 * Maps one row of the q_fin_select table, which pairs a fin key, a tube key and a raster key with
 * a minimum and a maximum spacing in millimetres, onto an object. create_prop builds the table
 * metadata: the CREATE TABLE text, the field list and one property dictionary per field.
 * static_prop holds a single shared copy of that metadata, and prop() falls back to it when an
 * object has no dynamic_prop. For this table's five fields, odbc2obj and extract_dict read values
 * in, and obj2odbc, as_sql_string and as_dict write them out, all working on the backing fields
 * directly. The public properties and the indexer instead cut strings to the column width, convert
 * Dim values and raise change notification.
 */
using System;
using System.Collections.Generic;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.Data.Odbc;
using System.Globalization;
using System.IO.Compression;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;

using fastJSON;

using ns_tools;

namespace ns_mat_classes
{
    #region q_fin_select

    /// <summary>
    /// The LINQ to SQL mapping takes its table name from the constant n_dbt, so the attribute and
    /// the default name in create_prop stay the same.
    /// </summary>
    [global::System.Data.Linq.Mapping.Table(Name = n_dbt)]
    public class to_dbt_fin_select : to_db_, ti_ini_dict
    {
        /// <summary>
        /// Declared with new to hide the constant of the same name in to_db_, so code that uses
        /// this type sees this table's name.
        /// </summary>
        new public const string n_dbt = "q_fin_select";                   // DBT-Name, unveränderlich, primärer Tabellenname
        new public const string dbt_comment = "Lamellenauswahl";          // Bemerkung

        public const string cn_fin_key = "fin_key";                   // CN-Name
        public const string cn_tube_key = "tube_key";                   // CN-Name
        public const string cn_raster_key = "raster_key";                   // CN-Name
        public const string cn_spacing_min = "spacing_min";                   // CN-Name
        public const string cn_spacing_max = "spacing_max";                   // CN-Name

        //##############################################################################################################
        // create_prop
        public static new to_db_prop create_prop(to_db_prop res = null)
        {
            if (res == null) res = new to_db_prop();
            if (res.dbt_type == null) res.dbt_type = typeof(to_dbt_fin_select);
            // Objects made by the stored factory get dynamic_prop set to res, unless res is
            // static_prop itself. While the static initializer runs, static_prop is still null, so
            // that first call also takes the lambda branch; prop() returns the same object in
            // either case.
            if (res.create_dbt_object == null) res.create_dbt_object = res == static_prop ? ts_tools.create_object<to_dbt_fin_select> : () => { var o = ts_tools.create_object<to_dbt_fin_select>(); o.dynamic_prop = res; return o; };

            // Caller-supplied names and comments are kept; the defaults fill in only blank ones.
            // The CREATE text below uses res.n_dbt and res.dbt_comment, so a custom name reaches
            // the SQL.
            if (string.IsNullOrWhiteSpace(res.n_dbt)) res.n_dbt = n_dbt;
            if (string.IsNullOrWhiteSpace(res.dbt_comment)) res.dbt_comment = dbt_comment;
            // The column widths and defaults here (10, 15 and 10 characters, doubles defaulting to
            // 0) must match the Column attributes, the cut lengths in the setters and the max_len
            // entries below.
            if (string.IsNullOrWhiteSpace(res.n_dbt_create))
                res.n_dbt_create = "CREATE TABLE IF NOT EXISTS `" + res.n_dbt + "` (`id` INT UNSIGNED NOT NULL AUTO_INCREMENT COMMENT 'Unique id', " +
                "`revision` INT UNSIGNED NOT NULL DEFAULT '0' COMMENT 'Revision counter', " +
                "`fin_key` VARCHAR(10) NOT NULL DEFAULT '' COMMENT '=> to_dbt_fin', " +
                "`tube_key` VARCHAR(15) NOT NULL DEFAULT '' COMMENT '=> to_dbt_tube', " +
                "`raster_key` VARCHAR(10) NOT NULL DEFAULT '' COMMENT '=> to_dbt_raster', " +
                "`spacing_min` DOUBLE NOT NULL DEFAULT '0' COMMENT '[mm] Minimaler Lamellenabstand', " +
                "`spacing_max` DOUBLE NOT NULL DEFAULT '0' COMMENT '[mm] Maximaler Lamellenabstand', " +
                "UNIQUE INDEX `id` (`id`)) COMMENT=" + ts_tools.quote_sql_string(res.dbt_comment) + ";";
            // Unlike the fields above, l_dbt_prop and a_field are always overwritten, and this
            // line uses the constant dbt_comment rather than res.dbt_comment.
            res.l_dbt_prop = new Dictionary<string, object>() { { "comment", dbt_comment }, { "sort", cn_fin_key }, { "title", dbt_comment } };
            res.a_field = new[] {cn_fin_key, cn_tube_key, cn_raster_key, cn_spacing_min, cn_spacing_max};

            // eigene Dictionaries erzeugen, weil sonst statische Dictionaries verändert werden
            // Felder der Tabelle
            if (res.l_field_prop == null) res.l_field_prop = new Dictionary<string, Dictionary<string, object>>();
            // Dictionary.Add throws ArgumentException on a duplicate key, so a res passed in must
            // not already hold these seven field names in l_field_prop.
            res.l_field_prop.Add("id", new Dictionary<string, object>{ {"type_name", "int"} });
            res.l_field_prop.Add("revision", new Dictionary<string, object>{ {"comment", "revision counter"}, {"type_name", "int"} });
            res.l_field_prop.Add(cn_fin_key, new Dictionary<string, object>{ {"max_len", 10}, {"comment", "=> to_dbt_fin"}, {"head", "Lamellenschlüssel"}, {"type_name", "string"} });
            res.l_field_prop.Add(cn_tube_key, new Dictionary<string, object>{ {"max_len", 15}, {"comment", "=> to_dbt_tube"}, {"head", "Rohrschlüssel"}, {"type_name", "string"} });
            res.l_field_prop.Add(cn_raster_key, new Dictionary<string, object>{ {"max_len", 10}, {"comment", "=> to_dbt_raster"}, {"head", "Schlüssel für Lamellentyp/Raster"}, {"type_name", "string"} });
            // The type_name Dim together with dim mm tells consumers that the stored double is a
            // length in millimetres.
            res.l_field_prop.Add(cn_spacing_min, new Dictionary<string, object>{ {"comment", "Minimaler Lamellenabstand"}, {"dim", "mm"}, {"head", "Minimaler Lamellenabstand"}, {"type_name", "Dim"} });
            res.l_field_prop.Add(cn_spacing_max, new Dictionary<string, object>{ {"comment", "Maximaler Lamellenabstand"}, {"dim", "mm"}, {"head", "Maximaler Lamellenabstand"}, {"type_name", "Dim"} });
            
            // die folgenden sollten nur einmalig gesetzt werden, es sei denn, sie werden als Set spezifisch für ein Feld gesetzt
            res.l_lazy = new HashSet<string>
            {
            };
            res.l_fragment = new HashSet<string>
            {
            };
            // The hook is attached even though do_modify_calc has an empty body, so
            // res.modify_calc is never left null by this method.
            res.modify_calc = do_modify_calc;
            // Runs last, after every property of res has been set.
            res.finish_create_prop();
            return res;
        }
        /// <summary>
        /// Built once when the type is initialised and shared by every instance that has no
        /// dynamic_prop of its own.
        /// </summary>
        public static readonly to_db_prop static_prop = create_prop();        // einmalige Erzeugung

        //##############################################################################################################
        // Von to_db_ gemeinsam genutzte Felder; diese müssen in allen to_db_ Tabellen identisch sein.

        #region common fields of all to_db_ tables
        #endregion common fields of any to_db_ table

        //##############################################################################################################
        // Felder dieser Tabelle

        #region fields
        [Column(Storage = "_fin_key", DbType = "VARCHAR(10) NOT NULL DEFAULT ''")]
        public string fin_key { get { return _fin_key; } set { string v = ts_tools.cut_utf8_bytes(value, 10); if (v == _fin_key) return; _fin_key = v; OnPropertyChanged(cn_fin_key); } }    // Schlüssel oder Name oder Kurzbeschreibung
        /// <summary>
        /// Same pattern as fin_key but cut to 15, matching VARCHAR(15).
        /// </summary>
        [Column(Storage = "_tube_key", DbType = "VARCHAR(15) NOT NULL DEFAULT ''")]
        public string tube_key { get { return _tube_key; } set { string v = ts_tools.cut_utf8_bytes(value, 15); if (v == _tube_key) return; _tube_key = v; OnPropertyChanged(cn_tube_key); } }    // Schlüssel oder Name oder Kurzbeschreibung
        /// <summary>
        /// The comparison happens after the cut, so a longer value whose first part equals the
        /// stored key changes nothing and raises no notification.
        /// </summary>
        [Column(Storage = "_raster_key", DbType = "VARCHAR(10) NOT NULL DEFAULT ''")]
        public string raster_key { get { return _raster_key; } set { string v = ts_tools.cut_utf8_bytes(value, 10); if (v == _raster_key) return; _raster_key = v; OnPropertyChanged(cn_raster_key); } }    // Schlüssel oder Name oder Kurzbeschreibung
        /// <summary>
        /// The getter multiplies the stored millimetre number by Dim.mm. The setter divides by
        /// Dim.mm and stores the result of Dim_tools.dim2r. Setting 2 mm stores 2, and reading it
        /// back yields 2 * Dim.mm. OnPropertyChanged fires only when the stored double changes.
        /// </summary>
        [Column(Storage = "_spacing_min", DbType = "DOUBLE NOT NULL DEFAULT '0'")]
        public Dim spacing_min { get { return _spacing_min * Dim.mm; } set { double v = Dim_tools.dim2r(value / Dim.mm); if (v == _spacing_min) return; _spacing_min = v; OnPropertyChanged(cn_spacing_min); } }    // {mm} Minimaler Lamellenabstand
        /// <summary>
        /// Stored and converted exactly like spacing_min; no check keeps spacing_max above
        /// spacing_min.
        /// </summary>
        [Column(Storage = "_spacing_max", DbType = "DOUBLE NOT NULL DEFAULT '0'")]
        public Dim spacing_max { get { return _spacing_max * Dim.mm; } set { double v = Dim_tools.dim2r(value / Dim.mm); if (v == _spacing_max) return; _spacing_max = v; OnPropertyChanged(cn_spacing_max); } }    // {mm} Maximaler Lamellenabstand

        #endregion fields
        #region members

        /// <summary>
        /// Installed as modify_calc in create_prop; its body is empty, so the calculation passes
        /// through unchanged for this table.
        /// </summary>
        private static void do_modify_calc(to_calc calc)
        {

        }
        
        #endregion

        #region overrides

        //==============================================================================================================
        public override string ToString()
        {
            // s starts empty, so the branch is always taken, and the result is the base text, a
            // space and fin_key.
            string s = "";
            if (s == "")
            {
                s = base.ToString();
                s += " " + fin_key;
            }
            return s;
        }
        //==============================================================================================================
        public override to_db_prop prop()
        {
            // dynamic_prop is set by the factory lambda in create_prop; without it the shared
            // static metadata is used.
            return dynamic_prop ?? static_prop;
        }
        //==============================================================================================================
        public override void finalize()
        {
            // Adds nothing beyond the base implementation.
            base.finalize();
        }
        //==============================================================================================================
        // Für alle Feld-Eigenschaften vollständig und ohne Ausnahme
        /// <summary> nur nativen Eigenschaftsfelder direkt kopieren ohne Sql-Zugriff: _dbt wird nicht kopiert </summary>
        public override void copy_from(object src0)
        {
            // The cast throws InvalidCastException when src0 is another type, so callers must pass
            // a to_dbt_fin_select.
            to_dbt_fin_select src = (to_dbt_fin_select)src0;

            // Base fields first, then this table's backing fields. Setters are bypassed, so there
            // is no cutting and no OnPropertyChanged.
            base.copy_from(src);
            _fin_key = src._fin_key;
            _tube_key = src._tube_key;
            _raster_key = src._raster_key;
            _spacing_min = src._spacing_min;
            _spacing_max = src._spacing_max;

            // dirty is copied after the fields, so the target ends with the source's flag whatever
            // was set before.
            dirty = src.dirty;
        }
        //==============================================================================================================
        public override object this[string field_name]
        {
            get
            {
                // field_name is passed through lostr() before it is matched against the cn_
                // constants; names that match none go to the base indexer.
                switch (field_name.lostr())
                {
                    //#~ autoformat case on
                    case cn_fin_key: return fin_key;
                    // Reads through the properties, so spacings come back as Dim values and not as
                    // raw millimetre doubles.
                    case cn_tube_key: return tube_key;
                    case cn_raster_key: return raster_key;
                    case cn_spacing_min: return spacing_min;
                    case cn_spacing_max: return spacing_max;
                    //#~ autoformat case off
                    default: return base[field_name];
                }
            }
            set
            {
                // Writes go through the property setters, so cutting, Dim conversion and change
                // notification all apply.
                switch (field_name.lostr())
                {
                    //#~ autoformat case on
                    case cn_fin_key: fin_key = (string)value; break;
                    case cn_tube_key: tube_key = (string)value; break;
                    case cn_raster_key: raster_key = (string)value; break;
                    // An unboxing cast: value must be a boxed Dim, and a plain double throws
                    // InvalidCastException.
                    case cn_spacing_min: spacing_min = (Dim)value; break;
                    case cn_spacing_max: spacing_max = (Dim)value; break;
                    //#~ autoformat case off
                    default: base[field_name] = value; break;
                }
            }
        }
        //==============================================================================================================
        public override string as_sql_string(string field_name)
        {
            // Returns SQL literal text: strings are passed to ts_tools.quote_sql_string, and
            // doubles are formatted directly.
            switch (field_name.lostr())
            {
                //#~ autoformat case on
                case cn_fin_key: return ts_tools.quote_sql_string(_fin_key);
                case cn_tube_key: return ts_tools.quote_sql_string(_tube_key);
                case cn_raster_key: return ts_tools.quote_sql_string(_raster_key);
                // G17 with the invariant culture gives a round-trip double with a dot as decimal
                // separator whatever the current culture; 0.1 becomes 0.10000000000000001. The
                // value is the raw millimetre number.
                case cn_spacing_min: return _spacing_min.ToString("G17", CultureInfo.InvariantCulture);
                case cn_spacing_max: return _spacing_max.ToString("G17", CultureInfo.InvariantCulture);
                //#~ autoformat case off
                default: return base.as_sql_string(field_name);
            }
        }
        //==============================================================================================================
        // Für alle Feld-Eigenschaften vollständig; bezieht immer des .Net Wert
        public override void odbc2obj(string field_name, object o)
        {
            // Loads database values straight into the backing fields, with no cutting and no
            // notification.
            switch (field_name.lostr())
            {
                //#~ autoformat case on
                case cn_fin_key: _fin_key = get_string(o); break;
                case cn_tube_key: _tube_key = get_string(o); break;
                case cn_raster_key: _raster_key = get_string(o); break;
                case cn_spacing_min: _spacing_min = Convert.ToDouble(o); break;
                case cn_spacing_max: _spacing_max = Convert.ToDouble(o); break;
                //#~ autoformat case off
                default: base.odbc2obj(field_name, o); break;
            }
        }
        //==============================================================================================================
        public override object obj2odbc(string field_name)
        {
            // Hands ODBC the raw stored values: strings as stored and spacings as plain millimetre
            // doubles, not Dim.
            switch (field_name.lostr())
            {
                //#~ autoformat case on
                case cn_fin_key: return _fin_key;
                case cn_tube_key: return _tube_key;
                case cn_raster_key: return _raster_key;
                case cn_spacing_min: return _spacing_min;
                case cn_spacing_max: return _spacing_max;
                //#~ autoformat case off
                default: return base.obj2odbc(field_name);
            }
        }
        //==============================================================================================================
        public override bool is_loaded(string field_name)
        {
            // No field of this table is lazy (l_lazy is empty), so loading state comes from the
            // base alone.
            return base.is_loaded(field_name);
        }
        //==============================================================================================================
        public override Dictionary<string, object> as_dict()
        {
            // Spacings enter the dictionary as raw millimetre doubles, the same form extract_dict
            // reads back.
            Dictionary<string, object> d = base.as_dict();               // die Werte von to_db_.as_dict() als Ausgangspunkt verwenden
            ts_tools.set_dict(d, cn_fin_key, _fin_key);               // #? Werte eintragen
            ts_tools.set_dict(d, cn_tube_key, _tube_key);               // #? Werte eintragen
            ts_tools.set_dict(d, cn_raster_key, _raster_key);               // #? Werte eintragen
            ts_tools.set_dict(d, cn_spacing_min, _spacing_min);               // #? Werte eintragen
            ts_tools.set_dict(d, cn_spacing_max, _spacing_max);               // #? Werte eintragen
            return d;
        }
        //==============================================================================================================
        // ACHTUNG auch: assign_by_dict(Dictionary d), ist in to_db_
        // bestehende Werte nur überschreiben, wenn im Dict vorhanden
        public override void extract_dict(Dictionary<string, object> d)
        {
            // Base fields are extracted first; keys missing from d leave the current values
            // unchanged.
            base.extract_dict(d);
            //#~ autoformat case on
            ts_tools.try_get_dict(d, cn_fin_key, ref _fin_key);     // #? nur bei vorhandenem Schlüssel setzen, sonst keine Änderung durchführen
            ts_tools.try_get_dict(d, cn_tube_key, ref _tube_key);     // #? nur bei vorhandenem Schlüssel setzen, sonst keine Änderung durchführen
            ts_tools.try_get_dict(d, cn_raster_key, ref _raster_key);     // #? nur bei vorhandenem Schlüssel setzen, sonst keine Änderung durchführen
            // Writes the double by ref into the backing field, bypassing the setter, so no dim2r
            // conversion and no notification happen.
            ts_tools.try_get_dict(d, cn_spacing_min, ref _spacing_min);     // #? nur bei vorhandenem Schlüssel setzen, sonst keine Änderung durchführen
            ts_tools.try_get_dict(d, cn_spacing_max, ref _spacing_max);     // #? nur bei vorhandenem Schlüssel setzen, sonst keine Änderung durchführen
            //#~ autoformat case off
        }
        //==============================================================================================================
        protected string _fin_key = "";                    // #? Felder mit Default-Werten
        protected string _tube_key = "";                    // #? Felder mit Default-Werten
        protected string _raster_key = "";                    // #? Felder mit Default-Werten
        protected double _spacing_min = 0;                    // #? Felder mit Default-Werten
        protected double _spacing_max = 0;                    // #? Felder mit Default-Werten

        //==============================================================================================================
        public to_dbt_fin_select()            //# Constructor
        {
        }
        //==============================================================================================================
        #endregion overrides
    }

    #endregion q_fin_select
}
