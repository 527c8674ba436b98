/*
 * Maps rows of the MySQL table q_collector3 to to_dbt_collector objects and back. create_prop
 * builds the table metadata once into static_prop: the CREATE TABLE statement, the field list and
 * per-field display and type settings. Database values enter through odbc2obj straight into the
 * backing fields and leave through as_sql_string, obj2odbc or as_dict. The public properties
 * normalize strings on write, and convert the stored millimetre doubles to and from Dim. price and
 * art_desc have no column; they are read through do_id_access, and the string indexer routes a
 * field name to the matching property.
 */
using System;
using System.Collections.Generic;
using System.Data.Linq;
using System.Data.Linq.Mapping;

using ns_tools;
using System.Globalization;
#nullable enable
namespace ns_mat_classes {
    #region to_dbt_collector

    /// <summary>
    /// Entity for one table row; the Table attribute and the Column attributes below bind it to the
    /// table named by n_dbt, using the private fields as storage.
    /// </summary>
    [Table(Name = n_dbt)]
    public class to_dbt_collector : to_db_, ti_ini_dict {

        #region constants

        /// <summary>
        /// Column names reused as keys in the SQL text, the metadata dictionaries and every switch
        /// below; cn_price and cn_art_desc name calculated values that have no column in the CREATE
        /// TABLE statement.
        /// </summary>
        public const string n_dbt              = "q_collector3";
        public const string dbt_comment        = "Sammlerrohr";
        public const string cn_key             = "key";
        public const string cn_name            = "name";
        public const string cn_mat_key         = "mat_key";
        public const string cn_remarks         = "remarks";
        public const string cn_diameter        = "diameter";
        public const string cn_nenndurchmesser = "nenndurchmesser";
        public const string cn_thickness       = "thickness";
        public const string cn_zurollzuschlag  = "zurollzuschlag";
        public const string cn_art_idx         = "art_idx";
        public const string cn_art_id          = "art_id";
        public const string cn_price           = "price";
        public const string cn_art_desc        = "art_desc";
        public const string cn_active          = "active";

        #endregion constants

        #region variables

        /// <summary>
        /// Backing fields hold exactly what the database holds; the switches and dictionary methods
        /// read and write them directly, bypassing the property setters.
        /// </summary>
        protected string _key           = "";
        protected string _name          = "";
        protected string _mat_key       = "";
        protected string _remarks       = "";
        /// <summary>
        /// Lengths are stored as plain doubles in millimetres, e.g. 60.3 for a 60.3 mm diameter;
        /// the Dim properties multiply or divide by Dim.mm at the boundary.
        /// </summary>
        protected double _diameter      = 0;
        protected string _nenndurchmesser = "";
        protected double _thickness     = 0;
        protected double _zurollzuschlag = 0;
        protected string _art_idx       = "";
        protected string _art_id        = "";
        protected bool   _active        = false;

        #endregion variables

        #region subs

        #region prop

        /// <summary>
        /// Shared metadata used by prop() whenever an instance has no dynamic_prop of its own.
        /// </summary>
        public new static readonly to_db_prop static_prop = create_prop();

