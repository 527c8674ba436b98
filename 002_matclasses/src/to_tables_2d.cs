/*
 * Maps rows of a database table of named two-dimensional tables onto objects: each row holds a
 * name, a category, a short description, comments, a description and dimension for the column
 * heads and for the row heads, a dimension for the values, and the table itself as long text.
 * create_prop fills a to_db_prop with the table name, the CREATE TABLE statement, the field order
 * and per-field metadata. The static field static_prop holds the result, built once when the type
 * is initialized, and each object reaches its metadata through prop(). The string properties trim
 * and bound values and report changes. The name-based members (indexer, SQL, odbc, dictionary and
 * copy routines) dispatch on the cn_ constants and pass unknown names on to to_db_.
 */
namespace ns_mat_classes {
/// <summary>
/// Globale 2d-Tabellen
/// </summary>
[global::System.Data.Linq.Mapping.Table( Name = n_dbt )]
public class to_dbt_tables_2d: ns_tools.to_db_, ns_tools.ti_ini_dict {
  /// <summary>
  /// Erzeugt die statische Properties mit MariaDb-Anbindung
  /// </summary>
  public static ns_tools.to_db_prop create_prop ( ns_tools.to_db_prop res = null )
    {
    // A null argument yields a fresh to_db_prop. A passed-in one keeps any dbt_type,
    // create_dbt_object, n_dbt, dbt_comment or n_dbt_create it already has, so a caller can
    // preset, for example, a different table name before calling.
    if ( res == null ) {
      res = new ns_tools.to_db_prop ();
      }
    if ( res.dbt_type == null ) {
      res.dbt_type = typeof( to_dbt_tables_2d );
      }
    // The factory is set only if it is missing. When res is the shared static_prop, objects are
    // created plainly and find their metadata through static_prop. For any other res, the lambda
    // captures res and stores it in dynamic_prop of each new object, so prop() on that object
    // returns this res.
    if ( res.create_dbt_object == null )
      if ( res == static_prop ) {
        res.create_dbt_object = ns_tools.ts_tools.create_object<to_dbt_tables_2d>;
      }
      else {
        res.create_dbt_object = () => {
          var res1 = ns_tools.ts_tools.create_object<to_dbt_tables_2d>();
          res1.dynamic_prop = res;
          return res1;
          };
        }
    // Blank or whitespace-only values count as unset here and in the next two checks.
    if ( string.IsNullOrWhiteSpace( res.n_dbt ) )
      res.n_dbt = n_dbt;
    if ( string.IsNullOrWhiteSpace( res.dbt_comment ) )
      res.dbt_comment = dbt_comment;
    // The statement is built from res.n_dbt, so a preset table name lands in it, and IF NOT EXISTS
    // leaves an existing table untouched. The VARCHAR widths 30 and 80 match the limits the
    // property setters pass to cut_utf8_bytes. The table comment goes through quote_sql_string
    // before it is spliced in.
    if ( string.IsNullOrWhiteSpace( res.n_dbt_create ) )
      res.n_dbt_create = $"CREATE TABLE IF NOT EXISTS `{res.n_dbt}` (" +
                  $"`id` INT UNSIGNED NOT NULL AUTO_INCREMENT COMMENT 'Unique id'," +
                  $" `revision` INT UNSIGNED NOT NULL DEFAULT '0' COMMENT 'Revision counter'," +
                  $" `{cn_name}` VARCHAR(30) NOT NULL DEFAULT '' COMMENT 'Tabellenname (Schlüssel)'," +
                  $" `{cn_category}` VARCHAR(30) NOT NULL DEFAULT '' COMMENT 'Kategorie, Tabellengruppenname'," +
                  $" `{cn_description}` VARCHAR(80) NOT NULL DEFAULT '' COMMENT 'kurze Tabellenbeschreibung'," +
                  $" `{cn_comments}` TEXT NOT NULL COMMENT 'Kommentare und ausführliche Tabellenbeschreibung'," +
                  $" `{cn_description_x}` VARCHAR(80) NOT NULL DEFAULT '' COMMENT 'kurze Beschreibung der Spaltenköpfe'," +
                  $" `{cn_dim_x}` VARCHAR(30) NOT NULL DEFAULT '' COMMENT 'Dimension der Spaltenköpfe (dimensionslos = 1)'," +
                  $" `{cn_description_y}` VARCHAR(80) NOT NULL DEFAULT '' COMMENT 'kurze Beschreibung der Zeilenköpfe'," +
                  $" `{cn_dim_y}` VARCHAR(30) NOT NULL DEFAULT '' COMMENT 'Dimension der Zeilenköpfe (dimensionslos = 1)'," +
                  $" `{cn_dim}` VARCHAR(30) NOT NULL DEFAULT '' COMMENT 'Dimension der Tabellenwerte (dimensionslos = 1)'," +
                  $" `{cn_table}` LONGTEXT NOT NULL COMMENT 'Als JSON verpackte Tabelle'," +
                  $" UNIQUE INDEX `id` (`id`)) COMMENT={ns_tools.ts_tools.quote_sql_string( res.dbt_comment )};";
    // Unlike the fields above, this is overwritten on every call. The comment and title entries
    // come from the class constant, and the sort key is the name column.
    res.l_dbt_prop = new System.Collections.Generic.Dictionary<string, object> {
                { "comment", dbt_comment }, { "sort", cn_name }, { "title", dbt_comment }
                };
    // Order of the ten data columns. id and revision are not in this list, but they still get
    // field properties below.
    res.a_field = new string [] { cn_name, cn_category, cn_description, cn_comments, cn_description_x, cn_dim_x, cn_description_y, cn_dim_y, cn_dim, cn_table, };

    // Dictionary.Add throws ArgumentException for a key already present, so a res whose
    // l_field_prop already holds any of these names cannot go through create_prop a second time.
    if ( res.l_field_prop == null )
      res.l_field_prop = new System.Collections.Generic.Dictionary<string, System.Collections.Generic.Dictionary<string, object>>();
    res.l_field_prop.Add( "id", new System.Collections.Generic.Dictionary<string, object> {
                  { "type_name", "int" }
                  } );
    res.l_field_prop.Add( "revision", new System.Collections.Generic.Dictionary<string, object> {
                  { "comment", "revision counter" },
                  { "type_name", "int" }
                  } );
    res.l_field_prop.Add( cn_name, new System.Collections.Generic.Dictionary<string, object> {
                  { "max_len", 30 }, { "comment", "Tabellenname (Schlüssel)" }, { "head", "Tabellenname" },
                  { "type_name", "string" }
                  } ); // string
    res.l_field_prop.Add( cn_category, new System.Collections.Generic.Dictionary<string, object> {
                  { "max_len", 30 }, { "comment", "Kategorie, Tabellengruppenname" }, { "head", "Kategorie" },
                  { "type_name", "string" }
                  } ); // string
    res.l_field_prop.Add( cn_description, new System.Collections.Generic.Dictionary<string, object> {
                  { "max_len", 80 }, { "comment", "kurze Tabellenbeschreibung" },
                  { "head", "Beschreibung" }, { "type_name", "string" }
                  } ); // string
    res.l_field_prop.Add( cn_comments, new System.Collections.Generic.Dictionary<string, object> {
                  { "comment", "Kommentare und ausführliche Tabellenbeschreibung" },
                  { "head", "Kommentare" }, { "style", "multiline" }, { "type_name", "string" }
                  } ); // string
    res.l_field_prop.Add( cn_description_x, new System.Collections.Generic.Dictionary<string, object> {
                  { "max_len", 80 }, { "comment", "kurze Beschreibung der Spaltenköpfe" },
                  { "head", "Spaltenköpfe (X)" }, { "type_name", "string" }
                  } ); // string
    res.l_field_prop.Add( cn_dim_x, new System.Collections.Generic.Dictionary<string, object> {
                  { "max_len", 30 }, { "comment", "Dimension der Spaltenköpfe (dimensionslos = 1)" },
                  { "head", "Dimension X" }, { "type_name", "string" }
                  } ); // string
    res.l_field_prop.Add( cn_description_y, new System.Collections.Generic.Dictionary<string, object> {
                  { "max_len", 80 }, { "comment", "kurze Beschreibung der Zeilenköpfe" },
                  { "head", "Zeilenköpfe (Y)" }, { "type_name", "string" }
                  } ); // string
    res.l_field_prop.Add( cn_dim_y, new System.Collections.Generic.Dictionary<string, object> {
                  { "max_len", 30 }, { "comment", "Dimension der Zeilenköpfe (dimensionslos = 1)" },
                  { "head", "Dimension Y" }, { "type_name", "string" }
                  } ); // string
    res.l_field_prop.Add( cn_dim, new System.Collections.Generic.Dictionary<string, object> {
                  { "max_len", 30 }, { "comment", "Dimension der Tabellenwerte (dimensionslos = 1)" },
                  { "head", "Dimension der Tabellenwerte" }, { "type_name", "string" }
                  } ); // string
    // The table column names other columns of the same row through its *_from keys: description_x
    // and description_y for namex and namey, dim_x and dim_y for dimx and dimy. dim_from holds the
    // literal "result" rather than a column name.
    res.l_field_prop.Add( cn_table, new System.Collections.Generic.Dictionary<string, object> {
                  { "comment", "Als JSON verpackte Tabelle" }, { "dim_from", "result" },
                  { "dimx_from", cn_dim_x }, { "dimy_from", cn_dim_y }, { "head", "2d-Tabelle" },
                  { "namex_from", cn_description_x }, { "namey_from", cn_description_y },
                  { "style", "table_2d" }, { "type_name", "string" }
                  } ); // string
    // Both sets start empty, so no column is listed as lazy or as a fragment.
    res.l_lazy = new System.Collections.Generic.HashSet<string>();
    res.l_fragment = new System.Collections.Generic.HashSet<string>();
    // The hook is do_modify_calc, which leaves the calc object unchanged.
    res.modify_calc = do_modify_calc;
    // Called last, after every field property and the other metadata have been set.
    res.finish_create_prop();
    return ( res );
    }

