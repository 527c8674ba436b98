/*
 * Computes fitted material properties as unit-carrying Dim values from temperature and/or pressure
 * for water, steam, the mixtures labelled glyL and glyN, a Shell oil, and the refrigerants R12 and
 * R22. Most functions turn the input Dim into a plain number in °C, K, Pa, bar or MPa. They then
 * evaluate a Horner-form polynomial, exponential or power fit, chosen per range branch, and
 * multiply the result back by a unit product. Several inputs go through Dim_tools.check_range
 * first. The water and steam functions that take a pressure also compare the temperature with
 * t_Dampf at that pressure, and throw only while Dim_tools.perform_checks is set. Derived values
 * are chained: kin_water divides dyn_water by rho_water, mixture values blend water and
 * pure-component fits by volume fraction, and rho_Dampf(T) feeds p_Dampf into the two-argument
 * form. Table lookups use static arrays of this class such as a_Gly_T, a_pd_p and a_p_dampf.
 */
using ns_tools;
using System;
using ts = ns_tools.ts_tools;
using dim = ns_tools.Dim;
using dt = ns_tools.Dim_tools;


namespace ns_wt_calc
{
    //-------------------------------------------------------------------------
    /// <summary>
    /// Stoffwerte einiger Fluide
    /// </summary>
    public static partial class ts_media_properties {

        //-------------------------------------------------------------------------
        /// <summary>
        /// Dynamic viscosity of water / vapor equilibrium (approx.)
        /// </summary>
        /// <param name="_TM"></param>
        /// <returns></returns>
        public static Dim dyn_water_org_(Dim _TM) {
            double k;
            // x is the dimensionless ratio celsius_0 / _TM; the exponent below scales with (1 -
            // x), which is zero when _TM equals celsius_0.
            double x = Dim_tools.dim2r( Dim_tools.celsius_0 / _TM);
            // Below 40 °C a steeper exponent and larger prefactor are used; at 40 °C and above the
            // second pair applies, with no blending at the switch.
            if (_TM.as_celsius() < 40d) k = 0.0017 * Math.Exp(-7.65 * (1 - x));
            else k = 0.0014 * Math.Exp(-6.1 * (1 - x));

            // The bare coefficient is a value in Pa·s, so multiplying by Pa·s restores the unit.
            return k * Dim.Pa * Dim.s;
        }


        //-------------------------------------------------------------------------
        /// <summary>
        /// dynamic viscosity of water at 1 bar
        /// </summary>
        /// <param name="_TM"></param>
        /// <returns></returns>
        public static Dim dyn_water(Dim _TM) {
            // Only 10–200 °C is accepted; the argument and method names are handed to check_range
            // along with the bounds.
            Dim_tools.check_range(nameof(_TM), _TM, Dim_tools.celsius(10), Dim_tools.celsius(200), nameof(dyn_water));
            double x1 = _TM.as_celsius();
            // The fit gives the reciprocal of viscosity as a cubic in °C. Example at 20 °C:
            // ((−0.005374 + 0.128231)·20 + 19.726936)·20 + 554.7781 ≈ 998.46, so the result is
            // 1/998.46 ≈ 0.0010015 Pa·s.
            double res_sd = 1 / (((-0.0002686914 * x1 + 0.1282308) * x1 + 19.726936) * x1 + 554.7781);
            return res_sd * Dim.Pa * Dim.s;
        }


        //-------------------------------------------------------------------------
        /// <summary>
        /// kinematic viscosity of water at 1 bar
        /// </summary>
        /// <param name="_TM"></param>
        /// <returns></returns>
        public static Dim kin_water(Dim _TM) {
            // Kinematic viscosity is dynamic viscosity divided by density at the same temperature,
            // so the 10–200 °C check inside dyn_water also applies here.
            Dim res = dyn_water(_TM) / rho_water(_TM);
            return res;
        }


        //-------------------------------------------------------------------------
        /// <summary>
        /// Thermal conductivity of water
        /// </summary>
        /// <param name="_TM"></param>
        /// <returns></returns>
        public static Dim lam_water_org_(Dim _TM) {
            // This parabola peaks at 0.688 W/(m·K) at 140 °C and falls symmetrically. At 40 °C,
            // for example, ((40−140)/400)² = 0.0625 gives 0.6255.
            var k = 0.688 - Math.Pow(((_TM.as_celsius() - 140) / 400), 2);
            return k * Dim.W / (Dim.m * Dim.K);
        }
        //-------------------------------------------------------------------------
        /// <summary>
        /// Thermal conductivity of water at 1 bar (or below)
        /// </summary>
        /// <param name="_TM"></param>
        /// <returns></returns>
        public static Dim lam_water(Dim _TM) {
            Dim_tools.check_range(nameof(_TM), _TM, Dim_tools.celsius(10), Dim_tools.celsius(200), nameof(lam_water));
            double x1 = _TM.as_celsius();
            // Cubic in °C. At 20 °C: ((3.78e-7 − 1.2483e-5)·20 + 0.0022685)·20 + 0.5587913 ≈
            // 0.5993 W/(m·K).
            var res_sd = ((1.890318e-08 * x1 - 1.248304e-05) * x1 + 0.002268458)
                * x1 + 0.5587913;
            return res_sd * Dim.W / (Dim.m * Dim.K);
        }


        //-------------------------------------------------------------------------
        /// <summary>
        /// Specific enthalpy of (saturated) water at temperature _MT. Use saturation pressure.
        /// </summary>
        /// <param name="_TM"></param>
        /// <param name="_PM"></param>
        /// <returns></returns>
        public static Dim h_water(Dim _TM, Dim _PM) {
            Dim_tools.check_range(nameof(_TM), _TM, Dim_tools.celsius(10), Dim_tools.celsius(200), nameof(h_water));
            // The pressure range 0–2 MPa keeps the boiling temperature from t_Dampf within its
            // polynomial and table branches.
            Dim_tools.check_range(nameof(_PM), _PM, 0 * Dim.MPa, 2 * Dim.MPa, nameof(h_water));
            // The boiling temperature at _PM is compared with _TM to make sure the state is
            // liquid.
            Dim _PMSat = t_Dampf(_PM);
            // A margin of 5 K above the boiling point is tolerated. Beyond that, the exception is
            // thrown only while Dim_tools.perform_checks is true; otherwise the fit is evaluated
            // anyway.
            if ((_TM - 5 * Dim.K) > _PMSat) {
                if (Dim_tools.perform_checks) 
                    throw new ts.to_exception(ts.e_range_check_error, "T too large; should be water");
            }
            var TMCel = _TM.as_celsius();
            var x8 = dt.dim2r(_PM / Dim.MPa);
            // x1 is the temperature-only part in kJ/kg; it shares its cubic with the one-argument
            // overload but uses the constant −0.0138 instead of −0.0225.
            var x1 = (((4.381537e-06 * TMCel - 0.0006014696) * TMCel + 4.2063437) * TMCel - 0.0138);
            // x2 is a pressure term that shrinks linearly with temperature and reaches zero at 240
            // °C.
            var x2 = x8 * (1 - TMCel / 240);
            // Example at 20 °C and 0.1 MPa: x1 ≈ 83.9075 and x2 = 0.1·(1 − 20/240) ≈ 0.0917,
            // giving about 83.999 kJ/kg.
            var res = x1 + x2;
            return res * Dim.kJ / Dim.kg;
        }


