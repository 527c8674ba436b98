/*
 * Holds the nested types and small handlers of the sub_wt5 control. Two static tables map EAL
 * codes to captions and connection codes to bitmaps. A modal picker writes a new EAL code into
 * geo.EAL and refreshes the button caption from the first table. Two task classes run
 * calc_geo_selection and calc_betrp on a ts_tools.to_thread_ and keep the result in a field for
 * the caller to read after the run.
 */
using ns_clarion;
using ns_tools;
using ns_wpf_ex;
using ns_wt20.Properties;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO.Compression;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using Button = System.Windows.Controls.Button;
using DataRow = System.Data.DataRow;
using MenuItem = System.Windows.Controls.MenuItem;
using MenuItemEx = ns_wpf_ex.MenuItemEx;
using RadioButton = System.Windows.Controls.RadioButton;
using TextBox = System.Windows.Controls.TextBox;
using UserControl = System.Windows.Controls.UserControl;
using Window = System.Windows.Window;


namespace ns_wt20
{
    public partial class sub_wt5 : UserControl, ti_transfer_data<to_wt5_data>, ti_transfer_data<to_geo_wt5>, ti_transfer_data<to_betrp_wt5>, ti_subcontrol, ti_radio_scope, ti_position, ti_update
    {
        /// <summary>
        /// Keys are three-digit EAL codes, and SortedDictionary enumerates them in ordinal string
        /// order. Lookups use the indexer, which throws KeyNotFoundException for an unknown code.
        /// The table has twelve codes, including 311, 321, 611 and 621, which the picker in iy does
        /// not offer.
        /// </summary>
        public static SortedDictionary<string, to_wt_EAL> l_wt_EAL = new SortedDictionary<string, to_wt_EAL>()
        {
            { "111", new to_wt_EAL() { name = "111 von rechts nach links" } },
            { "121", new to_wt_EAL() { name = "121 von links nach rechts" } },
            { "311", new to_wt_EAL() { name = "311 von rechts nach links" } },
            { "321", new to_wt_EAL() { name = "321 von links nach rechts" } },
            { "411", new to_wt_EAL() { name = "411 von unten nach oben" } },
            { "421", new to_wt_EAL() { name = "421 von oben nach unten" } },
            { "611", new to_wt_EAL() { name = "611 von unten nach oben" } },
            { "621", new to_wt_EAL() { name = "621 von oben nach unten" } },
            { "711", new to_wt_EAL() { name = "711 von rechts nach links" } },
            { "721", new to_wt_EAL() { name = "721 von links nach rechts" } },
            { "811", new to_wt_EAL() { name = "811 von unten nach oben" } },
            { "821", new to_wt_EAL() { name = "821 von oben nach unten" } },
        };
       /// <summary>
       /// Maps connection codes to bitmaps in the project resources; the key "VA" maps to the
       /// ansch_victaulic resource. It uses the default string comparer, so lookups are
       /// case-sensitive.
       /// </summary>
       public static Dictionary<string, System.Drawing.Bitmap> l_ansch_img = new Dictionary<string, System.Drawing.Bitmap>()
        {
            {"LN",ns_wt20.Properties.Resources.ansch_ln },
            {"PN",ns_wt20.Properties.Resources.ansch_pn },
            {"RE",ns_wt20.Properties.Resources.ansch_re },
            {"SG85",ns_wt20.Properties.Resources.ansch_sg85 },
            {"SG120",ns_wt20.Properties.Resources.ansch_sg120 },
            {"LF",ns_wt20.Properties.Resources.ansch_lf },
            {"ET4370",ns_wt20.Properties.Resources.ansch_et4370 },
            {"VA",ns_wt20.Properties.Resources.ansch_victaulic },
            {"LM",ns_wt20.Properties.Resources.ansch_lm },
            {"GG",ns_wt20.Properties.Resources.ansch_gg },
        };


        /// <summary>
        /// Holds only the display caption that iy shows on btn_eal for a code.
        /// </summary>
        public class to_wt_EAL
        {
            public string name;
        }
        public class to_wt_ansch
        {
            public string name;
        }

