using System;
using System.Windows;
using System.Windows.Controls;
using ToggleButton = System.Windows.Controls.Primitives.ToggleButton;
using UniformGrid = System.Windows.Controls.Primitives.UniformGrid;
using ns_tools;
using ns_wpf_ex;

namespace ns_wt20
{
    /// <summary>
    /// one picture of frm_img_select: the key that the choice returns, the picture (img_key: the name of a picture among
    /// the resources ns_wt20.Properties, or a System.Drawing.Bitmap) and the title under it
    /// </summary>
    public class to_img_arrange
    {
        public string key;
        public object img_key;
        public string title;
    }

    /// <summary>
    /// Picture chooser (installation/connection/air direction, connection type): the pictures with their titles in a grid
    /// of the given number of columns, the current one pressed; a click on one chooses it and closes the window.
    /// </summary>
    public class frm_img_select : WindowEx, ti_transfer_data<string>
    {
        readonly UniformGrid grd;
        string selected_key;

        /// <param name="columns">pictures in a row</param>
        /// <param name="l_img">the pictures</param>
        /// <param name="f_draw">the picture of an img_key; null: draw_img_resource</param>
        public frm_img_select(int columns, to_img_arrange[] l_img, Func<object, Image> f_draw)
        {
            f_draw = f_draw ?? draw_img_resource;
            CloseOnEsc = true;
            LocationPersistent = true;
            SizeToContent = SizeToContent.WidthAndHeight;
            ResizeMode = ResizeMode.NoResize;

            grd = new UniformGrid { Columns = columns, Margin = new Thickness(5) };
            foreach (var img in l_img)
            {
                var pnl = new StackPanel();
                var picture = f_draw(img.img_key);
                if (picture != null)
                    pnl.Children.Add(picture);
                pnl.Children.Add(new TextBlock { Text = img.title, HorizontalAlignment = HorizontalAlignment.Center });

                var btn = new ToggleButton { Content = pnl, Tag = img.key, Margin = new Thickness(2), Padding = new Thickness(4) };
                btn.Click += (s, e) =>
                {
                    selected_key = img.key;
                    ModalResult = ModalResult.OK;
                    Close();
                };
                grd.Children.Add(btn);
            }
            Content = grd;
        }

        public void set_data(string key)
        {
            selected_key = key;
            foreach (ToggleButton btn in grd.Children)
                btn.IsChecked = (string)btn.Tag == key;
        }

        public void get_data(ref string key)
        {
            key = selected_key;
        }

        /// <summary> the picture of a resource name (ns_wt20.Properties.name.png) or of a bitmap; null if there is none </summary>
        public static Image draw_img_resource(object img_key)
        {
            if (img_key is string name)
            {
                using (var s = typeof(frm_img_select).Assembly.GetManifestResourceStream("ns_wt20.Properties." + name + ".png"))
                {
                    if (s == null)
                        return null;
                    using (var bmp = new System.Drawing.Bitmap(s))
                        return bmp.Bitmap2Image();
                }
            }
            return (img_key as System.Drawing.Bitmap)?.Bitmap2Image();
        }
    }
}
