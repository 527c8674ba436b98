using System.Drawing;

namespace ns_wt20.Properties
{
	/// <summary> the images of wt20_sub: the PNG files in img/ beside this file, embedded into the assembly
	/// (blank placeholders for the logo, the tree icons and the connection types for now) </summary>
	internal static class Resources
	{
		static Bitmap load(string name) {
			using (var s = typeof(Resources).Assembly.GetManifestResourceStream("ns_wt20.Properties." + name + ".png"))
			using (var png = new Bitmap(s))
				return new Bitmap(png); // a copy: a bitmap read from a stream needs the stream as long as it lives
		}

		/// <summary> company logo (login, connection dialog, process header, print) </summary>
		internal static Bitmap belredex_schriftzug => load(nameof(belredex_schriftzug));

		// tree icons of the positions
		internal static Bitmap trv_project => load(nameof(trv_project));
		internal static Bitmap trv_info    => load(nameof(trv_info));
		internal static Bitmap trv_file    => load(nameof(trv_file));
		internal static Bitmap trv_folder  => load(nameof(trv_folder));

		// connection types of the headers (sub_wt5.l_ansch_img)
		internal static Bitmap ansch_ln        => load(nameof(ansch_ln));
		internal static Bitmap ansch_pn        => load(nameof(ansch_pn));
		internal static Bitmap ansch_re        => load(nameof(ansch_re));
		internal static Bitmap ansch_sg85      => load(nameof(ansch_sg85));
		internal static Bitmap ansch_sg120     => load(nameof(ansch_sg120));
		internal static Bitmap ansch_lf        => load(nameof(ansch_lf));
		internal static Bitmap ansch_et4370    => load(nameof(ansch_et4370));
		internal static Bitmap ansch_victaulic => load(nameof(ansch_victaulic));
		internal static Bitmap ansch_lm        => load(nameof(ansch_lm));
		internal static Bitmap ansch_gg        => load(nameof(ansch_gg));
	}
}
