/*
 * Checks the media property functions against reference numbers for air, water, steam, antifreeze
 * mixtures, thermal oils and refrigerants. Most blocks reset the shared worst_delta, pick a
 * tolerance, then call check_factor on pairs of values. Each pair is either a computed value and a
 * tabulated one, or two formulas that should agree. Several loops also test round trips, such as
 * temperature to pressure and back, or volume fraction to temperature and back. Quantities carry
 * units through Dim, so every expected number is a plain literal times unit constants such as bar,
 * kPa or kJ / kg. The oil, refrigerant and table-driven refrigerant checks near the end do not
 * reset worst_delta.
 */
using ns_tools;
using static ns_tools.Dim;
using static ns_tools.Dim_tools;
using static ns_tools.ts_tools;


namespace ns_wt_calc
{
    public static partial class ts_media_properties
    {
        /// <summary>
        /// Takes no input and returns nothing. Its whole effect is the checks it triggers and the
        /// debug lines it writes. The blocks run top to bottom and share worst_delta, which is not
        /// declared in this method. Moving a block that does not reset worst_delta therefore
        /// changes what a later print reports.
        /// </summary>
        public static void self_test()
        {
            // Set to true, so the antifrogen loop further down runs. Setting it false skips that
            // whole loop, but the "ok" line that follows the loop is still written.
            const bool generate_from_download_talvirex = true;

            {
                // a_create_medium holds factory delegates. Calling each one builds a fresh medium,
                // so the range check runs once per registered medium.
                foreach (var f in a_create_medium)
                {
                    to_medium_ m = f();
                    // Requires a non-empty temperature range: minT must be strictly below maxT,
                    // and equal limits fail as well.
                    ts_tools.assert(m.minT() < m.maxT(), "");
                }
            }

            {
                // Air at factor 1 and 100 kPa. The references rise by nearly three orders of
                // magnitude, from 0.00382 at 0 °C to 3.40097 at 95 °C.
                worst_delta = 0;
                // This tolerance goes to every check_factor call in the block. Later blocks each
                // choose their own, from 1E-10 for exact round trips up to 0.05 for the loosest
                // comparison.
                double exspected_accuracy = 0.0006;
                // x_air takes a temperature, a total pressure and a factor. The references here
                // are plain numbers without a unit attached.
                check_factor(x_air(celsius_0, 100 * kPa, 1), 0.00382, exspected_accuracy);
                check_factor(x_air(celsius(20), 100 * kPa, 1), 0.01489, exspected_accuracy);
                check_factor(x_air(celsius(40), 100 * kPa, 1), 0.04955, exspected_accuracy);
                check_factor(x_air(celsius(60), 100 * kPa, 1), 0.15475, exspected_accuracy);
                check_factor(x_air(celsius(80), 100 * kPa, 1), 0.55982, exspected_accuracy);
                // At 95 °C the saturation pressure tabulated further down is 84530 Pa. That leaves
                // only about 15.5 kPa of the 100 kPa for dry air, which is why the ratio exceeds 3
                // here.
                check_factor(x_air(celsius(95), 100 * kPa, 1), 3.40097, exspected_accuracy);
                // The summary line is written only when worst_delta is still zero after the
                // block's checks.
                if (worst_delta == 0) System.Diagnostics.Debug.WriteLine($"  x_air f=1 max={worst_delta:g3}");
            }

            {
                // At factor 0.1 the references are close to one tenth of the factor-1 values at
                // the same temperature. For example, 0.00038 against 0.00382 at 0 °C, and 0.00146
                // against 0.01489 at 20 °C. The tolerance is ten times that of the factor-1 block.
                worst_delta = 0;
                double exspected_accuracy = 0.006;
                check_factor(x_air(celsius_0, 100 * kPa, 0.1), 0.00038, exspected_accuracy);
                check_factor(x_air(celsius(10), 100 * kPa, 0.1), 0.00076, exspected_accuracy);
                check_factor(x_air(celsius(20), 100 * kPa, 0.1), 0.00146, exspected_accuracy);
                check_factor(x_air(celsius(30), 100 * kPa, 0.1), 0.00265, exspected_accuracy);
                check_factor(x_air(celsius(40), 100 * kPa, 0.1), 0.00462, exspected_accuracy);
                check_factor(x_air(celsius(50), 100 * kPa, 0.1), 0.00777, exspected_accuracy);
                if (worst_delta == 0) System.Diagnostics.Debug.WriteLine($"  x_air f=0.1 max={worst_delta:g3}");
            }

            {
                // At factor 0.5 the 0 °C reference, 0.00191, is half of 0.00382. The gap from
                // exact proportionality grows with temperature: 0.00736 at 20 °C, against half of
                // 0.01489, which is 0.007445.
                worst_delta = 0;
                double exspected_accuracy = 0.003;
                check_factor(x_air(celsius_0, 100 * kPa, 0.5), 0.00191, exspected_accuracy);
                check_factor(x_air(celsius(10), 100 * kPa, 0.5), 0.00383, exspected_accuracy);
                check_factor(x_air(celsius(20), 100 * kPa, 0.5), 0.00736, exspected_accuracy);
                check_factor(x_air(celsius(30), 100 * kPa, 0.5), 0.0135, exspected_accuracy);
                check_factor(x_air(celsius(40), 100 * kPa, 0.5), 0.0238, exspected_accuracy);
                check_factor(x_air(celsius(50), 100 * kPa, 0.5), 0.0409, exspected_accuracy);
                if (worst_delta == 0) System.Diagnostics.Debug.WriteLine($"  x_air f=0.5 max={worst_delta:g3}");
            }

            {
                // This is a round trip with tolerance 1E-10. Turning factor f into a ratio with
                // x_air and back with f_air must return f, so the two functions have to stay exact
                // inverses of each other.
                worst_delta = 0;
                double exspected_accuracy = 1E-10;
                // f steps by 0.1 from 0. Ten additions of 0.1 in double arithmetic give slightly
                // less than 1, so the loop also makes a last pass near f = 1, which is eleven
                // values in all.
                for (double f = 0; f <= 1; f += 0.1)
                {
                    // Temperatures run from −20 °C to 90 °C in 5 K steps, 23 values. The strict
                    // bound excludes 95 °C.
                    for (double t = -20; t < 95; t += 5)
                    {
                        Dim T = celsius(t);
                        // p counts in hPa from 1 to 11901 in steps of 100. That is 120 pressures,
                        // from 0.1 kPa up to about 1.19 MPa.
                        for (double p = 1; p < 12000; p += 100)
                        {
                            Dim P = p * hPa;
                            // A point is skipped unless the total pressure exceeds p_Dampf(T), so
                            // only states with pressure above the vapour pressure at T are tested.
                            // At 90 °C, for example, the lowest pressures, starting with 1 hPa,
                            // are skipped.
                            if (P > p_Dampf(T)) check_factor(f_air(T, P, x_air(T, P, f)), f, exspected_accuracy);
                        }
                    }
                }
                if (worst_delta == 0) System.Diagnostics.Debug.WriteLine($"  x_air f_air p_Dampf max={worst_delta:g3}");
            }

            {
                // This block checks dry-air density. The two-argument rho_air is compared with the
                // ideal gas law, bar / (luft_gaskonst · T), at 0 °C and 95 °C. At 95 °C it is also
                // compared with the three-argument form at factor 0, which ties the two-argument
                // form to dry air.
                worst_delta = 0;
                double exspected_accuracy = 0.007;
                // 1.2756 kg/m3 at 0 °C and 1 bar is the dry-air reference. The factor-1 row at the
                // same state expects 1.27 kg/m3, slightly less.
                check_factor(rho_air(celsius_0, 1 * bar), 1.2756 * kg / m3, exspected_accuracy);
                check_factor(rho_air(celsius_0, 1 * bar), bar / (luft_gaskonst * celsius_0), exspected_accuracy);
                check_factor(rho_air(celsius(95), 1 * bar), bar / (luft_gaskonst * celsius(95)), exspected_accuracy);
                check_factor(rho_air(celsius(95), 1 * bar), rho_air(celsius(95), 1 * bar, 0), exspected_accuracy);
                // Saturated-air density falls from 1.27 kg/m3 at 0 °C to 0.64 kg/m3 at 95 °C. Dry
                // air alone would only drop with 1/T, giving 1.2756 · 273 / 368 ≈ 0.95 kg/m3 at 95
                // °C.
                check_factor(rho_air(celsius_0, 1 * bar, 1), 1.27 * kg / m3, exspected_accuracy);
                check_factor(rho_air(celsius(20), 1 * bar, 1), 1.18 * kg / m3, exspected_accuracy);
                check_factor(rho_air(celsius(40), 1 * bar, 1), 1.08 * kg / m3, exspected_accuracy);
                check_factor(rho_air(celsius(60), 1 * bar, 1), 0.97 * kg / m3, exspected_accuracy);
                check_factor(rho_air(celsius(80), 1 * bar, 1), 0.81 * kg / m3, exspected_accuracy);
                check_factor(rho_air(celsius(95), 1 * bar, 1), 0.64 * kg / m3, exspected_accuracy);
                if (worst_delta == 0) System.Diagnostics.Debug.WriteLine($"  rho_air max={worst_delta:g3}");
            }
            {
                // These v_air references are not the reciprocal of the rho_air ones: 1 / 0.64 ≈
                // 1.56 m3/kg, yet 95 °C expects 6.834 m3/kg. That value agrees with 287 · 368 /
                // (100000 − 84530) ≈ 6.83 m3/kg, a volume per kilogram of dry air at its partial
                // pressure.
                worst_delta = 0;
                double exspected_accuracy = 0.0006;
                check_factor(v_air(celsius_0, 1 * bar, 1), 0.789 * m3 / kg, exspected_accuracy);
                check_factor(v_air(celsius(20), 1 * bar, 1), 0.862 * m3 / kg, exspected_accuracy);
                check_factor(v_air(celsius(40), 1 * bar, 1), 0.971 * m3 / kg, exspected_accuracy);
                check_factor(v_air(celsius(60), 1 * bar, 1), 1.194 * m3 / kg, exspected_accuracy);
                check_factor(v_air(celsius(80), 1 * bar, 1), 1.926 * m3 / kg, exspected_accuracy);
                check_factor(v_air(celsius(95), 1 * bar, 1), 6.834 * m3 / kg, exspected_accuracy);
                if (worst_delta == 0) System.Diagnostics.Debug.WriteLine($"  v_air max={worst_delta:g3}");
            }
            {
                // This block checks dry-air cp at 1 bar. The tolerance is 0.003 for −20 °C, then
                // 0.001 from 0 °C to 200 °C. Each temperature is tested both without and with an
                // explicit factor 0, which ties the two-argument form to dry air.
                worst_delta = 0;
                double exspected_accuracy = 0.003;
                check_factor(cp_air(celsius(-20), 1 * bar), 1007 * (J / kg / K), exspected_accuracy);
                check_factor(cp_air(celsius(-20), 1 * bar, 0), 1007 * (J / kg / K), exspected_accuracy);
                // Each reset inside the block discards what the previous group left in
                // worst_delta. The final print therefore reflects only the last group.
                worst_delta = 0;
                exspected_accuracy = 0.001;
                check_factor(cp_air(celsius_0, 1 * bar), 1006 * (J / kg / K), exspected_accuracy);
                check_factor(cp_air(celsius(25), 1 * bar), 1007 * (J / kg / K), exspected_accuracy);
                check_factor(cp_air(celsius_100, 1 * bar), 1012 * (J / kg / K), exspected_accuracy);
                check_factor(cp_air(celsius(200), 1 * bar), 1026 * (J / kg / K), exspected_accuracy);
                check_factor(cp_air(celsius_0, 1 * bar, 0), 1006 * (J / kg / K), exspected_accuracy);
                check_factor(cp_air(celsius(25), 1 * bar, 0), 1007 * (J / kg / K), exspected_accuracy);
                check_factor(cp_air(celsius_100, 1 * bar, 0), 1012 * (J / kg / K), exspected_accuracy);
                check_factor(cp_air(celsius(200), 1 * bar, 0), 1026 * (J / kg / K), exspected_accuracy);
                // These are higher pressures at factor 0, with a looser 0.021 tolerance. At 0 °C
                // the references rise with pressure (1006, 1015, 1026 J/(kg·K) for 0.1, 0.5 and 1
                // MPa), while at 200 °C they barely move (1026, 1028, 1030).
                worst_delta = 0;
                exspected_accuracy = 0.021;
                check_factor(cp_air(celsius_0, 0.5 * MPa, 0), 1015 * (J / kg / K), exspected_accuracy);
                check_factor(cp_air(celsius_100, 0.5 * MPa, 0), 1015 * (J / kg / K), exspected_accuracy);
                check_factor(cp_air(celsius(200), 0.5 * MPa, 0), 1028 * (J / kg / K), exspected_accuracy);
                check_factor(cp_air(celsius_0, 1 * MPa, 0), 1026 * (J / kg / K), exspected_accuracy);
                check_factor(cp_air(celsius_100, 1 * MPa, 0), 1020 * (J / kg / K), exspected_accuracy);
                check_factor(cp_air(celsius(200), 1 * MPa, 0), 1030 * (J / kg / K), exspected_accuracy);
                if (worst_delta == 0) System.Diagnostics.Debug.WriteLine($"  cp_air max={worst_delta:g3}");
            }

            {
                worst_delta = 0;
                double exspected_accuracy = 0.000;
                check_factor(cp_air(celsius_0, 1 * bar, 1), 0.000 * (J / kg / K), exspected_accuracy);
                check_factor(cp_air(celsius(25), 1 * bar, 1), 0.000 * (J / kg / K), exspected_accuracy);
                if (worst_delta == 0) System.Diagnostics.Debug.WriteLine($"  cp_air f=1 max={worst_delta:g3}");
            }

            {
                // Moist-air enthalpy is evaluated with cp_air taken for the same state, and every
                // row uses the same fifth argument of 20 °C. The saturated references climb from
                // 9600 J/kg at 0 °C to 9202700 J/kg at 95 °C. That is about a thousandfold, in
                // step with the x_air references above.
                worst_delta = 0;
                double exspected_accuracy = 0.030;
                // The cp passed in must describe the same temperature, pressure and factor as the
                // first three arguments; each row builds it from the same values.
                check_factor(h_Luft(celsius_0, 1 * bar, 1, cp_air(celsius_0, 1 * bar, 1), celsius(20)), 9600 * (J / kg), exspected_accuracy);
                check_factor(h_Luft(celsius(20), 1 * bar, 1, cp_air(celsius(20), 1 * bar, 1), celsius(20)), 58000 * (J / kg), exspected_accuracy);
                check_factor(h_Luft(celsius(40), 1 * bar, 1, cp_air(celsius(40), 1 * bar, 1), celsius(20)), 168000 * (J / kg), exspected_accuracy);
                check_factor(h_Luft(celsius(60), 1 * bar, 1, cp_air(celsius(60), 1 * bar, 1), celsius(20)), 464900 * (J / kg), exspected_accuracy);
                check_factor(h_Luft(celsius(80), 1 * bar, 1, cp_air(celsius(80), 1 * bar, 1), celsius(20)), 1564200 * (J / kg), exspected_accuracy);
                check_factor(h_Luft(celsius(95), 1 * bar, 1, cp_air(celsius(95), 1 * bar, 1), celsius(20)), 9202700 * (J / kg), exspected_accuracy);
                if (worst_delta == 0) System.Diagnostics.Debug.WriteLine($"  h_Luft f=1 max={worst_delta:g3}");
            }
            {
                // At factor 0.1 the 0 °C reference, 950 J/kg, is about one tenth of the saturated
                // 9600 J/kg, the same proportion seen in the x_air references. The rows stop at 50
                // °C and leave out 40 °C.
                worst_delta = 0;
                double exspected_accuracy = 0.016;
                check_factor(h_Luft(celsius_0, 1 * bar, 0.1, cp_air(celsius_0, 1 * bar, 0.1), celsius(20)), 950 * (J / kg), exspected_accuracy);
                check_factor(h_Luft(celsius(10), 1 * bar, 0.1, cp_air(celsius(10), 1 * bar, 0.1), celsius(20)), 12000 * (J / kg), exspected_accuracy);
                check_factor(h_Luft(celsius(20), 1 * bar, 0.1, cp_air(celsius(20), 1 * bar, 0.1), celsius(20)), 23900 * (J / kg), exspected_accuracy);
                check_factor(h_Luft(celsius(30), 1 * bar, 0.1, cp_air(celsius(30), 1 * bar, 0.1), celsius(20)), 37100 * (J / kg), exspected_accuracy);
                check_factor(h_Luft(celsius(50), 1 * bar, 0.1, cp_air(celsius(50), 1 * bar, 0.1), celsius(20)), 70700 * (J / kg), exspected_accuracy);
                if (worst_delta == 0) System.Diagnostics.Debug.WriteLine($"  h_Luft f=0.1 max={worst_delta:g3}");
            }
            {
                // At factor 0.5 the 0 °C reference, 4770 J/kg, is roughly half of the saturated
                // 9600 J/kg. Six temperatures up to 50 °C are checked against a 0.020 tolerance.
                worst_delta = 0;
                double exspected_accuracy = 0.020;
                check_factor(h_Luft(celsius_0, 1 * bar, 0.5, cp_air(celsius_0, 1 * bar, 0.5), celsius(20)), 4770 * (J / kg), exspected_accuracy);
                check_factor(h_Luft(celsius(10), 1 * bar, 0.5, cp_air(celsius(10), 1 * bar, 0.5), celsius(20)), 19800 * (J / kg), exspected_accuracy);
                check_factor(h_Luft(celsius(20), 1 * bar, 0.5, cp_air(celsius(20), 1 * bar, 0.5), celsius(20)), 38900 * (J / kg), exspected_accuracy);
                check_factor(h_Luft(celsius(30), 1 * bar, 0.5, cp_air(celsius(30), 1 * bar, 0.5), celsius(20)), 64800 * (J / kg), exspected_accuracy);
                check_factor(h_Luft(celsius(40), 1 * bar, 0.5, cp_air(celsius(40), 1 * bar, 0.5), celsius(20)), 101800 * (J / kg), exspected_accuracy);
                check_factor(h_Luft(celsius(50), 1 * bar, 0.5, cp_air(celsius(50), 1 * bar, 0.5), celsius(20)), 156600 * (J / kg), exspected_accuracy);
                if (worst_delta == 0) System.Diagnostics.Debug.WriteLine($"  h_Luft f=0.5 max={worst_delta:g3}");
            }

            {
                // The same ten conductivity points serve lam_air_org_, lam_air_mod_ and lam_air,
                // with tolerances 0.040, 0.021 and 0.002. The three blocks thus record how closely
                // each variant reproduces one table. −20 °C appears only at 0.1 MPa.
                worst_delta = 0;
                double exspected_accuracy = 0.040;
                // mW / m / K keeps the literal in milliwatts: 22.63 mW/(m·K) is 0.02263 W/(m·K).
                check_factor(lam_air_org_(celsius(-20), 0.1 * MPa), 22.63 * (mW / m / K), exspected_accuracy);
                check_factor(lam_air_org_(celsius_0, 0.1 * MPa), 24.18 * (mW / m / K), exspected_accuracy);
                check_factor(lam_air_org_(celsius_100, 0.1 * MPa), 31.39 * (mW / m / K), exspected_accuracy);
                check_factor(lam_air_org_(celsius(200), 0.1 * MPa), 37.95 * (mW / m / K), exspected_accuracy);
                check_factor(lam_air_org_(celsius_0, 0.5 * MPa), 24.4 * (mW / m / K), exspected_accuracy);
                check_factor(lam_air_org_(celsius_100, 0.5 * MPa), 31.55 * (mW / m / K), exspected_accuracy);
                check_factor(lam_air_org_(celsius(200), 0.5 * MPa), 38.08 * (mW / m / K), exspected_accuracy);
                check_factor(lam_air_org_(celsius_0, 1 * MPa), 24.68 * (mW / m / K), exspected_accuracy);
                check_factor(lam_air_org_(celsius_100, 1 * MPa), 31.76 * (mW / m / K), exspected_accuracy);
                check_factor(lam_air_org_(celsius(200), 1 * MPa), 38.23 * (mW / m / K), exspected_accuracy);
                if (worst_delta == 0) System.Diagnostics.Debug.WriteLine($"  lam_air_org_ max={worst_delta:g3}");
            }

            {
                // Identical points to the block above, with the tolerance narrowed from 0.040 to
                // 0.021 for the modified variant.
                worst_delta = 0;
                double exspected_accuracy = 0.021;
                check_factor(lam_air_mod_(celsius(-20), 0.1 * MPa), 22.63 * (mW / m / K), exspected_accuracy);
                check_factor(lam_air_mod_(celsius_0, 0.1 * MPa), 24.18 * (mW / m / K), exspected_accuracy);
                check_factor(lam_air_mod_(celsius_100, 0.1 * MPa), 31.39 * (mW / m / K), exspected_accuracy);
                check_factor(lam_air_mod_(celsius(200), 0.1 * MPa), 37.95 * (mW / m / K), exspected_accuracy);
                check_factor(lam_air_mod_(celsius_0, 0.5 * MPa), 24.4 * (mW / m / K), exspected_accuracy);
                check_factor(lam_air_mod_(celsius_100, 0.5 * MPa), 31.55 * (mW / m / K), exspected_accuracy);
                check_factor(lam_air_mod_(celsius(200), 0.5 * MPa), 38.08 * (mW / m / K), exspected_accuracy);
                check_factor(lam_air_mod_(celsius_0, 1 * MPa), 24.68 * (mW / m / K), exspected_accuracy);
                check_factor(lam_air_mod_(celsius_100, 1 * MPa), 31.76 * (mW / m / K), exspected_accuracy);
                check_factor(lam_air_mod_(celsius(200), 1 * MPa), 38.23 * (mW / m / K), exspected_accuracy);
                if (worst_delta == 0) System.Diagnostics.Debug.WriteLine($"  lam_air_mod_ max={worst_delta:g3}");
            }

            {
                // The plain lam_air is held to 0.002 on the same ten points, the tightest of the
                // three conductivity blocks.
                worst_delta = 0;
                double exspected_accuracy = 0.002;
                check_factor(lam_air(celsius(-20), 0.1 * MPa), 22.63 * (mW / m / K), exspected_accuracy);
                check_factor(lam_air(celsius_0, 0.1 * MPa), 24.18 * (mW / m / K), exspected_accuracy);
                check_factor(lam_air(celsius_100, 0.1 * MPa), 31.39 * (mW / m / K), exspected_accuracy);
                check_factor(lam_air(celsius(200), 0.1 * MPa), 37.95 * (mW / m / K), exspected_accuracy);
                check_factor(lam_air(celsius_0, 0.5 * MPa), 24.4 * (mW / m / K), exspected_accuracy);
                check_factor(lam_air(celsius_100, 0.5 * MPa), 31.55 * (mW / m / K), exspected_accuracy);
                check_factor(lam_air(celsius(200), 0.5 * MPa), 38.08 * (mW / m / K), exspected_accuracy);
                check_factor(lam_air(celsius_0, 1 * MPa), 24.68 * (mW / m / K), exspected_accuracy);
                check_factor(lam_air(celsius_100, 1 * MPa), 31.76 * (mW / m / K), exspected_accuracy);
                check_factor(lam_air(celsius(200), 1 * MPa), 38.23 * (mW / m / K), exspected_accuracy);
                if (worst_delta == 0) System.Diagnostics.Debug.WriteLine($"  lam_air max={worst_delta:g3}");
            }

            {
                // Air viscosity barely depends on pressure: at 0 °C the references are 1.724,
                // 1.729 and 1.736 E-5 Pa·s for 0.1, 0.5 and 1 MPa. dyn_air_org_ is allowed 0.020
                // here, and dyn_air below gets 0.004.
                worst_delta = 0;
                double exspected_accuracy = 0.020;
                check_factor(dyn_air_org_(celsius(-20), 0.1 * MPa), 1.622E-5 * (Pa * s), exspected_accuracy);
                check_factor(dyn_air_org_(celsius_0, 0.1 * MPa), 1.724E-5 * (Pa * s), exspected_accuracy);
                check_factor(dyn_air_org_(celsius_100, 0.1 * MPa), 2.194E-5 * (Pa * s), exspected_accuracy);
                check_factor(dyn_air_org_(celsius(200), 0.1 * MPa), 2.609E-5 * (Pa * s), exspected_accuracy);
                check_factor(dyn_air_org_(celsius_0, 0.5 * MPa), 1.729E-5 * (Pa * s), exspected_accuracy);
                check_factor(dyn_air_org_(celsius_100, 0.5 * MPa), 2.197E-5 * (Pa * s), exspected_accuracy);
                check_factor(dyn_air_org_(celsius(200), 0.5 * MPa), 2.612E-5 * (Pa * s), exspected_accuracy);
                check_factor(dyn_air_org_(celsius_0, 1 * MPa), 1.736E-5 * (Pa * s), exspected_accuracy);
                check_factor(dyn_air_org_(celsius_100, 1 * MPa), 2.202E-5 * (Pa * s), exspected_accuracy);
                check_factor(dyn_air_org_(celsius(200), 1 * MPa), 2.615E-5 * (Pa * s), exspected_accuracy);
                if (worst_delta == 0) System.Diagnostics.Debug.WriteLine($"  dyn_air_org_ max={worst_delta:g3}");
            }

            {
                // Same ten viscosity points as for dyn_air_org_, with the tighter 0.004 bound.
                worst_delta = 0;
                double exspected_accuracy = 0.004;
                check_factor(dyn_air(celsius(-20), 0.1 * MPa), 1.622E-5 * (Pa * s), exspected_accuracy);
                check_factor(dyn_air(celsius_0, 0.1 * MPa), 1.724E-5 * (Pa * s), exspected_accuracy);
                check_factor(dyn_air(celsius_100, 0.1 * MPa), 2.194E-5 * (Pa * s), exspected_accuracy);
                check_factor(dyn_air(celsius(200), 0.1 * MPa), 2.609E-5 * (Pa * s), exspected_accuracy);
                check_factor(dyn_air(celsius_0, 0.5 * MPa), 1.729E-5 * (Pa * s), exspected_accuracy);
                check_factor(dyn_air(celsius_100, 0.5 * MPa), 2.197E-5 * (Pa * s), exspected_accuracy);
                check_factor(dyn_air(celsius(200), 0.5 * MPa), 2.612E-5 * (Pa * s), exspected_accuracy);
                check_factor(dyn_air(celsius_0, 1 * MPa), 1.736E-5 * (Pa * s), exspected_accuracy);
                check_factor(dyn_air(celsius_100, 1 * MPa), 2.202E-5 * (Pa * s), exspected_accuracy);
                check_factor(dyn_air(celsius(200), 1 * MPa), 2.615E-5 * (Pa * s), exspected_accuracy);
                if (worst_delta == 0) System.Diagnostics.Debug.WriteLine($"  dyn_air max={worst_delta:g3}");
            }

            {
                // Kinematic viscosity is dynamic viscosity over density. At 0 °C and 0.1 MPa,
                // 1.724E-5 / 1.2756 ≈ 1.352E-5 m2/s, matching the reference. Density grows with
                // pressure, so the 0.5 MPa value, 2.706E-6, is about a fifth of that.
                worst_delta = 0;
                double exspected_accuracy = 0.0091;
                check_factor(kin_air(celsius(-20), 0.1 * MPa), 1.178E-5 * (m2 / s), exspected_accuracy);
                check_factor(kin_air(celsius_0, 0.1 * MPa), 1.352E-5 * (m2 / s), exspected_accuracy);
                check_factor(kin_air(celsius_100, 0.1 * MPa), 2.351E-5 * (m2 / s), exspected_accuracy);
                check_factor(kin_air(celsius(200), 0.1 * MPa), 3.547E-5 * (m2 / s), exspected_accuracy);
                check_factor(kin_air(celsius_0, 0.5 * MPa), 2.706E-6 * (m2 / s), exspected_accuracy);
                check_factor(kin_air(celsius_100, 0.5 * MPa), 4.712E-6 * (m2 / s), exspected_accuracy);
                check_factor(kin_air(celsius(200), 0.5 * MPa), 7.109E-6 * (m2 / s), exspected_accuracy);
                check_factor(kin_air(celsius_0, 1 * MPa), 1.354E-6 * (m2 / s), exspected_accuracy);
                check_factor(kin_air(celsius_100, 1 * MPa), 2.363E-6 * (m2 / s), exspected_accuracy);
                check_factor(kin_air(celsius(200), 1 * MPa), 3.565E-6 * (m2 / s), exspected_accuracy);
                if (worst_delta == 0) System.Diagnostics.Debug.WriteLine($"  kin_air max={worst_delta:g3}");
            }

            {
                // The Prandtl number is cp · μ / λ. With 1006 J/(kg·K), 1.724E-5 Pa·s and 24.18
                // mW/(m·K) from the blocks above, 0 °C and 0.1 MPa gives about 0.717, close to the
                // 0.7179 reference. All references stay between 0.7045 and 0.7217.
                worst_delta = 0;
                double exspected_accuracy = 0.017;
                check_factor(pr_air(celsius(-20), 0.1 * MPa), 0.7215, exspected_accuracy);
                check_factor(pr_air(celsius_0, 0.1 * MPa), 0.7179, exspected_accuracy);
                check_factor(pr_air(celsius_100, 0.1 * MPa), 0.707, exspected_accuracy);
                check_factor(pr_air(celsius(200), 0.1 * MPa), 0.7051, exspected_accuracy);
                check_factor(pr_air(celsius_0, 0.5 * MPa), 0.7195, exspected_accuracy);
                check_factor(pr_air(celsius_100, 0.5 * MPa), 0.7069, exspected_accuracy);
                check_factor(pr_air(celsius(200), 0.5 * MPa), 0.7048, exspected_accuracy);
                check_factor(pr_air(celsius_0, 1 * MPa), 0.7217, exspected_accuracy);
                check_factor(pr_air(celsius_100, 1 * MPa), 0.7071, exspected_accuracy);
                check_factor(pr_air(celsius(200), 1 * MPa), 0.7045, exspected_accuracy);
                if (worst_delta == 0) System.Diagnostics.Debug.WriteLine($"  pr_air max={worst_delta:g3}");
            }

            {
                // Four saturation-pressure points, from 611 Pa at 0 °C to 84530 Pa at 95 °C, with
                // tolerance 0.0008.
                worst_delta = 0;
                double exspected_accuracy = 0.0008;
                check_factor(sat_water_org_(celsius_0), 611 * Pa, exspected_accuracy);
                check_factor(sat_water_org_(celsius(35)), 5622 * Pa, exspected_accuracy);
                check_factor(sat_water_org_(celsius(45)), 9582 * Pa, exspected_accuracy);
                check_factor(sat_water_org_(celsius(95)), 84530 * Pa, exspected_accuracy);
                if (worst_delta == 0) System.Diagnostics.Debug.WriteLine($"  sat_water_org max={worst_delta:g3}");
            }

            {
                // This table spans −20 °C to 350 °C. Values below 0 °C are given in Pa and the
                // rest in bar, both converted through the unit constants. 0 °C appears twice:
                // 611.2 Pa at 0.01 °C, and 0.006108 bar at 0 °C itself.
                worst_delta = 0;
                double exspected_accuracy = 0.00026;
                check_factor(pd_water_mod_(celsius(-20)), 103 * Pa, exspected_accuracy);
                check_factor(pd_water_mod_(celsius(-15)), 165 * Pa, exspected_accuracy);
                check_factor(pd_water_mod_(celsius(-10)), 259 * Pa, exspected_accuracy);
                check_factor(pd_water_mod_(celsius(-5)), 401 * Pa, exspected_accuracy);
                // 0.01 °C with 611.2 Pa is the triple point of water.
                check_factor(pd_water_mod_(celsius(0.01)), 611.2 * Pa, exspected_accuracy);
                check_factor(pd_water_mod_(celsius_0), 0.006108 * bar, exspected_accuracy);
                check_factor(pd_water_mod_(celsius(10)), 0.01227 * bar, exspected_accuracy);
                check_factor(pd_water_mod_(celsius(20)), 0.02337 * bar, exspected_accuracy);
                check_factor(pd_water_mod_(celsius(30)), 0.04241 * bar, exspected_accuracy);
                check_factor(pd_water_mod_(celsius(40)), 0.07375 * bar, exspected_accuracy);
                check_factor(pd_water_mod_(celsius(50)), 0.12335 * bar, exspected_accuracy);
                check_factor(pd_water_mod_(celsius(60)), 0.1992 * bar, exspected_accuracy);
                check_factor(pd_water_mod_(celsius(70)), 0.3116 * bar, exspected_accuracy);
                check_factor(pd_water_mod_(celsius(80)), 0.4736 * bar, exspected_accuracy);
                check_factor(pd_water_mod_(celsius(90)), 0.7011 * bar, exspected_accuracy);
                // 1.0133 bar at 100 °C is standard atmospheric pressure.
                check_factor(pd_water_mod_(celsius_100), 1.0133 * bar, exspected_accuracy);
                check_factor(pd_water_mod_(celsius(120)), 1.9854 * bar, exspected_accuracy);
                check_factor(pd_water_mod_(celsius(140)), 3.614 * bar, exspected_accuracy);
                check_factor(pd_water_mod_(celsius(160)), 6.181 * bar, exspected_accuracy);
                check_factor(pd_water_mod_(celsius(180)), 10.027 * bar, exspected_accuracy);
                check_factor(pd_water_mod_(celsius(200)), 15.549 * bar, exspected_accuracy);
                check_factor(pd_water_mod_(celsius(250)), 39.776 * bar, exspected_accuracy);
                check_factor(pd_water_mod_(celsius(300)), 85.927 * bar, exspected_accuracy);
                check_factor(pd_water_mod_(celsius(325)), 120.56 * bar, exspected_accuracy);
                check_factor(pd_water_mod_(celsius(350)), 165.35 * bar, exspected_accuracy);
                if (worst_delta == 0) System.Diagnostics.Debug.WriteLine($"  pd_water_mod_ max={worst_delta:g3}");
            }

            {
                // sat_water_org_ and pd_water_org_ are compared at zero tolerance on 79
                // temperatures, from −20 °C to 370 °C in 5 K steps.
                worst_delta = 0;
                double exspected_accuracy = 0.000;
                for (double t = -20; t < 374; t += 5)
                {
                    Dim T = celsius(t);
                    check_factor(sat_water_org_(T), pd_water_org_(T), exspected_accuracy);
                }
                if (worst_delta == 0) System.Diagnostics.Debug.WriteLine($"  sat_water_org_ pd_water_org_ max={worst_delta:g3}");
            }

            {
                // Same 79-point grid at zero tolerance, this time pairing sat_water_org_ with
                // pd_water_mod_.
                worst_delta = 0;
                double exspected_accuracy = 0.000;
                for (double t = -20; t < 374; t += 5)
                {
                    Dim T = celsius(t);
                    check_factor(sat_water_org_(T), pd_water_mod_(T), exspected_accuracy);
                }
                if (worst_delta == 0) System.Diagnostics.Debug.WriteLine($"  sat_water_org_ pd_water_mod_ max={worst_delta:g3}");
            }

            {
                // This checks compressed-liquid enthalpy, which grows slightly with pressure:
                // 42.2, 42.5, 43.0 and 43.9 kJ/kg at 10 °C for 0.2, 0.5, 1 and 2 MPa. Each
                // pressure's rows stay below its boiling temperature from the p_Dampf table. For
                // example, 120 °C at 0.2 MPa is under 1.9854 bar, so every point is liquid.
                worst_delta = 0;
                double exspected_accuracy = 0.0012;
                check_factor(h_water(celsius(10), 0.2 * MPa), 42.2 * kJ / kg, exspected_accuracy);
                check_factor(h_water(celsius(20), 0.2 * MPa), 84 * kJ / kg, exspected_accuracy);
                check_factor(h_water(celsius(50), 0.2 * MPa), 209.4 * kJ / kg, exspected_accuracy);
                check_factor(h_water(celsius(70), 0.2 * MPa), 293.1 * kJ / kg, exspected_accuracy);
                check_factor(h_water(celsius_100, 0.2 * MPa), 419.1 * kJ / kg, exspected_accuracy);
                check_factor(h_water(celsius(120), 0.2 * MPa), 503.7 * kJ / kg, exspected_accuracy);
                check_factor(h_water(celsius(10), 0.5 * MPa), 42.5 * kJ / kg, exspected_accuracy);
                check_factor(h_water(celsius(20), 0.5 * MPa), 84.3 * kJ / kg, exspected_accuracy);
                check_factor(h_water(celsius(50), 0.5 * MPa), 209.7 * kJ / kg, exspected_accuracy);
                check_factor(h_water(celsius(70), 0.5 * MPa), 293.4 * kJ / kg, exspected_accuracy);
                check_factor(h_water(celsius_100, 0.5 * MPa), 419.4 * kJ / kg, exspected_accuracy);
                check_factor(h_water(celsius(120), 0.5 * MPa), 503.9 * kJ / kg, exspected_accuracy);
                check_factor(h_water(celsius(150), 0.5 * MPa), 632.2 * kJ / kg, exspected_accuracy);
                check_factor(h_water(celsius(10), 1 * MPa), 43 * kJ / kg, exspected_accuracy);
                check_factor(h_water(celsius(20), 1 * MPa), 84.8 * kJ / kg, exspected_accuracy);
                check_factor(h_water(celsius(50), 1 * MPa), 210.1 * kJ / kg, exspected_accuracy);
                check_factor(h_water(celsius(70), 1 * MPa), 293.8 * kJ / kg, exspected_accuracy);
                check_factor(h_water(celsius_100, 1 * MPa), 419.7 * kJ / kg, exspected_accuracy);
                check_factor(h_water(celsius(120), 1 * MPa), 504.3 * kJ / kg, exspected_accuracy);
                check_factor(h_water(celsius(150), 1 * MPa), 632.5 * kJ / kg, exspected_accuracy);
                check_factor(h_water(celsius(170), 1 * MPa), 719.2 * kJ / kg, exspected_accuracy);
                check_factor(h_water(celsius(10), 2 * MPa), 43.9 * kJ / kg, exspected_accuracy);
                check_factor(h_water(celsius(20), 2 * MPa), 85.7 * kJ / kg, exspected_accuracy);
                check_factor(h_water(celsius(50), 2 * MPa), 211 * kJ / kg, exspected_accuracy);
                check_factor(h_water(celsius(70), 2 * MPa), 294.6 * kJ / kg, exspected_accuracy);
                check_factor(h_water(celsius_100, 2 * MPa), 420.5 * kJ / kg, exspected_accuracy);
                check_factor(h_water(celsius(120), 2 * MPa), 505 * kJ / kg, exspected_accuracy);
                check_factor(h_water(celsius(150), 2 * MPa), 633.1 * kJ / kg, exspected_accuracy);
                check_factor(h_water(celsius(170), 2 * MPa), 719.8 * kJ / kg, exspected_accuracy);
                check_factor(h_water(celsius(200), 2 * MPa), 852.6 * kJ / kg, exspected_accuracy);
                if (worst_delta == 0) System.Diagnostics.Debug.WriteLine($"  h_water max={worst_delta:g3}");
            }

            {
                // The one-argument form follows the 0.2 MPa column closely (419.1 kJ/kg at 100 °C
                // in both) but is a little lower at 10 °C (42.0 against 42.2).
                worst_delta = 0;
                double exspected_accuracy = 0.0004;
                check_factor(h_water(celsius(10)), 42 * kJ / kg, exspected_accuracy);
                check_factor(h_water(celsius(20)), 83.9 * kJ / kg, exspected_accuracy);
                check_factor(h_water(celsius(50)), 209.3 * kJ / kg, exspected_accuracy);
                check_factor(h_water(celsius(70)), 293 * kJ / kg, exspected_accuracy);
                check_factor(h_water(celsius_100), 419.1 * kJ / kg, exspected_accuracy);
                check_factor(h_water(celsius(120)), 503.7 * kJ / kg, exspected_accuracy);
                check_factor(h_water(celsius(150)), 632.2 * kJ / kg, exspected_accuracy);
                check_factor(h_water(celsius(170)), 719.1 * kJ / kg, exspected_accuracy);
                check_factor(h_water(celsius(200)), 852.4 * kJ / kg, exspected_accuracy);
                if (worst_delta == 0) System.Diagnostics.Debug.WriteLine($"  h_water(K) max={worst_delta:g3}");
            }

            {
                // For 10 °C to 200 °C in 1 K steps (191 temperatures), the one-argument h_water
                // must match the two-argument form at that temperature's own vapour pressure. The
                // one-argument result therefore describes liquid on the saturation line.
                worst_delta = 0;
                double exspected_accuracy = 0.0004;
                for (double t = 10; t <= 200; t++)
                {
                    // p_Dampf is evaluated at the same temperature, so each pair refers to one
                    // saturated state.
                    check_factor(h_water(celsius(t)), h_water(celsius(t), p_Dampf(celsius(t))), exspected_accuracy);
                }

                if (worst_delta == 0) System.Diagnostics.Debug.WriteLine($"  h_water(T,P) max={worst_delta:g3}");
            }

            {
                // 1 / rho_water turns density into specific volume, so the references can be
                // written in l/kg. For example, 1.0437 l/kg at 100 °C corresponds to about 958
                // kg/m3.
                worst_delta = 0;
                double exspected_accuracy = 0.002;
                check_factor(1 / rho_water(celsius_0), 1.002 * l / kg, exspected_accuracy);
                check_factor(1 / rho_water(celsius(20)), 1.0017 * l / kg, exspected_accuracy);
                check_factor(1 / rho_water(celsius(40)), 1.0078 * l / kg, exspected_accuracy);
                check_factor(1 / rho_water(celsius(60)), 1.0171 * l / kg, exspected_accuracy);
                check_factor(1 / rho_water(celsius(80)), 1.0292 * l / kg, exspected_accuracy);
                check_factor(1 / rho_water(celsius_100), 1.0437 * l / kg, exspected_accuracy);
                check_factor(1 / rho_water(celsius(120)), 1.0606 * l / kg, exspected_accuracy);
                check_factor(1 / rho_water(celsius(150)), 1.0908 * l / kg, exspected_accuracy);
                check_factor(1 / rho_water(celsius(200)), 1.1565 * l / kg, exspected_accuracy);
                check_factor(1 / rho_water(celsius(250)), 1.2513 * l / kg, exspected_accuracy);
                check_factor(1 / rho_water(celsius(300)), 1.4041 * l / kg, exspected_accuracy);
                check_factor(1 / rho_water(celsius(350)), 1.7411 * l / kg, exspected_accuracy);
                if (worst_delta == 0) System.Diagnostics.Debug.WriteLine($"  rho_water max={worst_delta:g3}");
            }
            {
                // The cp_water references dip to a minimum of 4.179 kJ/(kg·K) at 40 °C, then rise
                // to 4.496 at 200 °C. The 0.001 tolerance must hold on both sides of that minimum.
                worst_delta = 0;
                double exspected_accuracy = 0.001;
                check_factor(cp_water(celsius(10)), 4.193 * kJ / kg / K, exspected_accuracy);
                check_factor(cp_water(celsius(20)), 4.182 * kJ / kg / K, exspected_accuracy);
                check_factor(cp_water(celsius(40)), 4.179 * kJ / kg / K, exspected_accuracy);
                check_factor(cp_water(celsius(60)), 4.185 * kJ / kg / K, exspected_accuracy);
                check_factor(cp_water(celsius(80)), 4.196 * kJ / kg / K, exspected_accuracy);
                check_factor(cp_water(celsius_100), 4.215 * kJ / kg / K, exspected_accuracy);
                check_factor(cp_water(celsius(120)), 4.244 * kJ / kg / K, exspected_accuracy);
                check_factor(cp_water(celsius(150)), 4.31 * kJ / kg / K, exspected_accuracy);
                check_factor(cp_water(celsius(200)), 4.496 * kJ / kg / K, exspected_accuracy);
                if (worst_delta == 0) System.Diagnostics.Debug.WriteLine($"  cp_water max={worst_delta:g3}");
            }
            {
                // Water conductivity peaks around 120 °C to 150 °C in the references (0.683 and
                // 0.682 W/(m·K)), then falls to 0.663 at 200 °C. lam_water_org_ is allowed 0.010
                // here, and lam_water below 0.0023.
                worst_delta = 0;
                double exspected_accuracy = 0.010;
                check_factor(lam_water_org_(celsius(10)), 0.58 * W / m / K, exspected_accuracy);
                check_factor(lam_water_org_(celsius(20)), 0.598 * W / m / K, exspected_accuracy);
                check_factor(lam_water_org_(celsius(40)), 0.631 * W / m / K, exspected_accuracy);
                check_factor(lam_water_org_(celsius(60)), 0.654 * W / m / K, exspected_accuracy);
                check_factor(lam_water_org_(celsius(80)), 0.670 * W / m / K, exspected_accuracy);
                check_factor(lam_water_org_(celsius_100), 0.679 * W / m / K, exspected_accuracy);
                check_factor(lam_water_org_(celsius(120)), 0.683 * W / m / K, exspected_accuracy);
                check_factor(lam_water_org_(celsius(150)), 0.682 * W / m / K, exspected_accuracy);
                check_factor(lam_water_org_(celsius(200)), 0.663 * W / m / K, exspected_accuracy);
                if (worst_delta == 0) System.Diagnostics.Debug.WriteLine($"  lam_water_org_ max={worst_delta:g3}");
            }
            {
                // Same nine conductivity points as above, with the tolerance narrowed to 0.0023.
                worst_delta = 0;
                double exspected_accuracy = 0.0023;
                check_factor(lam_water(celsius(10)), 0.58 * W / m / K, exspected_accuracy);
                check_factor(lam_water(celsius(20)), 0.598 * W / m / K, exspected_accuracy);
                check_factor(lam_water(celsius(40)), 0.631 * W / m / K, exspected_accuracy);
                check_factor(lam_water(celsius(60)), 0.654 * W / m / K, exspected_accuracy);
                check_factor(lam_water(celsius(80)), 0.670 * W / m / K, exspected_accuracy);
                check_factor(lam_water(celsius_100), 0.679 * W / m / K, exspected_accuracy);
                check_factor(lam_water(celsius(120)), 0.683 * W / m / K, exspected_accuracy);
                check_factor(lam_water(celsius(150)), 0.682 * W / m / K, exspected_accuracy);
                check_factor(lam_water(celsius(200)), 0.663 * W / m / K, exspected_accuracy);
                if (worst_delta == 0) System.Diagnostics.Debug.WriteLine($"  lam_water max={worst_delta:g3}");
            }

            {
                // Nine viscosity points at zero tolerance. dyn_water below is checked on the same
                // points with 0.0012.
                worst_delta = 0;
                double exspected_accuracy = 0.000;
                check_factor(dyn_water_org_(celsius(10)), 0.0013077 * (Pa * s), exspected_accuracy);
                check_factor(dyn_water_org_(celsius(20)), 0.0010027 * (Pa * s), exspected_accuracy);
                check_factor(dyn_water_org_(celsius(40)), 0.0006531 * (Pa * s), exspected_accuracy);
                check_factor(dyn_water_org_(celsius(60)), 0.0004668 * (Pa * s), exspected_accuracy);
                check_factor(dyn_water_org_(celsius(80)), 0.000355 * (Pa * s), exspected_accuracy);
                check_factor(dyn_water_org_(celsius_100), 0.0002822 * (Pa * s), exspected_accuracy);
                check_factor(dyn_water_org_(celsius(120)), 0.0002321 * (Pa * s), exspected_accuracy);
                check_factor(dyn_water_org_(celsius(150)), 0.0001819 * (Pa * s), exspected_accuracy);
                check_factor(dyn_water_org_(celsius(200)), 0.0001336 * (Pa * s), exspected_accuracy);
                if (worst_delta == 0) System.Diagnostics.Debug.WriteLine($"  dyn_water_org_ max={worst_delta:g3}");
            }
            {
                // Same nine points as dyn_water_org_, with tolerance 0.0012.
                worst_delta = 0;
                double exspected_accuracy = 0.0012;
                check_factor(dyn_water(celsius(10)), 0.0013077 * (Pa * s), exspected_accuracy);
                check_factor(dyn_water(celsius(20)), 0.0010027 * (Pa * s), exspected_accuracy);
                check_factor(dyn_water(celsius(40)), 0.0006531 * (Pa * s), exspected_accuracy);
                check_factor(dyn_water(celsius(60)), 0.0004668 * (Pa * s), exspected_accuracy);
                check_factor(dyn_water(celsius(80)), 0.000355 * (Pa * s), exspected_accuracy);
                check_factor(dyn_water(celsius_100), 0.0002822 * (Pa * s), exspected_accuracy);
                check_factor(dyn_water(celsius(120)), 0.0002321 * (Pa * s), exspected_accuracy);
                check_factor(dyn_water(celsius(150)), 0.0001819 * (Pa * s), exspected_accuracy);
                check_factor(dyn_water(celsius(200)), 0.0001336 * (Pa * s), exspected_accuracy);
                if (worst_delta == 0) System.Diagnostics.Debug.WriteLine($"  dyn_water max={worst_delta:g3}");
            }
            {
                // Kinematic viscosity is μ / ρ. At 100 °C, 0.0002822 Pa·s × 1.0437 l/kg ≈
                // 0.2945E-6 m2/s, matching the 0.295E-6 reference. The tolerance is 0.0031.
                worst_delta = 0;
                double exspected_accuracy = 0.0031;
                check_factor(kin_water(celsius(10)), 1.308E-6 * (m2 / s), exspected_accuracy);
                check_factor(kin_water(celsius(20)), 1.004E-6 * (m2 / s), exspected_accuracy);
                check_factor(kin_water(celsius(40)), 0.658E-6 * (m2 / s), exspected_accuracy);
                check_factor(kin_water(celsius(60)), 0.475E-6 * (m2 / s), exspected_accuracy);
                check_factor(kin_water(celsius(80)), 0.365E-6 * (m2 / s), exspected_accuracy);
                check_factor(kin_water(celsius_100), 0.295E-6 * (m2 / s), exspected_accuracy);
                check_factor(kin_water(celsius(120)), 0.246E-6 * (m2 / s), exspected_accuracy);
                check_factor(kin_water(celsius(150)), 0.198E-6 * (m2 / s), exspected_accuracy);
                check_factor(kin_water(celsius(200)), 0.155E-6 * (m2 / s), exspected_accuracy);
                if (worst_delta == 0) System.Diagnostics.Debug.WriteLine($"  kin_water max={worst_delta:g3}");
            }

            {
                // The Prandtl number is cp · μ / λ. At 20 °C, 4182 · 0.0010027 / 0.598 ≈ 7.01,
                // matching the reference. This block uses zero tolerance; pr_water below gets
                // 0.004.
                worst_delta = 0;
                double exspected_accuracy = 0.000;
                check_factor(pr_water_org_(celsius(10)), 9.45, exspected_accuracy);
                check_factor(pr_water_org_(celsius(20)), 7.01, exspected_accuracy);
                check_factor(pr_water_org_(celsius(40)), 4.33, exspected_accuracy);
                check_factor(pr_water_org_(celsius(60)), 2.99, exspected_accuracy);
                check_factor(pr_water_org_(celsius(80)), 2.22, exspected_accuracy);
                check_factor(pr_water_org_(celsius_100), 1.75, exspected_accuracy);
                check_factor(pr_water_org_(celsius(120)), 1.44, exspected_accuracy);
                check_factor(pr_water_org_(celsius(150)), 1.15, exspected_accuracy);
                check_factor(pr_water_org_(celsius(200)), 0.91, exspected_accuracy);
                if (worst_delta == 0) System.Diagnostics.Debug.WriteLine($"  pr_water_org_ max={worst_delta:g3}");
            }
            {
                // Same nine Prandtl points as pr_water_org_, with tolerance 0.004.
                worst_delta = 0;
                double exspected_accuracy = 0.004;
                check_factor(pr_water(celsius(10)), 9.45, exspected_accuracy);
                check_factor(pr_water(celsius(20)), 7.01, exspected_accuracy);
                check_factor(pr_water(celsius(40)), 4.33, exspected_accuracy);
                check_factor(pr_water(celsius(60)), 2.99, exspected_accuracy);
                check_factor(pr_water(celsius(80)), 2.22, exspected_accuracy);
                check_factor(pr_water(celsius_100), 1.75, exspected_accuracy);
                check_factor(pr_water(celsius(120)), 1.44, exspected_accuracy);
                check_factor(pr_water(celsius(150)), 1.15, exspected_accuracy);
                check_factor(pr_water(celsius(200)), 0.91, exspected_accuracy);
                if (worst_delta == 0) System.Diagnostics.Debug.WriteLine($"  pr_water max={worst_delta:g3}");
            }
            {
                // This is an inverse lookup: the same pressure/temperature pairs as the p_Dampf
                // table below, with pressure going in and temperature coming out, up to 350 °C.
                worst_delta = 0;
                double exspected_accuracy = 0.00130;
                check_factor(t_Dampf_org_(0.006108 * bar), celsius_0, exspected_accuracy);
                check_factor(t_Dampf_org_(0.01227 * bar), celsius(10), exspected_accuracy);
                check_factor(t_Dampf_org_(0.02337 * bar), celsius(20), exspected_accuracy);
                check_factor(t_Dampf_org_(0.04241 * bar), celsius(30), exspected_accuracy);
                check_factor(t_Dampf_org_(0.07375 * bar), celsius(40), exspected_accuracy);
                check_factor(t_Dampf_org_(0.12335 * bar), celsius(50), exspected_accuracy);
                check_factor(t_Dampf_org_(0.1992 * bar), celsius(60), exspected_accuracy);
                check_factor(t_Dampf_org_(0.3116 * bar), celsius(70), exspected_accuracy);
                check_factor(t_Dampf_org_(0.4736 * bar), celsius(80), exspected_accuracy);
                check_factor(t_Dampf_org_(0.7011 * bar), celsius(90), exspected_accuracy);
                check_factor(t_Dampf_org_(1.0133 * bar), celsius_100, exspected_accuracy);
                check_factor(t_Dampf_org_(1.9854 * bar), celsius(120), exspected_accuracy);
                check_factor(t_Dampf_org_(3.614 * bar), celsius(140), exspected_accuracy);
                check_factor(t_Dampf_org_(6.181 * bar), celsius(160), exspected_accuracy);
                check_factor(t_Dampf_org_(10.027 * bar), celsius(180), exspected_accuracy);
                check_factor(t_Dampf_org_(15.549 * bar), celsius(200), exspected_accuracy);
                check_factor(t_Dampf_org_(39.776 * bar), celsius(250), exspected_accuracy);
                check_factor(t_Dampf_org_(85.927 * bar), celsius(300), exspected_accuracy);
                check_factor(t_Dampf_org_(165.35 * bar), celsius(350), exspected_accuracy);
                if (worst_delta == 0) System.Diagnostics.Debug.WriteLine($"  t_Dampf_org_ max={worst_delta:g3}");
            }
            {
                // Latent heat by temperature falls as the temperature rises. At 100 °C the
                // reference equals the two enthalpy tables in this file: 2676.0 − 419.1 = 2256.9
                // kJ/kg. At 200 °C, 2790.9 − 852.4 = 1938.5 kJ/kg, against 1938.6.
                worst_delta = 0;
                double exspected_accuracy = 0.005;
                check_factor(r_tDampf(celsius_100), 2256.9 * (kJ / kg), exspected_accuracy);
                check_factor(r_tDampf(celsius(120)), 2202.2 * (kJ / kg), exspected_accuracy);
                check_factor(r_tDampf(celsius(140)), 2144.0 * (kJ / kg), exspected_accuracy);
                check_factor(r_tDampf(celsius(160)), 2081.3 * (kJ / kg), exspected_accuracy);
                check_factor(r_tDampf(celsius(180)), 2013.1 * (kJ / kg), exspected_accuracy);
                check_factor(r_tDampf(celsius(200)), 1938.6 * (kJ / kg), exspected_accuracy);
                if (worst_delta == 0) System.Diagnostics.Debug.WriteLine($"  r_tDampf max={worst_delta:g3}");
            }
            {
                // Latent heat by pressure, from 0.01 bar to 221.2 bar, at zero tolerance.
                worst_delta = 0;
                double exspected_accuracy = 0;
                check_factor(r_Dampf_org_(0.01 * bar), 2485 * (kJ / kg), exspected_accuracy);
                check_factor(r_Dampf_org_(0.1 * bar), 2392.9 * (kJ / kg), exspected_accuracy);
                check_factor(r_Dampf_org_(1 * bar), 2257.9 * (kJ / kg), exspected_accuracy);
                check_factor(r_Dampf_org_(2 * bar), 2201.6 * (kJ / kg), exspected_accuracy);
                check_factor(r_Dampf_org_(5 * bar), 2107.4 * (kJ / kg), exspected_accuracy);
                check_factor(r_Dampf_org_(10 * bar), 2013.6 * (kJ / kg), exspected_accuracy);
                check_factor(r_Dampf_org_(12 * bar), 1984.3 * (kJ / kg), exspected_accuracy);
                check_factor(r_Dampf_org_(15 * bar), 1945.2 * (kJ / kg), exspected_accuracy);
                check_factor(r_Dampf_org_(20 * bar), 1888.6 * (kJ / kg), exspected_accuracy);
                check_factor(r_Dampf_org_(50 * bar), 1639.7 * (kJ / kg), exspected_accuracy);
                check_factor(r_Dampf_org_(100 * bar), 1319.7 * (kJ / kg), exspected_accuracy);
                check_factor(r_Dampf_org_(150 * bar), 1004.0 * (kJ / kg), exspected_accuracy);
                check_factor(r_Dampf_org_(200 * bar), 591.9 * (kJ / kg), exspected_accuracy);
                check_factor(r_Dampf_org_(220 * bar), 184.5 * (kJ / kg), exspected_accuracy);
                // At 221.2 bar the reference latent heat is zero, because liquid and vapour become
                // one phase at the critical point.
                check_factor(r_Dampf_org_(221.2 * bar), 0.0 * (kJ / kg), exspected_accuracy);
                if (worst_delta == 0) System.Diagnostics.Debug.WriteLine($"  r_Dampf_org_ max={worst_delta:g3}");
            }
            {
                // The same pressure table is used only up to 50 bar. The tolerance is 0.0023 up to
                // 15 bar, then widened to 0.007 for 20 and 50 bar, where the latent heat falls
                // faster (1888.6 to 1639.7 kJ/kg).
                worst_delta = 0;
                double exspected_accuracy = 0.0023;
                check_factor(r_Dampf(0.01 * bar), 2485 * (kJ / kg), exspected_accuracy);
                check_factor(r_Dampf(0.1 * bar), 2392.9 * (kJ / kg), exspected_accuracy);
                check_factor(r_Dampf(1 * bar), 2257.9 * (kJ / kg), exspected_accuracy);
                check_factor(r_Dampf(2 * bar), 2201.6 * (kJ / kg), exspected_accuracy);
                check_factor(r_Dampf(5 * bar), 2107.4 * (kJ / kg), exspected_accuracy);
                check_factor(r_Dampf(10 * bar), 2013.6 * (kJ / kg), exspected_accuracy);
                check_factor(r_Dampf(12 * bar), 1984.3 * (kJ / kg), exspected_accuracy);
                check_factor(r_Dampf(15 * bar), 1945.2 * (kJ / kg), exspected_accuracy);
                exspected_accuracy = 0.007;
                check_factor(r_Dampf(20 * bar), 1888.6 * (kJ / kg), exspected_accuracy);
                check_factor(r_Dampf(50 * bar), 1639.7 * (kJ / kg), exspected_accuracy);
                if (worst_delta == 0) System.Diagnostics.Debug.WriteLine($"  r_Dampf max={worst_delta:g3}");
            }
            {
                // About 856 geometric steps of 1 % from 0.01 bar to just under 50 bar. Latent heat
                // reached through the saturation temperature must match r_Dampf_org_ by pressure
                // within the loose 0.05.
                worst_delta = 0;
                double exspected_accuracy = 0.05;
                for (double p = 0.010; p < 50.0; p *= 1.010)
                {
                    // t_Dampf converts the pressure into a saturation temperature first, so this
                    // compares two routes to the same quantity.
                    check_factor(r_tDampf(t_Dampf(p * bar)), r_Dampf_org_(p * bar), exspected_accuracy);
                }
                if (worst_delta == 0) System.Diagnostics.Debug.WriteLine($"  r_tDampf(t_Dampf() max={worst_delta:g3}");
            }
            {
                // Same kind of comparison up to 15 bar (about 735 points), this time against
                // r_Dampf, with the tighter 0.0056.
                worst_delta = 0;
                double exspected_accuracy = 0.0056;
                for (double p = 0.010; p < 15; p *= 1.01000)
                {
                    check_factor(r_tDampf(t_Dampf(p * bar)), r_Dampf(p * bar), exspected_accuracy);
                }

                if (worst_delta == 0) System.Diagnostics.Debug.WriteLine($"  r_tDampf(t_Dampf() max={worst_delta:g3}");
            }
            {
                // This extends the t_Dampf_org_ pairs below 0 °C, to −20 °C through −5 °C, using
                // 0.00103 to 0.00401 bar. These are the pd_water_mod_ values in Pa (103 Pa =
                // 0.00103 bar).
                worst_delta = 0;
                double exspected_accuracy = 0.00015;
                check_factor(t_Dampf(0.00103 * bar), celsius(-20), exspected_accuracy);
                check_factor(t_Dampf(0.00165 * bar), celsius(-15), exspected_accuracy);
                check_factor(t_Dampf(0.00259 * bar), celsius(-10), exspected_accuracy);
                check_factor(t_Dampf(0.00401 * bar), celsius(-5), exspected_accuracy);
                check_factor(t_Dampf(0.006108 * bar), celsius_0, exspected_accuracy);
                check_factor(t_Dampf(0.01227 * bar), celsius(10), exspected_accuracy);
                check_factor(t_Dampf(0.02337 * bar), celsius(20), exspected_accuracy);
                check_factor(t_Dampf(0.04241 * bar), celsius(30), exspected_accuracy);
                check_factor(t_Dampf(0.07375 * bar), celsius(40), exspected_accuracy);
                check_factor(t_Dampf(0.12335 * bar), celsius(50), exspected_accuracy);
                check_factor(t_Dampf(0.1992 * bar), celsius(60), exspected_accuracy);
                check_factor(t_Dampf(0.3116 * bar), celsius(70), exspected_accuracy);
                check_factor(t_Dampf(0.4736 * bar), celsius(80), exspected_accuracy);
                check_factor(t_Dampf(0.7011 * bar), celsius(90), exspected_accuracy);
                check_factor(t_Dampf(1.0133 * bar), celsius_100, exspected_accuracy);
                check_factor(t_Dampf(1.9854 * bar), celsius(120), exspected_accuracy);
                check_factor(t_Dampf(3.614 * bar), celsius(140), exspected_accuracy);
                check_factor(t_Dampf(6.181 * bar), celsius(160), exspected_accuracy);
                check_factor(t_Dampf(10.027 * bar), celsius(180), exspected_accuracy);
                check_factor(t_Dampf(15.549 * bar), celsius(200), exspected_accuracy);
                check_factor(t_Dampf(39.776 * bar), celsius(250), exspected_accuracy);
                check_factor(t_Dampf(85.927 * bar), celsius(300), exspected_accuracy);
                check_factor(t_Dampf(165.35 * bar), celsius(350), exspected_accuracy);
                if (worst_delta == 0) System.Diagnostics.Debug.WriteLine($"  t_Dampf max={worst_delta:g3}");
            }
            {
                // Forward direction of the same pairs, with the 0.00026 tolerance also used for
                // pd_water_mod_.
                worst_delta = 0;
                double exspected_accuracy = 0.00026;
                check_factor(p_Dampf(celsius_0), 0.006108 * bar, exspected_accuracy);
                check_factor(p_Dampf(celsius(10)), 0.01227 * bar, exspected_accuracy);
                check_factor(p_Dampf(celsius(20)), 0.02337 * bar, exspected_accuracy);
                check_factor(p_Dampf(celsius(30)), 0.04241 * bar, exspected_accuracy);
                check_factor(p_Dampf(celsius(40)), 0.07375 * bar, exspected_accuracy);
                check_factor(p_Dampf(celsius(50)), 0.12335 * bar, exspected_accuracy);
                check_factor(p_Dampf(celsius(60)), 0.1992 * bar, exspected_accuracy);
                check_factor(p_Dampf(celsius(70)), 0.3116 * bar, exspected_accuracy);
                check_factor(p_Dampf(celsius(80)), 0.4736 * bar, exspected_accuracy);
                check_factor(p_Dampf(celsius(90)), 0.7011 * bar, exspected_accuracy);
                check_factor(p_Dampf(celsius_100), 1.0133 * bar, exspected_accuracy);
                check_factor(p_Dampf(celsius(120)), 1.9854 * bar, exspected_accuracy);
                check_factor(p_Dampf(celsius(140)), 3.614 * bar, exspected_accuracy);
                check_factor(p_Dampf(celsius(160)), 6.181 * bar, exspected_accuracy);
                check_factor(p_Dampf(celsius(180)), 10.027 * bar, exspected_accuracy);
                check_factor(p_Dampf(celsius(200)), 15.549 * bar, exspected_accuracy);
                check_factor(p_Dampf(celsius(250)), 39.776 * bar, exspected_accuracy);
                check_factor(p_Dampf(celsius(300)), 85.927 * bar, exspected_accuracy);
                check_factor(p_Dampf(celsius(350)), 165.35 * bar, exspected_accuracy);
                if (worst_delta == 0) System.Diagnostics.Debug.WriteLine($"  p_Dampf max={worst_delta:g3}");
            }
            {
                // Saturated vapour enthalpy. The references peak at 2800.4 kJ/kg at 250 °C and
                // drop to 2567.7 kJ/kg at 350 °C.
                worst_delta = 0;
                double exspected_accuracy = 0.0007;
                check_factor(h_Dampf(celsius_0), 2501.6 * kJ / kg, exspected_accuracy);
                check_factor(h_Dampf(celsius(10)), 2519.9 * kJ / kg, exspected_accuracy);
                check_factor(h_Dampf(celsius(20)), 2538.2 * kJ / kg, exspected_accuracy);
                check_factor(h_Dampf(celsius(30)), 2556.4 * kJ / kg, exspected_accuracy);
                check_factor(h_Dampf(celsius(40)), 2574.4 * kJ / kg, exspected_accuracy);
                check_factor(h_Dampf(celsius(50)), 2592.2 * kJ / kg, exspected_accuracy);
                check_factor(h_Dampf(celsius(60)), 2609.7 * kJ / kg, exspected_accuracy);
                check_factor(h_Dampf(celsius(70)), 2626.9 * kJ / kg, exspected_accuracy);
                check_factor(h_Dampf(celsius(80)), 2643.8 * kJ / kg, exspected_accuracy);
                check_factor(h_Dampf(celsius(90)), 2660.1 * kJ / kg, exspected_accuracy);
                check_factor(h_Dampf(celsius_100), 2676.0 * kJ / kg, exspected_accuracy);
                check_factor(h_Dampf(celsius(120)), 2706.0 * kJ / kg, exspected_accuracy);
                check_factor(h_Dampf(celsius(140)), 2733.1 * kJ / kg, exspected_accuracy);
                check_factor(h_Dampf(celsius(150)), 2745.4 * kJ / kg, exspected_accuracy);
                // The tolerance is widened only from 160 °C on. The rows up to 150 °C stay at
                // 0.0007; moving this assignment earlier would loosen them too.
                exspected_accuracy = 0.036;
                check_factor(h_Dampf(celsius(160)), 2756.7 * kJ / kg, exspected_accuracy);
                check_factor(h_Dampf(celsius(180)), 2776.3 * kJ / kg, exspected_accuracy);
                check_factor(h_Dampf(celsius(200)), 2790.9 * kJ / kg, exspected_accuracy);
                check_factor(h_Dampf(celsius(250)), 2800.4 * kJ / kg, exspected_accuracy);
                check_factor(h_Dampf(celsius(300)), 2751.0 * kJ / kg, exspected_accuracy);
                check_factor(h_Dampf(celsius(350)), 2567.7 * kJ / kg, exspected_accuracy);
                if (worst_delta == 0) System.Diagnostics.Debug.WriteLine($"  h_Dampf max={worst_delta:g3}");
            }
            {
                // Each pressure's rows start above its saturation temperature from the p_Dampf
                // table. For example, 5 bar lies between 140 °C (3.614 bar) and 160 °C (6.181
                // bar), and its rows begin at 200 °C.
                worst_delta = 0;
                double exspected_accuracy = 0.0016;
                check_factor(h_Dampf(celsius(150), 1 * bar), 2776.0 * kJ / kg, exspected_accuracy);  // overheated
                check_factor(h_Dampf(celsius(200), 1 * bar), 2875.0 * kJ / kg, exspected_accuracy);  // overheated
                check_factor(h_Dampf(celsius(250), 1 * bar), 2975.0 * kJ / kg, exspected_accuracy);  // overheated
                check_factor(h_Dampf(celsius(300), 1 * bar), 3075.0 * kJ / kg, exspected_accuracy);  // overheated
                check_factor(h_Dampf(celsius(350), 1 * bar), 3176.0 * kJ / kg, exspected_accuracy);  // overheated
                check_factor(h_Dampf(celsius(400), 1 * bar), 3278.0 * kJ / kg, exspected_accuracy);  // overheated
                check_factor(h_Dampf(celsius(150), 2 * bar), 2769.0 * kJ / kg, exspected_accuracy);  // overheated
                check_factor(h_Dampf(celsius(200), 2 * bar), 2871.0 * kJ / kg, exspected_accuracy);  // overheated
                check_factor(h_Dampf(celsius(250), 2 * bar), 2971.0 * kJ / kg, exspected_accuracy);  // overheated
                check_factor(h_Dampf(celsius(300), 2 * bar), 3072.0 * kJ / kg, exspected_accuracy);  // overheated
                check_factor(h_Dampf(celsius(350), 2 * bar), 3174.0 * kJ / kg, exspected_accuracy);  // overheated
                check_factor(h_Dampf(celsius(400), 2 * bar), 3277.0 * kJ / kg, exspected_accuracy);  // overheated
                check_factor(h_Dampf(celsius(150), 4 * bar), 2752.0 * kJ / kg, exspected_accuracy);  // overheated
                check_factor(h_Dampf(celsius(200), 4 * bar), 2860.0 * kJ / kg, exspected_accuracy);  // overheated
                check_factor(h_Dampf(celsius(250), 4 * bar), 2965.0 * kJ / kg, exspected_accuracy);  // overheated
                check_factor(h_Dampf(celsius(300), 4 * bar), 3067.0 * kJ / kg, exspected_accuracy);  // overheated
                check_factor(h_Dampf(celsius(350), 4 * bar), 3170.0 * kJ / kg, exspected_accuracy);  // overheated
                check_factor(h_Dampf(celsius(400), 4 * bar), 3274.0 * kJ / kg, exspected_accuracy);  // overheated
                check_factor(h_Dampf(celsius(200), 5 * bar), 2855.0 * kJ / kg, exspected_accuracy);  // overheated
                check_factor(h_Dampf(celsius(250), 5 * bar), 2961.0 * kJ / kg, exspected_accuracy);  // overheated
                check_factor(h_Dampf(celsius(300), 5 * bar), 3065.0 * kJ / kg, exspected_accuracy);  // overheated
                check_factor(h_Dampf(celsius(350), 5 * bar), 3168.0 * kJ / kg, exspected_accuracy);  // overheated
                check_factor(h_Dampf(celsius(400), 5 * bar), 3272.0 * kJ / kg, exspected_accuracy);  // overheated
                check_factor(h_Dampf(celsius(200), 10 * bar), 2827.0 * kJ / kg, exspected_accuracy);  // overheated
                check_factor(h_Dampf(celsius(250), 10 * bar), 2943.0 * kJ / kg, exspected_accuracy);  // overheated
                check_factor(h_Dampf(celsius(300), 10 * bar), 3052.0 * kJ / kg, exspected_accuracy);  // overheated
                check_factor(h_Dampf(celsius(350), 10 * bar), 3159.0 * kJ / kg, exspected_accuracy);  // overheated
                check_factor(h_Dampf(celsius(400), 10 * bar), 3264.0 * kJ / kg, exspected_accuracy);  // overheated
                check_factor(h_Dampf(celsius(200), 15 * bar), 2795.0 * kJ / kg, exspected_accuracy);  // overheated
                check_factor(h_Dampf(celsius(250), 15 * bar), 2924.0 * kJ / kg, exspected_accuracy);  // overheated
                check_factor(h_Dampf(celsius(300), 15 * bar), 3039.0 * kJ / kg, exspected_accuracy);  // overheated
                check_factor(h_Dampf(celsius(350), 15 * bar), 3149.0 * kJ / kg, exspected_accuracy);  // overheated
                check_factor(h_Dampf(celsius(400), 15 * bar), 3257.0 * kJ / kg, exspected_accuracy);  // overheated
                if (worst_delta == 0) System.Diagnostics.Debug.WriteLine($"  h_Dampf(f,p) max={worst_delta:g3}");
            }

            {
                // From 1 bar to just under 15 bar in 1 % steps (273 pressures), the saturation
                // temperature comes from t_Dampf_org_.
                worst_delta = 0;
                double exspected_accuracy = 0.0008;
                for (double p = 1; p < 15; p *= 1.01)
                {
                    Dim pg = p * bar;
                    Dim tg = t_Dampf_org_(pg);
                    // At that temperature the two-argument form must equal the one-argument
                    // saturated value within 0.0008, so the vapour enthalpy does not jump at the
                    // saturation line.
                    check_factor(h_Dampf(tg), h_Dampf(tg, pg), exspected_accuracy);
                }

                if (worst_delta == 0) System.Diagnostics.Debug.WriteLine($"  h_Dampf_org_(t) h_Dampf_org_(t,p) max={worst_delta:g3}");
            }
            {
                // A geometric sweep from 103 Pa to just below 2.212E07 Pa, about 1234 pressures,
                // comparing t_Dampf_org_ and t_Dampf at zero tolerance.
                worst_delta = 0;
                double exspected_accuracy = 0.000;
                for (double p = 103; p < 2.212E07; p *= 1.010)
                {
                    Dim P = p * Pa;
                    check_factor(t_Dampf_org_(P), t_Dampf(P), exspected_accuracy);
                }

                if (worst_delta == 0) System.Diagnostics.Debug.WriteLine($"  t_Dampf_org_() t_Dampf() max={worst_delta:g3}");
            }
            {
                // Round trip over every whole degree from −20 °C up to wasser_kritpunkt_temp:
                // temperature → p_Dampf → t_Dampf must return the starting temperature within
                // 0.00017.
                worst_delta = 0;
                double exspected_accuracy = 0.00017;
                for (double t = -20; t <= as_celsius(wasser_kritpunkt_temp); t++)
                {
                    check_factor(t_Dampf(p_Dampf(celsius(t))), celsius(t), exspected_accuracy);
                }

                if (worst_delta == 0) System.Diagnostics.Debug.WriteLine($"  t_Dampf(p_Dampf()) max={worst_delta:g3}");
            }
            {
                // Same round trip, but the forward step uses pd_water_mod_ instead of p_Dampf.
                worst_delta = 0;
                double exspected_accuracy = 0.00017;
                for (double t = -20; t <= as_celsius(wasser_kritpunkt_temp); t++)
                {
                    check_factor(t_Dampf(pd_water_mod_(celsius(t))), celsius(t), exspected_accuracy);
                }

                if (worst_delta == 0) System.Diagnostics.Debug.WriteLine($"  t_Dampf(p_Dampf()) max={worst_delta:g3}");
            }
            {
                // pd_water_mod_ and p_Dampf must agree within 2e-10 at each whole degree over the
                // same range, which is why the two round trips above behave the same.
                worst_delta = 0;
                double exspected_accuracy = 2e-10;
                for (double t = -20; t <= as_celsius(wasser_kritpunkt_temp); t++)
                {
                    check_factor(pd_water_mod_(celsius(t)), p_Dampf(celsius(t)), exspected_accuracy);
                }

                if (worst_delta == 0) System.Diagnostics.Debug.WriteLine($"  pd_water_mod_() p_Dampf() max={worst_delta:g3}");
            }
            {
                // Saturated vapour density by pressure, from 0.01 bar to 200 bar, at zero
                // tolerance.
                worst_delta = 0;
                double exspected_accuracy = 0.000;
                check_factor(rho_pDampf_org_(0.01 * bar), 0.007739 * kg / m3, exspected_accuracy);
                check_factor(rho_pDampf_org_(0.02 * bar), 0.01492 * kg / m3, exspected_accuracy);
                check_factor(rho_pDampf_org_(0.05 * bar), 0.03547 * kg / m3, exspected_accuracy);
                check_factor(rho_pDampf_org_(0.1 * bar), 0.06814 * kg / m3, exspected_accuracy);
                check_factor(rho_pDampf_org_(0.2 * bar), 0.1307 * kg / m3, exspected_accuracy);
                check_factor(rho_pDampf_org_(0.5 * bar), 0.3086 * kg / m3, exspected_accuracy);
                check_factor(rho_pDampf_org_(1 * bar), 0.5904 * kg / m3, exspected_accuracy);
                check_factor(rho_pDampf_org_(2 * bar), 1.129 * kg / m3, exspected_accuracy);
                check_factor(rho_pDampf_org_(3 * bar), 1.651 * kg / m3, exspected_accuracy);
                check_factor(rho_pDampf_org_(5 * bar), 2.669 * kg / m3, exspected_accuracy);
                check_factor(rho_pDampf_org_(10 * bar), 5.147 * kg / m3, exspected_accuracy);
                check_factor(rho_pDampf_org_(20 * bar), 10.05 * kg / m3, exspected_accuracy);
                check_factor(rho_pDampf_org_(50 * bar), 25.36 * kg / m3, exspected_accuracy);
                check_factor(rho_pDampf_org_(100 * bar), 55.43 * kg / m3, exspected_accuracy);
                check_factor(rho_pDampf_org_(150 * bar), 96.7 * kg / m3, exspected_accuracy);
                check_factor(rho_pDampf_org_(200 * bar), 170.2 * kg / m3, exspected_accuracy);
                if (worst_delta == 0) System.Diagnostics.Debug.WriteLine($"  rho_pDampf_org_ max={worst_delta:g3}");
            }
            {
                // rho_pDampf gets more rows than the block above (thirteen extra pressures, such
                // as 0.03, 1.5 and 120 bar), with tolerance 0.00058. At 150 bar the reference is
                // 96.71 here against 96.7 above.
                worst_delta = 0;
                double exspected_accuracy = 0.00058;
                check_factor(rho_pDampf(0.01 * bar), 0.007739 * kg / m3, exspected_accuracy);
                check_factor(rho_pDampf(0.02 * bar), 0.01492 * kg / m3, exspected_accuracy);
                check_factor(rho_pDampf(0.03 * bar), 0.0219 * kg / m3, exspected_accuracy);
                check_factor(rho_pDampf(0.04 * bar), 0.02873 * kg / m3, exspected_accuracy);
                check_factor(rho_pDampf(0.05 * bar), 0.03547 * kg / m3, exspected_accuracy);
                check_factor(rho_pDampf(0.07 * bar), 0.04871 * kg / m3, exspected_accuracy);
                check_factor(rho_pDampf(0.1 * bar), 0.06814 * kg / m3, exspected_accuracy);
                check_factor(rho_pDampf(0.2 * bar), 0.1307 * kg / m3, exspected_accuracy);
                check_factor(rho_pDampf(0.3 * bar), 0.1912 * kg / m3, exspected_accuracy);
                check_factor(rho_pDampf(0.4 * bar), 0.2504 * kg / m3, exspected_accuracy);
                check_factor(rho_pDampf(0.5 * bar), 0.3086 * kg / m3, exspected_accuracy);
                check_factor(rho_pDampf(0.7 * bar), 0.4229 * kg / m3, exspected_accuracy);
                check_factor(rho_pDampf(1 * bar), 0.5904 * kg / m3, exspected_accuracy);
                check_factor(rho_pDampf(1.5 * bar), 0.8628 * kg / m3, exspected_accuracy);
                check_factor(rho_pDampf(2 * bar), 1.129 * kg / m3, exspected_accuracy);
                check_factor(rho_pDampf(3 * bar), 1.651 * kg / m3, exspected_accuracy);
                check_factor(rho_pDampf(5 * bar), 2.669 * kg / m3, exspected_accuracy);
                check_factor(rho_pDampf(7 * bar), 3.667 * kg / m3, exspected_accuracy);
                check_factor(rho_pDampf(10 * bar), 5.147 * kg / m3, exspected_accuracy);
                check_factor(rho_pDampf(12 * bar), 6.127 * kg / m3, exspected_accuracy);
                check_factor(rho_pDampf(15 * bar), 7.596 * kg / m3, exspected_accuracy);
                check_factor(rho_pDampf(20 * bar), 10.05 * kg / m3, exspected_accuracy);
                check_factor(rho_pDampf(30 * bar), 15.01 * kg / m3, exspected_accuracy);
                check_factor(rho_pDampf(50 * bar), 25.36 * kg / m3, exspected_accuracy);
                check_factor(rho_pDampf(70 * bar), 36.53 * kg / m3, exspected_accuracy);
                check_factor(rho_pDampf(100 * bar), 55.43 * kg / m3, exspected_accuracy);
                check_factor(rho_pDampf(120 * bar), 70.01 * kg / m3, exspected_accuracy);
                check_factor(rho_pDampf(150 * bar), 96.71 * kg / m3, exspected_accuracy);
                check_factor(rho_pDampf(200 * bar), 170.2 * kg / m3, exspected_accuracy);
                if (worst_delta == 0) System.Diagnostics.Debug.WriteLine($"  rho_pDampf max={worst_delta:g3}");
            }
            {
                // 273 geometric points from 1 bar to 15 bar. The bound is inclusive here, but
                // powers of 1.01 step from 14.96 straight to 15.11, so 15 bar itself is never
                // reached.
                worst_delta = 0;
                double exspected_accuracy = 0.00000;
                for (double p = 1; p <= 15; p *= 1.01)
                {
                    Dim P = p * bar;
                    check_factor(rho_pDampf_org_(P), rho_pDampf(P), exspected_accuracy);
                }

                if (worst_delta == 0) System.Diagnostics.Debug.WriteLine($"  rho_pDampf_org_ rho_pDampf max={worst_delta:g3}");
            }

            {
                // Superheated vapour, compared as specific volume. At 150 °C, 1.936 m3/kg at 1 bar
                // becomes 0.959 m3/kg at 2 bar, roughly halved as for an ideal gas. Rows start
                // above each pressure's saturation temperature.
                worst_delta = 0;
                double exspected_accuracy = 0.003;
                check_factor(1 / rho_Dampf(celsius(150), 1 * bar), 1.936 * m3 / kg, exspected_accuracy);
                check_factor(1 / rho_Dampf(celsius(200), 1 * bar), 2.172 * m3 / kg, exspected_accuracy);
                check_factor(1 / rho_Dampf(celsius(250), 1 * bar), 2.406 * m3 / kg, exspected_accuracy);
                check_factor(1 / rho_Dampf(celsius(300), 1 * bar), 2.639 * m3 / kg, exspected_accuracy);
                check_factor(1 / rho_Dampf(celsius(350), 1 * bar), 2.871 * m3 / kg, exspected_accuracy);
                check_factor(1 / rho_Dampf(celsius(400), 1 * bar), 3.102 * m3 / kg, exspected_accuracy);
                check_factor(1 / rho_Dampf(celsius(150), 2 * bar), 0.959 * m3 / kg, exspected_accuracy);
                check_factor(1 / rho_Dampf(celsius(200), 2 * bar), 1.080 * m3 / kg, exspected_accuracy);
                check_factor(1 / rho_Dampf(celsius(250), 2 * bar), 1.199 * m3 / kg, exspected_accuracy);
                check_factor(1 / rho_Dampf(celsius(300), 2 * bar), 1.316 * m3 / kg, exspected_accuracy);
                check_factor(1 / rho_Dampf(celsius(350), 2 * bar), 1.433 * m3 / kg, exspected_accuracy);
                check_factor(1 / rho_Dampf(celsius(400), 2 * bar), 1.550 * m3 / kg, exspected_accuracy);
                check_factor(1 / rho_Dampf(celsius(150), 4 * bar), 0.471 * m3 / kg, exspected_accuracy);
                check_factor(1 / rho_Dampf(celsius(200), 4 * bar), 0.534 * m3 / kg, exspected_accuracy);
                check_factor(1 / rho_Dampf(celsius(250), 4 * bar), 0.595 * m3 / kg, exspected_accuracy);
                check_factor(1 / rho_Dampf(celsius(300), 4 * bar), 0.655 * m3 / kg, exspected_accuracy);
                check_factor(1 / rho_Dampf(celsius(350), 4 * bar), 0.714 * m3 / kg, exspected_accuracy);
                check_factor(1 / rho_Dampf(celsius(400), 4 * bar), 0.773 * m3 / kg, exspected_accuracy);
                check_factor(1 / rho_Dampf(celsius(200), 5 * bar), 0.425 * m3 / kg, exspected_accuracy);
                check_factor(1 / rho_Dampf(celsius(250), 5 * bar), 0.474 * m3 / kg, exspected_accuracy);
                check_factor(1 / rho_Dampf(celsius(300), 5 * bar), 0.523 * m3 / kg, exspected_accuracy);
                check_factor(1 / rho_Dampf(celsius(350), 5 * bar), 0.570 * m3 / kg, exspected_accuracy);
                check_factor(1 / rho_Dampf(celsius(400), 5 * bar), 0.617 * m3 / kg, exspected_accuracy);
                check_factor(1 / rho_Dampf(celsius(200), 10 * bar), 0.206 * m3 / kg, exspected_accuracy);
                check_factor(1 / rho_Dampf(celsius(250), 10 * bar), 0.233 * m3 / kg, exspected_accuracy);
                check_factor(1 / rho_Dampf(celsius(300), 10 * bar), 0.258 * m3 / kg, exspected_accuracy);
                check_factor(1 / rho_Dampf(celsius(350), 10 * bar), 0.282 * m3 / kg, exspected_accuracy);
                check_factor(1 / rho_Dampf(celsius(400), 10 * bar), 0.307 * m3 / kg, exspected_accuracy);
                check_factor(1 / rho_Dampf(celsius(200), 15 * bar), 0.132 * m3 / kg, exspected_accuracy);
                check_factor(1 / rho_Dampf(celsius(250), 15 * bar), 0.152 * m3 / kg, exspected_accuracy);
                check_factor(1 / rho_Dampf(celsius(300), 15 * bar), 0.170 * m3 / kg, exspected_accuracy);
                check_factor(1 / rho_Dampf(celsius(350), 15 * bar), 0.187 * m3 / kg, exspected_accuracy);
                check_factor(1 / rho_Dampf(celsius(400), 15 * bar), 0.203 * m3 / kg, exspected_accuracy);
                if (worst_delta == 0) System.Diagnostics.Debug.WriteLine($"  rho_Dampf max={worst_delta:g3}");
            }

            {
                // At the saturation temperature from t_Dampf_org_, the two-argument rho_Dampf must
                // match the pressure-only rho_pDampf within 0.0018. The check runs on 273 points
                // from 1 bar to just under 15 bar.
                worst_delta = 0;
                double exspected_accuracy = 0.0018;
                for (double p = 1.000; p < 15; p *= 1.010)
                {
                    Dim P = p * bar;
                    Dim T = t_Dampf_org_(P);
                    check_factor(rho_pDampf(P), rho_Dampf(T, P), exspected_accuracy);
                }

                if (worst_delta == 0)
                    System.Diagnostics.Debug.WriteLine(
                        $"  rho_Dampf(T,p) rho_pDampf(p) rho_pDampf_org_(p) rho_pDampf(p) max={worst_delta:g3}");
            }

            {
                // Along saturation, cp climbs steeply: from 1.868 kJ/(kg·K) at 10 °C to 2.881 at
                // 200 °C.
                worst_delta = 0;
                double exspected_accuracy = (1.7e-3);
                check_factor(cp_Dampf(celsius(10)), 1.868 * kJ / kg / K, exspected_accuracy);
                check_factor(cp_Dampf(celsius(20)), 1.874 * kJ / kg / K, exspected_accuracy);
                check_factor(cp_Dampf(celsius(50)), 1.907 * kJ / kg / K, exspected_accuracy);
                check_factor(cp_Dampf(celsius(70)), 1.944 * kJ / kg / K, exspected_accuracy);
                check_factor(cp_Dampf(celsius_100), 2.034 * kJ / kg / K, exspected_accuracy);
                check_factor(cp_Dampf(celsius(120)), 2.123 * kJ / kg / K, exspected_accuracy);
                check_factor(cp_Dampf(celsius(150)), 2.319 * kJ / kg / K, exspected_accuracy);
                check_factor(cp_Dampf(celsius(170)), 2.503 * kJ / kg / K, exspected_accuracy);
                check_factor(cp_Dampf(celsius(200)), 2.881 * kJ / kg / K, exspected_accuracy);
                if (worst_delta == 0) System.Diagnostics.Debug.WriteLine($"  cp_Dampf max={worst_delta:g3}");
            }
            {
                // Two-argument cp for vapour. Each pressure's rows begin above its saturation
                // temperature; for example, 0.1 bar starts at 50 °C, where p_Dampf gives 0.12335
                // bar. At 0.5 MPa and above, cp falls from its value near saturation to a minimum,
                // then rises slowly. At 1 MPa it goes 2.431 at 200 °C, 2.120 at 360 °C and 2.126
                // at 400 °C. One tolerance, 0.011, covers all rows.
                worst_delta = 0;
                double exspected_accuracy = 1.1e-2;
                check_factor(cp_Dampf(celsius(50), 0.01 * MPa), 1.900 * kJ / kg / K, exspected_accuracy);
                check_factor(cp_Dampf(celsius_100, 0.01 * MPa), 1.902 * kJ / kg / K, exspected_accuracy);
                check_factor(cp_Dampf(celsius(120), 0.01 * MPa), 1.908 * kJ / kg / K, exspected_accuracy);
                check_factor(cp_Dampf(celsius(140), 0.01 * MPa), 1.915 * kJ / kg / K, exspected_accuracy);
                check_factor(cp_Dampf(celsius(160), 0.01 * MPa), 1.923 * kJ / kg / K, exspected_accuracy);
                check_factor(cp_Dampf(celsius(180), 0.01 * MPa), 1.933 * kJ / kg / K, exspected_accuracy);
                check_factor(cp_Dampf(celsius(200), 0.01 * MPa), 1.943 * kJ / kg / K, exspected_accuracy);
                check_factor(cp_Dampf(celsius(220), 0.01 * MPa), 1.953 * kJ / kg / K, exspected_accuracy);
                check_factor(cp_Dampf(celsius(240), 0.01 * MPa), 1.964 * kJ / kg / K, exspected_accuracy);
                check_factor(cp_Dampf(celsius(260), 0.01 * MPa), 1.975 * kJ / kg / K, exspected_accuracy);
                check_factor(cp_Dampf(celsius(280), 0.01 * MPa), 1.987 * kJ / kg / K, exspected_accuracy);
                check_factor(cp_Dampf(celsius(300), 0.01 * MPa), 1.999 * kJ / kg / K, exspected_accuracy);
                check_factor(cp_Dampf(celsius(320), 0.01 * MPa), 2.011 * kJ / kg / K, exspected_accuracy);
                check_factor(cp_Dampf(celsius(340), 0.01 * MPa), 2.024 * kJ / kg / K, exspected_accuracy);
                check_factor(cp_Dampf(celsius(360), 0.01 * MPa), 2.037 * kJ / kg / K, exspected_accuracy);
                check_factor(cp_Dampf(celsius(380), 0.01 * MPa), 2.050 * kJ / kg / K, exspected_accuracy);
                check_factor(cp_Dampf(celsius(400), 0.01 * MPa), 2.062 * kJ / kg / K, exspected_accuracy);
                check_factor(cp_Dampf(celsius(120), 0.1 * MPa), 2.001 * kJ / kg / K, exspected_accuracy);
                check_factor(cp_Dampf(celsius(140), 0.1 * MPa), 1.984 * kJ / kg / K, exspected_accuracy);
                check_factor(cp_Dampf(celsius(160), 0.1 * MPa), 1.976 * kJ / kg / K, exspected_accuracy);
                check_factor(cp_Dampf(celsius(180), 0.1 * MPa), 1.973 * kJ / kg / K, exspected_accuracy);
                check_factor(cp_Dampf(celsius(200), 0.1 * MPa), 1.974 * kJ / kg / K, exspected_accuracy);
                check_factor(cp_Dampf(celsius(220), 0.1 * MPa), 1.978 * kJ / kg / K, exspected_accuracy);
                check_factor(cp_Dampf(celsius(240), 0.1 * MPa), 1.984 * kJ / kg / K, exspected_accuracy);
                check_factor(cp_Dampf(celsius(260), 0.1 * MPa), 1.992 * kJ / kg / K, exspected_accuracy);
                check_factor(cp_Dampf(celsius(280), 0.1 * MPa), 2.001 * kJ / kg / K, exspected_accuracy);
                check_factor(cp_Dampf(celsius(300), 0.1 * MPa), 2.011 * kJ / kg / K, exspected_accuracy);
                check_factor(cp_Dampf(celsius(320), 0.1 * MPa), 2.021 * kJ / kg / K, exspected_accuracy);
                check_factor(cp_Dampf(celsius(340), 0.1 * MPa), 2.032 * kJ / kg / K, exspected_accuracy);
                check_factor(cp_Dampf(celsius(360), 0.1 * MPa), 2.044 * kJ / kg / K, exspected_accuracy);
                check_factor(cp_Dampf(celsius(380), 0.1 * MPa), 2.056 * kJ / kg / K, exspected_accuracy);
                check_factor(cp_Dampf(celsius(400), 0.1 * MPa), 2.068 * kJ / kg / K, exspected_accuracy);
                check_factor(cp_Dampf(celsius(160), 0.5 * MPa), 2.286 * kJ / kg / K, exspected_accuracy);
                check_factor(cp_Dampf(celsius(180), 0.5 * MPa), 2.199 * kJ / kg / K, exspected_accuracy);
                check_factor(cp_Dampf(celsius(200), 0.5 * MPa), 2.143 * kJ / kg / K, exspected_accuracy);
                check_factor(cp_Dampf(celsius(220), 0.5 * MPa), 2.108 * kJ / kg / K, exspected_accuracy);
                check_factor(cp_Dampf(celsius(240), 0.5 * MPa), 2.086 * kJ / kg / K, exspected_accuracy);
                check_factor(cp_Dampf(celsius(260), 0.5 * MPa), 2.074 * kJ / kg / K, exspected_accuracy);
                check_factor(cp_Dampf(celsius(280), 0.5 * MPa), 2.067 * kJ / kg / K, exspected_accuracy);
                check_factor(cp_Dampf(celsius(300), 0.5 * MPa), 2.065 * kJ / kg / K, exspected_accuracy);
                check_factor(cp_Dampf(celsius(320), 0.5 * MPa), 2.066 * kJ / kg / K, exspected_accuracy);
                check_factor(cp_Dampf(celsius(340), 0.5 * MPa), 2.071 * kJ / kg / K, exspected_accuracy);
                check_factor(cp_Dampf(celsius(360), 0.5 * MPa), 2.078 * kJ / kg / K, exspected_accuracy);
                check_factor(cp_Dampf(celsius(380), 0.5 * MPa), 2.085 * kJ / kg / K, exspected_accuracy);
                check_factor(cp_Dampf(celsius(400), 0.5 * MPa), 2.093 * kJ / kg / K, exspected_accuracy);
                check_factor(cp_Dampf(celsius(200), 1 * MPa), 2.431 * kJ / kg / K, exspected_accuracy);
                check_factor(cp_Dampf(celsius(220), 1 * MPa), 2.316 * kJ / kg / K, exspected_accuracy);
                check_factor(cp_Dampf(celsius(240), 1 * MPa), 2.242 * kJ / kg / K, exspected_accuracy);
                check_factor(cp_Dampf(celsius(260), 1 * MPa), 2.194 * kJ / kg / K, exspected_accuracy);
                check_factor(cp_Dampf(celsius(280), 1 * MPa), 2.162 * kJ / kg / K, exspected_accuracy);
                check_factor(cp_Dampf(celsius(300), 1 * MPa), 2.141 * kJ / kg / K, exspected_accuracy);
                check_factor(cp_Dampf(celsius(320), 1 * MPa), 2.127 * kJ / kg / K, exspected_accuracy);
                check_factor(cp_Dampf(celsius(340), 1 * MPa), 2.122 * kJ / kg / K, exspected_accuracy);
                check_factor(cp_Dampf(celsius(360), 1 * MPa), 2.120 * kJ / kg / K, exspected_accuracy);
                check_factor(cp_Dampf(celsius(380), 1 * MPa), 2.122 * kJ / kg / K, exspected_accuracy);
                check_factor(cp_Dampf(celsius(400), 1 * MPa), 2.126 * kJ / kg / K, exspected_accuracy);
                check_factor(cp_Dampf(celsius(220), 1.5 * MPa), 2.587 * kJ / kg / K, exspected_accuracy);
                check_factor(cp_Dampf(celsius(240), 1.5 * MPa), 2.435 * kJ / kg / K, exspected_accuracy);
                check_factor(cp_Dampf(celsius(260), 1.5 * MPa), 2.336 * kJ / kg / K, exspected_accuracy);
                check_factor(cp_Dampf(celsius(280), 1.5 * MPa), 2.270 * kJ / kg / K, exspected_accuracy);
                check_factor(cp_Dampf(celsius(300), 1.5 * MPa), 2.226 * kJ / kg / K, exspected_accuracy);
                check_factor(cp_Dampf(celsius(320), 1.5 * MPa), 2.194 * kJ / kg / K, exspected_accuracy);
                check_factor(cp_Dampf(celsius(340), 1.5 * MPa), 2.178 * kJ / kg / K, exspected_accuracy);
                check_factor(cp_Dampf(celsius(360), 1.5 * MPa), 2.168 * kJ / kg / K, exspected_accuracy);
                check_factor(cp_Dampf(celsius(380), 1.5 * MPa), 2.165 * kJ / kg / K, exspected_accuracy);
                check_factor(cp_Dampf(celsius(400), 1.5 * MPa), 2.161 * kJ / kg / K, exspected_accuracy);
                check_factor(cp_Dampf(celsius(240), 2 * MPa), 2.672 * kJ / kg / K, exspected_accuracy);
                check_factor(cp_Dampf(celsius(260), 2 * MPa), 2.505 * kJ / kg / K, exspected_accuracy);
                check_factor(cp_Dampf(celsius(280), 2 * MPa), 2.396 * kJ / kg / K, exspected_accuracy);
                check_factor(cp_Dampf(celsius(300), 2 * MPa), 2.321 * kJ / kg / K, exspected_accuracy);
                check_factor(cp_Dampf(celsius(320), 2 * MPa), 2.269 * kJ / kg / K, exspected_accuracy);
                check_factor(cp_Dampf(celsius(340), 2 * MPa), 2.239 * kJ / kg / K, exspected_accuracy);
                check_factor(cp_Dampf(celsius(360), 2 * MPa), 2.215 * kJ / kg / K, exspected_accuracy);
                check_factor(cp_Dampf(celsius(380), 2 * MPa), 2.205 * kJ / kg / K, exspected_accuracy);
                check_factor(cp_Dampf(celsius(400), 2 * MPa), 2.195 * kJ / kg / K, exspected_accuracy);
                if (worst_delta == 0) System.Diagnostics.Debug.WriteLine($"  cp_Dampf max={worst_delta:g3}");
            }

            // This only controls the "ok" line after the antifrogen loop. The loop itself depends
            // on generate_from_download_talvirex.
            bool do_create_medium_antifrogen = true;
            // Each factory yields a to_antifrogen_. The tolerance is a tight 1e-6 because every
            // check compares the mixture model with itself or with the water functions, not with
            // measurements.
            if (generate_from_download_talvirex)
                foreach (var f in a_create_medium_antifrogen)
                {
                    to_antifrogen_ m = f();
                    double exspected_accuracy = 1e-6;
                    worst_delta = 0;
                    // A volume fraction of 0 must map to 0 °C, so pure water keeps its own
                    // freezing point.
                    check_factor(m.Vol2T(0), celsius_0, exspected_accuracy);
                    // Steps 1 K at a time from the medium's lowest temperature up to 0 °C. A minT
                    // above 0 °C would leave this loop empty.
                    for (Dim T = m.minT(); T <= celsius_0; T += (1) * K)
                    {
                        double v = m.T2Vol(T);
                        // Temperature → volume fraction → temperature must return T, so T2Vol and
                        // Vol2T have to be inverses on this range.
                        check_factor(m.Vol2T(v), T, exspected_accuracy);
                        // Every fraction produced on the range must lie between 0 and 1 inclusive.
                        ts_tools.assert(v >= 0, "vol<0");
                        ts_tools.assert(v <= 1, "vol>1");
                    }

                    if (worst_delta == 0) System.Diagnostics.Debug.WriteLine($"  {m.name} T2Vol Vol2T max={worst_delta}");
                    // Between 0 °C and 100 °C in 1 K steps, the mixing rules must reproduce both
                    // ends exactly. Fraction 1 must give the concentrate curves cp_100 and
                    // rho_100, and fraction 0 the water functions.
                    for (Dim T = celsius_0; T <= celsius_100; T += (1) * K)
                    {
                        check_factor(m.cp(T, 1), m.cp_100(T), exspected_accuracy);
                        // Fraction 0 has to fall back on cp_water, so the water model and the
                        // mixture model stay consistent.
                        check_factor(m.cp(T, 0), cp_water(T), exspected_accuracy);
                        check_factor(m.rho1(T, 1), m.rho_100(T), exspected_accuracy);
                        check_factor(m.rho1(T, 0), rho_water(T), exspected_accuracy);
                    }

                    if (worst_delta == 0) System.Diagnostics.Debug.WriteLine($"  {m.name} cp rho max={worst_delta:g3}");
                    // max vol entspricht messwertetabelle          
                    worst_delta = 0;
                    // max_Vol must equal the fraction whose freezing temperature is minT, which
                    // ties the fraction limit to the lower temperature limit.
                    check_factor(m.max_Vol(), m.T2Vol(m.minT()), exspected_accuracy);
                    if (worst_delta == 0) System.Diagnostics.Debug.WriteLine($"  {m.name} Vol(T(Vol_max)) max={worst_delta:g3}");
                }

            // Written whenever do_create_medium_antifrogen is true, whether or not the loop above
            // ran.
            System.Diagnostics.Debug.WriteLineIf(do_create_medium_antifrogen, $"  ok");

            bool do_create_medium_thermo_oil = true;
            // Every oil property is sampled at 100 °C.
            Dim oil_t = celsius_100;
            // The tolerances passed here are wide (1, 2 and 10). The oil checks compare against
            // round figures: about 1000 kg/m3, 2 kJ/(kg·K), 0.005 Pa·s, 2 mm2/s, 0.1 W/(m·K) and a
            // Prandtl number near 25.
            foreach (var f in a_create_medium_thermo_oil)
            {
                to_thermo_oil_ oil = f();

                // Each oil's upper limit is compared with 300 °C.
                check_factor(oil.maxT(), celsius(300), 1);

                check_factor(oil.rho1(oil_t), 1000 * kg / m3, 2);
                check_factor(oil.cp1(oil_t), 2 * kJ / kg / K, 1);
                check_factor(oil.dyn(oil_t), 0.005 * kg / m / s, 1);
                check_factor(oil.kin(oil_t), 2 * mm2 / s, 10);
                check_factor(oil.lam(oil_t), 0.100 * W / m / K, 1);
                check_factor(oil.pr(oil_t), 25, 2);

                /*
                 * Motor Oil - Viscosity 40 C (cSt) 53-101
                 * Flow Point - C (F) -40 °C to -15 °C (-40 °F to 5 °F)
                 * Pour Point - C (F) -30 (-22)
                 * Flash Point - C (F) 190 to 250 °C (374 to 482 °F)
                 * Density 0.8654 kg/liter
                 * Weight 7.2172 lb/U.S. gallon
                 */
            }

            // Each refrigerant is sampled at 0 °C. One round reference of 200 kJ/kg serves h1, h2
            // and r_t, and 400 kPa serves p1 and p2, all with tolerance 3.
            Dim refrigerant_t = celsius_0;
            foreach (var f in a_create_medium_kaeltemittel)
            {
                to_medium_refrigerant_ refrigerant = f();

                // Each refrigerant's upper limit is compared with 50 °C under a 0.2 tolerance.
                check_factor(refrigerant.maxT(), celsius(50), 0.2);

                check_factor(refrigerant.h1(refrigerant_t), 200 * kJ / kg, 3);
                check_factor(refrigerant.h2(refrigerant_t), 200 * kJ / kg, 3);
                check_factor(refrigerant.r_t(refrigerant_t), 200 * kJ / kg, 3);
                check_factor(refrigerant.p1(refrigerant_t), 400 * kPa, 3);
                check_factor(refrigerant.p2(refrigerant_t), 400 * kPa, 3);
                check_factor(refrigerant.rho1(refrigerant_t), 1200 * kg / m3, 3);
                check_factor(refrigerant.rho2(refrigerant_t), 20 * kg / m3, 3);
                // dp is evaluated once 10 K above and once 10 K below refrigerant_t, with bar as
                // the third argument.
                check_factor(refrigerant.dp(refrigerant_t + 10 * K, refrigerant_t, bar), 1 * Pa, 0);
                check_factor(refrigerant.dp(refrigerant_t - 10 * K, refrigerant_t, bar), 1 * Pa, 0);
                check_factor(refrigerant.dT(), 0 * K, 0);
            }

            {
                // R12 has hand-written checks instead of tables. p1 and p2 share one reference per
                // temperature (5.7, 7.5 and 12.2 bar at 20, 30 and 50 °C), so the liquid-side and
                // vapour-side pressures must agree within 0.009.
                to_R12 R12 = new to_R12();
                Dim t = celsius(15);
                var z = R12.rho1(t);
                z = R12.rho2(t);

                double exspected_accuracy = 0.009;
                worst_delta = 0;
                t = celsius(20);
                check_factor(R12.p1(t), 5.7 * bar, exspected_accuracy);
                check_factor(R12.p2(t), 5.7 * bar, exspected_accuracy);

                t = celsius(30);
                check_factor(R12.p1(t), 7.5 * bar, exspected_accuracy);
                check_factor(R12.p2(t), 7.5 * bar, exspected_accuracy);

                t = celsius(50);
                check_factor(R12.p1(t), 12.2 * bar, exspected_accuracy);
                check_factor(R12.p2(t), 12.2 * bar, exspected_accuracy);
                if (worst_delta == 0) System.Diagnostics.Debug.WriteLine($"  R12 max={worst_delta:g3}");
            }

            // This flag only gates the R22 print line.
            bool do_print_R22 = true;
            {
                // Each property is checked against tables indexed by a_T_R22 through check_a_Rxx.
                // Every call passes a delegate from temperature to value, the temperature table,
                // the matching value table, a unit and a last argument of 0.
                to_R22 med = new to_R22();
                // Pressure tables are paired with bar, liquid density with kg/l, vapour density
                // with kg/m3, and enthalpies and latent heat with kJ / kg. A wrong pairing would
                // be off by a factor such as 1000, as between kg/l and kg/m3.
                check_a_Rxx(x => med.p1(x), a_T_R22, a_p_R22, bar, 0);
                check_a_Rxx(x => med.p2(x), a_T_R22, a_p_R22, bar, 0);

                // The lambda captures med, so one checker serves every property method of the
                // medium.
                check_a_Rxx(x => med.rho1(x), a_T_R22, a_rho1_R22, kg / l, 0);
                check_a_Rxx(x => med.rho2(x), a_T_R22, a_rho2_R22, kg / m3, 0);

                check_a_Rxx(x => med.h1(x), a_T_R22, a_h1_R22, kJ / kg, 0);
                check_a_Rxx(x => med.h2(x), a_T_R22, a_h2_R22, kJ / kg, 0);
                check_a_Rxx(x => med.r_t(x), a_T_R22, a_r_R22, kJ / kg, 0);
            }
            // worst_delta is not reset between the R12 block and this print. The value shown is
            // whatever the R12 checks and these check_a_Rxx calls left in it.
            System.Diagnostics.Debug.WriteLineIf(do_print_R22, $"  R22 max={worst_delta:g3}");


            bool do_print_R134a = true;
            {
                // Same scheme as R22, with the R134a tables and the same unit for each kind of
                // table.
                to_R134a med = new to_R134a();
                check_a_Rxx(x => med.p1(x), a_T_R134a, a_p_R134a, bar, 0);
                check_a_Rxx(x => med.p2(x), a_T_R134a, a_p_R134a, bar, 0);

                check_a_Rxx(x => med.rho1(x), a_T_R134a, a_rho1_R134a, kg / l, 0);
                check_a_Rxx(x => med.rho2(x), a_T_R134a, a_rho2_R134a, kg / m3, 0);

                check_a_Rxx(x => med.h1(x), a_T_R134a, a_h1_R134a, kJ / kg, 0);
                check_a_Rxx(x => med.h2(x), a_T_R134a, a_h2_R134a, kJ / kg, 0);
                check_a_Rxx(x => med.r_t(x), a_T_R134a, a_r_R134a, kJ / kg, 0);
            }
            // Without a reset, this value can also include what the R22 calls left in worst_delta.
            System.Diagnostics.Debug.WriteLineIf(do_print_R134a, $"  R134a max={worst_delta:g3}");

            bool do_print_check_solkane = true;

            // Each to_check_solkane pairs a factory c with a table set s holding t, p1, p2, rho1,
            // rho2, h1, h2 and r. Unlike R22 and R134a, p1 and p2 are checked against separate
            // pressure columns.
            foreach (to_check_solkane s in a_check_create_solkane)
            {
                // A new medium is built for each table set by calling its factory.
                to_medium_refrigerant_ med = s.c();

                // All seven properties of each medium are checked against its own s.t temperature
                // column.
                check_a_Rxx(x => med.p1(x), s.s.t, s.s.p1, bar, 0);
                check_a_Rxx(x => med.p2(x), s.s.t, s.s.p2, bar, 0);

                check_a_Rxx(x => med.rho1(x), s.s.t, s.s.rho1, kg / l, 0);
                check_a_Rxx(x => med.rho2(x), s.s.t, s.s.rho2, kg / m3, 0);

                check_a_Rxx(x => med.h1(x), s.s.t, s.s.h1, kJ / kg, 0);
                check_a_Rxx(x => med.h2(x), s.s.t, s.s.h2, kJ / kg, 0);
                check_a_Rxx(x => med.r_t(x), s.s.t, s.s.r, kJ / kg, 0);
            }

            // Printed after the last table set, reporting whatever worst_delta holds at the end of
            // the method.
            System.Diagnostics.Debug.WriteLineIf(do_print_check_solkane, $"  check_a_Rxx max={worst_delta:g3}");
        }
    }
}
