/*
 * Holds display settings with their defaults and converts them to and from a string-keyed
 * dictionary for ti_ini_dict. as_dict writes every field under its en_ key name and extract_dict
 * reads each one back. Colours are stored as one packed ARGB uint and keep their current value
 * when their key cannot be read.
 */
using ns_tools;
using System.Collections.Generic;
using System.Windows.Media;

namespace ns_wt20
{
	public class to_settings : ti_ini_dict
	{

		public const string en_sabe_id = "sabe_id";

		public const string en_show_menu = "show_menu";

		public const string en_show_btn = "show_btn";

		public const string en_show_updown = "show_updown";

		public const string en_print_logo = "print_logo";

		public const string en_sub_as_float = "sub_as_float";

		public const string en_result_active = "result_active";

		public const string en_debug_dbt = "debug_dbt";

		public const string en_mark_txtblk = "mark_txtblk";

		public const string en_show_experimental = "show_experimental";

		public const string en_clr_input = "clr_input";

		public const string en_clr_output = "clr_output";

		public const string en_clr_result = "clr_result";

		public const string en_field_separator = "field_separator";

		public const string en_decimal_separator = "decimal_separator";

		public const string en_date_format = "date_format";

		public const string en_time_format = "time_format";

		/// <summary>
		/// -1 means no id is set; frm_settings passes on only values of 0 or more.
		/// </summary>
		public int sabe_id = -1;

		public bool show_menu = true;

		public bool show_btn = true;

		public bool show_updown = true;

		public bool print_logo = true;

		public bool sub_as_float = false;

		public bool result_active = false;

		public bool debug_dbt = false;

		public bool mark_txtblk = false;

		public bool show_experimental = true;

		public Color clr_input = Colors.LightYellow;

		public Color clr_output = System.Windows.Media.Color.FromRgb(180, 200, 170);

		public Color clr_result = Colors.PaleGreen;

		/// <summary>
		/// These four text settings are stored and loaded here, but frm_settings does not edit
		/// them.
		/// </summary>
		public string field_separator = " ";

		public string decimal_separator = ",";

		/// <summary>
		/// Day, month and four-digit year separated by dots; the HH in time_format is the 24-hour
		/// clock.
		/// </summary>
		public string date_format = "dd.MM.yyyy";

		public string time_format = "HH:mm";

		public static void set_dict1(Dictionary<string, object> d, string key, Color c)
		{
			// Packs alpha into the top byte, then red, green and blue, so an opaque (180,200,170)
			// gives 0xFFB4C8AA.
			d[key] = ((uint)c.A << 24) + ((uint)c.R << 16) + ((uint)c.G << 8) + c.B;
		}

		public static bool try_get_dict1(Dictionary<string, object> res, string en, ref Color c)
		{
			uint num = 0u;
			if (ts_tools.try_get_dict(res, en, ref num))
			{
				// Reverses set_dict1 by shifting and masking each byte, so 0xFFB4C8AA gives A=255,
				// R=180, G=200, B=170; when try_get_dict reports failure, c is left unchanged and
				// false is returned.
				c = System.Windows.Media.Color.FromArgb((byte)((num >> 24) & 0xFFu), (byte)((num >> 16) & 0xFFu), (byte)((num >> 8) & 0xFFu), (byte)(num & 0xFFu));
				return true;
			}
			return false;
		}

		public Dictionary<string, object> as_dict()
		{
			Dictionary<string, object> dictionary = new Dictionary<string, object>();
			// These literal keys equal the en_ constants; changing one without the other breaks
			// the round trip with extract_dict.
			ts_tools.set_dict(dictionary, "sabe_id", sabe_id);
			ts_tools.set_dict(dictionary, "show_menu", show_menu);
			ts_tools.set_dict(dictionary, "show_btn", show_btn);
			ts_tools.set_dict(dictionary, "show_updown", show_updown);
			ts_tools.set_dict(dictionary, "print_logo", print_logo);
			ts_tools.set_dict(dictionary, "sub_as_float", sub_as_float);
			ts_tools.set_dict(dictionary, "result_active", result_active);
			ts_tools.set_dict(dictionary, "debug_dbt", debug_dbt);
			ts_tools.set_dict(dictionary, "mark_txtblk", mark_txtblk);
			ts_tools.set_dict(dictionary, "show_experimental", show_experimental);
			set_dict1(dictionary, "clr_input", clr_input);
			set_dict1(dictionary, "clr_output", clr_output);
			set_dict1(dictionary, "clr_result", clr_result);
			ts_tools.set_dict(dictionary, "field_separator", field_separator);
			ts_tools.set_dict(dictionary, "decimal_separator", decimal_separator);
			ts_tools.set_dict(dictionary, "date_format", date_format);
			ts_tools.set_dict(dictionary, "time_format", time_format);
			return dictionary;
		}

		public void extract_dict(Dictionary<string, object> d)
		{
			ts_tools.try_get_dict(d, "sabe_id", ref sabe_id);
			ts_tools.try_get_dict(d, "show_menu", ref show_menu);
			ts_tools.try_get_dict(d, "show_btn", ref show_btn);
			ts_tools.try_get_dict(d, "show_updown", ref show_updown);
			ts_tools.try_get_dict(d, "print_logo", ref print_logo);
			ts_tools.try_get_dict(d, "sub_as_float", ref sub_as_float);
			ts_tools.try_get_dict(d, "result_active", ref result_active);
			ts_tools.try_get_dict(d, "debug_dbt", ref debug_dbt);
			ts_tools.try_get_dict(d, "mark_txtblk", ref mark_txtblk);
			ts_tools.try_get_dict(d, "show_experimental", ref show_experimental);
			// Unlike the other fields, the colours go through try_get_dict1 so the stored uint is
			// unpacked.
			try_get_dict1(d, "clr_input", ref clr_input);
			try_get_dict1(d, "clr_output", ref clr_output);
			try_get_dict1(d, "clr_result", ref clr_result);
			ts_tools.try_get_dict(d, "field_separator", ref field_separator);
			ts_tools.try_get_dict(d, "decimal_separator", ref decimal_separator);
			ts_tools.try_get_dict(d, "date_format", ref date_format);
			ts_tools.try_get_dict(d, "time_format", ref time_format);
		}
	}
}
