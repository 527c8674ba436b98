/*
 * Maps one database table row to an object with five string columns and five length columns, and
 * builds that table's metadata once as a to_db_prop. create_prop fills the metadata (type,
 * factory, table name, CREATE TABLE statement, field list, per-field display properties), and
 * static_prop holds the default instance that prop() falls back to. Length columns are stored as
 * plain millimetre doubles and exposed as Dim values. Every column has matching cases in the
 * indexer, as_sql_string, odbc2obj, obj2odbc, as_dict and extract_dict, so adding a column means
 * touching each of them plus the DDL, a_field and l_field_prop.
 */
using System;
using System.Collections.Generic;
using System.Data.Linq.Mapping;
using ns_tools;

namespace ns_mat_classes
{
	[Table(Name=n_dbt)]
	public class to_dbt_flansch : to_db_, ti_ini_dict
	{
		/// <summary>
		/// Default table name; create_prop uses it only when the passed to_db_prop has a blank
		/// n_dbt, and the CREATE TABLE text is built from res.n_dbt, so a custom name reaches the
		/// DDL.
		/// </summary>
		public const string n_dbt = "q_flansch";
		public const string dbt_comment = "Flansche";

		/// <summary>
		/// Column name constants shared by the DDL, a_field, l_field_prop and every switch below;
		/// the switches match against them after passing the key through lostr.
		/// </summary>
		public const string cn_name = "name";
		public const string cn_kind_key = "kind_key";
		public const string cn_size_key = "size_key";
		public const string cn_manufacturer_key = "manufacturer_key";
		public const string cn_mat_key = "mat_key";
		public const string cn_length_overall = "length_overall";
		public const string cn_length_insert = "length_insert";
		public const string cn_diameter_insert = "diameter_insert";
		public const string cn_diameter_inner = "diameter_inner";
		public const string cn_entl_dist = "entl_dist";

