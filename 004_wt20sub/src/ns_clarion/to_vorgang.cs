/*
 * Defines three record classes, one each for the tables vorgang, kun and ans, all built the same
 * way. A static to_db_prop from create_prop holds the table name, the CREATE TABLE statement, the
 * field list and per-field metadata; typed properties sit on protected backing fields. The same
 * fields are reachable by column name through the indexer, through odbc2obj and obj2odbc for
 * database transfer, and through as_dict and extract_dict for dictionaries. Property setters cut
 * strings to the column's byte length and raise OnPropertyChanged only on a real change, while
 * odbc2obj, copy_from and extract_dict write the backing fields directly without notifying. The
 * process keeps its customer and contact as JSON snapshots and its position tree as JSON that is
 * loaded only on demand.
 */
using System;
using System.Collections.Generic;
using System.Data.Linq.Mapping;
using ns_tools;
using ns_mat_classes;

namespace ns_clarion {
  /// <summary>
  /// Vorgang (table `vorgang`)
  /// </summary>
  [Table( Name = n_dbt )]
  public partial class to_vorgang : to_db_, ti_ini_dict {
    /// <summary>
    /// Default table name, used by the Table attribute and by create_prop whenever the passed prop
    /// has no name of its own.
    /// </summary>
    public const string n_dbt = "vorgang";
    public const string dbt_comment = "Vorgang";

    /// <summary>
    /// Column names; the indexer, odbc2obj and obj2odbc pass the incoming name through lostr()
    /// before matching it against these constants.
    /// </summary>
    public const string cn_name = "name",
      cn_kundenprojekt = "kundenprojekt",
      cn_sachbearbeiter = "sachbearbeiter",
      cn_angelegt = "angelegt",
      cn_angebotsdatum = "angebotsdatum",
      cn_ihr_zeichen = "ihr_zeichen",
      cn_unser_zeichen = "unser_zeichen",
      cn_anrede = "anrede",
      cn_anschreiben = "anschreiben",
      cn_comment = "comment",
      cn_remarks = "remarks",
      cn_kunde_data = "kunde_data",
      cn_ans_data = "ans_data",
      cn_pos_tree_json = "pos_tree_json";

    /// <summary>
    /// While this initializer runs static_prop is still null, so create_prop takes the branch that
    /// stores the prop in dynamic_prop of each new object; prop() then returns this same instance
    /// either way.
    /// </summary>
    public static readonly to_db_prop static_prop = create_prop();

    /// <summary>
    /// Fills only the parts of res that are still empty, so a caller can pass a prop with its own
    /// table name: with n_dbt "vorgang_x" the statement creates `vorgang_x` and every object made
    /// by that prop returns it from prop().
    /// </summary>
    public static to_db_prop create_prop( to_db_prop res = null ) {
      if (res == null)
        res = new to_db_prop();
      if (res.dbt_type == null)
        res.dbt_type = typeof( to_vorgang );
      // Objects made from a prop other than static_prop remember it in dynamic_prop, which is how
      // prop(), Clone and load_lazy later reach the right table.
      if (res.create_dbt_object == null)
        if (res == static_prop)
          res.create_dbt_object = ts_tools.create_object<to_vorgang>;
        else
          res.create_dbt_object = () => { var x = ts_tools.create_object<to_vorgang>(); x.dynamic_prop = res; return x; };
      if (string.IsNullOrWhiteSpace( res.n_dbt ))
        res.n_dbt = n_dbt;
      if (string.IsNullOrWhiteSpace( res.dbt_comment ))
        res.dbt_comment = dbt_comment;
      // Built from res.n_dbt and res.dbt_comment after both were defaulted above, so these steps
      // must stay in this order; the table comment is passed through quote_sql_string.
      if (string.IsNullOrWhiteSpace( res.n_dbt_create ))
        res.n_dbt_create = "CREATE TABLE IF NOT EXISTS `" + res.n_dbt + "` (`id` INT UNSIGNED NOT NULL AUTO_INCREMENT COMMENT 'Unique id', `revision` INT UNSIGNED NOT NULL DEFAULT '0' COMMENT 'Revision counter', `name` VARCHAR(80) NOT NULL DEFAULT '' COMMENT 'Name des Vorgangs', `kundenprojekt` VARCHAR(120) NOT NULL DEFAULT '' COMMENT 'Projekt des Kunden', `sachbearbeiter` VARCHAR(40) NOT NULL DEFAULT '' COMMENT 'Sachbearbeiter', `angelegt` DATETIME NOT NULL DEFAULT '2000-01-01 00:00:00' COMMENT 'angelegt am', `angebotsdatum` DATETIME NOT NULL DEFAULT '2000-01-01 00:00:00' COMMENT 'Angebotsdatum', `ihr_zeichen` VARCHAR(60) NOT NULL DEFAULT '' COMMENT 'Ihr Zeichen', `unser_zeichen` VARCHAR(60) NOT NULL DEFAULT '' COMMENT 'Unser Zeichen', `anrede` VARCHAR(160) NOT NULL DEFAULT '' COMMENT 'Anrede', `anschreiben` TEXT NOT NULL COMMENT 'Anschreiben', `comment` VARCHAR(200) NOT NULL DEFAULT '' COMMENT 'Info', `remarks` TEXT NOT NULL COMMENT 'Bemerkungen', `kunde_data` TEXT NOT NULL COMMENT 'Kunde (JSON)', `ans_data` TEXT NOT NULL COMMENT 'Ansprechpartner (JSON)', `pos_tree_json` MEDIUMTEXT NOT NULL COMMENT 'Positionsbaum (JSON)', UNIQUE INDEX `id` (`id`)) COMMENT=" + res.dbt_comment.quote_sql_string() + ";";
      // Unlike the parts above, these are replaced on every call; the grid sorts by name.
      res.l_dbt_prop = new Dictionary<string, object>() { { "comment", dbt_comment }, { "sort", cn_name }, { "title", dbt_comment } };
      // The columns of the record beyond id and revision, in table order; id and revision get
      // metadata below but are not part of this list.
      res.a_field = new[] { cn_name, cn_kundenprojekt, cn_sachbearbeiter, cn_angelegt, cn_angebotsdatum, cn_ihr_zeichen, cn_unser_zeichen, cn_anrede, cn_anschreiben, cn_comment, cn_remarks, cn_kunde_data, cn_ans_data, cn_pos_tree_json };
      if (res.l_field_prop == null)
        res.l_field_prop = new Dictionary<string, Dictionary<string, object>>();
      // Dictionary.Add throws on a duplicate key, so an l_field_prop given by the caller must not
      // already contain any of these column names.
      res.l_field_prop.Add( cn_id, new Dictionary<string, object>() { { "type_name", "int" } } );
      res.l_field_prop.Add( cn_revision, new Dictionary<string, object>() { { "comment", "revision counter" }, { "type_name", "int" } } );
      // max_len repeats the VARCHAR length that the name setter cuts to; the two must change
      // together with the CREATE TABLE statement.
      res.l_field_prop.Add( cn_name, new Dictionary<string, object>() { { "max_len", 80 }, { "comment", "Name des Vorgangs" }, { "head", "Name des Vorgangs" }, { "type_name", "string" } } );
      res.l_field_prop.Add( cn_kundenprojekt, new Dictionary<string, object>() { { "max_len", 120 }, { "comment", "Projekt des Kunden" }, { "head", "Projekt des Kunden" }, { "type_name", "string" } } );
      res.l_field_prop.Add( cn_sachbearbeiter, new Dictionary<string, object>() { { "max_len", 40 }, { "comment", "Sachbearbeiter" }, { "head", "Sachbearbeiter" }, { "type_name", "string" } } );
      res.l_field_prop.Add( cn_angelegt, new Dictionary<string, object>() { { "comment", "angelegt am" }, { "head", "angelegt am" }, { "type_name", "DateTime" } } );
      res.l_field_prop.Add( cn_angebotsdatum, new Dictionary<string, object>() { { "comment", "Angebotsdatum" }, { "head", "Angebotsdatum" }, { "type_name", "DateTime" } } );
      res.l_field_prop.Add( cn_ihr_zeichen, new Dictionary<string, object>() { { "max_len", 60 }, { "comment", "Ihr Zeichen" }, { "head", "Ihr Zeichen" }, { "type_name", "string" } } );
      res.l_field_prop.Add( cn_unser_zeichen, new Dictionary<string, object>() { { "max_len", 60 }, { "comment", "Unser Zeichen" }, { "head", "Unser Zeichen" }, { "type_name", "string" } } );
      res.l_field_prop.Add( cn_anrede, new Dictionary<string, object>() { { "max_len", 160 }, { "comment", "Anrede" }, { "head", "Anrede" }, { "type_name", "string" } } );
      res.l_field_prop.Add( cn_anschreiben, new Dictionary<string, object>() { { "comment", "Anschreiben" }, { "head", "Anschreiben" }, { "type_name", "string" } } );
      res.l_field_prop.Add( cn_comment, new Dictionary<string, object>() { { "max_len", 200 }, { "comment", "Info" }, { "head", "Info" }, { "type_name", "string" } } );
      res.l_field_prop.Add( cn_remarks, new Dictionary<string, object>() { { "comment", "Bemerkungen" }, { "head", "Bemerkungen" }, { "type_name", "string" } } );
      res.l_field_prop.Add( cn_kunde_data, new Dictionary<string, object>() { { "comment", "Kunde (JSON)" }, { "head", "Kunde (JSON)" }, { "type_name", "string" } } );
      res.l_field_prop.Add( cn_ans_data, new Dictionary<string, object>() { { "comment", "Ansprechpartner (JSON)" }, { "head", "Ansprechpartner (JSON)" }, { "type_name", "string" } } );
      res.l_field_prop.Add( cn_pos_tree_json, new Dictionary<string, object>() { { "comment", "Positionsbaum (JSON)" }, { "head", "Positionsbaum (JSON)" }, { "type_name", "string" } } );
      // pos_tree_json is the only lazy column: reading a list leaves it out, and load_lazy fetches
      // it later by id.
      res.l_lazy = new HashSet<string>() { cn_pos_tree_json };
      res.l_fragment = new HashSet<string>();
      res.modify_calc = modify_calc;
      // Called last, once every part of the prop is set.
      res.finish_create_prop();
      return res;
    }

