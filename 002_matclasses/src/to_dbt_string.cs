using System;
using System.Data.Linq.Mapping;
using System.Collections.Generic;
using ns_tools;

namespace ns_mat_classes
{
    /// <summary>
    /// Tabelle Zeichenketten
    /// </summary>
    [Table(Name = "q_strings")]
    public class to_dbt_string : to_db_, ti_ini_dict
    {
    /// <summary>
    /// Each cn_ constant is both the SQL column name and the key used by the indexer,
    /// as_sql_string, odbc2obj, as_dict and l_field_prop. All are lower case to match lostr, and
    /// key is a reserved word in MySQL, so SQL naming that column needs backticks.
    /// </summary>
    public const string n_dbt = "q_strings";               // Tabellen Name
    public const string dbt_comment = "Zeichenketten"; // Tabellen Kommentar
    public const string cn_key = "key"; // col
    public const string cn_name = "name"; // col
    public const string cn_description = "description"; // col
    public const string cn_comments = "comments"; // col
    public const string cn_content = "content"; // col
        
        // table column data
        protected string _key = ""; // Schlüssel (wird intern benötigt)
        protected string _name = ""; // Klartextname
        protected string _description = ""; // kurze Beschreibung
        protected string _comments = ""; // Kommentare und ausführliche Beschreibung
        protected string _content = ""; // die gespeicherte Zeichenkette
        
