/*
 * Maps the tables kernrohr, lamelle, coating, fitting_kind, fitting and fouling onto row classes
 * derived from to_db_, each built to the same pattern. Each class fills its metadata in a static
 * create_prop call whose result static_prop holds: table name, CREATE TABLE text, field order and
 * per-field properties. prop() hands that object, or a per-row dynamic_prop, to the base class.
 * Values live in protected backing fields as plain strings, bools and doubles, and the public
 * properties attach Dim units on the way out and remove them on the way in. Database transfer runs
 * through odbc2obj and obj2odbc, dictionary transfer through as_dict and extract_dict, and
 * name-based access through the string indexer; names a class does not declare go to to_db_.
 */
using System;
using System.Collections.Generic;
using System.Data.Linq.Mapping;
using ns_tools;
using ns_mat_classes;

namespace ns_clarion {
  /// <summary>
  /// Kernrohr (table `kernrohr`)
  /// </summary>
  [Table( Name = n_dbt )]
  public partial class to_kernrohr : to_db_, ti_ini_dict {
    /// <summary>
    /// Fallback table name, used when the to_db_prop passed to create_prop brings none. The class's
    /// [Table] attribute reads this constant as well.
    /// </summary>
    public const string n_dbt = "kernrohr";
    /// <summary>
    /// Fallback table comment for res.dbt_comment. l_dbt_prop below always takes this constant,
    /// even when a caller supplied another dbt_comment.
    /// </summary>
    public const string dbt_comment = "Kernrohr";

    /// <summary>
    /// The column name values are all lowercase. The indexer, odbc2obj and obj2odbc compare
    /// field_name.lostr() against them, and the same strings name the columns in n_dbt_create, so
    /// renaming one means changing both places.
    /// </summary>
    public const string cn_key = "key",
      cn_name = "name",
      cn_rohr_key = "rohr_key",
      cn_mat_key = "mat_key",
      cn_adia_h_org = "adia_h_org",
      cn_adia_t_org = "adia_t_org",
      cn_wandst_org = "wandst_org",
      cn_aufweitung = "aufweitung",
      cn_verzug = "verzug",
      cn_experimental = "experimental",
      cn_price_per_kg = "price_per_kg";

    /// <summary>
    /// Built once during type initialisation. Every to_kernrohr whose dynamic_prop stays null
    /// reports this object through prop().
    /// </summary>
    public static readonly to_db_prop static_prop = create_prop();

    /// <summary>
    /// Fills a to_db_prop for this table. Caller values for type, factory, table name, comment and
    /// CREATE text are kept when set, while l_dbt_prop, a_field, l_lazy, l_fragment and modify_calc
    /// are always overwritten. A prepared res with its own n_dbt lets the same row class serve a
    /// differently named table, because the CREATE text is built from res.n_dbt.
    /// </summary>
    public static to_db_prop create_prop( to_db_prop res = null ) {
      // Without an argument a fresh to_db_prop is filled; static_prop is built this way.
      if (res == null)
        res = new to_db_prop();
      // dbt_type tells the metadata which class its rows are, unless the caller has already chosen
      // one.
      if (res.dbt_type == null)
        res.dbt_type = typeof( to_kernrohr );
      // The else belongs to the inner if, so a factory the caller already set is never replaced.
      // For res equal to static_prop the factory is plain create_object. For any other res, a
      // lambda also stores res in the new row's dynamic_prop, so prop() on that row returns res.
      if (res.create_dbt_object == null)
        if (res == static_prop)
          res.create_dbt_object = ts_tools.create_object<to_kernrohr>;
        else
          res.create_dbt_object = () => { var x = ts_tools.create_object<to_kernrohr>(); x.dynamic_prop = res; return x; };
      // IsNullOrWhiteSpace treats a blank name such as "  " as missing, so it falls back to the
      // constant too.
      if (string.IsNullOrWhiteSpace( res.n_dbt ))
        res.n_dbt = n_dbt;
      if (string.IsNullOrWhiteSpace( res.dbt_comment ))
        res.dbt_comment = dbt_comment;
      // This must run after the n_dbt fallback because it embeds res.n_dbt. id and revision come
      // ahead of the a_field columns, and each VARCHAR length matches the max_len below and the
      // setter's cut_utf8_bytes argument, e.g. key VARCHAR(15), max_len 15, cut_utf8_bytes(15).
      // The table comment goes through quote_sql_string, while n_dbt sits between backticks as
      // given.
      if (string.IsNullOrWhiteSpace( res.n_dbt_create ))
        res.n_dbt_create = "CREATE TABLE IF NOT EXISTS `" + res.n_dbt + "` (`id` INT UNSIGNED NOT NULL AUTO_INCREMENT COMMENT 'Unique id', `revision` INT UNSIGNED NOT NULL DEFAULT '0' COMMENT 'Revision counter', `key` VARCHAR(15) NOT NULL DEFAULT '' COMMENT 'Schlüssel', `name` VARCHAR(40) NOT NULL DEFAULT '' COMMENT 'Name', `rohr_key` VARCHAR(15) NOT NULL DEFAULT '' COMMENT 'Rohrraster-Schlüssel (passende Lamellen)', `mat_key` VARCHAR(10) NOT NULL DEFAULT '' COMMENT '=> to_material', `adia_h_org` DOUBLE NOT NULL DEFAULT '0' COMMENT 'Außendurchmesser (Höhe) vor Aufweitung [mm]', `adia_t_org` DOUBLE NOT NULL DEFAULT '0' COMMENT 'Außendurchmesser (Tiefe) vor Aufweitung [mm]', `wandst_org` DOUBLE NOT NULL DEFAULT '0' COMMENT 'Wandstärke vor Aufweitung [mm]', `aufweitung` DOUBLE NOT NULL DEFAULT '0' COMMENT 'Aufweitung [mm]', `verzug` DOUBLE NOT NULL DEFAULT '0' COMMENT 'Verzug [%]', `experimental` BIT(1) NOT NULL DEFAULT b'0' COMMENT 'experimentell', `price_per_kg` DOUBLE NOT NULL DEFAULT '0' COMMENT 'Preis je kg [EUR/kg]', UNIQUE INDEX `id` (`id`)) COMMENT=" + res.dbt_comment.quote_sql_string() + ";";
      // Rows sort by name, and both comment and title use the constant dbt_comment.
      res.l_dbt_prop = new Dictionary<string, object>() { { "comment", dbt_comment }, { "sort", cn_name }, { "title", dbt_comment } };
      // Order of this table's own columns, without id and revision. It matches the column order in
      // the CREATE text and in l_field_prop.
      res.a_field = new[] { cn_key, cn_name, cn_rohr_key, cn_mat_key, cn_adia_h_org, cn_adia_t_org, cn_wandst_org, cn_aufweitung, cn_verzug, cn_experimental, cn_price_per_kg };
      // A caller's dictionary is kept and added to. Dictionary.Add throws on a key already
      // present, so a res whose l_field_prop already holds these names cannot be filled a second
      // time.
      if (res.l_field_prop == null)
        res.l_field_prop = new Dictionary<string, Dictionary<string, object>>();
      // id and revision get only a type_name and no head, unlike every field of the class itself.
      res.l_field_prop.Add( cn_id, new Dictionary<string, object>() { { "type_name", "int" } } );
      res.l_field_prop.Add( cn_revision, new Dictionary<string, object>() { { "comment", "revision counter" }, { "type_name", "int" } } );
      // String fields carry max_len equal to their VARCHAR width. comment and head hold the same
      // text.
      res.l_field_prop.Add( cn_key, new Dictionary<string, object>() { { "max_len", 15 }, { "comment", "Schlüssel" }, { "head", "Schlüssel" }, { "type_name", "string" } } );
      res.l_field_prop.Add( cn_name, new Dictionary<string, object>() { { "max_len", 40 }, { "comment", "Name" }, { "head", "Name" }, { "type_name", "string" } } );
      res.l_field_prop.Add( cn_rohr_key, new Dictionary<string, object>() { { "max_len", 15 }, { "comment", "Rohrraster-Schlüssel (passende Lamellen)" }, { "head", "Rohrraster-Schlüssel (passende Lamellen)" }, { "type_name", "string" } } );
      res.l_field_prop.Add( cn_mat_key, new Dictionary<string, object>() { { "max_len", 10 }, { "comment", "=> to_material" }, { "head", "=> to_material" }, { "type_name", "string" } } );
      // For Dim fields, dim names the unit: "mm" here matches the Dim.mm factor that the
      // adia_h_org property multiplies and divides by.
      res.l_field_prop.Add( cn_adia_h_org, new Dictionary<string, object>() { { "comment", "Außendurchmesser (Höhe) vor Aufweitung" }, { "head", "Außendurchmesser (Höhe) vor Aufweitung" }, { "dim", "mm" }, { "type_name", "Dim" } } );
      res.l_field_prop.Add( cn_adia_t_org, new Dictionary<string, object>() { { "comment", "Außendurchmesser (Tiefe) vor Aufweitung" }, { "head", "Außendurchmesser (Tiefe) vor Aufweitung" }, { "dim", "mm" }, { "type_name", "Dim" } } );
      res.l_field_prop.Add( cn_wandst_org, new Dictionary<string, object>() { { "comment", "Wandstärke vor Aufweitung" }, { "head", "Wandstärke vor Aufweitung" }, { "dim", "mm" }, { "type_name", "Dim" } } );
      res.l_field_prop.Add( cn_aufweitung, new Dictionary<string, object>() { { "comment", "Aufweitung" }, { "head", "Aufweitung" }, { "dim", "mm" }, { "type_name", "Dim" } } );
      // verzug is a plain double with no dim entry. Its percent unit appears only in the comment
      // text.
      res.l_field_prop.Add( cn_verzug, new Dictionary<string, object>() { { "comment", "Verzug [%]" }, { "head", "Verzug [%]" }, { "type_name", "double" } } );
      res.l_field_prop.Add( cn_experimental, new Dictionary<string, object>() { { "comment", "experimentell" }, { "head", "experimentell" }, { "type_name", "bool" } } );
      // "currency/kg" matches the Dim.currency / Dim.kg factor applied by price_per_kg.
      res.l_field_prop.Add( cn_price_per_kg, new Dictionary<string, object>() { { "comment", "Preis je kg" }, { "head", "Preis je kg" }, { "dim", "currency/kg" }, { "type_name", "Dim" } } );
      // Both sets start empty, so no field of this table is entered in l_lazy or l_fragment.
      res.l_lazy = new HashSet<string>();
      res.l_fragment = new HashSet<string>();
      // Hooks this class's modify_calc into the metadata before it is finished.
      res.modify_calc = modify_calc;
      // Called last, after every list above is filled. The same res is then returned to
      // static_prop or to the caller.
      res.finish_create_prop();
      return res;
    }

    /// <summary>
    /// A row made by the factory of a caller-built to_db_prop reports that object; every other row
    /// reports static_prop.
    /// </summary>
    public override to_db_prop prop() => dynamic_prop ?? static_prop;

    #region fields

    /// <summary>
    /// The backing field starts as "", and the setter maps null to "", so key does not become null
    /// through the property. The comparison runs after cut_utf8_bytes(15), so a value that cuts
    /// down to the current key raises no OnPropertyChanged.
    /// </summary>
    protected string _key = "";
    /// <summary> Schlüssel </summary>
    [Column( Storage = nameof( _key ), DbType = "VARCHAR(15) NOT NULL DEFAULT ''" )]
    public string key { get => _key; set { var v = (value ?? "").cut_utf8_bytes( 15 ); if (v == _key) return; _key = v; OnPropertyChanged( cn_key ); } }

    /// <summary>
    /// name is the sort field in l_dbt_prop. Its setter passes the value through
    /// cut_utf8_bytes(40), the column's VARCHAR width.
    /// </summary>
    protected string _name = "";
    /// <summary> Name </summary>
    [Column( Storage = nameof( _name ), DbType = "VARCHAR(40) NOT NULL DEFAULT ''" )]
    public string name { get => _name; set { var v = (value ?? "").cut_utf8_bytes( 40 ); if (v == _name) return; _name = v; OnPropertyChanged( cn_name ); } }

    /// <summary>
    /// to_lamelle has a rohr_key column of the same width, 15. Here it is only a stored string, and
    /// nothing in this class compares it with another table.
    /// </summary>
    protected string _rohr_key = "";
    /// <summary> Rohrraster-Schlüssel (passende Lamellen) </summary>
    [Column( Storage = nameof( _rohr_key ), DbType = "VARCHAR(15) NOT NULL DEFAULT ''" )]
    public string rohr_key { get => _rohr_key; set { var v = (value ?? "").cut_utf8_bytes( 15 ); if (v == _rohr_key) return; _rohr_key = v; OnPropertyChanged( cn_rohr_key ); } }

