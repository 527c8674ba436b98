/*
 * Defines the data side of the sub_wrg control. It covers a diagram element whose settings are
 * published as named variables, a calculation thread that repeats calculation steps, a
 * percent-placeholder text expander backed by a variable registry, colour helpers, and records for
 * images and operating points. to_wrg_data.extract_dict keeps the raw operating-point-set
 * dictionaries in l_betrp_set_xfer. extract_xfer later turns them into to_wrg_betrp_set objects
 * using a context of expand dictionaries, and implant_xfer turns them back before as_dict writes
 * them out. Per-level values in l_value always pass through sub_wrg.l_value_extract and
 * sub_wrg.l_value_as_dict, which receive the matching tq_expand_level.
 */
using Microsoft.Win32;
using MPFitLib;
using ns_tools;
using OxyPlot;
using OxyPlot.Axes;
using OxyPlot.Series;
using OxyPlot.Wpf;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using Xceed.Wpf.AvalonDock.Layout;
using static System.Reflection.BindingFlags;
using static ns_wpf_ex.TreeViewEx;
using static ns_wt20.sub_wrg;
using System.Windows.Documents;
using System.Windows.Media.Animation;
using Brushes = System.Windows.Media.Brushes;
using static ns_tools.ts_tools;
using Color = System.Windows.Media.Color;
using static System.TimeZoneInfo;
using ns_clarion;
using Window = System.Windows.Window;
using d_msg = ns_tools.ts_ui_tools;

namespace ns_wt20{
  //####################################################################################
  // sub_wrg
  //____

  public partial class sub_wrg : UserControl, ti_transfer_data<to_wrg_schema>, ti_transfer_data<to_wrg_data>, ti_subcontrol, ns_wpf_ex.ti_radio_scope, ti_position {
    //## public
    //#################################################################
    //## Klasse element_diagram
    //________________________________________________________________
    public partial class to_element_diagram : to_element_wrg_ {

      //######################################################
      //## public
      //____________________________________________________
      public string name_x = "";
      public string name_y = "";


      /// <summary>
      /// These hold the formula text for the X and Y values and their dimension strings. add_vars
      /// exposes each one at schema level under the same key as its field name.
      /// </summary>
      public string s_src_x = "";
      public string s_src_y = "";
      public string s_dim_x = "";
      public string s_dim_y = "";

      /// <summary>
      /// Stored as a bool, but add_vars exchanges it as a number: true reads as 1.0, and any
      /// nonzero value written back sets it to true.
      /// </summary>
      public bool extra_window = false;

      public bool close_after_sim = false;

      /// <summary>
      /// Written through add_vars by converting the incoming Dim with Dim_tools.dim2r and rounding
      /// it with round_i. The default is 100.
      /// </summary>
      public int max_point = 100;


      /// <summary>
      /// frm and series are not registered in add_vars, so placeholders and the variable dictionary
      /// never reach them.
      /// </summary>
      public to_show_info_diagram frm = null; // für Extra-Window
      public OxyPlot.Series.LineSeries series = null;  // Punkte im Diagramm

      //###################################################
      //## overrides
      //___________________________________________________
      public override void add_vars(to_expand_dict d) {
        // The base registers its keys first. A key registered again here hits Dictionary.Add:
        // add_string catches that and shows an exception box, while add_dim lets the exception
        // propagate.
        base.add_vars(d);

        d.add_string( tq_expand_level.schema, "X-Achsenbeschriftung", "name_x", () => name_x,  (string x) => name_x = x );
        d.add_string( tq_expand_level.schema, "X-Werte (Formel)", "s_src_x",   () => s_src_x,  (string x) => s_src_x = x );
        d.add_string( tq_expand_level.schema, "X-Dimension",      "s_dim_x",   () => s_dim_x,  (string x) => s_dim_x = x );

        d.add_string( tq_expand_level.schema, "Y-Achsenbeschriftung", "name_y", () => name_y, (string x) => name_y = x);
        d.add_string( tq_expand_level.schema, "Y-Werte (Formel)", "s_src_y",    () => s_src_y, (string x) => s_src_y = x);
        d.add_string( tq_expand_level.schema, "Y-Dimension",      "s_dim_y",    () => s_dim_y, (string x) => s_dim_y = x);

        // Example: with extra_window true the getter yields 1.0. A setter value of 0 makes it
        // false, and 2.5 makes it true.
        d.add_dim( tq_expand_level.schema, "Im eigenen Fenster",                "extra_window", ()  => extra_window ? 1.0 : 0.0, "", "", x => extra_window = !x.is_zero() );
        d.add_dim( tq_expand_level.schema, "Fenster nach Simulation schließen", "close_after_sim", () => close_after_sim ? 1.0 : 0.0, "", "", x => close_after_sim = !x.is_zero() );

        d.add_dim( tq_expand_level.schema, "Max. Anz. Punkte im Diagramm", "max_point",  () => max_point,  "", "", x => max_point = Dim_tools.dim2r(x).round_i());

      }//add vars
      //___________________________________________________
      public override string ToString() {
        return base.ToString();
      }

