/*
 * Maps one row of the fin table onto a to_fin object and back. The static create_prop builds the
 * table description: the CREATE statement, field order and per-field metadata. It stores that
 * description in static_prop, which prop() returns unless an instance carries its own
 * dynamic_prop. Typed properties wrap protected backing fields; setters cut strings or turn Dim
 * values into stored plain numbers, and raise OnPropertyChanged only when the value really
 * changes. The string indexer, as_sql_string, odbc2obj, obj2odbc, as_dict and extract_dict all
 * dispatch on the same cn_ names and hand unknown names to the to_db_ base, so a new column has to
 * be added to each of them.
 */
using fastJSON;
using ns_tools;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.Globalization;

namespace ns_mat_classes {
/// <summary>
/// Row type for the table named by n_dbt; the Table and Column attributes describe it for LINQ to
/// SQL, while create_prop and the name-based accessors below spell out the same layout again by
/// hand.
/// </summary>
[Table( Name = n_dbt )]
public class to_fin : to_db_, ti_ini_dict {

	/// <summary>
	/// Default table name for to_db_prop.n_dbt; the CREATE text uses the prop's n_dbt, so a name
	/// already set on a passed-in prop wins over this one.
	/// </summary>
	public const string n_dbt = "fin";
	/// <summary>
	/// Default table comment; it is also stored in l_dbt_prop and quoted into the COMMENT clause of
	/// the CREATE statement.
	/// </summary>
	public const string dbt_comment = "Lamellentypen";

	/// <summary>
	/// Every name-based switch below matches against these constants, so the SQL column, the
	/// dictionary key and the field_name argument must all use this exact spelling.
	/// </summary>
	public const string cn_key            = "key";           //var30, Schlüssel für Lamellen
	public const string cn_manufacturer_key
	                                      = "manufacturer_key"; //var30, Herstellerschlüssel
	public const string cn_mat_key        = "mat_key";       //var10, => to_mat lam_material
	public const string cn_rohr_key       = "rohr_key";      //var15, Schlüssel für Rohre
	public const string cn_spacing_min   = "spacing_min";   //double, [mm] Mindestabstand
	public const string cn_spacing_max   = "spacing_max";   //double, [mm] Maximalabstand
	public const string cn_thickness_mat = "thickness_mat"; //double, [mm] Lamellenstärke zur Gewichtberechnung
	public const string cn_thickness_flow="thickness_flow"; //double, [mm] Lamellenstärke zur Berechnung der Luftdruckverlust
	public const string cn_umlenk         = "umlenk";        //double, einmaliger Umlenkverlust, zeta
	public const string cn_umlenk_rohr    = "umlenk_rohr";   //double, Umlenkverlust je Rohrreihe, zeta
	public const string cn_abs_rauh      = "abs_rauh";      //double, [mm] Absolute Rauhigkeit
	public const string cn_extra          = "extra";         //double, [mm] Aufschlag auf berippte Tiefe (Luftdruckverlust)
	public const string cn_extra_rohr     = "extra_rohr";    //double, [mm] Aufschlag auf berippte Tiefe je Rohrreihe (Luftdruckverlust)
	public const string cn_price_per_m   = "price_per_m";   //double, [currency/m2] Selbstkostenpreis pro Quadratmeter
	public const string cn_comment        = "comment";       //var80, Kommentar
	public const string cn_active         = "active";        //bool, benutzbar

