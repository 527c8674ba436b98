/*
 * Maps one row of the MySQL table `collector` to an object with typed properties and name-based
 * access, and builds the `to_db_prop` descriptor that carries the table's schema. `create_prop`
 * fills the descriptor with the table name, the CREATE TABLE statement, the ordered field list and
 * per-field metadata. `static_prop` holds one such descriptor built when the type loads, and
 * `prop()` returns an instance's `dynamic_prop` if it has one, otherwise `static_prop`. Public
 * setters cut strings to the column's UTF-8 byte limit, store `Dim` values as plain doubles, and
 * raise `OnPropertyChanged` only when the stored value really changes. The name-keyed members
 * normalise the field name with `lostr` and hand unknown names to the base class. The database,
 * dictionary and copy paths write the backing fields directly, skipping both truncation and change
 * notification.
 */
using System;
using System.Collections.Generic;
using System.Data.Linq.Mapping;
using System.Data.Linq;
using ns_tools;
using fastJSON;
using System.Globalization;

namespace ns_mat_classes
{
	[Table( Name="collector")]
	public class to_collector :to_db_, ti_ini_dict
	{
		public const string n_dbt="collector";
		public const string dbt_comment="Sammlerrohrtypen";

		public const string cn_key="key";
		public const string cn_manufacturer_key="manufacturer_key";
		public const string cn_roh_mat_key="roh_mat_key";
		public const string cn_thickness="thickness";
		public const string cn_diameter="diameter";
		public const string cn_roughness_rel="roughness_rel";
		public const string cn_price_per_m="price_per_m";
		public const string cn_comment="comment";
		public const string cn_active="active";

