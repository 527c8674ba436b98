/*
 * Evaluates refrigerant properties for R502 and R507 as polynomial fits in degrees Celsius and
 * returns them as Dim values with units attached. It also gives pressure-drop factors, a viscosity
 * conversion and two capacity estimates. Several fits switch between polynomial segments at fixed
 * temperature breakpoints. check_a_Rxx walks a temperature table in 0.1 steps and compares each
 * fit with a log/exp interpolation of tabulated values through check_factor. check_factor keeps
 * its results in the shared static fields, so overlapping checks would overwrite each other.
 */
using System.Linq;
using ns_tools;
using static ns_tools.Dim;

namespace ns_wt_calc {

public static partial class ts_media_properties {

  /// <summary>
  /// Largest relative deviation seen by check_factor since check_a_Rxx last reset it to zero.
  /// </summary>
  static double worst_delta; // xxxxxxxx für Unit-Tests
  /// <summary>
  /// Relative deviation |a/b - 1| from the most recent check_factor call that reached the ratio
  /// step.
  /// </summary>
  static double last_delta;
  static Dim last_a;
  static Dim last_b;

  //================================================================
  // Dampfeigenschaften R 502

  static public Dim h2_R502( Dim _T) {
  //---------------------------------
    double _x = _T.as_celsius();
    // Breakpoints use strict comparisons, so exactly 45°C takes the middle segment and exactly 5°C
    // takes the last one.
    if ( _x > 45.0) return (((-0.00044888889*_x+0.063990476)*_x- 2.964873)*_x+410.0461900) *kJ/kg;
    if ( _x >  5.0) return  (((-3.4814815E-5*_x-0.00047676768)*_x+0.39281987)*_x+351.72722)   *kJ/kg;
    else           return   (((-7.2347914E-6*_x-0.0012034260)*_x+0.40755514)*_x+351.67214)  *kJ/kg;
    }



  static public Dim dp_R502( Dim _TLE, Dim _TLA, Dim _P) {
  //------------------------------------------------------

    double _x; double _y;

    // The pressure is taken as a plain multiple of 1.1630555 Pa, and whether _TLE exceeds _TLA
    // selects which quadratic applies.
    _y= ( _P/(1.1630555*Pa)).dim2r();
    if (  _TLE >  _TLA   )      _x= (0.0005597* _y+0.1934)* _y+0.0 ;
    else                        _x= (0.0001998* _y+0.2189)* _y+0.0 ;
    // The quadratic result is scaled by 0.981 and given the unit Pa.
    return _x *0.981 *Pa;
    }  //   dp/ L in mm WS 



  static public Dim p_R502( Dim _T) {
  //-----------------------------------

    double _x = _T.as_celsius();
    // Cubic in Celsius; at 0°C only the constant remains, giving 5.7325 bar.
    double _y =((1.055E-5*_x+0.002076)*_x+0.17608)*_x+5.7325;

    return _y*bar;
    }  // p in bar



  static public Dim rhof_R502( Dim _T) {
  //-------------------------------------

    double _x = _T.as_celsius();
    // At 0°C this gives 1.3147 kg/l, and density falls as temperature rises.
    double _y = (-0.00005672 *_x-0.0019886)*_x+1.3147;

    return (_y) *kg/l;
    } // rho_f in kg/dm3



  static public Dim rhod_R502( Dim _T) {
  //------------------------------------

    double _x = _T.as_celsius();
    // At 0°C this gives 32.584 kg/m3.
    double _y =((0.0001577*_x+0.011525)*_x+0.96714)*_x+32.584;

    return _y *kg/m3;
    }  // rho_d in kg/m3



  static public Dim r_R502__( Dim _T) {   // Verdampfungswärme
  //----------------------------------

    double _x = _T.as_celsius();
    // At 0°C this gives 146.76 kJ/kg.
    double _y =(-0.0040024*_x-0.71273)*_x+146.76;

    return _y *kJ/kg;
    }
 


  //-----------------------------------------------------------------
  // R507   Algorithmen fit v 2.43

  static public Dim tmin_R507() {
  //-----------------------
 
    return (-80.0).celsius();
    }



  static public Dim tmax_R507() {  
  //-----------------------
 
    return (65.82).celsius();       // 338.97 K
    }



  static public Dim p1_R507(Dim _T) { // p_vapor = f(T)
  //----------------------------------  _T tlabs
    double _x = _T.as_celsius(); // TLAB von;
    // Quartic in Celsius; at 0°C it returns 6.2978678 bar.
    double _y=((((3.6542684E-8*_x+0.000012186409)*_x+0.0022990097)*_x+0.19720582)*_x+6.2978678);

    return _y*bar;
    } // Dampfdruck



