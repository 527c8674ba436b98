/*
 * Wraps a file on disk as a tree position. init reads the file's name, UTC write time and whole
 * content. as_dict and extract_dict carry these through a dictionary, with the content as Base64
 * and the time as a ToBinary long.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Controls;
using ns_tools;
using ns_wpf_ex;

namespace ns_wt20
{
	public class to_position_file : to_position_base
	{
		const string en_full_name = "full_name";
		const string en_comment   = "comment";
		const string en_content   = "content";
		const string en_write_time = "write_time";

		public DateTime LastWriteTimeUtc;

		public string   full_name = "";
		public string   comment = "";
		public byte[]   content = null;

		public to_position_file()
		{
		}

		public override void init(string filename)
		{
			base.init(filename);

			// base.init set name to the full path; it is replaced by the file part, so dir/x.bin
			// shows as x.bin.
			full_name       = filename;
			name            = Path.GetFileName(full_name);
			LastWriteTimeUtc= File.GetLastWriteTimeUtc(full_name);

			content         = File.ReadAllBytes(full_name);
		}

		public override to_position_base clone()
		{
			var r = new to_position_file();

			r.name              = name;
			r.full_name         = full_name;
			r.comment           = comment;
			// The clone shares this byte array rather than getting a copy of it.
			r.content           = content;
			r.LastWriteTimeUtc  = LastWriteTimeUtc;

			return r;
		}

		public override System.Windows.Controls.Image bmp()
		{
			return ns_wt20.Properties.Resources.trv_file.Bitmap2Image();
		}

		public override void fill_tvi(TreeViewItem item)
		{
			base.fill_tvi(item);
			item.ToolTip = full_name;
		}

		public override void edit(string title)
		{
			var p = this;

			// The file details form edits this position, passed by ref; the callback only sets the
			// window title.
			ns_wpf_ex.ts_wpf_tools.edit<frm_file_details, to_position_file>(
				null, ref p, (frm) =>
				{
					frm.Title = title;
				});
		}

		public override string type()
		{
			return "file";
		}

		public override void extract_dict(Dictionary<string, object> d)
		{
			string st   = null;
			long   time = 0;

			base.extract_dict(d);

			d.try_get_dict(en_full_name, ref full_name);
			d.try_get_dict(en_comment,   ref comment);

			// Each field changes only when its key is found, so missing keys keep the current
			// values.
			if (d.try_get_dict(en_write_time, ref time))
				LastWriteTimeUtc = DateTime.FromBinary(time);

         if (d.try_get_dict(en_content, ref st))
            content = Convert.FromBase64String(st);
         }

		public override Dictionary<string, object> as_dict()
		{
			var d = base.as_dict();

			d[en_full_name]  = full_name;
			d[en_comment]    = comment;
			d[en_write_time] = LastWriteTimeUtc.ToBinary();

			// Null content writes no key, and loading such a dictionary then leaves content as it
			// is.
			if (content != null)
				d[en_content] = Convert.ToBase64String(content);

			return d;
		}
	}
}
