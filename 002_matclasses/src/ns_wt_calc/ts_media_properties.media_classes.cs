/*
 * Models heat-transfer media (water, steam, a combined water/steam medium, thermal oil, air,
 * water/additive mixtures and refrigerants) that answer property queries keyed by temperature or
 * pressure, and say which phase a temperature and pressure pair is in. Callers use the public
 * methods of to_medium_. Each forwards to a protected overridable method and passes the result
 * through a numeric check. Subclasses fill those protected methods with property functions of the
 * enclosing partial class, or throw a not-implemented exception where a property is unsupported.
 * The mutable fields betriebsdruck, FL and anteil are read on every query, so changing them
 * changes later results.
 */
using System;

using ns_tools;

namespace ns_wt_calc {
	public static partial class ts_media_properties {

		/// <summary>
		/// Holds tabulated values as parallel arrays indexed by row; nothing here checks that the
		/// arrays are non-null or share a length.
		/// </summary>
		public class to_solkane {
			public double[] t;
			public double[] p1;
			public double[] p2;
			public double[] v1;
			public double[] v2;
			public double[] rho1;
			public double[] rho2;
			public double[] h1;
			public double[] h2;
			public double[] r;
			public double[] s1;
			public double[] s2;
			}
		
		/// <summary>
		/// Pairs a factory for a refrigerant medium with a to_solkane table; being private, only
		/// code inside ts_media_properties can build or read it.
		/// </summary>
		private class to_check_solkane {
			public Func<to_medium_refrigerant_> c;
			public to_solkane s;
			}
		// ================================================================================
		public abstract class to_medium_ : ts_tools.to_key_name_ {
			/// <summary>
			/// Operating pressure, 1 bar unless changed; water, steam and air read it on every
			/// call, so setting it shifts their results and to_water's maxT.
			/// </summary>
			public Dim betriebsdruck = 1.0 * Dim.bar;
			public abstract Dim minT();
			public abstract Dim maxT();
			public abstract tn_aggregate aggregate(Dim _T,Dim _P);

			/// <summary>
			/// Defaults to a far-future value; only media with a real cutoff override it.
			/// </summary>
			public virtual DateTime allowed_new() {
				return new DateTime(9999,1,1);
				}

			/// <summary>
			/// Returns null when a medium lists no replacements, so callers must test for null
			/// before iterating.
			/// </summary>
			public virtual Func<to_medium_>[] create_replacement() {
				return null;
				}

			protected abstract Dim h1_(Dim _TD);
			protected abstract Dim h2_(Dim _TD);
			protected abstract Dim rho1_(Dim _TM);
			protected abstract Dim rho2_(Dim _TM);
			protected abstract Dim dyn_(Dim _TM);
			/// <summary>
			/// r_ and r_T_ default to each other: r_ converts pressure to temperature through t_
			/// and calls r_T_, which converts back through p1_ and calls r_. A subclass must
			/// override at least one of the two, or a call recurses until the stack overflows.
			/// </summary>
			protected virtual Dim r_(Dim _PD) => r_T_(t_(_PD));
			protected abstract double pr_(Dim _TM);
			protected abstract Dim kin_(Dim _TM);
			protected abstract Dim lam_(Dim _TM);
			protected abstract Dim t_(Dim _MP);
			protected abstract Dim p1_(Dim _TM);
			/// <summary>
			/// p2_ defaults to p1_, so glide index 1 and 2 give equal values;
			/// to_medium_refrigerant_ reverses this default, so a refrigerant must override one of
			/// them.
			/// </summary>
			protected virtual Dim p2_(Dim _TM) => p1_(_TM);
			protected abstract Dim cp1_(Dim _TM);
			protected abstract Dim cp2_(Dim _TM);
			protected virtual Dim r_T_(Dim _TD) => r_(p1_(_TD));

			public override string ToString() => "Medium "+key+" / "+name;

