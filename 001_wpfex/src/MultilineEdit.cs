/*
 * Shows multi-line text as a one-line summary on a button, with an edit icon beside it. Clicking
 * the button opens a prompt dialog on a copy of the text. Optional hooks can check the input and
 * change the dialog before it appears. Only a Yes result writes the text back. That write goes
 * through the Text dependency property, whose change callback rebuilds the summary and raises the
 * bubbling TextChanged event. do_on_load and do_on_closed load and save the text under the program
 * ini.
 */
using ns_tools;
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using ns_wpf_ex.Properties;

namespace ns_wpf_ex
    {
    public class MultilineEdit:ButtonEx,ti_persistent_data
        {
        public const string rcs_info="$URL: https://svn.example:3793/svn/repo/trunk/wpf_ex/TextBoxEx.cs $$Revision: 2617 $$Date: 2019-10-10 09:15:17 +0200 (Do, 10 Okt 2019) $$Author: jdoe $$Id: TextBoxEx.cs 2617 2019-10-10 07:15:17Z jdoe $";

        public Grid grid=null;

        public string Text
            {
            // Both reading and writing pass the value through replace_ln with Environment.NewLine,
            // so stored and returned text use the same line-break form.
            get { return ((string)GetValue(TextProperty)).replace_ln(Environment.NewLine); }
            set { SetValue(TextProperty,value.replace_ln(Environment.NewLine)); }
            }

        public static readonly DependencyProperty TextProperty=
               DependencyProperty.Register("Text",typeof(string),typeof(MultilineEdit),
               new FrameworkPropertyMetadata("",FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                                                new PropertyChangedCallback(TextChangedCallback)));
        public static RoutedEvent TextChangedEvent=
                          EventManager.RegisterRoutedEvent("TextChanged",RoutingStrategy.Bubble,typeof(TextChangedEventHandler),typeof(MultilineEdit));

        /// <summary>
        /// Runs only when the stored value actually changes, so assigning identical text raises no
        /// TextChanged. It relies on lbl, which the constructor always creates.
        /// </summary>
        private static void TextChangedCallback(DependencyObject source,DependencyPropertyChangedEventArgs e)
            {
            MultilineEdit c=source as MultilineEdit;

            string st=(string)e.NewValue;
            string t=st.replace_ln(Environment.NewLine);
            // Double spaces are collapsed, the text is split into lines, blank lines are dropped,
            // and the rest are trimmed and joined with single spaces. For example, lines "a  b",
            // "" and " c " become "a b c". An empty result is passed to if_s0 together with the
            // empty property.
            c.lbl.Text=ts_tools.if_s0(string.Join(" ",ts_tools.split_ln(t.repeated_replace("  "," "))
                    .Where(x => !x.IsNullOrWhiteSpace()).Select(x => x.Trim())),c.empty);
            c.RaiseMyEvent();
            }

        public event TextChangedEventHandler TextChanged
            {
            add { AddHandler(TextChangedEvent,value); }
            remove { RemoveHandler(TextChangedEvent,value); }
            }

        public void RaiseMyEvent()
            {
            TextChangedEventArgs newEventArgs =
                      new TextChangedEventArgs(TextChangedEvent,UndoAction.None);
            RaiseEvent(newEventArgs);
            }

        public string? Title
            {
            get { return (string?)GetValue(TitleProperty); }
            set { SetValue(TitleProperty,value); }
            }

        public static readonly DependencyProperty TitleProperty=
                    DependencyProperty.Register("Title",typeof(string),typeof(MultilineEdit),new PropertyMetadata(""));

        public string? Caption
            {
            get { return (string?)GetValue(CaptionProperty); }
            set { SetValue(CaptionProperty,value); }
            }
        public static readonly DependencyProperty CaptionProperty=
                    DependencyProperty.Register("Caption",typeof(string),typeof(MultilineEdit),new PropertyMetadata(""));

        public string empty
            {
            get { return (string)GetValue(emptyProperty); }
            set { SetValue(emptyProperty,value); }
            }

        public static readonly DependencyProperty emptyProperty=
                   DependencyProperty.Register("empty",typeof(string),typeof(MultilineEdit),new PropertyMetadata(""));


        /// <summary>
        /// Read-only is modelled as disabled, so it also blocks the click that opens the editor.
        /// </summary>
        public bool IsReadOnly { get => !IsEnabled; set=>IsEnabled=!value; }

        public TextBlock lbl;
        public Image ico;

        public Action<ts_wpf_tools.frm_prompt> f_modify=null;

        /// <summary>
        /// A null result means the text is accepted. Otherwise start, length and msg mark the
        /// faulty span and explain it.
        /// </summary>
        public Func<string,to_verify_edit> f_verify = null;

        public Action<ti_textbox,ItemsControl> f_supply_menu { get; set; } = null;

        [DefaultValue(""), Description("Name under which the items are stored.")]
        public string PersistentName { get; set; } = "";

        //------------------
        public MultilineEdit()
            {
            grid=new Grid();
            // The star column holds the summary and the auto column the icon, so the icon keeps
            // its 16 pixels and the summary takes what is left.
            grid.AddCol_Star();
            grid.AddCol_Auto();

            grid.AddRow_Star();
            ClampPanel cp=new ClampPanel();
            cp.Height=16;

            lbl=new TextBlock();
            lbl.HorizontalAlignment=HorizontalAlignment.Stretch;
            lbl.TextTrimming=TextTrimming.CharacterEllipsis;
            lbl.TextWrapping=TextWrapping.NoWrap;
           
            grid.Children.Add(cp);
            cp.Children.Add(lbl);

            // Together with the fixed 16 pixel height, this keeps the summary to one clipped line
            // inside the button.
            cp.ClipToBounds=true;

            Grid.SetRow(cp,0);
            Grid.SetColumn(cp,0);

            ico=Properties.Resources.icons8_edit_32.Bitmap2Image();
            ico.Width=16;
            ico.Height=16;

            grid.Children.Add(ico);
            Grid.SetRow(ico,0);
            Grid.SetColumn(ico,1);

            Content=grid;
            HorizontalContentAlignment=HorizontalAlignment.Stretch;
            Click+=MultilineEdit_Click;
            }
        //--------------
        private void MultilineEdit_Click(object sender,RoutedEventArgs e)
            {
            Action<ts_wpf_tools.frm_prompt> f_modify_verify=null;

            if (f_verify!=null)
                {
                f_modify_verify=(frm) =>
                   {
                   // Stops OK from closing the dialog by itself, so the form closes only after the
                   // check below accepts the input.
                   frm.btn_ok.inhibit_close=true;
                   frm.btn_ok.Click+=(s1,e1) =>
                     {
                     var verify=f_verify(frm.edt_prompt.Text);
                     if (verify==null)
                        {
                        frm.lbl_error.Text="";
                        frm.lbl_error.Visibility=Visibility.Hidden;
                        frm.btn_ok.modal_click();
                        }
                     else
                        {
                        // Selects the span reported by the check and focuses the prompt, so the
                        // user sees what to correct next to the error message.
                        frm.edt_prompt.SelectionStart=verify.start;
                        frm.edt_prompt.SelectionLength=verify.length;
                        frm.edt_prompt.Focus();

                        frm.lbl_error.Text=verify.msg;
                        frm.lbl_error.Visibility=Visibility.Visible;
                        }

                     // Marks the click as handled in both branches.
                     e1.Handled=true;
                     };
                   };
                }

            // Applies the menu supplier and tooltip first, then the check, and the caller's
            // f_modify last, so the caller's changes apply after the others.
            Action<ts_wpf_tools.frm_prompt> f_modify_all=(frm) =>
            {
                frm.edt_prompt.f_supply_menu=f_supply_menu;
                frm.edt_prompt.ToolTip=this.ToolTip;

                if (f_modify_verify!=null)
                    f_modify_verify(frm);

                if (f_modify!=null)
                    f_modify(frm);
            };
            // The dialog edits a copy passed by ref. Text changes, and TextChanged fires, only
            // when the dialog returns Yes.
            string tmp = Text;
            ModalResult dr = ts_wpf_tools.prompt(ref tmp,Title,Caption,true,f_modify_all);
            if (dr==ModalResult.Yes)
                {
                Text=tmp;
            }
        }

        //---------------------
        public void do_on_load(object o)
            {
            // Values that are not strings, null included, are ignored and leave Text unchanged.
            string o_text=o as string;
            if (o_text==null)
                return;

            Text=o_text;
            }
        //---------------------
        public void do_on_closed()
            {
            WindowEx.modify_program_ini(this,Text);
            }
        }
    }