    /// <summary>
    /// A 10-wide string whose column comment points to to_material. No lookup or check happens
    /// here.
    /// </summary>
    protected string _mat_key = "";
    /// <summary> => to_material </summary>
    [Column( Storage = nameof( _mat_key ), DbType = "VARCHAR(10) NOT NULL DEFAULT ''" )]
    public string mat_key { get => _mat_key; set { var v = (value ?? "").cut_utf8_bytes( 10 ); if (v == _mat_key) return; _mat_key = v; OnPropertyChanged( cn_mat_key ); } }

    /// <summary>
    /// Holds the number of millimetres. The getter multiplies by Dim.mm, and the setter divides by
    /// Dim.mm and turns the quotient into a double with dim2r, so assigning 9.52 * Dim.mm stores
    /// 9.52. The equality test runs on that double, so setting the same length again raises no
    /// notification.
    /// </summary>
    protected double _adia_h_org = 0.0;
    /// <summary> Außendurchmesser (Höhe) vor Aufweitung </summary>
    [Column( Storage = nameof( _adia_h_org ), DbType = "DOUBLE NOT NULL DEFAULT '0'" )]
    public Dim adia_h_org { get => _adia_h_org * Dim.mm; set { var v = (value / (Dim.mm)).dim2r(); if (v == _adia_h_org) return; _adia_h_org = v; OnPropertyChanged( cn_adia_h_org ); } }

    /// <summary>
    /// Uses the same mm storage as adia_h_org. None of the computed members at the end of this
    /// class reads adia_t_org.
    /// </summary>
    protected double _adia_t_org = 0.0;
    /// <summary> Außendurchmesser (Tiefe) vor Aufweitung </summary>
    [Column( Storage = nameof( _adia_t_org ), DbType = "DOUBLE NOT NULL DEFAULT '0'" )]
    public Dim adia_t_org { get => _adia_t_org * Dim.mm; set { var v = (value / (Dim.mm)).dim2r(); if (v == _adia_t_org) return; _adia_t_org = v; OnPropertyChanged( cn_adia_t_org ); } }

    /// <summary>
    /// Wall thickness in mm before expansion. It feeds wandst, idia and rohr_material_querschnitt.
    /// </summary>
    protected double _wandst_org = 0.0;
    /// <summary> Wandstärke vor Aufweitung </summary>
    [Column( Storage = nameof( _wandst_org ), DbType = "DOUBLE NOT NULL DEFAULT '0'" )]
    public Dim wandst_org { get => _wandst_org * Dim.mm; set { var v = (value / (Dim.mm)).dim2r(); if (v == _wandst_org) return; _wandst_org = v; OnPropertyChanged( cn_wandst_org ); } }

    /// <summary>
    /// Added directly to adia_h_org to give adia. With 0, adia equals adia_h_org and wandst reduces
    /// to wandst_org, as long as adia_h_org differs from wandst_org.
    /// </summary>
    protected double _aufweitung = 0.0;
    /// <summary> Aufweitung </summary>
    [Column( Storage = nameof( _aufweitung ), DbType = "DOUBLE NOT NULL DEFAULT '0'" )]
    public Dim aufweitung { get => _aufweitung * Dim.mm; set { var v = (value / (Dim.mm)).dim2r(); if (v == _aufweitung) return; _aufweitung = v; OnPropertyChanged( cn_aufweitung ); } }

    /// <summary>
    /// A plain double with no unit factor. Its setter compares and assigns the raw value.
    /// </summary>
    protected double _verzug = 0.0;
    /// <summary> Verzug [%] </summary>
    [Column( Storage = nameof( _verzug ), DbType = "DOUBLE NOT NULL DEFAULT '0'" )]
    public double verzug { get => _verzug; set { if (value == _verzug) return; _verzug = value; OnPropertyChanged( cn_verzug ); } }

    /// <summary>
    /// Maps to BIT(1). The indexer setter converts with Convert.ToBoolean, so a string such as
    /// "True" is accepted as well as a bool.
    /// </summary>
    protected bool _experimental = false;
    /// <summary> experimentell </summary>
    [Column( Storage = nameof( _experimental ), DbType = "BIT(1) NOT NULL DEFAULT b'0'" )]
    public bool experimental { get => _experimental; set { if (value == _experimental) return; _experimental = value; OnPropertyChanged( cn_experimental ); } }

    /// <summary>
    /// Stores the amount per kilogram in Dim.currency units. The getter applies currency / kg, so a
    /// stored 12.5 reads back as 12.5 * Dim.currency / Dim.kg.
    /// </summary>
    protected double _price_per_kg = 0.0;
    /// <summary> Preis je kg </summary>
    [Column( Storage = nameof( _price_per_kg ), DbType = "DOUBLE NOT NULL DEFAULT '0'" )]
    public Dim price_per_kg { get => _price_per_kg * Dim.currency / Dim.kg; set { var v = (value / (Dim.currency / Dim.kg)).dim2r(); if (v == _price_per_kg) return; _price_per_kg = v; OnPropertyChanged( cn_price_per_kg ); } }
    #endregion

    /// <summary>
    /// Copies each backing field directly, bypassing the setters: no cut_utf8_bytes, no dim2r and
    /// no OnPropertyChanged. The cast throws InvalidCastException when src0 is an object of another
    /// type.
    /// </summary>
    public override void copy_from( object src0 ) {
      var src = (to_kernrohr)src0;
      base.copy_from( src );
      _key = src._key;
      _name = src._name;
      _rohr_key = src._rohr_key;
      _mat_key = src._mat_key;
      _adia_h_org = src._adia_h_org;
      _adia_t_org = src._adia_t_org;
      _wandst_org = src._wandst_org;
      _aufweitung = src._aufweitung;
      _verzug = src._verzug;
      _experimental = src._experimental;
      _price_per_kg = src._price_per_kg;
      // Copied last, so the target ends with the source's dirty flag whatever base.copy_from or
      // the assignments above left.
      dirty = src.dirty;
    }

    /// <summary>
    /// Name-based access through the typed properties. get returns Dim values with units attached,
    /// and set goes through the setters, so cutting, dim2r and change notification all apply,
    /// unlike in odbc2obj.
    /// </summary>
    public override object this[ string field_name ] {
      get {
        // Names this class does not declare fall through to the base indexer.
        switch (field_name.lostr()) {
          case cn_key: return key;
          case cn_name: return name;
          case cn_rohr_key: return rohr_key;
          case cn_mat_key: return mat_key;
          case cn_adia_h_org: return adia_h_org;
          case cn_adia_t_org: return adia_t_org;
          case cn_wandst_org: return wandst_org;
          case cn_aufweitung: return aufweitung;
          case cn_verzug: return verzug;
          case cn_experimental: return experimental;
          case cn_price_per_kg: return price_per_kg;
          default: return base[ field_name ];
        }
      }
      set {
        switch (field_name.lostr()) {
          // A (string) cast throws for a non-string but lets null through, and the setter then
          // stores "".
          case cn_key: key = (string)value; break;
          case cn_name: name = (string)value; break;
          case cn_rohr_key: rohr_key = (string)value; break;
          case cn_mat_key: mat_key = (string)value; break;
          // A cast from object applies no user-defined conversion, so value must already be a Dim.
          // A raw double, such as one returned by obj2odbc, does not pass this cast.
          case cn_adia_h_org: adia_h_org = (Dim)value; break;
          case cn_adia_t_org: adia_t_org = (Dim)value; break;
          case cn_wandst_org: wandst_org = (Dim)value; break;
          case cn_aufweitung: aufweitung = (Dim)value; break;
          case cn_verzug: verzug = Convert.ToDouble( value ); break;
          case cn_experimental: experimental = Convert.ToBoolean( value ); break;
          case cn_price_per_kg: price_per_kg = (Dim)value; break;
          default: base[ field_name ] = value; break;
        }
      }
    }

    /// <summary>
    /// Loads one column value from a database read straight into the backing field. The setters are
    /// skipped, so there is no length cut, no notification and no unit step, because the DOUBLE
    /// column already holds the same number the field stores, e.g. mm for adia_h_org.
    /// </summary>
    public override void odbc2obj( string field_name, object o ) {
      switch (field_name.lostr()) {
        case cn_key: _key = get_string( o ); break;
        case cn_name: _name = get_string( o ); break;
        case cn_rohr_key: _rohr_key = get_string( o ); break;
        case cn_mat_key: _mat_key = get_string( o ); break;
        case cn_adia_h_org: _adia_h_org = Convert.ToDouble( o ); break;
        case cn_adia_t_org: _adia_t_org = Convert.ToDouble( o ); break;
        case cn_wandst_org: _wandst_org = Convert.ToDouble( o ); break;
        case cn_aufweitung: _aufweitung = Convert.ToDouble( o ); break;
        case cn_verzug: _verzug = Convert.ToDouble( o ); break;
        case cn_experimental: _experimental = Convert.ToBoolean( o ); break;
        case cn_price_per_kg: _price_per_kg = Convert.ToDouble( o ); break;
        default: base.odbc2obj( field_name, o ); break;
      }
    }

    /// <summary>
    /// Counterpart of odbc2obj: returns raw backing values, so lengths leave as mm doubles and the
    /// price as a number per kg rather than as Dim, matching the DOUBLE columns.
    /// </summary>
    public override object obj2odbc( string field_name ) {
      switch (field_name.lostr()) {
        case cn_key: return _key;
        case cn_name: return _name;
        case cn_rohr_key: return _rohr_key;
        case cn_mat_key: return _mat_key;
        case cn_adia_h_org: return _adia_h_org;
        case cn_adia_t_org: return _adia_t_org;
        case cn_wandst_org: return _wandst_org;
        case cn_aufweitung: return _aufweitung;
        case cn_verzug: return _verzug;
        case cn_experimental: return _experimental;
        case cn_price_per_kg: return _price_per_kg;
        default: return base.obj2odbc( field_name );
      }
    }

    /// <summary>
    /// Starts from the base dictionary and adds the raw backing values under the column names, so
    /// numbers appear in stored units, e.g. adia_h_org as 9.52 for a 9.52 mm tube.
    /// </summary>
    public override Dictionary<string, object> as_dict() {
      var d = base.as_dict();
      d.set_dict( cn_key, _key );
      d.set_dict( cn_name, _name );
      d.set_dict( cn_rohr_key, _rohr_key );
      d.set_dict( cn_mat_key, _mat_key );
      d.set_dict( cn_adia_h_org, _adia_h_org );
      d.set_dict( cn_adia_t_org, _adia_t_org );
      d.set_dict( cn_wandst_org, _wandst_org );
      d.set_dict( cn_aufweitung, _aufweitung );
      d.set_dict( cn_verzug, _verzug );
      d.set_dict( cn_experimental, _experimental );
      d.set_dict( cn_price_per_kg, _price_per_kg );
      return d;
    }

    /// <summary>
    /// Reads the keys that as_dict writes, by ref straight into the backing fields. Setters, cuts
    /// and OnPropertyChanged are skipped, so incoming numbers must already be in the stored units.
    /// </summary>
    public override void extract_dict( Dictionary<string, object> d ) {
      base.extract_dict( d );
      d.try_get_dict( cn_key, ref _key );
      d.try_get_dict( cn_name, ref _name );
      d.try_get_dict( cn_rohr_key, ref _rohr_key );
      d.try_get_dict( cn_mat_key, ref _mat_key );
      d.try_get_dict( cn_adia_h_org, ref _adia_h_org );
      d.try_get_dict( cn_adia_t_org, ref _adia_t_org );
      d.try_get_dict( cn_wandst_org, ref _wandst_org );
      d.try_get_dict( cn_aufweitung, ref _aufweitung );
      d.try_get_dict( cn_verzug, ref _verzug );
      d.try_get_dict( cn_experimental, ref _experimental );
      d.try_get_dict( cn_price_per_kg, ref _price_per_kg );
    }