	/// <summary>
	/// Fills a to_db_prop with the description of this table and returns it. With no argument a
	/// fresh prop is made. With a passed-in prop, dbt_type, create_dbt_object, n_dbt, dbt_comment
	/// and n_dbt_create are kept if already set, and only gaps are filled. l_dbt_prop, a_field,
	/// l_lazy, l_fragment and modify_calc are always overwritten. static_prop is built by calling
	/// it once without an argument.
	/// </summary>
	public
	static
	to_db_prop create_prop( to_db_prop res = null ) {
		if ( res == null )  res = new();

		if ( res.dbt_type == null )  res.dbt_type = typeof( to_fin );
		if ( res.create_dbt_object == null ) {
			// Objects made through the shared static_prop get no dynamic_prop; objects made
			// through any other prop get a link back to it, so their prop() returns that prop
			// instead of static_prop.
			if ( res == static_prop ) res.create_dbt_object = new( ts_tools.create_object<to_fin> );
			else  res.create_dbt_object = () => { var o = ts_tools.create_object<to_fin>();  o.dynamic_prop = res; return o; };
		}
		// Name and comment must be settled before the CREATE text is built, because that text
		// embeds res.n_dbt and res.dbt_comment.
		if ( string.IsNullOrWhiteSpace( res.n_dbt ) )  res.n_dbt = n_dbt;
		if ( string.IsNullOrWhiteSpace( res.dbt_comment ) )  res.dbt_comment = dbt_comment;
		// id and revision come first; the remaining columns mirror the Column attributes below.
		// The comment goes through quote_sql_string, while the table name is placed between
		// backticks as it is.
		if ( string.IsNullOrWhiteSpace( res.n_dbt_create ) )  res.n_dbt_create =
			"CREATE TABLE IF NOT EXISTS `" + res.n_dbt + "` ("
				+ "`id` INT UNSIGNED NOT NULL AUTO_INCREMENT COMMENT 'Unique id',"
				+ " `revision` INT UNSIGNED NOT NULL DEFAULT '0' COMMENT 'Revision counter',"
				+ " `key` VARCHAR(30) NOT NULL DEFAULT '' COMMENT 'Schlüssel für Lamellen',"
				+ " `manufacturer_key` VARCHAR(30) NOT NULL DEFAULT '' COMMENT 'Herstellerschlüssel',"
				+ " `mat_key` VARCHAR(10) NOT NULL DEFAULT '' COMMENT '=> to_mat lam_material',"
				+ " `rohr_key` VARCHAR(15) NOT NULL DEFAULT '' COMMENT 'Schlüssel für Rohre',"
				+ " `spacing_min` DOUBLE NOT NULL DEFAULT '0' COMMENT '[mm] Mindestabstand',"
				+ " `spacing_max` DOUBLE NOT NULL DEFAULT '0' COMMENT '[mm] Maximalabstand',"
				+ " `thickness_mat` DOUBLE NOT NULL DEFAULT '0' COMMENT '[mm] Lamellenstärke zur Gewichtberechnung',"
				+ " `thickness_flow` DOUBLE NOT NULL DEFAULT '0' COMMENT '[mm] Lamellenstärke zur Berechnung der Luftdruckverlust',"
				+ " `umlenk` DOUBLE NOT NULL DEFAULT '0' COMMENT 'einmaliger Umlenkverlust, zeta',"
				+ " `umlenk_rohr` DOUBLE NOT NULL DEFAULT '0' COMMENT 'Umlenkverlust je Rohrreihe, zeta',"
				+ " `abs_rauh` DOUBLE NOT NULL DEFAULT '0' COMMENT '[mm] Absolute Rauhigkeit',"
				+ " `extra` DOUBLE NOT NULL DEFAULT '0' COMMENT '[mm] Aufschlag auf berippte Tiefe (Luftdruckverlust)',"
				+ " `extra_rohr` DOUBLE NOT NULL DEFAULT '0' COMMENT '[mm] Aufschlag auf berippte Tiefe je Rohrreihe (Luftdruckverlust)',"
				+ " `price_per_m` DOUBLE NOT NULL DEFAULT '0' COMMENT '[currency/m2] Selbstkostenpreis pro Quadratmeter',"
				+ " `comment` VARCHAR(80) NOT NULL DEFAULT '' COMMENT 'Kommentar',"
				+ " `active` BIT(1) NOT NULL DEFAULT b'0' COMMENT 'benutzbar',"
				+ " UNIQUE INDEX `id` (`id`))"
				+ " COMMENT=" + ts_tools.quote_sql_string( res.dbt_comment ) + ";"
				;

		// Table-level metadata: rows sort by key by default, and title is the display caption.
		res.l_dbt_prop = new Dictionary<string,object>() {
			{ cn_comment, dbt_comment },
			{ "sort", cn_key },
			{ "title", "Lamellen-Typen" },
		};
		// id and revision are not in this list, although they get entries in l_field_prop below.
		res.a_field = new string[] { //Liste aller field_names in gewünschter Reihenfolge
			cn_key,
			cn_manufacturer_key,
			cn_mat_key,
			cn_rohr_key,
			cn_spacing_min,
			cn_spacing_max,
			cn_thickness_mat,
			cn_thickness_flow,
			cn_umlenk,
			cn_umlenk_rohr,
			cn_abs_rauh,
			cn_extra,
			cn_extra_rohr,
			cn_price_per_m,
			cn_comment,
			cn_active,
		};
		// The dictionary is created only when missing, but the Add calls below throw
		// ArgumentException if a passed-in prop already holds any of these keys, so a prop can go
		// through create_prop only once.
		res.l_field_prop ??= new();
		// Per-field metadata: max_len matches the VARCHAR size and the setter's cut length, dim
		// names the unit of the stored double, head is the column caption and type_name the
		// logical type.
		res.l_field_prop.Add( "id", new() {
			{ "type_name", "int" },     //offizieller Typ
		} );
		res.l_field_prop.Add( "revision", new() {
			{ cn_comment, "revision counter" },
			{ "type_name", "int" },     //offizieller Typ
		} );
		res.l_field_prop.Add( cn_key, new() {
			{ "max_len", 30 },                      //optionale max. Länge
			{ cn_comment, "Schlüssel für Lamellen" },
			{ "head", "Schlüssel für Lamellen" },
			{ "type_name", "string" },     //offizieller Typ
		} );
		res.l_field_prop.Add( cn_manufacturer_key, new() {
			{ "max_len", 30 },                      //optionale max. Länge
			{ cn_comment, "Herstellerschlüssel" },
			{ "head", "Herstellerschlüssel" },
			{ "type_name", "string" },     //offizieller Typ
		} );
		res.l_field_prop.Add( cn_mat_key, new() {
			{ "max_len", 10 },                    //optionale max. Länge
			{ cn_comment, "=> to_mat lam_material" },
			{ "head", "Materialschlüssel" },
			{ "type_name", "string" },     //offizieller Typ
		} );
		res.l_field_prop.Add( cn_rohr_key, new() {
			{ "max_len", 15 },                    //optionale max. Länge
			{ cn_comment, "Schlüssel für Rohre" },
			{ "head", "Schlüssel für Rohre" },
			{ "type_name", "string" },     //offizieller Typ
		} );
		// Dim fields are stored as plain millimetre numbers; dim tells consumers which unit the
		// raw value is in.
		res.l_field_prop.Add( cn_spacing_min, new() {
			{ cn_comment, "Mindestabstand" },
			{ "dim", "mm" },
			{ "head", "Mindestabstand" },
			{ "type_name", "Dim" },     //offizieller Typ
		} );
		res.l_field_prop.Add( cn_spacing_max, new() {
			{ cn_comment, "Maximalabstand" },
			{ "dim", "mm" },
			{ "head", "Maximalabstand" },
			{ "type_name", "Dim" },     //offizieller Typ
		} );
		res.l_field_prop.Add( cn_thickness_mat, new() {
			{ cn_comment, "Lamellenstärke zur Gewichtberechnung" },
			{ "dim", "mm" },
			{ "head", "Dicke (für Gewicht)" },
			{ "type_name", "Dim" },     //offizieller Typ
		} );
		res.l_field_prop.Add( cn_thickness_flow, new() {
			{ cn_comment, "Lamellenstärke zur Berechnung der Luftdruckverlust" },
			{ "dim", "mm" },
			{ "head", "Dicke (für Luftdruckverlust)" },
			{ "type_name", "Dim" },     //offizieller Typ
		} );
		res.l_field_prop.Add( cn_umlenk, new() {
			{ cn_comment, "einmaliger Umlenkverlust, zeta" },
			{ "head", "einmaliger Umlenkverlust" },
			{ "type_name", "double" },     //offizieller Typ
		} );
		res.l_field_prop.Add( cn_umlenk_rohr, new() {
			{ cn_comment, "Umlenkverlust je Rohrreihe, zeta" },
			{ "head", "Umlenkverlust je Rohrreihe" },
			{ "type_name", "double" },     //offizieller Typ
		} );
		res.l_field_prop.Add( cn_abs_rauh, new() {
			{ cn_comment, "Absolute Rauhigkeit" },
			{ "dim", "mm" },
			{ "head", "Absolute Rauhigkeit" },
			{ "type_name", "Dim" },     //offizieller Typ
		} );
		res.l_field_prop.Add( cn_extra, new() {
			{ cn_comment, "Aufschlag auf berippte Tiefe (Luftdruckverlust)" },
			{ "dim", "mm" },
			{ "head", "Aufschlag auf berippte Tiefe" },
			{ "type_name", "Dim" },     //offizieller Typ
		} );
		res.l_field_prop.Add( cn_extra_rohr, new() {
			{ cn_comment, "Aufschlag auf berippte Tiefe je Rohrreihe (Luftdruckverlust)" },
			{ "dim", "mm" },
			{ "head", "Aufschlag auf berippte Tiefe je Rohrreihe" },
			{ "type_name", "Dim" },     //offizieller Typ
		} );
		// The stored number is a price per square metre, matching the currency/m2 conversion in
		// price_per_m.
		res.l_field_prop.Add( cn_price_per_m, new() {
			{ cn_comment, "Selbstkostenpreis pro Quadratmeter" },
			{ "dim", "currency/m2" },
			{ "head", "Selbstkostenpreis pro Quadratmeter" },
			{ "type_name", "Dim" },     //offizieller Typ
		} );
		res.l_field_prop.Add( cn_comment, new() {
			{ "max_len", 80 },                    //optionale max. Länge
			{ cn_comment, "Kommentar" },
			{ "head", "Kommentar" },
			{ "type_name", "string" },     //offizieller Typ
		} );
		res.l_field_prop.Add( cn_active, new() {
			{ cn_comment, "benutzbar" },
			{ "head", "benutzbar" },
			{ "type_name", "bool" },     //offizieller Typ
		} );
		// Both sets are empty, so no field is lazy-loaded; this is why is_loaded adds no condition
		// of its own.
		res.l_lazy = new HashSet<string>() { //Liste aller lazy loading field_names
		};
		res.l_fragment = new HashSet<string>() {
		};

		//abhängige Werte aktualisieren
		res.modify_calc = do_modify_calc;

		// Runs on the fully filled prop, after every field above and the modify_calc hook have
		// been set.
		res.finish_create_prop();

		return res;
	}

