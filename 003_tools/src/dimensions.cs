/*
 * Keeps a table from unit names to Dim factors, with an offset for °C only, and reads unit texts
 * into a Dim. The static constructor fills l_dim once. A small recursive descent parser does the
 * reading: parse calls parse_product, which calls parse_power, which calls parse_atom, and
 * parse_atom looks each name up in l_dim. get_dim returns the table entry for a text; for a
 * compound text it parses the text and stores the result in the same table, so later calls find it
 * directly. Every reading error is a to_exception carrying the position.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace ns_tools {

	/// <summary>
	/// The table of unit names ("mm", "bar", "°C", "%", ...) and the reading of unit texts such as "kg/m3" or "W/(m2*K)".
	/// </summary>
	public static class dimensions {

		public class to_dimension {
			public string name;
			public Dim factor;
			public Dim offset;      // a value in the unit u is value * factor + offset

			public static to_dimension create(string name, Dim factor) {
				// The offset is 0 times the factor, a zero in the same unit as the factor, so
				// factor and offset always share one dimension; only the °C entry gets a non-zero
				// offset.
				return new to_dimension { name = name, factor = factor, offset = 0 * factor };
			}
		}

		/// <summary>
		/// Returned for a null or blank unit text; it is never stored in l_dim.
		/// </summary>
		public static readonly to_dimension dim_one = to_dimension.create("", Dim.one);

		/// <summary>
		/// Read by parse_atom and by to_calc's name lookup, and extended by get_dim with each
		/// compound text it reads.
		/// </summary>
		public static readonly Dictionary<string, to_dimension> l_dim = new Dictionary<string, to_dimension>();

		static dimensions() {
			var a = new (string, Dim)[] {
				("µm", 1e-6 * Dim.m), ("mm", Dim.mm), ("cm", 0.01 * Dim.m), ("dm", 0.1 * Dim.m), ("m", Dim.m), ("km", 1000 * Dim.m), ("inch", Dim.inch),
				("mm2", Dim.mm2), ("cm2", 1e-4 * Dim.m2), ("dm2", 0.01 * Dim.m2), ("m2", Dim.m2),
				("cm3", 1e-6 * Dim.m3), ("dm3", Dim.l), ("l", Dim.l), ("ml", 0.001 * Dim.l), ("m3", Dim.m3),
				("mg", 1e-6 * Dim.kg), ("g", Dim.g), ("kg", Dim.kg), ("t", 1000 * Dim.kg),
				("s", Dim.s), ("min", 60 * Dim.s), ("h", Dim.hour), ("hour", Dim.hour), ("d", 24 * Dim.hour),
				("K", Dim.K), ("K2", Dim.K2), ("mol", Dim.mol), ("kmol", 1000 * Dim.mol),
				("Pa", Dim.Pa), ("hPa", Dim.hPa), ("kPa", Dim.kPa), ("MPa", Dim.MPa), ("mbar", Dim.mbar), ("bar", Dim.bar),
				("N", Dim.kg * Dim.m / (Dim.s * Dim.s)), ("kN", 1000 * Dim.kg * Dim.m / (Dim.s * Dim.s)),
				("J", Dim.J), ("kJ", Dim.kJ), ("MJ", 1000 * Dim.kJ), ("Wh", 3600 * Dim.J), ("kWh", 3600 * Dim.kJ),
				("mW", Dim.mW), ("W", Dim.W), ("kW", Dim.kW), ("MW", 1000 * Dim.kW),
				("cSt", Dim.cSt), ("currency", Dim.currency), ("€", Dim.currency), ("EUR", Dim.currency),
				("%", 0.01 * Dim.one), ("‰", 0.001 * Dim.one), ("ppm", 1e-6 * Dim.one),
			};
			foreach (var (name, factor) in a) {
				// Dictionary.Add throws on a repeated key, so each name may appear only once in
				// the array; "h" and "hour" are separate keys with the same factor.
				l_dim.Add(name, to_dimension.create(name, factor));
			}
			// °C is added by hand because it is the only entry with an offset; its factor is K, so
			// a difference of 1 °C equals 1 K.
			l_dim.Add("°C", new to_dimension { name = "°C", factor = Dim.K, offset = Dim_tools.celsius_0 });
		}

		/// <summary> the entry of a unit text; a compound unit ("kg/m3") is read and added </summary>
		public static to_dimension get_dim(this Dictionary<string, to_dimension> l, string unit) {
			// Null and all-blank texts both become "" and map to dim_one; trimming also makes "
			// kg/m3" and "kg/m3" share one entry.
			unit = (unit ?? "").Trim();
			if (unit == "") return dim_one;
			// Locking the dictionary that was passed in makes the check and the add one step for
			// concurrent get_dim calls.
			lock (l) {
				if (!l.TryGetValue(unit, out var d)) {
					// A text that fails to parse throws here, before anything is stored.
					d = to_dimension.create(unit, parse(unit));
					l[unit] = d;
				}
				return d;
			}
		}

		/// <summary>
		/// the factor of a unit text: names of l_dim (a name may end in its exponent, "mm2"), numbers, * / ^ and brackets;
		/// a blank between two names multiplies. Offsets do not apply inside a compound unit (°C/s is K/s).
		/// </summary>
		public static Dim parse(string unit) {
			int pos = 0;
			// Turns "m²" into "m2" and "N·m" into "N*m" before reading.
			string s = unit.Replace('·', '*').Replace("²", "2").Replace("³", "3").Trim();
			// A single leading '*' is dropped, so "*kg" reads as "kg".
			if (s.StartsWith("*")) s = s.Substring(1);
			Dim r = parse_product(s, ref pos);
			skip_blank(s, ref pos);
			// Leftover text is an error; for example, in "m)" parse_product stops at ')', leaving
			// pos at 1 with a length of 2.
			if (pos < s.Length) throw error(unit, pos);
			return r;
		}

		static ts_tools.to_exception error(string s, int pos) {
			return new ts_tools.to_exception(ts_tools.e_calc_ill_sym, "Unknown unit " + ts_tools.add_quotes(s) + " at " + pos);
		}

		static void skip_blank(string s, ref int pos) {
			while (pos < s.Length && s[pos] == ' ') pos++;
		}

		static Dim parse_product(string s, ref int pos) {
			Dim r = parse_power(s, ref pos);
			while (true) {
				skip_blank(s, ref pos);
				if (pos >= s.Length || s[pos] == ')') return r;
				char op = s[pos];
				// When the next character is neither '*' nor '/', pos stays put and the next atom
				// is multiplied, so "N m" gives N*m.
				if (op == '*' || op == '/') pos++;
				Dim b = parse_power(s, ref pos);
				r = (op == '/') ? r / b : r * b;
			}
		}

		static Dim parse_power(string s, ref int pos) {
			Dim r = parse_atom(s, ref pos);
			skip_blank(s, ref pos);
			if (pos < s.Length && s[pos] == '^') {
				pos++;
				skip_blank(s, ref pos);
				int start = pos;
				if (pos < s.Length && s[pos] == '-') pos++;
				while (pos < s.Length && char.IsDigit(s[pos])) pos++;
				// The exponent is an optional '-' followed by digits; "m^" or "m^x" gives an empty
				// text here and throws. The power binds to one atom only, so "kg/m^3" is kg/(m^3).
				if (!int.TryParse(s.Substring(start, pos - start), out int n)) throw error(s, start);
				r = r.pow(n);
			}
			return r;
		}

		static Dim parse_atom(string s, ref int pos) {
			skip_blank(s, ref pos);
			if (pos >= s.Length) throw error(s, pos);
			int start = pos;
			char c = s[pos];
			if (c == '(') {
				pos++;
				Dim r = parse_product(s, ref pos);
				skip_blank(s, ref pos);
				if (pos >= s.Length || s[pos] != ')') throw error(s, pos);
				pos++;
				return r;
			}
			if (char.IsDigit(c) || c == '.') {
				while (pos < s.Length && (char.IsDigit(s[pos]) || s[pos] == '.' || s[pos] == 'e' || s[pos] == 'E')) pos++;
				if (!double.TryParse(s.Substring(start, pos - start), NumberStyles.Float, CultureInfo.InvariantCulture, out double x)) throw error(s, start);
				return x;
			}
			while (pos < s.Length && " */^()".IndexOf(s[pos]) < 0) pos++;
			string name = s.Substring(start, pos - start);
			// A direct hit wins first, so "mm2" uses its own table entry.
			if (l_dim.TryGetValue(name, out var d)) return d.factor;
			int k = name.Length;
			while (k > 0 && char.IsDigit(name[k - 1])) k--;
			// Otherwise trailing digits are split off as an exponent: "km2" gives "km" and then
			// pow(2). A name made only of digits, or one without digits, falls through to the
			// error.
			if (k > 0 && k < name.Length && l_dim.TryGetValue(name.Substring(0, k), out d)) {
				return d.factor.pow(int.Parse(name.Substring(k)));
			}
			throw error(s, start);
		}
	}
}
