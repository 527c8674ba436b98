/*
 * Maps one row of the q_tube table onto a to_db_ object: three string keys and names plus four
 * lengths and a relative roughness. The static create_prop builds the to_db_prop with the DDL,
 * field list and GUI field properties, and prop() picks a row's dynamic_prop over the shared
 * static_prop. Lengths are kept as plain millimetre doubles in the backing fields and in the
 * database. The typed properties convert them to and from Dim by way of Dim.mm, while the
 * name-keyed ODBC, SQL and dictionary overrides pass the raw numbers on. String properties cut to
 * the column widths, every typed setter raises a change notice only on a real change, and unknown
 * field names go to the base class.
 */
using System;
using System.Collections.Generic;
using System.Data.Linq.Mapping;
using System.Globalization;
using ns_tools;

namespace ns_mat_classes {
  /// <summary>
  /// sql-Database Table wrapper
  /// </summary>
  [Table( Name = n_dbt )]
  public class to_dbt_tube : to_db_, ti_ini_dict {
    /// <summary>
    /// Default table name, also used by the Table attribute; create_prop applies it only when the
    /// given property object lacks n_dbt.
    /// </summary>
    public const string n_dbt = "q_tube";
    public const string dbt_comment = "Rohrtyp";

    /// <summary>
    /// Lowercase column names shared by the DDL, a_field, the l_field_prop keys and every
    /// lostr-based switch below; all of them must change together.
    /// </summary>
    public const string cn_key = "key",
      cn_name = "name",
      cn_mat_key = "mat_key",
      cn_diameter_h = "diameter_h",
      cn_diameter_d = "diameter_d",
      cn_thickness = "thickness",
      cn_widening = "widening",
      cn_roughness_rel = "roughness_rel";

    public to_dbt_tube() { }
    /// <summary>
    /// Shared property object for rows with no dynamic_prop, which prop() falls back to.
    /// </summary>
    public static readonly to_db_prop static_prop = create_prop();

