/*
 * Extends the Xceed DoubleUpDown in three ways. A comma or a point typed by the user is rewritten
 * to the culture's decimal separator. PageUp and PageDown step by ten increments, and with Ctrl
 * they jump to a finite Maximum or Minimum. A dimension override and a format-string override are
 * written to the program settings in do_on_closed and restored in do_on_load, which also refreshes
 * any DimensionLabel that targets this control.
 */
using System ;
using System.Collections.Generic ;
using System.Windows ;
using System.Windows.Input ;
using Xceed.Wpf.Toolkit ;
using tst = ns_tools.ts_tools ;
using ns_tools ;
namespace ns_wpf_ex
{
  /* ============
      Klasse DoubleUpDownEx
      ---------------------
      Erweitert die Xceed.DoubleUpDown um folgende Eigenschaften:
      - Komma und Punkt werden als Dezimaltrennzeichen angenommen
      - Bild auf/ab: Schritt mit zehnfachem Increment,
        mit Strg: Sprung auf Maximum bzw. Minimum
      - Einheit (Dimension) und Format können überschrieben werden;
        die Überschreibungen werden gespeichert und wieder geladen.
     ============= */
  public class DoubleUpDownEx : DoubleUpDown, ti_UpDown
  , ns_tools.ti_dim_edit, ns_tools.ti_persistent_data
    { public const string rcs_info =
          "$URL: https://svn.example:3793/svn/belredex_cs/HWT/trunk/wpf_ex/DoubleUpDownEx.cs $"+
          "$Revision: 3604 $$Date: 2021-11-18 16:04:06 +0100 (Do, 18 Nov 2021) $"+
          "$Author: devuser $$Id: DoubleUpDownEx.cs 3604 2021-11-18 15:04:06Z devuser $" ;

    private static readonly Type my_type = typeof(DoubleUpDownEx) ;
  
    /// <summary>
    /// Null means no override, and nothing is stored for it on close.
    /// </summary>
    public string DimensionOverride { get ; set ; } = null ;

    private string _FormatStringOverride = null ;
    public string FormatStringOverride 
      { get => _FormatStringOverride;
        set
          { _FormatStringOverride = value ; // Muss-Zuweisung!
            // Re-renders the current value with the format that is now in effect.
            SyncTextAndValueProperties(false, null); // Anzeige mit neuem Format
          }
      }
    /// <summary>
    /// Returns the underlying format, ignoring any override.
    /// </summary>
    public string FormatStringBase => base.FormatString ;
    public override string FormatString 
      { get => (FormatStringOverride??base.FormatString) ; 
        set => base.FormatString = value ;
      }
    [System.ComponentModel.Description("Registered dimension name.")]
    public string Dimension
      { get { return (string)GetValue(DimensionProperty) ; }
        set { SetValue(DimensionProperty, value) ;}
      }
    /// <summary>
    /// Defaults to an empty string.
    /// </summary>
    public static readonly DependencyProperty DimensionProperty =
       DependencyProperty.Register("Dimension", typeof(string), my_type,
      new PropertyMetadata("")) ;
  /* ---------------
      Konstruktor
     --------------- */
     public DoubleUpDownEx() : base() { }
  /* ---------------
      Zugriff bei Einheit erlaubt?
     --------------- */
     public virtual bool dim_ok()
     { return true ;
     }
  /* ---------------
      Ersatz: Trennzeichen
      Kommas bzw. Punkte durch das Dezimaltrennzeichen ersetzen.
      Dient der einfachen Eingabe durch Benutzer.
      Wird bei jeder Textänderung ausgewertet.
     --------------- */
  protected override void OnTextChanged(string oldValue, string newValue)
    { base.OnTextChanged(oldValue, newValue) ;
      // Runs on every text change. In a culture whose separator is ",", the input "3.5" becomes
      // "3,5".
      string nds = base.CultureInfo.NumberFormat.NumberDecimalSeparator ;
      // Writing Text raises this handler again, but that second pass finds nothing left to
      // replace.
      base.Text = base.Text.Replace(".", nds).Replace(",", nds) ;
    }
  /* ---------------
      Keydown (Ersatz von KeyDown)
     --------------- */
    protected override void OnPreviewKeyDown(KeyEventArgs e)
      { base.OnKeyDown(e) ;
        // Only keys not consumed by the base handler are treated here.
        if (!e.Handled)
          { // Page Up und Down: 10 Schritte oder Grenzwert
           switch (e.Key)
            { case Key.PageUp:
                if ((Keyboard.Modifiers & ModifierKeys.Control) == 0)
                  { double r0 = (double)Increment.Value ;
                    Increment = r0 * 10 ;
                    OnIncrement() ;
                    Increment = r0 ;
                  }
                else if (!double.IsInfinity((double)Maximum.Value))
                  Value = Maximum ;
                // The key is consumed in both branches, even when no jump happened.
                e.Handled = true ;
                break ;
            case Key.PageDown:
                // Mirrors PageUp: a tenfold decrement, or with Ctrl a jump to a finite Minimum.
                if ((Keyboard.Modifiers & ModifierKeys.Control) == 0)
                  { double r0 = (double)Increment.Value ;
                    Increment = r0 * 10 ;
                    OnDecrement() ;
                    Increment = r0 ;
                  }
                else if (!double.IsInfinity((double)Minimum.Value))
                  Value = Minimum ;
                e.Handled = true ;
                break ;
            }
          }
      }
    public string _PersistentName = "";
    [System.ComponentModel.DefaultValue("")]
    [System.ComponentModel.Description(
      "Name under which the info (dimension override) are stored.")]
    public string PersistentName 
      { get => tst.if_s0(_PersistentName, ((FrameworkElement)this).Name) ;
        set => _PersistentName = value ;
      }
    /* ------------
        do_on_load
       ------------ */
    public void do_on_load(object o)
      { if (o is Dictionary<string, object> d)
          { string txt = "" ;
            // After a stored unit is applied, every DimensionLabel on the parent form whose Target
            // is this control redraws to show the new unit.
            if (tst.try_get_dict(d, en_dim, ref txt))
              { DimensionOverride = txt ;
                var frm = ts_wpf_tools.get_parent_form(this) ;
                if (frm != null)
                  { ts_wpf_tools.step_controls(frm, (tgt) =>
                      { if (tgt is DimensionLabel l
                          && l.Target == this)
                          l.refresh_label() ;
                      } ) ;
                  }
              }
            // The stored format goes through the FormatStringOverride setter, so the text is
            // re-rendered right away.
            if (tst.try_get_dict(d, en_fmt, ref txt))
              { FormatStringOverride = txt ;
              }
          }
      }
    /* ------------
        do_on_closed
       ------------ */
    public void do_on_closed()
      { var nicht_null = new Dictionary<string, object>() ;
        bool have_dim = DimensionOverride != null ;
        if (have_dim)
          tst.set_dict(nicht_null, en_dim, DimensionOverride) ;
        bool have_fmt = FormatStringOverride != null ;
        if (have_fmt)
          tst.set_dict(nicht_null, en_fmt, FormatStringOverride) ;
        WindowEx.modify_program_ini(this, 
          tst.IsNullOrEmpty(nicht_null) ? null : nicht_null) ;
      }
    /// <summary>
    /// These keys are shared by do_on_load and do_on_closed, so stored entries are read back under
    /// the same names.
    /// </summary>
    public const string en_dim = "dim" ;
    public const string en_fmt = "fmt" ;
    bool ti_UpDown.ShowButtonSpinner
      { get => base.ShowButtonSpinner ;
        set => base.ShowButtonSpinner = value ;
      }
    bool ti_UpDown.IsReadOnly
      { get => base.IsReadOnly ;
        set => base.IsReadOnly = value ;
      }
    /// <summary>
    /// Set-only through the interface, forwarding to the control's IsEnabled.
    /// </summary>
    bool ti_UpDown.IsEnabled { set => IsEnabled = value ; }
  }
}