	/// <summary>
	/// Backing fields hold the raw database values; the Storage name in each Column attribute
	/// points LINQ to SQL at the field itself, so the setter is bypassed there.
	/// </summary>
	protected string  _key = "";
	[Column( Storage = "_key", DbType = "VARCHAR(30) NOT NULL DEFAULT ''" )]
	public  string     key {
		get { return _key; }
		// The value is cut by ts_tools.cut_utf8_bytes to the VARCHAR(30) size before the
		// comparison. A longer string that cuts down to the current value therefore raises no
		// change event.
		set { var v = ts_tools.cut_utf8_bytes( value, 30 );  if ( v != _key ) { _key = v;  OnPropertyChanged( cn_key ); } }
	}

	protected string  _manufacturer_key = "";
	[Column( Storage = "_manufacturer_key", DbType = "VARCHAR(30) NOT NULL DEFAULT ''" )]
	public  string     manufacturer_key {
		get { return _manufacturer_key; }
		set { var v = ts_tools.cut_utf8_bytes( value, 30 );  if ( v != _manufacturer_key ) { _manufacturer_key = v;  OnPropertyChanged( cn_manufacturer_key ); } }
	}

	protected string  _mat_key = "";
	[Column( Storage = "_mat_key", DbType = "VARCHAR(10) NOT NULL DEFAULT ''" )]
	public  string     mat_key {
		get { return _mat_key; }
		set { var v = ts_tools.cut_utf8_bytes( value, 10 );  if ( v != _mat_key ) { _mat_key = v;  OnPropertyChanged( cn_mat_key ); } }
	}