    /// <summary>
    /// The prop an object was created from, or the static one for objects that were not created
    /// through a custom prop.
    /// </summary>
    public override to_db_prop prop() => dynamic_prop ?? static_prop;

    #region fields

    /// <summary>
    /// Setter turns null into "" and cuts the text to 80 UTF-8 bytes, as in VARCHAR(80); an
    /// unchanged value returns before OnPropertyChanged, so assigning the same text raises nothing.
    /// </summary>
    protected string _name = "";
    /// <summary> Name des Vorgangs </summary>
    [Column( Storage = nameof( _name ), DbType = "VARCHAR(80) NOT NULL DEFAULT ''" )]
    public string name { get => _name; set { var v = (value ?? "").cut_utf8_bytes( 80 ); if (v == _name) return; _name = v; OnPropertyChanged( cn_name ); } }

    /// <summary>
    /// Same pattern as name with a limit of 120 bytes; a longer project text is cut, not rejected.
    /// </summary>
    protected string _kundenprojekt = "";
    /// <summary> Projekt des Kunden </summary>
    [Column( Storage = nameof( _kundenprojekt ), DbType = "VARCHAR(120) NOT NULL DEFAULT ''" )]
    public string kundenprojekt { get => _kundenprojekt; set { var v = (value ?? "").cut_utf8_bytes( 120 ); if (v == _kundenprojekt) return; _kundenprojekt = v; OnPropertyChanged( cn_kundenprojekt ); } }

    /// <summary>
    /// Cut to 40 bytes; in this table the clerk is held only as text.
    /// </summary>
    protected string _sachbearbeiter = "";
    /// <summary> Sachbearbeiter </summary>
    [Column( Storage = nameof( _sachbearbeiter ), DbType = "VARCHAR(40) NOT NULL DEFAULT ''" )]
    public string sachbearbeiter { get => _sachbearbeiter; set { var v = (value ?? "").cut_utf8_bytes( 40 ); if (v == _sachbearbeiter) return; _sachbearbeiter = v; OnPropertyChanged( cn_sachbearbeiter ); } }

    /// <summary>
    /// The initial value matches the column's DEFAULT; the setter only compares and notifies, there
    /// is no range check.
    /// </summary>
    protected DateTime _angelegt = new DateTime(2000, 1, 1);
    /// <summary> angelegt am </summary>
    [Column( Storage = nameof( _angelegt ), DbType = "DATETIME NOT NULL DEFAULT '2000-01-01 00:00:00'" )]
    public DateTime angelegt { get => _angelegt; set { if (value == _angelegt) return; _angelegt = value; OnPropertyChanged( cn_angelegt ); } }

    /// <summary>
    /// Same handling as angelegt: a plain DateTime field whose setter raises OnPropertyChanged only
    /// on a change.
    /// </summary>
    protected DateTime _angebotsdatum = new DateTime(2000, 1, 1);
    /// <summary> Angebotsdatum </summary>
    [Column( Storage = nameof( _angebotsdatum ), DbType = "DATETIME NOT NULL DEFAULT '2000-01-01 00:00:00'" )]
    public DateTime angebotsdatum { get => _angebotsdatum; set { if (value == _angebotsdatum) return; _angebotsdatum = value; OnPropertyChanged( cn_angebotsdatum ); } }

    /// <summary>
    /// Cut to 60 bytes like unser_zeichen below.
    /// </summary>
    protected string _ihr_zeichen = "";
    /// <summary> Ihr Zeichen </summary>
    [Column( Storage = nameof( _ihr_zeichen ), DbType = "VARCHAR(60) NOT NULL DEFAULT ''" )]
    public string ihr_zeichen { get => _ihr_zeichen; set { var v = (value ?? "").cut_utf8_bytes( 60 ); if (v == _ihr_zeichen) return; _ihr_zeichen = v; OnPropertyChanged( cn_ihr_zeichen ); } }

    protected string _unser_zeichen = "";
    /// <summary> Unser Zeichen </summary>
    [Column( Storage = nameof( _unser_zeichen ), DbType = "VARCHAR(60) NOT NULL DEFAULT ''" )]
    public string unser_zeichen { get => _unser_zeichen; set { var v = (value ?? "").cut_utf8_bytes( 60 ); if (v == _unser_zeichen) return; _unser_zeichen = v; OnPropertyChanged( cn_unser_zeichen ); } }

    /// <summary>
    /// Cut to 160 bytes.
    /// </summary>
    protected string _anrede = "";
    /// <summary> Anrede </summary>
    [Column( Storage = nameof( _anrede ), DbType = "VARCHAR(160) NOT NULL DEFAULT ''" )]
    public string anrede { get => _anrede; set { var v = (value ?? "").cut_utf8_bytes( 160 ); if (v == _anrede) return; _anrede = v; OnPropertyChanged( cn_anrede ); } }

    /// <summary>
    /// TEXT column: the setter turns null into "" but does not cut the text, as no length limit is
    /// set for it.
    /// </summary>
    protected string _anschreiben = "";
    /// <summary> Anschreiben </summary>
    [Column( Storage = nameof( _anschreiben ), DbType = "TEXT NOT NULL" )]
    public string anschreiben { get => _anschreiben; set { var v = value ?? ""; if (v == _anschreiben) return; _anschreiben = v; OnPropertyChanged( cn_anschreiben ); } }

    /// <summary>
    /// Cut to 200 bytes, the longest VARCHAR in this table.
    /// </summary>
    protected string _comment = "";
    /// <summary> Info </summary>
    [Column( Storage = nameof( _comment ), DbType = "VARCHAR(200) NOT NULL DEFAULT ''" )]
    public string comment { get => _comment; set { var v = (value ?? "").cut_utf8_bytes( 200 ); if (v == _comment) return; _comment = v; OnPropertyChanged( cn_comment ); } }

    /// <summary>
    /// TEXT column, not cut, like anschreiben.
    /// </summary>
    protected string _remarks = "";
    /// <summary> Bemerkungen </summary>
    [Column( Storage = nameof( _remarks ), DbType = "TEXT NOT NULL" )]
    public string remarks { get => _remarks; set { var v = value ?? ""; if (v == _remarks) return; _remarks = v; OnPropertyChanged( cn_remarks ); } }

    /// <summary>
    /// JSON written by rec_to_json through kunde_obj; an empty text means no customer.
    /// </summary>
    protected string _kunde_data = "";
    /// <summary> Kunde (JSON) </summary>
    [Column( Storage = nameof( _kunde_data ), DbType = "TEXT NOT NULL" )]
    public string kunde_data { get => _kunde_data; set { var v = value ?? ""; if (v == _kunde_data) return; _kunde_data = v; OnPropertyChanged( cn_kunde_data ); } }

    /// <summary>
    /// JSON of the contact, read and written through ans_obj the same way as kunde_data.
    /// </summary>
    protected string _ans_data = "";
    /// <summary> Ansprechpartner (JSON) </summary>
    [Column( Storage = nameof( _ans_data ), DbType = "TEXT NOT NULL" )]
    public string ans_data { get => _ans_data; set { var v = value ?? ""; if (v == _ans_data) return; _ans_data = v; OnPropertyChanged( cn_ans_data ); } }

