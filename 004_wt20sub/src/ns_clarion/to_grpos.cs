/*
 * Maps two SQL tables, grpos and grlager, onto classes derived from to_db_. Each class keeps one
 * protected backing field per column and exposes it through a property that normalizes input and
 * raises OnPropertyChanged with the lowercase column name. Each also describes its table in a
 * to_db_prop that create_prop builds. Values move along separate paths: the string indexer goes
 * through the properties; odbc2obj and obj2odbc, as_dict and extract_dict, and copy_from read and
 * write the raw backing fields. Length columns are Dim values stored as plain millimetre numbers.
 * A column must appear consistently in the constants, the CREATE statement, a_field, l_field_prop
 * and every switch.
 */
using System;
using System.Collections.Generic;
using System.Data.Linq.Mapping;
using ns_tools;
using ns_mat_classes;

namespace ns_clarion {
  /// <summary>
  /// Baugröße (table `grpos`)
  /// </summary>
  [Table( Name = n_dbt )]
  public partial class to_grpos : to_db_, ti_ini_dict {
    /// <summary>
    /// Used by the Table attribute and as the default table name in create_prop.
    /// </summary>
    public const string n_dbt = "grpos";
    public const string dbt_comment = "Baugröße";

    /// <summary>
    /// All constants are lowercase, which is what the switches compare with after lostr, even
    /// though the properties are named in upper case. tb_grpos.name refers to cn_NAME to sort and
    /// filter the grid.
    /// </summary>
    public const string cn_KDNR = "kdnr",
      cn_NAME = "name",
      cn_BGRID = "bgrid",
      cn_EINB = "einb",
      cn_PRIO = "prio",
      cn_MTYP = "mtyp",
      cn_HB = "hb",
      cn_LB = "lb",
      cn_HGES = "hges",
      cn_LGES = "lges",
      cn_TGES = "tges",
      cn_RAHL = "rahl",
      cn_RAHR = "rahr",
      cn_RAHO = "raho",
      cn_RAHU = "rahu",
      cn_YRASTER = "yraster";

    /// <summary>
    /// Created during type initialization by create_prop without an argument; prop() returns it for
    /// objects without their own dynamic_prop.
    /// </summary>
    public static readonly to_db_prop static_prop = create_prop();

    /// <summary>
    /// Fills in a descriptor, keeping any type, factory, table name, comment or CREATE text that
    /// the caller has already set. A preset n_dbt therefore reuses this column layout under another
    /// table name.
    /// </summary>
    public static to_db_prop create_prop( to_db_prop res = null ) {
      if (res == null)
        res = new to_db_prop();
      if (res.dbt_type == null)
        res.dbt_type = typeof( to_grpos );
      // Either branch builds objects through ts_tools.create_object; the lambda also ties each new
      // object to res through dynamic_prop, so its prop() returns res.
      if (res.create_dbt_object == null)
        if (res == static_prop)
          res.create_dbt_object = ts_tools.create_object<to_grpos>;
        else
          res.create_dbt_object = () => { var x = ts_tools.create_object<to_grpos>(); x.dynamic_prop = res; return x; };
      if (string.IsNullOrWhiteSpace( res.n_dbt ))
        res.n_dbt = n_dbt;
      if (string.IsNullOrWhiteSpace( res.dbt_comment ))
        res.dbt_comment = dbt_comment;
      // The statement is built from res.n_dbt, so with n_dbt "grpos_x" it creates `grpos_x` with
      // the same columns. The id and revision columns lead, then the columns follow in a_field
      // order; the lengths of the VARCHAR columns match the cuts in the setters and the max_len
      // entries below.
      if (string.IsNullOrWhiteSpace( res.n_dbt_create ))
        res.n_dbt_create = "CREATE TABLE IF NOT EXISTS `" + res.n_dbt + "` (`id` INT UNSIGNED NOT NULL AUTO_INCREMENT COMMENT 'Unique id', `revision` INT UNSIGNED NOT NULL DEFAULT '0' COMMENT 'Revision counter', `kdnr` INT NOT NULL DEFAULT '0' COMMENT 'Kundennummer', `name` VARCHAR(40) NOT NULL DEFAULT '' COMMENT 'Name', `bgrid` VARCHAR(20) NOT NULL DEFAULT '' COMMENT 'Baugrößen-Id', `einb` INT NOT NULL DEFAULT '0' COMMENT 'Einbau', `prio` INT NOT NULL DEFAULT '0' COMMENT 'Priorität', `mtyp` VARCHAR(20) NOT NULL DEFAULT '' COMMENT 'Maschinentyp', `hb` DOUBLE NOT NULL DEFAULT '0' COMMENT 'berippte Höhe [mm]', `lb` DOUBLE NOT NULL DEFAULT '0' COMMENT 'berippte Länge [mm]', `hges` DOUBLE NOT NULL DEFAULT '0' COMMENT 'Höhe gesamt [mm]', `lges` DOUBLE NOT NULL DEFAULT '0' COMMENT 'Länge gesamt [mm]', `tges` DOUBLE NOT NULL DEFAULT '0' COMMENT 'Bautiefe [mm]', `rahl` DOUBLE NOT NULL DEFAULT '0' COMMENT 'Rahmen links [mm]', `rahr` DOUBLE NOT NULL DEFAULT '0' COMMENT 'Rahmen rechts [mm]', `raho` DOUBLE NOT NULL DEFAULT '0' COMMENT 'Rahmen oben [mm]', `rahu` DOUBLE NOT NULL DEFAULT '0' COMMENT 'Rahmen unten [mm]', `yraster` DOUBLE NOT NULL DEFAULT '0' COMMENT 'Raster [mm]', UNIQUE INDEX `id` (`id`)) COMMENT=" + res.dbt_comment.quote_sql_string() + ";";
      // The comment and title come from the class constant, and rows sort by the name column.
      res.l_dbt_prop = new Dictionary<string, object>() { { "comment", dbt_comment }, { "sort", cn_NAME }, { "title", dbt_comment } };
      // Lists all 16 data columns, without id and revision, in the same order as the CREATE
      // statement.
      res.a_field = new[] { cn_KDNR, cn_NAME, cn_BGRID, cn_EINB, cn_PRIO, cn_MTYP, cn_HB, cn_LB, cn_HGES, cn_LGES, cn_TGES, cn_RAHL, cn_RAHR, cn_RAHO, cn_RAHU, cn_YRASTER };
      // A supplied dictionary is kept, but Add throws ArgumentException on any key that is already
      // present, so create_prop cannot be applied twice to the same res.
      if (res.l_field_prop == null)
        res.l_field_prop = new Dictionary<string, Dictionary<string, object>>();
      // The id and revision names come from the base class; they only get type metadata, with no
      // header.
      res.l_field_prop.Add( cn_id, new Dictionary<string, object>() { { "type_name", "int" } } );
      res.l_field_prop.Add( cn_revision, new Dictionary<string, object>() { { "comment", "revision counter" }, { "type_name", "int" } } );
      res.l_field_prop.Add( cn_KDNR, new Dictionary<string, object>() { { "comment", "Kundennummer" }, { "head", "Kundennummer" }, { "type_name", "int" } } );
      // The max_len of 40 matches VARCHAR(40) and the cut_utf8_bytes(40) in the NAME setter; these
      // three must change together.
      res.l_field_prop.Add( cn_NAME, new Dictionary<string, object>() { { "max_len", 40 }, { "comment", "Name" }, { "head", "Name" }, { "type_name", "string" } } );
      res.l_field_prop.Add( cn_BGRID, new Dictionary<string, object>() { { "max_len", 20 }, { "comment", "Baugrößen-Id" }, { "head", "Baugrößen-Id" }, { "type_name", "string" } } );
      res.l_field_prop.Add( cn_EINB, new Dictionary<string, object>() { { "comment", "Einbau" }, { "head", "Einbau" }, { "type_name", "int" } } );
      res.l_field_prop.Add( cn_PRIO, new Dictionary<string, object>() { { "comment", "Priorität" }, { "head", "Priorität" }, { "type_name", "int" } } );
      res.l_field_prop.Add( cn_MTYP, new Dictionary<string, object>() { { "max_len", 20 }, { "comment", "Maschinentyp" }, { "head", "Maschinentyp" }, { "type_name", "string" } } );
      // The dim "mm" entry matches the Dim.mm factor in the HB property, which turns the stored
      // number into a length.
      res.l_field_prop.Add( cn_HB, new Dictionary<string, object>() { { "comment", "berippte Höhe" }, { "head", "berippte Höhe" }, { "dim", "mm" }, { "type_name", "Dim" } } );
      res.l_field_prop.Add( cn_LB, new Dictionary<string, object>() { { "comment", "berippte Länge" }, { "head", "berippte Länge" }, { "dim", "mm" }, { "type_name", "Dim" } } );
      res.l_field_prop.Add( cn_HGES, new Dictionary<string, object>() { { "comment", "Höhe gesamt" }, { "head", "Höhe gesamt" }, { "dim", "mm" }, { "type_name", "Dim" } } );
      res.l_field_prop.Add( cn_LGES, new Dictionary<string, object>() { { "comment", "Länge gesamt" }, { "head", "Länge gesamt" }, { "dim", "mm" }, { "type_name", "Dim" } } );
      res.l_field_prop.Add( cn_TGES, new Dictionary<string, object>() { { "comment", "Bautiefe" }, { "head", "Bautiefe" }, { "dim", "mm" }, { "type_name", "Dim" } } );
      res.l_field_prop.Add( cn_RAHL, new Dictionary<string, object>() { { "comment", "Rahmen links" }, { "head", "Rahmen links" }, { "dim", "mm" }, { "type_name", "Dim" } } );
      res.l_field_prop.Add( cn_RAHR, new Dictionary<string, object>() { { "comment", "Rahmen rechts" }, { "head", "Rahmen rechts" }, { "dim", "mm" }, { "type_name", "Dim" } } );
      res.l_field_prop.Add( cn_RAHO, new Dictionary<string, object>() { { "comment", "Rahmen oben" }, { "head", "Rahmen oben" }, { "dim", "mm" }, { "type_name", "Dim" } } );
      res.l_field_prop.Add( cn_RAHU, new Dictionary<string, object>() { { "comment", "Rahmen unten" }, { "head", "Rahmen unten" }, { "dim", "mm" }, { "type_name", "Dim" } } );
      res.l_field_prop.Add( cn_YRASTER, new Dictionary<string, object>() { { "comment", "Raster" }, { "head", "Raster" }, { "dim", "mm" }, { "type_name", "Dim" } } );
      // Both sets are reset to empty, so no column of this table is lazy or a fragment.
      res.l_lazy = new HashSet<string>();
      res.l_fragment = new HashSet<string>();
      // Attaches this class's modify_calc to the descriptor.
      res.modify_calc = modify_calc;
      // This call runs after every member above has been assigned.
      res.finish_create_prop();
      return res;
    }

    /// <summary>
    /// The per-object descriptor, if set, wins over the shared static one.
    /// </summary>
    public override to_db_prop prop() => dynamic_prop ?? static_prop;

    #region fields

    /// <summary>
    /// A plain int column: the setter returns early when the value is unchanged, so no notification
    /// is raised for repeated assignments.
    /// </summary>
    protected int _KDNR = 0;
    /// <summary> Kundennummer </summary>
    [Column( Storage = nameof( _KDNR ), DbType = "INT NOT NULL DEFAULT '0'" )]
    public int KDNR { get => _KDNR; set { if (value == _KDNR) return; _KDNR = value; OnPropertyChanged( cn_KDNR ); } }

    /// <summary>
    /// The setter maps null to "" and then applies cut_utf8_bytes(40), the same 40 as the column.
    /// It compares the cut value, so a long string that cuts to the current name raises nothing.
    /// </summary>
    protected string _NAME = "";
    /// <summary> Name </summary>
    [Column( Storage = nameof( _NAME ), DbType = "VARCHAR(40) NOT NULL DEFAULT ''" )]
    public string NAME { get => _NAME; set { var v = (value ?? "").cut_utf8_bytes( 40 ); if (v == _NAME) return; _NAME = v; OnPropertyChanged( cn_NAME ); } }

    /// <summary>
    /// Same scheme as NAME with a limit of 20.
    /// </summary>
    protected string _BGRID = "";
    /// <summary> Baugrößen-Id </summary>
    [Column( Storage = nameof( _BGRID ), DbType = "VARCHAR(20) NOT NULL DEFAULT ''" )]
    public string BGRID { get => _BGRID; set { var v = (value ?? "").cut_utf8_bytes( 20 ); if (v == _BGRID) return; _BGRID = v; OnPropertyChanged( cn_BGRID ); } }

    /// <summary>
    /// Here Einbau is an int, whereas in to_grlager the column of the same name is a VARCHAR(10)
    /// string, so the indexer setter needs a number here.
    /// </summary>
    protected int _EINB = 0;
    /// <summary> Einbau </summary>
    [Column( Storage = nameof( _EINB ), DbType = "INT NOT NULL DEFAULT '0'" )]
    public int EINB { get => _EINB; set { if (value == _EINB) return; _EINB = value; OnPropertyChanged( cn_EINB ); } }

    /// <summary>
    /// A plain int with the same early-return setter as KDNR.
    /// </summary>
    protected int _PRIO = 0;
    /// <summary> Priorität </summary>
    [Column( Storage = nameof( _PRIO ), DbType = "INT NOT NULL DEFAULT '0'" )]
    public int PRIO { get => _PRIO; set { if (value == _PRIO) return; _PRIO = value; OnPropertyChanged( cn_PRIO ); } }

    /// <summary>
    /// Cut to 20 like BGRID; the VARCHAR(20) column, the max_len and the setter must stay equal.
    /// </summary>
    protected string _MTYP = "";
    /// <summary> Maschinentyp </summary>
    [Column( Storage = nameof( _MTYP ), DbType = "VARCHAR(20) NOT NULL DEFAULT ''" )]
    public string MTYP { get => _MTYP; set { var v = (value ?? "").cut_utf8_bytes( 20 ); if (v == _MTYP) return; _MTYP = v; OnPropertyChanged( cn_MTYP ); } }

    /// <summary>
    /// Holds millimetres as a double. The getter multiplies by Dim.mm; the setter divides by Dim.mm
    /// and converts with dim2r. Assigning 350 * Dim.mm stores 350.0 and reads back as 350 * Dim.mm.
    /// </summary>
    protected double _HB = 0.0;
    /// <summary> berippte Höhe </summary>
    [Column( Storage = nameof( _HB ), DbType = "DOUBLE NOT NULL DEFAULT '0'" )]
    public Dim HB { get => _HB * Dim.mm; set { var v = (value / (Dim.mm)).dim2r(); if (v == _HB) return; _HB = v; OnPropertyChanged( cn_HB ); } }

    /// <summary>
    /// Same millimetre scheme as HB; only the number reaches the database, never the unit.
    /// </summary>
    protected double _LB = 0.0;
    /// <summary> berippte Länge </summary>
    [Column( Storage = nameof( _LB ), DbType = "DOUBLE NOT NULL DEFAULT '0'" )]
    public Dim LB { get => _LB * Dim.mm; set { var v = (value / (Dim.mm)).dim2r(); if (v == _LB) return; _LB = v; OnPropertyChanged( cn_LB ); } }

    /// <summary>
    /// The overall height uses the same millimetre storage and conversion as the finned height HB.
    /// </summary>
    protected double _HGES = 0.0;
    /// <summary> Höhe gesamt </summary>
    [Column( Storage = nameof( _HGES ), DbType = "DOUBLE NOT NULL DEFAULT '0'" )]
    public Dim HGES { get => _HGES * Dim.mm; set { var v = (value / (Dim.mm)).dim2r(); if (v == _HGES) return; _HGES = v; OnPropertyChanged( cn_HGES ); } }

    /// <summary>
    /// The overall length uses millimetre storage like the other length columns.
    /// </summary>
    protected double _LGES = 0.0;
    /// <summary> Länge gesamt </summary>
    [Column( Storage = nameof( _LGES ), DbType = "DOUBLE NOT NULL DEFAULT '0'" )]
    public Dim LGES { get => _LGES * Dim.mm; set { var v = (value / (Dim.mm)).dim2r(); if (v == _LGES) return; _LGES = v; OnPropertyChanged( cn_LGES ); } }

    /// <summary>
    /// The depth uses millimetre storage; its comment in the CREATE text reads Bautiefe.
    /// </summary>
    protected double _TGES = 0.0;
    /// <summary> Bautiefe </summary>
    [Column( Storage = nameof( _TGES ), DbType = "DOUBLE NOT NULL DEFAULT '0'" )]
    public Dim TGES { get => _TGES * Dim.mm; set { var v = (value / (Dim.mm)).dim2r(); if (v == _TGES) return; _TGES = v; OnPropertyChanged( cn_TGES ); } }

    /// <summary>
    /// The four frame columns share the millimetre scheme and are listed in the order left, right,
    /// top, bottom, which matches a_field and the CREATE text.
    /// </summary>
    protected double _RAHL = 0.0;
    /// <summary> Rahmen links </summary>
    [Column( Storage = nameof( _RAHL ), DbType = "DOUBLE NOT NULL DEFAULT '0'" )]
    public Dim RAHL { get => _RAHL * Dim.mm; set { var v = (value / (Dim.mm)).dim2r(); if (v == _RAHL) return; _RAHL = v; OnPropertyChanged( cn_RAHL ); } }

    protected double _RAHR = 0.0;
    /// <summary> Rahmen rechts </summary>
    [Column( Storage = nameof( _RAHR ), DbType = "DOUBLE NOT NULL DEFAULT '0'" )]
    public Dim RAHR { get => _RAHR * Dim.mm; set { var v = (value / (Dim.mm)).dim2r(); if (v == _RAHR) return; _RAHR = v; OnPropertyChanged( cn_RAHR ); } }

    protected double _RAHO = 0.0;
    /// <summary> Rahmen oben </summary>
    [Column( Storage = nameof( _RAHO ), DbType = "DOUBLE NOT NULL DEFAULT '0'" )]
    public Dim RAHO { get => _RAHO * Dim.mm; set { var v = (value / (Dim.mm)).dim2r(); if (v == _RAHO) return; _RAHO = v; OnPropertyChanged( cn_RAHO ); } }

    protected double _RAHU = 0.0;
    /// <summary> Rahmen unten </summary>
    [Column( Storage = nameof( _RAHU ), DbType = "DOUBLE NOT NULL DEFAULT '0'" )]
    public Dim RAHU { get => _RAHU * Dim.mm; set { var v = (value / (Dim.mm)).dim2r(); if (v == _RAHU) return; _RAHU = v; OnPropertyChanged( cn_RAHU ); } }