	protected string  _rohr_key = "";
	[Column( Storage = "_rohr_key", DbType = "VARCHAR(15) NOT NULL DEFAULT ''" )]
	public  string     rohr_key {
		get { return _rohr_key; }
		set { var v = ts_tools.cut_utf8_bytes( value, 15 );  if ( v != _rohr_key ) { _rohr_key = v;  OnPropertyChanged( cn_rohr_key ); } }
	}

	/// <summary>
	/// Stored as a plain number of millimetres. The getter multiplies by Dim.mm, and the setter
	/// divides by it and passes the result through Dim_tools.dim2r before comparing. Example:
	/// assigning 2.5 * Dim.mm stores dim2r(2.5), and reading returns that number times Dim.mm.
	/// </summary>
	protected double  _spacing_min = 0;
	[Column( Storage = "_spacing_min", DbType = "DOUBLE NOT NULL DEFAULT '0'" )]
	public  Dim        spacing_min {
		get { return _spacing_min * Dim.mm; }
		set { var v = Dim_tools.dim2r( value/Dim.mm );  if ( v != _spacing_min ) { _spacing_min = v;  OnPropertyChanged( cn_spacing_min ); } }
	}

	protected double  _spacing_max = 0;
	[Column( Storage = "_spacing_max", DbType = "DOUBLE NOT NULL DEFAULT '0'" )]
	public  Dim        spacing_max {
		get { return _spacing_max * Dim.mm; }
		set { var v = Dim_tools.dim2r( value/Dim.mm );  if ( v != _spacing_max ) { _spacing_max = v;  OnPropertyChanged( cn_spacing_max ); } }
	}