  /// <summary>
  /// Returns exactly the vapour pressure fit, so both names give the same value.
  /// </summary>
  static public Dim p2_R507(Dim _T) { // p_residuum 
  //--------------------------------  //   = f(T)    _T

    return p1_R507( _T);
    } // Sättigungsdruck



  static public Dim rho1_R507(Dim _T) { // rho_fluessig
//-------------------------------- //     =f(T)      _T
 
    double _x = _T.as_celsius();
    double _y=((((-4.5501841E-9*_x-1.7671362E-7)*_x-6.3249806E-6)*_x-0.0038410311)*_x+1.1553661);

    return _y*kg/l;
    }



  static public Dim rho2_R507(Dim _T) { // rho_gasig =f(T)
//-------------------------------- //            _T 
 
    double _x = _T.as_celsius();
    double _y;
    // Above 30°C a separate quartic applies; exactly 30°C still uses the lower one.
    if (_x > 30) _y=(((0.00010657576*_x-0.017093838)*_x+1.0713841)*_x-27.661749)*_x+320.89339;
    else 
    _y=(((7.507343E-7*_x+0.00012669604)*_x+0.013985963)*_x+1.0272085)*_x+32.481258;

    return _y*kg/m3;
    }



  static public Dim r_R507(Dim _T) { // Verdampfungswaerme 
//--------------------------------- //                 _T
 
    double _x = _T.as_celsius();
    double _y;
    // The Horner evaluation is split over two statements; the constant term 161.24893 kJ/kg is the
    // value at 0°C.
    _y=(((-1.4613827E-8*_x-5.7998731E-7)*_x+0.0000034886339)*_x-0.0035412001)*_x-0.90304539;
    _y=_y*_x+ 161.24893;

    return _y *kJ/kg;
    }



  static public Dim h1_R507(Dim _T) { // hs'(t)  spez. Flüssigkeitsenthalpie  kJ/kg
//-------------------------------    //           _T
 
    double _x = _T.as_celsius();
    double _y;
    // Three segments: above 30°C, above -20°C up to 30°C, and at or below -20°C. At 0°C the middle
    // one gives 200.08909 kJ/kg.
    if ( _x > 30)    _y=((0.00015212121*_x-0.010422511)*_x+1.7778853)*_x+195.62719;
    else        if ( _x > -20) 
         _y=((+2.4685315E-5*_x+0.0018192807)*_x+1.3789123)*_x+200.08909;  
    else _y=((4.2587413E-5*_x+0.0065563437)*_x+1.5597215)*_x+202.05361;

    return _y *kJ/kg;
    }



  static public Dim h2_R507(Dim _T) { // hs"(t)  spez. Dampfenthalpie     kJ/kg
//-------------------------------------           _T
 
    double _x = _T.as_celsius();
    double _y;
    // At 0°C the lower segment gives 361.92628 kJ/kg, while the middle segment's constant is
    // 361.92717, so the two meet with a small step.
    if ( _x > 40) 
      _y=((-0.00052444444*_x+0.062228571)*_x-2.3523175)*_x+404.31667;
    else 
      if (_x > 0) 
      _y=((-0.000046734007*_x-0.0011353535)*_x+0.47748148)*_x+361.92717;
      else _y=((-8.1080151E-6*_x-0.0017124871)*_x+0.48894935)*_x+361.92628; 

    return _y *kJ/kg;
    } 



  static public Dim glyk(Dim _GLY) {
  //-------------------------------

    double _xgl = _GLY.as_celsius();
    double _ygl;
    // Only negative Celsius values change the factor. For example, -10°C gives
    // ((-0.000042+0.00048)·-10+0.018)·-10+1 = 0.8638, and anything at or above 0 gives 1.0.
    if  ( _xgl < 0.0 )
         _ygl= ((0.0000042 *_xgl+0.00048)*_xgl+0.018)*_xgl+1.0 ;
    else _ygl= 1.0;

    return  (Dim) _ygl;           // scalar :  Werte= 1. bzw. 5..1
    }
 
  //-----------------------------------
  
  static public Dim dp_Rkorr(Dim _TLE, Dim _TLA, Dim _T) {
  //-----------------------------------------------
    double _x;
    // The temperature is used as a plain kelvin number in a decaying exponential, and the branch
    // again depends on whether _TLE exceeds _TLA.
    double _b = (_T /K).dim2r();
    if (  _TLE >  _TLA   )   _x=1.178*System.Math.Exp(-0.035790 *_b );
    else                     _x=2.478*System.Math.Exp(-0.018250 *_b );
    return _x *Pa;
    }  //   [dp/ L in mm WS] / (T/ K) 



