namespace ns_wt_calc
{
    public static partial class ts_media_properties {

        //-------------------------------------------------------------------------
        // Frost protection of Antifrogen L (inhibited 1,2-propylene glycol) and Antifrogen N (inhibited
        // ethylene glycol) in water: freezing (ice flake) temperature a_Gly_T [°C] against the glycol
        // content [vol %]. Values of the plain glycol-water solutions after ASHRAE Handbook Fundamentals
        // (freezing points of aqueous propylene / ethylene glycol by volume), interpolated to steps of 5 K.
        public static readonly double[] a_Gly_T = { 0, -5, -10, -15, -20, -25, -30, -35, -40, -45, -50 };
        /// <summary>
        /// Entry i is the content that freezes at a_Gly_T[i]; e.g. 38.4 vol % of L freezes at -20
        /// °C. All three arrays hold 11 entries and rise or fall strictly.
        /// </summary>
        public static readonly double[] a_GlyL_Proz = { 0, 14.2, 25.0, 32.5, 38.4, 43.2, 47.2, 50.8, 54.0, 56.8, 59.4 };
        /// <summary>
        /// Same indexing as the L column. At equal protection N needs less glycol, e.g. 34.9 vol %
        /// at -20 °C.
        /// </summary>
        public static readonly double[] a_GlyN_Proz = { 0, 12.7, 21.7, 28.9, 34.9, 40.2, 44.6, 48.4, 51.9, 55.5, 59.1 };

        //-------------------------------------------------------------------------
        // Saturation pressure of water a_pd_p [bar] at a_pd_t [°C] from 200 °C to the critical point, after the
        // saturation line of IFC-67 (the IAPS formulation for industrial use, IPTS-68 temperatures), which the fits
        // of p_Dampf below 200 °C and the reference values of self_test follow; IAPWS-IF97 lies up to 0.06 % lower.
        public static readonly double[] a_pd_t = {
            200, 205, 210, 215, 220, 225, 230, 235, 240, 245, 250, 255, 260, 265, 270, 275, 280, 285,
            290, 295, 300, 305, 310, 315, 320, 325, 330, 335, 340, 345, 350, 355, 360, 365, 370, 374.15 };
        /// <summary>
        /// In bar, one entry per a_pd_t (36 each). The last step is only 4.15 K and ends at the
        /// critical point, 221.2 bar, the same value sat_water_org_ scales with.
        /// </summary>
        public static readonly double[] a_pd_p = {
            15.549, 17.243, 19.077, 21.06, 23.198, 25.501, 27.976, 30.632, 33.478, 36.523, 39.776, 43.246,
            46.943, 50.877, 55.058, 59.496, 64.202, 69.186, 74.461, 80.037, 85.927, 92.144, 98.7, 105.61,
            112.89, 120.56, 128.63, 137.12, 146.05, 155.45, 165.35, 175.77, 186.75, 198.33, 210.54, 221.2 };

        //-------------------------------------------------------------------------
        // Density of saturated steam a_rho_dampf [kg/m3] (1/v'') at the pressure a_p_dampf [bar]: up to 200 bar the
        // steam table values that self_test quotes (within 0.2 % of IAPWS-95), above after IAPWS-95 up to its
        // critical point (220.64 bar, 322 kg/m3).
        public static readonly double[] a_p_dampf = {
            0.01, 0.02, 0.03, 0.04, 0.05, 0.07, 0.1, 0.2, 0.3, 0.4, 0.5, 0.7, 1, 1.5, 2, 3, 5, 7, 10, 12, 15,
            20, 30, 50, 70, 100, 120, 150, 200, 210, 215, 220, 220.64 };
        /// <summary>
        /// One density per a_p_dampf entry (33 each). The pressure steps are uneven and end at the
        /// critical point.
        /// </summary>
        public static readonly double[] a_rho_dampf = {
            0.007739, 0.01492, 0.0219, 0.02873, 0.03547, 0.04871, 0.06814, 0.1307, 0.1912, 0.2504, 0.3086,
            0.4229, 0.5904, 0.8628, 1.129, 1.651, 2.669, 3.667, 5.147, 6.127, 7.596,
            10.05, 15.01, 25.36, 36.53, 55.43, 70.01, 96.71, 170.2, 200.2, 223.5, 274.2, 322 };

    } // class
} // namespace