			/// <summary>
			/// Selects the enthalpy branch from the phase; illegal, unknown or any other value
			/// throws a range-check exception.
			/// </summary>
			public Dim h(tn_aggregate a,Dim _T) {
				switch(a) {
					case tn_aggregate.liquid : return h1(_T);
					case tn_aggregate.gas :    return h2(_T);
					default : throw new ts_tools.to_exception(ts_tools.e_range_check_error,"Invalid aggregate");
					}
				}
			/// <summary>
			/// Each public wrapper passes the protected result through Dim_tools.check_num, so
			/// subclasses supply raw values and the check happens in one place.
			/// </summary>
			public Dim h1(Dim _T) => Dim_tools.check_num(h1_(_T));
			public Dim h2(Dim _T) => Dim_tools.check_num(h2_(_T));
			public Dim rho(Dim _T,tn_aggregate a) {
				switch(a) {
					case tn_aggregate.liquid : return rho1(_T);
					case tn_aggregate.gas :    return rho2(_T);
					default : throw new ts_tools.to_exception(ts_tools.e_range_check_error,"Invalid aggregate");
					}
				}
			public Dim rho1(Dim _T) => Dim_tools.check_num(rho1_(_T));
			public Dim rho2(Dim _T) => Dim_tools.check_num(rho2_(_T));
			public Dim dyn(Dim _T) => Dim_tools.check_num(dyn_(_T));
			public Dim kin(Dim _T) => Dim_tools.check_num(kin_(_T));
			public Dim lam(Dim _T) => Dim_tools.check_num(lam_(_T));
			/// <summary>
			/// pr yields a plain double, so it goes through ts_tools.check_num instead of the Dim
			/// variant.
			/// </summary>
			public double pr(Dim _T) => ts_tools.check_num(pr_(_T));
			public Dim r(Dim _P) => Dim_tools.check_num(r_(_P));
			public Dim t(Dim _P) => Dim_tools.check_num(t_(_P));
			/// <summary>
			/// Only index 1 or 2 is accepted; any other index throws a range-check exception.
			/// </summary>
			public Dim p(int index,Dim _T) {
				switch(index) {
					case 1 : return p1(_T);
					case 2 : return p2(_T);
					default : throw new ts_tools.to_exception(ts_tools.e_range_check_error,"Invalid glide index");
					}
				}
			public Dim p1(Dim _T) => Dim_tools.check_num(p1_(_T));
			public Dim p2(Dim _T) => Dim_tools.check_num(p2_(_T));
			public Dim cp(int index,Dim _T) {
				switch(index) {
					case 1 : return cp1(_T);
					case 2 : return cp2(_T);
					default : throw new ts_tools.to_exception(ts_tools.e_range_check_error,"Invalid glide index");
					}
				}
			public Dim cp1(Dim _T) => Dim_tools.check_num(cp1_(_T));
			public Dim cp2(Dim _T) => Dim_tools.check_num(cp2_(_T));
			/// <summary>
			/// r_t takes a temperature while r takes a pressure; both reach the same pair of
			/// protected methods, r_T_ and r_.
			/// </summary>
			public Dim r_t(Dim _T) => Dim_tools.check_num(r_T_(_T));

			} // to_medium_

		// ================================================================================
		public class to_steam : to_medium_ {

			/// <summary>
			/// Static, so it needs no instance and does not read betriebsdruck.
			/// </summary>
			public static Dim lst(Dim _PD,Dim _A) => lst_Dampf(_PD,_A);

			public override string key => "D";
			public override string name => "Wasserdampf";

			public override Dim minT() => ts_tools.wasser_tripelpunkt_temp;
			public override Dim maxT() => ts_tools.wasser_kritpunkt_temp;

			/// <summary>
			/// Illegal when P exceeds the saturation pressure at T, otherwise gas. Example: if
			/// p_Dampf(T) is 2 bar, P of 3 bar is illegal and P of exactly 2 bar is gas.
			/// </summary>
			public override tn_aggregate aggregate(Dim _T,Dim _P) {
				if(p_Dampf(_T)<_P) return tn_aggregate.illegal;
				return tn_aggregate.gas;
				}