    /// <summary> Außendurchmesser nach dem Aufweiten </summary>
    public Dim adia => adia_h_org + aufweitung;
    /// <summary> Wandstärke nach dem Aufweiten: das Material verteilt sich über den größeren Umfang </summary>
    public Dim wandst => wandst_org * (adia_h_org - wandst_org) / (adia - wandst_org);
    /// <summary>
    /// idia subtracts twice the expanded wall from the expanded diameter, and every read recomputes
    /// from the stored fields. Example: adia_h_org 9.52 mm, wandst_org 0.35 mm, aufweitung 0.4 mm
    /// give adia 9.92, wandst 0.35 · 9.17 / 9.57 ≈ 0.335 and idia ≈ 9.92 − 0.671 ≈ 9.249 mm. wandst
    /// keeps wandst · (adia − wandst_org) equal to wandst_org · (adia_h_org − wandst_org).
    /// rohr_material_querschnitt uses the values before expansion: π/4 · (9.52² − 8.82²) ≈ 10.08
    /// mm², equal to π · 0.35 · 9.17. With all fields 0, as in a fresh row, wandst divides by zero.
    /// </summary>
    public Dim idia => adia - 2 * wandst;
    /// <summary> der Durchmesser, der angezeigt wird: vor dem Aufweiten </summary>
    public Dim adia_display => adia_h_org;
    /// <summary> Querschnitt der Rohrwand, für Gewicht und Preis je Länge </summary>
    public Dim rohr_material_querschnitt => Math.PI / 4 * ((adia_h_org * adia_h_org) - (adia_h_org - 2 * wandst_org) * (adia_h_org - 2 * wandst_org));
  }

  /// <summary>
  /// Lamelle (table `lamelle`)
  /// </summary>
  [Table( Name = n_dbt )]
  public partial class to_lamelle : to_db_, ti_ini_dict {
    /// <summary>
    /// Fallback table name for to_lamelle, also read by its [Table] attribute.
    /// </summary>
    public const string n_dbt = "lamelle";
    public const string dbt_comment = "Lamelle";

    /// <summary>
    /// Twenty-two column names. The constants cn_SD_Nu_C, cn_SD_Nu_n, cn_C_xi and cn_SD_r have
    /// mixed-case identifiers but lowercase values, and only the values reach the switches, the
    /// field list and the CREATE text.
    /// </summary>
    public const string cn_key = "key",
      cn_name = "name",
      cn_rohr_key = "rohr_key",
      cn_raster_h = "raster_h",
      cn_raster_t = "raster_t",
      cn_fluchtend = "fluchtend",
      cn_glattrohr = "glattrohr",
      cn_fin_form = "fin_form",
      cn_fin_form_short = "fin_form_short",
      cn_suffix = "suffix",
      cn_experimental = "experimental",
      cn_strukturaufschlag = "strukturaufschlag",
      cn_stanz_area = "stanz_area",
      cn_min_rah_addon = "min_rah_addon",
      cn_rah_o = "rah_o",
      cn_rah_u = "rah_u",
      cn_rah_l = "rah_l",
      cn_rah_r = "rah_r",
      cn_SD_Nu_C = "sd_nu_c",
      cn_SD_Nu_n = "sd_nu_n",
      cn_C_xi = "c_xi",
      cn_SD_r = "sd_r";

    /// <summary>
    /// Shared metadata for every to_lamelle whose dynamic_prop is null.
    /// </summary>
    public static readonly to_db_prop static_prop = create_prop();

    /// <summary>
    /// Follows the same build order as to_kernrohr.create_prop for the lamelle columns. Caller
    /// values for type, factory, table name, comment and CREATE text win, while the field list, the
    /// field sets and modify_calc are replaced.
    /// </summary>
    public static to_db_prop create_prop( to_db_prop res = null ) {
      if (res == null)
        res = new to_db_prop();
      if (res.dbt_type == null)
        res.dbt_type = typeof( to_lamelle );
      // Without braces the else pairs with the inner if, so a factory set by the caller stays in
      // place. Otherwise rows from a non-static res get res as their dynamic_prop.
      if (res.create_dbt_object == null)
        if (res == static_prop)
          res.create_dbt_object = ts_tools.create_object<to_lamelle>;
        else
          res.create_dbt_object = () => { var x = ts_tools.create_object<to_lamelle>(); x.dynamic_prop = res; return x; };
      if (string.IsNullOrWhiteSpace( res.n_dbt ))
        res.n_dbt = n_dbt;
      if (string.IsNullOrWhiteSpace( res.dbt_comment ))
        res.dbt_comment = dbt_comment;
      // The column order follows a_field. stanz_area is the only area column. The four coefficient
      // columns carry no unit in their comments, unlike the mm columns.
      if (string.IsNullOrWhiteSpace( res.n_dbt_create ))
        res.n_dbt_create = "CREATE TABLE IF NOT EXISTS `" + res.n_dbt + "` (`id` INT UNSIGNED NOT NULL AUTO_INCREMENT COMMENT 'Unique id', `revision` INT UNSIGNED NOT NULL DEFAULT '0' COMMENT 'Revision counter', `key` VARCHAR(15) NOT NULL DEFAULT '' COMMENT 'Schlüssel', `name` VARCHAR(40) NOT NULL DEFAULT '' COMMENT 'Name', `rohr_key` VARCHAR(15) NOT NULL DEFAULT '' COMMENT 'Rohrraster-Schlüssel', `raster_h` DOUBLE NOT NULL DEFAULT '0' COMMENT 'Rohrteilung in der Höhe [mm]', `raster_t` DOUBLE NOT NULL DEFAULT '0' COMMENT 'Rohrteilung in der Tiefe [mm]', `fluchtend` BIT(1) NOT NULL DEFAULT b'0' COMMENT 'fluchtende Rohre', `glattrohr` BIT(1) NOT NULL DEFAULT b'0' COMMENT 'Glattrohr', `fin_form` VARCHAR(40) NOT NULL DEFAULT '' COMMENT 'Lamellenform', `fin_form_short` VARCHAR(10) NOT NULL DEFAULT '' COMMENT 'Lamellenform (kurz)', `suffix` VARCHAR(10) NOT NULL DEFAULT '' COMMENT 'Typ-Suffix', `experimental` BIT(1) NOT NULL DEFAULT b'0' COMMENT 'experimentell', `strukturaufschlag` DOUBLE NOT NULL DEFAULT '0' COMMENT 'Strukturaufschlag (Noppenhöhe) [mm]', `stanz_area` DOUBLE NOT NULL DEFAULT '0' COMMENT 'Stanzfläche je Rohr [mm2]', `min_rah_addon` DOUBLE NOT NULL DEFAULT '0' COMMENT 'Mindestzugabe am Rahmen [mm]', `rah_o` DOUBLE NOT NULL DEFAULT '0' COMMENT 'Rahmen oben [mm]', `rah_u` DOUBLE NOT NULL DEFAULT '0' COMMENT 'Rahmen unten [mm]', `rah_l` DOUBLE NOT NULL DEFAULT '0' COMMENT 'Rahmen links [mm]', `rah_r` DOUBLE NOT NULL DEFAULT '0' COMMENT 'Rahmen rechts [mm]', `sd_nu_c` DOUBLE NOT NULL DEFAULT '0' COMMENT 'Nusselt-Konstante C', `sd_nu_n` DOUBLE NOT NULL DEFAULT '0' COMMENT 'Nusselt-Exponent n', `c_xi` DOUBLE NOT NULL DEFAULT '0' COMMENT 'Druckverlust-Beiwert', `sd_r` DOUBLE NOT NULL DEFAULT '0' COMMENT 'Druckverlust-Exponent', UNIQUE INDEX `id` (`id`)) COMMENT=" + res.dbt_comment.quote_sql_string() + ";";
      res.l_dbt_prop = new Dictionary<string, object>() { { "comment", dbt_comment }, { "sort", cn_name }, { "title", dbt_comment } };
      // 22 entries in the order of the cn_ constants, without id and revision.
      res.a_field = new[] { cn_key, cn_name, cn_rohr_key, cn_raster_h, cn_raster_t, cn_fluchtend, cn_glattrohr, cn_fin_form, cn_fin_form_short, cn_suffix, cn_experimental, cn_strukturaufschlag, cn_stanz_area, cn_min_rah_addon, cn_rah_o, cn_rah_u, cn_rah_l, cn_rah_r, cn_SD_Nu_C, cn_SD_Nu_n, cn_C_xi, cn_SD_r };
      // Add throws on a repeated key, so a reused res must arrive with l_field_prop null or
      // without these names.
      if (res.l_field_prop == null)
        res.l_field_prop = new Dictionary<string, Dictionary<string, object>>();
      res.l_field_prop.Add( cn_id, new Dictionary<string, object>() { { "type_name", "int" } } );
      res.l_field_prop.Add( cn_revision, new Dictionary<string, object>() { { "comment", "revision counter" }, { "type_name", "int" } } );
      res.l_field_prop.Add( cn_key, new Dictionary<string, object>() { { "max_len", 15 }, { "comment", "Schlüssel" }, { "head", "Schlüssel" }, { "type_name", "string" } } );
      res.l_field_prop.Add( cn_name, new Dictionary<string, object>() { { "max_len", 40 }, { "comment", "Name" }, { "head", "Name" }, { "type_name", "string" } } );
      res.l_field_prop.Add( cn_rohr_key, new Dictionary<string, object>() { { "max_len", 15 }, { "comment", "Rohrraster-Schlüssel" }, { "head", "Rohrraster-Schlüssel" }, { "type_name", "string" } } );
      res.l_field_prop.Add( cn_raster_h, new Dictionary<string, object>() { { "comment", "Rohrteilung in der Höhe" }, { "head", "Rohrteilung in der Höhe" }, { "dim", "mm" }, { "type_name", "Dim" } } );
      res.l_field_prop.Add( cn_raster_t, new Dictionary<string, object>() { { "comment", "Rohrteilung in der Tiefe" }, { "head", "Rohrteilung in der Tiefe" }, { "dim", "mm" }, { "type_name", "Dim" } } );
      // Bool fields carry neither max_len nor dim, only comment, head and type_name.
      res.l_field_prop.Add( cn_fluchtend, new Dictionary<string, object>() { { "comment", "fluchtende Rohre" }, { "head", "fluchtende Rohre" }, { "type_name", "bool" } } );
      res.l_field_prop.Add( cn_glattrohr, new Dictionary<string, object>() { { "comment", "Glattrohr" }, { "head", "Glattrohr" }, { "type_name", "bool" } } );
      res.l_field_prop.Add( cn_fin_form, new Dictionary<string, object>() { { "max_len", 40 }, { "comment", "Lamellenform" }, { "head", "Lamellenform" }, { "type_name", "string" } } );
      res.l_field_prop.Add( cn_fin_form_short, new Dictionary<string, object>() { { "max_len", 10 }, { "comment", "Lamellenform (kurz)" }, { "head", "Lamellenform (kurz)" }, { "type_name", "string" } } );
      res.l_field_prop.Add( cn_suffix, new Dictionary<string, object>() { { "max_len", 10 }, { "comment", "Typ-Suffix" }, { "head", "Typ-Suffix" }, { "type_name", "string" } } );
      res.l_field_prop.Add( cn_experimental, new Dictionary<string, object>() { { "comment", "experimentell" }, { "head", "experimentell" }, { "type_name", "bool" } } );
      res.l_field_prop.Add( cn_strukturaufschlag, new Dictionary<string, object>() { { "comment", "Strukturaufschlag (Noppenhöhe)" }, { "head", "Strukturaufschlag (Noppenhöhe)" }, { "dim", "mm" }, { "type_name", "Dim" } } );
      // "mm2" matches the Dim.mm2 factor on stanz_area, an area per tube according to the comment.
      res.l_field_prop.Add( cn_stanz_area, new Dictionary<string, object>() { { "comment", "Stanzfläche je Rohr" }, { "head", "Stanzfläche je Rohr" }, { "dim", "mm2" }, { "type_name", "Dim" } } );
      res.l_field_prop.Add( cn_min_rah_addon, new Dictionary<string, object>() { { "comment", "Mindestzugabe am Rahmen" }, { "head", "Mindestzugabe am Rahmen" }, { "dim", "mm" }, { "type_name", "Dim" } } );
      res.l_field_prop.Add( cn_rah_o, new Dictionary<string, object>() { { "comment", "Rahmen oben" }, { "head", "Rahmen oben" }, { "dim", "mm" }, { "type_name", "Dim" } } );
      res.l_field_prop.Add( cn_rah_u, new Dictionary<string, object>() { { "comment", "Rahmen unten" }, { "head", "Rahmen unten" }, { "dim", "mm" }, { "type_name", "Dim" } } );
      res.l_field_prop.Add( cn_rah_l, new Dictionary<string, object>() { { "comment", "Rahmen links" }, { "head", "Rahmen links" }, { "dim", "mm" }, { "type_name", "Dim" } } );
      res.l_field_prop.Add( cn_rah_r, new Dictionary<string, object>() { { "comment", "Rahmen rechts" }, { "head", "Rahmen rechts" }, { "dim", "mm" }, { "type_name", "Dim" } } );
      // The four coefficient fields are typed "double" with no dim entry, so they pass unchanged
      // through the property and the column.
      res.l_field_prop.Add( cn_SD_Nu_C, new Dictionary<string, object>() { { "comment", "Nusselt-Konstante C" }, { "head", "Nusselt-Konstante C" }, { "type_name", "double" } } );
      res.l_field_prop.Add( cn_SD_Nu_n, new Dictionary<string, object>() { { "comment", "Nusselt-Exponent n" }, { "head", "Nusselt-Exponent n" }, { "type_name", "double" } } );
      res.l_field_prop.Add( cn_C_xi, new Dictionary<string, object>() { { "comment", "Druckverlust-Beiwert" }, { "head", "Druckverlust-Beiwert" }, { "type_name", "double" } } );
      res.l_field_prop.Add( cn_SD_r, new Dictionary<string, object>() { { "comment", "Druckverlust-Exponent" }, { "head", "Druckverlust-Exponent" }, { "type_name", "double" } } );
      // l_lazy and l_fragment start empty, as for the other tables in this group.
      res.l_lazy = new HashSet<string>();
      res.l_fragment = new HashSet<string>();
      res.modify_calc = modify_calc;
      res.finish_create_prop();
      return res;
    }

