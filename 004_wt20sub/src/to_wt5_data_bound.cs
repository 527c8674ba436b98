using ns_tools;

namespace ns_wt20
    {
/// <summary>Hauptdaten einer wt_20-Berechnung.</summary><remarks>Unabhängige Daten, die keine Eintragung im MdIX bekommen können.</remarks>
public class to_wt5_data_bound
    {
    public to_bindable_data<to_geo_wt5> geo { get; set; }
    public to_bindable_data<to_betrp_wt5> betrp { get; set; }
    /// <summary>
    /// geo comes from data, while betrp is passed separately and need not be an element of
    /// data.l_betrp.
    /// </summary>
    public to_wt5_data_bound(to_wt5_data data, to_betrp_wt5 betrp)
        {
        geo = new to_bindable_data<to_geo_wt5>(data.geo);
        this.betrp = new to_bindable_data<to_betrp_wt5>(betrp);
        }
    }
}
