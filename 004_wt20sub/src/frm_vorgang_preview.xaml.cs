/*
 * Shows a print document in the viewer dv, with a remembered window position and the search bar
 * hidden.
 */
using System.Drawing.Printing;
using System.Windows;
using System.Windows.Controls;

namespace ns_wt20
{
    public partial class frm_vorgang_preview : ns_wpf_ex.WindowEx
    {
        public frm_vorgang_preview()
        {
            InitializeComponent();

            LocationPersistent = true;

            // Builds the template now so FindName can find the search bar host.
            dv.ApplyTemplate();

            ContentControl textBox = dv.Template.FindName("PART_FindToolBarHost", dv) as ContentControl;
            textBox.Visibility = Visibility.Collapsed;
        }
    }
}