		/// <summary>
		/// Fills a to_db_prop for this table, creating one if res is null; type, factory, table
		/// name, comment and CREATE statement are set only where still empty, while l_dbt_prop,
		/// a_field, l_lazy, l_fragment and modify_calc are always overwritten.
		/// </summary>
		public static to_db_prop create_prop(to_db_prop res = null)
		{
			if (res==null) res = new to_db_prop();
			if (res.dbt_type==null)
				res.dbt_type = typeof(to_dbt_flansch);
			// The second factory stamps res as dynamic_prop on each new object, so prop() on that
			// object returns res instead of static_prop.
			if (res.create_dbt_object==null) {
				if (res==static_prop) 
					res.create_dbt_object = ()=>ts_tools.create_object<to_dbt_flansch>();
				else
					res.create_dbt_object = ()=> {
						var o = ts_tools.create_object<to_dbt_flansch>();
						o.dynamic_prop = res;
						return o;
					};
				
			}

			if (string.IsNullOrWhiteSpace (res.n_dbt))
				res.n_dbt = n_dbt;
			if (string.IsNullOrWhiteSpace (res.dbt_comment))
				res.dbt_comment = dbt_comment;

			// The VARCHAR widths here (30, 1, 12, 30, 30) must stay equal to the byte limits
			// passed to cut_utf8_bytes in the setters, or stored values could exceed the column.
			if (string.IsNullOrWhiteSpace (res.n_dbt_create)) 
				res.n_dbt_create = ""
					+"CREATE TABLE IF NOT EXISTS `"+res.n_dbt+"` ("
					+"`id` INT UNSIGNED NOT NULL AUTO_INCREMENT "
						+"COMMENT 'Unique id', "
					+"`revision` INT UNSIGNED NOT NULL DEFAULT '0' "
						+"COMMENT 'Revision counter', "
					+"`name` VARCHAR(30) NOT NULL DEFAULT '' "
						+"COMMENT 'Name des Flansches', "
					+"`kind_key` VARCHAR(1) NOT NULL DEFAULT '' "
						+"COMMENT 'Anschlußartschlüssel: offenes Rohrende, Lötnippel, Preßnippel, Vorschweißflansch, Gewindeflansch', "
					+"`size_key` VARCHAR(12) NOT NULL DEFAULT '' "
						+"COMMENT 'Größenschlüssel', "
					+"`manufacturer_key` VARCHAR(30) NOT NULL DEFAULT '' "
						+"COMMENT 'Herstellerschlüssel', "
					+"`mat_key` VARCHAR(30) NOT NULL DEFAULT '' "
						+"COMMENT '=> to_mat material', "
					+"`length_overall` DOUBLE NOT NULL DEFAULT '0' "
						+"COMMENT '[mm] Länge über alles', "
					+"`length_insert` DOUBLE NOT NULL DEFAULT '0' "
						+"COMMENT '[mm] Einstecktiefe', "
					+"`diameter_insert` DOUBLE NOT NULL DEFAULT '0' "
						+"COMMENT '[mm] Vorgesehener Rohraußendurchmesser', "
					+"`diameter_inner` DOUBLE NOT NULL DEFAULT '0' "
						+"COMMENT '[mm] Innendurchmesser Austrittsende', "
					+"`entl_dist` DOUBLE NOT NULL DEFAULT '0' "
						+"COMMENT '[mm] Abstand Entlüftung/Entleerung von vorne (Abstand zur Gehrungsspitze = AL - this)', "
					+"UNIQUE INDEX `id` (`id`)"
				+") "
				+"COMMENT="+res.dbt_comment.quote_sql_string()+";"
				;

			// These entries use the constant dbt_comment, not res.dbt_comment, so a custom table
			// comment does not change the title or comment here.
			res.l_dbt_prop = new Dictionary<string, object> {
				{ "comment", dbt_comment },
				{ "sort", cn_name },
				{ "title", dbt_comment }
			};

			res.a_field = new string[] {
				cn_name,
				cn_kind_key,
				cn_size_key,
				cn_manufacturer_key,
				cn_mat_key,
				cn_length_overall,
				cn_length_insert,
				cn_diameter_insert,
				cn_diameter_inner,
				cn_entl_dist,
			};

			// Dictionary.Add throws on a duplicate key, so res must not already hold entries for
			// id, revision or any cn_ column when passed in.
			if (res.l_field_prop==null)
				res.l_field_prop = new Dictionary<string, Dictionary<string, object>>();

			res.l_field_prop.Add("id", new Dictionary<string, object> {
				{ "type_name", "int" },
			});
			res.l_field_prop.Add("revision", new Dictionary<string, object> {
				{ "comment", "revision counter" },
				{ "type_name", "int" },
			});

			res.l_field_prop.Add(cn_name, new Dictionary<string, object> {
				{ "max_len", 30 },
				{ "comment", "Name des Flansches" },
				{ "head", "Name des Flansches" },
				{ "type_name", "string" },
			});
			res.l_field_prop.Add(cn_kind_key, new Dictionary<string, object> {
				{ "max_len", 1 },
				{ "comment", "Anschlußartschlüssel: offenes Rohrende, Lötnippel, Preßnippel, Vorschweißflansch, Gewindeflansch" },
				{ "head", "Anschlußartschlüssel" },
				{ "type_name", "string" },
			});
			res.l_field_prop.Add(cn_size_key, new Dictionary<string, object> {
				{ "max_len", 12 },
				{ "comment", "Größenschlüssel" },
				{ "head", "Größenschlüssel" },
				{ "type_name", "string" },
			});
			res.l_field_prop.Add(cn_manufacturer_key, new Dictionary<string, object> {
				{ "max_len", 30 },
				{ "comment", "Herstellerschlüssel" },
				{ "head", "Herstellerschlüssel" },
				{ "type_name", "string" },
			});
			res.l_field_prop.Add(cn_mat_key, new Dictionary<string, object> {
				{ "max_len", 30 },
				{ "comment", "=> to_mat material" },
				{ "head", "Materialschlüssel" },
				{ "type_name", "string" },
			});
			// type_name "Dim" with dim "mm" matches the properties below, which expose millimetre
			// doubles as Dim values.
			res.l_field_prop.Add(cn_length_overall, new Dictionary<string, object> {
				{ "comment", "Länge über alles" },
				{ "dim", "mm" },
				{ "head", "Länge über alles" },
				{ "type_name", "Dim" },
			});
			res.l_field_prop.Add(cn_length_insert, new Dictionary<string, object> {
				{ "comment", "Einstecktiefe" },
				{ "dim", "mm" },
				{ "head", "Einstecktiefe" },
				{ "type_name", "Dim" },
			});
			res.l_field_prop.Add(cn_diameter_insert, new Dictionary<string, object> {
				{ "comment", "Vorgesehener Rohraußendurchmesser" },
				{ "dim", "mm" },
				{ "head", "Vorgesehener Rohraußendurchmesser" },
				{ "type_name", "Dim" },
			});
			res.l_field_prop.Add(cn_diameter_inner, new Dictionary<string, object> {
				{ "comment", "Innendurchmesser Austrittsende" },
				{ "dim", "mm" },
				{ "head", "Innendurchmesser Austrittsende" },
				{ "type_name", "Dim" },
			});
			res.l_field_prop.Add(cn_entl_dist, new Dictionary<string, object> {
				{ "comment", "Abstand Entlüftung/Entleerung von vorne (Abstand zur Gehrungsspitze = AL - this)" },
				{ "dim", "mm" },
				{ "head", "Abstand Entlüftung/Entleerung von vorne" },
				{ "type_name", "Dim" },
			});

			// No field is lazy-loaded or a fragment; is_loaded accordingly has no column-specific
			// cases and defers to the base class.
			res.l_lazy = new HashSet<string> (new string[] {
			});

            res.l_fragment = new HashSet<string> (new string[] {
			});

			res.modify_calc = do_modify_calc;

            // Called last so the base logic sees the fully filled field list and properties.
            res.finish_create_prop();

			return res;
		}

