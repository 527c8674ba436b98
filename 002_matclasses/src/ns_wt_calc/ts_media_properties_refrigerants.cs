/*
 * Completes to_R22 and defines to_R134a by routing each protected property hook, which receives
 * _TM, to the matching fit function of that refrigerant. It then publishes arrays of factory
 * delegates that group the media classes by kind. The arrays hold delegates, not objects, so a
 * caller invokes an entry to get a medium.
 */
using System;

using ns_tools;

namespace ns_wt_calc {
	public static partial class ts_media_properties {

		// the other half of to_R22 (tools/media/ts_media_properties.cs): the *_R22 fits
		public partial class to_R22 {

			#region properties
			/// <summary>
			/// Passes all three arguments unchanged to dp_R22.
			/// </summary>
			public override Dim dp(Dim _TLE,Dim _TLA,Dim _P) => dp_R22(_TLE,_TLA,_P);
			/// <summary>
			/// 0*Dim.K keeps the kelvin dimension. A dimensionless 0 would make as_kelvin throw,
			/// since 0 / K carries 1/K.
			/// </summary>
			public override Dim dT() => 0*Dim.K;
			#endregion

			#region protected
			/// <summary>
			/// r_T_ is the one hook whose fit has a different name (r_R22); every other hook maps
			/// to the fit of the same property name.
			/// </summary>
			protected override Dim p1_(Dim _TM) => p1_R22(_TM);
			protected override Dim p2_(Dim _TM) => p2_R22(_TM);
			protected override Dim rho1_(Dim _TM) => rho1_R22(_TM);
			protected override Dim rho2_(Dim _TM) => rho2_R22(_TM);
			protected override Dim r_T_(Dim _TM) => r_R22(_TM);
			protected override Dim h1_(Dim _TM) => h1_R22(_TM);
			protected override Dim h2_(Dim _TM) => h2_R22(_TM);
			#endregion
			} // to_R22

		/// <summary>
		/// Its temperature limits come from tmin_R134a and tmax_R134a, and the hooks below map one
		/// to one onto the *_R134a fits.
		/// </summary>
		public class to_R134a : to_medium_refrigerant_ {

			#region medium properties
			public override string key => "134a";
			public override string name => "R134a";
			public override Dim minT() => tmin_R134a();
			public override Dim maxT() => tmax_R134a();
			#endregion

			#region properties
			// no capillary pressure drop fit (dp_*) exists for R134a, only for R12, R22 and R502
			public override Dim dp(Dim _TLE,Dim _TLA,Dim _P) => throw new ts_tools.to_exception(ts_tools.e_nyi,"dp");
			public override Dim dT() => 0*Dim.K;
			#endregion

			#region protected
			protected override Dim p1_(Dim _TM) => p1_R134a(_TM);
			protected override Dim p2_(Dim _TM) => p2_R134a(_TM);
			protected override Dim rho1_(Dim _TM) => rho1_R134a(_TM);
			protected override Dim rho2_(Dim _TM) => rho2_R134a(_TM);
			protected override Dim r_T_(Dim _TM) => r_R134a(_TM);
			protected override Dim h1_(Dim _TM) => h1_R134a(_TM);
			protected override Dim h2_(Dim _TM) => h2_R134a(_TM);
			#endregion
			} // to_R134a

		// ================================================================================
		// factories of the media classes
		public static readonly Func<to_antifrogen_>[] a_create_medium_antifrogen = {
			ts_tools.create_object<to_antifrogen_N>, ts_tools.create_object<to_antifrogen_L>,
			};

		public static readonly Func<to_thermo_oil_>[] a_create_medium_thermo_oil = {
			ts_tools.create_object<to_shell27>,
			};

		// refrigerants with the full set of fits, the capillary pressure drop dp included
		public static readonly Func<to_medium_refrigerant_>[] a_create_medium_kaeltemittel = {
			ts_tools.create_object<to_R12>, ts_tools.create_object<to_R22>,
			};

		/// <summary>
		/// Lists all ten media. to_R134a appears here but not in a_create_medium_kaeltemittel, so
		/// code that walks only that list never reaches its throwing dp.
		/// </summary>
		public static readonly Func<to_medium_>[] a_create_medium = {
			ts_tools.create_object<to_water>, ts_tools.create_object<to_water_ex>, ts_tools.create_object<to_steam>,
			ts_tools.create_object<to_air>, ts_tools.create_object<to_shell27>,
			ts_tools.create_object<to_antifrogen_N>, ts_tools.create_object<to_antifrogen_L>,
			ts_tools.create_object<to_R12>, ts_tools.create_object<to_R22>, ts_tools.create_object<to_R134a>,
			};

		} // ts_media_properties
	} // ns_wt_calc
