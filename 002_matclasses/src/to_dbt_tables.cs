/*
 * Maps one row of the q_tables table onto a to_db_ object, with string columns for name, category,
 * description, comments and a table packed as JSON. The static create_prop builds the to_db_prop
 * that holds the DDL, the field list and the per-field GUI properties, and prop() uses a row's own
 * dynamic_prop when it has one and the shared static_prop otherwise. The typed properties trim
 * strings, cut them to the column widths and raise change notices. The name-keyed overrides move
 * raw backing values between the object, SQL text, the ODBC layer and dictionaries, and pass
 * unknown names to the base class.
 */
using System;
using System.Collections.Generic;
using System.Data.Linq.Mapping;
using ns_tools;

namespace ns_mat_classes {
  /// <summary>
  /// sql-Database Table wrapper
  /// </summary>
  [Table( Name = n_dbt )]
  public class to_dbt_tables : to_db_, ti_ini_dict {
    /// <summary>
    /// Default table name, also used by the Table attribute; create_prop applies it only when the
    /// given property object has no n_dbt of its own.
    /// </summary>
    public const string n_dbt = "q_tables";
    public const string dbt_comment = "Globale Tabellen";

    /// <summary>
    /// Column names are all lowercase and are shared by the DDL, a_field, the l_field_prop keys and
    /// every switch below, which match them after lostr, so renaming a column means changing all of
    /// these together.
    /// </summary>
    public const string cn_name = "name",
      cn_category = "category",
      cn_description = "description",
      cn_comments = "comments",
      cn_table = "table";

    public to_dbt_tables() { }
    /// <summary>
    /// Shared property object for rows that carry no dynamic_prop; prop() falls back to it.
    /// </summary>
    public static readonly to_db_prop static_prop = create_prop();

    /// <summary>
    /// setup db-structure
    /// </summary>
    /// <param name="res">property object to complete, null: create a new one</param>
    public static to_db_prop create_prop( to_db_prop res = null ) {
      // A null res gets a fresh object. Passing an existing one lets a caller preset the table
      // name, comment, DDL, type or factory, because the basic settings below are filled only when
      // they are empty.
      if (res == null)
        res = new to_db_prop();

      // basic settings
      if (res.dbt_type == null)
        res.dbt_type = typeof( to_dbt_tables );
      // The first branch applies only when res is the shared static_prop, so rows come out bare
      // and resolve to static_prop through prop(). For any other res, the lambda stores res into
      // each new row's dynamic_prop so that row reports this property object.
      if (res.create_dbt_object == null)
        if (res == static_prop)  // 1. static object?
          res.create_dbt_object = ts_tools.create_object<to_dbt_tables>;
        else // 2. normal table object
          res.create_dbt_object = () => { var x = ts_tools.create_object<to_dbt_tables>(); x.dynamic_prop = res; return x; };

      if (string.IsNullOrWhiteSpace( res.n_dbt ))
        res.n_dbt = n_dbt;
      if (string.IsNullOrWhiteSpace( res.dbt_comment ))
        res.dbt_comment = dbt_comment;
      // Built after n_dbt and dbt_comment are defaulted because it embeds both, e.g. a preset
      // n_dbt of "q_tables_b" yields CREATE TABLE IF NOT EXISTS `q_tables_b`. Its only index is
      // unique on id, and its VARCHAR widths match the byte limits the setters cut to.
      if (string.IsNullOrWhiteSpace( res.n_dbt_create )) // master form, no PK definition
        res.n_dbt_create = "CREATE TABLE IF NOT EXISTS `" + res.n_dbt + "` (`id` INT UNSIGNED NOT NULL AUTO_INCREMENT COMMENT 'Unique id', `revision` INT UNSIGNED NOT NULL DEFAULT '0' COMMENT 'Revision counter', `name` VARCHAR(30) NOT NULL DEFAULT '' COMMENT 'Tabellenname (Schlüssel)', `category` VARCHAR(30) NOT NULL DEFAULT '' COMMENT 'Kategorie, Tabellengruppenname', `description` VARCHAR(80) NOT NULL DEFAULT '' COMMENT 'kurze Tabellenbeschreibung', `comments` TEXT NOT NULL COMMENT 'Kommentare und ausführliche Tabellenbeschreibung', `table` LONGTEXT NOT NULL COMMENT 'Als JSON verpackte Tabelle', UNIQUE INDEX `id` (`id`)) COMMENT=" + res.dbt_comment.quote_sql_string() + ";";

      // gui definition
      res.l_dbt_prop = new Dictionary<string, object>()  // general properties
        {
          { "comment", dbt_comment },
          { "sort", cn_name },
          { "title", dbt_comment }
        };

      // Unlike the basic settings, the table properties, field list, lazy and fragment sets and
      // modify_calc are overwritten on every call, even when res arrives preset.
      res.a_field = new[] {
        cn_name, cn_category, cn_description, cn_comments, cn_table
      };
      // A preset l_field_prop is kept and added to. Dictionary.Add throws ArgumentException if it
      // already holds any of these keys, so one res can pass through create_prop only once.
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
      #region name
      // max_len 30 mirrors VARCHAR(30) and the 30-byte cut in the name setter; category below
      // follows the same rule.
      res.l_field_prop.Add( cn_name, new Dictionary<string, object>()
        {
          { "max_len", 30 },
          { "comment", "Tabellenname (Schlüssel)" },
          { "head", "Tabellenname" },
          { "type_name", "string" }
        } );
      #endregion
      #region category
      res.l_field_prop.Add( cn_category, new Dictionary<string, object>()
        {
          { "max_len", 30 },
          { "comment", "Kategorie, Tabellengruppenname" },
          { "head", "Kategorie" },
          { "type_name", "string" }
        } );
      #endregion
      #region description
      res.l_field_prop.Add( cn_description, new Dictionary<string, object>()
        {
          { "max_len", 80 },
          { "comment", "kurze Tabellenbeschreibung" },
          { "head", "Beschreibung" },
          { "type_name", "string" }
        } );
      #endregion
      #region comments
      res.l_field_prop.Add( cn_comments, new Dictionary<string, object>()
        {
          { "comment", "Kommentare und ausführliche Tabellenbeschreibung" },
          { "head", "Kommentare" },
          { "style", "multiline" },
          { "type_name", "string" }
        } );
      #endregion
      #region table
      res.l_field_prop.Add( cn_table, new Dictionary<string, object>()
        {
          { "comment", "Als JSON verpackte Tabelle" },
          { "head", "Tabelle" },
          { "style", "table" },
          { "type_name", "string" }
        } );
      #endregion

      // Both sets are empty because no column here is lazy or fragmented, which is why is_loaded
      // has no cases of its own.
      res.l_lazy = new HashSet<string>();
      res.l_fragment = new HashSet<string>();
      res.modify_calc = do_modify_calc;

      // Called last, after every field entry exists, so it sees the complete definition.
      res.finish_create_prop();
      return res;
    }

