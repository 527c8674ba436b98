/*
 * Turns numbers into text and text into numbers. The format overloads write with fmt_num_xfer and
 * the format_print overloads with fmt_num_print. The integer print versions insert
 * thousands_separator_print every three digits by hand, and the boxed-object dispatchers pick an
 * overload by runtime type and return "???" for anything else. s2r first tries simple_s2r, a
 * hand-written parser for signed numbers with optional fraction, exponent and base, and on a
 * to_exception passes the text to to_calc as a formula. The last four methods reinterpret float
 * and double bits through the tr_reinterpret structs.
 */
using System;
using System.Linq;

namespace ns_tools {
	public static partial class ts_tools {
		public static string format(long x) {
			return x.ToString(fmt_num_xfer);
		}

		public static string format(ulong x) {
			return x.ToString(fmt_num_xfer);
		}

		/// <summary>
		/// int, and through format_number also short, sbyte and byte, widen to the long overload;
		/// unsigned values go to ulong.
		/// </summary>
		public static string format(int x) {
			return format((long)x);
		}

		public static string format(uint x) {
			return format((ulong)x);
		}

		/// <summary>
		/// Inserts the separator every third character counted from the right and stops before a
		/// minus: "-1234567" inserts at i=5 then i=2, giving "-1", separator, "234", separator,
		/// "567".
		/// </summary>
		public static string format_print(long x) {
			string r = x.ToString(fmt_num_print);
			int i = r.Length - 3;
			int j = (r[0] == '-') ? 1 : 0;
			while (i > j) {
				r = r.Substring(0, i) + thousands_separator_print + r.Substring(i);
				i = i - 3;
			}

			return r;
		}

		/// <summary>
		/// Same grouping without a sign check; 1000 gives i=1, so "1", separator, "000".
		/// </summary>
		public static string format_print(ulong x) {
			string r = x.ToString(fmt_num_print);
			int i = r.Length - 3;
			while (i > 0) {
				r = r.Substring(0, i) + thousands_separator_print + r.Substring(i);
				i = i - 3;
			}

			return r;
		}

		public static string format_print(int x) {
			return format_print((long)x);
		}

		public static string format_print(uint x) {
			return format_print((ulong)x);
		}

		/// <summary>
		/// Widens through as_real, as_signed or as_unsigned, then applies a .NET numeric format
		/// string (default "N") with the fmt_num_print provider.
		/// </summary>
		public static string format_print_number(object o, string format = "N") {
			switch (o) {
				case double x0:
				case float x1:
					return as_real(o).ToString(format, fmt_num_print);
				case sbyte x2:
				case short x3:
				case int x4:
				case long x5:
					return as_signed(o).ToString(format, fmt_num_print);
				case byte x6:
				case ushort x7:
				case uint x8:
				case ulong x9:
					return as_unsigned(o).ToString(format, fmt_num_print);
			}

			return "???";
		}

		/// <summary>
		/// Routes by runtime type to the xfer overloads; format reaches only double and float, and
		/// only the float path applies modify_format.
		/// </summary>
		public static string format_number(object o, string format = "") {
			switch (o) {
				case double x0: return ts_tools.format(x0, format);
				case float x1: return ts_tools.format(x1, format);
				case sbyte x2: return ts_tools.format(x2);
				case byte x3: return ts_tools.format(x3);
				case short x4: return ts_tools.format((int)x4);
				case ushort x5: return ts_tools.format((uint)x5);
				case int x6: return ts_tools.format(x6);
				case uint x7: return ts_tools.format(x7);
				case long x8: return ts_tools.format(x8);
				case ulong x9: return ts_tools.format(x9);
			}

			return "???";
		}

		/// <summary>
		/// Unlike the two-argument overload this uses format_print, so integers get the
		/// hand-inserted separators and double uses "G".
		/// </summary>
		public static string format_print_number(object o) {
			switch (o) {
				case double x0: return format_print(x0);
				case float x1: return format_print(x1);
				case sbyte x2: return format_print(x2);
				case byte x3: return format_print(x3);
				case short x4: return format_print((int)x4);
				case ushort x5: return format_print((uint)x5);
				case int x6: return format_print(x6);
				case uint x7: return format_print(x7);
				case long x8: return format_print(x8);
				case ulong x9: return format_print(x9);
			}

			return "???";
		}

		/// <summary>
		/// Rewrites a unit expression for display: a leading '*' goes through strip_start, "*1/"
		/// becomes "/", other '*' become a six-per-em space, 2 and 3 become superscripts that
		/// absorb a following space, and "currency" becomes the currency sign; "m*s2" gives "m",
		/// space, "s²", and "1" gives "".
		/// </summary>
		public static string pretty_dimension(string s) {
			s = strip_start(s, "*");
			s = s.Replace("*1/", "/")
				.Replace("*", "\u2006")
				.Replace("2", "²")
				.Replace("3", "³")
				.Replace("²\u2006", "²")
				.Replace("³\u2006", "³")
				.Replace("currency", Dim_tools.currency_sign);
			return (s == "1") ? "" : s;
		}

