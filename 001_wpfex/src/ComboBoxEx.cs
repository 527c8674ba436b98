/*
 * Lets an editable ComboBox serve the shared text-box interfaces used by a context menu and a text
 * dialog, by forwarding undo, redo, select-all and selection requests to the text box inside its
 * template. Every forwarding member looks that text box up again on each access and falls back to
 * doing nothing or returning zero while it is absent. Read-only state and text map onto the combo
 * box itself, and multiline and word wrap are fixed at false.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Windows;
using System.Windows.Controls;

namespace ns_wpf_ex
{
        public class ComboBoxEx : ComboBox, ti_textbox_menu, ns_tools.ti_textbox
        {
            public const string rcs_info = "$URL: https://svn.example/svn/repo_cs/trunk/wpf_ex/ComboBoxEx.cs $$Revision: 3604 $$Date: 2021-11-18 16:04:06 +0100 (Do, 18 Nov 2021) $$Author: dev $$Id: ComboBoxEx.cs 3604 2021-11-18 15:04:06Z dev $";

            // readonly !!! after Init done ist only used by the context menu to generate ...

            [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
            public System.Windows.Controls.TextBox edt
            {
                // GetTemplateChild yields null before the template is applied or when the template
                // has no TextBox of that name, so every caller below checks for null.
                get
                {
                    return GetTemplateChild("PART_EditableTextBox") as System.Windows.Controls.TextBox;
                }
            }
            #region  interface ti_TextBox for context menu

            [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
            public ns_tools.tq_decision UndoPossible
            {
                // Three-way answer: is_not without an editor, is_as when the editor can undo,
                // as_is when it exists but has nothing to undo.
                get
                {
                    if (edt == null)
                    {
                        return ns_tools.tq_decision.is_not;
                    }
                    else
                    {
                        return edt.CanUndo ? ns_tools.tq_decision.is_as : ns_tools.tq_decision.as_is;      // or may be ???
                    }
                }
            }

            void ns_tools.ti_textbox.Undo()
            {
                if (edt != null)
                {
                    edt.Undo();
                }
            }

            [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
            public ns_tools.tq_decision RedoPossible
            {
                // Same three-way mapping as UndoPossible, based on CanRedo.
                get
                {
                    if (edt == null)
                    {
                        return ns_tools.tq_decision.is_not;
                    }
                    else
                    {
                        return edt.CanRedo ? ns_tools.tq_decision.is_as : ns_tools.tq_decision.as_is;      // or may be ???
                    }
                }
            }

            void ns_tools.ti_textbox.Redo()
            {
                if (edt != null)
                {
                    edt.Redo();
                }
            }

            void ns_tools.ti_textbox.SelectAll()
            {
                edt?.SelectAll();
            }
            #endregion
            #region interface ti_TextBox  for dlg_text

            [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
            public bool Multiline { get { return false; } set { } }             // attempts to set will be ignored


            [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
            public bool WordWrap { get { return false; } set { } }              // attempts to set will be ignored


            /// <summary>
            /// Maps onto the combo box's own IsReadOnly, so it works even without the template
            /// part.
            /// </summary>
            bool ns_tools.ti_textbox.ReadOnly { get { return IsReadOnly; } set { IsReadOnly = value; } }


            /// <summary>
            /// Without an editor reads give 0 and writes are dropped.
            /// </summary>
            [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
            public int SelectionStart { get { return edt == null ? 0 : edt.SelectionStart; } set { if (edt != null) edt.SelectionStart = value; } }

            [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
            public int SelectionLength { get { return edt == null ? 0 : edt.SelectionLength; } set { if (edt != null) edt.SelectionLength = value; } }

            /// <summary>
            /// Null by default; the delegate takes this control as the text box and an
            /// ItemsControl.
            /// </summary>
            public Action<ns_tools.ti_textbox, ItemsControl> f_supply_menu { get; set; } = null;

            /// <summary>
            /// Explicit implementation mapped to the ComboBox's own Text, which is available even
            /// when the editor part is not.
            /// </summary>
            string ns_tools.ti_textbox.Text { get => Text; set => Text = value; }

            #endregion
        }  // class ComboBoxEx
}  // namespace ns_wpf_ex
