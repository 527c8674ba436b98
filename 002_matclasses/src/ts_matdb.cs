/*
 * Finds an installed MariaDB ODBC driver in the registry, builds the connection string from it,
 * and fills the global 1D tables, 2D tables and functions in to_calc from one local JSON cache per
 * database table. init_db decides whether the database is used; if no driver is found or opening
 * fails, dbt_is_local is set and the caches get an empty connection string. Each load_ method
 * clears its target dictionary and then installs every cached record. The first exception stops
 * that loop and shows one error box naming the record being read. The col_desc classes turn parsed
 * JSON dictionaries into typed column and grid data.
 */
using System;
using System.Collections.Generic;
using System.Data.Odbc;
using System.IO;
using System.Linq;
using Microsoft.Win32;
using ns_tools;
using fastJSON;

namespace ns_mat_classes {
    public static class ts_matdb {
        public const string default_con = "SERVER=192.168.44.21;DB=hwtdb;UID=<user>;PWD=<password>;sqlservermode=True;";
        /// <summary>
        /// Keeps the registered ODBC driver names that contain "MariaDB" in any case, sorts them
        /// descending by string order and takes the first. For "MariaDB ODBC 3.0 Driver" and
        /// "MariaDB ODBC 3.1 Driver" it picks 3.1. With no match, FirstOrDefault yields null, which
        /// is passed to ts_tools.if_s0.
        /// </summary>
        public static string get_dbt_driver() {
            List<string> l_driver_list = GetSystemDriverList();
            var l = from driver in l_driver_list where driver.IndexOf("MariaDB", StringComparison.OrdinalIgnoreCase) >= 0 select driver;
            var lo = from driver in l orderby driver descending select driver;
            string s = lo.FirstOrDefault();
            return ts_tools.if_s0(s);
        }

        // Verbindungsstring
        public static string s_dbt_driver = get_dbt_driver();

        /// <summary>
        /// An empty driver name returns con unchanged. Otherwise "Driver={name};" is put in front,
        /// so the ODBC manager knows which driver to load.
        /// </summary>
        public static string get_constr(string con) {
            return s_dbt_driver=="" ? con : "Driver={" + s_dbt_driver + "};" + con;
        }
        /// <summary>
        /// Static field initializers run in textual order, so s_dbt_driver is already set when this
        /// runs; placing constr above it would build the string from an unset driver.
        /// </summary>
        public static string constr = get_constr(default_con);

        // zu verwendendes Caching-Directory

