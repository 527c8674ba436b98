// Stand-in for OxyPlot.Wpf (the WPF view of OxyPlot), which NuGet does not serve: only what WT20 uses.
// PlotView shows an OxyPlot.Core PlotModel: the core lays out and renders title, axes, series and markers
// into a CanvasRenderContext; dragging with the right mouse button pans the axes.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace OxyPlot.Wpf
{
    public class PlotView : Border
    {
        readonly Canvas canvas = new Canvas();
        PlotModel model;
        Point? pan_from;

        public PlotView()
        {
            Background = Brushes.White;
            ClipToBounds = true;
            Child = canvas;
            SizeChanged += (s, e) => render();
        }

        /// <summary>The model shown; setting it updates and draws it.</summary>
        public PlotModel Model
        {
            get { return model; }
            set
            {
                model = value;
                InvalidatePlot(true);
            }
        }

        /// <summary>The cursor shown while the axes are panned.</summary>
        public Cursor PanCursor { get; set; } = Cursors.Hand;

        /// <summary>Updates the model (with its data if updateData) and draws it anew.</summary>
        public void InvalidatePlot(bool updateData = true)
        {
            if (model != null)
                ((IPlotModel)model).Update(updateData);
            render();
        }

        void render()
        {
            canvas.Children.Clear();
            if (model == null || ActualWidth <= 0 || ActualHeight <= 0)
                return;
            ((IPlotModel)model).Render(new CanvasRenderContext(canvas), new OxyRect(0, 0, ActualWidth, ActualHeight));
        }

        protected override void OnMouseRightButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseRightButtonDown(e);
            if (model == null)
                return;
            pan_from = e.GetPosition(this);
            CaptureMouse();
            Cursor = PanCursor;
            e.Handled = true;
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (pan_from == null)
                return;
            var p = e.GetPosition(this);
            foreach (var axis in model.Axes)
                if (axis.IsPanEnabled)
                    axis.Pan(new ScreenPoint(pan_from.Value.X, pan_from.Value.Y), new ScreenPoint(p.X, p.Y));
            pan_from = p;
            InvalidatePlot(false);
        }

        protected override void OnMouseRightButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseRightButtonUp(e);
            if (pan_from == null)
                return;
            pan_from = null;
            ReleaseMouseCapture();
            ClearValue(CursorProperty);
            e.Handled = true;
        }
    }
}