    /// <summary>
    /// setup db-structure
    /// </summary>
    /// <param name="res">property object to complete, null: create a new one</param>
    public static to_db_prop create_prop( to_db_prop res = null ) {
      // A null res gets a fresh object. A preset res keeps any table name, comment, DDL, type or
      // factory it already has, since those are only filled when empty.
      if (res == null)
        res = new to_db_prop();

      // basic settings
      if (res.dbt_type == null)
        res.dbt_type = typeof( to_dbt_tube );
      // Only when res is static_prop itself do rows come out bare and resolve through prop() to
      // the shared object. Any other res is stamped into each new row's dynamic_prop.
      if (res.create_dbt_object == null)
        if (res == static_prop)  // 1. static object?
          res.create_dbt_object = ts_tools.create_object<to_dbt_tube>;
        else // 2. normal table object
          res.create_dbt_object = () => { var x = ts_tools.create_object<to_dbt_tube>(); x.dynamic_prop = res; return x; };

      if (string.IsNullOrWhiteSpace( res.n_dbt ))
        res.n_dbt = n_dbt;
      if (string.IsNullOrWhiteSpace( res.dbt_comment ))
        res.dbt_comment = dbt_comment;
      // Built after n_dbt and dbt_comment are defaulted because it embeds both. The four length
      // columns are DOUBLE in millimetres per their comments, which is the raw unit the backing
      // fields hold, and the only index is unique on id.
      if (string.IsNullOrWhiteSpace( res.n_dbt_create )) // master form, no PK definition
        res.n_dbt_create = "CREATE TABLE IF NOT EXISTS `" + res.n_dbt + "` (`id` INT UNSIGNED NOT NULL AUTO_INCREMENT COMMENT 'Unique id', `revision` INT UNSIGNED NOT NULL DEFAULT '0' COMMENT 'Revision counter', `key` VARCHAR(15) NOT NULL DEFAULT '' COMMENT 'Schlüssel für Rohr', `name` VARCHAR(30) NOT NULL DEFAULT '' COMMENT 'Name des Rohres', `mat_key` VARCHAR(10) NOT NULL DEFAULT '' COMMENT '=> to_dbt_material', `diameter_h` DOUBLE NOT NULL DEFAULT '0' COMMENT '[mm] Außendurchmesser (Y/Höhe)', `diameter_d` DOUBLE NOT NULL DEFAULT '0' COMMENT '[mm] Außendurchmesser (X/Tiefe)', `thickness` DOUBLE NOT NULL DEFAULT '0' COMMENT '[mm] Wandstärke', `widening` DOUBLE NOT NULL DEFAULT '0' COMMENT '[mm] Erweiterung des Innendurchmessers durch Aufweitung', `roughness_rel` DOUBLE NOT NULL DEFAULT '0' COMMENT 'relative Rauhigkeit', UNIQUE INDEX `id` (`id`)) COMMENT=" + res.dbt_comment.quote_sql_string() + ";";

      // gui definition
      res.l_dbt_prop = new Dictionary<string, object>()  // general properties
        {
          { "comment", dbt_comment },
          { "sort", cn_name },
          { "title", dbt_comment }
        };

      // From here on, the table properties, field list, lazy and fragment sets and modify_calc are
      // overwritten on every call, even on a preset res.
      res.a_field = new[] {
        cn_key, cn_name, cn_mat_key, cn_diameter_h, cn_diameter_d, cn_thickness, cn_widening, cn_roughness_rel
      };
      // A preset l_field_prop is kept and added to; Dictionary.Add throws ArgumentException on any
      // key already present, so a res goes through create_prop only once.
      if (res.l_field_prop == null)
        res.l_field_prop = new Dictionary<string, Dictionary<string, object>>();
      res.l_field_prop.Add( nameof( to_db_.id ), new Dictionary<string, object>()
        {
          { "type_name", "int" }
        } );
      #region revision
      res.l_field_prop.Add( nameof( revision ), new Dictionary<string, object>()
        {
          { "comment", "revision counter" },
          { "type_name", "int" }
        } );
      #endregion
      #region key
      // max_len 15 mirrors VARCHAR(15) and the 15-byte cut in the key setter; name and mat_key
      // follow the same pattern with 30 and 10.
      res.l_field_prop.Add( cn_key, new Dictionary<string, object>()
        {
          { "max_len", 15 },
          { "comment", "Schlüssel für Rohr" },
          { "head", "Schlüssel für Rohr" },
          { "type_name", "string" }
        } );
      #endregion
      #region name
      res.l_field_prop.Add( cn_name, new Dictionary<string, object>()
        {
          { "max_len", 30 },
          { "comment", "Name des Rohres" },
          { "head", "Name des Rohres" },
          { "type_name", "string" }
        } );
      #endregion
      #region mat_key
      res.l_field_prop.Add( cn_mat_key, new Dictionary<string, object>()
        {
          { "max_len", 10 },
          { "comment", "=> to_dbt_material" },
          { "head", "Materialschlüssel" },
          { "type_name", "string" }
        } );
      #endregion
      #region diameter_h
      // type_name Dim with dim mm marks a length: the property is a Dim, while the column and
      // backing field hold a plain number of millimetres.
      res.l_field_prop.Add( cn_diameter_h, new Dictionary<string, object>()
        {
          { "comment", "Außendurchmesser (Y/Höhe)" },
          { "dim", "mm" },
          { "head", "Außendurchmesser (Y/Höhe)" },
          { "type_name", "Dim" }
        } );
      #endregion
      #region diameter_d
      res.l_field_prop.Add( cn_diameter_d, new Dictionary<string, object>()
        {
          { "comment", "Außendurchmesser (X/Tiefe)" },
          { "dim", "mm" },
          { "head", "Außendurchmesser (X/Tiefe)" },
          { "type_name", "Dim" }
        } );
      #endregion
      #region thickness
      res.l_field_prop.Add( cn_thickness, new Dictionary<string, object>()
        {
          { "comment", "Wandstärke" },
          { "dim", "mm" },
          { "head", "Wandstärke" },
          { "type_name", "Dim" }
        } );
      #endregion
      #region widening
      res.l_field_prop.Add( cn_widening, new Dictionary<string, object>()
        {
          { "comment", "Erweiterung des Innendurchmessers durch Aufweitung" },
          { "dim", "mm" },
          { "head", "Aufweitung" },
          { "type_name", "Dim" }
        } );
      #endregion
      #region roughness_rel
      // Typed double with no dim entry, unlike the four millimetre fields, so it is stored and
      // shown without a unit conversion.
      res.l_field_prop.Add( cn_roughness_rel, new Dictionary<string, object>()
        {
          { "comment", "relative Rauhigkeit" },
          { "head", "relative Rauhigkeit" },
          { "type_name", "double" }
        } );
      #endregion

      // Both sets are empty because no column here is lazy or fragmented, so is_loaded has no
      // cases of its own.
      res.l_lazy = new HashSet<string>();
      res.l_fragment = new HashSet<string>();
      res.modify_calc = do_modify_calc;

      // Called last, after every field entry exists, so it sees the full definition.
      res.finish_create_prop();
      return res;
    }

