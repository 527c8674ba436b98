/*
 * Opens a modal WPF window that shows one OxyPlot chart whose content a caller-supplied callback
 * fills. The constructor builds the window, a scroll viewer, a grid with the plot view and a
 * button panel, then blocks in ShowModal. When the window has loaded, refresh_click creates a
 * fresh model with a bottom axis for tube rows and a left axis for temperature, stores the axes in
 * public fields so the callback can reach them, and hands the model to the callback. Exceptions
 * from building the window or from the callback are shown in an exception box.
 */
namespace ns_wt20;

using ns_tools;
using static ns_tools.ts_tools;
using static ns_tools.Dim_tools;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System;

using ns_wpf_ex;
using static ns_wpf_ex.ts_wpf_tools;

using OxyPlot.Axes;
using OxyPlot.Series;
using OxyPlot;
using HorizontalAlignment = System.Windows.HorizontalAlignment;
using VerticalAlignment = System.Windows.VerticalAlignment;

public class to_plot_window
    {
    /// <summary>
    /// Called with this window and the new model on each refresh; it is expected to add series to
    /// the model.
    /// </summary>
    private Action<to_plot_window, PlotModel> fill_plot;

    public OxyPlot.Wpf.PlotView plot_view;

    /// <summary>
    /// Set by refresh_click before the callback runs, so the callback may adjust ranges or titles
    /// on these axes.
    /// </summary>
    public Axis ax1;

    public Axis ax2;

    /// <summary>
    /// Returns a LinearAxis when do_log is false and a LogarithmicAxis otherwise.
    /// </summary>
    static Axis create_axis( bool do_log )
        {
        Axis ax;
        if( !do_log ) ax = new LinearAxis(); else ax = new LogarithmicAxis();
        return ax;
        }

    public to_plot_window(Action<to_plot_window, PlotModel> _fill_plot)
        {
        fill_plot = _fill_plot;
        try
            {
            WindowEx window = new WindowEx();
            window.CloseOnEsc = true;
            // Window position is saved and restored under the name prefix set on the next line.
            window.LocationPersistent = true;
            window.PersistentNamePrefix = "frm_plot_temp";

            int y = 0;

            // Scoll-Viewer

            System.Windows.Controls.ScrollViewer scv = new ScrollViewer();
            window.Content = scv;

            window.Width = 600;
            window.Height = 300;

            scv.HorizontalScrollBarVisibility = ScrollBarVisibility.Auto;
            scv.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;

            // The Grid 

            var grd = new GridEx();
            scv.Content = grd;
            grd.FlowDirection = FlowDirection.LeftToRight;
            grd.HorizontalAlignment = HorizontalAlignment.Stretch;
            grd.VerticalAlignment = VerticalAlignment.Stretch;

            string ss = "";
            // Places a control in the current row y at column x spanning dx columns; y is read
            // when the lambda runs, so it must be incremented after each row is filled.
            Action<FrameworkElement, int, int> add_ctrl = ( ctrl, x, dx ) =>
                {
                grd.Children.Add( ctrl );
                ctrl.HorizontalAlignment = HorizontalAlignment.Left;
                ctrl.Margin = new Thickness(1) ;
                Grid.SetRow(ctrl, y); Grid.SetColumn(ctrl, x); Grid.SetColumnSpan(ctrl, dx);
                ss += $"{y}-{x}  ";
                };

            bool added;

            // colums

            AddCol_Auto(grd, 4);
            AddCol_Star(grd);

            // row - plot

            plot_view = new OxyPlot.Wpf.PlotView();
            add_ctrl(plot_view, 0, 5 );
            plot_view.HorizontalAlignment = HorizontalAlignment.Stretch;
            plot_view.VerticalAlignment = VerticalAlignment.Stretch;
            plot_view.PanCursor = Cursors.Hand;
            y++;
            added=true;

            {
                // row - buttons
            var pnl = new StackPanel();
            // The button panel sits in row 1, right-aligned.
            add_ctrl(pnl, 0, 4 );
            pnl.Orientation = Orientation.Horizontal;
            pnl.FlowDirection = FlowDirection.LeftToRight;
            pnl.HorizontalAlignment = HorizontalAlignment.Right;
            y++;

            ButtonEx add_btn(string text, ModalResult dlg_res)
                {
                var btn = new ButtonEx();
                btn.Content = text; btn.ModalResult = dlg_res;
                btn.Margin = new Thickness(1);
                pnl.Children.Add(btn);
                return btn;
                }
            }

            // After both rows y is 2; a star row is added first so the plot row takes the spare
            // height, then y-1 auto rows for the rows below it.
            AddRow_Star(grd);
            AddRow_Auto(grd, y-1);

            window.Title = "Temperaturverlauf";

            // Plotting waits for Loaded so the plot view exists in the visual tree before its
            // model is set.
            window.Loaded+= refresh_click;

            // Blocks until the window is closed.
            window.ShowModal();
            }
        catch (Exception ex)
            {
            ts_ui_tools.exception_box(ex, "");
            }
        }

    void refresh_click(object sender, EventArgs e )
        {
        Exception ex1 = null;

        // New axes and a new model are built on every refresh, so nothing from an earlier callback
        // run carries over.
        ax1 = new LinearAxis();
        ax1.Position = AxisPosition.Bottom;
        ax1.Title = "Rohrreihe";
        ax1.MinimumMinorStep = 1;
        ax1.MinimumMajorStep = 1;

        ax2 = new LinearAxis();
        ax2.Position = AxisPosition.Left;
        ax2.Title = "Temperatur in °C";

        PlotModel model = new PlotModel();
        model.Axes.Add(ax1);
        model.Axes.Add(ax2);

        model.Series.Clear();

        try
            {
            // An exception here is caught so that the model, with whatever the callback added
            // before failing, is still assigned to the view below.
            fill_plot(this, model);
            }
        catch (Exception ex)
            {
            if (ex1 == null) ex1 = ex;
            }

        plot_view.Model = model;

        // The captured exception, if any, is reported only after the view has received the model.
        ts_ui_tools.exception_box(ex1, "");
        }
    }
