/*
 * Computes convective heat transfer in a duct: Reynold turns unit-checked velocity, hydraulic
 * diameter and kinematic viscosity into a Reynolds number, Nusselt maps that with the Prandtl
 * number and diameter-to-length ratio to a Nusselt number, and heat_transfer_coefficient scales
 * that by conductivity over diameter.
 */
using System;
using ns_tools;

namespace ns_wt_calc
{
    public static partial class ts_media_properties
    {
        public static double Reynold(Dim velocity, Dim hydraulic_diameter, Dim kin_viscosity)
        {
            ns_tools.Dim_tools.check_dim(velocity, ns_tools.Dim.m / ns_tools.Dim.s);
            ns_tools.Dim_tools.check_dim(hydraulic_diameter, ns_tools.Dim.m);
            ns_tools.Dim_tools.check_dim(kin_viscosity, ns_tools.Dim.m2 / ns_tools.Dim.s);

            Dim reynold = velocity * hydraulic_diameter / kin_viscosity;
            return ns_tools.Dim_tools.dim2r(reynold);
        }
        public static double Nusselt(double reynold, double prandtl, double diameter_div_length)
        {
            double nusselt;
            // Below 2320 the laminar correlation applies; with Re·Pr·d/L near 0 it gives
            // 49.028^(1/3) ≈ 3.66.
            if (reynold < 2_320.0)
            {
                nusselt = Math.Pow(49.028 + 4.173 * reynold * prandtl * diameter_div_length, 1.0 / 3.0);
            }else{
                // Friction term; at Re = 10000, 5.15·4 − 4.64 = 15.96, so f ≈ 1/254.7 ≈ 0.00393.
                double f = 1.0 / ts_tools.pow2(5.15 * Math.Log10(reynold) - 4.64);
                double length_correction = 1.0 + Math.Pow(diameter_div_length, 2.0 / 3.0);

                nusselt = f * (reynold - 1_000) * prandtl / (1.0 + 12.7 * Math.Sqrt(f) * (Math.Pow(prandtl, 2.0 / 3.0) - 1.0));
                nusselt *= length_correction;
            }
            return nusselt;
        }

        public static Dim heat_transfer_coefficient(double nusselt, Dim hydraulic_diameter, Dim heat_conductivity)
        {
            ns_tools.Dim_tools.check_dim(hydraulic_diameter, ns_tools.Dim.m);
            ns_tools.Dim_tools.check_dim(heat_conductivity, ns_tools.Dim.W / (ns_tools.Dim.m * ns_tools.Dim.K));
            // The checked input units make the result W/(m²·K).
            Dim result = nusselt * heat_conductivity / hydraulic_diameter;
            return result;
        }

    }
}
