/*
 * Maps one row of the tube table, which holds pipe types with material key, wall thickness,
 * elliptical outer diameters, grid spacing, allowances and price, onto a LINQ-to-SQL attributed
 * object. create_prop fills a to_db_prop with the table name, the MySQL CREATE statement, the
 * ordered field list and per-field metadata, and static_prop keeps one such set for the whole
 * process. The values live in protected raw fields as plain doubles in millimetres or currency per
 * metre, and public properties wrap them as Dim quantities. The name-keyed members switch on the
 * column constants and pass any other name to the base class.
 */
namespace ns_mat_classes {
	using System;
	using System.Collections.Generic;
	using System.Data.Odbc;

	using System.Data.Linq.Mapping;
	using System.Data.Linq;


	using ns_tools;

		/// <summary>
		/// The Table attribute binds the class to the default table name. Each ColumnAttribute
		/// names an underscore field as Storage, and LINQ to SQL then reads and writes that field
		/// directly, without running the property setters.
		/// </summary>
		[Table( Name = n_dbt )]
	public class to_tube
	: to_db_
	, ti_ini_dict
	{
		/// <summary>
		/// Used as the table name only when the property set passed to create_prop has a blank
		/// name, so a dynamic table can reuse these columns under another name.
		/// </summary>
		public const string n_dbt = "tube";
		/// <summary>
		/// Becomes the table comment in the CREATE statement when the set has none. The "comment"
		/// entry of l_dbt_prop always takes this constant, not res.dbt_comment.
		/// </summary>
		public const string dbt_comment = "Rohrtypen";
		/// <summary>
		/// The name-keyed switches further down compare field_name.lostr() against these constants.
		/// A field is reachable by name only if its constant has a case there.
		/// </summary>
		public const string cn_key = "key";
		public const string cn_manufacturer_key = "manufacturer_key";
		public const string cn_mat_key = "mat_key";
		public const string cn_thickness = "thickness";
		public const string cn_diameter_d = "diameter_d";
		public const string cn_diameter_h = "diameter_h";
		public const string cn_roughness_rel = "roughness_rel";
		public const string cn_widening = "widening";
		public const string cn_umlenk = "umlenk";
		public const string cn_aligned = "aligned";
		public const string cn_raster_d = "raster_d";
		public const string cn_raster_h = "raster_h";
		public const string cn_aufschlag_haarnadel = "aufschlag_haarnadel";
		public const string cn_aufschlag_sammler = "aufschlag_sammler";
		public const string cn_price_per_m = "price_per_m";
		public const string cn_comment = "comment";
		public const string cn_active = "active";



		/*! \brief create property set for table tube
		 *
		 * if res == null then allocate new one
		 * res.dbt_type = null allocates default static to_tube type
		 * otherwise allocate dynamic table with a deep copy of res
		 * so, each allocated dynamic table gets seperately allocated property set
		  */
		public static to_db_prop create_prop( to_db_prop res = null )
		{
			// Taken when create_prop is called with no argument, which is how the static_prop
			// initializer calls it.
			if( res == null ) { // allocate who knows
				res = new to_db_prop();
			}

			// A caller can preset dbt_type before the call. Only a missing type falls back to
			// to_tube.
			if( res.dbt_type == null ) { // also allocate default static to_tube type
				res.dbt_type = typeof( to_tube );
			}

			// A creator already supplied by the caller is kept. Otherwise one of two default
			// creators is installed.
			if( res.create_dbt_object == null ) { // set default creator for to_tube
				if( res == static_prop ) { // only for default (static) property set
					res.create_dbt_object = ts_tools.create_object<to_tube>;
				} else { // dynamic table gets its own property set
					// The delegate captures res, so every object it creates carries this exact set
					// in dynamic_prop, and prop() then returns that set instead of static_prop.
					res.create_dbt_object = delegate() {
						var dbt_object = ts_tools.create_object<to_tube>();
						dbt_object.dynamic_prop = res; // set dynamic property set as property set of dbt object
						return dbt_object;
					};
				}
			}


			// IsNullOrWhiteSpace treats a name of only spaces as missing, just like null.
			if( string.IsNullOrWhiteSpace( res.n_dbt ) ) { // preset table name for tube
				res.n_dbt = n_dbt;
			}
			// This must run before the CREATE statement is built, because that statement ends with
			// the quoted res.dbt_comment.
			if( string.IsNullOrWhiteSpace( res.dbt_comment ) ) { // preset (class) comment for tube
				res.dbt_comment = dbt_comment;
			}
			if( string.IsNullOrWhiteSpace( res.n_dbt_create ) ) { // preset create query for tube
				res.n_dbt_create = "CREATE TABLE IF NOT EXISTS `" + res.n_dbt
				+ "` ("
				+ " `id` INT UNSIGNED NOT NULL AUTO_INCREMENT COMMENT 'Unique id'"
				+ ", `revision` INT UNSIGNED NOT NULL DEFAULT '0' COMMENT 'Revision counter'"
				+ ", `key` VARCHAR(10) NOT NULL DEFAULT '' COMMENT 'Schlüssel für Rohr'"
				+ ", `manufacturer_key` VARCHAR(30) NOT NULL DEFAULT '' COMMENT 'Herstellerschlüssel'"
				+ ", `mat_key` VARCHAR(10) NOT NULL DEFAULT '' COMMENT '=> to_mat material'"
				+ ", `thickness` DOUBLE NOT NULL DEFAULT '0' COMMENT '[mm] Wandstärke'"
				+ ", `diameter_d` DOUBLE NOT NULL DEFAULT '0' COMMENT '[mm] Außendurchmesser (elliptisch,Tiefe)'"
				+ ", `diameter_h` DOUBLE NOT NULL DEFAULT '0' COMMENT '[mm] Außendurchmesser (elliptisch,Höhe)'"
				+ ", `roughness_rel` DOUBLE NOT NULL DEFAULT '0' COMMENT 'relative Rauhigkeit'"
				+ ", `widening` DOUBLE NOT NULL DEFAULT '0' COMMENT '[mm] Erweiterung des Innendurchmessers durch Aufweitung'"
				+ ", `umlenk` DOUBLE NOT NULL DEFAULT '0' COMMENT 'Umlenkverlust je Haarnadel/Bogen 180°, zeta'"
				+ ", `aligned` BIT(1) NOT NULL DEFAULT b'0' COMMENT 'fluchtend (Rechteck) oder versetzt (Dreieck/Raute)'"
				+ ", `raster_d` DOUBLE NOT NULL DEFAULT '0' COMMENT '[mm] Rastermaß (Tiefe)'"
				+ ", `raster_h` DOUBLE NOT NULL DEFAULT '0' COMMENT '[mm] Rastermaß (Höhe)'"
				+ ", `aufschlag_haarnadel` DOUBLE NOT NULL DEFAULT '0' COMMENT '[mm] Aufschlag pro Haarnadel/Bogen 180°'"
				+ ", `aufschlag_sammler` DOUBLE NOT NULL DEFAULT '0' COMMENT '[mm] Aufschlag für Sammleranschluss'"
				+ ", `price_per_m` DOUBLE NOT NULL DEFAULT '0' COMMENT '[currency/m] Selbstkostenpreis pro Meter'"
				+ ", `comment` VARCHAR(80) NOT NULL DEFAULT '' COMMENT 'Kommentar'"
				+ ", `active` BIT(1) NOT NULL DEFAULT b'0' COMMENT 'benutzbar'"
				+ ", UNIQUE INDEX `id` (`id`)"
				+ ") COMMENT=" + ts_tools.quote_sql_string( res.dbt_comment ) + ";"
				;
			}

			// Unlike the presets above, this dictionary and the a_field list that follows are
			// replaced outright. Any values the caller had stored in them are lost. The "sort"
			// entry names the key column.
			res.l_dbt_prop = new Dictionary<string, object>{ // preset additional properties as dictionary of strings to value empty base class doesn't have any properties
				 { cn_comment, dbt_comment }

				 , { "sort", cn_key }
				, { "title", "Rohr-Typen" }
			};

			// preset list of field names in correct ascending order - empty base class has no fields
			res.a_field = new string[]{
				  cn_key
				, cn_manufacturer_key
				, cn_mat_key
				, cn_thickness
				, cn_diameter_d
				, cn_diameter_h
				, cn_roughness_rel
				, cn_widening
				, cn_umlenk
				, cn_aligned
				, cn_raster_d
				, cn_raster_h
				, cn_aufschlag_haarnadel
				, cn_aufschlag_sammler
				, cn_price_per_m
				, cn_comment
				, cn_active
			};

			// A caller-supplied l_field_prop is kept, but the Add calls below throw
			// ArgumentException on a key it already holds. The same set therefore cannot pass
			// through create_prop twice.
			if( res.l_field_prop == null ) {
				res.l_field_prop = new Dictionary<string, Dictionary<string, object>>();
			}

			// preset dictionary of Dictionary of additional field properties

			// preset Dictionary of additional id field properties
			res.l_field_prop.Add( "id", new Dictionary<string, object>{
				 { "type_name", "int" }
			} );
			// Unlike the other entries, revision and id have no constant. They appear in the
			// CREATE statement but not in a_field.
			res.l_field_prop.Add( "revision", new Dictionary<string, object>{
				 { cn_comment, "revision counter" }
				, { "type_name", "int" }
			} );
			// Here max_len 10 matches VARCHAR(10) and the cut to 10 in the key setter. "head"
			// carries the display heading next to the column comment.
			res.l_field_prop.Add( cn_key, new Dictionary<string, object>{ // preset Dictionary of additional field key properties
				 { "max_len", 10 }
				, { cn_comment, "Schlüssel für Rohr" }
				, { "head", "Schlüssel für Rohr" }
				, { "type_name", "string" }
			} );
			res.l_field_prop.Add( cn_manufacturer_key, new Dictionary<string, object>{ // preset Dictionary of additional field manufacturer_key properties
				 { "max_len", 30 }
				, { cn_comment, "Herstellerschlüssel" }
				, { "head", "Herstellerschlüssel" }
				, { "type_name", "string" }
			} );
			res.l_field_prop.Add( cn_mat_key, new Dictionary<string, object>{ // preset Dictionary of additional field mat_key properties
				 { "max_len", 10 }
				, { cn_comment, "=> to_mat material" }
				, { "head", "Materialschlüssel" }
				, { "type_name", "string" }
			} );
			// Fields typed "Dim" carry a "dim" unit. That unit is the one the property multiplies
			// by in its getter and divides by in its setter.
			res.l_field_prop.Add( cn_thickness, new Dictionary<string, object>{ // preset Dictionary of additional field thickness properties
				 { cn_comment, "Wandstärke" }
				, { "dim", "mm" }
				, { "head", "Wandstärke" }
				, { "type_name", "Dim" }
			} );
			res.l_field_prop.Add( cn_diameter_d, new Dictionary<string, object>{ // preset Dictionary of additional field diameter_d properties
				 { cn_comment, "Außendurchmesser (elliptisch,Tiefe)" }
				, { "dim", "mm" }
				, { "head", "Außendurchmesser (X)" }
				, { "type_name", "Dim" }
			} );
			res.l_field_prop.Add( cn_diameter_h, new Dictionary<string, object>{ // preset Dictionary of additional field diameter_h properties
				 { cn_comment, "Außendurchmesser (elliptisch,Höhe)" }
				, { "dim", "mm" }
				, { "head", "Außendurchmesser (Y)" }
				, { "type_name", "Dim" }
			} );
			// Typed as plain double with no "dim" entry, because the property stores the value
			// without any unit conversion.
			res.l_field_prop.Add( cn_roughness_rel, new Dictionary<string, object>{ // preset Dictionary of additional field roughness_rel properties
				 { cn_comment, "relative Rauhigkeit" }
				, { "head", "relative Rauhigkeit" }
				, { "type_name", "double" }
			} );
			res.l_field_prop.Add( cn_widening, new Dictionary<string, object>{ // preset Dictionary of additional field widening properties
				 { cn_comment, "Erweiterung des Innendurchmessers durch Aufweitung" }
				, { "dim", "mm" }
				, { "head", "Aufweitung" }
				, { "type_name", "Dim" }
			} );
			// The loss factor is a dimensionless double, like roughness_rel.
			res.l_field_prop.Add( cn_umlenk, new Dictionary<string, object>{ // preset Dictionary of additional field umlenk properties
				 { cn_comment, "Umlenkverlust je Haarnadel/Bogen 180°, zeta" }
				, { "head", "Umlenkverlust je Bogen" }
				, { "type_name", "double" }
			} );
			// A bool field maps to a BIT(1) column. as_sql_string renders it as 1 or 0.
			res.l_field_prop.Add( cn_aligned, new Dictionary<string, object>{ // preset Dictionary of additional field aligned properties
				 { cn_comment, "fluchtend (Rechteck) oder versetzt (Dreieck/Raute)" }
				, { "head", "Fluchtend?" }
				, { "type_name", "bool" }
			} );
			res.l_field_prop.Add( cn_raster_d, new Dictionary<string, object>{ // preset Dictionary of additional field raster_d properties
				 { cn_comment, "Rastermaß (Tiefe)" }
				, { "dim", "mm" }
				, { "head", "Rastermaß (Tiefe)" }
				, { "type_name", "Dim" }
			} );
			res.l_field_prop.Add( cn_raster_h, new Dictionary<string, object>{ // preset Dictionary of additional field raster_h properties
				 { cn_comment, "Rastermaß (Höhe)" }
				, { "dim", "mm" }
				, { "head", "Rastermaß (Höhe)" }
				, { "type_name", "Dim" }
			} );
			res.l_field_prop.Add( cn_aufschlag_haarnadel, new Dictionary<string, object>{ // preset Dictionary of additional field aufschlag_haarnadel properties
				 { cn_comment, "Aufschlag pro Haarnadel/Bogen 180°" }
				, { "dim", "mm" }
				, { "head", "Aufschlag pro Haarnadel/Bogen 180°" }
				, { "type_name", "Dim" }
			} );
			res.l_field_prop.Add( cn_aufschlag_sammler, new Dictionary<string, object>{ // preset Dictionary of additional field aufschlag_sammler properties
				 { cn_comment, "Aufschlag für Sammleranschluss" }
				, { "dim", "mm" }
				, { "head", "Aufschlag für Sammleranschluß" }
				, { "type_name", "Dim" }
			} );
			// The unit "currency/m" is the same compound unit that the price_per_m property
			// multiplies by and divides by.
			res.l_field_prop.Add( cn_price_per_m, new Dictionary<string, object>{ // preset Dictionary of additional field price_per_m properties
				 { cn_comment, "Selbstkostenpreis pro Meter" }
				, { "dim", "currency/m" }
				, { "head", "Selbstkostenpreis pro Meter" }
				, { "type_name", "Dim" }
			} );
			// max_len 80 matches VARCHAR(80) and the 80-byte cut in the comment setter.
			res.l_field_prop.Add( cn_comment, new Dictionary<string, object>{ // preset Dictionary of additional field comment properties
				 { "max_len", 80 }
				, { cn_comment, "Kommentar" }
				, { "head", "Kommentar" }
				, { "type_name", "string" }
			} );
			// Like aligned, this is a BIT(1) column that defaults to 0 in both SQL and C#, so a
			// new tube starts out inactive.
			res.l_field_prop.Add( cn_active, new Dictionary<string, object>{ // preset Dictionary of additional field active properties
				 { cn_comment, "benutzbar" }
				, { "head", "benutzbar" }
				, { "type_name", "bool" }
			} );


			// preset List of lazy properties - i.e. fields that are not loaded automatically when a to_tube element is loaded
			res.l_lazy = new HashSet<string>();

			// preset List of fragment properties - i.e. fields that are not loaded automatically when a to_tube element is loaded
			res.l_fragment = new HashSet<string>();

			// preset method for automatically modifying calc values depending on context
			res.modify_calc = do_modify_calc;


			// Called last, so that it sees the set with every preset above already in place.
			res.finish_create_prop();
			return ( res );
		} // create_prop

		// global static(!) to_tube property set object
		public static readonly to_db_prop static_prop = create_prop();

		// instance properties of core type to_tube


		[global::System.Data.Linq.Mapping.ColumnAttribute( Storage = "_key", DbType = "VARCHAR(10) NOT NULL DEFAULT ''" )]
		public string key {
			// Returns the stored string unchanged. The field starts as "" to match the column
			// default.
			get {
				return ( this._key );
			}
			// The value passes through cut_utf8_bytes with limit 10, the width of VARCHAR(10).
			// OnPropertyChanged fires only when the result differs from the stored key, so
			// assigning "R1" twice notifies once.
			set {
				var val = ts_tools.cut_utf8_bytes( value, 10 );
				if( val != this._key ) {
					this._key = val;
					OnPropertyChanged( cn_key );
				}
			}
		}

		/// <summary>
		/// Same pattern as key, with a limit of 30 for the VARCHAR(30) column.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute( Storage = "_manufacturer_key", DbType = "VARCHAR(30) NOT NULL DEFAULT ''" )]
		public string manufacturer_key {
			get {
				return ( this._manufacturer_key );
			}
			set {
				var val = ts_tools.cut_utf8_bytes( value, 30 );
				if( val != this._manufacturer_key ) {
					this._manufacturer_key = val;
					OnPropertyChanged( cn_manufacturer_key );
				}
			}
		}

		/// <summary>
		/// Same pattern as key, with a limit of 10. This column holds the key that the CREATE
		/// comment points at to_mat material.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute( Storage = "_mat_key", DbType = "VARCHAR(10) NOT NULL DEFAULT ''" )]
		public string mat_key {
			get {
				return ( this._mat_key );
			}
			set {
				var val = ts_tools.cut_utf8_bytes( value, 10 );
				if( val != this._mat_key ) {
					this._mat_key = val;
					OnPropertyChanged( cn_mat_key );
				}
			}
		}

		/// <summary>
		/// The column stores a bare number of millimetres. For example, a stored 2 is returned as 2
		/// * Dim.mm.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute( Storage = "_thickness", DbType = "DOUBLE NOT NULL DEFAULT '0'" )]
		public Dim thickness {
			get {
				return ( this._thickness * Dim.mm );
			}
			// Dividing by Dim.mm gives the millimetre count, which Dim_tools.dim2r turns into the
			// stored double. A 2 mm Dim therefore stores 2. The comparison happens after
			// conversion, so an equal value raises no notification.
			set {
				var val = Dim_tools.dim2r( value / Dim.mm );
				if( val != this._thickness ) {
					this._thickness = val;
					OnPropertyChanged( cn_thickness );
				}
			}
		}

		/// <summary>
		/// Same millimetre conversion as thickness. This is the outer diameter in depth, the X axis
		/// of the ellipse.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute( Storage = "_diameter_d", DbType = "DOUBLE NOT NULL DEFAULT '0'" )]
		public Dim diameter_d {
			get {
				return ( this._diameter_d * Dim.mm );
			}
			set {
				var val = Dim_tools.dim2r( value / Dim.mm );
				if( val != this._diameter_d ) {
					this._diameter_d = val;
					OnPropertyChanged( cn_diameter_d );
				}
			}
		}

		/// <summary>
		/// Same millimetre conversion as thickness. This is the outer diameter in height, the Y
		/// axis.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute( Storage = "_diameter_h", DbType = "DOUBLE NOT NULL DEFAULT '0'" )]
		public Dim diameter_h {
			get {
				return ( this._diameter_h * Dim.mm );
			}
			set {
				var val = Dim_tools.dim2r( value / Dim.mm );
				if( val != this._diameter_h ) {
					this._diameter_h = val;
					OnPropertyChanged( cn_diameter_h );
				}
			}
		}

		/// <summary>
		/// Stored and returned without conversion. The setter notifies only on a real change.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute( Storage = "_roughness_rel", DbType = "DOUBLE NOT NULL DEFAULT '0'" )]
		public double roughness_rel {
			get {
				return ( this._roughness_rel );
			}
			set {
				var val = value;
				if( val != this._roughness_rel ) {
					this._roughness_rel = val;
					OnPropertyChanged( cn_roughness_rel );
				}
			}
		}

		/// <summary>
		/// Same millimetre conversion as thickness, applied to the widening of the inner diameter.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute( Storage = "_widening", DbType = "DOUBLE NOT NULL DEFAULT '0'" )]
		public Dim widening {
			get {
				return ( this._widening * Dim.mm );
			}
			set {
				var val = Dim_tools.dim2r( value / Dim.mm );
				if( val != this._widening ) {
					this._widening = val;
					OnPropertyChanged( cn_widening );
				}
			}
		}

		/// <summary>
		/// This is a plain double, stored as given, with no Dim wrapping.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute( Storage = "_umlenk", DbType = "DOUBLE NOT NULL DEFAULT '0'" )]
		public double umlenk {
			get {
				return ( this._umlenk );
			}
			set {
				var val = value;
				if( val != this._umlenk ) {
					this._umlenk = val;
					OnPropertyChanged( cn_umlenk );
				}
			}
		}

		/// <summary>
		/// Any bool is stored as given. A change fires a notification under cn_aligned.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute( Storage = "_aligned", DbType = "BIT(1) NOT NULL DEFAULT b'0'" )]
		public bool aligned {
			get {
				return ( this._aligned );
			}
			set {
				var val = value;
				if( val != this._aligned ) {
					this._aligned = val;
					OnPropertyChanged( cn_aligned );
				}
			}
		}

		/// <summary>
		/// Same millimetre conversion as thickness, for the grid pitch in depth.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute( Storage = "_raster_d", DbType = "DOUBLE NOT NULL DEFAULT '0'" )]
		public Dim raster_d {
			get {
				return ( this._raster_d * Dim.mm );
			}
			set {
				var val = Dim_tools.dim2r( value / Dim.mm );
				if( val != this._raster_d ) {
					this._raster_d = val;
					OnPropertyChanged( cn_raster_d );
				}
			}
		}

		/// <summary>
		/// Same millimetre conversion as thickness, for the grid pitch in height.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute( Storage = "_raster_h", DbType = "DOUBLE NOT NULL DEFAULT '0'" )]
		public Dim raster_h {
			get {
				return ( this._raster_h * Dim.mm );
			}
			set {
				var val = Dim_tools.dim2r( value / Dim.mm );
				if( val != this._raster_h ) {
					this._raster_h = val;
					OnPropertyChanged( cn_raster_h );
				}
			}
		}

		/// <summary>
		/// Same millimetre conversion as thickness, for the allowance per hairpin bend.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute( Storage = "_aufschlag_haarnadel", DbType = "DOUBLE NOT NULL DEFAULT '0'" )]
		public Dim aufschlag_haarnadel {
			get {
				return ( this._aufschlag_haarnadel * Dim.mm );
			}
			set {
				var val = Dim_tools.dim2r( value / Dim.mm );
				if( val != this._aufschlag_haarnadel ) {
					this._aufschlag_haarnadel = val;
					OnPropertyChanged( cn_aufschlag_haarnadel );
				}
			}
		}

		/// <summary>
		/// Same millimetre conversion as thickness, for the allowance at the header connection.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute( Storage = "_aufschlag_sammler", DbType = "DOUBLE NOT NULL DEFAULT '0'" )]
		public Dim aufschlag_sammler {
			get {
				return ( this._aufschlag_sammler * Dim.mm );
			}
			set {
				var val = Dim_tools.dim2r( value / Dim.mm );
				if( val != this._aufschlag_sammler ) {
					this._aufschlag_sammler = val;
					OnPropertyChanged( cn_aufschlag_sammler );
				}
			}
		}

		/// <summary>
		/// The stored number is currency per metre. A stored 12 comes back as 12 * Dim.currency /
		/// Dim.m.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute( Storage = "_price_per_m", DbType = "DOUBLE NOT NULL DEFAULT '0'" )]
		public Dim price_per_m {
			get {
				return ( this._price_per_m * Dim.currency / Dim.m );
			}
			set {
				// The divisor is the whole compound unit, in parentheses. A Dim equal to 12
				// currency per metre therefore stores 12.
				var val = Dim_tools.dim2r( value / ( Dim.currency / Dim.m ) );
				if( val != this._price_per_m ) {
					this._price_per_m = val;
					OnPropertyChanged( cn_price_per_m );
				}
			}
		}

		/// <summary>
		/// Same pattern as key, with an 80-byte limit matching VARCHAR(80).
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute( Storage = "_comment", DbType = "VARCHAR(80) NOT NULL DEFAULT ''" )]
		public string comment {
			get {
				return ( this._comment );
			}
			set {
				var val = ts_tools.cut_utf8_bytes( value, 80 );
				if( val != this._comment ) {
					this._comment = val;
					OnPropertyChanged( cn_comment );
				}
			}
		}