    /// <summary>
    /// The grid value is a Dim in millimetres here; in to_grlager, W_YRASTER is instead a 20-byte
    /// string.
    /// </summary>
    protected double _YRASTER = 0.0;
    /// <summary> Raster </summary>
    [Column( Storage = nameof( _YRASTER ), DbType = "DOUBLE NOT NULL DEFAULT '0'" )]
    public Dim YRASTER { get => _YRASTER * Dim.mm; set { var v = (value / (Dim.mm)).dim2r(); if (v == _YRASTER) return; _YRASTER = v; OnPropertyChanged( cn_YRASTER ); } }
    #endregion

    /// <summary>
    /// The cast throws InvalidCastException for any other type. Every backing field is copied
    /// directly, without cuts or notifications, and dirty is copied after base.copy_from and the
    /// fields.
    /// </summary>
    public override void copy_from( object src0 ) {
      var src = (to_grpos)src0;
      base.copy_from( src );
      _KDNR = src._KDNR;
      _NAME = src._NAME;
      _BGRID = src._BGRID;
      _EINB = src._EINB;
      _PRIO = src._PRIO;
      _MTYP = src._MTYP;
      _HB = src._HB;
      _LB = src._LB;
      _HGES = src._HGES;
      _LGES = src._LGES;
      _TGES = src._TGES;
      _RAHL = src._RAHL;
      _RAHR = src._RAHR;
      _RAHO = src._RAHO;
      _RAHU = src._RAHU;
      _YRASTER = src._YRASTER;
      dirty = src.dirty;
    }

    /// <summary>
    /// Matches the name after lostr against the lowercase constants; unknown names go to the base
    /// indexer. Length columns are returned as Dim, not as the stored millimetre double.
    /// </summary>
    public override object this[ string field_name ] {
      get {
        switch (field_name.lostr()) {
          case cn_KDNR: return KDNR;
          case cn_NAME: return NAME;
          case cn_BGRID: return BGRID;
          case cn_EINB: return EINB;
          case cn_PRIO: return PRIO;
          case cn_MTYP: return MTYP;
          case cn_HB: return HB;
          case cn_LB: return LB;
          case cn_HGES: return HGES;
          case cn_LGES: return LGES;
          case cn_TGES: return TGES;
          case cn_RAHL: return RAHL;
          case cn_RAHR: return RAHR;
          case cn_RAHO: return RAHO;
          case cn_RAHU: return RAHU;
          case cn_YRASTER: return YRASTER;
          default: return base[ field_name ];
        }
      }
      // Writes go through the properties, so cuts, unit conversion and notification apply.
      set {
        switch (field_name.lostr()) {
          // Convert.ToInt32 accepts strings and other numeric types and turns null into 0. A
          // double is rounded to the nearest even integer, so 2.5 becomes 2.
          case cn_KDNR: KDNR = Convert.ToInt32( value ); break;
          // The cast throws InvalidCastException on a non-string; null passes, and the setter then
          // turns it into "".
          case cn_NAME: NAME = (string)value; break;
          case cn_BGRID: BGRID = (string)value; break;
          case cn_EINB: EINB = Convert.ToInt32( value ); break;
          case cn_PRIO: PRIO = Convert.ToInt32( value ); break;
          case cn_MTYP: MTYP = (string)value; break;
          // The (Dim) cast needs a Dim object; a boxed double or a string throws
          // InvalidCastException.
          case cn_HB: HB = (Dim)value; break;
          case cn_LB: LB = (Dim)value; break;
          case cn_HGES: HGES = (Dim)value; break;
          case cn_LGES: LGES = (Dim)value; break;
          case cn_TGES: TGES = (Dim)value; break;
          case cn_RAHL: RAHL = (Dim)value; break;
          case cn_RAHR: RAHR = (Dim)value; break;
          case cn_RAHO: RAHO = (Dim)value; break;
          case cn_RAHU: RAHU = (Dim)value; break;
          case cn_YRASTER: YRASTER = (Dim)value; break;
          // Names not handled here fall through to the base setter.
          default: base[ field_name ] = value; break;
        }
      }
    }

    /// <summary>
    /// Loads a database value straight into the backing field, with no cut and no notification.
    /// </summary>
    public override void odbc2obj( string field_name, object o ) {
      switch (field_name.lostr()) {
        // Convert.ToInt32 throws InvalidCastException on DBNull, which the NOT NULL columns keep
        // from occurring.
        case cn_KDNR: _KDNR = Convert.ToInt32( o ); break;
        // Strings go through the base helper get_string rather than a plain cast.
        case cn_NAME: _NAME = get_string( o ); break;
        case cn_BGRID: _BGRID = get_string( o ); break;
        case cn_EINB: _EINB = Convert.ToInt32( o ); break;
        case cn_PRIO: _PRIO = Convert.ToInt32( o ); break;
        case cn_MTYP: _MTYP = get_string( o ); break;
        // The DOUBLE column already holds millimetres, so the number is stored unchanged.
        case cn_HB: _HB = Convert.ToDouble( o ); break;
        case cn_LB: _LB = Convert.ToDouble( o ); break;
        case cn_HGES: _HGES = Convert.ToDouble( o ); break;
        case cn_LGES: _LGES = Convert.ToDouble( o ); break;
        case cn_TGES: _TGES = Convert.ToDouble( o ); break;
        case cn_RAHL: _RAHL = Convert.ToDouble( o ); break;
        case cn_RAHR: _RAHR = Convert.ToDouble( o ); break;
        case cn_RAHO: _RAHO = Convert.ToDouble( o ); break;
        case cn_RAHU: _RAHU = Convert.ToDouble( o ); break;
        case cn_YRASTER: _YRASTER = Convert.ToDouble( o ); break;
        default: base.odbc2obj( field_name, o ); break;
      }
    }

    /// <summary>
    /// Returns raw backing values for the database: lengths as millimetre doubles and strings as
    /// stored.
    /// </summary>
    public override object obj2odbc( string field_name ) {
      switch (field_name.lostr()) {
        case cn_KDNR: return _KDNR;
        case cn_NAME: return _NAME;
        case cn_BGRID: return _BGRID;
        case cn_EINB: return _EINB;
        case cn_PRIO: return _PRIO;
        case cn_MTYP: return _MTYP;
        case cn_HB: return _HB;
        case cn_LB: return _LB;
        case cn_HGES: return _HGES;
        case cn_LGES: return _LGES;
        case cn_TGES: return _TGES;
        case cn_RAHL: return _RAHL;
        case cn_RAHR: return _RAHR;
        case cn_RAHO: return _RAHO;
        case cn_RAHU: return _RAHU;
        case cn_YRASTER: return _YRASTER;
        default: return base.obj2odbc( field_name );
      }
    }

    /// <summary>
    /// Base entries first, then each column under its name with the raw value, so lengths are
    /// written as millimetre numbers.
    /// </summary>
    public override Dictionary<string, object> as_dict() {
      var d = base.as_dict();
      d.set_dict( cn_KDNR, _KDNR );
      d.set_dict( cn_NAME, _NAME );
      d.set_dict( cn_BGRID, _BGRID );
      d.set_dict( cn_EINB, _EINB );
      d.set_dict( cn_PRIO, _PRIO );
      d.set_dict( cn_MTYP, _MTYP );
      d.set_dict( cn_HB, _HB );
      d.set_dict( cn_LB, _LB );
      d.set_dict( cn_HGES, _HGES );
      d.set_dict( cn_LGES, _LGES );
      d.set_dict( cn_TGES, _TGES );
      d.set_dict( cn_RAHL, _RAHL );
      d.set_dict( cn_RAHR, _RAHR );
      d.set_dict( cn_RAHO, _RAHO );
      d.set_dict( cn_RAHU, _RAHU );
      d.set_dict( cn_YRASTER, _YRASTER );
      return d;
    }

    /// <summary>
    /// Reads into the backing fields directly, bypassing the setters, after the base class has read
    /// its own entries.
    /// </summary>
    public override void extract_dict( Dictionary<string, object> d ) {
      base.extract_dict( d );
      d.try_get_dict( cn_KDNR, ref _KDNR );
      d.try_get_dict( cn_NAME, ref _NAME );
      d.try_get_dict( cn_BGRID, ref _BGRID );
      d.try_get_dict( cn_EINB, ref _EINB );
      d.try_get_dict( cn_PRIO, ref _PRIO );
      d.try_get_dict( cn_MTYP, ref _MTYP );
      d.try_get_dict( cn_HB, ref _HB );
      d.try_get_dict( cn_LB, ref _LB );
      d.try_get_dict( cn_HGES, ref _HGES );
      d.try_get_dict( cn_LGES, ref _LGES );
      d.try_get_dict( cn_TGES, ref _TGES );
      d.try_get_dict( cn_RAHL, ref _RAHL );
      d.try_get_dict( cn_RAHR, ref _RAHR );
      d.try_get_dict( cn_RAHO, ref _RAHO );
      d.try_get_dict( cn_RAHU, ref _RAHU );
      d.try_get_dict( cn_YRASTER, ref _YRASTER );
    }
  }

  /// <summary>
  /// Lagergerät (table `grlager`)
  /// </summary>
  [Table( Name = n_dbt )]
  public partial class to_grlager : to_db_, ti_ini_dict {
    /// <summary>
    /// Used by the Table attribute and as the default table name in create_prop.
    /// </summary>
    public const string n_dbt = "grlager";
    public const string dbt_comment = "Lagergerät";

    /// <summary>
    /// All constants are lowercase to match the switches after lostr. Several names such as kdnr,
    /// name, einb, hb and the frame columns repeat those of to_grpos, but here they are separate
    /// constants with partly different types.
    /// </summary>
    public const string cn_KDNR = "kdnr",
      cn_LAGERKZ = "lagerkz",
      cn_NAME = "name",
      cn_ZEICHNUNG = "zeichnung",
      cn_STDRECH = "stdrech",
      cn_GROESSE = "groesse",
      cn_ANZAHL = "anzahl",
      cn_EINB = "einb",
      cn_SEITE = "seite",
      cn_EAL = "eal",
      cn_MEDIUM = "medium",
      cn_WTTYP = "wttyp",
      cn_ROHR = "rohr",
      cn_ROHMAT = "rohmat",
      cn_ROHFORM = "rohform",
      cn_ROHD1 = "rohd1",
      cn_ROHD2 = "rohd2",
      cn_ROHSTAERKE = "rohstaerke",
      cn_LAGKEY = "lagkey",
      cn_LAMMAT = "lammat",
      cn_LAMFORM = "lamform",
      cn_LAMSTAERKE = "lamstaerke",
      cn_BESKEY = "beskey",
      cn_SAMMAT = "sammat",
      cn_SAMDIM = "samdim",
      cn_EINANZ = "einanz",
      cn_EINDIM = "eindim",
      cn_AUSANZ = "ausanz",
      cn_AUSDIM = "ausdim",
      cn_RAHMAT = "rahmat",
      cn_RAHSTAERKE = "rahstaerke",
      cn_FLAMAT = "flamat",
      cn_HB = "hb",
      cn_LB = "lb",
      cn_TB = "tb",
      cn_HGES = "hges",
      cn_LGES = "lges",
      cn_TGES = "tges",
      cn_RAHO = "raho",
      cn_RAHU = "rahu",
      cn_RAHL = "rahl",
      cn_RAHR = "rahr",
      cn_ANZ = "anz",
      cn_RH = "rh",
      cn_RR = "rr",
      cn_K = "k",
      cn_LAMTEIL = "lamteil",
      cn_ANZFL = "anzfl",
      cn_PRTAU = "prtau",
      cn_PRFL = "prfl",
      cn_ARTNR = "artnr",
      cn_CODE = "code",
      cn_W_TYP = "w_typ",
      cn_W_L1 = "w_l1",
      cn_W_L = "w_l",
      cn_W_BH = "w_bh",
      cn_W_BL = "w_bl",
      cn_W_H = "w_h",
      cn_W_H1 = "w_h1",
      cn_W_T = "w_t",
      cn_W_A = "w_a",
      cn_W_C = "w_c",
      cn_W_C1 = "w_c1",
      cn_W_D = "w_d",
      cn_W_E = "w_e",
      cn_W_F = "w_f",
      cn_W_W = "w_w",
      cn_W_X = "w_x",
      cn_W_Y = "w_y",
      cn_W_Z = "w_z",
      cn_W_BLECHL = "w_blechl",
      cn_W_UEBERL = "w_ueberl",
      cn_W_BLECHR = "w_blechr",
      cn_W_UEBERR = "w_ueberr",
      cn_W_YBIS = "w_ybis",
      cn_W_EINDIM = "w_eindim",
      cn_W_AUSDIM = "w_ausdim",
      cn_W_YRASTER = "w_yraster",
      cn_W_VKLINK = "w_vklink",
      cn_W_KOESEN = "w_koesen",
      cn_W_STAHL = "w_stahl",
      cn_W_AUSF = "w_ausf",
      cn_USER = "user",
      cn_DATUM = "datum",
      cn_BEMERKUNG = "bemerkung";

    /// <summary>
    /// Built once during type initialization; prop() falls back to it when no dynamic_prop is set.
    /// </summary>
    public static readonly to_db_prop static_prop = create_prop();

