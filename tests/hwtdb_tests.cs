using System;
using System.IO;
using System.Linq;
using ns_mat_classes;
using ns_tools;
using Xunit;

namespace wt20_tests
{
	/// <summary>
	/// the master data of db/hwtdb.sql, which .ci/run loads into its MariaDB: the air and water functions and the media,
	/// first read through ODBC, then in local mode from the JSON copies that the first run wrote
	/// </summary>
	[Collection(calc_globals.name)]
	public class hwtdb_tests
	{
		/// <summary>
		/// the tolerance is relative to expected, e.g. 0.5 % of 998.2 allows ±4.99, so an expected
		/// value of 0 would demand exact equality
		/// </summary>
		static void near(double expected, double actual, double rel = 0.005)
		{
			Assert.True(Math.Abs(actual - expected) <= rel * Math.Abs(expected), $"{actual} is not within {rel:P1} of {expected}");
		}

		static void check_values()
		{
			ts_matdb.load_global_tables_and_functions();
			ts_mat_functions.init_functions();
			var t20 = Dim_tools.celsius(20);
			near(1.199, ts_mat_functions.f_luft_dichte(t20, 1013.25 * Dim.hPa, 0.5).undim("kg/m3"));
			var p_s = ts_mat_functions.f_sattdru(t20);
			near(2339, p_s.undim("Pa"));
			// the dew point of the saturation pressure at 20 °C must give 20 °C again to 6 digits,
			// as the two functions invert each other
			Assert.Equal(20, ts_mat_functions.f_taupunkt(p_s).as_celsius(), 6);
			near(998.2, ts_mat_functions.f_wasser_dichte_fl(t20).undim("kg/m3"));
			near(0.708, ts_mat_functions.f_luft_prandtl(t20, 1013.25 * Dim.hPa, 0));

			var l_medium = ts_matdb.create_dbt_cache<to_medium>().cache;
			var an = l_medium.Single(m => m.key == "Antifrogen N");
			near(1057.9, an.f_dichte_fl(t20, 0.35).undim("kg/m3"));  // Clariant: 35 Vol.-% at 20 °C
			Assert.Equal(-20.7, an.f_temp_frost(0.35).as_celsius(), 1);
			Assert.True(an.ist_verduennbar);
			near(998.2, l_medium.Single(m => m.key == to_medium.med_wasser_key).f_dichte_fl(t20, 0).undim("kg/m3"));
		}

		/// <summary> runs check with the database of WT20_DB_CONSTR, then in local mode (no driver) from the JSON copies the first run wrote </summary>
		internal static void database_then_json_copies(Action check, Action before_local = null)
		{
			// a fresh directory for each run, so the local mode never reads JSON copies left by
			// another run; the finally deletes it
			var dir = Path.Combine(Path.GetTempPath(), "wt20_hwtdb_" + Guid.NewGuid().ToString("N"));
			// these statics are shared by the whole collection, so the finally puts them back for
			// the tests that follow
			var (driver, constr, cache_dir) = (ts_matdb.s_dbt_driver, ts_matdb.constr, ts_matdb.n_cache_dir);
			try
			{
				db_tests.use_database();
				ts_matdb.n_cache_dir = dir;
				check();
				Assert.False(ts_matdb.dbt_is_local);
				Assert.NotNull(ts_matdb.connection);
				Assert.True(File.Exists(Path.Combine(dir, to_dbt_functions.n_dbt + ".json")));
				// the second run must not reach the database through the connection of the first
				ts_matdb.connection.Dispose();

				ts_matdb.s_dbt_driver = "";  // no driver: local mode
				ts_matdb.connection = null;
				before_local?.Invoke();
				check();
				Assert.True(ts_matdb.dbt_is_local);
				Assert.Null(ts_matdb.connection);
			}
			finally
			{
				(ts_matdb.s_dbt_driver, ts_matdb.constr, ts_matdb.n_cache_dir) = (driver, constr, cache_dir);
				// the next test starts in database mode with an empty function table, so its
				// functions are loaded again
				ts_matdb.dbt_is_local = false;
				ts_matdb.connection = null;
				to_calc.global_function_dict.Clear();
				Directory.Delete(dir, true);
			}
		}

		[Fact]
		public void functions_and_media_come_from_the_database_then_from_its_json_copies()
		{
			database_then_json_copies(check_values, () => {
				// the functions are cleared so the local run has to set them again from the JSON
				// copies; otherwise the values of the first run would pass the check unchanged
				ts_mat_functions.f_luft_dichte = null; ts_mat_functions.f_sattdru = ts_mat_functions.f_taupunkt = ts_mat_functions.f_wasser_dichte_fl = null;
			});
		}
	}

	/// <summary> tests that change the static tables and functions of to_calc do not run at the same time </summary>
	[CollectionDefinition(name)]
	public class calc_globals
	{
		public const string name = "to_calc globals";
	}
}
