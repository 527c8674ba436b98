/*
 * Holds one operating point of a heat-exchanger calculation, with its inputs, results, status tags
 * and the coupled medium. Each value is kept as a plain double in a fixed unit and is reached
 * through a property that converts it to or from a Dim quantity. copy_from copies every property
 * and then the extra members, and Clone builds a new instance and calls copy_from on it. as_dict
 * writes the raw fields under the cn_ keys and extract_dict reads them back, and both finish with
 * the medium key and the two fouling values. The constructor runs init so that a new instance
 * starts from a fixed default state.
 */
using System;
using System.Collections.Generic;
using System.Linq;


using ns_tools;
using ns_mat_classes;

namespace ns_wt20
{
	/// <summary>
	/// The stored unit of each field follows from its property: pressures in mbar, Pa or kPa, flows
	/// in m3/h, kg/h, l/h or kg/s, enthalpies in kJ/kg, areas in m2, powers in kW and temperatures
	/// in °C. Relative humidities, the concentration and the reserve are stored in percent, so they
	/// hold 100 times the property value.
	/// </summary>
	public class to_betrp_wt5 : ti_copy_from, ti_ini_dict, ti_object
	{
		// deko-tags
		public const string	cn_state = "state";
		public const string	cn_version = "version";
		public const string	cn_calc_time = "calc_time";
		public const string	cn_name = "name";
		public const string	cn_comment = "comment";

		// Eingabe (ini-files)
		public const string cn_nachrechnung = "nachrechnung";
		public const string cn_Gegenstrom = "Gegenstrom";
		public const string cn_select_luft_bez = "select_luft_bez";
		public const string cn_luft_druck = "luft_druck";
		public const string cn_luft_dichte_fixed = "luft_dichte_fixed";
		public const string cn_luft_dichte = "luft_dichte";
		public const string cn_luft_temp_bez = "luft_temp_bez";
		public const string cn_luft_relfeu_bez = "luft_relfeu_bez";
		public const string cn_luft_volstrom = "luft_volstrom";
		public const string cn_luft_masstrom_trocken = "luft_masstrom_trocken";
		public const string cn_luft_masstrom_feucht = "luft_masstrom_feucht";
		public const string cn_select_luftstrom = "select_luftstrom";
		public const string cn_luft_temp_ein = "luft_temp_ein";
		public const string cn_luft_relfeu_ein = "luft_relfeu_ein";
		public const string cn_luft_absfeu_ein = "luft_absfeu_ein";
		public const string cn_select_FLE = "select_FLE";
		public const string cn_luft_enth_ein = "luft_enth_ein";
		public const string cn_luft_temp_aus = "luft_temp_aus";
		public const string cn_luft_relfeu_aus = "luft_relfeu_aus";
		public const string cn_luft_absfeu_aus = "luft_absfeu_aus";
		public const string cn_luft_enth_aus = "luft_enth_aus";
		public const string cn_med_konz = "med_konz";
		public const string cn_med_volstrom = "med_volstrom";
		public const string cn_med_masstrom = "med_masstrom";
		public const string cn_med_geschw = "med_geschw";
		public const string cn_med_temp_ein = "med_temp_ein";
		public const string cn_med_temp_aus = "med_temp_aus";
		public const string cn_select_KA = "select_KA";
		public const string cn_reserve = "reserve";
		public const string cn_A_tro = "A_tro";
		public const string cn_A_feu = "A_feu";

		// ausgabe
		public const string cn_kondensat = "kondensat";
		public const string cn_leistung = "leistung";
		public const string cn_leistung_tro = "leistung_tro";
		public const string cn_leistung_feu = "leistung_feu";
		public const string cn_luft_druckv = "luft_druckv";
		public const string cn_luft_druckv_tro = "luft_druckv_tro";
		public const string cn_med_druckv_kernrohr = "med_druckv_kernrohr";
		public const string cn_med_druckv_sammler = "med_druckv_sammler";
		public const string cn_luft_Nu = "luft_Nu";
		public const string cn_luft_Re = "luft_Re";
		public const string cn_med_Nu = "med_Nu";
		public const string cn_med_Re = "med_Re";

		/// <summary>
		/// The dictionary stores only med.key under this tag, not the medium object. On load,
		/// extract_dict_ex looks the key up in ts_wt_main.l_medium.
		/// </summary>
		public const string	en_med_key = "Wasser";		// ans Haupt-WT gekoppeltes Medium, Achtung: nicht in der dict-Rutine				 
		public const string en_fouling_i = "fouling_i";
		public const string en_fouling_a = "fouling_a";

		#region data
		// deko-tags
		public int		_state = 0;								// rechnung ok, bearbeitet,...
		public string	_version = "";							// version-info
		public DateTime	_calc_time = new DateTime();			// zeitstempel von rechenlauf
		public string	_name = "";
		public string	_comment = "";