    /// <summary>
    /// Same procedure as in to_grpos: a passed descriptor keeps its preset type, factory, table
    /// name, comment and CREATE text, while the field list, metadata, lazy and fragment sets and
    /// the calculation hook are filled here.
    /// </summary>
    public static to_db_prop create_prop( to_db_prop res = null ) {
      if (res == null)
        res = new to_db_prop();
      if (res.dbt_type == null)
        res.dbt_type = typeof( to_grlager );
      // The lambda branch sets dynamic_prop on each created object, so prop() of that object
      // returns res.
      if (res.create_dbt_object == null)
        if (res == static_prop)
          res.create_dbt_object = ts_tools.create_object<to_grlager>;
        else
          res.create_dbt_object = () => { var x = ts_tools.create_object<to_grlager>(); x.dynamic_prop = res; return x; };
      if (string.IsNullOrWhiteSpace( res.n_dbt ))
        res.n_dbt = n_dbt;
      if (string.IsNullOrWhiteSpace( res.dbt_comment ))
        res.dbt_comment = dbt_comment;
      // Built from res.n_dbt, with id and revision first and the rest in a_field order. datum gets
      // a fixed DEFAULT that matches the initial value of _DATUM, and bemerkung is TEXT NOT NULL
      // without a default.
      if (string.IsNullOrWhiteSpace( res.n_dbt_create ))
        res.n_dbt_create = "CREATE TABLE IF NOT EXISTS `" + res.n_dbt + "` (`id` INT UNSIGNED NOT NULL AUTO_INCREMENT COMMENT 'Unique id', `revision` INT UNSIGNED NOT NULL DEFAULT '0' COMMENT 'Revision counter', `kdnr` INT NOT NULL DEFAULT '0' COMMENT 'Kundennummer', `lagerkz` VARCHAR(10) NOT NULL DEFAULT '' COMMENT 'Lagerkennzeichen', `name` VARCHAR(40) NOT NULL DEFAULT '' COMMENT 'Name', `zeichnung` VARCHAR(40) NOT NULL DEFAULT '' COMMENT 'Zeichnung', `stdrech` VARCHAR(10) NOT NULL DEFAULT '' COMMENT 'Standardrechnung', `groesse` VARCHAR(20) NOT NULL DEFAULT '' COMMENT 'Größe', `anzahl` INT NOT NULL DEFAULT '0' COMMENT 'Anzahl', `einb` VARCHAR(10) NOT NULL DEFAULT '' COMMENT 'Einbau', `seite` VARCHAR(10) NOT NULL DEFAULT '' COMMENT 'Seite', `eal` VARCHAR(10) NOT NULL DEFAULT '' COMMENT 'Einbaulage', `medium` VARCHAR(20) NOT NULL DEFAULT '' COMMENT 'Medium', `wttyp` VARCHAR(20) NOT NULL DEFAULT '' COMMENT 'WT-Typ', `rohr` VARCHAR(20) NOT NULL DEFAULT '' COMMENT 'Rohr', `rohmat` VARCHAR(10) NOT NULL DEFAULT '' COMMENT 'Rohrmaterial', `rohform` VARCHAR(10) NOT NULL DEFAULT '' COMMENT 'Rohrform', `rohd1` DOUBLE NOT NULL DEFAULT '0' COMMENT 'Rohrdurchmesser 1 [mm]', `rohd2` DOUBLE NOT NULL DEFAULT '0' COMMENT 'Rohrdurchmesser 2 [mm]', `rohstaerke` DOUBLE NOT NULL DEFAULT '0' COMMENT 'Rohrwandstärke [mm]', `lagkey` VARCHAR(20) NOT NULL DEFAULT '' COMMENT 'Lager-Schlüssel', `lammat` VARCHAR(10) NOT NULL DEFAULT '' COMMENT 'Lamellenmaterial', `lamform` VARCHAR(10) NOT NULL DEFAULT '' COMMENT 'Lamellenform', `lamstaerke` DOUBLE NOT NULL DEFAULT '0' COMMENT 'Lamellenstärke [mm]', `beskey` VARCHAR(20) NOT NULL DEFAULT '' COMMENT 'Beschichtung', `sammat` VARCHAR(10) NOT NULL DEFAULT '' COMMENT 'Sammlermaterial', `samdim` VARCHAR(10) NOT NULL DEFAULT '' COMMENT 'Sammler-DN', `einanz` INT NOT NULL DEFAULT '0' COMMENT 'Anzahl Eintritte', `eindim` VARCHAR(10) NOT NULL DEFAULT '' COMMENT 'Eintritt DN', `ausanz` INT NOT NULL DEFAULT '0' COMMENT 'Anzahl Austritte', `ausdim` VARCHAR(10) NOT NULL DEFAULT '' COMMENT 'Austritt DN', `rahmat` VARCHAR(10) NOT NULL DEFAULT '' COMMENT 'Rahmenmaterial', `rahstaerke` DOUBLE NOT NULL DEFAULT '0' COMMENT 'Rahmenstärke [mm]', `flamat` VARCHAR(10) NOT NULL DEFAULT '' COMMENT 'Flanschmaterial', `hb` DOUBLE NOT NULL DEFAULT '0' COMMENT 'berippte Höhe [mm]', `lb` DOUBLE NOT NULL DEFAULT '0' COMMENT 'berippte Länge [mm]', `tb` DOUBLE NOT NULL DEFAULT '0' COMMENT 'berippte Tiefe [mm]', `hges` DOUBLE NOT NULL DEFAULT '0' COMMENT 'Höhe gesamt [mm]', `lges` DOUBLE NOT NULL DEFAULT '0' COMMENT 'Länge gesamt [mm]', `tges` DOUBLE NOT NULL DEFAULT '0' COMMENT 'Tiefe gesamt [mm]', `raho` DOUBLE NOT NULL DEFAULT '0' COMMENT 'Rahmen oben [mm]', `rahu` DOUBLE NOT NULL DEFAULT '0' COMMENT 'Rahmen unten [mm]', `rahl` DOUBLE NOT NULL DEFAULT '0' COMMENT 'Rahmen links [mm]', `rahr` DOUBLE NOT NULL DEFAULT '0' COMMENT 'Rahmen rechts [mm]', `anz` INT NOT NULL DEFAULT '0' COMMENT 'Anzahl Rohre je Reihe', `rh` DOUBLE NOT NULL DEFAULT '0' COMMENT 'Rohrraster Höhe [mm]', `rr` DOUBLE NOT NULL DEFAULT '0' COMMENT 'Rohrreihen', `k` DOUBLE NOT NULL DEFAULT '0' COMMENT 'Kreise', `lamteil` DOUBLE NOT NULL DEFAULT '0' COMMENT 'Lamellenteilung [mm]', `anzfl` INT NOT NULL DEFAULT '0' COMMENT 'Anzahl Flansche', `prtau` DOUBLE NOT NULL DEFAULT '0' COMMENT 'Preis Tauscher', `prfl` DOUBLE NOT NULL DEFAULT '0' COMMENT 'Preis Flansch', `artnr` VARCHAR(30) NOT NULL DEFAULT '' COMMENT 'Artikelnummer', `code` VARCHAR(30) NOT NULL DEFAULT '' COMMENT 'Code', `w_typ` VARCHAR(20) NOT NULL DEFAULT '' COMMENT 'Werkstattmaß TYP', `w_l1` VARCHAR(20) NOT NULL DEFAULT '' COMMENT 'Werkstattmaß L1', `w_l` VARCHAR(20) NOT NULL DEFAULT '' COMMENT 'Werkstattmaß L', `w_bh` VARCHAR(20) NOT NULL DEFAULT '' COMMENT 'Werkstattmaß BH', `w_bl` VARCHAR(20) NOT NULL DEFAULT '' COMMENT 'Werkstattmaß BL', `w_h` VARCHAR(20) NOT NULL DEFAULT '' COMMENT 'Werkstattmaß H', `w_h1` VARCHAR(20) NOT NULL DEFAULT '' COMMENT 'Werkstattmaß H1', `w_t` VARCHAR(20) NOT NULL DEFAULT '' COMMENT 'Werkstattmaß T', `w_a` VARCHAR(20) NOT NULL DEFAULT '' COMMENT 'Werkstattmaß A', `w_c` VARCHAR(20) NOT NULL DEFAULT '' COMMENT 'Werkstattmaß C', `w_c1` VARCHAR(20) NOT NULL DEFAULT '' COMMENT 'Werkstattmaß C1', `w_d` VARCHAR(20) NOT NULL DEFAULT '' COMMENT 'Werkstattmaß D', `w_e` VARCHAR(20) NOT NULL DEFAULT '' COMMENT 'Werkstattmaß E', `w_f` VARCHAR(20) NOT NULL DEFAULT '' COMMENT 'Werkstattmaß F', `w_w` VARCHAR(20) NOT NULL DEFAULT '' COMMENT 'Werkstattmaß W', `w_x` VARCHAR(20) NOT NULL DEFAULT '' COMMENT 'Werkstattmaß X', `w_y` VARCHAR(20) NOT NULL DEFAULT '' COMMENT 'Werkstattmaß Y', `w_z` VARCHAR(20) NOT NULL DEFAULT '' COMMENT 'Werkstattmaß Z', `w_blechl` VARCHAR(20) NOT NULL DEFAULT '' COMMENT 'Werkstattmaß BLECHL', `w_ueberl` VARCHAR(20) NOT NULL DEFAULT '' COMMENT 'Werkstattmaß UEBERL', `w_blechr` VARCHAR(20) NOT NULL DEFAULT '' COMMENT 'Werkstattmaß BLECHR', `w_ueberr` VARCHAR(20) NOT NULL DEFAULT '' COMMENT 'Werkstattmaß UEBERR', `w_ybis` VARCHAR(20) NOT NULL DEFAULT '' COMMENT 'Werkstattmaß YBIS', `w_eindim` VARCHAR(20) NOT NULL DEFAULT '' COMMENT 'Werkstattmaß EINDIM', `w_ausdim` VARCHAR(20) NOT NULL DEFAULT '' COMMENT 'Werkstattmaß AUSDIM', `w_yraster` VARCHAR(20) NOT NULL DEFAULT '' COMMENT 'Werkstattmaß YRASTER', `w_vklink` VARCHAR(20) NOT NULL DEFAULT '' COMMENT 'Werkstattmaß VKLINK', `w_koesen` VARCHAR(20) NOT NULL DEFAULT '' COMMENT 'Werkstattmaß KOESEN', `w_stahl` VARCHAR(20) NOT NULL DEFAULT '' COMMENT 'Werkstattmaß STAHL', `w_ausf` VARCHAR(20) NOT NULL DEFAULT '' COMMENT 'Werkstattmaß AUSF', `user` VARCHAR(20) NOT NULL DEFAULT '' COMMENT 'Benutzer', `datum` DATETIME NOT NULL DEFAULT '2000-01-01 00:00:00' COMMENT 'Datum', `bemerkung` TEXT NOT NULL COMMENT 'Bemerkung', UNIQUE INDEX `id` (`id`)) COMMENT=" + res.dbt_comment.quote_sql_string() + ";";
      // The comment and title come from the class constant, and rows sort by the name column.
      res.l_dbt_prop = new Dictionary<string, object>() { { "comment", dbt_comment }, { "sort", cn_NAME }, { "title", dbt_comment } };
      // Lists every data column except id and revision, in CREATE order; adding a column means
      // extending this array as well as the statement, the metadata and every switch.
      res.a_field = new[] { cn_KDNR, cn_LAGERKZ, cn_NAME, cn_ZEICHNUNG, cn_STDRECH, cn_GROESSE, cn_ANZAHL, cn_EINB, cn_SEITE, cn_EAL, cn_MEDIUM, cn_WTTYP, cn_ROHR, cn_ROHMAT, cn_ROHFORM, cn_ROHD1, cn_ROHD2, cn_ROHSTAERKE, cn_LAGKEY, cn_LAMMAT, cn_LAMFORM, cn_LAMSTAERKE, cn_BESKEY, cn_SAMMAT, cn_SAMDIM, cn_EINANZ, cn_EINDIM, cn_AUSANZ, cn_AUSDIM, cn_RAHMAT, cn_RAHSTAERKE, cn_FLAMAT, cn_HB, cn_LB, cn_TB, cn_HGES, cn_LGES, cn_TGES, cn_RAHO, cn_RAHU, cn_RAHL, cn_RAHR, cn_ANZ, cn_RH, cn_RR, cn_K, cn_LAMTEIL, cn_ANZFL, cn_PRTAU, cn_PRFL, cn_ARTNR, cn_CODE, cn_W_TYP, cn_W_L1, cn_W_L, cn_W_BH, cn_W_BL, cn_W_H, cn_W_H1, cn_W_T, cn_W_A, cn_W_C, cn_W_C1, cn_W_D, cn_W_E, cn_W_F, cn_W_W, cn_W_X, cn_W_Y, cn_W_Z, cn_W_BLECHL, cn_W_UEBERL, cn_W_BLECHR, cn_W_UEBERR, cn_W_YBIS, cn_W_EINDIM, cn_W_AUSDIM, cn_W_YRASTER, cn_W_VKLINK, cn_W_KOESEN, cn_W_STAHL, cn_W_AUSF, cn_USER, cn_DATUM, cn_BEMERKUNG };
      // A supplied dictionary is kept, but each Add throws ArgumentException on a key that is
      // already present.
      if (res.l_field_prop == null)
        res.l_field_prop = new Dictionary<string, Dictionary<string, object>>();
      res.l_field_prop.Add( cn_id, new Dictionary<string, object>() { { "type_name", "int" } } );
      res.l_field_prop.Add( cn_revision, new Dictionary<string, object>() { { "comment", "revision counter" }, { "type_name", "int" } } );
      res.l_field_prop.Add( cn_KDNR, new Dictionary<string, object>() { { "comment", "Kundennummer" }, { "head", "Kundennummer" }, { "type_name", "int" } } );
      res.l_field_prop.Add( cn_LAGERKZ, new Dictionary<string, object>() { { "max_len", 10 }, { "comment", "Lagerkennzeichen" }, { "head", "Lagerkennzeichen" }, { "type_name", "string" } } );
      res.l_field_prop.Add( cn_NAME, new Dictionary<string, object>() { { "max_len", 40 }, { "comment", "Name" }, { "head", "Name" }, { "type_name", "string" } } );
      res.l_field_prop.Add( cn_ZEICHNUNG, new Dictionary<string, object>() { { "max_len", 40 }, { "comment", "Zeichnung" }, { "head", "Zeichnung" }, { "type_name", "string" } } );
      res.l_field_prop.Add( cn_STDRECH, new Dictionary<string, object>() { { "max_len", 10 }, { "comment", "Standardrechnung" }, { "head", "Standardrechnung" }, { "type_name", "string" } } );
      res.l_field_prop.Add( cn_GROESSE, new Dictionary<string, object>() { { "max_len", 20 }, { "comment", "Größe" }, { "head", "Größe" }, { "type_name", "string" } } );
      res.l_field_prop.Add( cn_ANZAHL, new Dictionary<string, object>() { { "comment", "Anzahl" }, { "head", "Anzahl" }, { "type_name", "int" } } );
      // Einbau is a string of up to 10 bytes here, unlike the int column of the same name in
      // to_grpos.
      res.l_field_prop.Add( cn_EINB, new Dictionary<string, object>() { { "max_len", 10 }, { "comment", "Einbau" }, { "head", "Einbau" }, { "type_name", "string" } } );
      res.l_field_prop.Add( cn_SEITE, new Dictionary<string, object>() { { "max_len", 10 }, { "comment", "Seite" }, { "head", "Seite" }, { "type_name", "string" } } );
      res.l_field_prop.Add( cn_EAL, new Dictionary<string, object>() { { "max_len", 10 }, { "comment", "Einbaulage" }, { "head", "Einbaulage" }, { "type_name", "string" } } );
      res.l_field_prop.Add( cn_MEDIUM, new Dictionary<string, object>() { { "max_len", 20 }, { "comment", "Medium" }, { "head", "Medium" }, { "type_name", "string" } } );
      res.l_field_prop.Add( cn_WTTYP, new Dictionary<string, object>() { { "max_len", 20 }, { "comment", "WT-Typ" }, { "head", "WT-Typ" }, { "type_name", "string" } } );
      res.l_field_prop.Add( cn_ROHR, new Dictionary<string, object>() { { "max_len", 20 }, { "comment", "Rohr" }, { "head", "Rohr" }, { "type_name", "string" } } );
      res.l_field_prop.Add( cn_ROHMAT, new Dictionary<string, object>() { { "max_len", 10 }, { "comment", "Rohrmaterial" }, { "head", "Rohrmaterial" }, { "type_name", "string" } } );
      res.l_field_prop.Add( cn_ROHFORM, new Dictionary<string, object>() { { "max_len", 10 }, { "comment", "Rohrform" }, { "head", "Rohrform" }, { "type_name", "string" } } );
      // The pipe dimensions are Dim columns in millimetres, like the frame and finned measures
      // further down.
      res.l_field_prop.Add( cn_ROHD1, new Dictionary<string, object>() { { "comment", "Rohrdurchmesser 1" }, { "head", "Rohrdurchmesser 1" }, { "dim", "mm" }, { "type_name", "Dim" } } );
      res.l_field_prop.Add( cn_ROHD2, new Dictionary<string, object>() { { "comment", "Rohrdurchmesser 2" }, { "head", "Rohrdurchmesser 2" }, { "dim", "mm" }, { "type_name", "Dim" } } );
      res.l_field_prop.Add( cn_ROHSTAERKE, new Dictionary<string, object>() { { "comment", "Rohrwandstärke" }, { "head", "Rohrwandstärke" }, { "dim", "mm" }, { "type_name", "Dim" } } );
      res.l_field_prop.Add( cn_LAGKEY, new Dictionary<string, object>() { { "max_len", 20 }, { "comment", "Lager-Schlüssel" }, { "head", "Lager-Schlüssel" }, { "type_name", "string" } } );
      res.l_field_prop.Add( cn_LAMMAT, new Dictionary<string, object>() { { "max_len", 10 }, { "comment", "Lamellenmaterial" }, { "head", "Lamellenmaterial" }, { "type_name", "string" } } );
      res.l_field_prop.Add( cn_LAMFORM, new Dictionary<string, object>() { { "max_len", 10 }, { "comment", "Lamellenform" }, { "head", "Lamellenform" }, { "type_name", "string" } } );
      res.l_field_prop.Add( cn_LAMSTAERKE, new Dictionary<string, object>() { { "comment", "Lamellenstärke" }, { "head", "Lamellenstärke" }, { "dim", "mm" }, { "type_name", "Dim" } } );
      res.l_field_prop.Add( cn_BESKEY, new Dictionary<string, object>() { { "max_len", 20 }, { "comment", "Beschichtung" }, { "head", "Beschichtung" }, { "type_name", "string" } } );
      res.l_field_prop.Add( cn_SAMMAT, new Dictionary<string, object>() { { "max_len", 10 }, { "comment", "Sammlermaterial" }, { "head", "Sammlermaterial" }, { "type_name", "string" } } );
      res.l_field_prop.Add( cn_SAMDIM, new Dictionary<string, object>() { { "max_len", 10 }, { "comment", "Sammler-DN" }, { "head", "Sammler-DN" }, { "type_name", "string" } } );
      res.l_field_prop.Add( cn_EINANZ, new Dictionary<string, object>() { { "comment", "Anzahl Eintritte" }, { "head", "Anzahl Eintritte" }, { "type_name", "int" } } );
      res.l_field_prop.Add( cn_EINDIM, new Dictionary<string, object>() { { "max_len", 10 }, { "comment", "Eintritt DN" }, { "head", "Eintritt DN" }, { "type_name", "string" } } );
      res.l_field_prop.Add( cn_AUSANZ, new Dictionary<string, object>() { { "comment", "Anzahl Austritte" }, { "head", "Anzahl Austritte" }, { "type_name", "int" } } );
      res.l_field_prop.Add( cn_AUSDIM, new Dictionary<string, object>() { { "max_len", 10 }, { "comment", "Austritt DN" }, { "head", "Austritt DN" }, { "type_name", "string" } } );
      res.l_field_prop.Add( cn_RAHMAT, new Dictionary<string, object>() { { "max_len", 10 }, { "comment", "Rahmenmaterial" }, { "head", "Rahmenmaterial" }, { "type_name", "string" } } );
      res.l_field_prop.Add( cn_RAHSTAERKE, new Dictionary<string, object>() { { "comment", "Rahmenstärke" }, { "head", "Rahmenstärke" }, { "dim", "mm" }, { "type_name", "Dim" } } );
      res.l_field_prop.Add( cn_FLAMAT, new Dictionary<string, object>() { { "max_len", 10 }, { "comment", "Flanschmaterial" }, { "head", "Flanschmaterial" }, { "type_name", "string" } } );
      res.l_field_prop.Add( cn_HB, new Dictionary<string, object>() { { "comment", "berippte Höhe" }, { "head", "berippte Höhe" }, { "dim", "mm" }, { "type_name", "Dim" } } );
      res.l_field_prop.Add( cn_LB, new Dictionary<string, object>() { { "comment", "berippte Länge" }, { "head", "berippte Länge" }, { "dim", "mm" }, { "type_name", "Dim" } } );
      res.l_field_prop.Add( cn_TB, new Dictionary<string, object>() { { "comment", "berippte Tiefe" }, { "head", "berippte Tiefe" }, { "dim", "mm" }, { "type_name", "Dim" } } );
      res.l_field_prop.Add( cn_HGES, new Dictionary<string, object>() { { "comment", "Höhe gesamt" }, { "head", "Höhe gesamt" }, { "dim", "mm" }, { "type_name", "Dim" } } );
      res.l_field_prop.Add( cn_LGES, new Dictionary<string, object>() { { "comment", "Länge gesamt" }, { "head", "Länge gesamt" }, { "dim", "mm" }, { "type_name", "Dim" } } );
      res.l_field_prop.Add( cn_TGES, new Dictionary<string, object>() { { "comment", "Tiefe gesamt" }, { "head", "Tiefe gesamt" }, { "dim", "mm" }, { "type_name", "Dim" } } );
      res.l_field_prop.Add( cn_RAHO, new Dictionary<string, object>() { { "comment", "Rahmen oben" }, { "head", "Rahmen oben" }, { "dim", "mm" }, { "type_name", "Dim" } } );
      res.l_field_prop.Add( cn_RAHU, new Dictionary<string, object>() { { "comment", "Rahmen unten" }, { "head", "Rahmen unten" }, { "dim", "mm" }, { "type_name", "Dim" } } );
      res.l_field_prop.Add( cn_RAHL, new Dictionary<string, object>() { { "comment", "Rahmen links" }, { "head", "Rahmen links" }, { "dim", "mm" }, { "type_name", "Dim" } } );
      res.l_field_prop.Add( cn_RAHR, new Dictionary<string, object>() { { "comment", "Rahmen rechts" }, { "head", "Rahmen rechts" }, { "dim", "mm" }, { "type_name", "Dim" } } );
      res.l_field_prop.Add( cn_ANZ, new Dictionary<string, object>() { { "comment", "Anzahl Rohre je Reihe" }, { "head", "Anzahl Rohre je Reihe" }, { "type_name", "int" } } );
      res.l_field_prop.Add( cn_RH, new Dictionary<string, object>() { { "comment", "Rohrraster Höhe" }, { "head", "Rohrraster Höhe" }, { "dim", "mm" }, { "type_name", "Dim" } } );
      // Rohrreihen and Kreise have type_name double and no dim, so they stay plain numbers without
      // unit conversion.
      res.l_field_prop.Add( cn_RR, new Dictionary<string, object>() { { "comment", "Rohrreihen" }, { "head", "Rohrreihen" }, { "type_name", "double" } } );
      res.l_field_prop.Add( cn_K, new Dictionary<string, object>() { { "comment", "Kreise" }, { "head", "Kreise" }, { "type_name", "double" } } );
      res.l_field_prop.Add( cn_LAMTEIL, new Dictionary<string, object>() { { "comment", "Lamellenteilung" }, { "head", "Lamellenteilung" }, { "dim", "mm" }, { "type_name", "Dim" } } );
      res.l_field_prop.Add( cn_ANZFL, new Dictionary<string, object>() { { "comment", "Anzahl Flansche" }, { "head", "Anzahl Flansche" }, { "type_name", "int" } } );
      // The two prices are plain doubles without a currency dim, unlike the price of to_artikel.
      res.l_field_prop.Add( cn_PRTAU, new Dictionary<string, object>() { { "comment", "Preis Tauscher" }, { "head", "Preis Tauscher" }, { "type_name", "double" } } );
      res.l_field_prop.Add( cn_PRFL, new Dictionary<string, object>() { { "comment", "Preis Flansch" }, { "head", "Preis Flansch" }, { "type_name", "double" } } );
      res.l_field_prop.Add( cn_ARTNR, new Dictionary<string, object>() { { "max_len", 30 }, { "comment", "Artikelnummer" }, { "head", "Artikelnummer" }, { "type_name", "string" } } );
      res.l_field_prop.Add( cn_CODE, new Dictionary<string, object>() { { "max_len", 30 }, { "comment", "Code" }, { "head", "Code" }, { "type_name", "string" } } );
      // Every workshop measure, W_TYP through W_AUSF, is a string capped at 20 bytes, not a Dim,
      // so these values are stored as text.
      res.l_field_prop.Add( cn_W_TYP, new Dictionary<string, object>() { { "max_len", 20 }, { "comment", "Werkstattmaß TYP" }, { "head", "Werkstattmaß TYP" }, { "type_name", "string" } } );
      res.l_field_prop.Add( cn_W_L1, new Dictionary<string, object>() { { "max_len", 20 }, { "comment", "Werkstattmaß L1" }, { "head", "Werkstattmaß L1" }, { "type_name", "string" } } );
      res.l_field_prop.Add( cn_W_L, new Dictionary<string, object>() { { "max_len", 20 }, { "comment", "Werkstattmaß L" }, { "head", "Werkstattmaß L" }, { "type_name", "string" } } );
      res.l_field_prop.Add( cn_W_BH, new Dictionary<string, object>() { { "max_len", 20 }, { "comment", "Werkstattmaß BH" }, { "head", "Werkstattmaß BH" }, { "type_name", "string" } } );
      res.l_field_prop.Add( cn_W_BL, new Dictionary<string, object>() { { "max_len", 20 }, { "comment", "Werkstattmaß BL" }, { "head", "Werkstattmaß BL" }, { "type_name", "string" } } );
      res.l_field_prop.Add( cn_W_H, new Dictionary<string, object>() { { "max_len", 20 }, { "comment", "Werkstattmaß H" }, { "head", "Werkstattmaß H" }, { "type_name", "string" } } );
      res.l_field_prop.Add( cn_W_H1, new Dictionary<string, object>() { { "max_len", 20 }, { "comment", "Werkstattmaß H1" }, { "head", "Werkstattmaß H1" }, { "type_name", "string" } } );
      res.l_field_prop.Add( cn_W_T, new Dictionary<string, object>() { { "max_len", 20 }, { "comment", "Werkstattmaß T" }, { "head", "Werkstattmaß T" }, { "type_name", "string" } } );
      res.l_field_prop.Add( cn_W_A, new Dictionary<string, object>() { { "max_len", 20 }, { "comment", "Werkstattmaß A" }, { "head", "Werkstattmaß A" }, { "type_name", "string" } } );
      res.l_field_prop.Add( cn_W_C, new Dictionary<string, object>() { { "max_len", 20 }, { "comment", "Werkstattmaß C" }, { "head", "Werkstattmaß C" }, { "type_name", "string" } } );
      res.l_field_prop.Add( cn_W_C1, new Dictionary<string, object>() { { "max_len", 20 }, { "comment", "Werkstattmaß C1" }, { "head", "Werkstattmaß C1" }, { "type_name", "string" } } );
      res.l_field_prop.Add( cn_W_D, new Dictionary<string, object>() { { "max_len", 20 }, { "comment", "Werkstattmaß D" }, { "head", "Werkstattmaß D" }, { "type_name", "string" } } );
      res.l_field_prop.Add( cn_W_E, new Dictionary<string, object>() { { "max_len", 20 }, { "comment", "Werkstattmaß E" }, { "head", "Werkstattmaß E" }, { "type_name", "string" } } );
      res.l_field_prop.Add( cn_W_F, new Dictionary<string, object>() { { "max_len", 20 }, { "comment", "Werkstattmaß F" }, { "head", "Werkstattmaß F" }, { "type_name", "string" } } );
      res.l_field_prop.Add( cn_W_W, new Dictionary<string, object>() { { "max_len", 20 }, { "comment", "Werkstattmaß W" }, { "head", "Werkstattmaß W" }, { "type_name", "string" } } );
      res.l_field_prop.Add( cn_W_X, new Dictionary<string, object>() { { "max_len", 20 }, { "comment", "Werkstattmaß X" }, { "head", "Werkstattmaß X" }, { "type_name", "string" } } );
      res.l_field_prop.Add( cn_W_Y, new Dictionary<string, object>() { { "max_len", 20 }, { "comment", "Werkstattmaß Y" }, { "head", "Werkstattmaß Y" }, { "type_name", "string" } } );
      res.l_field_prop.Add( cn_W_Z, new Dictionary<string, object>() { { "max_len", 20 }, { "comment", "Werkstattmaß Z" }, { "head", "Werkstattmaß Z" }, { "type_name", "string" } } );
      res.l_field_prop.Add( cn_W_BLECHL, new Dictionary<string, object>() { { "max_len", 20 }, { "comment", "Werkstattmaß BLECHL" }, { "head", "Werkstattmaß BLECHL" }, { "type_name", "string" } } );
      res.l_field_prop.Add( cn_W_UEBERL, new Dictionary<string, object>() { { "max_len", 20 }, { "comment", "Werkstattmaß UEBERL" }, { "head", "Werkstattmaß UEBERL" }, { "type_name", "string" } } );
      res.l_field_prop.Add( cn_W_BLECHR, new Dictionary<string, object>() { { "max_len", 20 }, { "comment", "Werkstattmaß BLECHR" }, { "head", "Werkstattmaß BLECHR" }, { "type_name", "string" } } );
      res.l_field_prop.Add( cn_W_UEBERR, new Dictionary<string, object>() { { "max_len", 20 }, { "comment", "Werkstattmaß UEBERR" }, { "head", "Werkstattmaß UEBERR" }, { "type_name", "string" } } );
      res.l_field_prop.Add( cn_W_YBIS, new Dictionary<string, object>() { { "max_len", 20 }, { "comment", "Werkstattmaß YBIS" }, { "head", "Werkstattmaß YBIS" }, { "type_name", "string" } } );
      res.l_field_prop.Add( cn_W_EINDIM, new Dictionary<string, object>() { { "max_len", 20 }, { "comment", "Werkstattmaß EINDIM" }, { "head", "Werkstattmaß EINDIM" }, { "type_name", "string" } } );
      res.l_field_prop.Add( cn_W_AUSDIM, new Dictionary<string, object>() { { "max_len", 20 }, { "comment", "Werkstattmaß AUSDIM" }, { "head", "Werkstattmaß AUSDIM" }, { "type_name", "string" } } );
      res.l_field_prop.Add( cn_W_YRASTER, new Dictionary<string, object>() { { "max_len", 20 }, { "comment", "Werkstattmaß YRASTER" }, { "head", "Werkstattmaß YRASTER" }, { "type_name", "string" } } );
      res.l_field_prop.Add( cn_W_VKLINK, new Dictionary<string, object>() { { "max_len", 20 }, { "comment", "Werkstattmaß VKLINK" }, { "head", "Werkstattmaß VKLINK" }, { "type_name", "string" } } );
      res.l_field_prop.Add( cn_W_KOESEN, new Dictionary<string, object>() { { "max_len", 20 }, { "comment", "Werkstattmaß KOESEN" }, { "head", "Werkstattmaß KOESEN" }, { "type_name", "string" } } );
      res.l_field_prop.Add( cn_W_STAHL, new Dictionary<string, object>() { { "max_len", 20 }, { "comment", "Werkstattmaß STAHL" }, { "head", "Werkstattmaß STAHL" }, { "type_name", "string" } } );
      res.l_field_prop.Add( cn_W_AUSF, new Dictionary<string, object>() { { "max_len", 20 }, { "comment", "Werkstattmaß AUSF" }, { "head", "Werkstattmaß AUSF" }, { "type_name", "string" } } );
      res.l_field_prop.Add( cn_USER, new Dictionary<string, object>() { { "max_len", 20 }, { "comment", "Benutzer" }, { "head", "Benutzer" }, { "type_name", "string" } } );
      // The date has no max_len and uses type_name DateTime.
      res.l_field_prop.Add( cn_DATUM, new Dictionary<string, object>() { { "comment", "Datum" }, { "head", "Datum" }, { "type_name", "DateTime" } } );
      // The remark has no max_len, matching the TEXT column and the BEMERKUNG setter, which does
      // not cut.
      res.l_field_prop.Add( cn_BEMERKUNG, new Dictionary<string, object>() { { "comment", "Bemerkung" }, { "head", "Bemerkung" }, { "type_name", "string" } } );
      // Both sets are reset to empty: no column of this table is lazy or a fragment.
      res.l_lazy = new HashSet<string>();
      res.l_fragment = new HashSet<string>();
      res.modify_calc = modify_calc;
      // This call runs last, after the field list and all metadata are in place.
      res.finish_create_prop();
      return res;
    }

