namespace ns_wt20;

using ns_tools;
using System.Windows;
using System.Windows.Controls;
using System;
using System.Collections.Generic;
using System.Linq;

using ns_wpf_ex;

using OxyPlot.Axes;
using OxyPlot.Legends;
using OxyPlot.Series;
using OxyPlot.Wpf;

/// <summary> a parameter of a function that to_fn_drawer plots: its name, its unit and its range </summary>
public class to_fn_par_desc
    {
    public string name = "";

    /// <summary> the unit of lo and hi ("°C", "hPa", "%") </summary>
    public string dim;

    public double lo;

    public double hi;

    /// <summary> the values from lo to hi: the points along the axis, or the curves when it is not the axis </summary>
    public int steps = 101;

    /// <summary> held at lo </summary>
    public bool single;

    /// <summary> may run along the axis (the first visible one does); a hidden one gives one curve per step </summary>
    public bool visible = true;

    public to_fn_par_desc( string _dim )
        {
        dim = _dim;
        }

    /// <summary> how many values it takes </summary>
    public int count => single ? 1 : Math.Max( steps, 1 );

    /// <summary> the i-th value from lo to hi </summary>
    public double value( int i )
        {
        // A single value is lo, which also avoids dividing by count-1=0. lo=0, hi=10, count=101:
        // i=50 gives 5.
        return count == 1 ? lo : lo + ( hi - lo ) * i / ( count - 1 );
        }
    }

/// <summary> a function to plot: fn takes one Dim per parameter of l_par and gives a Dim, shown in the unit res_dim </summary>
public class to_fn_graph_desc
    {
    public string title = "";

    public string res_dim = "";

    public Delegate fn;

    public List<to_fn_par_desc> l_par = new List<to_fn_par_desc>();
    }

