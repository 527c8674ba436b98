/*
 * Returns saturation property fits for several refrigerants as polynomials in temperature. Each
 * evaluator turns the Dim argument into a plain double, usually degrees Celsius through
 * Dim_tools.as_celsius and for R407B a Kelvin ratio. It then picks a polynomial piece by comparing
 * against fixed breakpoints, evaluates it in nested (Horner) form and multiplies the double by a
 * Dim unit, so callers get a dimensioned value in bar, Pa, kg/m3, kg/l or kJ/kg. The methods use
 * no shared state and can be called in any order. Several only forward to another fit: some p2
 * methods return p1, and the R407B enthalpies reuse the R22 fits.
 */
namespace ns_wt_calc
{
	public static partial class ts_media_properties
	{
		/// <summary>
		/// Two-piece fit returning kg/m3. The cubic-in-t constant means at t = 0 the result is
		/// 21.225 kg/m3.
		/// </summary>
		public static ns_tools.Dim rho2_R22(ns_tools.Dim _T)
		{
			// Every fit in this class works on a bare Celsius double, so the coefficients only
			// hold for that scale, not for Kelvin.
			double t = ns_tools.Dim_tools.as_celsius(_T);
			double v;
			// The comparison is strict, so t = 40 exactly is evaluated by the lower, quartic
			// piece. The quintic above it is a separate fit.
			if (t > 40)
				v = ((((9.8564102e-7 * t - 2.8392308e-4) * t + 3.2865023e-2) * t - 1.8694642) * t + 53.806269) * t - 572.45661;
			else
				v = (((3.1191033e-7 * t + 6.2192486e-5) * t + 8.4151182e-3) * t + 0.66647191) * t + 21.225;
			// Multiplying by the Dim unit is the only place the dimension is attached. Without it
			// the caller would receive a raw number with no unit.
			return v * (ns_tools.Dim.kg/ns_tools.Dim.m3);
		}
		
		public static ns_tools.Dim r_R22(ns_tools.Dim _T)
		{
			double t = ns_tools.Dim_tools.as_celsius(_T);
			// A single quintic over the whole range. At t = 0 it gives 205.00432 kJ/kg.
			double v = ((((-7.5449511E-9*t + 8.9303964E-8)*t + 1.0534799E-5)*t - 3.4489873E-3)*t - 0.82731398)*t + 205.00432;
			return v * (ns_tools.Dim.kJ / ns_tools.Dim.kg);
		}
		
		public static ns_tools.Dim h1_R22(ns_tools.Dim _T)
		{
			double t = ns_tools.Dim_tools.as_celsius(_T);
			double v;
			// Pieces are chosen top-down with strict '>', so a breakpoint value belongs to the
			// piece below. t = 60 uses the '> 10' cubic, and t = -50 uses the last cubic.
			if (t > 60)
				v = ((1.6222222E-4*t - 2.3580952E-2)*t + 2.5754683)*t + 172.68048;
			else if (t > 10)
				v = ((3.3597514E-5*t - 1.0699301E-3)*t + 1.2377824)*t + 199.66333;
			else if (t > -50) // min. T
				v = ((6.8065268E-6*t + 1.7506494E-3)*t + 1.1854502)*t + 199.97648;
			else
				v = ((1.4927739e-4*t + 2.4439627e-2)*t + 2.4347506)*t + 223.5431;
			return v * (ns_tools.Dim.kJ/ns_tools.Dim.kg);
		}
		
		public static ns_tools.Dim h2_R22(ns_tools.Dim _T)
		{
			double t = ns_tools.Dim_tools.as_celsius(_T);
			
			double v;
			// The final else has no lower bound, so every t at or below 20 uses the same cubic. At
			// t = 0 that gives 404.90172 kJ/kg.
			if (t > 60)
				v = ((-5.4222222E-4*t + 0.10156190)*t - 6.4578254)*t + 556.78786;
			else if (t > 20)
				v = ((-3.8989899E-5*t + 6.6926407E-4)*t + 0.30497908)*t + 405.48918; 
			else
				v = ((-6.41654E-6*t - 1.5484463E-3)*t + 0.36656169)*t + 404.90172; // min. T
			
			return v * (ns_tools.Dim.kJ / ns_tools.Dim.kg);
		}

		// kapillyár nyomásesés
		public static ns_tools.Dim dp_R22(ns_tools.Dim _TLE, ns_tools.Dim _TLA, ns_tools.Dim _P)
		{
			// n is the pressure divided by 1.1630555 Pa, taken as a plain double through dim2r.
			// The quadratic below therefore depends on the unit-free ratio, not on the caller's
			// pressure unit.
			double a, n = ns_tools.Dim_tools.dim2r((_P/(1.1630555 * ns_tools.Dim.Pa)));
			// Only the order of the two temperature Dims chooses the coefficient set; their
			// difference is not used. For n = 100 the first set gives a = 25.878, the second a =
			// 19.7515.
			if (_TLE > _TLA)
				a = ((0.0003388 * n) + 0.2249) * n;
			else
				a = ((0.00012815 * n) + 0.1847) * n;
			// The 0.981 factor scales a before Pa is attached. Tracing n = 100 with the first set:
			// 25.878 * 0.981 = 25.386318 Pa.
			double dp = a * 0.981;
			return dp * ns_tools.Dim.Pa;
		}
		
		public static ns_tools.Dim p_R22(ns_tools.Dim _T)
		{
			double t = ns_tools.Dim_tools.as_celsius(_T);
			// A cubic with no breakpoints. At t = 0 it returns 4.9778 bar; at t = 10 it returns
			// 0.01113 + 0.2007 + 1.594 + 4.9778 = 6.78383 bar.
			double v = (((1.113E-5*t + 2.007E-3)*t + 0.1594)*t + 4.9778);
			return v * ns_tools.Dim.bar;
		}