		/// <summary>
		/// Default metadata shared by objects without a dynamic_prop; built once when the class is
		/// initialised.
		/// </summary>
		public static readonly to_db_prop static_prop = create_prop();

		protected string _name = "";
		[Column(Storage="_name", DbType="VARCHAR(30) NOT NULL DEFAULT ''")]
		public string name {
			get { return _name; }
			// The value is cut to 30 UTF-8 bytes first, and the comparison uses the cut value, so
			// assigning a longer string whose first 30 bytes equal the current name raises no
			// change notification.
			set {
				var val = ts_tools.cut_utf8_bytes (value, 30);
				var old_val = _name;
				if (val == old_val)
					return;
				_name = val;
				OnPropertyChanged (cn_name);
			}
		}
		protected string _kind_key = "";
		[Column(Storage="_kind_key", DbType="VARCHAR(1) NOT NULL DEFAULT ''")]
		public string kind_key {
			get { return _kind_key; }
			set {
				// Cut to a single UTF-8 byte, matching VARCHAR(1); a character that needs more
				// than one byte cannot fit.
				var val = ts_tools.cut_utf8_bytes (value, 1);
				var old_val = _kind_key;
				if (val == old_val)
					return;
				_kind_key = val;
				OnPropertyChanged (cn_kind_key);
			}
		}
		protected string _size_key = "";
		[Column(Storage="_size_key", DbType="VARCHAR(12) NOT NULL DEFAULT ''")]
		public string size_key {
			get { return _size_key; }
			set {
				var val = ts_tools.cut_utf8_bytes (value, 12);
				var old_val = _size_key;
				if (val == old_val)
					return;
				_size_key = val;
				OnPropertyChanged (cn_size_key);
			}
		}
		protected string _manufacturer_key = "";
		[Column(Storage="_manufacturer_key", DbType="VARCHAR(30) NOT NULL DEFAULT ''")]
		public string manufacturer_key {
			get { return _manufacturer_key; }
			set {
				var val = ts_tools.cut_utf8_bytes (value, 30);
				var old_val = _manufacturer_key;
				if (val == old_val)
					return;
				_manufacturer_key = val;
				OnPropertyChanged (cn_manufacturer_key);
			}
		}
		protected string _mat_key = "";
		[Column(Storage="_mat_key", DbType="VARCHAR(30) NOT NULL DEFAULT ''")]
		public string mat_key {
			get { return _mat_key; }
			set {
				var val = ts_tools.cut_utf8_bytes (value, 30);
				var old_val = _mat_key;
				if (val == old_val)
					return;
				_mat_key = val;
				OnPropertyChanged (cn_mat_key);
			}
		}
		/// <summary>
		/// Backing value in millimetres; the getter multiplies by Dim.mm and the setter divides by
		/// it, so the database always holds millimetre numbers whatever unit the Dim was built in.
		/// </summary>
		protected double _length_overall = 0.0;
		[Column(Storage="_length_overall", DbType="DOUBLE NOT NULL DEFAULT '0'")]
		public Dim length_overall {
			get { return _length_overall * Dim.mm; }
			set {
				// The comparison and stored value both use the dim2r result, so a new value that
				// maps to the same result causes no notification.
				var val = Dim_tools.dim2r (value / Dim.mm);
				var old_val = _length_overall;
				if (val == old_val)
					return;
				_length_overall = val;
				OnPropertyChanged (cn_length_overall);
			}
		}
		protected double _length_insert = 0.0;
		[Column(Storage="_length_insert", DbType="DOUBLE NOT NULL DEFAULT '0'")]
		public Dim length_insert {
			get { return _length_insert * Dim.mm; }
			set {
				var val = Dim_tools.dim2r (value / Dim.mm);
				var old_val = _length_insert;
				if (val == old_val)
					return;
				_length_insert = val;
				OnPropertyChanged (cn_length_insert);
			}
		}
		protected double _diameter_insert = 0.0;
		[Column(Storage="_diameter_insert", DbType="DOUBLE NOT NULL DEFAULT '0'")]
		public Dim diameter_insert {
			get { return _diameter_insert * Dim.mm; }
			set {
				var val = Dim_tools.dim2r (value / Dim.mm);
				var old_val = _diameter_insert;
				if (val == old_val)
					return;
				_diameter_insert = val;
				OnPropertyChanged (cn_diameter_insert);
			}
		}
		protected double _diameter_inner = 0.0;
		[Column(Storage="_diameter_inner", DbType="DOUBLE NOT NULL DEFAULT '0'")]
		public Dim diameter_inner {
			get { return _diameter_inner * Dim.mm; }
			set {
				var val = Dim_tools.dim2r (value / Dim.mm);
				var old_val = _diameter_inner;
				if (val == old_val)
					return;
				_diameter_inner = val;
				OnPropertyChanged (cn_diameter_inner);
			}
		}
		protected double _entl_dist = 0.0;
		[Column(Storage="_entl_dist", DbType="DOUBLE NOT NULL DEFAULT '0'")]
		public Dim entl_dist {
			get { return _entl_dist * Dim.mm; }
			set {
				var val = Dim_tools.dim2r (value / Dim.mm);
				var old_val = _entl_dist;
				if (val == old_val)
					return;
				_entl_dist = val;
				OnPropertyChanged (cn_entl_dist);
			}
		}
		/// <summary>
		/// Empty hook handed to res.modify_calc; this table adds nothing to the calculation.
		/// </summary>
		static void do_modify_calc (to_calc calc)
		{
		}
		/// <summary>
		/// res is empty at the test, so the result is always the base text, a space and the name,
		/// e.g. name "A1" gives base text followed by " A1".
		/// </summary>
		public override string ToString()
		{
			var res = "";

			if (res=="")
				{
				res = base.ToString();
				res += " "+name;
				}

			return res;

		}

