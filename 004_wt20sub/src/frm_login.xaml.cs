/*
 * Lets the user confirm and edit the current record in ts_wt_main.sachbearbeiter. On a non-local
 * database, change_sabe first looks up a record with the current id. It then shows this dialog
 * until the user cancels or fills both short name and prefix. The result goes to the program ini
 * for a local database and to the database otherwise. A cancel or any exception puts the previous
 * record back.
 */
using System;
using System.IO.Compression;
using System.IO.Pipes;
using System.Net.Sockets;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Interop;
using System.Windows.Threading;

using ns_tools;
using ns_clarion;
using ns_mat_classes;
using ns_wpf_ex;


namespace ns_wt20
  {
  public partial class frm_login : ns_wpf_ex.WindowEx, ti_transfer_data<to_sachbearbeiter>
    {
    public static void change_sabe (bool force)
      {
      // Kept so that every path except a successful save can restore the previous record.
      to_sachbearbeiter old_sabe = ts_wt_main.sachbearbeiter;

      try
        {
        if (!ts_matdb.dbt_is_local)
          { // Versuche, den richtigen Sachbearbeiter zu finden

          // The field is cleared so the null check below shows whether a record with the old id
          // was found. If none was, the old record is restored and the dialog is skipped.
          ts_wt_main.sachbearbeiter = null;
          var rdr = new to_db_reader<to_sachbearbeiter> (ts_matdb.connection, to_sachbearbeiter.static_prop);
          rdr.step_forward (v =>
          {
          if (v != null)
            {
            if (v.id == old_sabe.id)
              ts_wt_main.sachbearbeiter = v;
            }

          return false; // diese Methode liefert den Schleifenstatus zurück: false beendet die Schleife
          });

          if (ts_wt_main.sachbearbeiter == null)
            {
            ts_wt_main.sachbearbeiter = old_sabe;
            return;
            }
          }

        ModalResult a = ModalResult.Yes;// Dummy init, bootstrap
        while (true)
          {
          // The dialog edits ts_wt_main.sachbearbeiter by ref. set_data and get_data below move
          // the values between the record and the text boxes.
          a = ts_wpf_tools.edit<frm_login, to_sachbearbeiter> (null, ref ts_wt_main.sachbearbeiter, null);

          if (a != ModalResult.OK)
            {
            ts_wt_main.sachbearbeiter = old_sabe;
            return;
            }

          // An empty short name or prefix reopens the dialog. Only a result other than OK leaves
          // the loop without saving.
          if (ts_wt_main.sachbearbeiter.name_short == "" || ts_wt_main.sachbearbeiter.prefix == "")// das muss vom Anwender sehr bewusst gewollt sein !
            continue;
          else // break, else provoziert Fehler bei C#9 Compiler.
            break;
          }

        // A local database stores the record as a dictionary under local_sabe in the program ini.
        // Otherwise the record is written through the connection. update_sabe_vars runs only after
        // either save succeeds.
        if (ts_matdb.dbt_is_local)
          {
          ns_wpf_ex.WindowEx.modify_program_ini (null, "local_sabe", ts_wt_main.sachbearbeiter.as_dict ());
          }
        else
          ts_wt_main.sachbearbeiter.update (ts_matdb.connection);

        ts_wt_main.update_sabe_vars ();
        }
      catch (Exception e)
        {
        e.exception_box ("Konnte Sachbearbeiterdatenbank nicht bearbeiten", false);
        ts_wt_main.sachbearbeiter = old_sabe;
        }
      }





    public frm_login ()
      {
      this.InitializeComponent ();

      // The resource image is placed in the top-left cell across three columns. It is
      // right-aligned, at most 30 high, with a bottom margin of 10.
      Image i2 = Properties.Resources.belredex_schriftzug.Bitmap2Image ();
      i2.MaxHeight = 30;
      i2.HorizontalAlignment = HorizontalAlignment.Right;
      this.grd.Children.Add (i2);

      i2.Margin = new Thickness (0, 0, 0, 10);
      Grid.SetRow (i2, 0); // Alle ohne row bzw column bekommen im Grid 0, hier wird alles angelegt
      Grid.SetColumn (i2, 0);
      Grid.SetColumnSpan (i2, 3);
      }

    public void get_data (ref to_sachbearbeiter data)
      {
      data.name = this.edt_name.Text;
      data.name_short = this.edt_name_short.Text;
      data.remarks = this.edt_remarks.Text;
      data.tel = this.edt_tel.Text;
      data.email = this.edt_email.Text;
      data.prefix = this.edt_prefix.Text;
      }

    public void set_data (to_sachbearbeiter data)
      {
      this.edt_name.Text = data.name;
      this.edt_name_short.Text = data.name_short;
      this.edt_remarks.Text = data.remarks;
      this.edt_tel.Text = data.tel;
      this.edt_email.Text = data.email;
      this.edt_prefix.Text = data.prefix;
      }
    }// Ende class
  }// Ende namespace
