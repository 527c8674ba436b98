/*
 * Edits a to_wrg_image record: name, comment, termination formula, raster, scale, position and SVG
 * text. set_data and get_data copy the fields in each direction. The SVG text can be typed in or
 * loaded from a file chosen by the user.
 */
using System.Windows;
using System.Windows.Controls;
using ns_tools;
using ns_wpf_ex;
using ns_clarion;
using System.Windows.Threading;
using Microsoft.Win32;

namespace ns_wt20
{
    /// <summary>
    /// Interaction logic for frm_wrg_image.xaml
    /// </summary>
    public partial class frm_wrg_image : WindowEx, ti_transfer_data<to_wrg_image>
    {
        /// <summary>
        /// Path of the last loaded SVG file, or the value given to set_data. get_data returns it
        /// unchanged if no file was loaded.
        /// </summary>
        string img_name = "";

        public frm_wrg_image()
        {
            InitializeComponent();

            // The tooltip gives the termination formula's reference syntax, %element_id.var_id().
            edt_terminate.ToolTip = "Ein Formelausdruck, der angibt, wann die Rechnung abbrechen soll. Bezug zu WRG-Variablen in der Form  %element_id.var_id()";
        }// 

        private void btn_load_img_Click(object sender, RoutedEventArgs e)
        {
            var dlg = new OpenFileDialog();
            dlg.Filter = "SVG-Dateien|*.svg";
            dlg.DefaultExt = "svg";
            if (dlg.ShowDialog() == true)
            {
                // The loaded file's text replaces whatever is in the SVG editor.
                img_name = dlg.FileName;
                edt_svg.Text = ts_tools.file_read_all_text(img_name, null);
            }//
        }// 

        #region Interface ti_transfer_data
        public void get_data(ref to_wrg_image data)
        {
            // usage is 1-based while the combo index is 0-based, so the first item stores 1 and no
            // selection (-1) stores 0. set_data reverses this, so usage 0 leaves the combo with no
            // selection.
            data.usage = cmb_usage.SelectedIndex + 1;
            data.name = edt_name.Text;
            data.comment = edt_comment.Text;
            data.terminate = edt_terminate.Text;
            // Cleared numeric editors yield null, which is stored as 0.
            data.raster = edt_raster.Value ?? 0;
            data.scale = edt_scale.Value ?? 0;
            data.x = edt_x.Value ?? 0;
            data.y = edt_y.Value ?? 0;
            data.img_name = img_name;
            data.svg_content = edt_svg.Text;
        }// 
        public void set_data(to_wrg_image data)
        {
            cmb_usage.SelectedIndex = data.usage - 1;
            edt_name.Text = data.name;
            edt_comment.Text = data.comment;
            edt_terminate.Text = data.terminate;
            edt_raster.Value = data.raster;
            edt_scale.Value = data.scale;
            edt_x.Value = data.x;
            edt_y.Value = data.y;
            img_name = data.img_name;
            edt_svg.Text = data.svg_content;
        }// 

        #endregion
    }// class frm_wrg_image : WindowEx, ti_transfer_data<to_wrg_image>
}