        /// <summary>
        /// Fills a to_db_prop for this table, creating one when res is null; the type, factory,
        /// table name, comment and CREATE statement are set only where res left them empty, while
        /// l_dbt_prop, a_field, l_lazy and l_fragment are always replaced.
        /// </summary>
        public static to_db_prop create_prop(to_db_prop? res = null)
        {
            if (res == null) res = new to_db_prop();

            if (res.dbt_type == null) res.dbt_type = typeof(to_dbt_collector);

            if (res.create_dbt_object == null)
            {
                // When res is the shared static_prop, new objects use the plain factory; for any
                // other prop the factory attaches res as each new object's dynamic_prop, so prop()
                // on that object returns res instead of static_prop.
                if (res == static_prop)
                    res.create_dbt_object = ts_tools.create_object<to_dbt_collector>;
                else
                    res.create_dbt_object = () => { var res1 = ts_tools.create_object<to_dbt_collector>(); res1.dynamic_prop = res; return res1; };
            }

            // Blank or whitespace-only names count as unset, so a caller-supplied table name
            // survives and is then used in the CREATE statement below.
            if (string.IsNullOrWhiteSpace(res.n_dbt)) res.n_dbt = n_dbt;
            if (string.IsNullOrWhiteSpace(res.dbt_comment)) res.dbt_comment = dbt_comment;

            // n_dbt_create ...
            if (string.IsNullOrWhiteSpace(res.n_dbt_create))
                res.n_dbt_create = 
                "CREATE TABLE IF NOT EXISTS `" + res.n_dbt + "` (`id` INT UNSIGNED NOT NULL AUTO_INCREMENT COMMENT 'Unique id', `revision` INT UNSIGNED NOT NULL DEFAULT '0' COMMENT 'Revision counter', `key` VARCHAR(10) NOT NULL DEFAULT '' COMMENT 'Schlüssel für Sammlerrohr', `name` VARCHAR(30) NOT NULL DEFAULT '' COMMENT 'Name des Sammlerrohres', `mat_key` VARCHAR(10) NOT NULL DEFAULT '' COMMENT '=> to_dbt_material', `remarks` VARCHAR(80) NOT NULL DEFAULT '' COMMENT 'Bemerkungen', `diameter` DOUBLE NOT NULL DEFAULT '0' COMMENT '[mm] Außendurchmesser', `nenndurchmesser` VARCHAR(10) NOT NULL DEFAULT '' COMMENT 'Nenndurchmesser', `thickness` DOUBLE NOT NULL DEFAULT '0' COMMENT '[mm] Wandstärke', `zurollzuschlag` DOUBLE NOT NULL DEFAULT '0' COMMENT '[mm] Zurollzuschlag incl. Reserve', `art_idx` TEXT NOT NULL COMMENT 'für Kalkulation', `art_id` TEXT NOT NULL COMMENT 'Artikelnummern', `active` BIT(1) NOT NULL DEFAULT b'0' COMMENT 'benutzbar?', UNIQUE INDEX `id` (`id`)) COMMENT=" + ts_tools.quote_sql_string(res.dbt_comment) + ";";


            // l_dbt_prop ...
            res.l_dbt_prop = new Dictionary<string, object> { { "comment", dbt_comment }, { "sort", cn_name }, { "title", dbt_comment } };

            // a_field ...
            res.a_field = new[] { cn_key, cn_name, cn_mat_key, cn_remarks, cn_diameter, cn_nenndurchmesser, cn_thickness, cn_zurollzuschlag, cn_art_idx, cn_art_id, cn_price, cn_art_desc, cn_active };

            // l_field_prop ...
            if (res.l_field_prop == null) res.l_field_prop = new();

            // Dictionary.Add throws ArgumentException on a duplicate key, so a res whose
            // l_field_prop already holds any of these field names makes create_prop fail.
            res.l_field_prop.Add(
                "id", 
                new Dictionary<string, object>
                {
                    { "type_name", "int" } // #
                });
            res.l_field_prop.Add(
                "revision", 
                new Dictionary<string, object>
                {
                    { "comment", "revision counter" }, 
                    { "type_name", "int" } // #
                });
            // max_len values here match the VARCHAR sizes in the CREATE statement and the byte
            // limits passed to ts_tools.cut_utf8_bytes in the setters.
            res.l_field_prop.Add(
                cn_key, 
                new Dictionary<string, object>
                {
					{ "max_len", 10 }, // #
                    { "comment", "Schlüssel für Sammlerrohr" }, 
                    { "head", "Schlüssel" }, 
                    { "type_name", "string" } // #
                });
            res.l_field_prop.Add(
                cn_name, 
                new Dictionary<string, object>
                {
					{ "max_len", 30 }, // #
                    { "comment", "Name des Sammlerrohres" }, 
                    { "head", "Name" }, 
                    { "type_name", "string" } // #
                });
            res.l_field_prop.Add(
                cn_mat_key, 
                new Dictionary<string, object>
                {
					{ "max_len", 10 }, // #
                    { "comment", "=> to_dbt_material" }, 
                    { "head", "Materialschlüssel" }, 
                    { "type_name", "string" } // #
                });
            res.l_field_prop.Add(
                cn_remarks, 
                new Dictionary<string, object>
                {
					{ "max_len", 80 }, // #
                    { "comment", "Bemerkungen" }, 
                    { "head", "Bemerkungen" }, 
                    { "type_name", "string" } // #
                });
            // Dim fields carry a dim entry (mm here), matching the millimetre doubles in the
            // backing fields.
            res.l_field_prop.Add(
                cn_diameter, 
                new Dictionary<string, object>
                {
                    { "comment", "Außendurchmesser" }, 
                    { "dim", "mm" }, 
                    { "head", "Außendurchmesser" }, 
                    { "type_name", "Dim" } // #
                });
            res.l_field_prop.Add(
                cn_nenndurchmesser, 
                new Dictionary<string, object>
                {
					{ "max_len", 10 }, // #
                    { "comment", "Nenndurchmesser" }, 
                    { "head", "Nenndurchmesser" }, 
                    { "type_name", "string" } // #
                });
            res.l_field_prop.Add(
                cn_thickness, 
                new Dictionary<string, object>
                {
                    { "comment", "Wandstärke" }, 
                    { "dim", "mm" }, 
                    { "head", "Wandstärke" }, 
                    { "type_name", "Dim" } // #
                });
            res.l_field_prop.Add(
                cn_zurollzuschlag, 
                new Dictionary<string, object>
                {
                    { "comment", "Zurollzuschlag incl. Reserve" }, 
                    { "dim", "mm" }, 
                    { "head", "Zurollzuschlag" }, 
                    { "type_name", "Dim" } // #
                });
            // art_idx is tied to art_id through id_from, and price and art_desc below point back
            // to art_idx through idx_from.
            res.l_field_prop.Add(
                cn_art_idx, 
                new Dictionary<string, object>
                {
                    { "comment", "für Kalkulation" }, 
                    { "head", "Index auf Artikelnummern" }, 
                    { "id_from", cn_art_id }, 
                    { "style", "id_ref" }, 
                    { "type_name", "string" } // #
                });
            res.l_field_prop.Add(
                cn_art_id, 
                new Dictionary<string, object>
                {
                    { "comment", "Artikelnummern" }, 
                    { "head", "Artikelnummern" }, 
                    { "style", "id_list" }, 
                    { "type_name", "string" } // #
                });
            // Calculated field: the price getter reads it through do_id_access with no stored
            // column; the calculated flag is the string "true", not a bool.
            res.l_field_prop.Add(
                cn_price, 
                new Dictionary<string, object>
                {
                    { "calculated", "true" }, // T
                    { "dim", "currency" }, 
                    { "head", "Preis pro kg" }, 
                    { "idx_from", cn_art_idx }, 
                    { "type_name", "Dim" } // #
                });
            res.l_field_prop.Add(
                cn_art_desc, 
                new Dictionary<string, object>
                {
					{ "max_len", 30 }, // #
                    { "calculated", "true" }, // T
                    { "head", "Artikelbeschreibung" }, 
                    { "idx_from", cn_art_idx }, 
                    { "type_name", "string" } // #
                });
            res.l_field_prop.Add(
                cn_active, 
                new Dictionary<string, object>
                {
                    { "comment", "benutzbar?" }, 
                    { "head", "benutzbar?" }, 
                    { "type_name", "bool" } // #
                });

            // l_lazy, l_fragment ...
            res.l_lazy = new (); res.l_fragment = new ();

            // Registers the calculation hook defined below.
            res.modify_calc = do_modify_calc;

            // Runs after all entries are filled, so finish_create_prop sees the complete field
            // list and field properties.
            res.finish_create_prop();
			
            return res;
        }

