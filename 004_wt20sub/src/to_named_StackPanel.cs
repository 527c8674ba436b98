using System.Windows;
using ns_tools;
using ns_wpf_ex;

namespace ns_wt20
{
	/// <summary>
	/// StackPanel as Header for TreeViewItem
	/// </summary>
	public class to_named_StackPanel : System.Windows.Controls.StackPanel
	{
		/// <summary>
		/// Returned by ToString, so the header shows as the position name rather than the panel
		/// type.
		/// </summary>
		public string name = "";

		public override string ToString()
		{
			return name;
		}
	}
}