    /// <summary>
    /// The per-object descriptor, if any, wins over static_prop.
    /// </summary>
    public override to_db_prop prop() => dynamic_prop ?? static_prop;

    #region fields

    /// <summary>
    /// A plain int with an early return on an unchanged value.
    /// </summary>
    protected int _KDNR = 0;
    /// <summary> Kundennummer </summary>
    [Column( Storage = nameof( _KDNR ), DbType = "INT NOT NULL DEFAULT '0'" )]
    public int KDNR { get => _KDNR; set { if (value == _KDNR) return; _KDNR = value; OnPropertyChanged( cn_KDNR ); } }

    /// <summary>
    /// Null becomes "", and the text is then cut to 10 UTF-8 bytes by cut_utf8_bytes. It is
    /// compared after the cut, so input that cuts to the stored value raises no notification.
    /// </summary>
    protected string _LAGERKZ = "";
    /// <summary> Lagerkennzeichen </summary>
    [Column( Storage = nameof( _LAGERKZ ), DbType = "VARCHAR(10) NOT NULL DEFAULT ''" )]
    public string LAGERKZ { get => _LAGERKZ; set { var v = (value ?? "").cut_utf8_bytes( 10 ); if (v == _LAGERKZ) return; _LAGERKZ = v; OnPropertyChanged( cn_LAGERKZ ); } }

    /// <summary>
    /// The name is cut to 40 like the VARCHAR(40) column and its max_len.
    /// </summary>
    protected string _NAME = "";
    /// <summary> Name </summary>
    [Column( Storage = nameof( _NAME ), DbType = "VARCHAR(40) NOT NULL DEFAULT ''" )]
    public string NAME { get => _NAME; set { var v = (value ?? "").cut_utf8_bytes( 40 ); if (v == _NAME) return; _NAME = v; OnPropertyChanged( cn_NAME ); } }

    /// <summary>
    /// The drawing reference shares the 40-byte limit of the name.
    /// </summary>
    protected string _ZEICHNUNG = "";
    /// <summary> Zeichnung </summary>
    [Column( Storage = nameof( _ZEICHNUNG ), DbType = "VARCHAR(40) NOT NULL DEFAULT ''" )]
    public string ZEICHNUNG { get => _ZEICHNUNG; set { var v = (value ?? "").cut_utf8_bytes( 40 ); if (v == _ZEICHNUNG) return; _ZEICHNUNG = v; OnPropertyChanged( cn_ZEICHNUNG ); } }

    /// <summary>
    /// The standard calculation is a 10-byte string.
    /// </summary>
    protected string _STDRECH = "";
    /// <summary> Standardrechnung </summary>
    [Column( Storage = nameof( _STDRECH ), DbType = "VARCHAR(10) NOT NULL DEFAULT ''" )]
    public string STDRECH { get => _STDRECH; set { var v = (value ?? "").cut_utf8_bytes( 10 ); if (v == _STDRECH) return; _STDRECH = v; OnPropertyChanged( cn_STDRECH ); } }

    /// <summary>
    /// The size is text of up to 20 bytes, not a number.
    /// </summary>
    protected string _GROESSE = "";
    /// <summary> Größe </summary>
    [Column( Storage = nameof( _GROESSE ), DbType = "VARCHAR(20) NOT NULL DEFAULT ''" )]
    public string GROESSE { get => _GROESSE; set { var v = (value ?? "").cut_utf8_bytes( 20 ); if (v == _GROESSE) return; _GROESSE = v; OnPropertyChanged( cn_GROESSE ); } }

    /// <summary>
    /// The count is an int with the same early-return setter as KDNR.
    /// </summary>
    protected int _ANZAHL = 0;
    /// <summary> Anzahl </summary>
    [Column( Storage = nameof( _ANZAHL ), DbType = "INT NOT NULL DEFAULT '0'" )]
    public int ANZAHL { get => _ANZAHL; set { if (value == _ANZAHL) return; _ANZAHL = value; OnPropertyChanged( cn_ANZAHL ); } }

    /// <summary>
    /// Installation is text here, so the indexer setter casts to string and a number passed in
    /// throws InvalidCastException.
    /// </summary>
    protected string _EINB = "";
    /// <summary> Einbau </summary>
    [Column( Storage = nameof( _EINB ), DbType = "VARCHAR(10) NOT NULL DEFAULT ''" )]
    public string EINB { get => _EINB; set { var v = (value ?? "").cut_utf8_bytes( 10 ); if (v == _EINB) return; _EINB = v; OnPropertyChanged( cn_EINB ); } }

    /// <summary>
    /// The side is a 10-byte string.
    /// </summary>
    protected string _SEITE = "";
    /// <summary> Seite </summary>
    [Column( Storage = nameof( _SEITE ), DbType = "VARCHAR(10) NOT NULL DEFAULT ''" )]
    public string SEITE { get => _SEITE; set { var v = (value ?? "").cut_utf8_bytes( 10 ); if (v == _SEITE) return; _SEITE = v; OnPropertyChanged( cn_SEITE ); } }

    /// <summary>
    /// The installation position is a 10-byte string.
    /// </summary>
    protected string _EAL = "";
    /// <summary> Einbaulage </summary>
    [Column( Storage = nameof( _EAL ), DbType = "VARCHAR(10) NOT NULL DEFAULT ''" )]
    public string EAL { get => _EAL; set { var v = (value ?? "").cut_utf8_bytes( 10 ); if (v == _EAL) return; _EAL = v; OnPropertyChanged( cn_EAL ); } }

    /// <summary>
    /// The medium is text of up to 20 bytes.
    /// </summary>
    protected string _MEDIUM = "";
    /// <summary> Medium </summary>
    [Column( Storage = nameof( _MEDIUM ), DbType = "VARCHAR(20) NOT NULL DEFAULT ''" )]
    public string MEDIUM { get => _MEDIUM; set { var v = (value ?? "").cut_utf8_bytes( 20 ); if (v == _MEDIUM) return; _MEDIUM = v; OnPropertyChanged( cn_MEDIUM ); } }

    /// <summary>
    /// The exchanger type is text of up to 20 bytes.
    /// </summary>
    protected string _WTTYP = "";
    /// <summary> WT-Typ </summary>
    [Column( Storage = nameof( _WTTYP ), DbType = "VARCHAR(20) NOT NULL DEFAULT ''" )]
    public string WTTYP { get => _WTTYP; set { var v = (value ?? "").cut_utf8_bytes( 20 ); if (v == _WTTYP) return; _WTTYP = v; OnPropertyChanged( cn_WTTYP ); } }

    /// <summary>
    /// The tube designation is text of up to 20 bytes, separate from the tube dimensions below.
    /// </summary>
    protected string _ROHR = "";
    /// <summary> Rohr </summary>
    [Column( Storage = nameof( _ROHR ), DbType = "VARCHAR(20) NOT NULL DEFAULT ''" )]
    public string ROHR { get => _ROHR; set { var v = (value ?? "").cut_utf8_bytes( 20 ); if (v == _ROHR) return; _ROHR = v; OnPropertyChanged( cn_ROHR ); } }

    /// <summary>
    /// The tube material is a 10-byte string.
    /// </summary>
    protected string _ROHMAT = "";
    /// <summary> Rohrmaterial </summary>
    [Column( Storage = nameof( _ROHMAT ), DbType = "VARCHAR(10) NOT NULL DEFAULT ''" )]
    public string ROHMAT { get => _ROHMAT; set { var v = (value ?? "").cut_utf8_bytes( 10 ); if (v == _ROHMAT) return; _ROHMAT = v; OnPropertyChanged( cn_ROHMAT ); } }

    /// <summary>
    /// The tube shape is a 10-byte string.
    /// </summary>
    protected string _ROHFORM = "";
    /// <summary> Rohrform </summary>
    [Column( Storage = nameof( _ROHFORM ), DbType = "VARCHAR(10) NOT NULL DEFAULT ''" )]
    public string ROHFORM { get => _ROHFORM; set { var v = (value ?? "").cut_utf8_bytes( 10 ); if (v == _ROHFORM) return; _ROHFORM = v; OnPropertyChanged( cn_ROHFORM ); } }

    /// <summary>
    /// Stores millimetres: assigning 12.7 * Dim.mm keeps 12.7, and the getter multiplies by Dim.mm
    /// again.
    /// </summary>
    protected double _ROHD1 = 0.0;
    /// <summary> Rohrdurchmesser 1 </summary>
    [Column( Storage = nameof( _ROHD1 ), DbType = "DOUBLE NOT NULL DEFAULT '0'" )]
    public Dim ROHD1 { get => _ROHD1 * Dim.mm; set { var v = (value / (Dim.mm)).dim2r(); if (v == _ROHD1) return; _ROHD1 = v; OnPropertyChanged( cn_ROHD1 ); } }