			/// <summary>
			/// Liquid-side and transport properties throw not-implemented, so h(liquid, T) or
			/// rho(T, liquid) on steam fails rather than returning a value.
			/// </summary>
			protected override Dim h1_(Dim _TM) => throw new ts_tools.to_exception(ts_tools.e_nyi,"h1");
			/// <summary>
			/// Enthalpy uses the instance's betriebsdruck, not any pressure handed to aggregate.
			/// </summary>
			protected override Dim h2_(Dim _TD) => h_Dampf(_TD,betriebsdruck);
			protected override Dim rho1_(Dim _TM) => throw new ts_tools.to_exception(ts_tools.e_nyi,"rho1");
			protected override Dim rho2_(Dim _TM) => rho_Dampf(_TM);
			protected override Dim dyn_(Dim _TM) => throw new ts_tools.to_exception(ts_tools.e_nyi,"dyn");
			protected override Dim kin_(Dim _TM) => throw new ts_tools.to_exception(ts_tools.e_nyi,"kin");
			protected override Dim lam_(Dim _TM) => throw new ts_tools.to_exception(ts_tools.e_nyi,"lam");
			protected override double pr_(Dim _TM) => throw new ts_tools.to_exception(ts_tools.e_nyi,"pr");
			protected override Dim r_(Dim _PD) => r_Dampf(_PD);
			protected override Dim t_(Dim _MP) => t_Dampf(_MP);
			protected override Dim p1_(Dim _TM) => p_Dampf(_TM);
			protected override Dim cp1_(Dim _TD) => throw new ts_tools.to_exception(ts_tools.e_nyi,"cp1");
			protected override Dim cp2_(Dim _TD) => cp_Dampf(_TD);
			/// <summary>
			/// Overrides both r_ and r_T_ with direct functions, so neither default conversion
			/// runs.
			/// </summary>
			protected override Dim r_T_(Dim _TD) => r_tDampf(_TD);

			} // to_steam

		// --------------------------------------------------------------------------------
		public class to_water : to_medium_ {

			#region medium properties
			public override string key => "W";
			public override string name => "Wasser";
			public override Dim minT() => Dim_tools.celsius_0;
			/// <summary>
			/// The upper limit is the saturation temperature at betriebsdruck, so raising the
			/// operating pressure raises it.
			/// </summary>
			public override Dim maxT() => t_Dampf(betriebsdruck);
			#endregion

			#region exceptions
			public override tn_aggregate aggregate(Dim _T,Dim _P) {
				// Illegal when the saturation pressure at T exceeds P, otherwise liquid. At
				// equality both to_water and to_steam accept the point, as liquid and gas
				// respectively.
				if(p_Dampf(_T)>_P) return tn_aggregate.illegal;
				return tn_aggregate.liquid;
				}
			#endregion

			#region protected w/o exceptions
			protected override Dim rho1_(Dim _TM) => rho_water(_TM);
			protected override Dim h1_(Dim _TM) => h_water(_TM,betriebsdruck);
			protected override Dim cp1_(Dim _TD) => cp_water(_TD);

			#region protected w/ exceptions
			protected override Dim rho2_(Dim _TM) => throw new ts_tools.to_exception(ts_tools.e_nyi,"rho2");
			protected override Dim h2_(Dim _TD) => throw new ts_tools.to_exception(ts_tools.e_nyi,"h2");
			protected override Dim cp2_(Dim _TD) => throw new ts_tools.to_exception(ts_tools.e_nyi,"cp2");
			protected override Dim kin_(Dim _TM) => kin_water(_TM);
			protected override Dim dyn_(Dim _TM) => dyn_water(_TM);
			protected override Dim lam_(Dim _TM) => lam_water(_TM);
			protected override double pr_(Dim _TM) => pr_water(_TM);
			/// <summary>
			/// Only r_ is overridden, so r_t(T) runs the default r_T_: p1_ gives p_Dampf(T), then
			/// r_Dampf of that pressure.
			/// </summary>
			protected override Dim r_(Dim _PD) => r_Dampf(_PD);
			protected override Dim t_(Dim _MP) => t_Dampf(_MP);
			protected override Dim p1_(Dim _TM) => p_Dampf(_TM);
			#endregion
			#endregion
			}

		public class to_water_ex : to_medium_ {

			public static Dim lst(Dim _PD,Dim _A) => lst_Dampf(_PD,_A);