      public override void show_info() { 
      }


    }//class
    //#####################################################################
    //## class to_thread_calc_wrg
    //_____________________________________________________________________
    public class to_thread_calc_wrg : to_thread_ {
      /// <summary>
      /// This is the control whose one_calc_step runs once per loop pass. It receives this thread
      /// object, so it can read the flags below.
      /// </summary>
      public sub_wrg sub;

      /// <summary>
      /// The default returns true, so unless a caller replaces it, action runs exactly one
      /// calculation step.
      /// </summary>
      public Func<bool> terminate = () => true;

      /// <summary>
      /// action does not read these flags itself. They reach the calculation only through the
      /// thread object passed to one_calc_step.
      /// </summary>
      public bool use_nachrechnung_fl_rf0 = false;
      public bool use_nachrechnung_fl     = false;
      public bool use_nachrechnung_tw_6   = false;
      public bool use_frostschutz_fl      = true;
      public bool use_frostschutz_fl_rf0  = true;
      public bool from_estimated;

      public override void action() {

        // The do-while runs one step before terminate is first asked, so at least one step always
        // runs.
        do { 
            sub.one_calc_step(this, from_estimated);
        } while(!terminate());
      }
    }//to_thread_calc_wrg
    #region class to_regress_values

    /// <summary>
    /// These are parallel arrays for a regression. Nothing here sets them or checks that their
    /// lengths match.
    /// </summary>
    public class to_regress_values{
      public double[] X;
      public double[] Y;
      public double[] Ey;
    }
    #endregion

    //#####################################################################
    //## enums
    //_____________________________________________________________________
    public enum tq_mouse_release {
      vanished,
      cancelled,
      regular,
    }

    public enum tq_wrg_mode {
      design,
      simulate,
      dialog,
    }

  }//class sub_wrg
  //######################################################################
  // to_text_op
  //######################################################################
  public class to_text_op {
    /// <summary>
    /// The menu handler inserts str at the current selection of i_textbox. The object is expected
    /// to sit in the MenuItem's Tag.
    /// </summary>
    public ti_textbox i_textbox;
    public string str;

    public static void mnue_ins_text(object sender, System.EventArgs e) {

      // A sender that is not a MenuItem makes the cast throw. A Tag that is not a to_text_op
      // leaves op null, so the next line throws.
      var op = ((MenuItem)sender).Tag as to_text_op;
      var i_textbox = op.i_textbox;
      ts_ui_tools.set_SelectedText( i_textbox, op.str);
    }
  }//to_text_op

  //######################################################################
  // to_expand_var
  //######################################################################

  public class to_expand_var {
    //_____________________
    public tq_expand_level level;
    /// <summary>
    /// This is one registered variable. get_string takes the dimension and format from a
    /// placeholder. Only add_dim fills get_dim, set_dim, dim and format, so for string variables
    /// they stay null.
    /// </summary>
    public string description;
    public string dim;
    public string format;
    /// <summary>
    /// The two string arguments are the placeholder's dimension and format, in that order. String
    /// variables ignore both.
    /// </summary>
    public Func<string, string, string> get_string;
    public Func<Dim> get_dim;
    public Action<string> set_string;
    public Action<Dim> set_dim;
  }//to_expand_var

  //######################################################################
  // to_expand_dict
  //######################################################################
  public class to_expand_dict{
    //___________________
    public Dictionary<string, to_expand_var> d_var = new Dictionary<string, to_expand_var>();