		/// <summary>
		/// Same pattern as aligned. This is the flag the CREATE comment labels as usable.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute( Storage = "_active", DbType = "BIT(1) NOT NULL DEFAULT b'0'" )]
		public bool active {
			get {
				return ( this._active );
			}
			set {
				var val = value;
				if( val != this._active ) {
					this._active = val;
					OnPropertyChanged( cn_active );
				}
			}
		}


		// instance variables of core type to_tube
		protected string _key = "";
		/// <summary>
		/// Each default matches its column DEFAULT in the CREATE statement: "" for VARCHAR, 0 for
		/// DOUBLE and false for BIT. A new object therefore equals a freshly inserted row.
		/// </summary>
		protected string _manufacturer_key = "";
		protected string _mat_key = "";
		/// <summary>
		/// The double fields hold raw numbers in millimetres, or currency per metre for
		/// _price_per_m, not Dim values. as_sql_string, obj2odbc and as_dict all hand out these raw
		/// numbers.
		/// </summary>
		protected double _thickness = 0;
		protected double _diameter_d = 0;
		protected double _diameter_h = 0;
		protected double _roughness_rel = 0;
		protected double _widening = 0;
		protected double _umlenk = 0;
		protected bool _aligned = false;
		protected double _raster_d = 0;
		protected double _raster_h = 0;
		protected double _aufschlag_haarnadel = 0;
		protected double _aufschlag_sammler = 0;
		protected double _price_per_m = 0;
		protected string _comment = "";
		protected bool _active = false;