        #endregion prop

        // IDT ...

        [Column(Storage = "_key", DbType = "VARCHAR(10) NOT NULL DEFAULT ''")]
        public string key
        {
            get { return _key; }
            set { 
                // The cast accepts null at compile time; the result of ts_tools.cut_utf8_bytes
                // with limit 10 is what gets stored and compared.
                var val = ts_tools.cut_utf8_bytes((string)value, 10);
                // Comparing after normalization means that assigning a value that normalizes to
                // the stored one raises no OnPropertyChanged.
                if (val == _key) return; 
                _key = val; 
                OnPropertyChanged(cn_key); 
            }
        }

        [Column(Storage = "_name", DbType = "VARCHAR(30) NOT NULL DEFAULT ''")]
        public string name
        {
            get { return _name; }
            set { 
                // Same pattern as key, with the limit of 30 from the VARCHAR(30) column.
                var val = ts_tools.cut_utf8_bytes((string)value, 30);
                if (val == _name) return; 
                _name = val; 
                OnPropertyChanged(cn_name); 
            }
        }

        [Column(Storage = "_mat_key", DbType = "VARCHAR(10) NOT NULL DEFAULT ''")]
        public string mat_key
        {
            get { return _mat_key; }
            set { 
                // Same pattern as key, limit 10 for the VARCHAR(10) column.
                var val = ts_tools.cut_utf8_bytes((string)value, 10);
                if (val == _mat_key) return; 
                _mat_key = val; 
                OnPropertyChanged(cn_mat_key); 
            }
        }

