/*
 * Maps rows of the global-functions table onto objects of to_dbt_functions and describes that
 * table to the base class to_db_. create_prop fills a to_db_prop with the table name, the CREATE
 * TABLE statement, the field list, per-field display props and an object factory; static_prop
 * holds the shared default set. Each column has a protected backing field behind a property whose
 * setter raises OnPropertyChanged only when the value really changes; most setters also trim
 * trailing whitespace and cut to the column width. The indexer, SQL quoting, ODBC transfer and
 * dictionary methods all dispatch on the column-name constants and hand any other name to the base
 * class.
 */
using System;
using System.Collections.Generic;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.Linq;
using ns_tools;
#nullable enable
namespace ns_mat_classes
{
    /// <summary>
    /// Definition of the Database Table 'q_functions' for global functions
    /// </summary>
    [Table(Name = to_dbt_functions.n_dbt)]
    public class to_dbt_functions : to_db_, ti_ini_dict
    {
        /// <summary>
        /// The cn_ constants are the single source of the column names: they appear in the CREATE
        /// TABLE text, as keys of l_field_prop, in a_field and in every switch below, so renaming
        /// one changes the column everywhere at once.
        /// </summary>
        public const string n_dbt = "q_functions";
        public const string dbt_comment = "Globale Funktionen";
        public const string cn_name = "name";
        public const string cn_category = "category";
        public const string cn_description = "description";
        public const string cn_comments = "comments";
        public const string cn_parameters = "parameters";
        public const string cn_par_names = "par_names";
        public const string cn_result = "result";
        public const string cn_function = "function";

        public to_dbt_functions() { }
        /// <summary>
        /// Shared property set used by prop() whenever an object has no dynamic_prop of its own; it
        /// is built once, by the static initializer calling create_prop with no argument.
        /// </summary>
        public static readonly to_db_prop static_prop = create_prop();