			#region medium properties
			/// <summary>
			/// Empty key, unlike the other media.
			/// </summary>
			public override string key => "";
			public override string name => "Wasser/Dampf";
			public override Dim minT() => Dim_tools.celsius_0;
			public override Dim maxT() => ts_tools.wasser_kritpunkt_temp;
			#endregion

			#region exceptions
			/// <summary>
			/// Liquid when P exceeds the saturation pressure at T, gas otherwise, including at
			/// equality; it never returns illegal.
			/// </summary>
			public override tn_aggregate aggregate(Dim _T,Dim _P) {
				if(p_Dampf(_T)<_P) return tn_aggregate.liquid;
				return tn_aggregate.gas;
				}
			#endregion

			#region protected w/o exceptions
			protected override Dim rho1_(Dim _TM) => rho_water(_TM);
			protected override Dim rho2_(Dim _TM) => rho_Dampf(_TM);
			protected override Dim h1_(Dim _TM) => h_water(_TM,betriebsdruck);
			protected override Dim h2_(Dim _TD) => h_Dampf(_TD,betriebsdruck);
			protected override Dim cp1_(Dim _TM) => cp_water(_TM);
			protected override Dim cp2_(Dim _TM) => cp_Dampf(_TM);
			protected override Dim kin_(Dim _TM) => kin_water(_TM);
			protected override Dim dyn_(Dim _TM) => dyn_water(_TM);
			protected override Dim lam_(Dim _TM) => lam_water(_TM);
			protected override double pr_(Dim _TM) => pr_water(_TM);
			protected override Dim r_(Dim _PD) => r_Dampf(_PD);
			protected override Dim t_(Dim _MP) => t_Dampf(_MP);
			protected override Dim p1_(Dim _TM) => p_Dampf(_TM);
			protected override Dim r_T_(Dim _TD) => r_tDampf(_TD);
			#endregion
			}

		// ================================================================================
		public abstract class to_thermo_oil_:to_medium_ {

			#region exceptions
			/// <summary>
			/// Always liquid whatever T and P are, so h on an oil reaches h1_, which throws here.
			/// </summary>
			public override tn_aggregate aggregate(Dim _T,Dim _P) => tn_aggregate.liquid;
			#endregion

			#region protected w/o exceptions
			#region protected w/ exceptions
			/// <summary>
			/// Phase-change quantities throw; concrete oils supply only liquid density, heat
			/// capacity and transport properties.
			/// </summary>
			protected override Dim rho2_(Dim _TM) => throw new ts_tools.to_exception(ts_tools.e_nyi,"rho2");
			protected override Dim h1_(Dim _TM) => throw new ts_tools.to_exception(ts_tools.e_nyi,"h1");
			protected override Dim h2_(Dim _TD) => throw new ts_tools.to_exception(ts_tools.e_nyi,"h2");
			protected override Dim r_(Dim _PD) => throw new ts_tools.to_exception(ts_tools.e_nyi,"r");
			protected override Dim t_(Dim _MP) => throw new ts_tools.to_exception(ts_tools.e_nyi,"t");
			protected override Dim p1_(Dim _TM) => throw new ts_tools.to_exception(ts_tools.e_nyi,"p");
			#endregion
			#endregion
			}

		public class to_shell27 : to_thermo_oil_ {

			#region medium properties
			public override string key => "O";
			public override string name => "Shell 27";
			public override Dim minT() => Dim_tools.celsius(-100);
			public override Dim maxT() => Dim_tools.celsius(340);
			#endregion

			#region protected w/o exceptions
			protected override Dim rho1_(Dim _TM) => rho_shell27(_TM);
			protected override Dim cp1_(Dim _TM) => cp_shell27(_TM);

			#region protected w/ exceptions
			/// <summary>
			/// Only the liquid side of cp exists, so cp(2, T) throws.
			/// </summary>
			protected override Dim cp2_(Dim _TD) => throw new ts_tools.to_exception(ts_tools.e_nyi,"cp2");
			protected override Dim dyn_(Dim _TM) => dyn_shell27(_TM);
			protected override Dim kin_(Dim _TM) => kin_shell27(_TM);
			protected override Dim lam_(Dim _TM) => lam_shell27(_TM);
			protected override double pr_(Dim _TM) => pr_shell27(_TM);
			#endregion
			#endregion
			}