    //___________________
    public static string expand(string s, Func<string, string, string, object, string> f_lookup, object context) { 
      // Scans the text once. Plain characters are copied. "%%" becomes a single "%". A "%"
      // followed by a key, an optional "[fmt,dim]" part and an optional closing "%" is replaced
      // with the value from f_lookup.
      var sb = new System.Text.StringBuilder();
      int i = 0;
      while( i < s.Length ){
        if( s[i] != '%') {
          sb.Append( s[i]);
          i++;
        }
        else {
          // Skips the "%" just read so i points at the character after it.
          i++;
          if(i < s.Length && s[i] == '%') {
            sb.Append( s[i]);
            i++;
          }
          else {
            int j = i;
            // The key is the run of '.' and identifier characters. A "%" followed directly by
            // another character yields an empty key.
            while(i < s.Length && (s[i] == '.' || s[i].is_xid_char())) {
              i++;
            }
            // For "%t_in[0.0,K]%", key is "t_in", the bracket text is "0.0,K", fmt becomes "0.0"
            // and dim becomes "K".
            var key = substring(s, j, i - j);
            string fmt = "";
            string dim = "";

            // The bracket part is optional. Without a closing ']', everything up to the end of the
            // text is taken as its content.
            if( i < s.Length && s[i] == '[') {
              i++;
              var k = i;
              while( i < s.Length && s[i] != ']')
                i++;
              var s2 = substring(s, k, i - k);
              // The first comma-separated part is the format and the second is the dimension. Any
              // further parts are ignored.
              var cnf = split(s2, ",");
              if( cnf.Length >= 1) 
                fmt = cnf[0];
              if( cnf.Length >= 2) 
                dim = cnf[1];
              if( i < s.Length && s[i] == ']') {
                i++;
              }
            }
            // The closing "%" is optional. A placeholder also ends at the first character that is
            // not part of the key or bracket.
            if( i < s.Length && s[i] == '%') 
              i++;
            // The format and dimension are expanded recursively, so they can contain placeholders
            // themselves. Only the format is trimmed.
            dim = expand( dim, f_lookup, context);
            fmt = expand( fmt, f_lookup, context).Trim();
            // If lookup returns null, the placeholder text after the "%" is expanded again
            // instead. With to_expand_dict.lookup and an unknown key, "%foo%" becomes "foo": the
            // inner pass copies "foo" and the trailing "%" yields an empty key, which is not
            // registered and so expands to "".
            sb.Append( f_lookup( key, dim, fmt, context) ?? expand(substring(s, j, i - j), f_lookup, context) );
          }
        }
      }
      return sb.ToString();
    }

    //_________________________
    public void add_dim( tq_expand_level level, string description, string name, Func<Dim> get_dim, string dim, string format = "", Action<Dim> setter = null) {
      // Dictionary.Add throws on a duplicate name, and this method does not catch it.
      d_var.Add( name
        ,new to_expand_var{ level = level
          ,description = description
          ,dim = dim
          ,format = format
          ,get_dim = get_dim
          ,set_dim = setter
          ,get_string = (dm, fmt) => { 
            // The placeholder's dimension and format are chosen with if_s0 against the registered
            // dim and format. The value is then formatted with Dim_tools.xformat_dim.
            try {
              var str = Dim_tools.xformat_dim( get_dim(), if_s0( dm, dim), if_s0( fmt, format));
              return str;
            }
            catch(Exception ex) {
              // A formatting error becomes text starting with "???" instead of an exception, so
              // the rest of the expansion still completes.
              return "???" + ex.Message;
            }
          }
        }
      );
    }
    //_________________________
    public void add_string( tq_expand_level level, string description, string name, Func<string> get_string, Action<string> set_string = null) {
      // A duplicate key or other failure is shown in an exception box, and the variable is not
      // registered.
      try {
        d_var.Add( name
          , new to_expand_var{ level = level
              , description = description
              , get_string = (_, _) => get_string()
              , set_string = set_string
            }
        );
      }
      catch(Exception ex) {
        ts_ui_tools.exception_box( ex, "Fehler mit Schlüssel " + name);
      }
    }

    //_________________________
    public string lookup( string id, string dim, string fmt, object context) {
      // Returns null for unregistered ids, which triggers the fallback in the static expand. The
      // context argument is not used.
      return d_var.ContainsKey(id) ? d_var[id].get_string(dim, fmt) : null;
    }

    //__________________________
    public string expand(string s, object context) {
      // Expands the text against this dictionary's registered variables only.
      return expand( s, lookup, context);
    }
  }//to_expand_dict

  //######################################################################
  // to_wrg_display
  //######################################################################

