/*
 * Runs a calculator script one line at a time and logs each evaluated line with the constant
 * values it read and its result. calc first handles lines starting with '#': "#macro" … "#end"
 * records lines into a named macro, "##name" replays one, "#result" adds a to_calc_extra_result to
 * l_result, and any other '#' line goes to the f_calc_extra callback. Ordinary lines are split
 * into an optional "target :=", an expression and a trailing "//" comment. The expression is
 * compiled through o_calc into a Func<Dim> and run. An assigned result is registered in o_calc's
 * local dictionary so later lines can read it, which makes the order of calc calls significant.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;



namespace ns_tools {
public class to_calc_logger {

	public const string rcs_info = "$URL: https://203.0.113.21:3793/svn/belredex_cs/HWT/trunk/tools/calc_log.cs $$Revision: 3509 $$Date: 2021-10-11 09:59:15 +0200 (Mo, 11 Okt 2021) $$Author: Rolf $$Id: calc_log.cs 3509 2021-10-11 07:59:15Z Rolf $";

	/// <summary>
	/// o_calc's local_dict is the variable store shared by the register_* methods and by every
	/// expression that calc compiles.
	/// </summary>
	public to_calc o_calc = new to_calc();
	public List<to_calc_log_entry> l_log = new List<to_calc_log_entry>();

	public int line_nr = 0; //index of next line	
	/// <summary>
	/// Set by calc to the position in the line, after any "//" comment is cut off, where the
	/// trimmed expression begins. For "a := 2*b", ":=" is at 2, giving 4; the remainder " 2*b" has
	/// length 4, so 8; after trimming it has length 3, so the result is 5, the position of '2'.
	/// </summary>
	public int expr_ofs = 0;

	/// <summary>
	/// While true, calc stores each incoming line in current_macro instead of evaluating it, until
	/// a line starting with "#end" arrives.
	/// </summary>
	public bool defining_macro = false;
	public to_calc_macro current_macro = null;

	/// <summary>
	/// Keyed by the trimmed text after "#macro". Defining the same name again replaces the earlier
	/// macro.
	/// </summary>
	public Dictionary<string, to_calc_macro> l_macro = new Dictionary<string, to_calc_macro>();
	/// <summary>
	/// One entry is added for each "#result" line, in the order the lines are processed.
	/// </summary>
	public List<to_calc_extra_result> l_result = new List<to_calc_extra_result>();

	public object extra_obj = null;

	/// <summary>
	/// Receives '#' lines that none of the built-in directives match. While it is null, such lines
	/// are dropped and calc returns null.
	/// </summary>
	public Action<to_calc_logger, string, string, bool, int> f_calc_extra = null; //f(expr, comment, do_log, line_nr) user f for extra commands

	public void register_obj<T>(T obj,  string prefix = "") {
		// The dictionary is created lazily on the first object registration, so objects can be
		// registered before anything else.
		if (o_calc.local_dict == null) { o_calc.local_dict = new Dictionary<string, to_calc.tle_calc>(); }
		to_calc.register_obj<T>(o_calc.local_dict, obj, prefix);
	}

	public void register_var(Type t, string n, object v) {
		to_calc.register_var(o_calc.local_dict, t, n, v);
	}

	public void register_var(string n, object v) {
		// The type is taken from the runtime value, so v must not be null: GetType on a null
		// reference throws NullReferenceException.
		Type t = v.GetType();
		to_calc.register_var(o_calc.local_dict, t, n, v);
	}

	public void comment(string s, int my_line_nr = (-1)) {
		// Adds a text-only entry with empty expr and values, so free comments can sit between
		// calculation lines in the log.
		l_log.Add(new to_calc_log_entry { line_nr = my_line_nr, expr = "", values = "", comment = s });
	}

	/// <summary>
	/// Returns the evaluated Dim, or null for directive lines and blank expressions. my_line_nr is
	/// zero-based; -1 means no line number.
	/// </summary>
	public Dim calc(string expr, string comment = "", bool do_log = true,  int my_line_nr = (-1)) {
		try { 
		if (defining_macro) {
			// "#end" is only checked while a macro is being defined. Outside a macro it falls
			// through to the generic '#' branch.
			if (expr.StartsWith("#end")) { 
				defining_macro = false;
			}else{
				// Stored lines are kept as raw text, including any nested "##" or "#macro" lines.
				// They are only interpreted when the macro is replayed.
				current_macro.l_content.Add(expr);
			}
			return null;
		}else if (expr.StartsWith("#macro")) { 
			defining_macro = true;
			string name = (ts_tools.substring(expr, 6)).Trim();
			current_macro = new to_calc_macro();
			current_macro.line_nr = my_line_nr;
			l_macro[name] =  current_macro; 
			return null;
		}else if (expr.StartsWith("##")) { 
			string name = (ts_tools.substring(expr, 2)).Trim();

			int ln = 0;
			// An unknown macro name makes the dictionary indexer throw KeyNotFoundException, which
			// the catch below logs and rethrows.
			to_calc_macro cm= l_macro[name];
			foreach (string s in cm.l_content) {
				this.calc(s, "", do_log,  cm.line_nr +ln);
				ln++;
			}
			return null;
		}else if (expr.StartsWith("#result")) {
			string sub = ts_tools.substring(expr, 7);
			// The text after "#result" is split into name=value parameters. Unknown names are
			// skipped, and fields that are not given keep their defaults.
			List<string> l = ts_tools.split_paramstr(sub);
			to_calc_extra_result cer = new to_calc_extra_result();
			foreach (string param in l) { 
				string name;
				string value;
				ts_tools.split_arg(param, out name, out value);
				switch (name) { 
				case to_calc_extra_result.cn_var_name: cer.var_name = value.Trim(); break;
				case to_calc_extra_result.cn_dim: cer.dim = value.Trim(); break;
				case to_calc_extra_result.cn_title: cer.title = value.Trim(); break;
				case to_calc_extra_result.cn_category: cer.category = value.Trim(); break;
				case to_calc_extra_result.cn_priority: cer.priority = ts_tools.s2i(value); break;
				case to_calc_extra_result.cn_query_user_level: cer.query_user_level = (tq_query_level)ts_tools.s2i(value); break;
				case to_calc_extra_result.cn_usage: cer.usage = (tq_extra_usage)ts_tools.s2i(value); break;
				case to_calc_extra_result.cn_usage_from: cer.usage_from = value.Trim(); break;
				// Any non-zero integer counts as true.
				case to_calc_extra_result.cn_active: cer.active = (ts_tools.s2i(value) != 0)? true:false; break;
				}
			}
			l_result.Add(cer);
			return null;
		}else if (expr.StartsWith("#")) {
			if (f_calc_extra != null) { 
				f_calc_extra(this, expr, comment, do_log,  my_line_nr);
			}
			return null;
		}
		
		//-------
		SortedDictionary<string, Dim> l_var = new SortedDictionary<string, Dim>();
		// The callback is replaced on every call and captures this call's l_var. It records only
		// constant entries, and the SortedDictionary lists each name once, in alphabetical order,
		// in the explanation.
		o_calc.f_signal_dict_access  = (s, v) => {
			 to_calc.tle_calc_const vc = v as to_calc.tle_calc_const;
			if ((null != vc)&&(v.kind == to_calc.tq_kind._constant)) { 
				 l_var[s] = vc.value;
			}
		};

			// Everything after the first "//" is moved into the comment. Any "//" inside the
			// expression text is therefore also treated as a comment start.
			int idx_com = expr.IndexOf("//");	if (idx_com >= 0) {
				comment = ts_tools.concat_word(ts_tools.substring(expr, idx_com+2).Trim(), comment);
				expr = ts_tools.substring(expr, 0, idx_com);
			}

			// Only the first ":=" splits the line. The trimmed text before it becomes the target
			// variable name.
			int idx_asg = expr.IndexOf(":=");
			string res;
			string expr2;
			if (idx_asg >= 0) {
				res = ts_tools.substring(expr, 0, idx_asg).Trim();
				expr2 = ts_tools.substring(expr, idx_asg + 2);
				this.expr_ofs = idx_asg + 2;
			}else {
				res = "";
				expr2 = expr;
				this.expr_ofs = 0;
			}
			// Adds the untrimmed length and then subtracts the length after TrimStart, so expr_ofs
			// moves past exactly the leading blanks.
			this.expr_ofs += expr2.Length;
			expr2 = expr2.TrimStart();
			this.expr_ofs -= expr2.Length;
			expr2 = expr2.TrimEnd();
		
			string explanation = "";
			Dim result;
			// A line holding only a target or a comment evaluates nothing. It is still logged,
			// with empty values, and returns null.
			if (expr2 == "") {
				result = null;
			}else { 
				Expression e = o_calc.calc(expr2);
				Expression<Func<Dim>> lambda = Expression.Lambda<Func<Dim>>(e);
				// Compile(true) asks for the expression tree to be interpreted rather than
				// compiled to IL, where the runtime supports it.
				Func<Dim> f = lambda.Compile(true);
				Dim vv = f();
				result = vv;
				// Builds text such as "a=2, b=3  =>  x=5" from the constants read and the result.
				foreach (var x in l_var) { 
					explanation += (explanation=="")? "": ", ";
					explanation += fmt_name_dim(x.Key, x.Value);
				}
				if (res == "") {
					explanation += "  =>  " + fmt_dim(result);
				}else { 
					explanation += "  =>  " + fmt_name_dim(res, result);
					// Registration happens after evaluation, so a line like "x := x + 1" reads the
					// previous value of x before overwriting it.
					register_var(res, result);
				}

			}
			// With do_log false, the line is still evaluated and any assignment is still
			// registered. Only the log entry is skipped.
			if (do_log) { 
				l_log.Add(new to_calc_log_entry { line_nr = my_line_nr, expr = expr.Trim(), values = explanation.Trim(), comment = comment });
			}
			return result;

		}catch (Exception ex) {
			ts_tools.comment_ex(ex, "to_calc_logger.calc: " + ts_tools.add_quotes(expr));
			// A bare throw rethrows the same exception with its original stack after it has been
			// reported.
			throw;
		}
	}


	static public string fmt_name_dim(string res, Dim result) {
		return res + "=" + fmt_dim(result);
	}

	static public string fmt_dim(Dim v) { 
		return v.ToString();
	}
}


public class to_calc_log_entry { 
	public int line_nr;
	/// <summary>
	/// Converts the zero-based line_nr for display. An entry with no line number (-1) shows as 0.
	/// </summary>
	public int display_line_nr => line_nr + 1;
	public string expr { get; set; }
	public string values { get; set; }
	public string comment { get; set; }
} 

/// <summary>
/// Line number of the "#macro" line, plus the raw lines recorded until "#end".
/// </summary>
public class to_calc_macro { 
	public int line_nr;
	public List<string> l_content = new List<string>();
}


/// <summary>
/// A declared extra result. The cn_* constants serve both as parameter names in "#result" lines and
/// as the keys used by as_dict and extract_dict.
/// </summary>
public class to_calc_extra_result : ti_copy_from, ti_ini_dict {

	public const string cn_title = "title";
	public const string cn_var_name = "var_name";
	public const string cn_category = "category";
	public const string cn_priority = "priority";
	public const string cn_dim = "dim";
	public const string cn_value = "value";
	public const string cn_query_user_level = "query_user_level";
	public const string cn_usage = "usage";
	public const string cn_usage_from = "usage_from";
	public const string cn_active = "active";

	public string title = "";
	public string var_name = "";
	public string category= "";
	public int priority= -1;
	public string dim ="";
	public Dim value; //as used in execution


	public tq_query_level query_user_level = tq_query_level.query_always;

	public tq_extra_usage usage = tq_extra_usage.extra;
	public string usage_from = "";
	public bool active = true;

	public void copy_from(object src0) {
		// src0 must be a to_calc_extra_result. Otherwise "as" yields null and the first field
		// access throws NullReferenceException.
		to_calc_extra_result src = src0 as to_calc_extra_result;
		title = src.title;

		var_name = src.var_name;
		category = src.category;
		priority = src.priority;
		dim = src.dim;
		value = src.value;

		query_user_level = src.query_user_level;
		usage = src.usage;
		usage_from = src.usage_from;
		active = src.active;
	}


	public Dictionary<string, object> as_dict() {
		var d = new Dictionary<string, object>();
		d.set_dict(cn_title, this.title);
		d.set_dict(cn_var_name, this.var_name);
		d.set_dict(cn_category, this.category);
		d.set_dict(cn_priority, this.priority);
		d.set_dict(cn_dim, this.dim);
		// The value is written only when set, as a plain number converted through the unit in dim.
		if (value != null) { 
			d.set_dict(cn_value, Dim_tools.undim(value, dim));
		}
		d.set_dict(cn_query_user_level, (int)(this.query_user_level));
		d.set_dict(cn_usage, (int)(this.usage));
		d.set_dict(cn_usage_from, this.usage_from);
		d.set_dict(cn_active, this.active);
		return d;
	}

	public void extract_dict(Dictionary<string, object> d) {
		int ii = 0;
		double dd = 0;
		d.try_get_dict(cn_title, ref this.title);
		d.try_get_dict(cn_var_name, ref this.var_name);
		d.try_get_dict(cn_category, ref this.category);
		d.try_get_dict(cn_priority, ref this.priority);
		d.try_get_dict(cn_dim, ref this.dim);

		// This is read after dim, so redim uses the unit just loaded from the same dictionary
		// rather than the previous one.
		if (d.try_get_dict(cn_value, ref dd)) { this.value = Dim_tools.redim( dd, dim); }


		// The enums travel as integers. ii is reused for both reads, and each cast happens only
		// when that key was found.
		if (d.try_get_dict(cn_query_user_level, ref ii)) { this.query_user_level = (tq_query_level)ii; }
		if (d.try_get_dict(cn_usage, ref ii)) { this.usage = (tq_extra_usage)ii; }
		d.try_get_dict(cn_usage_from, ref this.usage_from);
		d.try_get_dict(cn_active, ref this.active);
	}
}



} //end of namespace
