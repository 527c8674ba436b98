/*
 * Describes one row of the q_fin_form table in the same to_db_ scheme. create_prop assembles the
 * table name, CREATE TABLE text, field order and per-field settings into a to_db_prop, and
 * static_prop holds the copy built at type initialization. Four text columns are cut to their
 * VARCHAR widths in their setters, and two flags map to BIT(1) columns. The indexer, SQL literal,
 * ODBC and dictionary members each switch on the cn_ constants. A new column has to be added to
 * each of them as well as to the CREATE TABLE text and a_field.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;

using System.Data.Linq.Mapping;

using ns_tools;

namespace ns_mat_classes
{
    /// <summary>
    /// The attribute fixes the mapped name to q_fin_form. At run time prop().n_dbt is used, which a
    /// caller may preset.
    /// </summary>
    [Table( Name = "q_fin_form" )]
    public class to_dbt_fin_form : to_db_, ti_ini_dict
    {
        //-------------------------------------------------------------------
        #region define top

        public const string
            n_dbt = "q_fin_form",
            dbt_comment = "Lamellenprägung";

        // general part
        // standard fields
        public const string
            cn_key = "key";

        // own fields 

        public const string
            cn_name = "name",
            cn_name_short = "name_short",
            cn_comment = "comment",
            cn_standard = "standard",
            cn_active = "active";

        #endregion
        //-------------------------------------------------------------------
        #region creation

        public static to_db_prop create_prop( to_db_prop res = null )
        {
            // A null argument gets a fresh prop. A passed prop keeps any non-empty type, factory,
            // name, comment and create statement it already has.
            if ( res == null )
            {
                res = new ns_tools.to_db_prop();
            }

            if ( res.dbt_type == null )   res.dbt_type = typeof( to_dbt_fin_form );
            if ( res.create_dbt_object == null )
            {
                // static_prop is still null while its own initializer runs, so at that point the
                // lambda is chosen. The lambda ties each new object to res through dynamic_prop.
                if ( res == static_prop )   res.create_dbt_object = ts_tools.create_object<to_dbt_fin_form>;
                else res.create_dbt_object = () =>
                {
                    to_dbt_fin_form res_ = ts_tools.create_object<to_dbt_fin_form>();
                    res_.dynamic_prop = res;
                    return res_;
                };
            }

            // Blank or whitespace values are replaced by the q_fin_form defaults.
            if ( string.IsNullOrWhiteSpace( res.n_dbt ) ) res.n_dbt = n_dbt;
            if ( string.IsNullOrWhiteSpace( res.dbt_comment ) ) res.dbt_comment = dbt_comment;

            // The widths 10, 30, 15 and 80 must stay in step with the max_len entries and the
            // setters' cut limits. The flags default to b'0', matching the false initializers of
            // _standard and _active.
            if ( string.IsNullOrWhiteSpace( res.n_dbt_create ) )
                res.n_dbt_create = "CREATE TABLE IF NOT EXISTS `" + res.n_dbt + "` ("
                    + "`id` INT UNSIGNED NOT NULL AUTO_INCREMENT COMMENT 'Unique id', "
                    + "`revision` INT UNSIGNED NOT NULL DEFAULT '0' COMMENT 'Revision counter', "

                    + "`key` VARCHAR(10) NOT NULL DEFAULT '' COMMENT 'Schlüssel', "
                    + "`name` VARCHAR(30) NOT NULL DEFAULT '' COMMENT 'Name', "
                    + "`name_short` VARCHAR(15) NOT NULL DEFAULT '' COMMENT 'Kurzbezeichnung für Typschlüssel', "
                    + "`comment` VARCHAR(80) NOT NULL DEFAULT '' COMMENT 'Kommentare', "
                    + "`standard` BIT(1) NOT NULL DEFAULT b'0' COMMENT 'Vorgabewert?', "
                    + "`active` BIT(1) NOT NULL DEFAULT b'0' COMMENT 'benutzbar?', "

                    + "UNIQUE INDEX `id` (`id`))"
                    + " COMMENT=" + ts_tools.quote_sql_string( res.dbt_comment ) + ";";

            // add more settings if needed
            res.l_dbt_prop = new Dictionary<string, object>{ 
                { "comment", dbt_comment }
                , { "sort", cn_name }
                , { "title", dbt_comment }
            };


            // Only this table's own columns, in display order. id and revision get field settings
            // below without being listed here.
            res.a_field = new[] { 
                cn_key, cn_name
                , cn_name_short, cn_comment, cn_standard, cn_active 
            };

            // Add throws on an existing key, so this prop must not already contain these field
            // names.
            if ( res.l_field_prop == null ) res.l_field_prop = new Dictionary<string, Dictionary<string, object>>();
            res.l_field_prop.Add( "id", new Dictionary<string, object> {
                { "type_name", "int" }
            } );
            res.l_field_prop.Add( "revision", new Dictionary<string, object> {
                { "comment", "revision counter" }
                , { "type_name", "int" }
            } );

            res.l_field_prop.Add( cn_key, new Dictionary<string, object> {
                { "max_len", 10 }
                , { "comment", "Schlüssel" }
                , { "head", "Schlüssel" }
                , { "type_name", "string" }
            } );
            res.l_field_prop.Add( cn_name, new Dictionary<string, object> {
                { "max_len", 30 }
                , { "comment", "Name" }
                , { "head", "Name" }
                , { "type_name", "string" }
            } );
            res.l_field_prop.Add( cn_name_short, new Dictionary<string, object> {
                { "max_len", 15 }
                , { "comment", "Kurzbezeichnung für Typschlüssel" }
                , { "head", "Kurzbezeichnung für Typschlüssel" }
                , { "type_name", "string" }
            } );
            res.l_field_prop.Add( cn_comment, new Dictionary<string, object> {
                { "max_len", 80 }
                , { "comment", "Kommentare" }
                , { "head", "Kommentare" }
                , { "type_name", "string" }
            } );

            // Bool columns carry no max_len because their setters do no cutting.
            res.l_field_prop.Add( cn_standard, new Dictionary<string, object> {
                { "comment", "Vorgabewert?" }
                , { "head", "Vorgabewert?" }
                , { "type_name", "bool" }
            } );
            res.l_field_prop.Add( cn_active, new Dictionary<string, object>{
                { "comment", "benutzbar?" }
                , { "head", "benutzbar?" }
                , { "type_name", "bool" }
            } );

            // l_lazy and l_fragment are replaced with empty sets even if the caller supplied some.
            res.l_lazy = new HashSet<string>();
            res.l_fragment = new HashSet<string>();
            // Routes to the empty do_modify_calc, so calcs are left as given.
            res.modify_calc = ( calc ) => 
            {
                do_modify_calc( calc );
            };
            // Runs after every field has been set up, so it sees the full configuration.
            res.finish_create_prop();

            return res;
        }


        /// <summary>
        /// Built once when the type initializes. Instances without a dynamic_prop share it.
        /// </summary>
        public static readonly to_db_prop static_prop = create_prop();

        public override to_db_prop prop() { return dynamic_prop ?? static_prop; }

        #endregion
        //-------------------------------------------------------------------
        #region db-fields

        //--------------
        #region general part

        protected string _key = "";
        [Column( Storage = "_key", DbType = "VARCHAR(10) NOT NULL DEFAULT ''" )]
        public string key
        {
            get { return _key; }
            set
            {
                // Cut to 10 UTF-8 bytes before comparing, so only a real change of the stored text
                // calls OnPropertyChanged.
                string value_ = ts_tools.cut_utf8_bytes( value, 10 );
                if ( value_ == _key ) return;
                _key = value_;
                OnPropertyChanged( cn_key );
            }
        }

        #endregion
        //--------------

        protected string _name = "";
        [Column( Storage = "_name", DbType = "VARCHAR(30) NOT NULL DEFAULT ''" )]
        public string name
        {
            get { return _name; }
            set
            {
                // Limit 30, the VARCHAR(30) width.
                string value_ = ts_tools.cut_utf8_bytes( value, 30 );
                if ( value_ == _name ) return;
                _name = value_;
                OnPropertyChanged( cn_name );
            }
        }

        protected string _name_short = "";
        [Column( Storage = "_name_short", DbType = "VARCHAR(15) NOT NULL DEFAULT ''" )]
        public string name_short
        {
            get { return _name_short; }
            set
            {
                // Limit 15, the VARCHAR(15) width.
                string value_ = ts_tools.cut_utf8_bytes( value, 15 );
                if ( value_ == _name_short ) return;
                _name_short = value_;
                OnPropertyChanged( cn_name_short );
            }
        }

        protected string _comment = "";
        [Column( Storage = "_comment", DbType = "VARCHAR(80) NOT NULL DEFAULT ''" )]
        public string comment
        {
            get { return _comment; }
            set
            {
                // Limit 80, the VARCHAR(80) width.
                string value_ = ts_tools.cut_utf8_bytes( value, 80 );
                if ( value_ == _comment ) return;
                _comment = value_;
                OnPropertyChanged( cn_comment );
            }
        }

        protected bool _standard = false;
        [Column( Storage = "_standard", DbType = "BIT(1) NOT NULL DEFAULT b'0'" )]
        public bool standard
        {
            get { return _standard; }
            set
            {
                // No conversion is needed for flags. Assigning the current value returns early
                // without notification.
                bool value_ = value;
                if ( value_ == _standard ) return;
                _standard = value_;
                OnPropertyChanged( cn_standard );
            }
        }

        protected bool _active = false;
        [Column( Storage = "_active", DbType = "BIT(1) NOT NULL DEFAULT b'0'" )]
        public bool active
        {
            get { return _active; }
            set
            {
                bool value_ = value;
                if ( value_ == _active ) return;
                _active = value_;
                OnPropertyChanged( cn_active );
            }
        }

        #endregion
        //-------------------------------------------------------------------
        #region operations


        static void do_modify_calc( to_calc calc ) 
        {
        }

        public override string ToString()
        {
            string res = "";

            if ( res == "" )
            {
                res = base.ToString();
                res += " " + name;
            }

            return res;
        }

        public override void finalize() 
        { 
            base.finalize();
        }

        public override void copy_from( object src0 )
        {
            // Throws InvalidCastException when src0 is another type.
            to_dbt_fin_form src = (to_dbt_fin_form)src0;

            base.copy_from( src );

            // Backing fields are copied directly, skipping the setters, so no property-changed
            // events are raised.
            _key = src._key;

            _name = src._name;
            _name_short = src._name_short;
            _comment = src._comment;
            _standard = src._standard;
            _active = src._active;

            // Taken from the source last, so the copy's dirty state matches the source.
            dirty = src.dirty;
        }

        #endregion
        //-------------------------------------------------------------------
        #region access

        // access over fields
        public override object this[ string field_name ]
        {
            get
            {
                // The lostr result is matched against the cn_ constants; anything else is answered
                // by the base indexer.
                switch ( ts_tools.lostr( field_name ) )
                {
                    case
                        cn_key: return key;

                    case
                        cn_name: return name;
                    case
                        cn_name_short: return name_short;
                    case
                        cn_comment: return comment;
                    case
                        cn_standard: return standard;
                    case
                        cn_active: return active;
                }

                return base[field_name];
            }
            set
            {
                switch ( ts_tools.lostr( field_name ) )
                {
                    // Setting goes through the properties for cutting and notification. A value of
                    // the wrong type, such as an int for standard, throws InvalidCastException on
                    // unboxing.
                    case
                        cn_key: key = (string)value; break;

                    case
                        cn_name: name = (string)value; break;
                    case
                        cn_name_short: name_short = (string)value; break;
                    case
                        cn_comment: comment = (string)value; break;
                    case
                        cn_standard: standard = (bool)value; break;
                    case
                        cn_active: active = (bool)value; break;
                    default:
                        base[field_name] = value;
                        break;
                }
            }
        }

        // as literal for SQL
        public override string as_sql_string( string field_name )
        {
            switch ( ts_tools.lostr( field_name ) )
            {
                case
                    cn_key: return ts_tools.quote_sql_string( _key );

                case
                    cn_name: return ts_tools.quote_sql_string( _name );
                case
                    cn_name_short: return ts_tools.quote_sql_string( _name_short );
                case
                    cn_comment: return ts_tools.quote_sql_string( _comment );
                // Flags are written as the bare literals 1 and 0, which suits the BIT(1) columns.
                case
                    cn_standard: return _standard ? "1" : "0";
                case
                    cn_active: return _active ? "1" : "0";
            }

            return base.as_sql_string( field_name );
        }


        public override void odbc2obj( string field_name, object o )
        {
            // Assigns backing fields directly, so database loads do not trigger change
            // notifications or cutting.
            switch ( ts_tools.lostr( field_name ) )
            {
                case
                    cn_key:
                    _key = to_db_.get_string( o );
                    break;

                case
                    cn_name:
                    _name = to_db_.get_string( o );
                    break;
                case
                    cn_name_short:
                    _name_short = to_db_.get_string( o );
                    break;
                case
                    cn_comment:
                    _comment = to_db_.get_string( o );
                    break;
                // Convert.ToBoolean maps a nonzero number to true and zero to false. A DBNull
                // value throws InvalidCastException.
                case
                    cn_standard:
                    _standard = Convert.ToBoolean( o );
                    break;
                case
                    cn_active:
                    _active = Convert.ToBoolean( o );
                    break;

                default:
                    base.odbc2obj( field_name, o );
                    break;
            }
            return;
        }

        public override object obj2odbc( string field_name )
        {
            switch ( ts_tools.lostr( field_name ) )
            {
                case
                    cn_key:
                    return _key;

                case
                    cn_name:
                    return _name;
                case
                    cn_name_short:
                    return _name_short;
                case
                    cn_comment:
                    return _comment;
                // Flags are returned as boxed bool.
                case
                    cn_standard:
                    return _standard;
                case
                    cn_active:
                    return _active;
            };

            return base.obj2odbc( field_name );
        }

        public override bool is_loaded( string field_name )
        {
            // Every name goes to base.is_loaded, since this class adds no lazy columns.
            string field_name_ = ts_tools.lostr( field_name );

            switch ( ts_tools.lostr( field_name_ ) )
            {
                default:
                    return base.is_loaded( field_name );
            }
        }

        #endregion
        //-------------------------------------------------------------------
        #region conversion to dictionary / from dictionary - same as to JSON

        public override Dictionary<string, object> as_dict()
        {
            // Own fields are layered onto the base dictionary under the cn_ keys, with the flags
            // as bool.
            Dictionary<string, object> res = base.as_dict();

            ts_tools.set_dict( res, cn_key, _key );

            ts_tools.set_dict( res, cn_name, _name );
            ts_tools.set_dict( res, cn_name_short, _name_short );
            ts_tools.set_dict( res, cn_comment, _comment );
            ts_tools.set_dict( res, cn_standard, _standard );
            ts_tools.set_dict( res, cn_active, _active );

            return res;
        }

        public override void extract_dict( Dictionary<string, object> d )
        {
            base.extract_dict( d );

            // Values go by ref straight into the backing fields, bypassing the setters' length
            // cuts and notifications.
            ts_tools.try_get_dict( d, cn_key, ref _key );

            ts_tools.try_get_dict( d, cn_name, ref _name );
            ts_tools.try_get_dict( d, cn_name_short, ref _name_short );
            ts_tools.try_get_dict( d, cn_comment, ref _comment );
            ts_tools.try_get_dict( d, cn_standard, ref _standard );
            ts_tools.try_get_dict( d, cn_active, ref _active );
        }

        #endregion
        //-------------------------------------------------------------------
        #region fragment handling
        #endregion
        //-------------------------------------------------------------------

    }
}