    #region fields

    #region key
    protected string _key = "";
    /// <summary>
    /// Schlüssel für Rohr
    /// </summary>
    [Column( Storage = nameof( _key ), DbType = "VARCHAR(15) NOT NULL DEFAULT ''" )]
    public string key {
      // Returns the field unchanged; unlike to_dbt_tables.name, there is no trimming on read or
      // write.
      get => _key;
      set {
        // Cuts to 15 UTF-8 bytes, the VARCHAR(15) width; an equal result returns with no change
        // notice.
        var v = value.cut_utf8_bytes( 15 );
        if (v == _key) return;
        _key = v;
        OnPropertyChanged( cn_key );
      }
    }
    #endregion

    #region name
    protected string _name = "";
    /// <summary>
    /// Name des Rohres
    /// </summary>
    [Column( Storage = nameof( _name ), DbType = "VARCHAR(30) NOT NULL DEFAULT ''" )]
    public string name {
      get => _name;
      set {
        var v = value.cut_utf8_bytes( 30 );
        if (v == _name) return;
        _name = v;
        OnPropertyChanged( cn_name );
      }
    }
    #endregion

    #region mat_key
    protected string _mat_key = "";
    /// <summary>
    /// => to_dbt_material
    /// </summary>
    [Column( Storage = nameof( _mat_key ), DbType = "VARCHAR(10) NOT NULL DEFAULT ''" )]
    public string mat_key {
      get => _mat_key;
      set {
        var v = value.cut_utf8_bytes( 10 );
        if (v == _mat_key) return;
        _mat_key = v;
        OnPropertyChanged( cn_mat_key );
      }
    }
    #endregion

    #region diameter_h
    /// <summary>
    /// Holds a plain count of millimetres. That number is what goes to the DOUBLE column, the SQL
    /// text and the dictionary.
    /// </summary>
    protected double _diameter_h = 0.0;
    /// <summary>
    /// Außendurchmesser (Y/Höhe)
    /// </summary>
    [Column( Storage = nameof( _diameter_h ), DbType = "DOUBLE NOT NULL DEFAULT '0'" )]
    public Dim diameter_h {
      // The getter rebuilds a Dim by multiplying by Dim.mm. The setter divides by Dim.mm and takes
      // the raw number with dim2r, e.g. a stored 3 reads as 3 * Dim.mm, and writing that back
      // stores 3 again without a notice.
      get => _diameter_h * Dim.mm;
      set {
        var v = (value / Dim.mm).dim2r();
        // Exact double compare: only an identical value skips the notice, and NaN never equals
        // itself, so assigning NaN always notifies.
        if (v == _diameter_h) return;
        _diameter_h = v;
        OnPropertyChanged( cn_diameter_h );
      }
    }
    #endregion

    #region diameter_d
    protected double _diameter_d = 0.0;
    /// <summary>
    /// Außendurchmesser (X/Tiefe)
    /// </summary>
    [Column( Storage = nameof( _diameter_d ), DbType = "DOUBLE NOT NULL DEFAULT '0'" )]
    public Dim diameter_d {
      get => _diameter_d * Dim.mm;
      set {
        var v = (value / Dim.mm).dim2r();
        if (v == _diameter_d) return;
        _diameter_d = v;
        OnPropertyChanged( cn_diameter_d );
      }
    }
    #endregion

    #region thickness
    protected double _thickness = 0.0;
    /// <summary>
    /// Wandstärke
    /// </summary>
    [Column( Storage = nameof( _thickness ), DbType = "DOUBLE NOT NULL DEFAULT '0'" )]
    public Dim thickness {
      get => _thickness * Dim.mm;
      set {
        var v = (value / Dim.mm).dim2r();
        if (v == _thickness) return;
        _thickness = v;
        OnPropertyChanged( cn_thickness );
      }
    }
    #endregion