	protected double  _thickness_mat = 0;
	[Column( Storage = "_thickness_mat", DbType = "DOUBLE NOT NULL DEFAULT '0'" )]
	public  Dim        thickness_mat {
		get { return _thickness_mat * Dim.mm; }
		set { var v = Dim_tools.dim2r( value/Dim.mm );  if ( v != _thickness_mat ) { _thickness_mat = v;  OnPropertyChanged( cn_thickness_mat ); } }
	}

	protected double  _thickness_flow = 0;
	[Column( Storage = "_thickness_flow", DbType = "DOUBLE NOT NULL DEFAULT '0'" )]
	public  Dim        thickness_flow {
		get { return _thickness_flow * Dim.mm; }
		set { var v = Dim_tools.dim2r( value/Dim.mm );  if ( v != _thickness_flow ) { _thickness_flow = v;  OnPropertyChanged( cn_thickness_flow ); } }
	}

	/// <summary>
	/// Dimensionless zeta value, so there is no Dim conversion and no dim2r; any double is taken as
	/// given. Because NaN != NaN is true, assigning NaN raises OnPropertyChanged every time.
	/// </summary>
	protected double  _umlenk = 0;
	[Column( Storage = "_umlenk", DbType = "DOUBLE NOT NULL DEFAULT '0'" )]
	public  double    umlenk {
		get { return _umlenk; }
		set { var v = value;  if ( v != _umlenk ) { _umlenk = v;  OnPropertyChanged( cn_umlenk ); } }
	}

	protected double  _umlenk_rohr = 0;
	[Column( Storage = "_umlenk_rohr", DbType = "DOUBLE NOT NULL DEFAULT '0'" )]
	public  double    umlenk_rohr {
		get { return _umlenk_rohr; }
		set { var v = value;  if ( v != _umlenk_rohr ) { _umlenk_rohr = v;  OnPropertyChanged( cn_umlenk_rohr ); } }
	}

	protected double  _abs_rauh = 0;
	[Column( Storage = "_abs_rauh", DbType = "DOUBLE NOT NULL DEFAULT '0'" )]
	public  Dim        abs_rauh {
		get { return _abs_rauh * Dim.mm; }
		set { var v = Dim_tools.dim2r( value/Dim.mm );  if ( v != _abs_rauh ) { _abs_rauh = v;  OnPropertyChanged( cn_abs_rauh ); } }
	}

	protected double  _extra = 0;
	[Column( Storage = "_extra", DbType = "DOUBLE NOT NULL DEFAULT '0'" )]
	public  Dim        extra {
		get { return _extra * Dim.mm; }
		set { var v = Dim_tools.dim2r( value/Dim.mm );  if ( v != _extra ) { _extra = v;  OnPropertyChanged( cn_extra ); } }
	}

	protected double  _extra_rohr = 0;
	[Column( Storage = "_extra_rohr", DbType = "DOUBLE NOT NULL DEFAULT '0'" )]
	public  Dim        extra_rohr {
		get { return _extra_rohr * Dim.mm; }
		set { var v = Dim_tools.dim2r( value/Dim.mm );  if ( v != _extra_rohr ) { _extra_rohr = v;  OnPropertyChanged( cn_extra_rohr ); } }
	}

	/// <summary>
	/// Stored in currency per square metre. The setter divides by Dim.currency/Dim.m2 and the
	/// getter multiplies back, so a Dim of 12 * Dim.currency / Dim.m2 is stored as dim2r(12).
	/// </summary>
	protected double  _price_per_m = 0;
	[Column( Storage = "_price_per_m", DbType = "DOUBLE NOT NULL DEFAULT '0'" )]
	public  Dim        price_per_m {
		get { return _price_per_m * Dim.currency/Dim.m2; }
		set { var v = Dim_tools.dim2r( value/(Dim.currency/Dim.m2) );  if ( v != _price_per_m ) { _price_per_m = v;  OnPropertyChanged( cn_price_per_m ); } }
	}

	protected string  _comment = "";
	[Column( Storage = "_comment", DbType = "VARCHAR(80) NOT NULL DEFAULT ''" )]
	public  string     comment {
		get { return _comment; }
		set { var v = ts_tools.cut_utf8_bytes( value, 80 );  if ( v != _comment ) { _comment = v;  OnPropertyChanged( cn_comment ); } }
	}

