namespace ns_wt20
{
	/// <summary> Main module of WT20: printing a process as an offer. </summary>
	public static partial class ts_wt_main
	{
		/// <summary>
		/// the print options of a process (frm_vorgang_preprint), whose preview shows and prints the offer;
		/// the open panels of its positions first give their changes back, so the offer shows what they show
		/// </summary>
		public static void do_preprint(to_vorgang_info vi)
		{
			take_back_positions(vi);
			new frm_vorgang_preprint { vi = vi }.ShowModal();
		}
	}
}