    /// <summary>
    /// The second tube diameter uses the same millimetre conversion as ROHD1.
    /// </summary>
    protected double _ROHD2 = 0.0;
    /// <summary> Rohrdurchmesser 2 </summary>
    [Column( Storage = nameof( _ROHD2 ), DbType = "DOUBLE NOT NULL DEFAULT '0'" )]
    public Dim ROHD2 { get => _ROHD2 * Dim.mm; set { var v = (value / (Dim.mm)).dim2r(); if (v == _ROHD2) return; _ROHD2 = v; OnPropertyChanged( cn_ROHD2 ); } }

    /// <summary>
    /// The wall thickness is stored in millimetres through Dim.mm.
    /// </summary>
    protected double _ROHSTAERKE = 0.0;
    /// <summary> Rohrwandstärke </summary>
    [Column( Storage = nameof( _ROHSTAERKE ), DbType = "DOUBLE NOT NULL DEFAULT '0'" )]
    public Dim ROHSTAERKE { get => _ROHSTAERKE * Dim.mm; set { var v = (value / (Dim.mm)).dim2r(); if (v == _ROHSTAERKE) return; _ROHSTAERKE = v; OnPropertyChanged( cn_ROHSTAERKE ); } }

    /// <summary>
    /// The stock key is a 20-byte string.
    /// </summary>
    protected string _LAGKEY = "";
    /// <summary> Lager-Schlüssel </summary>
    [Column( Storage = nameof( _LAGKEY ), DbType = "VARCHAR(20) NOT NULL DEFAULT ''" )]
    public string LAGKEY { get => _LAGKEY; set { var v = (value ?? "").cut_utf8_bytes( 20 ); if (v == _LAGKEY) return; _LAGKEY = v; OnPropertyChanged( cn_LAGKEY ); } }

    /// <summary>
    /// The fin material is a 10-byte string.
    /// </summary>
    protected string _LAMMAT = "";
    /// <summary> Lamellenmaterial </summary>
    [Column( Storage = nameof( _LAMMAT ), DbType = "VARCHAR(10) NOT NULL DEFAULT ''" )]
    public string LAMMAT { get => _LAMMAT; set { var v = (value ?? "").cut_utf8_bytes( 10 ); if (v == _LAMMAT) return; _LAMMAT = v; OnPropertyChanged( cn_LAMMAT ); } }

    /// <summary>
    /// The fin shape is a 10-byte string.
    /// </summary>
    protected string _LAMFORM = "";
    /// <summary> Lamellenform </summary>
    [Column( Storage = nameof( _LAMFORM ), DbType = "VARCHAR(10) NOT NULL DEFAULT ''" )]
    public string LAMFORM { get => _LAMFORM; set { var v = (value ?? "").cut_utf8_bytes( 10 ); if (v == _LAMFORM) return; _LAMFORM = v; OnPropertyChanged( cn_LAMFORM ); } }

    /// <summary>
    /// The fin thickness is a millimetre Dim like the other thicknesses.
    /// </summary>
    protected double _LAMSTAERKE = 0.0;
    /// <summary> Lamellenstärke </summary>
    [Column( Storage = nameof( _LAMSTAERKE ), DbType = "DOUBLE NOT NULL DEFAULT '0'" )]
    public Dim LAMSTAERKE { get => _LAMSTAERKE * Dim.mm; set { var v = (value / (Dim.mm)).dim2r(); if (v == _LAMSTAERKE) return; _LAMSTAERKE = v; OnPropertyChanged( cn_LAMSTAERKE ); } }

    /// <summary>
    /// The coating is a 20-byte string.
    /// </summary>
    protected string _BESKEY = "";
    /// <summary> Beschichtung </summary>
    [Column( Storage = nameof( _BESKEY ), DbType = "VARCHAR(20) NOT NULL DEFAULT ''" )]
    public string BESKEY { get => _BESKEY; set { var v = (value ?? "").cut_utf8_bytes( 20 ); if (v == _BESKEY) return; _BESKEY = v; OnPropertyChanged( cn_BESKEY ); } }

    /// <summary>
    /// The header material is a 10-byte string.
    /// </summary>
    protected string _SAMMAT = "";
    /// <summary> Sammlermaterial </summary>
    [Column( Storage = nameof( _SAMMAT ), DbType = "VARCHAR(10) NOT NULL DEFAULT ''" )]
    public string SAMMAT { get => _SAMMAT; set { var v = (value ?? "").cut_utf8_bytes( 10 ); if (v == _SAMMAT) return; _SAMMAT = v; OnPropertyChanged( cn_SAMMAT ); } }

    /// <summary>
    /// The header nominal size is text of up to 10 bytes, not a Dim.
    /// </summary>
    protected string _SAMDIM = "";
    /// <summary> Sammler-DN </summary>
    [Column( Storage = nameof( _SAMDIM ), DbType = "VARCHAR(10) NOT NULL DEFAULT ''" )]
    public string SAMDIM { get => _SAMDIM; set { var v = (value ?? "").cut_utf8_bytes( 10 ); if (v == _SAMDIM) return; _SAMDIM = v; OnPropertyChanged( cn_SAMDIM ); } }

    /// <summary>
    /// The inlet count is an int, whereas the inlet size below is text.
    /// </summary>
    protected int _EINANZ = 0;
    /// <summary> Anzahl Eintritte </summary>
    [Column( Storage = nameof( _EINANZ ), DbType = "INT NOT NULL DEFAULT '0'" )]
    public int EINANZ { get => _EINANZ; set { if (value == _EINANZ) return; _EINANZ = value; OnPropertyChanged( cn_EINANZ ); } }

    /// <summary>
    /// The inlet size is text of up to 10 bytes.
    /// </summary>
    protected string _EINDIM = "";
    /// <summary> Eintritt DN </summary>
    [Column( Storage = nameof( _EINDIM ), DbType = "VARCHAR(10) NOT NULL DEFAULT ''" )]
    public string EINDIM { get => _EINDIM; set { var v = (value ?? "").cut_utf8_bytes( 10 ); if (v == _EINDIM) return; _EINDIM = v; OnPropertyChanged( cn_EINDIM ); } }

    /// <summary>
    /// The outlet count is an int, mirroring EINANZ.
    /// </summary>
    protected int _AUSANZ = 0;
    /// <summary> Anzahl Austritte </summary>
    [Column( Storage = nameof( _AUSANZ ), DbType = "INT NOT NULL DEFAULT '0'" )]
    public int AUSANZ { get => _AUSANZ; set { if (value == _AUSANZ) return; _AUSANZ = value; OnPropertyChanged( cn_AUSANZ ); } }

    /// <summary>
    /// The outlet size is text of up to 10 bytes, mirroring EINDIM.
    /// </summary>
    protected string _AUSDIM = "";
    /// <summary> Austritt DN </summary>
    [Column( Storage = nameof( _AUSDIM ), DbType = "VARCHAR(10) NOT NULL DEFAULT ''" )]
    public string AUSDIM { get => _AUSDIM; set { var v = (value ?? "").cut_utf8_bytes( 10 ); if (v == _AUSDIM) return; _AUSDIM = v; OnPropertyChanged( cn_AUSDIM ); } }

    /// <summary>
    /// The frame material is a 10-byte string.
    /// </summary>
    protected string _RAHMAT = "";
    /// <summary> Rahmenmaterial </summary>
    [Column( Storage = nameof( _RAHMAT ), DbType = "VARCHAR(10) NOT NULL DEFAULT ''" )]
    public string RAHMAT { get => _RAHMAT; set { var v = (value ?? "").cut_utf8_bytes( 10 ); if (v == _RAHMAT) return; _RAHMAT = v; OnPropertyChanged( cn_RAHMAT ); } }

    /// <summary>
    /// The frame thickness is stored in millimetres through Dim.mm.
    /// </summary>
    protected double _RAHSTAERKE = 0.0;
    /// <summary> Rahmenstärke </summary>
    [Column( Storage = nameof( _RAHSTAERKE ), DbType = "DOUBLE NOT NULL DEFAULT '0'" )]
    public Dim RAHSTAERKE { get => _RAHSTAERKE * Dim.mm; set { var v = (value / (Dim.mm)).dim2r(); if (v == _RAHSTAERKE) return; _RAHSTAERKE = v; OnPropertyChanged( cn_RAHSTAERKE ); } }

    /// <summary>
    /// The flange material is a 10-byte string.
    /// </summary>
    protected string _FLAMAT = "";
    /// <summary> Flanschmaterial </summary>
    [Column( Storage = nameof( _FLAMAT ), DbType = "VARCHAR(10) NOT NULL DEFAULT ''" )]
    public string FLAMAT { get => _FLAMAT; set { var v = (value ?? "").cut_utf8_bytes( 10 ); if (v == _FLAMAT) return; _FLAMAT = v; OnPropertyChanged( cn_FLAMAT ); } }

    /// <summary>
    /// The finned height is stored as millimetres; only the number is kept, and Dim.mm restores the
    /// unit on read.
    /// </summary>
    protected double _HB = 0.0;
    /// <summary> berippte Höhe </summary>
    [Column( Storage = nameof( _HB ), DbType = "DOUBLE NOT NULL DEFAULT '0'" )]
    public Dim HB { get => _HB * Dim.mm; set { var v = (value / (Dim.mm)).dim2r(); if (v == _HB) return; _HB = v; OnPropertyChanged( cn_HB ); } }

    /// <summary>
    /// The finned length uses the same millimetre storage as HB.
    /// </summary>
    protected double _LB = 0.0;
    /// <summary> berippte Länge </summary>
    [Column( Storage = nameof( _LB ), DbType = "DOUBLE NOT NULL DEFAULT '0'" )]
    public Dim LB { get => _LB * Dim.mm; set { var v = (value / (Dim.mm)).dim2r(); if (v == _LB) return; _LB = v; OnPropertyChanged( cn_LB ); } }

    /// <summary>
    /// The finned depth has no counterpart in to_grpos; it uses millimetre storage.
    /// </summary>
    protected double _TB = 0.0;
    /// <summary> berippte Tiefe </summary>
    [Column( Storage = nameof( _TB ), DbType = "DOUBLE NOT NULL DEFAULT '0'" )]
    public Dim TB { get => _TB * Dim.mm; set { var v = (value / (Dim.mm)).dim2r(); if (v == _TB) return; _TB = v; OnPropertyChanged( cn_TB ); } }

    /// <summary>
    /// The overall height uses millimetre storage like HB.
    /// </summary>
    protected double _HGES = 0.0;
    /// <summary> Höhe gesamt </summary>
    [Column( Storage = nameof( _HGES ), DbType = "DOUBLE NOT NULL DEFAULT '0'" )]
    public Dim HGES { get => _HGES * Dim.mm; set { var v = (value / (Dim.mm)).dim2r(); if (v == _HGES) return; _HGES = v; OnPropertyChanged( cn_HGES ); } }

    /// <summary>
    /// The overall length uses millimetre storage.
    /// </summary>
    protected double _LGES = 0.0;
    /// <summary> Länge gesamt </summary>
    [Column( Storage = nameof( _LGES ), DbType = "DOUBLE NOT NULL DEFAULT '0'" )]
    public Dim LGES { get => _LGES * Dim.mm; set { var v = (value / (Dim.mm)).dim2r(); if (v == _LGES) return; _LGES = v; OnPropertyChanged( cn_LGES ); } }

    /// <summary>
    /// The overall depth uses millimetre storage and corresponds to TGES of to_grpos.
    /// </summary>
    protected double _TGES = 0.0;
    /// <summary> Tiefe gesamt </summary>
    [Column( Storage = nameof( _TGES ), DbType = "DOUBLE NOT NULL DEFAULT '0'" )]
    public Dim TGES { get => _TGES * Dim.mm; set { var v = (value / (Dim.mm)).dim2r(); if (v == _TGES) return; _TGES = v; OnPropertyChanged( cn_TGES ); } }

    /// <summary>
    /// The frame sides are listed here top, bottom, left, right, an order that differs from
    /// to_grpos but is the same in a_field, the CREATE text and every switch of this class.
    /// </summary>
    protected double _RAHO = 0.0;
    /// <summary> Rahmen oben </summary>
    [Column( Storage = nameof( _RAHO ), DbType = "DOUBLE NOT NULL DEFAULT '0'" )]
    public Dim RAHO { get => _RAHO * Dim.mm; set { var v = (value / (Dim.mm)).dim2r(); if (v == _RAHO) return; _RAHO = v; OnPropertyChanged( cn_RAHO ); } }

    protected double _RAHU = 0.0;
    /// <summary> Rahmen unten </summary>
    [Column( Storage = nameof( _RAHU ), DbType = "DOUBLE NOT NULL DEFAULT '0'" )]
    public Dim RAHU { get => _RAHU * Dim.mm; set { var v = (value / (Dim.mm)).dim2r(); if (v == _RAHU) return; _RAHU = v; OnPropertyChanged( cn_RAHU ); } }

    protected double _RAHL = 0.0;
    /// <summary> Rahmen links </summary>
    [Column( Storage = nameof( _RAHL ), DbType = "DOUBLE NOT NULL DEFAULT '0'" )]
    public Dim RAHL { get => _RAHL * Dim.mm; set { var v = (value / (Dim.mm)).dim2r(); if (v == _RAHL) return; _RAHL = v; OnPropertyChanged( cn_RAHL ); } }

    protected double _RAHR = 0.0;
    /// <summary> Rahmen rechts </summary>
    [Column( Storage = nameof( _RAHR ), DbType = "DOUBLE NOT NULL DEFAULT '0'" )]
    public Dim RAHR { get => _RAHR * Dim.mm; set { var v = (value / (Dim.mm)).dim2r(); if (v == _RAHR) return; _RAHR = v; OnPropertyChanged( cn_RAHR ); } }

    /// <summary>
    /// The tube count per row is an int, unlike RR below, which is a double.
    /// </summary>
    protected int _ANZ = 0;
    /// <summary> Anzahl Rohre je Reihe </summary>
    [Column( Storage = nameof( _ANZ ), DbType = "INT NOT NULL DEFAULT '0'" )]
    public int ANZ { get => _ANZ; set { if (value == _ANZ) return; _ANZ = value; OnPropertyChanged( cn_ANZ ); } }

    /// <summary>
    /// The tube pitch in height is a Dim in millimetres.
    /// </summary>
    protected double _RH = 0.0;
    /// <summary> Rohrraster Höhe </summary>
    [Column( Storage = nameof( _RH ), DbType = "DOUBLE NOT NULL DEFAULT '0'" )]
    public Dim RH { get => _RH * Dim.mm; set { var v = (value / (Dim.mm)).dim2r(); if (v == _RH) return; _RH = v; OnPropertyChanged( cn_RH ); } }

    /// <summary>
    /// A plain double with no unit. NaN never equals the stored value, so assigning NaN raises a
    /// notification every time.
    /// </summary>
    protected double _RR = 0.0;
    /// <summary> Rohrreihen </summary>
    [Column( Storage = nameof( _RR ), DbType = "DOUBLE NOT NULL DEFAULT '0'" )]
    public double RR { get => _RR; set { if (value == _RR) return; _RR = value; OnPropertyChanged( cn_RR ); } }

    /// <summary>
    /// A plain double without unit conversion, like RR.
    /// </summary>
    protected double _K = 0.0;
    /// <summary> Kreise </summary>
    [Column( Storage = nameof( _K ), DbType = "DOUBLE NOT NULL DEFAULT '0'" )]
    public double K { get => _K; set { if (value == _K) return; _K = value; OnPropertyChanged( cn_K ); } }

    /// <summary>
    /// The fin pitch is a Dim in millimetres.
    /// </summary>
    protected double _LAMTEIL = 0.0;
    /// <summary> Lamellenteilung </summary>
    [Column( Storage = nameof( _LAMTEIL ), DbType = "DOUBLE NOT NULL DEFAULT '0'" )]
    public Dim LAMTEIL { get => _LAMTEIL * Dim.mm; set { var v = (value / (Dim.mm)).dim2r(); if (v == _LAMTEIL) return; _LAMTEIL = v; OnPropertyChanged( cn_LAMTEIL ); } }

    /// <summary>
    /// The flange count is an int.
    /// </summary>
    protected int _ANZFL = 0;
    /// <summary> Anzahl Flansche </summary>
    [Column( Storage = nameof( _ANZFL ), DbType = "INT NOT NULL DEFAULT '0'" )]
    public int ANZFL { get => _ANZFL; set { if (value == _ANZFL) return; _ANZFL = value; OnPropertyChanged( cn_ANZFL ); } }

    protected double _PRTAU = 0.0;
    /// <summary> Preis Tauscher </summary>
    [Column( Storage = nameof( _PRTAU ), DbType = "DOUBLE NOT NULL DEFAULT '0'" )]
    public double PRTAU { get => _PRTAU; set { if (value == _PRTAU) return; _PRTAU = value; OnPropertyChanged( cn_PRTAU ); } }

    /// <summary>
    /// A plain double like PRTAU.
    /// </summary>
    protected double _PRFL = 0.0;
    /// <summary> Preis Flansch </summary>
    [Column( Storage = nameof( _PRFL ), DbType = "DOUBLE NOT NULL DEFAULT '0'" )]
    public double PRFL { get => _PRFL; set { if (value == _PRFL) return; _PRFL = value; OnPropertyChanged( cn_PRFL ); } }

    /// <summary>
    /// The article number is text capped at 30 bytes here, while to_artikel keeps its number as an
    /// int.
    /// </summary>
    protected string _ARTNR = "";
    /// <summary> Artikelnummer </summary>
    [Column( Storage = nameof( _ARTNR ), DbType = "VARCHAR(30) NOT NULL DEFAULT ''" )]
    public string ARTNR { get => _ARTNR; set { var v = (value ?? "").cut_utf8_bytes( 30 ); if (v == _ARTNR) return; _ARTNR = v; OnPropertyChanged( cn_ARTNR ); } }

    /// <summary>
    /// The code shares the 30-byte limit of ARTNR.
    /// </summary>
    protected string _CODE = "";
    /// <summary> Code </summary>
    [Column( Storage = nameof( _CODE ), DbType = "VARCHAR(30) NOT NULL DEFAULT ''" )]
    public string CODE { get => _CODE; set { var v = (value ?? "").cut_utf8_bytes( 30 ); if (v == _CODE) return; _CODE = v; OnPropertyChanged( cn_CODE ); } }