        /// <summary>
        /// erzeuge ein to_db_prop Objekt, welches alle nötigen Objekt Informationen des to_dbt_string Objekts enthält.
        /// (diese wird auch benutzt, um das static_prop Objekt festzulegen)
        /// </summary>
        /// <param name="res">falls vorhanden, wird dieses Objekt verwendet</param>
        /// <returns>das neue to_db_prop Objekt</returns>
        public static to_db_prop create_prop( to_db_prop res = null )
        {
            // Only null or blank members of a passed-in prop are filled in. l_dbt_prop, a_field,
            // l_lazy, l_fragment and modify_calc are always overwritten.
            if ( res == null )
                res = new to_db_prop( );

            if ( res.dbt_type == null )
                res.dbt_type = typeof( to_dbt_string );

            if ( res.create_dbt_object == null )
            {
                // static_prop is still null while its own initializer runs this method. Objects
                // from the lambda carry res as dynamic_prop, which prop() prefers over
                // static_prop.
                if ( res == static_prop )
                    res.create_dbt_object = ts_tools.create_object<to_dbt_string>;
                else
                    res.create_dbt_object = ( ) =>
                                            {
                                                to_dbt_string s = ts_tools.create_object<to_dbt_string>( );
                                                s.dynamic_prop = res;
                                                return s;
                                            };
            }

            if ( string.IsNullOrWhiteSpace( res.n_dbt ) )
                res.n_dbt = n_dbt;

            if ( string.IsNullOrWhiteSpace( res.dbt_comment ) )
                res.dbt_comment = dbt_comment;
            
            // The backticks around key are required because key is reserved in MySQL. The TEXT and
            // MEDIUMTEXT columns get no DEFAULT, so an insert must supply description, comments
            // and content. A caller-supplied statement is kept unchanged.
            if ( string.IsNullOrWhiteSpace( res.n_dbt_create ) )
                res.n_dbt_create = "CREATE TABLE IF NOT EXISTS `" + res.n_dbt + "` (" +
                                   "`id` INT UNSIGNED NOT NULL AUTO_INCREMENT COMMENT 'Unique id', " +
                                   "`revision` INT UNSIGNED NOT NULL DEFAULT '0' COMMENT 'Revision counter', " +
                                   "`key` VARCHAR(30) NOT NULL DEFAULT '' COMMENT 'Schlüssel (wird intern benötigt)', " +
                                   "`name` VARCHAR(30) NOT NULL DEFAULT '' COMMENT 'Klartextname', " +
                                   "`description` TEXT NOT NULL COMMENT 'kurze Beschreibung', " +
                                   "`comments` TEXT NOT NULL COMMENT 'Kommentare und ausführliche Beschreibung', " +
                                   "`content` MEDIUMTEXT NOT NULL COMMENT 'die gespeicherte Zeichenkette', " +
                                   "UNIQUE INDEX `id` (`id`)) " +
                                   "COMMENT=" + res.dbt_comment.quote_sql_string() + ";";
                
            // Eigenschaften mit zugehörigen Inhalten fuer this.as_dict()
            res.l_dbt_prop = new Dictionary<string, object>
                             {
                                 { "comment", dbt_comment },
                                 { "sort", cn_name },
                                 { "title", dbt_comment },
                             };

            // die (in SQL und in dbt_save_load automatisch verwalteten) Felder (mindestens diejenigen die irgendwo anders benutzt werden)
            res.a_field = new [ ]
                          { // name                   
                                cn_key,              // Schlüssel (wird intern benötigt)
                                cn_name,             // Klartextname
                                cn_description,      // kurze Beschreibung
                                cn_comments,         // Kommentare und ausführliche Beschreibung
                                cn_content,          // die gespeicherte Zeichenkette
                          };
            
            // ueber Felder iterieren fuer die man Inhaltseigenschaften hinterlegen moechte
            if ( res.l_field_prop == null )
                res.l_field_prop = new Dictionary<string, Dictionary<string, object>>( );
            
            // Felder:
            res.l_field_prop.Add( "id", 
                new Dictionary<string, object>
                {
                    { "type_name", "int" },
                } );
            // These Add calls, including id above, throw ArgumentException on a duplicate key, so
            // a passed-in prop must not already describe these fields.
            res.l_field_prop.Add( "revision", 
                new Dictionary<string, object>
                {
                    { "comment", "revision counter" },
                    { "type_name", "int" },
                } );
            // max_len 30 mirrors VARCHAR(30) and the limit in the key and name setters.
            res.l_field_prop.Add( cn_key, 
                new Dictionary<string, object>
                {
                    { "max_len", 30 },
                    { "comment", "Schlüssel (wird intern benötigt)" },
                    { "head", "Schlüssel" },
                    { "type_name", "string" },
                } );
            res.l_field_prop.Add( cn_name, 
                new Dictionary<string, object>
                {
                    { "max_len", 30 },
                    { "comment", "Klartextname" },
                    { "head", "Klartextname" },
                    { "type_name", "string" },
                } );
            res.l_field_prop.Add( cn_description, 
                new Dictionary<string, object>
                {
                    { "comment", "kurze Beschreibung" },
                    { "head", "Beschreibung" },
                    { "type_name", "string" },
                } );
            res.l_field_prop.Add( cn_comments, 
                new Dictionary<string, object>
                {
                    { "comment", "Kommentare und ausführliche Beschreibung" },
                    { "head", "Kommentare" },
                    { "style", "multiline" },
                    { "type_name", "string" },
                } );
            res.l_field_prop.Add( cn_content, 
                new Dictionary<string, object>
                {
                    { "comment", "die gespeicherte Zeichenkette" },
                    { "head", "Zeichenkette" },
                    { "style", "multiline" },
                    { "type_name", "string" },
                } );

            // individuelle, tabellenspezifische Einstellungen, welche die Tabellen und Formeln    
            res.l_lazy = new HashSet<string>( );             // Vorgabe langsamer DB-Spalten (BLOB)
            // Together with l_lazy above, both sets are empty, so the MEDIUMTEXT content column is
            // not listed as lazy or fragmentable either.
            res.l_fragment = new HashSet<string>( );         // Vorgabe fragmentierbarer DB-Spalten (BLOB)
            res.modify_calc = do_modify_calc;                // Aenderung der sql_calc Fuktion

            // Runs last, after every member of res has been set.
            res.finish_create_prop( );

            return res;
        }
        
