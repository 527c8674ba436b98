/*
 * Draws lines between and around a Grid's cells on top of the base rendering. Lines come from two
 * sources that both apply: the index sets l_horizontal and l_vertical, and the GridLinesVisibility
 * flags. Every line uses a pen built from GridLineBrush and GridLineThickness, which default to
 * black and 1.0.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;

namespace ns_wpf_ex
{
  /// <summary>
  /// extends Grid by drawing row & column lines between the Grid's cells. These
  /// lines can be made invisible or visible in different patterns.
  /// </summary>
  public class GridEx : Grid
  { public const string rcs_info =
        "$URL: https://203.0.113.21:3793/svn/belredex_cs/HWT/trunk/wpf_ex/GridEx.cs $"
       + "$Revision: 3509 $$Date: 2021-10-11 09:59:15 +0200 (Mo, 11 Okt 2021) $"
       + "$Author: robin $$Id: GridEx.cs 3509 2021-10-11 07:59:15Z robin $";

    /// <summary>
    /// l_horizontal holds column indices and gives a vertical line at each listed column's left
    /// edge (index 0 is x=0). l_vertical holds row indices and gives horizontal lines at row tops.
    /// Null disables each set.
    /// </summary>
    public HashSet<int> l_horizontal= null,
                        l_vertical  = null;

    public static readonly DependencyProperty GridLinesVisibilityProperty;
    public static readonly DependencyProperty GridLineBrushProperty;
    public static readonly DependencyProperty GridLineThicknessProperty;

    /// <summary>
    /// Specifies which lines of the grid are visible. Bit masks can be OR-ed.
    /// </summary>
    public enum GridLinesVisibilityEnum : int
    { None             = 0,  // no lines visible
      /// <summary>
      /// Single flags are separate bits (1, 2, 4, 8, 16, 32) and the rest are unions. For example,
      /// Inner is 1|8 = 9 and Complete is all six bits, 63.
      /// </summary>
      HorizontalInner  = 1,
      Top              = 2,
      Bottom           = 4,
      HorizontalOuter  = Top | Bottom,
      Horizontal       = HorizontalInner | HorizontalOuter,
      VerticalInner    = 8,
      Left             = 16,
      Right            = 32,
      VerticalOuter    = Left | Right,
      Vertical         = VerticalInner | VerticalOuter,
      Inner            = HorizontalInner | VerticalInner,
      Outer            = HorizontalOuter | VerticalOuter,
      Complete         = Horizontal | Vertical,
      // the names of another version
      All              = Complete,
      HGrid            = HorizontalInner,
      VGrid            = VerticalInner,
      InnerHorizontal  = HorizontalInner,
      InnerVertical    = VerticalInner,
      HorizontalBorders = HorizontalOuter,
      VerticalBorders  = VerticalOuter,
      Outside          = Outer
    }


    /// <summary>
    /// Registers the three properties with their defaults, and makes GridEx look up a default style
    /// keyed by its own type.
    /// </summary>
    static GridEx()
    { GridLinesVisibilityProperty = DependencyProperty.Register("GridLinesVisibility", typeof(GridLinesVisibilityEnum), typeof(GridEx), new UIPropertyMetadata(GridLinesVisibilityEnum.None));
      GridLineBrushProperty = DependencyProperty.Register("GridLineBrush", typeof(Brush), typeof(GridEx), new UIPropertyMetadata(Brushes.Black));
      GridLineThicknessProperty = DependencyProperty.Register("GridLineThickness", typeof(double), typeof(GridEx), new UIPropertyMetadata(1.0));
      DefaultStyleKeyProperty.OverrideMetadata(typeof(GridEx), new FrameworkPropertyMetadata(typeof(GridEx)));
    } // end static GridEx()


    public GridLinesVisibilityEnum GridLinesVisibility
    { get { return (GridLinesVisibilityEnum)GetValue(GridLinesVisibilityProperty); }
      set { SetValue(GridLinesVisibilityProperty, value); }
    } // end GridLinesVisibility


    public Brush GridLineBrush
    { get { return (Brush)GetValue(GridLineBrushProperty);    }
      set { SetValue(GridLineBrushProperty, value); }
    }


    public double GridLineThickness
    { get { return (double)GetValue(GridLineThicknessProperty); }
      set { SetValue(GridLineThicknessProperty, value); }
    }


    /// <summary>
    /// OnRender draws the explicit index sets first, then the flag lines. A line named in both
    /// places is drawn twice at the same position.
    /// </summary>
    protected override void OnRender( DrawingContext dc )
    { base.OnRender( dc );
      if ( l_horizontal != null )
      { int index = 0; // vertical lines
        foreach( ColumnDefinition column in ColumnDefinitions )
        { if ( l_horizontal.Contains( index ) )
            dc.DrawLine( new Pen( GridLineBrush, GridLineThickness ),
                         new Point( column.Offset, 0 ),
                         new Point( column.Offset, ActualHeight ) );
            // The index advances for every column, so it matches the column's position whether or
            // not a line was drawn.
            index++;
        }
      }

      if ( l_vertical != null )
      { int index = 0; // horizontal lines
        foreach( RowDefinition row in RowDefinitions )
        { if ( l_vertical.Contains( index ) )
            dc.DrawLine( new Pen( GridLineBrush, GridLineThickness ),
                         new Point( 0, row.Offset ),
                         new Point( ActualWidth, row.Offset ) );
          index++;
        }
      }

      GridLinesVisibilityEnum visibility = GridLinesVisibility;
      // Inner lines skip the first column, whose offset is 0 and lies on the left edge. Three
      // columns therefore give two lines; rows below work the same way.
      if ( (visibility & GridLinesVisibilityEnum.VerticalInner) != 0)
      { bool bFirst = true;
        foreach ( ColumnDefinition column in ColumnDefinitions )
        { if ( !bFirst)
            dc.DrawLine(new Pen(GridLineBrush, GridLineThickness), new Point(column.Offset, 0), new Point(column.Offset, ActualHeight) );
          bFirst = false;
        }
      }
      if ((visibility & GridLinesVisibilityEnum.HorizontalInner) != 0)
      { bool bFirst = true;
        foreach (RowDefinition row in RowDefinitions )
        { if (!bFirst)
            dc.DrawLine(new Pen(GridLineBrush, GridLineThickness), new Point(0, row.Offset), new Point(ActualWidth, row.Offset));
          bFirst = false;
        }
      }
      // Outer lines sit exactly on the control's edges, at 0 and ActualWidth or ActualHeight.
      if ((visibility & GridLinesVisibilityEnum.Left) != 0)
        dc.DrawLine(new Pen(GridLineBrush, GridLineThickness), new Point(0, 0), new Point(0, ActualHeight));
      if ((visibility & GridLinesVisibilityEnum.Right) != 0)
        dc.DrawLine(new Pen(GridLineBrush, GridLineThickness), new Point(ActualWidth, 0), new Point(ActualWidth, ActualHeight));
      if ((visibility & GridLinesVisibilityEnum.Top) != 0)
        dc.DrawLine(new Pen(GridLineBrush, GridLineThickness), new Point(0, 0), new Point(ActualWidth, 0));
      if ((visibility & GridLinesVisibilityEnum.Bottom) != 0)
        dc.DrawLine(new Pen(GridLineBrush, GridLineThickness), new Point(0, ActualHeight), new Point(ActualWidth, ActualHeight));

    } // end OnRender
  }
}
