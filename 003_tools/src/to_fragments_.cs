/*
 * Maps one row of a table of numbered text pieces: a reference id, an index string limited to 40,
 * a fragment number and the text itself. create_prop fills a to_db_prop with the table's type,
 * object factory, name, comment, CREATE TABLE statement and per-field settings. static_prop holds
 * the default prop, and an object built from another prop keeps that prop in dynamic_prop, which
 * prop() prefers. Each by-name accessor (indexer, SQL quoting, ODBC conversion, dictionary import)
 * matches the name after ts_tools.lostr against the four column constants and passes any other
 * name to the base class.
 */
using System;


using System.Collections.Generic;
using System.Data;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.Security.Cryptography;
using System.ServiceModel;
using System.Security.Principal;
using System.Xml.Serialization;
using System.Globalization;

namespace ns_tools {
	/// <summary>
	/// Could be empty, record of long text fragments
	/// </summary>

	[Table(Name = n_dbt)]
	public class to_fragments_: to_db_, ti_ini_dict {
		public const string n_dbt = "_fragment_";
		public const string dbt_comment = "Fragmente";
		public const string cn_ref_id = "ref_id";
		public const string cn_index = "index";
		public const string cn_fragment = "fragment";
		public const string cn_contents = "contents";

		// the system one.
		public static readonly to_db_prop static_prop = create_prop(null);

		/// <summary>
		/// Only settings the caller left empty are defaulted, so a passed-in prop can rename the
		/// table or supply its own CREATE statement. l_dbt_prop, a_field, l_lazy, l_fragment and
		/// modify_calc are overwritten on every call.
		/// </summary>
		public static to_db_prop create_prop(to_db_prop res = null) {
			if(res == null) {
				res = new to_db_prop();
			}

			if(res.dbt_type == null) {
				res.dbt_type = typeof(to_fragments_);
			}

			if(res.create_dbt_object == null) {
				// While the static initializer runs, static_prop is still null, so that first call
				// also takes the closure branch; its objects then carry a dynamic_prop that points
				// at the same instance prop() would return anyway.
				if(res == static_prop) {
					res.create_dbt_object = ts_tools.create_object< to_fragments_>;
				} else {
					res.create_dbt_object = () => {
						to_fragments_ res_1 = ts_tools.create_object< to_fragments_>();
						res_1.dynamic_prop = res;
						return res_1;
					};
				}
			}

			if(string.IsNullOrWhiteSpace(res.n_dbt)) {
				res.n_dbt = n_dbt;
			}

			if(string.IsNullOrWhiteSpace(res.dbt_comment)) {
				res.dbt_comment = dbt_comment;
			}

			if(string.IsNullOrWhiteSpace(res.n_dbt_create)) {
				// The table name goes between backticks unquoted, while the comment is passed
				// through ts_tools.quote_sql_string.
				res.n_dbt_create = $"CREATE TABLE IF NOT EXISTS `{res.n_dbt}` (`id` INT UNSIGNED NOT NULL AUTO_INCREMENT COMMENT 'Unique id', `revision` INT UNSIGNED NOT NULL DEFAULT '0' COMMENT 'Revision counter', `ref_id` INT NOT NULL DEFAULT '0', `index` VARCHAR(40) NOT NULL DEFAULT '', `fragment` INT NOT NULL DEFAULT '0', `contents` MEDIUMTEXT NOT NULL, UNIQUE INDEX `id` (`id`)) COMMENT={ts_tools.quote_sql_string(res.dbt_comment)};";
			}

			// Uses the constant dbt_comment even when the caller gave res a different comment.
			res.l_dbt_prop = new Dictionary<string, object> {{ "comment", dbt_comment }, { "sort", cn_ref_id }, { "title", dbt_comment }};
			res.a_field = new string[] {cn_ref_id, cn_index, cn_fragment, cn_contents}; // don't care.

			// general fields.
			if(res.l_field_prop == null) {
				res.l_field_prop = new Dictionary< string, Dictionary<string, object>>();
			}

			// generic fields:
			res.l_field_prop.Add(cn_id, new Dictionary<string, object> {{ "type_name", "int" }});
			// Dictionary.Add throws on a duplicate key, so a prop whose l_field_prop already holds
			// any of these names makes the call fail; running create_prop twice on the same prop
			// fails this way.
			res.l_field_prop.Add(cn_revision, new Dictionary<string, object> {{ "comment", "revision counter" }, { "type_name", "int" }});

			res.l_field_prop.Add(cn_ref_id, new Dictionary<string, object> {{ "head", "Referenz-ID" }, { "type_name", "int" }});
			res.l_field_prop.Add(cn_index, new Dictionary<string, object> {{ "max_len", 40 }, { "head", "Index" }, { "type_name", "string" }});
			res.l_field_prop.Add(cn_fragment, new Dictionary<string, object> {{ "head", "Fragmentnummer" }, { "type_name", "int" }});
			res.l_field_prop.Add(cn_contents, new Dictionary<string, object> {{ "head", "" }, { "type_name", "string" }});

			res.l_lazy = new HashSet<string> {};
			res.l_fragment = new HashSet<string> {};
			res.modify_calc = do_modify_calc;
			res.finish_create_prop();

			return res;
		}