		/// <summary>
		/// Objects created by a non-static factory return their own metadata; all others share
		/// static_prop.
		/// </summary>
		public override to_db_prop prop() { return dynamic_prop ?? static_prop; }
		public override void finalize() { base.finalize(); }
		/// <summary>
		/// Throws InvalidCastException when src0 is not a to_dbt_flansch; backing fields are copied
		/// directly, so no setter truncation or change notification runs.
		/// </summary>
		public override void copy_from(object src0)
		{
			var src = (to_dbt_flansch)src0;
			base.copy_from(src);
			_name = src._name;
			_kind_key = src._kind_key;
			_size_key = src._size_key;
			_manufacturer_key = src._manufacturer_key;
			_mat_key = src._mat_key;
			_length_overall = src._length_overall;
			_length_insert = src._length_insert;
			_diameter_insert = src._diameter_insert;
			_diameter_inner = src._diameter_inner;
			_entl_dist = src._entl_dist;
			// Taken from src last so the copy's dirty state matches the source after all fields
			// are set.
			dirty = src.dirty;
		}

		#region key code to_dbt_flansch
		/// <summary>
		/// Gives name-based access to every column; unmatched names go to the base class, which
		/// handles id, revision and anything else.
		/// </summary>
		public override object this[string field_name]
		{
			get {
				switch (field_name.lostr()) {
				case cn_name: return  name;
				case cn_kind_key: return  kind_key;
				case cn_size_key: return  size_key;
				case cn_manufacturer_key: return  manufacturer_key;
				case cn_mat_key: return  mat_key;
				case cn_length_overall: return  length_overall;
				case cn_length_insert: return  length_insert;
				case cn_diameter_insert: return  diameter_insert;
				case cn_diameter_inner: return  diameter_inner;
				case cn_entl_dist: return  entl_dist;
				default:
					return base[field_name];
				}
			}
			// Assignments go through the typed properties, so truncation, dim2r and change
			// notification apply; a value of the wrong type throws InvalidCastException on the
			// cast.
			set {
				switch (field_name.lostr()) {
				case cn_name: name = (string)value; break;
				case cn_kind_key: kind_key = (string)value; break;
				case cn_size_key: size_key = (string)value; break;
				case cn_manufacturer_key: manufacturer_key = (string)value; break;
				case cn_mat_key: mat_key = (string)value; break;
				case cn_length_overall: length_overall = (Dim)value; break;
				case cn_length_insert: length_insert = (Dim)value; break;
				case cn_diameter_insert: diameter_insert = (Dim)value; break;
				case cn_diameter_inner: diameter_inner = (Dim)value; break;
				case cn_entl_dist: entl_dist = (Dim)value; break;
				default:
					base[field_name] = value;
					break;
				}
			}
		}