		// ------------------------------------------
		// folyadék sűrűség
		public static ns_tools.Dim rhof_R22(ns_tools.Dim _T)
		{
			double t = ns_tools.Dim_tools.as_celsius(_T);
			double v = (-2.3978e-5*t - 0.002862)*t + 1.2841;
			// v is on a per-litre scale, and the factor 1000 converts it to kg/m3. At t = 0 that
			// is 1.2841 * 1000 = 1284.1 kg/m3.
			return v * 1000 * (ns_tools.Dim.kg / ns_tools.Dim.m3);
		}

		// párolgáshő
		public static ns_tools.Dim r_R22__(ns_tools.Dim _T)
		{
			// A quadratic alternative to r_R22. At t = 0 it gives 205.03 kJ/kg against r_R22's
			// 205.00432, so the two methods are not interchangeable digit for digit.
			double t = ns_tools.Dim_tools.as_celsius(_T);
			double v = (-0.003376 * t - 0.845)*t + 205.03;
			return v * (ns_tools.Dim.kJ / ns_tools.Dim.kg);
		}

		// gőz sűrűség
		public static ns_tools.Dim rhod_R22(ns_tools.Dim _T)
		{
			double t = ns_tools.Dim_tools.as_celsius(_T);
			// Single cubic returning kg/m3. At t = 0 it gives 21.238, close to but not equal to
			// rho2_R22's 21.225.
			double v = ((8.783e-5*t + 0.0081)*t + 0.6559)*t + 21.238;
			return v * (ns_tools.Dim.kg / ns_tools.Dim.m3);
		}

		// hőmérsékleti tartomány
		public static ns_tools.Dim tmin_R134a() {return ns_tools.Dim_tools.celsius(-60);}
		/// <summary>
		/// These limits are plain constants. No evaluator in this class reads them or restricts t,
		/// so range checks rest with the caller.
		/// </summary>
		public static ns_tools.Dim tmax_R134a() {return ns_tools.Dim_tools.celsius(95.85);}
		
		// telített gőz nyomás
		public static ns_tools.Dim p1_R134a(ns_tools.Dim _T)
		{
			double t = ns_tools.Dim_tools.as_celsius(_T);
			double v;
			// Four quadratics with boundaries at 70, 15 and -20. At t = 0 the '> -20' piece gives
			// 2.9303 bar.
			if (t > +70)
				v = ((4.7E-3*t - 1.957E-1)*t + 1.193E1);
			else if (t > +15)
				v = ((2.8E-3*t + 5.75E-2)*t + 3.4515);
			else if (t > -20) // min. T
				v = ((1.5E-3*t + 1.061E-1)*t + 2.9303);
			else
				v = ((6.0E-4*t + 7.56E-2)*t + 2.5714);
			
			return v * ns_tools.Dim.bar;
		}
		
		// belépő gőz nyomása
		public static ns_tools.Dim p2_R134a(ns_tools.Dim _T) {return p1_R134a(_T);} // ua.!
		
		// belépő folyadék sűrűség
		public static ns_tools.Dim rho1_R134a(ns_tools.Dim _T)
		{
			double t = ns_tools.Dim_tools.as_celsius(_T);
			
			double v;
			// The middle piece is linear, unlike the quadratic and cubic around it. At t = 0 the
			// last piece gives 1295.58 kg/m3.
			if (t > +60)
				v = (((-2.2E-3*t + 4.162E-1)*t - 3.15968E1)*t + 1.93086E3);
			else if (t > +35)
				v = (-4.6*t + 1.33E3);
			else
				v = (((-8.2E-3*t - 3.3603)*t + 1.29558E3));
			
			return v * (ns_tools.Dim.kg / ns_tools.Dim.m3);
		}
		
		// belépő gőz sűrűség
		public static ns_tools.Dim rho2_R134a(ns_tools.Dim _T)
		{
			double t = ns_tools.Dim_tools.as_celsius(_T);
			
			double v;
			// Two of the pieces, '> 20' and the final else, are evaluated on a tenfold scale and
			// multiplied by 1e-1 afterwards. At t = 20 the '> 0' piece gives 27.7511 kg/m3, and
			// just above 20 the next piece gives about 27.8815.
			if (t > +70)
				v = (((1.106E-1*t - 1.26946E1)*t + 4.62647E2));
			else if (t > +50)
				v = (((3.54E-2*t - 1.795)*t + 6.7528E1));
			else if (t > +20)
				v = (((1.599E-1*t + 1.5467)*t + 1.83921E2)*1e-1);
			else if (t > 0)
				v = (((8.7E-3*t + 4.915E-1)*t + 1.44411E1));
			else // min. T
				v = (((3.0E-4*t + 6.49E-2)*t + 4.9859)*t + 1.44232E2)*1e-1;
				
			return v * (ns_tools.Dim.kg / ns_tools.Dim.m3);
		}
		
		// párolgáshő
		public static ns_tools.Dim r_R134a(ns_tools.Dim _T)
		{
			double t = ns_tools.Dim_tools.as_celsius(_T);
			double v;
			// At t = 0 the last piece gives 198.449 kJ/kg. The boundary t = 15 itself is evaluated
			// by that piece.
			if (t > +55)
				v = ((-2.02E-2*t + 1.1532)*t + 1.43223E2);
			else if (t > +15)
				v = ((-4.8E-3*t - 6.727E-1)*t + 1.97431E2);
			else
				v = ((-1.9E-3*t - 7.622E-1)*t + 198.44900);
			
			return v * (ns_tools.Dim.kJ / ns_tools.Dim.kg);
		}
		