		public override string ToString() {
			string res = "";

			// res is always empty here, so the result is always the base text, a space and ref_id.
			if(res == "") {
				res = base.ToString();
				res += " " + ref_id;
			}

			return res;
		}

		private static void do_modify_calc(to_calc calc) {
		}

		public override to_db_prop prop() {
			// A prop passed to create_prop takes precedence over the shared static one.
			return (dynamic_prop != null) ? dynamic_prop : static_prop;
		}

		public override void finalize() {
			base.finalize();
		}

		public override void copy_from(object src0) {
			// The cast throws InvalidCastException for any other type. Backing fields are copied
			// directly, so no OnPropertyChanged fires, and dirty is taken over from src.
			to_fragments_ src = (to_fragments_)src0;

			base.copy_from(src);

			this._ref_id = src._ref_id;

			this._index = src._index;

			this._fragment = src._fragment;

			this._contents = src._contents;

			this.dirty = src.dirty;
		}

		[ColumnAttribute(Storage = "_ref_id", DbType = "INT NOT NULL DEFAULT '0'")]
		public int ref_id {
			set {
				int lval = (int)value;

				// OnPropertyChanged fires only on a real change; assigning the same value is
				// silent.
				if((lval != this._ref_id)) {
					this._ref_id = lval;

					this.OnPropertyChanged(cn_ref_id);
				}
			}

			get {
				return this._ref_id;
			}
		}

		[ColumnAttribute(Storage = "_index", DbType = "VARCHAR(40) NOT NULL DEFAULT ''")]
		public string index {
			set {
				// The value is first cut by ts_tools.cut_utf8_bytes to 40, the width of the
				// VARCHAR(40) column and of max_len, and the shortened value is what gets compared
				// and stored.
				string lval = ts_tools.cut_utf8_bytes(value, 40);

				if((lval != this._index)) {
					this._index = lval;

					this.OnPropertyChanged(cn_index);
				}
			}

			get {
				return this._index;
			}
		}

		[ColumnAttribute(Storage = "_fragment", DbType = "INT NOT NULL DEFAULT '0'")]
		public int fragment {
			set {
				int lval = (int)value;

				if((lval != this._fragment)) {
					this._fragment = lval;

					this.OnPropertyChanged(cn_fragment);
				}
			}

			get {
				return this._fragment;
			}
		}

		[ColumnAttribute(Storage = "_contents", DbType = "MEDIUMTEXT NOT NULL")]
		public string contents {
			set {
				string lval = value;

				if((lval != this._contents)) {
					this._contents = lval;

					this.OnPropertyChanged(cn_contents);
				}
			}

			get {
				return this._contents;
			}
		}