    /// <summary>
    /// MEDIUMTEXT holding the position tree as JSON; it is read through pos_tree and left out of
    /// list reads until load_lazy runs.
    /// </summary>
    protected string _pos_tree_json = "";
    /// <summary> Positionsbaum (JSON) </summary>
    [Column( Storage = nameof( _pos_tree_json ), DbType = "MEDIUMTEXT NOT NULL" )]
    public string pos_tree_json { get => _pos_tree_json; set { var v = value ?? ""; if (v == _pos_tree_json) return; _pos_tree_json = v; OnPropertyChanged( cn_pos_tree_json ); } }
    #endregion

    /// <summary>
    /// Throws InvalidCastException when src0 is not a to_vorgang. Backing fields are assigned
    /// directly, so no change notification is raised, and dirty is copied last, after
    /// base.copy_from, so the target ends up exactly as dirty as the source.
    /// </summary>
    public override void copy_from( object src0 ) {
      var src = (to_vorgang)src0;
      base.copy_from( src );
      _name = src._name;
      _kundenprojekt = src._kundenprojekt;
      _sachbearbeiter = src._sachbearbeiter;
      _angelegt = src._angelegt;
      _angebotsdatum = src._angebotsdatum;
      _ihr_zeichen = src._ihr_zeichen;
      _unser_zeichen = src._unser_zeichen;
      _anrede = src._anrede;
      _anschreiben = src._anschreiben;
      _comment = src._comment;
      _remarks = src._remarks;
      _kunde_data = src._kunde_data;
      _ans_data = src._ans_data;
      _pos_tree_json = src._pos_tree_json;
      dirty = src.dirty;
    }

    /// <summary>
    /// Access by column name for grids and generic code; names not listed here, such as id and
    /// revision, go to the base indexer.
    /// </summary>
    public override object this[ string field_name ] {
      get {
        switch (field_name.lostr()) {
          case cn_name: return name;
          case cn_kundenprojekt: return kundenprojekt;
          case cn_sachbearbeiter: return sachbearbeiter;
          case cn_angelegt: return angelegt;
          case cn_angebotsdatum: return angebotsdatum;
          case cn_ihr_zeichen: return ihr_zeichen;
          case cn_unser_zeichen: return unser_zeichen;
          case cn_anrede: return anrede;
          case cn_anschreiben: return anschreiben;
          case cn_comment: return comment;
          case cn_remarks: return remarks;
          case cn_kunde_data: return kunde_data;
          case cn_ans_data: return ans_data;
          case cn_pos_tree_json: return pos_tree_json;
          default: return base[ field_name ];
        }
      }
      set {
        // Writes go through the properties, so strings are cut and changes notified; a value that
        // is not a string throws InvalidCastException, while dates pass through
        // Convert.ToDateTime, which also accepts date text.
        switch (field_name.lostr()) {
          case cn_name: name = (string)value; break;
          case cn_kundenprojekt: kundenprojekt = (string)value; break;
          case cn_sachbearbeiter: sachbearbeiter = (string)value; break;
          case cn_angelegt: angelegt = Convert.ToDateTime( value ); break;
          case cn_angebotsdatum: angebotsdatum = Convert.ToDateTime( value ); break;
          case cn_ihr_zeichen: ihr_zeichen = (string)value; break;
          case cn_unser_zeichen: unser_zeichen = (string)value; break;
          case cn_anrede: anrede = (string)value; break;
          case cn_anschreiben: anschreiben = (string)value; break;
          case cn_comment: comment = (string)value; break;
          case cn_remarks: remarks = (string)value; break;
          case cn_kunde_data: kunde_data = (string)value; break;
          case cn_ans_data: ans_data = (string)value; break;
          case cn_pos_tree_json: pos_tree_json = (string)value; break;
          default: base[ field_name ] = value; break;
        }
      }
    }

    /// <summary>
    /// Fills a backing field from a database value without notifying, so loading a record does not
    /// look like an edit; text columns go through get_string.
    /// </summary>
    public override void odbc2obj( string field_name, object o ) {
      switch (field_name.lostr()) {
        case cn_name: _name = get_string( o ); break;
        case cn_kundenprojekt: _kundenprojekt = get_string( o ); break;
        case cn_sachbearbeiter: _sachbearbeiter = get_string( o ); break;
        case cn_angelegt: _angelegt = Convert.ToDateTime( o ); break;
        case cn_angebotsdatum: _angebotsdatum = Convert.ToDateTime( o ); break;
        case cn_ihr_zeichen: _ihr_zeichen = get_string( o ); break;
        case cn_unser_zeichen: _unser_zeichen = get_string( o ); break;
        case cn_anrede: _anrede = get_string( o ); break;
        case cn_anschreiben: _anschreiben = get_string( o ); break;
        case cn_comment: _comment = get_string( o ); break;
        case cn_remarks: _remarks = get_string( o ); break;
        case cn_kunde_data: _kunde_data = get_string( o ); break;
        case cn_ans_data: _ans_data = get_string( o ); break;
        case cn_pos_tree_json: _pos_tree_json = get_string( o ); break;
        default: base.odbc2obj( field_name, o ); break;
      }
    }

    /// <summary>
    /// Returns the backing field that is written to the database column.
    /// </summary>
    public override object obj2odbc( string field_name ) {
      switch (field_name.lostr()) {
        case cn_name: return _name;
        case cn_kundenprojekt: return _kundenprojekt;
        case cn_sachbearbeiter: return _sachbearbeiter;
        case cn_angelegt: return _angelegt;
        case cn_angebotsdatum: return _angebotsdatum;
        case cn_ihr_zeichen: return _ihr_zeichen;
        case cn_unser_zeichen: return _unser_zeichen;
        case cn_anrede: return _anrede;
        case cn_anschreiben: return _anschreiben;
        case cn_comment: return _comment;
        case cn_remarks: return _remarks;
        case cn_kunde_data: return _kunde_data;
        case cn_ans_data: return _ans_data;
        case cn_pos_tree_json: return _pos_tree_json;
        default: return base.obj2odbc( field_name );
      }
    }

    /// <summary>
    /// The base fields come first and each column is stored under its column name, the keys
    /// extract_dict reads back.
    /// </summary>
    public override Dictionary<string, object> as_dict() {
      var d = base.as_dict();
      d.set_dict( cn_name, _name );
      d.set_dict( cn_kundenprojekt, _kundenprojekt );
      d.set_dict( cn_sachbearbeiter, _sachbearbeiter );
      d.set_dict( cn_angelegt, _angelegt );
      d.set_dict( cn_angebotsdatum, _angebotsdatum );
      d.set_dict( cn_ihr_zeichen, _ihr_zeichen );
      d.set_dict( cn_unser_zeichen, _unser_zeichen );
      d.set_dict( cn_anrede, _anrede );
      d.set_dict( cn_anschreiben, _anschreiben );
      d.set_dict( cn_comment, _comment );
      d.set_dict( cn_remarks, _remarks );
      d.set_dict( cn_kunde_data, _kunde_data );
      d.set_dict( cn_ans_data, _ans_data );
      d.set_dict( cn_pos_tree_json, _pos_tree_json );
      return d;
    }

    /// <summary>
    /// Writes backing fields directly; load_lazy removes pos_tree_json from the dictionary before
    /// calling this, so that field keeps the text just loaded from the database.
    /// </summary>
    public override void extract_dict( Dictionary<string, object> d ) {
      base.extract_dict( d );
      d.try_get_dict( cn_name, ref _name );
      d.try_get_dict( cn_kundenprojekt, ref _kundenprojekt );
      d.try_get_dict( cn_sachbearbeiter, ref _sachbearbeiter );
      d.try_get_dict( cn_angelegt, ref _angelegt );
      d.try_get_dict( cn_angebotsdatum, ref _angebotsdatum );
      d.try_get_dict( cn_ihr_zeichen, ref _ihr_zeichen );
      d.try_get_dict( cn_unser_zeichen, ref _unser_zeichen );
      d.try_get_dict( cn_anrede, ref _anrede );
      d.try_get_dict( cn_anschreiben, ref _anschreiben );
      d.try_get_dict( cn_comment, ref _comment );
      d.try_get_dict( cn_remarks, ref _remarks );
      d.try_get_dict( cn_kunde_data, ref _kunde_data );
      d.try_get_dict( cn_ans_data, ref _ans_data );
      d.try_get_dict( cn_pos_tree_json, ref _pos_tree_json );
    }

    /// <summary> der Kunde des Vorgangs, mit seinen Daten zur Zeit des Angebots gespeichert (kunde_data) </summary>
    public to_kun kunde_obj { get => rec_from_json<to_kun>( _kunde_data ); set => kunde_data = rec_to_json( value ); }
    /// <summary> der Ansprechpartner beim Kunden (ans_data) </summary>
    public to_ans ans_obj { get => rec_from_json<to_ans>( _ans_data ); set => ans_data = rec_to_json( value ); }

