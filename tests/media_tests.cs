/*
 * compares ts_media_properties for water, moist air and R22 with reference values within 0.5 %,
 * and runs its self test.
 */
using ns_tools;
using ns_wt_calc;
using Xunit;

namespace wt20_tests
{
	public class media_tests
	{
		// a within 0.5 % of the textbook value b
		static void near(Dim a, Dim b) => Assert.InRange(Dim_tools.dim2r(a / b), 0.995, 1.005);

		[Fact]
		public void water_density_and_heat_capacity()
		{
			near(ts_media_properties.rho_water(Dim_tools.celsius(20)), 998.2 * Dim.kg / Dim.m3);
			near(ts_media_properties.rho_water(Dim_tools.celsius(80)), 971.8 * Dim.kg / Dim.m3);
			near(ts_media_properties.cp_water(Dim_tools.celsius(20)), 4.184 * Dim.kJ / (Dim.kg * Dim.K));
			near(ts_media_properties.cp_water(Dim_tools.celsius(80)), 4.197 * Dim.kJ / (Dim.kg * Dim.K));
		}

		[Fact]
		public void moist_air_density()
		{
			// at 1 bar and 50 % relative humidity.
			near(ts_media_properties.rho_air(Dim_tools.celsius(20), 1 * Dim.bar, 0.5), 1.183 * Dim.kg / Dim.m3);
		}

		[Fact]
		public void water_saturation_pressure()
		{
			near(ts_media_properties.p_Dampf(Dim_tools.celsius(20)), 2.339 * Dim.kPa);
		}

		[Fact]
		public void refrigerant_saturation_pressure()
		{
			var r22 = new ts_media_properties.to_R22();
			near(r22.p(1, Dim_tools.celsius(0)), 4.976 * Dim.bar);
			near(r22.p(2, Dim_tools.celsius(40)), 15.34 * Dim.bar);
			// R22 at 0 °C saturates near 4.976 bar, so at 4 bar it is a gas.
			Assert.Equal(tn_aggregate.gas, r22.aggregate(Dim_tools.celsius(0), 4 * Dim.bar));
		}

		[Fact]
		public void media_self_test_passes()
		{
			ts_media_properties.self_test();
		}
	}
}