		// Eingabe
		public bool		_nachrechnung = false;					// zur Nachrechnung gekennzeichnet
		public bool		_Gegenstrom = false;					// 1: true , 0:parallelstrom
		public int		_select_luft_bez = 0;					// 0: relfeu ist Bezug, 1: Abs. feu. ist Bezug
		public double	_luft_druck = 0.0;						// Umgebungsdruck
		public bool		_luft_dichte_fixed = false;				// wenn true, dann Wert im ini-file zeigt Feuchtluft-Luftdichte
		public double	_luft_dichte = 0.0;						// Dichte der Luft, ini-File von lk20 ab Version2 nicht mehr vorhanden
		public double	_luft_temp_bez = 0.0;					// Bereichsangabe für Luftstrom
		public double	_luft_relfeu_bez = 0.0;					// dito
		public double _luft_volstrom = 0.0;					// Volumenstrom
		public double	_luft_masstrom_trocken = 0.0;			// Massenstrom
		public double	_luft_masstrom_feucht = 0.0;			// dito
		public int		_select_luftstrom = 0;					// 0: volstrom 1: trockener Massenstrom 2: feuchter Massenstrom
		public double	_luft_temp_ein = 0.0;					// Temp mit 2 Nachkommastellen als Wert mitschleppen
		public double	_luft_relfeu_ein = 0.0;					// rel.feu mit 2 Nachkommastellen
		public double	_luft_absfeu_ein = 0.0;					// zugehörige Absolutfeu
		public	int		_select_FLE = 0;						// 0: Enthalpie der relfeu-Angabe, 1: Enthalpie der absfeu-angabe
		public	double	_luft_enth_ein = 0.0;					// Berechnete zugehörige Enthalpie
		public double	_luft_temp_aus = 0.0;					// Temp mit 2 Nachkommastellen
		public double	_luft_relfeu_aus = 0.0;					// rel.feu mit 2 Nachkommastellen
		public double	_luft_absfeu_aus = 0.0;					// zugehörige Absolutfeu
		public double	_luft_enth_aus = 0.0;					// entsprechende Enthalpie
		/// <summary>
		/// Stored in percent. Setting med_konz = 0.45 stores 45.0, and the getter returns 0.45
		/// again.
		/// </summary>
		public double	_med_konz = 0.0;						// mit 2 Nachkommastellen und Mischungsverhältnis
		/*
		 * mit dem Verhältnis können niakliche Effekte auftreten, z.B.
		 * Aufgabe: 550 g/l bei 1,1 kg/l Ausgabe bei Wasser: 550 g/l  was 50 Vol-% entspricht
		 * gleiche Aufgabe bei 50Vol-% (da Wasserdichte im Tabellenbuch auf 0,99 g/m3 b zogen ist)
		 * ist dann 547.945 g/l, und würde in der Ausgabe als 0,55 Vol%, also fasch ausgegen
		 */
		public double	_med_volstrom = 0.0;
		public double	_med_masstrom = 0.0;
		public double	_med_geschw = 0.0;
		public double	_med_temp_ein = 0.0;					// med-eintritts-temperatur
		public double	_med_temp_aus = 0.0;					// med-ausgangs-temperatur
		public int		_select_KA = 0;							// wie Temp- Eingebe
		public double	_reserve = 0.0;							// rechn. Reserve
		public double	_A_tro = 0.0;							// Austauscherfläche im trocknen
		public double	_A_feu = 0.0;							// wie oben

		// Ausgabe
		public double	_kondensat = 0.0;
		public double	_leistung = 0.0;
		public double	_leistung_tro = 0.0;
		public double	_leistung_feu = 0.0;
		public double	_luft_druckv = 0.0;						// druckverlust auf der Luftseite
		public double	_luft_druckv_tro = 0.0;					// Druckverlust im trockenen
		public double	_med_druckv_kernrohr = 0.0;				// Druckverlust im Kernrohr
		public double	_med_druckv_sammler = 0.0;				// Druckverlust In der Sammlerrohren
		public double	_luft_Nu = 0.0;							// alle Nu und Re im trockenen
		public double	_luft_Re = 0.0;
		public double	_med_Nu = 0.0;
		public double	_med_Re = 0.0;
		#endregion data
		#region data2
		/// <summary>
		/// Not part of the cn_ field list. copy_from_ex assigns the same instance to the copy, and
		/// the dictionary keeps only its key.
		/// </summary>
		public to_medium	med = null;
		/// <summary>
		/// Fouling resistances in m2·K/W. They are written and read with that unit factor under the
		/// en_fouling_ keys.
		/// </summary>
		public Dim		fouling_i;
		public Dim		fouling_a;
		/// <summary>
		/// Copied by copy_from_ex but neither written to nor read from the dictionary.
		/// </summary>
		public int		tmp_id;
		public to_tw_dim1.WT_Daten	WT;
		#endregion data2