    /// <summary>
    /// Empty or whitespace text gives null. Otherwise a new record is created and filled from the
    /// parsed dictionary, so each read of kunde_obj or ans_obj returns a fresh object, and edits to
    /// it are stored only when it is assigned back.
    /// </summary>
    static T rec_from_json<T>( string s ) where T : to_db_, new() {
      if (string.IsNullOrWhiteSpace( s ))
        return null;
      var r = ts_tools.create_object<T>();
      r.dict2dbt_obj( (Dictionary<string, object>)fastJSON.JSON.Parse( s ) );
      return r;
    }
    /// <summary>
    /// null becomes "", which rec_from_json turns back into null, so clearing the customer
    /// round-trips.
    /// </summary>
    static string rec_to_json( to_db_ rec ) => rec == null ? "" : fastJSON.JSON.ToJSON( rec.as_dict() );

    /// <summary> der Positionsbaum: jede Position mit ihrem Typ (tle_pos_tree.register), ihren Daten und ihren Unterpositionen (pos_tree_json) </summary>
    public List<tle_pos_tree> pos_tree {
      // Parsed on each read, so edits to the returned list are kept only when the list is assigned
      // back; empty text gives an empty list, and an unregistered position type makes from_dict
      // throw InvalidOperationException.
      get => tle_pos_tree.from_json( _pos_tree_json );
      set => pos_tree_json = tle_pos_tree.to_json( value );
    }

    /// <summary> holt die beim Lesen der Liste ausgelassenen Felder (pos_tree_json) aus der Datenbank nach </summary>
    public void load_lazy() {
      // The connection the prop keeps for lazy columns.
      var con = prop().lazy_connection;
      // Nothing to do when the tree is already loaded, when there is no connection, or when id is
      // 0 and the record has not been stored yet.
      if (is_loaded( cn_pos_tree_json ) || con == null || id == 0)
        return;
      // Fetches the full record with the same id, including pos_tree_json.
      var rec = (to_vorgang)prop().get_rec( con, id );
      // Snapshot of the fields as they are in memory, possibly edited; without pos_tree_json, so
      // the tree from the database is not overwritten later.
      var d = as_dict();
      d.Remove( cn_pos_tree_json );
      // copy_from also copies dirty, so the current state is kept here and restored at the end.
      var was_dirty = dirty;
      _pos_tree_json = rec._pos_tree_json;
      // Overwrites every field with the database values; the next step then puts the in-memory
      // values back. Example: name edited to "B" while the database holds "A" gives "A" after this
      // line and "B" again after extract_dict, with the tree taken from the database.
      copy_from( rec );
      extract_dict( d );
      // Loading the tree does not by itself count as an edit; the dirty state from before the call
      // remains.
      dirty = was_dirty;
    }

    /// <summary>
    /// The clone is created by this record's prop factory, so it keeps a custom prop; copy_from
    /// then copies all fields and the dirty state.
    /// </summary>
    public object Clone() {
      var r = (to_vorgang)prop().create_dbt_object();
      r.copy_from( this );
      return r;
    }

    /// <summary>
    /// Typed shortcut for Clone.
    /// </summary>
    public to_vorgang clone() => (to_vorgang)Clone();
  }

  /// <summary>
  /// Kunde (table `kun`)
  /// </summary>
  [Table( Name = n_dbt )]
  public partial class to_kun : to_db_, ti_ini_dict {
    /// <summary>
    /// Default table name, taken by create_prop when the passed prop names no table.
    /// </summary>
    public const string n_dbt = "kun";
    public const string dbt_comment = "Kunde";

    /// <summary>
    /// Column names in lower case although the constants and properties are upper case; lookups go
    /// through lostr() before matching.
    /// </summary>
    public const string cn_KDNR = "kdnr",
      cn_KDNR_INT = "kdnr_int",
      cn_NAME = "name",
      cn_BEZEICH = "bezeich",
      cn_PARTNER = "partner",
      cn_EINKAUF = "einkauf",
      cn_EMAIL = "email",
      cn_TELEFON = "telefon",
      cn_TELEFAX = "telefax",
      cn_STRASSE = "strasse",
      cn_PLZ = "plz",
      cn_ORT = "ort",
      cn_LAND = "land",
      cn_RABATT = "rabatt",
      cn_GERAETE = "geraete";

    /// <summary>
    /// Built during static initialization in the same way as to_vorgang.static_prop.
    /// </summary>
    public static readonly to_db_prop static_prop = create_prop();

    /// <summary>
    /// Same filling rules as to_vorgang.create_prop: only empty parts of res are set, while
    /// l_dbt_prop and a_field are replaced every time.
    /// </summary>
    public static to_db_prop create_prop( to_db_prop res = null ) {
      if (res == null)
        res = new to_db_prop();
      if (res.dbt_type == null)
        res.dbt_type = typeof( to_kun );
      // A custom prop is stored in each object it creates, so prop() returns it.
      if (res.create_dbt_object == null)
        if (res == static_prop)
          res.create_dbt_object = ts_tools.create_object<to_kun>;
        else
          res.create_dbt_object = () => { var x = ts_tools.create_object<to_kun>(); x.dynamic_prop = res; return x; };
      if (string.IsNullOrWhiteSpace( res.n_dbt ))
        res.n_dbt = n_dbt;
      if (string.IsNullOrWhiteSpace( res.dbt_comment ))
        res.dbt_comment = dbt_comment;
      // The statement uses res.n_dbt, so a prop with its own table name creates that table with
      // the same columns.
      if (string.IsNullOrWhiteSpace( res.n_dbt_create ))
        res.n_dbt_create = "CREATE TABLE IF NOT EXISTS `" + res.n_dbt + "` (`id` INT UNSIGNED NOT NULL AUTO_INCREMENT COMMENT 'Unique id', `revision` INT UNSIGNED NOT NULL DEFAULT '0' COMMENT 'Revision counter', `kdnr` INT NOT NULL DEFAULT '0' COMMENT 'Kundennummer', `kdnr_int` INT NOT NULL DEFAULT '0' COMMENT 'interne Kundennummer', `name` VARCHAR(80) NOT NULL DEFAULT '' COMMENT 'Name', `bezeich` VARCHAR(80) NOT NULL DEFAULT '' COMMENT 'Bezeichnung', `partner` VARCHAR(80) NOT NULL DEFAULT '' COMMENT 'Partner', `einkauf` VARCHAR(80) NOT NULL DEFAULT '' COMMENT 'Einkauf (Ansprechpartner)', `email` VARCHAR(80) NOT NULL DEFAULT '' COMMENT 'E-Mail', `telefon` VARCHAR(40) NOT NULL DEFAULT '' COMMENT 'Telefon', `telefax` VARCHAR(40) NOT NULL DEFAULT '' COMMENT 'Telefax', `strasse` VARCHAR(80) NOT NULL DEFAULT '' COMMENT 'Straße', `plz` VARCHAR(10) NOT NULL DEFAULT '' COMMENT 'PLZ', `ort` VARCHAR(60) NOT NULL DEFAULT '' COMMENT 'Ort', `land` VARCHAR(40) NOT NULL DEFAULT '' COMMENT 'Land', `rabatt` DOUBLE NOT NULL DEFAULT '0' COMMENT 'Rabatt [%]', `geraete` INT NOT NULL DEFAULT '0' COMMENT 'Geräte (ungleich 0: Einbau in Geräte)', UNIQUE INDEX `id` (`id`)) COMMENT=" + res.dbt_comment.quote_sql_string() + ";";
      // The customer grid sorts by name.
      res.l_dbt_prop = new Dictionary<string, object>() { { "comment", dbt_comment }, { "sort", cn_NAME }, { "title", dbt_comment } };
      // All 15 columns beyond id and revision, in the order of the CREATE TABLE statement.
      res.a_field = new[] { cn_KDNR, cn_KDNR_INT, cn_NAME, cn_BEZEICH, cn_PARTNER, cn_EINKAUF, cn_EMAIL, cn_TELEFON, cn_TELEFAX, cn_STRASSE, cn_PLZ, cn_ORT, cn_LAND, cn_RABATT, cn_GERAETE };
      if (res.l_field_prop == null)
        res.l_field_prop = new Dictionary<string, Dictionary<string, object>>();
      // The same Add calls as in to_vorgang: a caller's l_field_prop must not already hold these
      // keys, or Add throws.
      res.l_field_prop.Add( cn_id, new Dictionary<string, object>() { { "type_name", "int" } } );
      res.l_field_prop.Add( cn_revision, new Dictionary<string, object>() { { "comment", "revision counter" }, { "type_name", "int" } } );
      res.l_field_prop.Add( cn_KDNR, new Dictionary<string, object>() { { "comment", "Kundennummer" }, { "head", "Kundennummer" }, { "type_name", "int" } } );
      res.l_field_prop.Add( cn_KDNR_INT, new Dictionary<string, object>() { { "comment", "interne Kundennummer" }, { "head", "interne Kundennummer" }, { "type_name", "int" } } );
      res.l_field_prop.Add( cn_NAME, new Dictionary<string, object>() { { "max_len", 80 }, { "comment", "Name" }, { "head", "Name" }, { "type_name", "string" } } );
      res.l_field_prop.Add( cn_BEZEICH, new Dictionary<string, object>() { { "max_len", 80 }, { "comment", "Bezeichnung" }, { "head", "Bezeichnung" }, { "type_name", "string" } } );
      res.l_field_prop.Add( cn_PARTNER, new Dictionary<string, object>() { { "max_len", 80 }, { "comment", "Partner" }, { "head", "Partner" }, { "type_name", "string" } } );
      res.l_field_prop.Add( cn_EINKAUF, new Dictionary<string, object>() { { "max_len", 80 }, { "comment", "Einkauf (Ansprechpartner)" }, { "head", "Einkauf (Ansprechpartner)" }, { "type_name", "string" } } );
      res.l_field_prop.Add( cn_EMAIL, new Dictionary<string, object>() { { "max_len", 80 }, { "comment", "E-Mail" }, { "head", "E-Mail" }, { "type_name", "string" } } );
      res.l_field_prop.Add( cn_TELEFON, new Dictionary<string, object>() { { "max_len", 40 }, { "comment", "Telefon" }, { "head", "Telefon" }, { "type_name", "string" } } );
      res.l_field_prop.Add( cn_TELEFAX, new Dictionary<string, object>() { { "max_len", 40 }, { "comment", "Telefax" }, { "head", "Telefax" }, { "type_name", "string" } } );
      res.l_field_prop.Add( cn_STRASSE, new Dictionary<string, object>() { { "max_len", 80 }, { "comment", "Straße" }, { "head", "Straße" }, { "type_name", "string" } } );
      res.l_field_prop.Add( cn_PLZ, new Dictionary<string, object>() { { "max_len", 10 }, { "comment", "PLZ" }, { "head", "PLZ" }, { "type_name", "string" } } );
      res.l_field_prop.Add( cn_ORT, new Dictionary<string, object>() { { "max_len", 60 }, { "comment", "Ort" }, { "head", "Ort" }, { "type_name", "string" } } );
      res.l_field_prop.Add( cn_LAND, new Dictionary<string, object>() { { "max_len", 40 }, { "comment", "Land" }, { "head", "Land" }, { "type_name", "string" } } );
      // type_name double matches the DOUBLE column; the value is a percentage.
      res.l_field_prop.Add( cn_RABATT, new Dictionary<string, object>() { { "comment", "Rabatt [%]" }, { "head", "Rabatt [%]" }, { "type_name", "double" } } );
      // type_name int; per its column comment, a value other than 0 stands for installation in
      // devices.
      res.l_field_prop.Add( cn_GERAETE, new Dictionary<string, object>() { { "comment", "Geräte (ungleich 0: Einbau in Geräte)" }, { "head", "Geräte (ungleich 0: Einbau in Geräte)" }, { "type_name", "int" } } );
      res.l_lazy = new HashSet<string>();
      res.l_fragment = new HashSet<string>();
      res.modify_calc = modify_calc;
      res.finish_create_prop();
      return res;
    }

