// -*- coding: utf-8 -*-
using System;
using System.Linq;
using System.Text;
using static System.Math;

namespace ns_tools {

public static partial class ts_tools {

// x^y for floats
public static double power(double x, double y) {
    // Checked before x == 0, so 0^0 gives 1.
    if (y == 0) {
        return 1; // even in case x==0
    }
    else if (x == 0) {
        return 0;
    }
    else if (frac(y) == 0 && abs(y) <= 8) {
        return power_ri_mul(x, round_i(y));
    }
    else if (y == 0.5 && x >= 0) {
        return Sqrt(x); // we can also use the general case but this is faster
    }
    else if (y == -0.5 && x >= 0) {
        return 1 / Sqrt(x);
    }
    else {
        // Pow on |x|, then the sign is restored. A negative base needs an integer y, and an odd y
        // negates: power(-2, 9) = -512.
        double r = Pow(abs(x), y);
        if (x < 0) {
            if (frac(y) != 0) {
                // A negative base with a non-integer exponent throws instead of returning NaN.
                throw new to_exception(e_invalid_floating_point_operation, "Negative value raised by non-integer");
            }
            if (odd(round_i(y))) {
                r = -r;
            }
        }
        return r;
    }
}

// x^y for float x and integer y using multiplications only
public static double power_ri_mul(double x, int y) {
    if (y == 0) {
        return 1; // even in case x==0
    }
    else if (x == 0) {
        return 0;
    }
    else {
        // Square and multiply: y = 5 sets r = x, squares x twice to x^4, then r = x^5. That is
        // about 2·log2|y| multiplications.
        int y1 = abs(y);
        double r = 1;
        // fast power
        while (y1 != 0) {
            while (!odd(y1)) {
                y1 >>= 1;
                x = pow2(x);
            }
            y1--;
            r *= x;
        }
        if (y < 0) {
            // A negative exponent is handled by one reciprocal at the end.
            r = 1/r;
        }
        return r;
    }
}

// special function definitions.
// see  http://dlmf.nist.gov  for useful references

// rank-th  root  of  value
public static double root(double value, double rank) {
    // Root of |value|, then the sign is restored: root(-8, 3) = -2. An even or non-integer rank of
    // a negative value throws.
    double r = Pow(abs(value), 1/rank);
    int y = round_i(rank);
    if (value < 0) {
        if (frac(rank) != 0) {
            throw new to_exception(e_invalid_floating_point_operation, "Non-integer root of negative value");
        }
        if (!odd(y)) {
            throw new to_exception(e_invalid_floating_point_operation, "Even root of negative value");
        }
        r = -r;
    }
    return r;
}

// natural logarithm  (inverse  to  exp() )
public static double ln(double x) {
    return Log(x);
}

// decadic  logarithm  (inverse  to  power(10) )
public static double log10(double x) {
    return Log10(x);
}

// dual  logarithm  (inverse  to  power(2) )
public static double log2(double x) {
    return Log(x, 2);
}

// e-function  (inverse  to  ln() )
public static double exp(double x) {
    return Exp(x);
}

// e-function minus one, divided by x
public static double expm1_div_x(double x) {
		// Below 1e-10 the limit 1 is returned; this avoids 0/0 at x = 0.
		return Abs(x) < 1e-10 ? 1 : (Exp(x) - 1) / x;
}

// sin(x)/x without division by zero
public static double sin_div_x(double x) {
    // Below 1e-10 the limit 1 is returned; this avoids 0/0 at x = 0.
    return abs(x) < 1e-10 ? 1 : Sin(x) / x;
}

// hyperbolic trigonometric functions
// <https://en.wikipedia.org/wiki/Hyperbolic_angle>
// <https://en.wikipedia.org/wiki/Hyperbolic_functions>

public static double sinh(double x) {
    return Sinh(x);
}

public static double cosh(double x) {
    return Cosh(x);
}

public static double tanh(double x) {
    return Tanh(x);
}

// inverse hyperbolic trigonometric functions
// <https://en.wikipedia.org/wiki/Inverse_hyperbolic_functions>
public static double asinh(double x) {
    return Log(x + Sqrt(x * x + 1));
}
public static double acosh(double x) {
    // Defined for x >= 1; below that Sqrt gives NaN.
    return Log(x + Sqrt(x * x - 1));
}
public static double atanh(double x) {
    // Defined for |x| < 1; x = 1 divides by zero.
    return 0.5 * Log((1 + x) / (1 - x));
}

// tanh x/x    without suffering division by zero
public static double tanh_div_x(double x) {
    // Above 20, Tanh is 1 in double precision, so 1/|x| is returned. The function is even, hence
    // |x|.
    return
        abs(x) < 1e-10 ? 1 :
        abs(x) > 20 ? 1 / abs(x) :
        Tanh(x) / x;
}

// Gudermann function
// <https://en.wikipedia.org/wiki/Gudermannian_function>

public static double gudermann(double x) {
    // Above 20 the result equals ±pi/2 in double precision, so Exp is not evaluated.
    return abs(x) > 20 ? sgn(x) * pi/2 : 2 * Atan(Exp(x)) - pi/2;
}

public static double inv_gudermann(double x) {
    return atanh(Sin(x));
}

// circumference of ellipse with axes 2*r1 and 2*r2
public static double ellipse_perimeter(double r1, double r2) {
    // Equal radii are a circle. This branch also keeps r1 = r2 = 0 out of the 0/0 in q.
    if (r1 == r2) {
        return radian_per_cycle * r1;
    }
    // q is in [0, 1] for non-negative radii: r1 = 2, r2 = 1 gives q = 1/9.
    double q = pow2((r1 - r2) / (r1 + r2));
    return (r1 + r2) * ellipse_aux(q);
}

// pi times the series in q = ((r1 - r2) / (r1 + r2))^2
// https://arxiv.org/pdf/0706.4037.pdf
public static double ellipse_aux(double q) {
    // Horner form of 1 + q/4 + q²/64 + q³/256 + ..., each higher coefficient the square of the
    // factor shown. q = 0 gives pi, and the perimeter is then pi·(r1 + r2).
    return pi * (
        ((((pow2(0.0205078125)*q + pow2(0.02734375))*q + pow2(0.0390625))*q + pow2(0.0625))*q + pow2(0.125)) * q * q
        + 0.25*q + 1);
}

// Branches of Lambert W function.
// Branch 0 is the standard "principle branch",
// and branch -1 is defined for negative real z < 0
// and includes real values in the range (-inf, -1].
// <https://en.wikipedia.org/wiki/Lambert_W_function>
// The asymptotic behaviour for branch 0 can also be seen at
// <https://docs.scipy.org/doc/scipy/reference/generated/scipy.special.lambertw.html>

// <https://en.wikipedia.org/wiki/Lambert_W_function#Asymptotic_results>
public static to_complex lambert_W(to_complex z, int branch = 0) {
    // W0(0) = 0; on the other branches W tends to -infinity at 0.
    if (to_complex.abs2(z) == 0) {
        return branch == 0 ? 0 : new to_complex(double.NegativeInfinity);
    }
    else {
        to_complex i = new to_complex(0, 1);
        // a guess from current z and branch, using log
        to_complex w = to_complex.ln(z + (to_complex.abs2(z) == 0 ? 1 : 0)) + branch * radian_per_cycle * i;
        to_complex ln_w = w - to_complex.ln(w + (to_complex.abs2(w) == 0 ? 1 : 0));
        // small: z lies within 1.5 of -exp_m1, the branch point, where the log guess is poor.
        bool small = branch == 0 && to_complex.abs2(z + exp_m1) <= pow2(1.5);
        // better guess near the branch point, a power series using sqrt
        w = to_complex.root2(5.43656365691809 * z + 2) - 1 + branch * radian_per_cycle * i;
        if (small) { ln_w = w; }
        // Halley iteration on w·e^w = z, at most 36 steps. ln_w is the iterate; w only seeds it
        // when small.
        for (int cnt = 1; cnt <= 36; cnt++) {
            to_complex e_w = to_complex.exp(ln_w);
            to_complex error = ln_w * e_w - z;
            // At ln_w = -1 the +1 is dropped, so the divisor 2·w1 is not zero.
            to_complex w1 = ln_w + ((to_complex.abs2(ln_w + 1) == 0) ? 0 : 1);
            to_complex dx = error / (e_w * w1 - (ln_w + 2) * error / (2 * w1));
            ln_w -= dx;
            // Stops once the step is below about 7e-17·(2 + |w|), the double precision of the
            // result.
            if (to_complex.abs2(dx) < pow2(7e-17 * (2 + to_complex.abs(ln_w)))) {
                break;
            }
        }
        return ln_w;
    }
}

// <https://accu.org/journals/overload/28/157/orr_2742/>
// branch -1 of Lambert W for real x in [-exp(-1), 0):
//         [-exp(-1),-0.333)    series in p
//         [-0.333,-0.033)      rational approximation
//         [-0.033,0)           asymptotic series
public static double lambert_W1_approx(double x) {
    // The domain is [-exp_m1, 0); at 0 the branch goes to -infinity.
    if (x >= 0) {
        throw new ArgumentOutOfRangeException("lambert_W1: x too large");
    }
    else if (x < -exp_m1)
    {
        throw new ArgumentOutOfRangeException("lambert_W1: x too small");
    }
    else if (x < -0.333)
    {
        // p = 0 where exp_1·x = -1, which gives W = -1 at the branch point.
        var p = -Sqrt(2 * (exp_1 * x + 1));
        return  
      (((((-0.02598471487360376    * p
          +0.044502314814814814)   * p
          -0.07962962962962963)    * p
          +0.1527777777777778)     * p
          -0.3333333333333333)     * p
          +1)                      * p
          -1;
    }
    else if (x < -0.033)
    {
        return
      ((((-5532.776*x-4877.633)*x-  47.4252)*x+391.0025)*x-8.096)
      /(((1515.306*x+ 433.8688)*x-  82.9423)*x+1);
    }
    else {
        // w = ln(-x) < 0 here, so ln(-w) is defined. The terms fall off as powers of 1/w.
        var w = Log(-x);
        var ln_w = Log(-w);
        return
             w - ln_w
         +   ln_w / w
         +  (-2 + ln_w) * ln_w
          /  (2 * w * w)
         + ((2 * ln_w - 9) * ln_w  +  6)
          /  (6 * pow3(w))
         + (((3 * ln_w - 22) * ln_w  + 36) * ln_w - 12)
          /  (12 * pow2(pow2(w)))
         + ((((12 * ln_w - 125) * ln_w 
                   + 350) * ln_w - 300) * ln_w  +  60)
          /  (60 * w * pow2(pow2(w)));
    }
}

// Gamma function,
// <https://www.boost.org/doc/libs/1_76_0/boost/math/special_functions/detail/lgamma_small.hpp>

public static double tgamma(double x) {
    // The reflection needs 1 - x >= 1, so it recurses only once. Near non-positive integers
    // sin(pi·x) is at or near 0 and the result is huge.
    if (x <= 0) {
        // use Euler's reflection formula
        // Γ(x) Γ(1−x) = π / sin(π x)
        return pi / (Sin(pi * x) * tgamma(1 - x));
    }
    else if (x < milli) {
        // Uses 1/Γ(x) ≈ x + euler_c·x² for tiny x; at x = 0.001 it is about 999.42.
        return 1 / (x * (1 + euler_c * x)); // series, terms of order 2 cut off
    }
    else if (x < 12) {
        double y = x;
        int    n = 0;
        bool   arg_was_less_than_one = y < 1;

        // Add or subtract as needed to get a value in the range [1, 2)
        if (arg_was_less_than_one) {
            y += 1;
        }
        else {
            // Shifts y into [1, 2): x = 6.1 gives n = 5 and y = 1.1, and the result is later
            // multiplied by 1.1·2.1·3.1·4.1·5.1.
            n = floor_i(y) - 1;
            y -= n;
        }

        // numerator and denominator coefficients for approximation over the interval [1, 2):
        // <https://www.boost.org/doc/libs/1_76_0/boost/math/special_functions/detail/lgamma_small.hpp>
        double[] NumeratorCoeffs = new double[] {
            -1.71618513886549492533811e+0, 2.47656508055759199108314e+1, -3.79804256470945635097577e+2,
             6.29331155312818442661052e+2,  8.66966202790413211295064e+2, -3.14512729688483675254357e+4,
            -3.61444134186911729807069e+4,  6.64561438202405440627855e+4
        };
        double[] DenominatorCoeffs = new double[] {
            -3.08402300119738975254353e+1,  3.15350626979604161529144e+2,
            -1.01515636749021914166146e+3, -3.10777167157231109440444e+3,
             2.25381184209801510330112e+4,  4.75584627752788110767815e+3,
            -1.34659959864969306392456e+5, -1.15132259675553483497211e+5
        };
        double num = 0.0, denom = 1.0;

        // A rational function in z = y - 1 in [0, 1), both parts in Horner form.
        double z = y - 1;
        for(int i = 0; i < 8; i++) {
            num = (num + NumeratorCoeffs[i]) * z;
            denom = denom * z + DenominatorCoeffs[i];
        }
        double result = num / denom + 1;

        if (arg_was_less_than_one) {
            // Result was computed for the argument lgamma(x + 1):
            result /= (y - 1);
        }
        else {
            // Use the recurrence relation to shift the result:
            for(int i = 0; i < n; i++) {
                result *= y++;
            }
        }

        return result;
    }
    else if (x > 171.624) { // would return Inf
        return double.PositiveInfinity;
    }
    // For 12 <= x <= 171.624. lgamma calls tgamma only below 12, so the two never recurse into
    // each other.
    return Exp(lgamma(x));
}

// logarithm of absolute value of gamma(x)
// <https://en.wikipedia.org/wiki/Gamma_function#Log-gamma_function>
public static double lgamma(double x) {
    // Unlike tgamma, this rejects x <= 0.
    if (x <= 0) {
        var msg = string.Format("Invalid input argument {0}. Argument must be positive.", x);
        throw new ArgumentOutOfRangeException(msg);
    }
    if (x < 12) {
        return Log(Abs(tgamma(x))); // computed by tgamma above
    }
    // Abramowitz and Stegun 6.1.41
    // Asymptotic series should be good to at least 11 or 12 figures
    // For error analysis, see Whittiker and Watson
    double[] C = new double[] {
        0.08333333333333333,
        -0.002777777777777778,
        0.0007936507936507937,
        -0.0005952380952380953,
        0.0008417508417508417,
        -0.0019175269175269176,
        0.00641025641025641,
        -0.029550653594771242
    };
    // Stirling series: sum of C[i]·x^(-2i), divided by x; halfLogTwoPi is ln(2·pi)/2.
    double z = 1/(x*x);
    double sum = C[7];
    for (int i = 6; i >= 0; i--) {
        sum *= z;
        sum += C[i];
    }
    double series = sum/x;
    double halfLogTwoPi = 0.91893853320467274178032973640562;
    double logGamma = (x - 0.5) * Log(x) - x + halfLogTwoPi + series;
    return logGamma;
}

// basic versions of the two special functions
// expm1()  and  lnxp1()
public static double expm1(double x) {
    // Two Taylor terms avoid the cancellation in Exp(x) - 1; the relative error is about x²/6,
    // below 2e-11.
    if (Abs(x) < 1e-5) {
        return x + 0.5 * x * x;
    }
    else {
        return Exp(x) - 1;
    }
}

public static double lnxp1(double x) {
    if (x <= -1) {
        var msg = string.Format("Invalid input argument: {0}", x);
        throw new ArgumentOutOfRangeException(msg);
    }
    // Below 1e-4 uses x - x²/2; the relative error is about x²/3, below 4e-9.
    if (Abs(x) > 1e-4) {
        return Log(1 + x);
    }
    return (-0.5 * x + 1)*x;
}

// from https://stackoverflow.com/questions/36784052/
// https://en.wikipedia.org/wiki/Normal_distribution#Quantile_function
// Abramowitz and Stegun give this rational approximation
// t - (c0 + c1 t + c2 t^2) / (1 + d0 t + d1 t^2 + d2 t^3)
private static double aux_RationalApproximation(double t) {
    double[] c = new double[] {2.515517, 0.802853, 0.010328};
    double[] d = new double[] {1.432788, 0.189269, 0.001308};
    // Here t = sqrt(-2·ln p), which is >= 0 for p in (0, 0.5].
    return t - ((c[2]*t + c[1])*t + c[0]) / (((d[2]*t + d[1])*t + d[0])*t + 1.0);
}

public static double inv_normal_CDF(double p) {
    // 0 and 1 map to ±infinity, so they are rejected with the rest outside (0, 1).
    if (p <= 0 || p >= 1) {
        var msg = string.Format("Invalid input argument: {0}.", p);
        throw new ArgumentOutOfRangeException(msg);
    }
    // By symmetry the upper half is the negated lower one, so Log never sees p > 0.5.
    if (p < 0.5) {
        // F^-1(p) = - G^-1(p)
        return -aux_RationalApproximation(Sqrt(-2.0*Log(p)));
    }
    else {
        return aux_RationalApproximation(Sqrt(-2.0*Log(1 - p)));
    }
}

// cumulative distribution function Phi (a) -
// probability that x<a if x is normally distributed
// based on erf via Phi(a) = 0.5 (1 + erf(a/sqrt(2)))
public static double normal_CDF(double x) {
    double a1 =  0.254829592;
    double a2 = -0.284496736;
    double a3 =  1.421413741;
    double a4 = -1.453152027;
    double a5 =  1.061405429;
    double p  =  0.3275911;

    int sign = 1;
    if (x < 0) {
        sign = -1;
    }
    // Phi(a) = (1 + erf(a/sqrt 2))/2, with the erf formula below inlined; Phi(-a) = 1 - Phi(a)
    // through sign.
    x = Abs(x) / Sqrt(2);

    double t = 1 / (1 + p * x);
    double y = 1 - ((((a5 * t + a4) * t + a3) * t + a2) * t + a1) * t * Exp(-x*x);

    return  0.5 * (1 + sign * y);
}

// error function
public static double erf(double x) {
    double a1 =  0.254829592;
    double a2 = -0.284496736;
    double a3 =  1.421413741;
    double a4 = -1.453152027;
    double a5 =  1.061405429;
    double p  =  0.3275911;

    int sign = 1;
    if (x < 0) {
        sign = -1;
    }
    // erf is odd, so the formula runs on |x| and the sign is applied afterwards.
    x = Abs(x);

    double t = 1 / (1 + p * x);
    double y = 1 - ((((a5 * t + a4) * t + a3) * t + a2) * t + a1) * t * Exp(-x*x);

    return sign * y;
}

// invert a function numerically
public static double invert_fn(Func<double, double> f, double y, double min_x, double max_x) {
	// f must be increasing on [min_x, max_x]; a y outside f's range at the ends gives that end.
	double min_y = f(min_x);
	if (y <= min_y) { return min_x; }
	double max_y = f(max_x);
	if (y >= max_y) { return max_x; }
	// <https://en.wikipedia.org/wiki/Bisection_method>
        // 50 is picked quite arbitrarily.....
        double x3 = 0;
	// 50 halvings shrink the interval by 2^50, about 1e15; the last midpoint is returned.
	for (int cnt = 0; cnt < 50; cnt++) {
		x3 = (min_x + max_x)* 0.5;
		var y1 = f(x3);
		if (y1 < y) {
			min_x = x3;
		}
		else {
			max_x = x3;
		}
	}	
	return x3;
}

private static void test_tgamma() {
    Console.WriteLine("Testing Gamma()");
    double[,] x_exact_y = {
        // x, Gamma(x), Gamma is OverflowError for bigger x
        {1e-20, 1e+20},
        {2.19824158876e-16, 4549090532699980.0},
        {2.24265050974e-16, 4459009532055489.0},
        {0.00099, 1009.52477271},
        {0.00100, 999.423772485},
        {0.00101, 989.522792258},
        {6.1, 142.451944066},
        {11.999, 39819417.4793},
        {12.0, 39916800.0},
        {12.001, 40014424.1571},
        {15.2, 149037380723.0}
    };
    double max_abs_err = 0, max_rel_err = 0;
    int arg_of_max_abs_err = 0, arg_of_max_rel_err = 0;
    for(int i = 0; i < x_exact_y.GetUpperBound(0); i++) {
        double y = tgamma(x_exact_y[i, 0]);
        double abs_err = Abs(y - x_exact_y[i, 1]);
        double rel_err = abs_err / x_exact_y[i, 1];
        if (abs_err > max_abs_err) { max_abs_err = abs_err; arg_of_max_abs_err = i; }
        if (rel_err > max_rel_err) { max_rel_err = abs_err; arg_of_max_rel_err = i; }
    }
    int arg_of_err = arg_of_max_abs_err;
    double x = x_exact_y[arg_of_err, 0];
    double exact = x_exact_y[arg_of_err, 1];
    Console.WriteLine("Worst absolute error: {0}. Gamma({1}) computed as {2} but exact value is {3}",
              Abs(tgamma(x) - exact), x, tgamma(x), exact);
    arg_of_err = arg_of_max_rel_err;
    x = x_exact_y[arg_of_err, 0];
    exact = x_exact_y[arg_of_err, 1];
    Console.WriteLine("Worst relative error: {0}. Gamma({1}) computed as {2} but exact value is {3}",
              Abs((tgamma(x) - exact)/exact), x, tgamma(x), exact);

}

private static void test_lgamma() {
    Console.WriteLine("Testing LogGamma()");
    double[,] x_exact_y = {
        {pico, 27.6310211159},
        {0.9999, 5.77297915613e-05},
        {1.0001, -5.77133422205e-05},
        {3.1, 0.787375083274},
        {6.3, 5.30734288962},
        {11.9999, 17.5020635801},
        {12.0, 17.5023078459},
        {12.0001, 17.5025521125},
        {27.4, 62.5755868211}
    };
    double max_abs_err = 0, max_rel_err = 0;
    int arg_of_max_abs_err = 0, arg_of_max_rel_err = 0;
    for(int i = 0; i < x_exact_y.GetUpperBound(0); i++) {
        double y = lgamma(x_exact_y[i, 0]);
        double abs_err = Abs(y - x_exact_y[i, 1]);
        double rel_err = abs_err / x_exact_y[i, 1];
        if (abs_err > max_abs_err) { max_abs_err = abs_err; arg_of_max_abs_err = i; }
        if (rel_err > max_rel_err) { max_rel_err = abs_err; arg_of_max_rel_err = i; }
    }
    int arg_of_err = arg_of_max_abs_err;
    double x = x_exact_y[arg_of_err, 0];
    double exact = x_exact_y[arg_of_err, 1];
    Console.WriteLine("Worst absolute error: {0}. LogGamma({1}) computed as {2} but exact value is {3}",
              Abs(lgamma(x) - exact), x, lgamma(x), exact);
    arg_of_err = arg_of_max_rel_err;
    x = x_exact_y[arg_of_err, 0];
    exact = x_exact_y[arg_of_err, 1];
    Console.WriteLine("Worst relative error: {0}. LogGamma({1}) computed as {2} but exact value is {3}",
              Abs((lgamma(x) - exact)/exact), x, lgamma(x), exact);

}

// Test the inverse normal cdf, which is the quantile function.
private static void test_inv_normal_CDF() {
    Console.WriteLine("\nShow inv_normal_CDF is accurate at");
    Console.WriteLine("0.05, 0.15, 0.25, ..., 0.95 ");
    Console.WriteLine("and at a few extreme values.\n");
    // p values are symmetric around 0.5, so the exact quantiles come in ± pairs.
    double[] cdf_values =   {1e-7, 0.00001, 0.001, 0.05, 0.15, 0.25, 0.35, 0.45, 0.55, 0.65,
                                0.75, 0.85, 0.95, 0.999, 0.99999, 0.9999999};
    double[] inv_cdf_values = {-5.199337582187471, -4.264890793922602, -3.090232306167813,
                             -1.6448536269514729, -1.0364333894937896, -0.6744897501960817,
                             -0.38532046640756773, -0.12566134685507402, 0.12566134685507402,
                             0.38532046640756773, 0.6744897501960817, 1.0364333894937896,
                             1.6448536269514729, 3.090232306167813, 4.264890793922602, 5.199337582187471};

    double max_err = 0;
    Console.WriteLine("p, exact CDF inverse, computed CDF inverse, diff");
    Console.WriteLine("");
    for(int i = 0; i < inv_cdf_values.Length; i++) {
        double cdf_val = inv_normal_CDF(cdf_values[i]);
        double err = inv_cdf_values[i] - cdf_val;
        Console.WriteLine("{0}, {1}, {2}, {3}",
                  cdf_values[i], inv_cdf_values[i], cdf_val, err);
        if ( Abs(err) > max_err ) { max_err = Abs(err); }
    }
    Console.WriteLine("\nMaximum error: {0}\n",max_err);
}

private static void test_Phi()
{
    double[] args =      {-3.0, -1.0,            0.0, 0.5, 2.1};
    double[] exact_cdf = {0.00134989803163, 0.158655253931, 0.5,
                                0.691462461274, 0.982135579437};

    double max_err = 0;
    for(int i = 0; i < args.Length; i++) {
        double cdf_val = normal_CDF(args[i]);
        double err = Abs(exact_cdf[i] - cdf_val);
        if ( err > max_err ) { max_err = err; }
    }
    Console.WriteLine("Maximum error: {0}", max_err);
}

private static void test_Erf()
{
    double[] args =      {-3.0, -1.0,  0.0, 0.5, 2.1};
    double[] exact_erf = {-0.999977909503, -0.84270079295, 0.0,
                                0.520499877813,0.997020533344};

    double max_err = 0;
    for(int i = 0; i < args.Length; i++) {
        double erf_val = erf(args[i]);
        double err = Abs(exact_erf[i] - erf_val);
        if ( err > max_err ) { max_err = err; }
    }
    Console.WriteLine("Maximum error: {0}", max_err);
}

// Romberg integration
// see https://en.wikipedia.org/wiki/Romberg%27s_method
public static double integrate(Func<double, double> f, double a, double b, int max_loops = 10)
{
 	// init local variables
	int	   n; // loop counter
	long	k; // k = 4^j
	double	h, hn, sume, diff;
        // Sized max_loops + 1, because n reaches max_loops.
        double[] rom = new Double[max_loops + 1], r = new Double[max_loops + 1];

 	// initialize Romberg  series
	// step 1
	n = 0; h = b - a;
	// A trapezoid over one interval.
	rom[n] = h * (f(a) + f(b)) / 2.0;
	do {
		// step 2
		n = n+1;
		hn = h/2.0;
		sume = 0.0;
		// step 3
		for( int p = 1; p <= 1<< n-1; p++ ){
			sume += f(a+(p*2-1)*hn); 
		} // end loop p
		// step 4
		r[0] = rom[0]/2.0 + hn*sume;
		for( int j = 1; j <= n; j++ ) {
			// step 5
			k = 1L << (j*2);
			// step 6
			r[j] = ((k * r[j-1]) - rom[j-1]) / (k-1.0);
		} // end loop j
		// step 7 measuring the change
		diff = abs((r[n] - rom[n-1])/(1E-20 + abs(r[n])));
		// step 8 preparing next loop
		for( int i = 0; i <= n; i++ ) { rom[i] = r[i]; }
		h = hn;
	} while( (n < max_loops) && (diff > 1E-8 || n <= 6) );
	return r[n];
}


// Romberg integration for Dim values
public static Dim integrate(
	Func<Dim, Dim> f, 
	Dim             a, 
	Dim             b, 
	int     max_loops = 10
) {		
	// init local variables
	Dim				accuracy = 1E-8, lower_limit = 1E-20;
	int				n; 
	long			k; // k = 4^i
	Dim				h, hn, sume;
    Dim[] 	rom = new Dim[max_loops + 1], r = new Dim[max_loops + 1];

	n = 0; 
	h = b - a;
	rom[n] = h * (f(a) + f(b)) * 0.5; /* step 1 */
	do {
		n++;
		hn = h * 0.5; /* step 2 */
		// Starts as null, so the sum takes its unit from f's first value rather than from a
		// dimensionless 0.
		sume = null;
		for( int j = 1; j <= (1<<(n-1)); j++ ){ /* step 3 */
			Dim temp = f( (2*j-1) * hn + a );
            if ( sume is null ) sume = temp; else sume += temp;
		} /* end loop j */
		r[0] = rom[0] * 0.5 + hn * sume; /* step 4 */
		for( int i = 1; i <= n; i++ ) { /* step 5 */ 
			k = 1L << (2*i); 
			r[i] = (k*r[i-1] - rom[i-1]) / (k-1); /* step 6 */ 
		} /* end loop i */
		for( int i = 0; i <= n; i++ ) { rom[i] = r[i]; } /* step 7 */ 
		h = hn;
	} while( n < max_loops );
	return r[n];
}

// input an ascending array of key-value pairs;
// if no key matches the argument exactly, 
// the pair of key-values adjacent to it are interpolated linearly.
public static double interpol_linear_inner(double v, Func<int, double> x, Func<int, double> y, int len,
					   Func<double, double> f_x_in = null, Func<double, double> f_y_in = null,	
					   Func<double, double> f_y_out = null)
{
    // A missing transform is replaced by f0<double>.
    if ( f_x_in == null ) f_x_in = f0<double>;
    if ( f_y_in == null ) f_y_in = f0<double>;
    if ( f_y_out == null ) f_y_out = f0<double>;
	v = f_x_in(v);
	double dir;
	{ double x1 = f_x_in(x(0)), x2 = f_x_in(x(len -1)); dir = x2.CompareTo(x1); }
	// Outside the keys the end value is returned as stored, without f_y_in or f_y_out. With one
	// key dir is 0 and y(0) is returned. Keys {1, 3} and values {10, 30} at v = 2 give 20.
	if ((v - f_x_in(x(0))) * dir <= 0) return y(0);
	if ((v - f_x_in(x(len - 1))) * dir >= 0) return y(len - 1);
	for (int i = 1; i < len; i++) {
	    double x2 = f_x_in(x(i));
	    if ((v - x2) * dir <= 0) {
		double x1 = f_x_in(x(i-1));
		double y2 = f_y_in(y(i)), y1 = f_y_in(y(i-1));
		return f_y_out(y1 + (v - x1) * (y2 - y1) / (x2 - x1));
	    }
	}
	// will not happen
	return f_y_out(y(len - 1));
}

public static double interpol_linear_inner_a(double v, double[] x, double[] y,
					     Func<double, double> f_x_in = null,
					     Func<double, double> f_y_in = null,	
					     Func<double, double> f_y_out = null)
{
    // x and y must have the same length.
    if (!(x.Length == y.Length))
	throw new to_exception(e_tch, "interpol_linear_inner: x.Length != y.Length");
    if (f_x_in == null) f_x_in = f0<double>;
    return interpol_linear_inner(v, i => x[i], i => y[i], y.Length, f_x_in, f_y_in, f_y_out);
}


// monotone cubic Hermite spline

// create spline and evaluate it at one value
public static double interpol_spline_inner(double x, double[] xs, double[] ys)
{
    return interpol_spline_inner(new double[] { x }, xs, ys)[0];
}

// create spline also for multiple values is cheap
public static double[]	interpol_spline_inner(
							double[] xa,
							double[] xs, 
							double[] ys
) {
	var	m = interpol_spline_inner_prepare(xs, ys);
	var result = interpol_spline_inner_apply(xa, xs, ys, m);
	return result;
}

// compute the tangents of the spline at the reference points
public static double[] interpol_spline_inner_prepare(
                                                        double[] xs,
                                                        double[] ys
) {
    int size = xs.Length;
	if ( size != ys.Length ) { throw new Exception("Need an equal count of xs and ys"); }
	if ( size == 0 ) { throw new Exception("Need at least one reference point"); }
	// With one point, ys stands in for the tangents; apply then returns ys without reading m.
	if ( size == 1 ) { return ys; }
	// Calculate slopes (tangents) at each data point
	double[] m = new double[size - 1];
	for ( int i = 0; i < size - 1; i++ ) {
		// Secant slopes; xs must be strictly increasing, or this divides by zero.
		m[i] = (ys[i + 1] - ys[i]) / (xs[i + 1] - xs[i]);
	}
	// Calculate average slopes at each point
	double[] avg = new double[size];
	for ( int i = 1; i < size - 1; i++ ) {
		avg[i] = (m[i - 1] + m[i]) / 2;
	}
	// Ensure that the monotonicity of the data is preserved
	for( int i = 1; i < size - 1; i++ ) { 
		// Where the secant changes sign the tangent is 0, so the curve does not overshoot at the
		// extremum.
		if ( m[i] > 0 && m[i - 1] < 0 || m[i] < 0 && m[i - 1] > 0 ) {
			avg[i] = 0;
		}
	}
	// Adjust the edges of average slopes
	avg[0]        = m[0];
	avg[size - 1] = m[size - 2];
	// Evaluate the normalized slopes
	for ( int i = 0; i < size - 1; i++ ) {
		// A flat segment gets zero tangents at both ends, so the curve stays flat there.
		if ( m[i] == 0 ) { 
			avg[i]     = 0;
			avg[i + 1] = 0;
		}
	}
	// Again, evaluate the normalized slopes, but at the tangent level
	double[] normalized_slopes1 = new double[size - 1];
	double[] normalized_slopes2 = new double[size - 1];
	double[] displacement      = new double[size - 1];
	double[] refined_normalized_slopes = new double[size - 1];
	// Calculate normalized slopes
	for ( int i = 0; i < size - 1; i++ ) {
		// For m[i] = 0 these are NaN; the > 9 test below is then false, and the zeros set above
		// stay.
		normalized_slopes1[i]       = avg[i] / m[i];
		normalized_slopes2[i]       = avg[i + 1] / m[i];
		displacement[i]      = pow2(normalized_slopes1[i]) + pow2(normalized_slopes2[i]);
		refined_normalized_slopes[i] = 3 / Sqrt(displacement[i]);
	}
	// Reorient the slopes so that they fit according to an ad-hoc curve [0,1]:[a,b], a^2 + b^2<=9
	// (And for a cubic curve, the value of 9 is mandatory)
	for ( int i = 0; i < size - 1; i++ ) {
		// Tangent pairs outside the circle of radius 3 are scaled onto it, which keeps each
		// segment monotone. a = b = 3 gives 18, so the factor is 3/sqrt(18), about 0.707, and both
		// become about 2.12.
		if( displacement[i] > 9 ) {
			avg[i]       = refined_normalized_slopes[i] * normalized_slopes1[i] * m[i];
			avg[i + 1] = refined_normalized_slopes[i] * normalized_slopes2[i] * m[i];
		}
	}
	return avg;
} // end interpol_spline_inner_prepare

// evaluate a prepared spline at one value
public static double interpol_spline_inner_apply(double v, double[] xs, double[] ys, double[] m)
{
    return interpol_spline_inner_apply(new double[] { v }, xs, ys, m)[0];
}

public static double[] interpol_spline_inner_apply(
                                                    double[] xa,
                                                    double[] xs, 
                                                    double[] ys,
                                                    double[] m 
) {
    int size = xs.Length;
	if ( size != ys.Length ) { throw new Exception("Need an equal count of xs and ys"); }
	if ( size != m.Length  ) { throw new Exception("Need an equal count of xs and m"); }
	if ( size == 0 ) { throw new Exception("Need at least one reference point"); }
	if ( size == 1 ) { return ys; }
	double[] result = new double[xa.Length];
	int cnt = 0;
	foreach( double x in xa) {
		// Outside the keys the curve is clamped to the end values.
		if ( x < xs[0] ) {
			result[cnt] = ys[0];
		}
		else if ( x > xs[xs.Length - 1] ) {
			result[cnt] = ys[ys.Length - 1];
		}
		else {
			// Find the index where X values straddle the given value
			int index = xs.Length - 2;
			// Walks down to the last key <= x; x equal to the last key gives index size - 2 and t
			// = 1.
			for ( ;index >= 0 && xs[index] > x; index-- ) {
			} // end for
			// Evaluate the Hermite basis function products
			double h = xs[index + 1] - xs[index];
			double t = (x - xs[index]) / h;
			double t2 = pow2(t);
			double t3 = pow3(t);
			// The Hermite basis: t = 0 gives ys[index] and t = 1 gives ys[index + 1].
			double h00 = 2 * t3 - 3 * t2 + 1;
			double h10 = t3 - 2 * t2 + t;
			double h01 = -2 * t3 + 3 * t2;
			double h11 = t3 - t2;
			// Return the final spline-interpolated value
			result[cnt] = h00 * ys[index] + h10 * h * m[index] + h01 * ys[index + 1] + h11 * h * m[index + 1];
		}
		cnt++;
	}
    return result;
} // end interpol_spline_inner_apply

public static double iterate_function(int steps, double start, Func<double, double> f)
{
    double current = start;
    // steps <= 0 returns start unchanged.
    for (int _ = 0; _ < steps; _++) {
	current = f(current);
    }
    return current;
}

// input rcs info,  extract RCS name:  $Name: xx $ returns  "xx",  output is trimmed
public static string get_rcs(string name, string info) {
	// name "Name" on "$Name: v1 $" gives "v1"; without a closing '$' the rest of info is taken.
	int i = info.IndexOf(name + ":");
	if (i < 0) return "";
	i += name.Length + 1;
	int j = info.IndexOf('$', i);
	if (j < 0) return info.Substring(i).Trim();
	return info.Substring(i, j-i).Trim();
}

public static string get_rcs_filename(string info) {
    var path = get_rcs(rcs_c_url, info);
    if (path == "") { return ""; }
    // Only the part after the last '/' is kept.
    var i = path.LastIndexOf('/');
    if (i < 0) { return path; }
    return path.Substring(i+1);
}
// compare a and b ,  wether stricmp()-equal ignoring case
public static bool equal_su(string a, string b) {
	// Case is folded for ASCII letters only.
	return upstr(a) == upstr(b);
}

// 1 char /////////////////////////////
public static bool is_digit(char x) {
    return '0' <= x && x <= '9';
}

public static bool is_id_char(char x) {
    return is_letter(x) || x == '_' || is_digit(x);
}

public static bool is_xid_char(char x) {
    // Every char from 128 on counts as an identifier char.
    return is_id_char(x) || 128 <= x; // unicode/multibyte
}

public static bool is_letter(char x) {
    return is_locase(x) || is_upcase(x);
}

public static bool is_locase(char x) {
    return 'a' <= x && x <= 'z';
}

public static bool is_upcase(char x) {
    return 'A' <= x && x <= 'Z';
}

public static char locase(char c) {
    // ASCII only: 'A' to 'Z' shift by 32, other letters stay as they are.
    return is_upcase(c) ? (char) (c + 32) : c;
}

public static char upcase(char c) {
    return is_locase(c) ? (char) (c - 32) : c;
}


// strings ////////////////////////////

// lower-case all
public static string lostr(this string self) {
    if (string.IsNullOrEmpty(self))
        return "";
    // Without an uppercase ASCII letter the same instance is returned; null gives "".
    if (! self.Any(x => is_upcase(x)))
        return self;
	var result = new StringBuilder();
    foreach (char c in self) {
        result.Append(locase(c));
    }
	return result.ToString();
}

public static string upstr(this string self) {
    if (string.IsNullOrEmpty(self))
	return "";
    if (! self.Any(x => is_locase(x)))
	return self;
    var result = new StringBuilder();
    foreach (char c in self) {
        result.Append(upcase(c));
    }
    return result.ToString();
}

// return arg if not empty, empty otherwise
public static string if_s0(string self) {
	return string.IsNullOrEmpty(self) ? "" : self;
}

// return arg if not empty, s otherwise
public static string if_s0(string self, string s) {
	// A null fallback also gives "".
	return (string.IsNullOrEmpty(self) ? s : self) ?? "";
}

// return first non empty string
public static string if_s0(string self,   // first choice, possibly empty
						   params string[] s)  // list of fallback strings, which may be empty
{
	if( !string.IsNullOrEmpty(self) ) { return self; }
    foreach(var z in s) {
        if (!string.IsNullOrEmpty(z)) { return z; }
	}
    return "";
}

/// compares two UTF-16 strings, non-digit segments by the given `cmp` function and digit segments by number.
public static int cmp_string_num(string a, string b, bool allow_negative, Func<string, string, int> cmp) { 
	int len_a, len_b, i, j, RES;
	
	len_a = a.Length;
	len_b = b.Length;
	// An empty string sorts after every non-empty one.
	if (len_a == 0) { return len_b == 0 ? 0 : 1; }
	if (len_b == 0) { return -1; }
	
	i = 0;
	j = 0; // preserves string cmp argument ordering 
	while(i < len_a && j < len_b) {
		int bi = i; int bj = j; // non-numeric 
		while(i < len_a && !is_digit(a[i])) { i++; }
		while(j < len_b && !is_digit(b[j])) { j++; }
		RES = cmp(substring(a, bi, i - bi), substring(b, bj, j - bj)); 
		if(0 != RES) return RES; // definitely unequal
		
		int si = i; int sj = j; // numeric leading zeros 
		// Leading zeros are skipped, so a longer digit run is the larger number: "a9" < "a10".
		while(i < len_a && a[i] == '0') { i++; }
		while(j < len_b && b[j] == '0') { j++; }
		bi = i; bj = j;
		while(i < len_a && is_digit(a[i])) { i++; }
		while(j < len_b && is_digit(b[j])) { j++; }
		RES = (i - bi).CompareTo( (j- bj) );
		if(0 != RES) return RES; // unequal length of number segments 
		RES = string.CompareOrdinal
			(substring(a, bi, i - bi), substring(b, bj, j - bj));
		
		if(0 != RES) return RES;
		// Equal values: more leading zeros sorts first, so "a007" < "a7".
		RES = (bj - sj).CompareTo(bi - si); // number with more leading zeroes is smaller 
		if (0 != RES) { return RES; }
	}
	// Equal prefixes: the shorter string sorts first, so "a1" < "a1b".
	return (len_a - i).CompareTo(len_b - j);
}

// wrap in double quotes, doubling inner double quotes
public static string add_quotes(this string s) {
    var n = s.Replace("\"", "\"\"");
    return "\"" + n + "\"";
}

public static string strip_quotes(string s) {
    var n = s.Length;
    var result =
        n >= 2 &&
        s[0] == '"' && s[n - 1] == '"' ?
            s.Substring(1, n - 2) :
            s;
    // Undoes add_quotes; doubled quotes are halved even without outer quotes.
    return result.Replace("\"\"", "\"");
}

public static string quote_c_string(this string s) {
    var inner = "";
    foreach(var c in s) {
        switch(c) {
            case '\0':
                inner += "\\0";
                break;
            case '\a':
                inner += "\\a";
                break;
            case '\b':
                inner += "\\b";
                break;
            case '\t':
                inner += "\\t";
                break;
            case '\n':
                inner += "\\n";
                break;
            case '\v':
                inner += "\\v";
                break;
            case '\f':
                inner += "\\f";
                break;
            case '\r':
                inner += "\\r";
                break;
            case '"':
                inner += "\\\"";
                break;
            case '\\':
                inner += "\\\\";
                break;
            case '\x7f':
                inner += "\\0007f";
                break;
            default: // this must be the last case
                if ( c >= '\0' && c < ' ' ) {
                    inner += "\\u" + hex16(c); break;
                }
                inner += c;
                break;
        }
    }
    return "\"" + inner + "\"";
}

} // end static class ts_tools

}