	/// <summary>
	/// Maps to BIT(1); as_sql_string writes it as 1 or 0 and obj2odbc hands it over as a bool.
	/// </summary>
	protected bool  _active = false;
	[Column( Storage = "_active", DbType = "BIT(1) NOT NULL DEFAULT b'0'" )]
	public  bool      active {
		get { return _active; }
		set { var v = value;  if ( v != _active ) { _active = v;  OnPropertyChanged( cn_active ); } }
	}

	/// <summary>
	/// Registered as res.modify_calc in create_prop; its body is empty, so fin types contribute
	/// nothing to dependent values.
	/// </summary>
	static
	void do_modify_calc( to_calc calc ) {
	}

	/// <summary>
	/// Returns base.ToString() followed by a space and key; an empty key gives the base text plus a
	/// trailing space.
	/// </summary>
	public override string ToString() {
		string s = "";
		if ( s == "" ) {
			s = base.ToString();
			s += " " + key;
		}
		return s;
	}

	/// <summary>
	/// Built once, when the class is first used, by calling create_prop with no argument.
	/// </summary>
	public static readonly to_db_prop static_prop = create_prop();
	/// <summary>
	/// Instances made through a non-static prop carry it in dynamic_prop; all others fall back to
	/// the shared static_prop.
	/// </summary>
	public override to_db_prop prop() { return dynamic_prop ?? static_prop; }

	public to_fin() {}

	/// <summary>
	/// Adds nothing to the base finalize.
	/// </summary>
	public override void finalize() {
		base.finalize();
	}

	//Kopiert Inhalt aus einem andern Objekt in dieses.
	public override void copy_from( object src0 ) {
		// src0 must be a to_fin; the cast throws InvalidCastException otherwise.
		var src = (to_fin)src0;
		base.copy_from( src );
		// Backing fields are copied directly, so no setter cut, no dim2r and no OnPropertyChanged
		// take place.
		_key = src._key;
		_manufacturer_key = src._manufacturer_key;
		_mat_key = src._mat_key;
		_rohr_key = src._rohr_key;
		_spacing_min = src._spacing_min;
		_spacing_max = src._spacing_max;
		_thickness_mat = src._thickness_mat;
		_thickness_flow = src._thickness_flow;
		_umlenk = src._umlenk;
		_umlenk_rohr = src._umlenk_rohr;
		_abs_rauh = src._abs_rauh;
		_extra = src._extra;
		_extra_rohr = src._extra_rohr;
		_price_per_m = src._price_per_m;
		_comment = src._comment;
		_active = src._active;
		// Assigned after base.copy_from and all the fields, so the source's dirty flag is the one
		// that remains.
		dirty = src.dirty;
	}

	public override
	object this[ string field_name ] {
		get {
			// field_name goes through ts_tools.lostr before it is matched against the cn_
			// constants. Names not handled here go unchanged to the base indexer. Dim fields come
			// back as Dim, not as the stored millimetre double.
			return ts_tools.lostr( field_name ) switch {
				cn_key              => this.key,
				cn_manufacturer_key => this.manufacturer_key,
				cn_mat_key          => this.mat_key,
				cn_rohr_key         => this.rohr_key,
				cn_spacing_min      => this.spacing_min,
				cn_spacing_max      => this.spacing_max,
				cn_thickness_mat    => this.thickness_mat,
				cn_thickness_flow   => this.thickness_flow,
				cn_umlenk           => this.umlenk,
				cn_umlenk_rohr      => this.umlenk_rohr,
				cn_abs_rauh         => this.abs_rauh,
				cn_extra            => this.extra,
				cn_extra_rohr       => this.extra_rohr,
				cn_price_per_m      => this.price_per_m,
				cn_comment          => this.comment,
				cn_active           => this.active,
				_                   => base[ field_name ],
			};
		}
		set {
			// Writes go through the public setters, so cutting, unit conversion and change events
			// all apply. Casting from object uses no user conversions, so the value must already
			// have the exact type. A boxed int for umlenk, or a boxed double for a Dim field,
			// throws InvalidCastException.
			switch ( ts_tools.lostr( field_name ) ) {
				case cn_key           : this.key = (string)value;  break;
				case cn_manufacturer_key : this.manufacturer_key = (string)value;  break;
				case cn_mat_key       : this.mat_key = (string)value;  break;
				case cn_rohr_key      : this.rohr_key = (string)value;  break;
				case cn_spacing_min   : this.spacing_min = (Dim)value;  break;
				case cn_spacing_max   : this.spacing_max = (Dim)value;  break;
				case cn_thickness_mat : this.thickness_mat = (Dim)value;  break;
				case cn_thickness_flow: this.thickness_flow = (Dim)value;  break;
				case cn_umlenk        : this.umlenk = (double)value;  break;
				case cn_umlenk_rohr   : this.umlenk_rohr = (double)value;  break;
				case cn_abs_rauh      : this.abs_rauh = (Dim)value;  break;
				case cn_extra         : this.extra = (Dim)value;  break;
				case cn_extra_rohr    : this.extra_rohr = (Dim)value;  break;
				case cn_price_per_m   : this.price_per_m = (Dim)value;  break;
				case cn_comment       : this.comment = (string)value;  break;
				case cn_active        : this.active = (bool)value;  break;
				default: base[ field_name ] = value;  break;
			}
		}
	}

