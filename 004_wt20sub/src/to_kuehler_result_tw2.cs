/*
 * Holds the results of one cooler calculation on top of the input fields inherited from the base
 * class: surfaces, condensate, power split into dry and wet parts, velocities, dimensionless
 * numbers, pressure drops, the circuit layout and a price breakdown. init, copy_from, as_dict and
 * extract_dict each call the base version first and then handle the fields added here. as_dict and
 * extract_dict use the same key constants and the same unit for each Dim, so a stored dictionary
 * can be read back into the same fields.
 */
namespace ns_wt20;

using ns_tools;
using static ns_tools.ts_tools;
using static ns_tools.Dim_tools;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System;

using ns_wpf_ex;
using static ns_wpf_ex.ts_wpf_tools;

using OxyPlot.Axes;
using OxyPlot.Series;
using OxyPlot;

public class to_kuehler_result_tw2:to_kuehler_input_tw2
    {
    /// <summary>
    /// Dictionary keys for the result fields; the strings for the Nusselt and Reynolds numbers
    /// ("luft_Nu", "med_Re" and so on) are the stored names, so changing any value makes older
    /// dictionaries unreadable.
    /// </summary>
    public const string cn_A_tro = "A_tro";
    public const string cn_A_feu = "A_feu";
    public const string cn_A_WT = "A_WT";
    public const string cn_kondensat = "kondensat";
    public const string cn_leistung = "leistung";
    public const string cn_leistung_tro = "leistung_tro";
    public const string cn_leistung_feu = "leistung_feu";
    public const string cn_med_geschw = "med_geschw";
    public const string cn_RR_tro = "RR_tro";
    public const string cn_RR_feu = "RR_feu";
    public const string cn_nu_l = "luft_Nu";
    public const string cn_nu_m = "med_Nu";
    public const string cn_re_l = "luft_Re";
    public const string cn_re_m = "med_Re";
    public const string cn_verschaltung = "verschaltung";
    public const string cn_luft_druckv  = "luft_druckv";
    public const string cn_med_druckv  = "med_druckv";
    public const string cn_prices = "prices";

    //********** Ergebnisse ***********

    /// <summary>
    /// trockene Oberfläche (gerippt)
    /// </summary>
    public Dim A_tro;

    /// <summary>
    /// feuchte Oberfläche (gerippt)
    /// </summary>
    public Dim A_feu;

    /// <summary>
    /// Wärmetauscheroberfläche
    /// </summary>
    public Dim A_WT;

    public Dim kondensat;


    public Dim leistung;

    public Dim leistung_tro;

    public Dim leistung_feu;

    public Dim med_geschw;

    /// <summary>
    /// Computed on each read from inherited inputs and never stored or serialized; e.g. rohr_idia
    /// 0.01 m gives π/4·0.0001 ≈ 7.854e-5 m², and with LB 1 m and RH·RR = 10 the result is about
    /// 7.854e-4 m³.
    /// </summary>
    public Dim inhalt => RH * RR * ( Math.PI / 4 ) * pow2( rohr_idia ) * LB;

    public double RR_feu, RR_tro;

    public double luft_Nu, med_Nu;
    public double luft_Re, med_Re;

    /// <summary>
    /// "s" bedeutet "seriell", "p" bedeutet "parallel"
    /// </summary>
    public string verschaltung = "";

    /// <summary>
    /// These two fields and verschaltung get their starting values only here; init does not reset
    /// them, so calling init on a used object leaves their last values in place.
    /// </summary>
    public Dim luft_druckv =  0 * Dim.Pa  ;
    public Dim med_druckv =  0 * Dim.kPa;

    /// <summary>
    /// Created once per instance; copy_from and extract_dict fill this object in place rather than
    /// replacing it.
    /// </summary>
    public to_prices prices = new to_prices();

    public to_kuehler_result_tw2()
        {
        // Runs this class's init, which in turn runs the base init, so every result Dim starts at
        // zero in its display unit.
        init();
        }
        
    /// <summary>
    /// Declared with new rather than override, so a call through a base-typed reference runs only
    /// the base init; the same holds for as_dict and extract_dict below.
    /// </summary>
    public new void init()
        {
        base.init();

        A_tro = 0 * Dim.m2;
        A_feu = 0 * Dim.m2;
        A_WT = 0 * Dim.m2;
        kondensat = 0 * Dim.l / Dim.hour;
        leistung = 0 * Dim.kW;
        leistung_tro = 0 * Dim.kW;
        leistung_feu = 0 * Dim.kW;
        med_geschw = 0 * Dim.m / Dim.s;
        RR_tro = 0;
        RR_feu = 0;
        luft_Nu = 0;
        med_Nu = 0;
        luft_Re = 0;
        med_Re = 0;
        }

    public override void copy_from( object src0 )
        {
        base.copy_from(src0);

        // The base fields are already copied at this point; a source of another type leaves the
        // result fields unchanged.
        var src = src0 as to_kuehler_result_tw2;
        if( src == null ) return;
        
        A_tro = src.A_tro;
        A_feu = src.A_feu;
        A_WT = src.A_WT;
        kondensat = src.kondensat;
        leistung = src.leistung;
        leistung_tro = src.leistung_tro;
        leistung_feu = src.leistung_feu;
        med_geschw = src.med_geschw;
        RR_tro = src.RR_tro;
        RR_feu = src.RR_feu;
        luft_Nu = src.luft_Nu;
        med_Nu = src.med_Nu;
        luft_Re = src.luft_Re;
        med_Re = src.med_Re;
        verschaltung = src.verschaltung;
        luft_druckv = src.luft_druckv;
        med_druckv = src.med_druckv;
        prices.copy_from( src.prices );
        }

    /// <summary>
    /// Each Dim is written with the unit named in its call; extract_dict must use the same unit for
    /// each key to read the value back at the same scale.
    /// </summary>
    public new Dictionary<string, object > as_dict()
        {
        var d = base.as_dict();

        set_dict( d, cn_A_tro, A_tro, Dim.m2);
        set_dict( d, cn_A_feu, A_feu, Dim.m2);
        set_dict( d, cn_A_WT, A_WT, Dim.m2);
        set_dict( d, cn_kondensat, kondensat, Dim.l / Dim.hour);
        set_dict( d, cn_leistung, leistung, Dim.kW);
        set_dict( d, cn_leistung_tro, leistung_tro, Dim.kW);
        set_dict( d, cn_leistung_feu, leistung_feu, Dim.kW);
        set_dict( d, cn_med_geschw, med_geschw, Dim.m / Dim.s );
        set_dict( d, cn_RR_tro, RR_tro);
        set_dict( d, cn_RR_feu, RR_feu);
        set_dict( d, cn_nu_l, luft_Nu );
        set_dict( d, cn_nu_m, med_Nu);
        set_dict(d, cn_re_l, luft_Re);
        set_dict(d, cn_re_m, med_Re);


        set_dict( d, cn_verschaltung, verschaltung );
        set_dict(d, cn_luft_druckv, luft_druckv, Dim.Pa );
        set_dict(d, cn_med_druckv, med_druckv, Dim.kPa);

        // The prices are stored as a nested dictionary under a single key.
        set_dict(d,cn_prices, prices.as_dict() );

        return d;
        }

    public new void extract_dict(Dictionary<string, object > d)
        {
        base.extract_dict(d);

        try_get_dict( d, cn_A_tro, ref A_tro, Dim.m2);
        try_get_dict( d, cn_A_feu, ref A_feu, Dim.m2);
        try_get_dict( d, cn_A_WT, ref A_WT, Dim.m2);
        try_get_dict( d, cn_kondensat, ref kondensat, Dim.l / Dim.hour);
        try_get_dict( d, cn_leistung, ref leistung, Dim.kW);
        try_get_dict( d, cn_leistung_tro, ref leistung_tro, Dim.kW);
        try_get_dict( d, cn_leistung_feu, ref leistung_feu, Dim.kW);
        try_get_dict( d, cn_med_geschw, ref med_geschw, Dim.m / Dim.s );
        try_get_dict( d, cn_RR_tro, ref RR_tro);
        try_get_dict( d, cn_RR_feu, ref RR_feu);
        try_get_dict( d, cn_nu_l, ref luft_Nu);
        try_get_dict( d, cn_nu_m, ref med_Nu);
        try_get_dict(d, cn_re_l, ref luft_Re);
        try_get_dict(d, cn_re_m, ref med_Re);

        try_get_dict( d, cn_verschaltung, ref verschaltung );
        try_get_dict(d, cn_luft_druckv, ref luft_druckv, Dim.Pa);
        try_get_dict(d, cn_med_druckv, ref med_druckv, Dim.kPa);

        // The prices are read only when try_get_dict reports the nested dictionary as found;
        // otherwise prices keeps its current contents.
        var data = new Dictionary<string, object >();
        if( try_get_dict( d, cn_prices, ref data ) ) prices.extract_dict( data );
        }
    }
