// Stand-in for the SVG document of the SVGImage renderer (SVGImage.SVG.SVG), written for WT20: reads the SVG text,
// its viewBox (or width/height) and draws the simple shapes (rect, line, circle, ellipse, polyline, polygon, path,
// text, in groups g with transform) with their stroke and fill. Gradients, patterns, images, use and CSS are not drawn.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Media;
using System.Xml;
using System.Xml.Linq;

namespace SVGImage.SVG
{
	public class SVG
	{
		/// <summary> the viewBox; without one width and height from 0,0; null when neither is given </summary>
		public Rect? ViewBox { get; }

		internal readonly DrawingGroup drawing = new DrawingGroup();
		internal readonly Rect area;    // the picture's area in user units

		static readonly string[] inherited = { "fill", "stroke", "stroke-width", "fill-rule", "font-size", "font-family", "font-weight", "font-style", "text-anchor" };
		static readonly Regex rx_number = new Regex(@"[-+]?(\d+\.?\d*|\.\d+)([eE][-+]?\d+)?");

		public SVG(Stream stream)
		{
			XElement root;
			using (var rd = XmlReader.Create(stream, new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null }))
				root = XElement.Load(rd);
			var vb = numbers((string)root.Attribute("viewBox"));
			double? w = length((string)root.Attribute("width")), h = length((string)root.Attribute("height"));
			if (vb.Count == 4)
				ViewBox = new Rect(vb[0], vb[1], vb[2], vb[3]);
			else if (w.HasValue && h.HasValue)
				ViewBox = new Rect(0, 0, w.Value, h.Value);
			var content = group(root, style_of(root, new Dictionary<string, string> { ["fill"] = "black", ["stroke"] = "none", ["stroke-width"] = "1" }));
			var b = content.Bounds;
			area = ViewBox ?? (b.IsEmpty ? new Rect() : new Rect(0, 0, Math.Max(0, b.Right), Math.Max(0, b.Bottom)));
			// the transparent area and the clip make the drawing's bounds the picture's area
			drawing.Children.Add(new GeometryDrawing(Brushes.Transparent, null, new RectangleGeometry(area)));
			drawing.Children.Add(content);
			drawing.ClipGeometry = new RectangleGeometry(area);
			drawing.Freeze();
		}

		static List<double> numbers(string s) =>
			s == null ? new List<double>() : rx_number.Matches(s).Cast<Match>().Select(m => double.Parse(m.Value, CultureInfo.InvariantCulture)).ToList();

		/// <summary> a length in user units (px); units pt, pc, mm, cm, in are converted; null for none or a percentage </summary>
		static double? length(string s)
		{
			if (s == null || s.Contains("%"))
				return null;
			var m = rx_number.Match(s);
			if (!m.Success)
				return null;
			var unit = s.Substring(m.Index + m.Length).Trim().ToLowerInvariant();
			double f = unit == "pt" ? 96 / 72.0 : unit == "pc" ? 16 : unit == "mm" ? 96 / 25.4 : unit == "cm" ? 96 / 2.54 : unit == "in" ? 96 : 1;
			return double.Parse(m.Value, CultureInfo.InvariantCulture) * f;
		}

		/// <summary> the presentation attributes of an element: its parent's inherited ones, its own, its style="" </summary>
		static Dictionary<string, string> style_of(XElement e, Dictionary<string, string> parent)
		{
			var d = parent.Where(kv => inherited.Contains(kv.Key)).ToDictionary(kv => kv.Key, kv => kv.Value);
			foreach (var a in e.Attributes())
				d[a.Name.LocalName] = a.Value.Trim();
			foreach (var decl in ((string)e.Attribute("style") ?? "").Split(';'))
			{
				int i = decl.IndexOf(':');
				if (i > 0)
					d[decl.Substring(0, i).Trim()] = decl.Substring(i + 1).Trim();
			}
			return d;
		}

		/// <summary>
		/// A percentage gives 0 here, where SVG takes it as a share of the viewport, so a rect with
		/// width "100%" gets width 0.
		/// </summary>
		static double attr(Dictionary<string, string> d, string name) => d.TryGetValue(name, out var s) ? length(s) ?? 0 : 0;

		static Brush paint(string s)
		{
			if (s == null || s == "none" || s.StartsWith("url("))
				return null;
			var rgb = Regex.Match(s, @"^rgb\(\s*([\d.]+)(%?)\s*,\s*([\d.]+)(%?)\s*,\s*([\d.]+)(%?)\s*\)$");
			if (rgb.Success)
			{
				Func<int, byte> c = i => (byte)Math.Round(Math.Min(255, double.Parse(rgb.Groups[i].Value, CultureInfo.InvariantCulture) * (rgb.Groups[i + 1].Value == "%" ? 2.55 : 1)));
				return new SolidColorBrush(Color.FromRgb(c(1), c(3), c(5)));
			}
			return new SolidColorBrush((Color)ColorConverter.ConvertFromString(s));
		}

