/*
 * Bundles one to_tw_dim.WT_Daten and one to_tw_dim.Randbedingungen value in two public fields.
 */
namespace ns_wt20
{
    public class to_data_tw_dim
    {
        public to_tw_dim.WT_Daten WT;
        public to_tw_dim.Randbedingungen RB;
    }
}