		// constructor of core type to_tube
		public to_tube()
		: base()
		{
		}


		private static void do_modify_calc( to_calc calc ) {
		}

		// function for nicely printing objects
		public override string ToString() {
			string s = "";
			if( s == "" ) {
				// The result is the base text, a space and the key. A key of "R12" gives
				// base.ToString() + " R12".
				s = base.ToString();
				s += " " + key;
			}
			return ( s );
		}

		/*! \brief getter for static or dynamic table properties class
		 *
		 * getter for combined table properties, i.e. also column properties,
		 * so almost everything about this table
		 */
		public override to_db_prop prop() {
			return ( dynamic_prop != null ) ? dynamic_prop : static_prop;
		}

		public override void finalize() {
			base.finalize();
		}

		/* copy operator - take src, and make `this` a copy
		*/
		public override void copy_from( object src0 ) {
			// The cast throws InvalidCastException when src0 is not a to_tube. The base copy runs
			// first, then every raw field is copied directly, so no setter truncation or change
			// notification runs.
			to_tube src = (to_tube)( src0 );
			base.copy_from( src ); // parent copy operator

			this._key = src._key;
			this._manufacturer_key = src._manufacturer_key;
			this._mat_key = src._mat_key;
			this._thickness = src._thickness;
			this._diameter_d = src._diameter_d;
			this._diameter_h = src._diameter_h;
			this._roughness_rel = src._roughness_rel;
			this._widening = src._widening;
			this._umlenk = src._umlenk;
			this._aligned = src._aligned;
			this._raster_d = src._raster_d;
			this._raster_h = src._raster_h;
			this._aufschlag_haarnadel = src._aufschlag_haarnadel;
			this._aufschlag_sammler = src._aufschlag_sammler;
			this._price_per_m = src._price_per_m;
			this._comment = src._comment;
			this._active = src._active;
			// Runs after base.copy_from, so the copy ends with exactly the dirty state of the
			// source.
			this.dirty = src.dirty;
		}