        /// <summary>fill the prop values and return them in res</summary>
        public static to_db_prop create_prop(to_db_prop? res = null)
        {
            // Each step below fills a member only if it is still empty, so a caller can pass a
            // partly filled to_db_prop (for example with its own n_dbt) and keep those values
            // while the rest gets the defaults.
            if (res == null)
            {
                res = new();
            }
            if (res.dbt_type == null)
            {
                res.dbt_type = typeof(to_dbt_functions);
            }
            if (res.create_dbt_object == null)
            {
                // Only when the caller passes the shared static_prop itself are objects created
                // plainly. For any other res the lambda captures that res and stores it as
                // dynamic_prop on each new object, so prop() on that object returns the custom set
                // instead of static_prop.
                if (res == static_prop)
                {
                    res.create_dbt_object = ts_tools.create_object<to_dbt_functions>;
                }
                else
                {
                    res.create_dbt_object = () =>
                    {
                        to_dbt_functions o = ts_tools.create_object<to_dbt_functions>();
                        o.dynamic_prop = res;
                        return o;
                    };
                }
            }
            // n_dbt and dbt_comment must be settled before n_dbt_create is built, because the
            // CREATE TABLE text reads res.n_dbt and res.dbt_comment; with no custom values it
            // begins "CREATE TABLE IF NOT EXISTS `q_functions` (".
            if (string.IsNullOrWhiteSpace(res.n_dbt))
            {
                res.n_dbt = n_dbt;
            }
            if (string.IsNullOrWhiteSpace(res.dbt_comment))
            {
                res.dbt_comment = dbt_comment;
            }
            if (string.IsNullOrWhiteSpace(res.n_dbt_create))
            {
                // The VARCHAR widths here (30, 30, 80, 30, 50, 30) must match the DbType of the
                // Column attributes, the max_len props and the limits passed to cut_utf8_bytes in
                // the setters. The id and revision columns are created here but are not listed in
                // a_field.
                res.n_dbt_create = "CREATE TABLE IF NOT EXISTS `" + res.n_dbt
                  + "` (`id` INT UNSIGNED NOT NULL AUTO_INCREMENT COMMENT 'Unique id', "
                  + "`revision` INT UNSIGNED NOT NULL DEFAULT '0' COMMENT 'Revision counter', "
                  + "`" + cn_name + "` VARCHAR(30) NOT NULL DEFAULT '' COMMENT 'Funktionsname (Schlüssel)', "
                  + "`" + cn_category + "` VARCHAR(30) NOT NULL DEFAULT '' COMMENT 'Kategorie, Funktionsgruppenname', "
                  + "`" + cn_description + "` VARCHAR(80) NOT NULL DEFAULT '' COMMENT 'kurze Funktionsbeschreibung', "
                  + "`" + cn_comments + "` TEXT NOT NULL COMMENT 'Kommentare und ausführliche Funktionsbeschreibung', "
                  + "`" + cn_parameters + "` VARCHAR(30) NOT NULL DEFAULT '' COMMENT 'Parameterdimensionen, mit Semikolons getrennt (dimensionslos = 1)', "
                  + "`" + cn_par_names + "` VARCHAR(50) NOT NULL DEFAULT '' COMMENT 'Parameternamen, mit Semikolons getrennt', "
                  + "`" + cn_result + "` VARCHAR(30) NOT NULL DEFAULT '' COMMENT 'Ergebnisdimension (dimensionslos = 1)', "
                  + "`" + cn_function + "` LONGTEXT NOT NULL COMMENT 'Funktionsskript im Klartext', "
                  + "UNIQUE INDEX `id` (`id`)) COMMENT=" + ts_tools.quote_sql_string(res.dbt_comment) + ";";
            }
            // Unlike the members above, l_dbt_prop, a_field, l_lazy, l_fragment and modify_calc
            // are assigned on every call and replace whatever the caller put there. l_dbt_prop
            // uses the constant dbt_comment even when res carries a different comment, and sorts
            // the table by name.
            res.l_dbt_prop = new()
                {{ "comment", dbt_comment }, { "sort", cn_name }, { "title", dbt_comment } };
            // Only the eight columns of this table are listed; id and revision are given field
            // props below but are not in this list.
            res.a_field = new string[] {  // field props
                cn_name, cn_category, cn_description, cn_comments
				, cn_parameters, cn_par_names, cn_result, cn_function
            };
            res.l_field_prop ??= new();  // create a new l_field_prop if it does not exist
            #region add table field str_dim field props
            // Entries are added with Add, so the keys id, revision and the eight column names are
            // expected to be absent from l_field_prop when it was passed in already filled.
            res.l_field_prop.Add("id", new() { { "type_name", "int" } });
            res.l_field_prop.Add("revision", new() { { "comment", "revision counter" }, { "type_name", "int" } });
            res.l_field_prop.Add(cn_name, new()
            {
                { "max_len", 30 },
                { "comment", "Funktionsname (Schlüssel)" },
                { "head", "Funktionsname" },
                { "type_name", "string" },
            });
            res.l_field_prop.Add(cn_category, new()
            {
                { "max_len", 30 },
                { "comment", "Kategorie, Funktionsgruppenname" },
                { "head", "Kategorie" },
                { "type_name", "string" },
            });
            res.l_field_prop.Add(cn_description, new()
            {
                { "max_len", 80 },
                { "comment", "kurze Funktionsbeschreibung" },
                { "head", "Beschreibung" },
                { "type_name", "string" },
            });
            res.l_field_prop.Add(cn_comments, new()
            {
                { "comment", "Kommentare und ausführliche Funktionsbeschreibung" },
                { "head", "Kommentare" },
                { "style", "multiline" },
                { "type_name", "string" },
            });
            // The parameter dimensions are one semicolon-separated string in a 30-character
            // column; the "dim_list" style is only a key handed on to whatever code reads these
            // field props.
            res.l_field_prop.Add(cn_parameters, new()
            {
                { "max_len", 30 },
                { "comment", "Parameterdimensionen, mit Semikolons getrennt (dimensionslos = 1)" },
                { "head", "Parameterdimensionen" },
                { "style", "dim_list" },
                { "type_name", "string" },
            });
            res.l_field_prop.Add(cn_par_names, new()
            {
                { "max_len", 50 },
                { "comment", "Parameternamen, mit Semikolons getrennt" },
                { "head", "Parameternamen" },
                { "style", cn_par_names },
                { "type_name", "string" },
            });
            res.l_field_prop.Add(cn_result, new()
            {
                { "max_len", 30 },
                { "comment", "Ergebnisdimension (dimensionslos = 1)" },
                { "head", "Ergebnisdimension" },
                { "type_name", "string" },
            });
            // The function script field points at its sibling columns through dim_from, name_from,
            // par_from and par_name_from, so the code that shows or checks the script can read the
            // result dimension, function name, parameter dimensions and parameter names from the
            // same row.
            res.l_field_prop.Add(cn_function, new()
            {
                { "comment", "Funktionsskript im Klartext" },
                { "dim_from", cn_result },
                { "head", "Funktion" },
                { "name_from", cn_name },
                { "par_from", cn_parameters },
                { "par_name_from", cn_par_names },
                { "style", cn_function },
                { "type_name", "string" },
            });
            #endregion
            res.l_lazy = new();  // list of lazy fields (not yet loaded from db)
            res.l_fragment = new();  // list of text fragments
            res.modify_calc = do_modify_calc;
            // finish_create_prop runs last, after every member of res is filled.
            res.finish_create_prop();
            return res;
        }

