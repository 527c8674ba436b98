/*
 * Compiles formula and script texts into LINQ expression trees over Dim and then into delegates.
 * to_parser reads the text by recursive descent: script, statement, one optional comparison, sums,
 * products, unary minus with ^, and atoms. Each name is resolved while compiling against the :=
 * locals, the delegate parameters, the context's local_dict, functions, pi and finally the unit
 * tables of dimensions. Calls go to iff, local one-argument functions, signatures in the local and
 * global function dictionaries, the to_builtin methods, or table interpolation. A global function
 * whose body is a script runs through Calculator, which compiles that script again with s2expr and
 * caches the result.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;

namespace ns_tools {

	/// <summary>
	/// The compiler of unit-aware formulas: numbers, unit names as constants (2.01*mm), + - * / ^, comparisons,
	/// iff(c; a; b), the usual math functions, parameters x, y, z of a compiled delegate, registered variables and
	/// record fields, functions by name and parameter count, and the global 1-D and 2-D tables
	/// (table.column(x) interpolates a column over the first one, table(x, y) a 2-D table). Statements are separated by
	/// ';' or line ends, "name := expr" keeps a value for the following statements, "//" starts a comment; the value
	/// of a script is that of its last statement. Arguments are separated by ',' or ';'.
	/// </summary>
	public class to_calc {

		/// <summary>
		/// identifier accepts only _constant entries as values, and call uses a _function_1 entry
		/// only when it is given exactly one argument.
		/// </summary>
		public enum tq_kind { _constant, _function_1 }

		public abstract class tle_calc {
			public abstract tq_kind kind { get; }
		}

		public class tle_calc_const : tle_calc {
			public Dim value;
			public override tq_kind kind => tq_kind._constant;
		}

		public class tle_calc_f_1 : tle_calc {
			public Func<Dim, Dim> f;
			public override tq_kind kind => tq_kind._function_1;
		}

		/// <summary> a column of a global table, its values in the unit dim </summary>
		public class to_column {
			/// <summary>
			/// The unit text that interpolate hands to Dim_tools.undim or Dim_tools.redim; x is
			/// read in the first column's unit, and the result is given in the chosen column's
			/// unit.
			/// </summary>
			public string dim = "";
			public List<double> l = new List<double>();
		}

		public class to_table {
			public Dictionary<string, to_column> l_column = new Dictionary<string, to_column>();
		}

		/// <summary> a 2-D table: l[row][column] over the column heads l_x (unit dim_x) and the row heads l_y (unit dim_y) </summary>
		public class to_table_2d {
			public List<double> l_x = new List<double>();
			public List<double> l_y = new List<double>();
			public List<List<double>> l = new List<List<double>>();
			public string dim_x = "";
			public string dim_y = "";
			public string dim = "";
		}

		/// <summary>
		/// Keyed by table name; the parser finds "table.column(x)" by splitting the name at its
		/// last dot.
		/// </summary>
		public static readonly Dictionary<string, to_table> global_table_dict = new Dictionary<string, to_table>();
		public static readonly Dictionary<string, to_table_2d> global_table_2d_dict = new Dictionary<string, to_table_2d>();
		/// <summary>
		/// Lookups build a key holding only name and nr_par and take the stored entry, which
		/// carries the body f, src_dim, res_dim and the cached Calculator ec.
		/// </summary>
		public static readonly Dictionary<to_function_signature, to_function_signature> global_function_dict = new Dictionary<to_function_signature, to_function_signature>();

		/// <summary>
		/// Constant values are copied into the expression tree when the formula is compiled, so
		/// changing an entry later does not change a delegate that is already compiled.
		/// </summary>
		public Dictionary<string, tle_calc> local_dict = new Dictionary<string, tle_calc>();
		/// <summary>
		/// Searched before global_function_dict, so a local entry with the same name and parameter
		/// count is found first.
		/// </summary>
		public Dictionary<to_function_signature, to_function_signature> local_function_dict = new Dictionary<to_function_signature, to_function_signature>();

		/// <summary> told of every entry of local_dict that a formula reads </summary>
		public Action<string, tle_calc> f_signal_dict_access;

		#region entry points
		/// <summary> compiles a formula of nr_par parameters (x, y, z) into a delegate such as Func&lt;Dim, Dim&gt; </summary>
		public static TDelegate s2expr<TDelegate>(int nr_par, string expr, to_calc ctx = null) where TDelegate : Delegate {
			// With up to three parameters their names are x, y, z; beyond that they are x1, x2,
			// and so on, and identifier matches them by these names.
			var a_par = Enumerable.Range(0, nr_par).Select(i => Expression.Parameter(typeof(Dim), par_name(i, nr_par))).ToArray();
			// Without a context, a fresh to_calc has empty local dictionaries, so only globals,
			// builtins, pi and units resolve.
			Expression body = new to_parser(ctx ?? new to_calc(), expr, a_par).parse_script();
			var t_res = typeof(TDelegate).GetMethod("Invoke").ReturnType;
			// For a delegate returning double, the block's Dim is converted by Dim.dim2r.
			if (t_res == typeof(double)) body = Expression.Call(body, typeof(Dim).GetMethod(nameof(Dim.dim2r)));
			return Expression.Lambda<TDelegate>(body, a_par).Compile();
		}

		/// <summary> the value of a formula or a unit text such as "kg/s" or "W/(m2*K)" </summary>
		public static Dim s2rx(string expr) {
			// Compiles anew on every call. A unit text works because '*', '/' and brackets are
			// read as operators and each name falls back to the unit table; "W/(m2*K)" becomes
			// W/(m2*K) with the factors from l_dim.
			return s2expr<Func<Dim>>(0, expr)();
		}

		/// <summary> the expression of a formula without parameters in this context </summary>
		public Expression calc(string expr) {
			return new to_parser(this, expr, new ParameterExpression[0]).parse_script();
		}

		public static string par_name(int i, int nr_par) {
			// For example, i=1 with nr_par=2 gives "y"; i=1 with nr_par=4 gives "x2".
			return nr_par <= 3 ? "xyz".Substring(i, 1) : "x" + (i + 1);
		}
		#endregion

		#region variables
		public static void register_var(Dictionary<string, tle_calc> dict, Type t, string name, object value) {
			Dim d = as_dim(value);
			// A null value passes and stores a constant without a value; any other value that
			// as_dim rejects throws. t is used only in the message.
			if (d is null && value != null) {
				throw new ts_tools.to_exception(ts_tools.e_par_illegal, "to_calc.register_var: " + name + " of type " + t.Name + " is not a number");
			}
			dict[name] = new tle_calc_const { value = d };
		}

		/// <summary> the numeric fields and properties of obj as variables "prefix.name" (or "name" without a prefix) </summary>
		public static void register_obj<T>(Dictionary<string, tle_calc> dict, T obj, string prefix) {
			if (obj == null) return;
			string head = string.IsNullOrEmpty(prefix) ? "" : prefix + ".";
			const BindingFlags flags = BindingFlags.Public | BindingFlags.Instance;
			var t = obj.GetType();
			// Public instance fields plus readable properties that take no index argument; both
			// are read through closures only in the loop below.
			var members = t.GetFields(flags).Select(f => (f.Name, f.FieldType, (Func<object>)(() => f.GetValue(obj))))
				.Concat(t.GetProperties(flags).Where(p => p.CanRead && p.GetIndexParameters().Length == 0)
					.Select(p => (p.Name, p.PropertyType, (Func<object>)(() => p.GetValue(obj)))));
			foreach (var (name, type, get) in members) {
				if (!is_number_type(type)) continue;
				object v;
				try {
					// A getter that throws, wrapped by reflection, skips that member instead of
					// stopping the registration.
					v = get();
				} catch (TargetInvocationException) {
					continue;
				}
				// Null values are skipped, and existing names are overwritten; with prefix "betr",
				// a field n_l becomes "betr.n_l".
				if (v != null) dict[head + name] = new tle_calc_const { value = as_dim(v) };
			}
		}

		static bool is_number_type(Type t) {
			t = Nullable.GetUnderlyingType(t) ?? t;
			// Nullable types are unwrapped first. bool and decimal count as numbers, while char
			// and the pointer-sized integers do not.
			return t == typeof(Dim) || t == typeof(bool) || (t.IsPrimitive && t != typeof(char) && t != typeof(IntPtr) && t != typeof(UIntPtr)) || t == typeof(decimal);
		}

		static Dim as_dim(object v) {
			switch (v) {
				case null: return null;
				case Dim d: return d;
				// bool becomes 1 or 0, the same encoding the comparisons and iff use.
				case bool b: return b ? 1 : 0;
				// string must be caught here because it also implements IConvertible and would
				// otherwise reach the conversion below.
				case string _: return null;
				case IConvertible c: return c.ToDouble(CultureInfo.InvariantCulture);
				default: return null;
			}
		}
		#endregion

		#region global functions and tables
		public static Func<Dim, Dim> get_global_function_1(string name) {
			var sig = find_global(name, 1);
			// The signature is looked up when this getter runs, so an unknown name or parameter
			// count throws here rather than when the returned delegate is called.
			return x => invoke_signature(sig, new[] { x });
		}

		public static Func<Dim, Dim, Dim> get_global_function_2(string name) {
			var sig = find_global(name, 2);
			return (x, y) => invoke_signature(sig, new[] { x, y });
		}

		public static Func<Dim, Dim, Dim, Dim> get_global_function_3(string name) {
			var sig = find_global(name, 3);
			return (x, y, z) => invoke_signature(sig, new[] { x, y, z });
		}

		static to_function_signature find_global(string name, int nr_par) {
			if (!global_function_dict.TryGetValue(new to_function_signature { name = name, nr_par = nr_par }, out var sig)) {
				throw new ts_tools.to_exception(ts_tools.e_calc_ill_sym, "Global function " + name + " with " + nr_par + " parameters is unknown");
			}
			return sig;
		}

		/// <summary> calls a function: its delegate, or its script through its Calculator </summary>
		public static Dim invoke_signature(to_function_signature sig, Dim[] a) {
			// Delegates of 0 to 3 Dim parameters are called directly. Any other delegate goes
			// through DynamicInvoke, and its result is converted by as_dim.
			switch (sig.f) {
				case Func<Dim> f0: return f0();
				case Func<Dim, Dim> f1: return f1(a[0]);
				case Func<Dim, Dim, Dim> f2: return f2(a[0], a[1]);
				case Func<Dim, Dim, Dim, Dim> f3: return f3(a[0], a[1], a[2]);
				case Delegate d: return as_dim(d.DynamicInvoke(a.Cast<object>().ToArray()));
				case string _:
					// A script body gets one Calculator, created on the first call and kept in
					// sig.ec so the compiled script is reused.
					if (sig.ec == null) sig.ec = new Calculator();
					return sig.ec.eval(sig, a);
				default:
					throw new ts_tools.to_exception(ts_tools.e_calc_err, "Function " + sig + " has no body");
			}
		}

		public static Dim interpolate(to_table table, string column, Dim x) {
			// The first entry of l_column serves as the x axis.
			var c_x = table.l_column.Values.First();
			var c_y = table.l_column[column];
			// x becomes a plain number in the x column's unit, and the y column's count bounds the
			// interpolation.
			double v = ts_tools.interpol_linear_inner(Dim_tools.undim(x, c_x.dim), i => c_x.l[i], i => c_y.l[i], c_y.l.Count);
			return Dim_tools.redim(v, c_y.dim);
		}

		public static Dim interpolate_2d(to_table_2d table, Dim x, Dim y) {
			double vx = Dim_tools.undim(x, table.dim_x), vy = Dim_tools.undim(y, table.dim_y);
			// Interpolates first along the row heads; the value of each row is itself interpolated
			// along the column heads at vx. For vy between l_y[0] and l_y[1], rows 0 and 1 are
			// each interpolated at vx, and the two results are blended.
			double v = ts_tools.interpol_linear_inner(vy, i => table.l_y[i],
				i => ts_tools.interpol_linear_inner(vx, j => table.l_x[j], j => table.l[i][j], table.l_x.Count), table.l_y.Count);
			return Dim_tools.redim(v, table.dim);
		}
		#endregion

		#region the functions of the language
		static class to_builtin {
			public static Dim is_zero(Dim x) => x.is_zero() ? 1 : 0;
			public static Dim pow2(Dim x) => x * x;
			public static Dim pow3(Dim x) => x * x * x;
			public static Dim pow(Dim x, Dim y) => power(x, y);
			public static Dim sqrt(Dim x) => x.root(2);
			public static Dim root2(Dim x) => x.root(2);
			public static Dim root3(Dim x) => x.root(3);
			public static Dim root(Dim x, Dim n) => x.root(ts_tools.round_i(n.dim2r()));
			public static Dim abs(Dim x) => x.abs();
			public static Dim sgn(Dim x) => x.sgn();
			public static Dim exp(Dim x) => Math.Exp(x.dim2r());
			public static Dim ln(Dim x) => Math.Log(x.dim2r());
			public static Dim log10(Dim x) => Math.Log10(x.dim2r());
			public static Dim sin(Dim x) => Math.Sin(x.dim2r());
			public static Dim cos(Dim x) => Math.Cos(x.dim2r());
			public static Dim tan(Dim x) => Math.Tan(x.dim2r());
			public static Dim atan(Dim x) => Math.Atan(x.dim2r());
			public static Dim tanh(Dim x) => Math.Tanh(x.dim2r());
			public static Dim floor(Dim x) => Math.Floor(x.dim2r());
			public static Dim ceil(Dim x) => Math.Ceiling(x.dim2r());
			public static Dim round(Dim x) => Math.Round(x.dim2r());
			public static Dim as_celsius(Dim t) => t.as_celsius();
			public static Dim celsius(Dim c) => Dim_tools.celsius(c.dim2r());
			public static Dim min(Dim[] a) => Dim_tools.min(a);
			public static Dim max(Dim[] a) => Dim_tools.max(a);
			public static Dim mean(Dim[] a) => Dim.mean(a);
		}

		/// <summary>
		/// ToDictionary throws on a repeated key, so every method name in to_builtin must be
		/// unique, with no overloads.
		/// </summary>
		static readonly Dictionary<string, MethodInfo> d_builtin = typeof(to_builtin).GetMethods(BindingFlags.Public | BindingFlags.Static).ToDictionary(m => m.Name);

		/// <summary> x^y: y is dimensionless; a dimensional x takes whole powers and roots </summary>
		public static Dim power(Dim x, Dim y) {
			double n = y.dim2r();
			// A dimensionless base takes any real exponent.
			if (x.is_dimensionless) return Math.Pow(x.dim2r(), n);
			if (n == Math.Round(n)) return x.pow((int)n);
			double r = 1 / n;
			// A reciprocal of a whole number counts as a root: for m2^0.5, r is 2 and the result
			// is m; for m^1.5, r is 0.667 and the call throws.
			if (Math.Abs(r - Math.Round(r)) < 1e-9) return x.root((int)Math.Round(r));
			throw new ts_tools.to_exception(ts_tools.e_calc_err, "No power " + n + " of " + x);
		}

		static Dim as_truth(bool b) => b ? 1 : 0;
		/// <summary>
		/// Any non-zero value counts as true.
		/// </summary>
		static bool is_true(Dim c) => !c.is_zero();
		#endregion

		#region parser
		/// <summary>
		/// One instance reads one text once. pos is the cursor, depth counts open brackets so that
		/// line ends inside them are blanks and not statement ends, and d_local holds the :=
		/// variables of the block.
		/// </summary>
		class to_parser {
			readonly to_calc ctx;
			readonly string s;
			readonly ParameterExpression[] a_par;
			readonly Dictionary<string, ParameterExpression> d_local = new Dictionary<string, ParameterExpression>();
			int pos;
			int depth;

			public to_parser(to_calc ctx, string s, ParameterExpression[] a_par) {
				this.ctx = ctx;
				this.s = s ?? "";
				this.a_par = a_par;
			}

			ts_tools.to_exception error(ts_tools.tn_exception nr, string msg) {
				return new ts_tools.to_exception(nr, msg + " at " + pos + " in " + ts_tools.add_quotes(s));
			}

			void skip_blank() {
				while (pos < s.Length) {
					char c = s[pos];
					// A "//" comment runs up to the line end but leaves the '\n' in place, so the
					// line end still ends the statement.
					if (c == '/' && pos + 1 < s.Length && s[pos + 1] == '/') {
						while (pos < s.Length && s[pos] != '\n') pos++;
					} else if (c == ' ' || c == '\t' || c == '\r' || (c == '\n' && depth > 0)) {
						pos++;
					} else {
						return;
					}
				}
			}

			bool take(string op) {
				skip_blank();
				// take checks a literal at pos. A short operator also matches the start of a
				// longer one, which is why callers try the longer ones first.
				if (string.CompareOrdinal(s, pos, op, 0, op.Length) != 0) return false;
				pos += op.Length;
				return true;
			}

			bool at_end_of_statement() {
				skip_blank();
				return pos >= s.Length || s[pos] == ';' || s[pos] == '\n';
			}

			public Expression parse_script() {
				var l_expr = new List<Expression>();
				while (true) {
					// Empty statements, such as ";;" or blank lines, add nothing.
					if (!at_end_of_statement()) l_expr.Add(parse_statement());
					skip_blank();
					if (pos >= s.Length) break;
					if (s[pos] == ';' || s[pos] == '\n') pos++;
					else throw error(ts_tools.e_calc_no_eof, "Unexpected " + s[pos]);
				}
				if (l_expr.Count == 0) throw error(ts_tools.e_calc_atom, "Empty formula");
				// The Block declares the := variables, and its value is that of the last
				// statement.
				return Expression.Block(typeof(Dim), d_local.Values, l_expr);
			}

			Expression parse_statement() {
				int start = pos;
				skip_blank();
				if (is_name_start(pos)) {
					string name = read_name();
					// For "a := 2*mm; a*3", the first statement stores a, and the second statement
					// reads it through d_local.
					if (take(":=")) {
						var rhs = parse_expr();
						if (!d_local.TryGetValue(name, out var v)) d_local[name] = v = Expression.Variable(typeof(Dim), name);
						return Expression.Assign(v, rhs);
					}
				}
				// When no ":=" follows, the name is read again as the start of an expression.
				pos = start;
				return parse_expr();
			}

			Expression parse_expr() {
				var a = parse_sum();
				// "<=", ">=", "<>" and "!=" come before "<", ">" and "=" so they are not split.
				// Only one comparison is taken, so in "a<b<c" the "<c" is left for parse_script,
				// which rejects it.
				foreach (var op in new[] { "<=", ">=", "<>", "!=", "==", "<", ">", "=" }) {
					if (take(op)) {
						var b = parse_sum();
						Expression cmp;
						switch (op) {
							case "<=": cmp = Expression.LessThanOrEqual(a, b); break;
							case ">=": cmp = Expression.GreaterThanOrEqual(a, b); break;
							case "<": cmp = Expression.LessThan(a, b); break;
							case ">": cmp = Expression.GreaterThan(a, b); break;
							case "<>": case "!=": cmp = Expression.NotEqual(a, b); break;
							default: cmp = Expression.Equal(a, b); break;
						}
						// The truth value of the comparison becomes a Dim of 1 or 0.
						return Expression.Call(typeof(to_calc).GetMethod(nameof(as_truth), BindingFlags.NonPublic | BindingFlags.Static), cmp);
					}
				}
				return a;
			}

			Expression parse_sum() {
				var a = parse_product();
				while (true) {
					// The loop folds to the left, so "a-b-c" is (a-b)-c.
					if (take("+")) a = Expression.Add(a, parse_product());
					else if (take("-")) a = Expression.Subtract(a, parse_product());
					else return a;
				}
			}

			Expression parse_product() {
				var a = parse_unary();
				while (true) {
					if (take("*")) a = Expression.Multiply(a, parse_unary());
					else if (take("/")) a = Expression.Divide(a, parse_unary());
					else return a;
				}
			}

			Expression parse_unary() {
				// Unary minus encloses the power, so "-x^2" is -(x^2).
				if (take("-")) return Expression.Negate(parse_unary());
				if (take("+")) return parse_unary();
				var a = parse_atom();
				if (take("^")) {
					// The exponent is parsed by parse_unary, which makes ^ right-associative:
					// "2^3^2" is 2^(3^2), and "2^-1" is allowed.
					a = Expression.Call(typeof(to_calc).GetMethod(nameof(power)), a, parse_unary());
				}
				return a;
			}

			Expression parse_atom() {
				skip_blank();
				if (pos >= s.Length) throw error(ts_tools.e_calc_atom, "Operand expected");
				char c = s[pos];
				if (c == '(') {
					pos++;
					depth++;
					var a = parse_expr();
					depth--;
					if (!take(")")) throw error(ts_tools.e_calc_br_cl, "')' expected");
					return a;
				}
				if (char.IsDigit(c) || c == '.') return parse_number();
				if (is_name_start(pos)) {
					string name = read_name();
					if (take("(")) {
						depth++;
						var args = new List<Expression>();
						if (!take(")")) {
							// Both ',' and ';' separate arguments; inside the brackets ';' does
							// not end a statement.
							do { args.Add(parse_expr()); } while (take(",") || take(";"));
							if (!take(")")) throw error(ts_tools.e_calc_br_cl, "')' expected after the arguments of " + name);
						}
						depth--;
						return call(name, args);
					}
					return identifier(name);
				}
				// For example, "( )" reaches here with ')' and reports a bracket error.
				throw error(c == ')' ? ts_tools.e_calc_br_op : ts_tools.e_calc_ill_sym, "Unexpected " + c);
			}

			Expression parse_number() {
				int start = pos;
				// Hex numbers after "0x" and '_' digit separators are left for ts_tools.simple_s2r
				// to read.
				if (string.CompareOrdinal(s, pos, "0x", 0, 2) == 0) {
					pos += 2;
					while (pos < s.Length && Uri.IsHexDigit(s[pos]) || pos < s.Length && s[pos] == '_') pos++;
				} else {
					while (pos < s.Length && (char.IsDigit(s[pos]) || s[pos] == '_' || s[pos] == '.')) pos++;
					// An exponent letter is taken only when a digit, or a sign and then a digit,
					// follows, so in "3e" the number ends after "3".
					if (pos < s.Length && (s[pos] == 'e' || s[pos] == 'E') && pos + 1 < s.Length
						&& (char.IsDigit(s[pos + 1]) || ((s[pos + 1] == '-' || s[pos + 1] == '+') && pos + 2 < s.Length && char.IsDigit(s[pos + 2])))) {
						pos += 2;
						while (pos < s.Length && char.IsDigit(s[pos])) pos++;
					}
				}
				string text = s.Substring(start, pos - start);
				try {
					return Expression.Constant((Dim)ts_tools.simple_s2r(text));
				} catch (ts_tools.to_exception ex) {
					// The message names the number and the whole formula.
					throw new ts_tools.to_exception(ts_tools.e_calc_ill_nr, "Illegal number " + text + " in " + ts_tools.add_quotes(s), ex);
				}
			}

			bool is_name_start(int i) {
				if (i >= s.Length) return false;
				char c = s[i];
				// Unit names such as "°C", "%", "‰" and "€" can start a name.
				return char.IsLetter(c) || c == '_' || c == '°' || c == '%' || c == '‰' || c == '€';
			}

			string read_name() {
				int start = pos;
				pos++;
				while (pos < s.Length && (char.IsLetterOrDigit(s[pos]) || s[pos] == '_' || s[pos] == '.' || s[pos] == '°')) pos++;
				return s.Substring(start, pos - start);
			}

			Expression identifier(string name) {
				if (d_local.TryGetValue(name, out var v)) return v;
				var p = a_par.FirstOrDefault(x => x.Name == name);
				if (p != null) return p;
				if (ctx.local_dict != null && ctx.local_dict.TryGetValue(name, out var e)) {
					// Called when the formula is compiled, once for each occurrence of the name.
					ctx.f_signal_dict_access?.Invoke(name, e);
					if (e is tle_calc_const k) return Expression.Constant(k.value, typeof(Dim));
					throw error(ts_tools.e_calc_ill_sym, name + " is a function");
				}
				var sig = function(name, 0);
				if (sig != null) return call_signature(sig, new List<Expression>());
				if (name == "pi") return Expression.Constant((Dim)Math.PI);
				// Only the factor is used, so "20*°C" is 20 K, with no offset.
				if (dimensions.l_dim.TryGetValue(name, out var unit)) return Expression.Constant(unit.factor);
				try {
					// Covers names that are not in the table, such as "km2", which
					// dimensions.parse reads as km^2.
					return Expression.Constant(dimensions.parse(name));
				} catch (ts_tools.to_exception) {
					throw error(ts_tools.e_calc_ill_sym, "Unknown name " + name);
				}
			}

			to_function_signature function(string name, int nr_par) {
				var key = new to_function_signature { name = name, nr_par = nr_par };
				if (ctx.local_function_dict.TryGetValue(key, out var sig)) return sig;
				if (global_function_dict.TryGetValue(key, out sig)) return sig;
				return null;
			}

			Expression call_signature(to_function_signature sig, List<Expression> args) {
				// The signature object itself is a constant in the tree, and the arguments are
				// packed into a Dim array each time the call runs.
				return Expression.Call(typeof(to_calc).GetMethod(nameof(invoke_signature)), Expression.Constant(sig), Expression.NewArrayInit(typeof(Dim), args));
			}

			Expression call(string name, List<Expression> args) {
				if (name == "iff") {
					if (args.Count != 3) throw error(ts_tools.e_calc_comma, "iff needs 3 arguments");
					var test = Expression.Call(typeof(to_calc).GetMethod(nameof(is_true), BindingFlags.NonPublic | BindingFlags.Static), args[0]);
					// A Condition evaluates only the chosen branch.
					return Expression.Condition(test, args[1], args[2]);
				}
				// Taken only for a one-argument call; any other count falls through to the
				// signatures and builtins.
				if (ctx.local_dict != null && ctx.local_dict.TryGetValue(name, out var e) && e is tle_calc_f_1 f1 && args.Count == 1) {
					ctx.f_signal_dict_access?.Invoke(name, e);
					return Expression.Invoke(Expression.Constant(f1.f), args[0]);
				}
				var sig = function(name, args.Count);
				if (sig != null) return call_signature(sig, args);
				if (d_builtin.TryGetValue(name, out var m)) {
					var pars = m.GetParameters();
					// min, max and mean take one or more arguments as an array.
					if (pars.Length == 1 && pars[0].ParameterType == typeof(Dim[])) {
						if (args.Count == 0) throw error(ts_tools.e_calc_comma, name + " needs arguments");
						return Expression.Call(m, Expression.NewArrayInit(typeof(Dim), args));
					}
					if (pars.Length != args.Count) throw error(ts_tools.e_calc_comma, name + " needs " + pars.Length + " arguments");
					return Expression.Call(m, args);
				}
				// The two-argument case is tried before the split at the dot, so a 2-D table name
				// takes precedence.
				if (args.Count == 2 && global_table_2d_dict.TryGetValue(name, out var t2)) {
					return Expression.Call(typeof(to_calc).GetMethod(nameof(interpolate_2d)), Expression.Constant(t2), args[0], args[1]);
				}
				int dot = name.LastIndexOf('.');
				// "pipe.dp(x)" looks up table "pipe" and interpolates its column "dp".
				if (args.Count == 1 && dot > 0 && global_table_dict.TryGetValue(name.Substring(0, dot), out var t1) && t1.l_column.ContainsKey(name.Substring(dot + 1))) {
					return Expression.Call(typeof(to_calc).GetMethod(nameof(interpolate)), Expression.Constant(t1), Expression.Constant(name.Substring(dot + 1)), args[0]);
				}
				throw error(ts_tools.e_calc_ill_sym, "Unknown function " + name + " with " + args.Count + " arguments");
			}
		}
		#endregion
	}

	/// <summary>
	/// Runs the script of a global function (to_function_signature.f): the parameters become numbers in their units
	/// (src_dim, "°C; hPa; 1"), the script is compiled once, and a dimensionless result gets the unit res_dim.
	/// </summary>
	public class Calculator {
		/// <summary>
		/// One compiled delegate per Calculator, rebuilt whenever the text of sig.f differs from
		/// compiled_text.
		/// </summary>
		Func<Dim[], Dim> f_compiled;
		string compiled_text;

		public Dim eval(to_function_signature sig, Dim[] a) {
			string text = (string)sig.f;
			if (f_compiled == null || compiled_text != text) {
				f_compiled = compile(text, sig.nr_par);
				compiled_text = text;
			}
			// There is one unit per parameter, split at ';'. With "°C; hPa" and three arguments,
			// the third argument has no unit and passes unchanged.
			var units = (sig.src_dim ?? "").Split(';').Select(u => u.Trim()).ToArray();
			var p = new Dim[a.Length];
			for (int i = 0; i < a.Length; i++) {
				p[i] = (i < units.Length && units[i] != "") ? (Dim)Dim_tools.undim(a[i], units[i]) : a[i];
			}
			Dim r = f_compiled(p);
			if (string.IsNullOrWhiteSpace(sig.res_dim)) return r;
			// A dimensionless result is taken as a number in res_dim.
			if (r.is_dimensionless) return Dim_tools.redim(r.dim2r(), sig.res_dim);
			// A result that has a dimension is checked against the factor of res_dim; get_dim also
			// stores res_dim in l_dim when it is a compound text.
			Dim_tools.check_dim(r, dimensions.l_dim.get_dim(sig.res_dim).factor);
			return r;
		}

		static Func<Dim[], Dim> compile(string text, int nr_par) {
			switch (nr_par) {
				// s2expr is called without a context, so the script sees only x, y, z, its own :=
				// variables, global functions and tables, builtins, pi and units.
				case 0: { var f = to_calc.s2expr<Func<Dim>>(0, text); return a => f(); }
				case 1: { var f = to_calc.s2expr<Func<Dim, Dim>>(1, text); return a => f(a[0]); }
				case 2: { var f = to_calc.s2expr<Func<Dim, Dim, Dim>>(2, text); return a => f(a[0], a[1]); }
				case 3: { var f = to_calc.s2expr<Func<Dim, Dim, Dim, Dim>>(3, text); return a => f(a[0], a[1], a[2]); }
				default: throw new ts_tools.to_exception(ts_tools.e_calc_comma, "Global functions take up to 3 parameters");
			}
		}
	}
}
