using ns_tools;
using System;
using ts = ns_tools.ts_tools;
using dt = ns_tools.Dim_tools;

namespace ns_wt_calc
{
    //-------------------------------------------------------------------------
    // Moist air: a mixture of dry air and water vapour at total pressure _P, relative humidity _FL (0 .. 1),
    // saturation pressure p_Dampf. x: water content [kg vapour / kg dry air].
    // Dry air: fits of the VDI-Wärmeatlas values (-20 .. 200 °C, 0.1 .. 1 MPa), usable from -60 to 400 °C;
    // conductivity and viscosity as a dilute-gas part (cubic in T) plus a part proportional to the density.
    // Vapour: dilute steam after IAPWS (viscosity 2008, conductivity 2011); mixed after Wilke and Mason-Saxena.
    public static partial class ts_media_properties {

        /// <summary>
        /// Ideal-gas density of dry air alone. It is used only for the density-proportional terms
        /// below; rho_air handles the vapour separately.
        /// </summary>
        static Dim rho_dry_air(Dim _T, Dim _P) => _P / (ts.luft_gaskonst * _T);

        // dry air [Pa s], [W/(m K)], [J/(kg K)]; the part proportional to the density in mW/(m K) per kg/m3
        static double dyn_dry_air(Dim _T, Dim _P) {
            // tau is the absolute temperature over 1000 K, e.g. 0.29315 at 20 °C. The fit yields
            // µPa s, hence the factor 1e-6. At 20 °C the dilute part is about 18.22 µPa s.
            double tau = dt.dim2r(_T / (1000 * Dim.K)), rho = dt.dim2r(rho_dry_air(_T, _P) / (Dim.kg / Dim.m3));
            return (((33.18295 * tau - 64.58873) * tau + 78.26917) * tau - 0.00582902 + 0.009773958 * rho) * 1e-6;
        }

        /// <summary>
        /// Shared with lam_air_mod_, so changing it moves both conductivities.
        /// </summary>
        const double lam_air_rho = 0.04355995;
        static double lam_dry_air(Dim _T, Dim _P) {
            double tau = dt.dim2r(_T / (1000 * Dim.K)), rho = dt.dim2r(rho_dry_air(_T, _P) / (Dim.kg / Dim.m3));
            // Same form as the viscosity, in mW/(m K), hence 1e-3. At 20 °C the dilute part is
            // about 25.64 mW/(m K), and the density part adds lam_air_rho per kg/m3.
            return (((48.98697 * tau - 87.97270) * tau + 113.6684) * tau - 1.360202 + lam_air_rho * rho) * 1e-3;
        }

        static double cp_dry_air(Dim _T, Dim _P) {
            double tau = dt.dim2r(_T / (1000 * Dim.K));
            // The pressure term grows with _P and with (0 °C / _T) cubed. At 0 °C it gives about
            // 1004.0 J/(kg K) near zero pressure and 22.06 more at 1 MPa. This returns a plain
            // number; cp_air attaches the unit.
            return (378.1346 * tau - 173.4914) * tau + 1023.166 + 22.05602 * dt.dim2r(_P / Dim.MPa) * ts.pow3(dt.dim2r(dt.celsius_0 / _T));
        }

        /// <summary>
        /// Only the public property functions below call this. x_air, f_air, v_air and h_Luft run
        /// without a range check.
        /// </summary>
        static void check_air(Dim _T, Dim _P, double _FL, string func) {
            dt.check_range(nameof(_T), _T, dt.celsius(-60), dt.celsius(400), func);
            dt.check_range(nameof(_P), _P, 0 * Dim.Pa, 1 * Dim.MPa, func);
            dt.check_range(nameof(_FL), _FL, 0, 1, func);
        }

        // mole fraction of the vapour
        static double y_vapour(Dim _T, Dim _P, double _FL) => _FL > 0 ? dt.dim2r(_FL * p_Dampf(_T) / _P) : 0;

        // value of the mixture from the values of air (a) and vapour (v), weighed by their viscosities
        static double mix_air_vapour(double y, double a, double v, double eta_a, double eta_v) {
            // Wilke factors with m the molar mass ratio of air to water, about 1.61.
            double m = dt.dim2r(ts.luft_molmasse / ts.wasser_molmasse);
            double f_av = ts.pow2(1 + Math.Sqrt(eta_a / eta_v) * Math.Pow(1 / m, 0.25)) / Math.Sqrt(8 * (1 + m));
            double f_va = ts.pow2(1 + Math.Sqrt(eta_v / eta_a) * Math.Pow(m, 0.25)) / Math.Sqrt(8 * (1 + 1 / m));
            // At y = 0 this returns a exactly, and at y = 1 it returns v, so the mix reduces to
            // the pure components at the ends.
            return (1 - y) * a / (1 - y + y * f_av) + y * v / (y + (1 - y) * f_va);
        }