    #region fields

    #region name
    protected string _name = "";
    /// <summary>
    /// Tabellenname (Schlüssel)
    /// </summary>
    [Column( Storage = nameof( _name ), DbType = "VARCHAR(30) NOT NULL DEFAULT ''" )]
    public string name {
      // The getter trims trailing blanks, so a value stored raw through odbc2obj or extract_dict
      // reads without them. as_sql_string, obj2odbc and as_dict still use the untrimmed field.
      get => _name.TrimEnd();
      set {
        // Trims first, then cuts to 30 UTF-8 bytes, the VARCHAR(30) width; a null value throws at
        // TrimEnd before anything is stored. An equal result returns early with no change notice,
        // e.g. setting "abc  " when _name is "abc".
        var v = value.TrimEnd().cut_utf8_bytes( 30 );
        if (v == _name) return;
        _name = v;
        OnPropertyChanged( cn_name );
      }
    }
    #endregion

    #region category
    protected string _category = "";
    /// <summary>
    /// Kategorie, Tabellengruppenname
    /// </summary>
    [Column( Storage = nameof( _category ), DbType = "VARCHAR(30) NOT NULL DEFAULT ''" )]
    public string category {
      get => _category.TrimEnd();
      set {
        var v = value.TrimEnd().cut_utf8_bytes( 30 );
        if (v == _category) return;
        _category = v;
        OnPropertyChanged( cn_category );
      }
    }
    #endregion

    #region description
    protected string _description = "";
    /// <summary>
    /// kurze Tabellenbeschreibung
    /// </summary>
    [Column( Storage = nameof( _description ), DbType = "VARCHAR(80) NOT NULL DEFAULT ''" )]
    public string description {
      get => _description.TrimEnd();
      set {
        var v = value.TrimEnd().cut_utf8_bytes( 80 );
        if (v == _description) return;
        _description = v;
        OnPropertyChanged( cn_description );
      }
    }
    #endregion