		/// <summary>
		/// Fills only the gaps in the given descriptor, or in a new one when none is passed, and
		/// returns it. `l_dbt_prop` and `a_field` are overwritten on every call. Entries go into
		/// `l_field_prop` with `Dictionary.Add`, which throws `ArgumentException` on a key that is
		/// already there, so a descriptor that already holds these field entries cannot be passed
		/// again.
		/// </summary>
		public static to_db_prop create_prop( to_db_prop res=null)
		{
			if( res==null)
				{
					res=new to_db_prop();
				}
			if( res.dbt_type==null)
				{
					res.dbt_type=typeof( to_collector);
				}
			if( res.create_dbt_object==null)
				{
					// When given the shared static descriptor, objects are created plain and
					// `prop()` falls back to `static_prop`. Any other descriptor gets a factory
					// that stamps it into each new object's `dynamic_prop`, so `prop()` on those
					// objects returns that descriptor.
					if( res==static_prop)
						{
							res.create_dbt_object=ts_tools.create_object<to_collector>;
						}
					else
						{
							// The lambda captures `res`, so every object this factory makes points
							// at the same descriptor instance.
							res.create_dbt_object=() => {
															to_collector tmp;
															tmp=ts_tools.create_object<to_collector>();
															tmp.dynamic_prop=res;
															return tmp;
														};
																		
						}
				}
			if( string.IsNullOrWhiteSpace( res.n_dbt))
				{
					res.n_dbt=n_dbt;
				}
			if( string.IsNullOrWhiteSpace( res.dbt_comment))
				{
					res.dbt_comment=dbt_comment;
				}
			// The statement uses `res.n_dbt` and `res.dbt_comment` as they stand after the
			// defaults above, so a caller-supplied table name or comment flows into it; this
			// ordering is why those two are set first. It also declares `id` and `revision`, which
			// are not among this class's own fields.
			if( string.IsNullOrWhiteSpace( res.n_dbt_create))
				{
					res.n_dbt_create="CREATE TABLE IF NOT EXISTS `"+res.n_dbt+"`"+
						" (`id` INT UNSIGNED NOT NULL AUTO_INCREMENT COMMENT 'Unique id'"+
						", `revision` INT UNSIGNED NOT NULL DEFAULT '0' COMMENT 'Revision counter'"+
						", `key` VARCHAR(10) NOT NULL DEFAULT '' COMMENT 'Schlüssel für Sammlerrohr'"+
						", `manufacturer_key` VARCHAR(30) NOT NULL DEFAULT '' COMMENT 'Herstellerschlüssel'"+
						", `roh_mat_key` VARCHAR(10) NOT NULL DEFAULT '' COMMENT '=> to_mat material'"+
						", `thickness` DOUBLE NOT NULL DEFAULT '0' COMMENT '[m] Rohrwandstärke [m]'"+
						", `diameter` DOUBLE NOT NULL DEFAULT '0' COMMENT '[m] Außendurchmesser [m]'"+
						", `roughness_rel` DOUBLE NOT NULL DEFAULT '0' COMMENT 'relative Rauhigkeit'"+
						", `price_per_m` DOUBLE NOT NULL DEFAULT '0' COMMENT '[currency/m] Selbstkostenpreis pro Meter'"+
						", `comment` VARCHAR(80) NOT NULL DEFAULT '' COMMENT 'Kommentar'"+
						", `active` BIT(1) NOT NULL DEFAULT b'0' COMMENT 'benutzbar'"+
						", UNIQUE INDEX `id` (`id`)) COMMENT="+res.dbt_comment.quote_sql_string()+";";
				}
			// Table-level metadata: the German description is reused as both the comment and the
			// title.
			res.l_dbt_prop=new Dictionary<string, object>
				{
				 {cn_comment, dbt_comment}
				,{"title", dbt_comment}
				};
			// Order of the nine data columns this class handles itself; `id` and `revision` are
			// left out of this list even though they receive field metadata below.
			res.a_field=new string[]{cn_key, cn_manufacturer_key, cn_roh_mat_key, cn_thickness, cn_diameter, cn_roughness_rel, cn_price_per_m, cn_comment, cn_active};
			if( res.l_field_prop==null)
				{
					res.l_field_prop=new Dictionary<string, Dictionary<string, object>>();
				}
			res.l_field_prop.Add
				( "id"
				, new Dictionary<string, object>
					{
					 {"type_name", "int"}
					}
				);
			res.l_field_prop.Add
				( "revision"
				, new Dictionary<string, object>
					{
					 {cn_comment, "revision counter"}
					,{"type_name", "int"}
					}
				);
			res.l_field_prop.Add
				( cn_key
				, new Dictionary<string, object>
					{
					 {"max_len", 10}
					,{cn_comment, "Schlüssel für Sammlerrohr"}
					,{"head", "Schlüssel für Sammlerrohr"}
					,{"type_name", "string"}
					}
				);
			res.l_field_prop.Add
				( cn_manufacturer_key
				, new Dictionary<string, object>
					{
					 {"max_len", 30}
					,{cn_comment, "Herstellerschlüssel"}
					,{"head", "Herstellerschlüssel"}
					,{"type_name", "string"}
					}
				);
			res.l_field_prop.Add
				( cn_roh_mat_key
				, new Dictionary<string, object>
					{
					 {"max_len", 10}
					,{cn_comment, "=> to_mat material"}
					,{"head", "Materialschlüssel"}
					,{"type_name", "string"}
					}
				);
			// The value is stored in metres (see the DDL comment and the getter's `Dim.m`), while
			// the "dim" entry here names millimetres.
			res.l_field_prop.Add
				( cn_thickness
				, new Dictionary<string, object>
					{
					 {cn_comment, "Rohrwandstärke [m]"}
					,{"dim", "mm"}
					,{"head", "Rohrwandstärke"}
					,{"type_name", "Dim"}
					}
				);
			res.l_field_prop.Add
				( cn_diameter
				, new Dictionary<string, object>
					{
					 {cn_comment, "Außendurchmesser [m]"}
					,{"dim", "mm"}
					,{"head", "Außendurchmesser"}
					,{"type_name", "Dim"}
					}
				);
			res.l_field_prop.Add
				( cn_roughness_rel
				, new Dictionary<string, object>
					{
					 {cn_comment, "relative Rauhigkeit"}
					,{"head", "relative Rauhigkeit"}
					,{"type_name", "double"}
					}
				);
			// The price is stored as currency per metre, matching the getter's
			// `Dim.currency/Dim.m`.
			res.l_field_prop.Add
				( cn_price_per_m
				, new Dictionary<string, object>
					{
					 {cn_comment, "Selbstkostenpreis pro Meter"}
					,{"dim", "currency/m"}
					,{"head", "Selbstkostenpreis pro Meter"}
					,{"type_name", "Dim"}
					}
				);
			res.l_field_prop.Add
				( cn_comment
				, new Dictionary<string, object>
					{
					 {"max_len", 80}
					,{cn_comment, "Kommentar"}
					,{"head", "Kommentar"}
					,{"type_name", "string"}
					}
				);
			res.l_field_prop.Add
				( cn_active
				, new Dictionary<string, object>
					{
					 {cn_comment, "benutzbar"}
					,{"head", "benutzbar"}
					,{"type_name", "bool"}
					}
				);
			// Both sets are left empty, and `is_loaded` below adds no field-specific case either.
			res.l_lazy=new HashSet<string>();
			res.l_fragment=new HashSet<string>();
			// Hooks in `do_modify_calc`, whose body is empty, so the calculation is left as is.
			res.modify_calc=do_modify_calc;
			// Runs last, after every field of the descriptor has been set.
			res.finish_create_prop();
			return res;
		}