		#region setter / getter

		/// <summary>
		/// A plain cast in both directions, so any int found in the dictionary becomes an enum
		/// value even when no member has that number.
		/// </summary>
		public tq_calc_state state { get { return (tq_calc_state)_state; } set { _state =(int) value; } }
		public string		version { get { return _version; }  set { _version = value; } }

		public DateTime		calc_time { get { return _calc_time; } set { _calc_time = value; } }
		public string		name { get { return _name; } set { _name = value; } }
		public string		comment { get { return _comment; } set { _comment = value; } }
		public bool			nachrechnung { get { return _nachrechnung; }  set { _nachrechnung = value; } }
		public bool			Gegenstrom { get { return _Gegenstrom;  } set { _Gegenstrom = value; } }
		public int			select_luft_bez { get { return _select_luft_bez; } set { _select_luft_bez = value; } }
		/// <summary>
		/// The getter multiplies the stored number by Dim.mbar. The setter divides by Dim.mbar and
		/// turns the result back into a double with dim2r. For example, 1013.25 * Dim.mbar stores
		/// 1013.25. The Dim properties below follow the same pattern with their own units.
		/// </summary>
		public Dim			luft_druck { get { return _luft_druck * Dim.mbar;  } set { _luft_druck = Dim_tools.dim2r(value / Dim.mbar); } }
		public bool			luft_dichte_fixed { get { return _luft_dichte_fixed; } set { _luft_dichte_fixed = value; } }
		public Dim			luft_dichte { get { return _luft_dichte * Dim.kg / Dim.m3; } set { _luft_dichte = Dim_tools.dim2r(value / (Dim.kg / Dim.m3)); } }
		/// <summary>
		/// Temperatures are stored as °C numbers and converted with celsius() and as_celsius().
		/// </summary>
		public Dim			luft_temp_bez { get { return _luft_temp_bez.celsius(); } set { _luft_temp_bez = value.as_celsius(); } }
		/// <summary>
		/// The property works with fractions and the field holds percent. Setting 0.4 stores 40.0.
		/// </summary>
		public double		luft_relfeu_bez { get { return _luft_relfeu_bez / 100.0; } set { _luft_relfeu_bez = value * 100.0; } }
		public Dim			luft_volstrom { get { return _luft_volstrom * Dim.m3 / Dim.hour; } set { _luft_volstrom = Dim_tools.dim2r(value / (Dim.m3 / Dim.hour)); } }
		public Dim			luft_masstrom_trocken { get { return _luft_masstrom_trocken * Dim.kg / Dim.hour; } set { _luft_masstrom_trocken = Dim_tools.dim2r(value / (Dim.kg / Dim.hour)); } }
		public Dim			luft_masstrom_feucht { get { return _luft_masstrom_feucht * Dim.kg / Dim.hour; } set { _luft_masstrom_feucht = Dim_tools.dim2r(value / (Dim.kg / Dim.hour)); } }
		public int			select_luftstrom { get { return _select_luftstrom; } set { _select_luftstrom = value; } }
		public Dim			luft_temp_ein { get { return _luft_temp_ein.celsius(); } set { _luft_temp_ein = value.as_celsius(); } }
		public double		luft_relfeu_ein { get { return _luft_relfeu_ein / 100.0; } set { _luft_relfeu_ein = value * 100.0; } }
		/// <summary>
		/// Absolute humidity passes through unchanged, with no unit conversion.
		/// </summary>
		public double		luft_absfeu_ein { get { return _luft_absfeu_ein; } set { _luft_absfeu_ein = value; } }
		public int			select_FLE { get { return _select_FLE; } set { _select_FLE = value; } }
		public Dim			luft_enth_ein { get { return _luft_enth_ein * Dim.kJ / Dim.kg; } set { _luft_enth_ein = Dim_tools.dim2r(value / (Dim.kJ / Dim.kg)); } }
		public Dim			luft_temp_aus { get { return _luft_temp_aus.celsius(); } set { _luft_temp_aus = value.as_celsius(); } }
		public double		luft_relfeu_aus { get { return _luft_relfeu_aus / 100.0; } set { _luft_relfeu_aus = value * 100.0; } }
		public double		luft_absfeu_aus { get { return _luft_absfeu_aus; } set { _luft_absfeu_aus = value; } }
		public Dim			luft_enth_aus { get { return _luft_enth_aus * Dim.kJ / Dim.kg; } set { _luft_enth_aus = Dim_tools.dim2r(value / (Dim.kJ / Dim.kg)); } }
		public double		med_konz { get { return _med_konz / 100.0; } set { _med_konz = value * 100.0; } }
		public Dim			med_volstrom { get { return _med_volstrom * Dim.l / Dim.hour; } set { _med_volstrom = Dim_tools.dim2r(value / (Dim.l / Dim.hour)); } }
		/// <summary>
		/// Unlike the other mass flows, this one is stored per second (kg/s), not per hour.
		/// </summary>
		public Dim			med_masstrom { get { return _med_masstrom * Dim.kg / Dim.s; } set { _med_masstrom = Dim_tools.dim2r(value / (Dim.kg / Dim.s)); } }
		public Dim			med_geschw { get { return _med_geschw * Dim.m / Dim.s; } set { _med_geschw = Dim_tools.dim2r(value / (Dim.m / Dim.s)); } }
		public Dim			med_temp_ein { get { return _med_temp_ein.celsius(); } set { _med_temp_ein = value.as_celsius(); } }
		public Dim			med_temp_aus { get { return _med_temp_aus.celsius(); } set { _med_temp_aus = value.as_celsius(); } }
		public int			select_KA { get { return _select_KA; } set { _select_KA = value; } }
		/// <summary>
		/// Reserve uses the same percent storage. Setting 0.1 stores 10.0.
		/// </summary>
		public double		reserve { get { return _reserve / 100.0; } set { _reserve = value * 100.0; } }
		public Dim			A_tro { get { return _A_tro * Dim.m2; } set { _A_tro = Dim_tools.dim2r(value / Dim.m2); } }
		public Dim			A_feu { get { return _A_feu * Dim.m2; } set { _A_feu = Dim_tools.dim2r(value / Dim.m2); } }
		public Dim			kondensat { get { return _kondensat * Dim.l / Dim.hour; } set { _kondensat = Dim_tools.dim2r(value / (Dim.l / Dim.hour)); } }
		public Dim			leistung { get { return _leistung * Dim.kW; } set { _leistung = Dim_tools.dim2r(value / Dim.kW); } }
		public Dim			leistung_tro { get { return _leistung_tro * Dim.kW; } set { _leistung_tro = Dim_tools.dim2r(value / Dim.kW); } }
		public Dim			leistung_feu { get { return _leistung_feu * Dim.kW; } set { _leistung_feu = Dim_tools.dim2r(value / Dim.kW); } }
		public Dim			luft_druckv { get { return _luft_druckv * Dim.Pa; } set { _luft_druckv = Dim_tools.dim2r(value / Dim.Pa); } }
		public Dim			luft_druckv_tro { get { return _luft_druckv_tro * Dim.Pa; } set { _luft_druckv_tro = Dim_tools.dim2r(value / Dim.Pa); } }
		/// <summary>
		/// The medium pressure drops are in kPa, while the air pressure drops above are in Pa.
		/// </summary>
		public Dim			med_druckv_kernrohr { get { return _med_druckv_kernrohr * Dim.kPa; } set { _med_druckv_kernrohr = Dim_tools.dim2r(value / Dim.kPa); } }
		public Dim			med_druckv_sammler { get { return _med_druckv_sammler * Dim.kPa; } set { _med_druckv_sammler = Dim_tools.dim2r(value / Dim.kPa); } }
		public double		luft_Nu { get { return _luft_Nu; } set { _luft_Nu = value; } }
		public double		luft_Re { get { return _luft_Re; } set { _luft_Re = value; } }
		public double		med_Nu { get { return _med_Nu; } set { _med_Nu = value; } }
		public double		med_Re { get { return _med_Re; } set { _med_Re = value; } }
		#endregion setter / getter
		#region copy_from - part
		// nur von lokalen Membern einkopieren
		private void copy_from_ex(to_betrp_wt5 src)
		{
			// Copies the members that the property list in copy_from does not cover: the medium
			// reference, the fouling values, frostschutz and tmp_id.
			this.med = src.med;
			this.fouling_i = src.fouling_i;
			this.fouling_a = src.fouling_a;
			this.frostschutz = src.frostschutz;
			this.tmp_id = src.tmp_id;
		}
		/// <summary>
		/// The hard cast throws InvalidCastException when src0 is not a to_betrp_wt5. Every value
		/// goes through the getter of src and the setter of this, so it makes a unit round trip.
		/// For example, a stored 40.0 for relfeu becomes 0.4 and then 40.0 again.
		/// </summary>
		public virtual void copy_from(object src0)
		{
			to_betrp_wt5 src = (to_betrp_wt5)src0;

			this.state = src.state;
			this.version = src.version;

			this.calc_time = src.calc_time;
			this.name = src.name;
			this.comment = src.comment;
			this.nachrechnung = src.nachrechnung;
			this.Gegenstrom = src.Gegenstrom;
			this.select_luft_bez = src.select_luft_bez;
			this.luft_druck = src.luft_druck;
			this.luft_dichte_fixed = src.luft_dichte_fixed;
			this.luft_dichte = src.luft_dichte;
			this.luft_temp_bez = src.luft_temp_bez;
			this.luft_relfeu_bez = src.luft_relfeu_bez;
			this.luft_volstrom = src.luft_volstrom;
			this.luft_masstrom_trocken = src.luft_masstrom_trocken;
			this.luft_masstrom_feucht = src.luft_masstrom_feucht;
			this.select_luftstrom = src.select_luftstrom;
			this.luft_temp_ein = src.luft_temp_ein;
			this.luft_relfeu_ein = src.luft_relfeu_ein;
			this.luft_absfeu_ein = src.luft_absfeu_ein;
			this.select_FLE = src.select_FLE;
			this.luft_enth_ein = src.luft_enth_ein;
			this.luft_temp_aus = src.luft_temp_aus;
			this.luft_relfeu_aus = src.luft_relfeu_aus;
			this.luft_absfeu_aus = src.luft_absfeu_aus;
			this.luft_enth_aus = src.luft_enth_aus;
			this.med_konz = src.med_konz;
			this.med_volstrom = src.med_volstrom;
			this.med_masstrom = src.med_masstrom;
			this.med_geschw = src.med_geschw;
			this.med_temp_ein = src.med_temp_ein;
			this.med_temp_aus = src.med_temp_aus;
			this.select_KA = src.select_KA;
			this.reserve = src.reserve;
			this.A_tro = src.A_tro;
			this.A_feu = src.A_feu;
			this.kondensat = src.kondensat;
			this.leistung = src.leistung;
			this.leistung_tro = src.leistung_tro;
			this.leistung_feu = src.leistung_feu;
			this.luft_druckv = src.luft_druckv;
			this.luft_druckv_tro = src.luft_druckv_tro;
			this.med_druckv_kernrohr = src.med_druckv_kernrohr;
			this.med_druckv_sammler = src.med_druckv_sammler;
			this.luft_Nu = src.luft_Nu;
			this.luft_Re = src.luft_Re;
			this.med_Nu = src.med_Nu;
			this.med_Re = src.med_Re;

			// Runs last, after all the property copies.
			copy_from_ex(src);
		}