    /// <summary>
    /// dynamic_prop when a caller-built factory set it, else static_prop.
    /// </summary>
    public override to_db_prop prop() => dynamic_prop ?? static_prop;

    #region fields

    /// <summary>
    /// Same key width, 15, as to_kernrohr.key. Its setter cuts with cut_utf8_bytes(15) before
    /// comparing.
    /// </summary>
    protected string _key = "";
    /// <summary> Schlüssel </summary>
    [Column( Storage = nameof( _key ), DbType = "VARCHAR(15) NOT NULL DEFAULT ''" )]
    public string key { get => _key; set { var v = (value ?? "").cut_utf8_bytes( 15 ); if (v == _key) return; _key = v; OnPropertyChanged( cn_key ); } }

    protected string _name = "";
    /// <summary> Name </summary>
    [Column( Storage = nameof( _name ), DbType = "VARCHAR(40) NOT NULL DEFAULT ''" )]
    public string name { get => _name; set { var v = (value ?? "").cut_utf8_bytes( 40 ); if (v == _name) return; _name = v; OnPropertyChanged( cn_name ); } }

    /// <summary>
    /// Same width, 15, as to_kernrohr.rohr_key. Both are plain strings, and nothing in this class
    /// compares them.
    /// </summary>
    protected string _rohr_key = "";
    /// <summary> Rohrraster-Schlüssel </summary>
    [Column( Storage = nameof( _rohr_key ), DbType = "VARCHAR(15) NOT NULL DEFAULT ''" )]
    public string rohr_key { get => _rohr_key; set { var v = (value ?? "").cut_utf8_bytes( 15 ); if (v == _rohr_key) return; _rohr_key = v; OnPropertyChanged( cn_rohr_key ); } }

    /// <summary>
    /// Tube pitch in height, stored as millimetres. Setting 25 * Dim.mm stores 25, and reading it
    /// gives 25 * Dim.mm back.
    /// </summary>
    protected double _raster_h = 0.0;
    /// <summary> Rohrteilung in der Höhe </summary>
    [Column( Storage = nameof( _raster_h ), DbType = "DOUBLE NOT NULL DEFAULT '0'" )]
    public Dim raster_h { get => _raster_h * Dim.mm; set { var v = (value / (Dim.mm)).dim2r(); if (v == _raster_h) return; _raster_h = v; OnPropertyChanged( cn_raster_h ); } }

    /// <summary>
    /// Pitch in depth, stored in mm exactly like raster_h.
    /// </summary>
    protected double _raster_t = 0.0;
    /// <summary> Rohrteilung in der Tiefe </summary>
    [Column( Storage = nameof( _raster_t ), DbType = "DOUBLE NOT NULL DEFAULT '0'" )]
    public Dim raster_t { get => _raster_t * Dim.mm; set { var v = (value / (Dim.mm)).dim2r(); if (v == _raster_t) return; _raster_t = v; OnPropertyChanged( cn_raster_t ); } }

    /// <summary>
    /// fluchtend and glattrohr are independent flags. No code here ties either one to raster_h or
    /// raster_t.
    /// </summary>
    protected bool _fluchtend = false;
    /// <summary> fluchtende Rohre </summary>
    [Column( Storage = nameof( _fluchtend ), DbType = "BIT(1) NOT NULL DEFAULT b'0'" )]
    public bool fluchtend { get => _fluchtend; set { if (value == _fluchtend) return; _fluchtend = value; OnPropertyChanged( cn_fluchtend ); } }

    protected bool _glattrohr = false;
    /// <summary> Glattrohr </summary>
    [Column( Storage = nameof( _glattrohr ), DbType = "BIT(1) NOT NULL DEFAULT b'0'" )]
    public bool glattrohr { get => _glattrohr; set { if (value == _glattrohr) return; _glattrohr = value; OnPropertyChanged( cn_glattrohr ); } }

    /// <summary>
    /// fin_form has 40 bytes like name, while fin_form_short below has only 10. Each setter passes
    /// its own width to cut_utf8_bytes.
    /// </summary>
    protected string _fin_form = "";
    /// <summary> Lamellenform </summary>
    [Column( Storage = nameof( _fin_form ), DbType = "VARCHAR(40) NOT NULL DEFAULT ''" )]
    public string fin_form { get => _fin_form; set { var v = (value ?? "").cut_utf8_bytes( 40 ); if (v == _fin_form) return; _fin_form = v; OnPropertyChanged( cn_fin_form ); } }

    protected string _fin_form_short = "";
    /// <summary> Lamellenform (kurz) </summary>
    [Column( Storage = nameof( _fin_form_short ), DbType = "VARCHAR(10) NOT NULL DEFAULT ''" )]
    public string fin_form_short { get => _fin_form_short; set { var v = (value ?? "").cut_utf8_bytes( 10 ); if (v == _fin_form_short) return; _fin_form_short = v; OnPropertyChanged( cn_fin_form_short ); } }

    /// <summary>
    /// suffix has the same width, 10, as to_coating.typ_suffix.
    /// </summary>
    protected string _suffix = "";
    /// <summary> Typ-Suffix </summary>
    [Column( Storage = nameof( _suffix ), DbType = "VARCHAR(10) NOT NULL DEFAULT ''" )]
    public string suffix { get => _suffix; set { var v = (value ?? "").cut_utf8_bytes( 10 ); if (v == _suffix) return; _suffix = v; OnPropertyChanged( cn_suffix ); } }

    /// <summary>
    /// Same experimental flag as in to_kernrohr: BIT(1) in the table and a bool here.
    /// </summary>
    protected bool _experimental = false;
    /// <summary> experimentell </summary>
    [Column( Storage = nameof( _experimental ), DbType = "BIT(1) NOT NULL DEFAULT b'0'" )]
    public bool experimental { get => _experimental; set { if (value == _experimental) return; _experimental = value; OnPropertyChanged( cn_experimental ); } }

    /// <summary>
    /// Structure add-on stored in mm, the same way as the pitches.
    /// </summary>
    protected double _strukturaufschlag = 0.0;
    /// <summary> Strukturaufschlag (Noppenhöhe) </summary>
    [Column( Storage = nameof( _strukturaufschlag ), DbType = "DOUBLE NOT NULL DEFAULT '0'" )]
    public Dim strukturaufschlag { get => _strukturaufschlag * Dim.mm; set { var v = (value / (Dim.mm)).dim2r(); if (v == _strukturaufschlag) return; _strukturaufschlag = v; OnPropertyChanged( cn_strukturaufschlag ); } }

    /// <summary>
    /// The only field of this class stored per Dim.mm2. The setter divides by Dim.mm2, so 12 *
    /// Dim.mm2 is kept as 12, and an area given in other Dim units is still stored as its mm2
    /// number.
    /// </summary>
    protected double _stanz_area = 0.0;
    /// <summary> Stanzfläche je Rohr </summary>
    [Column( Storage = nameof( _stanz_area ), DbType = "DOUBLE NOT NULL DEFAULT '0'" )]
    public Dim stanz_area { get => _stanz_area * Dim.mm2; set { var v = (value / (Dim.mm2)).dim2r(); if (v == _stanz_area) return; _stanz_area = v; OnPropertyChanged( cn_stanz_area ); } }

    /// <summary>
    /// min_rah_addon and the four rah_ frame widths after it all use mm storage.
    /// </summary>
    protected double _min_rah_addon = 0.0;
    /// <summary> Mindestzugabe am Rahmen </summary>
    [Column( Storage = nameof( _min_rah_addon ), DbType = "DOUBLE NOT NULL DEFAULT '0'" )]
    public Dim min_rah_addon { get => _min_rah_addon * Dim.mm; set { var v = (value / (Dim.mm)).dim2r(); if (v == _min_rah_addon) return; _min_rah_addon = v; OnPropertyChanged( cn_min_rah_addon ); } }

    protected double _rah_o = 0.0;
    /// <summary> Rahmen oben </summary>
    [Column( Storage = nameof( _rah_o ), DbType = "DOUBLE NOT NULL DEFAULT '0'" )]
    public Dim rah_o { get => _rah_o * Dim.mm; set { var v = (value / (Dim.mm)).dim2r(); if (v == _rah_o) return; _rah_o = v; OnPropertyChanged( cn_rah_o ); } }

    protected double _rah_u = 0.0;
    /// <summary> Rahmen unten </summary>
    [Column( Storage = nameof( _rah_u ), DbType = "DOUBLE NOT NULL DEFAULT '0'" )]
    public Dim rah_u { get => _rah_u * Dim.mm; set { var v = (value / (Dim.mm)).dim2r(); if (v == _rah_u) return; _rah_u = v; OnPropertyChanged( cn_rah_u ); } }

    protected double _rah_l = 0.0;
    /// <summary> Rahmen links </summary>
    [Column( Storage = nameof( _rah_l ), DbType = "DOUBLE NOT NULL DEFAULT '0'" )]
    public Dim rah_l { get => _rah_l * Dim.mm; set { var v = (value / (Dim.mm)).dim2r(); if (v == _rah_l) return; _rah_l = v; OnPropertyChanged( cn_rah_l ); } }

    protected double _rah_r = 0.0;
    /// <summary> Rahmen rechts </summary>
    [Column( Storage = nameof( _rah_r ), DbType = "DOUBLE NOT NULL DEFAULT '0'" )]
    public Dim rah_r { get => _rah_r * Dim.mm; set { var v = (value / (Dim.mm)).dim2r(); if (v == _rah_r) return; _rah_r = v; OnPropertyChanged( cn_rah_r ); } }

    /// <summary>
    /// SD_Nu_C and SD_Nu_n are raw doubles. The getter returns the field unchanged, and the setter
    /// compares and assigns without any unit factor.
    /// </summary>
    protected double _SD_Nu_C = 0.0;
    /// <summary> Nusselt-Konstante C </summary>
    [Column( Storage = nameof( _SD_Nu_C ), DbType = "DOUBLE NOT NULL DEFAULT '0'" )]
    public double SD_Nu_C { get => _SD_Nu_C; set { if (value == _SD_Nu_C) return; _SD_Nu_C = value; OnPropertyChanged( cn_SD_Nu_C ); } }

    protected double _SD_Nu_n = 0.0;
    /// <summary> Nusselt-Exponent n </summary>
    [Column( Storage = nameof( _SD_Nu_n ), DbType = "DOUBLE NOT NULL DEFAULT '0'" )]
    public double SD_Nu_n { get => _SD_Nu_n; set { if (value == _SD_Nu_n) return; _SD_Nu_n = value; OnPropertyChanged( cn_SD_Nu_n ); } }

    protected double _C_xi = 0.0;
    /// <summary> Druckverlust-Beiwert </summary>
    [Column( Storage = nameof( _C_xi ), DbType = "DOUBLE NOT NULL DEFAULT '0'" )]
    public double C_xi { get => _C_xi; set { if (value == _C_xi) return; _C_xi = value; OnPropertyChanged( cn_C_xi ); } }

    protected double _SD_r = 0.0;
    /// <summary> Druckverlust-Exponent </summary>
    [Column( Storage = nameof( _SD_r ), DbType = "DOUBLE NOT NULL DEFAULT '0'" )]
    public double SD_r { get => _SD_r; set { if (value == _SD_r) return; _SD_r = value; OnPropertyChanged( cn_SD_r ); } }
    #endregion