		/// <summary>
		/// Access by column name. Names without a case here go to the base indexer.
		/// </summary>
		public override object this[string field_name] {
			// Goes through the public getters, so dimensioned fields come back as Dim quantities
			// rather than raw doubles.
			get {
				switch( field_name.lostr() ) {
				default:
					return ( base[ field_name ] );
				case cn_key:
					return ( this.key );
				case cn_manufacturer_key:
					return ( this.manufacturer_key );
				case cn_mat_key:
					return ( this.mat_key );
				case cn_thickness:
					return ( this.thickness );
				case cn_diameter_d:
					return ( this.diameter_d );
				case cn_diameter_h:
					return ( this.diameter_h );
				case cn_roughness_rel:
					return ( this.roughness_rel );
				case cn_widening:
					return ( this.widening );
				case cn_umlenk:
					return ( this.umlenk );
				case cn_aligned:
					return ( this.aligned );
				case cn_raster_d:
					return ( this.raster_d );
				case cn_raster_h:
					return ( this.raster_h );
				case cn_aufschlag_haarnadel:
					return ( this.aufschlag_haarnadel );
				case cn_aufschlag_sammler:
					return ( this.aufschlag_sammler );
				case cn_price_per_m:
					return ( this.price_per_m );
				case cn_comment:
					return ( this.comment );
				case cn_active:
					return ( this.active );
				};
			} // get
			// Goes through the setters, so truncation and change notification apply. The casts
			// unbox, so roughness_rel and umlenk need a boxed double and aligned and active a
			// boxed bool; a boxed int, for example, throws InvalidCastException.
			set {
				switch( field_name.lostr() ) {
				default:
					base[ field_name ] = value;
					break;
				case cn_key:
					key = (string)value;
					break;
				case cn_manufacturer_key:
					manufacturer_key = (string)value;
					break;
				case cn_mat_key:
					mat_key = (string)value;
					break;
				case cn_thickness:
					thickness = (Dim)value;
					break;
				case cn_diameter_d:
					diameter_d = (Dim)value;
					break;
				case cn_diameter_h:
					diameter_h = (Dim)value;
					break;
				case cn_roughness_rel:
					roughness_rel = (double)value;
					break;
				case cn_widening:
					widening = (Dim)value;
					break;
				case cn_umlenk:
					umlenk = (double)value;
					break;
				case cn_aligned:
					aligned = (bool)value;
					break;
				case cn_raster_d:
					raster_d = (Dim)value;
					break;
				case cn_raster_h:
					raster_h = (Dim)value;
					break;
				case cn_aufschlag_haarnadel:
					aufschlag_haarnadel = (Dim)value;
					break;
				case cn_aufschlag_sammler:
					aufschlag_sammler = (Dim)value;
					break;
				case cn_price_per_m:
					price_per_m = (Dim)value;
					break;
				case cn_comment:
					comment = (string)value;
					break;
				case cn_active:
					active = (bool)value;
					break;
				};
			} // set
		}