		/// <summary>
		/// Only to_exception triggers the formula fallback; other exception types propagate.
		/// </summary>
		public static double s2r(string x) {
			try {
				return simple_s2r(x);
			} catch (to_exception) {
				return to_calc.s2rx(x).dim2r();     // not a plain number: a formula
			}
		}

		/// <summary>
		/// Removes underscores and upper-cases, then reads an optional sign and an optional "0X" or
		/// "$" prefix that selects base MATCHES_ARRAY_SIZE, or an inline "base$digits" form. Digits
		/// 0-9 and A-Z are checked against the base, and one '.' or ',' marks the fraction. An
		/// exponent follows E in base deca or "$E" in other bases, applied as a power of the base.
		/// </summary>
		public static double simple_s2r(string tx) {
			try {
				string t = upstr(without(tx, '_'));
				int individual_char_size = t.Length;
				// Fast paths: empty text is 0 and a single digit character is its own value.
				if (individual_char_size == 0) return 0;
				if (individual_char_size == 1 && is_digit(t[0])) return t[0] - 48;
				double m = 0;
				int e = 0;
				int ib = 0;
				while (ib < individual_char_size && char.IsWhiteSpace(t[ib])) {
					ib = ib + 1;
				}

				// Text that is only whitespace returns 0.
				if (ib >= individual_char_size) {
					return m;
				}

				int ie = individual_char_size - 1;
				// ie ends on the last non-space character; one exists at or after ib, so the loop
				// stops.
				while (char.IsWhiteSpace(t[ie])) {
					ie = ie - 1;
				}

				bool neg = false;
				switch (t[ib]) {
				case '-':
					ib = ib + 1;
					neg = true;
					break;
				case '+':
					ib = ib + 1;
					break;
				}

				while (ib < individual_char_size && char.IsWhiteSpace(t[ib])) {
					ib = ib + 1;
				}

				bool complex_mode;
				int b;
				if (t[ib] == '$') {  // for now relic
					complex_mode = true;
					b = MATCHES_ARRAY_SIZE;
					ib = ib + 1;
				} else if (t[ib] == '0' && ib + 1 < individual_char_size && t[ib + 1] == 'X') {
					complex_mode = true;
					b = MATCHES_ARRAY_SIZE;
					ib = ib + 2;
				} else {
					complex_mode = false;
					b = deca;
				}

				// p counts digits after the separator, with -1 meaning no separator yet; at the
				// end it lowers the exponent.
				int p = -1;
				int i = ib;
				while (i <= ie) {
					char c = t[i];
					switch (c) {
						#region
					case '0':
					case '1':
					case '2':
					case '3':
					case '4':
					case '5':
					case '6':
					case '7':
					case '8':
					case '9':
					case 'A':
					case 'B':
					case 'C':
					case 'D':
					case 'E':
					case 'F':
					case 'G':
					case 'H':
					case 'I':
					case 'J':
					case 'K':
					case 'L':
					case 'M':
					case 'N':
					case 'O':
					case 'P':
					case 'Q':
					case 'R':
					case 'S':
					case 'T':
					case 'U':
					case 'V':
					case 'W':
					case 'X':
					case 'Y':
					case 'Z':
						// match /10/(E|e)[+-]|d+/
						if (c == 'E' && !complex_mode) {
							// exp

							string rt = t.Substring(i + 1);
							if (rt.Any(x => !is_digit(x) && x != '+' && x != '-') || !rt.Any(x => is_digit(x))) { 
								throw new to_exception(e_calc_ill_sym, "Illegal symbol");  // error
							}

							e = round_i(simple_s2r(rt));
							i = ie;  // end of number
						} else {
							if (p >= 0) {
								p = p + 1;
							}

							int n;
							// Letters map to 10..35 by c - 55, e.g. 'F' is 15; a digit at or above
							// the base throws.
							if (c > '9') {
								n = c - 55;
							} else {
								n = c - 48;
							}

							if (n >= b) {
								throw new to_exception(e_calc_ill_digit, "Illegal digit");
							}

							// Horner accumulation: "16$1F" sets b=16, then m = 1*16 + 15 = 31.
							m = m * b + n;
						}

						break;
						#endregion
					case ',':
					case '.':
						// match /10/(\.|,)/
						if (p >= 0) {
							throw new to_exception(e_invalid_numeric_format, "Duplicate separator");
						}

						p = 0;
						break;
					case '$':
						// match /10/($)/ or /10(\.|,)/\$/($|e|E)/
						if (complex_mode) {
							if (i >= ie || t[i + 1] != 'e' && t[i + 1] != 'E') {
								throw new to_exception(e_calc_double_base, "Double base");  // for example ..$..$.., fatal
							}

							string rt = t.Substring(i + 2);
							if (rt.Any(x => !is_digit(x) && x != '+' && x != '-') || !rt.Any(x => is_digit(x))) { 
								throw new to_exception(e_calc_ill_sym, "Illegal symbol");  // error
							}

							e = round_i(simple_s2r(rt));
							i = ie;  // end of number
						} else {
							// The first '$' turns the value read so far into the base and resets
							// m: "2$101" sets b=2 and gives 5. A fractional base or one below 2
							// throws.
							if (p >= 0) {
								throw new to_exception(e_calc_ill_base, "Base is not an integer");  // for example 0.1$z; fatal
							}

							complex_mode = true;  // first $ meets old definition
							b = round_i(m);  // base
							if (b < 2) {
								throw new to_exception(e_calc_ill_base, "Base out of range");  // fatal
							}

							m = 0;
						}

						break;
					default:
						// match /10/ *|[^\(( )*\)( )*]/
						throw new to_exception(e_calc_ill_sym, "Strange character");
					}

					i++;
				}

				// Folds the fraction into the exponent: "12.34" reads m=1234 and p=2, so e=-2 and
				// m is divided by b squared.
				if (p >= 0) {
					e = e - p;
				}

				if (e == 0) {
					// skip
				} else if (e > 0) {
					m = m * power_ri_mul(b, e);
				} else {
					m = m / power_ri_mul(b, -e);
				}

				return (neg) ? -m : m;
			} catch (Exception ex) {
				// Each failure, including those in nested exponent parses, is annotated with the
				// quoted input and rethrown unchanged, so s2r still sees a to_exception.
				comment_ex(ex, add_quotes(tx));
				throw;
			}
		}