    /// <summary>
    /// Copies all 22 backing fields directly, without setters. Adding a column means adding it here
    /// as well as in the indexer, odbc2obj, obj2odbc, as_dict, extract_dict, a_field, l_field_prop
    /// and the CREATE text.
    /// </summary>
    public override void copy_from( object src0 ) {
      var src = (to_lamelle)src0;
      base.copy_from( src );
      _key = src._key;
      _name = src._name;
      _rohr_key = src._rohr_key;
      _raster_h = src._raster_h;
      _raster_t = src._raster_t;
      _fluchtend = src._fluchtend;
      _glattrohr = src._glattrohr;
      _fin_form = src._fin_form;
      _fin_form_short = src._fin_form_short;
      _suffix = src._suffix;
      _experimental = src._experimental;
      _strukturaufschlag = src._strukturaufschlag;
      _stanz_area = src._stanz_area;
      _min_rah_addon = src._min_rah_addon;
      _rah_o = src._rah_o;
      _rah_u = src._rah_u;
      _rah_l = src._rah_l;
      _rah_r = src._rah_r;
      _SD_Nu_C = src._SD_Nu_C;
      _SD_Nu_n = src._SD_Nu_n;
      _C_xi = src._C_xi;
      _SD_r = src._SD_r;
      dirty = src.dirty;
    }

    /// <summary>
    /// get returns Dim for the pitches, frame widths, structure add-on and stanz_area, bool for the
    /// three flags and plain double for the four coefficients.
    /// </summary>
    public override object this[ string field_name ] {
      get {
        switch (field_name.lostr()) {
          case cn_key: return key;
          case cn_name: return name;
          case cn_rohr_key: return rohr_key;
          case cn_raster_h: return raster_h;
          case cn_raster_t: return raster_t;
          case cn_fluchtend: return fluchtend;
          case cn_glattrohr: return glattrohr;
          case cn_fin_form: return fin_form;
          case cn_fin_form_short: return fin_form_short;
          case cn_suffix: return suffix;
          case cn_experimental: return experimental;
          case cn_strukturaufschlag: return strukturaufschlag;
          case cn_stanz_area: return stanz_area;
          case cn_min_rah_addon: return min_rah_addon;
          case cn_rah_o: return rah_o;
          case cn_rah_u: return rah_u;
          case cn_rah_l: return rah_l;
          case cn_rah_r: return rah_r;
          case cn_SD_Nu_C: return SD_Nu_C;
          case cn_SD_Nu_n: return SD_Nu_n;
          case cn_C_xi: return C_xi;
          case cn_SD_r: return SD_r;
          default: return base[ field_name ];
        }
      }
      // Dim fields take a cast from object, so they need a boxed Dim. Bool and coefficient fields
      // take Convert calls, which accept wider input.
      set {
        switch (field_name.lostr()) {
          case cn_key: key = (string)value; break;
          case cn_name: name = (string)value; break;
          case cn_rohr_key: rohr_key = (string)value; break;
          case cn_raster_h: raster_h = (Dim)value; break;
          case cn_raster_t: raster_t = (Dim)value; break;
          case cn_fluchtend: fluchtend = Convert.ToBoolean( value ); break;
          case cn_glattrohr: glattrohr = Convert.ToBoolean( value ); break;
          case cn_fin_form: fin_form = (string)value; break;
          case cn_fin_form_short: fin_form_short = (string)value; break;
          case cn_suffix: suffix = (string)value; break;
          case cn_experimental: experimental = Convert.ToBoolean( value ); break;
          case cn_strukturaufschlag: strukturaufschlag = (Dim)value; break;
          case cn_stanz_area: stanz_area = (Dim)value; break;
          case cn_min_rah_addon: min_rah_addon = (Dim)value; break;
          case cn_rah_o: rah_o = (Dim)value; break;
          case cn_rah_u: rah_u = (Dim)value; break;
          case cn_rah_l: rah_l = (Dim)value; break;
          case cn_rah_r: rah_r = (Dim)value; break;
          case cn_SD_Nu_C: SD_Nu_C = Convert.ToDouble( value ); break;
          case cn_SD_Nu_n: SD_Nu_n = Convert.ToDouble( value ); break;
          case cn_C_xi: C_xi = Convert.ToDouble( value ); break;
          case cn_SD_r: SD_r = Convert.ToDouble( value ); break;
          default: base[ field_name ] = value; break;
        }
      }
    }

    /// <summary>
    /// Writes raw column values into the 22 backing fields without notification. The Dim-typed
    /// columns arrive already in mm or mm2.
    /// </summary>
    public override void odbc2obj( string field_name, object o ) {
      switch (field_name.lostr()) {
        case cn_key: _key = get_string( o ); break;
        case cn_name: _name = get_string( o ); break;
        case cn_rohr_key: _rohr_key = get_string( o ); break;
        case cn_raster_h: _raster_h = Convert.ToDouble( o ); break;
        case cn_raster_t: _raster_t = Convert.ToDouble( o ); break;
        case cn_fluchtend: _fluchtend = Convert.ToBoolean( o ); break;
        case cn_glattrohr: _glattrohr = Convert.ToBoolean( o ); break;
        case cn_fin_form: _fin_form = get_string( o ); break;
        case cn_fin_form_short: _fin_form_short = get_string( o ); break;
        case cn_suffix: _suffix = get_string( o ); break;
        case cn_experimental: _experimental = Convert.ToBoolean( o ); break;
        case cn_strukturaufschlag: _strukturaufschlag = Convert.ToDouble( o ); break;
        case cn_stanz_area: _stanz_area = Convert.ToDouble( o ); break;
        case cn_min_rah_addon: _min_rah_addon = Convert.ToDouble( o ); break;
        case cn_rah_o: _rah_o = Convert.ToDouble( o ); break;
        case cn_rah_u: _rah_u = Convert.ToDouble( o ); break;
        case cn_rah_l: _rah_l = Convert.ToDouble( o ); break;
        case cn_rah_r: _rah_r = Convert.ToDouble( o ); break;
        case cn_SD_Nu_C: _SD_Nu_C = Convert.ToDouble( o ); break;
        case cn_SD_Nu_n: _SD_Nu_n = Convert.ToDouble( o ); break;
        case cn_C_xi: _C_xi = Convert.ToDouble( o ); break;
        case cn_SD_r: _SD_r = Convert.ToDouble( o ); break;
        default: base.odbc2obj( field_name, o ); break;
      }
    }

    /// <summary>
    /// Returns the stored numbers unchanged for the database, e.g. raster_h as 25 for a 25 mm pitch
    /// rather than as a Dim.
    /// </summary>
    public override object obj2odbc( string field_name ) {
      switch (field_name.lostr()) {
        case cn_key: return _key;
        case cn_name: return _name;
        case cn_rohr_key: return _rohr_key;
        case cn_raster_h: return _raster_h;
        case cn_raster_t: return _raster_t;
        case cn_fluchtend: return _fluchtend;
        case cn_glattrohr: return _glattrohr;
        case cn_fin_form: return _fin_form;
        case cn_fin_form_short: return _fin_form_short;
        case cn_suffix: return _suffix;
        case cn_experimental: return _experimental;
        case cn_strukturaufschlag: return _strukturaufschlag;
        case cn_stanz_area: return _stanz_area;
        case cn_min_rah_addon: return _min_rah_addon;
        case cn_rah_o: return _rah_o;
        case cn_rah_u: return _rah_u;
        case cn_rah_l: return _rah_l;
        case cn_rah_r: return _rah_r;
        case cn_SD_Nu_C: return _SD_Nu_C;
        case cn_SD_Nu_n: return _SD_Nu_n;
        case cn_C_xi: return _C_xi;
        case cn_SD_r: return _SD_r;
        default: return base.obj2odbc( field_name );
      }
    }

    /// <summary>
    /// Adds the lamelle fields on top of the base dictionary, with numbers in stored units.
    /// </summary>
    public override Dictionary<string, object> as_dict() {
      var d = base.as_dict();
      d.set_dict( cn_key, _key );
      d.set_dict( cn_name, _name );
      d.set_dict( cn_rohr_key, _rohr_key );
      d.set_dict( cn_raster_h, _raster_h );
      d.set_dict( cn_raster_t, _raster_t );
      d.set_dict( cn_fluchtend, _fluchtend );
      d.set_dict( cn_glattrohr, _glattrohr );
      d.set_dict( cn_fin_form, _fin_form );
      d.set_dict( cn_fin_form_short, _fin_form_short );
      d.set_dict( cn_suffix, _suffix );
      d.set_dict( cn_experimental, _experimental );
      d.set_dict( cn_strukturaufschlag, _strukturaufschlag );
      d.set_dict( cn_stanz_area, _stanz_area );
      d.set_dict( cn_min_rah_addon, _min_rah_addon );
      d.set_dict( cn_rah_o, _rah_o );
      d.set_dict( cn_rah_u, _rah_u );
      d.set_dict( cn_rah_l, _rah_l );
      d.set_dict( cn_rah_r, _rah_r );
      d.set_dict( cn_SD_Nu_C, _SD_Nu_C );
      d.set_dict( cn_SD_Nu_n, _SD_Nu_n );
      d.set_dict( cn_C_xi, _C_xi );
      d.set_dict( cn_SD_r, _SD_r );
      return d;
    }

    /// <summary>
    /// Fills the backing fields by ref from the keys that as_dict writes, skipping the setters.
    /// </summary>
    public override void extract_dict( Dictionary<string, object> d ) {
      base.extract_dict( d );
      d.try_get_dict( cn_key, ref _key );
      d.try_get_dict( cn_name, ref _name );
      d.try_get_dict( cn_rohr_key, ref _rohr_key );
      d.try_get_dict( cn_raster_h, ref _raster_h );
      d.try_get_dict( cn_raster_t, ref _raster_t );
      d.try_get_dict( cn_fluchtend, ref _fluchtend );
      d.try_get_dict( cn_glattrohr, ref _glattrohr );
      d.try_get_dict( cn_fin_form, ref _fin_form );
      d.try_get_dict( cn_fin_form_short, ref _fin_form_short );
      d.try_get_dict( cn_suffix, ref _suffix );
      d.try_get_dict( cn_experimental, ref _experimental );
      d.try_get_dict( cn_strukturaufschlag, ref _strukturaufschlag );
      d.try_get_dict( cn_stanz_area, ref _stanz_area );
      d.try_get_dict( cn_min_rah_addon, ref _min_rah_addon );
      d.try_get_dict( cn_rah_o, ref _rah_o );
      d.try_get_dict( cn_rah_u, ref _rah_u );
      d.try_get_dict( cn_rah_l, ref _rah_l );
      d.try_get_dict( cn_rah_r, ref _rah_r );
      d.try_get_dict( cn_SD_Nu_C, ref _SD_Nu_C );
      d.try_get_dict( cn_SD_Nu_n, ref _SD_Nu_n );
      d.try_get_dict( cn_C_xi, ref _C_xi );
      d.try_get_dict( cn_SD_r, ref _SD_r );
    }

    /// <summary> die Lamelle, die neue Geometrien bekommen (Programm-Ini "lamelle_default") </summary>
    public static to_lamelle lamelle_default = null;

    /// <summary>
    /// MemberwiseClone copies every instance field one to one, without running setters or a
    /// constructor. Value fields are duplicated, while reference fields, including any held by the
    /// base class, are shared with the original. The static lamelle_default is not part of the
    /// copy.
    /// </summary>
    public to_lamelle clone() => (to_lamelle)MemberwiseClone();
  }

  /// <summary>
  /// Beschichtung (table `coating`)
  /// </summary>
  [Table( Name = n_dbt )]
  public partial class to_coating : to_db_, ti_ini_dict {
    /// <summary>
    /// Fallback table name for to_coating.
    /// </summary>
    public const string n_dbt = "coating";
    public const string dbt_comment = "Beschichtung";

    /// <summary>
    /// Five columns. key is 10 wide here, not 15 as in to_kernrohr and to_lamelle.
    /// </summary>
    public const string cn_key = "key",
      cn_name = "name",
      cn_typ_suffix = "typ_suffix",
      cn_dicke = "dicke",
      cn_wleitf = "wleitf";

    /// <summary>
    /// Shared metadata for coating rows without a dynamic_prop.
    /// </summary>
    public static readonly to_db_prop static_prop = create_prop();

