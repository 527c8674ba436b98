using System;
using System.Collections.Generic;
using System.Linq;
using ns_tools;

namespace ns_clarion {
  /// <summary>
  /// Stufe, auf der eine Variable eines WRG-Schemas gespeichert und gezeigt wird
  /// </summary>
  public enum tq_expand_level { none, global, schema, wrg, betrp_set, betrp, all, error }

  /// <summary>
  /// Basis der Positionen eines Vorgangs: Name, aktiv (wird gedruckt) und der Typ, unter dem sie im Positionsbaum
  /// gespeichert wird (tle_pos_tree.register)
  /// </summary>
  public abstract class to_vorgang_position_ : ti_ini_dict {
    public const string en_name = "name";
    public const string en_active = "active";

    public string name = "";
    public bool active = true;

    public virtual string type() => GetType().Name;

    public virtual Dictionary<string, object> as_dict() {
      var d = new Dictionary<string, object>();
      d.set_dict( en_name, name );
      d.set_dict( en_active, active );
      return d;
    }

    public virtual void extract_dict( Dictionary<string, object> d ) {
      d.try_get_dict( en_name, ref name );
      d.try_get_dict( en_active, ref active );
    }
  }

  /// <summary>
  /// Ein Knoten des Positionsbaums eines Vorgangs: die Position, ihr Eintrag im TreeView und die Unterpositionen.
  /// Gespeichert wird je Knoten der Typ der Position, ihre Daten (as_dict) und die Unterknoten.
  /// </summary>
  public class tle_pos_tree {
    public const string en_type = "type";
    public const string en_data = "data";
    public const string en_kids = "kids";

    /// <summary> the entry in the TreeView (kept as object, so that the tree also loads without WPF) </summary>
    public System.Windows.Controls.TreeViewItem item { get => (System.Windows.Controls.TreeViewItem)o_item; set => o_item = value; }
    object o_item;
    public to_vorgang_position_ pos;
    public List<tle_pos_tree> l_kids = new List<tle_pos_tree>();

    static readonly Dictionary<string, Func<to_vorgang_position_>> d_create = new Dictionary<string, Func<to_vorgang_position_>>();

    /// <summary> macht den Typ T bekannt, damit ein gespeicherter Baum wieder aus Positionen dieses Typs entsteht </summary>
    public static void register<T>() where T : to_vorgang_position_, new() {
      d_create[new T().type()] = () => new T();
    }

    public Dictionary<string, object> as_dict() {
      var d = new Dictionary<string, object>();
      d.set_dict( en_type, pos.type() );
      d[en_data] = pos.as_dict();
      d[en_kids] = l_kids.Select( k => (object)k.as_dict() ).ToList();
      return d;
    }

    public static tle_pos_tree from_dict( Dictionary<string, object> d ) {
      string s_type = "";
      d.try_get_dict( en_type, ref s_type );
      if (!d_create.TryGetValue( s_type, out var f_create ))
        throw new InvalidOperationException( "Unbekannter Positionstyp '" + s_type + "' im Positionsbaum" );
      var res = new tle_pos_tree { pos = f_create() };
      var data = new Dictionary<string, object>();
      if (d.try_get_dict( en_data, ref data ))
        res.pos.extract_dict( data );
      if (d.TryGetValue( en_kids, out var o ) && o is List<object> l)
        res.l_kids = l.Select( k => from_dict( (Dictionary<string, object>)k ) ).ToList();
      return res;
    }

    public static string to_json( List<tle_pos_tree> l ) =>
      l == null ? "" : fastJSON.JSON.ToJSON( l.Select( k => (object)k.as_dict() ).ToList() );

    public static List<tle_pos_tree> from_json( string s ) =>
      string.IsNullOrWhiteSpace( s ) ? new List<tle_pos_tree>()
        : ((List<object>)fastJSON.JSON.Parse( s )).Select( k => from_dict( (Dictionary<string, object>)k ) ).ToList();
  }

  /// <summary> the column names of the table grpos, for sorting and filtering its grid </summary>
  public static class tb_grpos {
    public const string name = to_grpos.cn_NAME;
  }

  /// <summary> the column names of the table snippet </summary>
  public static class tb_snippet {
    public const string name = to_snippet.cn_name;
  }

  /// <summary> long texts of a test: the fragment table of 003 under its own name </summary>
  public class to_test_fragment : to_fragments_ {
    public new static readonly to_db_prop static_prop = create_prop( new to_db_prop { n_dbt = "_test_fragment_", dbt_comment = "Fragmente (Test)" } );
  }
}
