using System.Collections.Generic;
using fastJSON;
using ns_clarion;
using ns_tools;
using ns_wt20;
using Xunit;

namespace wt20_tests
{
	/// <summary>
	/// what the WRG simulation rests on outside its WPF panel sub_wrg (zw20_alle/zw20_ges/sub_wrg.cs): the variables of the
	/// elements in a display schema, and the data of a "Wärmerückgewinnung" position (schema, operating-point sets, element data)
	/// </summary>
	public class wrg_data_tests
	{
		[Fact]
		public void display_schema_shows_each_variable_in_its_unit_and_format()
		{
			var d = new to_expand_dict();
			d.add_string(tq_expand_level.schema, "Name", "name", () => "Abluft");
			d.add_dim(tq_expand_level.betrp, "Temperatur", "temp", () => Dim_tools.celsius(22), "°C", "0.#");
			// a ratio of 0.4 shown in % gives 40
			d.add_dim(tq_expand_level.betrp, "Relative Feuchte", "relfeu", () => (Dim)0.4, "%", "0.#");
			// "%name%": the variable; "[0.0]": another format; "%%": a percent sign
			Assert.Equal("Abluft 22,0 °C, 40 % (von 100%)", d.expand("%name% %temp[0.0]%, %relfeu[0]% (von 100%%)", null));
			Assert.Null(d.lookup("absfeu", "", "", null));
		}

		[Fact]
		public void position_data_keep_schema_operating_point_sets_and_element_data_through_json()
		{
			var data = new to_wrg_data();
			data.schema = new to_wrg_schema { usage = "1", name = "WRG Kreislaufverbund", terminate = "main.nr_steps_calculated >= 20", layout_json = "[]" };
			var point = new Dictionary<string, object> { { "name", "Winter" }, { "l_value", new Dictionary<string, object> { { "ZTLE.temp", -12.0 } } } };
			data.l_betrp_set_xfer = new List<object> { new Dictionary<string, object> { { "name", "Satz 1" }, { "l_wrg_betrp", new List<object> { point } } } };
			data.d_element_data = new Dictionary<string, object> { { "WTA", new Dictionary<string, object> { { "geo", new Dictionary<string, object> { { "RR", 6 } } } } } };

			// to_position_wrg.as_dict / extract_dict: the position in the process's JSON
			var back = new to_wrg_data();
			// through JSON text, as the position is stored
			back.extract_dict((Dictionary<string, object>)JSON.Parse(JSON.ToJSON(data.as_dict())));

			Assert.Equal(data.schema.as_dict(), back.schema.as_dict());
			var set = (Dictionary<string, object>)Assert.Single(back.l_betrp_set_xfer);
			Assert.Equal("Satz 1", set["name"]);
			var point_back = (Dictionary<string, object>)Assert.Single((List<object>)set["l_wrg_betrp"]);
			Assert.Equal(-12.0, ((Dictionary<string, object>)point_back["l_value"])["ZTLE.temp"]);
			// the int 6 comes back from the parser as a long
			Assert.Equal(6L, ((Dictionary<string, object>)((Dictionary<string, object>)back.d_element_data["WTA"])["geo"])["RR"]);

			// a position without operating-point sets (sub_wrg.get_data, then print or reopen)
			var none = new to_wrg_data();
			// a position without operating-point sets gives null; reading it must leave an empty
			// list, not null
			none.implant_xfer(null);
			none.extract_xfer(null);
			Assert.Empty(none.l_betrp_set);
		}
	}
}
