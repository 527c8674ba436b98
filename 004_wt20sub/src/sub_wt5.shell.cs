using System.Windows;
using System.Windows.Controls;
using ns_tools;
using ns_wpf_ex;
using ns_WT;
using ns_clarion;
using ns_mat_classes;
using ns_update_control;
using ext = wt_ext;
// ReSharper disable RedundantExtendsListEntry
namespace ns_wt20
    {
/// <summary>
/// Interaktionslogik für WT5.xaml
/// </summary>
public partial class sub_wt5 : UserControl, ti_transfer_data<to_wt5_data>, ti_transfer_data<to_geo_wt5>, ti_transfer_data<to_betrp_wt5>, ti_subcontrol, ti_radio_scope, ti_position, ti_update
    {
    }
}