		public to_betrp_wt5 Clone()
		{
			// Passes the runtime type rather than a fixed one. Because copy_from is virtual, an
			// override in a derived class is the one that fills X.
			to_betrp_wt5 X = ts_tools.create_object<to_betrp_wt5>(GetType());
			X.copy_from(this);
			return X;
		}
		#endregion copy_from - part

		#region to_Ini
		private	void as_dict_ex(Dictionary<string, object> d)
		{
			// med must not be null here, because med.key is read directly. init sets med to
			// ts_wt_main.med_wasser.
			ts_tools.set_dict(d, en_med_key, med.key);
			ts_tools.set_dict(d, en_fouling_a, fouling_a, Dim.m2 * Dim.K / Dim.W);
			ts_tools.set_dict(d, en_fouling_i, fouling_i, Dim.m2 * Dim.K / Dim.W);
		}
		public Dictionary<string, object> as_dict()
		{
			Dictionary<string, object> d = new Dictionary<string, object>();

			// Writes the backing fields, not the properties. Dictionary values are therefore in
			// the stored units: percent for humidities and concentration, mbar for pressure, °C
			// for temperatures.
			ts_tools.set_dict(d, cn_state, _state);
			ts_tools.set_dict(d, cn_version, _version);

			ts_tools.set_dict(d, cn_calc_time, _calc_time);
			ts_tools.set_dict(d, cn_name, _name);
			ts_tools.set_dict(d, cn_comment, _comment);

			ts_tools.set_dict(d, cn_nachrechnung, _nachrechnung);
			ts_tools.set_dict(d, cn_Gegenstrom, _Gegenstrom);
			ts_tools.set_dict(d, cn_select_luft_bez, _select_luft_bez);
			ts_tools.set_dict(d, cn_luft_druck, _luft_druck);
			ts_tools.set_dict(d, cn_luft_dichte_fixed, _luft_dichte_fixed);
			ts_tools.set_dict(d, cn_luft_dichte, _luft_dichte);
			ts_tools.set_dict(d, cn_luft_temp_bez, _luft_temp_bez);
			ts_tools.set_dict(d, cn_luft_relfeu_bez, _luft_relfeu_bez);
			ts_tools.set_dict(d, cn_luft_volstrom, _luft_volstrom);
			ts_tools.set_dict(d, cn_luft_masstrom_trocken, _luft_masstrom_trocken);
			ts_tools.set_dict(d, cn_luft_masstrom_feucht, _luft_masstrom_feucht);
			ts_tools.set_dict(d, cn_select_luftstrom, _select_luftstrom);
			ts_tools.set_dict(d, cn_luft_temp_ein, _luft_temp_ein);
			ts_tools.set_dict(d, cn_luft_relfeu_ein, _luft_relfeu_ein);
			ts_tools.set_dict(d, cn_luft_absfeu_ein, _luft_absfeu_ein);
			ts_tools.set_dict(d, cn_select_FLE, _select_FLE);
			ts_tools.set_dict(d, cn_luft_enth_ein, _luft_enth_ein);
			ts_tools.set_dict(d, cn_luft_temp_aus, _luft_temp_aus);
			ts_tools.set_dict(d, cn_luft_relfeu_aus, _luft_relfeu_aus);
			ts_tools.set_dict(d, cn_luft_absfeu_aus, _luft_absfeu_aus);
			ts_tools.set_dict(d, cn_luft_enth_aus, _luft_enth_aus);
			ts_tools.set_dict(d, cn_med_konz, _med_konz);
			ts_tools.set_dict(d, cn_med_volstrom, _med_volstrom);
			ts_tools.set_dict(d, cn_med_masstrom, _med_masstrom);
			ts_tools.set_dict(d, cn_med_geschw, _med_geschw);
			ts_tools.set_dict(d, cn_med_temp_ein, _med_temp_ein);
			ts_tools.set_dict(d, cn_med_temp_aus, _med_temp_aus);
			ts_tools.set_dict(d, cn_select_KA, _select_KA);
			ts_tools.set_dict(d, cn_reserve, _reserve);
			ts_tools.set_dict(d, cn_A_tro, _A_tro);
			ts_tools.set_dict(d, cn_A_feu, _A_feu);

			ts_tools.set_dict(d, cn_kondensat, _kondensat);
			ts_tools.set_dict(d, cn_leistung, _leistung);
			ts_tools.set_dict(d, cn_leistung_tro, _leistung_tro);
			ts_tools.set_dict(d, cn_leistung_feu, _leistung_feu);
			ts_tools.set_dict(d, cn_luft_druckv, _luft_druckv);
			ts_tools.set_dict(d, cn_luft_druckv_tro, _luft_druckv_tro);
			ts_tools.set_dict(d, cn_med_druckv_kernrohr, _med_druckv_kernrohr);
			ts_tools.set_dict(d, cn_med_druckv_sammler, _med_druckv_sammler);
			ts_tools.set_dict(d, cn_luft_Nu, _luft_Nu);
			ts_tools.set_dict(d, cn_luft_Re, _luft_Re);
			ts_tools.set_dict(d, cn_med_Nu, _med_Nu);
			ts_tools.set_dict(d, cn_med_Re, _med_Re);

			// The medium key and the fouling values go in after all the cn_ entries.
			as_dict_ex(d);

			return d;
		}
		#endregion to_IO

