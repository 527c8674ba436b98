// Stand-in for the password library (class pbox), written for WT20: only what WT20 uses.
// A password field; with show_unveil a toggle beside it shows the password as plain text (and lets it be edited there).
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace password
{
    public class pbox : UserControl
    {
        readonly PasswordBox pwd = new PasswordBox();
        readonly TextBox txt = new TextBox { Visibility = Visibility.Collapsed };

        public event RoutedEventHandler PasswordChanged;

        public string Password => pwd.Password;

        public pbox(bool show_unveil)
        {
            Focusable = true;
            IsTabStop = false;
            var grd = new Grid();
            grd.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            grd.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            grd.Children.Add(pwd);
            grd.Children.Add(txt);
            Content = grd;

            pwd.PasswordChanged += (s, e) =>
            {
                if (txt.Text != pwd.Password)
                    txt.Text = pwd.Password;
                PasswordChanged?.Invoke(this, e);
            };
            txt.TextChanged += (s, e) =>
            {
                if (txt.Text != pwd.Password)
                    pwd.Password = txt.Text;
            };

            if (show_unveil)
            {
                var tgl = new ToggleButton { Content = "\U0001F441", ToolTip = "Kennwort zeigen", Focusable = false, Margin = new Thickness(2, 0, 0, 0) };
                tgl.Checked += (s, e) => unveil(true);
                tgl.Unchecked += (s, e) => unveil(false);
                Grid.SetColumn(tgl, 1);
                grd.Children.Add(tgl);
            }
        }

        void unveil(bool show)
        {
            bool had_focus = IsKeyboardFocusWithin;
            txt.Visibility = show ? Visibility.Visible : Visibility.Collapsed;
            pwd.Visibility = show ? Visibility.Collapsed : Visibility.Visible;
            if (had_focus)
                Keyboard.Focus(show ? (IInputElement)txt : pwd);
        }

        /// <summary>Focus given to the pbox goes on to the field that is shown.</summary>
        protected override void OnGotKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            base.OnGotKeyboardFocus(e);
            if (e.NewFocus == this)
                Keyboard.Focus(txt.IsVisible ? (IInputElement)txt : pwd);
        }
    }
}