    /// <summary>
    /// Same steps as the other create_prop methods, with the five coating columns.
    /// </summary>
    public static to_db_prop create_prop( to_db_prop res = null ) {
      if (res == null)
        res = new to_db_prop();
      if (res.dbt_type == null)
        res.dbt_type = typeof( to_coating );
      if (res.create_dbt_object == null)
        if (res == static_prop)
          res.create_dbt_object = ts_tools.create_object<to_coating>;
        else
          res.create_dbt_object = () => { var x = ts_tools.create_object<to_coating>(); x.dynamic_prop = res; return x; };
      if (string.IsNullOrWhiteSpace( res.n_dbt ))
        res.n_dbt = n_dbt;
      if (string.IsNullOrWhiteSpace( res.dbt_comment ))
        res.dbt_comment = dbt_comment;
      // dicke and wleitf are the only DOUBLE columns. Their mm and W/mK units appear only as
      // comment text in the table.
      if (string.IsNullOrWhiteSpace( res.n_dbt_create ))
        res.n_dbt_create = "CREATE TABLE IF NOT EXISTS `" + res.n_dbt + "` (`id` INT UNSIGNED NOT NULL AUTO_INCREMENT COMMENT 'Unique id', `revision` INT UNSIGNED NOT NULL DEFAULT '0' COMMENT 'Revision counter', `key` VARCHAR(10) NOT NULL DEFAULT '' COMMENT 'Schlüssel', `name` VARCHAR(40) NOT NULL DEFAULT '' COMMENT 'Name', `typ_suffix` VARCHAR(10) NOT NULL DEFAULT '' COMMENT 'Typ-Suffix', `dicke` DOUBLE NOT NULL DEFAULT '0' COMMENT 'Schichtdicke [mm]', `wleitf` DOUBLE NOT NULL DEFAULT '0' COMMENT 'Wärmeleitfähigkeit [W/mK]', UNIQUE INDEX `id` (`id`)) COMMENT=" + res.dbt_comment.quote_sql_string() + ";";
      res.l_dbt_prop = new Dictionary<string, object>() { { "comment", dbt_comment }, { "sort", cn_name }, { "title", dbt_comment } };
      res.a_field = new[] { cn_key, cn_name, cn_typ_suffix, cn_dicke, cn_wleitf };
      if (res.l_field_prop == null)
        res.l_field_prop = new Dictionary<string, Dictionary<string, object>>();
      res.l_field_prop.Add( cn_id, new Dictionary<string, object>() { { "type_name", "int" } } );
      res.l_field_prop.Add( cn_revision, new Dictionary<string, object>() { { "comment", "revision counter" }, { "type_name", "int" } } );
      res.l_field_prop.Add( cn_key, new Dictionary<string, object>() { { "max_len", 10 }, { "comment", "Schlüssel" }, { "head", "Schlüssel" }, { "type_name", "string" } } );
      res.l_field_prop.Add( cn_name, new Dictionary<string, object>() { { "max_len", 40 }, { "comment", "Name" }, { "head", "Name" }, { "type_name", "string" } } );
      res.l_field_prop.Add( cn_typ_suffix, new Dictionary<string, object>() { { "max_len", 10 }, { "comment", "Typ-Suffix" }, { "head", "Typ-Suffix" }, { "type_name", "string" } } );
      res.l_field_prop.Add( cn_dicke, new Dictionary<string, object>() { { "comment", "Schichtdicke" }, { "head", "Schichtdicke" }, { "dim", "mm" }, { "type_name", "Dim" } } );
      // "W/(m*K)" matches the Dim.W / (Dim.m * Dim.K) factor applied by wleitf.
      res.l_field_prop.Add( cn_wleitf, new Dictionary<string, object>() { { "comment", "Wärmeleitfähigkeit" }, { "head", "Wärmeleitfähigkeit" }, { "dim", "W/(m*K)" }, { "type_name", "Dim" } } );
      res.l_lazy = new HashSet<string>();
      res.l_fragment = new HashSet<string>();
      res.modify_calc = modify_calc;
      res.finish_create_prop();
      return res;
    }

    public override to_db_prop prop() => dynamic_prop ?? static_prop;

    #region fields

    /// <summary>
    /// Coating key, passed through cut_utf8_bytes(10) to match VARCHAR(10).
    /// </summary>
    protected string _key = "";
    /// <summary> Schlüssel </summary>
    [Column( Storage = nameof( _key ), DbType = "VARCHAR(10) NOT NULL DEFAULT ''" )]
    public string key { get => _key; set { var v = (value ?? "").cut_utf8_bytes( 10 ); if (v == _key) return; _key = v; OnPropertyChanged( cn_key ); } }

    protected string _name = "";
    /// <summary> Name </summary>
    [Column( Storage = nameof( _name ), DbType = "VARCHAR(40) NOT NULL DEFAULT ''" )]
    public string name { get => _name; set { var v = (value ?? "").cut_utf8_bytes( 40 ); if (v == _name) return; _name = v; OnPropertyChanged( cn_name ); } }

    /// <summary>
    /// typ_suffix, 10 wide. It is a stored string only, and nothing here joins it to other fields.
    /// </summary>
    protected string _typ_suffix = "";
    /// <summary> Typ-Suffix </summary>
    [Column( Storage = nameof( _typ_suffix ), DbType = "VARCHAR(10) NOT NULL DEFAULT ''" )]
    public string typ_suffix { get => _typ_suffix; set { var v = (value ?? "").cut_utf8_bytes( 10 ); if (v == _typ_suffix) return; _typ_suffix = v; OnPropertyChanged( cn_typ_suffix ); } }

    /// <summary>
    /// Layer thickness in mm: a stored 0.02 reads back as 0.02 * Dim.mm.
    /// </summary>
    protected double _dicke = 0.0;
    /// <summary> Schichtdicke </summary>
    [Column( Storage = nameof( _dicke ), DbType = "DOUBLE NOT NULL DEFAULT '0'" )]
    public Dim dicke { get => _dicke * Dim.mm; set { var v = (value / (Dim.mm)).dim2r(); if (v == _dicke) return; _dicke = v; OnPropertyChanged( cn_dicke ); } }

    /// <summary>
    /// Stores the number of W/(m·K). The setter divides by Dim.W / (Dim.m * Dim.K), so 0.2 W/(m·K),
    /// given in any Dim units of that kind, is kept as 0.2 and read back with the same factor.
    /// </summary>
    protected double _wleitf = 0.0;
    /// <summary> Wärmeleitfähigkeit </summary>
    [Column( Storage = nameof( _wleitf ), DbType = "DOUBLE NOT NULL DEFAULT '0'" )]
    public Dim wleitf { get => _wleitf * Dim.W / (Dim.m * Dim.K); set { var v = (value / (Dim.W / (Dim.m * Dim.K))).dim2r(); if (v == _wleitf) return; _wleitf = v; OnPropertyChanged( cn_wleitf ); } }
    #endregion

    /// <summary>
    /// Copies the five backing fields and then dirty, bypassing setters and notification.
    /// </summary>
    public override void copy_from( object src0 ) {
      var src = (to_coating)src0;
      base.copy_from( src );
      _key = src._key;
      _name = src._name;
      _typ_suffix = src._typ_suffix;
      _dicke = src._dicke;
      _wleitf = src._wleitf;
      dirty = src.dirty;
    }

    /// <summary>
    /// dicke and wleitf come back with their units attached, while key, name and typ_suffix come
    /// back as strings.
    /// </summary>
    public override object this[ string field_name ] {
      get {
        switch (field_name.lostr()) {
          case cn_key: return key;
          case cn_name: return name;
          case cn_typ_suffix: return typ_suffix;
          case cn_dicke: return dicke;
          case cn_wleitf: return wleitf;
          default: return base[ field_name ];
        }
      }
      // dicke and wleitf need a boxed Dim, because the cast from object applies no conversion.
      set {
        switch (field_name.lostr()) {
          case cn_key: key = (string)value; break;
          case cn_name: name = (string)value; break;
          case cn_typ_suffix: typ_suffix = (string)value; break;
          case cn_dicke: dicke = (Dim)value; break;
          case cn_wleitf: wleitf = (Dim)value; break;
          default: base[ field_name ] = value; break;
        }
      }
    }

    /// <summary>
    /// Raw column values go into the backing fields, mm for dicke and W/(m·K) for wleitf.
    /// </summary>
    public override void odbc2obj( string field_name, object o ) {
      switch (field_name.lostr()) {
        case cn_key: _key = get_string( o ); break;
        case cn_name: _name = get_string( o ); break;
        case cn_typ_suffix: _typ_suffix = get_string( o ); break;
        case cn_dicke: _dicke = Convert.ToDouble( o ); break;
        case cn_wleitf: _wleitf = Convert.ToDouble( o ); break;
        default: base.odbc2obj( field_name, o ); break;
      }
    }

    /// <summary>
    /// Stored numbers go out unchanged, matching the DOUBLE columns.
    /// </summary>
    public override object obj2odbc( string field_name ) {
      switch (field_name.lostr()) {
        case cn_key: return _key;
        case cn_name: return _name;
        case cn_typ_suffix: return _typ_suffix;
        case cn_dicke: return _dicke;
        case cn_wleitf: return _wleitf;
        default: return base.obj2odbc( field_name );
      }
    }

    /// <summary>
    /// Base entries first, then the five coating values in stored units.
    /// </summary>
    public override Dictionary<string, object> as_dict() {
      var d = base.as_dict();
      d.set_dict( cn_key, _key );
      d.set_dict( cn_name, _name );
      d.set_dict( cn_typ_suffix, _typ_suffix );
      d.set_dict( cn_dicke, _dicke );
      d.set_dict( cn_wleitf, _wleitf );
      return d;
    }

    /// <summary>
    /// The same five keys as as_dict, read by ref into the backing fields.
    /// </summary>
    public override void extract_dict( Dictionary<string, object> d ) {
      base.extract_dict( d );
      d.try_get_dict( cn_key, ref _key );
      d.try_get_dict( cn_name, ref _name );
      d.try_get_dict( cn_typ_suffix, ref _typ_suffix );
      d.try_get_dict( cn_dicke, ref _dicke );
      d.try_get_dict( cn_wleitf, ref _wleitf );
    }
  }

  /// <summary>
  /// Anschlussart (table `fitting_kind`)
  /// </summary>
  [Table( Name = n_dbt )]
  public partial class to_fitting_kind : to_db_, ti_ini_dict {
    /// <summary>
    /// Fallback table name for to_fitting_kind.
    /// </summary>
    public const string n_dbt = "fitting_kind";
    public const string dbt_comment = "Anschlussart";

    /// <summary>
    /// Only key and name; the table adds just id and revision to them.
    /// </summary>
    public const string cn_key = "key",
      cn_name = "name";

    /// <summary>
    /// Shared metadata for fitting_kind rows without a dynamic_prop.
    /// </summary>
    public static readonly to_db_prop static_prop = create_prop();

    /// <summary>
    /// Same build as the other classes; a_field holds just key and name.
    /// </summary>
    public static to_db_prop create_prop( to_db_prop res = null ) {
      if (res == null)
        res = new to_db_prop();
      if (res.dbt_type == null)
        res.dbt_type = typeof( to_fitting_kind );
      if (res.create_dbt_object == null)
        if (res == static_prop)
          res.create_dbt_object = ts_tools.create_object<to_fitting_kind>;
        else
          res.create_dbt_object = () => { var x = ts_tools.create_object<to_fitting_kind>(); x.dynamic_prop = res; return x; };
      if (string.IsNullOrWhiteSpace( res.n_dbt ))
        res.n_dbt = n_dbt;
      if (string.IsNullOrWhiteSpace( res.dbt_comment ))
        res.dbt_comment = dbt_comment;
      // The smallest CREATE text in this group, with two VARCHAR columns after id and revision.
      if (string.IsNullOrWhiteSpace( res.n_dbt_create ))
        res.n_dbt_create = "CREATE TABLE IF NOT EXISTS `" + res.n_dbt + "` (`id` INT UNSIGNED NOT NULL AUTO_INCREMENT COMMENT 'Unique id', `revision` INT UNSIGNED NOT NULL DEFAULT '0' COMMENT 'Revision counter', `key` VARCHAR(10) NOT NULL DEFAULT '' COMMENT 'Schlüssel', `name` VARCHAR(40) NOT NULL DEFAULT '' COMMENT 'Name', UNIQUE INDEX `id` (`id`)) COMMENT=" + res.dbt_comment.quote_sql_string() + ";";
      res.l_dbt_prop = new Dictionary<string, object>() { { "comment", dbt_comment }, { "sort", cn_name }, { "title", dbt_comment } };
      res.a_field = new[] { cn_key, cn_name };
      if (res.l_field_prop == null)
        res.l_field_prop = new Dictionary<string, Dictionary<string, object>>();
      res.l_field_prop.Add( cn_id, new Dictionary<string, object>() { { "type_name", "int" } } );
      res.l_field_prop.Add( cn_revision, new Dictionary<string, object>() { { "comment", "revision counter" }, { "type_name", "int" } } );
      res.l_field_prop.Add( cn_key, new Dictionary<string, object>() { { "max_len", 10 }, { "comment", "Schlüssel" }, { "head", "Schlüssel" }, { "type_name", "string" } } );
      res.l_field_prop.Add( cn_name, new Dictionary<string, object>() { { "max_len", 40 }, { "comment", "Name" }, { "head", "Name" }, { "type_name", "string" } } );
      res.l_lazy = new HashSet<string>();
      res.l_fragment = new HashSet<string>();
      res.modify_calc = modify_calc;
      res.finish_create_prop();
      return res;
    }

