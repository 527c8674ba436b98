/*
 * Describes one row of the q_fin table and the metadata the to_db_ base needs to handle it.
 * create_prop fills a to_db_prop with the table name, a CREATE TABLE statement, the field order
 * and per-field settings. The static initializer runs it once into static_prop, and prop() returns
 * that shared instance unless an object carries its own dynamic_prop. Each column has a backing
 * field plus a property. The indexer, SQL literal, ODBC and dictionary members all switch on the
 * same cn_ constants. Thickness and roughness are held as plain millimetre doubles and exposed as
 * Dim.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Globalization;

using System.Data.Linq.Mapping;

using ns_tools;

namespace ns_mat_classes
{
    /// <summary>
    /// The attribute fixes the mapped name to q_fin. The name used at run time is prop().n_dbt,
    /// which a caller can preset to something else before calling create_prop.
    /// </summary>
    [Table( Name = "q_fin" )]
    public class to_dbt_fin : to_db_, ti_ini_dict
    {
        //-------------------------------------------------------------------
        #region define top

        public const string
            n_dbt = "q_fin",
            dbt_comment = "Lamellenband";

        // general part
        // standard fields
        public const string
            cn_key = "key";

        // own fields 

        public const string
            cn_name = "name",
            cn_mat_key = "mat_key",
            cn_thickness_mat = "thickness_mat",
            cn_thickness_flow = "thickness_flow",
            cn_thickness_display = "thickness_display",
            cn_roughness_abs = "roughness_abs";

        #endregion
        //-------------------------------------------------------------------
        #region creation

        public static to_db_prop create_prop( to_db_prop res = null )
        {
            // Passing null builds a fresh prop. Passing an existing one lets a caller preset
            // values such as n_dbt, and the fill-if-empty checks below keep those values.
            if ( res == null )
            {
                res = new ns_tools.to_db_prop();
            }

            // dbt_type, create_dbt_object, n_dbt, dbt_comment and n_dbt_create are only filled
            // when empty. l_dbt_prop, a_field, l_lazy, l_fragment and modify_calc further down are
            // overwritten on every call.
            if ( res.dbt_type == null )   res.dbt_type = typeof( to_dbt_fin );
            if ( res.create_dbt_object == null )
            {
                // While the static initializer is still running, static_prop is null, so this
                // branch matches only when the finished static_prop is passed in again. Otherwise
                // the lambda is installed, and each object it creates keeps res as its
                // dynamic_prop, so prop() on that object returns this configuration.
                if ( res == static_prop )   res.create_dbt_object = ts_tools.create_object<to_dbt_fin>;
                else res.create_dbt_object = () =>
                {
                    to_dbt_fin res_ = ts_tools.create_object<to_dbt_fin>();
                    res_.dynamic_prop = res;
                    return res_;
                };
            }

            // Whitespace-only values count as empty, so a blank name or comment is replaced by the
            // q_fin defaults.
            if ( string.IsNullOrWhiteSpace( res.n_dbt ) ) res.n_dbt = n_dbt;
            if ( string.IsNullOrWhiteSpace( res.dbt_comment ) ) res.dbt_comment = dbt_comment;

            // The statement is built from res.n_dbt, so a caller-supplied table name also ends up
            // in CREATE TABLE. The table comment goes through quote_sql_string. The column widths
            // here match the max_len entries and the Column attributes below, and must be changed
            // together.
            if ( string.IsNullOrWhiteSpace( res.n_dbt_create ) )
                res.n_dbt_create = "CREATE TABLE IF NOT EXISTS `" + res.n_dbt + "` ("
                    + "`id` INT UNSIGNED NOT NULL AUTO_INCREMENT COMMENT 'Unique id', "
                    + "`revision` INT UNSIGNED NOT NULL DEFAULT '0' COMMENT 'Revision counter', "

                    + "`key` VARCHAR(10) NOT NULL DEFAULT '' COMMENT 'Schlüssel für Lamellenband', "
                    + "`name` VARCHAR(30) NOT NULL DEFAULT '' COMMENT 'Name des Lamellenbandes', "
                    + "`mat_key` VARCHAR(10) NOT NULL DEFAULT '' COMMENT '=> to_dbt_material', "
                    + "`thickness_mat` DOUBLE NOT NULL DEFAULT '0' COMMENT '[mm] Lamellenstärke zur Gewichtberechnung', "
                    + "`thickness_flow` DOUBLE NOT NULL DEFAULT '0' COMMENT '[mm] Lamellenstärke zur Berechnung der Luftdruckverluste', "
                    + "`thickness_display` DOUBLE NOT NULL DEFAULT '0' COMMENT '[mm] Lamellenstärke zur Anzeige', "
                    + "`roughness_abs` DOUBLE NOT NULL DEFAULT '0' COMMENT '[mm] Absolute Rauhigkeit', "

                    + "UNIQUE INDEX `id` (`id`))"
                    + " COMMENT=" + ts_tools.quote_sql_string( res.dbt_comment ) + ";";

            // add more settings if needed
            res.l_dbt_prop = new Dictionary<string, object>{ 
                { "comment", dbt_comment }
                , { "sort", cn_name }
                , { "title", dbt_comment }
            };


            // Order of this table's own columns. id and revision are not listed here, but they
            // still get l_field_prop entries below.
            res.a_field = new[] { 
                cn_key, cn_name
                , cn_mat_key, cn_thickness_mat, cn_thickness_flow, cn_thickness_display, cn_roughness_abs
            };

            // Dictionary.Add throws ArgumentException on a duplicate key. A prop passed in must
            // therefore not already hold entries for id, revision or these columns, and
            // create_prop cannot run twice on the same prop.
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
                , { "comment", "Schlüssel für Lamellenband" }
                , { "head", "Schlüssel für Lamellenband" }
                , { "type_name", "string" }
            } );
            res.l_field_prop.Add( cn_name, new Dictionary<string, object> {
                { "max_len", 30 }
                , { "comment", "Name des Lamellenbandes" }
                , { "head", "Name des Lamellenbandes" }
                , { "type_name", "string" }
            } );
            res.l_field_prop.Add( cn_mat_key, new Dictionary<string, object> {
                { "max_len", 10 }
                , { "comment", "=> to_dbt_material" }
                , { "head", "Materialschlüssel" }
                , { "type_name", "string" }
            } );
            // Dim columns carry the unit mm, which matches the stored doubles: these are
            // millimetre counts, not Dim values.
            res.l_field_prop.Add( cn_thickness_mat, new Dictionary<string, object> {
                { "comment", "Lamellenstärke zur Gewichtberechnung" }
                , { "dim", "mm" }
                , { "head", "Dicke (für Gewicht)" }
                , { "type_name", "Dim" }
            } );
            res.l_field_prop.Add( cn_thickness_flow, new Dictionary<string, object> {
                { "comment", "Lamellenstärke zur Berechnung der Luftdruckverluste" }
                , { "dim", "mm" }
                , { "head", "Dicke (für Luftdruckverlust)" }
                , { "type_name", "Dim" }
            } );
            res.l_field_prop.Add( cn_thickness_display, new Dictionary<string, object> {
                { "comment", "Lamellenstärke zur Anzeige" }
                , { "dim", "mm" }
                , { "head", "Dicke (zur Anzeige)" }
                , { "type_name", "Dim" }
            } );
            res.l_field_prop.Add( cn_roughness_abs, new Dictionary<string, object> {
                { "comment", "Absolute Rauhigkeit" }
                , { "dim", "mm" }
                , { "head", "Absolute Rauhigkeit" }
                , { "type_name", "Dim" }
            } );

            // Both sets are empty, so no column of this table is marked lazy or as a fragment.
            res.l_lazy = new HashSet<string>();
            res.l_fragment = new HashSet<string>();
            // modify_calc forwards to do_modify_calc, whose body is empty, so the calc passes
            // through unchanged.
            res.modify_calc = ( calc ) => 
            {
                do_modify_calc( calc );
            };
            // Called last, so it sees every setting made above.
            res.finish_create_prop();

            return res;
        }


        /// <summary>
        /// Built once at type initialization and shared by every instance whose dynamic_prop is
        /// null.
        /// </summary>
        public static readonly to_db_prop static_prop = create_prop();

        /// <summary>
        /// dynamic_prop wins when set, as it is on objects made by the create_dbt_object lambda.
        /// </summary>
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
                // The value is cut by ts_tools.cut_utf8_bytes with limit 10, the same width as
                // VARCHAR(10). The comparison uses the cut value, so assigning text that cuts to
                // the current key raises no OnPropertyChanged.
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
                // Same pattern with limit 30, matching VARCHAR(30).
                string value_ = ts_tools.cut_utf8_bytes( value, 30 );
                if ( value_ == _name ) return;
                _name = value_;
                OnPropertyChanged( cn_name );
            }
        }

        protected string _mat_key = "";
        [Column( Storage = "_mat_key", DbType = "VARCHAR(10) NOT NULL DEFAULT ''" )]
        public string mat_key
        {
            get { return _mat_key; }
            set
            {
                // No check against any material row happens here; the setter only cuts to 10, like
                // key.
                string value_ = ts_tools.cut_utf8_bytes( value, 10 );
                if ( value_ == _mat_key ) return;
                _mat_key = value_;
                OnPropertyChanged( cn_mat_key );
            }
        }

        /// <summary>
        /// Stored as a plain double in millimetres. The property converts to and from Dim through
        /// Dim.mm.
        /// </summary>
        protected double _thickness_mat = 0.0;
        [Column( Storage = "_thickness_mat", DbType = "DOUBLE NOT NULL DEFAULT '0'" )]
        public Dim thickness_mat
        {
            // Example: a stored 0.12 returns 0.12 * Dim.mm, a Dim of 0.12 mm.
            get { return _thickness_mat * Dim.mm; }
            set
            {
                // Dividing by Dim.mm turns the Dim back into a millimetre count before
                // Dim_tools.dim2r gives the double to store. The equality test runs on that stored
                // form, so reassigning the same thickness fires no notification.
                double value_ = Dim_tools.dim2r( value / Dim.mm );
                if ( value_ == _thickness_mat ) return;
                _thickness_mat = value_;
                OnPropertyChanged( cn_thickness_mat );
            }
        }

        protected double _thickness_flow = 0.0;
        [Column( Storage = "_thickness_flow", DbType = "DOUBLE NOT NULL DEFAULT '0'" )]
        public Dim thickness_flow
        {
            get { return _thickness_flow * Dim.mm; }
            set
            {
                // Same conversion and change check as thickness_mat.
                double value_ = Dim_tools.dim2r( value / Dim.mm );
                if ( value_ == _thickness_flow ) return;
                _thickness_flow = value_;
                OnPropertyChanged( cn_thickness_flow );
            }
        }

        protected double _thickness_display = 0.0;
        [Column( Storage = "_thickness_display", DbType = "DOUBLE NOT NULL DEFAULT '0'" )]
        public Dim thickness_display
        {
            get { return _thickness_display * Dim.mm; }
            set
            {
                // Same conversion and change check as thickness_mat.
                double value_ = Dim_tools.dim2r( value / Dim.mm );
                if ( value_ == _thickness_display ) return;
                _thickness_display = value_;
                OnPropertyChanged( cn_thickness_display );
            }
        }

        protected double _roughness_abs = 0.0;
        [Column( Storage = "_roughness_abs", DbType = "DOUBLE NOT NULL DEFAULT '0'" )]
        public Dim roughness_abs
        {
            get { return _roughness_abs * Dim.mm; }
            set
            {
                // Same conversion and change check as thickness_mat. The roughness is likewise
                // stored in millimetres.
                double value_ = Dim_tools.dim2r( value / Dim.mm );
                if ( value_ == _roughness_abs ) return;
                _roughness_abs = value_;
                OnPropertyChanged( cn_roughness_abs );
            }
        }


        //--------------
        #region general part

        #endregion
        //--------------

        #endregion
        //-------------------------------------------------------------------
        #region operations


 


        static void do_modify_calc( to_calc calc ) 
        {
        }

        /// <summary>
        /// The result is the base text, a space, then name. An empty name leaves a trailing space.
        /// </summary>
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
            // Direct cast: a src0 that is not a to_dbt_fin throws InvalidCastException before
            // anything is copied.
            to_dbt_fin src = (to_dbt_fin)src0;

            base.copy_from( src );

            // Backing fields are copied directly, so no truncation runs and no OnPropertyChanged
            // is raised.
            _key = src._key;

            _name = src._name;
            _mat_key = src._mat_key;            

            _thickness_mat = src._thickness_mat;
            _thickness_flow = src._thickness_flow;
            _thickness_display = src._thickness_display;
            _roughness_abs = src._roughness_abs;

            // Set last, so the copy ends with the source's dirty flag, whatever the earlier steps
            // did to it.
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
                // field_name goes through ts_tools.lostr before it is compared with the cn_
                // constants. Unmatched names fall through to the base indexer.
                switch ( ts_tools.lostr( field_name ) )
                {
                    case
                        cn_key: return key;

                    case
                        cn_name: return name;
                    case
                        cn_mat_key: return mat_key;

                    // Dim columns return the Dim from the property, not the stored millimetre
                    // double.
                    case
                        cn_thickness_mat: return thickness_mat;
                    case
                        cn_thickness_flow: return thickness_flow;
                    case
                        cn_thickness_display: return thickness_display;
                    case
                        cn_roughness_abs: return roughness_abs;
                }

                return base[field_name];
            }
            set
            {
                switch ( ts_tools.lostr( field_name ) )
                {
                    // Assignments go through the properties, so truncation and change notification
                    // apply. The casts need the exact type, so a boxed double given for a Dim
                    // column throws InvalidCastException.
                    case
                        cn_key: key = (string)value; break;

                    case
                        cn_name: name = (string)value; break;
                    case
                        cn_mat_key: mat_key = (string)value; break;

                    case
                        cn_thickness_mat: thickness_mat = (Dim)value; break;
                    case
                        cn_thickness_flow: thickness_flow = (Dim)value; break;
                    case
                        cn_thickness_display: thickness_display = (Dim)value; break;
                    case
                        cn_roughness_abs: roughness_abs = (Dim)value; break;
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
                // Strings go through quote_sql_string. The doubles below are written unquoted.
                case
                    cn_key: return ts_tools.quote_sql_string( _key );

                case
                    cn_name: return ts_tools.quote_sql_string( _name );
                case
                    cn_mat_key: return ts_tools.quote_sql_string( _mat_key );

                // G17 with the invariant culture gives a dot decimal and enough digits to read the
                // same double back. For example, 0.1 becomes 0.10000000000000001. The raw
                // millimetre value is written, not the Dim.
                case
                    cn_thickness_mat: return _thickness_mat.ToString( "G17", CultureInfo.InvariantCulture );
                case
                    cn_thickness_flow: return _thickness_flow.ToString( "G17", CultureInfo.InvariantCulture );
                case
                    cn_thickness_display: return _thickness_display.ToString( "G17", CultureInfo.InvariantCulture );
                case
                    cn_roughness_abs: return _roughness_abs.ToString( "G17", CultureInfo.InvariantCulture );
            }

            return base.as_sql_string( field_name );
        }


        /// <summary>
        /// Fills backing fields from database values without truncation or OnPropertyChanged, so
        /// loading a row does not look like an edit.
        /// </summary>
        public override void odbc2obj( string field_name, object o )
        {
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
                    cn_mat_key:
                    _mat_key = to_db_.get_string( o );
                    break;

                case
                    cn_thickness_mat:
                    _thickness_mat = Convert.ToDouble( o );
                    break;
                case
                    cn_thickness_flow:
                    _thickness_flow = Convert.ToDouble( o );
                    break;
                case
                    cn_thickness_display:
                    _thickness_display = Convert.ToDouble( o );
                    break;
                case
                    cn_roughness_abs:
                    _roughness_abs = Convert.ToDouble( o );
                    break;

                default:
                    base.odbc2obj( field_name, o );
                    break;
            }
            return;
        }

        public override object obj2odbc( string field_name )
        {
            // Returns the raw backing values; the Dim columns come back as millimetre doubles, the
            // same numbers as_sql_string formats.
            switch ( ts_tools.lostr( field_name ) )
            {
                case
                    cn_key:
                    return _key;

                case
                    cn_name:
                    return _name;
                case
                    cn_mat_key:
                    return _mat_key;

                case
                    cn_thickness_mat:
                    return _thickness_mat;
                case
                    cn_thickness_flow:
                    return _thickness_flow;
                case
                    cn_thickness_display:
                    return _thickness_display;
                case
                    cn_roughness_abs:
                    return _roughness_abs;
            };

            return base.obj2odbc( field_name );
        }

        /// <summary>
        /// No column here needs its own rule, so every name goes to base.is_loaded.
        /// </summary>
        public override bool is_loaded( string field_name )
        {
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
            // The own values are added on top of the base dictionary under the cn_ names.
            // Thicknesses go in as millimetre doubles, not Dim.
            Dictionary<string, object> res = base.as_dict();

            ts_tools.set_dict( res, cn_key, _key );

            ts_tools.set_dict( res, cn_name, _name );
            ts_tools.set_dict( res, cn_mat_key, _mat_key );

            ts_tools.set_dict( res, cn_thickness_mat, _thickness_mat );
            ts_tools.set_dict( res, cn_thickness_flow, _thickness_flow );
            ts_tools.set_dict( res, cn_thickness_display, _thickness_display );
            ts_tools.set_dict( res, cn_roughness_abs, _roughness_abs );

            return res;
        }

        public override void extract_dict( Dictionary<string, object> d )
        {
            base.extract_dict( d );

            // Reads by ref straight into the backing fields, so there is no cut to the column
            // width and no change notification.
            ts_tools.try_get_dict( d, cn_key, ref _key );

            ts_tools.try_get_dict( d, cn_name, ref _name );
            ts_tools.try_get_dict( d, cn_mat_key, ref _mat_key );

            ts_tools.try_get_dict( d, cn_thickness_mat, ref _thickness_mat );
            ts_tools.try_get_dict( d, cn_thickness_flow, ref _thickness_flow );
            ts_tools.try_get_dict( d, cn_thickness_display, ref _thickness_display );
            ts_tools.try_get_dict( d, cn_roughness_abs, ref _roughness_abs );
        }

        #endregion
        //-------------------------------------------------------------------
        #region fragment handling
        #endregion
        //-------------------------------------------------------------------

    }
}
