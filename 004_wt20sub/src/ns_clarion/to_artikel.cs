/*
 * Maps the SQL table artikel onto to_artikel, a to_db_ record with an int article number, a name
 * passed through cut_utf8_bytes(80) and a price held as a Dim in currency units. create_prop
 * builds the table descriptor, static_prop holds the default one, and prop() prefers a per-object
 * dynamic_prop. The property setters normalize input and raise OnPropertyChanged with the
 * lowercase column name. odbc2obj, obj2odbc, as_dict, extract_dict and copy_from move the raw
 * backing values without notification.
 */
using System;
using System.Collections.Generic;
using System.Data.Linq.Mapping;
using ns_tools;
using ns_mat_classes;

namespace ns_clarion {
  /// <summary>
  /// Artikel (table `artikel`)
  /// </summary>
  [Table( Name = n_dbt )]
  public partial class to_artikel : to_db_, ti_ini_dict {
    public const string n_dbt = "artikel";
    public const string dbt_comment = "Artikel";

    public const string cn_art_nr = "art_nr",
      cn_name = "name",
      cn_price = "price";

    /// <summary>
    /// Built once when the type is initialized, with no argument; prop() falls back to it whenever
    /// an object has no dynamic_prop.
    /// </summary>
    public static readonly to_db_prop static_prop = create_prop();

    /// <summary>
    /// A caller may pass a partly filled descriptor: its dbt_type, factory, table name, comment and
    /// CREATE statement are kept, and only empty ones are defaulted. The field list, table
    /// properties and lazy or fragment sets are always overwritten.
    /// </summary>
    public static to_db_prop create_prop( to_db_prop res = null ) {
      if (res == null)
        res = new to_db_prop();
      if (res.dbt_type == null)
        res.dbt_type = typeof( to_artikel );
      // Either way, objects come from ts_tools.create_object. The lambda also sets dynamic_prop to
      // res, so that prop() of each created object returns this descriptor and not static_prop.
      if (res.create_dbt_object == null)
        if (res == static_prop)
          res.create_dbt_object = ts_tools.create_object<to_artikel>;
        else
          res.create_dbt_object = () => { var x = ts_tools.create_object<to_artikel>(); x.dynamic_prop = res; return x; };
      if (string.IsNullOrWhiteSpace( res.n_dbt ))
        res.n_dbt = n_dbt;
      if (string.IsNullOrWhiteSpace( res.dbt_comment ))
        res.dbt_comment = dbt_comment;
      // The statement uses res.n_dbt, so a descriptor with another table name gets the same
      // columns under that name. The id and revision columns come first, then the columns in
      // a_field order, and the comment is quoted through quote_sql_string.
      if (string.IsNullOrWhiteSpace( res.n_dbt_create ))
        res.n_dbt_create = "CREATE TABLE IF NOT EXISTS `" + res.n_dbt + "` (`id` INT UNSIGNED NOT NULL AUTO_INCREMENT COMMENT 'Unique id', `revision` INT UNSIGNED NOT NULL DEFAULT '0' COMMENT 'Revision counter', `art_nr` INT NOT NULL DEFAULT '0' COMMENT 'Artikelnummer', `name` VARCHAR(80) NOT NULL DEFAULT '' COMMENT 'Bezeichnung', `price` DOUBLE NOT NULL DEFAULT '0' COMMENT 'Preis [EUR]', UNIQUE INDEX `id` (`id`)) COMMENT=" + res.dbt_comment.quote_sql_string() + ";";
      // The comment and title use the class constant dbt_comment, not res.dbt_comment; the sort
      // column is name.
      res.l_dbt_prop = new Dictionary<string, object>() { { "comment", dbt_comment }, { "sort", cn_name }, { "title", dbt_comment } };
      res.a_field = new[] { cn_art_nr, cn_name, cn_price };
      // A supplied dictionary is kept, but the Add calls below throw ArgumentException if it
      // already holds any of these keys, for example when create_prop is run twice on the same
      // res.
      if (res.l_field_prop == null)
        res.l_field_prop = new Dictionary<string, Dictionary<string, object>>();
      res.l_field_prop.Add( cn_id, new Dictionary<string, object>() { { "type_name", "int" } } );
      res.l_field_prop.Add( cn_revision, new Dictionary<string, object>() { { "comment", "revision counter" }, { "type_name", "int" } } );
      res.l_field_prop.Add( cn_art_nr, new Dictionary<string, object>() { { "comment", "Artikelnummer" }, { "head", "Artikelnummer" }, { "type_name", "int" } } );
      res.l_field_prop.Add( cn_name, new Dictionary<string, object>() { { "max_len", 80 }, { "comment", "Bezeichnung" }, { "head", "Bezeichnung" }, { "type_name", "string" } } );
      // Unlike the two other columns, the price carries dim "currency", which matches the
      // Dim.currency factor used by the price property.
      res.l_field_prop.Add( cn_price, new Dictionary<string, object>() { { "comment", "Preis" }, { "head", "Preis" }, { "dim", "currency" }, { "type_name", "Dim" } } );
      res.l_lazy = new HashSet<string>();
      res.l_fragment = new HashSet<string>();
      res.modify_calc = modify_calc;
      // This call runs last, after every member of res has been set.
      res.finish_create_prop();
      return res;
    }

