/*
 * Integer spinner from the toolkit that also carries a dimension name and implements the project's
 * up-down and dimension-edit interfaces. PageUp and PageDown step by ten increments, and with Ctrl
 * they jump to the maximum or minimum. The explicit interface members forward straight to the base
 * control, so callers that hold only the interface reach the same properties.
 */
using System;

using System.Windows;
using System.Windows.Input;
using Xceed.Wpf.Toolkit;

using ns_tools;

namespace ns_wpf_ex
{
  public class IntUpDownEx : IntegerUpDown, ti_UpDown, ti_dim_edit
  { public const string rcs_info =
        "$URL: https://203.0.113.21:3793/svn/belredex_cs/HWT/trunk/wpf_ex/IntUpDownEx.cs $"
       + "$Revision: 3604 $$Date: 2021-11-18 16:04:06 +0100 (Do, 18 Nov 2021) $"
       + "$Author: robin $$Id: IntUpDownEx.cs 3604 2021-11-18 15:04:06Z robin $";

    private static readonly Type my_type = typeof( IntUpDownEx );
    /// <summary>
    /// Registered as a dependency property so it can be bound in XAML; it defaults to an empty
    /// string.
    /// </summary>
    public static readonly DependencyProperty DimensionProperty =
      DependencyProperty.Register( "Dimension", typeof( String ), my_type, new PropertyMetadata( "" ) );

    [System.ComponentModel.Description("Registered dimension name.")]
    public string Dimension
    { get { return (string)GetValue( DimensionProperty ); }
      set { SetValue( DimensionProperty, value ); }
    }

    /// <summary>
    /// A plain property that is not bindable and defaults to null, unlike Dimension.
    /// </summary>
    public string DimensionOverride
    { get; set;
    } = null;

    /// <summary>
    /// Always true here; derived editors can override it to check the dimension.
    /// </summary>
    public virtual bool dim_ok()
    { return true;
    }

    bool ti_UpDown.ShowButtonSpinner
    { get { return base.ShowButtonSpinner;  }
      set { base.ShowButtonSpinner = value; }
    }

    bool ti_UpDown.IsEnabled
    { set { base.IsEnabled = value; }
    }

    bool ti_UpDown.IsReadOnly
    { get { return base.IsReadOnly;  }
      set { base.IsReadOnly = value; }
    }

    /// <summary>
    /// Both keys are marked handled in every branch, even when a Ctrl jump is skipped, so they
    /// never reach outer handlers.
    /// </summary>
    protected override void OnPreviewKeyDown( KeyEventArgs e )
    { base.OnKeyDown( e );
      if ( !e.Handled )
        switch( e.Key )
        { case Key.PageUp:
          { if ( (Keyboard.Modifiers&ModifierKeys.Control) == 0 )
            { int wpf_increment = Increment.Value;
              // Increment is multiplied for the duration of one OnIncrement call and restored
              // afterwards; for example, with Increment 5 a PageUp steps by 50 and Increment is 5
              // again afterwards.
              Increment = 10 * wpf_increment;
              OnIncrement();
              Increment = wpf_increment;
            }
            else if ( Maximum.Value != int.MaxValue )
              Value = Maximum;
            // With Ctrl, the value jumps to Maximum unless Maximum equals int.MaxValue, in which
            // case the value is left unchanged.
            e.Handled = true;
            break;
          }
          case Key.PageDown:
          { if ( (Keyboard.Modifiers&ModifierKeys.Control) == 0 )
            { int wpf_increment = Increment.Value;
              Increment = 10 * wpf_increment;
              OnDecrement();
              Increment = wpf_increment;
            }
            else if ( Minimum.Value != int.MinValue )
              Value = Minimum;
            e.Handled = true;
            break;
          }
        }
    }
  } // end class IntUpDownEx
} // end namespace ns_wpf_ex
