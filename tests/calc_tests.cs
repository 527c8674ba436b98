/*
 * Exercises the formula compiler to_calc and the script logger to_calc_logger with Dim quantities.
 * Formulas are compiled to delegates and evaluated with units, and a global function and a global
 * table are registered and then called by name. A logger runs a script with a macro and a result,
 * and malformed input must raise to_exception with a specific code.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ns_tools;
using Xunit;

namespace wt20_tests
{
	/// <summary>
	/// xUnit runs the classes of one collection one after another, not in parallel; this matters
	/// because the second test writes into to_calc's static global dictionaries.
	/// </summary>
	[Collection(calc_globals.name)]
	public class calc_tests
	{
		[Fact]
		public void formula_with_units_and_iff_compiles_to_a_delegate()
		{
			// At x = 1 mm, x < 2.01 mm picks 0.12 mm. At x = 3 mm and y = 3, the else branch gives
			// 3 * 9 mm² / 2 mm = 13.5 mm.
			var f = to_calc.s2expr<Func<Dim, Dim, Dim>>(2, "iff(x < 2.01*mm; 0.12*mm, y * x^2 / (2*mm))");
			Assert.Equal(0.12, f(1 * Dim.mm, 3).undim("mm"), 12);
			Assert.Equal(13.5, f(3 * Dim.mm, 3).undim("mm"), 12);
			Assert.Equal(1, to_calc.s2rx("kg/s").undim("kg/s"), 12);
			// W/(m²·K)·m²·K·h reduces to W·h, which is 3600 J, and the trailing semicolon is
			// accepted.
			Assert.Equal(3600, to_calc.s2rx("W/(m2*K)*m2*K*h;").undim("J"), 9);
			Assert.Equal(-10000.25, ts_tools.s2r("-9999.25 - 1"));
			// The first line rebinds x and the last line gives the result: 3 mm becomes 6 mm, then
			// 18 mm.
			Assert.Equal(18, to_calc.s2expr<Func<Dim, Dim>>(1, "x := x * 2\nx * 3")(3 * Dim.mm).undim("mm"), 12);
		}

		[Fact]
		public void global_functions_and_tables_are_called_from_formulas()
		{
			ts_tools.double_add(to_calc.global_function_dict, new to_function_signature {
				name = "test_magnus", nr_par = 1, src_dim = "°C", res_dim = "Pa",
				f = "a := 17.62 * x / (243.12 + x)\n611.2 * exp(a)  // Magnus" });
			var table = new to_calc.to_table();
			table.l_column.Add("t", new to_calc.to_column { dim = "°C", l = { 0, 100 } });
			table.l_column.Add("rho", new to_calc.to_column { dim = "kg/m3", l = { 1000, 958 } });
			to_calc.global_table_dict["test_water"] = table;

			// Magnus at 20 °C gives a = 17.62·20/263.12 ≈ 1.3393, and 611.2·e^a ≈ 2332.6 Pa.
			Assert.Equal(2332.6, to_calc.get_global_function_1("test_magnus")(Dim_tools.celsius(20)).undim("Pa"), 1);
			var f = to_calc.s2expr<Func<Dim, Dim>>(1, "test_magnus(x) / test_water.rho(x)");
			// 991.6 is the straight-line value at 20 °C between 1000 at 0 °C and 958 at 100 °C, so
			// the column lookup is expected to interpolate.
			Assert.Equal(2332.596 / 991.6, f(Dim_tools.celsius(20)).undim("Pa*m3/kg"), 3);
			// Asking for a two-argument delegate of a one-parameter function raises.
			Assert.Throws<ts_tools.to_exception>(() => to_calc.get_global_function_2("test_magnus"));
		}

		[Fact]
		public void logger_runs_a_script_with_macro_variables_and_result()
		{
			var log = new to_calc_logger();
			log.register_var("LB", 500 * Dim.mm);
			log.register_obj(new { HB = 0.4 * Dim.m, RR = 2 }, "geo");
			// The #macro…#end block is only stored, and ##area expands it. This gives A = 0.5 m ·
			// 0.4 m = 0.2 m² and A_all = 0.4 m².
			foreach (var line in new[] {
				"#macro area", "A := LB * geo.HB", "#end",
				"##area",
				"A_all := A * geo.RR  // both rows",
				"#result var_name=A_all dim=m2 title=Fläche",
			}) log.calc(line);

			Assert.Equal(0.4, log.calc("A_all", "", false).undim("m2"), 12);
			// Only the two assignments are logged; the directive lines and the later calc call
			// with false add no entry.
			Assert.Equal(new[] { "A := LB * geo.HB", "A_all := A * geo.RR" }, log.l_log.Select(e => e.expr));
			// values lists the inputs in base units, so LB = 500 mm shows as 0.5*m.
			Assert.Contains("LB=0.5*m", log.l_log[0].values);
			Assert.Equal("both rows", log.l_log[1].comment);
			var r = Assert.Single(log.l_result);
			Assert.Equal("A_all", r.var_name);
			Assert.Equal("Fläche", r.title);
		}

		[Fact]
		public void syntax_errors_and_unknown_names_raise()
		{
			var e1 = Assert.Throws<ts_tools.to_exception>(() => to_calc.s2rx("(1 + 2"));
			// Codes are compared by reference, so each e_calc_* code is one shared object.
			Assert.Same(ts_tools.e_calc_br_cl, e1.nr);
			var e2 = Assert.Throws<ts_tools.to_exception>(() => to_calc.s2rx("1 + no_such_name"));
			Assert.Same(ts_tools.e_calc_ill_sym, e2.nr);
			var e3 = Assert.Throws<ts_tools.to_exception>(() => to_calc.s2rx("1 2"));
			Assert.Same(ts_tools.e_calc_no_eof, e3.nr);
			// Adding millimetres to kilograms mixes dimensions, and any to_exception is accepted
			// here.
			Assert.Throws<ts_tools.to_exception>(() => to_calc.s2rx("2*mm + 1*kg"));
		}
	}
}
