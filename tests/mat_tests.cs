/*
 * checks that a material record written through as_dict and fastJSON and read back with
 * extract_dict keeps its texts, flag, Dims and ratio.
 */
using ns_mat_classes;
using ns_tools;
using Xunit;

namespace wt20_tests
{
	public class mat_tests
	{
		[Fact]
		public void material_record_goes_through_its_dictionary_and_back()
		{
			var cu = ts_tools.create_object<to_material>();
			cu.key = to_material.mat_cu_key; cu.name = "Kupfer"; cu.active = true;
			cu.density = 8930 * Dim.kg / Dim.m3; cu.heat_cond = 393 * Dim.W / (Dim.m * Dim.K); cu.lam_verschnitt = 0.05;
			var json = fastJSON.JSON.ToJSON(cu.as_dict());

			var back = ts_tools.create_object<to_material>();
			back.extract_dict((System.Collections.Generic.Dictionary<string, object>)fastJSON.JSON.Parse(json));
			Assert.Equal("Kupfer", back.name);
			Assert.True(back.active);
			Assert.Equal(8930, back.density.undim("kg/m3"), 9);
			Assert.Equal(393, back.heat_cond.undim("W/(m*K)"), 9);
			Assert.Equal(0.05, back.lam_verschnitt, 12);
			// the whole dictionary matches as well, so no field is lost or changed on the way.
			Assert.Equal(cu.as_dict(), back.as_dict());
		}
	}
}