		public override object this[string field_name] {
			// The casts unbox exactly, so an int column given a boxed long or short throws
			// InvalidCastException instead of converting.
			set {
				switch(ts_tools.lostr(field_name)) {
				case cn_ref_id:
					this.ref_id = (int)value;
					break;

				case cn_index:
					this.index = (string)value;
					break;

				case cn_fragment:
					this.fragment = (int)value;
					break;

				case cn_contents:
					this.contents = (string)value;
					break;

				default:
					base[field_name] = value;
					break;
				}
			}

			get {
				switch(ts_tools.lostr(field_name)) {
				case cn_ref_id:
					return this.ref_id;

				case cn_index:
					return this.index;

				case cn_fragment:
					return this.fragment;

				case cn_contents:
					return this.contents;

				default:
					return base[field_name];
				}
			}
		}

		public override string as_sql_string(string field_name) {
			switch(ts_tools.lostr(field_name)) {
			case cn_ref_id:
				// G17 on an int with invariant culture yields plain digits with no grouping, e.g.
				// 42 becomes "42" and -7 becomes "-7".
				return this._ref_id.ToString("G17", CultureInfo.InvariantCulture);

			case cn_index:
				return ts_tools.quote_sql_string(this._index);

			case cn_fragment:
				return this._fragment.ToString("G17", CultureInfo.InvariantCulture);

			case cn_contents:
				return ts_tools.quote_sql_string(this._contents);

			default:
				return base.as_sql_string(field_name);
			}
		}

		/// <summary>
		/// Sets the backing fields directly, bypassing the setters, so loaded values raise no
		/// change notification. Convert.ToInt32 accepts any convertible numeric value, such as a
		/// long from the driver.
		/// </summary>
		public override void odbc2obj(string field_name, object o) {
			switch(ts_tools.lostr(field_name)) {
			case cn_ref_id:
				this._ref_id = Convert.ToInt32(o);
				break;

			case cn_index:
				this._index = to_db_.get_string(o);
				break;

			case cn_fragment:
				this._fragment = Convert.ToInt32(o);
				break;

			case cn_contents:
				this._contents = to_db_.get_string(o);
				break;

			default:
				base.odbc2obj(field_name, o);
				break;
			}
		}

		public override object obj2odbc(string field_name) {
			switch(ts_tools.lostr(field_name)) {
			case cn_ref_id:
				return this._ref_id;

			case cn_index:
				return this._index;

			case cn_fragment:
				return this._fragment;

			case cn_contents:
				return this._contents;

			default:
				return base.obj2odbc(field_name);
			}
		}

		public override bool is_loaded(string field_name) {
			// l_lazy is empty for this table, so no name gets its own case and every name goes to
			// the base class.
			switch(ts_tools.lostr(field_name)) {
			default:
				return base.is_loaded(field_name);
			}
		}

		public override Dictionary<string, object> as_dict() {
			Dictionary<string, object> d = base.as_dict();

			ts_tools.set_dict(d, cn_ref_id, this._ref_id);

			ts_tools.set_dict(d, cn_index, this._index);

			ts_tools.set_dict(d, cn_fragment, this._fragment);

			ts_tools.set_dict(d, cn_contents, this._contents);

			return d;
		}

		public override void extract_dict(Dictionary<string, object> d) {
			// As in odbc2obj, values are written by ref into the backing fields, so no change
			// notification is raised.
			base.extract_dict(d);

			ts_tools.try_get_dict(d, cn_ref_id, ref this._ref_id);

			ts_tools.try_get_dict(d, cn_index, ref this._index);

			ts_tools.try_get_dict(d, cn_fragment, ref this._fragment);

			ts_tools.try_get_dict(d, cn_contents, ref this._contents);
		}

		/// <summary>
		/// Initial values match the column defaults of 0 and an empty string.
		/// </summary>
		protected int _ref_id = 0;
		protected string _index = "";
		protected int _fragment = 0;
		protected string _contents = "";
	} // [to_fragments_]
}