		#region properties
		/// <summary>
		/// Built once during type initialisation and shared by every instance that has no
		/// `dynamic_prop`.
		/// </summary>
		public static readonly to_db_prop static_prop=create_prop();

		#region key
		protected string _key="";
		[Column( Storage="_key", DbType="VARCHAR(10) NOT NULL DEFAULT ''")]
		public string key 
			{ 
				get 
					{
						return _key;
					}
				set 
					{
						// Cuts the value to 10 UTF-8 bytes to fit VARCHAR(10). The comparison runs
						// on the cut result, so assigning a longer string whose first 10 bytes
						// equal the stored key raises no change event.
						var tmp=value.cut_utf8_bytes( 10);
						if( tmp!=_key)
							{
								_key=tmp;
								OnPropertyChanged( cn_key);
							}
					}
			}
		#endregion key
		#region manufacturer_key
		protected string _manufacturer_key="";
		[Column( Storage="_manufacturer_key", DbType="VARCHAR(30) NOT NULL DEFAULT ''")]
		public string manufacturer_key 
			{ 
				get 
					{
						return _manufacturer_key;
					}
				set 
					{
						var tmp=value.cut_utf8_bytes( 30);
						if( tmp!=_manufacturer_key)
							{
								_manufacturer_key=tmp;
								OnPropertyChanged( cn_manufacturer_key);
							}
					}
			}
		#endregion manufacturer_key
		#region roh_mat_key
		protected string _roh_mat_key="";
		[Column( Storage="_roh_mat_key", DbType="VARCHAR(10) NOT NULL DEFAULT ''")]
		public string roh_mat_key 
			{ 
				get 
					{
						return _roh_mat_key;
					}
				set 
					{
						var tmp=value.cut_utf8_bytes( 10);
						if( tmp!=_roh_mat_key)
							{
								_roh_mat_key=tmp;
								OnPropertyChanged( cn_roh_mat_key);
							}
					}
			}
		#endregion roh_mat_key
		#region thickness
		protected double _thickness=0;
		[Column( Storage="_thickness", DbType="DOUBLE NOT NULL DEFAULT '0'")]
		public Dim thickness 
			{ 
				get 
					{
						// Returns the stored double in metres as a `Dim`.
						return _thickness*Dim.m;
					}
				set 
					{
						// Dividing by `Dim.m` expresses the value in metres, and `dim2r` yields
						// the raw double that is stored and written to the column.
						double tmp=(value/Dim.m).dim2r();
						if( tmp!=_thickness)
							{
								_thickness=tmp;
								OnPropertyChanged( cn_thickness);
							}
					}
			}
		#endregion thickness
		#region diameter
		protected double _diameter=0;
		[Column( Storage="_diameter", DbType="DOUBLE NOT NULL DEFAULT '0'")]
		public Dim diameter 
			{ 
				get 
					{
						return _diameter*Dim.m;
					}
				set 
					{
						// Same metre conversion as `thickness`; the stored number is the outer
						// diameter in metres.
						double tmp=(value/Dim.m).dim2r();
						if( tmp!=_diameter)
							{
								_diameter=tmp;
								OnPropertyChanged( cn_diameter);
							}
					}
			}
		#endregion diameter
		#region roughness_rel
		protected double _roughness_rel=0;
		[Column( Storage="_roughness_rel", DbType="DOUBLE NOT NULL DEFAULT '0'")]
		public double roughness_rel 
			{ 
				get 
					{
						return _roughness_rel;
					}
				set 
					{
						// A plain dimensionless double: it is neither converted nor clipped, and
						// any value, including negatives, is stored.
						var tmp=value;
						if( tmp!=_roughness_rel)
							{
								_roughness_rel=tmp;
								OnPropertyChanged( cn_roughness_rel);
							}
					}
			}
		#endregion roughness_rel
		#region price_per_m
		protected double _price_per_m=0;
		[Column( Storage="_price_per_m", DbType="DOUBLE NOT NULL DEFAULT '0'")]
		public Dim price_per_m 
			{ 
				get 
					{
						return _price_per_m*Dim.currency/Dim.m;
					}
				set 
					{
						// Dividing by currency per metre gives the raw number that is stored.
						double tmp=(value/(Dim.currency/Dim.m)).dim2r();
						if( tmp!=_price_per_m)
							{
								_price_per_m=tmp;
								OnPropertyChanged( cn_price_per_m);
							}
					}
			}
		#endregion price_per_m
		#region comment
		protected string _comment="";
		[Column( Storage="_comment", DbType="VARCHAR(80) NOT NULL DEFAULT ''")]
		public string comment 
			{ 
				get 
					{
						return _comment;
					}
				set 
					{
						// Cuts the comment to 80 UTF-8 bytes for VARCHAR(80).
						var tmp=value.cut_utf8_bytes( 80);
						if( tmp!=_comment)
							{
								_comment=tmp;
								OnPropertyChanged( cn_comment);
							}
					}
			}
		#endregion comment
		#region active
		/// <summary>
		/// `false` matches the column default b'0'.
		/// </summary>
		protected bool _active=(false);
		[Column( Storage="_active", DbType="BIT(1) NOT NULL DEFAULT b'0'")]
		public bool active 
			{ 
				get 
					{
						return _active;
					}
				set 
					{
						var tmp=value;
						if( tmp!=_active)
							{
								_active=tmp;
								OnPropertyChanged( cn_active);
							}
					}
			}
		#endregion active
		#endregion properties
		private static void do_modify_calc( to_calc calc)
		{
		} // do_modify_calc

