using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.Odbc;
using System.Globalization;
using System.Linq;
using System.Text;

namespace ns_tools {
	/// <summary>
	/// Base of every database record. A subclass handles its own columns in the virtual members and hands the
	/// others on to these, which know id and revision. An update only hits the revision that was read (optimistic
	/// locking) and counts it up. The table and its fields are described by prop().
	/// </summary>
	public abstract class to_db_: INotifyPropertyChanged, ti_ini_dict, ti_copy_from {
		public const string cn_id = "id";
		public const string cn_revision = "revision";

		public int id { get; set; }
		public int revision { get; set; }
		public bool dirty { get; set; }
		/// <summary> the table description of a record made by a to_db_prop other than the class's static_prop </summary>
		public to_db_prop dynamic_prop { get; set; }
		/// <summary> the record's own functions for its formulas (add_fn, to_db_prop.add_rec_fields) </summary>
		public Dictionary<to_function_signature, to_function_signature> local_function_dict = new Dictionary<to_function_signature, to_function_signature>();
		/// <summary> the lazy fields that Read left out </summary>
		HashSet<string> l_not_loaded;

		public event PropertyChangedEventHandler PropertyChanged;

		public abstract to_db_prop prop();

		/// <summary>
		/// Any property change marks the record dirty.
		/// </summary>
		protected void OnPropertyChanged(string name) {
			dirty = true;
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
		}

		/// <summary> runs when the fields are loaded (Read, dict2dbt_obj): the record is as stored </summary>
		public virtual void finalize() {
			dirty = false;
		}

		public virtual void copy_from(object src0) {
			var src = (to_db_)src0;
			id = src.id;
			revision = src.revision;
			dirty = src.dirty;
		}

		static ArgumentException unknown(string field_name) => new ArgumentException("unknown field: " + field_name, nameof(field_name));

		public virtual object this[string field_name] {
			get {
				// Case labels must be in the form that ts_tools.lostr gives, or the field will not
				// match.
				switch(ts_tools.lostr(field_name)) {
				case cn_id: return id;
				case cn_revision: return revision;
				default: throw unknown(field_name);
				}
			}
			set {
				switch(ts_tools.lostr(field_name)) {
				case cn_id: id = Convert.ToInt32(value); break;
				case cn_revision: revision = Convert.ToInt32(value); break;
				default: throw unknown(field_name);
				}
			}
		}

		public virtual string as_sql_string(string field_name) {
			return Convert.ToString(obj2odbc(field_name), CultureInfo.InvariantCulture);
		}

		/// <summary> a column that the class does not know (added to the table later) is left out </summary>
		public virtual void odbc2obj(string field_name, object o) {
			switch(ts_tools.lostr(field_name)) {
			case cn_id: id = Convert.ToInt32(o); break;
			case cn_revision: revision = Convert.ToInt32(o); break;
			}
		}

		public virtual object obj2odbc(string field_name) {
			switch(ts_tools.lostr(field_name)) {
			case cn_id: return id;
			case cn_revision: return revision;
			default: throw unknown(field_name);
			}
		}

		public virtual bool is_loaded(string field_name) {
			// A null l_not_loaded means every field is loaded.
			return l_not_loaded == null || !l_not_loaded.Contains(ts_tools.lostr(field_name));
		}

		public virtual Dictionary<string, object> as_dict() {
			return new Dictionary<string, object> {{ cn_id, id }, { cn_revision, revision }};
		}

		public virtual void extract_dict(Dictionary<string, object> d) {
			// Keys missing from d leave id and revision as they are.
			int i = id, r = revision;
			ts_tools.try_get_dict(d, cn_id, ref i);
			ts_tools.try_get_dict(d, cn_revision, ref r);
			id = i;
			revision = r;
		}

		/// <summary> the name a user knows the record by: its value of the table's sort field </summary>
		public virtual string standard_name => get_string(this[prop().get_td_sort()]);

		public override string ToString() {
			return prop()?.n_dbt + "#" + id;
		}

