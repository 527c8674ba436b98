/*
 * Maps one row of the `wrg_schema` table onto an object and describes that table to the rest of
 * the data layer. The static create_prop fills a to_db_prop descriptor with the CREATE TABLE
 * statement, the column list and per-column metadata, and prop() hands out either a per-instance
 * descriptor or the shared static one. The public properties normalise incoming values and raise
 * OnPropertyChanged only on a real change. The copy, database and dictionary paths write the
 * backing fields directly, so they skip both the normalising and the notification. All by-name
 * access lowercases the name with lostr before matching the constants.
 */
using System;
using System.Collections.Generic;
using System.Data.Linq.Mapping;
using ns_tools;
using ns_mat_classes;

namespace ns_clarion {
  /// <summary>
  /// WRG-Schema (table `wrg_schema`)
  /// </summary>
  [Table( Name = n_dbt )]
  public partial class to_wrg_schema : to_db_, ti_ini_dict {
    /// <summary>
    /// Used both in the Table attribute and as the fallback table name; a descriptor passed to
    /// create_prop with its own n_dbt keeps that name, and the CREATE statement is built from it.
    /// </summary>
    public const string n_dbt = "wrg_schema";
    public const string dbt_comment = "WRG-Schema";

    /// <summary>
    /// These names must stay lowercase: every switch below matches them against field_name.lostr(),
    /// so a mixed-case constant would never match and the name would fall through to the base
    /// class.
    /// </summary>
    public const string cn_usage = "usage",
      cn_name = "name",
      cn_comment = "comment",
      cn_terminate = "terminate",
      cn_img_name = "img_name",
      cn_svg_content = "svg_content",
      cn_svg_scale = "svg_scale",
      cn_svg_x = "svg_x",
      cn_svg_y = "svg_y",
      cn_layout_json = "layout_json",
      cn_active = "active";

    public static readonly to_db_prop static_prop = create_prop();

