/*
 * Maps one row of the q_raster table, a named fin type or raster with tube and fin-form keys, an
 * aligned flag and four millimetre sizes, onto an object derived from to_db_. create_prop fills a
 * to_db_prop with the table name, the CREATE TABLE statement, the field list and per-field display
 * metadata. static_prop holds the default prop, built once when the type is initialised, and
 * prop() prefers a per-object dynamic_prop when one was bound. Public properties truncate strings,
 * convert Dim to millimetre numbers and notify only on change, while the SQL, ODBC and dictionary
 * methods read and write the backing fields directly.
 */
using System;
using System.Data.Linq.Mapping;
using System.Collections.Generic;
using ns_tools;
using System.Globalization;

namespace ns_mat_classes
{
    /// <summary>
    /// Name und Form von einzelnen Stanzungen in der Lamelle
    /// </summary>
    [Table(Name = "q_raster")]
    public class to_dbt_raster : to_db_, ti_ini_dict
    {
    /// <summary>
    /// Default table name. create_prop copies it only when res.n_dbt is null or whitespace, so a
    /// name the caller supplies wins and is also the one used in the CREATE TABLE text.
    /// </summary>
    public const string n_dbt = "q_raster";               // Tabellen Name
    public const string dbt_comment = "Lamellentyp/Raster"; // Tabellen Kommentar
    /// <summary>
    /// The cn_ constants serve as SQL column names, as keys of l_field_prop and as_dict, and as
    /// switch labels matched against field_name.lostr() in every per-field method below.
    /// </summary>
    public const string cn_name = "name"; // col
    public const string cn_tube_key = "tube_key"; // col
    public const string cn_fin_form_key = "fin_form_key"; // col
    public const string cn_aligned = "aligned"; // col
    public const string cn_raster_h = "raster_h"; // col
    public const string cn_raster_d = "raster_d"; // col
    public const string cn_hole_h = "hole_h"; // col
    public const string cn_hole_d = "hole_d"; // col
        
    // table column data
    protected string _name = ""; // Name des Lamellentyps/Rasters
    protected string _tube_key = ""; // Schlüssel für Rohre
    protected string _fin_form_key = ""; // Schlüssel für Lamellenprägung
    /// <summary>
    /// Sent to SQL as 1 or 0, matching the BIT(1) column.
    /// </summary>
    protected bool _aligned = false; // fluchtend (Rechteck) oder versetzt (Dreieck/Raute)
    /// <summary>
    /// The four size fields hold bare numbers of millimetres. Only the Dim properties attach the
    /// unit, so SQL, ODBC and dictionary output carry the plain number.
    /// </summary>
    protected double _raster_h = 0; // [mm] Rastermaß (Höhe)
    protected double _raster_d = 0; // [mm] Rastermaß (Tiefe)
    protected double _hole_h = 0; // [mm] Gestanztes Loch (Höhe)
    protected double _hole_d = 0; // [mm] Gestanztes Loch (Tiefe)
    