		#region from_dict
		private void extract_dict_ex(Dictionary<string, object> d)
		{
			string s = "";
			// When the key is absent, med keeps its current value. When the key is present but
			// matches no medium in l_medium, med falls back to med_wasser.
			if (ts_tools.try_get_dict(d, en_med_key, ref s))
				med = ts_wt_main.l_medium.Where(m => m.key == s).FirstOrDefault() ?? ts_wt_main.med_wasser;
			// Reads the fouling values with the same m2·K/W factor that as_dict_ex used to write
			// them.
			ts_tools.try_get_dict(d, en_fouling_a, ref fouling_a, Dim.m2 * Dim.K / Dim.W);
			ts_tools.try_get_dict(d, en_fouling_i, ref fouling_i, Dim.m2 * Dim.K / Dim.W);

		}

		/// <summary>
		/// Each try_get_dict writes through ref into the backing field. A key that is missing
		/// leaves the current value in place, for example the defaults set by init in the
		/// constructor. This means a partial dictionary only overwrites the entries it contains.
		/// </summary>
		public void extract_dict(Dictionary<string, object> d)
		{
			// deko-tags
			ts_tools.try_get_dict(d, cn_state, ref _state);
			ts_tools.try_get_dict(d, cn_version, ref _version);
			ts_tools.try_get_dict(d, cn_calc_time, ref _calc_time);
			ts_tools.try_get_dict(d, cn_name, ref _name);
			ts_tools.try_get_dict(d, cn_comment, ref _comment);

			// Eingabe
			ts_tools.try_get_dict(d, cn_nachrechnung, ref _nachrechnung);
			ts_tools.try_get_dict(d, cn_Gegenstrom, ref _Gegenstrom);
			ts_tools.try_get_dict(d, cn_select_luft_bez, ref _select_luft_bez);
			ts_tools.try_get_dict(d, cn_luft_druck, ref _luft_druck);
			ts_tools.try_get_dict(d, cn_luft_dichte_fixed, ref _luft_dichte_fixed);
			ts_tools.try_get_dict(d, cn_luft_dichte, ref _luft_dichte);
			ts_tools.try_get_dict(d, cn_luft_temp_bez, ref _luft_temp_bez);
			ts_tools.try_get_dict(d, cn_luft_relfeu_bez, ref _luft_relfeu_bez);
			ts_tools.try_get_dict(d, cn_luft_volstrom, ref _luft_volstrom);
			ts_tools.try_get_dict(d, cn_luft_masstrom_trocken, ref _luft_masstrom_trocken);
			ts_tools.try_get_dict(d, cn_luft_masstrom_feucht, ref _luft_masstrom_feucht);
			ts_tools.try_get_dict(d, cn_select_luftstrom, ref _select_luftstrom);
			ts_tools.try_get_dict(d, cn_luft_temp_ein, ref _luft_temp_ein);
			ts_tools.try_get_dict(d, cn_luft_relfeu_ein, ref _luft_relfeu_ein);
			ts_tools.try_get_dict(d, cn_luft_absfeu_ein, ref _luft_absfeu_ein);
			ts_tools.try_get_dict(d, cn_select_FLE, ref _select_FLE);
			ts_tools.try_get_dict(d, cn_luft_enth_ein, ref _luft_enth_ein);
			ts_tools.try_get_dict(d, cn_luft_temp_aus, ref _luft_temp_aus);
			ts_tools.try_get_dict(d, cn_luft_relfeu_aus, ref _luft_relfeu_aus);
			ts_tools.try_get_dict(d, cn_luft_absfeu_aus, ref _luft_absfeu_aus);
			ts_tools.try_get_dict(d, cn_luft_enth_aus, ref _luft_enth_aus);
			ts_tools.try_get_dict(d, cn_med_konz, ref _med_konz);
			ts_tools.try_get_dict(d, cn_med_volstrom, ref _med_volstrom);
			ts_tools.try_get_dict(d, cn_med_masstrom, ref _med_masstrom);
			ts_tools.try_get_dict(d, cn_med_geschw, ref _med_geschw);
			ts_tools.try_get_dict(d, cn_med_temp_ein, ref _med_temp_ein);
			ts_tools.try_get_dict(d, cn_med_temp_aus, ref _med_temp_aus);
			ts_tools.try_get_dict(d, cn_select_KA, ref _select_KA);
			ts_tools.try_get_dict(d, cn_reserve, ref _reserve);
			ts_tools.try_get_dict(d, cn_A_tro, ref _A_tro);
			ts_tools.try_get_dict(d, cn_A_feu, ref _A_feu);

			// Ausgabe
			ts_tools.try_get_dict(d, cn_kondensat, ref _kondensat);
			ts_tools.try_get_dict(d, cn_leistung, ref _leistung);
			ts_tools.try_get_dict(d, cn_leistung_tro, ref _leistung_tro);
			ts_tools.try_get_dict(d, cn_leistung_feu, ref _leistung_feu);
			ts_tools.try_get_dict(d, cn_luft_druckv, ref _luft_druckv);
			ts_tools.try_get_dict(d, cn_luft_druckv_tro, ref _luft_druckv_tro);
			ts_tools.try_get_dict(d, cn_med_druckv_kernrohr, ref _med_druckv_kernrohr);
			ts_tools.try_get_dict(d, cn_med_druckv_sammler, ref _med_druckv_sammler);
			ts_tools.try_get_dict(d, cn_luft_Nu, ref _luft_Nu);
			ts_tools.try_get_dict(d, cn_luft_Re, ref _luft_Re);
			ts_tools.try_get_dict(d, cn_med_Nu, ref _med_Nu);
			ts_tools.try_get_dict(d, cn_med_Re, ref _med_Re);

			// The medium and fouling values are read last, in the same order as as_dict.
			extract_dict_ex(d);

		}
		#endregion from_dict
		#region wrapper
		/// <summary>
		/// Zu Kompatibilität mit lk20
		/// </summary>
		public string med_typ { get { return med?.key ?? ""; } }