/// <summary> a dialog that plots a function over one of its parameters, with one curve per step of the others </summary>
public class to_fn_drawer
    {
    /// <summary> a button that evaluates the function again, with the values of the parameter panel </summary>
    public bool show_refresh;

    /// <summary> a panel of the parameters: the one on the axis, the ranges and steps, the held values </summary>
    public bool show_select;

    /// <summary> the function value on the horizontal axis and the parameter on the vertical one (as in the h,x diagram) </summary>
    public bool do_swap;

    /// <summary> called with the view and the filled model before it is shown (more series, annotations, axis ranges) </summary>
    public Action<PlotView, OxyPlot.PlotModel> f_plot_extra;

    /// <summary>
    /// Set by create_plot_dialog and by the axis radio buttons; create_model needs it set and
    /// listed in d.l_par.
    /// </summary>
    to_fn_par_desc axis_par;

    /// <summary> fn over the axis parameter: one curve per combination of the steps of the other parameters, the single ones held </summary>
    public OxyPlot.PlotModel create_model( to_fn_graph_desc d )
        {
        var model = new OxyPlot.PlotModel { Title = d.title };
        model.Axes.Add( new LinearAxis { Position = do_swap ? AxisPosition.Left : AxisPosition.Bottom, Title = axis_par.name, Unit = axis_par.dim } );
        model.Axes.Add( new LinearAxis { Position = do_swap ? AxisPosition.Bottom : AxisPosition.Left, Title = d.title, Unit = d.res_dim } );

        // Held parameters and the axis are left out; held ones keep their lo from a_val.
        var l_curve_par = d.l_par.Where( p => p != axis_par && !p.single ).ToList();
        // Product of the step counts: counts 3 and 4 give 12 curves. No curve parameters gives one
        // curve.
        int n_curves = l_curve_par.Aggregate( 1, ( n, p ) => n * p.count );
        int i_axis = d.l_par.IndexOf( axis_par );
        // Starts every parameter at lo. The array is reused, and each curve overwrites only its
        // curve parameters and the axis value.
        var a_val = d.l_par.Select( p => p.lo ).ToArray();
        var args = new object[a_val.Length];

        for ( int c = 0 ; c < n_curves ; c++ )
            {
            var l_title = new List<string>();
            // c is read as a mixed-radix number, the first curve parameter varying fastest. With
            // counts 3 and 4, c=7 gives index 1, then 2.
            int rest = c;
            foreach ( var p in l_curve_par )
                {
                int k = d.l_par.IndexOf( p );
                a_val[k] = p.value( rest % p.count );
                rest /= p.count;
                l_title.Add( $"{p.name} {a_val[k]:0.###} {p.dim}" );
                }

            var series = new LineSeries { Title = string.Join( ", ", l_title ) };
            for ( int i = 0 ; i < axis_par.count ; i++ )
                {
                a_val[i_axis] = axis_par.value( i );
                // One argument per entry of l_par, in order, converted to the unit of that
                // parameter. fn must take them in this order and return a Dim.
                for ( int k = 0 ; k < args.Length ; k++ )
                    args[k] = Dim_tools.redim( a_val[k], d.l_par[k].dim );
                double y = Dim_tools.undim( (Dim) d.fn.DynamicInvoke( args ), d.res_dim );
                // With do_swap the function value goes on x, matching the axis positions set
                // above.
                series.Points.Add( do_swap ? new OxyPlot.DataPoint( y, a_val[i_axis] ) : new OxyPlot.DataPoint( a_val[i_axis], y ) );
                }
            model.Series.Add( series );
            }

        if ( l_curve_par.Count > 0 )
            model.Legends.Add( new Legend { LegendPlacement = LegendPlacement.Outside, LegendPosition = LegendPosition.RightTop } );
        return model;
        }

    /// <summary> shows the plot of d modally; the axis is the first visible parameter that is not held </summary>
    public void create_plot_dialog( to_fn_graph_desc d )
        {
        // First throws when every parameter is hidden or held, since the plot needs an axis.
        axis_par = d.l_par.First( p => p.visible && !p.single );

        WindowEx window = new WindowEx();
        window.Title = d.title;
        window.Width = 800;
        window.Height = 600;
        window.CloseOnEsc = true;
        window.LocationPersistent = true;
        window.PersistentNamePrefix = "frm_fn_drawer";

        var dock = new DockPanel();
        window.Content = dock;

        var pnl = new StackPanel();
        pnl.Orientation = Orientation.Horizontal;
        pnl.HorizontalAlignment = HorizontalAlignment.Right;
        DockPanel.SetDock( pnl, Dock.Bottom );
        dock.Children.Add( pnl );

        var plot_view = new PlotView();

        var l_take = new List<Action>();
        // The entries are copied into the parameters before the model is built. A failing fn shows
        // a box and leaves the dialog and the last plot open.
        void draw()
            {
            try
                {
                foreach ( var take in l_take )
                    take();
                var model = create_model( d );
                f_plot_extra?.Invoke( plot_view, model );
                plot_view.Model = model;
                }
            catch ( Exception ex )
                {
                ts_ui_tools.exception_box( ex, d.title );
                }
            }

        if ( show_select )
            {
            // With the refresh button, changes in the panel draw nothing; only the button redraws.
            var grd = create_select( d, l_take, show_refresh ? null : draw );
            DockPanel.SetDock( grd, Dock.Top );
            dock.Children.Add( grd );
            }
        // Added last so that it fills the space the docked panels leave.
        dock.Children.Add( plot_view );

        if ( show_refresh )
            {
            var btn = new ButtonEx { Content = "Neu zeichnen", Margin = new Thickness( 2 ) };
            btn.Click += ( s, e ) => draw();
            pnl.Children.Add( btn );
            }
        pnl.Children.Add( new ButtonEx { ModalResult = ModalResult.OK, IsCancel = true, Margin = new Thickness( 2 ) } );

        // The first plot is drawn once the window is loaded.
        window.Loaded += ( s, e ) => draw();
        window.ShowModal();
        }

    /// <summary>
    /// a row per parameter: the choice of the axis (visible ones), from, to and steps (a held one: its value), the unit;
    /// l_take gets what takes the entries into the parameters; f_changed (if not null) runs after each change
    /// </summary>
    Grid create_select( to_fn_graph_desc d, List<Action> l_take, Action f_changed )
        {
        var grd = new Grid { Margin = new Thickness( 4 ) };
        // Six columns for the headings, then a star column that takes the rest. One row for the
        // headings plus one per parameter.
        ts_wpf_tools.AddCol_Auto( grd, 6 );
        ts_wpf_tools.AddCol_Star( grd );
        ts_wpf_tools.AddRow_Auto( grd, d.l_par.Count + 1 );

        void add( UIElement e, int row, int col )
            {
            if ( e is FrameworkElement f )
                f.Margin = new Thickness( 2 );
            grd.Children.Add( e );
            Grid.SetRow( e, row );
            Grid.SetColumn( e, col );
            }
        string[] a_head = { "Achse", "Parameter", "von / Wert", "bis", "Schritte", "Einheit" };
        for ( int col = 0 ; col < a_head.Length ; col++ )
            add( new TextBlock { Text = a_head[col], FontWeight = FontWeights.Bold }, 0, col );

        int row = 1;
        foreach ( var p in d.l_par )
            {
            if ( p.visible && !p.single )
                {
                var rb = new RadioButton { GroupName = "axis", IsChecked = p == axis_par, VerticalAlignment = VerticalAlignment.Center };
                // The axis is switched at once, not through l_take, so a redraw sees it even
                // before the entries are taken.
                rb.Checked += ( s, e ) => { axis_par = p; f_changed?.Invoke(); };
                add( rb, row, 0 );
                }
            add( new TextBlock { Text = p.name, VerticalAlignment = VerticalAlignment.Center }, row, 1 );
            var edt_lo = new DoubleUpDownEx { Value = p.lo, MinWidth = 80 };
            edt_lo.ValueChanged += ( s, e ) => f_changed?.Invoke();
            add( edt_lo, row, 2 );
            // An empty entry keeps the previous value.
            l_take.Add( () => p.lo = edt_lo.Value ?? p.lo );
            if ( !p.single )
                {
                var edt_hi = new DoubleUpDownEx { Value = p.hi, MinWidth = 80 };
                edt_hi.ValueChanged += ( s, e ) => f_changed?.Invoke();
                add( edt_hi, row, 3 );
                var edt_steps = new IntUpDownEx { Value = p.steps, Minimum = 1, MinWidth = 60 };
                edt_steps.ValueChanged += ( s, e ) => f_changed?.Invoke();
                add( edt_steps, row, 4 );
                l_take.Add( () => { p.hi = edt_hi.Value ?? p.hi; p.steps = edt_steps.Value ?? p.steps; } );
                }
            add( new TextBlock { Text = p.dim, VerticalAlignment = VerticalAlignment.Center }, row, 5 );
            row++;
            }
        return grd;
        }
    }
