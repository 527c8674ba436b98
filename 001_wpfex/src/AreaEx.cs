/*
 * Two container controls, a rounded-corner bordered box and a headed group box, that both expose a
 * SelectFirstOnClick flag. When the flag is set, the whole area counts as hit and a left click
 * moves focus to the first control inside it. The bordered box also copies its padding into a
 * parent Grid once it is initialized, so the neighbouring cells leave room for the frame. Both
 * implement the area-box interface by forwarding their actual size and border brush.
 */
using System ;
using System.Windows ;
using System.Windows.Controls ;
using System.Windows.Input ;
using System.Windows.Media ;
namespace ns_wpf_ex
{
  /* ************
      Area Boxen "AreaEx" und "GroupAreaEx"
      ----------
      1. Rahmen (Basis: Border)
      Es handelt sich um einen visuellen Verbund des Interior, das von
        einem Rahmen umschlossen wird. Der Rahmen hat abgerundete Ecken.

      2. GroupBox
      Name in Eigenschaft "Header"
    **************/
  public class AreaEx : Border, ns_tools.ti_area_box
    { public const string rcs_info =
          "$URL: https://svn.example:3793/svn/belredex_cs/HWT/trunk/wpf_ex/AreaEx.cs $"+
          "$Revision: 3509 $$Date: 2021-10-11 09:59:15 +0200 (Mo, 11 Okt 2021) $"+
          "$Author: devuser $$Id: AreaEx.cs 3509 2021-10-11 07:59:15Z devuser $" ;

    /// <summary>
    /// Created on the first padding2grid call and added to the parent Grid once. Later calls only
    /// reposition and resize it, so no further spacers are added.
    /// </summary>
    private Spacer spc_lo ; // Hilfsobjekte
    private Spacer spc_rb ;

    /// <summary>
    /// Owner type for the dependency property registration below.
    /// </summary>
    private static readonly Type my_type = typeof(AreaEx) ;

    /// <summary>
    /// Defaults to false, so a new box behaves like a plain Border until the flag is set.
    /// </summary>
    public static readonly DependencyProperty SelectFirstOnClickProperty =
      DependencyProperty.Register("SelectFirstOnClick", typeof(bool), my_type,
        new PropertyMetadata(ns_tools.BooleanBoxes.FalseBox)) ;
    [System.ComponentModel.Description("Select first control on left mouse click?")]
    public bool SelectFirstOnClick
      { get { return (bool)GetValue(SelectFirstOnClickProperty) ; }
        set { SetValue(SelectFirstOnClickProperty, value) ;}
      }
    /* ------------
        as_int [Hilfsdienst]
       ------------ */
    private static int as_int(object o, int def)
      { return o is int i ? i : def ;
      }
    /* ------------
        const (1)
       ----------- */
    public AreaEx() : base()
      { BorderBrush = Brushes.Black ;
        // A 1-unit black frame with 4-unit rounded corners and 4-unit padding is the default look.
        BorderThickness = new Thickness(1.0) ;
        // The box itself never takes keyboard focus; focus is handed on to a control inside it
        // instead.
        this.Focusable = false ;
        CornerRadius = new CornerRadius(4.0) ;
        Padding = new Thickness(4.0) ;
      }
    /* ------------
        OnMouseLeftButtonDown
       ------------ */
    protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
      { base.OnMouseLeftButtonDown(e) ;
        // Acts only on clicks that no inner control has already marked as handled. Marking the
        // event handled first keeps outer containers from reacting to the same click.
        if (SelectFirstOnClick && !e.Handled)
          { e.Handled = true ;
            // Focuses the first focusable element inside this box.
            ts_wpf_tools.focus_first_within(this) ;
          }
      }
    /* ------------
        HitTestCore
       ------------ */
    protected override HitTestResult HitTestCore(PointHitTestParameters hitTestParameters)
      { return SelectFirstOnClick
          ? new PointHitTestResult(this, hitTestParameters.HitPoint)
          : base.HitTestCore(hitTestParameters) ;
      }
    /* ----------
        OnInitialized
       ---------- */
    protected override void OnInitialized(EventArgs e)
      { base.OnInitialized(e) ; // rufe Vater
        // Runs once after initialization, so the spacers reflect the Padding and Grid position
        // that are set at that moment.
        padding2grid() ;
      }
    /* -------
        Padding auf Grid verlegen

        Liegt die AreaEx in einem Grid, werden zwei Platzhalter in die
        linke obere und die rechte untere Zelle des belegten Bereichs
        gesetzt, deren Größe dem Padding entspricht.
       ------- */
    private void padding2grid()
      { if (!(VisualTreeHelper.GetParent(this) is Grid g))
          return ;
        // The -1 defaults apply whenever the attached value is not an int, and the guard below
        // then skips the Grid adjustment.
        int ir0 = as_int(GetValue(Grid.RowProperty), -1) ; // Lage im
        int ich = as_int(GetValue(Grid.RowSpanProperty), 1) ; // Grid
        int ic0 = as_int(GetValue(Grid.ColumnProperty), -1) ;
        int icw = as_int(GetValue(Grid.ColumnSpanProperty), 1) ;
        // Without a valid row and column the spacer positions cannot be derived.
        if (ir0 < 0 || ic0 < 0) // ungültig
          return ;
        // Each side of the padding becomes the size of one spacer, so the covered Grid cells grow
        // by at least that much.
        Thickness pad = this.Padding ; // Abstand Rand > Inhalt
          if (spc_lo == null) // erstes Mal
            { spc_lo = new Spacer() ;
              g.Children.Add(spc_lo) ;
            }
          // The top-left spacer sits in the first cell of the span and carries the left and top
          // padding.
          spc_lo.SetValue(Grid.RowProperty, ir0) ; // und positioniere
          spc_lo.SetValue(Grid.ColumnProperty, ic0) ;
          spc_lo.Width = pad.Left ;
          spc_lo.Height = pad.Top ;
          if (spc_rb == null) // erstes Mal
            { spc_rb = new Spacer() ;
              g.Children.Add(spc_rb) ;
            }
          // Last cell of the span. For example, Row 1 with RowSpan 3 and Column 2 with ColumnSpan
          // 2 puts this spacer at row 3, column 3, while the other spacer sits at row 1, column 2.
          spc_rb.SetValue(Grid.RowProperty, ir0 + ich - 1) ;
            // und positioniere
          spc_rb.SetValue(Grid.ColumnProperty, ic0 + icw - 1) ;
          // The bottom-right spacer carries the right and bottom padding.
          spc_rb.Width = pad.Right ;
          spc_rb.Height = pad.Bottom ;
      }
    /* ----------
        ti_area_box
       ---------- */
    double ns_tools.ti_area_box.ActualWidth
      { get => this.ActualWidth ;
      }
    /// <summary>
    /// Explicit interface members forward to the Border's own properties.
    /// </summary>
    double ns_tools.ti_area_box.ActualHeight
      { get => this.ActualHeight ;
      }
    /// <summary>
    /// Writing through the interface changes the visible frame colour directly.
    /// </summary>
    Brush ns_tools.ti_area_box.BorderBrush
      { get => BorderBrush ;
        set => BorderBrush = value ;
      }
  }
  /* ==============
      Klasse GroupAreaEx
      --------------
      Entspricht der AreaEx, jedoch als GroupBox mit einer Beschriftung
      im Header.
     ============== */
  public class GroupAreaEx : GroupBox, ns_tools.ti_area_box
    { public const string rcs_info =
          "$URL: https://svn.example:3793/svn/belredex_cs/HWT/trunk/wpf_ex/AreaEx.cs $"+
          "$Revision: 3509 $$Date: 2021-10-11 09:59:15 +0200 (Mo, 11 Okt 2021) $"+
          "$Author: devuser $$Id: AreaEx.cs 3509 2021-10-11 07:59:15Z devuser $" ;
    /// <summary>
    /// Owner type for this class's separate registration of SelectFirstOnClick.
    /// </summary>
    private static readonly Type my_type = typeof(GroupAreaEx) ;