		/// <summary>
		/// Renders one field as an SQL literal. Strings go through quote_sql_string. Doubles use
		/// G17 with invariant culture, which gives a round-trippable value with a '.' separator in
		/// any locale: 0.1 prints as 0.10000000000000001. Bools print as 1 or 0 for BIT(1).
		/// </summary>
		public override string as_sql_string( string field_name ) {
			switch( field_name.lostr() ) {
			default:
				return ( base.as_sql_string( field_name ) );
			case cn_key:
				return ( ts_tools.quote_sql_string( this._key ) );
			case cn_manufacturer_key:
				return ( ts_tools.quote_sql_string( this._manufacturer_key ) );
			case cn_mat_key:
				return ( ts_tools.quote_sql_string( this._mat_key ) );
			case cn_thickness:
				return ( this._thickness.ToString( "G17", System.Globalization.CultureInfo.InvariantCulture ) );
			case cn_diameter_d:
				return ( this._diameter_d.ToString( "G17", System.Globalization.CultureInfo.InvariantCulture ) );
			case cn_diameter_h:
				return ( this._diameter_h.ToString( "G17", System.Globalization.CultureInfo.InvariantCulture ) );
			case cn_roughness_rel:
				return ( this._roughness_rel.ToString( "G17", System.Globalization.CultureInfo.InvariantCulture ) );
			case cn_widening:
				return ( this._widening.ToString( "G17", System.Globalization.CultureInfo.InvariantCulture ) );
			case cn_umlenk:
				return ( this._umlenk.ToString( "G17", System.Globalization.CultureInfo.InvariantCulture ) );
			case cn_aligned:
				return ( this._aligned ? "1" : "0" );
			case cn_raster_d:
				return ( this._raster_d.ToString( "G17", System.Globalization.CultureInfo.InvariantCulture ) );
			case cn_raster_h:
				return ( this._raster_h.ToString( "G17", System.Globalization.CultureInfo.InvariantCulture ) );
			case cn_aufschlag_haarnadel:
				return ( this._aufschlag_haarnadel.ToString( "G17", System.Globalization.CultureInfo.InvariantCulture ) );
			case cn_aufschlag_sammler:
				return ( this._aufschlag_sammler.ToString( "G17", System.Globalization.CultureInfo.InvariantCulture ) );
			case cn_price_per_m:
				return ( this._price_per_m.ToString( "G17", System.Globalization.CultureInfo.InvariantCulture ) );
			case cn_comment:
				return ( ts_tools.quote_sql_string( this._comment ) );
			case cn_active:
				return ( this._active ? "1" : "0" );
			}; // switch
		} // as_sql_string