        //-------------------------------------------------------------------------
        /// <summary>
        /// Specific enthalpy of water  at temperature _MT
        /// </summary>
        /// <param name="_TM"></param>
        /// <returns></returns>
        public static Dim h_water(Dim _TM) {
            Dim_tools.check_range(nameof(_TM), _TM, Dim_tools.celsius(10), Dim_tools.celsius(200), nameof(h_water));
            var TMCel = _TM.as_celsius();

            // Example at 20 °C: ((8.763e-5 − 6.0147e-4)·20 + 4.2063437)·20 − 0.0225 ≈ 83.899
            // kJ/kg. This is slightly below the two-argument overload even at zero pressure,
            // because the constants differ.
            double x = ((4.381537e-06 * TMCel - 0.0006014696) * TMCel + 4.2063437) * TMCel - 0.0225;
            return x * Dim.kJ / Dim.kg;
        }


        //-------------------------------------------------------------------------
        /// <summary>
        /// Prandtl number of water at 1 bar
        /// </summary>
        /// <param name="_TM"></param>
        /// <returns></returns>
        public static double pr_water_org_(Dim _TM) {
            // Power law in °C with no range check. At 39 °C the base is 2, and 13.44·2^−1.6 ≈
            // 4.434.
            double res = 13.44 * Math.Pow((1 + _TM.as_celsius() / 39.0), -1.6);
            return res;
        }
        //-------------------------------------------------------------------------
        /// <summary>
        /// Prandtl number of water at 1 bar
        /// </summary>
        /// <param name="_TM"></param>
        /// <returns></returns>
        public static double pr_water(Dim _TM) {
            Dim_tools.check_range(nameof(_TM), _TM, Dim_tools.celsius(10), Dim_tools.celsius(200), nameof(pr_water));
            double x1 = _TM.as_celsius();

            // The fit gives 1/Pr as a cubic in °C. At 20 °C the denominator is ≈ 0.14277, so Pr ≈
            // 7.005.
            double x = 1 / (((-1.015768e-07 * x1 + 3.210257e-05) * x1 + 0.00276297) * x1 + 0.07547718);
            return x;
        }


        // GLYCERINE MIXTURES
        // ----------------------------------------------------------------
        /// <summary>
        /// Glycerin in volume fraction from temperature (liquid)
        /// </summary>
        /// <param name="_T"></param>
        /// <returns></returns>
        public static double glyL_T2Vol(Dim _T) {
            var TCel = _T.as_celsius();
            // The lookup maps °C through a_Gly_T onto the percentage column a_GlyL_Proz;
            // multiplying by 0.01 turns percent into a fraction.
            double res = ts.interpol_linear_inner_a(TCel, a_Gly_T, a_GlyL_Proz) * 0.01;
            return res;
        }

        /// <summary>
        /// Temperature from glycerin volume fraction (liquid)
        /// </summary>
        /// <param name="_V"></param>
        /// <returns></returns>
        public static Dim glyL_Vol2T(Dim _V) {
            var vproz = _V.dim2r();
            // The inverse lookup: the fraction is scaled to percent so it matches a_GlyL_Proz, and
            // the table temperature is returned in °C.
            Dim res = Dim_tools.celsius(ts.interpol_linear_inner_a(vproz * 100, a_GlyL_Proz, a_Gly_T));
            return res;
        }

        /// <summary>
        /// min temp in glys_T
        /// </summary>
        /// <returns></returns>
        public static Dim glyL_minT() {
            // Only the first and last entries are compared, so this is the table minimum only
            // while a_Gly_T is ordered. The arrays must not be empty.
            return Dim_tools.celsius(Math.Min(a_Gly_T[0], a_Gly_T[a_Gly_T.Length - 1]));
        }

        /// <summary>
        /// max vol in glys_PROZ
        /// </summary>
        /// <returns></returns>
        public static double glyL_maxVol() {
            // Same endpoint rule as glyL_minT, on the percentage column, scaled to a fraction.
            return Math.Max(a_GlyL_Proz[0], a_GlyL_Proz[a_GlyL_Proz.Length - 1]) * 0.01;
        }


        //-------------------------------------------------------------------------
        /// <summary>
        /// Density of glycerine 100% liquid
        /// </summary>
        /// <param name="_TM"></param>
        /// <returns></returns>
        public static Dim rho_glyL_100(Dim _TM) {
            var TMCel = _TM.as_celsius();
            double x;
            if (TMCel < 0) {
                // Fit for below 0 °C. At 0 °C its constant 1070.1231 differs from the other
                // branch's 1070.1036 by about 0.02 kg/m³.
                x = ((5.1903652e-05 * TMCel - 0.0012867133) * TMCel - 0.63584305) * TMCel + 1.070123103218684E+003;
            } else {
                // Fit for 0 °C and above. At 20 °C: x2 ≈ −0.70376, so x ≈ −14.075 + 1070.1036 ≈
                // 1056.03 kg/m³.
                double x2 = (6.5660418e-06 * TMCel - 0.0021136174) * TMCel - 0.66411329;
                x = x2 * TMCel + 1070.1036;
            }
            return x * Dim.kg / Dim.m3;
        }


        /// <summary>
        /// Density of liquid glycerine mixture with volume fraction
        /// </summary>
        /// <param name="_TM"></param>
        /// <param name="_Anteil"></param>
        /// <returns></returns>
        public static Dim rho_glyL(Dim _TM, double _Anteil) {
            // A positive fraction blends water and pure-component density linearly. For example,
            // _Anteil = 0.3 gives 0.7·water + 0.3·pure. Zero or negative fractions return
            // rho_water alone. Fractions above 1 are not capped.
            if (_Anteil > 0) return (1 - _Anteil) * rho_water_unchecked(_TM) + _Anteil * rho_glyL_100(_TM);
            else return rho_water(_TM);
        }