        /// <summary>
        /// Installed as res.modify_calc; its body is empty, so this table leaves a to_calc
        /// unchanged.
        /// </summary>
        private static void do_modify_calc(to_calc calc)
        {
        }

        #region private data, name, Name, DbType starts with VARCHAR(x), x is actual byte length
        protected string _name = "";

        [Column(Storage = "_name", DbType = "VARCHAR(30) NOT NULL DEFAULT ''")]
        public string? name
        {
            // TrimEnd with an empty char array removes trailing whitespace, so the getter hides
            // padding that may come back from the VARCHAR column.
            get => _name.TrimEnd(Array.Empty<char>());
            set
            {
                // The value is trimmed first and then passed to cut_utf8_bytes with the column
                // width 30, so a trailing blank never counts against the limit; comparing the
                // result with _name means assigning the same text again raises no
                // OnPropertyChanged.
                string new_name = ts_tools.cut_utf8_bytes(value.TrimEnd(Array.Empty<char>()), 30);
                if (new_name != _name)
                {
                    _name = new_name;
                    OnPropertyChanged(cn_name);
                }
            }
        }
        #endregion

        #region private data, category, Category, DbType starts with VARCHAR(x), x is actual byte length
        protected string _category = "";

        [Column(Storage = "_category", DbType = "VARCHAR(30) NOT NULL DEFAULT ''")]
        public string? category
        {
            get => _category.TrimEnd(Array.Empty<char>());
            set
            {
                // Same scheme as name: trim trailing whitespace, cut with the limit 30 of the
                // VARCHAR(30) column, notify only on a real change.
                string new_category = ts_tools.cut_utf8_bytes(value.TrimEnd(Array.Empty<char>()), 30);
                if (new_category != _category)
                {
                    _category = new_category;
                    OnPropertyChanged(cn_category);
                }
            }
        }
        #endregion

        #region private data, description, Description, DbType starts with VARCHAR(x), x is actual byte length
        protected string _description = "";

        [Column(Storage = "_description", DbType = "VARCHAR(80) NOT NULL DEFAULT ''")]
        public string? description
        {
            get => _description.TrimEnd(Array.Empty<char>());
            set
            {
                // Here the limit is 80, matching VARCHAR(80) and the max_len of the description
                // field prop.
                string new_description = ts_tools.cut_utf8_bytes(value.TrimEnd(Array.Empty<char>()), 80);
                if (new_description != _description)
                {
                    _description = new_description;
                    OnPropertyChanged(cn_description);
                }
            }
        }
        #endregion

        #region private data, comments, Comments, DbType = "TEXT NOT NULL"
        protected string _comments = "";

        [Column(Storage = "_comments", DbType = "TEXT NOT NULL")]
        public string? comments
        {
            get => _comments;
            set
            {
                // TEXT column: the value is stored as given, with no trimming and no length cut;
                // only the change check and the notification apply.
                string new_comments = value;
                if (new_comments != _comments)
                {
                    _comments = new_comments;
                    OnPropertyChanged(cn_comments);
                }
            }
        }
        #endregion

        #region private data, parameters, Parameters, DbType starts with VARCHAR(x), x is actual byte length
        protected string _parameters = "";

        [Column(Storage = "_parameters", DbType = "VARCHAR(30) NOT NULL DEFAULT ''")]
        public string? parameters
        {
            get => _parameters.TrimEnd(Array.Empty<char>());
            set
            {
                // Limit 30 for the whole semicolon-separated list of parameter dimensions.
                string new_parameters = ts_tools.cut_utf8_bytes(value.TrimEnd(Array.Empty<char>()), 30);
                if (new_parameters != _parameters)
                {
                    _parameters = new_parameters;
                    OnPropertyChanged(cn_parameters);
                }
            }
        }
        #endregion

        #region private data, par_names, Par_names, DbType starts with VARCHAR(x), x is actual byte length
        protected string _par_names = "";

