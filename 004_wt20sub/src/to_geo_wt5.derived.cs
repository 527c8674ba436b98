/*
 * Adds derived properties: the installation enum over i_einbau, collector and tube materials
 * looked up by key with copper as the fallback, and pressure times volume.
 */
using ns_clarion;
using ns_tools;
using static ns_wt20.ts_wt_main;

namespace ns_wt20
{
public partial class to_geo_wt5
{
public tq_einbau q_einbau { get => (tq_einbau)i_einbau; set => i_einbau = (int)value; }

public ns_mat_classes.to_material sam_mat { get => get_mat(sam_obj?.mat_key ,mat_Cu); }
public ns_mat_classes.to_material rohr_mat { get => get_mat(rohr_obj?.mat_key ,mat_Cu); }
public Dim druck_inhalt { get => med_druck_max * inhalt; }
}

}
