/*
 * A labelled pair of dimension editors for a minimum and a maximum, with a check box that fixes
 * the maximum to the minimum. Dimension, DimensionOverride and width setters write to both
 * editors, while the getters read only the min editor. get_minmax and set_minmax copy a
 * tr_min_max<Dim> to and from the control through ValueDimMin and ValueDimMax.
 */
using System.Windows;
using System.Windows.Controls;

using ns_tools;

namespace ns_wpf_ex
{
  public partial class edit_pair : UserControl, ti_dim_edit
  { public const string rcs_info =
        "$URL: https://203.0.113.21:3793/svn/belredex_cs/HWT/trunk/wpf_ex/edit_pair.xaml.cs $"
       + "$Revision: 3509 $$Date: 2021-10-11 09:59:15 +0200 (Mo, 11 Okt 2021) $"
       + "$Author: robin $$Id: edit_pair.xaml.cs 3509 2021-10-11 07:59:15Z robin $";

    public edit_pair()
    { this.InitializeComponent(); // required to initialize variables
      // The check box starts hidden; callers show it through fix_visibility.
      fix_visibility = Visibility.Collapsed;
    }

    public string Caption
    { get { return lbl.Content as string; }
      set { lbl.Content = value; }
    }

    /// <summary>
    /// Both editors receive the same override; only the min editor's value is read back.
    /// </summary>
    public string DimensionOverride
    { get { return edt_min.DimensionOverride; }
      set {  edt_min.DimensionOverride = value; edt_max.DimensionOverride = value; }
    }

    public string Dimension
    { get { return edt_min.Dimension; }
      set { edt_min.Dimension = value; edt_max.Dimension = value; }
    }

    public double edit_width
    { get { return edt_min.Width; }
      set { edt_min.Width = value; edt_max.Width = value; }
    }

    public double label_width
    { get { return lbl.Width; }
      set { lbl.Width = value; }
    }

    public bool dim_ok()
    { return edt_min.dim_ok();
    }

    public Dim ValueDimMin
    { get { return  edt_min.ValueDim; }
      set { edt_min.ValueDim = value; }
    }

    /// <summary>
    /// When checked, the max equals the min. Otherwise it is the larger of the two, so a max typed
    /// below the min reads as the min; for example, min 5 and max 3 give 5.
    /// </summary>
    public Dim ValueDimMax
    { get { return chk.IsChecked.GetValueOrDefault()
                   ? edt_min.ValueDim
                   : Dim_tools.max( edt_min.ValueDim, edt_max.ValueDim );
      }
      set { edt_max.ValueDim = value; }
    }

    public Visibility fix_visibility
    { get { return chk.Visibility; }
      set { chk.Visibility = value; }
    }

    /// <summary>
    /// Both values are written through ref, so the caller's variable receives the result, with the
    /// max already adjusted by ValueDimMax.
    /// </summary>
    public static void get_minmax( edit_pair edtp, ref tr_min_max<Dim> mm )
    { mm.min = edtp.ValueDimMin;
      mm.max = edtp.ValueDimMax;
    }

    /// <summary>
    /// The box is checked when min equals max, and both values are then stored; the max editor
    /// still receives mm.max even when the box is checked.
    /// </summary>
    public static void set_minmax( edit_pair edtp, tr_min_max<Dim> mm )
    { edtp.chk.IsChecked = mm.min == mm.max;
      edtp.ValueDimMin = mm.min;
      edtp.ValueDimMax = mm.max;
    }

    public Visibility min_visibility
    { get { return edt_min.Visibility; }
      set {  edt_min.Visibility = value; }
    }

    public Visibility max_visibility
    { get { return edt_max.Visibility; }
      set { edt_max.Visibility = value; }
    }

    /// <summary>
    /// A checked box disables the max editor, because ValueDimMax then ignores that editor's value.
    /// </summary>
    private void chk_Click( object sender, RoutedEventArgs e )
    { edt_max.IsEnabled = !chk.IsChecked.GetValueOrDefault();
    }
  }
}