        //-------------------------------------------------------------------------
        /// <summary>
        /// Specific heat capacity of liquid glycerine 100% at _TM
        /// </summary>
        /// <param name="_TM"></param>
        /// <returns></returns>
        public static Dim cp_glyL_100(Dim _TM) {
            var TMCel = _TM.as_celsius();
            double x;
            // Three cubic fits split at 100 °C and 200 °C. Below 100 °C, at 20 °C this gives ≈
            // 2471.98 J/(kg·K).
            if (TMCel < 100) {
                x = ((4.6128708e-05 * TMCel - 0.003749192) * TMCel + 5.3870484) * TMCel + 2.365366196165042E+003;
            } else if (TMCel < 200) {
                x = (((0.00012218337 * TMCel - 0.030168998) * TMCel + 8.4758353) * TMCel + 2.244517543857761E+003);
            } else {
                // From 200 °C upward a separate cubic with a large negative constant is used.
                x = (((0.0012284382 * TMCel - 0.76240093) * TMCel + 170.56713) * TMCel - 9739.7273);
            }
            return x * Dim.J / (Dim.kg * Dim.K);
        }
        //-------------------------------------------------------------------------
        /// <summary>
        /// Specific heat capacity of liquid glycerol mixture with volume fraction
        /// </summary>
        /// <param name="_TM"></param>
        /// <param name="_Anteil"></param>
        /// <returns></returns>
        public static Dim cp_glyL(Dim _TM, double _Anteil) {
            // Same linear volume-fraction blend as rho_glyL, using cp_water for the water part in
            // both branches.
            if (_Anteil > 0) return (1 - _Anteil) * cp_water(_TM) + _Anteil * cp_glyL_100(_TM);
            else return cp_water(_TM);
        }


        // ----------------------------------------------------------------

        public static double glyN_T2Vol(Dim _T) {
            var TCel = _T.as_celsius();

            // Same lookup as glyL_T2Vol over the shared temperature column a_Gly_T, but with the
            // a_GlyN_Proz percentage column.
            double res = ts.interpol_linear_inner_a(TCel, a_Gly_T, a_GlyN_Proz) * 0.01;
            return res;
        }

        public static Dim glyN_Vol2T(Dim _V) {
            var vproz = _V.dim2r();
            // Inverse of glyN_T2Vol: the fraction is scaled ×100 before lookup in a_GlyN_Proz.
            Dim res = Dim_tools.celsius(ts.interpol_linear_inner_a(vproz * 100, a_GlyN_Proz, a_Gly_T));
            return res;
        }

        /// <summary>
        /// min temp in glys_T
        /// </summary>
        /// <returns></returns>
        public static Dim glyN_minT() {
            // Returns the same value as glyL_minT, because both read the shared a_Gly_T array.
            return Dim_tools.celsius(Math.Min(a_Gly_T[0], a_Gly_T[a_Gly_T.Length - 1]));
        }

        /// <summary>
        /// max vol in glys_Proz
        /// </summary>
        /// <returns></returns>
        public static double glyN_maxVol() {
            // Endpoint maximum of a_GlyN_Proz as a fraction; this holds only while the array is
            // ordered.
            return Math.Max(a_GlyN_Proz[0], a_GlyN_Proz[a_GlyN_Proz.Length - 1]) * 0.01;
        }


        //-------------------------------------------------------------------------
        /// <summary>
        /// Density of glycerine 100% liquid
        /// </summary>
        /// <param name="_TM"></param>
        /// <returns></returns>
        public static Dim rho_glyN_100(Dim _TM) {
            var TMCel = _TM.as_celsius();
            double x;
            if (TMCel < 0) {
                // Quartic for temperatures below 0 °C.
                x = (((3.5431235e-06 * TMCel + 0.00023247863) * TMCel + 0.003006993) * TMCel - 0.70879565) * TMCel + 1.154231488393872E+003;
            } else {
                // Cubic for 0 °C and above. At 20 °C: ((−1.013e-4 + 9.194e-4)·20 − 0.73502)·20 +
                // 1154.2156 ≈ 1139.84 kg/m³.
                x = ((-5.0651442e-06 * TMCel + 0.00091941976) * TMCel - 0.73502383) * TMCel + 1.154215557439339E+003;
            }
            return x * Dim.kg / Dim.m3;
        }
        //-------------------------------------------------------------------------
        /// <summary>
        /// Density of liquid glycerine mixture with volume fraction
        /// </summary>
        /// <param name="_TM"></param>
        /// <param name="_Anteil"></param>
        /// <returns></returns>
        public static Dim rho_glyN(Dim _TM, double _Anteil) {
            if (_Anteil > 0) return (1 - _Anteil) * rho_water_unchecked(_TM) + _Anteil * rho_glyN_100(_TM);
            else return rho_water(_TM);
        }


        //-------------------------------------------------------------------------
        /// <summary>
        /// Specific heat capacity of liquid glycerine 100% at _TM
        /// </summary>
        /// <param name="_TM"></param>
        /// <returns></returns>
        public static Dim cp_glyN_100(Dim _TM) {
            var TMCel = _TM.as_celsius();
            // A single cubic over all temperatures, with no range split and no check.
            double x = (((2.1938277e-07 * TMCel - 0.00021725323) * TMCel + 4.2803032) * TMCel + 2.295750600504196E+003);
            return x * Dim.J / (Dim.kg * Dim.K);
        }
        //-------------------------------------------------------------------------
        /// <summary>
        /// Specific heat capacity of liquid glycerine mixture with volume fraction
        /// </summary>
        /// <param name="_TM"></param>
        /// <param name="_Anteil"></param>
        /// <returns></returns>
        public static Dim cp_glyN(Dim _TM, double _Anteil) {
            // Blends water and pure cp by volume fraction; non-positive fractions return cp_water.
            if (_Anteil > 0) return (1 - _Anteil) * cp_water(_TM) + _Anteil * cp_glyN_100(_TM);
            else return cp_water(_TM);
        }


