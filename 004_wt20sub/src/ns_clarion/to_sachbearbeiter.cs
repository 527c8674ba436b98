/*
 * Two record classes map the `sachbearbeiter` and `snippet` tables, and both follow the same
 * pattern. A static descriptor from create_prop carries the table name, the CREATE statement and
 * per-column metadata, and prop() hands it to the base class. Typed properties wrap protected
 * backing fields. All field-name switches lower-case the name first, then fall through to the base
 * class for any name they do not handle. The indexer goes through the property setters. odbc2obj,
 * obj2odbc, as_dict and extract_dict read or write the backing fields directly, so values moved
 * that way are not clipped and raise no change notification.
 */
using System;
using System.Collections.Generic;
using System.Data.Linq.Mapping;
using ns_tools;
using ns_mat_classes;

namespace ns_clarion {
  /// <summary>
  /// Sachbearbeiter (table `sachbearbeiter`)
  /// </summary>
  [Table( Name = n_dbt )]
  public partial class to_sachbearbeiter : to_db_, ti_ini_dict {
    /// <summary>
    /// Table name used by the [Table] attribute, and the fallback name in create_prop when the
    /// descriptor passed in has none.
    /// </summary>
    public const string n_dbt = "sachbearbeiter";
    public const string dbt_comment = "Sachbearbeiter";

    /// <summary>
    /// Column names, all lower case, because every switch below compares them against
    /// field_name.lostr().
    /// </summary>
    public const string cn_name = "name",
      cn_name_short = "name_short",
      cn_remarks = "remarks",
      cn_tel = "tel",
      cn_email = "email",
      cn_prefix = "prefix",
      cn_allow_experimental = "allow_experimental",
      cn_allow_modify_params = "allow_modify_params";

    /// <summary>
    /// Shared descriptor used by every instance whose dynamic_prop is null; it is built once when
    /// the class is initialised.
    /// </summary>
    public static readonly to_db_prop static_prop = create_prop();

