/*
 * Static helpers around Dim: shared settings and temperature anchors, conversion between Dim and
 * plain numbers or text units, math wrappers, checks and formatting. Text units resolve through
 * dimensions.l_dim.get_dim into a factor and an offset, which undim and redim apply in opposite
 * directions. Dim_ext repeats several of these calls as extension methods.
 */
using System;
using System.Linq;

namespace ns_tools {

	/// <summary>
	/// Functions on Dim, called qualified or through "using static ns_tools.Dim_tools" (so plain statics, no extensions).
	/// format_* give the number in a unit, xformat_* the number and the unit text.
	/// </summary>
	public static class Dim_tools {

		/// <summary>
		/// This is a process-wide switch that only check_range reads; check_num and check_dim
		/// ignore it.
		/// </summary>
		public static bool perform_checks = true;
		public static string currency_sign = "€";
		public static string currency_format = "#,##0.00";

		/// <summary>
		/// Temperatures are stored as absolute kelvin values, and these anchors mark 0 K, 0 °C and
		/// 100 °C.
		/// </summary>
		public static readonly Dim kelvin_0 = 0 * Dim.K;
		public static readonly Dim celsius_0 = 273.15 * Dim.K;
		public static readonly Dim celsius_100 = 373.15 * Dim.K;

		/// <summary> the unit constants for "using static" </summary>
		public static class Dim_Konstanten {
			/// <summary>
			/// These are the same Dim objects as the fields of Dim, not copies, since Dim is a
			/// class.
			/// </summary>
			public static readonly Dim kg = Dim.kg;
			public static readonly Dim m = Dim.m;
			public static readonly Dim m2 = Dim.m2;
			public static readonly Dim m3 = Dim.m3;
			public static readonly Dim s = Dim.s;
			public static readonly Dim K = Dim.K;
			public static readonly Dim Pa = Dim.Pa;
			public static readonly Dim J = Dim.J;
			public static readonly Dim kJ = Dim.kJ;
			public static readonly Dim W = Dim.W;
		}

		/// <summary> functions on Dim that take and give Dim (imported with "using static" beside Dim_Konstanten) </summary>
		public static class Func_dim {
		}

		#region numbers in and out
		/// <summary>
		/// Returns x unchanged, so the same call also accepts plain doubles.
		/// </summary>
		public static double dim2r(Dim x) { return x.dim2r(); }
		public static double dim2r(double x) { return x; }
		public static Dim r2dim(double x) { return new Dim(x); }
		public static int dim2i(Dim x) { return ts_tools.round_i(x.dim2r()); }
		/// <summary> alt where x is zero </summary>
		public static Dim if_0(Dim x, Dim alt) { return x.is_zero() ? alt : x; }

		/// <summary>
		/// Offsets from celsius_0: celsius(20) is 293.15 K.
		/// </summary>
		public static Dim celsius(double c) { return celsius_0 + c * Dim.K; }
		public static Dim kelvin(double k) { return k * Dim.K; }
		public static double as_celsius(Dim t) { return t.as_celsius(); }
		public static double as_kelvin(Dim t) { return t.as_kelvin(); }
		/// <summary>
		/// 100 °C gives 100 * 1.8 + 32 = 212.
		/// </summary>
		public static double as_fahrenheit(Dim t) { return t.as_celsius() * 1.8 + 32; }

		/// <summary> the value in the unit given as text ("bar", "kg/m3", "°C", "%") </summary>
		public static double undim(Dim v, string unit) {
			// Removes the offset before dividing by the factor, the reverse of redim. For a unit
			// with factor 1e5 Pa and no offset, 2e5 Pa gives 2. A unit of another dimension makes
			// dim2r throw.
			var d = dimensions.l_dim.get_dim(unit);
			return ((v - d.offset) / d.factor).dim2r();
		}

		/// <summary> a value in the unit given as text </summary>
		public static Dim redim(double v, string unit) {
			var d = dimensions.l_dim.get_dim(unit);
			return v * d.factor + d.offset;
		}
		#endregion

		#region math
		public static Dim abs(Dim x) { return x.abs(); }
		public static Dim pow2(Dim x) { return x * x; }
		public static Dim pow3(Dim x) { return x * x * x; }
		public static Dim root2(Dim x) { return x.root(2); }
		public static Dim root3(Dim x) { return x.root(3); }
		public static Dim root(Dim x, int n) { return x.root(n); }
		/// <summary>
		/// Aggregate without a seed throws on an empty array. On ties the earlier element stays,
		/// since only a strictly larger one replaces it, and mixed dimensions throw in the
		/// comparison.
		/// </summary>
		public static Dim max(params Dim[] a) { return a.Aggregate((x, y) => y > x ? y : x); }
		public static Dim min(params Dim[] a) { return a.Aggregate((x, y) => y < x ? y : x); }
		/// <summary>
		/// 0 * x keeps x's dimension, so -3 K gives 0 K, not a dimensionless 0.
		/// </summary>
		public static Dim max0(Dim x) { return x.sgn() < 0 ? 0 * x : x; }
		public static bool is_null_or_zero(Dim x) { return x is null || x.is_zero(); }
		#endregion

