/*
 * Shows two modal password dialogs built in code on a WPF grid and returns what the user typed as
 * a string. pwdgetbox asks for one entry and returns it, or null when the dialog ends with any
 * result but OK. pwdchangebox asks for the current value and a new one twice, and enables the new
 * fields and the confirm button as the user types. It returns the new value on OK and otherwise
 * the value it was given. Both can place a caller-supplied image above the fields and change that
 * image's size, alignment and margin.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

using ns_tools;
using ns_wpf_ex;

using password;

namespace ns_wt20
{
  public static class ts_pwd
  {

    public static string pwdgetbox(string title = null, bool show_unveil = false, System.Windows.Controls.Image img = null)
    {
      string pwd_ergebnis = string.Empty;
      WindowEx wdEnter = new WindowEx { Width = 300, Height = 130 };
      if (title == null)
      {
        title = "Kennworteingabe";
      }
      wdEnter.Background = System.Windows.Media.Brushes.MistyRose;
      wdEnter.ResizeMode = System.Windows.ResizeMode.NoResize;
      wdEnter.SizeToContent = System.Windows.SizeToContent.Height;
      wdEnter.Title = title;
      wdEnter.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
      wdEnter.CloseOnEsc = true;

      Grid grEnter = new Grid();
      grEnter.Margin = new Thickness(10, 10, 10, 10);
      wdEnter.Content = grEnter;
      // Rows are added in order so that the indices used by Grid.SetRow below match: the image
      // sits in row 0, the field in row 1 and the button in row 5, the sixth and star-sized row.
      ts_wpf_tools.AddCol_Star(grEnter);
      ts_wpf_tools.AddRow_Auto(grEnter);
      ts_wpf_tools.AddRow_Auto(grEnter);
      ts_wpf_tools.AddRow(grEnter, 1);
      ts_wpf_tools.AddRow_Auto(grEnter);
      ts_wpf_tools.AddRow(grEnter, 10);
      ts_wpf_tools.AddRow_Star(grEnter);
      // The caller's Image element itself is restyled and added to this grid.
      if (img != null)
      {
        img.MaxHeight = 30;
        img.HorizontalAlignment = HorizontalAlignment.Right;
        img.Margin = new Thickness(0, 0, 0, 10);
        grEnter.Children.Add(img);
        Grid.SetRow(img, 0);
        Grid.SetColumn(img, 0);
        Grid.SetColumnSpan(img, 1);
      }
      pbox tb_pwd = new pbox(show_unveil);
      grEnter.Children.Add(tb_pwd);
      Grid.SetRow(tb_pwd, 1);

      ButtonEx btEnter = new ButtonEx();
      btEnter.HorizontalAlignment = HorizontalAlignment.Right;
      btEnter.Padding = new Thickness(10, 0, 10, 0);
      btEnter.Content = "OK";
      btEnter.IsDefault = true;
      btEnter.ModalResult = ModalResult.OK;
      grEnter.Children.Add(btEnter);
      Grid.SetRow(btEnter, 5);

      // Only an OK result from ShowModal yields a string, so callers can tell a cancelled dialog
      // (null) from an entered one.
      ModalResult mret = wdEnter.ShowModal(null);

      if (mret != ModalResult.OK)
      {
        return null;
      }
      pwd_ergebnis = tb_pwd.Password;

      return pwd_ergebnis;

    }

    public static string pwdchangebox(string oldmd5, string title = null, bool show_unveil = false, System.Windows.Controls.Image img = null)
    {
      // Preset to the given value so that any outcome other than OK returns it unchanged.
      string pwd_ergebnis = oldmd5;

      WindowEx wdEnter = new WindowEx { Width = 400 };
      if (title == null)
      {
        title = "Kennwort ändern";
      }
      wdEnter.ResizeMode = System.Windows.ResizeMode.NoResize;
      wdEnter.SizeToContent = System.Windows.SizeToContent.Height;
      wdEnter.CloseOnEsc = true;
      wdEnter.Title = title;
      wdEnter.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;

      Grid grEnter = new Grid();
      grEnter.Margin = new Thickness(10, 10, 10, 10);
      // There are three columns: labels in column 0, a fixed gap in column 1 and the fields in
      // column 2. The rows alternate between content and fixed spacers, so the entries land on
      // rows 1, 3 and 5 and the button on row 7.
      ts_wpf_tools.AddCol_Auto(grEnter);
      ts_wpf_tools.AddCol(grEnter, 10);
      ts_wpf_tools.AddCol_Star(grEnter);
      ts_wpf_tools.AddRow_Auto(grEnter);
      ts_wpf_tools.AddRow_Auto(grEnter);
      ts_wpf_tools.AddRow(grEnter, 10);
      ts_wpf_tools.AddRow_Auto(grEnter);
      ts_wpf_tools.AddRow(grEnter, 5);
      ts_wpf_tools.AddRow_Auto(grEnter);
      ts_wpf_tools.AddRow(grEnter, 10);
      ts_wpf_tools.AddRow_Star(grEnter);
      wdEnter.Content = grEnter;

      if (img != null)
      {
        img.MaxHeight = 30;
        img.HorizontalAlignment = HorizontalAlignment.Right;
        img.Margin = new Thickness(0, 0, 0, 10);
        grEnter.Children.Add(img);
        Grid.SetRow(img, 0);
        Grid.SetColumn(img, 0);
        Grid.SetColumnSpan(img, 3);
      }

      TextBlock l1 = new TextBlock();
      l1.HorizontalAlignment = HorizontalAlignment.Left;
      l1.Text = "altes Kennwort:";
      grEnter.Children.Add(l1);
      Grid.SetRow(l1, 1);

      pbox tb_pwd = new pbox(show_unveil);
      grEnter.Children.Add(tb_pwd);
      Grid.SetColumn(tb_pwd, 2);
      Grid.SetRow(tb_pwd, 1);

      TextBlock l2 = new TextBlock();
      l2.HorizontalAlignment = HorizontalAlignment.Left;
      l2.Text = "neues Kennwort:";
      grEnter.Children.Add(l2);
      Grid.SetRow(l2, 3);

      pbox tb_pwd1 = new pbox(show_unveil);
      grEnter.Children.Add(tb_pwd1);
      Grid.SetRow(tb_pwd1, 3);
      Grid.SetColumn(tb_pwd1, 2);

      TextBlock l3 = new TextBlock();
      l3.HorizontalAlignment = HorizontalAlignment.Left;
      l3.Text = "neues Kennwort:";
      grEnter.Children.Add(l3);
      Grid.SetRow(l3, 5);

      pbox tb_pwd2 = new pbox(show_unveil);
      grEnter.Children.Add(tb_pwd2);
      Grid.SetRow(tb_pwd2, 5);
      Grid.SetColumn(tb_pwd2, 2);

      ButtonEx btChange = new ButtonEx();
      btChange.HorizontalAlignment = HorizontalAlignment.Right;
      btChange.Padding = new Thickness(10, 0, 10, 0);
      btChange.ModalResult = ModalResult.OK;
      btChange.IsDefault = true;
      grEnter.Children.Add(btChange);
      Grid.SetRow(btChange, 7);
      Grid.SetColumn(btChange, 2);

      // One handler recomputes the whole enabled state from all three fields, so the order in
      // which the user edits them does not matter.
      RoutedEventHandler en = (object o, RoutedEventArgs ea) =>
      {
        // The typed text is compared as-is with the oldmd5 argument. For example, if oldmd5 is
        // "abc", typing "ab" keeps the new fields disabled and their labels gray, and typing "abc"
        // enables them.
        bool is_valid = (oldmd5 == tb_pwd.Password);
        tb_pwd1.IsEnabled = is_valid;
        l2.Foreground = is_valid ? Brushes.Black : Brushes.Gray;
        tb_pwd2.IsEnabled = is_valid;
        l3.Foreground = is_valid ? Brushes.Black : Brushes.Gray;

        // OK is enabled only when the old entry matches and both new entries are equal. Two equal
        // empty entries also count as a match.
        btChange.IsEnabled = (is_valid && tb_pwd1.Password == tb_pwd2.Password);
      };

      tb_pwd.PasswordChanged += en;

      tb_pwd1.PasswordChanged += en;

      tb_pwd2.PasswordChanged += en;

      tb_pwd.Focus();

      // Sets the initial state before the window opens. Otherwise the controls would keep their
      // construction-time state until the first PasswordChanged.
      en(null, null);

      wdEnter.ShowModal(null);

      // Reads the window's ModalResult after ShowModal returns, rather than ShowModal's return
      // value as pwdgetbox does.
      if (wdEnter.ModalResult == ModalResult.OK)
      {
        pwd_ergebnis = tb_pwd2.Password;
      }

      return pwd_ergebnis;

    }

  } // end class ts_pwd

} // end namespace ns_wt20