		/// <summary>
		/// Always gas. The liquid-side rho1_ and cp1_ forward to the gas-side methods, so rho(T,
		/// liquid) and cp(1, T) return the gas value instead of throwing.
		/// </summary>
		public class to_air : to_medium_ {

			#region medium properties
			public override string key => "L";
			public override string name => "Luft";
			public override Dim minT() => Dim_tools.celsius(-170);
			public override Dim maxT() => Dim_tools.celsius(1000);
			#endregion

			#region exceptions
			public override tn_aggregate aggregate(Dim _T,Dim _P) => tn_aggregate.gas;
			#endregion

			#region protected w/o exceptions
			protected override Dim rho1_(Dim _TM) => rho2_(_TM);
			/// <summary>
			/// Each air property receives betriebsdruck and FL, so both must be set before
			/// querying.
			/// </summary>
			protected override Dim rho2_(Dim _TM) => rho_air(_TM,betriebsdruck,FL);
			protected override Dim cp1_(Dim _TD) => cp2_(_TD);
			protected override Dim cp2_(Dim _TM) => cp_air(_TM,betriebsdruck,FL);
			protected override Dim kin_(Dim _TM) => kin_air(_TM,betriebsdruck,FL);
			protected override Dim dyn_(Dim _TM) => dyn_air(_TM,betriebsdruck,FL);
			protected override Dim lam_(Dim _TM) => lam_air(_TM,betriebsdruck,FL);
			protected override double pr_(Dim _TM) => pr_air(_TM, betriebsdruck, FL);

			#region protected w/ exceptions
			protected override Dim h1_(Dim _TM) => throw new ts_tools.to_exception(ts_tools.e_nyi,"h1");
			protected override Dim h2_(Dim _TD) => throw new ts_tools.to_exception(ts_tools.e_nyi,"h2");
			protected override Dim r_(Dim _PD) => throw new ts_tools.to_exception(ts_tools.e_nyi,"r");
			protected override Dim t_(Dim _MP) => throw new ts_tools.to_exception(ts_tools.e_nyi,"t");
			protected override Dim p1_(Dim _TM) => throw new ts_tools.to_exception(ts_tools.e_nyi,"p");
			#endregion
			#endregion

			/// <summary>
			/// Defaults to 0 and is passed unchanged to every air property function.
			/// </summary>
			public double FL = 0;
			}

		// ================================================================================
		public abstract class to_antifrogen_:to_medium_ {
			/// <summary>
			/// Fraction read by cp1_ and rho1_. At or below 0 it gives pure water, at or above 1
			/// the pure additive, and anything between gives a linear blend.
			/// </summary>
			public double anteil = 0;
			public abstract double T2Vol(Dim _TM);
			public abstract Dim Vol2T(double _Anteil);
			public abstract Dim cp_100(Dim _TM);
			public abstract Dim rho_100(Dim _TM);
			public abstract double max_Vol();
			public abstract double min_Vol();

			/// <summary>
			/// Same rule as to_water_ex, using water's saturation pressure: liquid above it, gas at
			/// or below it.
			/// </summary>
			public override tn_aggregate aggregate(Dim _T,Dim _P) {
				if(p_Dampf(_T)<_P) return tn_aggregate.liquid;
				return tn_aggregate.gas;
				}

			protected override Dim cp1_(Dim _TM) => cp(_TM,anteil);
			/// <summary>
			/// Example: _Anteil 0.3 gives 0.7·cp_water + 0.3·cp_100. The two clamps keep fractions
			/// outside 0..1 from extrapolating; NaN fails both tests and reaches the blend.
			/// </summary>
			public Dim cp(Dim _TM,double _Anteil) {
				if(_Anteil>=1.0) return cp_100(_TM);
				if(_Anteil<=0.0) return cp_water(_TM);
				return (1-_Anteil)*cp_water(_TM)+_Anteil*cp_100(_TM);
				}