		public to_collector() 
		{
		} // ctor


		/// <summary>
		/// `res` is always empty at the test, so the base class's text is returned.
		/// </summary>
		public override string ToString() 
		{
			string res;
			res="";
			if( res=="")
				{
					res=base.ToString();
				}
			return res;
		} // ToString


		/// <summary>
		/// A per-instance descriptor set through a custom factory takes precedence over the shared
		/// one.
		/// </summary>
		public override to_db_prop prop()
		{
			to_db_prop res;
			res=dynamic_prop??static_prop;
			return res;
		} // prop


		public override void finalize()
		{
			base.finalize();
		} // finalize


		/// <summary>
		/// Throws `InvalidCastException` if `src0` is not a `to_collector`. It copies backing
		/// fields directly, so neither truncation nor `OnPropertyChanged` runs. `dirty` is copied
		/// last, so the copy ends with the source's flag whatever the earlier steps left it at.
		/// </summary>
		public override void copy_from( object src0)
		{
			var src=(to_collector)src0;
			base.copy_from(src);
			_key=src._key;
			_manufacturer_key=src._manufacturer_key;
			_roh_mat_key=src._roh_mat_key;
			_thickness=src._thickness;
			_diameter=src._diameter;
			_roughness_rel=src._roughness_rel;
			_price_per_m=src._price_per_m;
			_comment=src._comment;
			_active=src._active;
			dirty=src.dirty;
		} // copy_from

		
		/// <summary> access to properties by name  </summary>
		public override object this[ string field_name] 
			{ 
				get 
					{
						// `thickness`, `diameter` and `price_per_m` come back as `Dim`, while
						// `roughness_rel` comes back as a raw double.
						switch( field_name.lostr())
							{
								case cn_key: return key;
								case cn_manufacturer_key: return manufacturer_key;
								case cn_roh_mat_key: return roh_mat_key;
								case cn_thickness: return thickness;
								case cn_diameter: return diameter;
								case cn_roughness_rel: return roughness_rel;
								case cn_price_per_m: return price_per_m;
								case cn_comment: return comment;
								case cn_active: return active;
								default: return base[ field_name];
							} // switch( field_name.lostr())
					} // get _xx_
				set 
					{
						// Goes through the public setters, so truncation and change events apply.
						// A value of the wrong runtime type throws `InvalidCastException`; for
						// example, a plain double for `thickness` fails the cast to `Dim`.
						switch( field_name.lostr())
							{
								case cn_key: key=(string) value; break;
								case cn_manufacturer_key: manufacturer_key=(string) value; break;
								case cn_roh_mat_key: roh_mat_key=(string) value; break;
								case cn_thickness: thickness=(Dim) value; break;
								case cn_diameter: diameter=(Dim) value; break;
								case cn_roughness_rel: roughness_rel=(double) value; break;
								case cn_price_per_m: price_per_m=(Dim) value; break;
								case cn_comment: comment=(string) value; break;
								case cn_active: active=(bool) value; break;
								default: base[ field_name]=value; break;
							} // switch( field_name.lostr())
					} // set _xx_
			} // property this[ field_name]