  public class to_wrg_display {
    public string name;
    public string content_schema;

    public double width;
    public double height;
    public SolidColorBrush back;
    public SolidColorBrush frame;
    public SolidColorBrush font_color;
    public bool has_frame;
    public System.Windows.HorizontalAlignment halign;
    public System.Windows.VerticalAlignment valign;

    public double scale;

    //__________
    public static SolidColorBrush color2brush( Color? color) {
      // A missing colour gives a transparent brush.
      return !color.HasValue ? new SolidColorBrush( Colors.Transparent) : new SolidColorBrush(color.Value);
    }
    //__________
    public static Color brush2color( SolidColorBrush brush) {
      // A null brush maps to Colors.Transparent.
      return ( brush == null) ? Colors.Transparent : brush.Color;
    }
    //__________
    public static SolidColorBrush uint2brush( uint color) {
      // Unpacks an ARGB word with alpha in the top byte. Example: 0x80FF0000 gives A=0x80, R=0xFF,
      // G=0, B=0.
      return new SolidColorBrush( Color.FromArgb( (byte)((color >> 24) & 0xFF), (byte)((color >> 16) & 0xFF), 
        (byte)((color >> 8) & 0xFF), (byte)(color & 0xFF))
      );
    }
    //_______________
    public static uint brush2uint( Brush brush) {
      // This is the inverse of uint2brush. It handles only a SolidColorBrush: any other brush
      // leaves sbrush null before .Color is read.
      var sbrush = brush as SolidColorBrush;
      var c = sbrush.Color;
      return ((uint)c.A << 24) + ((uint)c.R << 16) + ((uint)c.G << 8) + (c.B);
    }
  }//to_wrg_display  

  //######################################################################
  // to_wrg_image
  //######################################################################
  public class to_wrg_image {
    public int usage;
    public string name;
    public string comment;
    public string terminate;
    public double raster;
    public double scale;

    public double x;
    public double y;

    public string img_name;
    public string svg_content;
  }//to_wrg_image

  //######################################################################
  // to_wrg_betrp_header
  //######################################################################
  public class to_wrg_betrp_header : ti_ini_dict {

    //__________________________________
    public List<string> l_header;

    //______________________________________________
    public void extract_dict( Dictionary<string, object> d) {
    }
  
    //______________________________________________
    public Dictionary<string, object> as_dict() {
      var d = new Dictionary<string, object>();
      return d;
    }
  }//to_wrg_betrp_header  

  //######################################################################
  // to_wrg_betrp
  //######################################################################
  public class to_wrg_betrp : ti_ini_dict<Dictionary<string, to_expand_dict>> {
    //__________________________
    const string en_name = "name";
    const string en_comment = "comment";
    const string en_l_value = "l_value";
    //__________________________
    public string name = "";
    public string comment = "";
    public Dictionary<string, object> l_value = new Dictionary<string, object>();

    /// <summary>
    /// Neither as_dict nor extract_dict covers gerechnet, so it is not written to or read from the
    /// dictionary.
    /// </summary>
    public bool gerechnet;

    //______________________________________________
    public void extract_dict( Dictionary<string, object> d, Dictionary<string, to_expand_dict> context) {
      // Fills name and comment through ref parameters from the keys defined above.
      d.try_get_dict( en_name, ref name);
      d.try_get_dict( en_comment, ref comment);

      var d_values = new Dictionary<string, object>();
      // Values are read only when the key yields a dictionary. They are handed to
      // sub_wrg.l_value_extract at the betrp level.
      if(d.try_get_dict( en_l_value, ref d_values)) {
        extract_l_value( d_values, context);
      }
    }

    //______________________________________________
    public void extract_l_value( Dictionary<string, object> l_value_ext, Dictionary<string, to_expand_dict> context) {
      sub_wrg.l_value_extract( l_value, l_value_ext, context, tq_expand_level.betrp);
    }

    //______________________________________________
    public Dictionary<string, object> as_dict( Dictionary<string, to_expand_dict> context) {
      var d = new Dictionary<string, object>();
      d.set_dict( en_name, name);
      d.set_dict( en_comment, comment);

      // The shared helper writes l_value back with the same betrp level that extraction used.
      var d_values = l_value_as_dict( context);
      d.set_dict( en_l_value, d_values);

      return d;
    }