    /// <summary>
    /// The workshop measures from here to W_AUSF are all 20-byte strings, even those named after
    /// lengths, so they carry no unit and no number check.
    /// </summary>
    protected string _W_TYP = "";
    /// <summary> Werkstattmaß TYP </summary>
    [Column( Storage = nameof( _W_TYP ), DbType = "VARCHAR(20) NOT NULL DEFAULT ''" )]
    public string W_TYP { get => _W_TYP; set { var v = (value ?? "").cut_utf8_bytes( 20 ); if (v == _W_TYP) return; _W_TYP = v; OnPropertyChanged( cn_W_TYP ); } }

    /// <summary>
    /// Text of up to 20 bytes, like the other workshop measures.
    /// </summary>
    protected string _W_L1 = "";
    /// <summary> Werkstattmaß L1 </summary>
    [Column( Storage = nameof( _W_L1 ), DbType = "VARCHAR(20) NOT NULL DEFAULT ''" )]
    public string W_L1 { get => _W_L1; set { var v = (value ?? "").cut_utf8_bytes( 20 ); if (v == _W_L1) return; _W_L1 = v; OnPropertyChanged( cn_W_L1 ); } }

    /// <summary>
    /// Text of up to 20 bytes, like the other workshop measures.
    /// </summary>
    protected string _W_L = "";
    /// <summary> Werkstattmaß L </summary>
    [Column( Storage = nameof( _W_L ), DbType = "VARCHAR(20) NOT NULL DEFAULT ''" )]
    public string W_L { get => _W_L; set { var v = (value ?? "").cut_utf8_bytes( 20 ); if (v == _W_L) return; _W_L = v; OnPropertyChanged( cn_W_L ); } }

    /// <summary>
    /// Text of up to 20 bytes, like the other workshop measures.
    /// </summary>
    protected string _W_BH = "";
    /// <summary> Werkstattmaß BH </summary>
    [Column( Storage = nameof( _W_BH ), DbType = "VARCHAR(20) NOT NULL DEFAULT ''" )]
    public string W_BH { get => _W_BH; set { var v = (value ?? "").cut_utf8_bytes( 20 ); if (v == _W_BH) return; _W_BH = v; OnPropertyChanged( cn_W_BH ); } }

    /// <summary>
    /// Text of up to 20 bytes, like the other workshop measures.
    /// </summary>
    protected string _W_BL = "";
    /// <summary> Werkstattmaß BL </summary>
    [Column( Storage = nameof( _W_BL ), DbType = "VARCHAR(20) NOT NULL DEFAULT ''" )]
    public string W_BL { get => _W_BL; set { var v = (value ?? "").cut_utf8_bytes( 20 ); if (v == _W_BL) return; _W_BL = v; OnPropertyChanged( cn_W_BL ); } }

    /// <summary>
    /// Text of up to 20 bytes, like the other workshop measures.
    /// </summary>
    protected string _W_H = "";
    /// <summary> Werkstattmaß H </summary>
    [Column( Storage = nameof( _W_H ), DbType = "VARCHAR(20) NOT NULL DEFAULT ''" )]
    public string W_H { get => _W_H; set { var v = (value ?? "").cut_utf8_bytes( 20 ); if (v == _W_H) return; _W_H = v; OnPropertyChanged( cn_W_H ); } }

    /// <summary>
    /// Text of up to 20 bytes, like the other workshop measures.
    /// </summary>
    protected string _W_H1 = "";
    /// <summary> Werkstattmaß H1 </summary>
    [Column( Storage = nameof( _W_H1 ), DbType = "VARCHAR(20) NOT NULL DEFAULT ''" )]
    public string W_H1 { get => _W_H1; set { var v = (value ?? "").cut_utf8_bytes( 20 ); if (v == _W_H1) return; _W_H1 = v; OnPropertyChanged( cn_W_H1 ); } }

    /// <summary>
    /// Text of up to 20 bytes, like the other workshop measures.
    /// </summary>
    protected string _W_T = "";
    /// <summary> Werkstattmaß T </summary>
    [Column( Storage = nameof( _W_T ), DbType = "VARCHAR(20) NOT NULL DEFAULT ''" )]
    public string W_T { get => _W_T; set { var v = (value ?? "").cut_utf8_bytes( 20 ); if (v == _W_T) return; _W_T = v; OnPropertyChanged( cn_W_T ); } }

    /// <summary>
    /// Text of up to 20 bytes, like the other workshop measures.
    /// </summary>
    protected string _W_A = "";
    /// <summary> Werkstattmaß A </summary>
    [Column( Storage = nameof( _W_A ), DbType = "VARCHAR(20) NOT NULL DEFAULT ''" )]
    public string W_A { get => _W_A; set { var v = (value ?? "").cut_utf8_bytes( 20 ); if (v == _W_A) return; _W_A = v; OnPropertyChanged( cn_W_A ); } }

    /// <summary>
    /// Text of up to 20 bytes, like the other workshop measures.
    /// </summary>
    protected string _W_C = "";
    /// <summary> Werkstattmaß C </summary>
    [Column( Storage = nameof( _W_C ), DbType = "VARCHAR(20) NOT NULL DEFAULT ''" )]
    public string W_C { get => _W_C; set { var v = (value ?? "").cut_utf8_bytes( 20 ); if (v == _W_C) return; _W_C = v; OnPropertyChanged( cn_W_C ); } }

    /// <summary>
    /// Text of up to 20 bytes, like the other workshop measures.
    /// </summary>
    protected string _W_C1 = "";
    /// <summary> Werkstattmaß C1 </summary>
    [Column( Storage = nameof( _W_C1 ), DbType = "VARCHAR(20) NOT NULL DEFAULT ''" )]
    public string W_C1 { get => _W_C1; set { var v = (value ?? "").cut_utf8_bytes( 20 ); if (v == _W_C1) return; _W_C1 = v; OnPropertyChanged( cn_W_C1 ); } }

    /// <summary>
    /// Text of up to 20 bytes, like the other workshop measures.
    /// </summary>
    protected string _W_D = "";
    /// <summary> Werkstattmaß D </summary>
    [Column( Storage = nameof( _W_D ), DbType = "VARCHAR(20) NOT NULL DEFAULT ''" )]
    public string W_D { get => _W_D; set { var v = (value ?? "").cut_utf8_bytes( 20 ); if (v == _W_D) return; _W_D = v; OnPropertyChanged( cn_W_D ); } }

    /// <summary>
    /// Text of up to 20 bytes, like the other workshop measures.
    /// </summary>
    protected string _W_E = "";
    /// <summary> Werkstattmaß E </summary>
    [Column( Storage = nameof( _W_E ), DbType = "VARCHAR(20) NOT NULL DEFAULT ''" )]
    public string W_E { get => _W_E; set { var v = (value ?? "").cut_utf8_bytes( 20 ); if (v == _W_E) return; _W_E = v; OnPropertyChanged( cn_W_E ); } }

    /// <summary>
    /// Text of up to 20 bytes, like the other workshop measures.
    /// </summary>
    protected string _W_F = "";
    /// <summary> Werkstattmaß F </summary>
    [Column( Storage = nameof( _W_F ), DbType = "VARCHAR(20) NOT NULL DEFAULT ''" )]
    public string W_F { get => _W_F; set { var v = (value ?? "").cut_utf8_bytes( 20 ); if (v == _W_F) return; _W_F = v; OnPropertyChanged( cn_W_F ); } }

    /// <summary>
    /// Text of up to 20 bytes, like the other workshop measures.
    /// </summary>
    protected string _W_W = "";
    /// <summary> Werkstattmaß W </summary>
    [Column( Storage = nameof( _W_W ), DbType = "VARCHAR(20) NOT NULL DEFAULT ''" )]
    public string W_W { get => _W_W; set { var v = (value ?? "").cut_utf8_bytes( 20 ); if (v == _W_W) return; _W_W = v; OnPropertyChanged( cn_W_W ); } }

    /// <summary>
    /// Text of up to 20 bytes, like the other workshop measures.
    /// </summary>
    protected string _W_X = "";
    /// <summary> Werkstattmaß X </summary>
    [Column( Storage = nameof( _W_X ), DbType = "VARCHAR(20) NOT NULL DEFAULT ''" )]
    public string W_X { get => _W_X; set { var v = (value ?? "").cut_utf8_bytes( 20 ); if (v == _W_X) return; _W_X = v; OnPropertyChanged( cn_W_X ); } }

    /// <summary>
    /// Text of up to 20 bytes, like the other workshop measures.
    /// </summary>
    protected string _W_Y = "";
    /// <summary> Werkstattmaß Y </summary>
    [Column( Storage = nameof( _W_Y ), DbType = "VARCHAR(20) NOT NULL DEFAULT ''" )]
    public string W_Y { get => _W_Y; set { var v = (value ?? "").cut_utf8_bytes( 20 ); if (v == _W_Y) return; _W_Y = v; OnPropertyChanged( cn_W_Y ); } }

    /// <summary>
    /// Text of up to 20 bytes, like the other workshop measures.
    /// </summary>
    protected string _W_Z = "";
    /// <summary> Werkstattmaß Z </summary>
    [Column( Storage = nameof( _W_Z ), DbType = "VARCHAR(20) NOT NULL DEFAULT ''" )]
    public string W_Z { get => _W_Z; set { var v = (value ?? "").cut_utf8_bytes( 20 ); if (v == _W_Z) return; _W_Z = v; OnPropertyChanged( cn_W_Z ); } }

    /// <summary>
    /// Text of up to 20 bytes, like the other workshop measures.
    /// </summary>
    protected string _W_BLECHL = "";
    /// <summary> Werkstattmaß BLECHL </summary>
    [Column( Storage = nameof( _W_BLECHL ), DbType = "VARCHAR(20) NOT NULL DEFAULT ''" )]
    public string W_BLECHL { get => _W_BLECHL; set { var v = (value ?? "").cut_utf8_bytes( 20 ); if (v == _W_BLECHL) return; _W_BLECHL = v; OnPropertyChanged( cn_W_BLECHL ); } }

    /// <summary>
    /// Text of up to 20 bytes, like the other workshop measures.
    /// </summary>
    protected string _W_UEBERL = "";
    /// <summary> Werkstattmaß UEBERL </summary>
    [Column( Storage = nameof( _W_UEBERL ), DbType = "VARCHAR(20) NOT NULL DEFAULT ''" )]
    public string W_UEBERL { get => _W_UEBERL; set { var v = (value ?? "").cut_utf8_bytes( 20 ); if (v == _W_UEBERL) return; _W_UEBERL = v; OnPropertyChanged( cn_W_UEBERL ); } }

    /// <summary>
    /// Text of up to 20 bytes, like the other workshop measures.
    /// </summary>
    protected string _W_BLECHR = "";
    /// <summary> Werkstattmaß BLECHR </summary>
    [Column( Storage = nameof( _W_BLECHR ), DbType = "VARCHAR(20) NOT NULL DEFAULT ''" )]
    public string W_BLECHR { get => _W_BLECHR; set { var v = (value ?? "").cut_utf8_bytes( 20 ); if (v == _W_BLECHR) return; _W_BLECHR = v; OnPropertyChanged( cn_W_BLECHR ); } }

    /// <summary>
    /// Text of up to 20 bytes, like the other workshop measures.
    /// </summary>
    protected string _W_UEBERR = "";
    /// <summary> Werkstattmaß UEBERR </summary>
    [Column( Storage = nameof( _W_UEBERR ), DbType = "VARCHAR(20) NOT NULL DEFAULT ''" )]
    public string W_UEBERR { get => _W_UEBERR; set { var v = (value ?? "").cut_utf8_bytes( 20 ); if (v == _W_UEBERR) return; _W_UEBERR = v; OnPropertyChanged( cn_W_UEBERR ); } }

    /// <summary>
    /// Text of up to 20 bytes, like the other workshop measures.
    /// </summary>
    protected string _W_YBIS = "";
    /// <summary> Werkstattmaß YBIS </summary>
    [Column( Storage = nameof( _W_YBIS ), DbType = "VARCHAR(20) NOT NULL DEFAULT ''" )]
    public string W_YBIS { get => _W_YBIS; set { var v = (value ?? "").cut_utf8_bytes( 20 ); if (v == _W_YBIS) return; _W_YBIS = v; OnPropertyChanged( cn_W_YBIS ); } }

    /// <summary>
    /// Text of up to 20 bytes, separate from the 10-byte EINDIM column.
    /// </summary>
    protected string _W_EINDIM = "";
    /// <summary> Werkstattmaß EINDIM </summary>
    [Column( Storage = nameof( _W_EINDIM ), DbType = "VARCHAR(20) NOT NULL DEFAULT ''" )]
    public string W_EINDIM { get => _W_EINDIM; set { var v = (value ?? "").cut_utf8_bytes( 20 ); if (v == _W_EINDIM) return; _W_EINDIM = v; OnPropertyChanged( cn_W_EINDIM ); } }

    /// <summary>
    /// Text of up to 20 bytes, separate from the 10-byte AUSDIM column.
    /// </summary>
    protected string _W_AUSDIM = "";
    /// <summary> Werkstattmaß AUSDIM </summary>
    [Column( Storage = nameof( _W_AUSDIM ), DbType = "VARCHAR(20) NOT NULL DEFAULT ''" )]
    public string W_AUSDIM { get => _W_AUSDIM; set { var v = (value ?? "").cut_utf8_bytes( 20 ); if (v == _W_AUSDIM) return; _W_AUSDIM = v; OnPropertyChanged( cn_W_AUSDIM ); } }

    /// <summary>
    /// Text of up to 20 bytes, whereas YRASTER of to_grpos is a millimetre Dim.
    /// </summary>
    protected string _W_YRASTER = "";
    /// <summary> Werkstattmaß YRASTER </summary>
    [Column( Storage = nameof( _W_YRASTER ), DbType = "VARCHAR(20) NOT NULL DEFAULT ''" )]
    public string W_YRASTER { get => _W_YRASTER; set { var v = (value ?? "").cut_utf8_bytes( 20 ); if (v == _W_YRASTER) return; _W_YRASTER = v; OnPropertyChanged( cn_W_YRASTER ); } }

    /// <summary>
    /// Text of up to 20 bytes, like the other workshop measures.
    /// </summary>
    protected string _W_VKLINK = "";
    /// <summary> Werkstattmaß VKLINK </summary>
    [Column( Storage = nameof( _W_VKLINK ), DbType = "VARCHAR(20) NOT NULL DEFAULT ''" )]
    public string W_VKLINK { get => _W_VKLINK; set { var v = (value ?? "").cut_utf8_bytes( 20 ); if (v == _W_VKLINK) return; _W_VKLINK = v; OnPropertyChanged( cn_W_VKLINK ); } }

    /// <summary>
    /// Text of up to 20 bytes, like the other workshop measures.
    /// </summary>
    protected string _W_KOESEN = "";
    /// <summary> Werkstattmaß KOESEN </summary>
    [Column( Storage = nameof( _W_KOESEN ), DbType = "VARCHAR(20) NOT NULL DEFAULT ''" )]
    public string W_KOESEN { get => _W_KOESEN; set { var v = (value ?? "").cut_utf8_bytes( 20 ); if (v == _W_KOESEN) return; _W_KOESEN = v; OnPropertyChanged( cn_W_KOESEN ); } }

    /// <summary>
    /// Text of up to 20 bytes, like the other workshop measures.
    /// </summary>
    protected string _W_STAHL = "";
    /// <summary> Werkstattmaß STAHL </summary>
    [Column( Storage = nameof( _W_STAHL ), DbType = "VARCHAR(20) NOT NULL DEFAULT ''" )]
    public string W_STAHL { get => _W_STAHL; set { var v = (value ?? "").cut_utf8_bytes( 20 ); if (v == _W_STAHL) return; _W_STAHL = v; OnPropertyChanged( cn_W_STAHL ); } }

    /// <summary>
    /// Text of up to 20 bytes; the last of the workshop measures.
    /// </summary>
    protected string _W_AUSF = "";
    /// <summary> Werkstattmaß AUSF </summary>
    [Column( Storage = nameof( _W_AUSF ), DbType = "VARCHAR(20) NOT NULL DEFAULT ''" )]
    public string W_AUSF { get => _W_AUSF; set { var v = (value ?? "").cut_utf8_bytes( 20 ); if (v == _W_AUSF) return; _W_AUSF = v; OnPropertyChanged( cn_W_AUSF ); } }

    /// <summary>
    /// The user is a 20-byte string stored in the column `user`, whose name the CREATE statement
    /// quotes with backticks.
    /// </summary>
    protected string _USER = "";
    /// <summary> Benutzer </summary>
    [Column( Storage = nameof( _USER ), DbType = "VARCHAR(20) NOT NULL DEFAULT ''" )]
    public string USER { get => _USER; set { var v = (value ?? "").cut_utf8_bytes( 20 ); if (v == _USER) return; _USER = v; OnPropertyChanged( cn_USER ); } }

    /// <summary>
    /// The initial value matches the column DEFAULT in the CREATE statement, so a new object and a
    /// new row agree. The setter compares with ==, so only a different date and time raises a
    /// change.
    /// </summary>
    protected DateTime _DATUM = new DateTime(2000, 1, 1);
    /// <summary> Datum </summary>
    [Column( Storage = nameof( _DATUM ), DbType = "DATETIME NOT NULL DEFAULT '2000-01-01 00:00:00'" )]
    public DateTime DATUM { get => _DATUM; set { if (value == _DATUM) return; _DATUM = value; OnPropertyChanged( cn_DATUM ); } }

    /// <summary>
    /// The remark is the only string that is not cut: the setter maps null to "" and keeps any
    /// length, matching the TEXT column.
    /// </summary>
    protected string _BEMERKUNG = "";
    /// <summary> Bemerkung </summary>
    [Column( Storage = nameof( _BEMERKUNG ), DbType = "TEXT NOT NULL" )]
    public string BEMERKUNG { get => _BEMERKUNG; set { var v = value ?? ""; if (v == _BEMERKUNG) return; _BEMERKUNG = v; OnPropertyChanged( cn_BEMERKUNG ); } }
    #endregion