		/// <summary> an ODBC value as text; NULL is "" </summary>
		public static string get_string(object o) {
			if(o == null || o is DBNull) return "";
			if(o is byte[] b) return Encoding.UTF8.GetString(b);
			return Convert.ToString(o, CultureInfo.InvariantCulture);
		}

		/// <summary> gives the value of an article: (article number, calculated field name) → price (Dim) or description; set by the program </summary>
		public static Func<string, string, object> f_id_access = null;

		/// <summary>
		/// A calculated field with idx_from: its index field (style id_ref, id_from) holds the 0-based position of an
		/// article number in the ';'-separated list of the id_list field; f_id_access gives that article's value.
		/// default(T), null for Dim, when there is none.
		/// </summary>
		protected T do_id_access<T>(string calculated_field) {
			var p = prop();
			var n_idx = p.get_fd_string(calculated_field, to_db_prop.fd_idx_from);
			var a_id = get_string(this[p.get_fd_string(n_idx, to_db_prop.fd_id_from)]).Split(';').Select(s => s.Trim()).ToArray();
			// Returns default when there is no access function, the index is not an integer or is
			// out of range, or the id is empty. For example, with the id_list "A; B;C" and index
			// 1, the id is "B".
			if(f_id_access == null || !int.TryParse(get_string(this[n_idx]).Trim(), out int i) || i < 0 || i >= a_id.Length || a_id[i] == "") {
				return default;
			}
			// A value of any other type than T also gives default.
			return f_id_access(a_id[i], calculated_field) is T v ? v : default;
		}

		/// <summary> registers a compiled function of the record (f null removes it); par_dims: units of the parameters, ';'-separated </summary>
		protected void add_fn(string name, int nr_par, Delegate f, string par_dims) {
			var sig = new to_function_signature { name = name, nr_par = nr_par, f = f, src_dim = par_dims, category = "record" };
			// Remove first, because Dictionary.Add throws when the signature is already present.
			local_function_dict.Remove(sig);
			if(f != null) local_function_dict.Add(sig, sig);
		}

		/// <summary> what the formulas of all records may use besides their own fields and functions; set by the program </summary>
		public static Action<to_calc> f_modify_calc = null;

		/// <summary> the common part of the records' calc hooks (to_db_prop.modify_calc) </summary>
		protected static void modify_calc(to_calc calc) {
			f_modify_calc?.Invoke(calc);
		}

		/// <summary> a to_calc over the fields and functions of this record, with the calc hook of its table </summary>
		public to_calc sql_calc() {
			return prop().create_calc(this);
		}

		/// <summary> loads the current row; with lazy the lazy fields of the table are left out </summary>
		public void Read(OdbcDataReader r, bool lazy) {
			var p = prop();
			// Reset so that fields left out by an earlier lazy Read are not still reported as
			// unloaded.
			l_not_loaded = null;
			for(int i = 0; i < r.FieldCount; i++) {
				string n = r.GetName(i);
				if(lazy && p.get_fd_is_lazy(n)) {
					(l_not_loaded = l_not_loaded ?? new HashSet<string>()).Add(ts_tools.lostr(n));
				} else {
					odbc2obj(n, r.GetValue(i));
				}
			}
			// Runs after all the odbc2obj calls, so the dirty flag those may have set is cleared.
			finalize();
		}

		public void dict2dbt_obj(Dictionary<string, object> d) {
			extract_dict(d);
			finalize();
		}

		/// <summary> the stored fields: those of the table without id, revision, calculated and not loaded ones </summary>
		List<string> l_column() {
			var p = prop();
			// Fields that were not loaded are excluded, so an update does not overwrite them with
			// values that were never read.
			return p.l_field_prop.Keys.Where(n => n != cn_id && n != cn_revision && !p.get_fd_calculated(n) && is_loaded(n)).ToList();
		}