  /// <summary>
  /// Tabellenname (Schlüssel)
  /// </summary>
  [global::System.Data.Linq.Mapping.Column( Storage = "_name" , DbType = "VARCHAR(30) NOT NULL DEFAULT ''")]
  public string name {
    // The getter strips trailing whitespace, so padded values stored directly in the backing field
    // come back trimmed.
    get { return _name.TrimEnd(); }
    set {
      // Assigning null throws NullReferenceException at TrimEnd. The limit 30 matches the
      // VARCHAR(30) column, and every bounded property below follows the same pattern with its own
      // width.
      var str_value = ns_tools.ts_tools.cut_utf8_bytes(value.TrimEnd(), 30);
      // The comparison happens after trimming and cutting, so setting "abc  " when "abc" is stored
      // raises no change notification.
      if ( str_value != this._name) {
        this._name = str_value;
        this.OnPropertyChanged( cn_name ); }}}
  /// <summary>
  /// Starts empty, matching NOT NULL DEFAULT ''. odbc2obj, extract_dict and copy_from write this
  /// field directly, bypassing the trimming, the limit and OnPropertyChanged.
  /// </summary>
  protected string _name = "";
  /// <summary>
  /// Kategorie, Tabellengruppenname
  /// </summary>
  [global::System.Data.Linq.Mapping.Column( Storage = "_category" , DbType = "VARCHAR(30) NOT NULL DEFAULT ''")]
  public string category {
    get { return _category.TrimEnd(); }
    set {
      // The same trimming and limit as name, with width 30.
      var str_value = ns_tools.ts_tools.cut_utf8_bytes(value.TrimEnd(), 30);
      if ( str_value != this._category) {
        this._category = str_value;
        this.OnPropertyChanged( cn_category ); }}}
  protected string _category = "";
  /// <summary>
  /// kurze Tabellenbeschreibung
  /// </summary>
  [global::System.Data.Linq.Mapping.Column( Storage = "_description" , DbType = "VARCHAR(80) NOT NULL DEFAULT ''")]
  public string description {
    get { return _description.TrimEnd(); }
    set {
      // The limit here is 80, matching VARCHAR(80).
      var str_value = ns_tools.ts_tools.cut_utf8_bytes(value.TrimEnd(), 80);
      if ( str_value != this._description) {
        this._description = str_value;
        this.OnPropertyChanged( cn_description ); }}}
  protected string _description = "";
  /// <summary>
  /// Kommentare und ausführliche Tabellenbeschreibung
  /// </summary>
  [global::System.Data.Linq.Mapping.Column( Storage = "_comments" , DbType = "TEXT NOT NULL")]
  public string comments {
    // Unlike the bounded columns, comments is stored and returned exactly as given, without
    // trimming or a length limit, and a null value is stored without error.
    get { return _comments; }
    set {
      var str_value = value;
      if ( str_value != this._comments) {
        this._comments = str_value;
        this.OnPropertyChanged( cn_comments ); }}}
  protected string _comments = "";
  [global::System.Data.Linq.Mapping.Column( Storage = "_description_x" , DbType = "VARCHAR(80) NOT NULL DEFAULT ''")]
  public string description_x {
    get { return _description_x.TrimEnd(); }
    set {
      // The column-head description is limited to 80, like description.
      var str_value = ns_tools.ts_tools.cut_utf8_bytes(value.TrimEnd(), 80);
      if ( str_value != this._description_x) {
        this._description_x = str_value;
        this.OnPropertyChanged( cn_description_x ); }}}
  protected string _description_x = "";
  [global::System.Data.Linq.Mapping.Column( Storage = "_dim_x" , DbType = "VARCHAR(30) NOT NULL DEFAULT ''")]
  public string dim_x {
    get { return _dim_x.TrimEnd(); }
    set {
      // The column-head dimension is limited to 30.
      var str_value = ns_tools.ts_tools.cut_utf8_bytes(value.TrimEnd(), 30);
      if ( str_value != this._dim_x) {
        this._dim_x = str_value;
        this.OnPropertyChanged( cn_dim_x ); }}}
  protected string _dim_x = "";
  [global::System.Data.Linq.Mapping.Column( Storage = "_description_y" , DbType = "VARCHAR(80) NOT NULL DEFAULT ''")]
  public string description_y {
    get { return _description_y.TrimEnd(); }
    set {
      // The row-head description is limited to 80.
      var str_value = ns_tools.ts_tools.cut_utf8_bytes(value.TrimEnd(), 80);
      if ( str_value != this._description_y) {
        this._description_y = str_value;
        this.OnPropertyChanged( cn_description_y ); }}}
  protected string _description_y = "";
  [global::System.Data.Linq.Mapping.Column( Storage = "_dim_y" , DbType = "VARCHAR(30) NOT NULL DEFAULT ''")]
  public string dim_y {
    get { return _dim_y.TrimEnd(); }
    set {
      // The row-head dimension is limited to 30.
      var str_value = ns_tools.ts_tools.cut_utf8_bytes(value.TrimEnd(), 30);
      if ( str_value != this._dim_y) {
        this._dim_y = str_value;
        this.OnPropertyChanged( cn_dim_y ); }}}
  protected string _dim_y = "";
  [global::System.Data.Linq.Mapping.Column( Storage = "_dim" , DbType = "VARCHAR(30) NOT NULL DEFAULT ''")]
  public string dim {
    get { return _dim.TrimEnd(); }
    set {
      // The dimension of the table values is limited to 30.
      var str_value = ns_tools.ts_tools.cut_utf8_bytes(value.TrimEnd(), 30);
      if ( str_value != this._dim) {
        this._dim = str_value;
        this.OnPropertyChanged( cn_dim ); }}}
  protected string _dim = "";
  /// <summary>
  /// Als JSON verpackte Tabelle
  /// </summary>
  [global::System.Data.Linq.Mapping.Column( Storage = "_table" , DbType = "LONGTEXT NOT NULL")]
  public string table {
    // Like comments, the table text is neither trimmed nor cut, so the stored value comes back
    // unchanged.
    get { return _table; }
    set {
      var str_value = value;
      if ( str_value != this._table) {
        this._table = str_value;
        this.OnPropertyChanged( cn_table ); }}}
  protected string _table = "";
  /// <summary>
  /// Empty hook handed to create_prop as modify_calc; the calc object passes through unchanged.
  /// </summary>
  static void do_modify_calc ( ns_tools.to_calc calc ) {
    }
  /// <summary>
  /// Textdarstellung aus Basisdarstellung und Tabellenname
  /// </summary>
  /// <returns>the text representation of the name of this instance</returns>
  public override string ToString () {
    // res is empty at this point, so the branch always runs. The result is the base text, a space
    // and the trimmed name: base text "X" and name "t1" give "X t1".
    var res = "";
    if ( res == "" ) {
      res = base.ToString();
      res += " " + name;
      }
    return ( res );
    }
  /// <summary>
  /// Gibt die zugehörigen prop-Statics zurück
  /// </summary>
  /// <returns>das aktuelle Static</returns>
  public override ns_tools.to_db_prop prop () {
    // Objects built by a create_dbt_object lambda from a non-static prop carry that prop in
    // dynamic_prop; all others fall back to static_prop.
    return ( dynamic_prop ?? static_prop ); }
  /// <summary>
  /// Finalisierung Dieses Objektes
  /// soll explicit aufgerufen werden
  /// </summary>
  public override void finalize () {
    base.finalize();
    }
  /// <summary>
  /// Es sollen alle als Felder oder Properties
  /// öffentlichen Schreib/Lese-Instanzdaten
  /// von src im this überschrieben werden
  /// wird auch im to_db_version verwendet
  /// </summary>
  /// <param name="src0">ist ein object-Zeiger auf ein object dieses Typs</param>
  public override void copy_from ( object src0 )
    {
    // The cast throws InvalidCastException for an object of an unrelated type.
    to_dbt_tables_2d src = (to_dbt_tables_2d)src0;
    base.copy_from( src );
    // Backing fields are copied directly, so no trimming, no limit and no OnPropertyChanged apply.
    _name = src._name;
    _category = src._category;
    _description = src._description;
    _comments = src._comments;
    _description_x = src._description_x;
    _dim_x = src._dim_x;
    _description_y = src._description_y;
    _dim_y = src._dim_y;
    _dim = src._dim;
    _table = src._table;
    // Set last, so the dirty flag ends up equal to the source's whatever state base.copy_from left
    // it in.
    base.dirty = src.dirty;
    }
  /// <summary>
  /// dynamischer Feldzugriff über den Feldnamen
  /// </summary>
  /// <param name="field_name">ist der Name des Feldes oder der Property</param>
  /// <returns>der Wert des Feldes oder der Property</returns>
  public override object this[string field_name] { get {
    // field_name goes through lostr before it is matched against the cn_ constants. Any other name
    // is answered by the base indexer.
    switch ( ns_tools.ts_tools.lostr(field_name) ) {
      case cn_name: return ( name );
      case cn_category: return ( category );
      case cn_description: return ( description );
      case cn_comments: return ( comments );
      case cn_description_x: return ( description_x );
      case cn_dim_x: return ( dim_x );
      case cn_description_y: return ( description_y );
      case cn_dim_y: return ( dim_y );
      case cn_dim: return ( dim );
      case cn_table: return ( table );
      default: return ( base[field_name] );
      }}
    set {
    // Writes go through the properties, so trimming, the limits and change notification apply. A
    // non-string value throws InvalidCastException, and null throws at TrimEnd for every column
    // except comments and table.
    switch ( ns_tools.ts_tools.lostr(field_name) ) {
      case cn_name: name = (string)value; break;
      case cn_category: category = (string)value; break;
      case cn_description: description = (string)value; break;
      case cn_comments: comments = (string)value; break;
      case cn_description_x: description_x = (string)value; break;
      case cn_dim_x: dim_x = (string)value; break;
      case cn_description_y: description_y = (string)value; break;
      case cn_dim_y: dim_y = (string)value; break;
      case cn_dim: dim = (string)value; break;
      case cn_table: table = (string)value; break;
      default:
        base[field_name] = value;
        break;
      }}}
  /// <summary>
  /// sql-Repräsentation
  /// </summary>
  public override string as_sql_string( string field_name ) {
    // This quotes the raw backing fields rather than the getters, so trailing whitespace stored
    // through odbc2obj or extract_dict stays in the SQL text.
    switch ( ns_tools.ts_tools.lostr(field_name) ) {
      case cn_name: return ( ns_tools.ts_tools.quote_sql_string(_name) );
      case cn_category: return ( ns_tools.ts_tools.quote_sql_string(_category) );
      case cn_description: return ( ns_tools.ts_tools.quote_sql_string(_description) );
      case cn_comments: return ( ns_tools.ts_tools.quote_sql_string(_comments) );
      case cn_description_x: return ( ns_tools.ts_tools.quote_sql_string(_description_x) );
      case cn_dim_x: return ( ns_tools.ts_tools.quote_sql_string(_dim_x) );
      case cn_description_y: return ( ns_tools.ts_tools.quote_sql_string(_description_y) );
      case cn_dim_y: return ( ns_tools.ts_tools.quote_sql_string(_dim_y) );
      case cn_dim: return ( ns_tools.ts_tools.quote_sql_string(_dim) );
      case cn_table: return ( ns_tools.ts_tools.quote_sql_string(_table) );
      default: return ( base. as_sql_string( field_name ) );
      }}
  /// <summary>
  /// Es wird eine Eigenschaft über Feldname und odbc-Repräsentation gesetzt.
  /// Unbekannte Feldnamen werden an die Basisklassen weitergegeben
  /// </summary>
  /// <param name="field_name">Feldnamme in "_"-Notation</param>
  /// <param name="o">geholtes odbc::column-object</param>
  public override void odbc2obj ( string field_name, object o ) {
    // Each result of get_string goes straight into the backing field, skipping trimming, the
    // limits and OnPropertyChanged, so loading a row raises no change notifications.
    switch ( ns_tools.ts_tools.lostr(field_name) ) {
      case cn_name: _name = (string) ns_tools.to_db_.get_string(o); break;
      case cn_category: _category = (string) ns_tools.to_db_.get_string(o); break;
      case cn_description: _description = (string) ns_tools.to_db_.get_string(o); break;
      case cn_comments: _comments = (string) ns_tools.to_db_.get_string(o); break;
      case cn_description_x: _description_x = (string) ns_tools.to_db_.get_string(o); break;
      case cn_dim_x: _dim_x = (string) ns_tools.to_db_.get_string(o); break;
      case cn_description_y: _description_y = (string) ns_tools.to_db_.get_string(o); break;
      case cn_dim_y: _dim_y = (string) ns_tools.to_db_.get_string(o); break;
      case cn_dim: _dim = (string) ns_tools.to_db_.get_string(o); break;
      case cn_table: _table = (string) ns_tools.to_db_.get_string(o); break;
      default:
         base.odbc2obj ( field_name, o );
         break;
      }}
  /// <summary>
  /// Es wird aus dem Felldnamen eine odbc-Repräsentation gemacht
  /// Unbekannte Feldnamen werden an die Basisklassen weitergegeben
  /// </summary>
  /// <param name="field_name">Feldnamme in "_"-Notation</param>
  /// <returns>odbc-Wert</returns>
  public override object obj2odbc ( string field_name ) {
    // Returns the backing fields as stored; this is the counterpart of odbc2obj.
    switch ( ns_tools.ts_tools.lostr(field_name) ) {
      case cn_name: return ( _name );
      case cn_category: return ( _category );
      case cn_description: return ( _description );
      case cn_comments: return ( _comments );
      case cn_description_x: return ( _description_x );
      case cn_dim_x: return ( _dim_x );
      case cn_description_y: return ( _description_y );
      case cn_dim_y: return ( _dim_y );
      case cn_dim: return ( _dim );
      case cn_table: return ( _table );
      default: return ( base.obj2odbc( field_name ) );
      }}
  /// <summary>
  /// das Feld field_name ist geladen
  /// _id, _dirty, _revision sind immer geladen
  /// </summary>
  public override bool is_loaded ( string field_name ) {
    // The switch has only the default case, and l_lazy is empty in create_prop, so to_db_ decides
    // for every field name.
    switch ( ns_tools.ts_tools.lostr(field_name) ) {
      default: return ( base.is_loaded( field_name ) );
      }
    }
  /// <summary>
  /// Eine Aufzählung der definierten Instanzfelder.
  /// Wird für generische Client-Server-Funktionen benötigt.
  /// </summary>
  public override System.Collections.Generic.Dictionary<string, object> as_dict () {
    // The base entries come first. The ten columns are then set under their cn_ names from the
    // untrimmed backing fields.
    var res = base.as_dict();
    ns_tools.ts_tools.set_dict( res, cn_name, _name );
    ns_tools.ts_tools.set_dict( res, cn_category, _category );
    ns_tools.ts_tools.set_dict( res, cn_description, _description );
    ns_tools.ts_tools.set_dict( res, cn_comments, _comments );
    ns_tools.ts_tools.set_dict( res, cn_description_x, _description_x );
    ns_tools.ts_tools.set_dict( res, cn_dim_x, _dim_x );
    ns_tools.ts_tools.set_dict( res, cn_description_y, _description_y );
    ns_tools.ts_tools.set_dict( res, cn_dim_y, _dim_y );
    ns_tools.ts_tools.set_dict( res, cn_dim, _dim );
    ns_tools.ts_tools.set_dict( res, cn_table, _table );
    return ( res );
    }
  /// <summary>
  /// Rücksetzen Instanzdaten aus Dictionary.
  /// Wird für generische Client-Server-Funktionen benötigt
  /// </summary>
  public override void extract_dict ( System.Collections.Generic.Dictionary<string,object> d ) {
    // Counterpart of as_dict. The base fields are restored first, then each column is read by its
    // cn_ name into its backing field by ref, again without trimming or change notification.
    base.extract_dict( d );
    ns_tools.ts_tools.try_get_dict( d, cn_name, ref _name );
    ns_tools.ts_tools.try_get_dict( d, cn_category, ref _category );
    ns_tools.ts_tools.try_get_dict( d, cn_description, ref _description );
    ns_tools.ts_tools.try_get_dict( d, cn_comments, ref _comments );
    ns_tools.ts_tools.try_get_dict( d, cn_description_x, ref _description_x );
    ns_tools.ts_tools.try_get_dict( d, cn_dim_x, ref _dim_x );
    ns_tools.ts_tools.try_get_dict( d, cn_description_y, ref _description_y );
    ns_tools.ts_tools.try_get_dict( d, cn_dim_y, ref _dim_y );
    ns_tools.ts_tools.try_get_dict( d, cn_dim, ref _dim );
    ns_tools.ts_tools.try_get_dict( d, cn_table, ref _table );
    }
  /// <summary>
  /// statischer Anker zu Metadaten
  /// muss im abgeleiteten Konstruktor mit create_prop
  /// initialisiert werden
  /// </summary>
  public static readonly ns_tools.to_db_prop static_prop = create_prop( null );
  /// <summary>
  /// Defaultkonstruktor
  /// </summary>
  public to_dbt_tables_2d (){
    }
   /// <summary>
   /// Table name used in the Table attribute and as the default n_dbt in create_prop.
   /// </summary>
   public const string n_dbt = "q_tables_2d";
   /// <summary>
   /// Default for dbt_comment, and always used for the comment and title entries of l_dbt_prop.
   /// </summary>
   public const string dbt_comment = "Globale 2d-Tabellen";
   /// <summary>
   /// The column names are all lowercase. They serve as the SQL column names, as keys of
   /// l_field_prop and as_dict, and as the switch labels matched against lostr(field_name).
   /// </summary>
   public const string cn_name = "name";
   public const string cn_category = "category";
   public const string cn_description = "description";
   public const string cn_comments = "comments";
   public const string cn_description_x = "description_x";
   public const string cn_dim_x = "dim_x";
   public const string cn_description_y = "description_y";
   public const string cn_dim_y = "dim_y";
   public const string cn_dim = "dim";
   /// <summary>
   /// TABLE is a reserved word in MariaDB, and the CREATE statement backquotes this name as it does
   /// every other column name.
   /// </summary>
   public const string cn_table = "table";
   }
}