    /// <summary>
    /// The prop this customer was created from, else the static one.
    /// </summary>
    public override to_db_prop prop() => dynamic_prop ?? static_prop;

    #region fields

    /// <summary>
    /// Plain int with no range check; the setter notifies only on a change.
    /// </summary>
    protected int _KDNR = 0;
    /// <summary> Kundennummer </summary>
    [Column( Storage = nameof( _KDNR ), DbType = "INT NOT NULL DEFAULT '0'" )]
    public int KDNR { get => _KDNR; set { if (value == _KDNR) return; _KDNR = value; OnPropertyChanged( cn_KDNR ); } }

    /// <summary>
    /// Second customer number, handled like KDNR.
    /// </summary>
    protected int _KDNR_INT = 0;
    /// <summary> interne Kundennummer </summary>
    [Column( Storage = nameof( _KDNR_INT ), DbType = "INT NOT NULL DEFAULT '0'" )]
    public int KDNR_INT { get => _KDNR_INT; set { if (value == _KDNR_INT) return; _KDNR_INT = value; OnPropertyChanged( cn_KDNR_INT ); } }

    /// <summary>
    /// The setter turns null into "" and cuts the name to 80 UTF-8 bytes; frm_price_details shows
    /// this value next to the discount.
    /// </summary>
    protected string _NAME = "";
    /// <summary> Name </summary>
    [Column( Storage = nameof( _NAME ), DbType = "VARCHAR(80) NOT NULL DEFAULT ''" )]
    public string NAME { get => _NAME; set { var v = (value ?? "").cut_utf8_bytes( 80 ); if (v == _NAME) return; _NAME = v; OnPropertyChanged( cn_NAME ); } }

    /// <summary>
    /// Same 80-byte limit as NAME.
    /// </summary>
    protected string _BEZEICH = "";
    /// <summary> Bezeichnung </summary>
    [Column( Storage = nameof( _BEZEICH ), DbType = "VARCHAR(80) NOT NULL DEFAULT ''" )]
    public string BEZEICH { get => _BEZEICH; set { var v = (value ?? "").cut_utf8_bytes( 80 ); if (v == _BEZEICH) return; _BEZEICH = v; OnPropertyChanged( cn_BEZEICH ); } }

    protected string _PARTNER = "";
    /// <summary> Partner </summary>
    [Column( Storage = nameof( _PARTNER ), DbType = "VARCHAR(80) NOT NULL DEFAULT ''" )]
    public string PARTNER { get => _PARTNER; set { var v = (value ?? "").cut_utf8_bytes( 80 ); if (v == _PARTNER) return; _PARTNER = v; OnPropertyChanged( cn_PARTNER ); } }

    protected string _EINKAUF = "";
    /// <summary> Einkauf (Ansprechpartner) </summary>
    [Column( Storage = nameof( _EINKAUF ), DbType = "VARCHAR(80) NOT NULL DEFAULT ''" )]
    public string EINKAUF { get => _EINKAUF; set { var v = (value ?? "").cut_utf8_bytes( 80 ); if (v == _EINKAUF) return; _EINKAUF = v; OnPropertyChanged( cn_EINKAUF ); } }

    /// <summary>
    /// Cut to 80 bytes; the content is not checked.
    /// </summary>
    protected string _EMAIL = "";
    /// <summary> E-Mail </summary>
    [Column( Storage = nameof( _EMAIL ), DbType = "VARCHAR(80) NOT NULL DEFAULT ''" )]
    public string EMAIL { get => _EMAIL; set { var v = (value ?? "").cut_utf8_bytes( 80 ); if (v == _EMAIL) return; _EMAIL = v; OnPropertyChanged( cn_EMAIL ); } }

    /// <summary>
    /// Phone and fax are cut to 40 bytes.
    /// </summary>
    protected string _TELEFON = "";
    /// <summary> Telefon </summary>
    [Column( Storage = nameof( _TELEFON ), DbType = "VARCHAR(40) NOT NULL DEFAULT ''" )]
    public string TELEFON { get => _TELEFON; set { var v = (value ?? "").cut_utf8_bytes( 40 ); if (v == _TELEFON) return; _TELEFON = v; OnPropertyChanged( cn_TELEFON ); } }

    protected string _TELEFAX = "";
    /// <summary> Telefax </summary>
    [Column( Storage = nameof( _TELEFAX ), DbType = "VARCHAR(40) NOT NULL DEFAULT ''" )]
    public string TELEFAX { get => _TELEFAX; set { var v = (value ?? "").cut_utf8_bytes( 40 ); if (v == _TELEFAX) return; _TELEFAX = v; OnPropertyChanged( cn_TELEFAX ); } }

    protected string _STRASSE = "";
    /// <summary> Straße </summary>
    [Column( Storage = nameof( _STRASSE ), DbType = "VARCHAR(80) NOT NULL DEFAULT ''" )]
    public string STRASSE { get => _STRASSE; set { var v = (value ?? "").cut_utf8_bytes( 80 ); if (v == _STRASSE) return; _STRASSE = v; OnPropertyChanged( cn_STRASSE ); } }