    /// <summary>
    /// dynamic_prop when set by a caller-built factory, else static_prop.
    /// </summary>
    public override to_db_prop prop() => dynamic_prop ?? static_prop;

    #region fields

    /// <summary>
    /// The 10-wide key that to_fitting.kind_key refers to by its column comment.
    /// </summary>
    protected string _key = "";
    /// <summary> Schlüssel </summary>
    [Column( Storage = nameof( _key ), DbType = "VARCHAR(10) NOT NULL DEFAULT ''" )]
    public string key { get => _key; set { var v = (value ?? "").cut_utf8_bytes( 10 ); if (v == _key) return; _key = v; OnPropertyChanged( cn_key ); } }

    protected string _name = "";
    /// <summary> Name </summary>
    [Column( Storage = nameof( _name ), DbType = "VARCHAR(40) NOT NULL DEFAULT ''" )]
    public string name { get => _name; set { var v = (value ?? "").cut_utf8_bytes( 40 ); if (v == _name) return; _name = v; OnPropertyChanged( cn_name ); } }
    #endregion

    /// <summary>
    /// Copies key, name and dirty directly.
    /// </summary>
    public override void copy_from( object src0 ) {
      var src = (to_fitting_kind)src0;
      base.copy_from( src );
      _key = src._key;
      _name = src._name;
      dirty = src.dirty;
    }

    /// <summary>
    /// Two names handled here; all others go to the base indexer.
    /// </summary>
    public override object this[ string field_name ] {
      get {
        switch (field_name.lostr()) {
          case cn_key: return key;
          case cn_name: return name;
          default: return base[ field_name ];
        }
      }
      set {
        switch (field_name.lostr()) {
          case cn_key: key = (string)value; break;
          case cn_name: name = (string)value; break;
          default: base[ field_name ] = value; break;
        }
      }
    }

    /// <summary>
    /// Reads key and name from a database value through get_string.
    /// </summary>
    public override void odbc2obj( string field_name, object o ) {
      switch (field_name.lostr()) {
        case cn_key: _key = get_string( o ); break;
        case cn_name: _name = get_string( o ); break;
        default: base.odbc2obj( field_name, o ); break;
      }
    }

    /// <summary>
    /// Returns the raw key and name strings.
    /// </summary>
    public override object obj2odbc( string field_name ) {
      switch (field_name.lostr()) {
        case cn_key: return _key;
        case cn_name: return _name;
        default: return base.obj2odbc( field_name );
      }
    }

    /// <summary>
    /// Adds key and name to the base dictionary.
    /// </summary>
    public override Dictionary<string, object> as_dict() {
      var d = base.as_dict();
      d.set_dict( cn_key, _key );
      d.set_dict( cn_name, _name );
      return d;
    }

    /// <summary>
    /// Reads key and name back by ref, skipping the setters.
    /// </summary>
    public override void extract_dict( Dictionary<string, object> d ) {
      base.extract_dict( d );
      d.try_get_dict( cn_key, ref _key );
      d.try_get_dict( cn_name, ref _name );
    }
  }

  /// <summary>
  /// Anschlussfitting (table `fitting`)
  /// </summary>
  [Table( Name = n_dbt )]
  public partial class to_fitting : to_db_, ti_ini_dict {
    /// <summary>
    /// Fallback table name for to_fitting.
    /// </summary>
    public const string n_dbt = "fitting";
    public const string dbt_comment = "Anschlussfitting";

    /// <summary>
    /// Seven columns. kind_key is 10 wide, the same as to_fitting_kind.key.
    /// </summary>
    public const string cn_key = "key",
      cn_name = "name",
      cn_kind_key = "kind_key",
      cn_sub_key = "sub_key",
      cn_diameter_insert = "diameter_insert",
      cn_weight = "weight",
      cn_price_per_unit = "price_per_unit";

    /// <summary>
    /// Shared metadata for fitting rows without a dynamic_prop.
    /// </summary>
    public static readonly to_db_prop static_prop = create_prop();

    /// <summary>
    /// Same build as above for the seven fitting columns.
    /// </summary>
    public static to_db_prop create_prop( to_db_prop res = null ) {
      if (res == null)
        res = new to_db_prop();
      if (res.dbt_type == null)
        res.dbt_type = typeof( to_fitting );
      if (res.create_dbt_object == null)
        if (res == static_prop)
          res.create_dbt_object = ts_tools.create_object<to_fitting>;
        else
          res.create_dbt_object = () => { var x = ts_tools.create_object<to_fitting>(); x.dynamic_prop = res; return x; };
      if (string.IsNullOrWhiteSpace( res.n_dbt ))
        res.n_dbt = n_dbt;
      if (string.IsNullOrWhiteSpace( res.dbt_comment ))
        res.dbt_comment = dbt_comment;
      // diameter_insert, weight and price_per_unit are DOUBLE; the rest are VARCHAR.
      if (string.IsNullOrWhiteSpace( res.n_dbt_create ))
        res.n_dbt_create = "CREATE TABLE IF NOT EXISTS `" + res.n_dbt + "` (`id` INT UNSIGNED NOT NULL AUTO_INCREMENT COMMENT 'Unique id', `revision` INT UNSIGNED NOT NULL DEFAULT '0' COMMENT 'Revision counter', `key` VARCHAR(15) NOT NULL DEFAULT '' COMMENT 'Schlüssel', `name` VARCHAR(40) NOT NULL DEFAULT '' COMMENT 'Name', `kind_key` VARCHAR(10) NOT NULL DEFAULT '' COMMENT '=> to_fitting_kind', `sub_key` VARCHAR(10) NOT NULL DEFAULT '' COMMENT 'Unterschlüssel', `diameter_insert` DOUBLE NOT NULL DEFAULT '0' COMMENT 'Einsteckdurchmesser (Sammler) [mm]', `weight` DOUBLE NOT NULL DEFAULT '0' COMMENT 'Gewicht [kg]', `price_per_unit` DOUBLE NOT NULL DEFAULT '0' COMMENT 'Preis je Stück [EUR]', UNIQUE INDEX `id` (`id`)) COMMENT=" + res.dbt_comment.quote_sql_string() + ";";
      res.l_dbt_prop = new Dictionary<string, object>() { { "comment", dbt_comment }, { "sort", cn_name }, { "title", dbt_comment } };
      // Field order: keys and name first, then the three numbers.
      res.a_field = new[] { cn_key, cn_name, cn_kind_key, cn_sub_key, cn_diameter_insert, cn_weight, cn_price_per_unit };
      if (res.l_field_prop == null)
        res.l_field_prop = new Dictionary<string, Dictionary<string, object>>();
      res.l_field_prop.Add( cn_id, new Dictionary<string, object>() { { "type_name", "int" } } );
      res.l_field_prop.Add( cn_revision, new Dictionary<string, object>() { { "comment", "revision counter" }, { "type_name", "int" } } );
      res.l_field_prop.Add( cn_key, new Dictionary<string, object>() { { "max_len", 15 }, { "comment", "Schlüssel" }, { "head", "Schlüssel" }, { "type_name", "string" } } );
      res.l_field_prop.Add( cn_name, new Dictionary<string, object>() { { "max_len", 40 }, { "comment", "Name" }, { "head", "Name" }, { "type_name", "string" } } );
      res.l_field_prop.Add( cn_kind_key, new Dictionary<string, object>() { { "max_len", 10 }, { "comment", "=> to_fitting_kind" }, { "head", "=> to_fitting_kind" }, { "type_name", "string" } } );
      res.l_field_prop.Add( cn_sub_key, new Dictionary<string, object>() { { "max_len", 10 }, { "comment", "Unterschlüssel" }, { "head", "Unterschlüssel" }, { "type_name", "string" } } );
      // diameter_insert is in mm, weight in kg and price_per_unit in currency, each matching the
      // factor its property uses.
      res.l_field_prop.Add( cn_diameter_insert, new Dictionary<string, object>() { { "comment", "Einsteckdurchmesser (Sammler)" }, { "head", "Einsteckdurchmesser (Sammler)" }, { "dim", "mm" }, { "type_name", "Dim" } } );
      res.l_field_prop.Add( cn_weight, new Dictionary<string, object>() { { "comment", "Gewicht" }, { "head", "Gewicht" }, { "dim", "kg" }, { "type_name", "Dim" } } );
      res.l_field_prop.Add( cn_price_per_unit, new Dictionary<string, object>() { { "comment", "Preis je Stück" }, { "head", "Preis je Stück" }, { "dim", "currency" }, { "type_name", "Dim" } } );
      res.l_lazy = new HashSet<string>();
      res.l_fragment = new HashSet<string>();
      res.modify_calc = modify_calc;
      res.finish_create_prop();
      return res;
    }

    public override to_db_prop prop() => dynamic_prop ?? static_prop;

    #region fields

    /// <summary>
    /// Fitting key, 15 wide like the keys of to_kernrohr and to_lamelle.
    /// </summary>
    protected string _key = "";
    /// <summary> Schlüssel </summary>
    [Column( Storage = nameof( _key ), DbType = "VARCHAR(15) NOT NULL DEFAULT ''" )]
    public string key { get => _key; set { var v = (value ?? "").cut_utf8_bytes( 15 ); if (v == _key) return; _key = v; OnPropertyChanged( cn_key ); } }

    protected string _name = "";
    /// <summary> Name </summary>
    [Column( Storage = nameof( _name ), DbType = "VARCHAR(40) NOT NULL DEFAULT ''" )]
    public string name { get => _name; set { var v = (value ?? "").cut_utf8_bytes( 40 ); if (v == _name) return; _name = v; OnPropertyChanged( cn_name ); } }

    /// <summary>
    /// Holds a to_fitting_kind key by its column comment. The value is not checked against that
    /// table here.
    /// </summary>
    protected string _kind_key = "";
    /// <summary> => to_fitting_kind </summary>
    [Column( Storage = nameof( _kind_key ), DbType = "VARCHAR(10) NOT NULL DEFAULT ''" )]
    public string kind_key { get => _kind_key; set { var v = (value ?? "").cut_utf8_bytes( 10 ); if (v == _kind_key) return; _kind_key = v; OnPropertyChanged( cn_kind_key ); } }

    /// <summary>
    /// sub_key, 10 wide, stored and cut like the other keys.
    /// </summary>
    protected string _sub_key = "";
    /// <summary> Unterschlüssel </summary>
    [Column( Storage = nameof( _sub_key ), DbType = "VARCHAR(10) NOT NULL DEFAULT ''" )]
    public string sub_key { get => _sub_key; set { var v = (value ?? "").cut_utf8_bytes( 10 ); if (v == _sub_key) return; _sub_key = v; OnPropertyChanged( cn_sub_key ); } }

    /// <summary>
    /// Insert diameter stored in mm, the same way as the tube diameters.
    /// </summary>
    protected double _diameter_insert = 0.0;
    /// <summary> Einsteckdurchmesser (Sammler) </summary>
    [Column( Storage = nameof( _diameter_insert ), DbType = "DOUBLE NOT NULL DEFAULT '0'" )]
    public Dim diameter_insert { get => _diameter_insert * Dim.mm; set { var v = (value / (Dim.mm)).dim2r(); if (v == _diameter_insert) return; _diameter_insert = v; OnPropertyChanged( cn_diameter_insert ); } }

    /// <summary>
    /// Weight stored in kilograms: a stored 0.12 reads as 0.12 * Dim.kg.
    /// </summary>
    protected double _weight = 0.0;
    /// <summary> Gewicht </summary>
    [Column( Storage = nameof( _weight ), DbType = "DOUBLE NOT NULL DEFAULT '0'" )]
    public Dim weight { get => _weight * Dim.kg; set { var v = (value / (Dim.kg)).dim2r(); if (v == _weight) return; _weight = v; OnPropertyChanged( cn_weight ); } }

    /// <summary>
    /// Price stored as a number of Dim.currency with no divisor, unlike to_kernrohr.price_per_kg,
    /// which is per kg.
    /// </summary>
    protected double _price_per_unit = 0.0;
    /// <summary> Preis je Stück </summary>
    [Column( Storage = nameof( _price_per_unit ), DbType = "DOUBLE NOT NULL DEFAULT '0'" )]
    public Dim price_per_unit { get => _price_per_unit * Dim.currency; set { var v = (value / (Dim.currency)).dim2r(); if (v == _price_per_unit) return; _price_per_unit = v; OnPropertyChanged( cn_price_per_unit ); } }
    #endregion