        /// <summary>
        /// erzeuge ein to_db_prop Objekt, welches alle nötigen Objekt Informationen des to_dbt_raster Objekts enthält.
        /// (diese wird auch benutzt, um das static_prop Objekt festzulegen)
        /// </summary>
        /// <param name="res">falls vorhanden, wird dieses Objekt verwendet</param>
        /// <returns>das neue to_db_prop Objekt</returns>
        public static to_db_prop create_prop( to_db_prop res = null )
        {
            // A passed-in prop keeps whichever of the settings up to n_dbt_create it already has;
            // the later settings are overwritten.
            if ( res == null )
                res = new to_db_prop( );

            if ( res.dbt_type == null )
                res.dbt_type = typeof( to_dbt_raster );

            if ( res.create_dbt_object == null )
            {
                // A res that is the same object as static_prop gets the plain factory. Any other
                // prop gets a lambda that stores res in the new object's dynamic_prop, so that
                // object's prop() returns res and not static_prop.
                if ( res == static_prop )
                    res.create_dbt_object = ts_tools.create_object<to_dbt_raster>;
                else
                    res.create_dbt_object = ( ) =>
                                            {
                                                to_dbt_raster s = ts_tools.create_object<to_dbt_raster>( );
                                                s.dynamic_prop = res;
                                                return s;
                                            };
            }

            // n_dbt and dbt_comment must be filled before the CREATE TABLE text, which reads both
            // from res rather than from the constants.
            if ( string.IsNullOrWhiteSpace( res.n_dbt ) )
                res.n_dbt = n_dbt;

            if ( string.IsNullOrWhiteSpace( res.dbt_comment ) )
                res.dbt_comment = dbt_comment;
            
            // The widths 30, 15 and 10 match the max_len entries and the cut_utf8_bytes limits in
            // the setters, so they have to change together. The comment is passed through
            // quote_sql_string, while the table name goes between backticks as it stands.
            if ( string.IsNullOrWhiteSpace( res.n_dbt_create ) )
                res.n_dbt_create = "CREATE TABLE IF NOT EXISTS `" + res.n_dbt + "` (" +
                                   "`id` INT UNSIGNED NOT NULL AUTO_INCREMENT COMMENT 'Unique id', " +
                                   "`revision` INT UNSIGNED NOT NULL DEFAULT '0' COMMENT 'Revision counter', " +
                                   "`name` VARCHAR(30) NOT NULL DEFAULT '' COMMENT 'Name des Lamellentyps/Rasters', " +
                                   "`tube_key` VARCHAR(15) NOT NULL DEFAULT '' COMMENT 'Schlüssel für Rohre', " +
                                   "`fin_form_key` VARCHAR(10) NOT NULL DEFAULT '' COMMENT 'Schlüssel für Lamellenprägung', " +
                                   "`aligned` BIT(1) NOT NULL DEFAULT b'0' COMMENT 'fluchtend (Rechteck) oder versetzt (Dreieck/Raute)', " +
                                   "`raster_h` DOUBLE NOT NULL DEFAULT '0' COMMENT '[mm] Rastermaß (Höhe)', " +
                                   "`raster_d` DOUBLE NOT NULL DEFAULT '0' COMMENT '[mm] Rastermaß (Tiefe)', " +
                                   "`hole_h` DOUBLE NOT NULL DEFAULT '0' COMMENT '[mm] Gestanztes Loch (Höhe)', " +
                                   "`hole_d` DOUBLE NOT NULL DEFAULT '0' COMMENT '[mm] Gestanztes Loch (Tiefe)', " +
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
                                cn_name,              // Name des Lamellentyps/Rasters
                                cn_tube_key,          // Schlüssel für Rohre
                                cn_fin_form_key,      // Schlüssel für Lamellenprägung
                                cn_aligned,           // fluchtend (Rechteck) oder versetzt (Dreieck/Raute)
                                cn_raster_h,          // [mm] Rastermaß (Höhe)
                                cn_raster_d,          // [mm] Rastermaß (Tiefe)
                                cn_hole_h,            // [mm] Gestanztes Loch (Höhe)
                                cn_hole_d,            // [mm] Gestanztes Loch (Tiefe)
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
            // Dictionary.Add throws ArgumentException on a key already present. l_field_prop is
            // reused rather than replaced, so a res whose l_field_prop already holds id, revision
            // or any column key makes this method throw.
            res.l_field_prop.Add( "revision", 
                new Dictionary<string, object>
                {
                    { "comment", "revision counter" },
                    { "type_name", "int" },
                } );
            res.l_field_prop.Add( cn_name, 
                new Dictionary<string, object>
                {
                    { "max_len", 30 },
                    { "comment", "Name des Lamellentyps/Rasters" },
                    { "head", "Name des Lamellentyps/Rasters" },
                    { "type_name", "string" },
                } );
            res.l_field_prop.Add( cn_tube_key, 
                new Dictionary<string, object>
                {
                    { "max_len", 15 },
                    { "comment", "Schlüssel für Rohre" },
                    { "head", "Schlüssel für Rohre" },
                    { "type_name", "string" },
                } );
            res.l_field_prop.Add( cn_fin_form_key, 
                new Dictionary<string, object>
                {
                    { "max_len", 10 },
                    { "comment", "Schlüssel für Lamellenprägung" },
                    { "head", "Schlüssel für Lamellenprägung" },
                    { "type_name", "string" },
                } );
            res.l_field_prop.Add( cn_aligned, 
                new Dictionary<string, object>
                {
                    { "comment", "fluchtend (Rechteck) oder versetzt (Dreieck/Raute)" },
                    { "head", "Fluchtend?" },
                    { "type_name", "bool" },
                } );
            // The size fields declare type_name Dim with dim mm, the unit their backing fields are
            // stored in.
            res.l_field_prop.Add( cn_raster_h, 
                new Dictionary<string, object>
                {
                    { "comment", "Rastermaß (Höhe)" },
                    { "dim", "mm" },
                    { "head", "Rastermaß (Höhe)" },
                    { "type_name", "Dim" },
                } );
            res.l_field_prop.Add( cn_raster_d, 
                new Dictionary<string, object>
                {
                    { "comment", "Rastermaß (Tiefe)" },
                    { "dim", "mm" },
                    { "head", "Rastermaß (Tiefe)" },
                    { "type_name", "Dim" },
                } );
            res.l_field_prop.Add( cn_hole_h, 
                new Dictionary<string, object>
                {
                    { "comment", "Gestanztes Loch (Höhe)" },
                    { "dim", "mm" },
                    { "head", "Gestanztes Loch (Höhe)" },
                    { "type_name", "Dim" },
                } );
            res.l_field_prop.Add( cn_hole_d, 
                new Dictionary<string, object>
                {
                    { "comment", "Gestanztes Loch (Tiefe)" },
                    { "dim", "mm" },
                    { "head", "Gestanztes Loch (Tiefe)" },
                    { "type_name", "Dim" },
                } );

            // individuelle, tabellenspezifische Einstellungen, welche die Tabellen und Formeln    
            res.l_lazy = new HashSet<string>( );             // Vorgabe langsamer DB-Spalten (BLOB)
            // l_lazy and l_fragment are replaced with new empty sets, discarding any that res
            // held, so no column of this table is listed in either.
            res.l_fragment = new HashSet<string>( );         // Vorgabe fragmentierbarer DB-Spalten (BLOB)
            // Always set to this class's hook, even if res already carried one.
            res.modify_calc = do_modify_calc;                // Aenderung der sql_calc Fuktion

            // Runs last, after every setting above is in place.
            res.finish_create_prop( );

            return res;
        }
        
