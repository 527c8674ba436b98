/*
 * Adds static helpers to DataGrid that turn a mouse click into the column, row, header and cell it
 * hit. They also map a row to its index or header, map a column to its header and read a cell's
 * bound value from the row item. interpret_click walks from the clicked element up to the grid and
 * fills a to_datagrid_pos as it goes. It then fills any header it did not pass through by
 * searching the grid. GetRow and refresh_item are the only instance members, and refresh_item does
 * nothing here.
 */
using System;

using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;

using System.Windows.Controls.Primitives;

using System.ComponentModel;

using System.Windows.Data;

using System.Windows.Input;

using ns_tools;
using fastJSON;

namespace ns_wpf_ex
{
  /// <summary>
  /// Result of interpret_click; any part the click did not touch and that could not be looked up
  /// stays null, and pos stays unknown if nothing matched.
  /// </summary>
  public class to_datagrid_pos
  { public DataGridColumnHeader col_header = null;
    public DataGridColumn       col        = null;
    public DataGridRowHeader    row_header = null;
    public DataGridRow          row        = null;
    public DataGridCell         cell       = null;
    public tq_datagrid_pos      pos        = tq_datagrid_pos.unknown;
  }
  // end class to_datagrid_pos

  public class DataGridEx : DataGrid
  { public const string rcs_info =
        "$URL: https://203.0.113.21:3793/svn/belredex_cs/HWT/trunk/wpf_ex/DataGridEx.cs $"
       + "$Revision: 3509 $$Date: 2021-10-11 09:59:15 +0200 (Mo, 11 Okt 2021) $"
       + "$Author: robin $$Id: DataGridEx.cs 3509 2021-10-11 07:59:15Z robin $";

    /// <summary>
    /// The walk goes from the innermost element outward, so a cell is met before the row that holds
    /// it. A cell always sets pos. Headers and scrollbars set pos only while it is still unknown,
    /// so the first match wins.
    /// </summary>
    public static to_datagrid_pos interpret_click( Object sender, MouseButtonEventArgs e )
    { var grid = (DataGrid)sender;
      DependencyObject visual = (DependencyObject)e.OriginalSource;

      var res = new to_datagrid_pos();
      // A click whose source is a Grid starts as all; later headers or scrollbars cannot change
      // it, only a cell can.
      if ( visual is System.Windows.Controls.Grid )
        res.pos = tq_datagrid_pos.all;
      while ( visual != null )
      { if ( visual is DataGrid )
        { if ( visual == grid ) break;
          // Passing a different DataGrid means the click landed inside a nested grid, so
          // everything gathered so far is dropped, including an initial all.
          res = new to_datagrid_pos();
        }
        else if ( visual is DataGridCell cell )
        { res.cell = cell;
          res.col = res.cell.Column;
          res.pos = tq_datagrid_pos.cell;
        }
        else if ( visual is DataGridColumnHeader col_hdr )
        { res.col_header = col_hdr;
          if ( res.pos == tq_datagrid_pos.unknown ) res.pos = tq_datagrid_pos.col_header;
          res.col = res.col_header.Column;
        }
        else if ( visual is DataGridRowHeader row_hdr )
        { res.row_header = row_hdr;
          if ( res.pos == tq_datagrid_pos.unknown ) res.pos = tq_datagrid_pos.row_header;
        }
        else if ( visual is DataGridRow row )
        { res.row = row;
        }
        else if ( visual is ScrollViewer scv )
        { if ( res.pos == tq_datagrid_pos.unknown )  res.pos = tq_datagrid_pos.scrollbar;
        }

        // Elements that are not visuals, such as text content, have no visual parent, so the walk
        // falls back to the logical tree for them.
        if ( visual is Visual || visual is System.Windows.Media.Media3D.Visual3D )
             visual = VisualTreeHelper.GetParent( visual );
        else visual =    LogicalTreeHelper.GetParent( visual );
      } // end while ( visual != null )

      // A cell click passes through its row but never through its row header, so the header is
      // searched for inside the row.
      if ( res.row != null && res.row_header == null )
        res.row_header = row2header( res.row );
      if ( res.col != null && res.col_header == null )
        res.col_header = col2header( grid, res.col );

      return res;
    } // end interpret_click


    /// <summary>
    /// Searches the grid with find_control for the column header whose Column is this exact column
    /// object.
    /// </summary>
    public static DataGridColumnHeader col2header( DataGrid grid, DataGridColumn col )
    { return (DataGridColumnHeader)ts_wpf_tools.find_control( grid,
        c => c is DataGridColumnHeader header && header.Column == col );
    }


    public static DataGridRowHeader row2header( DataGridRow row )
    { return (DataGridRowHeader)ts_wpf_tools.find_control( row, c => c is DataGridRowHeader );
    }


    /// <summary>
    /// Gets the owning DataGrid from the row container, then asks its generator for the index; the
    /// WPF generator returns -1 when the row is not one of its containers.
    /// </summary>
    public static int FindRowIndex( DataGridRow row )
    { DataGrid dataGrid  = ItemsControl.ItemsControlFromItemContainer( row ) as DataGrid;
      var rowIndex = dataGrid.ItemContainerGenerator.IndexFromContainer( row );
      return rowIndex;
    }


    public DataGridRow GetRow( int row )
    { if ( row < 0 )
        return null;

      // ContainerFromIndex gives null for an item whose row has not been generated, for example
      // when it is virtualized off screen.
      return ItemContainerGenerator.ContainerFromIndex( row ) as DataGridRow;
    }


    /// <summary>
    /// The column must be a bound column with a Binding. The binding path is used as one property
    /// name on the row item, so the path must name a property of that item directly.
    /// </summary>
    public static object ExtractBoundValue( DataGridRow row, DataGridCell cell )
    { var boundColumn = cell.Column as DataGridBoundColumn;
      var binding = boundColumn.Binding as Binding;
      string path = binding.Path.Path; // e.g. Name

      object item = row.Item;

      PropertyDescriptorCollection pdc = TypeDescriptor.GetProperties( item );
      PropertyDescriptor pd = pdc[path]; // e.g. name
      object value = pd.GetValue( item ); // e.g "Wilma"
      return value;
    }

    /// <summary>
    /// Does nothing here; derived grids can override it and replace the item through the ref
    /// parameter.
    /// </summary>
    public virtual void refresh_item( ref object item )
    {
    }
  } // end class DataGridEx
}
