using ns_tools;
using System;
using ts = ns_tools.ts_tools;
using dt = ns_tools.Dim_tools;

namespace ns_wt_calc
{
    public static partial class ts_media_properties {

        // IAPWS-IF97, region 1 (liquid water): exponents I, J and coefficients n of the Gibbs free energy
        static readonly int[] if97_1_I = { 0, 0, 0, 0, 0, 0, 0, 0, 1, 1, 1, 1, 1, 1, 2, 2, 2, 2, 2, 3, 3, 3, 4, 4, 4, 5, 8, 8, 21, 23, 29, 30, 31, 32 };
        /// <summary>
        /// I, J and n are parallel: the entries at one index form one term of the sum, and all
        /// three hold 34 entries.
        /// </summary>
        static readonly int[] if97_1_J = { -2, -1, 0, 1, 2, 3, 4, 5, -9, -7, -1, 0, 1, 3, -3, 0, 1, 3, 17, -4, 0, 6, -5, -2, 10, -8, -11, -6, -29, -31, -38, -39, -40, -41 };
        static readonly double[] if97_1_n = {
            0.14632971213167, -0.84548187169114, -0.37563603672040e1, 0.33855169168385e1, -0.95791963387872, 0.15772038513228,
            -0.16616417199501e-1, 0.81214629983568e-3, 0.28319080123804e-3, -0.60706301565874e-3, -0.18990068218419e-1,
            -0.32529748770505e-1, -0.21841717175414e-1, -0.52838357969930e-4, -0.47184321073267e-3, -0.30001780793026e-3,
            0.47661393906987e-4, -0.44141845330846e-5, -0.72694996297594e-15, -0.31679644845054e-4, -0.28270797985312e-5,
            -0.85205128120103e-9, -0.22425281908000e-5, -0.65171222895601e-6, -0.14341729937924e-12, -0.40516996860117e-6,
            -0.12734301741641e-8, -0.17424871230634e-9, -0.68762131295531e-18, 0.14478307828521e-19, 0.26335781662795e-22,
            -0.11947622640071e-22, 0.18228094581404e-23, -0.93537087292458e-25 };

        //-------------------------------------------------------------------------
        /// <summary>
        /// Density of liquid water after IAPWS-IF97 (region 1), at 1 atm and above 100 °C at saturation pressure;
        /// below 0 °C, where water is met only in glycol mixtures, the values at 0 °C. cp: its specific heat capacity
        /// </summary>
        static Dim if97_water(Dim _TM, out Dim cp) {
            // Below 0 °C the state is clamped, so density and cp are the 0 °C values.
            Dim T = _TM < dt.celsius_0 ? dt.celsius_0 : _TM;
            // Above 100 °C, 1 atm would lie on the steam side; saturation pressure keeps the state
            // liquid.
            Dim p = T > dt.celsius_100 ? p_Dampf(T) : ts.standard_druck;
            // Reduced variables of region 1. At 20 °C tau = 1386 / 293.15, about 4.728; at 1 atm
            // pi is about 0.00613.
            double pi = dt.dim2r(p / (16.53 * Dim.MPa)), tau = dt.dim2r(1386 * Dim.K / T);
            double g_pi = 0, g_tautau = 0;
            for (int i = 0; i < if97_1_n.Length; i++) {
                int I = if97_1_I[i], J = if97_1_J[i];
                // Terms with I = 0 add nothing. Since 7.1 - pi stays positive, the negative power
                // there is finite.
                g_pi -= if97_1_n[i] * I * Math.Pow(7.1 - pi, I - 1) * Math.Pow(tau - 1.222, J);
                // Terms with J = 0 or 1 vanish.
                g_tautau += if97_1_n[i] * Math.Pow(7.1 - pi, I) * J * (J - 1) * Math.Pow(tau - 1.222, J - 2);
            }
            Dim R = 0.461526 * Dim.kJ / (Dim.kg * Dim.K);
            // cp = -R tau² gamma_tautau.
            cp = -R * tau * tau * g_tautau;
            // The specific volume is R T pi gamma_pi / p, and the density is its inverse, about
            // 998 kg/m3 at 20 °C.
            return p / (R * T * pi * g_pi);
        }

        //-------------------------------------------------------------------------
        /// <summary>
        /// Density of liquid water (0 .. 350 °C)
        /// </summary>
        /// <param name="_TM"></param>
        /// <returns></returns>
        public static Dim rho_water(Dim _TM) {
            // Liquid range only; the glycol code calls the unchecked variant below 0 °C.
            dt.check_range(nameof(_TM), _TM, dt.celsius_0, dt.celsius(350), nameof(rho_water));
            return rho_water_unchecked(_TM);
        }

        /// <summary>
        /// Density of liquid water without range check (glycol mixtures)
        /// </summary>
        public static Dim rho_water_unchecked(Dim _TM) {
            return if97_water(_TM, out _);
        }

        //-------------------------------------------------------------------------
        /// <summary>
        /// Specific heat capacity of liquid water (0 .. 350 °C; down to the lowest temperature of the glycol tables
        /// for glycol mixtures)
        /// </summary>
        /// <param name="_TM"></param>
        /// <returns></returns>
        public static Dim cp_water(Dim _TM) {
            // The lower limit comes from the glycol tables; below 0 °C the clamped 0 °C value is
            // returned.
            dt.check_range(nameof(_TM), _TM, glyL_minT(), dt.celsius(350), nameof(cp_water));
            if97_water(_TM, out Dim cp);
            return cp;
        }

        //-------------------------------------------------------------------------
        /// <summary>
        /// Saturation pressure of water, the saturation line of IFC-67 (0 .. 374.15 °C, IPTS-68)
        /// </summary>
        /// <param name="_TD"></param>
        /// <returns></returns>
        public static Dim sat_water_org_(Dim _TD) {
            // th is the temperature over 647.3 K (374.15 °C). At that point x = 0, k = 0 and the
            // exponent is 0, giving exactly 221.2 bar.
            double th = dt.dim2r(_TD / (647.3 * Dim.K)), x = 1 - th;
            double k = ((((-118.9646225 * x + 64.23285504) * x - 168.1706546) * x - 26.08023696) * x - 7.691234564) * x;
            // The last term never exceeds about 6.5e-6 in the exponent.
            double res = Math.Exp(k / (th * (1 + (4.16711732 + 20.9750676 * x) * x)) - x / (1e9 * x * x + 6));
            return res * 221.2 * Dim.bar;
        }

        /// <summary>
        /// Saturation pressure of water vapour over water, below 0 °C over ice: Magnus formula (Sonntag 1990)
        /// </summary>
        /// <param name="_TD"></param>
        /// <returns></returns>
        public static Dim pd_water_org_(Dim _TD) {
            double t = _TD.as_celsius();
            // Over ice below 0 °C, over water above. Both give 611.2 Pa at 0 °C; at 20 °C the
            // water branch gives about 2333 Pa.
            double res = t < 0 ? Math.Exp(22.46 * t / (272.62 + t)) : Math.Exp(17.62 * t / (243.12 + t));
            return res * 611.2 * Dim.Pa;
        }

        /// <summary>
        /// Saturation pressure of water vapour: the modified fit, which p_Dampf took over
        /// </summary>
        /// <param name="_TD"></param>
        /// <returns></returns>
        public static Dim pd_water_mod_(Dim _TD) => p_Dampf(_TD);

    } // class
} // namespace