    /// <summary>
    /// The cast throws InvalidCastException for any other type. Every backing field is copied
    /// directly, with no cut and no notification, so observers learn nothing of the copy.
    /// </summary>
    public override void copy_from( object src0 ) {
      var src = (to_grlager)src0;
      // The base fields are copied first, and the fields of this class follow.
      base.copy_from( src );
      _KDNR = src._KDNR;
      _LAGERKZ = src._LAGERKZ;
      _NAME = src._NAME;
      _ZEICHNUNG = src._ZEICHNUNG;
      _STDRECH = src._STDRECH;
      _GROESSE = src._GROESSE;
      _ANZAHL = src._ANZAHL;
      _EINB = src._EINB;
      _SEITE = src._SEITE;
      _EAL = src._EAL;
      _MEDIUM = src._MEDIUM;
      _WTTYP = src._WTTYP;
      _ROHR = src._ROHR;
      _ROHMAT = src._ROHMAT;
      _ROHFORM = src._ROHFORM;
      _ROHD1 = src._ROHD1;
      _ROHD2 = src._ROHD2;
      _ROHSTAERKE = src._ROHSTAERKE;
      _LAGKEY = src._LAGKEY;
      _LAMMAT = src._LAMMAT;
      _LAMFORM = src._LAMFORM;
      _LAMSTAERKE = src._LAMSTAERKE;
      _BESKEY = src._BESKEY;
      _SAMMAT = src._SAMMAT;
      _SAMDIM = src._SAMDIM;
      _EINANZ = src._EINANZ;
      _EINDIM = src._EINDIM;
      _AUSANZ = src._AUSANZ;
      _AUSDIM = src._AUSDIM;
      _RAHMAT = src._RAHMAT;
      _RAHSTAERKE = src._RAHSTAERKE;
      _FLAMAT = src._FLAMAT;
      _HB = src._HB;
      _LB = src._LB;
      _TB = src._TB;
      _HGES = src._HGES;
      _LGES = src._LGES;
      _TGES = src._TGES;
      _RAHO = src._RAHO;
      _RAHU = src._RAHU;
      _RAHL = src._RAHL;
      _RAHR = src._RAHR;
      _ANZ = src._ANZ;
      _RH = src._RH;
      _RR = src._RR;
      _K = src._K;
      _LAMTEIL = src._LAMTEIL;
      _ANZFL = src._ANZFL;
      _PRTAU = src._PRTAU;
      _PRFL = src._PRFL;
      _ARTNR = src._ARTNR;
      _CODE = src._CODE;
      _W_TYP = src._W_TYP;
      _W_L1 = src._W_L1;
      _W_L = src._W_L;
      _W_BH = src._W_BH;
      _W_BL = src._W_BL;
      _W_H = src._W_H;
      _W_H1 = src._W_H1;
      _W_T = src._W_T;
      _W_A = src._W_A;
      _W_C = src._W_C;
      _W_C1 = src._W_C1;
      _W_D = src._W_D;
      _W_E = src._W_E;
      _W_F = src._W_F;
      _W_W = src._W_W;
      _W_X = src._W_X;
      _W_Y = src._W_Y;
      _W_Z = src._W_Z;
      _W_BLECHL = src._W_BLECHL;
      _W_UEBERL = src._W_UEBERL;
      _W_BLECHR = src._W_BLECHR;
      _W_UEBERR = src._W_UEBERR;
      _W_YBIS = src._W_YBIS;
      _W_EINDIM = src._W_EINDIM;
      _W_AUSDIM = src._W_AUSDIM;
      _W_YRASTER = src._W_YRASTER;
      _W_VKLINK = src._W_VKLINK;
      _W_KOESEN = src._W_KOESEN;
      _W_STAHL = src._W_STAHL;
      _W_AUSF = src._W_AUSF;
      _USER = src._USER;
      _DATUM = src._DATUM;
      _BEMERKUNG = src._BEMERKUNG;
      // dirty is set after everything else, so it ends equal to the source's flag whatever the
      // steps before did.
      dirty = src.dirty;
    }

    /// <summary>
    /// Maps a column name to a property. Reads return typed values: Dim for lengths, double for RR,
    /// K and the prices, DateTime for the date.
    /// </summary>
    public override object this[ string field_name ] {
      get {
        // The name passes through lostr, so it must equal one of the lowercase constants after
        // that step.
        switch (field_name.lostr()) {
          case cn_KDNR: return KDNR;
          case cn_LAGERKZ: return LAGERKZ;
          case cn_NAME: return NAME;
          case cn_ZEICHNUNG: return ZEICHNUNG;
          case cn_STDRECH: return STDRECH;
          case cn_GROESSE: return GROESSE;
          case cn_ANZAHL: return ANZAHL;
          case cn_EINB: return EINB;
          case cn_SEITE: return SEITE;
          case cn_EAL: return EAL;
          case cn_MEDIUM: return MEDIUM;
          case cn_WTTYP: return WTTYP;
          case cn_ROHR: return ROHR;
          case cn_ROHMAT: return ROHMAT;
          case cn_ROHFORM: return ROHFORM;
          case cn_ROHD1: return ROHD1;
          case cn_ROHD2: return ROHD2;
          case cn_ROHSTAERKE: return ROHSTAERKE;
          case cn_LAGKEY: return LAGKEY;
          case cn_LAMMAT: return LAMMAT;
          case cn_LAMFORM: return LAMFORM;
          case cn_LAMSTAERKE: return LAMSTAERKE;
          case cn_BESKEY: return BESKEY;
          case cn_SAMMAT: return SAMMAT;
          case cn_SAMDIM: return SAMDIM;
          case cn_EINANZ: return EINANZ;
          case cn_EINDIM: return EINDIM;
          case cn_AUSANZ: return AUSANZ;
          case cn_AUSDIM: return AUSDIM;
          case cn_RAHMAT: return RAHMAT;
          case cn_RAHSTAERKE: return RAHSTAERKE;
          case cn_FLAMAT: return FLAMAT;
          // Length columns come back as Dim in millimetres, not as the raw double that obj2odbc
          // returns.
          case cn_HB: return HB;
          case cn_LB: return LB;
          case cn_TB: return TB;
          case cn_HGES: return HGES;
          case cn_LGES: return LGES;
          case cn_TGES: return TGES;
          case cn_RAHO: return RAHO;
          case cn_RAHU: return RAHU;
          case cn_RAHL: return RAHL;
          case cn_RAHR: return RAHR;
          case cn_ANZ: return ANZ;
          case cn_RH: return RH;
          // RR and K come back as plain doubles.
          case cn_RR: return RR;
          case cn_K: return K;
          case cn_LAMTEIL: return LAMTEIL;
          case cn_ANZFL: return ANZFL;
          case cn_PRTAU: return PRTAU;
          case cn_PRFL: return PRFL;
          case cn_ARTNR: return ARTNR;
          case cn_CODE: return CODE;
          case cn_W_TYP: return W_TYP;
          case cn_W_L1: return W_L1;
          case cn_W_L: return W_L;
          case cn_W_BH: return W_BH;
          case cn_W_BL: return W_BL;
          case cn_W_H: return W_H;
          case cn_W_H1: return W_H1;
          case cn_W_T: return W_T;
          case cn_W_A: return W_A;
          case cn_W_C: return W_C;
          case cn_W_C1: return W_C1;
          case cn_W_D: return W_D;
          case cn_W_E: return W_E;
          case cn_W_F: return W_F;
          case cn_W_W: return W_W;
          case cn_W_X: return W_X;
          case cn_W_Y: return W_Y;
          case cn_W_Z: return W_Z;
          case cn_W_BLECHL: return W_BLECHL;
          case cn_W_UEBERL: return W_UEBERL;
          case cn_W_BLECHR: return W_BLECHR;
          case cn_W_UEBERR: return W_UEBERR;
          case cn_W_YBIS: return W_YBIS;
          case cn_W_EINDIM: return W_EINDIM;
          case cn_W_AUSDIM: return W_AUSDIM;
          case cn_W_YRASTER: return W_YRASTER;
          case cn_W_VKLINK: return W_VKLINK;
          case cn_W_KOESEN: return W_KOESEN;
          case cn_W_STAHL: return W_STAHL;
          case cn_W_AUSF: return W_AUSF;
          case cn_USER: return USER;
          // The date comes back as a DateTime.
          case cn_DATUM: return DATUM;
          case cn_BEMERKUNG: return BEMERKUNG;
          // Any other name is left to the base class, which handles id and revision.
          default: return base[ field_name ];
        }
      }
      // Writes go through the properties, so cuts, the mm conversion and notifications apply.
      set {
        switch (field_name.lostr()) {
          // Convert.ToInt32 accepts strings and other numbers and gives 0 for null; a double is
          // rounded to even, so 3.5 becomes 4.
          case cn_KDNR: KDNR = Convert.ToInt32( value ); break;
          // String columns take only a string or null; null later becomes "" in the setter.
          case cn_LAGERKZ: LAGERKZ = (string)value; break;
          case cn_NAME: NAME = (string)value; break;
          case cn_ZEICHNUNG: ZEICHNUNG = (string)value; break;
          case cn_STDRECH: STDRECH = (string)value; break;
          case cn_GROESSE: GROESSE = (string)value; break;
          case cn_ANZAHL: ANZAHL = Convert.ToInt32( value ); break;
          case cn_EINB: EINB = (string)value; break;
          case cn_SEITE: SEITE = (string)value; break;
          case cn_EAL: EAL = (string)value; break;
          case cn_MEDIUM: MEDIUM = (string)value; break;
          case cn_WTTYP: WTTYP = (string)value; break;
          case cn_ROHR: ROHR = (string)value; break;
          case cn_ROHMAT: ROHMAT = (string)value; break;
          case cn_ROHFORM: ROHFORM = (string)value; break;
          // Length columns take only a Dim object; a bare double throws InvalidCastException.
          case cn_ROHD1: ROHD1 = (Dim)value; break;
          case cn_ROHD2: ROHD2 = (Dim)value; break;
          case cn_ROHSTAERKE: ROHSTAERKE = (Dim)value; break;
          case cn_LAGKEY: LAGKEY = (string)value; break;
          case cn_LAMMAT: LAMMAT = (string)value; break;
          case cn_LAMFORM: LAMFORM = (string)value; break;
          case cn_LAMSTAERKE: LAMSTAERKE = (Dim)value; break;
          case cn_BESKEY: BESKEY = (string)value; break;
          case cn_SAMMAT: SAMMAT = (string)value; break;
          case cn_SAMDIM: SAMDIM = (string)value; break;
          case cn_EINANZ: EINANZ = Convert.ToInt32( value ); break;
          case cn_EINDIM: EINDIM = (string)value; break;
          case cn_AUSANZ: AUSANZ = Convert.ToInt32( value ); break;
          case cn_AUSDIM: AUSDIM = (string)value; break;
          case cn_RAHMAT: RAHMAT = (string)value; break;
          case cn_RAHSTAERKE: RAHSTAERKE = (Dim)value; break;
          case cn_FLAMAT: FLAMAT = (string)value; break;
          case cn_HB: HB = (Dim)value; break;
          case cn_LB: LB = (Dim)value; break;
          case cn_TB: TB = (Dim)value; break;
          case cn_HGES: HGES = (Dim)value; break;
          case cn_LGES: LGES = (Dim)value; break;
          case cn_TGES: TGES = (Dim)value; break;
          case cn_RAHO: RAHO = (Dim)value; break;
          case cn_RAHU: RAHU = (Dim)value; break;
          case cn_RAHL: RAHL = (Dim)value; break;
          case cn_RAHR: RAHR = (Dim)value; break;
          case cn_ANZ: ANZ = Convert.ToInt32( value ); break;
          case cn_RH: RH = (Dim)value; break;
          case cn_RR: RR = Convert.ToDouble( value ); break;
          case cn_K: K = Convert.ToDouble( value ); break;
          case cn_LAMTEIL: LAMTEIL = (Dim)value; break;
          case cn_ANZFL: ANZFL = Convert.ToInt32( value ); break;
          // The prices are plain doubles converted like RR and K.
          case cn_PRTAU: PRTAU = Convert.ToDouble( value ); break;
          case cn_PRFL: PRFL = Convert.ToDouble( value ); break;
          case cn_ARTNR: ARTNR = (string)value; break;
          case cn_CODE: CODE = (string)value; break;
          case cn_W_TYP: W_TYP = (string)value; break;
          case cn_W_L1: W_L1 = (string)value; break;
          case cn_W_L: W_L = (string)value; break;
          case cn_W_BH: W_BH = (string)value; break;
          case cn_W_BL: W_BL = (string)value; break;
          case cn_W_H: W_H = (string)value; break;
          case cn_W_H1: W_H1 = (string)value; break;
          case cn_W_T: W_T = (string)value; break;
          case cn_W_A: W_A = (string)value; break;
          case cn_W_C: W_C = (string)value; break;
          case cn_W_C1: W_C1 = (string)value; break;
          case cn_W_D: W_D = (string)value; break;
          case cn_W_E: W_E = (string)value; break;
          case cn_W_F: W_F = (string)value; break;
          case cn_W_W: W_W = (string)value; break;
          case cn_W_X: W_X = (string)value; break;
          case cn_W_Y: W_Y = (string)value; break;
          case cn_W_Z: W_Z = (string)value; break;
          case cn_W_BLECHL: W_BLECHL = (string)value; break;
          case cn_W_UEBERL: W_UEBERL = (string)value; break;
          case cn_W_BLECHR: W_BLECHR = (string)value; break;
          case cn_W_UEBERR: W_UEBERR = (string)value; break;
          case cn_W_YBIS: W_YBIS = (string)value; break;
          case cn_W_EINDIM: W_EINDIM = (string)value; break;
          case cn_W_AUSDIM: W_AUSDIM = (string)value; break;
          case cn_W_YRASTER: W_YRASTER = (string)value; break;
          case cn_W_VKLINK: W_VKLINK = (string)value; break;
          case cn_W_KOESEN: W_KOESEN = (string)value; break;
          case cn_W_STAHL: W_STAHL = (string)value; break;
          case cn_W_AUSF: W_AUSF = (string)value; break;
          case cn_USER: USER = (string)value; break;
          // Convert.ToDateTime parses strings with the current culture and turns null into
          // DateTime.MinValue.
          case cn_DATUM: DATUM = Convert.ToDateTime( value ); break;
          // The remark takes any length, because the setter does not cut.
          case cn_BEMERKUNG: BEMERKUNG = (string)value; break;
          // Names not handled here fall through to the base setter.
          default: base[ field_name ] = value; break;
        }
      }
    }

    /// <summary>
    /// Loads a database value straight into the backing field, without cutting or notification.
    /// </summary>
    public override void odbc2obj( string field_name, object o ) {
      switch (field_name.lostr()) {
        // Convert.ToInt32 throws InvalidCastException on DBNull, which the NOT NULL columns rule
        // out.
        case cn_KDNR: _KDNR = Convert.ToInt32( o ); break;
        // Strings use the base helper get_string.
        case cn_LAGERKZ: _LAGERKZ = get_string( o ); break;
        case cn_NAME: _NAME = get_string( o ); break;
        case cn_ZEICHNUNG: _ZEICHNUNG = get_string( o ); break;
        case cn_STDRECH: _STDRECH = get_string( o ); break;
        case cn_GROESSE: _GROESSE = get_string( o ); break;
        case cn_ANZAHL: _ANZAHL = Convert.ToInt32( o ); break;
        case cn_EINB: _EINB = get_string( o ); break;
        case cn_SEITE: _SEITE = get_string( o ); break;
        case cn_EAL: _EAL = get_string( o ); break;
        case cn_MEDIUM: _MEDIUM = get_string( o ); break;
        case cn_WTTYP: _WTTYP = get_string( o ); break;
        case cn_ROHR: _ROHR = get_string( o ); break;
        case cn_ROHMAT: _ROHMAT = get_string( o ); break;
        case cn_ROHFORM: _ROHFORM = get_string( o ); break;
        // The column already holds millimetres, so the double is stored as it is.
        case cn_ROHD1: _ROHD1 = Convert.ToDouble( o ); break;
        case cn_ROHD2: _ROHD2 = Convert.ToDouble( o ); break;
        case cn_ROHSTAERKE: _ROHSTAERKE = Convert.ToDouble( o ); break;
        case cn_LAGKEY: _LAGKEY = get_string( o ); break;
        case cn_LAMMAT: _LAMMAT = get_string( o ); break;
        case cn_LAMFORM: _LAMFORM = get_string( o ); break;
        case cn_LAMSTAERKE: _LAMSTAERKE = Convert.ToDouble( o ); break;
        case cn_BESKEY: _BESKEY = get_string( o ); break;
        case cn_SAMMAT: _SAMMAT = get_string( o ); break;
        case cn_SAMDIM: _SAMDIM = get_string( o ); break;
        case cn_EINANZ: _EINANZ = Convert.ToInt32( o ); break;
        case cn_EINDIM: _EINDIM = get_string( o ); break;
        case cn_AUSANZ: _AUSANZ = Convert.ToInt32( o ); break;
        case cn_AUSDIM: _AUSDIM = get_string( o ); break;
        case cn_RAHMAT: _RAHMAT = get_string( o ); break;
        case cn_RAHSTAERKE: _RAHSTAERKE = Convert.ToDouble( o ); break;
        case cn_FLAMAT: _FLAMAT = get_string( o ); break;
        case cn_HB: _HB = Convert.ToDouble( o ); break;
        case cn_LB: _LB = Convert.ToDouble( o ); break;
        case cn_TB: _TB = Convert.ToDouble( o ); break;
        case cn_HGES: _HGES = Convert.ToDouble( o ); break;
        case cn_LGES: _LGES = Convert.ToDouble( o ); break;
        case cn_TGES: _TGES = Convert.ToDouble( o ); break;
        case cn_RAHO: _RAHO = Convert.ToDouble( o ); break;
        case cn_RAHU: _RAHU = Convert.ToDouble( o ); break;
        case cn_RAHL: _RAHL = Convert.ToDouble( o ); break;
        case cn_RAHR: _RAHR = Convert.ToDouble( o ); break;
        case cn_ANZ: _ANZ = Convert.ToInt32( o ); break;
        case cn_RH: _RH = Convert.ToDouble( o ); break;
        case cn_RR: _RR = Convert.ToDouble( o ); break;
        case cn_K: _K = Convert.ToDouble( o ); break;
        case cn_LAMTEIL: _LAMTEIL = Convert.ToDouble( o ); break;
        case cn_ANZFL: _ANZFL = Convert.ToInt32( o ); break;
        case cn_PRTAU: _PRTAU = Convert.ToDouble( o ); break;
        case cn_PRFL: _PRFL = Convert.ToDouble( o ); break;
        case cn_ARTNR: _ARTNR = get_string( o ); break;
        case cn_CODE: _CODE = get_string( o ); break;
        case cn_W_TYP: _W_TYP = get_string( o ); break;
        case cn_W_L1: _W_L1 = get_string( o ); break;
        case cn_W_L: _W_L = get_string( o ); break;
        case cn_W_BH: _W_BH = get_string( o ); break;
        case cn_W_BL: _W_BL = get_string( o ); break;
        case cn_W_H: _W_H = get_string( o ); break;
        case cn_W_H1: _W_H1 = get_string( o ); break;
        case cn_W_T: _W_T = get_string( o ); break;
        case cn_W_A: _W_A = get_string( o ); break;
        case cn_W_C: _W_C = get_string( o ); break;
        case cn_W_C1: _W_C1 = get_string( o ); break;
        case cn_W_D: _W_D = get_string( o ); break;
        case cn_W_E: _W_E = get_string( o ); break;
        case cn_W_F: _W_F = get_string( o ); break;
        case cn_W_W: _W_W = get_string( o ); break;
        case cn_W_X: _W_X = get_string( o ); break;
        case cn_W_Y: _W_Y = get_string( o ); break;
        case cn_W_Z: _W_Z = get_string( o ); break;
        case cn_W_BLECHL: _W_BLECHL = get_string( o ); break;
        case cn_W_UEBERL: _W_UEBERL = get_string( o ); break;
        case cn_W_BLECHR: _W_BLECHR = get_string( o ); break;
        case cn_W_UEBERR: _W_UEBERR = get_string( o ); break;
        case cn_W_YBIS: _W_YBIS = get_string( o ); break;
        case cn_W_EINDIM: _W_EINDIM = get_string( o ); break;
        case cn_W_AUSDIM: _W_AUSDIM = get_string( o ); break;
        case cn_W_YRASTER: _W_YRASTER = get_string( o ); break;
        case cn_W_VKLINK: _W_VKLINK = get_string( o ); break;
        case cn_W_KOESEN: _W_KOESEN = get_string( o ); break;
        case cn_W_STAHL: _W_STAHL = get_string( o ); break;
        case cn_W_AUSF: _W_AUSF = get_string( o ); break;
        case cn_USER: _USER = get_string( o ); break;
        // The date uses Convert.ToDateTime on the value read from the column.
        case cn_DATUM: _DATUM = Convert.ToDateTime( o ); break;
        // The remark is read through get_string like the other text columns.
        case cn_BEMERKUNG: _BEMERKUNG = get_string( o ); break;
        // Names not handled here, such as id and revision, go to the base class.
        default: base.odbc2obj( field_name, o ); break;
      }
    }