  static public Dim Engler( Dim _cSt){
  //------------------------------
 
    double _es; double _cs;

    _cs= ( _cSt /cSt).dim2r();

    // Inputs below 1.01 cSt return 1.0; the breakpoints at 50 and 500 cSt select the cubic that
    // applies.
    if      (_cs < 1.01) _es= 1.0 ;
    else if (_cs < 50  ) _es= ((-0.0000090153907*_cs+0.0012165939)*_cs+0.075352494)*_cs+0.96817687;
    else if (_cs < 500 ) _es= ((0.0000000027455425*_cs+0.0000012438614)*_cs+0.13118936)*_cs+0.060787581;
    else                 _es= ((-0.000000028309509*_cs+0.000058141063)*_cs+0.096024273)*_cs+7.1397751;

    return _es *m2/s;
    }  // cSt /[cm2/s]



  static public Dim lst_Dampf( Dim _PD, Dim _A){
  //---------------------------------------------

    double _x;
    double _fd= (_PD/bar).dim2r();
    double _a=(_A).dim2r()*1000.0;
 
    // The product of a quadratic in pressure (bar) and a linear term in _A times 1000 is scaled by
    // a fixed constant to give watts.
    _x= ((-0.83743*_fd  + 52.783)*_fd -6.2539)* ( 0.4865*_a-0.0588) *1162.7906976744187;

    return _x*W;
    }    // Dampf-lst



  static public Dim lst_Konden(Dim _DI, long _ANZAHL){
  //--------------------------------------------------

    double _x, _y, _z;
    double _di = (_DI/m).dim2r();

    // This is the total cross-section of _ANZAHL circles of diameter _di, using π/4, times 1000.
    // For example, 0.02 m and 10 give about 3.1416, which takes the quadratic branch: about 752.9
    // before scaling.
    _x =_di* _di*0.78539816339744827 *_ANZAHL   *1000.0;

    if (_x < 1.0)
   	   _y =30.558*System.Math.Exp(1.7576*_x);
    else 
		   _y=(-17.052*_x+322.87)*_x-93.133;
           
    // Diameters above 0.04 m raise the result by half.
    if (_di > 0.04) _y = _y*1.5;

    _z = _y * 1162.7906976744187;
    return _z *W;
    }  // Konden-lst



  //-----------------------------------------------------------
  // Bereichsüberprüfung der Media-Interpolation (per UnitTest)

  static void check_a_Rxx(
    System.Func<Dim, Dim> f,
    double[] a_T, double[] tab, Dim unit, double limit) {
  //--------------------------------------------------------

    worst_delta    = 0;
    double worst_delta1 = 0;
    double first_a = 0;
    double _T1;

    limit = 0.0;
    _T1 = a_T[0];
    // Steps from the first table temperature up to, but not including, the last.
    while (_T1 < a_T[ a_T.Count() - 1]) {

      // The fit at _T1 °C is compared with an interpolation of tab in log space, scaled by unit.
      check_factor( f( _T1.celsius() ),
        ts_tools.interpol_linear_inner_a(
          _T1, a_T, tab, null, System.Math.Log, System.Math.Exp) * unit, limit);

      // Notes the temperature at which the worst deviation last grew.
      if (worst_delta != worst_delta1) {
         worst_delta1 =worst_delta;
         first_a =_T1;
         }
      _T1 += 0.1; 
      } // while

    }  // check_a_Rxx



  static void check_factor(Dim a, Dim b, double delta) {

    last_a= a;
    last_b= b;

    // Equal values return before the dimension and ratio checks, so last_delta keeps its previous
    // value.
    if (a == b) return; // Dimension auf Existenz mit prüfen lassen

    Dim_tools.check_dim(a, b);

    // Relative deviation of the ratio; for example, a equal to 1.02·b gives 0.02.
    last_delta = System.Math.Abs((a / b).dim2r() - 1);
    if (last_delta > worst_delta) worst_delta = last_delta;

    // A delta of 0 only records the deviation and never throws.
    if (delta != 0 && last_delta > delta)
      throw (new ts_tools.to_exception(ts_tools.e_range_check_error, "delta exceeded"));
    }  // check_factor



  } // end static class ts_media_properties

} // end namespace ns_wt_calc