        public static string n_cache_dir = Directory.CreateDirectory(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), @"cybemex\dbt_cache")).FullName;

        #region Datenbank-Zugriff via ODBC

        // Datenbank-Verbindung via ODBC.
        public static OdbcConnection connection { get; set; }

        /// <summary>
        /// Set to true by init_db when no driver exists or opening fails; no code here sets it back
        /// to false, so local mode lasts for the rest of the process.
        /// </summary>
        public static bool dbt_is_local = false;
        #endregion

        #region Registry-Abfragen
        /// <summary>
        /// Extension method that walks a chain of subkey names. It returns null if the start key is
        /// null or any step is missing, otherwise the last subkey opened.
        /// </summary>
        public static RegistryKey OpenSubKey(this RegistryKey key, params string[] keys) {
            var subKey = key;
            if (subKey != null) {
                foreach (var skey in keys) {
                    var nextSubKey = subKey.OpenSubKey(skey);
                    // Closes each intermediate key once the next one is open, so only the returned
                    // key stays open. The caller's own starting key is never closed here.
                    if (subKey != key)
                        try {
                            subKey.Close();
                        } catch { }
                    subKey = nextSubKey;
                    if (subKey == null)
                        break;
                }
            }
            return subKey;
        }

        public static List<string> GetSystemDriverList() {
            var result = new List<string>();
            // The value names under "ODBC Drivers" are the installed driver names, which is all
            // get_dbt_driver needs.
            var driversKey = Registry.LocalMachine.OpenSubKey("Software", "ODBC", "ODBCINST.INI", "ODBC Drivers");
            // Should never be null, however, who knows...
            if (driversKey != null) {
                foreach (var driverName in driversKey.GetValueNames())
                    result.Add(driverName);
                try {
                    driversKey.Close();
                } catch { }
            }

            return result;
        }
        #endregion

        #region Operationen
        /// <summary>
        /// Datenbank initialisieren. Datenbank-Verbindung aufmachen, falls noch nicht schon vorher geschehen.
        /// </summary>
        public static void init_db(bool exit_program = false) {
            // Without a MariaDB driver the program runs from the local caches only.
            if (s_dbt_driver == "") {
                dbt_is_local = true;
                connection = null;
                return;
            }
            // Makes repeated calls cheap: after the first successful open, or once local mode is
            // set, nothing is retried.
            if (dbt_is_local || connection != null)
                return;
            try {
                connection = new OdbcConnection(constr);
                ts_db_tools.open_con(connection, null, exit_program);
            } catch {
                dbt_is_local = true;
                connection = null;
            }
        }

        /// <summary>
        /// Builds a throwaway T only to read its table name n_dbt, which also names the cache file,
        /// e.g. "&lt;n_dbt&gt;.json" in n_cache_dir. In local mode the empty connection string is
        /// passed to the cache.
        /// </summary>
        public static to_local_dbt_cache<T> create_dbt_cache<T>() where T : to_db_, new() {
            var obj = ts_tools.create_object<T>();
            var ops = obj.prop();
            return new to_local_dbt_cache<T>(dbt_is_local ? "" : ts_matdb.constr, Path.Combine(n_cache_dir, ops.n_dbt + ".json"));
        }

        public static void load_global_tables_and_functions() {
            load_global_tables();
            load_global_tables_2d();
            load_global_functions();
        }

        public static void load_global_tables() {
            init_db();
            var cache = create_dbt_cache<to_dbt_tables>();

            string des = "";
            string col_name = "";
            try {
                // Clearing first lets a reload start from scratch; after an exception the
                // dictionary keeps only the records installed so far.
                to_calc.global_table_dict.Clear();
                foreach (var rec in cache.cache) {
                    des = rec.name;
                    install_global_table(rec, ref col_name);
                } 
            } catch (Exception ex) {
                // col_name is non-empty only if the failure happened inside a column, because
                // install_global_table resets it after each finished column. A fault in column "p"
                // of table "steel" gives "Beim Lesen der Tabelle steel / p".
                ts_ui_tools.exception_box(ex, des == "" ? "" : "Beim Lesen der Tabelle " + des +
                (col_name == "" ? "" : " / " + col_name));
            }
        }

        /// <summary>
        /// Records with an empty table string, or whose JSON is not an object, are skipped
        /// silently.
        /// </summary>
        static void install_global_table(to_dbt_tables rec, ref string col_name ) {
            string t = rec.table;
            if (t=="") {
                return;
            }
            
            if (!(fastJSON.JSON.Parse(t) is Dictionary<string,object> d)) {
                return; 
            }

            // ein table wird immer in einem rechteckigen format übergeben.
            to_calc.to_table table = new to_calc.to_table();
            // Each key is a column name and its value must itself be a JSON object; any other
            // value makes the cast throw, which load_global_tables reports.
            foreach (var colkv in d) {
                col_name = colkv.Key;
                // in der db sind die Tabellen in d als Dictionary verpackt.
                Dictionary<string, object> dcol = (Dictionary<string, object>) colkv.Value;
                to_table_col_desc tcol = new to_table_col_desc();
                tcol.extract_dict(dcol);
                // im Moment können nur Zahlspalten geladen werden
                if (tcol.is_number) {
                    to_calc.to_column collcol = new to_calc.to_column();
                    collcol.dim = tcol.dim;
                    collcol.l.AddRange(tcol.data.Select(v => (double)v));
                    table.l_column.Add(colkv.Key, collcol);
                }
                col_name = "";
            }
            // Add throws on a name already present. The caller catches this, and the remaining
            // records are not loaded.
            to_calc.global_table_dict.Add(rec.name, table);
        }

        public static void load_global_tables_2d() {
            init_db();
            var cache = create_dbt_cache<to_dbt_tables_2d>();

            string des = "";
            try {
                to_calc.global_table_2d_dict.Clear();
                foreach (var rec in cache.cache) {
                    des = rec.name;
                    install_global_table_2d(rec);
                }
            } catch (Exception ex) {
                ts_ui_tools.exception_box(ex, des == "" ? "" : "Beim Lesen der 2d-Tabelle " + des);
            }
        }

        /// <summary>
        /// The axes and the grid come from the JSON, but the three dim values come from the
        /// record's own fields.
        /// </summary>
        static void install_global_table_2d(to_dbt_tables_2d rec) {
            string t = rec.table;
            if (t == "") {
                return;
            }

            if (!(fastJSON.JSON.Parse(t) is Dictionary<string, object> d)) {
                return;
            }

            to_calc.to_table_2d table = new to_calc.to_table_2d();
            var tcol_desc = new to_table_2d_desc();
            tcol_desc.extract_dict(d);
            table.l_x = tcol_desc.data_x;
            table.l_y = tcol_desc.data_y;
            table.l = tcol_desc.data;
            table.dim_x = rec.dim_x;
            table.dim_y = rec.dim_y;
            table.dim = rec.dim;
            // As with 1D tables, a duplicate name throws and ends loading in
            // load_global_tables_2d.
            to_calc.global_table_2d_dict.Add(rec.name, table);
        }

        public static void load_global_functions() {
            init_db();
            var cache = create_dbt_cache<to_dbt_functions>();

            string des = "";
            try {
                to_calc.global_function_dict.Clear();
                foreach (var rec in cache.cache) {
                    des = rec.name;
                    install_global_function(rec);
                }
            } catch (Exception ex) {
                ts_ui_tools.exception_box(ex, des == "" ? "" : "Beim Lesen der Funktion " + des);
            }
        }

        /// <summary>
        /// The parameter count is the number of entries get_fd_all_par returns for the "function"
        /// field. Each function gets its own Calculator instance.
        /// </summary>
        static void install_global_function(to_dbt_functions rec) {
            List<string> l = to_dbt_functions.static_prop.get_fd_all_par("function", rec);
            int n_par = l.Count;
            Calculator ec = new Calculator();
            ts_tools.double_add(to_calc.global_function_dict, new to_function_signature() {
                name = rec.name, category = rec.category, 
                description = rec.description, nr_par = n_par, src_dim = rec.parameters, res_dim = rec.result,
                f = rec.function, ec = ec });
        }

