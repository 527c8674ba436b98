using System;
using System.Windows;

namespace ns_wt20
{
	/// <summary>
	/// Main module of WT20: the program start. The docking main window, the user context and the master data
	/// join this class as the parts they need come into the build.
	/// </summary>
	public static partial class ts_wt_main
	{
		[STAThread]
		public static void Main()
		{
			var app = new Application();
			app.Run(new Window() { Title = "WT20" });
		}
	}
}
