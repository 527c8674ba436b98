/*
 * checks to_stringvars, which replaces $name in a text by the value set for it.
 */
using ns_wt20;
using Xunit;

namespace wt20_tests
{
	/// <summary> the print variables (to_stringvars) that the offer text rests on </summary>
	public class print_tests
	{
		[Fact]
		public void snippet_gets_its_variables_expanded_and_an_unknown_one_marked_and_collected()
		{
			var tv = new to_stringvars();
			tv.set("Sachbearbeiter", "Max Mustermann");
			tv.set("lam_staerke", "0,12 mm");
			tv.set("lam_spez", "Al, $lam_staerke");

			// variables expand inside values, $$ gives one $, and the unknown $Rabatt is wrapped
			// in a magenta marker and listed in l_not_found.
			var s = tv.expand("Lamellen $lam_spez, Preis in $$\n$Sachbearbeiter, $Rabatt");

			Assert.Equal("Lamellen Al, 0,12 mm, Preis in $\nMax Mustermann, {@magenta $Rabatt}", s);
			Assert.Equal(new[] { "Rabatt" }, tv.l_not_found);
		}

		[Fact]
		public void closing_dollar_of_a_variable_is_not_printed()
		{
			var tv = new to_stringvars();
			tv.set("ra_d", "1,5");
			// a $ right after a name ends it and is dropped.
			Assert.Equal("Rahmen 1,5mm", tv.expand("Rahmen $ra_d$mm"));
		}
	}
}