    /// <summary>
    /// Type, factory, table name, comment and CREATE statement are filled only when missing, so a
    /// caller can preset them. The field list, table props, lazy/fragment sets and modify_calc are
    /// always overwritten.
    /// </summary>
    public static to_db_prop create_prop( to_db_prop res = null ) {
      if (res == null)
        res = new to_db_prop();
      if (res.dbt_type == null)
        res.dbt_type = typeof( to_wrg_schema );
      // Descriptors other than static_prop get a factory that also stores the descriptor in
      // dynamic_prop, so objects it creates answer prop() with that descriptor.
      if (res.create_dbt_object == null)
        if (res == static_prop)
          res.create_dbt_object = ts_tools.create_object<to_wrg_schema>;
        else
          res.create_dbt_object = () => { var x = ts_tools.create_object<to_wrg_schema>(); x.dynamic_prop = res; return x; };
      if (string.IsNullOrWhiteSpace( res.n_dbt ))
        res.n_dbt = n_dbt;
      if (string.IsNullOrWhiteSpace( res.dbt_comment ))
        res.dbt_comment = dbt_comment;
      // The VARCHAR widths 20, 60 and 120 match the byte limits the setters cut to and the max_len
      // entries below. The table comment is taken from res.dbt_comment and passed through
      // quote_sql_string before it is spliced in.
      if (string.IsNullOrWhiteSpace( res.n_dbt_create ))
        res.n_dbt_create = "CREATE TABLE IF NOT EXISTS `" + res.n_dbt + "` (`id` INT UNSIGNED NOT NULL AUTO_INCREMENT COMMENT 'Unique id', `revision` INT UNSIGNED NOT NULL DEFAULT '0' COMMENT 'Revision counter', `usage` VARCHAR(20) NOT NULL DEFAULT '' COMMENT 'Verwendung', `name` VARCHAR(60) NOT NULL DEFAULT '' COMMENT 'Name', `comment` TEXT NOT NULL COMMENT 'Kommentar', `terminate` TEXT NOT NULL COMMENT 'Abbruchformel', `img_name` VARCHAR(120) NOT NULL DEFAULT '' COMMENT 'Bilddatei', `svg_content` MEDIUMTEXT NOT NULL COMMENT 'SVG-Hintergrund', `svg_scale` DOUBLE NOT NULL DEFAULT '0' COMMENT 'Skalierung', `svg_x` DOUBLE NOT NULL DEFAULT '0' COMMENT 'Position x', `svg_y` DOUBLE NOT NULL DEFAULT '0' COMMENT 'Position y', `layout_json` MEDIUMTEXT NOT NULL COMMENT 'Elemente (JSON)', `active` BIT(1) NOT NULL DEFAULT b'0' COMMENT 'aktiv', UNIQUE INDEX `id` (`id`)) COMMENT=" + res.dbt_comment.quote_sql_string() + ";";
      // The default sort column is `name`.
      res.l_dbt_prop = new Dictionary<string, object>() { { "comment", dbt_comment }, { "sort", cn_name }, { "title", dbt_comment } };
      // id and revision are left out of a_field; they get entries in l_field_prop only.
      res.a_field = new[] { cn_usage, cn_name, cn_comment, cn_terminate, cn_img_name, cn_svg_content, cn_svg_scale, cn_svg_x, cn_svg_y, cn_layout_json, cn_active };
      // A dictionary supplied by the caller is reused, and Dictionary.Add throws ArgumentException
      // on an existing key. A descriptor that already holds any of these column names cannot be
      // passed through here, and the same descriptor cannot be passed twice.
      if (res.l_field_prop == null)
        res.l_field_prop = new Dictionary<string, Dictionary<string, object>>();
      res.l_field_prop.Add( cn_id, new Dictionary<string, object>() { { "type_name", "int" } } );
      res.l_field_prop.Add( cn_revision, new Dictionary<string, object>() { { "comment", "revision counter" }, { "type_name", "int" } } );
      res.l_field_prop.Add( cn_usage, new Dictionary<string, object>() { { "max_len", 20 }, { "comment", "Verwendung" }, { "head", "Verwendung" }, { "type_name", "string" } } );
      res.l_field_prop.Add( cn_name, new Dictionary<string, object>() { { "max_len", 60 }, { "comment", "Name" }, { "head", "Name" }, { "type_name", "string" } } );
      res.l_field_prop.Add( cn_comment, new Dictionary<string, object>() { { "comment", "Kommentar" }, { "head", "Kommentar" }, { "type_name", "string" } } );
      res.l_field_prop.Add( cn_terminate, new Dictionary<string, object>() { { "comment", "Abbruchformel" }, { "head", "Abbruchformel" }, { "type_name", "string" } } );
      res.l_field_prop.Add( cn_img_name, new Dictionary<string, object>() { { "max_len", 120 }, { "comment", "Bilddatei" }, { "head", "Bilddatei" }, { "type_name", "string" } } );
      res.l_field_prop.Add( cn_svg_content, new Dictionary<string, object>() { { "comment", "SVG-Hintergrund" }, { "head", "SVG-Hintergrund" }, { "type_name", "string" } } );
      res.l_field_prop.Add( cn_svg_scale, new Dictionary<string, object>() { { "comment", "Skalierung" }, { "head", "Skalierung" }, { "type_name", "double" } } );
      res.l_field_prop.Add( cn_svg_x, new Dictionary<string, object>() { { "comment", "Position x" }, { "head", "Position x" }, { "type_name", "double" } } );
      res.l_field_prop.Add( cn_svg_y, new Dictionary<string, object>() { { "comment", "Position y" }, { "head", "Position y" }, { "type_name", "double" } } );
      res.l_field_prop.Add( cn_layout_json, new Dictionary<string, object>() { { "comment", "Elemente (JSON)" }, { "head", "Elemente (JSON)" }, { "type_name", "string" } } );
      res.l_field_prop.Add( cn_active, new Dictionary<string, object>() { { "comment", "aktiv" }, { "head", "aktiv" }, { "type_name", "bool" } } );
      res.l_lazy = new HashSet<string>();
      res.l_fragment = new HashSet<string>();
      res.modify_calc = modify_calc;
      // Runs after every entry above is set, so it sees the complete descriptor.
      res.finish_create_prop();
      return res;
    }

    /// <summary>
    /// A per-instance descriptor, set by a factory from a non-static descriptor, wins over the
    /// shared one.
    /// </summary>
    public override to_db_prop prop() => dynamic_prop ?? static_prop;

    #region fields

    /// <summary>
    /// The setter turns null into "", passes the value through cut_utf8_bytes(20) to match
    /// VARCHAR(20), and returns without notifying when the result equals the stored value. The name
    /// and img_name setters follow the same pattern with 60 and 120.
    /// </summary>
    protected string _usage = "";
    /// <summary> Verwendung </summary>
    [Column( Storage = nameof( _usage ), DbType = "VARCHAR(20) NOT NULL DEFAULT ''" )]
    public string usage { get => _usage; set { var v = (value ?? "").cut_utf8_bytes( 20 ); if (v == _usage) return; _usage = v; OnPropertyChanged( cn_usage ); } }

    protected string _name = "";
    /// <summary> Name </summary>
    [Column( Storage = nameof( _name ), DbType = "VARCHAR(60) NOT NULL DEFAULT ''" )]
    public string name { get => _name; set { var v = (value ?? "").cut_utf8_bytes( 60 ); if (v == _name) return; _name = v; OnPropertyChanged( cn_name ); } }