		// belépő folyadék entalpia
		public static ns_tools.Dim h1_R134a(ns_tools.Dim _T)
		{
			double t = ns_tools.Dim_tools.as_celsius(_T);
			double v;
			// Three cubics split at 30 and 0. At t = 0 the final piece gives 200.02585 kJ/kg.
			if (t > +30)
				v = ((7.4530372E-5*t - 7.6604337E-3)*t + 1.7371446)*t + 1.9451107E2;
			else if (t > 0)
				v = ((2.2222222E-6*t + 1.3809524E-3)*t + 1.3508968)*t + 2.0000024E2;
			else
				v = ((1.6853147E-5*t + 2.4190809E-3)*t + 1.3649983)*t + 2.0002585E2;
			
			return v * (ns_tools.Dim.kJ/ns_tools.Dim.kg);
		}
		
		// belépő gőz entalpia
		public static ns_tools.Dim h2_R134a(ns_tools.Dim _T)
		{
			double t = ns_tools.Dim_tools.as_celsius(_T);
			
			double v;
			// The upper cubic covers t above 65. t = 15 and below use the last cubic, which gives
			// 398.48998 kJ/kg at t = 0.
			if (t > +65)
				v = ((-5.4222222E-4*t + 1.1017619E-1)*t - 7.3191349)*t + 5.870481E2;
			else if (t > +15)
				// min. T
				v = ((-3.1717172E-5*t + 7.0629371E-4)*t + 5.3365307E-1)*t + 3.9889683E2;
			else
				v = ((-7.0445344E-6*t - 1.0516965E-3)*t + 5.8090895E-1)*t + 3.9848998E2;
			
			return v * (ns_tools.Dim.kJ / ns_tools.Dim.kg);
		}

		public static ns_tools.Dim p_R134a(ns_tools.Dim _T)
		{
			double t = ns_tools.Dim_tools.as_celsius(_T);
			// An unsplit cubic. At t = 0 it gives 2.9256 bar, slightly below p1_R134a's 2.9303 bar
			// at the same temperature.
			double v = ((1.007E-5*t + 1.526E-3)*t + 1.0389E-1)*t + 2.9256;
			return v * ns_tools.Dim.bar;
		}
		
		// ------------------------------------------
		// folyadék sűrűség
		public static ns_tools.Dim rhof_R134a(ns_tools.Dim _T)
		{
			double t = ns_tools.Dim_tools.as_celsius(_T);
			double v = (-1.661E-5*t - 3.0432E-3)*t + 1.2949;
			// Same per-litre-to-kg/m3 scaling as rhof_R22. At t = 0 this is 1294.9 kg/m3.
			return v * 1000 * (ns_tools.Dim.kg / ns_tools.Dim.m3);
		}

		// gőz sűrűség
		public static ns_tools.Dim rhod_R134a(ns_tools.Dim _T)
		{
			double t = ns_tools.Dim_tools.as_celsius(_T);
			// At t = 0 this returns 14.466 kg/m3. rho2_R134a gives 14.4232 there, because it uses
			// its last piece at exactly 0.
			double v = ((7.0196e-5*t + 7.3268e-3)*t + 0.49358)*t + 14.466;
			return v * (ns_tools.Dim.kg / ns_tools.Dim.m3);
		}

		// párolgáshő
		public static ns_tools.Dim r_R134a__(ns_tools.Dim _T)
		{
			double t = ns_tools.Dim_tools.as_celsius(_T);
			// A quadratic alternative to r_R134a. At t = 0 it gives 197.65 kJ/kg against r_R134a's
			// 198.449.
			double v = (-3.298e-3*t - 7.5629e-1)*t + 1.9765e2;
			return v * (ns_tools.Dim.kJ / ns_tools.Dim.kg);
		}
		
		// ------------------------------------------
		// R227
		// hőmérsékleti tartomány
		public static ns_tools.Dim tmin_R227() {return ns_tools.Dim_tools.celsius(-50);}
		/// <summary>
		/// Constant bounds only; no R227 evaluator below compares t against them.
		/// </summary>
		public static ns_tools.Dim tmax_R227() {return ns_tools.Dim_tools.celsius(96.63);}
		
		// telején
		public static ns_tools.Dim p1_R227(ns_tools.Dim _T)
		{
			double t = ns_tools.Dim_tools.as_celsius(_T);
			double v;
			// Three cubics split at 45 and -15. At t = 0 the middle piece gives 1.9602398 bar.
			if (t > +45)
				v = ((1.5151515E-5*t - 1.3706294E-4)*t + 1.3617366E-1)*t + 8.0493007E-1;
			else if (t > -15)
				v = ((7.2494172E-6*t + 1.0549950E-3)*t + 7.2914918E-2)*t + 1.9602398;
			else
				v = ((4.4293401E-6*t + 9.3661852E-4)*t + 7.1119513E-2)*t + 1.9516822;
			return v * ns_tools.Dim.bar;
		}
		// belépő gőz nyomása
		public static ns_tools.Dim p2_R227(ns_tools.Dim _T) {return p1_R227(_T);} // ua.!
		
		// belépő folyadék sűrűség
		public static ns_tools.Dim rho1_R227(ns_tools.Dim _T)
		{
			double t = ns_tools.Dim_tools.as_celsius(_T);
			double v;
			// Above 35 the fit is cubic; at or below 35 it is quadratic.
			if (t > +35)
				v = ((-1.1538462E-6*t + 1.6010490E-4)*t - 1.2375175E-2)*t + 1.6336084;
			else
				v = ((-1.1664455E-5*t - 3.4892761E-3)*t + 1.4818041);
			// The result carries kg/l, not kg/m3. At t = 0 v = 1.4818041, so the Dim unit has to
			// account for the factor of 1000 against the other densities.
			return v * (ns_tools.Dim.kg / ns_tools.Dim.l);
		}
		
