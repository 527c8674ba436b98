/*
 * Describes one manufacturer record, with a key, a name, four address lines, a comment and an
 * active flag, mapped onto a database table. create_prop builds a to_db_prop that holds the CREATE
 * TABLE text, the field list, per-field metadata and an object factory, and static_prop keeps one
 * such description built when the type initializes. prop() returns dynamic_prop when an instance
 * carries its own description and static_prop otherwise. Public setters truncate values and raise
 * change events, while the loading paths (odbc2obj, extract_dict, copy_from) write the backing
 * fields directly. Name-based accessors pass the name through ts_tools.lostr, match it against the
 * cn_ constants and hand any other name to the base class.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Data.Linq.Mapping;
using System.Data;

using ns_tools;

namespace ns_mat_classes { 
  [Table( Name = to_manufacturer.n_dbt)]
  public class to_manufacturer: to_db_, ti_ini_dict {
    public const string n_dbt = "manufacturer";
    public const string dbt_comment = "Hersteller";
    /// <summary>
    /// Fills in a description, new or supplied, keeping any type, factory, table name, comment or
    /// CREATE text already set, but always replacing l_dbt_prop, a_field, l_lazy, l_fragment and
    /// modify_calc. Because l_field_prop is filled with Dictionary.Add, passing in a res whose
    /// l_field_prop already holds any of these keys throws ArgumentException.
    /// </summary>
    public new static to_db_prop create_prop( to_db_prop res = null) {
      if ( res == null)  res = new to_db_prop();
      if ( res.dbt_type == null)  res.dbt_type = typeof(to_manufacturer);
      if ( res.create_dbt_object == null){
        // While static_prop itself is being built the field is still null, so this comparison is
        // false and the lambda branch is taken. Its objects then get dynamic_prop set to that same
        // description, which prop() resolves the same way. For any other custom description the
        // lambda ties each new object to it, so prop() on that object returns the custom metadata.
        if (res == static_prop)  res.create_dbt_object = ts_tools.create_object<to_manufacturer>;
        else res.create_dbt_object = () => { 
            var o1 = ts_tools.create_object<to_manufacturer>();
            o1.dynamic_prop = res;
            return o1;
          };
      }
      if (string.IsNullOrWhiteSpace( res.n_dbt))  res.n_dbt = n_dbt;
      if (string.IsNullOrWhiteSpace( res.dbt_comment))  res.dbt_comment = dbt_comment;

      // Built from res.n_dbt, so a custom table name given by the caller flows into the DDL. The
      // VARCHAR widths (30 and 80) match both the max_len entries below and the byte limits the
      // property setters truncate to.
      if (string.IsNullOrWhiteSpace( res.n_dbt_create))  
        res.n_dbt_create = @"CREATE TABLE IF NOT EXISTS `" + res.n_dbt + 
      @"` (`id` INT UNSIGNED NOT NULL AUTO_INCREMENT COMMENT 'Unique id', " +
          @"`revision` INT UNSIGNED NOT NULL DEFAULT '0' COMMENT 'Revision counter', " +
@"`key` VARCHAR(30) NOT NULL DEFAULT '' COMMENT 'Herstellerschlüssel', " + 
  @"`name` VARCHAR(30) NOT NULL DEFAULT '' COMMENT 'Herstellername', " +
  @"`adr1` VARCHAR(30) NOT NULL DEFAULT '' COMMENT 'Adresse 1', " +
  @"`adr2` VARCHAR(30) NOT NULL DEFAULT '' COMMENT 'Adresse 2', " +
  @"`adr3` VARCHAR(30) NOT NULL DEFAULT '' COMMENT 'Adresse 3', " +
  @"`adr4` VARCHAR(30) NOT NULL DEFAULT '' COMMENT 'Adresse 4', " +
  @"`comment` VARCHAR(80) NOT NULL DEFAULT '' COMMENT 'Kommentar', " +
  @"`active` BIT(1) NOT NULL DEFAULT b'0' COMMENT 'benutzbar', " +
  @"UNIQUE INDEX `id` (`id`)) COMMENT=" + ts_tools.quote_sql_string( res.dbt_comment) + ";";

      // Both entries use the class constant, not res.dbt_comment, so a custom table comment
      // reaches the DDL but not these display properties.
      res.l_dbt_prop = new Dictionary<string, object> { { cn_comment, dbt_comment }, { "title", dbt_comment }};

      // Lists only the eight data columns. id and revision are not in it, but they still get type
      // entries in l_field_prop below.
      res.a_field = new [] { cn_key, cn_name, cn_adr1, cn_adr2, cn_adr3, cn_adr4, cn_comment, cn_active};

      if ( res.l_field_prop == null)  res.l_field_prop = new Dictionary<string, Dictionary<string, object>>();
      res.l_field_prop.Add( "id", new Dictionary<string, object>{{ "type_name","int"}});
      res.l_field_prop.Add( "revision", new Dictionary<string, object>{{ cn_comment, "revision counter" }, { "type_name", "int" }});
      res.l_field_prop.Add( cn_key, new Dictionary<string, object>{{ "max_len", 30 }, { cn_comment, "Herstellerschlüssel" }, { "head", "Herstellerschlüssel" }, { "type_name", "string" }});
      res.l_field_prop.Add( cn_name, new Dictionary<string, object>{{ "max_len", 30 }, { cn_comment, "Herstellername" }, { "head", "Herstellername" }, { "type_name", "string"}});
      res.l_field_prop.Add( cn_adr1, new Dictionary<string, object>{{ "max_len", 30 }, { cn_comment, "Adresse 1" }, { "head", "Adresse 1" }, { "type_name", "string"}});
      res.l_field_prop.Add( cn_adr2, new Dictionary<string, object>{{ "max_len", 30 }, { cn_comment, "Adresse 2" }, { "head", "Adresse 2" }, { "type_name", "string"}});
      res.l_field_prop.Add( cn_adr3, new Dictionary<string, object>{{ "max_len", 30 }, { cn_comment, "Adresse 3" }, { "head", "Adresse 3" }, { "type_name", "string"}});
      res.l_field_prop.Add( cn_adr4, new Dictionary<string, object>{{ "max_len", 30 }, { cn_comment, "Adresse 4" }, { "head", "Adresse 4" }, { "type_name", "string"}});
      res.l_field_prop.Add( cn_comment, new Dictionary<string, object>{{ "max_len", 80 }, { cn_comment, "Kommentar" }, { "head", "Kommentar" }, { "type_name", "string"}});
      res.l_field_prop.Add( cn_active, new Dictionary<string, object>{{ cn_comment, "benutzbar" }, { "head", "benutzbar" }, { "type_name", "bool"}});

      // Empty sets: no field of this table is marked lazy or fragment.
      res.l_lazy = new HashSet<string>();
      res.l_fragment = new HashSet<string>();
      
      // do_modify_calc has an empty body, so this hook currently changes nothing.
      res.modify_calc = do_modify_calc;
            
      // Runs last, once every property above has been assigned.
      res.finish_create_prop();
      return res;
    }

    /// <summary>
    /// Static initializers run in textual order. This one can rely on n_dbt and dbt_comment because
    /// they are constants.
    /// </summary>
    public static readonly to_db_prop static_prop = create_prop();
    #region fields

    /// <summary>
    /// These lowercase names serve as SQL column names, dictionary keys and the labels in every
    /// switch below.
    /// </summary>
    public const string cn_key = "key", cn_name = "name", cn_adr1 = "adr1", cn_adr2 = "adr2", 
      cn_adr3= "adr3", cn_adr4= "adr4", cn_comment = "comment", cn_active = "active";

    [Column( Storage = "_key", DbType = "VARCHAR(30) NOT NULL DEFAULT ''")]
    public String key {
      get { return _key; }
      // Truncates to 30 UTF-8 bytes before comparing, so assigning a longer string that truncates
      // to the current value raises no change event.
      set { var a1 = ts_tools.cut_utf8_bytes( value, 30); 
        if ( a1 != _key) { _key = a1; OnPropertyChanged( cn_key); }
      }
    }
    protected string _key = "";

    [Column( Storage = "_name", DbType = "VARCHAR(30) NOT NULL DEFAULT ''")]
    public String name { 
      get { return _name; }      
      set { var a1 = ts_tools.cut_utf8_bytes( value, 30); 
        if ( a1 != _name) { _name = a1; OnPropertyChanged( cn_name); }
      } 
    }
    protected string _name = "";

    [Column( Storage = "_adr1", DbType = "VARCHAR(30) NOT NULL DEFAULT ''")]
    public String adr1 { 
      get { return _adr1; }      
      set { var a1 = ts_tools.cut_utf8_bytes( value, 30); 
        if ( a1 != _adr1) { _adr1 = a1; OnPropertyChanged( cn_adr1); }
      } 
    }
    protected string _adr1 = "";

    [Column( Storage = "_adr2", DbType = "VARCHAR(30) NOT NULL DEFAULT ''")]
    public String adr2 { 
      get { return _adr2; }      
      set { var a1 = ts_tools.cut_utf8_bytes( value, 30); 
        if ( a1 != _adr2) { _adr2 = a1; OnPropertyChanged( cn_adr2); }
      } 
    }
    protected string _adr2 = "";

    [Column( Storage = "_adr3", DbType = "VARCHAR(30) NOT NULL DEFAULT ''")]
    public String adr3 { 
      get { return _adr3; }      
      set { var a1 = ts_tools.cut_utf8_bytes( value, 30); 
        if ( a1 != _adr3) { _adr3 = a1; OnPropertyChanged( cn_adr3); }
      } 
    }
    protected string _adr3 = "";

    [Column( Storage = "_adr4", DbType = "VARCHAR(30) NOT NULL DEFAULT ''")]
    public String adr4 { 
      get { return _adr4; }      
      set { var a1 = ts_tools.cut_utf8_bytes( value, 30); 
        if ( a1 != _adr4) { _adr4 = a1; OnPropertyChanged( cn_adr4); }
      } 
    }
    protected string _adr4 = "";

    [Column( Storage = "_comment", DbType = "VARCHAR(80) NOT NULL DEFAULT ''")]
    public String comment { 
      get { return _comment; }      
      // The comment column allows 80 bytes, unlike the 30 used by the other text fields.
      set { var a1 = ts_tools.cut_utf8_bytes( value, 80); 
        if ( a1 != _comment) { _comment = a1; OnPropertyChanged( cn_comment); }
      } 
    }
    protected string _comment = "";

    [Column( Storage = "_active", DbType = "BIT(1) NOT NULL DEFAULT b'0'")]
    public bool active {
      get { return _active; }      
      // No truncation for the flag. An event is raised only when the value actually flips.
      set { var a1 = value; 
        if ( a1 != _active) { _active = a1; OnPropertyChanged( cn_active); }
      } 
    }
    protected bool _active = false;

    #endregion    
    static void do_modify_calc( to_calc calc){
    }
    public override string ToString() {
      string s = "";
      // s starts empty, so this always falls back to the base class text.
      if ( s == "")  s = base.ToString();
      return s;
    }
    #region odbc
    public override to_db_prop prop(){ return dynamic_prop ?? static_prop; }

    public override void finalize() {
      base.finalize();
    }
    /// <summary>
    /// Throws InvalidCastException if src0 is another type. Fields are copied without truncation or
    /// change events. dirty is copied last, so whatever base.copy_from left it at is replaced by
    /// the source's flag.
    /// </summary>
    public override void copy_from( object src0) {
      var src1 = (to_manufacturer)src0;
      base.copy_from( src1);
      _key = src1._key;
      _name = src1._name;
      _adr1 = src1._adr1;
      _adr2 = src1._adr2;
      _adr3 = src1._adr3;
      _adr4 = src1._adr4;
      _comment = src1._comment;
      _active = src1._active;
      dirty = src1.dirty;
    }
    /// <summary>
    /// Goes through the public properties, so reads return current values and writes get truncation
    /// and change events. A value of the wrong type makes the string or bool cast throw.
    /// </summary>
    public override object this[ string field_name] {
      get { var a1 = ts_tools.lostr( field_name); switch (a1){
        case cn_key: return key;
        case cn_name: return name;
        case cn_adr1: return adr1;
        case cn_adr2: return adr2;
        case cn_adr3: return adr3;
        case cn_adr4: return adr4;        
        case cn_comment: return comment;
        case cn_active: return active;
        default: return base[ field_name];
      } }
      set { var a1 = ts_tools.lostr( field_name); switch (a1) {
        case cn_key: key = (string)value; break;
        case cn_name: name = (string)value; break;
        case cn_adr1: adr1 = (string)value; break;
        case cn_adr2: adr2 = (string)value; break;
        case cn_adr3: adr3 = (string)value; break;
        case cn_adr4: adr4 = (string)value; break;        
        case cn_comment: comment = (string)value; break;
        case cn_active: active= (bool)value; break;
        default: base[ field_name] = value; break;
      } }
    }    
    /// <summary>
    /// Text fields are returned as SQL string literals. The flag becomes the literal 1 or 0, which
    /// the BIT(1) column accepts.
    /// </summary>
    public override string as_sql_string( string field_name) { var a1 = ts_tools.lostr( field_name);
      switch (a1) {
        case cn_key: return ts_tools.quote_sql_string( _key); 
        case cn_name: return ts_tools.quote_sql_string( _name);
        case cn_adr1: return ts_tools.quote_sql_string( _adr1);
        case cn_adr2: return ts_tools.quote_sql_string( _adr2);
        case cn_adr3: return ts_tools.quote_sql_string( _adr3);
        case cn_adr4: return ts_tools.quote_sql_string( _adr4);        
        case cn_comment: return ts_tools.quote_sql_string( _comment);
        case cn_active: return _active ? "1":"0";
        default: return base.as_sql_string( field_name);
      }
    }   
    /// <summary>
    /// Loads a column value from a database row straight into the backing field, skipping
    /// truncation and change events. The flag goes through Convert.ToBoolean, so a numeric 1
    /// becomes true and 0 becomes false.
    /// </summary>
    public override void odbc2obj( string field_name, object o) {
      var a1 = ts_tools.lostr( field_name);
      switch (a1) {
        case cn_key: _key = get_string( o); break;
        case cn_name: _name = get_string( o); break;
        case cn_adr1: _adr1 = get_string( o); break;
        case cn_adr2: _adr2 = get_string( o); break;
        case cn_adr3: _adr3 = get_string( o); break;
        case cn_adr4: _adr4 = get_string( o); break;        
        case cn_comment: _comment = get_string( o); break;
        case cn_active: _active = Convert.ToBoolean( o); break;
        default: base.odbc2obj( field_name, o);  break;
      }
    }
    /// <summary>
    /// Returns raw values for parameter binding. Unlike as_sql_string, the flag stays a bool here.
    /// </summary>
    public override object obj2odbc( string field_name) {
      var a1 = ts_tools.lostr( field_name);
      switch (a1) {
        case cn_key: return _key;
        case cn_name: return _name;        
        case cn_adr1: return _adr1;
        case cn_adr2: return _adr2;
        case cn_adr3: return _adr3;
        case cn_adr4: return _adr4;        
        case cn_comment: return _comment;
        case cn_active: return _active;
        default: return base.obj2odbc( field_name);  
      }
    }
    #endregion odbc

    public override bool is_loaded(string field_name) {
      return base.is_loaded( field_name);
    }
    /// <summary>
    /// Starts from the base dictionary and adds the eight data fields under their cn_ keys.
    /// </summary>
    public override Dictionary<string, object> as_dict() {
      var res = base.as_dict();
      ts_tools.set_dict( res, cn_key, _key);
      ts_tools.set_dict( res, cn_name, _name);
      ts_tools.set_dict( res, cn_adr1, _adr1);
      ts_tools.set_dict( res, cn_adr2, _adr2);
      ts_tools.set_dict( res, cn_adr3, _adr3);
      ts_tools.set_dict( res, cn_adr4, _adr4);
      ts_tools.set_dict( res, cn_comment, _comment);
      ts_tools.set_dict( res, cn_active, _active);
      return res;
    }
    /// <summary>
    /// Reads the fields by ref into the backing fields, bypassing the setters, so no truncation or
    /// change events apply.
    /// </summary>
    public override void extract_dict( Dictionary<string, object> d) {
      base.extract_dict( d);
      ts_tools.try_get_dict( d, cn_key, ref _key);
      ts_tools.try_get_dict( d, cn_name, ref _name);
      ts_tools.try_get_dict( d, cn_adr1, ref _adr1);
      ts_tools.try_get_dict( d, cn_adr2, ref _adr2);
      ts_tools.try_get_dict( d, cn_adr3, ref _adr3);
      ts_tools.try_get_dict( d, cn_adr4, ref _adr4);
      ts_tools.try_get_dict( d, cn_comment, ref _comment);
      ts_tools.try_get_dict( d, cn_active, ref _active);
    }

  }
}
