/*
 * Shows a contour plot of one fixed two-variable function when the button is clicked. The handler
 * creates an OxyPlot PlotView stretched over grd, samples the function on a grid and attaches the
 * values to a ContourSeries inside a PlotModel. Nothing is drawn before the first click.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

using ns_wpf_ex;

using OxyPlot;

namespace ns_wt20
  {
  /// <summary>
  /// Interaktionslogik für frm_contour.xaml
  /// </summary>
  public partial class frm_contour : WindowEx
    {
    /// <summary>
    /// Holds only the latest view. Each click adds another PlotView to grd and overwrites this
    /// reference.
    /// </summary>
    private OxyPlot.Wpf.PlotView plt;

    public frm_contour()
      {
      InitializeComponent();
      this.LocationPersistent = true;
      }

    private void ButtonEx_Click (object sender, RoutedEventArgs e)
      {
      this.plt = new OxyPlot.Wpf.PlotView ();
      this.plt.HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch;
      this.plt.VerticalAlignment = System.Windows.VerticalAlignment.Stretch;

      this.grd.Children.Add (this.plt);

      var pm = new OxyPlot.PlotModel ()
                   {
                   Title = "ContourSeries"
                   };

      double x0= -3.1;
      double x1= 3.1;
      double y0= -3.0;
      double y1= 3.0;

      // http://fooplot.com/#W3sidHlwZSI6MCwiZXEiOiIzKigxLXgpXngqeCplXigtKHheMiktKHkrMSleMikgLSAxMCooeC81LXheMyoqeC15XjUqeSplXigteF4yLXleMikgLSAoMS8zKSplXigtKHgrMSleMi15XjIpIiwiY29sb3IiOiIjMjE3MUI4In0seyJ0eXBlIjoxMDAwLCJ3aW5kb3ciOlsiNDciLCI0MjQiLCI2MCIsIjU5MiJdfV0-
      Func <double, double, double> f = (x, y) => 
          3*(1-x)* (1- x) * Math.Exp (-x*x-(y+1)*(y+1)) 
          - 10 * (x/5 - x* x* x - y* y* y* y* y) * Math.Exp (-x* x- y* y)
          - (1.0/3) * Math.Exp (- (x+1)*(x+1) - y* y);

      // CreateVector gives 100 evenly spaced values including both ends, so x steps by 6.2 / 99 ≈
      // 0.063. As a check of f, at (0, 0) the middle term is 0 and f = (3 − 1/3)·e^−1 ≈ 0.98.
      double[] xg = OxyPlot.ArrayBuilder.CreateVector (x0, x1, 100);
      double[] yg = OxyPlot.ArrayBuilder.CreateVector (y0, y1, 100);
      double[,] zg = OxyPlot.ArrayBuilder.Evaluate (f, xg, yg);

      // Evaluate indexes zg as [x, y], so rows follow xg and columns follow yg, matching the
      // coordinates set here.
      var cs = new OxyPlot.Series.ContourSeries ()
                   {
                   Color = OxyPlot.OxyColors.Black,
                   LabelBackground = OxyPlot.OxyColors.White,
                   ColumnCoordinates = yg,
                   RowCoordinates = xg,
                   Data = zg,
                   };
      pm.Series.Add (cs);

      this.plt.Model = pm;
      }
    }
  }
