/*
 * Reference tables of saturated refrigerant properties on one grid of 13 temperatures, -40 to 80
 * °C in steps of 10 K. They are kept as parallel arrays, where index i of every array belongs to
 * a_T_R22[i]. R22 and R134a have one array per property. Further media go into
 * a_check_create_solkane, where each to_check_solkane pairs a factory delegate c with a to_solkane
 * table s of the same layout.
 */
using ns_tools;

namespace ns_wt_calc
{
    public static partial class ts_media_properties
    {
        // Saturated refrigerants for self_test, from the reference equations of state as tabulated by NIST
        // (R12: Marx et al. 1992, R22: Kamei et al. 1995, R134a: Tillner-Roth & Baehr 1994), enthalpy after IIR
        // (h' = 200 kJ/kg at 0 °C): T [°C], p [bar], rho1 [kg/l], rho2 [kg/m3], h1, h2, r [kJ/kg].
        static readonly double[] a_T_R22 = { -40, -30, -20, -10, 0, 10, 20, 30, 40, 50, 60, 70, 80 };
        /// <summary>
        /// Every array here must keep 13 entries in the order of a_T_R22, since values are matched
        /// by index alone.
        /// </summary>
        static readonly double[] a_p_R22 = { 1.052, 1.639, 2.453, 3.548, 4.98, 6.809, 9.1, 11.92, 15.34, 19.43, 24.27, 29.97, 36.64 };
        static readonly double[] a_rho1_R22 = { 1.4068, 1.3772, 1.3465, 1.3147, 1.2815, 1.2467, 1.2099, 1.1707, 1.1285, 1.0823, 1.0304, 0.9697, 0.8937 };
        static readonly double[] a_rho2_R22 = { 4.873, 7.379, 10.79, 15.32, 21.23, 28.82, 38.48, 50.7, 66.19, 85.95, 111.6, 146, 195.4 };
        static readonly double[] a_h1_R22 = { 154.9, 165.9, 177.0, 188.4, 200.0, 211.9, 224.1, 236.6, 249.6, 263.2, 277.6, 293.1, 310.4 };
        static readonly double[] a_h2_R22 = { 388.1, 392.7, 397.1, 401.2, 405.0, 408.6, 411.7, 414.3, 416.2, 417.4, 417.5, 416.1, 412.0 };
        /// <summary>
        /// r is the latent heat h2 - h1 to within rounding: at 0 °C, 405.0 - 200.0 = 205.0.
        /// </summary>
        static readonly double[] a_r_R22 = { 233.2, 226.8, 220.0, 212.8, 205.0, 196.7, 187.6, 177.6, 166.6, 154.2, 139.9, 123.0, 101.6 };

        /// <summary>
        /// This assigns the same array object, not a copy, so R134a and R22 share one temperature
        /// grid and a change to either one changes both.
        /// </summary>
        static readonly double[] a_T_R134a = a_T_R22;
        static readonly double[] a_p_R134a = { 0.5121, 0.8438, 1.327, 2.006, 2.928, 4.146, 5.717, 7.702, 10.17, 13.18, 16.82, 21.17, 26.33 };
        static readonly double[] a_rho1_R134a = { 1.4177, 1.3884, 1.3583, 1.3271, 1.2948, 1.2610, 1.2253, 1.1875, 1.1467, 1.1023, 1.0529, 0.9962, 0.9282 };
        static readonly double[] a_rho2_R134a = { 2.769, 4.426, 6.784, 10.04, 14.43, 20.23, 27.78, 37.54, 50.09, 66.27, 87.38, 115.6, 155.1 };
        static readonly double[] a_h1_R134a = { 148.1, 160.8, 173.6, 186.7, 200.0, 213.6, 227.5, 241.7, 256.4, 271.6, 287.5, 304.3, 322.4 };
        static readonly double[] a_h2_R134a = { 374.0, 380.3, 386.6, 392.7, 398.6, 404.3, 409.7, 414.8, 419.4, 423.4, 426.6, 428.6, 428.8 };
        /// <summary>
        /// Here too r = h2 - h1: at -40 °C, 374.0 - 148.1 = 225.9.
        /// </summary>
        static readonly double[] a_r_R134a = { 225.9, 219.5, 212.9, 206.0, 198.6, 190.7, 182.3, 173.1, 163.0, 151.8, 139.1, 124.4, 106.4 };

        /// <summary>
        /// The R12 entry below uses this array for both p1 and p2, so its liquid and vapour
        /// pressures are equal point by point.
        /// </summary>
        static readonly double[] a_p_R12 = { 0.6409, 1.003, 1.507, 2.188, 3.081, 4.227, 5.664, 7.437, 9.588, 12.17, 15.22, 18.8, 22.97 };

        // further refrigerant tables in the layout of the Solkane tables, each with the class it checks
        static readonly to_check_solkane[] a_check_create_solkane = {
            new to_check_solkane {
                // c holds the generic method as a delegate, so the to_R12 object to compare is
                // only obtained when the check runs. t reuses a_T_R22, and r again equals h2 - h1
                // within 0.1 kJ/kg: at 0 °C, 352.8 - 200.0 = 152.8.
                c = ts_tools.create_object<to_R12>,
                s = new to_solkane {
                    t = a_T_R22, p1 = a_p_R12, p2 = a_p_R12,
                    rho1 = new[] { 1.5165, 1.4877, 1.4581, 1.4276, 1.3961, 1.3632, 1.3289, 1.2927, 1.2543, 1.2130, 1.1681, 1.1183, 1.0614 },
                    rho2 = new[] { 4.108, 6.228, 9.109, 12.92, 17.87, 24.18, 32.13, 42.07, 54.42, 69.77, 88.97, 113.3, 144.8 },
                    h1 = new[] { 163.9, 172.7, 181.6, 190.7, 200.0, 209.5, 219.1, 229.0, 239.2, 249.7, 260.6, 271.9, 283.9 },
                    h2 = new[] { 334.2, 338.9, 343.7, 348.3, 352.8, 357.2, 361.4, 365.3, 369.0, 372.2, 375.0, 377.2, 378.5 },
                    r = new[] { 170.3, 166.3, 162.0, 157.6, 152.8, 147.7, 142.2, 136.3, 129.7, 122.5, 114.5, 105.3, 94.5 },
                    },
                },
            };
    }
}