		// belépő gőz sűrűség
		public static ns_tools.Dim rho2_R227(ns_tools.Dim _T)
		{
			double t = ns_tools.Dim_tools.as_celsius(_T);
			double v;
			// Five pieces with boundaries at 70, 45, 15 and -15. t = 0 uses the '> -15' cubic and
			// gives 15.899524 kg/m3.
			if (t > 70)
				v = ((5.5474074E-3*t - 1.2007190)*t + 9.0826529E1)*t - 2.2464365E+3;
			else if (t > 45)
				v = ((4.6592593E-4*t - 4.3522222E-2)*t + 2.9436296)*t - 2.1745556E1;
			else if (t > +15)
				v = ((1.3111111E-4*t + 4.30E-3)*t + 6.4412698E-1)*t + 1.5404762E1;
			else if (t > -15)
				v = ((5.7777778E-5*t + 8.1761905E-3)*t + 5.6967460E-1)*t + 1.5899524E1;
			else
				v = ((3.4949495E-5*t + 7.1956710E-3)*t + 5.5481890E-1)*t + 1.582E1;
			return v * (ns_tools.Dim.kg / ns_tools.Dim.m3);
		}
		
		// párolgáshő
		public static ns_tools.Dim r_R227(ns_tools.Dim _T)
		{
			double t = ns_tools.Dim_tools.as_celsius(_T);
			double v;
			// The pieces above 50 have a large constant term balanced by negative t terms.
			// Evaluating one outside its own interval can therefore stray far from the
			// neighbouring pieces.
			if (t > 75)
				v = ((-1.0466667e-3*t + 0.2359)*t - 1.8867333E1)*t + 6.03524E2;
			else if (t > 50)
				v = ((-1.0444444e-4*t + 1.2376190E-2)*t - 1.1759365)*t + 1.3648286E2;
			else if (t > 15)
				v = ((-2.3030303E-5*t - 4.5930736E-4)*t - 4.9693723E-1)*t + 1.2444619E2;
			else
				v = ((-3.870835E-6*t - 1.5584386E-3)*t - 4.7276244E-1)*t + 1.2426588E2;
			
			return v * (ns_tools.Dim.kJ / ns_tools.Dim.kg);
		}
		
		// belépő folyadék entalpia
		public static ns_tools.Dim h1_R227(ns_tools.Dim _T)
		{
			double t = ns_tools.Dim_tools.as_celsius(_T);
			double v;
			// At t = 0 the last cubic gives 200.00518 kJ/kg; t = 10 and t = 55 belong to the piece
			// below them.
			if (t > +55)
				v = ((1.3589226E-4*t - 2.3668398E-2)*t + 2.7095897)*t + 1.6593696E2;
			else if (t > 10)
				v = ((8.6091686E-6*t + 8.2424242E-4)*t + 1.1301484)*t + 1.9993491E2;
			else
				v = ((-1.2820513e-06*t + 1.3332667e-3)*t + 1.1193847)*t + 2.0000518E2;
			
			return v * (ns_tools.Dim.kJ / ns_tools.Dim.kg);
		}
		
		// belépő gőz entalpia
		public static ns_tools.Dim h2_R227(ns_tools.Dim _T)
		{
			double t = ns_tools.Dim_tools.as_celsius(_T);
			double v;
			// Four cubics split at 80, 60 and 20. At t = 0 the final piece gives 324.27019 kJ/kg.
			if (t > 80)
				v = ((-1.0133333e-3*t + 2.4200000e-1)*t - 1.9008667e1)*t + 8.5962000e2;
			else if (t > 60)
				v = ((-1.0666667e-4*t + 1.6942857e-2)*t - 3.7433333e-1)*t + 3.4502686E2;
			else if (t > 20)
				v = ((-1.8585859e-5*t + 8.0562771e-4)*t + 0.6182114)*t + 324.54615;
			else
				v = (((-4.7008547e-6*t - 2.0656109e-4)*t + 0.64661574)*t + 3.2427019e2);
			
			return v * (ns_tools.Dim.kJ / ns_tools.Dim.kg);
		}
		
		// ---------------------------------
		
		// hőm. tartomány

		public static ns_tools.Dim tmin_R404A() {return ns_tools.Dim_tools.celsius(-60);} // -59.96
		/// <summary>
		/// The trailing comments give finer bounds than the returned values. The code returns -60
		/// and 67.3 °C.
		/// </summary>
		public static ns_tools.Dim tmax_R404A() {return ns_tools.Dim_tools.celsius(67.3);} // 67.32

		// telített gőz nyomás

		public static ns_tools.Dim p1_R404A(ns_tools.Dim _T)
		{
			double t = ns_tools.Dim_tools.as_celsius(_T);
			
			double v;
			// t = 0 is not '> 0', so it uses the last quadratic and gives 6.13 bar.
			if (t > 50)
				v = ((0.0047*t + 0.0623)*t + 8.3757);
			else if (t > 0)
				v = ((0.0033*t + 0.1736)*t + 6.2114);
			else
				v = ((0.0015*t + 0.1793)*t + 6.13);
			return v * ns_tools.Dim.bar;
		}
		
		// belépő gőz nyomása
		public static ns_tools.Dim p2_R404A(ns_tools.Dim _T)
		{
			double t = ns_tools.Dim_tools.as_celsius(_T);
			
			// This method tests 't < 10' instead of '>'. As a result t = 10 itself goes to the
			// upper, quartic piece, unlike the other R404A fits.
			double v;
			// Nagyobb töréspontnál nem tartanak a görbék 1 barnál magasabb tartományba.
			// Abszolút hibahatár 0.2% 1 bar/20 bar arányban, így az 1 bar fölé
			// nyúló tartomány leginkább csak csökkenti a közelítés pontosságát,
			// inkább alacsonyabb kezdőhőfokoknál érdemes számításba venni.
      if (t < 10) // 1 bar
				v = ((1.0033518e-5*t + 2.2538713e-3)*t + 0.19145987)*t + 6.0059675;
			else
				v = (((1.2237762e-7*t + 7.6793577e-7)*t + 2.7629079e-3)*t + 0.18265912)*t + 6.0566006;
			
			return v * ns_tools.Dim.bar;
		}
		