        //-------------------------------------------------------------------------
        /// <summary>
        /// boiling temperature for pressure
        /// </summary>
        /// <param name="_MP"></param>
        /// <returns></returns>
        /// 
        public static Dim t_Dampf_org_(Dim _MP) {
            // Accepted from 0 bar up to the critical pressure ts.wasser_kritpunkt_druck.
            Dim_tools.check_range(nameof(_MP), _MP, 0 * Dim.bar, ts.wasser_kritpunkt_druck, nameof(t_Dampf_org_));
            double res;
            double _pbar = Dim_tools.dim2r(_MP / Dim.bar);
            // Pressures below 0.001 bar return a fixed 1e-6 °C instead of evaluating a polynomial.
            if (_pbar < 0.001) {
                res = 1E-06;
            } else if (_pbar < 0.0738) {
                // Each remaining pressure band in bar has its own quartic; the bands switch at
                // 0.0738, 0.4736, 3.614 and 25.513 bar.
                res = (((-4.6751203e+06 * _pbar + 900337.34) * _pbar - 65249.187) * _pbar + 2505.1684) * _pbar - 12.734297d;
            } else if (_pbar < 0.4736) {
                res = ((((-1654.591 * _pbar + 2283.2695) * _pbar - 1237.9517) * _pbar + 381.13008) * _pbar + 17.847848);
            } else if (_pbar < 3.614) {
                res = ((((-0.94399849 * _pbar + 9.1951374) * _pbar - 34.721882) * _pbar + 74.340435) * _pbar + 51.832962);
            } else if (_pbar < 25.513) {
                res = ((((-0.00036055876 * _pbar + 0.026829977) * _pbar - 0.78827722) * _pbar + 13.503503) * _pbar + 100.65732);
            } else {
                res = (((-1.4159865e-07 * _pbar + 8.4005893e-05) * _pbar - 0.019653174) * _pbar + 2.6905232) * _pbar + 168.66075;
            }
            // The branch results are °C values, converted into a Dim here.
            return Dim_tools.celsius(res);
        }
        //-------------------------------------------------------------------------
        /// <summary>
        /// boiling temperature for pressure
        /// </summary>
        /// <param name="_MP"></param>
        /// <returns></returns>
        /// 
        public static Dim t_Dampf(Dim _MP) {
            double res;
            // There is no range check; each branch below is selected on the pressure in Pa, not on
            // its logarithm.
            double _pPa = Dim_tools.dim2r(_MP / Dim.Pa);
            // The polynomials are fitted against ln(p in Pa). Zero or negative pressures land in
            // the first branch, so x1 is not used for them.
            var x1 = Math.Log(_pPa);

            // Below 103 Pa the result is pinned to −20 °C, matching the low end of p_Dampf.
            if (_pPa < 103d) {
                res = -20d;
            }else if (_pPa < 611.2) {
                res = (((-0.002723706306281569 * x1 + 0.06283721044071607) * x1 - 0.07422002719593955) * x1 + 8.138603646643998) * x1 - 61.12578523007281;
            } else if (_pPa < 101320) {
                // Quartic in ln p from 611.2 Pa up to just below 101320 Pa.
                res = (((0.004818320181363993 * x1 - 0.0738636245493282) * x1 + 0.9735869942144244) * x1 + 5.36859071717776) * x1 - 63.161126287553136;
            } else if (_pPa < 1555100) {
                // Quartic in ln p up to 1.5551 MPa. Example at 101325 Pa: ln p ≈ 11.526, and
                // Horner evaluation gives ≈ 99.95 °C.
                res = ((((0.01319026154784995 * x1 - 0.2784710889975275) * x1 + 1.1532949621001975) * x1 + 31.970365550328093)  * x1 - 228.14600831625698);
            } else if (_pPa < 22.12E06) {
                // From 1.5551 MPa to 22.12 MPa the pressure in bar is looked up in a_pd_p →
                // a_pd_t, with Math.Log passed as a transform.
                res = ts.interpol_linear_inner_a(Dim_tools.dim2r(_MP / Dim.bar), a_pd_p, a_pd_t, Math.Log);
            } else {
                // At or above 22.12e6 Pa the result is fixed at 374.15 °C.
                res = 374.15;
            }
            return Dim_tools.celsius(res);
        }


        // ----------------------------------------------------------------
        /// <summary>
        /// Gassättigungsdruck
        /// </summary>
        /// <param name="_TD"></param>
        /// <returns></returns>
        public static Dim p_Dampf(Dim _TD) {
            // Accepted from −20 °C up to ts.wasser_kritpunkt_temp.
            Dim_tools.check_range(nameof(_TD), _TD, Dim_tools.celsius(-20), ts.wasser_kritpunkt_temp, nameof(p_Dampf));
            var _TDCel = _TD.as_celsius();
            double returnval;
            // Should a value below −20 °C pass the check, 103 Pa is returned; t_Dampf maps 103 Pa
            // back to −20 °C.
            if (_TDCel < -20d) {
                returnval = 103d;
            } else if (_TDCel < 0.01) {
                // Each band uses 611 Pa times the exponential of a quartic in °C; this one covers
                // −20 °C up to 0.01 °C.
                returnval = 611d * Math.Exp((((-6.211808e-07 * _TDCel - 2.228376e-05) * _TDCel - 0.0005552967) * _TDCel + 0.08183197) * _TDCel - 0.0004909965);
            } else if (_TDCel <= 100) {
                // Band up to 100 °C. At 100 °C the exponent is ≈ 5.1109, and 611·e^5.1109 ≈ 101316
                // Pa.
                returnval = 611d * Math.Exp((((-1.92e-09 * _TDCel + 9.841e-07) * _TDCel - 0.0002939) * _TDCel + 0.07258) * _TDCel - 0.000191275);
            } else if (_TDCel <= 200) {
                returnval = 611d * Math.Exp((((-7.167112e-10 * _TDCel + 6.311955e-07) * _TDCel - 0.0002581631) * _TDCel + 0.0713274) * _TDCel + 0.00006);
            } else if (_TDCel <= ts.wasser_kritpunkt_temp.as_celsius()) {
                // Above 200 °C the table a_pd_t → a_pd_p is used, with Math.Log and Math.Exp
                // passed as transforms. The result is already in bar, so it returns directly.
                return ts.interpol_linear_inner_a(_TDCel, a_pd_t, a_pd_p, null, Math.Log, Math.Exp) * Dim.bar;
            } else {
                // Beyond the critical temperature the critical pressure is returned unchanged.
                return ts.wasser_kritpunkt_druck;
            }
            // Only the exponential bands reach this line; their values are in Pa.
            return returnval * Dim.Pa;
        }
        //-------------------------------------------------------------------------
        /// <summary>
        /// Specific heat capacity of steam with T unimportant. Pressure determined in inside by p_Dampf(T)
        /// </summary>
        /// <param name="_TD"></param>
        /// <returns></returns>
        public static Dim cp_Dampf(Dim _TD) {
            Dim_tools.check_range(nameof(_TD), _TD, Dim_tools.celsius(10), Dim_tools.celsius(200), nameof(cp_Dampf));
            var TDCel = _TD.as_celsius();
            double x;
            // Cubic in °C over 10–200 °C. At 100 °C: (6.5087e-6·100 + 0.00112674)·100 + 1.854283 ≈
            // 2.032 kJ/(kg·K).
            x = ((1.344783e-07 * TDCel - 6.939165e-06) * TDCel + 0.00112674) * TDCel + 1.854283d;

            return x * Dim.kJ / (Dim.kg * Dim.K);
        }
        //-------------------------------------------------------------------------
        /// <summary>
        /// Specific heat capacity of steam with temperature und pressure
        /// </summary>
        /// <param name="_TD"></param>
        /// <param name="_PD"></param>
        /// <returns></returns>
        public static Dim cp_Dampf(Dim _TD, Dim _PD) {
            var TDC = _TD.as_celsius();
            var pPaMPa = Dim_tools.dim2r(_PD / Dim.MPa);
            // x1 is a temperature-only cubic in °C, and pressure enters only through x3 and x4.
            // There is no range check: at 0 °C, Math.Pow(0, −2.5) is infinity, and below 0 °C the
            // fractional power gives NaN.
            var x1 = (((-3.200767e-09 * TDC + 3.027647e-06) * TDC - 0.0003154439) * TDC + 1.9);
            var x2 = -1949.490 * Math.Pow(TDC, -2.5);
            // The exponent on the pressure (in MPa) is itself a quadratic in pressure.
            var x3 = (250000 * Math.Pow(pPaMPa, ((-0.11 * pPaMPa + 0.0944) * pPaMPa + 1.07)) * Math.Pow(TDC, -2.5));
            var x4 = (2.400e+12 * Math.Pow(pPaMPa, 4) * Math.Pow(TDC, -6));
            var res = x1 + x2 + x3 + x4;
            return res * Dim.kJ / (Dim.kg * Dim.K);
        }


