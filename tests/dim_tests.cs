/*
 * checks the Dim quantity type and Dim_tools: conversion between units of one dimension, errors
 * when dimensions mix, parsing and formatting of unit texts, the range check, and the log mean and
 * hypot over Dims; each test calls the library directly and shares no state.
 */
using System;
using ns_tools;
using Xunit;

namespace wt20_tests
{
	public class dim_tests
	{
		[Fact]
		public void units_convert_through_their_dimensions()
		{
			// 2 bar is 200000 Pa, so undim in kPa gives 200; the last argument of Assert.Equal is
			// the number of decimal places compared.
			Assert.Equal(200, (2 * Dim.bar).undim("kPa"), 9);
			Assert.Equal(293.15, 20.0.celsius().as_kelvin(), 9);
			Assert.Equal(20, Dim_tools.as_celsius(Dim_tools.celsius(20)), 9);
			Assert.Equal(3600, Dim_tools.undim(1 * Dim.kW * Dim.hour, "kJ"), 9);
			// root2 of m2 is m, so the quotient has no dimension and dim2r may return its plain
			// number 1.
			Assert.Equal(1, Dim_tools.dim2r(Dim_tools.root2(Dim.m2) / Dim.m), 12);
			// a litre is 0.001 m3, so 1 kg/l is written as its factor in base units, 1000, times
			// kg times 1/m3.
			Assert.Equal("1000*kg*1/m3", (1 * Dim.kg / Dim.l).ToString());
		}

		[Fact]
		public void different_dimensions_do_not_mix()
		{
			Assert.Throws<ts_tools.to_exception>(() => Dim.m + Dim.kg);
			Assert.Throws<ts_tools.to_exception>(() => Dim.m < Dim.s);
			Assert.Throws<ts_tools.to_exception>(() => (2 * Dim.m).dim2r());
			Assert.Throws<ts_tools.to_exception>(() => Dim_tools.root(Dim.m, 4));
			// the plain number 0 compares and adds with any dimension, while m against s throws
			// above.
			Assert.True(3 * Dim.m > 0);
			Assert.Equal(5 * Dim.m, 0 + 5 * Dim.m);
			Assert.False(Dim.m == Dim.s);
		}

		[Fact]
		public void unit_texts_are_read_and_written()
		{
			var alpha = Dim_tools.redim(35, "W/(m2*K)");
			Assert.Equal(35, alpha.undim("W/(m2 K)"), 9);
			Assert.Equal(0.035, alpha.undim("kW/m2/K"), 12);
			Assert.Equal(293.15, Dim_tools.redim(20, "°C").as_kelvin(), 9);
			Assert.Equal(50, (0.5 * Dim.one).undim("%"), 9);
			Assert.Equal("1,2 g/l", Dim_tools.redim(1.2, "kg/m3").xformat_dim("g/l", "0.0"));
			Assert.Equal("2,5 bar", (2.5 * Dim.bar).xformat_dim("bar", "0.##"));
			Assert.Equal("12,5 mm", Dim_tools.xformat_mm(12.5 * Dim.mm, "0.0"));
			Assert.Equal("50 %", Dim_tools.xformat_dim(0.5, 0.01, "%", "0"));
			Assert.Throws<ts_tools.to_exception>(() => Dim_tools.redim(1, "kg/furlong"));
		}

		[Fact]
		public void check_range_raises_only_outside_the_range()
		{
			Dim_tools.check_range("t", Dim_tools.celsius(20), Dim_tools.celsius(10), Dim_tools.celsius(200), "test");
			var e = Assert.Throws<ts_tools.to_exception>(() =>
				Dim_tools.check_range("t", Dim_tools.celsius(5), Dim_tools.celsius(10), Dim_tools.celsius(200), "test"));
			Assert.Same(ts_tools.e_range_check_error, e.nr);
		}

		[Fact]
		public void means_over_dims()
		{
			var dt = ts_tools.log_mean(30 * Dim.K, 10 * Dim.K);
			Assert.Equal(20 / Math.Log(3), Dim_tools.undim(dt, "K"), 9);
			Assert.Equal(5, ts_tools.hypot(3 * Dim.m, 4 * Dim.m).undim("m"), 12);
			Assert.Equal(5, ts_tools.hypot(new[] { 3 * Dim.m, 4 * Dim.m }).undim("m"), 12);
			Assert.Equal(0, ts_tools.log_mean(-1 * Dim.K, 2 * Dim.K).undim("K"));
		}
	}
}
