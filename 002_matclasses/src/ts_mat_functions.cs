/*
 * Holds static delegates for air, water vapour, water and flow formulas, each looked up by name in
 * to_calc's global function registry. init_functions has to run before any delegate or
 * f_relfeuchte is used, because until then the fields are null. Lookups that return a
 * dimensionless quantity are wrapped with Dim_tools.dim2r so callers get a plain double.
 */
using System;

using ns_tools;

namespace ns_mat_classes { public class ts_mat_functions {

    public static Func<Dim,Dim,Dim,Dim> f_luft_dichte,f_absfeuchte;
    public static Func<Dim,Dim,Dim> f_luft_masse_trckn;
    public static Func<Dim,Dim,Dim,Dim> f_luft_wkap,f_luft_wleitf,f_luft_enthalp,f_luft_dynvis,f_luft_kinvis;
    public static Func<Dim,Dim,Dim,double> f_luft_prandtl;
    public static Func<Dim,Dim> f_sattdru,f_taupunkt,f_dampf_enth_p,f_dampf_enth_t;
    public static Func<Dim,Dim> f_wasser_dichte_fl,f_wasser_dynvis_fl,f_wasser_wkap_fl,f_wasser_wkap_partial,f_wasser_wleitf_fl;
    public static Func<double,double,double,double> f_med_nusselt;
    public static Func<Dim,Dim,double> f_luft_dp_korr_feu;

    /// <summary>
    /// Computes relative humidity from absolute humidity x, pressure p and saturation pressure
    /// ps(T) as phi = x*p / ((R_air/R_water + x)*ps), using the gas-constant ratio from ts_tools.
    /// It depends on f_sattdru being initialized.
    /// </summary>
    public static double f_relfeuchte( Dim luft_temp, Dim luft_druck, double luft_absfeu ){
      Dim Phi = luft_absfeu*luft_druck/((ts_tools.luft_gaskonst/ts_tools.wasser_gaskonst + luft_absfeu)*f_sattdru(luft_temp));
      return Dim_tools.dim2r(Phi);
    }
    public static void init_functions(){
      // s always holds the name being looked up, so the error message names the function that
      // failed.
      string s="";
      try{
        s = "luft_dichte";      
        f_luft_dichte  = to_calc.get_global_function_3(s);
        s = "absfeuchte";
        f_absfeuchte = to_calc.get_global_function_3( s);
        s = "luft_wkap";
        f_luft_wkap  = to_calc.get_global_function_3( s);
        s = "luft_wleitf";
        f_luft_wleitf  = to_calc.get_global_function_3( s);
        s = "luft_enthalp";
        f_luft_enthalp  = to_calc.get_global_function_3( s);
        s = "luft_dynvis";
        f_luft_dynvis  = to_calc.get_global_function_3( s);
        s = "luft_kinvis";
        f_luft_kinvis  = to_calc.get_global_function_3( s);
        s = "luft_prandtl";
        var f_luft_prandtl_aux = to_calc.get_global_function_3( s);
        // The Prandtl number has no unit, so the wrapper turns the Dim result into a double.
        f_luft_prandtl = (t,p,f) => Dim_tools.dim2r( f_luft_prandtl_aux( t, p, f));
        
        s = "dampf_enth_p";
        f_dampf_enth_p  = to_calc.get_global_function_1( s);
        s = "dampf_enth_t";
        f_dampf_enth_t  = to_calc.get_global_function_1( s);
        s = "sattdru";
        f_sattdru  = to_calc.get_global_function_1( s);
        
        
        s = "taupunkt";
        f_taupunkt  = to_calc.get_global_function_1( s);        

        s = "wasser_dichte_fl"; 
        f_wasser_dichte_fl  = to_calc.get_global_function_1( s);
        s = "wasser_dynvis_fl";
        f_wasser_dynvis_fl  = to_calc.get_global_function_1( s);
        s = "wasser_wkap_fl";
        f_wasser_wkap_fl  = to_calc.get_global_function_1( s);
        s = "wasser_wkap_partial";
        f_wasser_wkap_partial  = to_calc.get_global_function_1( s);
        s = "wasser_wleitf_fl";
        f_wasser_wleitf_fl  = to_calc.get_global_function_1( s);

        s = "med_nusselt";
        var f_med_nusselt_aux = to_calc.get_global_function_3( s);
        f_med_nusselt = (re,pr,vh) => Dim_tools.dim2r(f_med_nusselt_aux( re, pr, vh));

        s = "luft_dp_korr_feu";
        // This lookup happens each time the delegate is called, not during init, so a missing
        // function throws at the call site, outside this try. The lambda captures s, which stays
        // at "luft_dp_korr_feu" because nothing assigns it afterwards.
        Func<Dim,Dim,Dim> fz1 = (Kon_Fl,w_Lm) => {
          var fz = to_calc.get_global_function_2(s);
          return fz( Kon_Fl, w_Lm);
        };
        f_luft_dp_korr_feu = (Kon_Fl,w_Lm) => Dim_tools.dim2r( fz1( Kon_Fl, w_Lm));
      } catch( Exception e1){
        // The exception is reported and swallowed. The delegate that failed and every one after it
        // stay unassigned.
        ts_ui_tools.exception_box( e1, $"Fehler beim Lesen der Funktion {s}");
      }
    }
}}