		/// <summary> runs sql with the fields of l as its ? parameters; gives the number of rows hit </summary>
		int execute(OdbcConnection con, string sql, to_db_transaction transaction, List<string> l) {
			ts_db_tools.pre_odbc_command(con, sql);
			Exception e = null;
			try {
				using(var cmd = new OdbcCommand(sql, con)) {
					cmd.Transaction = transaction?.transaction;
					// Parameters are positional, so their order must match the ? marks in sql. A
					// null value is sent as DBNull.
					foreach(var n in l) cmd.Parameters.AddWithValue(n, obj2odbc(n) ?? DBNull.Value);
					ts_db_tools.in_odbc_command(con, sql);
					return cmd.ExecuteNonQuery();
				}
			} catch(Exception ex) {
				e = ex;
				throw;
			} finally {
				// The post hook receives the exception, or null on success.
				ts_db_tools.post_odbc_command(con, sql, e);
			}
		}

		/// <summary> stores the record as a new row; id becomes the new row's id, revision 0 </summary>
		public void insert(OdbcConnection con, to_db_transaction transaction = null) {
			var l = l_column();
			// For example, fields a and b give INSERT INTO `t` (`revision`, `a`, `b`) VALUES (0,
			// ?, ?);
			execute(con, $"INSERT INTO `{prop().n_dbt}` (`{cn_revision}`{string.Concat(l.Select(n => ", `" + n + "`"))}) VALUES (0{string.Concat(l.Select(n => ", ?"))});", transaction, l);
			// LAST_INSERT_ID() is per connection, so it must run on the same con right after the
			// insert.
			ts_db_tools.odbc_read(con, "SELECT LAST_INSERT_ID();", r => { r.Read(); id = Convert.ToInt32(r.GetValue(0)); }, transaction);
			revision = 0;
			dirty = false;
		}

		/// <summary> stores the record over its row if that still has the revision read; throws DBConcurrencyException if not </summary>
		public void update(OdbcConnection con, to_db_transaction transaction = null) {
			var l = l_column();
			// For example, with id 7 and revision 3, the row is set to revision 4 only if it still
			// has revision 3.
			string sql = $"UPDATE `{prop().n_dbt}` SET `{cn_revision}` = `{cn_revision}` + 1{string.Concat(l.Select(n => ", `" + n + "` = ?"))} WHERE `{cn_id}` = {id} AND `{cn_revision}` = {revision};";
			// A count other than 1 means the row was changed or deleted since it was read.
			if(execute(con, sql, transaction, l) != 1) {
				throw new DBConcurrencyException($"{this} not stored: changed or deleted by someone else since revision {revision} was read");
			}
			// Mirrors the increment the SQL statement made, so the next update matches the row.
			revision++;
			dirty = false;
		}

		public void delete(OdbcConnection con, to_db_transaction transaction = null) {
			prop().delete_rec(con, id, transaction);
			// id is reset to 0; revision is left unchanged.
			id = 0;
		}
	}

	public class to_db_transaction {
		public readonly OdbcTransaction transaction;

		public to_db_transaction(OdbcConnection con) {
			transaction = con.BeginTransaction();
		}
	}

	/// <summary> one sort column of a keyset page and the value (an SQL literal) of the row where the page starts </summary>
	public class to_sql_relation {
		public bool active = true;
		public string n_field = "";
		public string s_value = "";
		public bool descending = false;

		string column => "`" + n_field + "`";

		/// <summary>
		/// reverse flips the direction, so the same relation can page backwards.
		/// </summary>
		bool down(bool reverse) => descending != reverse;

		/// <summary>
		/// s_value is inserted as it is, so it must already be an SQL literal.
		/// </summary>
		public string relation_gt(bool reverse) => column + (down(reverse) ? " < " : " > ") + s_value;

		public string relation_ge(bool reverse) => column + (down(reverse) ? " <= " : " >= ") + s_value;

		public string relation_eq() => column + " = " + s_value;

		public string order(bool reverse) => column + (down(reverse) ? " DESC" : " ASC");
	}

	/// <summary> an entry of a selection list: the item and how it is shown </summary>
	public class to_cmb_item<T> {
		public T item;
		public Func<T, string> f;

		public to_cmb_item(T item, Func<T, string> f) {
			this.item = item;
			this.f = f;
		}

		/// <summary>
		/// Throws when f is null.
		/// </summary>
		public override string ToString() => f(item);
	}
}
