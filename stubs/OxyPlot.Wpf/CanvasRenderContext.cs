// Stand-in for OxyPlot.Wpf (the WPF view of OxyPlot), which NuGet does not serve: only what WT20 uses.
// The render context that OxyPlot.Core draws its plot into: lines, polygons and text as shapes on a Canvas.
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace OxyPlot.Wpf
{
    internal class CanvasRenderContext : ClippingRenderContext
    {
        readonly Canvas canvas;
        Rect? clip;

        public CanvasRenderContext(Canvas canvas)
        {
            this.canvas = canvas;
            RendersToScreen = true;
        }

        static Brush brush(OxyColor c)
        {
            return c.IsVisible() ? new SolidColorBrush(Color.FromArgb(c.A, c.R, c.G, c.B)) : null;
        }

        void add(Shape shape, OxyColor stroke, double thickness, double[] dashArray, LineJoin lineJoin, bool aliased)
        {
            shape.Stroke = brush(stroke);
            shape.StrokeThickness = thickness;
            shape.StrokeLineJoin = lineJoin == LineJoin.Round ? PenLineJoin.Round : lineJoin == LineJoin.Bevel ? PenLineJoin.Bevel : PenLineJoin.Miter;
            if (dashArray != null && thickness > 0)
                shape.StrokeDashArray = new DoubleCollection(dashArray.Select(d => d / thickness));
            if (aliased)
                RenderOptions.SetEdgeMode(shape, EdgeMode.Aliased);
            if (clip != null)
                shape.Clip = new RectangleGeometry(clip.Value);
            canvas.Children.Add(shape);
        }

        static PointCollection to_points(IList<ScreenPoint> points)
        {
            return new PointCollection(points.Select(p => new Point(p.X, p.Y)));
        }

        public override void DrawLine(IList<ScreenPoint> points, OxyColor stroke, double thickness, EdgeRenderingMode edgeRenderingMode, double[] dashArray, LineJoin lineJoin)
        {
            if (points.Count < 2 || !stroke.IsVisible() || thickness <= 0)
                return;
            add(new Polyline { Points = to_points(points) }, stroke, thickness, dashArray, lineJoin,
                !ShouldUseAntiAliasingForLine(edgeRenderingMode, points));
        }

        public override void DrawPolygon(IList<ScreenPoint> points, OxyColor fill, OxyColor stroke, double thickness, EdgeRenderingMode edgeRenderingMode, double[] dashArray, LineJoin lineJoin)
        {
            if (points.Count < 2 || (!fill.IsVisible() && !stroke.IsVisible()))
                return;
            add(new Polygon { Points = to_points(points), Fill = brush(fill) }, stroke, thickness, dashArray, lineJoin,
                !ShouldUseAntiAliasingForLine(edgeRenderingMode, points));
        }

        static TextBlock make_text(string text, string fontFamily, double fontSize, double fontWeight)
        {
            var tb = new TextBlock { Text = text };
            if (fontSize > 0)
                tb.FontSize = fontSize;
            if (fontWeight > 0)
                tb.FontWeight = FontWeight.FromOpenTypeWeight((int)fontWeight);
            if (!string.IsNullOrEmpty(fontFamily))
                tb.FontFamily = new FontFamily(fontFamily);
            tb.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
            return tb;
        }

        public override OxySize MeasureText(string text, string fontFamily, double fontSize, double fontWeight)
        {
            if (string.IsNullOrEmpty(text))
                return OxySize.Empty;
            var tb = make_text(text, fontFamily, fontSize, fontWeight);
            return new OxySize(tb.DesiredSize.Width, tb.DesiredSize.Height);
        }

        public override void DrawText(ScreenPoint p, string text, OxyColor fill, string fontFamily, double fontSize, double fontWeight, double rotation, HorizontalAlignment halign, VerticalAlignment valign, OxySize? maxSize)
        {
            if (string.IsNullOrEmpty(text) || !fill.IsVisible())
                return;
            var tb = make_text(text, fontFamily, fontSize, fontWeight);
            tb.Foreground = brush(fill);
            double w = tb.DesiredSize.Width, h = tb.DesiredSize.Height;
            if (maxSize != null)
            {
                w = tb.MaxWidth = System.Math.Min(w, maxSize.Value.Width);
                h = tb.MaxHeight = System.Math.Min(h, maxSize.Value.Height);
            }
            double dx = halign == HorizontalAlignment.Center ? -w / 2 : halign == HorizontalAlignment.Right ? -w : 0;
            double dy = valign == VerticalAlignment.Middle ? -h / 2 : valign == VerticalAlignment.Bottom ? -h : 0;
            var tg = new TransformGroup();
            tg.Children.Add(new TranslateTransform(dx, dy));
            tg.Children.Add(new RotateTransform(rotation));
            tb.RenderTransform = tg;
            Canvas.SetLeft(tb, p.X);
            Canvas.SetTop(tb, p.Y);
            canvas.Children.Add(tb);
        }

        protected override void SetClip(OxyRect rect)
        {
            clip = new Rect(rect.Left, rect.Top, rect.Width, rect.Height);
        }

        protected override void ResetClip()
        {
            clip = null;
        }
    }
}