        // ----------------------------------------------------------------
        /// <summary>
        /// Specific heat capacity of steam with partial pressure at given temperature 
        /// </summary>
        /// <param name="_TD"></param>
        /// <returns></returns>
        public static Dim cp_Dampf_partial(Dim _TD) {
            var TD = _TD.as_celsius();
            // Cubic in °C with no range check.
            var k1 = (((-2.641422e-10 * TD + 6.794704e-07) * TD + 0.0002680862) * TD + 1.863);
            return k1 * Dim.kJ / (Dim.kg * Dim.K);
        }


        // ----------------------------------------------------------------
        /// <summary>
        /// specific enthalpy of saturated steam with temperature as parameter. Pressure determined in function as partial pressure of steam
        /// </summary>
        /// <param name="_TD"></param>
        /// <returns></returns>
        public static Dim h_Dampf(Dim _TD) {
            var TD = _TD.as_celsius();
            // Cubic in °C with no pressure input. At 100 °C: ((−0.001574 + 0.001853)·100 +
            // 1.704)·100 + 2503 ≈ 2676.2 kJ/kg.
            return ((((-1.574e-05 * TD + 0.001853) * TD + 1.704) * TD + 2503) * Dim.kJ / Dim.kg);
        }


        // ----------------------------------------------------------------
        /// <summary>
        /// Specific enthalpy of steam with temperature and pressure. 
        /// </summary>
        /// <param name="_TD"></param>
        /// <param name="_PD"></param>
        /// <returns></returns>
        public static Dim h_Dampf(Dim _TD, Dim _PD) {
            // The temperature band 50–400 °C and the pressure band 0.01–2 MPa are checked
            // separately.
            Dim_tools.check_range(nameof(_TD), _TD, Dim_tools.celsius(50), Dim_tools.celsius(400), nameof(h_Dampf));
            Dim_tools.check_range(nameof(_PD), _PD, 0.01 * Dim.MPa, 2 * Dim.MPa, nameof(h_Dampf));
            var td = t_Dampf(_PD);
            // Temperatures more than 5 K below the boiling point at _PD count as liquid, and throw
            // only while perform_checks is true.
            if ((_TD + 5 * Dim.K) < td) {
                if (Dim_tools.perform_checks)
                    throw new ts.to_exception(ts.e_range_check_error, "T too little, should be steam");
            }
            // Unlike most fits in this class, this one uses absolute temperature in K and pressure
            // in MPa.
            var TDK = Dim_tools.dim2r(_TD / Dim.K);
            var pMPa = Dim_tools.dim2r(_PD / Dim.MPa);
            var x1 = (((3.002079e-07 * TDK - 0.0001915846) * TDK + 1.904792) * TDK + 1989.16);
            // x2 and x3 are negative pressure corrections that grow with pressure and shrink
            // quickly with temperature, through the exponents −2.82, −14 and −31.6.
            var x2 = -1.528778e+09 * pMPa * Math.Pow(TDK, -2.82);
            var x3 = -ts.pow3(pMPa) * (6.797117e+37 * Math.Pow(TDK, -14) + 7.833161e+84 * Math.Pow(TDK, -31.60));
            var res = x1 + x2 + x3;
            return res * Dim.kJ / Dim.kg;
        }


        // ----------------------------------------------------------------
        /// <summary>
        /// density of steam at given partial pressure
        /// </summary>
        /// <param name="_PD"></param>
        /// <returns></returns>
        public static Dim rho_pDampf_org_(Dim _PD) {
            var pD = Dim_tools.dim2r(_PD / Dim.bar);
            double resD;
            // Outside 0.01–50 bar a tiny placeholder density of 1e-6 kg/m³ is returned instead of
            // evaluating a fit.
            if (pD < 0.01) {
                resD = 0.000001;
            } else if (pD > 50) {
                resD = 0.000001;
            } else if (pD < 1.5) {
                // Linear up to 1.5 bar and again up to 4 bar, quadratic above. At 1 bar: 0.5898 +
                // 0.008662 ≈ 0.5985 kg/m³.
                resD = 0.5898 * pD + 0.008662;
            } else if (pD < 4) {
                resD = 0.519 * pD + 0.08312;
            } else {
                resD = (0.000258 * pD + 0.489) * pD + 0.2;
            }
            return resD * Dim.kg / Dim.m3;
        }


