/*
 * Builds a tree item whose header is a horizontal row holding a check box and then a label.
 * IsChecked and Text read and write those two controls directly, so the item keeps no state of its
 * own.
 */
using ns_wpf_ex;
using System.Windows.Controls;

namespace ns_wt20;

//==CheckBox + Label
public class to_checked_TreeViewItem : TreeViewItem
{
    public StackPanel stack_panel;
    public CheckBoxEx chk;
    public LabelEx lbl;

    public bool? IsChecked
    {
        get => chk.IsChecked;
        set => chk.IsChecked = value;
    }

    public string Text
    {
        // A label with null content reads back as an empty string.
        get => (string) lbl.Content ?? "";
        set => lbl.Content = value ?? "";
    }

    public to_checked_TreeViewItem()
    {
        stack_panel = new StackPanel();
        stack_panel.Orientation = Orientation.Horizontal;
        chk = new CheckBoxEx
        {
            Content = ""
        };
        stack_panel.Children.Add(chk);
        lbl = new LabelEx();
        stack_panel.Children.Add(lbl);

        Header = stack_panel;
    }
}