			protected override Dim rho1_(Dim _TM) => rho1(_TM,anteil);
			/// <summary>
			/// The base rho1(T) reaches this overload through rho1_ with the stored anteil. The
			/// pure-water end calls rho_water, while the blend calls rho_water_unchecked.
			/// </summary>
			public Dim rho1(Dim _TM,double _Anteil) {
				if(_Anteil>=1.0) return rho_100(_TM);
				if(_Anteil<=0.0) return rho_water(_TM);
				return (1-_Anteil)*rho_water_unchecked(_TM)+_Anteil*rho_100(_TM);
				}

			/// <summary>
			/// Only liquid cp and rho are provided and every other property throws; because r_ is
			/// overridden with a throw, the default r_/r_T_ loop cannot start.
			/// </summary>
			protected override Dim cp2_(Dim _TD) => throw new ts_tools.to_exception(ts_tools.e_nyi,"cp2");
			protected override Dim rho2_(Dim _TM) => throw new ts_tools.to_exception(ts_tools.e_nyi,"rho2");
			protected override Dim h1_(Dim _TM) => throw new ts_tools.to_exception(ts_tools.e_nyi,"h1");
			protected override Dim h2_(Dim _TD) => throw new ts_tools.to_exception(ts_tools.e_nyi,"h2");
			protected override Dim kin_(Dim _TM) => throw new ts_tools.to_exception(ts_tools.e_nyi,"kin");
			protected override Dim dyn_(Dim _TM) => throw new ts_tools.to_exception(ts_tools.e_nyi,"dyn");
			protected override Dim lam_(Dim _TM) => throw new ts_tools.to_exception(ts_tools.e_nyi,"lam");
			protected override double pr_(Dim _TM) => throw new ts_tools.to_exception(ts_tools.e_nyi,"pr");
			protected override Dim r_(Dim _PD) => throw new ts_tools.to_exception(ts_tools.e_nyi,"r");
			protected override Dim t_(Dim _MP) => throw new ts_tools.to_exception(ts_tools.e_nyi,"t");
			protected override Dim p1_(Dim _TM) => throw new ts_tools.to_exception(ts_tools.e_nyi,"p");
			}

		public class to_antifrogen_N : to_antifrogen_ {

			#region medium properties
			public override string key => "N";
			public override string name => "Antifrogen N";
			public override Dim minT() => glyN_minT();
			/// <summary>
			/// Fixed at the saturation temperature at 1 bar, independent of betriebsdruck.
			/// </summary>
			public override Dim maxT() => t_Dampf(1.0*Dim.bar);
			#endregion

			#region properties
			public override Dim cp_100(Dim _TM) => cp_glyN_100(_TM);
			public override double T2Vol(Dim _TM) => glyN_T2Vol(_TM);
			public override Dim Vol2T(double _Anteil) => glyN_Vol2T(_Anteil);
			public override Dim rho_100(Dim _TM) => rho_glyN_100(_TM);
			public override double max_Vol() => glyN_maxVol();
			/// <summary>
			/// Lower volume limit is fixed at 0.2 here and 0.25 for to_antifrogen_L; the upper
			/// limit comes from a function.
			/// </summary>
			public override double min_Vol() => 0.2;
			#endregion
			}

		public class to_antifrogen_L : to_antifrogen_ {

			#region medium properties
			public override string key => "L";
			public override string name => "Antifrogen L";
			public override Dim minT() => glyL_minT();
			public override Dim maxT() => t_Dampf(1.0*Dim.bar);
			#endregion

			#region properties
			public override double T2Vol(Dim _TM) => glyL_T2Vol(_TM);
			public override Dim Vol2T(double _Anteil) => glyL_Vol2T(_Anteil);
			public override Dim cp_100(Dim _TM) => cp_glyL_100(_TM);
			public override Dim rho_100(Dim _TM) => rho_glyL_100(_TM);
			public override double max_Vol() => glyL_maxVol();
			public override double min_Vol() => 0.25;
			#endregion
			}

		// ================================================================================
		public abstract class to_medium_refrigerant_:to_medium_ {

			#region medium properties
			public abstract Dim dp(Dim _TLE,Dim _TLA,Dim _P);
			public abstract Dim dT();
			#endregion