#endregion
    }
   

    // die col_desc-Klasse für matd, ohne die Daten
    public class to_table_col_desc_base {
        /// <summary>
        /// Copies only the descriptive fields; data lives in the derived class and is not copied.
        /// </summary>
        public void copy_from(to_table_col_desc_base x) {
            name = x.name;
            dim = x.dim;
            comment = x.comment;
            is_number = x.is_number;
        }
        public string name = "";
        public string dim = "";
        public string comment = "";
        /// <summary>
        /// Defaults to true, so a column whose JSON has neither flag is read as numeric.
        /// </summary>
        public bool is_number = true;
    }

    
    // zum Installieren von Tabellen aus der Datenbank.

    public class to_table_col_desc:to_table_col_desc_base, ns_tools.ti_ini_dict {
        public List<object> data = null;
        const string en_dim = "dim";
        const string en_comment = "comment";
        const string en_is_data = "is_data";
        const string en_is_number = "is_number";
        const string en_data = "data";

        public Dictionary<string, object> as_dict() {
            var d = new Dictionary<string, object>();
            d.Add(en_dim, dim);
            d.Add(en_comment, comment);
            d.Add(en_is_number, is_number);
            d.Add(en_data, data);
            return d;
        }
        /// <summary>
        /// is_data is read before is_number, so when both keys are present is_number decides.
        /// as_dict writes only is_number.
        /// </summary>
        public void extract_dict(Dictionary<string, object> d) {
            ts_tools.try_get_dict(d, en_dim, ref dim);
            ts_tools.try_get_dict(d, en_comment, ref comment);
            ts_tools.try_get_dict(d, en_is_data, ref is_number);
            ts_tools.try_get_dict(d, en_is_number, ref is_number);
            // Starting from an empty list means a missing "data" key yields an empty column, not
            // null.
            List<object> l = new List<object>();
            ts_tools.try_get_dict(d, en_data, ref l);
            data = new List<object>();
            // JSON numbers, integer or not, become double (5 becomes 5.0); in text columns each
            // value is cast to string, so a non-string entry throws InvalidCastException.
            if (is_number) {
                foreach (object o in l) {
                    data.Add(Convert.ToDouble(o));
                }
            } else {
                foreach (object o in l) {
                    data.Add((string)o);
                }
            }
        }
    } // to_table_col_desc 

    public class to_table_2d_desc : ti_ini_dict {
        public List<double> data_x = new List<double>();
        public List<double> data_y = new List<double>();
        public List<List<double>> data = new List<List<double>>();
        const string en_data_x = "data_x";
        const string en_data_y = "data_y";
        const string en_data = "data";

        public Dictionary<string, object> as_dict() {
            var d = new Dictionary<string, object>();
            d.Add(en_data_x, data_x);
            d.Add(en_data_y, data_y);
            d.Add(en_data, data);
            return d;
        }
        /// <summary>
        /// The lists are renewed before reading, so a missing key leaves an empty axis, not values
        /// from an earlier call.
        /// </summary>
        public void extract_dict(Dictionary<string, object> d) {
            data_x = new List<double>();
            ts_tools.try_get_dict(d, en_data_x, ref data_x);
            data_y = new List<double>();
            ts_tools.try_get_dict(d, en_data_y, ref data_y);
            data = new List<List<double>>();
            List<List<object>> l = new List<List<object>>();
            
            // Each row is converted to doubles on its own. Row lengths are not checked against the
            // axes, so ragged rows pass through as they are.
            if(ts_tools.try_get_dict (d, en_data, ref l)) {
                foreach (List<object> line in l) {
                    var lnew = new List<double>();
                    foreach (var item in line) {
                        lnew.Add(Convert.ToDouble(item));
                    }
                    data.Add(lnew);
                }
            }
        }
    } // to_table_2d_desc 
} // ns_mat_clases