		// folyadék sűrűség
		public static ns_tools.Dim rho1_R404A(ns_tools.Dim _T)
		{
			double t = ns_tools.Dim_tools.as_celsius(_T);
			double v;
			if (t > 0)
				v = (((-3.0E-3*t - 3.439E-1)*t + 1.14966E2));
			else
				v = (((-3.229E-1*t + 1.15857E2)));
			// v is on a tenfold-smaller scale, and multiplying by 10 gives kg/m3. At t = 0 the
			// linear piece gives 115.857 * 10 = 1158.57 kg/m3.
			return v * 10 * (ns_tools.Dim.kg/ns_tools.Dim.m3);
		}
		
		// gőz sűrűség
		public static ns_tools.Dim rho2_R404A(ns_tools.Dim _T)
		{
			double t = ns_tools.Dim_tools.as_celsius(_T);
			double v;
			// The '> -25' piece covers t = 0. It gives 30.6114 kg/m3 there.
			if (t > 50)
				v = (((1.967E-1*t - 1.60511E+1)*t + 4.48364E+2));
			else if (t > 30)
				v = (((5.14E-2*t - 1.0397)*t + 6.06937E+1));
			else if (t > 0)
				v = (((1.96E-2*t + 9.035E-1)*t + 3.06726E+1));
			else if (t > -25) // min. -25 C-t
				v = (((9.8E-3*t + 9.509E-1)*t + 3.06114E+1));
			else
				v = (((5.5E-3*t + 7.449E-1)*t + 2.81114E+1));
			
			return v * (ns_tools.Dim.kg/ns_tools.Dim.m3);
		}

		// párolgáshő
		public static ns_tools.Dim r_R404A(ns_tools.Dim _T)
		{
			double t = ns_tools.Dim_tools.as_celsius(_T);
			// A single quartic. At t = 0 it gives 164.87213 kJ/kg.
			double v = (((-9.6929833e-7*t - 4.4093052e-5)*t - 2.5421795e-3)*t - 0.86974486)*t + 164.87213;
			return v * (ns_tools.Dim.kJ / ns_tools.Dim.kg);
		}

		// belépő folyadék entalpia
		public static ns_tools.Dim h1_R404A(ns_tools.Dim _T)
		{
			double t = ns_tools.Dim_tools.as_celsius(_T);
			double v;
			// At t = 0 the last cubic gives 200.11514 kJ/kg.
			if (t > 35)
				v = ((2.3555556E-4*t - 2.0552381E-2)*t + 2.1722063)*t + 1.9067381E2;
			else if (t > 0)
				v = ((7.6767677E-5*t - 2.0683983E-3)*t + 1.4532063)*t + 2.0001591E2;
			else
				v = ((4.3123543E-6*t + 2.1561439E-3)*t + 1.4062938)*t + 2.0011514E2;
			
			return v * (ns_tools.Dim.kJ / ns_tools.Dim.kg);
		}
		
		// belépő gőz entalpia
		public static ns_tools.Dim h2_R404A(ns_tools.Dim _T)
		{
			double t = ns_tools.Dim_tools.as_celsius(_T);
			double v;
			// Only the top piece is cubic; the two lower pieces are quadratics. At t = 0 the last
			// one gives 365.78424 kJ/kg.
			if (t > 35)
				v = ((-4.6888889E-4*t + 5.2090476E-2)*t - 1.764254)*t + 397.30333;
			else if (t > 0)
				v = (-3.6380952E-3*t + 0.51433333)*t + 365.73083;
			else
				v = ((-1.0505495E-3*t + 0.50686154)*t + 365.78424);
			
			return v * (ns_tools.Dim.kJ / ns_tools.Dim.kg);
		}

		public static ns_tools.Dim p_R404A(ns_tools.Dim _T)
		{
			double t = ns_tools.Dim_tools.as_celsius(_T);
			// The coefficients are scaled for pascals and the result is tagged with Pa. At t = 0
			// that is 614410 Pa, compared with p1_R404A's 6.13 bar.
			double v = ((1.5703*t + 2.13443E2)*t + 1.92236E+4)*t + 6.14410E+5;
			return v * ns_tools.Dim.Pa;
		}

		// -------------------------------------------
		// R407B
		public static ns_tools.Dim tmin_R407B() {return ns_tools.Dim_tools.celsius(-45);}
		/// <summary>
		/// Constant bounds; nothing below clamps R407B temperatures to them.
		/// </summary>
		public static ns_tools.Dim tmax_R407B() {return ns_tools.Dim_tools.celsius(55);}
		
		// telített gőz nyomás
		public static ns_tools.Dim p1_R407B(ns_tools.Dim _T)
		{
			double t = ns_tools.Dim_tools.as_celsius(_T);
			// A single cubic. At t = 0 it gives 6.4281592 bar.
			double v = ((1.3702379e-5*t + 2.5218853e-3)*t + 0.2035348)*t + 6.4281592;
			return v * ns_tools.Dim.bar;
		}
		/// <summary>
		/// Returns exactly the p1 fit, as the other forwarding p2 methods do, so a change to
		/// p1_R407B changes both.
		/// </summary>
		public static ns_tools.Dim p2_R407B(ns_tools.Dim _T) {return p1_R407B(_T);} // ua.!
		