    /// <summary>
    /// Fills a descriptor, either new or passed in, with this table's metadata. Type, factory,
    /// name, comment and CREATE statement are set only when still empty, so a caller can preset
    /// them, for example a different n_dbt for a renamed table. The remaining entries are assigned
    /// unconditionally.
    /// </summary>
    public static to_db_prop create_prop( to_db_prop res = null ) {
      if (res == null)
        res = new to_db_prop();
      if (res.dbt_type == null)
        res.dbt_type = typeof( to_sachbearbeiter );
      // Instances created for a descriptor other than static_prop get dynamic_prop set to it, so
      // their prop() returns that descriptor rather than the shared one.
      if (res.create_dbt_object == null)
        if (res == static_prop)
          res.create_dbt_object = ts_tools.create_object<to_sachbearbeiter>;
        else
          res.create_dbt_object = () => { var x = ts_tools.create_object<to_sachbearbeiter>(); x.dynamic_prop = res; return x; };
      if (string.IsNullOrWhiteSpace( res.n_dbt ))
        res.n_dbt = n_dbt;
      if (string.IsNullOrWhiteSpace( res.dbt_comment ))
        res.dbt_comment = dbt_comment;
      // Built from res.n_dbt and res.dbt_comment, which the two steps above have already filled. A
      // preset table name or comment therefore ends up in the generated DDL, and the comment is
      // escaped through quote_sql_string.
      if (string.IsNullOrWhiteSpace( res.n_dbt_create ))
        res.n_dbt_create = "CREATE TABLE IF NOT EXISTS `" + res.n_dbt + "` (`id` INT UNSIGNED NOT NULL AUTO_INCREMENT COMMENT 'Unique id', `revision` INT UNSIGNED NOT NULL DEFAULT '0' COMMENT 'Revision counter', `name` VARCHAR(60) NOT NULL DEFAULT '' COMMENT 'Name', `name_short` VARCHAR(10) NOT NULL DEFAULT '' COMMENT 'Kürzel', `remarks` VARCHAR(200) NOT NULL DEFAULT '' COMMENT 'Bemerkungen', `tel` VARCHAR(40) NOT NULL DEFAULT '' COMMENT 'Telefon', `email` VARCHAR(80) NOT NULL DEFAULT '' COMMENT 'E-Mail', `prefix` VARCHAR(10) NOT NULL DEFAULT '' COMMENT 'Präfix der Vorgänge', `allow_experimental` BIT(1) NOT NULL DEFAULT b'0' COMMENT 'darf Experimentelles sehen', `allow_modify_params` BIT(1) NOT NULL DEFAULT b'0' COMMENT 'darf Spezialparameter ändern', UNIQUE INDEX `id` (`id`)) COMMENT=" + res.dbt_comment.quote_sql_string() + ";";
      // Table-level metadata always uses the class constant dbt_comment, not res.dbt_comment, and
      // names `name` as the sort column.
      res.l_dbt_prop = new Dictionary<string, object>() { { "comment", dbt_comment }, { "sort", cn_name }, { "title", dbt_comment } };
      // Lists only this table's own columns; id and revision are not in this array, though they
      // get entries in l_field_prop below.
      res.a_field = new[] { cn_name, cn_name_short, cn_remarks, cn_tel, cn_email, cn_prefix, cn_allow_experimental, cn_allow_modify_params };
      // A passed-in l_field_prop is kept, but Dictionary.Add throws ArgumentException on a
      // duplicate key. Such a dictionary must therefore not already contain any of the keys added
      // below.
      if (res.l_field_prop == null)
        res.l_field_prop = new Dictionary<string, Dictionary<string, object>>();
      res.l_field_prop.Add( cn_id, new Dictionary<string, object>() { { "type_name", "int" } } );
      res.l_field_prop.Add( cn_revision, new Dictionary<string, object>() { { "comment", "revision counter" }, { "type_name", "int" } } );
      // max_len values mirror the VARCHAR sizes in the CREATE statement and the byte limits
      // applied in the property setters, e.g. 60 for name.
      res.l_field_prop.Add( cn_name, new Dictionary<string, object>() { { "max_len", 60 }, { "comment", "Name" }, { "head", "Name" }, { "type_name", "string" } } );
      res.l_field_prop.Add( cn_name_short, new Dictionary<string, object>() { { "max_len", 10 }, { "comment", "Kürzel" }, { "head", "Kürzel" }, { "type_name", "string" } } );
      res.l_field_prop.Add( cn_remarks, new Dictionary<string, object>() { { "max_len", 200 }, { "comment", "Bemerkungen" }, { "head", "Bemerkungen" }, { "type_name", "string" } } );
      res.l_field_prop.Add( cn_tel, new Dictionary<string, object>() { { "max_len", 40 }, { "comment", "Telefon" }, { "head", "Telefon" }, { "type_name", "string" } } );
      res.l_field_prop.Add( cn_email, new Dictionary<string, object>() { { "max_len", 80 }, { "comment", "E-Mail" }, { "head", "E-Mail" }, { "type_name", "string" } } );
      res.l_field_prop.Add( cn_prefix, new Dictionary<string, object>() { { "max_len", 10 }, { "comment", "Präfix der Vorgänge" }, { "head", "Präfix der Vorgänge" }, { "type_name", "string" } } );
      res.l_field_prop.Add( cn_allow_experimental, new Dictionary<string, object>() { { "comment", "darf Experimentelles sehen" }, { "head", "darf Experimentelles sehen" }, { "type_name", "bool" } } );
      res.l_field_prop.Add( cn_allow_modify_params, new Dictionary<string, object>() { { "comment", "darf Spezialparameter ändern" }, { "head", "darf Spezialparameter ändern" }, { "type_name", "bool" } } );
      // No column of this table is put in the lazy or fragment sets.
      res.l_lazy = new HashSet<string>();
      res.l_fragment = new HashSet<string>();
      res.modify_calc = modify_calc;
      // Called last so that it sees every entry set above.
      res.finish_create_prop();
      return res;
    }