        // ----------------------------------------------------------------
        /// <summary>
        /// density of steam at given partial pressure, interpolated in log scale
        /// </summary>
        /// <param name="_PD"></param>
        /// <returns></returns>
        public static Dim rho_pDampf(Dim _PD) {
            // Accepted from 0.01 bar to 221.2 bar.
            Dim_tools.check_range(nameof(_PD), _PD, 0.01 * Dim.bar, 221.2 * Dim.bar, nameof(rho_pDampf));
            var pD = Dim_tools.dim2r(_PD / Dim.bar);
            // Looks up pressure in bar in a_p_dampf → a_rho_dampf, passing Math.Log for both
            // columns and Math.Exp to map the result back.
            var resD = ts.interpol_linear_inner_a(pD, a_p_dampf, a_rho_dampf, Math.Log, Math.Log, Math.Exp);
            return resD * Dim.kg / Dim.m3;
        }


        // ----------------------------------------------------------------
        /// <summary>
        /// Dichte von überhitztem Dampf
        /// </summary>
        /// <param name="_TD"></param>
        /// <returns></returns>
        public static Dim rho_Dampf(Dim _TD, Dim _PD) {
            // The band limits are the same as in h_Dampf(T, p), and so is the 5 K liquid check
            // that follows.
            Dim_tools.check_range(nameof(_TD), _TD, Dim_tools.celsius(50), Dim_tools.celsius(400), nameof(rho_Dampf));
            Dim_tools.check_range(nameof(_PD), _PD, 0.01 * Dim.MPa, 2 * Dim.MPa, nameof(rho_Dampf));

            var TsatD = t_Dampf(_PD);
            if ((_TD + 5 * Dim.K) < TsatD) {
                if (Dim_tools.perform_checks)
                    throw new ts.to_exception(ts.e_range_check_error, "T too little, should be steam");
            }

            var _TDK = Dim_tools.dim2r(_TD / Dim.K);
            var _PDM = Dim_tools.dim2r(_PD / Dim.MPa);
            // v is a specific volume in m³/kg: a term proportional to T/p minus two
            // temperature-dependent corrections. At 100 °C (373.15 K) and 0.1 MPa: v ≈ 1.7225 −
            // 0.0224 − 0.0006 ≈ 1.700.
            var v = (0.0004616 * _TDK / _PDM - 400372.3 * Math.Pow(_TDK, -2.82) - ts.pow2(_PDM) * (1.72e+34 * Math.Pow(_TDK, -14) + 7.72e+80 * Math.Pow(_TDK, -31.60)));
            // The density is 1/v; at the example point this is ≈ 0.588 kg/m³.
            return (1 / v) * Dim.kg / Dim.m3;
        }
        //-------------------------------------------------------------------------
        /// <summary>
        /// Density of steam at saturation pressure
        /// </summary>
        /// <param name="_TD"></param>
        /// <returns></returns>
        public static Dim rho_Dampf(Dim _TD) {
            // Evaluates at the saturation pressure from p_Dampf. The two-argument checks still
            // apply, so temperatures whose saturation pressure exceeds 2 MPa fall outside its
            // pressure range.
            return rho_Dampf(_TD, p_Dampf(_TD));
        }


        // -------------------------------------------------------------------------------
        /// <summary>
        /// Ist glaube ein fit von der (die Gase in Luft dürften null sein)
        /// gültig für Temperaturen zwischen 0-100 °C
        /// </summary>
        /// <param name="_TD"></param>
        /// <returns></returns>
        public static Dim r_tDampf_org(Dim _TD) {
            var TD = _TD.as_celsius();
            double res;
            // Quadratics in °C split at 100 °C. At 0 °C the result is 2500 kJ/kg.
            if (TD < 100) {
                res = -0.003813 * TD * TD - 2.0425 * TD + 2.5000E+003;
            } else {
                res = -0.0049732 * TD * TD - 1.8495 * TD + 2.5010E+003;
            }
            return res * Dim.kJ / Dim.kg;
        }
        //-------------------------------------------------------------------------
        /// <summary>
        /// Lindsay Bromley,  J Chem Eng. Data 5(3) 333-336 1960 aus R. Reid, J. Prausnitz, B. Poling, The Properties of Gases and Liquids,
        /// McGraw-Hill, New York, 4th ed
        /// Das scheint gut zu sein, geht aber nur bis 374.136 celsius
        /// </summary>
        /// <param name="_TD"></param>
        /// <returns></returns>
        public static Dim r_tDampf(Dim _TD) {
            // Accepted from 6.5 °C to 270 °C.
            dt.check_range(nameof(_TD), _TD, dt.celsius(6.5), dt.celsius(270), nameof(r_tDampf));

            // The temperature is expressed in units of 1000 K before entering the quadratic.
            var _TDR = Dim_tools.dim2r(_TD / (1000 * Dim.K));
            var _Hr = ((-65.19 * _TDR - 0.9298) * _TDR + 50.09);
            // _Hr is in kJ/mol; dividing by ts.wasser_molmasse makes it mass-specific. At 100 °C,
            // T/1000 K = 0.37315 gives _Hr ≈ 40.67 kJ/mol.
            return _Hr / ts.wasser_molmasse * Dim.kJ / Dim.mol;
        }


        // -------------------------------------------------------------------------------
        /// <summary>
        /// Verdampfungswärme von Wasser
        /// </summary>
        /// <param name="_PD"></param>
        /// <returns></returns>
        public static Dim r_Dampf_org_(Dim _PD) {
            double rD;
            double _pD = Dim_tools.dim2r(_PD / Dim.bar);
            // Outside 0.01–50 bar the placeholder 0.001 kJ/kg is returned.
            if (_pD < 0.01) {
                rD = 0.001;
            } else if (_pD > 50) {
                rD = 0.001;
            } else if (_pD < 1) {
                // A power law is used below 1 bar and a cubic in bar from 1 bar upward. The two
                // meet unevenly at 1 bar: about 2259 versus about 2243.5 kJ/kg.
                rD = 2259 * Math.Pow(_pD, -0.023286);
            } else {
                rD = ((-0.01554 * _pD + 1.295) * _pD - 38.73) * _pD + 2.2810E+003;
            }
            return rD * Dim.kJ / Dim.kg;
        }
        //-------------------------------------------------------------------------
        /// <summary>
        /// Verdampfungswärme von Wasser
        /// </summary>
        /// <param name="_PD"></param>
        /// <returns></returns>
        public static Dim r_Dampf(Dim _PD) {
            // Dim values are compared directly. Below 0.001 MPa a constant 2458 kJ/kg is returned
            // without evaluating any fit.
            if (_PD < 0.001 * Dim.MPa) {
                return 2458 * Dim.kJ / Dim.kg;
            } else {
                double rD;
                if (_PD < 1.6 * Dim.MPa) {
                    var MP = Dim_tools.dim2r(_PD / Dim.MPa);
                    var x1 = Math.Log(MP);
                    // Cubic in ln(p in MPa) up to 1.6 MPa. At 0.1 MPa, ln p ≈ −2.3026, which gives
                    // ≈ 2258.9 kJ/kg.
                    rD = (((-1.097744 * x1 - 18.50637) * x1 - 144.3353) * x1 + 2011.29);
                } else {
                    var _pD = Dim_tools.dim2r(_PD / Dim.bar);
                    // From 1.6 MPa upward the same cubic in bar as r_Dampf_org_ is used.
                    rD = ((-0.01554 * _pD + 1.295) * _pD - 38.73) * _pD + 2.2810E+003;
                }
                return rD * Dim.kJ / Dim.kg;
            }
        }