    /// <summary>
    /// Copies the seven backing fields and dirty, without setters.
    /// </summary>
    public override void copy_from( object src0 ) {
      var src = (to_fitting)src0;
      base.copy_from( src );
      _key = src._key;
      _name = src._name;
      _kind_key = src._kind_key;
      _sub_key = src._sub_key;
      _diameter_insert = src._diameter_insert;
      _weight = src._weight;
      _price_per_unit = src._price_per_unit;
      dirty = src.dirty;
    }

    /// <summary>
    /// Dim values for the three numbers and strings for the keys and name.
    /// </summary>
    public override object this[ string field_name ] {
      get {
        switch (field_name.lostr()) {
          case cn_key: return key;
          case cn_name: return name;
          case cn_kind_key: return kind_key;
          case cn_sub_key: return sub_key;
          case cn_diameter_insert: return diameter_insert;
          case cn_weight: return weight;
          case cn_price_per_unit: return price_per_unit;
          default: return base[ field_name ];
        }
      }
      // The three Dim fields need a boxed Dim, while the string fields accept null as "".
      set {
        switch (field_name.lostr()) {
          case cn_key: key = (string)value; break;
          case cn_name: name = (string)value; break;
          case cn_kind_key: kind_key = (string)value; break;
          case cn_sub_key: sub_key = (string)value; break;
          case cn_diameter_insert: diameter_insert = (Dim)value; break;
          case cn_weight: weight = (Dim)value; break;
          case cn_price_per_unit: price_per_unit = (Dim)value; break;
          default: base[ field_name ] = value; break;
        }
      }
    }

    /// <summary>
    /// Raw values go into the backing fields; the DOUBLE columns hold mm, kg and currency numbers.
    /// </summary>
    public override void odbc2obj( string field_name, object o ) {
      switch (field_name.lostr()) {
        case cn_key: _key = get_string( o ); break;
        case cn_name: _name = get_string( o ); break;
        case cn_kind_key: _kind_key = get_string( o ); break;
        case cn_sub_key: _sub_key = get_string( o ); break;
        case cn_diameter_insert: _diameter_insert = Convert.ToDouble( o ); break;
        case cn_weight: _weight = Convert.ToDouble( o ); break;
        case cn_price_per_unit: _price_per_unit = Convert.ToDouble( o ); break;
        default: base.odbc2obj( field_name, o ); break;
      }
    }

    /// <summary>
    /// Returns stored numbers, not Dim, for the database.
    /// </summary>
    public override object obj2odbc( string field_name ) {
      switch (field_name.lostr()) {
        case cn_key: return _key;
        case cn_name: return _name;
        case cn_kind_key: return _kind_key;
        case cn_sub_key: return _sub_key;
        case cn_diameter_insert: return _diameter_insert;
        case cn_weight: return _weight;
        case cn_price_per_unit: return _price_per_unit;
        default: return base.obj2odbc( field_name );
      }
    }

    /// <summary>
    /// Base entries first, then the seven fitting values in stored units.
    /// </summary>
    public override Dictionary<string, object> as_dict() {
      var d = base.as_dict();
      d.set_dict( cn_key, _key );
      d.set_dict( cn_name, _name );
      d.set_dict( cn_kind_key, _kind_key );
      d.set_dict( cn_sub_key, _sub_key );
      d.set_dict( cn_diameter_insert, _diameter_insert );
      d.set_dict( cn_weight, _weight );
      d.set_dict( cn_price_per_unit, _price_per_unit );
      return d;
    }

    /// <summary>
    /// Reads the seven keys back by ref into the backing fields.
    /// </summary>
    public override void extract_dict( Dictionary<string, object> d ) {
      base.extract_dict( d );
      d.try_get_dict( cn_key, ref _key );
      d.try_get_dict( cn_name, ref _name );
      d.try_get_dict( cn_kind_key, ref _kind_key );
      d.try_get_dict( cn_sub_key, ref _sub_key );
      d.try_get_dict( cn_diameter_insert, ref _diameter_insert );
      d.try_get_dict( cn_weight, ref _weight );
      d.try_get_dict( cn_price_per_unit, ref _price_per_unit );
    }
  }

  /// <summary>
  /// Verschmutzungsfaktor (table `fouling`)
  /// </summary>
  [Table( Name = n_dbt )]
  public partial class to_fouling : to_db_, ti_ini_dict {
    /// <summary>
    /// Fallback table name for to_fouling.
    /// </summary>
    public const string n_dbt = "fouling";
    public const string dbt_comment = "Verschmutzungsfaktor";

    /// <summary>
    /// Three columns and no key column, so rows differ only by id and name; name is also the sort
    /// field.
    /// </summary>
    public const string cn_name = "name",
      cn_innen = "innen",
      cn_widerstand = "widerstand";

    /// <summary>
    /// Shared metadata for fouling rows without a dynamic_prop.
    /// </summary>
    public static readonly to_db_prop static_prop = create_prop();

    /// <summary>
    /// Same build as the other classes, with name, innen and widerstand.
    /// </summary>
    public static to_db_prop create_prop( to_db_prop res = null ) {
      if (res == null)
        res = new to_db_prop();
      if (res.dbt_type == null)
        res.dbt_type = typeof( to_fouling );
      if (res.create_dbt_object == null)
        if (res == static_prop)
          res.create_dbt_object = ts_tools.create_object<to_fouling>;
        else
          res.create_dbt_object = () => { var x = ts_tools.create_object<to_fouling>(); x.dynamic_prop = res; return x; };
      if (string.IsNullOrWhiteSpace( res.n_dbt ))
        res.n_dbt = n_dbt;
      if (string.IsNullOrWhiteSpace( res.dbt_comment ))
        res.dbt_comment = dbt_comment;
      // innen is BIT(1) and widerstand DOUBLE in m2K/W, per the column comment.
      if (string.IsNullOrWhiteSpace( res.n_dbt_create ))
        res.n_dbt_create = "CREATE TABLE IF NOT EXISTS `" + res.n_dbt + "` (`id` INT UNSIGNED NOT NULL AUTO_INCREMENT COMMENT 'Unique id', `revision` INT UNSIGNED NOT NULL DEFAULT '0' COMMENT 'Revision counter', `name` VARCHAR(40) NOT NULL DEFAULT '' COMMENT 'Name', `innen` BIT(1) NOT NULL DEFAULT b'0' COMMENT 'innen (Medium), sonst außen (Luft)', `widerstand` DOUBLE NOT NULL DEFAULT '0' COMMENT 'Verschmutzungswiderstand [m2K/W]', UNIQUE INDEX `id` (`id`)) COMMENT=" + res.dbt_comment.quote_sql_string() + ";";
      res.l_dbt_prop = new Dictionary<string, object>() { { "comment", dbt_comment }, { "sort", cn_name }, { "title", dbt_comment } };
      // name first, then the flag and the resistance.
      res.a_field = new[] { cn_name, cn_innen, cn_widerstand };
      if (res.l_field_prop == null)
        res.l_field_prop = new Dictionary<string, Dictionary<string, object>>();
      res.l_field_prop.Add( cn_id, new Dictionary<string, object>() { { "type_name", "int" } } );
      res.l_field_prop.Add( cn_revision, new Dictionary<string, object>() { { "comment", "revision counter" }, { "type_name", "int" } } );
      res.l_field_prop.Add( cn_name, new Dictionary<string, object>() { { "max_len", 40 }, { "comment", "Name" }, { "head", "Name" }, { "type_name", "string" } } );
      // The column comment reads innen as the medium side and false as the outside air side.
      res.l_field_prop.Add( cn_innen, new Dictionary<string, object>() { { "comment", "innen (Medium), sonst außen (Luft)" }, { "head", "innen (Medium), sonst außen (Luft)" }, { "type_name", "bool" } } );
      // "m2*K/W" matches the Dim.m2 * Dim.K / Dim.W factor on widerstand.
      res.l_field_prop.Add( cn_widerstand, new Dictionary<string, object>() { { "comment", "Verschmutzungswiderstand" }, { "head", "Verschmutzungswiderstand" }, { "dim", "m2*K/W" }, { "type_name", "Dim" } } );
      res.l_lazy = new HashSet<string>();
      res.l_fragment = new HashSet<string>();
      res.modify_calc = modify_calc;
      res.finish_create_prop();
      return res;
    }

    public override to_db_prop prop() => dynamic_prop ?? static_prop;

    #region fields

    /// <summary>
    /// name is both the sort field and the only text column of this table, cut to 40.
    /// </summary>
    protected string _name = "";
    /// <summary> Name </summary>
    [Column( Storage = nameof( _name ), DbType = "VARCHAR(40) NOT NULL DEFAULT ''" )]
    public string name { get => _name; set { var v = (value ?? "").cut_utf8_bytes( 40 ); if (v == _name) return; _name = v; OnPropertyChanged( cn_name ); } }

    /// <summary>
    /// true stands for the medium side by the column comment and false for the air side. The code
    /// only stores the flag.
    /// </summary>
    protected bool _innen = false;
    /// <summary> innen (Medium), sonst außen (Luft) </summary>
    [Column( Storage = nameof( _innen ), DbType = "BIT(1) NOT NULL DEFAULT b'0'" )]
    public bool innen { get => _innen; set { if (value == _innen) return; _innen = value; OnPropertyChanged( cn_innen ); } }

    /// <summary>
    /// Stores the number in m2·K/W. The getter multiplies by Dim.m2 * Dim.K / Dim.W and the setter
    /// divides by it, so a stored 0.0002 reads as 0.0002 m2·K/W.
    /// </summary>
    protected double _widerstand = 0.0;
    /// <summary> Verschmutzungswiderstand </summary>
    [Column( Storage = nameof( _widerstand ), DbType = "DOUBLE NOT NULL DEFAULT '0'" )]
    public Dim widerstand { get => _widerstand * Dim.m2 * Dim.K / Dim.W; set { var v = (value / (Dim.m2 * Dim.K / Dim.W)).dim2r(); if (v == _widerstand) return; _widerstand = v; OnPropertyChanged( cn_widerstand ); } }
    #endregion

    /// <summary>
    /// Copies name, innen, widerstand and dirty directly.
    /// </summary>
    public override void copy_from( object src0 ) {
      var src = (to_fouling)src0;
      base.copy_from( src );
      _name = src._name;
      _innen = src._innen;
      _widerstand = src._widerstand;
      dirty = src.dirty;
    }

    /// <summary>
    /// widerstand comes back with units attached, and innen as a bool.
    /// </summary>
    public override object this[ string field_name ] {
      get {
        switch (field_name.lostr()) {
          case cn_name: return name;
          case cn_innen: return innen;
          case cn_widerstand: return widerstand;
          default: return base[ field_name ];
        }
      }
      // innen goes through Convert.ToBoolean, while widerstand needs a boxed Dim.
      set {
        switch (field_name.lostr()) {
          case cn_name: name = (string)value; break;
          case cn_innen: innen = Convert.ToBoolean( value ); break;
          case cn_widerstand: widerstand = (Dim)value; break;
          default: base[ field_name ] = value; break;
        }
      }
    }

    /// <summary>
    /// Raw column values go into the three backing fields without notification.
    /// </summary>
    public override void odbc2obj( string field_name, object o ) {
      switch (field_name.lostr()) {
        case cn_name: _name = get_string( o ); break;
        case cn_innen: _innen = Convert.ToBoolean( o ); break;
        case cn_widerstand: _widerstand = Convert.ToDouble( o ); break;
        default: base.odbc2obj( field_name, o ); break;
      }
    }

    /// <summary>
    /// Returns the raw name, flag and resistance number.
    /// </summary>
    public override object obj2odbc( string field_name ) {
      switch (field_name.lostr()) {
        case cn_name: return _name;
        case cn_innen: return _innen;
        case cn_widerstand: return _widerstand;
        default: return base.obj2odbc( field_name );
      }
    }

    /// <summary>
    /// Base entries first, then the three fouling values in stored units.
    /// </summary>
    public override Dictionary<string, object> as_dict() {
      var d = base.as_dict();
      d.set_dict( cn_name, _name );
      d.set_dict( cn_innen, _innen );
      d.set_dict( cn_widerstand, _widerstand );
      return d;
    }

    /// <summary>
    /// Reads the three keys back by ref, skipping the setters.
    /// </summary>
    public override void extract_dict( Dictionary<string, object> d ) {
      base.extract_dict( d );
      d.try_get_dict( cn_name, ref _name );
      d.try_get_dict( cn_innen, ref _innen );
      d.try_get_dict( cn_widerstand, ref _widerstand );
    }
  }
}