		/// <summary>
		/// zeigt den status mit Zusatzblatt. Ist eigentlich Wort str, wird aber überall womöglich noch ch gebraucht
		/// </summary>
		public string status_crt
		{
			get
			{
				string s = "";
				// Maps four states to a German label followed by a trailing space. Virgin, or any
				// other state value, gives no label, so the result is then only the timestamp.
				switch (state)
				{
					case tq_calc_state.virgin:
						s = "";
						break;
					case tq_calc_state.loaded:
						s = "geladen ";
						break;
					case tq_calc_state.ok:
						s = "gerechnet ";
						break;
					case tq_calc_state.dirty:
						s = "geändert ";
						break;
				}
				// calc_time is formatted with DateTime.ToString, so the text depends on the
				// current culture.
				s += calc_time.ToString(); ;
				return s;
			}
		}

		/// <summary>
		/// Kompatibilität zu kompilierten Programmen. Gegenstrom liegt als Bool vor
		/// </summary>
		public int Gegenstrom_as_int
		{
			// Any nonzero value counts as true. For example, setting 2 reads back as 1.
			get { return Gegenstrom ? 1 : 0; }
			set { Gegenstrom = (value != 0); }
		}
		#endregion wrapper

		/// <summary>
		///	druckverlust Gesamt
		/// </summary>
		public Dim med_druckv { get { return med_druckv_kernrohr + med_druckv_sammler; } }
		/// <summary>
		/// Copied by copy_from_ex but not saved to the dictionary and not set by init, so it starts
		/// as the default Dim value.
		/// </summary>
		public Dim frostschutz { get; set; }