    /// <summary>Name des Lamellentyps/Rasters </summary>
    [Column( Storage = "_name", DbType = "VARCHAR(30) NOT NULL DEFAULT ''" )]
    public string name
    {
        get { return _name; }
        set
        {
            // Truncation happens before the comparison. A longer string that cuts down to the
            // current value therefore raises no change event.
            string n = value.cut_utf8_bytes( 30 ); 
            // The early return keeps OnPropertyChanged from firing for assignments that change
            // nothing.
            if ( n == _name ) return;
            _name = n;
            OnPropertyChanged( cn_name );
        }
    }
    /// <summary>Schlüssel für Rohre </summary>
    [Column( Storage = "_tube_key", DbType = "VARCHAR(15) NOT NULL DEFAULT ''" )]
    public string tube_key
    {
        get { return _tube_key; }
        set
        {
            // Same pattern with limit 15, the width of the tube_key column.
            string n = value.cut_utf8_bytes( 15 ); 
            if ( n == _tube_key ) return;
            _tube_key = n;
            OnPropertyChanged( cn_tube_key );
        }
    }
    /// <summary>Schlüssel für Lamellenprägung </summary>
    [Column( Storage = "_fin_form_key", DbType = "VARCHAR(10) NOT NULL DEFAULT ''" )]
    public string fin_form_key
    {
        get { return _fin_form_key; }
        set
        {
            // Same pattern with limit 10, the width of the fin_form_key column.
            string n = value.cut_utf8_bytes( 10 ); 
            if ( n == _fin_form_key ) return;
            _fin_form_key = n;
            OnPropertyChanged( cn_fin_form_key );
        }
    }
    /// <summary>fluchtend (Rechteck) oder versetzt (Dreieck/Raute) </summary>
    [Column( Storage = "_aligned", DbType = "BIT(1) NOT NULL DEFAULT b'0'" )]
    public bool aligned
    {
        get { return _aligned; }
        set
        {
            bool n = value; 
            // Only the equality guard applies here; a bool needs no conversion.
            if ( n == _aligned ) return;
            _aligned = n;
            OnPropertyChanged( cn_aligned );
        }
    }
    /// <summary>Rastermaß (Höhe) [mm]</summary>
    [Column( Storage = "_raster_h", DbType = "DOUBLE NOT NULL DEFAULT '0'" )]
    public Dim raster_h
    {
        // The bare millimetre number is multiplied by Dim.mm, so a stored 25 is returned as 25 *
        // Dim.mm.
        get { return _raster_h * Dim.mm; }
        set
        {
            // Dividing by Dim.mm yields the millimetre count, so 25 * Dim.mm becomes 25. dim2r is
            // applied before the comparison, so the guard compares the value as it will be stored.
            double n = ( value / Dim.mm ).dim2r( ); 
            if ( n == _raster_h ) return;
            _raster_h = n;
            OnPropertyChanged( cn_raster_h );
        }
    }
    /// <summary>Rastermaß (Tiefe) [mm]</summary>
    [Column( Storage = "_raster_d", DbType = "DOUBLE NOT NULL DEFAULT '0'" )]
    public Dim raster_d
    {
        get { return _raster_d * Dim.mm; }
        set
        {
            // Same millimetre conversion as raster_h.
            double n = ( value / Dim.mm ).dim2r( ); 
            if ( n == _raster_d ) return;
            _raster_d = n;
            OnPropertyChanged( cn_raster_d );
        }
    }
    /// <summary>Gestanztes Loch (Höhe) [mm]</summary>
    [Column( Storage = "_hole_h", DbType = "DOUBLE NOT NULL DEFAULT '0'" )]
    public Dim hole_h
    {
        get { return _hole_h * Dim.mm; }
        set
        {
            // Same millimetre conversion as raster_h.
            double n = ( value / Dim.mm ).dim2r( ); 
            if ( n == _hole_h ) return;
            _hole_h = n;
            OnPropertyChanged( cn_hole_h );
        }
    }
    /// <summary>Gestanztes Loch (Tiefe) [mm]</summary>
    [Column( Storage = "_hole_d", DbType = "DOUBLE NOT NULL DEFAULT '0'" )]
    public Dim hole_d
    {
        get { return _hole_d * Dim.mm; }
        set
        {
            // Same millimetre conversion as raster_h.
            double n = ( value / Dim.mm ).dim2r( ); 
            if ( n == _hole_d ) return;
            _hole_d = n;
            OnPropertyChanged( cn_hole_d );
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
            // res starts empty, so the block always runs. The result is base.ToString() followed
            // by a space and the name property.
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
            // dynamic_prop is set by the factory lambda from create_prop; when it is null, the
            // class default applies.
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
            // The cast throws InvalidCastException when src0 is not a to_dbt_raster.
            to_dbt_raster src = (to_dbt_raster)src0;
            base.copy_from( src );
            // Backing fields are copied directly, so neither the setters' truncation and dim2r nor
            // OnPropertyChanged take part.
            _name = src._name;
            _tube_key = src._tube_key;
            _fin_form_key = src._fin_form_key;
            _aligned = src._aligned;
            _raster_h = src._raster_h;
            _raster_d = src._raster_d;
            _hole_h = src._hole_h;
            _hole_d = src._hole_d;
            // dirty is taken from src last, so the copy reports the same unsaved state as its
            // source.
            dirty = src.dirty;
        }

        /// <summary>Wertezugriff ueber Feldnamen</summary>
        /// <param name="field_name">Feldname</param>
        /// <returns>gewuenschter Wert</returns>
        public override object this[string field_name]
        {
            get
            {
                // Reads go through the public properties, so sizes come back as Dim values rather
                // than stored millimetre numbers. Unknown names go to the base indexer.
                switch ( field_name.lostr() )
                {
                    case cn_name: return name;
                    case cn_tube_key: return tube_key;
                    case cn_fin_form_key: return fin_form_key;
                    case cn_aligned: return aligned;
                    case cn_raster_h: return raster_h;
                    case cn_raster_d: return raster_d;
                    case cn_hole_h: return hole_h;
                    case cn_hole_d: return hole_d;
                    default: return base[field_name];
                }
            }
            set
            {
                switch ( field_name.lostr() )
                {
                    // Writes go through the setters, so truncation, millimetre conversion and
                    // change notification all apply. Each cast requires value to already have the
                    // property's type.
                    case cn_name: name = (string)value; break;
                    case cn_tube_key: tube_key = (string)value; break;
                    case cn_fin_form_key: fin_form_key = (string)value; break;
                    case cn_aligned: aligned = (bool)value; break;
                    case cn_raster_h: raster_h = (Dim)value; break;
                    case cn_raster_d: raster_d = (Dim)value; break;
                    case cn_hole_h: hole_h = (Dim)value; break;
                    case cn_hole_d: hole_d = (Dim)value; break;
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
                // Strings go through quote_sql_string. The numbers below come from the backing
                // fields, so sizes are written in millimetres.
                case cn_name: return _name.quote_sql_string( );
                case cn_tube_key: return _tube_key.quote_sql_string( );
                case cn_fin_form_key: return _fin_form_key.quote_sql_string( );
                case cn_aligned: return _aligned ? "1" : "0";
                // G17 keeps every significant digit of the double. The invariant culture forces a
                // dot as the decimal separator, so 12.5 is written as 12.5 even where the current
                // culture would print 12,5.
                case cn_raster_h: return _raster_h.ToString( "G17", CultureInfo.InvariantCulture );
                case cn_raster_d: return _raster_d.ToString( "G17", CultureInfo.InvariantCulture );
                case cn_hole_h: return _hole_h.ToString( "G17", CultureInfo.InvariantCulture );
                case cn_hole_d: return _hole_d.ToString( "G17", CultureInfo.InvariantCulture );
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
                // Database values land in the backing fields directly, skipping truncation, dim2r
                // and change events. Sizes are taken as millimetres.
                case cn_name: _name = get_string( o ); break;
                case cn_tube_key: _tube_key = get_string( o ); break;
                case cn_fin_form_key: _fin_form_key = get_string( o ); break;
                // Convert.ToBoolean also accepts numeric values and treats any non-zero one as
                // true.
                case cn_aligned: _aligned = Convert.ToBoolean( o ); break;
                case cn_raster_h: _raster_h = Convert.ToDouble( o ); break;
                case cn_raster_d: _raster_d = Convert.ToDouble( o ); break;
                case cn_hole_h: _hole_h = Convert.ToDouble( o ); break;
                case cn_hole_d: _hole_d = Convert.ToDouble( o ); break;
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
                // Raw backing values are returned, with sizes as millimetre doubles. Names that
                // match no case leave the switch and are handled by base.obj2odbc.
                case cn_name: return _name;
                case cn_tube_key: return _tube_key;
                case cn_fin_form_key: return _fin_form_key;
                case cn_aligned: return _aligned;
                case cn_raster_h: return _raster_h;
                case cn_raster_d: return _raster_d;
                case cn_hole_h: return _hole_h;
                case cn_hole_d: return _hole_d;
            }
            return base.obj2odbc( field_name );
        }
        
        /// <summary>ist das Feld schon aus der Datenbank geladen</summary>
        /// <param name="field_name">Feldname</param>
        /// <returns>true, wenn geladen</returns>
        public override bool is_loaded( string field_name )
        {
            // Every field name is passed to base unchanged; l_lazy is empty for this table.
            return base.is_loaded( field_name );
        }

        /// <summary>dieses Objekt in eine <see cref="Dictionary{TKey,TValue}"/> packen</summary>
        /// <returns>ausgefuelltes (gewuenschte Felder verlinkt) Dictionary</returns>
        public override Dictionary<string, object> as_dict()
        {
            // The base entries come first. The column values are then added under their cn_ keys,
            // with sizes as millimetre doubles rather than Dim.
            Dictionary<string, object> res = base.as_dict( );
            res.set_dict( cn_name, _name );
            res.set_dict( cn_tube_key, _tube_key );
            res.set_dict( cn_fin_form_key, _fin_form_key );
            res.set_dict( cn_aligned, _aligned );
            res.set_dict( cn_raster_h, _raster_h );
            res.set_dict( cn_raster_d, _raster_d );
            res.set_dict( cn_hole_h, _hole_h );
            res.set_dict( cn_hole_d, _hole_d );
            return res;
        }
        
        /// <summary>aus einem Dictionary die (in <see cref="as_dict"/> vorgegebenen) Werte in dieses Objekt einlesen</summary>
        public override void extract_dict( Dictionary<string, object> d )
        {
            base.extract_dict( d );
            // Values are written by ref straight into the backing fields, so no truncation,
            // conversion or OnPropertyChanged takes place. Sizes in d are read as millimetre
            // numbers, the form as_dict produces.
            d.try_get_dict( cn_name, ref _name );
            d.try_get_dict( cn_tube_key, ref _tube_key );
            d.try_get_dict( cn_fin_form_key, ref _fin_form_key );
            d.try_get_dict( cn_aligned, ref _aligned );
            d.try_get_dict( cn_raster_h, ref _raster_h );
            d.try_get_dict( cn_raster_d, ref _raster_d );
            d.try_get_dict( cn_hole_h, ref _hole_h );
            d.try_get_dict( cn_hole_d, ref _hole_d );
        }
        
        /// <summary>diese Klassen Eigenschaften als Vorgabe</summary>
        public static readonly to_db_prop static_prop = create_prop( );
    }
}