    /// <summary>
    /// TEXT and MEDIUMTEXT columns get only the null-to-empty step, with no length cut.
    /// </summary>
    protected string _comment = "";
    /// <summary> Kommentar </summary>
    [Column( Storage = nameof( _comment ), DbType = "TEXT NOT NULL" )]
    public string comment { get => _comment; set { var v = value ?? ""; if (v == _comment) return; _comment = v; OnPropertyChanged( cn_comment ); } }

    protected string _terminate = "";
    /// <summary> Abbruchformel </summary>
    [Column( Storage = nameof( _terminate ), DbType = "TEXT NOT NULL" )]
    public string terminate { get => _terminate; set { var v = value ?? ""; if (v == _terminate) return; _terminate = v; OnPropertyChanged( cn_terminate ); } }

    protected string _img_name = "";
    /// <summary> Bilddatei </summary>
    [Column( Storage = nameof( _img_name ), DbType = "VARCHAR(120) NOT NULL DEFAULT ''" )]
    public string img_name { get => _img_name; set { var v = (value ?? "").cut_utf8_bytes( 120 ); if (v == _img_name) return; _img_name = v; OnPropertyChanged( cn_img_name ); } }

    protected string _svg_content = "";
    /// <summary> SVG-Hintergrund </summary>
    [Column( Storage = nameof( _svg_content ), DbType = "MEDIUMTEXT NOT NULL" )]
    public string svg_content { get => _svg_content; set { var v = value ?? ""; if (v == _svg_content) return; _svg_content = v; OnPropertyChanged( cn_svg_content ); } }

    /// <summary>
    /// The double setters compare with ==, so assigning the stored value again raises no
    /// notification. NaN never equals itself, so assigning NaN notifies every time.
    /// </summary>
    protected double _svg_scale = 0.0;
    /// <summary> Skalierung </summary>
    [Column( Storage = nameof( _svg_scale ), DbType = "DOUBLE NOT NULL DEFAULT '0'" )]
    public double svg_scale { get => _svg_scale; set { if (value == _svg_scale) return; _svg_scale = value; OnPropertyChanged( cn_svg_scale ); } }

    protected double _svg_x = 0.0;
    /// <summary> Position x </summary>
    [Column( Storage = nameof( _svg_x ), DbType = "DOUBLE NOT NULL DEFAULT '0'" )]
    public double svg_x { get => _svg_x; set { if (value == _svg_x) return; _svg_x = value; OnPropertyChanged( cn_svg_x ); } }

    protected double _svg_y = 0.0;
    /// <summary> Position y </summary>
    [Column( Storage = nameof( _svg_y ), DbType = "DOUBLE NOT NULL DEFAULT '0'" )]
    public double svg_y { get => _svg_y; set { if (value == _svg_y) return; _svg_y = value; OnPropertyChanged( cn_svg_y ); } }

    protected string _layout_json = "";
    /// <summary> Elemente (JSON) </summary>
    [Column( Storage = nameof( _layout_json ), DbType = "MEDIUMTEXT NOT NULL" )]
    public string layout_json { get => _layout_json; set { var v = value ?? ""; if (v == _layout_json) return; _layout_json = v; OnPropertyChanged( cn_layout_json ); } }

    protected bool _active = false;
    /// <summary> aktiv </summary>
    [Column( Storage = nameof( _active ), DbType = "BIT(1) NOT NULL DEFAULT b'0'" )]
    public bool active { get => _active; set { if (value == _active) return; _active = value; OnPropertyChanged( cn_active ); } }
    #endregion

    /// <summary>
    /// The cast throws InvalidCastException for any other type. Assigning backing fields bypasses
    /// the setters, so the copy raises no change events. dirty is copied after base.copy_from so
    /// that it ends up equal to the source's flag.
    /// </summary>
    public override void copy_from( object src0 ) {
      var src = (to_wrg_schema)src0;
      base.copy_from( src );
      _usage = src._usage;
      _name = src._name;
      _comment = src._comment;
      _terminate = src._terminate;
      _img_name = src._img_name;
      _svg_content = src._svg_content;
      _svg_scale = src._svg_scale;
      _svg_x = src._svg_x;
      _svg_y = src._svg_y;
      _layout_json = src._layout_json;
      _active = src._active;
      dirty = src.dirty;
    }