    /// <summary>
    /// The shortest column: cut to 10 bytes.
    /// </summary>
    protected string _PLZ = "";
    /// <summary> PLZ </summary>
    [Column( Storage = nameof( _PLZ ), DbType = "VARCHAR(10) NOT NULL DEFAULT ''" )]
    public string PLZ { get => _PLZ; set { var v = (value ?? "").cut_utf8_bytes( 10 ); if (v == _PLZ) return; _PLZ = v; OnPropertyChanged( cn_PLZ ); } }

    /// <summary>
    /// Cut to 60 bytes.
    /// </summary>
    protected string _ORT = "";
    /// <summary> Ort </summary>
    [Column( Storage = nameof( _ORT ), DbType = "VARCHAR(60) NOT NULL DEFAULT ''" )]
    public string ORT { get => _ORT; set { var v = (value ?? "").cut_utf8_bytes( 60 ); if (v == _ORT) return; _ORT = v; OnPropertyChanged( cn_ORT ); } }

    /// <summary>
    /// Cut to 40 bytes.
    /// </summary>
    protected string _LAND = "";
    /// <summary> Land </summary>
    [Column( Storage = nameof( _LAND ), DbType = "VARCHAR(40) NOT NULL DEFAULT ''" )]
    public string LAND { get => _LAND; set { var v = (value ?? "").cut_utf8_bytes( 40 ); if (v == _LAND) return; _LAND = v; OnPropertyChanged( cn_LAND ); } }

    /// <summary>
    /// Percent value with no range check; frm_price_details prints it with the format "0.##", so
    /// 12.5 shows as "12.5 %".
    /// </summary>
    protected double _RABATT = 0.0;
    /// <summary> Rabatt [%] </summary>
    [Column( Storage = nameof( _RABATT ), DbType = "DOUBLE NOT NULL DEFAULT '0'" )]
    public double RABATT { get => _RABATT; set { if (value == _RABATT) return; _RABATT = value; OnPropertyChanged( cn_RABATT ); } }

    /// <summary>
    /// Flag kept as an int: 0 or any other value, as its column comment describes.
    /// </summary>
    protected int _GERAETE = 0;
    /// <summary> Geräte (ungleich 0: Einbau in Geräte) </summary>
    [Column( Storage = nameof( _GERAETE ), DbType = "INT NOT NULL DEFAULT '0'" )]
    public int GERAETE { get => _GERAETE; set { if (value == _GERAETE) return; _GERAETE = value; OnPropertyChanged( cn_GERAETE ); } }
    #endregion

    /// <summary>
    /// Throws InvalidCastException for a source that is not a to_kun; copies backing fields without
    /// notifying and takes dirty from the source last.
    /// </summary>
    public override void copy_from( object src0 ) {
      var src = (to_kun)src0;
      base.copy_from( src );
      _KDNR = src._KDNR;
      _KDNR_INT = src._KDNR_INT;
      _NAME = src._NAME;
      _BEZEICH = src._BEZEICH;
      _PARTNER = src._PARTNER;
      _EINKAUF = src._EINKAUF;
      _EMAIL = src._EMAIL;
      _TELEFON = src._TELEFON;
      _TELEFAX = src._TELEFAX;
      _STRASSE = src._STRASSE;
      _PLZ = src._PLZ;
      _ORT = src._ORT;
      _LAND = src._LAND;
      _RABATT = src._RABATT;
      _GERAETE = src._GERAETE;
      dirty = src.dirty;
    }

    /// <summary>
    /// Names not listed here, such as id and revision, fall through to the base indexer.
    /// </summary>
    public override object this[ string field_name ] {
      get {
        switch (field_name.lostr()) {
          case cn_KDNR: return KDNR;
          case cn_KDNR_INT: return KDNR_INT;
          case cn_NAME: return NAME;
          case cn_BEZEICH: return BEZEICH;
          case cn_PARTNER: return PARTNER;
          case cn_EINKAUF: return EINKAUF;
          case cn_EMAIL: return EMAIL;
          case cn_TELEFON: return TELEFON;
          case cn_TELEFAX: return TELEFAX;
          case cn_STRASSE: return STRASSE;
          case cn_PLZ: return PLZ;
          case cn_ORT: return ORT;
          case cn_LAND: return LAND;
          case cn_RABATT: return RABATT;
          case cn_GERAETE: return GERAETE;
          default: return base[ field_name ];
        }
      }
      // Numbers pass through Convert, so text such as "12" is accepted; Convert.ToInt32 rounds
      // doubles to even, so 2.5 gives 2 and 3.5 gives 4.
      set {
        switch (field_name.lostr()) {
          case cn_KDNR: KDNR = Convert.ToInt32( value ); break;
          case cn_KDNR_INT: KDNR_INT = Convert.ToInt32( value ); break;
          case cn_NAME: NAME = (string)value; break;
          case cn_BEZEICH: BEZEICH = (string)value; break;
          case cn_PARTNER: PARTNER = (string)value; break;
          case cn_EINKAUF: EINKAUF = (string)value; break;
          case cn_EMAIL: EMAIL = (string)value; break;
          case cn_TELEFON: TELEFON = (string)value; break;
          case cn_TELEFAX: TELEFAX = (string)value; break;
          case cn_STRASSE: STRASSE = (string)value; break;
          case cn_PLZ: PLZ = (string)value; break;
          case cn_ORT: ORT = (string)value; break;
          case cn_LAND: LAND = (string)value; break;
          case cn_RABATT: RABATT = Convert.ToDouble( value ); break;
          case cn_GERAETE: GERAETE = Convert.ToInt32( value ); break;
          default: base[ field_name ] = value; break;
        }
      }
    }

    /// <summary>
    /// Database values go into backing fields without notification; numbers through Convert, text
    /// through get_string.
    /// </summary>
    public override void odbc2obj( string field_name, object o ) {
      switch (field_name.lostr()) {
        case cn_KDNR: _KDNR = Convert.ToInt32( o ); break;
        case cn_KDNR_INT: _KDNR_INT = Convert.ToInt32( o ); break;
        case cn_NAME: _NAME = get_string( o ); break;
        case cn_BEZEICH: _BEZEICH = get_string( o ); break;
        case cn_PARTNER: _PARTNER = get_string( o ); break;
        case cn_EINKAUF: _EINKAUF = get_string( o ); break;
        case cn_EMAIL: _EMAIL = get_string( o ); break;
        case cn_TELEFON: _TELEFON = get_string( o ); break;
        case cn_TELEFAX: _TELEFAX = get_string( o ); break;
        case cn_STRASSE: _STRASSE = get_string( o ); break;
        case cn_PLZ: _PLZ = get_string( o ); break;
        case cn_ORT: _ORT = get_string( o ); break;
        case cn_LAND: _LAND = get_string( o ); break;
        case cn_RABATT: _RABATT = Convert.ToDouble( o ); break;
        case cn_GERAETE: _GERAETE = Convert.ToInt32( o ); break;
        default: base.odbc2obj( field_name, o ); break;
      }
    }

    /// <summary>
    /// Backing fields as they are written to the database.
    /// </summary>
    public override object obj2odbc( string field_name ) {
      switch (field_name.lostr()) {
        case cn_KDNR: return _KDNR;
        case cn_KDNR_INT: return _KDNR_INT;
        case cn_NAME: return _NAME;
        case cn_BEZEICH: return _BEZEICH;
        case cn_PARTNER: return _PARTNER;
        case cn_EINKAUF: return _EINKAUF;
        case cn_EMAIL: return _EMAIL;
        case cn_TELEFON: return _TELEFON;
        case cn_TELEFAX: return _TELEFAX;
        case cn_STRASSE: return _STRASSE;
        case cn_PLZ: return _PLZ;
        case cn_ORT: return _ORT;
        case cn_LAND: return _LAND;
        case cn_RABATT: return _RABATT;
        case cn_GERAETE: return _GERAETE;
        default: return base.obj2odbc( field_name );
      }
    }

    /// <summary>
    /// Stored under the column names; as_dict of a customer is also what to_vorgang.kunde_obj turns
    /// into JSON.
    /// </summary>
    public override Dictionary<string, object> as_dict() {
      var d = base.as_dict();
      d.set_dict( cn_KDNR, _KDNR );
      d.set_dict( cn_KDNR_INT, _KDNR_INT );
      d.set_dict( cn_NAME, _NAME );
      d.set_dict( cn_BEZEICH, _BEZEICH );
      d.set_dict( cn_PARTNER, _PARTNER );
      d.set_dict( cn_EINKAUF, _EINKAUF );
      d.set_dict( cn_EMAIL, _EMAIL );
      d.set_dict( cn_TELEFON, _TELEFON );
      d.set_dict( cn_TELEFAX, _TELEFAX );
      d.set_dict( cn_STRASSE, _STRASSE );
      d.set_dict( cn_PLZ, _PLZ );
      d.set_dict( cn_ORT, _ORT );
      d.set_dict( cn_LAND, _LAND );
      d.set_dict( cn_RABATT, _RABATT );
      d.set_dict( cn_GERAETE, _GERAETE );
      return d;
    }