    /// <summary>
    /// A per-instance descriptor takes precedence over the shared static one.
    /// </summary>
    public override to_db_prop prop() => dynamic_prop ?? static_prop;

    #region fields

    /// <summary>
    /// The setter maps null to "" and cuts the value to 60 UTF-8 bytes via cut_utf8_bytes. It
    /// raises OnPropertyChanged only when the resulting value differs from the stored one. For
    /// example, assigning null while _name is "" raises nothing.
    /// </summary>
    protected string _name = "";
    /// <summary> Name </summary>
    [Column( Storage = nameof( _name ), DbType = "VARCHAR(60) NOT NULL DEFAULT ''" )]
    public string name { get => _name; set { var v = (value ?? "").cut_utf8_bytes( 60 ); if (v == _name) return; _name = v; OnPropertyChanged( cn_name ); } }

    /// <summary>
    /// Same setter rule as name, with a limit of 10 bytes.
    /// </summary>
    protected string _name_short = "";
    /// <summary> Kürzel </summary>
    [Column( Storage = nameof( _name_short ), DbType = "VARCHAR(10) NOT NULL DEFAULT ''" )]
    public string name_short { get => _name_short; set { var v = (value ?? "").cut_utf8_bytes( 10 ); if (v == _name_short) return; _name_short = v; OnPropertyChanged( cn_name_short ); } }

    /// <summary>
    /// Same setter rule, with a limit of 200 bytes.
    /// </summary>
    protected string _remarks = "";
    /// <summary> Bemerkungen </summary>
    [Column( Storage = nameof( _remarks ), DbType = "VARCHAR(200) NOT NULL DEFAULT ''" )]
    public string remarks { get => _remarks; set { var v = (value ?? "").cut_utf8_bytes( 200 ); if (v == _remarks) return; _remarks = v; OnPropertyChanged( cn_remarks ); } }

    /// <summary>
    /// Same setter rule, with a limit of 40 bytes.
    /// </summary>
    protected string _tel = "";
    /// <summary> Telefon </summary>
    [Column( Storage = nameof( _tel ), DbType = "VARCHAR(40) NOT NULL DEFAULT ''" )]
    public string tel { get => _tel; set { var v = (value ?? "").cut_utf8_bytes( 40 ); if (v == _tel) return; _tel = v; OnPropertyChanged( cn_tel ); } }

    /// <summary>
    /// Same setter rule, with a limit of 80 bytes.
    /// </summary>
    protected string _email = "";
    /// <summary> E-Mail </summary>
    [Column( Storage = nameof( _email ), DbType = "VARCHAR(80) NOT NULL DEFAULT ''" )]
    public string email { get => _email; set { var v = (value ?? "").cut_utf8_bytes( 80 ); if (v == _email) return; _email = v; OnPropertyChanged( cn_email ); } }

    /// <summary>
    /// Same setter rule, with a limit of 10 bytes, matching name_short.
    /// </summary>
    protected string _prefix = "";
    /// <summary> Präfix der Vorgänge </summary>
    [Column( Storage = nameof( _prefix ), DbType = "VARCHAR(10) NOT NULL DEFAULT ''" )]
    public string prefix { get => _prefix; set { var v = (value ?? "").cut_utf8_bytes( 10 ); if (v == _prefix) return; _prefix = v; OnPropertyChanged( cn_prefix ); } }

    /// <summary>
    /// Stored in a BIT(1) column. The setter notifies only when the value actually flips.
    /// </summary>
    protected bool _allow_experimental = false;
    /// <summary> darf Experimentelles sehen </summary>
    [Column( Storage = nameof( _allow_experimental ), DbType = "BIT(1) NOT NULL DEFAULT b'0'" )]
    public bool allow_experimental { get => _allow_experimental; set { if (value == _allow_experimental) return; _allow_experimental = value; OnPropertyChanged( cn_allow_experimental ); } }

