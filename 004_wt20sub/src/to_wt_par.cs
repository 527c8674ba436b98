/*
 * Holds one variant of heat exchanger parameters (fin spacing, circuits, tube rows, power)
 * together with its computed results and price and weight breakdown, and exposes each value as a
 * formatted string for display. The vis_ properties convert a Dim into a plain number in a fixed
 * unit before formatting. ToString gives a one-line summary that Value exposes under a property
 * name.
 */
namespace ns_wt20;

using ns_tools;
using static ns_tools.ts_tools;
using static ns_tools.Dim_tools;

using System.Windows;
using System.Windows.Controls;

using ns_wpf_ex;
using static ns_wpf_ex.ts_wpf_tools;

using OxyPlot.Axes;
using OxyPlot.Series;
using OxyPlot;

public class to_wt_par
    {
    public Dim lam_abst;

    public int Kreise;

    public double RR;

    public Dim leistung;

    //* Ergebnisse

    public int RR_result;

    public string vis_lam_abst => format_print(dim2r( lam_abst / Dim.mm), "0.#" ) ;

    public string vis_Kreise => format_print(Kreise);

     public string vis_leistung => format_print(dim2r(leistung / Dim.kW), "0.##");

     public Dim luft_geschw =   0 * Dim.m / Dim.s;

    public Dim luft_druckv =  0 * Dim.Pa  ;
    public Dim med_geschw =  0 * Dim.m / Dim.s;

    public Dim med_druckv =  0 * Dim.kPa;

    public string vis_RR_result => format_print(RR_result);

     public to_prices prices;

    /// <summary>
    /// Relative deviation of the resulting row count from the requested one; e.g. RR 4 and
    /// RR_result 5 give 0.25. RR is a double, so RR 0 yields infinity or NaN instead of an
    /// exception.
    /// </summary>
    public double fl_res => RR_result / RR - 1.0;

    /// <summary>
    /// Shows the deviation in percent; 0.25 becomes "25".
    /// </summary>
    public string vis_fl_res => format_print( fl_res / 0.01, "0" );

    public string vis_luft_geschw => format_print( dim2r( luft_geschw / (Dim.m / Dim.s) ), "0.##" );

    public string vis_luft_druckv  => format_print( dim2r( luft_druckv / Dim.Pa ), "0.##" );

    public string vis_med_geschw   => format_print( dim2r( med_geschw / (Dim.m / Dim.s) ), "0.##" );

    public string vis_med_druckv  => format_print( dim2r( med_druckv / Dim.kPa ), "0.##" );

    /// <summary>
    /// The price and weight properties read prices, which this class never assigns, so it must be
    /// set before any of them is read.
    /// </summary>
    public string vis_rohr_price => format_print( dim2r( prices.rohr_price / Dim.currency ), "0.##" );

    public string vis_sam_price => format_print( dim2r( prices.sam_price / Dim.currency ), "0.##" );

    public string vis_lam_price => format_print( dim2r( prices.lam_price / Dim.currency ), "0.##" );

    public string vis_rah_price => format_print( dim2r( prices.rah_price / Dim.currency ), "0.##" );

    public string vis_sum_price => format_print( dim2r( prices.sum_price / Dim.currency ), "0.##" );


    public string vis_rohr_gew => format_print( dim2r( prices.rohr_gew / Dim.kg ), "0.#" );

     public string vis_sam_gew => format_print( dim2r( prices.sam_gew / Dim.kg ), "0.#" );

    public string vis_lam_gew => format_print( dim2r( prices.lam_gew / Dim.kg ), "0.#" );

    public string vis_rah_gew => format_print( dim2r( prices.rah_gew / Dim.kg ), "0.#" );

    public string vis_sum_gew => format_print( dim2r( prices.sum_gew / Dim.kg ), "0.#" );


    /// <summary>
    /// Total price per kilogram, sum_price divided by sum_gew, in currency per kg.
    /// </summary>
    public string vis_sum_price_gew => format_print( dim2r( prices.sum_price / prices.sum_gew / ( Dim.currency / Dim.kg) ), "0.##" );



    //* Sonstiges 

    public override string ToString() 
        {
        string ret = string.Join(", ", new string[] 
            {
            format_print( dim2r( lam_abst / Dim.mm) ,"0.#") + "\u2006mm",
            format_print( dim2r( (Dim)(fl_res / 0.01) ), "0") + "\u2006%",
            format_print( RR_result) + "\u2006R",
            format_print( Kreise ) + "\u2006K",
            format_print( dim2r( leistung/ Dim.kW), "0.#") + "\u2006kW",
            } );

        return ret;
        }

    public string Value => ToString();

    /// <summary>
    /// Copies only the four inputs and RR_result; the clone gets the declared default velocities
    /// and pressure drops and a null prices.
    /// </summary>
    public to_wt_par clone()
        {
        return new to_wt_par()
            {
            lam_abst = lam_abst,
            RR = RR,
            Kreise = Kreise,
            leistung = leistung,

            RR_result = RR_result,
            };
        }
    }