        [Column(Storage = "_par_names", DbType = "VARCHAR(50) NOT NULL DEFAULT ''")]
        public string? par_names
        {
            get => _par_names.TrimEnd(Array.Empty<char>());
            set
            {
                // Limit 50 for the semicolon-separated parameter names, the widest of the short
                // columns besides description.
                string new_par_names = ts_tools.cut_utf8_bytes(value.TrimEnd(Array.Empty<char>()), 50);
                if (new_par_names != _par_names)
                {
                    _par_names = new_par_names;
                    OnPropertyChanged(cn_par_names);
                }
            }
        }
        #endregion

        #region private data, result, Result, DbType starts with VARCHAR(x), x is actual byte length
        protected string _result = "";

        [Column(Storage = "_result", DbType = "VARCHAR(30) NOT NULL DEFAULT ''")]
        public string? result
        {
            get => _result.TrimEnd(Array.Empty<char>());
            set
            {
                // Limit 30, matching VARCHAR(30) of the result column.
                string new_result = ts_tools.cut_utf8_bytes(value.TrimEnd(Array.Empty<char>()), 30);
                if (new_result != _result)
                {
                    _result = new_result;
                    OnPropertyChanged(cn_result);
                }
            }
        }
        #endregion

        #region private data, function, Function, DbType = "LONGTEXT NOT NULL"
        protected string _function = "";

        [Column(Storage = "_function", DbType = "LONGTEXT NOT NULL")]
        public string? function
        {
            get => _function;
            set
            {
                // LONGTEXT column: the script is kept exactly as given, including leading and
                // trailing whitespace.
                string new_function = value;
                if (new_function != _function)
                {
                    _function = new_function;
                    OnPropertyChanged(cn_function);
                }
            }
        }
        #endregion

        #region string representation and db_prop properties
        /// <summary>
        /// Returns the base text followed by a space and the trimmed name, so an object whose name
        /// is "sin" shows as the base text plus " sin".
        /// </summary>
        public override string ToString()
        {
            string res = "";
            if (res == "")
            {
                res = base.ToString();
                res = res + " " + name;
            }
            return res;
        }

        public override to_db_prop prop()
        {
            // A per-object property set from a custom create_prop call wins; without one the
            // shared static_prop is used.
            return dynamic_prop ?? static_prop;
        }
        #endregion

        #region virtual first step finalization method (must be public, because called from outside)
        /// <summary>
        /// Adds nothing to the base finalization; it only forwards the call.
        /// </summary>
        public override void finalize()
        {
            base.finalize();
        }
        #endregion

        #region virtual calculation methods
        public override void copy_from(object src0)
        {
            // The source must be a to_dbt_functions; any other type makes the cast throw
            // InvalidCastException.
            to_dbt_functions src = (to_dbt_functions)src0;
            base.copy_from(src);
            // Backing fields are copied directly, so the setters' trimming, cutting and
            // OnPropertyChanged do not run, and the copy keeps the source text exactly.
            _name = src._name;
            _category = src._category;
            _description = src._description;
            _comments = src._comments;
            _parameters = src._parameters;
            _par_names = src._par_names;
            _result = src._result;
            _function = src._function;
            // dirty is taken from the source after all fields are set, so the copy reports the
            // same change state as its source.
            dirty = src.dirty;
        }
        #endregion

        #region field data access
        public override object? this[string field_name]
        {
            get
            {
                // The name is passed through ts_tools.lostr before being matched against the
                // lowercase constants; names that match none of them go to the base indexer, which
                // handles columns such as id and revision.
                switch (ts_tools.lostr(field_name))  // switch IS case sensitive
                {
                    // Reads go through the properties, so values from the fixed-width columns come
                    // back without trailing whitespace.
                    case cn_name: return name;
                    case cn_category: return category;
                    case cn_description: return description;
                    case cn_comments: return comments;
                    case cn_parameters: return parameters;
                    case cn_par_names: return par_names;
                    case cn_result: return result;
                    case cn_function: return function;
                    default: return base[field_name];
                }
            }
            set
            {
                switch (ts_tools.lostr(field_name))  // switch IS case sensitive
                {
                    case cn_name:
                        // Writes go through the properties, so trimming, length cutting and change
                        // notification apply; a value that is not a string makes the cast throw
                        // InvalidCastException.
                        name = (string?)value;
                        break;
                    case cn_category:
                        category = (string?)value;
                        break;
                    case cn_description:
                        description = (string?)value;
                        break;
                    case cn_comments:
                        comments = (string?)value;
                        break;
                    case cn_parameters:
                        parameters = (string?)value;
                        break;
                    case cn_par_names:
                        par_names = (string?)value;
                        break;
                    case cn_result:
                        result = (string?)value;
                        break;
                    case cn_function:
                        function = (string?)value;
                        break;
                    default: base[field_name] = value; break;
                }
            }
        }
        #endregion