		/// <summary>
		/// Doubles are written with "G17" in the invariant culture, which keeps the full precision
		/// and always uses '.' as the decimal separator. The stored base-unit numbers are used, for
		/// example metres for `thickness`. `active` becomes 1 or 0 for the BIT(1) column.
		/// </summary>
		public override string as_sql_string( string field_name)
		{
			string res;
			switch( field_name.lostr())
				{
					case cn_key: res=_key.quote_sql_string(); break;
					case cn_manufacturer_key: res=_manufacturer_key.quote_sql_string(); break;
					case cn_roh_mat_key: res=_roh_mat_key.quote_sql_string(); break;
					case cn_thickness: res=_thickness.ToString( "G17", CultureInfo.InvariantCulture); break;
					case cn_diameter: res=_diameter.ToString( "G17", CultureInfo.InvariantCulture); break;
					case cn_roughness_rel: res=_roughness_rel.ToString( "G17", CultureInfo.InvariantCulture); break;
					case cn_price_per_m: res=_price_per_m.ToString( "G17", CultureInfo.InvariantCulture); break;
					case cn_comment: res=_comment.quote_sql_string(); break;
					case cn_active: res=_active?"1":"0"; break;
					default: res=base.as_sql_string( field_name); break;
				} // switch( field_name.lostr())
			return res;
		} // as_sql_string