		// folyadék és gőz sűrűség
		// a szimulációs programban is 1000-rel volt osztva .. 25*0.001*29/8.314
		public static ns_tools.Dim rho1_R407B(ns_tools.Dim _T)
		{
			// Here the argument is absolute temperature: _T is divided by Dim.K to a plain double,
			// and 1 - T/348.9 is passed to root3. At 0 °C (273.15 K) the argument is about
			// 0.217111; it reaches 0 at 348.9 K and is negative above.
			double x = ns_tools.ts_tools.root3(1 - ns_tools.Dim_tools.dim2r(_T / ns_tools.Dim.K) / 348.9); // 1. gyök(feladat szerint (348.9 K = 75.75 C)-vel paraméteres)
			// The cubic in x is evaluated in nested form and tagged kg/m3.
			double v = ((2.6445510E+3*x - 4.1386250E+3)*x + 3.6889570E+3)*x - 1.3540430E+1;
			return v * (ns_tools.Dim.kg/ns_tools.Dim.m3);
		}
		
		public static ns_tools.Dim rho2_R407B(ns_tools.Dim _T)
		{
			// Uses the same x as rho1_R407B, but feeds it into a quartic.
			double x = ns_tools.ts_tools.root3(1 - ns_tools.Dim_tools.dim2r(_T / ns_tools.Dim.K) / 348.9); // ugyanott
			double v = ((((-8.5432250E+2*x + 2.3383250E+3)*x - 1.1041250E+3)*x - 8.3523450E+2)*x + 5.3420360E+2);
			return v * (ns_tools.Dim.kg / ns_tools.Dim.m3);
		}
		
		// párolgáshő
		public static ns_tools.Dim r_R407B(ns_tools.Dim _T)
		{
			// Same x again. The cubic in x gives kJ/kg.
			double x = ns_tools.ts_tools.root3(1 - ns_tools.Dim_tools.dim2r(_T / ns_tools.Dim.K) / 348.9);
			double v = ((2.0781010E+2*x - 4.3639900E+2)*x + 6.1544150E+2)*x - 8.8163000E+1;
			return v * (ns_tools.Dim.kJ / ns_tools.Dim.kg);
		}
		
		// az R407b-re az R22-es közelítése is kielégítő ..

		public static ns_tools.Dim h1_R407B(ns_tools.Dim _T) {return h1_R22(_T);}
		/// <summary>
		/// Both R407B enthalpies return the R22 results unchanged, so editing h1_R22 or h2_R22 also
		/// changes R407B.
		/// </summary>
		public static ns_tools.Dim h2_R407B(ns_tools.Dim _T) {return h2_R22(_T);}

		// -------------------------------------------
		// R407C
		
		public static ns_tools.Dim tmin_R407C() {return ns_tools.Dim_tools.celsius(-50);}
		/// <summary>
		/// Constant bounds only.
		/// </summary>
		public static ns_tools.Dim tmax_R407C() {return ns_tools.Dim_tools.celsius(82.17);}
		
		public static ns_tools.Dim p1_R407C(ns_tools.Dim _T)
		{
			double t = ns_tools.Dim_tools.as_celsius(_T);
			// An unsplit quartic. At t = 0 it gives 5.6816152 bar.
			double v = (((2.1088711e-8*t + 1.1795947e-5)*t + 2.2456471e-3)*t + 0.18403708)*t + 5.6816152;
			return v * ns_tools.Dim.bar;
		}
		
		// különböző tartományokon
		public static ns_tools.Dim p2_R407C(ns_tools.Dim _T)
		{
			double t = ns_tools.Dim_tools.as_celsius(_T);
			
			double v;
			// Uses ascending '<' tests, so t = 20 goes to the middle cubic and t = 55 to the top
			// one. At t = 0 this piece gives 4.6090923 bar.
			if (t < 20)
				v = (((1.1268644e-5*t + 2.1545357e-3)*t + 0.16182042)*t + 4.6090923);
			else if (t < 55)
				v = (((1.8787879e-5*t + 1.7982684e-3)*t + 0.17011905)*t + 4.5287662);
			else
				v = (((7.037037e-5*t -  7.4428571e-3)*t + 7.2631217e-1)*t -6.6914286);
			return v * ns_tools.Dim.bar;
		}
		
		public static ns_tools.Dim rho1_R407C(ns_tools.Dim _T)
		{
			double t = ns_tools.Dim_tools.as_celsius(_T);
			// A quintic in kg/l. At t = 0 it gives 1.2369746 kg/l.
			double v = (((((-4.4183119E-11*t + 2.4309392E-10)*t + 6.5428235E-8)*t - 1.1762503E-5)*t - 3.7527501E-3)*t + 1.2369746);
			return v * (ns_tools.Dim.kg / ns_tools.Dim.l);
		}
		
		// nagyobb sima szakaszokra?

		public static ns_tools.Dim rho2_R407C(ns_tools.Dim _T)
		{
			double t = ns_tools.Dim_tools.as_celsius(_T);
			double v;
			// Quartic above 40. The else branch, also quartic, gives 19.720808 kg/m3 at t = 0.
			if (t > 40)
				v = ((((6.0937063e-5*t - 1.2502808e-2)*t + 0.99801457)*t - 33.755131)*t + 465.82206);
			else
				v = (((4.8061038e-7*t + 8.2092741e-5)*t + 9.4016568e-3)*t + 0.67028378)*t + 19.720808;
			return v * (ns_tools.Dim.kg / ns_tools.Dim.m3);
		}
		