    /// <summary>
    /// Counterpart of as_dict, reached through dict2dbt_obj when rec_from_json restores a customer
    /// from the JSON in to_vorgang.kunde_data.
    /// </summary>
    public override void extract_dict( Dictionary<string, object> d ) {
      base.extract_dict( d );
      d.try_get_dict( cn_KDNR, ref _KDNR );
      d.try_get_dict( cn_KDNR_INT, ref _KDNR_INT );
      d.try_get_dict( cn_NAME, ref _NAME );
      d.try_get_dict( cn_BEZEICH, ref _BEZEICH );
      d.try_get_dict( cn_PARTNER, ref _PARTNER );
      d.try_get_dict( cn_EINKAUF, ref _EINKAUF );
      d.try_get_dict( cn_EMAIL, ref _EMAIL );
      d.try_get_dict( cn_TELEFON, ref _TELEFON );
      d.try_get_dict( cn_TELEFAX, ref _TELEFAX );
      d.try_get_dict( cn_STRASSE, ref _STRASSE );
      d.try_get_dict( cn_PLZ, ref _PLZ );
      d.try_get_dict( cn_ORT, ref _ORT );
      d.try_get_dict( cn_LAND, ref _LAND );
      d.try_get_dict( cn_RABATT, ref _RABATT );
      d.try_get_dict( cn_GERAETE, ref _GERAETE );
    }

    /// <summary>
    /// Created through this customer's prop factory, so a custom prop is kept; fields and dirty
    /// come from copy_from.
    /// </summary>
    public object Clone() {
      var r = (to_kun)prop().create_dbt_object();
      r.copy_from( this );
      return r;
    }
  }

  /// <summary>
  /// Ansprechpartner (table `ans`)
  /// </summary>
  [Table( Name = n_dbt )]
  public partial class to_ans : to_db_, ti_ini_dict {
    /// <summary>
    /// Default table name for contacts.
    /// </summary>
    public const string n_dbt = "ans";
    public const string dbt_comment = "Ansprechpartner";

    /// <summary>
    /// Column names in lower case, matched after lostr().
    /// </summary>
    public const string cn_KDNR = "kdnr",
      cn_NAME = "name",
      cn_EMAIL = "email",
      cn_TELEFON = "telefon",
      cn_TELEFAX = "telefax",
      cn_LAND = "land",
      cn_PLZ = "plz",
      cn_ORT = "ort",
      cn_MEMO = "memo";

    /// <summary>
    /// Built during static initialization like the other two static props.
    /// </summary>
    public static readonly to_db_prop static_prop = create_prop();

    /// <summary>
    /// Same rules as the other create_prop methods: caller-given names and factories stay, field
    /// list and table props are replaced.
    /// </summary>
    public static to_db_prop create_prop( to_db_prop res = null ) {
      if (res == null)
        res = new to_db_prop();
      if (res.dbt_type == null)
        res.dbt_type = typeof( to_ans );
      // Objects from a custom prop remember it in dynamic_prop.
      if (res.create_dbt_object == null)
        if (res == static_prop)
          res.create_dbt_object = ts_tools.create_object<to_ans>;
        else
          res.create_dbt_object = () => { var x = ts_tools.create_object<to_ans>(); x.dynamic_prop = res; return x; };
      if (string.IsNullOrWhiteSpace( res.n_dbt ))
        res.n_dbt = n_dbt;
      if (string.IsNullOrWhiteSpace( res.dbt_comment ))
        res.dbt_comment = dbt_comment;
      // Uses res.n_dbt and res.dbt_comment after both were defaulted above.
      if (string.IsNullOrWhiteSpace( res.n_dbt_create ))
        res.n_dbt_create = "CREATE TABLE IF NOT EXISTS `" + res.n_dbt + "` (`id` INT UNSIGNED NOT NULL AUTO_INCREMENT COMMENT 'Unique id', `revision` INT UNSIGNED NOT NULL DEFAULT '0' COMMENT 'Revision counter', `kdnr` INT NOT NULL DEFAULT '0' COMMENT 'Kundennummer (intern)', `name` VARCHAR(80) NOT NULL DEFAULT '' COMMENT 'Name', `email` VARCHAR(80) NOT NULL DEFAULT '' COMMENT 'E-Mail', `telefon` VARCHAR(40) NOT NULL DEFAULT '' COMMENT 'Telefon', `telefax` VARCHAR(40) NOT NULL DEFAULT '' COMMENT 'Telefax', `land` VARCHAR(40) NOT NULL DEFAULT '' COMMENT 'Land', `plz` VARCHAR(10) NOT NULL DEFAULT '' COMMENT 'PLZ', `ort` VARCHAR(60) NOT NULL DEFAULT '' COMMENT 'Ort', `memo` TEXT NOT NULL COMMENT 'Memo', UNIQUE INDEX `id` (`id`)) COMMENT=" + res.dbt_comment.quote_sql_string() + ";";
      res.l_dbt_prop = new Dictionary<string, object>() { { "comment", dbt_comment }, { "sort", cn_NAME }, { "title", dbt_comment } };
      // The nine columns beyond id and revision, in table order.
      res.a_field = new[] { cn_KDNR, cn_NAME, cn_EMAIL, cn_TELEFON, cn_TELEFAX, cn_LAND, cn_PLZ, cn_ORT, cn_MEMO };
      if (res.l_field_prop == null)
        res.l_field_prop = new Dictionary<string, Dictionary<string, object>>();
      res.l_field_prop.Add( cn_id, new Dictionary<string, object>() { { "type_name", "int" } } );
      res.l_field_prop.Add( cn_revision, new Dictionary<string, object>() { { "comment", "revision counter" }, { "type_name", "int" } } );
      // Per its column comment an internal customer number; kept as a plain int.
      res.l_field_prop.Add( cn_KDNR, new Dictionary<string, object>() { { "comment", "Kundennummer (intern)" }, { "head", "Kundennummer (intern)" }, { "type_name", "int" } } );
      res.l_field_prop.Add( cn_NAME, new Dictionary<string, object>() { { "max_len", 80 }, { "comment", "Name" }, { "head", "Name" }, { "type_name", "string" } } );
      res.l_field_prop.Add( cn_EMAIL, new Dictionary<string, object>() { { "max_len", 80 }, { "comment", "E-Mail" }, { "head", "E-Mail" }, { "type_name", "string" } } );
      res.l_field_prop.Add( cn_TELEFON, new Dictionary<string, object>() { { "max_len", 40 }, { "comment", "Telefon" }, { "head", "Telefon" }, { "type_name", "string" } } );
      res.l_field_prop.Add( cn_TELEFAX, new Dictionary<string, object>() { { "max_len", 40 }, { "comment", "Telefax" }, { "head", "Telefax" }, { "type_name", "string" } } );
      res.l_field_prop.Add( cn_LAND, new Dictionary<string, object>() { { "max_len", 40 }, { "comment", "Land" }, { "head", "Land" }, { "type_name", "string" } } );
      res.l_field_prop.Add( cn_PLZ, new Dictionary<string, object>() { { "max_len", 10 }, { "comment", "PLZ" }, { "head", "PLZ" }, { "type_name", "string" } } );
      res.l_field_prop.Add( cn_ORT, new Dictionary<string, object>() { { "max_len", 60 }, { "comment", "Ort" }, { "head", "Ort" }, { "type_name", "string" } } );
      // MEMO has no max_len because its column is TEXT.
      res.l_field_prop.Add( cn_MEMO, new Dictionary<string, object>() { { "comment", "Memo" }, { "head", "Memo" }, { "type_name", "string" } } );
      res.l_lazy = new HashSet<string>();
      res.l_fragment = new HashSet<string>();
      res.modify_calc = modify_calc;
      res.finish_create_prop();
      return res;
    }

    /// <summary>
    /// The contact's own prop, else the static one.
    /// </summary>
    public override to_db_prop prop() => dynamic_prop ?? static_prop;

    #region fields

    /// <summary>
    /// Plain int, notified only when it changes.
    /// </summary>
    protected int _KDNR = 0;
    /// <summary> Kundennummer (intern) </summary>
    [Column( Storage = nameof( _KDNR ), DbType = "INT NOT NULL DEFAULT '0'" )]
    public int KDNR { get => _KDNR; set { if (value == _KDNR) return; _KDNR = value; OnPropertyChanged( cn_KDNR ); } }