	public override
	string as_sql_string( string field_name ) {
		// Renders the stored raw value as SQL literal text. Strings go through quote_sql_string.
		// Doubles stay in their stored units and use G17 with the invariant culture, so the
		// decimal separator is always a dot and the value round-trips; 0.1 becomes
		// 0.10000000000000001. active becomes 1 or 0.
		return ts_tools.lostr( field_name ) switch {
			cn_key              => ts_tools.quote_sql_string( this._key ),
			cn_manufacturer_key => ts_tools.quote_sql_string( this._manufacturer_key ),
			cn_mat_key          => ts_tools.quote_sql_string( this._mat_key ),
			cn_rohr_key         => ts_tools.quote_sql_string( this._rohr_key ),
			cn_spacing_min      => this._spacing_min .ToString( "G17", CultureInfo.InvariantCulture ),
			cn_spacing_max      => this._spacing_max .ToString( "G17", CultureInfo.InvariantCulture ),
			cn_thickness_mat    => this._thickness_mat .ToString( "G17", CultureInfo.InvariantCulture ),
			cn_thickness_flow   => this._thickness_flow .ToString( "G17", CultureInfo.InvariantCulture ),
			cn_umlenk           => this._umlenk .ToString( "G17", CultureInfo.InvariantCulture ),
			cn_umlenk_rohr      => this._umlenk_rohr .ToString( "G17", CultureInfo.InvariantCulture ),
			cn_abs_rauh         => this._abs_rauh .ToString( "G17", CultureInfo.InvariantCulture ),
			cn_extra            => this._extra .ToString( "G17", CultureInfo.InvariantCulture ),
			cn_extra_rohr       => this._extra_rohr .ToString( "G17", CultureInfo.InvariantCulture ),
			cn_price_per_m      => this._price_per_m .ToString( "G17", CultureInfo.InvariantCulture ),
			cn_comment          => ts_tools.quote_sql_string( this._comment ),
			cn_active           => this._active ? "1" : "0",
			_                   => base.as_sql_string( field_name ),
		};
	}

	public override
	void odbc2obj( string field_name, object o ) {
		switch ( ts_tools.lostr( field_name ) ) {
		case cn_key             : _key = to_db_.get_string( o );  break;
		case cn_manufacturer_key: _manufacturer_key = to_db_.get_string( o );  break;
		case cn_mat_key         : _mat_key = to_db_.get_string( o );  break;
		case cn_rohr_key        : _rohr_key = to_db_.get_string( o );  break;
		case cn_spacing_min     : _spacing_min = Convert.ToDouble( o );  break;
		case cn_spacing_max     : _spacing_max = Convert.ToDouble( o );  break;
		case cn_thickness_mat   : _thickness_mat = Convert.ToDouble( o );  break;
		case cn_thickness_flow  : _thickness_flow = Convert.ToDouble( o );  break;
		case cn_umlenk          : _umlenk = Convert.ToDouble( o );  break;
		case cn_umlenk_rohr     : _umlenk_rohr = Convert.ToDouble( o );  break;
		case cn_abs_rauh        : _abs_rauh = Convert.ToDouble( o );  break;
		case cn_extra           : _extra = Convert.ToDouble( o );  break;
		case cn_extra_rohr      : _extra_rohr = Convert.ToDouble( o );  break;
		case cn_price_per_m     : _price_per_m = Convert.ToDouble( o );  break;
		case cn_comment         : _comment = to_db_.get_string( o );  break;
		case cn_active          : _active = Convert.ToBoolean( o );  break;
		default: base.odbc2obj( field_name, o );  break;
		}
	}