    /// <summary>
    /// Same notify-on-change rule as allow_experimental.
    /// </summary>
    protected bool _allow_modify_params = false;
    /// <summary> darf Spezialparameter ändern </summary>
    [Column( Storage = nameof( _allow_modify_params ), DbType = "BIT(1) NOT NULL DEFAULT b'0'" )]
    public bool allow_modify_params { get => _allow_modify_params; set { if (value == _allow_modify_params) return; _allow_modify_params = value; OnPropertyChanged( cn_allow_modify_params ); } }
    #endregion

    /// <summary>
    /// Throws InvalidCastException if src0 is not a to_sachbearbeiter. Fields are copied directly,
    /// so no change notifications fire.
    /// </summary>
    public override void copy_from( object src0 ) {
      var src = (to_sachbearbeiter)src0;
      base.copy_from( src );
      _name = src._name;
      _name_short = src._name_short;
      _remarks = src._remarks;
      _tel = src._tel;
      _email = src._email;
      _prefix = src._prefix;
      _allow_experimental = src._allow_experimental;
      _allow_modify_params = src._allow_modify_params;
      // dirty is copied last, after base.copy_from and the field assignments, so the copy ends up
      // with the source's dirty state.
      dirty = src.dirty;
    }

    public override object this[ string field_name ] {
      get {
        // Lookup is case-insensitive through lostr, so "Name" and "NAME" both reach the name case;
        // unknown names go to the base indexer.
        switch (field_name.lostr()) {
          case cn_name: return name;
          case cn_name_short: return name_short;
          case cn_remarks: return remarks;
          case cn_tel: return tel;
          case cn_email: return email;
          case cn_prefix: return prefix;
          case cn_allow_experimental: return allow_experimental;
          case cn_allow_modify_params: return allow_modify_params;
          default: return base[ field_name ];
        }
      }
      // Writes go through the properties, so truncation and change notification apply. A non-null
      // value that is not a string throws InvalidCastException for the text columns.
      set {
        switch (field_name.lostr()) {
          case cn_name: name = (string)value; break;
          case cn_name_short: name_short = (string)value; break;
          case cn_remarks: remarks = (string)value; break;
          case cn_tel: tel = (string)value; break;
          case cn_email: email = (string)value; break;
          case cn_prefix: prefix = (string)value; break;
          // Convert.ToBoolean turns null into false and accepts numbers, e.g. 1 gives true and 0
          // gives false.
          case cn_allow_experimental: allow_experimental = Convert.ToBoolean( value ); break;
          case cn_allow_modify_params: allow_modify_params = Convert.ToBoolean( value ); break;
          default: base[ field_name ] = value; break;
        }
      }
    }

    /// <summary>
    /// Fills backing fields from a database value. This bypasses the setters, so values longer than
    /// the byte limits are kept as read and no notification is raised.
    /// </summary>
    public override void odbc2obj( string field_name, object o ) {
      switch (field_name.lostr()) {
        case cn_name: _name = get_string( o ); break;
        case cn_name_short: _name_short = get_string( o ); break;
        case cn_remarks: _remarks = get_string( o ); break;
        case cn_tel: _tel = get_string( o ); break;
        case cn_email: _email = get_string( o ); break;
        case cn_prefix: _prefix = get_string( o ); break;
        // The BIT(1) value is converted with Convert.ToBoolean rather than cast.
        case cn_allow_experimental: _allow_experimental = Convert.ToBoolean( o ); break;
        case cn_allow_modify_params: _allow_modify_params = Convert.ToBoolean( o ); break;
        default: base.odbc2obj( field_name, o ); break;
      }
    }

    /// <summary>
    /// Returns the raw backing field for the given column, for writing to the database; other names
    /// are resolved by the base class.
    /// </summary>
    public override object obj2odbc( string field_name ) {
      switch (field_name.lostr()) {
        case cn_name: return _name;
        case cn_name_short: return _name_short;
        case cn_remarks: return _remarks;
        case cn_tel: return _tel;
        case cn_email: return _email;
        case cn_prefix: return _prefix;
        case cn_allow_experimental: return _allow_experimental;
        case cn_allow_modify_params: return _allow_modify_params;
        default: return base.obj2odbc( field_name );
      }
    }