		#region checks
		/// <summary>
		/// Returns x so the check can wrap an expression; it rejects NaN and both infinities.
		/// </summary>
		public static Dim check_num(Dim x) {
			if (!x.IsNormal()) {
				throw new ts_tools.to_exception(ts_tools.e_invalid_floating_point_operation, "Not a number: " + x);
			}
			return x;
		}

		/// <summary>
		/// Compares exponents only, so a dimensionless zero fails here although arithmetic would
		/// accept it.
		/// </summary>
		public static void check_dim(Dim v, Dim unit) {
			if (!v.dim_eq(unit)) {
				throw new ts_tools.to_exception(ts_tools.e_calc_err, "Dimension of " + v + " is not that of " + unit);
			}
		}

		/// <summary>
		/// Both bounds are inclusive, and with perform_checks false any value passes.
		/// </summary>
		public static void check_range(string name, Dim v, Dim lo, Dim hi, string func) {
			if (perform_checks && !v.is_in_range(lo, hi)) {
				throw new ts_tools.to_exception(ts_tools.e_range_check_error, func + ": " + name + " = " + v + " out of range " + lo + " .. " + hi);
			}
		}
		#endregion

		#region formatting
		/// <summary>
		/// Empty or whitespace gives "". Otherwise the result is a space followed by the trimmed
		/// unit as ts_tools.pretty_dimension renders it.
		/// </summary>
		public static string attach_dim(string unit) {
			return ts_tools.IsNullOrWhiteSpace(unit) ? "" : " " + ts_tools.pretty_dimension(unit.Trim());
		}

		public static string format_dim(Dim v, string unit, string fmt) {
			return ts_tools.format_print(undim(v, unit), fmt);
		}

		public static string format_dim(Dim v, Dim unit, string fmt) {
			return ts_tools.format_print((v / unit).dim2r(), fmt);
		}

		public static string xformat_dim(Dim v, string unit, string fmt) {
			return format_dim(v, unit, fmt) + attach_dim(unit);
		}

		public static string xformat_dim(Dim v, Dim unit, string unit_text, string fmt) {
			return format_dim(v, unit, fmt) + attach_dim(unit_text);
		}

		/// <summary>
		/// 0.0254 m gives the number 25.4 before format_print lays it out.
		/// </summary>
		public static string format_mm(Dim v, string fmt) { return format_dim(v, Dim.mm, fmt); }
		public static string xformat_mm(Dim v, string fmt) { return format_mm(v, fmt) + attach_dim("mm"); }
		/// <summary>
		/// Appends " °C" directly rather than through attach_dim.
		/// </summary>
		public static string xformat_celsius(Dim v, string fmt) { return ts_tools.format_print(v.as_celsius(), fmt) + " °C"; }
		/// <summary>
		/// The value must carry the currency dimension, or dim2r throws.
		/// </summary>
		public static string format_currency(Dim v) { return format_dim(v, Dim.currency, currency_format); }
		public static string xformat_currency(Dim v) { return format_currency(v) + " " + currency_sign; }
		#endregion
	}

	/// <summary> the calls of Dim_tools written as x.f() on numbers, strings and Dim values that may be null </summary>
	public static class Dim_ext {
		public static Dim celsius(this double c) { return Dim_tools.celsius(c); }
		public static Dim mm(this int x) { return x * Dim.mm; }
		public static Dim mm(this double x) { return x * Dim.mm; }
		public static Dim dim(this double x) { return new Dim(x); }
		public static Dim redim(this double x, string unit) { return Dim_tools.redim(x, unit); }
		/// <summary>
		/// Works on a null receiver, since an extension method is a static call.
		/// </summary>
		public static bool is_null_or_zero(this Dim x) { return Dim_tools.is_null_or_zero(x); }
		public static Dim if_0(this Dim x, Dim alt) { return Dim_tools.if_0(x, alt); }
		public static string attach_dim(this string unit) { return Dim_tools.attach_dim(unit); }
		/// <summary>
		/// x becomes a dimensionless Dim, so unit must be dimensionless too, or dim2r throws in the
		/// division.
		/// </summary>
		public static string format_dim(this double x, Dim unit, string fmt) { return Dim_tools.format_dim(x, unit, fmt); }
		public static string xformat_dim(this double x, string unit, string fmt) { return Dim_tools.xformat_dim(x, unit, fmt); }
		public static string xformat_dim(this double x, Dim unit, string unit_text, string fmt) { return Dim_tools.xformat_dim(x, unit, unit_text, fmt); }
	}
}