    /// <summary>
    /// Unknown names go to the base indexer, which is where id and revision are resolved.
    /// </summary>
    public override object this[ string field_name ] {
      get {
        switch (field_name.lostr()) {
          case cn_usage: return usage;
          case cn_name: return name;
          case cn_comment: return comment;
          case cn_terminate: return terminate;
          case cn_img_name: return img_name;
          case cn_svg_content: return svg_content;
          case cn_svg_scale: return svg_scale;
          case cn_svg_x: return svg_x;
          case cn_svg_y: return svg_y;
          case cn_layout_json: return layout_json;
          case cn_active: return active;
          default: return base[ field_name ];
        }
      }
      // The text columns use a hard (string) cast, so a non-string value throws
      // InvalidCastException, while null becomes "" in the setter. The numeric and bool columns go
      // through Convert, so an int 2 becomes 2.0 and "true" becomes true. Every assignment runs
      // through the property setter, so values are normalised and change events fire.
      set {
        switch (field_name.lostr()) {
          case cn_usage: usage = (string)value; break;
          case cn_name: name = (string)value; break;
          case cn_comment: comment = (string)value; break;
          case cn_terminate: terminate = (string)value; break;
          case cn_img_name: img_name = (string)value; break;
          case cn_svg_content: svg_content = (string)value; break;
          case cn_svg_scale: svg_scale = Convert.ToDouble( value ); break;
          case cn_svg_x: svg_x = Convert.ToDouble( value ); break;
          case cn_svg_y: svg_y = Convert.ToDouble( value ); break;
          case cn_layout_json: layout_json = (string)value; break;
          case cn_active: active = Convert.ToBoolean( value ); break;
          default: base[ field_name ] = value; break;
        }
      }
    }

    public override void odbc2obj( string field_name, object o ) {
      switch (field_name.lostr()) {
        case cn_usage: _usage = get_string( o ); break;
        case cn_name: _name = get_string( o ); break;
        case cn_comment: _comment = get_string( o ); break;
        case cn_terminate: _terminate = get_string( o ); break;
        case cn_img_name: _img_name = get_string( o ); break;
        case cn_svg_content: _svg_content = get_string( o ); break;
        case cn_svg_scale: _svg_scale = Convert.ToDouble( o ); break;
        case cn_svg_x: _svg_x = Convert.ToDouble( o ); break;
        case cn_svg_y: _svg_y = Convert.ToDouble( o ); break;
        case cn_layout_json: _layout_json = get_string( o ); break;
        case cn_active: _active = Convert.ToBoolean( o ); break;
        default: base.odbc2obj( field_name, o ); break;
      }
    }

    /// <summary>
    /// Returns the stored fields unchanged, the counterpart of odbc2obj for writing a row.
    /// </summary>
    public override object obj2odbc( string field_name ) {
      switch (field_name.lostr()) {
        case cn_usage: return _usage;
        case cn_name: return _name;
        case cn_comment: return _comment;
        case cn_terminate: return _terminate;
        case cn_img_name: return _img_name;
        case cn_svg_content: return _svg_content;
        case cn_svg_scale: return _svg_scale;
        case cn_svg_x: return _svg_x;
        case cn_svg_y: return _svg_y;
        case cn_layout_json: return _layout_json;
        case cn_active: return _active;
        default: return base.obj2odbc( field_name );
      }
    }

    /// <summary>
    /// Starts from the base dictionary, so the base's keys come first, and adds each column of this
    /// table under its column name.
    /// </summary>
    public override Dictionary<string, object> as_dict() {
      var d = base.as_dict();
      d.set_dict( cn_usage, _usage );
      d.set_dict( cn_name, _name );
      d.set_dict( cn_comment, _comment );
      d.set_dict( cn_terminate, _terminate );
      d.set_dict( cn_img_name, _img_name );
      d.set_dict( cn_svg_content, _svg_content );
      d.set_dict( cn_svg_scale, _svg_scale );
      d.set_dict( cn_svg_x, _svg_x );
      d.set_dict( cn_svg_y, _svg_y );
      d.set_dict( cn_layout_json, _layout_json );
      d.set_dict( cn_active, _active );
      return d;
    }

    /// <summary>
    /// Each ref points at a backing field, so values read from the dictionary skip the setters:
    /// neither the null and byte-length normalisation nor the change notification applies.
    /// </summary>
    public override void extract_dict( Dictionary<string, object> d ) {
      base.extract_dict( d );
      d.try_get_dict( cn_usage, ref _usage );
      d.try_get_dict( cn_name, ref _name );
      d.try_get_dict( cn_comment, ref _comment );
      d.try_get_dict( cn_terminate, ref _terminate );
      d.try_get_dict( cn_img_name, ref _img_name );
      d.try_get_dict( cn_svg_content, ref _svg_content );
      d.try_get_dict( cn_svg_scale, ref _svg_scale );
      d.try_get_dict( cn_svg_x, ref _svg_x );
      d.try_get_dict( cn_svg_y, ref _svg_y );
      d.try_get_dict( cn_layout_json, ref _layout_json );
      d.try_get_dict( cn_active, ref _active );
    }
  }
}
