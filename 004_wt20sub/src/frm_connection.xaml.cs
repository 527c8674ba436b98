/*
 * Lets the user view, edit and save the database connection string. A static to_connection_info
 * holds the current setting: edit_connection(false) loads it from the "connection" section of the
 * program ini, and edit_connection(true) shows the dialog, reconnects the database on OK and
 * writes the value back. The dialog moves the string between its text box and the data object
 * through get_data and set_data. to_connection_info converts itself to and from the ini dictionary
 * under the key "con".
 */
namespace ns_wt20;

using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

using ns_mat_classes;
using ns_tools;
using ns_wpf_ex;

/// <summary>
/// Interaction logic for frm_connection.xaml
/// </summary>
public partial class frm_connection : WindowEx, ti_transfer_data<to_connection_info>
{
    /// <summary>
    /// Filled by the load path of edit_connection, then passed by ref to the dialog, which edits it
    /// in place.
    /// </summary>
    public static to_connection_info connection_info;
    public static string en_connection_info = "connection_info";

    public static ModalResult edit_connection(bool show)
    {
        // With show false, no dialog appears: the info is reset to defaults, overlaid from the ini
        // if present, and None is returned.
        if (!show) {
            //
            // Lies Conn Info aus program_ini:
            //
            connection_info = new to_connection_info();
            // If the section is absent, con keeps standard_con.
            if (WindowEx.read_program_ini(null, "connection") is Dictionary<string, object> cid) {
                connection_info.extract_dict(cid);
            }
            return ModalResult.None;
        }
        // Returns Cancel when the open windows could not all be closed.
        if (!ts_wt_main.try_close_all()) {
            return ModalResult.Cancel;
        }
        ModalResult result = ModalResult.Cancel;
        if (ts_matdb.s_dbt_driver=="") {
            ts_ui_tools.msg_box("MariaDB Connector nicht installiert!");
            return result;
        }
        // An exception from editing or connecting shows an error and reopens the dialog with the
        // entered value. Only a run without an exception leaves the loop.
        while (true) {
            try {
                result = ts_wpf_tools.edit<frm_connection, to_connection_info>(null, ref connection_info);
                if (result == ModalResult.Ok) {
                    ts_matdb.connection = null;
                    ts_matdb.dbt_is_local = false;  // nach einem Start ohne Datenbank: sonst versucht init_db keine Verbindung
                    ts_matdb.constr = ts_matdb.get_constr(connection_info.con);
                    ts_matdb.init_db(false);

                    //
                    // speichere Connection-Info in .ini:
                    //
                    var inid = connection_info.as_dict();
                    // Reached only after init_db returned without throwing, so a connection string
                    // that fails there is not saved.
                    WindowEx.modify_program_ini(null, "connection", inid);
                }
                break;
            }
            catch (Exception ex) {
                ts_ui_tools.exception_box(ex);
                continue;
            }
        }
        return result;
    }

    public frm_connection()
    {
        InitializeComponent();

        // The logo goes into row 0, spans three columns and is right-aligned at up to 30 pixels
        // high.
        var img = Properties.Resources.belredex_schriftzug;
        var imgc = ts_ui_tools.Bitmap2Image(img);

        imgc.MaxHeight = 30;
        imgc.HorizontalAlignment = HorizontalAlignment.Right;
        grd.Children.Add(imgc);
        Grid.SetRow(imgc, 0); Grid.SetColumn(imgc, 0);
        Grid.SetColumnSpan(imgc, 3);
    }
    public void get_data(ref to_connection_info data) {
        data.con = edt_con.Text;
    }
    public void set_data(to_connection_info data) {
        edt_con.Text = data.con;
    }
    private void btn_standard_Click(object sender, RoutedEventArgs e)
    {
        //
        // Setze die Standard-Verbindung:
        //
        to_connection_info data = new();
        // The current text is read first and then replaced by standard_con, so the box ends up
        // showing the standard connection.
        this.get_data(ref data);
        data.con = to_connection_info.standard_con;
        this.set_data(data);
    }
}

/// <summary>
/// Verbindungsinfo
/// </summary>
public class to_connection_info : ti_ini_dict {
    const string en_con = "con";

    /// <summary> the standard connection: the one named "standard" in the program's config file (App.config) </summary>
    public static string standard_con => System.Configuration.ConfigurationManager.ConnectionStrings["standard"]?.ConnectionString ?? "";

    /// <summary>
    /// Starts as the App.config "standard" string, or empty if that entry is missing.
    /// </summary>
    public string con = standard_con;

    public Dictionary<string, object> as_dict() {
        var result = new Dictionary<string, object>();
        result[en_con] = con;
        return result;
    }

    public void extract_dict(Dictionary<string, object> d) {
        // Reads the "con" key back into con. This is the inverse of as_dict.
        ts_tools.try_get_dict(d, en_con, ref con);
    }
}