		/// <summary>
		/// Produces the literal used in SQL text: strings go through quote_sql_string, and doubles
		/// use G17 with the invariant culture, which round-trips the value and always uses a dot,
		/// e.g. 12.5 becomes "12.5".
		/// </summary>
		public override string as_sql_string(string field_name)
		{
			switch (field_name.lostr()) {
				case cn_name: return _name.quote_sql_string();
				case cn_kind_key: return _kind_key.quote_sql_string();
				case cn_size_key: return _size_key.quote_sql_string();
				case cn_manufacturer_key: return _manufacturer_key.quote_sql_string();
				case cn_mat_key: return _mat_key.quote_sql_string();
				case cn_length_overall: return _length_overall.ToString("G17", System.Globalization.CultureInfo.InvariantCulture);
				case cn_length_insert: return _length_insert.ToString("G17", System.Globalization.CultureInfo.InvariantCulture);
				case cn_diameter_insert: return _diameter_insert.ToString("G17", System.Globalization.CultureInfo.InvariantCulture);
				case cn_diameter_inner: return _diameter_inner.ToString("G17", System.Globalization.CultureInfo.InvariantCulture);
				case cn_entl_dist: return _entl_dist.ToString("G17", System.Globalization.CultureInfo.InvariantCulture);
				default:
					return base.as_sql_string(field_name);
			}
		}