    /// <summary>
    /// Extends the base dictionary with one entry per column, keyed by the column-name constants.
    /// </summary>
    public override Dictionary<string, object> as_dict() {
      var d = base.as_dict();
      d.set_dict( cn_name, _name );
      d.set_dict( cn_name_short, _name_short );
      d.set_dict( cn_remarks, _remarks );
      d.set_dict( cn_tel, _tel );
      d.set_dict( cn_email, _email );
      d.set_dict( cn_prefix, _prefix );
      d.set_dict( cn_allow_experimental, _allow_experimental );
      d.set_dict( cn_allow_modify_params, _allow_modify_params );
      return d;
    }

    /// <summary>
    /// Reads each column from d straight into its backing field by ref. The setters are not used,
    /// so no truncation or change notification happens here.
    /// </summary>
    public override void extract_dict( Dictionary<string, object> d ) {
      base.extract_dict( d );
      d.try_get_dict( cn_name, ref _name );
      d.try_get_dict( cn_name_short, ref _name_short );
      d.try_get_dict( cn_remarks, ref _remarks );
      d.try_get_dict( cn_tel, ref _tel );
      d.try_get_dict( cn_email, ref _email );
      d.try_get_dict( cn_prefix, ref _prefix );
      d.try_get_dict( cn_allow_experimental, ref _allow_experimental );
      d.try_get_dict( cn_allow_modify_params, ref _allow_modify_params );
    }
  }

  /// <summary>
  /// Textbaustein (table `snippet`)
  /// </summary>
  [Table( Name = n_dbt )]
  public partial class to_snippet : to_db_, ti_ini_dict {
    /// <summary>
    /// Table name for text snippets, used both by [Table] and as the fallback in create_prop.
    /// </summary>
    public const string n_dbt = "snippet";
    public const string dbt_comment = "Textbaustein";

    public const string cn_name = "name",
      cn_content = "content";

    public static readonly to_db_prop static_prop = create_prop();

    /// <summary>
    /// Same fill-if-empty scheme as to_sachbearbeiter.create_prop, with two columns.
    /// </summary>
    public static to_db_prop create_prop( to_db_prop res = null ) {
      if (res == null)
        res = new to_db_prop();
      if (res.dbt_type == null)
        res.dbt_type = typeof( to_snippet );
      if (res.create_dbt_object == null)
        if (res == static_prop)
          res.create_dbt_object = ts_tools.create_object<to_snippet>;
        else
          res.create_dbt_object = () => { var x = ts_tools.create_object<to_snippet>(); x.dynamic_prop = res; return x; };
      if (string.IsNullOrWhiteSpace( res.n_dbt ))
        res.n_dbt = n_dbt;
      if (string.IsNullOrWhiteSpace( res.dbt_comment ))
        res.dbt_comment = dbt_comment;
      // content is a TEXT column without a DEFAULT clause, unlike name.
      if (string.IsNullOrWhiteSpace( res.n_dbt_create ))
        res.n_dbt_create = "CREATE TABLE IF NOT EXISTS `" + res.n_dbt + "` (`id` INT UNSIGNED NOT NULL AUTO_INCREMENT COMMENT 'Unique id', `revision` INT UNSIGNED NOT NULL DEFAULT '0' COMMENT 'Revision counter', `name` VARCHAR(60) NOT NULL DEFAULT '' COMMENT 'Name', `content` TEXT NOT NULL COMMENT 'Inhalt', UNIQUE INDEX `id` (`id`)) COMMENT=" + res.dbt_comment.quote_sql_string() + ";";
      res.l_dbt_prop = new Dictionary<string, object>() { { "comment", dbt_comment }, { "sort", cn_name }, { "title", dbt_comment } };
      res.a_field = new[] { cn_name, cn_content };
      if (res.l_field_prop == null)
        res.l_field_prop = new Dictionary<string, Dictionary<string, object>>();
      res.l_field_prop.Add( cn_id, new Dictionary<string, object>() { { "type_name", "int" } } );
      res.l_field_prop.Add( cn_revision, new Dictionary<string, object>() { { "comment", "revision counter" }, { "type_name", "int" } } );
      res.l_field_prop.Add( cn_name, new Dictionary<string, object>() { { "max_len", 60 }, { "comment", "Name" }, { "head", "Name" }, { "type_name", "string" } } );
      // content has no max_len entry, matching its setter, which applies no length cut.
      res.l_field_prop.Add( cn_content, new Dictionary<string, object>() { { "comment", "Inhalt" }, { "head", "Inhalt" }, { "type_name", "string" } } );
      res.l_lazy = new HashSet<string>();
      res.l_fragment = new HashSet<string>();
      res.modify_calc = modify_calc;
      res.finish_create_prop();
      return res;
    }