        [Column(Storage = "_remarks", DbType = "VARCHAR(80) NOT NULL DEFAULT ''")]
        public string remarks
        {
            // Values loaded by odbc2obj or extract_dict are not trimmed, so the getter trims on
            // read as well as in the setter.
            get { return _remarks.TrimEnd(); }
            set { 
                // TrimEnd runs before the cut, so trailing blanks do not use up the 80-byte limit;
                // a null value throws NullReferenceException here.
                var val = ts_tools.cut_utf8_bytes(((string)value).TrimEnd(), 80);
                if (val == _remarks) return; 
                _remarks = val; 
                OnPropertyChanged(cn_remarks); 
            }
        }

        [Column(Storage = "_diameter", DbType = "DOUBLE NOT NULL DEFAULT '0'")]
        public Dim diameter
        {
            // Converts the stored millimetre number to a Dim, e.g. 60.3 becomes 60.3 * Dim.mm.
            get { return _diameter * Dim.mm; }
            set { 
                // Dividing by Dim.mm gives the number of millimetres; Dim_tools.dim2r turns it
                // into the double that is stored, e.g. a Dim of 60.3 mm is stored as 60.3 if dim2r
                // keeps it unchanged.
                var val = Dim_tools.dim2r(((Dim)value) / Dim.mm);
                if (val == _diameter) return; 
                _diameter = val; 
                OnPropertyChanged(cn_diameter); 
            }
        }

        [Column(Storage = "_nenndurchmesser", DbType = "VARCHAR(10) NOT NULL DEFAULT ''")]
        public string nenndurchmesser
        {
            get { return _nenndurchmesser.TrimEnd(); }
            set { 
                // Trimmed before the 10-byte cut, like remarks.
                var val = ts_tools.cut_utf8_bytes(((string)value).TrimEnd(), 10);
                if (val == _nenndurchmesser) return; 
                _nenndurchmesser = val; 
                OnPropertyChanged(cn_nenndurchmesser); 
            }
        }

        [Column(Storage = "_thickness", DbType = "DOUBLE NOT NULL DEFAULT '0'")]
        public Dim thickness
        {
            get { return _thickness * Dim.mm; }
            set { 
                // Same millimetre conversion as diameter.
                var val = Dim_tools.dim2r(((Dim)value) / Dim.mm);
                if (val == _thickness) return; 
                _thickness = val; 
                OnPropertyChanged(cn_thickness); 
            }
        }