    /// <summary>Schlüssel (wird intern benötigt) </summary>
    [Column( Storage = "_key", DbType = "VARCHAR(30) NOT NULL DEFAULT ''" )]
    public string key
    {
        // The getters trim because odbc2obj, extract_dict and copy_from write the fields directly
        // and can keep trailing blanks that a setter would have removed.
        get { return _key.TrimEnd( ); }
        set
        {
            // Trimming before the cut keeps trailing blanks from using up the limit of 30. For
            // example, 28 letters plus 5 spaces keep all 28 letters. value.TrimEnd throws
            // NullReferenceException on null, as in every setter here.
            string n = value.TrimEnd( ).cut_utf8_bytes( 30 ); 
            // The comparison is against the raw field. A loaded value with trailing blanks
            // therefore differs from its trimmed form, and assigning that trimmed form stores it
            // and raises a change event.
            if ( n == _key ) return;
            _key = n;
            OnPropertyChanged( cn_key );
        }
    }
    /// <summary>Klartextname </summary>
    [Column( Storage = "_name", DbType = "VARCHAR(30) NOT NULL DEFAULT ''" )]
    public string name
    {
        get { return _name.TrimEnd( ); }
        set
        {
            string n = value.TrimEnd( ).cut_utf8_bytes( 30 ); 
            if ( n == _name ) return;
            _name = n;
            OnPropertyChanged( cn_name );
        }
    }
    /// <summary>kurze Beschreibung </summary>
    [Column( Storage = "_description", DbType = "TEXT NOT NULL" )]
    public string description
    {
        get { return _description.TrimEnd( ); }
        set
        {
            // There is no length cut. TEXT holds at most 65,535 bytes and MEDIUMTEXT, used by
            // content, 16,777,215.
            string n = value.TrimEnd( ); 
            if ( n == _description ) return;
            _description = n;
            OnPropertyChanged( cn_description );
        }
    }
    /// <summary>Kommentare und ausführliche Beschreibung </summary>
    [Column( Storage = "_comments", DbType = "TEXT NOT NULL" )]
    public string comments
    {
        get { return _comments.TrimEnd( ); }
        set
        {
            string n = value.TrimEnd( ); 
            if ( n == _comments ) return;
            _comments = n;
            OnPropertyChanged( cn_comments );
        }
    }
    /// <summary>die gespeicherte Zeichenkette </summary>
    [Column( Storage = "_content", DbType = "MEDIUMTEXT NOT NULL" )]
    public string content
    {
        get { return _content.TrimEnd( ); }
        set
        {
            string n = value.TrimEnd( ); 
            if ( n == _content ) return;
            _content = n;
            OnPropertyChanged( cn_content );
        }
    }

        /// <summary>
        /// Aenderung der sql_calc Fuktion, wird in <see cref="create_prop"/> an <see cref="to_db_prop.modify_calc"/> gehangen
        /// </summary>
        /// <param name="calc">von to_db_.sql_calc eingereichte to_calc Struktur</param>
        private static void do_modify_calc( to_calc calc )
        {

        }

        /// <summary>alles als Zeichenkette zusammenfassen</summary>
        /// <returns>dieses Objekt als Zeichenkette</returns>
        public override string ToString( )
        {
            string res = "";
            if ( res == "" )
            {
                res = base.ToString( );
                res += " " + name;
            }
            return res;
        }
        
        /// <summary>Grundeigenschaften holen</summary>
        /// <returns>Grundeigenschaften</returns>
        public override to_db_prop prop( )
        {
            return dynamic_prop ?? static_prop;
        }

        /// <summary>Aufraeumen (im Prinzip der Destruktor)</summary>
        public override void finalize( )
        {
            base.finalize( );
        }

        /// <summary>kopiere alle Werte von src (muss vom gleichen Typ sein)</summary>
        /// <param name="src0">Object;dieses muss vom gleichen Typ wie das this Object sein</param>
        public override void copy_from( object src0 )
        {
            // Throws InvalidCastException unless src0 is a to_dbt_string or derived from it. A
            // null passes the cast.
            to_dbt_string src = (to_dbt_string)src0;
            base.copy_from( src );
            // Direct copies bypass the setters: no trimming, no cut, no OnPropertyChanged.
            _key = src._key;
            _name = src._name;
            _description = src._description;
            _comments = src._comments;
            _content = src._content;
            // dirty is taken over from src last, after base.copy_from and all field copies.
            dirty = src.dirty;
        }

