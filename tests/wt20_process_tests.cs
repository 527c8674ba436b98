/*
 * Tests that a process keeps its tree of positions through the database. Three local position
 * classes, registered once by the static constructor, stand for group, file and calculation
 * positions; a nested tree of them is stored with a process, read back and compared line by line
 * through flat. Further tests check that a lazily read process keeps an edit when its tree loads,
 * and that tree JSON naming an unregistered type is refused.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ns_clarion;
using ns_tools;
using Xunit;

namespace wt20_tests
{
	/// <summary>
	/// a process with its tree of positions, stored in the MariaDB of .ci/run and loaded again. The position classes of
	/// the program are WPF classes (their members draw tree items) and do not load under Mono, so the tree holds positions
	/// of the test's own, on the same base and registered the same way (ts_position.init registers the program's)
	/// </summary>
	public class wt20_process_tests
	{
		/// <summary>
		/// type() names the kind of position that the tree JSON stores for it and that loading
		/// looks up among the registered classes.
		/// </summary>
		class pos_group : to_vorgang_position_ { public override string type() => "meta"; }

		class pos_file : to_vorgang_position_
		{
			public byte[] content;
			public override string type() => "file";
			/// <summary>
			/// The bytes travel as Base64 text in the dict and are decoded on extract; a null
			/// content makes ToBase64String throw.
			/// </summary>
			public override Dictionary<string, object> as_dict() { var d = base.as_dict(); d["content"] = Convert.ToBase64String(content); return d; }
			public override void extract_dict(Dictionary<string, object> d) { base.extract_dict(d); content = Convert.FromBase64String((string)d["content"]); }
		}

		class pos_calc : to_vorgang_position_
		{
			public Dictionary<string, object> data = new Dictionary<string, object>();
			public override string type() => "wt";
			public override Dictionary<string, object> as_dict() { var d = base.as_dict(); d["kuehler"] = data; return d; }
			public override void extract_dict(Dictionary<string, object> d) { base.extract_dict(d); data = (Dictionary<string, object>)d["kuehler"]; }
		}

		/// <summary>
		/// A static constructor runs before the class is first used, so the registrations precede
		/// every test.
		/// </summary>
		static wt20_process_tests()
		{
			tle_pos_tree.register<pos_group>();
			tle_pos_tree.register<pos_file>();
			tle_pos_tree.register<pos_calc>();
		}

		/// <summary>
		/// Flattens depth first, one line per position with two more spaces per level, so comparing
		/// two lists checks nesting, order, active flags and each position's data together.
		/// </summary>
		static List<string> flat(List<tle_pos_tree> l, string indent = "")
		{
			var res = new List<string>();
			foreach (var k in l)
			{
				res.Add(indent + k.pos.type() + " " + k.pos.name + " " + k.pos.active + " " + fastJSON.JSON.ToJSON(k.pos.as_dict()));
				res.AddRange(flat(k.l_kids, indent + "  "));
			}
			return res;
		}

		[Fact]
		public void process_tree_of_group_file_and_calculation_is_saved_and_loaded_again()
		{
			// Bytes 0, 250 and 255 check that values outside printable text survive the Base64
			// path.
			var bytes = new byte[] { 0, 1, 2, 250, 255, 42 };
			var calc = new pos_calc { name = "Wärmetauscher 1" };
			calc.data["luft_temp_ein"] = -12.0;
			calc.data["med"] = "Antifrogen N";
			var tree = new List<tle_pos_tree> { new tle_pos_tree { pos = new pos_group { name = "Lüftung Halle 3" }, l_kids = {
				new tle_pos_tree { pos = new pos_file { name = "zeichnung.pdf", content = bytes, active = false } },
				new tle_pos_tree { pos = calc } } } };

			using (var con = db_tests.open())
			{
				var v = new to_vorgang { name = "T17-" + Guid.NewGuid().ToString("N").Substring(0, 6), angelegt = DateTime.Today, pos_tree = tree };
				v.insert(con);
				try
				{
					var l = ((to_vorgang)to_vorgang.static_prop.get_rec(con, v.id)).pos_tree;
					Assert.Equal(flat(tree), flat(l));
					Assert.IsType<pos_group>(l[0].pos);
					var file_back = Assert.IsType<pos_file>(l[0].l_kids[0].pos);
					Assert.Equal(bytes, file_back.content);
					Assert.False(file_back.active);
					Assert.Equal(-12.0, Convert.ToDouble(Assert.IsType<pos_calc>(l[0].l_kids[1].pos).data["luft_temp_ein"]));
				}
				finally
				{
					// Deletes the record even when an assertion above failed, so no test process
					// stays in the database.
					v.delete(con);
				}
			}
		}

		[Fact]
		public void lazy_loading_the_tree_keeps_an_edited_field()
		{
			using (var con = db_tests.open())
			{
				var v = new to_vorgang { name = "T17-" + Guid.NewGuid().ToString("N").Substring(0, 6), pos_tree = new List<tle_pos_tree> { new tle_pos_tree { pos = new pos_group { name = "G" } } } };
				v.insert(con);
				try
				{
					to_vorgang r = null;
					new to_db_reader<to_vorgang>(con, to_vorgang.static_prop) { filter = "self.`id` = " + v.id }.read(null, 1, false, o => { r = (to_vorgang)o; return true; });
					r.kundenprojekt = "geändert";
					// Loading the tree afterwards must neither overwrite the edited field nor
					// clear the dirty flag.
					r.load_lazy();
					Assert.Equal("geändert", r.kundenprojekt);
					Assert.True(r.dirty);
					Assert.Equal("G", r.pos_tree[0].pos.name);
				}
				finally
				{
					v.delete(con);
				}
			}
		}

		[Fact]
		public void tree_with_an_unknown_position_type_is_refused()
		{
			var json = "[{\"type\":\"no_such_type\",\"data\":{\"name\":\"x\"},\"kids\":[]}]";
			// The message must name the unknown type.
			var ex = Assert.Throws<InvalidOperationException>(() => tle_pos_tree.from_json(json));
			Assert.Contains("no_such_type", ex.Message);
		}
	}
}