    /// <summary>
    /// Cut to 80 UTF-8 bytes; null becomes "".
    /// </summary>
    protected string _NAME = "";
    /// <summary> Name </summary>
    [Column( Storage = nameof( _NAME ), DbType = "VARCHAR(80) NOT NULL DEFAULT ''" )]
    public string NAME { get => _NAME; set { var v = (value ?? "").cut_utf8_bytes( 80 ); if (v == _NAME) return; _NAME = v; OnPropertyChanged( cn_NAME ); } }

    protected string _EMAIL = "";
    /// <summary> E-Mail </summary>
    [Column( Storage = nameof( _EMAIL ), DbType = "VARCHAR(80) NOT NULL DEFAULT ''" )]
    public string EMAIL { get => _EMAIL; set { var v = (value ?? "").cut_utf8_bytes( 80 ); if (v == _EMAIL) return; _EMAIL = v; OnPropertyChanged( cn_EMAIL ); } }

    /// <summary>
    /// Phone and fax are cut to 40 bytes.
    /// </summary>
    protected string _TELEFON = "";
    /// <summary> Telefon </summary>
    [Column( Storage = nameof( _TELEFON ), DbType = "VARCHAR(40) NOT NULL DEFAULT ''" )]
    public string TELEFON { get => _TELEFON; set { var v = (value ?? "").cut_utf8_bytes( 40 ); if (v == _TELEFON) return; _TELEFON = v; OnPropertyChanged( cn_TELEFON ); } }

    protected string _TELEFAX = "";
    /// <summary> Telefax </summary>
    [Column( Storage = nameof( _TELEFAX ), DbType = "VARCHAR(40) NOT NULL DEFAULT ''" )]
    public string TELEFAX { get => _TELEFAX; set { var v = (value ?? "").cut_utf8_bytes( 40 ); if (v == _TELEFAX) return; _TELEFAX = v; OnPropertyChanged( cn_TELEFAX ); } }

    protected string _LAND = "";
    /// <summary> Land </summary>
    [Column( Storage = nameof( _LAND ), DbType = "VARCHAR(40) NOT NULL DEFAULT ''" )]
    public string LAND { get => _LAND; set { var v = (value ?? "").cut_utf8_bytes( 40 ); if (v == _LAND) return; _LAND = v; OnPropertyChanged( cn_LAND ); } }

    /// <summary>
    /// Cut to 10 bytes.
    /// </summary>
    protected string _PLZ = "";
    /// <summary> PLZ </summary>
    [Column( Storage = nameof( _PLZ ), DbType = "VARCHAR(10) NOT NULL DEFAULT ''" )]
    public string PLZ { get => _PLZ; set { var v = (value ?? "").cut_utf8_bytes( 10 ); if (v == _PLZ) return; _PLZ = v; OnPropertyChanged( cn_PLZ ); } }

    protected string _ORT = "";
    /// <summary> Ort </summary>
    [Column( Storage = nameof( _ORT ), DbType = "VARCHAR(60) NOT NULL DEFAULT ''" )]
    public string ORT { get => _ORT; set { var v = (value ?? "").cut_utf8_bytes( 60 ); if (v == _ORT) return; _ORT = v; OnPropertyChanged( cn_ORT ); } }

    /// <summary>
    /// TEXT column: null becomes "", but the text is not cut.
    /// </summary>
    protected string _MEMO = "";
    /// <summary> Memo </summary>
    [Column( Storage = nameof( _MEMO ), DbType = "TEXT NOT NULL" )]
    public string MEMO { get => _MEMO; set { var v = value ?? ""; if (v == _MEMO) return; _MEMO = v; OnPropertyChanged( cn_MEMO ); } }
    #endregion

    /// <summary>
    /// Throws for a source of another type; fields are copied without notification, dirty last.
    /// </summary>
    public override void copy_from( object src0 ) {
      var src = (to_ans)src0;
      base.copy_from( src );
      _KDNR = src._KDNR;
      _NAME = src._NAME;
      _EMAIL = src._EMAIL;
      _TELEFON = src._TELEFON;
      _TELEFAX = src._TELEFAX;
      _LAND = src._LAND;
      _PLZ = src._PLZ;
      _ORT = src._ORT;
      _MEMO = src._MEMO;
      dirty = src.dirty;
    }

    /// <summary>
    /// Unknown names fall through to the base indexer.
    /// </summary>
    public override object this[ string field_name ] {
      get {
        switch (field_name.lostr()) {
          case cn_KDNR: return KDNR;
          case cn_NAME: return NAME;
          case cn_EMAIL: return EMAIL;
          case cn_TELEFON: return TELEFON;
          case cn_TELEFAX: return TELEFAX;
          case cn_LAND: return LAND;
          case cn_PLZ: return PLZ;
          case cn_ORT: return ORT;
          case cn_MEMO: return MEMO;
          default: return base[ field_name ];
        }
      }
      // Strings are cast and throw InvalidCastException for other types; KDNR passes through
      // Convert.ToInt32.
      set {
        switch (field_name.lostr()) {
          case cn_KDNR: KDNR = Convert.ToInt32( value ); break;
          case cn_NAME: NAME = (string)value; break;
          case cn_EMAIL: EMAIL = (string)value; break;
          case cn_TELEFON: TELEFON = (string)value; break;
          case cn_TELEFAX: TELEFAX = (string)value; break;
          case cn_LAND: LAND = (string)value; break;
          case cn_PLZ: PLZ = (string)value; break;
          case cn_ORT: ORT = (string)value; break;
          case cn_MEMO: MEMO = (string)value; break;
          default: base[ field_name ] = value; break;
        }
      }
    }

    /// <summary>
    /// Fills backing fields from the database without raising change notifications.
    /// </summary>
    public override void odbc2obj( string field_name, object o ) {
      switch (field_name.lostr()) {
        case cn_KDNR: _KDNR = Convert.ToInt32( o ); break;
        case cn_NAME: _NAME = get_string( o ); break;
        case cn_EMAIL: _EMAIL = get_string( o ); break;
        case cn_TELEFON: _TELEFON = get_string( o ); break;
        case cn_TELEFAX: _TELEFAX = get_string( o ); break;
        case cn_LAND: _LAND = get_string( o ); break;
        case cn_PLZ: _PLZ = get_string( o ); break;
        case cn_ORT: _ORT = get_string( o ); break;
        case cn_MEMO: _MEMO = get_string( o ); break;
        default: base.odbc2obj( field_name, o ); break;
      }
    }

    /// <summary>
    /// Backing fields as written to the database.
    /// </summary>
    public override object obj2odbc( string field_name ) {
      switch (field_name.lostr()) {
        case cn_KDNR: return _KDNR;
        case cn_NAME: return _NAME;
        case cn_EMAIL: return _EMAIL;
        case cn_TELEFON: return _TELEFON;
        case cn_TELEFAX: return _TELEFAX;
        case cn_LAND: return _LAND;
        case cn_PLZ: return _PLZ;
        case cn_ORT: return _ORT;
        case cn_MEMO: return _MEMO;
        default: return base.obj2odbc( field_name );
      }
    }

    /// <summary>
    /// Serialized under the column names; this is the JSON content of to_vorgang.ans_data.
    /// </summary>
    public override Dictionary<string, object> as_dict() {
      var d = base.as_dict();
      d.set_dict( cn_KDNR, _KDNR );
      d.set_dict( cn_NAME, _NAME );
      d.set_dict( cn_EMAIL, _EMAIL );
      d.set_dict( cn_TELEFON, _TELEFON );
      d.set_dict( cn_TELEFAX, _TELEFAX );
      d.set_dict( cn_LAND, _LAND );
      d.set_dict( cn_PLZ, _PLZ );
      d.set_dict( cn_ORT, _ORT );
      d.set_dict( cn_MEMO, _MEMO );
      return d;
    }

    /// <summary>
    /// Restores the fields from a dictionary such as the parsed ans_data, without notifying.
    /// </summary>
    public override void extract_dict( Dictionary<string, object> d ) {
      base.extract_dict( d );
      d.try_get_dict( cn_KDNR, ref _KDNR );
      d.try_get_dict( cn_NAME, ref _NAME );
      d.try_get_dict( cn_EMAIL, ref _EMAIL );
      d.try_get_dict( cn_TELEFON, ref _TELEFON );
      d.try_get_dict( cn_TELEFAX, ref _TELEFAX );
      d.try_get_dict( cn_LAND, ref _LAND );
      d.try_get_dict( cn_PLZ, ref _PLZ );
      d.try_get_dict( cn_ORT, ref _ORT );
      d.try_get_dict( cn_MEMO, ref _MEMO );
    }

    /// <summary>
    /// Made through the contact's prop factory, then filled by copy_from, including dirty.
    /// </summary>
    public object Clone() {
      var r = (to_ans)prop().create_dbt_object();
      r.copy_from( this );
      return r;
    }
  }
}