        /// <summary>Wertezugriff ueber Feldnamen</summary>
        /// <param name="field_name">Feldname</param>
        /// <returns>gewuenschter Wert</returns>
        public override object this[string field_name]
        {
            get
            {
                // Names not listed here go to base with their original spelling.
                switch ( field_name.lostr() )
                {
                    case cn_key: return key;
                    case cn_name: return name;
                    case cn_description: return description;
                    case cn_comments: return comments;
                    case cn_content: return content;
                    default: return base[field_name];
                }
            }
            set
            {
                switch ( field_name.lostr() )
                {
                    // (string)null is a valid cast, but the setter's TrimEnd then throws
                    // NullReferenceException.
                    case cn_key: key = (string)value; break;
                    case cn_name: name = (string)value; break;
                    case cn_description: description = (string)value; break;
                    case cn_comments: comments = (string)value; break;
                    case cn_content: content = (string)value; break;
                    default: base[field_name] = value; break;
                }
            }
        }
        
        /// <summary>Wert (z.B. zum SQL Kommando benutzt) zurueck geben (ggf. wird SQL Zitat-Syntax der benutzten Datenquelle verwendet)</summary>
        /// <param name="field_name">Name des Feldes</param>
        /// <returns>der Wert formatiert als string</returns>
        public override string as_sql_string( string field_name )
        {
            switch ( field_name.lostr( ) )
            {
                // Unlike the getters, the raw fields are quoted here without TrimEnd.
                case cn_key: return _key.quote_sql_string( );
                case cn_name: return _name.quote_sql_string( );
                case cn_description: return _description.quote_sql_string( );
                case cn_comments: return _comments.quote_sql_string( );
                case cn_content: return _content.quote_sql_string( );
                default: return base.as_sql_string( field_name );
            }
        }
        
        /// <summary>Wert via ODBC einlesen</summary>
        /// <param name="field_name">Name des Feldes</param>
        /// <param name="o">einzulesendes Wert Objekt</param>
        public override void odbc2obj( string field_name, object o )
        {
            switch ( field_name.lostr( ) )
            {
                // Loaded values go straight into the fields and skip trimming, the cut and change
                // events.
                case cn_key: _key = get_string( o ); break;
                case cn_name: _name = get_string( o ); break;
                case cn_description: _description = get_string( o ); break;
                case cn_comments: _comments = get_string( o ); break;
                case cn_content: _content = get_string( o ); break;
                default: base.odbc2obj( field_name, o ); break;
            }
        }
        
        /// <summary>Wert via ODBC formatiert abgebben</summary>
        /// <param name="field_name">Name des Feldes</param>
        /// <returns>der zu schreibende ODBC Wert</returns>
        public override object obj2odbc( string field_name )
        {
            switch ( field_name.lostr( ) )
            {
                // Raw fields are returned, untrimmed.
                case cn_key: return _key;
                case cn_name: return _name;
                case cn_description: return _description;
                case cn_comments: return _comments;
                case cn_content: return _content;
            }
            return base.obj2odbc( field_name );
        }
        
        /// <summary>ist das Feld schon aus der Datenbank geladen</summary>
        /// <param name="field_name">Feldname</param>
        /// <returns>true, wenn geladen</returns>
        public override bool is_loaded( string field_name )
        {
            return base.is_loaded( field_name );
        }

        /// <summary>dieses Objekt in eine <see cref="Dictionary{TKey,TValue}"/> packen</summary>
        /// <returns>ausgefuelltes (gewuenschte Felder verlinkt) Dictionary</returns>
        public override Dictionary<string, object> as_dict()
        {
            Dictionary<string, object> res = base.as_dict( );
            // The dictionary receives the raw fields. extract_dict reads the same keys back.
            res.set_dict( cn_key, _key );
            res.set_dict( cn_name, _name );
            res.set_dict( cn_description, _description );
            res.set_dict( cn_comments, _comments );
            res.set_dict( cn_content, _content );
            return res;
        }
        
        /// <summary>aus einem Dictionary die (in <see cref="as_dict"/> vorgegebenen) Werte in dieses Objekt einlesen</summary>
        public override void extract_dict( Dictionary<string, object> d )
        {
            base.extract_dict( d );
            // try_get_dict writes by ref straight into the fields, bypassing the setters and
            // change events.
            d.try_get_dict( cn_key, ref _key );
            d.try_get_dict( cn_name, ref _name );
            d.try_get_dict( cn_description, ref _description );
            d.try_get_dict( cn_comments, ref _comments );
            d.try_get_dict( cn_content, ref _content );
        }
        
        /// <summary>diese Klassen Eigenschaften als Vorgabe</summary>
        public static readonly to_db_prop static_prop = create_prop( );
    }
}
