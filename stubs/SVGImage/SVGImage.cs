// Stand-in for the SVGImage control of the SVGImage renderer (SVGImage.SVG.SVGImage), written for WT20: shows an SVG
// (read and drawn by SVG) as a DrawingImage, at the size of its viewBox.
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace SVGImage.SVG
{
	public class SVGImage : Control
	{
		public enum eSizeType
		{
			ViewBoxToSizeNoStretch,     // the control takes the size of the viewBox and draws the picture unstretched in it
		}

		eSizeType size_type;
		DrawingImage image;
		Size size;

		public eSizeType SizeType
		{
			get => size_type;
			set { size_type = value; InvalidateMeasure(); }
		}

		public void SetImage(Stream stream)
		{
			var svg = new SVG(stream);
			image = new DrawingImage(svg.drawing);
			image.Freeze();
			size = svg.area.Size;
			InvalidateMeasure();
			InvalidateVisual();
		}

		protected override Size MeasureOverride(Size constraint) => image == null ? new Size() : size;

		protected override void OnRender(DrawingContext dc)
		{
			if (image != null)
				dc.DrawImage(image, new Rect(size));
		}
	}
}
