/*
 * Lays every child over the panel's whole arranged area, so the children overlap, and asks its
 * parent for no space of its own.
 */
using System.Windows;
using System.Windows.Controls;


namespace ns_wpf_ex
{
  public class ClampPanel : Panel
  {
    public const string rcs_info =
        "$URL: https://203.0.113.21:3793/svn/belredex_cs/HWT/trunk/wpf_ex/ComboBoxEx.cs $"
       + "$Revision: 2091 $$Date: 2018-12-22 16:21:51 +0100 (Sa, 22 Dez 2018) $"
       + "$Author: alex $$Id: ComboBoxEx.cs 2091 2018-12-22 15:21:51Z alex $";

    /// <summary>
    /// The desired size is always zero, so the space this panel receives comes entirely from its
    /// parent's layout.
    /// </summary>
    protected override Size MeasureOverride( Size constraint )
    { return new Size();
    }
    protected override Size ArrangeOverride( Size arrangeSize )
    { foreach( UIElement child in InternalChildren )
      { child.Measure( arrangeSize );
        // Each child is measured and arranged with the full rectangle from the origin, so later
        // children are drawn on top of earlier ones.
        child.Arrange( new Rect( new Point(0, 0), new Point( arrangeSize.Width, arrangeSize.Height ) ) );
      }
      return arrangeSize; // Returns the final Arranged size
    }
  }
}
