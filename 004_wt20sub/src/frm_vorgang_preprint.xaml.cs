/*
 * Collects print options for a to_vorgang_info and opens a preview of the resulting document. The
 * four option flags live in the static print_opt, so they carry over between windows: the
 * constructor loads them into the check boxes, and OnClosed writes them back. Previewing builds
 * its own to_print_opt from the boxes, so print_opt changes only on close.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace ns_wt20
{
    public partial class frm_vorgang_preprint : ns_wpf_ex.WindowEx
    {
        /// <summary>
        /// Shared by every instance for the whole process; all flags start false.
        /// </summary>
        public static to_print_opt print_opt = new to_print_opt();
        public to_vorgang_info vi { get; set; }

        public frm_vorgang_preprint()
        {
            InitializeComponent();

            chk_prices.IsChecked        = print_opt.prices;
            chk_discount.IsChecked      = print_opt.discount;
            chk_techno.IsChecked        = print_opt.techno;
            chk_wrg_schema.IsChecked    = print_opt.wrg_schema;
            chk_chkmrk.IsChecked        = ts_wt_main.settings.mark_txtblk;
        }

        void btn_preview_click(object sender, RoutedEventArgs e)
        {
            // vi must be set before this handler runs, because both its sub.name and the info
            // itself are read here.
            var frm = new frm_vorgang_preview() { Title = "Druckvorschau für Vorgang " + vi.sub.name };

            // IsChecked is nullable; GetValueOrDefault turns an undetermined box into false.
            to_print_doc doc = new to_print_doc(vi, new to_print_opt()
            {
                prices      = chk_prices.IsChecked.GetValueOrDefault(),
                discount    = chk_discount.IsChecked.GetValueOrDefault(),
                techno      = chk_techno.IsChecked.GetValueOrDefault(),
                wrg_schema  = chk_wrg_schema.IsChecked.GetValueOrDefault(),
            }, chk_chkmrk.IsChecked.GetValueOrDefault());

            frm.dv.Document = doc.document;
            frm.ShowModal();
        }

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);

            print_opt.prices = chk_prices.IsChecked.GetValueOrDefault();
            print_opt.discount = chk_discount.IsChecked.GetValueOrDefault();
            print_opt.techno = chk_techno.IsChecked.GetValueOrDefault();
            print_opt.wrg_schema = chk_wrg_schema.IsChecked.GetValueOrDefault();
        }
    }

    public class to_print_opt
    {
        public bool prices = false;
        public bool discount = false;
        public bool techno = false;
        public bool wrg_schema = false;
    }
}
