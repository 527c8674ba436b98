using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Data.Odbc;
using System.Text;

namespace ns_tools {
	/// <summary>
	/// All records of the table of T. With a connection string they are read from the database and written to
	/// n_file (a JSON list of their as_dict), so that the program can start without the database later; with ""
	/// they are read from n_file.
	/// </summary>
	public class to_local_dbt_cache<T> where T: to_db_, new() {
		public readonly List<T> cache = new List<T>();

		public to_local_dbt_cache(string constr, string n_file) {
			var prop = ts_tools.create_object<T>().prop();
			if(string.IsNullOrEmpty(constr)) {
				// Without a connection string, n_file must exist and hold a JSON list of objects,
				// or the read or a cast throws.
				foreach(var d in (List<object>)fastJSON.JSON.Parse(File.ReadAllText(n_file, Encoding.UTF8))) {
					cache.Add((T)prop.dict2dbt_obj((Dictionary<string, object>)d));
				}
				return;
			}
			using(var con = new OdbcConnection(constr)) {
				con.Open();
				// The cache is filled before the file is written, so a failing database read
				// leaves the previous file untouched.
				prop.step_rec<T>(con, rec => { cache.Add(rec); return false; }, "", "`" + to_db_.cn_id + "`");
			}
			// GetFullPath first: for a bare file name GetDirectoryName would return "", and
			// CreateDirectory throws on "".
			Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(n_file)));
			File.WriteAllText(n_file, fastJSON.JSON.ToNiceJSON(cache.Select(rec => rec.as_dict()).ToList()), Encoding.UTF8);
		}
	}
}