        // ========================================================================================
        // Shell
        // ========================================================================================
        /// <summary>
        /// Shell oil T5 (kin)
        /// </summary>
        /// <param name="_T"></param>
        /// <returns></returns>
        public static Dim kin_shell27(Dim _T) {
            double res;
            var _TCel = _T.as_celsius();
            // Power laws in °C split at 100 °C. At 40 °C: 26170.8·40^−1.8744 ≈ 26.0 mm²/s.
            if (_TCel > 100) {
                res = 11893.2 * Math.Pow(_TCel, -1.7218);
            } else if (_TCel > 0) {
                res = 26170.8 * Math.Pow(_TCel, -1.8744);
            } else {
                // At 0 °C and below a fixed 320 mm²/s is returned, since a power of a non-positive
                // base would be infinite or NaN.
                res = 320;
            }
            return res * Dim.mm2 / Dim.s;
        }

        /// <summary>
        /// Shell oil T5 (rho)
        /// </summary>
        /// <param name="_T"></param>
        /// <returns></returns>
        public static Dim rho_shell27(Dim _T) {
            var _TCel = _T.as_celsius();
            // Decays geometrically by the factor 0.9992 per °C from 884.659 kg/m³ at 0 °C.
            var res = 884.659 * Math.Pow(0.9992, _TCel);
            return res * Dim.kg / Dim.m3;
        }

        /// <summary>
        /// Shell oil T5 (dyn)
        /// </summary>
        /// <param name="TM"></param>
        /// <returns></returns>
        public static Dim dyn_shell27(Dim TM) {
            // Dynamic viscosity is kinematic viscosity times density, so it inherits the constant
            // 320 mm²/s below 0 °C.
            return kin_shell27(TM) * rho_shell27(TM);
        }

        /// <summary>
        /// Shell oil T5 (lam)
        /// </summary>
        /// <param name="_T"></param>
        /// <returns></returns>
        public static Dim lam_shell27(Dim _T) {
            double _TCel = _T.as_celsius();
            double res = 135.341 * Math.Pow(0.9994, _TCel);
            // The fit value is in mW/(m·K): 135.341 at 0 °C, falling by the factor 0.9994 per °C.
            return res * Dim.mW / (Dim.m * Dim.K);
        }

        /// <summary>
        /// Shell oil T5 (cp)
        /// </summary>
        /// <param name="_T"></param>
        /// <returns></returns>
        public static Dim cp_shell27(Dim _T) {
            var _TCel = _T.as_celsius();
            // Linear in °C; 1802.29 J/(kg·K) at 0 °C.
            double res = 3.6327 * _TCel + 1802.29;
            return res * Dim.J / (Dim.kg * Dim.K);
        }

        /// <summary>
        /// Shell oil prandtl
        /// </summary>
        /// <param name="_T"></param>
        /// <returns></returns>
        public static double pr_shell27(Dim _T) {
            var _TCel = _T.as_celsius();
            // Unlike kin_shell27, there is no guard for 0 °C or below: a zero base gives infinity
            // and a negative base gives NaN.
            double res = 146882 * Math.Pow(_TCel, -1.6654);
            return res;
        }

        // ========================================================================================
        // R12 - Richtgrößen
        // ========================================================================================

        public static Dim tmin_R12() {
            // The fixed temperature bounds for the R12 fits are −60 °C and 105.94 °C; callers can
            // use them to stay in range, since the fits themselves check nothing.
            return Dim_tools.celsius(-60);
        }

        public static Dim tmax_R12() {
            return Dim_tools.celsius(105.94);
        }

        public static Dim p1_R12(Dim _T) {
            var _TCel = _T.as_celsius();
            // Quartic in °C returning bar; at 0 °C it gives 3.0848 bar.
            var res = (((1.1005149e-08 * _TCel + 6.5024193e-06) * _TCel + 0.0012496551) * _TCel + 0.10144662) * _TCel + 3.0847767;
            return res * Dim.bar;
        }

        public static Dim p2_R12(Dim _T) {
            // Returns exactly p1_R12, so both pressures coincide at any temperature.
            return p1_R12(_T);
        }

        // R12 - Liquid Density
        public static Dim rho1_R12(Dim _T) {
            var _TCel = _T.as_celsius();
            // Cubic in °C in kg/l; at 0 °C it gives 1.3961 kg/l.
            var res = ((-9.0941502e-08 * _TCel - 6.329798e-06) * _TCel - 0.0031184653) * _TCel + 1.3960823;
            return res * Dim.kg / Dim.l;
        }

        public static Dim rho2_R12(Dim _T) {
            var _TCel = _T.as_celsius();
            double res;
            // Two fits split at 45 °C: a cubic above and a quartic at or below, both in kg/m³.
            if (_TCel > 45) {
                res = ((0.0004433411 * _TCel - 0.054378089) * _TCel + 3.8878768) * _TCel - 42.577629;
            } else {
                res = (((2.0056841e-07 * _TCel + 4.6673822e-05) * _TCel + 0.0069796683) * _TCel + 0.56658679) * _TCel + 18.098321;
            }
            return res * Dim.kg / Dim.m3;
        }