        static double dyn_vapour(Dim _T) {
            double tb = dt.dim2r(_T / ts.wasser_kritpunkt_temp);
            // tb is the temperature reduced by the critical temperature, and 1e-4 Pa s is the
            // reference viscosity. At tb = 1 the denominator is 4.2772, giving 2.338e-5 Pa s.
            return 1e-4 * Math.Sqrt(tb) / (((-0.241605 / tb + 0.6366564) / tb + 2.20462) / tb + 1.67752);
        }

        static double lam_vapour(Dim _T) {
            double tb = dt.dim2r(_T / ts.wasser_kritpunkt_temp);
            // At tb = 1 the denominator is 0.0194, giving about 0.0516 W/(m K).
            return 1e-3 * Math.Sqrt(tb) / ((((4.096266e-4 / tb - 3.454586e-3) / tb + 6.770357e-3) / tb + 1.323095e-2) / tb + 2.443221e-3);
        }

        //-------------------------------------------------------------------------
        /// <summary>
        /// Water content x of moist air [kg/kg dry air]
        /// </summary>
        public static double x_air(Dim _T, Dim _P, double _FL) {
            Dim pd = _FL * p_Dampf(_T);
            // R_air / R_water is about 0.622. With pd = 1 kPa at _P = 100 kPa, x = 0.622 * 1/99,
            // about 0.00628. pd must stay below _P; as it approaches _P, x grows without bound.
            return dt.dim2r(ts.luft_gaskonst / ts.wasser_gaskonst * pd / (_P - pd));
        }

        /// <summary>
        /// Relative humidity of moist air with the water content _x
        /// </summary>
        public static double f_air(Dim _T, Dim _P, double _x) {
            // Inverse of x_air: pd = x _P / (0.622 + x), divided by the saturation pressure. The
            // result is not clamped, so supersaturated x gives values above 1.
            return dt.dim2r(_x * _P / ((ts.luft_gaskonst / ts.wasser_gaskonst + _x) * p_Dampf(_T)));
        }

        /// <summary>
        /// Specific volume of moist air per kg dry air
        /// </summary>
        public static Dim v_air(Dim _T, Dim _P, double _FL) {
            // The dry air carries only the partial pressure _P - pd, which is why the volume is
            // per kg dry air.
            return ts.luft_gaskonst * _T / (_P - _FL * p_Dampf(_T));
        }

        /// <summary>
        /// Specific enthalpy of moist air per kg dry air, zero for dry air and liquid water at 0 °C.
        /// _cp: heat capacity of the moist air (cp_air); the water is taken as evaporated at _TV (10 .. 200 °C):
        /// liquid from 0 °C to _TV, evaporation there, vapour from _TV to _T
        /// </summary>
        public static Dim h_Luft(Dim _T, Dim _P, double _FL, Dim _cp, Dim _TV) {
            double x = x_air(_T, _P, _FL);
            Dim t = _T - dt.celsius_0, cp_v = cp_Dampf_partial(_T);
            Dim h_v = h_water(_TV) + r_tDampf(_TV) + cp_v * (_T - _TV);
            // (1 + x) _cp is the heat capacity of 1 kg dry air plus x kg vapour. Subtracting x
            // cp_v leaves the dry-air part, since the vapour enters through h_v. t is in °C, so
            // dry air at 0 °C gives zero.
            return ((1 + x) * _cp - x * cp_v) * t + x * h_v;
        }

        //-------------------------------------------------------------------------
        /// <summary>
        /// Density of moist air (ideal gases)
        /// </summary>
        public static Dim rho_air(Dim _T, Dim _P, double _FL = 0) {
            check_air(_T, _P, _FL, nameof(rho_air));
            // y * _P equals _FL * p_Dampf, but it is 0 for dry air without evaluating p_Dampf.
            Dim pd = y_vapour(_T, _P, _FL) * _P;
            // Each component is an ideal gas at its partial pressure. Vapour has the larger gas
            // constant, so moist air is lighter than dry air at the same _T and _P.
            return (_P - pd) / (ts.luft_gaskonst * _T) + pd / (ts.wasser_gaskonst * _T);
        }

