using System;
using System.Collections.Generic;
using System.Data.Odbc;
using System.Globalization;

namespace ns_tools {
	/// <summary>
	/// Reads the rows of a table in pages, forwards or backwards, in the order of the sort field and then id. A page
	/// that goes on from a record starts after it by a keyset condition (to_sql_relation) on these two fields, so no
	/// row is counted over. filter is an SQL condition on the rows, in which the table is called self.
	/// </summary>
	public class to_db_reader<T>: ti_read_dlist<T> where T: to_db_ {
		/// <summary>
		/// The ODBC connection stays owned by the caller; the reader only runs queries on it and
		/// never opens or closes it.
		/// </summary>
		readonly OdbcConnection connection;
		readonly to_db_prop prop;
		string sort = "";
		public string filter = "";
		/// <summary> the rows that step_forward and step_backward read with one query </summary>
		public int page_size = 100;

		public to_db_reader(OdbcConnection connection, to_db_prop prop) {
			this.connection = connection;
			this.prop = prop;
		}

		/// <summary> the records after tgt (from it on when not greater; from the first or, reverse, the last when tgt is null); the grid's reading leaves the lazy fields out </summary>
		public tq_read_result read(object tgt, int count, bool reverse, Func<object, bool> f_get, bool greater = true) {
			return read(tgt as to_db_, count, reverse, f_get, greater, true);
		}

		/// <summary>
		/// Asks for count + 1 rows, so one row past the page tells end_of_batch (more rows follow)
		/// from end_of_file. A negative count reads every row in one query.
		/// </summary>
		tq_read_result read(to_db_ tgt, int count, bool reverse, Func<object, bool> f_get, bool greater, bool lazy) {
			var r = relation(tgt);
			// The keyset condition applies only when tgt is given. With count 100 the query reads
			// up to 101 rows.
			string sql = $"SELECT self.* FROM `{prop.n_dbt}` self{where(tgt == null ? "" : ts_db_tools.sql_concat_relation(r, reverse, greater))}"
				+ ts_db_tools.sql_order(r, reverse) + (count < 0 ? "" : " LIMIT " + (count + 1)) + ";";
			var res = tq_read_result.end_of_file;
			// Set before any record below is created or read.
			prop.lazy_connection = connection;
			connection.odbc_read(sql, rdr => {
				for(int n = 0; rdr.Read(); n++) {
					// The extra row is never handed to f_get; it only shows that another page
					// exists. With a negative count n never equals count.
					if(n == count) {
						res = tq_read_result.end_of_batch;
						return;
					}
					var rec = (T)prop.create_dbt_object();
					rec.Read(rdr, lazy);
					// f_get returning true ends the read at once; the remaining rows are not
					// turned into records.
					if(f_get(rec)) {
						res = tq_read_result.found_or_aborted;
						return;
					}
				}
			});
			return res;
		}

		/// <summary> the keyset of the sort order; the values are those of tgt </summary>
		to_sql_relation[] relation(to_db_ tgt) {
			var l = new List<to_sql_relation>();
			// Sorting by id itself would put id twice in the keyset, so then id alone is used. The
			// comparison ignores ASCII case.
			if(sort != "" && ts_tools.lostr(sort) != to_db_.cn_id) {
				l.Add(new to_sql_relation { n_field = sort, s_value = tgt == null ? "" : literal(tgt.obj2odbc(sort)) });
			}
			// id is always the last key, so the order is total and a page can resume exactly after
			// tgt, even among equal sort values.
			l.Add(new to_sql_relation { n_field = to_db_.cn_id, s_value = tgt == null ? "" : literal(tgt.id) });
			return l.ToArray();
		}

		/// <summary>
		/// Formats a value for SQL text in the invariant culture, so decimals always use '.'.
		/// double and float must come before IFormattable because they are IFormattable too. "R"
		/// keeps every digit, so the keyset compares against the exact stored number.
		/// </summary>
		static string literal(object o) {
			switch(o) {
			case null: return "NULL";
			case string s: return s.quote_sql_string();
			case DateTime d: return d.ToString("yyyy-MM-dd HH:mm:ss.ffffff", CultureInfo.InvariantCulture).quote_sql_string();
			case bool b: return b ? "1" : "0";
			case double x: return x.ToString("R", CultureInfo.InvariantCulture);
			case float x: return x.ToString("R", CultureInfo.InvariantCulture);
			case IFormattable f: return f.ToString(null, CultureInfo.InvariantCulture);
			default: return o.ToString().quote_sql_string();
			}
		}

		string where(string condition) {
			string c = ts_db_tools.sql_and(filter, condition);
			return c == "" ? "" : " WHERE " + c;
		}

		int count(string condition) {
			int n = 0;
			// Convert.ToInt32 takes whichever integer or decimal type the driver returns for
			// COUNT(*).
			connection.odbc_read($"SELECT COUNT(*) FROM `{prop.n_dbt}` self{where(condition)};", r => {
				r.Read();
				n = Convert.ToInt32(r.GetValue(0));
			});
			return n;
		}

		/// <summary> the number of rows the filter lets through </summary>
		public int Count() {
			return count("");
		}

		/// <summary> a stored field can order the rows </summary>
		public bool sortable(string tag) {
			return !string.IsNullOrEmpty(tag) && prop.l_field_prop.ContainsKey(ts_tools.lostr(tag))
				&& !prop.get_fd_calculated(tag) && !prop.get_fd_is_function(tag);
		}

		/// <summary> orders the rows by tag, then id (by id only when tag cannot order them) </summary>
		public void set_sort(string tag) {
			sort = sortable(tag) ? tag : "";
		}

		/// <summary> the first record for which f is true, stepping through all records page by page; whole records </summary>
		public T step_forward(Func<T, bool> f) {
			return step(f, false);
		}

		public T step_backward(Func<T, bool> f) {
			return step(f, true);
		}

		/// <summary>
		/// Each page starts after the last record seen. found is reset on every record, so it is
		/// null unless the record that stopped the read matched. The loop ends on a match or when a
		/// page comes back short. Records are read whole (lazy false).
		/// </summary>
		T step(Func<T, bool> f, bool reverse) {
			T last = null, found = null;
			while(read(last, page_size, reverse, o => {
				last = (T)o;
				found = f(last) ? last : null;
				return found != null;
			}, true, false) == tq_read_result.end_of_batch) { }
			return found;
		}

		/// <summary> the row of item is there and the filter lets it through </summary>
		public bool contains(T item) {
			// id 0 gives false without a query.
			return item != null && item.id != 0 && count("self.`" + to_db_.cn_id + "` = " + item.id) > 0;
		}
	}
}