        [Column(Storage = "_zurollzuschlag", DbType = "DOUBLE NOT NULL DEFAULT '0'")]
        public Dim zurollzuschlag
        {
            get { return _zurollzuschlag * Dim.mm; }
            set { 
                // Same millimetre conversion as diameter.
                var val = Dim_tools.dim2r(((Dim)value) / Dim.mm);
                if (val == _zurollzuschlag) return; 
                _zurollzuschlag = val; 
                OnPropertyChanged(cn_zurollzuschlag); 
            }
        }

        [Column(Storage = "_art_idx", DbType = "TEXT NOT NULL")]
        public string art_idx
        {
            get { return _art_idx.TrimEnd(); }
            set { 
                // TEXT column, so only trailing blanks are removed and no length cut applies.
                var val = ((string)value).TrimEnd();
                if (val == _art_idx) return; 
                _art_idx = val; 
                OnPropertyChanged(cn_art_idx); 
            }
        }

        [Column(Storage = "_art_id", DbType = "TEXT NOT NULL")]
        public string art_id
        {
            get { return _art_id.TrimEnd(); }
            set { 
                // Trimmed and not length-limited, like art_idx.
                var val = ((string)value).TrimEnd();
                if (val == _art_id) return; 
                _art_id = val; 
                OnPropertyChanged(cn_art_id); 
            }
        }

        /// <summary>
        /// Read-only; the value comes from do_id_access keyed by cn_price, with nothing stored in
        /// this object.
        /// </summary>
        public Dim price { get { return do_id_access<Dim>(cn_price); } }

        /// <summary>
        /// Read-only like price, keyed by cn_art_desc.
        /// </summary>
        public string art_desc { get { return do_id_access<string>(cn_art_desc); } }

        [Column(Storage = "_active", DbType = "BIT(1) NOT NULL DEFAULT b'0'")]
        public bool active
        {
            get { return _active; }
            set { 
                // The cast throws NullReferenceException for a null value and InvalidCastException
                // for a non-bool.
                var val = (bool)value;
                if (val == _active) return; 
                _active = val; 
                OnPropertyChanged(cn_active); 
            }
        }

        #region modify_calc

        /// <summary>
        /// Hook stored in modify_calc by create_prop; the body leaves calc unchanged.
        /// </summary>
        static void do_modify_calc(to_calc calc)
        {
        }

        #endregion modify_calc

        // override ...

        public override String ToString()
        {
            // Result is base.ToString() followed by a space and the name.
            String n_ret = "";

            if (n_ret == "")
            {
                n_ret = base.ToString();
                n_ret = n_ret + " " + name;
            }

            return n_ret;
        }

        public override to_db_prop prop()
        {
            // An instance-specific prop attached by the factory in create_prop wins over the
            // shared static_prop.
            return dynamic_prop ?? static_prop;
        }

        public override void finalize()
        {
            // Delegates unchanged to the base class.
            base.finalize();
        }

        public override void copy_from(Object src0)
        {
            // Throws InvalidCastException if src0 is not a to_dbt_collector.
            var src = (to_dbt_collector)src0;

            base.copy_from(src);
            // Fields are copied directly, so no setter normalization or OnPropertyChanged happens
            // during the copy.
            _key = src._key;
            _name = src._name;
            _mat_key = src._mat_key;
            _remarks = src._remarks;
            _diameter = src._diameter;
            _nenndurchmesser = src._nenndurchmesser;
            _thickness = src._thickness;
            _zurollzuschlag = src._zurollzuschlag;
            _art_idx = src._art_idx;
            _art_id = src._art_id;
            _active = src._active;
            // Assigned after the fields so the copy ends with the source's dirty flag, whatever
            // the earlier steps left in it.
            dirty = src.dirty;
        }

        // l_prop3 ...

