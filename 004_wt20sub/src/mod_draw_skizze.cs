/*
 * Renders simple sketch scripts and SVG text into a GridEx. Each script is a list of lines in the
 * form NAME(arg,arg,...), with an optional trailing semicolon. draw_skizze draws the lines into
 * one DrawingGroup and shows it as a uniformly stretched Image. draw_skizze2 instead adds a
 * separate WPF shape or TextBlock to the grid for each line. In both, pen width, brush and pen
 * style are state that carries from one line to the next, so the order of lines matters. draw_svg
 * replaces the grid's content with one SVGImage, either at a fixed scale or refitted whenever the
 * grid is resized.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using ns_wpf_ex;
using ns_tools;
using static ns_tools.ts_tools;

namespace ns_wt20 {

public static class ts_draw_skizze {

/// <summary>
/// Pen patterns that dash_style turns into WPF dash arrays.
/// </summary>
public enum tq_penstyle {
  solid,
  dash,
  dot,
  dashdot,
}

/// <summary>
/// Builds the dash array for a pen style. WPF measures dash and gap lengths in multiples of the pen
/// thickness, so DASH draws 10 widths on and 4 off. SOLID leaves the array empty, which draws a
/// continuous line. An unknown value stops in the debugger and returns null.
/// </summary>
public static DashStyle dash_style( tq_penstyle penstyle, double line_width ) {
DashStyle dash = new DashStyle();
int penwidth = 1;
switch( penstyle ) {
  case tq_penstyle.solid: {
    }break;
  case tq_penstyle.dash: {
    dash.Dashes.Add( 10 * penwidth );
    dash.Dashes.Add( 4 * penwidth );
    }break;
  case tq_penstyle.dot: {
    dash.Dashes.Add( 1 * penwidth );
    dash.Dashes.Add( 3 * penwidth );
    }break;
  case tq_penstyle.dashdot: {
    dash.Dashes.Add( 10 * penwidth );
    dash.Dashes.Add( 3 * penwidth );
    dash.Dashes.Add( 1 * penwidth );
    dash.Dashes.Add( 3 * penwidth );
    }break;
  default: {
    Debugger.Break();
    return null;
    }
  }
return dash;
}//dash_style

/// <summary>
/// Lower limit for the pen thickness set by PENWIDTH in draw_skizze.
/// </summary>
public static double min_pen_width = 0.3;

/// <summary>
/// Maps an upper-case colour name to a shared WPF brush. Any other name, including a differently
/// cased one, returns def, so callers pass their current brush to keep it unchanged.
/// </summary>
public static SolidColorBrush get_brush( string s, SolidColorBrush def ) {
switch( s ) {
  case "BLACK": {
    return Brushes.Black;
    }
  case "RED": {
    return Brushes.Red;
    }
  case "GREEN": {
    return Brushes.Green;
    }
  case "BLUE": {
    return Brushes.Blue;
    }
  case "MAGENTA": {
    return Brushes.Magenta;
    }
  case "YELLOW": {
    return Brushes.Yellow;
    }
  case "CYAN": {
    return Brushes.Cyan;
    }
  case "GRAY": {
    return Brushes.Gray;
    }
  case "LTGRAY": {
    return Brushes.LightGray;
    }
  case "WHITE": {
    return Brushes.White;
    }
  default: {
    }break;
  }
return def;
}//get_brush

public static void add_arrow() {
GridEx grd = new GridEx();
Brush brush = Brushes.Red;
Point p1 = new Point();
Point p2 = new Point();
grd.Children.Add( new Line{X1 = p1.X, Y1 = p1.Y, X2 = p2.X, Y2 = p2.Y, StrokeThickness = 1, Stroke = brush} );

var v1 = new Vector( p1.X - p2.X, p1.Y - p2.Y );
if( v1.Length > 1e-6 ) {
  v1.Normalize();
  double p = v1.X * 9, q = v1.Y * 9;
  v1 = new Vector( v1.Y * -4, v1.X * 4 );
  grd.Children.Add( new Line{X1 = p1.X, Y1 = p1.Y, X2 = p1.X - p + v1.X, Y2 = p1.Y - q + v1.Y, StrokeThickness = 1, Stroke = brush} );
  grd.Children.Add( new Line{X1 = p1.X, Y1 = p1.Y, X2 = p1.X - p - v1.X, Y2 = p1.Y - q - v1.Y, StrokeThickness = 1, Stroke = brush} );
  }//if v1

}//add_arrow

/// <summary>
/// Runs every script line against one DrawingContext and adds the result to grd as a single Image.
/// Lines without a '(' or without a closing ')' are skipped. Argument values are converted with
/// s2r, and arguments are split on every comma.
/// </summary>
public static void draw_skizze( GridEx grd, List< string > lines, Func< string, string > f_dict ) {
Image img = new Image();
DrawingGroup draw_group = new DrawingGroup();
// The context must be closed before the DrawingImage is built (see the end of the method), because
// the group only receives the drawn content when Close is called.
DrawingContext dc = draw_group.Open();
SolidColorBrush brush = Brushes.Black;
Typeface ft = new Typeface( "Arial" );
tq_penstyle penstyle = tq_penstyle.solid;
double penwidth = 1;
// Every text this method draws uses Arial at this size.
double font_size = 5.0;

foreach( string l in lines ) {
  string s = l;
  if( s.EndsWith( ";" ) ) s = s.Substring( 0, s.Length - 1 );
  int ip_left_parenthess = s.IndexOf( '(' );
  if( ip_left_parenthess >= 0 && s.EndsWith( ")" ) ) {
    string cmd = s.Substring( 0, ip_left_parenthess );
    // Takes the text between the first '(' and the final ')'. For "LINE(1,2,3,4)", ip is 4 and the
    // length is 13, so Substring(5, 7) yields "1,2,3,4".
    string param = s.Substring( ip_left_parenthess + 1, s.Length - ip_left_parenthess - 2 );
    string[] args = param.Split( ',' );
    switch( cmd ) {
      case "": {
        }break;
      case "BRUSH":
      case "COLOR": { // Farbe
        // An unknown colour name keeps the current brush.
        brush = get_brush( args[0], brush );
        }break;
      case "PENWIDTH": { // Stiftstaerke
        // The script value is halved and then raised to at least min_pen_width. For example,
        // PENWIDTH(4) gives 2, and PENWIDTH(0.4) gives 0.2, which is raised to 0.3.
        if( args.Length >= 1 ) penwidth = max( min_pen_width, s2r( args[0] ) * 0.5 );
        }break;
      case "PENSTYLE": { // Stiftart
        switch( args[0] ) {
          case "SOLID": {
            penstyle = tq_penstyle.solid;
            }break;
          case "DASH": {
            penstyle = tq_penstyle.dash;
            }break;
          case "DOT": {
            penstyle = tq_penstyle.dot;
            }break;
          case "DASHDOT": {
            penstyle = tq_penstyle.dashdot;
            }break;
          default: {
            Debugger.Break();
            penstyle = tq_penstyle.solid;
            }break;
          }//switch
        }break;
      case "POS": {
        nop();
        }break;
      case "LINE": { // Linie
        if( args.Length >= 4 ) {
          double x1 = s2r( args[0] );
          double y1 = s2r( args[1] );
          double x2 = s2r( args[2] );
          double y2 = s2r( args[3] );
          dc.DrawLine( new Pen( brush, penwidth ) { DashStyle = dash_style( penstyle, penwidth ) }, new Point( x1, y1 ), new Point( x2, y2 ) );
          }
        }break;
      // Always draws a circle. The diameter is the distance between x1 and x2, (x1,y1) is the
      // top-left corner of its bounding square, and args[3] is ignored. For ELLIPSE(30,20,10,0),
      // the values are swapped to 10 and 30, giving a diameter of 20, a centre of (20,30) and a
      // radius of 10.
      case "ELLIPSE": { // Ellipse
        if( args.Length >= 4 ) {
          double x1 = s2r( args[0] );
          double y1 = s2r( args[1] );
          double x2 = s2r( args[2] );
          if( x1 > x2 ) swap( ref x1, ref x2 );
          double width = x2 - x1;
          double height = width;
          dc.DrawEllipse( null, new Pen( brush, penwidth ) { DashStyle = dash_style( penstyle, penwidth ) }, new Point( x1 + width * 0.5, y1 + height * 0.5 ), width * 0.5, height * 0.5 );
          }
        }break;
      case "BOX": { // Rahmen
        if( args.Length >= 4 ) {
          double x1 = s2r( args[0] );
          double y1 = s2r( args[1] );
          double x2 = s2r( args[2] );
          double y2 = s2r( args[3] );
          // An optional fifth argument sets a colour for this box only, and the current brush
          // stays unchanged.
          SolidColorBrush box_brush = args.Length < 5 ? brush : get_brush( args[4], brush );
          Pen pen = new Pen( box_brush, penwidth ) { DashStyle = dash_style( penstyle, penwidth ) };
          dc.DrawLine( pen, new Point( x1, y1 ), new Point( x2, y1 ) );
          dc.DrawLine( pen, new Point( x1, y1 ), new Point( x1, y2 ) );
          dc.DrawLine( pen, new Point( x1, y2 ), new Point( x2, y2 ) );
          dc.DrawLine( pen, new Point( x2, y1 ), new Point( x2, y2 ) );
          }
        }break;
      case "TEXT": { // Text
        if( args.Length >= 3 ) {
          double x = s2r( args[0] );
          double y = s2r( args[1] );
          string text = args[2];
          // strip_quotes is applied to the text argument before it is drawn.
          text = strip_quotes( text );
          FormattedText ft_obj = new FormattedText( text, System.Globalization.CultureInfo.InvariantCulture, System.Windows.FlowDirection.LeftToRight, ft, font_size, brush, new NumberSubstitution(), 1.0 );
          Point point = new Point( x, y );
          dc.DrawText( ft_obj, point );
          }
        }
        break;
      default: {
        // Names starting with &, @ or % are placeholders. The text after the first character is
        // the key passed to f_dict, and the result is drawn at args[0],args[1].
        if( ( cmd.StartsWith( "&" ) || cmd.StartsWith( "@" ) || cmd.StartsWith( "%" ) ) && args.Length >= 2 ) {
          string key = substring( cmd, 1 );
          string val = "";
          if( f_dict != null ) val = f_dict( key );
          Brush text_brush;
          // A null lookup result draws the key itself in red, which makes unresolved placeholders
          // stand out.
          if( val != null ) text_brush = brush;
          else {
            val = key;
            text_brush = Brushes.Red;
            }
          double x = s2r( args[0] );
          double y = s2r( args[1] );
          FormattedText ft_obj = new FormattedText( val, System.Globalization.CultureInfo.InvariantCulture, System.Windows.FlowDirection.LeftToRight, ft, font_size, text_brush, new NumberSubstitution(), 1.0 );
          Point point = new Point( x, y );
          dc.DrawText( ft_obj, point );
          }
        else {
          nop();
          }
        }break;
      }//switch
    }//if ip_left_parenthess
  }
dc.Close();
DrawingImage di = new DrawingImage( draw_group );
img.Source = di;
img.HorizontalAlignment = HorizontalAlignment.Left;
img.VerticalAlignment = VerticalAlignment.Top;
// Uniform stretch scales the drawing to fit the grid's space while keeping its aspect ratio,
// anchored at the top-left.
img.Stretch = Stretch.Uniform;
grd.Children.Add( img );
}//draw_skizze

/// <summary>
/// Builds the sketch from individual WPF elements added directly to grd. Only &amp;-placeholders
/// are recognised, and missing keys in dict are drawn as the key in red. Because no colour command
/// is handled here, the brush stays black. PENSTYLE and POS are ignored.
/// </summary>
public static void draw_skizze2( GridEx grd, List< string > lines, Dictionary< string, string > dict ) {
Brush brush = Brushes.Black;
double penwidth = 1;

foreach( string l in lines ) {
  string s = l;
  if( s.EndsWith( ";" ) ) s = s.Substring( 0, s.Length - 1 );
  int ip_left_parenthess = s.IndexOf( '(' );
  if( ip_left_parenthess >= 0 && s.EndsWith( ")" ) ) {
    string cmd = s.Substring( 0, ip_left_parenthess );
    string param = s.Substring( ip_left_parenthess + 1, s.Length - ip_left_parenthess - 2 );
    string[] args = param.Split( ',' );
    switch( cmd ) {
      case "": {
        }break;
      case "LINE": { // Linie
        if( args.Length >= 4 ) {
          double x1 = s2r( args[0] );
          double y1 = s2r( args[1] );
          double x2 = s2r( args[2] );
          double y2 = s2r( args[3] );
          grd.Children.Add( new Line{X1 = x1, Y1 = y1, X2 = x2, Y2 = y2, StrokeThickness = penwidth, Stroke = brush} );
          }
        }break;
      case "ELLIPSE": { // Ellipse
        if( args.Length >= 4 ) {
          double x1 = s2r( args[0] );
          double y1 = s2r( args[1] );
          double x2 = s2r( args[2] );
          if( x1 > x2 ) swap( ref x1, ref x2 );
          double width = x2 - x1;
          double height = width;
          // The margin puts the left edge at x1 - width/2, so here (x1,y1) is the circle's centre.
          // For ELLIPSE(10,20,30,0), the width is 20 and the margin is (0,10), giving a circle
          // centred at (10,20).
          grd.Children.Add( new Ellipse{ Margin = new Thickness( x1 - width * 0.5, y1 - height * 0.5, 0, 0 ), Width = width, Height = height, StrokeThickness = penwidth, Stroke = brush, HorizontalAlignment = HorizontalAlignment.Left, VerticalAlignment = VerticalAlignment.Top} );
          }
        }break;
      case "PENWIDTH": { // Stiftstaerke
        // Halved like in draw_skizze, but with no lower limit here.
        if( args.Length >= 1 ) penwidth = s2r( args[0] ) * 0.5;
        }break;
      case "POS": {
        nop();
        }break;
      case "PENSTYLE": {
        nop();
        }break;
      case "TEXT": {
        if( args.Length >= 3 ) {
          double x = s2r( args[0] );
          double y = s2r( args[1] );
          string text = args[2];
          // The text argument is shown unchanged, quotes included.
          grd.Children.Add( new TextBlock{ Margin = new Thickness( x, y, 0, 0 ), Text = text, Foreground = brush, HorizontalAlignment = HorizontalAlignment.Left, VerticalAlignment = VerticalAlignment.Top} );
          }
        }break;
      default: {
        if( cmd.StartsWith( "&" ) && args.Length >= 2 ) {
          string key = substring( cmd, 1 );
          string val;
          Brush text_brush;
          if( dict != null && dict.ContainsKey( key ) ) {
            val = dict[key];
            text_brush = brush;
            }
          else {
            val = key;
            text_brush = Brushes.Red;
            }
          double x = s2r( args[0] );
          double y = s2r( args[1] );
          grd.Children.Add( new TextBlock{ Margin = new Thickness( x, y, 0, 0 ), Text = val, Foreground = text_brush, HorizontalAlignment = HorizontalAlignment.Left, VerticalAlignment = VerticalAlignment.Top} );
          }
        else {
          s = l;
          nop();
          }
        }break;
      }//switch
    }//if ip_left_parenthess
  }

}//draw_skizze2

/// <summary>
/// Clears grd first, so blank input leaves it empty. The SVG bytes are read twice: the SVG object
/// supplies the ViewBox, and the SVGImage displays the picture.
/// </summary>
public static void draw_svg( GridEx grd, string svg_content, double scale = 0, Action< SVGImage.SVG.SVGImage > f_modify_img = null ) {
grd.Children.Clear();
if( !IsNullOrWhiteSpace( svg_content ) ) {
  var o_utf_byte_array = new tr_utf( svg_content );
  var byte_array = o_utf_byte_array.utf;
  SVGImage.SVG.SVG SVG = new SVGImage.SVG.SVG( new MemoryStream( byte_array ) );
  SVGImage.SVG.SVGImage img = new SVGImage.SVG.SVGImage();
  img.SetImage( new MemoryStream( byte_array ) );
  img.SizeType = SVGImage.SVG.SVGImage.eSizeType.ViewBoxToSizeNoStretch;
  if( scale == 0 ) {
    // When scale is 0, the image is refitted on every resize to the smaller of the two size
    // ratios. For a 400x300 grid and a 200x100 view box, min(1.5, 4) gives 1.5.
    grd.SizeChanged += ( sender, e ) => {
      double fit_scale = min( e.NewSize.Height / SVG.ViewBox.Value.Height, e.NewSize.Width / SVG.ViewBox.Value.Width );
      img.LayoutTransform = new ScaleTransform( fit_scale, fit_scale );
      };
    }
  else {
    img.LayoutTransform = new ScaleTransform( scale, scale );
    }
  img.HorizontalAlignment = HorizontalAlignment.Left;
  img.VerticalAlignment = VerticalAlignment.Top;
  img.FocusVisualStyle = null;
  // Lets the caller adjust the image before it is added to the grid.
  f_modify_img?.Invoke( img );
  grd.Children.Add( img );
  }
}

}//ts_draw_skizze

}//ns_wt20