        public static Dim r_R12(Dim _T) {
            var _TCel = _T.as_celsius();
            // Quartic in °C; at 0 °C it gives 153.27 kJ/kg.
            var res = (((-1.1702781e-07 * _TCel - 8.3297817e-06) * _TCel - 0.0016636759) * _TCel - 0.50883354) * _TCel + 153.26607;
            return res * Dim.kJ / Dim.kg;
        }

        public static Dim h1_R12(Dim _T) {
            var _TCel = _T.as_celsius();
            double res;
            // Two cubics split at 65 °C.
            if (_TCel > 65) {
                res = ((0.00020464646 * _TCel - 0.0442329) * _TCel + 4.3184769) * _TCel + 115.60833;
            } else {
                res = ((-2.6791391e-06 * _TCel + 0.0013919128) * _TCel + 0.93066363) * _TCel + 199.97941;
            }
            return res * Dim.kJ / Dim.kg;
        }

        public static Dim h2_R12(Dim _T) {
            var _TCel = _T.as_celsius();
            double res;
            // Three cubics split at 80 °C and 50 °C.
            if (_TCel > 80) {
                res = ((-0.00048222222 * _TCel + 0.11779524) * _TCel - 9.5846825) * _TCel + 636.73048;
            } else if (_TCel > 50) {
                res = ((-3.7777778e-05 * _TCel + 0.0037285714) * _TCel + 0.18230159) * _TCel + 357.82714;
            } else {
                res = ((-6.5357251e-06 * _TCel - 0.0010121409) * _TCel + 0.43026892) * _TCel + 353.38961;
            }
            return res * Dim.kJ / Dim.kg;
        }


        public static Dim dp_R12(Dim _TLE, Dim _TLA, Dim _P) {
            // The pressure is divided by the Dim named bar2pa, and the resulting number PBar feeds
            // the quadratics.
            Dim bar2pa = 1.1630555 * Dim.Pa;
            var PBar = dt.dim2r(_P / bar2pa);
            double res;
            // The coefficient pair is chosen by whether _TLE exceeds _TLA. For PBar = 100 in the
            // first branch: (0.09084 + 0.3906)·100 ≈ 48.14, times 0.981 ≈ 47.2 Pa.
            if (_TLE > _TLA) {
                res = (0.0009084 * PBar + 0.3906) * PBar + 0;
            } else {
                res = (0.0002346 * PBar + 0.2920) * PBar + 0;
            }
            var rval = res * 0.981;
            return rval * Dim.Pa;
        }

        public static Dim p_R12(Dim _T) {
            var _TCel = _T.as_celsius();
            // Cubic in °C; at 0 °C it gives 3.0877 bar, close to p1_R12's 3.0848 bar.
            var res = ((7.3150000e-06 * _TCel + 1.2860000e-03) * _TCel + 0.1006) * _TCel + 3.0877;
            return res * Dim.bar;
        }

        public static Dim rhof_R12(Dim _T) {
            var _TCel = _T.as_celsius();
            // Quadratic in °C in kg/l; 1.3949 at 0 °C.
            var res = (-1.4878000e-05 * _TCel - 0.0029854000) * _TCel + 1.3949000e+000;
            return res * Dim.kg / Dim.l;
        }

        public static Dim rhod_R12(Dim _T) {
            var _TCel = _T.as_celsius();
            // Cubic in °C in kg/m³; 17.984 at 0 °C.
            var res = (((6.0757000e-05 * _TCel + 6.7170000e-03) * _TCel + 0.55540000) * _TCel + 17.984000);
            return res * Dim.kg / Dim.m3;
        }

        public static Dim r_R12__(Dim _T) {
            var _TCel = _T.as_celsius();
            // Quadratic in °C; 152.65 kJ/kg at 0 °C.
            var res = (-2.0360000e-03 * _TCel - 0.4879700) * _TCel + 1.5265000e+002;
            return res * Dim.kJ / Dim.kg;
        }


        // ========================================================================================
        // R22 - standard
        // ========================================================================================

        public static Dim tmin_R22() {
            // Fixed R22 bounds of −100 °C and 90.58 °C.
            return Dim_tools.celsius(-100);
        }

        public static Dim tmax_R22() {
            return Dim_tools.celsius(90.58);
        }

        public static Dim p1_R22(Dim _T) {
            Dim t_250 = 369.3 * Dim.K;
            Dim ps = 49.9 * Dim.bar;
            double c1 = -7.118;
            double c2 = 2.33;
            double c3 = -3.9257;
            double c4 = 6.3012;
            double c5 = -6.3919;
            double c6 = -9.201E-6;
            double cp1 = 1.5;
            double cp2 = 2.0;
            double cp3 = 2.5;
            double cp4 = 3.0;
            // The reduced temperature is _T over 369.3 K, and cm2 is its distance below 1. Above
            // 369.3 K, cm2 turns negative and the fractional powers give NaN; tmax_R22 stays below
            // that point.
            var TRED = dt.dim2r(_T / t_250);
            var cm2 = 1.0 - TRED;
            // ln(p/ps) is the coefficient series divided by TRED. At 0 °C: TRED ≈ 0.7396, the
            // series ≈ −1.7047, exp(−2.3048) ≈ 0.0998, so p ≈ 4.98 bar. At 369.3 K the result is
            // ps = 49.9 bar.
            var res = ps * Math.Exp((c1 * cm2 + c2 * Math.Pow(cm2, cp1) + c3 * Math.Pow(cm2, cp2) + c4 * Math.Pow(cm2, cp3) + c5 * Math.Pow(cm2, cp4) + c6) / TRED);
            return res;
        }

        public static Dim p1_R22_org_(Dim _T) {
            var _TCel = _T.as_celsius();
            // Quartic in °C; 4.9904 bar at 0 °C, close to p1_R22's ≈ 4.98 bar.
            var res = (((2.3465423e-08 * _TCel + 1.0154653e-05) * _TCel + 0.0019569117) * _TCel + 0.16230145) * _TCel + 4.9904366;
            return res * Dim.bar;
        }

        public static Dim p2_R22(Dim _T) {
            // Returns exactly p1_R22, like p2_R12 does for R12.
            return p1_R22(_T);
        }

        // R22 - Liquid Density
        public static Dim rho1_R22(Dim _T) {
            var _TCel = _T.as_celsius();
            // Quartic in °C in kg/l; 1.2794 kg/l at 0 °C.
            var res = (((-2.4045192e-09 * _TCel - 5.3003150e-09) * _TCel - 2.1640522e-06) * _TCel - 0.0034576490) * _TCel + 1.2793636;
            return res * Dim.kg / Dim.l;
        }
    } // class
} // namespace
