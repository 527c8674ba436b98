/*
 * Converts between numbers, digits and text. Single digit values 0..35 become characters, and
 * bytes, 16-bit and 32-bit words become fixed-width hex by splitting into high and low halves.
 * Byte arrays become hex runs, strings become booleans or integers, and boxed numeric values are
 * classified and widened by their runtime type. Integer parsing goes through s2r, so a string may
 * be a formula as well as a literal. is_num, is_all_num and detect_dec check plain decimal text
 * under a given separator and choose the separator that more values fit.
 */
using System;
using System.Collections.Generic;

namespace ns_tools {
	public static partial class ts_tools {
		/// <summary>
		/// Passes the phonebook-sort German culture name to get_culture, with "de-DE" as the second
		/// name.
		/// </summary>
		public readonly static System.Globalization.CultureInfo culture_german2
			= get_culture("de-DE_phoneb", "de-DE");

		/// <summary>
		/// Shared comparer wrapping ci_cmp_s, created once when the type is initialised.
		/// </summary>
		public static to_comparer<string> ci_comparer_s = new to_comparer<string>(ci_cmp_s);



		/// <summary>
		/// Maps 0..9 to '0'..'9' (48 + x) and 10..35 to 'a'..'z' (87 + x, so 10 gives 97, 'a');
		/// there is no range check, so other values give other characters.
		/// </summary>
		public static string digit_l(int x) {
			return c2s((char)(x <= 9 ? 48 + x : 87 + x));
		}

		/// <summary>
		/// Same as digit_l except 10..35 map to 'A'..'Z' through 55 + x, e.g. 15 gives 70, 'F'.
		/// </summary>
		public static string digit_u(int x) {
			return c2s((char)(x <= 9 ? 48 + x : 55 + x));
		}

		/// <summary>
		/// Always two characters, high nibble first, e.g. 0x3C gives "3c"; hexu8 is the upper-case
		/// form.
		/// </summary>
		public static string hex8(byte x) {
			return digit_l(x >> 4) + digit_l(x & 0x0F);
		}

		public static string hexu8(byte x) {
			return digit_u(x >> 4) + digit_u(x & 0x0F);
		}

		/// <summary>
		/// High byte first, so the result is always four digits, e.g. 0x0A05 gives "0a05"; hex32
		/// splits the same way into two 16-bit halves for eight digits.
		/// </summary>
		public static string hex16(UInt16 x) {
			return hex8((byte)(x >> 8)) + hex8((byte)(x & 0xFF));
		}

		public static string hexu16(UInt16 x) {
			return hexu8((byte)(x >> 8)) + hexu8((byte)(x & 0xFF));
		}

		public static string hex32(UInt32 x) {
			return hex16((ushort)(x >> 16)) + hex16((ushort)(x & 0xFFFF));
		}

		public static string hexu32(UInt32 x) {
			return hexu16((ushort)(x >> 16)) + hexu16((ushort)(x & 0xFFFF));
		}

		/// <summary>
		/// Two digits per byte with no separator; an empty array gives "".
		/// </summary>
		public static string b2hex(byte[] a) {
			string r = "";
			foreach (byte x in a) {
				r += hex8(x);
			}
			return r;

		}

		public static string b2hexu(byte[] a) {
			string r = "";
			foreach (byte x in a) {
				r += hexu8(x);
			}
			return r;
		}

		/// <summary>
		/// A space goes between bytes but not before the first, and testing r != "" is enough
		/// because each byte adds two characters; {0x01, 0xFF} gives "01 ff".
		/// </summary>
		public static string b2hex_del(byte[] a) {
			string r = "";
			foreach (byte x in a) {
				if (r != "") {
					r += " ";
				}

				r += hex8(x);
			}
			return r;
		}

		public static string b2hexu_del(byte[] a) {
			string r = "";
			foreach (byte x in a) {
				if (r != "") {
					r += " ";
				}

				r += hexu8(x);
			}
			return r;
		}

		/// <summary>
		/// Groups by UTF-8 character: a space precedes a byte only if it is not the first and not a
		/// continuation byte (0x80..0xBF), so multi-byte characters stay joined; 61 C3 A9 gives "61
		/// c3a9".
		/// </summary>
		public static string utf2hex(byte[] a) {
			string r = "";
			bool first = true;
			foreach (byte x in a) {
				if (!first && (x < 0x80 || 0xc0 <= x)) {
					r += " ";
				}

				r += hex8(x);
				first = false;
			}
			return r;
		}
		
		public static string c2s(this char c) {
			return c.ToString();
		}

		public static int q2i(bool x) {
			return x ? 1 : 0;
		}

		/// <summary>
		/// Trims and upper-cases, then matches 0/1 and yes/no words in English and German; anything
		/// else falls back to s2i, so "2" gives true.
		/// </summary>
		public static bool s2q(string x) {
			switch (upstr(x.Trim())) {
				case "0":
				case "N":
				case "NO":
				case "NEIN":
				case "FALSE":
					return false;
				case "1":
				case "Y":
				case "YES":
				case "J":
				case "JA":
				case "TRUE":
					return true;
			}

			return s2i(x) != 0;
		}