	public override
	object obj2odbc( string field_name ) {
		// Returns the raw backing values for database parameters: Dim fields as millimetre
		// doubles, price as currency per square metre and active as a bool.
		return ts_tools.lostr( field_name ) switch {
			cn_key               => this._key,
			cn_manufacturer_key  => this._manufacturer_key,
			cn_mat_key           => this._mat_key,
			cn_rohr_key          => this._rohr_key,
			cn_spacing_min       => this._spacing_min,
			cn_spacing_max       => this._spacing_max,
			cn_thickness_mat     => this._thickness_mat,
			cn_thickness_flow    => this._thickness_flow,
			cn_umlenk            => this._umlenk,
			cn_umlenk_rohr       => this._umlenk_rohr,
			cn_abs_rauh          => this._abs_rauh,
			cn_extra             => this._extra,
			cn_extra_rohr        => this._extra_rohr,
			cn_price_per_m       => this._price_per_m,
			cn_comment           => this._comment,
			cn_active            => this._active,
			_                    => base.obj2odbc( field_name ),
		};
	}

	public
	override
	bool is_loaded( string field_name ) {
		// The switch has only the discard arm, so this class never reports a field as unloaded and
		// the answer is whatever the base returns; this matches the empty l_lazy set.
		return ( ts_tools.lostr( field_name ) switch {
			_ => true,
		} ) && base.is_loaded( field_name );
	}

	//Wandelt aktuelles Objekt in ein dictionary
	public
	override
	Dictionary<string,object>  as_dict() {
		// Starts from the base dictionary and adds the raw backing values, so Dim fields appear as
		// millimetre numbers, not as Dim.
		var d = base.as_dict();
		ts_tools.set_dict( d, cn_key,              _key );
		ts_tools.set_dict( d, cn_manufacturer_key, _manufacturer_key );
		ts_tools.set_dict( d, cn_mat_key,          _mat_key );
		ts_tools.set_dict( d, cn_rohr_key,         _rohr_key );
		ts_tools.set_dict( d, cn_spacing_min,      _spacing_min );
		ts_tools.set_dict( d, cn_spacing_max,      _spacing_max );
		ts_tools.set_dict( d, cn_thickness_mat,    _thickness_mat );
		ts_tools.set_dict( d, cn_thickness_flow,   _thickness_flow );
		ts_tools.set_dict( d, cn_umlenk,           _umlenk );
		ts_tools.set_dict( d, cn_umlenk_rohr,      _umlenk_rohr );
		ts_tools.set_dict( d, cn_abs_rauh,         _abs_rauh );
		ts_tools.set_dict( d, cn_extra,            _extra );
		ts_tools.set_dict( d, cn_extra_rohr,       _extra_rohr );
		ts_tools.set_dict( d, cn_price_per_m,      _price_per_m );
		ts_tools.set_dict( d, cn_comment,          _comment );
		ts_tools.set_dict( d, cn_active,           _active );
		return d;
	}
	//Entpackt Werte aus einem dictionary in aktuelles Objekt
	public
	override
	void extract_dict( Dictionary<string,object> d ) {
		// Base fields are read first. Each key is then handed to ts_tools.try_get_dict with a ref
		// to its backing field, so the setters' cut, dim2r and change events are skipped, and
		// values must already be in stored units.
		base.extract_dict( d );
		ts_tools.try_get_dict( d, cn_key,              ref _key );
		ts_tools.try_get_dict( d, cn_manufacturer_key, ref _manufacturer_key );
		ts_tools.try_get_dict( d, cn_mat_key,          ref _mat_key );
		ts_tools.try_get_dict( d, cn_rohr_key,         ref _rohr_key );
		ts_tools.try_get_dict( d, cn_spacing_min,      ref _spacing_min );
		ts_tools.try_get_dict( d, cn_spacing_max,      ref _spacing_max );
		ts_tools.try_get_dict( d, cn_thickness_mat,    ref _thickness_mat );
		ts_tools.try_get_dict( d, cn_thickness_flow,   ref _thickness_flow );
		ts_tools.try_get_dict( d, cn_umlenk,           ref _umlenk );
		ts_tools.try_get_dict( d, cn_umlenk_rohr,      ref _umlenk_rohr );
		ts_tools.try_get_dict( d, cn_abs_rauh,         ref _abs_rauh );
		ts_tools.try_get_dict( d, cn_extra,            ref _extra );
		ts_tools.try_get_dict( d, cn_extra_rohr,       ref _extra_rohr );
		ts_tools.try_get_dict( d, cn_price_per_m,      ref _price_per_m );
		ts_tools.try_get_dict( d, cn_comment,          ref _comment );
		ts_tools.try_get_dict( d, cn_active,           ref _active );
	}

} ////class

} ////namespace