		public override void odbc2obj( string field_name, object o ) {
			switch( field_name.lostr() ) {
			default:
				base.odbc2obj( field_name, o );
				break;
			case cn_key:
				this._key = get_string( o );
				break;
			case cn_manufacturer_key:
				this._manufacturer_key = get_string( o );
				break;
			case cn_mat_key:
				this._mat_key = get_string( o );
				break;
			case cn_thickness:
				this._thickness = System.Convert.ToDouble( o );
				break;
			case cn_diameter_d:
				this._diameter_d = System.Convert.ToDouble( o );
				break;
			case cn_diameter_h:
				this._diameter_h = System.Convert.ToDouble( o );
				break;
			case cn_roughness_rel:
				this._roughness_rel = System.Convert.ToDouble( o );
				break;
			case cn_widening:
				this._widening = System.Convert.ToDouble( o );
				break;
			case cn_umlenk:
				this._umlenk = System.Convert.ToDouble( o );
				break;
			case cn_aligned:
				this._aligned = System.Convert.ToBoolean( o );
				break;
			case cn_raster_d:
				this._raster_d = System.Convert.ToDouble( o );
				break;
			case cn_raster_h:
				this._raster_h = System.Convert.ToDouble( o );
				break;
			case cn_aufschlag_haarnadel:
				this._aufschlag_haarnadel = System.Convert.ToDouble( o );
				break;
			case cn_aufschlag_sammler:
				this._aufschlag_sammler = System.Convert.ToDouble( o );
				break;
			case cn_price_per_m:
				this._price_per_m = System.Convert.ToDouble( o );
				break;
			case cn_comment:
				this._comment = get_string( o );
				break;
			case cn_active:
				this._active = System.Convert.ToBoolean( o );
				break;
			}; // switch
		} // odbc2obj

