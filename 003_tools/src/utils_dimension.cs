/*
 * Date parsing plus statistics and interpolation on Dim quantities. Aggregates start from a zero
 * of the first element's unit (First() * 0) or from a plain 0 or 1, and several methods delegate
 * to Dim or Dim_tools. The proportional_add and proportional_diff families repeat one formula in
 * Dim, mixed and double forms.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ns_tools {
	public static partial class ts_tools {
		/// <summary>
		/// Reads "D.M.Y" and "h:m:s" fields through s2i, so the fields may be formulas; extra
		/// fields are ignored, and out-of-range values throw in the DateTime constructor.
		/// </summary>
		public static DateTime make_DateTime_german(string date, string time) {
			char[] dates = {'.'};
			string[] t = date.Split(dates);
			if (t.Length < 3) {
				throw new to_exception(e_invalid_numeric_format, "Invalid date " + date);
			}

			char[] times = {':'};
			string[] q = time.Split(times);
			if (q.Length < 3) {
				throw new to_exception(e_invalid_numeric_format, "Invalid date " + time);
			}

			int Y = s2i(t[2]);
			int M = s2i(t[1]);
			int D = s2i(t[0]);
			int h = s2i(q[0]);
			int m = s2i(q[1]);
			int s = s2i(q[2]);
			return new DateTime(Y, M, D, h, m, s);
		}

		public static Dim sum(IEnumerable<Dim> a) {
			// Multiplying by 0 keeps the first element's unit so the additions stay consistent; an
			// empty sequence throws in First().
			Dim r = a.First() * 0;
			foreach (Dim x in a) {
				r = r + x;
			}

			return r;
		}

		public static Dim mean(Dim a, Dim b) {
			// Midpoint written as b plus half the difference.
			return b + (a - b) * 0.5;
		}

		public static Dim mean(IEnumerable<Dim> a) {
			return Dim.mean(a);
		}

		/// <summary>
		/// Breaks into an attached debugger, then returns its argument.
		/// </summary>
		[Obsolete] public static Dim mean(Dim a) {
			System.Diagnostics.Debugger.Break();
			return a;
		}

		public static Dim mean(params Dim[] a) {
			return Dim.mean(a);
		}

		public static Dim proportional_add(Dim a, Dim b, Dim x, Dim y) {
			// a is weighted by x/(x+y): a=10, b=0, x=1, y=3 gives 2.5.
			return b + (a - b) * (x / (x + y));
		}

		public static double proportional_add(double a, double b, Dim x, Dim y) {
			return b + (a - b) * Dim_tools.dim2r(x / (x + y));
		}

		public static double proportional_add(double a, double b, double x, double y) {
			return b + (a - b) * (x / (x + y));
		}

		public static Dim proportional_diff(Dim a, Dim b, Dim x, Dim y) {
			// Uses x/(x - y), so y equal to x divides by zero.
			return b + (a - b) * (x / (x - y));
		}

		public static double proportional_diff(double a, double b, Dim x, Dim y) {
			return b + (a - b) * Dim_tools.dim2r(x / (x - y));
		}

		public static double proportional_diff(double a, double b, double x, double y) {
			return b + (a - b) * (x / (x - y));
		}

		public static Dim geometric_mean(Dim a, Dim b) {
			return Dim_tools.root2(a * b);
		}

		public static Dim geometric_mean(IEnumerable<Dim> a) {
			// Takes the product, then the count-th root; the sequence is enumerated twice.
			Dim r = 1d;
			foreach (Dim x in a) {
				r *= x;
			}

			return Dim_tools.root(r, a.Count());
		}

		public static Dim harmonic_mean(Dim a, Dim b) {
			return 2 * a * b / (a + b);
		}

		public static Dim harmonic_mean(IEnumerable<Dim> a) {
			Dim r = 0d;
			foreach (Dim x in a) {
				r += 1d / x;
			}

			return 1d / r;
		}

		public static Dim log_mean(Dim a, Dim b) {
			// http://en.wikipedia.org/wiki/Logarithmic_mean
			if (!(a.sgn() * b.sgn() > 0)) {
				return 0d * a;
			}

			double m = Dim_tools.dim2r(a / b);
			if (abs(m - 1) < 0.0001) {
				return mean(a, b);
			} else return (a - b) / Math.Log(m);
		}

		public static Dim hypot(Dim x, Dim y) {
			return Dim.hypot(x, y);
		}

		public static Dim hypot(Dim x, Dim y, Dim z) {
			return Dim.hypot(x, y, z);
		}

		public static Dim hypot(IEnumerable<Dim> a) {
			// A zero with the squared unit of the first element; an empty sequence throws.
			Dim r = Dim_tools.pow2(a.First()) * 0;
			foreach (Dim x in a) {
				r = r + Dim_tools.pow2(x);
			}

			return Dim_tools.root2(r);
		}

		public static tr_angle atan2(Dim y, Dim x) {
			return Dim.atan2(y, x);
		}

		public static Dim mod(Dim x, Dim y) {
			return Dim.mod(x, y);
		}

		public static Dim ellipse_perimeter(Dim r1, Dim r2) {
			// Equal radii return radian_per_cycle * r1. Otherwise ((r1-r2)/(r1+r2)) squared goes
			// to ellipse_aux and is scaled by r1 + r2.
			if (r1 == r2) {
				return radian_per_cycle * r1;
			} else {
				double x = pow2(Dim_tools.dim2r((r1 - r2) / (r1 + r2)));
				return (r1 + r2) * ellipse_aux(x);
			}
		}
	}
}
