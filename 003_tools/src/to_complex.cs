/*
 * A complex-number value type with arithmetic operators, ln, exp and the principal square root. A
 * double converts to it implicitly with imaginary part 0, so real operands mix freely into every
 * operator.
 */
using System;

namespace ns_tools {

	/// <summary> a complex number (used by ts_tools.lambert_W) </summary>
	public struct to_complex {
		public double re;
		public double im;

		public to_complex(double re, double im = 0) {
			this.re = re;
			this.im = im;
		}

		public static implicit operator to_complex(double x) { return new to_complex(x); }

		public static to_complex operator +(to_complex a, to_complex b) { return new to_complex(a.re + b.re, a.im + b.im); }
		public static to_complex operator -(to_complex a, to_complex b) { return new to_complex(a.re - b.re, a.im - b.im); }
		public static to_complex operator -(to_complex a) { return new to_complex(-a.re, -a.im); }
		public static to_complex operator *(to_complex a, to_complex b) { return new to_complex(a.re * b.re - a.im * b.im, a.re * b.im + a.im * b.re); }

		public static to_complex operator /(to_complex a, to_complex b) {
			// Division multiplies by the conjugate of b and divides by |b|²: for example,
			// (1+2i)/(3+4i) gives d = 25, re = 11/25 = 0.44 and im = 2/25 = 0.08.
			double d = abs2(b);
			return new to_complex((a.re * b.re + a.im * b.im) / d, (a.im * b.re - a.re * b.im) / d);
		}

		public static double abs2(to_complex a) { return a.re * a.re + a.im * a.im; }
		public static double abs(to_complex a) { return ts_tools.hypot(a.re, a.im); }
		public static to_complex ln(to_complex a) { return new to_complex(Math.Log(abs(a)), Math.Atan2(a.im, a.re)); }

		public static to_complex exp(to_complex a) {
			double r = Math.Exp(a.re);
			return new to_complex(r * Math.Cos(a.im), r * Math.Sin(a.im));
		}

		/// <summary> the principal square root </summary>
		public static to_complex root2(to_complex a) {
			double r = Math.Sqrt(abs(a));
			// Atan2 lies in (-π, π], so halving it keeps the root in the right half-plane: for
			// example, -4 gives r = 2 and phi = π/2, which is about 2i.
			double phi = Math.Atan2(a.im, a.re) / 2;
			return new to_complex(r * Math.Cos(phi), r * Math.Sin(phi));
		}

		public override string ToString() {
			// The sign is taken from im, so (1, -2) prints "1-2i", while -0.0 prints with "+".
			return re.ToString(System.Globalization.CultureInfo.InvariantCulture) + (im < 0 ? "-" : "+") + Math.Abs(im).ToString(System.Globalization.CultureInfo.InvariantCulture) + "i";
		}
	}
}