    /// <summary>
    /// Returns raw backing values, so lengths are millimetre doubles here, unlike the indexer,
    /// which returns Dim.
    /// </summary>
    public override object obj2odbc( string field_name ) {
      switch (field_name.lostr()) {
        case cn_KDNR: return _KDNR;
        case cn_LAGERKZ: return _LAGERKZ;
        case cn_NAME: return _NAME;
        case cn_ZEICHNUNG: return _ZEICHNUNG;
        case cn_STDRECH: return _STDRECH;
        case cn_GROESSE: return _GROESSE;
        case cn_ANZAHL: return _ANZAHL;
        case cn_EINB: return _EINB;
        case cn_SEITE: return _SEITE;
        case cn_EAL: return _EAL;
        case cn_MEDIUM: return _MEDIUM;
        case cn_WTTYP: return _WTTYP;
        case cn_ROHR: return _ROHR;
        case cn_ROHMAT: return _ROHMAT;
        case cn_ROHFORM: return _ROHFORM;
        // The raw millimetre number is the value the DOUBLE column expects.
        case cn_ROHD1: return _ROHD1;
        case cn_ROHD2: return _ROHD2;
        case cn_ROHSTAERKE: return _ROHSTAERKE;
        case cn_LAGKEY: return _LAGKEY;
        case cn_LAMMAT: return _LAMMAT;
        case cn_LAMFORM: return _LAMFORM;
        case cn_LAMSTAERKE: return _LAMSTAERKE;
        case cn_BESKEY: return _BESKEY;
        case cn_SAMMAT: return _SAMMAT;
        case cn_SAMDIM: return _SAMDIM;
        case cn_EINANZ: return _EINANZ;
        case cn_EINDIM: return _EINDIM;
        case cn_AUSANZ: return _AUSANZ;
        case cn_AUSDIM: return _AUSDIM;
        case cn_RAHMAT: return _RAHMAT;
        case cn_RAHSTAERKE: return _RAHSTAERKE;
        case cn_FLAMAT: return _FLAMAT;
        case cn_HB: return _HB;
        case cn_LB: return _LB;
        case cn_TB: return _TB;
        case cn_HGES: return _HGES;
        case cn_LGES: return _LGES;
        case cn_TGES: return _TGES;
        case cn_RAHO: return _RAHO;
        case cn_RAHU: return _RAHU;
        case cn_RAHL: return _RAHL;
        case cn_RAHR: return _RAHR;
        case cn_ANZ: return _ANZ;
        case cn_RH: return _RH;
        case cn_RR: return _RR;
        case cn_K: return _K;
        case cn_LAMTEIL: return _LAMTEIL;
        case cn_ANZFL: return _ANZFL;
        case cn_PRTAU: return _PRTAU;
        case cn_PRFL: return _PRFL;
        case cn_ARTNR: return _ARTNR;
        case cn_CODE: return _CODE;
        case cn_W_TYP: return _W_TYP;
        case cn_W_L1: return _W_L1;
        case cn_W_L: return _W_L;
        case cn_W_BH: return _W_BH;
        case cn_W_BL: return _W_BL;
        case cn_W_H: return _W_H;
        case cn_W_H1: return _W_H1;
        case cn_W_T: return _W_T;
        case cn_W_A: return _W_A;
        case cn_W_C: return _W_C;
        case cn_W_C1: return _W_C1;
        case cn_W_D: return _W_D;
        case cn_W_E: return _W_E;
        case cn_W_F: return _W_F;
        case cn_W_W: return _W_W;
        case cn_W_X: return _W_X;
        case cn_W_Y: return _W_Y;
        case cn_W_Z: return _W_Z;
        case cn_W_BLECHL: return _W_BLECHL;
        case cn_W_UEBERL: return _W_UEBERL;
        case cn_W_BLECHR: return _W_BLECHR;
        case cn_W_UEBERR: return _W_UEBERR;
        case cn_W_YBIS: return _W_YBIS;
        case cn_W_EINDIM: return _W_EINDIM;
        case cn_W_AUSDIM: return _W_AUSDIM;
        case cn_W_YRASTER: return _W_YRASTER;
        case cn_W_VKLINK: return _W_VKLINK;
        case cn_W_KOESEN: return _W_KOESEN;
        case cn_W_STAHL: return _W_STAHL;
        case cn_W_AUSF: return _W_AUSF;
        case cn_USER: return _USER;
        // The date is returned as a DateTime for the DATETIME column.
        case cn_DATUM: return _DATUM;
        case cn_BEMERKUNG: return _BEMERKUNG;
        // Names not handled here go to the base class.
        default: return base.obj2odbc( field_name );
      }
    }

    /// <summary>
    /// Builds on the base dictionary, then adds each column under its lowercase name with the raw
    /// value.
    /// </summary>
    public override Dictionary<string, object> as_dict() {
      var d = base.as_dict();
      d.set_dict( cn_KDNR, _KDNR );
      d.set_dict( cn_LAGERKZ, _LAGERKZ );
      d.set_dict( cn_NAME, _NAME );
      d.set_dict( cn_ZEICHNUNG, _ZEICHNUNG );
      d.set_dict( cn_STDRECH, _STDRECH );
      d.set_dict( cn_GROESSE, _GROESSE );
      d.set_dict( cn_ANZAHL, _ANZAHL );
      d.set_dict( cn_EINB, _EINB );
      d.set_dict( cn_SEITE, _SEITE );
      d.set_dict( cn_EAL, _EAL );
      d.set_dict( cn_MEDIUM, _MEDIUM );
      d.set_dict( cn_WTTYP, _WTTYP );
      d.set_dict( cn_ROHR, _ROHR );
      d.set_dict( cn_ROHMAT, _ROHMAT );
      d.set_dict( cn_ROHFORM, _ROHFORM );
      // Dim columns are written as their millimetre number, so a reader must multiply by Dim.mm to
      // get the length back.
      d.set_dict( cn_ROHD1, _ROHD1 );
      d.set_dict( cn_ROHD2, _ROHD2 );
      d.set_dict( cn_ROHSTAERKE, _ROHSTAERKE );
      d.set_dict( cn_LAGKEY, _LAGKEY );
      d.set_dict( cn_LAMMAT, _LAMMAT );
      d.set_dict( cn_LAMFORM, _LAMFORM );
      d.set_dict( cn_LAMSTAERKE, _LAMSTAERKE );
      d.set_dict( cn_BESKEY, _BESKEY );
      d.set_dict( cn_SAMMAT, _SAMMAT );
      d.set_dict( cn_SAMDIM, _SAMDIM );
      d.set_dict( cn_EINANZ, _EINANZ );
      d.set_dict( cn_EINDIM, _EINDIM );
      d.set_dict( cn_AUSANZ, _AUSANZ );
      d.set_dict( cn_AUSDIM, _AUSDIM );
      d.set_dict( cn_RAHMAT, _RAHMAT );
      d.set_dict( cn_RAHSTAERKE, _RAHSTAERKE );
      d.set_dict( cn_FLAMAT, _FLAMAT );
      d.set_dict( cn_HB, _HB );
      d.set_dict( cn_LB, _LB );
      d.set_dict( cn_TB, _TB );
      d.set_dict( cn_HGES, _HGES );
      d.set_dict( cn_LGES, _LGES );
      d.set_dict( cn_TGES, _TGES );
      d.set_dict( cn_RAHO, _RAHO );
      d.set_dict( cn_RAHU, _RAHU );
      d.set_dict( cn_RAHL, _RAHL );
      d.set_dict( cn_RAHR, _RAHR );
      d.set_dict( cn_ANZ, _ANZ );
      d.set_dict( cn_RH, _RH );
      d.set_dict( cn_RR, _RR );
      d.set_dict( cn_K, _K );
      d.set_dict( cn_LAMTEIL, _LAMTEIL );
      d.set_dict( cn_ANZFL, _ANZFL );
      d.set_dict( cn_PRTAU, _PRTAU );
      d.set_dict( cn_PRFL, _PRFL );
      d.set_dict( cn_ARTNR, _ARTNR );
      d.set_dict( cn_CODE, _CODE );
      d.set_dict( cn_W_TYP, _W_TYP );
      d.set_dict( cn_W_L1, _W_L1 );
      d.set_dict( cn_W_L, _W_L );
      d.set_dict( cn_W_BH, _W_BH );
      d.set_dict( cn_W_BL, _W_BL );
      d.set_dict( cn_W_H, _W_H );
      d.set_dict( cn_W_H1, _W_H1 );
      d.set_dict( cn_W_T, _W_T );
      d.set_dict( cn_W_A, _W_A );
      d.set_dict( cn_W_C, _W_C );
      d.set_dict( cn_W_C1, _W_C1 );
      d.set_dict( cn_W_D, _W_D );
      d.set_dict( cn_W_E, _W_E );
      d.set_dict( cn_W_F, _W_F );
      d.set_dict( cn_W_W, _W_W );
      d.set_dict( cn_W_X, _W_X );
      d.set_dict( cn_W_Y, _W_Y );
      d.set_dict( cn_W_Z, _W_Z );
      d.set_dict( cn_W_BLECHL, _W_BLECHL );
      d.set_dict( cn_W_UEBERL, _W_UEBERL );
      d.set_dict( cn_W_BLECHR, _W_BLECHR );
      d.set_dict( cn_W_UEBERR, _W_UEBERR );
      d.set_dict( cn_W_YBIS, _W_YBIS );
      d.set_dict( cn_W_EINDIM, _W_EINDIM );
      d.set_dict( cn_W_AUSDIM, _W_AUSDIM );
      d.set_dict( cn_W_YRASTER, _W_YRASTER );
      d.set_dict( cn_W_VKLINK, _W_VKLINK );
      d.set_dict( cn_W_KOESEN, _W_KOESEN );
      d.set_dict( cn_W_STAHL, _W_STAHL );
      d.set_dict( cn_W_AUSF, _W_AUSF );
      d.set_dict( cn_USER, _USER );
      // The date is stored as a DateTime value under the key datum.
      d.set_dict( cn_DATUM, _DATUM );
      d.set_dict( cn_BEMERKUNG, _BEMERKUNG );
      // The returned dictionary holds the base entries plus one entry per column of this table.
      return d;
    }

    /// <summary>
    /// Reads into the backing fields directly, bypassing the setters, so neither cuts nor
    /// notifications apply.
    /// </summary>
    public override void extract_dict( Dictionary<string, object> d ) {
      // The base class reads its own entries first.
      base.extract_dict( d );
      d.try_get_dict( cn_KDNR, ref _KDNR );
      d.try_get_dict( cn_LAGERKZ, ref _LAGERKZ );
      d.try_get_dict( cn_NAME, ref _NAME );
      d.try_get_dict( cn_ZEICHNUNG, ref _ZEICHNUNG );
      d.try_get_dict( cn_STDRECH, ref _STDRECH );
      d.try_get_dict( cn_GROESSE, ref _GROESSE );
      d.try_get_dict( cn_ANZAHL, ref _ANZAHL );
      d.try_get_dict( cn_EINB, ref _EINB );
      d.try_get_dict( cn_SEITE, ref _SEITE );
      d.try_get_dict( cn_EAL, ref _EAL );
      d.try_get_dict( cn_MEDIUM, ref _MEDIUM );
      d.try_get_dict( cn_WTTYP, ref _WTTYP );
      d.try_get_dict( cn_ROHR, ref _ROHR );
      d.try_get_dict( cn_ROHMAT, ref _ROHMAT );
      d.try_get_dict( cn_ROHFORM, ref _ROHFORM );
      // The number is taken as millimetres, matching what as_dict writes.
      d.try_get_dict( cn_ROHD1, ref _ROHD1 );
      d.try_get_dict( cn_ROHD2, ref _ROHD2 );
      d.try_get_dict( cn_ROHSTAERKE, ref _ROHSTAERKE );
      d.try_get_dict( cn_LAGKEY, ref _LAGKEY );
      d.try_get_dict( cn_LAMMAT, ref _LAMMAT );
      d.try_get_dict( cn_LAMFORM, ref _LAMFORM );
      d.try_get_dict( cn_LAMSTAERKE, ref _LAMSTAERKE );
      d.try_get_dict( cn_BESKEY, ref _BESKEY );
      d.try_get_dict( cn_SAMMAT, ref _SAMMAT );
      d.try_get_dict( cn_SAMDIM, ref _SAMDIM );
      d.try_get_dict( cn_EINANZ, ref _EINANZ );
      d.try_get_dict( cn_EINDIM, ref _EINDIM );
      d.try_get_dict( cn_AUSANZ, ref _AUSANZ );
      d.try_get_dict( cn_AUSDIM, ref _AUSDIM );
      d.try_get_dict( cn_RAHMAT, ref _RAHMAT );
      d.try_get_dict( cn_RAHSTAERKE, ref _RAHSTAERKE );
      d.try_get_dict( cn_FLAMAT, ref _FLAMAT );
      d.try_get_dict( cn_HB, ref _HB );
      d.try_get_dict( cn_LB, ref _LB );
      d.try_get_dict( cn_TB, ref _TB );
      d.try_get_dict( cn_HGES, ref _HGES );
      d.try_get_dict( cn_LGES, ref _LGES );
      d.try_get_dict( cn_TGES, ref _TGES );
      d.try_get_dict( cn_RAHO, ref _RAHO );
      d.try_get_dict( cn_RAHU, ref _RAHU );
      d.try_get_dict( cn_RAHL, ref _RAHL );
      d.try_get_dict( cn_RAHR, ref _RAHR );
      d.try_get_dict( cn_ANZ, ref _ANZ );
      d.try_get_dict( cn_RH, ref _RH );
      d.try_get_dict( cn_RR, ref _RR );
      d.try_get_dict( cn_K, ref _K );
      d.try_get_dict( cn_LAMTEIL, ref _LAMTEIL );
      d.try_get_dict( cn_ANZFL, ref _ANZFL );
      d.try_get_dict( cn_PRTAU, ref _PRTAU );
      d.try_get_dict( cn_PRFL, ref _PRFL );
      d.try_get_dict( cn_ARTNR, ref _ARTNR );
      d.try_get_dict( cn_CODE, ref _CODE );
      d.try_get_dict( cn_W_TYP, ref _W_TYP );
      d.try_get_dict( cn_W_L1, ref _W_L1 );
      d.try_get_dict( cn_W_L, ref _W_L );
      d.try_get_dict( cn_W_BH, ref _W_BH );
      d.try_get_dict( cn_W_BL, ref _W_BL );
      d.try_get_dict( cn_W_H, ref _W_H );
      d.try_get_dict( cn_W_H1, ref _W_H1 );
      d.try_get_dict( cn_W_T, ref _W_T );
      d.try_get_dict( cn_W_A, ref _W_A );
      d.try_get_dict( cn_W_C, ref _W_C );
      d.try_get_dict( cn_W_C1, ref _W_C1 );
      d.try_get_dict( cn_W_D, ref _W_D );
      d.try_get_dict( cn_W_E, ref _W_E );
      d.try_get_dict( cn_W_F, ref _W_F );
      d.try_get_dict( cn_W_W, ref _W_W );
      d.try_get_dict( cn_W_X, ref _W_X );
      d.try_get_dict( cn_W_Y, ref _W_Y );
      d.try_get_dict( cn_W_Z, ref _W_Z );
      d.try_get_dict( cn_W_BLECHL, ref _W_BLECHL );
      d.try_get_dict( cn_W_UEBERL, ref _W_UEBERL );
      d.try_get_dict( cn_W_BLECHR, ref _W_BLECHR );
      d.try_get_dict( cn_W_UEBERR, ref _W_UEBERR );
      d.try_get_dict( cn_W_YBIS, ref _W_YBIS );
      d.try_get_dict( cn_W_EINDIM, ref _W_EINDIM );
      d.try_get_dict( cn_W_AUSDIM, ref _W_AUSDIM );
      d.try_get_dict( cn_W_YRASTER, ref _W_YRASTER );
      d.try_get_dict( cn_W_VKLINK, ref _W_VKLINK );
      d.try_get_dict( cn_W_KOESEN, ref _W_KOESEN );
      d.try_get_dict( cn_W_STAHL, ref _W_STAHL );
      d.try_get_dict( cn_W_AUSF, ref _W_AUSF );
      d.try_get_dict( cn_USER, ref _USER );
      // The date is read under the key datum.
      d.try_get_dict( cn_DATUM, ref _DATUM );
      // The remark is read under the key bemerkung; no length cut applies here.
      d.try_get_dict( cn_BEMERKUNG, ref _BEMERKUNG );
    }
  }
}