		static Transform transform(string s)
		{
			var m = Matrix.Identity;
			// The SVG transforms skewX and skewY are not matched here, so they are passed over
			// while the other transforms in the same list still apply.
			foreach (Match t in Regex.Matches(s, @"(matrix|translate|scale|rotate)\s*\(([^)]*)\)"))
			{
				var a = numbers(t.Groups[2].Value);
				var mt = Matrix.Identity;
				switch (t.Groups[1].Value)
				{
					case "matrix": mt = new Matrix(a[0], a[1], a[2], a[3], a[4], a[5]); break;
					case "translate": mt.Translate(a[0], a.Count > 1 ? a[1] : 0); break;
					case "scale": mt.Scale(a[0], a.Count > 1 ? a[1] : a[0]); break;
					case "rotate": mt.RotateAt(a[0], a.Count > 2 ? a[1] : 0, a.Count > 2 ? a[2] : 0); break;
				}
				m = mt * m;     // the rightmost transform acts first
			}
			return new MatrixTransform(m);
		}

		static DrawingGroup group(XElement g, Dictionary<string, string> style)
		{
			var dg = new DrawingGroup();
			foreach (var e in g.Elements())
			{
				var st = style_of(e, style);
				var d = e.Name.LocalName == "g" ? group(e, st) : shape(e, st);
				if (d == null)
					continue;
				if (st.TryGetValue("transform", out var tf))
					d = new DrawingGroup { Children = { d }, Transform = transform(tf) };
				dg.Children.Add(d);
			}
			return dg;
		}

		static Drawing shape(XElement e, Dictionary<string, string> st)
		{
			Geometry geo;
			Brush fill = paint(st["fill"]);
			switch (e.Name.LocalName)
			{
				case "rect":
					double rx = attr(st, "rx"), ry = attr(st, "ry");
					geo = new RectangleGeometry(new Rect(attr(st, "x"), attr(st, "y"), attr(st, "width"), attr(st, "height")),
						st.ContainsKey("rx") ? rx : ry, st.ContainsKey("ry") ? ry : rx);
					break;
				case "line":
					geo = new LineGeometry(new Point(attr(st, "x1"), attr(st, "y1")), new Point(attr(st, "x2"), attr(st, "y2")));
					break;
				case "circle":
					geo = new EllipseGeometry(new Point(attr(st, "cx"), attr(st, "cy")), attr(st, "r"), attr(st, "r"));
					break;
				case "ellipse":
					geo = new EllipseGeometry(new Point(attr(st, "cx"), attr(st, "cy")), attr(st, "rx"), attr(st, "ry"));
					break;
				case "polyline":
				case "polygon":
					var p = numbers(st.TryGetValue("points", out var pts) ? pts : "");
					var l = Enumerable.Range(0, p.Count / 2).Select(i => new Point(p[2 * i], p[2 * i + 1])).ToList();
					if (l.Count == 0)
						return null;
					geo = new PathGeometry(new[] { new PathFigure(l[0], new[] { new PolyLineSegment(l.Skip(1), true) }, e.Name.LocalName == "polygon") });
					break;
				case "path":
					if (!st.TryGetValue("d", out var d))
						return null;
					// F1: SVG's default fill rule is nonzero
					geo = Geometry.Parse((st.TryGetValue("fill-rule", out var fr) && fr == "evenodd" ? "F0 " : "F1 ") + d);
					break;
				case "text":
					st.TryGetValue("font-family", out var family);
					var bold = st.TryGetValue("font-weight", out var fw) && (fw == "bold" || fw == "bolder" || (int.TryParse(fw, out var n) && n >= 600));
					var italic = st.TryGetValue("font-style", out var fs) && fs == "italic";
					var ft = new FormattedText(e.Value, CultureInfo.InvariantCulture, FlowDirection.LeftToRight,
						new Typeface(new FontFamily((family ?? "Arial").Replace("'", "")), italic ? FontStyles.Italic : FontStyles.Normal, bold ? FontWeights.Bold : FontWeights.Normal, FontStretches.Normal),
						st.TryGetValue("font-size", out var fsz) ? length(fsz) ?? 16 : 16, fill ?? Brushes.Black);
					st.TryGetValue("text-anchor", out var anchor);
					double x = attr(st, "x") - (anchor == "middle" ? ft.Width / 2 : anchor == "end" ? ft.Width : 0);
					geo = ft.BuildGeometry(new Point(x, attr(st, "y") - ft.Baseline));   // y is the baseline
					break;
				default:
					return null;
			}
			// opacity, fill-opacity and stroke-opacity are not read, so every shape is drawn
			// opaque, unlike SVG.
			var stroke = paint(st["stroke"]);
			var pen = stroke == null ? null : new Pen(stroke, attr(st, "stroke-width"));
			return new GeometryDrawing(fill, pen, geo);
		}
	}
}
