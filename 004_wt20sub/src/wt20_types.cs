using System;
using System.Collections.Generic;
using System.Linq;
using ns_tools;

namespace ns_wt20 {
  /// <summary>
  /// Einbauart des Wärmetauschers
  /// </summary>
  public enum tq_einbau { Kanaleinbau, Kammergehäuse, Geräteeinbau, Bundkragen, geraet = Geräteeinbau }

  /// <summary>
  /// Stand einer Berechnung: neu, geladen, geändert (neu zu rechnen), gerechnet
  /// </summary>
  public enum tq_calc_state { virgin, loaded, dirty, ok }

  /// <summary>
  /// Preise und Gewichte eines Wärmetauschers, je Bauteil und gesamt (sum_*1 aus dem Kalkulationsskript), mit den
  /// Zusatzzeilen des Skripts und seinem Protokoll
  /// </summary>
  public class to_prices : ti_ini_dict, ti_copy_from {
    public const string en_rohr_gew = "rohr_gew", en_rohr_price = "rohr_price", en_sam_gew = "sam_gew", en_sam_price = "sam_price",
      en_lam_gew = "lam_gew", en_lam_price = "lam_price", en_rah_gew = "rah_gew", en_rah_price = "rah_price",
      en_ansch_gew = "ansch_gew", en_ansch_price = "ansch_price", en_sum_gew1 = "sum_gew1", en_sum_price1 = "sum_price1",
      en_extra_prices = "extra_prices";

    /// <summary>
    /// All parts start at zero with their units, so the sums are valid before anything is loaded.
    /// </summary>
    public Dim rohr_gew = 0.0 * Dim.kg, sam_gew = 0.0 * Dim.kg, lam_gew = 0.0 * Dim.kg, rah_gew = 0.0 * Dim.kg, ansch_gew = 0.0 * Dim.kg, sum_gew1 = 0.0 * Dim.kg;
    public Dim rohr_price = 0.0 * Dim.currency, sam_price = 0.0 * Dim.currency, lam_price = 0.0 * Dim.currency, rah_price = 0.0 * Dim.currency,
      ansch_price = 0.0 * Dim.currency, sum_price1 = 0.0 * Dim.currency;
    public List<to_calc_extra_result> l_extra_prices = new List<to_calc_extra_result>();
    public to_calc_logger calc_logger = null;

    /// <summary> Summe der Bauteile </summary>
    public Dim sum_gew => rohr_gew + sam_gew + lam_gew + rah_gew + ansch_gew;
    /// <summary>
    /// This is recomputed on every read, unlike sum_price1, which is stored and serialized.
    /// </summary>
    public Dim sum_price => rohr_price + sam_price + lam_price + rah_price + ansch_price;

    /// <summary>
    /// Copies through the same dictionary used for saving, so the copy matches a save and reload.
    /// calc_logger is not in that dictionary and is shared by reference. A source that is not a
    /// to_prices throws InvalidCastException.
    /// </summary>
    public void copy_from( object src0 ) {
      var src = (to_prices)src0;
      extract_dict( src.as_dict() );
      calc_logger = src.calc_logger;
    }

    public Dictionary<string, object> as_dict() {
      var d = new Dictionary<string, object>();
      d.set_dict( en_rohr_gew, rohr_gew, Dim.kg );
      d.set_dict( en_sam_gew, sam_gew, Dim.kg );
      d.set_dict( en_lam_gew, lam_gew, Dim.kg );
      d.set_dict( en_rah_gew, rah_gew, Dim.kg );
      d.set_dict( en_ansch_gew, ansch_gew, Dim.kg );
      d.set_dict( en_sum_gew1, sum_gew1, Dim.kg );
      d.set_dict( en_rohr_price, rohr_price, Dim.currency );
      d.set_dict( en_sam_price, sam_price, Dim.currency );
      d.set_dict( en_lam_price, lam_price, Dim.currency );
      d.set_dict( en_rah_price, rah_price, Dim.currency );
      d.set_dict( en_ansch_price, ansch_price, Dim.currency );
      d.set_dict( en_sum_price1, sum_price1, Dim.currency );
      // Extra prices are stored as a List<object> of dictionaries, the exact shape extract_dict
      // accepts.
      d[en_extra_prices] = l_extra_prices.Select( x => (object)x.as_dict() ).ToList();
      return d;
    }

    public void extract_dict( Dictionary<string, object> d ) {
      d.try_get_dict( en_rohr_gew, ref rohr_gew, Dim.kg );
      d.try_get_dict( en_sam_gew, ref sam_gew, Dim.kg );
      d.try_get_dict( en_lam_gew, ref lam_gew, Dim.kg );
      d.try_get_dict( en_rah_gew, ref rah_gew, Dim.kg );
      d.try_get_dict( en_ansch_gew, ref ansch_gew, Dim.kg );
      d.try_get_dict( en_sum_gew1, ref sum_gew1, Dim.kg );
      d.try_get_dict( en_rohr_price, ref rohr_price, Dim.currency );
      d.try_get_dict( en_sam_price, ref sam_price, Dim.currency );
      d.try_get_dict( en_lam_price, ref lam_price, Dim.currency );
      d.try_get_dict( en_rah_price, ref rah_price, Dim.currency );
      d.try_get_dict( en_ansch_price, ref ansch_price, Dim.currency );
      d.try_get_dict( en_sum_price1, ref sum_price1, Dim.currency );
      // The list is reset first, so a missing or differently typed entry leaves it empty instead
      // of keeping old rows.
      l_extra_prices = new List<to_calc_extra_result>();
      if (d.TryGetValue( en_extra_prices, out var o ) && o is List<object> l)
        foreach (Dictionary<string, object> x in l) {
          var r = new to_calc_extra_result();
          r.extract_dict( x );
          l_extra_prices.Add( r );
        }
    }
  }

  /// <summary> a text shown in a list (frm_select) for the object it stands for </summary>
  public class to_string_wrapper {
    public string Value { get; set; } = "";
    public object Tag { get; set; }

    /// <summary>
    /// Lists display Value as the item text.
    /// </summary>
    public override string ToString() => Value;
  }
}