    //_________________________________________________
    public Dictionary<string, object> l_value_as_dict( Dictionary<string, to_expand_dict> context) {
      return sub_wrg.l_value_as_dict( l_value, context, tq_expand_level.betrp);
    }

    //________________________________________________
    public override string ToString() {
      // An empty name shows as "?".
      return name.if_s0( "?");
    }

  }//to_wrg_betrp    
  //######################################################################
  // to_wrg_betrp_set
  //######################################################################
  public class to_wrg_betrp_set : ti_ini_dict<Dictionary<string, to_expand_dict>> {
    //__________________________
    const string en_name = "name";
    const string en_comment = "comment";
    const string en_l_value = "l_value";
    const string en_l_wrg_betrp = "l_wrg_betrp";
    //__________________________
    public string name;
    public string comment;
    /// <summary>
    /// This set's own values, handled at the betrp_set level. Its rows keep their own values at the
    /// betrp level.
    /// </summary>
    public Dictionary<string, object> l_value = new Dictionary<string, object>();
    public List<to_wrg_betrp> l_wrg_betrp = new List<to_wrg_betrp>();

    //______________________________________________
    public void extract_dict( Dictionary<string, object> d, Dictionary<string, to_expand_dict> context) {
      d.try_get_dict( en_name, ref name);
      d.try_get_dict( en_comment, ref comment);

      var d_values = new Dictionary<string, object>();
      if(d.try_get_dict( en_l_value, ref d_values)) {
        extract_l_value( d_values, context);
      }

      // The list is replaced only when the key holds a List<object>. Items that are not
      // dictionaries are skipped. A key holding anything else leaves the current list untouched.
      if( d.ContainsKey( en_l_wrg_betrp)){
        var l_obj = d[en_l_wrg_betrp] as List<object>;
        if(l_obj != null) {
          l_wrg_betrp = new List<to_wrg_betrp>();
          foreach( var obj in l_obj) {
            var d2 = obj as Dictionary<string, object>;
            if(d2 != null) {
              var row = ts_tools.create_object<to_wrg_betrp>();
              row.extract_dict( d2, context);
              l_wrg_betrp.Add( row);
            }
          }
        }
      }
    }

    //______________________________________________
    public void extract_l_value( Dictionary<string, object> l_value_ext, Dictionary<string, to_expand_dict> context) {
      sub_wrg.l_value_extract( l_value, l_value_ext, context, tq_expand_level.betrp_set);
    }

    //______________________________________________
    public Dictionary<string, object> as_dict( Dictionary<string, to_expand_dict> context) {
      var d = new Dictionary<string, object>();
      d.set_dict( en_name, name);
      d.set_dict( en_comment, comment);

      var d_values = l_value_as_dict( context);
      d.set_dict( en_l_value, d_values);

      // An empty or null list writes no key at all. Reading the result back therefore leaves the
      // default empty list in place.
      if( !l_wrg_betrp.IsNullOrEmpty()){
        var l_obj = new List<object>();
        foreach(var row in l_wrg_betrp){
          l_obj.Add( row.as_dict( context));
        }
        d[en_l_wrg_betrp] = l_obj;
      }

      return d;
    }


    //_________________________________________________
    public Dictionary<string, object> l_value_as_dict( Dictionary<string, to_expand_dict> context) {
      return sub_wrg.l_value_as_dict( l_value, context, tq_expand_level.betrp_set);
    }

    //________________________________________________
    public override string ToString() {
      // Example: a set named "A" with three rows shows as "A (3)". An empty name with no rows
      // shows as "? (0)".
      return name.if_s0( "?") + " (" + (l_wrg_betrp.IsNullOrEmpty() ? "0" : l_wrg_betrp.Count.format_print()) + ")";
    }

  }//to_wrg_betrp_set

  //######################################################################
  // class to_wrg_data
  //######################################################################
  public class to_wrg_data : ti_ini_dict {
    //______________________________________________________________
    const string en_schema = "schema";
    const string en_header = "header";
    const string en_l_betrp_set = "l_betrp_set";
    const string en_element_data = "element_data";
    const string en_l_value = "l_value";

    //_____________________________________________________________
    public to_wrg_schema schema;
    public to_wrg_betrp_header header = new to_wrg_betrp_header();
    public List<to_wrg_betrp_set> l_betrp_set = new List<to_wrg_betrp_set>();
    /// <summary>
    /// Holds the raw operating-point-set dictionaries between loading and extract_xfer, and between
    /// implant_xfer and saving.
    /// </summary>
    public List<object> l_betrp_set_xfer = new List<object>();
    /// <summary>
    /// Stored by reference as read, without being turned into objects.
    /// </summary>
    public Dictionary<string, object> d_element_data;
    public Dictionary<string, object> l_value;