        /// <summary>
        /// Forwards a mouse-button event to btn_size_Click, so this gesture behaves like the size
        /// button.
        /// </summary>
        private void ix(object ss, MouseButtonEventArgs e) => btn_size_Click(ss, e);
        /// <summary>
        /// Änderung der Einbauformangabe
        /// </summary>
        /// <param name="s1"></param>
        /// <param name="e1"></param>
        private void iy(object s1, RoutedEventArgs e1)
        {
            // Offers eight codes whose keys are all present in l_wt_EAL, so the caption lookup
            // after a selection finds an entry.
            frm_img_select frm = new frm_img_select(2, new to_img_arrange[] {
                new to_img_arrange {key = "111", img_key="EAL 111", title="111"},
                new to_img_arrange {key="121" , img_key="EAL 121", title="121"},
                new to_img_arrange {key="411" , img_key="EAL 411", title="411"},
                new to_img_arrange {key="421" , img_key="EAL 421", title="421"},
                new to_img_arrange {key="711" , img_key="EAL 711", title="711"},
                new to_img_arrange {key="721" , img_key="EAL 721", title="721"},
                new to_img_arrange {key="811" , img_key="EAL 811", title="811"},
                new to_img_arrange {key="821" , img_key="EAL 821", title="821"}
            }, null);
            frm.Title = "EAL - Einbauform, Anschlüsse, Luftrichtung";
            frm.PersistentNamePrefix = "frm_eal_select";
            // The current code is passed in before the dialog opens, so it can be shown as
            // preselected.
            frm.set_data(geo.EAL);
            // geo.EAL is written back only on ModalResult.ok; any other result leaves it
            // unchanged.
            if (frm.ShowModal(null) == ModalResult.ok)
            {
                // tmp starts as the current code and is passed by ref, so get_data can replace it
                // with the chosen one.
                string tmp = geo.EAL;
                frm.get_data(ref tmp);
                geo.EAL = tmp;
                // The caption is found by the new code, with "111" given to ts_tools.if_s0 as its
                // second argument. A code missing from l_wt_EAL makes the indexer throw.
                btn_eal.Content = l_wt_EAL[ts_tools.if_s0(geo.EAL, "111")].name;
            }
        }
        /// <summary>
        /// verbindet das Steuerelement mit den Änderungs-Handlern
        /// </summary>
        /// <param name="c"></param>
        private void iz(DependencyObject c) // any_control
        {
            { if (c is ns_wpf_ex.DimUpDown ctrl) { ctrl.ValueChanged += any_ValueChanged; return; } }
            { if (c is ns_wpf_ex.RadioButtonEx ctrl) { ctrl.Click += rbt_Click; return; } }
            { if (c is ns_wpf_ex.RadioButtonEx1 ctrl) { ctrl.Click += rbt_Click; return; } }
            { if (c is CheckBoxEx ctrl) { ctrl.IsThreeState = true; ctrl.IsChecked = null; return; } }
        }
        /// <summary>
        /// All three selection fields start at -2 and betrp at null until code assigns them.
        /// </summary>
        private class to_dep_switches
        {
            public int select_luftstrom = -2, select_FLE = -2, select_KA = -2;
            public to_betrp_wt5 betrp = null;
        }
        /// <summary>
        /// add Clicked - fügt zu RadioButtonEx weitere Funktionalität hinzu
        /// </summary>
        /// <param name="rb"></param>
        private void ja(ns_wpf_ex.ti_RadioButtonEx rb) => rb.Click += rb_KA_Click;

     
        private class to_auswahl2diagram
        {
            public string med_name;

          

            public void auswahl_lbx_SelectionChanged(object sender, SelectionChangedEventArgs e)
            {
              
            }
        }

        /// <summary>
        ///  btn - Click - Handler
        /// </summary>
        /// <param name="s1"></param>
        /// <param name="e1"></param>
        private void jb(object s1, RoutedEventArgs e1) => set_special(wt5_data?.geo);

        /// <summary>
        /// Groups a name, a dimension string and a list of numeric values.
        /// </summary>
        private class to_RR_values
        {
            public string name;
            public string s_dim;
            public List<double> l_value;
        }

        /// <summary>
        /// Runs calc_geo_selection on a worker thread and leaves its list in l_result. Read
        /// l_result only after action has finished; it is null until then.
        /// </summary>
        class to_thread_calc_geo : ts_tools.to_thread_
        {
            public sub_wt5 sub;
            public List<to_data_tw_dim1_bound> l_result;
            public ns_clarion.to_lamelle special;
            /// <summary> number of steps of the design (one per fin pitch), shown by the progress window </summary>
            public int odo_steps { set => set_odo_steps(value); }
            /// <summary>
            /// Passes this task into calc_geo_selection, so the calculation can set odo_steps and
            /// update the progress window while it runs.
            /// </summary>
            public override void action()
            {
                l_result = sub.calc_geo_selection(this, special);
            }
        }

        /// <summary>
        /// Carries the inputs for calc_betrp to a worker thread. The three use_nachrechnung flags
        /// are not passed as arguments; calc_betrp receives the task object itself, through which
        /// they can be reached.
        /// </summary>
        class to_thread_calc_betrp : ts_tools.to_thread_
        {
            public sub_wt5 sub;
            public to_betrp_wt5 betrp;
            public int RR;
            public Dim lam_abst;
            public bool use_nachrechnung_fl;
            public bool use_nachrechnung_fl_rf0;
            public bool use_nachrechnung_tw_6;
            public ns_clarion.to_lamelle special;
            /// <summary>
            /// Set by action to the value that calc_betrp returns; it stays null until the run has
            /// completed.
            /// </summary>
            public to_tw_dim1.WT_Daten result;
            public override void action()
            {
                result = sub.calc_betrp(betrp, RR, lam_abst, this, special);
            }
        }
    }
}
