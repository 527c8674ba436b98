/*
 * A dialog button that carries a ModalResult. A click writes that result to the owning WindowEx
 * and sets its DialogResult, which is true for every result except Cancel. The button also colours
 * its background from a per-result table and fills empty content with a standard caption for the
 * result.
 */
using System ;
using System.Windows ;
using System.Windows.Media ;
using System.ComponentModel ;
namespace ns_wpf_ex
{
  /* ============
      class ButtonEx
      --------------
      class ButtonEx equips class Button with the tools, a modal dialog
      needs to use sensefully (colours, ModalResult).
     ============ */
  public class ButtonEx : System.Windows.Controls.Button, ns_tools.ti_force_update
    { public const string rcs_info =
          "$URL: https://svn.example:3793/svn/belredex_cs/HWT/trunk/wpf_ex/ButtonEx.cs $"+
          "$Revision: 3509 $$Date: 2021-10-11 09:59:15 +0200 (Mo, 11 Okt 2021) $"+
          "$Author: devuser $$Id: ButtonEx.cs 3509 2021-10-11 07:59:15Z devuser $" ;

    /// <summary>
    /// None means a plain button: no dialog result, no table colour and no automatic caption.
    /// </summary>
    public ns_tools.ModalResult ModalResult { get ; set ; }
    [DefaultValue(true)]
    public bool StandardColors
      { get { return std_colors; }
        // Acts only on an actual change, and only when a ModalResult is set. Turning the colours
        // on reapplies the table colour; turning them off resets to the default back colour.
        set { if (std_colors != value)
                { std_colors = value ;
                  if (ModalResult != ns_tools.ModalResult.None)
                    { if (value)
                        force_update() ;
                      else
                        Background = WindowEx.DefaultBackColor;
                    }
                }
            }
      }
    /// <summary>
    /// When true, a click leaves the window's result alone, but modal_click can still be called
    /// directly.
    /// </summary>
    public bool inhibit_close = false ;
    private bool std_colors = true ;
    public ButtonEx() : base() 
      { Click += my_click ;
      }
    private void my_click(object sender, RoutedEventArgs e)
      { if (!inhibit_close)
          modal_click() ;
      }
    public void modal_click() 
      { if (ModalResult != ns_tools.ModalResult.None)
          { var win = ts_wpf_tools.owner_form(this) as WindowEx ;
            if (win != null)
              { win.ModalResult = ModalResult ;
                // Cancel yields false and every other result yields true. Setting DialogResult
                // closes a window that was opened with ShowDialog.
                win.DialogResult = ModalResult != ns_tools.ModalResult.Cancel ;
              }
          }
      }
    public void force_update()
      { if (std_colors && ModalResult != ns_tools.ModalResult.None)
          { Brush fgnd ;
            // Results missing from the colour table fall back to the default back colour.
            if (WindowEx.l_btn_col.TryGetValue(ModalResult, out fgnd))
              Background = fgnd ;
            else
              Background = WindowEx.DefaultBackColor;
          }
      }
    /// <summary>
    /// Content is filled only when it is null or an empty string. The standard caption has its
    /// "&amp;" replaced by "_" so the access-key marker matches WPF's convention.
    /// </summary>
    protected override void OnRender(System.Windows.Media.DrawingContext drawingContext)
      { if (ModalResult != ns_tools.ModalResult.None
          && (Content == null || Content is string))
          { string ctt = Content as string ;
            if (string.IsNullOrEmpty(ctt))
              Content = ns_tools.ts_ui_tools.std_button_text(ModalResult)
                .Replace("&", "_") ;
          }
        base.OnRender(drawingContext) ;
      }
  }
}
