using System;
using System.Linq;
using ns_clarion;
using ns_mat_classes;
using ns_tools;
using ns_wt20;
using Xunit;
using static ns_tools.Dim;

namespace wt20_tests
{
	/// <summary>
	/// the price of a heat exchanger: to_geo_wt5.calc_prices runs the script kalkulation9 of the database hwtdb (that .ci/run
	/// loads) over the master data, the materials and the articles
	/// </summary>
	[Collection(calc_globals.name)]
	public class wt5_price_tests
	{
		/// <summary>
		/// [Collection] keeps these tests from running in parallel with others that change the
		/// static state of ts_wt_main
		/// </summary>
		public wt5_price_tests()
		{
			db_tests.use_database();
			ts_wt_main.load_master_data();
			// ?? keeps options already set by an earlier test
			ts_wt_main.wt_calc_options = ts_wt_main.wt_calc_options ?? new to_wt_calc_options();  // as the start sets them
		}

		// tubes Cu 12, fins 30 x 26 mm, six circuits with headers Cu 35 and threaded connections
		static to_geo_wt5 geo(Dim LB, Dim HB)
		{
			var geo = new to_geo_wt5 { LB = LB, HB = HB, Kreise = 6 };
			geo.rohr_obj = ts_wt_main.l_kernrohr.Single(r => r.key == "Cu12");
			geo.lamelle_obj = ts_wt_main.l_lamelle.Single(l => l.key == "L30x26");
			geo.raster_h = geo.lamelle_obj.raster_h;
			geo.raster_t = geo.lamelle_obj.raster_t;
			geo.fit_obj = ts_wt_main.l_fitting.Single(f => f.key == "AG35");
			return geo;
		}

		[Fact]
		public void price_sums_the_weights_of_the_parts_grows_with_the_size_and_needs_the_price_flag()
		{
			var sam = ts_wt_main.l_sammler.Single(s => s.key == "Cu35");
			var small = geo(900 * mm, 600 * mm);
			// without the price flag calc_prices returns null
			Assert.Null(small.calc_prices(4, 2.5 * mm, sam, null));

			ts_wt_main.program_key.allow_price = true;
			try
			{
				var p = small.calc_prices(4, 2.5 * mm, sam, null);
				foreach (var part in new[] { p.rohr_gew, p.sam_gew, p.lam_gew, p.rah_gew, p.ansch_gew })
					Assert.True(part > 0 * kg);
				Assert.Equal(p.sum_gew.undim("kg"), p.sum_gew1.undim("kg"), 9);
				Assert.True(p.sum_price1 > p.sum_price);  // more than the material

				var big = geo(1800 * mm, 1200 * mm).calc_prices(4, 2.5 * mm, sam, null);
				Assert.True(big.sum_gew1 > p.sum_gew1);
				Assert.True(big.sum_price1 > p.sum_price1);

				var vorgang = new to_vorgang { kunde_obj = new to_kun { RABATT = 40 } };
				var discounted = small.calc_prices(4, 2.5 * mm, sam, vorgang);
				// RABATT 40 leaves a factor of 0.6, so a price of 1000 becomes 600
				Assert.Equal(0.6 * p.sum_price1.undim("currency"), discounted.sum_price1.undim("currency"), 6);
			}
			finally
			{
				// reset in finally so later tests start without the price flag
				ts_wt_main.program_key.allow_price = false;
			}
		}
	}
}