    //_____________________________________________________________
    public void extract_dict( Dictionary<string, object> d) {
      // The schema is rebuilt through the extract_dict reached through the to_db_ cast. A value
      // that is not a dictionary leaves schema unchanged.
      if( d.ContainsKey( en_schema)) {
        var d2 = d[en_schema] as Dictionary<string, object>;
        if(d2 != null) {
          schema = ts_tools.create_object<to_wrg_schema>();
          ((to_db_)schema).extract_dict( d2);
        }
      }


      if( d.ContainsKey(en_header)){
        var d2 = d[en_header] as Dictionary<string, object>;
        if(d2 != null) {
          header = ts_tools.create_object<to_wrg_betrp_header>();
          header.extract_dict( d2);
        }
      }

      // Non-dictionary rows are added as null entries, since the as-cast yields null. extract_xfer
      // skips them later.
      if( d.ContainsKey(en_l_betrp_set)){
        var l_obj = d[en_l_betrp_set] as List<object>;
        if(l_obj != null) {
          l_betrp_set_xfer = new List<object>();
          foreach( var row in l_obj) {
            l_betrp_set_xfer.Add( row as Dictionary<string, object>);
          }
        }
      }

      if( d.ContainsKey( en_element_data)) {
        var d2 = d[en_element_data] as Dictionary<string, object>;
        if(d2 != null) {
          d_element_data = d2;
        }
      }


    }//extract_dict
    //___________________________________________

    public Dictionary<string, object> as_dict() {

      var d = new Dictionary<string, object>();

      // The schema and header keys are written only when those objects exist.
      if( schema != null)
        d[en_schema] = ((to_db_)schema).as_dict();

      if( header != null)
        d[en_header] = header.as_dict();

      // Always written, even when empty. It comes from the raw transfer list, not from
      // l_betrp_set, so implant_xfer has to run first for edited sets to be saved.
      d[en_l_betrp_set] = l_betrp_set_xfer;

      if( d_element_data != null)
        d[en_element_data] = d_element_data;

      return d;
    }

    //______________________________________________
    public void extract_dict( Dictionary<string, object> d, Dictionary<string, to_expand_dict> context) {
      // This context overload handles only l_value, at the wrg level. The dictionary is created
      // only once values are actually present.
      Dictionary<string, object> d_values = new Dictionary<string, object>();
      if(d.try_get_dict( en_l_value, ref d_values)) {
        l_value ??= new Dictionary<string, object>();
        sub_wrg.l_value_extract( l_value, d_values, context, tq_expand_level.wrg);
      }
    }

    //______________________________________________
    public Dictionary<string, object> as_dict( Dictionary<string, to_expand_dict> context) {
      var d = new Dictionary<string, object>();
      // With l_value still null, the result contains no l_value key.
      if( l_value != null) {
        var d_values = sub_wrg.l_value_as_dict( l_value, context, tq_expand_level.wrg);
        d.set_dict( en_l_value, d_values);
      }
      return d;
    }

    //______________________________________________
    public void extract_xfer( Dictionary<string, to_expand_dict> context) {
      // Rebuilds the list from scratch, dropping earlier objects. The context is passed down to
      // each set and to its rows.
      l_betrp_set = new List<to_wrg_betrp_set>();
      foreach( var obj in l_betrp_set_xfer){
        var d2 = obj as Dictionary<string, object>;
        if(d2 != null) {
          var row = ts_tools.create_object<to_wrg_betrp_set>();
          row.extract_dict( d2, context);
          l_betrp_set.Add( row);
        }
      }
    }
    //_____________________________________________
    public void implant_xfer( Dictionary<string, to_expand_dict> context) {
      // Starts from an empty list, so an empty or null l_betrp_set results in an empty transfer
      // list.
      l_betrp_set_xfer = new List<object>();
      if( !l_betrp_set.IsNullOrEmpty()) {
        var l_row = new List<object>();
        foreach( var row in l_betrp_set) {
          l_row.Add( row.as_dict(context));
        }
        l_betrp_set_xfer = l_row;
      }
    }

  }//to_wrg_data

}//ns