		/// <summary>
		/// The cast keeps only the low 32 bits of s2l's result in the default unchecked context.
		/// </summary>
		public static int s2i(string x) {
			return (int)s2l(x);
		}

		/// <summary>
		/// Parses through s2r, so formulas are accepted, then rounds with round_l.
		/// </summary>
		public static long s2l(string x) {
			return round_l(s2r(x));
		}

		/// <summary>
		/// Accepts an optional leading minus, digits and at most one dec, and needs at least one
		/// digit: "-" and "." fail, "-.5" passes with dec '.'. Plus signs, exponents, spaces and
		/// group separators fail.
		/// </summary>
		public static bool is_num(string s, char dec) {
			if (string.IsNullOrWhiteSpace(s)) {
				return false;
			}

			bool has_dec = false;
			bool has_digit = false;
			int i = (s[0] == '-') ? 1 : 0;
			int n = s.Length;
			while (i < n) {
				char c = s[i];
				if (c == dec) {
					if (has_dec) {
						return false;
					}

					has_dec = true;
				} else if (!is_digit(c)) {
					return false;
				} else {
					has_digit = true;
				}

				i = i + 1;
			}

			return has_digit;
		}

		/// <summary>
		/// Pairs with is_num: dec is swapped for the invariant separator, then the text is parsed
		/// in invariant culture.
		/// </summary>
		public static double as_num(string s, char dec) {
			System.Globalization.CultureInfo invariant = System.Globalization.CultureInfo.InvariantCulture;
			string s0 = s.Replace(dec.ToString(), invariant.NumberFormat.NumberDecimalSeparator);
			return double.Parse(s0, System.Globalization.NumberStyles.Float, invariant);
		}

		/// <summary>
		/// An empty sequence gives true; the loop stops at the first non-number.
		/// </summary>
		public static bool is_all_num(IEnumerable<string> l, char dec) {
			foreach (string s in l) {
				if (!is_num(s, dec)) {
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// ',' wins only with strictly more matches, so ties, including an empty list or integers
		/// valid under both, give '.'; {"1,5","2,0","3"} counts p=1, c=3 and gives ','.
		/// </summary>
		public static char detect_dec(IEnumerable<string> l) {
			int p = 0;
			int c = 0;
			foreach (string s in l) {
				p += (is_num(s, '.')) ? 1 : 0;
				c += (is_num(s, ',')) ? 1 : 0;
			}

			return (p < c) ? ',' : '.';
		}

		/// <summary>
		/// Tests only the boxed runtime type; null and other types give false.
		/// </summary>
		public static bool is_real(object o) {
			switch (o) {
				case double x0:
				case float x1:
					return true;
			}

			return false;
		}

		/// <summary>
		/// Widens float to double; null or any other type throws ArgumentException.
		/// </summary>
		public static double as_real(object o) {
			switch (o) {
				case double x0: return x0;
				case float x1: return x1;
			}

			throw new ArgumentException();
		}

		public static bool is_signed(object o) {
			switch (o) {
				case sbyte x0:
				case short x1:
				case int x2:
				case long x3:
					return true;
			}

			return false;
		}

		/// <summary>
		/// Also accepts byte, ushort and uint, which fit in long, although is_signed reports false
		/// for them; ulong and other types throw.
		/// </summary>
		public static long as_signed(object o) {
			switch (o) {
				case sbyte x0: return x0;
				case short x1: return x1;
				case int x2: return x2;
				case long x3: return x3;
				case byte x4: return x4;
				case ushort x5: return x5;
				case uint x6: return x6;
			}

			throw new ArgumentException();
		}

		public static bool is_unsigned(object o) {
			switch (o) {
				case byte x0:
				case ushort x1:
				case uint x2:
				case ulong x3:
					return true;
			}

			return false;
		}

		/// <summary>
		/// Only unsigned types convert; a boxed int throws even when it is non-negative.
		/// </summary>
		public static ulong as_unsigned(object o) {
			switch (o) {
				case byte x0: return x0;
				case ushort x1: return x1;
				case uint x2: return x2;
				case ulong x3: return x3;
			}

			throw new ArgumentException();
		}

		/// <summary>
		/// Compares C# keyword spellings exactly and is case-sensitive, so "Double" or
		/// "System.Double" give false.
		/// </summary>
		public static bool type_name_is_real(string type_name) {
			switch (type_name) {
				case "double":
				case "float":
					return true;
			}

			return false;
		}

		public static bool type_name_is_signed(string type_name) {
			switch (type_name) {
				case "sbyte":
				case "short":
				case "int":
				case "long":
					return true;
			}

			return false;
		}

		public static bool type_name_is_unsigned(string type_name) {
			switch (type_name) {
				case "byte":
				case "ushort":
				case "uint":
				case "ulong":
					return true;
			}

			return false;
		}

		public static bool type_name_is_integer(string type_name) {
			return type_name_is_signed(type_name) || type_name_is_unsigned(type_name);
		}

	}

}