		public static ns_tools.Dim r_R407C(ns_tools.Dim _T)
		{
			double t = ns_tools.Dim_tools.as_celsius(_T);
			
			double v;
			// Above 55 a cubic; otherwise a quartic, which gives 208.60667 kJ/kg at t = 0.
			if (t > 55)
				v = ((-9.3037037E-4*t + 0.14895714)*t - 9.8030979)*t + 383.695;
			else
				v = ((( -2.5745298e-07*t - 2.2460301e-5)*t - 3.3749379e-3)*t - 0.93680605)*t + 208.60667;
			return v * (ns_tools.Dim.kJ / ns_tools.Dim.kg);
		}
		
		public static ns_tools.Dim h1_R407C(ns_tools.Dim _T)
		{
			double t = ns_tools.Dim_tools.as_celsius(_T);
			
			double v;
			// The lowest piece is quadratic. At t = 0 it gives 200.00028 kJ/kg.
			if (t > 45)
				v = ((1.4929293E-4*t - 1.5899567E-2)*t + 2.1996573)*t + 1.877597E2;
			else if (t > 0)
				v = ((3.4778555E-5*t + 3.1235431E-5)*t + 1.4426247)*t + 2.0000536E2;
			else
				v = ((1.4965035E-3*t + 1.4146434)*t + 2.0000028E2);
			
			return v * (ns_tools.Dim.kJ / ns_tools.Dim.kg);
		}
		
		public static ns_tools.Dim h2_R407C(ns_tools.Dim _T)
		{
			double t = ns_tools.Dim_tools.as_celsius(_T);
			double v;
			// The '> 40' piece is quartic and the others cubic. At t = 0 the last cubic gives
			// 408.68853 kJ/kg.
			if (t > 65)
				v = ((-1.44E-3*t + 0.2756)*t - 17.844)*t + 815.77;
			else if (t > 40)
				v = (((-2.666667E-6*t + 4.1629630E-4)*t - 2.9900000E-2)*t + 1.3092354)*t + 3.9936389E2;
			else if (t > 5) // min. 5 C
				v = (((-2.6262626E-5*t - 1.3510823E-3)*t + 0.47104401)*t + 408.71214);
			else
				v = (((-7.5835276E-6*t - 1.7641026E-3)*t + 0.47869775)*t + 408.68853);
			return v * (ns_tools.Dim.kJ / ns_tools.Dim.kg);
		}
		
		// -------------------------------------------
		// R410A
		public static ns_tools.Dim tmin_R410A() {return ns_tools.Dim_tools.celsius(-70);}
		/// <summary>
		/// Constant bounds only.
		/// </summary>
		public static ns_tools.Dim tmax_R410A() {return ns_tools.Dim_tools.celsius(65.26);}
		
		public static ns_tools.Dim p1_R410A(ns_tools.Dim _T)
		{
			double t = ns_tools.Dim_tools.as_celsius(_T);
			
			double v;
			// Split at 15 with '<', so t = 15 uses the second cubic. At t = 0 the first cubic
			// gives 8.0124781 bar.
			if (t < +15)
				v = ((1.3821473E-5*t + 3.0300229E-3)*t + 0.2554903)*t + 8.0124781;
			else
				v = ((2.6728827E-5*t + 2.2997669E-3)*t + 0.27573504)*t + 7.8317016;
				
			return v * ns_tools.Dim.bar;
		}
		
		// csak a törés körül eltér
		public static ns_tools.Dim p2_R410A(ns_tools.Dim _T)
		{
			double t = ns_tools.Dim_tools.as_celsius(_T);
			
			double v;
			// Split at 10 rather than 15, with quartics. At t = 0 this gives 7.9797136 bar,
			// slightly below p1_R410A.
			if (t < 10)
				v = (((2.9927761E-8*t + 1.6253870E-5)*t + 3.0725748E-3)*t + 0.25459391)*t + 7.9797136;
			else
				v = (((1.7715618e-7*t - 9.3240093E-8)*t + 3.739627E-3)*t + 0.24262471)*t + 8.0496503;
			return v * ns_tools.Dim.bar;
		}
		
		// a folyadék sűrűség polinoma uw.
		public static ns_tools.Dim rho1_R410A(ns_tools.Dim _T)
		{
			double t = ns_tools.Dim_tools.as_celsius(_T);
			// A cubic in kg/l. At t = 0 it gives 1.1720901 kg/l.
			double v = (((-3.2911651E-07*t - 1.8808013E-05)*t - 3.7045034E-3)*t + 1.1720901);
			return v * (ns_tools.Dim.kg / ns_tools.Dim.l);
		}
		
		public static ns_tools.Dim rho2_R410A(ns_tools.Dim _T)
		{
			double t = ns_tools.Dim_tools.as_celsius(_T);
			
			double v;
			// Four cubics on '<' tests, so t = -10, 20 and 40 each fall into the piece above. t =
			// 0 uses the second piece and gives 30.550714 kg/m3.
			if (t < -10)
				v = ((5.2861953E-5*t + 1.1397835E-2)*t + 0.95671525)*t + 30.393968;
			else if (t < 20)
				v = ((1.4E-4*t + 1.3528571E-2)*t + 9.8471429E-1)*t + 30.550714;
			else if (t < 40)
				v = ((4.7333333E-4*t - 7.6857143E-3)*t + 1.4553095)*t + 26.960143;
			else
				v = ((2.7666667e-3*t - 3.0737143e-1)*t + 14.554976)*t - 164.319;
			return v * (ns_tools.Dim.kg / ns_tools.Dim.m3);
		}

		public static ns_tools.Dim r_R410A(ns_tools.Dim _T)
		{
			double t = ns_tools.Dim_tools.as_celsius(_T);
			
			double v;
			// At t = 20 the last quadratic gives 194.931 kJ/kg, while the '> 20' piece just above
			// it gives about 193.881. The result therefore jumps at the breakpoint.
			if (t > +50)
				v = (((-6.2E-2*t + 3.806)*t + 1.0146E2));
			else if (t > +20)
				v = (((-1.74E-2*t - 6.774E-1)*t + 2.14389E2));
			else
				v = (((-4.2E-3*t - 1.2025)*t + 2.20661E2));
			return v * (ns_tools.Dim.kJ / ns_tools.Dim.kg);
		}