		/// <summary>
		/// Returns the raw stored values as boxed string, double or bool, in the same units as the
		/// database columns.
		/// </summary>
		public override object obj2odbc( string field_name ) {
			switch( field_name.lostr() ) {
			default:
				return ( base.obj2odbc( field_name ) );
			case cn_key:
				return ( this._key );
			case cn_manufacturer_key:
				return ( this._manufacturer_key );
			case cn_mat_key:
				return ( this._mat_key );
			case cn_thickness:
				return ( this._thickness );
			case cn_diameter_d:
				return ( this._diameter_d );
			case cn_diameter_h:
				return ( this._diameter_h );
			case cn_roughness_rel:
				return ( this._roughness_rel );
			case cn_widening:
				return ( this._widening );
			case cn_umlenk:
				return ( this._umlenk );
			case cn_aligned:
				return ( this._aligned );
			case cn_raster_d:
				return ( this._raster_d );
			case cn_raster_h:
				return ( this._raster_h );
			case cn_aufschlag_haarnadel:
				return ( this._aufschlag_haarnadel );
			case cn_aufschlag_sammler:
				return ( this._aufschlag_sammler );
			case cn_price_per_m:
				return ( this._price_per_m );
			case cn_comment:
				return ( this._comment );
			case cn_active:
				return ( this._active );
			};
		} // obj2odbc