			#region medium properties
			/// <summary>
			/// Liquid above p1, gas below p2, unknown otherwise, including P equal to either. If
			/// p2(T) is 9 bar and p1(T) is 10 bar, P of 9.5 bar is unknown; when p1 equals p2, only
			/// that exact pressure is unknown.
			/// </summary>
			public override tn_aggregate aggregate(Dim _T,Dim _P) {
				if(p1_(_T)<_P) return tn_aggregate.liquid;
				else if(p2_(_T)>_P) return tn_aggregate.gas;
				else return tn_aggregate.unknown;
				}
			#endregion

			#region protected w/ exceptions
			protected override Dim kin_(Dim _TM) => throw new ts_tools.to_exception(ts_tools.e_nyi,"kin");
			protected override Dim dyn_(Dim _TM) => throw new ts_tools.to_exception(ts_tools.e_nyi,"dyn");
			protected override Dim lam_(Dim _TM) => throw new ts_tools.to_exception(ts_tools.e_nyi,"lam");
			protected override double pr_(Dim _TM) => throw new ts_tools.to_exception(ts_tools.e_nyi,"pr");
			protected override Dim t_(Dim _MP) => throw new ts_tools.to_exception(ts_tools.e_nyi,"t");
			/// <summary>
			/// Defaults to p2_, reversing the base default; a subclass overriding neither recurses
			/// without end.
			/// </summary>
			protected override Dim p1_(Dim _TM) => p2_(_TM);
			protected override Dim cp1_(Dim _TM) => throw new ts_tools.to_exception(ts_tools.e_nyi,"cp1");
			protected override Dim cp2_(Dim _TD) => throw new ts_tools.to_exception(ts_tools.e_nyi,"cp2");
			#endregion
			}

		public class to_R12 : to_medium_refrigerant_ {

			#region medium properties
			public override string key => "1";
			public override string name => "R12";
			public override Dim minT() => tmin_R12();
			public override Dim maxT() => tmax_R12();
			#endregion

			#region allowed / replacement
			public override DateTime allowed_new() => new DateTime(1994,12,31);
			/// <summary>
			/// Builds a new array of two factories, for to_R22 and to_R134a, on each call; no
			/// medium object exists until a factory is invoked.
			/// </summary>
			public override Func<to_medium_>[] create_replacement() {
				Func<to_medium_>[] t = {
					ts_tools.create_object<to_R22>,
					ts_tools.create_object<to_R134a>
					};
				return t;
				}
			#endregion

			#region properties
			public override Dim dp(Dim _TLE,Dim _TLA,Dim _P) => dp_R12(_TLE,_TLA,_P);
			/// <summary>
			/// Returns zero kelvin.
			/// </summary>
			public override Dim dT() => 0*Dim.K;
			#endregion

			#region protected
			protected override Dim p1_(Dim _TM) => p1_R12(_TM);
			protected override Dim p2_(Dim _TM) => p2_R12(_TM);
			protected override Dim rho1_(Dim _TM) => rho1_R12(_TM);
			protected override Dim rho2_(Dim _TM) => rho2_R12(_TM);
			/// <summary>
			/// Overriding r_T_ and not r_ means r(P) runs the base r_, which calls t_; t_ throws in
			/// to_medium_refrigerant_, so r(P) on this medium throws while r_t(T) works.
			/// </summary>
			protected override Dim r_T_(Dim _TM) => r_R12(_TM);
			protected override Dim h1_(Dim _TM) => h1_R12(_TM);
			protected override Dim h2_(Dim _TM) => h2_R12(_TM);
			#endregion
			}

		public partial class to_R22 : to_medium_refrigerant_ {

			#region medium properties
			public override string key => "2";
			public override string name => "R22";
			public override Dim minT() => tmin_R22();
			public override Dim maxT() => tmax_R22();
			#endregion

			#region allowed / replacement
			/// <summary>
			/// Overrides only the cutoff; this part of to_R22 keeps the base create_replacement,
			/// which returns null.
			/// </summary>
			public override DateTime allowed_new() => new DateTime(1999,12,31);
			#endregion
			} // to_R22

		// ================================================================================
		} // ts_media_properties
	} // ns_wt_calc
