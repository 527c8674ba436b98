/*
 * Represents a physical quantity as an immutable pair: the double v in SI base units and the long
 * e, which packs seven dimension exponents, counted in sixths, into 9-bit lanes. Multiplication
 * and division add or subtract the packed words directly. Addition, subtraction, comparison and
 * hypot go through common_e, which demands equal dimensions but lets a dimensionless zero take on
 * the other side's dimension. A value leaves as a plain number only through dim2r, which throws
 * unless the dimensions have cancelled.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace ns_tools {

	/// <summary>
	/// A physical quantity: a value in SI base units and the exponents of the base dimensions
	/// m, kg, s, K, mol, currency and A. Numbers come out only through dim2r(), as_celsius(), as_kelvin(), undim().
	/// </summary>
	public class Dim : IComparable, IComparable<Dim>, IEquatable<Dim> {

		/// <summary>
		/// The index of each name is its lane: lane 0 is kg, lane 1 is m and so on. base_e,
		/// exponent6 and unit_text all rely on this order, and seven 9-bit lanes use 63 bits of the
		/// long.
		/// </summary>
		public static readonly string[] a_base_name = { "kg", "m", "s", "K", "mol", "currency", "A" };

		// exponents packed in lanes of 9 bits, each holding 256 + 6 * exponent (sixths allow square and cube roots)
		const int lane_bits = 9;
		const int lane_mask = (1 << lane_bits) - 1;
		/// <summary>
		/// A lane holds 0..511, so a stored exponent spans -256..255 sixths, about -42.7 to 42.5 in
		/// whole powers.
		/// </summary>
		const int lane_bias = 256;
		/// <summary>
		/// Example: Dim.m stores 256 + 6 = 262 in lane 1, and m2 stores 268.
		/// </summary>
		const int lane_scale = 6;
		const long e_one = 256L | 256L << 9 | 256L << 18 | 256L << 27 | 256L << 36 | 256L << 45 | 256L << 54;

		readonly double v;
		readonly long e;

		public Dim(double v) {
			this.v = v;
			this.e = e_one;
		}

		private Dim(double v, long e) {
			this.v = v;
			this.e = e;
		}

		static long base_e(int idx) {
			return e_one + ((long)lane_scale << (lane_bits * idx));
		}

		static int exponent6(long e, int idx) {
			return (int)((e >> (lane_bits * idx)) & lane_mask) - lane_bias;
		}

		/// <summary>
		/// Rejects any exponent outside -256..255 with e_floating_point_overflow, so pow and root,
		/// which pass through here, cannot carry into a neighbouring lane.
		/// </summary>
		static long from_exponent6(int[] a) {
			long r = 0;
			for (int i = 0; i < a.Length; i++) {
				if (a[i] < -lane_bias || a[i] >= lane_bias) {
					throw new ts_tools.to_exception(ts_tools.e_floating_point_overflow, "Dim: dimension exponent out of range");
				}
				r |= (long)(a[i] + lane_bias) << (lane_bits * i);
			}
			return r;
		}

		static long map_exponents(long e, Func<int, int> f) {
			var a = new int[a_base_name.Length];
			for (int i = 0; i < a.Length; i++) {
				a[i] = f(exponent6(e, i));
			}
			return from_exponent6(a);
		}

		#region units
		/// <summary>
		/// Static fields initialise in textual order, so each derived unit below must come after
		/// those it is built from. For example, bar = 1e5 * Pa holds v = 100000 with kg^1 m^-1
		/// s^-2.
		/// </summary>
		public static readonly Dim one = new Dim(1);
		public static readonly Dim kg = new Dim(1, base_e(0));
		public static readonly Dim m = new Dim(1, base_e(1));
		public static readonly Dim s = new Dim(1, base_e(2));
		public static readonly Dim K = new Dim(1, base_e(3));
		public static readonly Dim mol = new Dim(1, base_e(4));
		public static readonly Dim currency = new Dim(1, base_e(5));
		public static readonly Dim A = new Dim(1, base_e(6));

		public static readonly Dim si_m = m;
		public static readonly Dim mm = 0.001 * m;
		public static readonly Dim inch = 0.0254 * m;
		public static readonly Dim m2 = m * m;
		public static readonly Dim mm2 = mm * mm;
		public static readonly Dim m3 = m2 * m;
		public static readonly Dim l = 0.001 * m3;
		public static readonly Dim g = 0.001 * kg;
		public static readonly Dim hour = 3600 * s;
		public static readonly Dim K2 = K * K;
		public static readonly Dim J = kg * m2 / (s * s);
		public static readonly Dim kJ = 1000 * J;
		public static readonly Dim W = J / s;
		public static readonly Dim mW = 0.001 * W;
		public static readonly Dim kW = 1000 * W;
		public static readonly Dim Pa = kg / (m * s * s);
		public static readonly Dim hPa = 100 * Pa;
		public static readonly Dim kPa = 1000 * Pa;
		public static readonly Dim MPa = 1e6 * Pa;
		public static readonly Dim bar = 1e5 * Pa;
		public static readonly Dim mbar = 100 * Pa;
		public static readonly Dim cSt = 1e-6 * m2 / s;
		#endregion

		/// <summary>
		/// Lets a double stand where a Dim is expected, so 0.001 * m resolves to Dim * Dim with a
		/// dimensionless left side.
		/// </summary>
		public static implicit operator Dim(double d) {
			return new Dim(d);
		}

		#region arithmetic
		static ts_tools.to_exception mismatch(string op, Dim a, Dim b) {
			return new ts_tools.to_exception(ts_tools.e_calc_err, "Dim: different dimensions in " + a + " " + op + " " + b);
		}

		// the dimension two operands share; a dimensionless 0 adopts the other's dimension
		static long common_e(string op, Dim a, Dim b) {
			// Equal words agree. Otherwise a dimensionless zero adopts the other operand's
			// dimension, so 0 + 5*K gives 5 K while 1 + 5*K throws; -0.0 counts as zero too.
			if (a.e == b.e) return a.e;
			if (a.v == 0 && a.e == e_one) return b.e;
			if (b.v == 0 && b.e == e_one) return a.e;
			throw mismatch(op, a, b);
		}

		public static Dim operator +(Dim a, Dim b) { return new Dim(a.v + b.v, common_e("+", a, b)); }
		public static Dim operator -(Dim a, Dim b) { return new Dim(a.v - b.v, common_e("-", a, b)); }
		public static Dim operator %(Dim a, Dim b) { return new Dim(a.v % b.v, common_e("%", a, b)); }
		/// <summary>
		/// Adding the words adds each lane's biased value, giving the exponent sum plus twice the
		/// bias, and subtracting e_one removes one bias. So m * m gives 262 + 262 - 256 = 268 in
		/// lane 1, which is m2.
		/// </summary>
		public static Dim operator *(Dim a, Dim b) { return new Dim(a.v * b.v, a.e + b.e - e_one); }
		/// <summary>
		/// Subtracts lane by lane and restores the bias: m / s leaves 262 in lane 1 and 250, that
		/// is s^-1, in lane 2.
		/// </summary>
		public static Dim operator /(Dim a, Dim b) { return new Dim(a.v / b.v, a.e - b.e + e_one); }
		public static Dim operator -(Dim a) { return new Dim(-a.v, a.e); }
		public static Dim operator +(Dim a) { return a; }

		/// <summary>
		/// The common_e result is discarded, since the call only enforces the dimension rule. So T
		/// &lt; 0 compares a temperature with zero, while T &lt; 1 throws.
		/// </summary>
		public static bool operator <(Dim a, Dim b) { common_e("<", a, b); return a.v < b.v; }
		public static bool operator >(Dim a, Dim b) { common_e(">", a, b); return a.v > b.v; }
		public static bool operator <=(Dim a, Dim b) { common_e("<=", a, b); return a.v <= b.v; }
		public static bool operator >=(Dim a, Dim b) { common_e(">=", a, b); return a.v >= b.v; }

		/// <summary>
		/// Never throws on differing dimensions: through Equals such values are simply unequal, and
		/// two nulls are equal.
		/// </summary>
		public static bool operator ==(Dim a, Dim b) {
			if (a is null || b is null) return a is null && b is null;
			return a.Equals(b);
		}

		public static bool operator !=(Dim a, Dim b) {
			return !(a == b);
		}

		/// <summary> the power with an integer exponent </summary>
		public Dim pow(int n) {
			return new Dim(Math.Pow(v, n), map_exponents(e, x => x * n));
		}

		/// <summary> the n-th root; each dimension exponent must stay a multiple of 1/6 </summary>
		public Dim root(int n) {
			// Each exponent in sixths must be divisible by n. m2.root(2) gives 12 / 2 = 6, that is
			// m, and m.root(2) gives 3, that is m^0.5. m.root(4) throws because 6 % 4 != 0.
			return new Dim(n == 2 ? Math.Sqrt(v) : n == 3 ? ts_tools.root3(v) : Math.Pow(v, 1.0 / n), map_exponents(e, x => {
				if (x % n != 0) throw new ts_tools.to_exception(ts_tools.e_calc_err, "Dim: no " + n + ". root of the dimension " + unit_text());
				return x / n;
			}));
		}
		#endregion

		#region numbers out
		public bool is_dimensionless => e == e_one;

		/// <summary>
		/// (3*bar / Dim.Pa).dim2r() gives 300000, while calling dim2r on 3*bar itself throws.
		/// </summary>
		public double dim2r() {
			if (e != e_one) {
				throw new ts_tools.to_exception(ts_tools.e_calc_err, "Dim: " + this + " is not dimensionless");
			}
			return v;
		}

		public double as_kelvin() {
			return (this / K).dim2r();
		}

		public double as_celsius() {
			return as_kelvin() - 273.15;
		}

		public double undim(string unit) {
			return Dim_tools.undim(this, unit);
		}
		#endregion

		#region tests
		public bool is_zero() { return v == 0; }
		public bool IsNormal() { return !double.IsInfinity(v) && !double.IsNaN(v); }
		public bool IsNaN() { return double.IsNaN(v); }
		public int sgn() { return Math.Sign(v); }
		public Dim abs() { return new Dim(Math.Abs(v), e); }
		public Dim pow2() { return this * this; }
		/// <summary>
		/// Compares the exponent words only, without the zero exception of common_e, and returns
		/// false for null.
		/// </summary>
		public bool dim_eq(Dim b) { return b is object && e == b.e; }
		public bool is_in_range(Dim lo, Dim hi) { return lo <= this && this <= hi; }

		/// <summary> a point on a scale with an offset (such as the 273.15 K of °C), not a plain amount </summary>
		public bool is_ordinal => v != 0;
		#endregion

		#region formatting
		public string xformat_dim(string unit, string fmt) { return Dim_tools.xformat_dim(this, unit, fmt); }
		public string xformat_dim(Dim unit, string unit_text, string fmt) { return Dim_tools.xformat_dim(this, unit, unit_text, fmt); }
		public string format_mm(string fmt = "G") { return Dim_tools.format_mm(this, fmt); }
		public string xformat_mm(string fmt) { return Dim_tools.xformat_mm(this, fmt); }
		public string xformat_celsius(string fmt) { return Dim_tools.xformat_celsius(this, fmt); }
		public string format_currency() { return Dim_tools.format_currency(this); }
		public string xformat_currency() { return Dim_tools.xformat_currency(this); }

		/// <summary> the unit as a product of base units: "*kg*1/m3" (read by ts_tools.pretty_dimension) </summary>
		public string unit_text() {
			// Pass 0 writes positive exponents as "*name" and pass 1 writes negative ones as
			// "*1/name", each in a_base_name order, so Pa yields "*kg*1/m*1/s2".
			var sb = new StringBuilder();
			for (int pass = 0; pass < 2; pass++) {
				for (int i = 0; i < a_base_name.Length; i++) {
					int x = exponent6(e, i);
					if ((pass == 0) ? x <= 0 : x >= 0) continue;
					sb.Append(pass == 0 ? "*" : "*1/").Append(a_base_name[i]);
					double ex = Math.Abs(x) / (double)lane_scale;
					// Exponent 1 is left out, a whole exponent follows the name directly, and a
					// fractional one follows ^ with up to four decimals, so m^0.5 prints as
					// "*m^0.5".
					if (ex != 1) sb.Append(x % lane_scale == 0 ? ex.ToString(CultureInfo.InvariantCulture) : "^" + ex.ToString("0.####", CultureInfo.InvariantCulture));
				}
			}
			return sb.ToString();
		}

		public override string ToString() {
			return v.ToString("G", CultureInfo.InvariantCulture) + unit_text();
		}

		/// <summary> the value in SI base units in the number format fmt, with its unit </summary>
		public string ToString(string fmt) {
			return v.ToString(fmt, CultureInfo.InvariantCulture) + unit_text();
		}

		/// <summary> the value in SI base units as ts_tools.format_print writes a number (for quotients that have no unit left) </summary>
		public string format_print(string fmt = "G") { return ts_tools.format_print(v, fmt); }
		#endregion

		#region comparing
		public int CompareTo(Dim b) {
			if (b is null) return 1;
			common_e("CompareTo", this, b);
			return v.CompareTo(b.v);
		}

		public int CompareTo(object obj) {
			return CompareTo(obj as Dim);
		}

		/// <summary>
		/// Different dimensions count as equal only when both values are zero and one side is
		/// dimensionless, which matches the zero rule of common_e.
		/// </summary>
		public bool Equals(Dim b) {
			if (b is null) return false;
			if (e == b.e) return v == b.v;
			return v == 0 && b.v == 0 && (e == e_one || b.e == e_one);
		}

		public override bool Equals(object obj) {
			return Equals(obj as Dim);
		}

		/// <summary>
		/// Every zero hashes to 0, so values that Equals treats as equal across dimensions, and +0
		/// and -0, share one hash.
		/// </summary>
		public override int GetHashCode() {
			return v == 0 ? 0 : v.GetHashCode() ^ e.GetHashCode();
		}
		#endregion

		#region static helpers
		/// <summary>
		/// Count() is an int that becomes a dimensionless divisor through the implicit conversion,
		/// and a is enumerated twice.
		/// </summary>
		public static Dim mean(IEnumerable<Dim> a) {
			return ts_tools.sum(a) / a.Count();
		}

		public static Dim mean(params Dim[] a) {
			return mean((IEnumerable<Dim>)a);
		}

		public static Dim hypot(Dim x, Dim y) {
			return new Dim(ts_tools.hypot(x.v, y.v), common_e("hypot", x, y));
		}

		/// <summary>
		/// hypot(x, y) is computed only for the dimension check of all three arguments; the value
		/// comes from the three-argument ts_tools.hypot.
		/// </summary>
		public static Dim hypot(Dim x, Dim y, Dim z) {
			return new Dim(ts_tools.hypot(x.v, y.v, z.v), common_e("hypot", hypot(x, y), z));
		}

		public static ts_tools.tr_angle atan2(Dim y, Dim x) {
			common_e("atan2", y, x);
			return new ts_tools.tr_angle { rad = Math.Atan2(y.v, x.v) };
		}

		/// <summary> the remainder with the sign of y (x - y * floor(x / y)) </summary>
		public static Dim mod(Dim x, Dim y) {
			return new Dim(ts_tools.mod(x.v, y.v), common_e("mod", x, y));
		}
		#endregion
	}
}