        #region database 'as_sql_string' accessor
        public override string as_sql_string(string field_name)
        {
            // Quotes the raw backing fields rather than the trimmed properties, so the SQL text
            // contains exactly what is stored.
            switch (ts_tools.lostr(field_name))  // switch IS case sensitive
            {
                case cn_name: return ts_tools.quote_sql_string(_name);
                case cn_category: return ts_tools.quote_sql_string(_category);
                case cn_description: return ts_tools.quote_sql_string(_description);
                case cn_comments: return ts_tools.quote_sql_string(_comments);
                case cn_parameters: return ts_tools.quote_sql_string(_parameters);
                case cn_par_names: return ts_tools.quote_sql_string(_par_names);
                case cn_result: return ts_tools.quote_sql_string(_result);
                case cn_function: return ts_tools.quote_sql_string(_function);
                default: return base.as_sql_string(field_name);
            }
        }
        #endregion

        #region db access
        public override void odbc2obj(string field_name, object o)
        {
            // Values read from the database are written straight into the backing fields through
            // get_string, without the setters, so loading raises no OnPropertyChanged and no
            // length cut is applied.
            switch (ts_tools.lostr(field_name))  // switch IS case sensitive
            {
                case cn_name: _name = get_string(o); break;
                case cn_category: _category = get_string(o); break;
                case cn_description: _description = get_string(o); break;
                case cn_comments: _comments = get_string(o); break;
                case cn_parameters: _parameters = get_string(o); break;
                case cn_par_names: _par_names = get_string(o); break;
                case cn_result: _result = get_string(o); break;
                case cn_function: _function = get_string(o); break;
                default: base.odbc2obj(field_name, o); break;
            }
        }

        public override object? obj2odbc(string field_name)
        {
            // Returns the raw backing fields for writing to the database, the counterpart of
            // odbc2obj.
            switch (ts_tools.lostr(field_name))  // switch IS case sensitive
            {
                case cn_name: return _name;
                case cn_category: return _category;
                case cn_description: return _description;
                case cn_comments: return _comments;
                case cn_parameters: return _parameters;
                case cn_par_names: return _par_names;
                case cn_result: return _result;
                case cn_function: return _function;
                default: return base.obj2odbc(field_name);
            }
        }

        public override bool is_loaded(string field_name)
        {
            // This table declares no lazy fields (l_lazy is created empty in create_prop), so
            // every name is answered by the base class.
            switch (ts_tools.lostr(field_name))  // switch IS case sensitive
            {
                default: return base.is_loaded(field_name);
            }
        }
        #endregion

        #region dictionary access to parameters
        public override Dictionary<string, object?> as_dict()
        {
            // Starts from the base dictionary and adds one entry per column under its cn_ key,
            // using the raw backing fields.
            Dictionary<string, object?> res = base.as_dict();
            ts_tools.set_dict(res, cn_name, _name);
            ts_tools.set_dict(res, cn_category, _category);
            ts_tools.set_dict(res, cn_description, _description);
            ts_tools.set_dict(res, cn_comments, _comments);
            ts_tools.set_dict(res, cn_parameters, _parameters);
            ts_tools.set_dict(res, cn_par_names, _par_names);
            ts_tools.set_dict(res, cn_result, _result);
            ts_tools.set_dict(res, cn_function, _function);
            return res;
        }

        public override void extract_dict(Dictionary<string, object?> d)
        {
            // Each backing field is passed by ref so try_get_dict can overwrite it from d; the
            // setters are bypassed, so no trimming, cutting or change notification happens here.
            base.extract_dict(d);
            ts_tools.try_get_dict(d, cn_name, ref _name);
            ts_tools.try_get_dict(d, cn_category, ref _category);
            ts_tools.try_get_dict(d, cn_description, ref _description);
            ts_tools.try_get_dict(d, cn_comments, ref _comments);
            ts_tools.try_get_dict(d, cn_parameters, ref _parameters);
            ts_tools.try_get_dict(d, cn_par_names, ref _par_names);
            ts_tools.try_get_dict(d, cn_result, ref _result);
            ts_tools.try_get_dict(d, cn_function, ref _function);
        }
        #endregion
    }
}
