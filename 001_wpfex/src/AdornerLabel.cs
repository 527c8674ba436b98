using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace ns_wpf_ex;

/// <summary> a grey hint text over a control (the cue text of an empty TextBoxEx); style, if a Style, is given to the text </summary>
public class AdornerLabel : Adorner
{
  readonly TextBlock text_block;

  public AdornerLabel(UIElement adornedElement, string text, object style) : base(adornedElement)
  {
    // Not hit-testable, so clicks on the cue text reach the adorned control underneath.
    IsHitTestVisible = false;
    text_block = new TextBlock { Text = text, Foreground = Brushes.Gray, FontStyle = FontStyles.Italic, Margin = new Thickness(3, 1, 3, 1) };
    if (adornedElement is Control c)
    {
      text_block.FontFamily = c.FontFamily;
      text_block.FontSize = c.FontSize;
      // For a Control this replaces the margin set above: the text starts where the control's own
      // text starts (padding plus border), 2 more to the left.
      text_block.Margin = new Thickness(c.Padding.Left + c.BorderThickness.Left + 2, c.Padding.Top + c.BorderThickness.Top, 0, 0);
    }
    if (style is Style s) text_block.Style = s;
    AddVisualChild(text_block);
  }

  protected override int VisualChildrenCount => 1;

  protected override Visual GetVisualChild(int index) => text_block;

  protected override Size MeasureOverride(Size constraint)
  {
    // Measured and sized to the adorned element, not to the constraint, so the label covers
    // exactly that control.
    text_block.Measure(AdornedElement.RenderSize);
    return AdornedElement.RenderSize;
  }

  protected override Size ArrangeOverride(Size finalSize)
  {
    text_block.Arrange(new Rect(finalSize));
    return finalSize;
  }
}