		/// <summary>
		/// True only when simple_s2r succeeds, so formulas that s2r would evaluate count as
		/// non-numbers here.
		/// </summary>
		public static bool is_number(string s) {
			try {
				double x = simple_s2r(s);
			} catch {
				return false;
			}

			return true;
		}

		/// <summary>
		/// When both overloads apply, a call with one argument binds here, to "N", rather than to
		/// the one with the optional format.
		/// </summary>
		public static string format_print(float x) {
			return x.ToString("N", fmt_num_print);
		}

		public static string format_print(float x, string format = "N") {
			modify_format(ref format);
			return x.ToString(format, fmt_num_print);
		}

		public static string format(float x) {
			return x.ToString(fmt_num_xfer);
		}

		public static string format(float x, string format) {
			modify_format(ref format);
			return x.ToString(format, fmt_num_xfer);
		}

		public static string format_print(double x) {
			return x.ToString("G", fmt_num_print);
		}

		public static string format_print(double x, string format = "G") {
			modify_format(ref format);
			return x.ToString(format, fmt_num_print);
		}

		// preserve "sign(s)" in -0.000 ..
		private static void modify_format(ref string format) {
			// Prefixing "#," turns on group separators for custom patterns starting with '0' or
			// '#'; standard formats such as "N" or "G" pass unchanged.
			if (!string.IsNullOrWhiteSpace(format) && (format[0] == '0' || format[0] == '#')) {
				format = "#," + format;
			}
		}

		public static string format(double x) {
			return x.ToString(fmt_num_xfer);
		}

		public static string format(double x, string format) {
			return x.ToString(format, fmt_num_xfer);
		}

		/// <summary>
		/// Writes s32 and reads r32 of tr_reinterpret_32; setting r32 first makes the field
		/// definitely assigned, so reading it compiles.
		/// </summary>
		public static float IntBitsToFloat(this int i) {
			tr_reinterpret_32 r;
			r.r32 = 0;
			r.s32 = i;
			return r.r32;
		}

		public static int floatToRawIntBits(this float f) {
			tr_reinterpret_32 r;
			r.s32 = 0;
			r.r32 = f;
			return r.s32;
		}

		/// <summary>
		/// Same pattern with the 64-bit fields: r64 is set first so it can be read after s64 is
		/// written.
		/// </summary>
		public static double longBitsToDouble(this long l) {
			tr_reinterpret_64 r;
			r.r64 = 0d;
			r.s64 = l;
			return r.r64;
		}

		public static long doubleToRawLongBits(this double d) {
			tr_reinterpret_64 r;
			r.s64 = 0L;
			r.r64 = d;
			return r.s64;
		}
	}
}