		/// <summary>
		/// Loads a value read from the database straight into the backing field, skipping setters,
		/// so no notification fires and the row is not marked changed; lengths arrive as
		/// millimetres.
		/// </summary>
		public override void odbc2obj(string field_name, object o)
		{
			switch (field_name.lostr()) {
				case cn_name: _name = get_string (o); break;
				case cn_kind_key: _kind_key = get_string (o); break;
				case cn_size_key: _size_key = get_string (o); break;
				case cn_manufacturer_key: _manufacturer_key = get_string (o); break;
				case cn_mat_key: _mat_key = get_string (o); break;
				case cn_length_overall: _length_overall = Convert.ToDouble(o); break;
				case cn_length_insert: _length_insert = Convert.ToDouble(o); break;
				case cn_diameter_insert: _diameter_insert = Convert.ToDouble(o); break;
				case cn_diameter_inner: _diameter_inner = Convert.ToDouble(o); break;
				case cn_entl_dist: _entl_dist = Convert.ToDouble(o); break;
				default:
					base.odbc2obj(field_name, o);
					break;
			}
		}

		/// <summary>
		/// Returns raw backing values, so lengths leave as millimetre doubles rather than Dim
		/// values, matching what odbc2obj reads back.
		/// </summary>
		public override object obj2odbc (string field_name)
		{
			switch (field_name.lostr()) {
				case cn_name: return _name;
				case cn_kind_key: return _kind_key;
				case cn_size_key: return _size_key;
				case cn_manufacturer_key: return _manufacturer_key;
				case cn_mat_key: return _mat_key;
				case cn_length_overall: return _length_overall;
				case cn_length_insert: return _length_insert;
				case cn_diameter_insert: return _diameter_insert;
				case cn_diameter_inner: return _diameter_inner;
				case cn_entl_dist: return _entl_dist;
			default:
				return base.obj2odbc(field_name);
			}
		}

		public override bool is_loaded(string field_name)
		{
			var f_code = field_name.lostr();
			switch (f_code) {
                default:
				return base.is_loaded(field_name);
            }
        }

		/// <summary>
		/// Starts from the base dictionary and adds each column's raw value, with lengths as
		/// millimetre doubles, not Dim values.
		/// </summary>
		public override Dictionary<string, object> as_dict ()
		{
			var res = base.as_dict ();
			res.set_dict (cn_name, _name);
			res.set_dict (cn_kind_key, _kind_key);
			res.set_dict (cn_size_key, _size_key);
			res.set_dict (cn_manufacturer_key, _manufacturer_key);
			res.set_dict (cn_mat_key, _mat_key);
			res.set_dict (cn_length_overall, _length_overall);
			res.set_dict (cn_length_insert, _length_insert);
			res.set_dict (cn_diameter_insert, _diameter_insert);
			res.set_dict (cn_diameter_inner, _diameter_inner);
			res.set_dict (cn_entl_dist, _entl_dist);
			return res;
		}

		/// <summary>
		/// Reverse of as_dict using the same keys; reads into the backing fields by ref, bypassing
		/// setters and their truncation and notification.
		/// </summary>
		public override void extract_dict (Dictionary<string, object> d)
		{
			base.extract_dict(d);
			d.try_get_dict (cn_name, ref _name);
			d.try_get_dict (cn_kind_key, ref _kind_key);
			d.try_get_dict (cn_size_key, ref _size_key);
			d.try_get_dict (cn_manufacturer_key, ref _manufacturer_key);
			d.try_get_dict (cn_mat_key, ref _mat_key);
			d.try_get_dict (cn_length_overall, ref _length_overall);
			d.try_get_dict (cn_length_insert, ref _length_insert);
			d.try_get_dict (cn_diameter_insert, ref _diameter_insert);
			d.try_get_dict (cn_diameter_inner, ref _diameter_inner);
			d.try_get_dict (cn_entl_dist, ref _entl_dist);
		}
		#endregion
	}
}
