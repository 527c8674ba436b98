/*
 * Dialog that shows and edits the name, full name and comment of a stored file record, and can
 * open a copy of the record's bytes. set_data keeps the record and fills every field, including
 * size and local modification time. get_data writes back only the three editable texts.
 */
using ns_mat_classes;

using ns_tools;

namespace ns_wt20
    {
  /// <summary>
  /// Interaktionslogik für frm_file_details.xaml
  /// </summary>
  public partial class frm_file_details : ns_wpf_ex.WindowEx, ti_transfer_data<to_position_file>
    {
        private to_position_file backup;

        public frm_file_details()
            {
            this.InitializeComponent();
            }

        public void get_data (ref to_position_file data)
            {
            data.name = this.edt_name.Text;
            data.full_name = this.edt_full_name.Text;
            data.comment = this.edt_comment.Text;
            }

        public void set_data (to_position_file data)
            {
            this.backup = data;
            this.edt_name.Text = data.name;
            this.edt_full_name.Text = data.full_name;
            this.edt_comment.Text = data.comment;
            // A null content is shown as size 0.
            this.edt_size.Text = ns_tools.ts_tools.format_print_number (data.content?.Length ?? 0);
            this.edt_date.Text = data.LastWriteTimeUtc.ToLocalTime().ToString();
            }

        private void btn_full_name_Click(object sender, System.Windows.RoutedEventArgs e)
            {
            // The file dialog starts from the current text. Picking a file changes only the text
            // box, not the record.
            var ofd = new Microsoft.Win32.OpenFileDialog { FileName = this.edt_full_name.Text };
            if (ofd.ShowDialog() == true)
                this.edt_full_name.Text = ofd.FileName;
            }

        private void btn_open_Click(object sender, System.Windows.RoutedEventArgs e)
            {
            // The path comes from the record given to set_data, not from the text box, so an
            // edited full name is not used here.
            string s_file_name= this.backup?.full_name ?? "";
            if (s_file_name == "")
                {
                }
            else
                {
                try
                    {
                    // Only the file name is kept and placed in the temp folder, so a full name
                    // ending in plan.pdf becomes plan.pdf under the temp path. An existing file of
                    // that name is overwritten. Errors such as a null content end in the exception
                    // box.
                    s_file_name = System.IO.Path.Combine (System.IO.Path.GetTempPath(), System.IO.Path.GetFileName (s_file_name));
                    System.IO.File.WriteAllBytes (s_file_name, this.backup.content);
                    System.Diagnostics.Process.Start (s_file_name);
                    }
                catch (System.Exception e2)
                    {
                    e2.exception_box();
                    }
                }
            }
        }
    }
