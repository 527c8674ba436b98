/*
 * Groups a sub_vorgang with its docking pane and the position entries shown for it, and each
 * position entry links back to its owning group.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using Xceed.Wpf.AvalonDock.Layout;

namespace ns_wt20;

public class to_vorgang_info
{
    public sub_vorgang sub;

    /// <summary>
    /// Reads 0 while no sub is set.
    /// </summary>
    public int vorgang_id => sub is null ? 0 : sub.id;
    public LayoutAnchorable layout;

    public List<to_position_info> l_position_info = new List<to_position_info>();
}

public class to_position_info
{
    public to_vorgang_info vorgang_info;
    public ti_subcontrol i_sub;
    public to_position_base position;
    public LayoutAnchorable layout;

    public override string ToString()
    {
        return position?.name ?? "";
    }
}