    #region comments
    protected string _comments = "";
    /// <summary>
    /// Kommentare und ausführliche Tabellenbeschreibung
    /// </summary>
    [Column( Storage = nameof( _comments ), DbType = "TEXT NOT NULL" )]
    public string comments {
      // No trim or length cut here, which matches the TEXT column.
      get => _comments;
      set {
        var v = value;
        if (v == _comments) return;
        _comments = v;
        OnPropertyChanged( cn_comments );
      }
    }
    #endregion

    #region table
    protected string _table = "";
    /// <summary>
    /// Als JSON verpackte Tabelle
    /// </summary>
    [Column( Storage = nameof( _table ), DbType = "LONGTEXT NOT NULL" )]
    public string table {
      // Stored exactly as given into the LONGTEXT column; only an identical string skips the
      // change notice.
      get => _table;
      set {
        var v = value;
        if (v == _table) return;
        _table = v;
        OnPropertyChanged( cn_table );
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
      // The result is the base text, a space and the trimmed name, e.g. a base text "B" and a name
      // "steel" give "B steel".
      var x = "";
      if (x == "") {
        x = base.ToString();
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
      // The cast throws InvalidCastException for any other type. Backing fields are copied
      // directly, so setters, cuts and change notices are skipped. dirty is copied last, so the
      // copy reports the source's dirty state whatever base.copy_from set.
      var src = (to_dbt_tables)src0;
      base.copy_from( src );
      _name = src._name;
      _category = src._category;
      _description = src._description;
      _comments = src._comments;
      _table = src._table;
      dirty = src.dirty;
    }

    /// <summary>
    /// get fields content values as object
    /// </summary>
    /// <param name="field_name"></param>
    /// <returns></returns>
    public override  object  this[ string field_name ] { get {
        // Reads through the public properties, so name, category and description come back
        // trimmed; unmatched names go to the base indexer.
        switch (field_name.lostr()) {
          case cn_name: return name;
          case cn_category: return category;
          case cn_description: return description;
          case cn_comments: return comments;
          case cn_table: return table;
          default: return base[ field_name ];
        }
      } set {
        // Writes through the properties, so trimming, byte cuts and change notices apply; a
        // non-string value throws at the cast.
        switch (field_name.lostr()) {
          case cn_name: name = (string)value; break;
          case cn_category: category = (string)value; break;
          case cn_description: description = (string)value; break;
          case cn_comments: comments = (string)value; break;
          case cn_table: table = (string)value; break;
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
        // Quotes the raw backing fields, not the trimmed property values.
        case cn_name: return _name.quote_sql_string();
        case cn_category: return _category.quote_sql_string();
        case cn_description: return _description.quote_sql_string();
        case cn_comments: return _comments.quote_sql_string();
        case cn_table: return _table.quote_sql_string();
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
        // Loads straight into the backing fields with no trim, cut or change notice, so database
        // contents are kept as read.
        case cn_name: _name = get_string( o ); break;
        case cn_category: _category = get_string( o ); break;
        case cn_description: _description = get_string( o ); break;
        case cn_comments: _comments = get_string( o ); break;
        case cn_table: _table = get_string( o ); break;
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
        // Returns the raw backing strings, without the getters' trimming.
        case cn_name: return _name;
        case cn_category: return _category;
        case cn_description: return _description;
        case cn_comments: return _comments;
        case cn_table: return _table;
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
      // Adds the five columns on top of the base entries, using the raw backing values.
      var d = base.as_dict();
      d.set_dict( cn_name, _name );
      d.set_dict( cn_category, _category );
      d.set_dict( cn_description, _description );
      d.set_dict( cn_comments, _comments );
      d.set_dict( cn_table, _table );
      return d;
    }
    /// <summary>
    /// convert from dictionary
    /// </summary>
    public override void extract_dict( Dictionary<string, object> d ) {
      base.extract_dict( d );
      // Fills the backing fields by ref, so the setters and their cuts and notices do not run.
      d.try_get_dict( cn_name, ref _name );
      d.try_get_dict( cn_category, ref _category );
      d.try_get_dict( cn_description, ref _description );
      d.try_get_dict( cn_comments, ref _comments );
      d.try_get_dict( cn_table, ref _table );
    }
    #endregion

  }
}
