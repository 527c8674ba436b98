using System.Windows;
using System.Windows.Controls;
using ns_wpf_ex;
using ns_tools;
using ns_mat_classes;

namespace ns_wt20
{
   public partial class sub_wt4 : UserControl, ti_transfer_data<to_kuehler_input_tw2>, ti_transfer_data<to_kuehler_result_tw2>, ti_subcontrol , ti_radio_scope, ti_position, ti_update
   {

      

    }
}