        /// <summary>
        /// Specific heat capacity of moist air per kg of the mixture
        /// </summary>
        public static Dim cp_air(Dim _T, Dim _P, double _FL = 0) {
            check_air(_T, _P, _FL, nameof(cp_air));
            Dim cp_a = cp_dry_air(_T, _P) * Dim.J / (Dim.kg * Dim.K);
            // Same result as the general branch (x = 0), only without calling p_Dampf.
            if (_FL == 0) return cp_a;
            double x = x_air(_T, _P, _FL);
            // Mass-weighted per kg of mixture: 1 kg dry air plus x kg vapour, divided by 1 + x.
            return (cp_a + x * cp_Dampf_partial(_T)) / (1 + x);
        }

        /// <summary>
        /// Dynamic viscosity of moist air
        /// </summary>
        public static Dim dyn_air(Dim _T, Dim _P, double _FL = 0) {
            check_air(_T, _P, _FL, nameof(dyn_air));
            double eta_a = dyn_dry_air(_T, _P), eta_v = dyn_vapour(_T);
            // For viscosity the mixed values are also the weights.
            return mix_air_vapour(y_vapour(_T, _P, _FL), eta_a, eta_v, eta_a, eta_v) * Dim.Pa * Dim.s;
        }

        /// <summary>
        /// Kinematic viscosity of moist air
        /// </summary>
        public static Dim kin_air(Dim _T, Dim _P, double _FL = 0) {
            // dyn_air and rho_air each run the range check.
            return dyn_air(_T, _P, _FL) / rho_air(_T, _P, _FL);
        }

        /// <summary>
        /// Thermal conductivity of moist air
        /// </summary>
        public static Dim lam_air(Dim _T, Dim _P, double _FL = 0) {
            check_air(_T, _P, _FL, nameof(lam_air));
            // Mason-Saxena: the conductivities are mixed with the viscosity-based factors, so the
            // viscosities are passed as weights.
            double lam = mix_air_vapour(y_vapour(_T, _P, _FL), lam_dry_air(_T, _P), lam_vapour(_T), dyn_dry_air(_T, _P), dyn_vapour(_T));
            return lam * Dim.W / (Dim.m * Dim.K);
        }

        /// <summary>
        /// Prandtl number of moist air
        /// </summary>
        public static double pr_air(Dim _T, Dim _P, double _FL = 0) {
            // Each of the three calls repeats the range check; the quotient is dimensionless.
            return dt.dim2r(dyn_air(_T, _P, _FL) * cp_air(_T, _P, _FL) / lam_air(_T, _P, _FL));
        }

        //-------------------------------------------------------------------------
        /// <summary>
        /// Thermal conductivity of air, Sutherland's law (0.0241 W/(m K) at 0 °C, S = 194 K; no pressure dependence)
        /// </summary>
        public static Dim lam_air_org_(Dim _T, Dim _P) {
            double tr = dt.dim2r(_T / dt.celsius_0);
            // Sutherland's law with T0 = 273.15 K written as a literal while tr uses dt.celsius_0.
            // At 0 °C tr = 1, so the result is exactly 0.0241.
            return 0.0241 * Math.Pow(tr, 1.5) * (1 + 194 / 273.15) / (tr + 194 / 273.15) * Dim.W / (Dim.m * Dim.K);
        }

        /// <summary>
        /// Thermal conductivity of air, Sutherland's law with the part proportional to the density
        /// </summary>
        public static Dim lam_air_mod_(Dim _T, Dim _P) {
            // Adds the same density part as lam_dry_air, in mW/(m K) per kg/m3.
            return lam_air_org_(_T, _P) + lam_air_rho * dt.dim2r(rho_dry_air(_T, _P) / (Dim.kg / Dim.m3)) * Dim.mW / (Dim.m * Dim.K);
        }

        /// <summary>
        /// Dynamic viscosity of air, Sutherland's law (1.716e-5 Pa s at 0 °C, S = 110.4 K; no pressure dependence)
        /// </summary>
        public static Dim dyn_air_org_(Dim _T, Dim _P) {
            double tr = dt.dim2r(_T / dt.celsius_0);
            // At 0 °C this returns exactly 1.716e-5 Pa s.
            return 1.716e-5 * Math.Pow(tr, 1.5) * (1 + 110.4 / 273.15) / (tr + 110.4 / 273.15) * Dim.Pa * Dim.s;
        }

    } // class
} // namespace