    public override to_db_prop prop() => dynamic_prop ?? static_prop;

    #region fields

    protected int _art_nr = 0;
    /// <summary> Artikelnummer </summary>
    [Column( Storage = nameof( _art_nr ), DbType = "INT NOT NULL DEFAULT '0'" )]
    public int art_nr { get => _art_nr; set { if (value == _art_nr) return; _art_nr = value; OnPropertyChanged( cn_art_nr ); } }

    /// <summary>
    /// The setter maps null to "" and cuts the text before it compares, so assigning a long string
    /// whose cut form equals the current value raises no change.
    /// </summary>
    protected string _name = "";
    /// <summary> Bezeichnung </summary>
    [Column( Storage = nameof( _name ), DbType = "VARCHAR(80) NOT NULL DEFAULT ''" )]
    public string name { get => _name; set { var v = (value ?? "").cut_utf8_bytes( 80 ); if (v == _name) return; _name = v; OnPropertyChanged( cn_name ); } }

    /// <summary>
    /// The field holds the number of currency units. Setting price to 12.5 * Dim.currency stores
    /// 12.5, and the getter returns 12.5 * Dim.currency.
    /// </summary>
    protected double _price = 0.0;
    /// <summary> Preis </summary>
    [Column( Storage = nameof( _price ), DbType = "DOUBLE NOT NULL DEFAULT '0'" )]
    public Dim price { get => _price * Dim.currency; set { var v = (value / (Dim.currency)).dim2r(); if (v == _price) return; _price = v; OnPropertyChanged( cn_price ); } }
    #endregion

    /// <summary>
    /// The cast throws InvalidCastException for any other type. The backing fields are copied
    /// directly, so no PropertyChanged is raised, and dirty is taken from the source after
    /// everything else.
    /// </summary>
    public override void copy_from( object src0 ) {
      var src = (to_artikel)src0;
      base.copy_from( src );
      _art_nr = src._art_nr;
      _name = src._name;
      _price = src._price;
      dirty = src.dirty;
    }

    /// <summary>
    /// Names pass through lostr before they are matched against the lowercase column constants;
    /// unknown names go to the base indexer. The getter returns price as a Dim, not as the stored
    /// double.
    /// </summary>
    public override object this[ string field_name ] {
      get {
        switch (field_name.lostr()) {
          case cn_art_nr: return art_nr;
          case cn_name: return name;
          case cn_price: return price;
          default: return base[ field_name ];
        }
      }
      // Writes go through the properties, so the cut and the change notification apply.
      // Convert.ToInt32 accepts strings or other numbers; (string) and (Dim) need exactly those
      // types and throw InvalidCastException on anything else.
      set {
        switch (field_name.lostr()) {
          case cn_art_nr: art_nr = Convert.ToInt32( value ); break;
          case cn_name: name = (string)value; break;
          case cn_price: price = (Dim)value; break;
          default: base[ field_name ] = value; break;
        }
      }
    }

    /// <summary>
    /// Fills the backing fields straight from a database value, without the cut and without
    /// notification. Convert throws InvalidCastException on DBNull, so this relies on the NOT NULL
    /// columns.
    /// </summary>
    public override void odbc2obj( string field_name, object o ) {
      switch (field_name.lostr()) {
        case cn_art_nr: _art_nr = Convert.ToInt32( o ); break;
        case cn_name: _name = get_string( o ); break;
        case cn_price: _price = Convert.ToDouble( o ); break;
        default: base.odbc2obj( field_name, o ); break;
      }
    }

    /// <summary>
    /// Returns the raw stored values; price comes back as the plain double in currency units, the
    /// form the DOUBLE column holds.
    /// </summary>
    public override object obj2odbc( string field_name ) {
      switch (field_name.lostr()) {
        case cn_art_nr: return _art_nr;
        case cn_name: return _name;
        case cn_price: return _price;
        default: return base.obj2odbc( field_name );
      }
    }

    /// <summary>
    /// The base entries are added first; the fields are then added under their column names with
    /// raw values, so price stays a plain number in currency units.
    /// </summary>
    public override Dictionary<string, object> as_dict() {
      var d = base.as_dict();
      d.set_dict( cn_art_nr, _art_nr );
      d.set_dict( cn_name, _name );
      d.set_dict( cn_price, _price );
      return d;
    }

    /// <summary>
    /// Reads into the backing fields directly, bypassing the setters, after the base class has read
    /// its own entries.
    /// </summary>
    public override void extract_dict( Dictionary<string, object> d ) {
      base.extract_dict( d );
      d.try_get_dict( cn_art_nr, ref _art_nr );
      d.try_get_dict( cn_name, ref _name );
      d.try_get_dict( cn_price, ref _price );
    }
  }
}