		public static ns_tools.Dim h1_R410A(ns_tools.Dim _T)
		{
			double t = ns_tools.Dim_tools.as_celsius(_T);

			double v;
			// At t = 0 the '> -20' cubic gives 200.05161 kJ/kg.
			if (t > +30)
				v = ((1.4161616E-4*t - 8.2922078E-3)*t + 1.8563752)*t + 1.9623264E2;
			else if (t > -20)
				v = ((2.2703963E-5*t + 2.2799534E-3)*t + 1.5185035)*t + 2.0005161E2;
			else
				v = ((2.1476301E-5*t + 3.7757576E-3)*t + 1.5831018)*t + 2.0075886E2;
				
			return v * (ns_tools.Dim.kJ / ns_tools.Dim.kg);
		}
		
		public static ns_tools.Dim h2_R410A(ns_tools.Dim _T)
		{
			double t = ns_tools.Dim_tools.as_celsius(_T);
			double v;
			// Cubics split at 40 and 5. At t = 0 the last piece gives 421.22403 kJ/kg.
			if (t > 40)
				v = ((-8.0222222E-4*t + 9.7557143E-2)*t - 4.231873)*t + 489.38333;
			else if (t > 5)
				v = ((-6.6262626E-5*t - 1.812987E-3)*t + 0.26682973)*t + 421.30643;
			else
				v = ((-1.0744622e-5*t - 3.1325446E-3)*t + 0.28987303)*t + 421.22403;

			return v * (ns_tools.Dim.kJ / ns_tools.Dim.kg);
		}

		// -------------------------------------------
		public static ns_tools.Dim tmin_R502() {return ns_tools.Dim_tools.celsius(-65);}
		/// <summary>
		/// Constant bounds only.
		/// </summary>
		public static ns_tools.Dim tmax_R502() {return ns_tools.Dim_tools.celsius(76.83);}
		
		public static ns_tools.Dim p1_R502(ns_tools.Dim _T)
		{
			double t = ns_tools.Dim_tools.as_celsius(_T);
			
			double v;
			// Four quadratics with boundaries at 50, 10 and -20. At t = 0 the '> -20' piece gives
			// 5.44 bar.
			if (t > 50)
				v = ((4.7E-3*t - 8.6E-3)*t + 9.48E0);
			else if (t > 10)
				v = ((3.0E-3*t + 1.534E-1)*t + 5.5621);
			else if (t > -20)
				v = ((1.9E-3*t + 1.749E-1)*t + 5.44);
			else
				v = ((1.1E-3*t + 1.41E-1)*t + 5.0836);
			
			return v * ns_tools.Dim.bar;
		}
		/// <summary>
		/// Identical to p1_R502.
		/// </summary>
		public static ns_tools.Dim p2_R502(ns_tools.Dim _T) {return p1_R502(_T);}
	
		public static ns_tools.Dim rho1_R502(ns_tools.Dim _T)
		{
			double t = ns_tools.Dim_tools.as_celsius(_T);
			
			double v = (((-3.5474337E-9*t - 9.5922435E-8)*t - 3.5081230E-6)*t - 3.8478080E-3)*t + 1.3187675;
			// Quartic on a per-litre scale, converted by 1000. At t = 0 this is 1318.7675 kg/m3.
			return v * 1000 * (ns_tools.Dim.kg / ns_tools.Dim.m3);
		}
		
		public static ns_tools.Dim rho2_R502(ns_tools.Dim _T)
		{
			double t = ns_tools.Dim_tools.as_celsius(_T);
			
			double v;
			// Above 20 a quintic is used; at or below 20 a cubic, which gives 30.57609 kg/m3 at t
			// = 0.
			if (t > 20)
				v = ((((8.7701357E-7*t - 1.7453490E-4)*t + 1.3951596E-2)*t - 5.1918313E-1)*t + 1.0763744E1)*t - 3.8588112E1;
			else
				v = ((6.7883358E-5*t + 1.2400873E-2)*t + 9.7235802E-1)*t + 3.0576090E1;
			return v * (ns_tools.Dim.kg / ns_tools.Dim.m3);
		}
		
		public static ns_tools.Dim r_R502(ns_tools.Dim _T)
		{
			double t = ns_tools.Dim_tools.as_celsius(_T);
			
			// A single quintic. At t = 0 it gives 151.68915 kJ/kg.
			double v = ((((-1.0748055E-8*t - 7.7396447E-8)*t + 1.5173659E-5)*t - 3.6093165E-3)*t - 7.1906375E-1)*t + 1.5168915E2;
			return v * (ns_tools.Dim.kJ / ns_tools.Dim.kg);
		}
		
		public static ns_tools.Dim h1_R502(ns_tools.Dim _T)
		{
			double t = ns_tools.Dim_tools.as_celsius(_T);
			double v;
			// t = -5 itself goes to the last cubic. At t = 0 the middle cubic gives 200.01605
			// kJ/kg.
			if (t > 40)
				v = ((2.6525253E-4*t - 3.5134632E-2)*t + 2.8998124)*t + 1.7102736E2;
			else if (t > -5)
				v = ((7.7544678E-6*t + 1.9580420E-3)*t + 1.1045101)*t + 2.0001605E2;
			else
				v = ((5.3146853E-6*t + 2.5022977E-3)*t + 1.1160769)*t + 2.0007476E2;
			return v * (ns_tools.Dim.kJ / ns_tools.Dim.kg);
		}
	}
}