		/// <summary>
		/// No tube column has its own case, matching the empty l_lazy and l_fragment sets, so every
		/// name is answered by the base class.
		/// </summary>
		public override bool is_loaded( string field_name ) {
			switch( field_name.lostr() ) {
			default:
				return ( base.is_loaded( field_name ) );
			}
		} // is_loaded


		/// <summary>
		/// Starts from the base dictionary and adds each tube column under its constant name.
		/// Numbers are added as raw doubles in the stored units, not as Dim.
		/// </summary>
		public override System.Collections.Generic.Dictionary<string,object> as_dict() {
			Dictionary<string,object> d = base.as_dict();
			ts_tools.set_dict( d, cn_key, this._key );
			ts_tools.set_dict( d, cn_manufacturer_key, this._manufacturer_key );
			ts_tools.set_dict( d, cn_mat_key, this._mat_key );
			ts_tools.set_dict( d, cn_thickness, this._thickness );
			ts_tools.set_dict( d, cn_diameter_d, this._diameter_d );
			ts_tools.set_dict( d, cn_diameter_h, this._diameter_h );
			ts_tools.set_dict( d, cn_roughness_rel, this._roughness_rel );
			ts_tools.set_dict( d, cn_widening, this._widening );
			ts_tools.set_dict( d, cn_umlenk, this._umlenk );
			ts_tools.set_dict( d, cn_aligned, this._aligned );
			ts_tools.set_dict( d, cn_raster_d, this._raster_d );
			ts_tools.set_dict( d, cn_raster_h, this._raster_h );
			ts_tools.set_dict( d, cn_aufschlag_haarnadel, this._aufschlag_haarnadel );
			ts_tools.set_dict( d, cn_aufschlag_sammler, this._aufschlag_sammler );
			ts_tools.set_dict( d, cn_price_per_m, this._price_per_m );
			ts_tools.set_dict( d, cn_comment, this._comment );
			ts_tools.set_dict( d, cn_active, this._active );
			return ( d );
		} // as_dict

		/// <summary>
		/// Mirrors as_dict key for key, so a dictionary produced there restores the same fields
		/// here. Values are written by ref straight into the raw fields, so neither setter
		/// truncation nor change notification runs.
		/// </summary>
		public override void extract_dict( Dictionary<string,object> d ) {
			base.extract_dict( d );
			ts_tools.try_get_dict( d, cn_key, ref this._key );
			ts_tools.try_get_dict( d, cn_manufacturer_key, ref this._manufacturer_key );
			ts_tools.try_get_dict( d, cn_mat_key, ref this._mat_key );
			ts_tools.try_get_dict( d, cn_thickness, ref this._thickness );
			ts_tools.try_get_dict( d, cn_diameter_d, ref this._diameter_d );
			ts_tools.try_get_dict( d, cn_diameter_h, ref this._diameter_h );
			ts_tools.try_get_dict( d, cn_roughness_rel, ref this._roughness_rel );
			ts_tools.try_get_dict( d, cn_widening, ref this._widening );
			ts_tools.try_get_dict( d, cn_umlenk, ref this._umlenk );
			ts_tools.try_get_dict( d, cn_aligned, ref this._aligned );
			ts_tools.try_get_dict( d, cn_raster_d, ref this._raster_d );
			ts_tools.try_get_dict( d, cn_raster_h, ref this._raster_h );
			ts_tools.try_get_dict( d, cn_aufschlag_haarnadel, ref this._aufschlag_haarnadel );
			ts_tools.try_get_dict( d, cn_aufschlag_sammler, ref this._aufschlag_sammler );
			ts_tools.try_get_dict( d, cn_price_per_m, ref this._price_per_m );
			ts_tools.try_get_dict( d, cn_comment, ref this._comment );
			ts_tools.try_get_dict( d, cn_active, ref this._active );
		} // extract_dict

	}
}