		/// <summary>
		/// konstruktor kommt bei vielen tests zur Anwendung
		/// </summary>
		public to_betrp_wt5()
		{
			// Sets every default before any other code can read the instance, so as_dict and
			// ToString find a non-null med.
			init();
		}


		/// <summary>
		/// test-Print
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			// Needs med to be set, because med.name is read directly. Relative humidity is a
			// fraction cast to Dim and formatted with a 0.01 scale and a "%" unit.
			string s = name + ": " + luft_temp_ein.xformat_celsius("0.##") + "/"
				+ Dim_tools.xformat_dim((Dim)luft_relfeu_ein, (Dim)0.01, "%", "0.##") + ", "
				+ med.name + " " + med_temp_ein.xformat_celsius("0.##");

			return s;
		}

		/// <summary>
		/// diese ini-Rutine setzt den Datensatz auf einen bekanten Zustand
		/// </summary>
		public void init()
		{
			nachrechnung = false;
			Gegenstrom = true;  // default-Wert von ws an dieser Stelle
			// The standard atmosphere, stored as 1013.25 in mbar.
			luft_druck = 1013.25 * Dim.mbar;
			luft_dichte = 1.2 * Dim.kg / Dim.m3;
			luft_volstrom = 6000 * Dim.m3 / Dim.hour;
			luft_masstrom_feucht = 7200 * Dim.kg / Dim.hour;  // in der win-Version ist das der default-Wert (nicht Trockenmassenstrom)
			luft_masstrom_trocken = 0 * Dim.kg / Dim.hour;
			select_luftstrom = 0;                   // siehe Vorgabe: luft_masstrom_feucht
			luft_temp_bez = 20.0.celsius();
			// Stores 40.0 in percent.
			luft_relfeu_bez = 0.4;
			select_luft_bez = 1;                    // relfeu ist Bezug
			luft_temp_ein = 32.0.celsius();
			luft_relfeu_ein = 0.4;
			// The inlet absolute humidity is derived from the 1013.25 mbar pressure, 32 °C and a
			// relfeu of 0.4.
			luft_absfeu_ein = to_tw_dim1.Abs_Feuchte(luft_druck, luft_temp_ein, luft_relfeu_ein);
			luft_enth_ein = to_tw_dim1.Enthalpie(luft_temp_ein, (Dim)luft_absfeu_ein);
			// Converts the humid mass flow to a dry mass flow by dividing by (1 + x). Here x is
			// the absolute humidity at the reference conditions of 20 °C and 0.4, not at the inlet
			// conditions. For example, 7200 kg/h / (1 + x) gives a value just under 7200 kg/h.
			luft_masstrom_trocken = luft_masstrom_feucht / (to_tw_dim1.Abs_Feuchte(luft_druck, luft_temp_bez, luft_relfeu_bez) + 1.0);
			select_FLE = 0;						// relfeu ist Bezug
			luft_temp_aus = 17.0.celsius();
			// Outlet humidity and enthalpy start at zero. luft_enth_aus is not set here and keeps
			// its field default of 0.
			luft_relfeu_aus = 0.0;
			luft_absfeu_aus = 0.0;
			// A default medium is set so that as_dict_ex and ToString can read med.key and
			// med.name.
			med = ts_wt_main.med_wasser;
			// Stored as 45.0 in percent.
			med_konz = 0.45;
			med_volstrom = 0 * Dim.l / Dim.hour;
			med_temp_ein = 6.0.celsius();
			med_temp_aus = 12.0.celsius();
			select_KA = 0;
			// Both fouling resistances start at zero, with the m2·K/W unit attached.
			fouling_a = 0 * Dim.m2 * Dim.K / Dim.W;
			fouling_i = 0 * Dim.m2 * Dim.K / Dim.W;
			luft_dichte_fixed = true;
		}

	}
}
