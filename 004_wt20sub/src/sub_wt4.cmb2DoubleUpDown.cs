/*
 * Forwards the selection-change and drop-down-close events of cmb_lam_staerke and the preview key
 * presses of edt_lam_staerke to the static helpers of the same name in ts_wpf_tools, so this
 * control keeps none of that handling itself.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ns_wpf_ex;
using ns_tools;
using ns_mat_classes;

namespace ns_wt20
{
    public partial class sub_wt4 : UserControl, ti_transfer_data<to_kuehler_input_tw2>, ti_transfer_data<to_kuehler_result_tw2>, ti_subcontrol , ti_radio_scope, ti_position, ti_update
    {

        public void cmb2DoubleUpDown_0(object sender, SelectionChangedEventArgs e)
        {
            ts_wpf_tools.cmb2DoubleUpDown_0(sender, e);
        }

        public void cmb2DoubleUpDown_1(object sender, EventArgs e)
        {
            ts_wpf_tools.cmb2DoubleUpDown_1(sender, e);
        }

        public void cmb2DoubleUpDown_2(object sender, System.Windows.Input.KeyEventArgs e)
        {
            ts_wpf_tools.cmb2DoubleUpDown_2(sender, e);
        }

    }
}
