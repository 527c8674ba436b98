/*
 * Code-behind for a bar of navigation buttons. Each Click handler passes one scroll mode to
 * move_selection on the attached grid: first, page up, up, down, page down and last. The handlers
 * hold no state of their own, so all selection logic stays in the grid.
 */
using System.Windows;
using System.Windows.Controls;

using ns_tools;

namespace ns_wpf_ex
{
  public partial class DBNavigator : UserControl
  { public const string rcs_info =
        "$URL: https://203.0.113.21:3793/svn/belredex_cs/HWT/trunk/wpf_ex/DBNavigator.xaml.cs $"
       + "$Revision: 3509 $$Date: 2021-10-11 09:59:15 +0200 (Mo, 11 Okt 2021) $"
       + "$Author: robin $$Id: DBNavigator.xaml.cs 3509 2021-10-11 07:59:15Z robin $";

    /// <summary>
    /// The owner must set this before any button is clicked, because it starts null and every
    /// handler uses it without a check.
    /// </summary>
    public VDataGridEx data_grid
    { get; set;
    }

    /// <summary>
    /// InitializeComponent loads the XAML and connects the buttons to the Click handlers below.
    /// </summary>
    public DBNavigator()
    { InitializeComponent();
    }

    private void btn_top_Click( object sender, RoutedEventArgs e )
    { data_grid.move_selection( tq_scroll_mode.ctrl_home );
    }

    private void btn_pgup_Click( object sender, RoutedEventArgs e )
    { data_grid.move_selection( tq_scroll_mode.page_up );
    }

    private void btn_up_Click( object sender, RoutedEventArgs e )
    { data_grid.move_selection( tq_scroll_mode.up );
    }

    private void btn_dn_Click( object sender, RoutedEventArgs e )
    { data_grid.move_selection( tq_scroll_mode.down );
    }

    private void btn_pgdn_Click( object sender, RoutedEventArgs e )
    { data_grid.move_selection( tq_scroll_mode.page_down );
    }

    private void btn_bottom_Click( object sender, RoutedEventArgs e )
    { data_grid.move_selection( tq_scroll_mode.ctrl_end );
    }
  }
}
