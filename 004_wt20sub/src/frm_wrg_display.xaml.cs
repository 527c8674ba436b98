/*
 * Edits a to_wrg_display record in a dialog. set_data copies the record into the editors, and
 * get_data reads the editors back into the caller's record. Colours pass through
 * to_wrg_display.brush2color and color2brush. Two checkboxes control whether the background and
 * the frame are shown.
 */
using System.Drawing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using ns_tools;
using ns_wpf_ex;
using ns_clarion;
using System.Windows.Threading;
using Microsoft.Win32;

namespace ns_wt20
{
    /// <summary>
    /// Interaction logic for frm_wrg_display.xaml
    /// </summary>
    public partial class frm_wrg_display : WindowEx, ti_transfer_data<to_wrg_display>
    {
        public frm_wrg_display()
        {
            InitializeComponent();
        }// 

        #region Interface ti_transfer_data
        public void get_data(ref to_wrg_display data)
        {
            data.name = edt_name.Text;
            data.content_schema = edt_content_schema.Text;
            // A cleared numeric editor yields null, which is stored as 0. The same holds for
            // height and scale.
            data.width = edt_width.Value ?? 0;
            data.height = edt_height.Value ?? 0;
            // With the background box unchecked, Transparent is stored and the colour in the
            // picker is dropped.
            data.back = to_wrg_display.color2brush( chk_back_opaque.IsChecked == true ? edt_back.SelectedColor : System.Windows.Media.Colors.Transparent);
            data.frame = to_wrg_display.color2brush( edt_frame.SelectedColor );
            data.has_frame = chk_frame_opaque.IsChecked == true;
            // The cast relies on the combo items being listed in enum order, so index 0 maps to
            // the enum's first member.
            data.halign = (HorizontalAlignment)edt_halign.SelectedIndex;
            data.valign = (VerticalAlignment)edt_valign.SelectedIndex;
            data.scale = edt_scale.Value ?? 0;
            data.font_color = to_wrg_display.color2brush( edt_font_color.SelectedColor );
        }// 
        public void set_data(to_wrg_display data)
        {
            edt_name.Text = data.name;
            edt_content_schema.Text = data.content_schema;
            edt_width.Value = data.width;
            edt_height.Value = data.height;
            // A null or Transparent background shows as unchecked, with LightYellow preset so that
            // checking the box starts from a visible colour.
            if (data.back == null || data.back.Color == System.Windows.Media.Colors.Transparent)
            {
                chk_back_opaque.IsChecked = false;
                edt_back.SelectedColor = System.Windows.Media.Colors.LightYellow;
            }
            else
            {
                chk_back_opaque.IsChecked = true;
                edt_back.SelectedColor = to_wrg_display.brush2color(data.back);
            }

            // The frame box is checked only when a non-transparent frame brush exists and
            // has_frame is set. The frame colour itself is loaded either way.
            chk_frame_opaque.IsChecked = data.frame != null && data.frame.Color != System.Windows.Media.Colors.Transparent && data.has_frame;
            edt_frame.SelectedColor = to_wrg_display.brush2color(data.frame);

            edt_halign.SelectedIndex = (int)data.halign;
            edt_valign.SelectedIndex = (int)data.valign;
            edt_scale.Value = data.scale;
            edt_font_color.SelectedColor = to_wrg_display.brush2color( data.font_color );
        }// 

        #endregion

        /// <summary>
        /// Forwards every checkbox change to the shared ts_wpf_tools handler.
        /// </summary>
        private void autocheck_Changed(object sender, RoutedEventArgs e)
        {
            ts_wpf_tools.autocheck_Changed(sender, e);
        }
    }// class frm_wrg_display : WindowEx, ti_transfer_data<to_wrg_display>
}