        public override object this[string field_name]
        {
            get
            {
				// The name passes through ts_tools.lostr before matching the lowercase cn_
				// constants; names that match none fall through to the base indexer.
				switch (ts_tools.lostr(field_name)) {
				case cn_key : return key;
				case cn_name : return name;
				case cn_mat_key : return mat_key;
				case cn_remarks : return remarks;
				case cn_diameter : return diameter;
				case cn_nenndurchmesser : return nenndurchmesser;
				case cn_thickness : return thickness;
				case cn_zurollzuschlag : return zurollzuschlag;
				case cn_art_idx : return art_idx;
				case cn_art_id : return art_id;
				// price and art_desc are readable here but have no case in the setter, so
				// assigning them goes to the base indexer.
				case cn_price : return price;
				case cn_art_desc : return art_desc;
				case cn_active : return active;
                    default: return base[field_name];
				}
            }

            set
            {
				// Assignments go through the property setters, so they get the same trimming,
				// cutting and change notification, and a wrong value type throws
				// InvalidCastException.
				switch (ts_tools.lostr(field_name)) {
				case cn_key : key = (string)value; break;
				case cn_name : name = (string)value; break;
				case cn_mat_key : mat_key = (string)value; break;
				case cn_remarks : remarks = (string)value; break;
				case cn_diameter : diameter = (Dim)value; break;
				case cn_nenndurchmesser : nenndurchmesser = (string)value; break;
				case cn_thickness : thickness = (Dim)value; break;
				case cn_zurollzuschlag : zurollzuschlag = (Dim)value; break;
				case cn_art_idx : art_idx = (string)value; break;
				case cn_art_id : art_id = (string)value; break;
				case cn_active : active = (bool)value; break;
                    default: base[field_name] = value; break;
				}
			}
        }

        public override string as_sql_string(String field_name)
        {
            // Produces SQL literal text from the raw backing fields: strings via
            // ts_tools.quote_sql_string, lengths in millimetres, not through the Dim properties.
            switch(ts_tools.lostr(field_name)) {
                case cn_key: return ts_tools.quote_sql_string(_key);
                case cn_name: return ts_tools.quote_sql_string(_name);
                case cn_mat_key: return ts_tools.quote_sql_string(_mat_key);
                case cn_remarks: return ts_tools.quote_sql_string(_remarks);
                // G17 with the invariant culture gives a double that reads back to the same value
                // with a '.' decimal point in any locale, e.g. 0.1 becomes 0.10000000000000001.
                case cn_diameter: return _diameter.ToString("G17",CultureInfo.InvariantCulture);
                case cn_nenndurchmesser: return ts_tools.quote_sql_string(_nenndurchmesser);
                case cn_thickness: return _thickness.ToString("G17",CultureInfo.InvariantCulture);
                case cn_zurollzuschlag: return _zurollzuschlag.ToString("G17",CultureInfo.InvariantCulture);
                case cn_art_idx: return ts_tools.quote_sql_string(_art_idx);
                case cn_art_id: return ts_tools.quote_sql_string(_art_id);
                // The BIT(1) column receives a literal 1 or 0.
                case cn_active: return _active ? "1" : "0";
                default: return base.as_sql_string(field_name);
            }
        }

        public override void odbc2obj(String field_name, Object o)
        {
            switch(ts_tools.lostr(field_name)) {
                case cn_key: _key = to_db_.get_string(o); break;
                case cn_name: _name = to_db_.get_string(o); break;
                case cn_mat_key: _mat_key = to_db_.get_string(o); break;
                case cn_remarks: _remarks = to_db_.get_string(o); break;
                case cn_diameter: _diameter = Convert.ToDouble(o); break;
                case cn_nenndurchmesser: _nenndurchmesser = to_db_.get_string(o); break;
                case cn_thickness: _thickness = Convert.ToDouble(o); break;
                case cn_zurollzuschlag: _zurollzuschlag = Convert.ToDouble(o); break;
                case cn_art_idx: _art_idx = to_db_.get_string(o); break;
                case cn_art_id: _art_id = to_db_.get_string(o); break;
                case cn_active: _active = Convert.ToBoolean(o); break;
                default: base.odbc2obj(field_name, o); break;
            }
        }