    #region widening
    protected double _widening = 0.0;
    /// <summary>
    /// Erweiterung des Innendurchmessers durch Aufweitung
    /// </summary>
    [Column( Storage = nameof( _widening ), DbType = "DOUBLE NOT NULL DEFAULT '0'" )]
    public Dim widening {
      get => _widening * Dim.mm;
      set {
        var v = (value / Dim.mm).dim2r();
        if (v == _widening) return;
        _widening = v;
        OnPropertyChanged( cn_widening );
      }
    }
    #endregion

    #region roughness_rel
    protected double _roughness_rel = 0.0;
    /// <summary>
    /// relative Rauhigkeit
    /// </summary>
    [Column( Storage = nameof( _roughness_rel ), DbType = "DOUBLE NOT NULL DEFAULT '0'" )]
    public double roughness_rel {
      // No unit conversion here; the value is stored and returned exactly as given.
      get => _roughness_rel;
      set {
        var v = value;
        if (v == _roughness_rel) return;
        _roughness_rel = v;
        OnPropertyChanged( cn_roughness_rel );
      }
    }
    #endregion
    #endregion

    #region calculation

    /// <summary>
    /// do calculations
    /// </summary>
    /// <param name="calc"></param>
    static void do_modify_calc( to_calc calc ) {
    }

    #endregion calculation

    #region abstract virtuals

    public override string ToString() {
      var x = "";
      if (x == "") {
        x = base.ToString();
        // The result is the base text, a space and the name, e.g. a base text "B" and a name "Cu
        // 15" give "B Cu 15".
        x += " " + name;
      }

      return x;
    }

    /// <summary>
    /// get my property written to db
    /// </summary>
    /// <returns></returns>
    public override to_db_prop prop() {
      // Rows made by a factory for a non-static res carry that res; all other rows share
      // static_prop.
      return dynamic_prop ?? static_prop;
    }

    public override void finalize() {
      base.finalize();
    }

    // also copy base fields
    public override void copy_from( object src0 ) {
      // The cast throws InvalidCastException for any other type. Millimetre doubles and strings
      // are copied directly, with no Dim round trip, cut or change notice. dirty is copied last so
      // it mirrors the source after base.copy_from.
      var src = (to_dbt_tube)src0;
      base.copy_from( src );
      _key = src._key;
      _name = src._name;
      _mat_key = src._mat_key;
      _diameter_h = src._diameter_h;
      _diameter_d = src._diameter_d;
      _thickness = src._thickness;
      _widening = src._widening;
      _roughness_rel = src._roughness_rel;
      dirty = src.dirty;
    }

    /// <summary>
    /// get fields content values as object
    /// </summary>
    /// <param name="field_name"></param>
    /// <returns></returns>
    public override  object  this[ string field_name ] { get {
        // Lengths come back as Dim values through their getters, not as the raw millimetre doubles
        // that obj2odbc and as_dict give.
        switch (field_name.lostr()) {
          case cn_key: return key;
          case cn_name: return name;
          case cn_mat_key: return mat_key;
          case cn_diameter_h: return diameter_h;
          case cn_diameter_d: return diameter_d;
          case cn_thickness: return thickness;
          case cn_widening: return widening;
          case cn_roughness_rel: return roughness_rel;
          default: return base[ field_name ];
        }
      } set {
        // Casts from object only unbox or reference-cast. The length fields need an actual Dim and
        // roughness_rel needs a boxed double, so a boxed double for a length or a boxed int for
        // roughness_rel throws InvalidCastException.
        switch (field_name.lostr()) {
          case cn_key: key = (string)value; break;
          case cn_name: name = (string)value; break;
          case cn_mat_key: mat_key = (string)value; break;
          case cn_diameter_h: diameter_h = (Dim)value; break;
          case cn_diameter_d: diameter_d = (Dim)value; break;
          case cn_thickness: thickness = (Dim)value; break;
          case cn_widening: widening = (Dim)value; break;
          case cn_roughness_rel: roughness_rel = (double)value; break;
          default: base[ field_name ] = value; break;
        }
      }
    }