		public override void odbc2obj( string field_name, object o)
		{
			switch( field_name.lostr())
				{
					case cn_key: _key=get_string( o); break;
					case cn_manufacturer_key: _manufacturer_key=get_string( o); break;
					case cn_roh_mat_key: _roh_mat_key=get_string( o); break;
					case cn_thickness: _thickness=Convert.ToDouble( o); break;
					case cn_diameter: _diameter=Convert.ToDouble( o); break;
					case cn_roughness_rel: _roughness_rel=Convert.ToDouble( o); break;
					case cn_price_per_m: _price_per_m=Convert.ToDouble( o); break;
					case cn_comment: _comment=get_string( o); break;
					case cn_active: _active=Convert.ToBoolean( o); break;
					default: base.odbc2obj( field_name, o); break;
				} // switch( field_name.lostr())
		} // odbc2obj


		/// <summary>
		/// Returns the raw stored values (base-unit doubles and a plain bool), not `Dim` objects.
		/// </summary>
		public override object obj2odbc( string field_name)
		{
			object res;
			switch( field_name.lostr())
				{
					case cn_key: res=_key; break;
					case cn_manufacturer_key: res=_manufacturer_key; break;
					case cn_roh_mat_key: res=_roh_mat_key; break;
					case cn_thickness: res=_thickness; break;
					case cn_diameter: res=_diameter; break;
					case cn_roughness_rel: res=_roughness_rel; break;
					case cn_price_per_m: res=_price_per_m; break;
					case cn_comment: res=_comment; break;
					case cn_active: res=_active; break;
					default: res=base.obj2odbc( field_name); break;
				} // switch( field_name.lostr())
			return res;
		} // obj2odbc


		/// <summary>
		/// The switch has only a default branch, so every field name is answered by the base class.
		/// </summary>
		public override bool is_loaded( string field_name)
		{
			string tmp_name=field_name.lostr();
			switch( tmp_name)
				{
					default: 
						break;
				} // switch( field_name.lostr()).
			return base.is_loaded( field_name);
		} // is_loaded


		/// <summary>
		/// Adds the raw backing values to the base dictionary, so dimensioned fields appear as
		/// base-unit doubles.
		/// </summary>
		public override Dictionary<string, object> as_dict()
		{
			Dictionary<string, object> res=base.as_dict();
			res.set_dict( cn_key, _key);
			res.set_dict( cn_manufacturer_key, _manufacturer_key);
			res.set_dict( cn_roh_mat_key, _roh_mat_key);
			res.set_dict( cn_thickness, _thickness);
			res.set_dict( cn_diameter, _diameter);
			res.set_dict( cn_roughness_rel, _roughness_rel);
			res.set_dict( cn_price_per_m, _price_per_m);
			res.set_dict( cn_comment, _comment);
			res.set_dict( cn_active, _active);
			return res;
		} // as_dict



		/// <summary>
		/// Reads the base class's entries first, then fills the backing fields by reference,
		/// bypassing the setters' truncation and change events.
		/// </summary>
		public override void extract_dict( Dictionary<string, object> d)
		{
			base.extract_dict(d);
			d.try_get_dict( cn_key, ref _key);
			d.try_get_dict( cn_manufacturer_key, ref _manufacturer_key);
			d.try_get_dict( cn_roh_mat_key, ref _roh_mat_key);
			d.try_get_dict( cn_thickness, ref _thickness);
			d.try_get_dict( cn_diameter, ref _diameter);
			d.try_get_dict( cn_roughness_rel, ref _roughness_rel);
			d.try_get_dict( cn_price_per_m, ref _price_per_m);
			d.try_get_dict( cn_comment, ref _comment);
			d.try_get_dict( cn_active, ref _active);
		} // extract_dict

	} // to_collector
} // ns_mat_classes