        public override object obj2odbc(String field_name)
        {
            // Returns the raw field values, so lengths come out as millimetre doubles and not as
            // Dim.
            switch(ts_tools.lostr(field_name)) {
                case cn_key: return _key;
                case cn_name: return _name;
                case cn_mat_key: return _mat_key;
                case cn_remarks: return _remarks;
                case cn_diameter: return _diameter;
                case cn_nenndurchmesser: return _nenndurchmesser;
                case cn_thickness: return _thickness;
                case cn_zurollzuschlag: return _zurollzuschlag;
                case cn_art_idx: return _art_idx;
                case cn_art_id: return _art_id;
                case cn_active: return _active;
                default: return base.obj2odbc(field_name);
            }
        }

        public override bool is_loaded(String field_name)
        {
            // No field of this class needs its own loaded check, so the base answer is used for
            // all names.
            return base.is_loaded(field_name);
        }

        public override Dictionary<String, object> as_dict()
        {
            // Adds this table's columns on top of the base dictionary, using raw values, e.g.
            // diameter as a millimetre double.
            Dictionary<String,object> res = base.as_dict();

			ts_tools.set_dict(res, cn_key, _key); 
			ts_tools.set_dict(res, cn_name, _name); 
			ts_tools.set_dict(res, cn_mat_key, _mat_key); 
			ts_tools.set_dict(res, cn_remarks, _remarks); 
			ts_tools.set_dict(res, cn_diameter, _diameter); 
			ts_tools.set_dict(res, cn_nenndurchmesser, _nenndurchmesser); 
			ts_tools.set_dict(res, cn_thickness, _thickness); 
			ts_tools.set_dict(res, cn_zurollzuschlag, _zurollzuschlag); 
			ts_tools.set_dict(res, cn_art_idx, _art_idx); 
			ts_tools.set_dict(res, cn_art_id, _art_id); 
			ts_tools.set_dict(res, cn_active, _active); 
            return res;
        }

        public override void extract_dict(Dictionary<String, object> d)
        {
            // The base fields are read first, then each column key into its backing field by ref,
            // which bypasses the setters and their normalization and notification.
            base.extract_dict(d);

			ts_tools.try_get_dict(d, cn_key, ref _key);
			ts_tools.try_get_dict(d, cn_name, ref _name);
			ts_tools.try_get_dict(d, cn_mat_key, ref _mat_key);
			ts_tools.try_get_dict(d, cn_remarks, ref _remarks);
			ts_tools.try_get_dict(d, cn_diameter, ref _diameter);
			ts_tools.try_get_dict(d, cn_nenndurchmesser, ref _nenndurchmesser);
			ts_tools.try_get_dict(d, cn_thickness, ref _thickness);
			ts_tools.try_get_dict(d, cn_zurollzuschlag, ref _zurollzuschlag);
			ts_tools.try_get_dict(d, cn_art_idx, ref _art_idx);
			ts_tools.try_get_dict(d, cn_art_id, ref _art_id);
			ts_tools.try_get_dict(d, cn_active, ref _active);
        }

        // member ...

        /// <summary>
        /// Innendurchmesser
        /// </summary>
        public Dim diameter_inner => diameter - thickness * 2;

        /// <summary>
        /// Innenquerschnittsfläche
        /// </summary>
        public Dim area_inner => (double)Math.PI * 0.25 * Dim_tools.pow2(diameter_inner);

        /// <summary>
        /// Für Kalkulation: Preis pro kg
        /// </summary>
        public Dim price_per_kg => (price ?? 0 * Dim.currency) / Dim.kg;

        #endregion subs
    }

    #endregion to_dbt_collector
}