    public override to_db_prop prop() => dynamic_prop ?? static_prop;

    #region fields

    /// <summary>
    /// The setter maps null to "", cuts the value to 60 UTF-8 bytes and notifies only on change.
    /// </summary>
    protected string _name = "";
    /// <summary> Name </summary>
    [Column( Storage = nameof( _name ), DbType = "VARCHAR(60) NOT NULL DEFAULT ''" )]
    public string name { get => _name; set { var v = (value ?? "").cut_utf8_bytes( 60 ); if (v == _name) return; _name = v; OnPropertyChanged( cn_name ); } }

    /// <summary>
    /// The setter only maps null to ""; content of any length is stored as given.
    /// </summary>
    protected string _content = "";
    /// <summary> Inhalt </summary>
    [Column( Storage = nameof( _content ), DbType = "TEXT NOT NULL" )]
    public string content { get => _content; set { var v = value ?? ""; if (v == _content) return; _content = v; OnPropertyChanged( cn_content ); } }
    #endregion

    /// <summary>
    /// Throws InvalidCastException if src0 is not a to_snippet; dirty is copied last so it matches
    /// the source.
    /// </summary>
    public override void copy_from( object src0 ) {
      var src = (to_snippet)src0;
      base.copy_from( src );
      _name = src._name;
      _content = src._content;
      dirty = src.dirty;
    }

    /// <summary>
    /// Case-insensitive lookup through lostr; the setter casts to string, so a non-string value
    /// throws.
    /// </summary>
    public override object this[ string field_name ] {
      get {
        switch (field_name.lostr()) {
          case cn_name: return name;
          case cn_content: return content;
          default: return base[ field_name ];
        }
      }
      set {
        switch (field_name.lostr()) {
          case cn_name: name = (string)value; break;
          case cn_content: content = (string)value; break;
          default: base[ field_name ] = value; break;
        }
      }
    }

    /// <summary>
    /// Writes backing fields directly, so a name longer than 60 bytes read from the database is not
    /// cut.
    /// </summary>
    public override void odbc2obj( string field_name, object o ) {
      switch (field_name.lostr()) {
        case cn_name: _name = get_string( o ); break;
        case cn_content: _content = get_string( o ); break;
        default: base.odbc2obj( field_name, o ); break;
      }
    }

    /// <summary>
    /// Returns raw backing fields; names other than the two columns go to the base class.
    /// </summary>
    public override object obj2odbc( string field_name ) {
      switch (field_name.lostr()) {
        case cn_name: return _name;
        case cn_content: return _content;
        default: return base.obj2odbc( field_name );
      }
    }

    /// <summary>
    /// Adds both columns to the base dictionary under their name constants.
    /// </summary>
    public override Dictionary<string, object> as_dict() {
      var d = base.as_dict();
      d.set_dict( cn_name, _name );
      d.set_dict( cn_content, _content );
      return d;
    }

    /// <summary>
    /// Fills _name and _content by ref, bypassing the setters.
    /// </summary>
    public override void extract_dict( Dictionary<string, object> d ) {
      base.extract_dict( d );
      d.try_get_dict( cn_name, ref _name );
      d.try_get_dict( cn_content, ref _content );
    }
  }
}
