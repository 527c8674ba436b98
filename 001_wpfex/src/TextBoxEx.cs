using System ;
using System.Windows ;
using System.Windows.Input ;
using System.Windows.Controls ;
using System.Windows.Data ;
using System.Windows.Documents ;
using System.ComponentModel ;
namespace ns_wpf_ex
{
  /* =============
      Klasse TextBoxEx
      ----------------
      Fehlende Funktionalität der TextBox
      * Multiline-Eigenschaft zuweisen
      * Wortumbruch einstellen (auch per Strg-W)
      * Cuetext als Hinweis in leerer TextBox
     ============= */
  public class TextBoxEx : TextBox, ns_tools.ti_persistent_data, ti_textbox_menu, ns_tools.ti_textbox
    { public const string rcs_info =
          "$URL: https://svn.example:3793/svn/belredex_cs/HWT/trunk/"+
          "wpf_ex/TextBoxEx.cs $$Revision: 3604 $$Date: 2021-11-18 16:04:06 +0100 (Do, "+
          "18 Nov 2021) $$Author: devuser $$Id: TextBoxEx.cs 3604 2021-11-18 15:04:06Z "+
          "devuser $" ;
      /* ------------
          bei leerem Text und gesetztem Cuetext wird der Hinweis gezeigt
          - nach dem Anwenden der Vorlage
          - nach jeder Textänderung
         ------------ */
    private AdornerLabel myAdornerLabel = null ;
    /// <summary>
    /// Stays null until a template is applied. Until then refresh_cue does nothing.
    /// </summary>
    private AdornerLayer myAdornerLayer ;
  /* ---------
      Hinweistext für die leere TextBox
     --------- */
    public static readonly DependencyProperty CuetextPropertyProperty =
      DependencyProperty.Register("Cuetext", typeof(string), typeof(TextBoxEx),
        new PropertyMetadata("")) ;
    public string Cuetext
      { get { return (string)GetValue(CuetextPropertyProperty) ; }
        set { SetValue(CuetextPropertyProperty, value) ;}
      }
    /* ---------
        Hilfsdienste
       --------- */
    public Action<ns_tools.ti_textbox,ItemsControl> f_supply_menu { get ; set ; } = null ;
    [DefaultValue("")]
    [Description("Name under which the items are stored.")]
    public string PersistentName { get ; set ; } = "" ;
    /* ------------
        Konstruktor (1)
       ------------ */
    public TextBoxEx() : base()
      { // Attributiere
          // This goes through the Multiline setter, which also sets WordWrap and the scrollbars.
          Multiline = false ; // einzeilig, kein \n zugelassen
          TextWrapping = TextWrapping.NoWrap ; // kein automat. Umbruch
      }
    /// <summary>
    /// This hides TextBox.Text with new, so code holding a plain TextBox reference skips the
    /// replace_ln conversion.
    /// </summary>
    public new string Text
      { get { return ns_tools.ts_tools.replace_ln(base.Text, Environment.NewLine) ; }
        set { base.Text = ns_tools.ts_tools.replace_ln(value, Environment.NewLine) ; }
      }
    /* ------------
        OnTextChanged
       ------------ */
    protected override void OnTextChanged(TextChangedEventArgs e)
      { base.OnTextChanged(e) ; // rufe Vater
        refresh_cue() ; // rezeichne Hinweis
      }
    /* ------------
        OnApplyTemplate
       ------------ */
    public override void OnApplyTemplate()
      { base.OnApplyTemplate() ; // rufe Vater
        myAdornerLayer = AdornerLayer.GetAdornerLayer(this) ;
        refresh_cue() ;
      }
    /* ------------
        refresh_cue [Hilfsdienst]
       ------------ */
    private void refresh_cue()
      { if (myAdornerLayer == null)
          return ;
        // tilge alles wegen Änderung
          ts_wpf_tools.RemoveAdorners<AdornerLabel>(myAdornerLayer, this) ;
          // Reads base.Text directly, without the conversion.
          string aktt = base.Text ;
          string cuet = Cuetext ;
          // The label is shown only for empty text with a non-empty cue. Old labels were removed
          // just above, so at most one is present.
          if (ns_tools.ts_tools.IsNullOrEmpty(aktt)
            && !ns_tools.ts_tools.IsNullOrEmpty(cuet))
              // leerer Text, Hinweis vorhanden: neues Element setzen
            { myAdornerLabel = new AdornerLabel(this, Cuetext, null) ;
              myAdornerLayer.Add(myAdornerLabel) ;
            }
      }
    /* ------------
        OnSelectionChanged (default)
       ------------ */
    protected override void OnSelectionChanged(RoutedEventArgs e)
      { base.OnSelectionChanged(e) ; // rufe Vater
        // Only without wrapping does the view need horizontal scrolling to follow the caret.
        if (TextWrapping == TextWrapping.NoWrap)
          ScrollCaretIntoView() ; // verschiebe ins Sichtfeld
      }
    /* ------------
        ScrollCaretIntoView [Hilfsdienst]
       ------------ */
    public void ScrollCaretIntoView()
      { Rect r = GetRectFromCharacterIndex(CaretIndex) ;
        // This puts the caret at three quarters of the visible width. Example: offset 100, caret
        // left 300, width 200 gives 100 + 300 - 150 = 250.
        ScrollToHorizontalOffset(
          ns_tools.ts_tools.max0(HorizontalOffset + r.Left - ActualWidth * 0.75)) ;
      }
    /* ------------
        OnKeyDown (Tastendrücke)
       ------------ */
    protected override void OnKeyDown(KeyEventArgs e)
      { base.OnKeyDown(e) ; // rufe Vater
        var mod = e.KeyboardDevice.Modifiers ;
        // The modifiers must be exactly Control, so Ctrl+Shift+W does not toggle wrapping.
        if (mod == ModifierKeys.Control)
          { switch (e.Key)
            { case Key.W:
                if (Multiline)
                  { WordWrap = !WordWrap ;
                    // On a single-line box the key is left unhandled and passes on.
                    e.Handled = true ;
                  }
                break ;
            }
          }
      }
    /* ------------
        UndoPossible, Undo
       ------------ */
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public ns_tools.tq_decision UndoPossible
      { get { return CanUndo ? ns_tools.tq_decision.tq_true : ns_tools.tq_decision.tq_false ; } }
    void ns_tools.ti_textbox.Undo() { Undo() ; }
    /* ------------
        RedoPossible, Redo
       ------------ */
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public ns_tools.tq_decision RedoPossible
      { get { return CanRedo ? ns_tools.tq_decision.tq_true : ns_tools.tq_decision.tq_false ; } }
    void ns_tools.ti_textbox.Redo() { Redo() ; }
    /* ------------
        Multiline
       ------------ */
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public bool Multiline
      { get { return AcceptsReturn ;}
        // AcceptsReturn must be set first, because the WordWrap setter reads it.
        set { AcceptsReturn = value ;
              WordWrap = value ;
        }
      }
    /* ------------
        WordWrap
       ------------ */
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public bool WordWrap
      { get { return TextWrapping != TextWrapping.NoWrap ; }
        // The change is measured before TextWrapping is updated, so the caret scroll runs only on
        // an actual change.
        set { bool chg = WordWrap != value ;
              // A single-line box always stays NoWrap, so WordWrap reads false there even after
              // being set true.
              TextWrapping = value && AcceptsReturn ? TextWrapping.Wrap : TextWrapping.NoWrap ;
              VerticalScrollBarVisibility = AcceptsReturn
                ? ScrollBarVisibility.Auto
                : ScrollBarVisibility.Disabled
                ;
              // A horizontal bar appears only for multiline text without wrapping. Otherwise it is
              // hidden.
              HorizontalScrollBarVisibility = !value && AcceptsReturn
                ? ScrollBarVisibility.Auto
                : ScrollBarVisibility.Hidden
                ;
              if (chg)
                ScrollCaretIntoView() ;
        }
      }
    /* ------------
        ReadOnly
       ------------ */
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    bool ns_tools.ti_textbox.ReadOnly
      { get => IsReadOnly ;
        set => IsReadOnly = value ;
      }
    int ns_tools.ti_textbox.SelectionStart
      { get => SelectionStart ;
        set => SelectionStart = value ;
      }
    int ns_tools.ti_textbox.SelectionLength
      { get => SelectionLength ;
        set => SelectionLength = value ;
      }
    /* ------------
        do_on_load
       ------------ */
    public void do_on_load(object o)
      { if (o is string s)
          { Text = s ;
            // Input that is not a string is ignored. Loaded text is selected as a whole.
            SelectAll() ;
          }
      }
    /* ------------
        do_on_closed
       ------------ */
    public void do_on_closed()
      { WindowEx.modify_program_ini(this, Text) ;
      }
  }
  /* =============
      class TextBoxDecorator
      ----------------------
      Bindet die maximale Breite des enthaltenen Elements an die
      tatsächliche Breite des Decorators, damit das Element nicht über
      den verfügbaren Platz hinauswächst.
      Bei unbegrenzter Breite wird die Mindestbreite des Elements gemeldet.
     ============== */
  public class TextBoxDecorator : System.Windows.Controls.Decorator
    {
    public override UIElement Child
      {  get { return base.Child; }
        set
        { UIElement child = base.Child;
          if (child != null)
            { // Clear the Binding if it has been previously
            // set by us to avoid a possible memory leak
            Binding b = BindingOperations.GetBinding(child, MaxWidthProperty);
            // Only a binding this decorator set is removed. A MaxWidth binding made elsewhere
            // stays on the old child.
            if (b != null && b.Source == this)
              BindingOperations.ClearBinding(child, MaxWidthProperty);
            }
          // Save the new child now so we can return it to user
          base.Child = value;
          // A new child that already has a MaxWidth binding keeps it and is not bound to this
          // decorator.
          if (value != null && BindingOperations.GetBinding(value, MaxWidthProperty) == null)
          { // Bind the Max Width to our own Actual Width
            BindingOperations.SetBinding(value, MaxWidthProperty,
              new Binding()
              { Source = this,
                Path = new System.Windows.PropertyPath(ActualWidthProperty),
                Mode = BindingMode.OneWay
              }) ;
          }
        }
      }
    protected override Size MeasureOverride(Size constraint)
      { Size res = base.MeasureOverride(constraint) ;
      // This happens with unlimited width, such as in a horizontal StackPanel. The child's
      // MinWidth is reported, or 0 if the child is not a FrameworkElement. Height stays as
      // measured.
      if (double.IsInfinity(constraint.Width))
        { // unbegrenzte Breite: melde die Mindestbreite des Elements
          res.Width
            = (this.Child as FrameworkElement)?.MinWidth ?? 0.0 ;
        }
      return res;
    }
      public TextBoxDecorator() : base() { }
  }
}