    /// <summary>
    /// get fields content quoted for sql
    /// </summary>
    /// <param name="field_name"></param>
    /// <returns></returns>
    public override string as_sql_string( string field_name ) {
      switch (field_name.lostr()) {
        case cn_key: return _key.quote_sql_string();
        case cn_name: return _name.quote_sql_string();
        case cn_mat_key: return _mat_key.quote_sql_string();
        // G17 with the invariant culture gives a round-trippable number with a dot separator
        // whatever the locale, e.g. 0.1 becomes "0.10000000000000001", so the SQL literal reads
        // back as the same double.
        case cn_diameter_h: return _diameter_h.ToString("G17",CultureInfo.InvariantCulture);
        case cn_diameter_d: return _diameter_d.ToString("G17",CultureInfo.InvariantCulture);
        case cn_thickness: return _thickness.ToString("G17",CultureInfo.InvariantCulture);
        case cn_widening: return _widening.ToString("G17",CultureInfo.InvariantCulture);
        case cn_roughness_rel: return _roughness_rel.ToString("G17",CultureInfo.InvariantCulture);
        default: return base.as_sql_string( field_name );
      }
    }

    /// <summary>
    /// set Field from odbc field
    /// </summary>
    /// <param name="field_name"></param>
    /// <param name="o"></param>
    /// <returns></returns>
    public override void odbc2obj( string field_name, object o ) {
      switch (field_name.lostr()) {
        // Strings load straight into the backing fields with no cut or change notice.
        case cn_key: _key = get_string( o ); break;
        case cn_name: _name = get_string( o ); break;
        case cn_mat_key: _mat_key = get_string( o ); break;
        case cn_diameter_h: _diameter_h = Convert.ToDouble( o ); break;
        case cn_diameter_d: _diameter_d = Convert.ToDouble( o ); break;
        case cn_thickness: _thickness = Convert.ToDouble( o ); break;
        case cn_widening: _widening = Convert.ToDouble( o ); break;
        case cn_roughness_rel: _roughness_rel = Convert.ToDouble( o ); break;
        default: base.odbc2obj( field_name, o ); break;
      }
    }
    /// <summary>
    /// get odbc object
    /// </summary>
    /// <param name="field_name"></param>
    /// <returns></returns> 
    public override object obj2odbc( string field_name ) {
      switch (field_name.lostr()) {
        // Returns the raw backing values; lengths go out as millimetre doubles, not Dim.
        case cn_key: return _key;
        case cn_name: return _name;
        case cn_mat_key: return _mat_key;
        case cn_diameter_h: return _diameter_h;
        case cn_diameter_d: return _diameter_d;
        case cn_thickness: return _thickness;
        case cn_widening: return _widening;
        case cn_roughness_rel: return _roughness_rel;
        default: return base.obj2odbc( field_name );
      }
    }
    /// <summary>
    /// field loaded from db?
    /// </summary>
    /// <param name="field_name"></param>
    /// <returns>true jeżeli dane pola zostały odczytane</returns>
    public override bool is_loaded( string field_name ) {
      // Only the default branch exists because l_lazy is empty, so every name defers to the base.
      switch (field_name.lostr()) {
        // lazy
        default: return base.is_loaded( field_name );
      }
    }

    /// <summary>
    /// convert into dictionary
    /// </summary>
    public override Dictionary<string, object> as_dict() {
      // Adds the eight columns on top of the base entries, with lengths as raw millimetre doubles.
      var d = base.as_dict();
      d.set_dict( cn_key, _key );
      d.set_dict( cn_name, _name );
      d.set_dict( cn_mat_key, _mat_key );
      d.set_dict( cn_diameter_h, _diameter_h );
      d.set_dict( cn_diameter_d, _diameter_d );
      d.set_dict( cn_thickness, _thickness );
      d.set_dict( cn_widening, _widening );
      d.set_dict( cn_roughness_rel, _roughness_rel );
      return d;
    }
    /// <summary>
    /// convert from dictionary
    /// </summary>
    public override void extract_dict( Dictionary<string, object> d ) {
      base.extract_dict( d );
      // Fills the backing fields by ref, so no cut, Dim conversion or change notice runs; length
      // entries are read as millimetre numbers.
      d.try_get_dict( cn_key, ref _key );
      d.try_get_dict( cn_name, ref _name );
      d.try_get_dict( cn_mat_key, ref _mat_key );
      d.try_get_dict( cn_diameter_h, ref _diameter_h );
      d.try_get_dict( cn_diameter_d, ref _diameter_d );
      d.try_get_dict( cn_thickness, ref _thickness );
      d.try_get_dict( cn_widening, ref _widening );
      d.try_get_dict( cn_roughness_rel, ref _roughness_rel );
    }
    #endregion

  }
}