    /// <summary>
    /// Registered separately because this class derives from GroupBox, not AreaEx. The flag
    /// defaults to false.
    /// </summary>
    public static readonly DependencyProperty SelectFirstOnClickProperty =
      DependencyProperty.Register("SelectFirstOnClick", typeof(bool), my_type,
        new PropertyMetadata(ns_tools.BooleanBoxes.FalseBox)) ;
    [System.ComponentModel.Description("Select first control on left mouse click?")]
    public bool SelectFirstOnClick
      { get { return (bool)GetValue(SelectFirstOnClickProperty) ; }
        set { SetValue(SelectFirstOnClickProperty, value) ;}
      }
    public GroupAreaEx() : base()
      { BorderBrush = Brushes.Black ;
        // Same black 1-unit frame as AreaEx. Rounded corners and padding come from the GroupBox
        // template.
        BorderThickness = new Thickness(1.0) ;
        // Focus goes to inner controls, never to the group box itself.
        this.Focusable = false ;
        // The negative top margin of 9 pulls the whole box upward by 9 units.
        Margin = new Thickness(0,-9,0,0) ;
      }
    /* ------------
        OnMouseLeftButtonDown
       ------------ */
    protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
      { base.OnMouseLeftButtonDown(e) ;
        // Same rule as in AreaEx: acts only on clicks not already handled, then focuses the first
        // inner control.
        if (SelectFirstOnClick && !e.Handled)
          { e.Handled = true ;
            ts_wpf_tools.focus_first_within(this) ;
          }
      }
    /* ------------
        HitTestCore
       ------------ */
    protected override HitTestResult HitTestCore(PointHitTestParameters hitTestParameters)
      { return SelectFirstOnClick
          ? new PointHitTestResult(this, hitTestParameters.HitPoint)
          : base.HitTestCore(hitTestParameters) ;
      }
    /* ----------
        ti_area_box
       ---------- */
    double ns_tools.ti_area_box.ActualWidth
      { get => this.ActualWidth ;
      }
    /// <summary>
    /// Forwards to the GroupBox's rendered height.
    /// </summary>
    double ns_tools.ti_area_box.ActualHeight
      { get => this.ActualHeight ;
      }
    Brush ns_tools.ti_area_box.BorderBrush
      { get => this.BorderBrush ;
        // Sets the GroupBox's own border colour.
        set => this.BorderBrush = value ;
      }
  }
}
