/*
 * Builds SQL text fragments and runs ODBC reads and non-query commands, passing each through
 * optional static hooks that fire before the command is created, after it is created, after a
 * reader opens and after it finishes. to_db_prop holds one table's metadata: its SQL name and
 * create statement, its field list, and a property dictionary per field. Typed getters read that
 * metadata, and dotted field names are resolved through join descriptors. The same class runs
 * record-level SQL (existence check, create, select, count, delete) and stores long strings as
 * numbered fragment rows in separate tables. Each to_db_prop registers itself in a static map
 * keyed by the record type's full name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.Odbc;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;

namespace ns_tools
{
  /// <summary>
  /// Static SQL helpers and the hook points shared by every ODBC call made through odbc_read and
  /// odbc_action.
  /// </summary>
  public static class ts_db_tools
  {
    /// <summary>
    /// Seven fractional digits, so the round trip through sql_datetime and sql_get_datetime keeps
    /// full tick precision.
    /// </summary>
    public const string s_DateTime_format = "yyyy-MM-dd HH:mm:ss.fffffff";

    /// <summary>
    /// Null means no hook. When set, it runs before the OdbcCommand is constructed.
    /// </summary>
    public static Action<OdbcConnection, string> f_pre_odbc_command = null;

    /// <summary>
    /// Any exception thrown by the hook is swallowed, so a failing tracer cannot stop the command
    /// from running.
    /// </summary>
    public static void pre_odbc_command(OdbcConnection con, string s)
    {
      if (f_pre_odbc_command != null)
      {
        try
        {
          f_pre_odbc_command(con, s);
        }
        catch { ts_tools.nop(); }
      }
    }

    /// <summary>
    /// Runs after the OdbcCommand exists but before its transaction is assigned and before it
    /// executes.
    /// </summary>
    public static Action<OdbcConnection, string> f_in_odbc_command = null;

    public static void in_odbc_command(OdbcConnection con, string s)
    {
      if (f_in_odbc_command != null)
      {
        try
        {
          f_in_odbc_command(con, s);
        }
        catch { ts_tools.nop(); }
      }
    }

    /// <summary>
    /// Receives the exception the command threw, or null on success or when odbc_action's handler
    /// swallowed the error.
    /// </summary>
    public static Action<OdbcConnection, string, Exception> f_post_odbc_command = null;

    public static void post_odbc_command(OdbcConnection con, string s, Exception ex)
    {
      if (f_post_odbc_command != null)
      {
        try
        {
          f_post_odbc_command(con, s, ex);
        }
        catch { ts_tools.nop(); }
      }
    }

    /// <summary>
    /// Runs on the open reader before the caller's action. Any row this hook reads is no longer
    /// available to that action.
    /// </summary>
    public static Action<OdbcConnection, string, OdbcDataReader> f_in_odbc_reader = null;

    public static void in_odbc_reader(OdbcConnection con, string s, OdbcDataReader rdr)
    {
      if (f_in_odbc_reader != null)
      {
        try
        {
          f_in_odbc_reader(con, s, rdr);
        }
        catch { ts_tools.nop(); }
      }
    }

    /// <summary>
    /// Formats the value as it stands. DateTime.Kind is not consulted and no time-zone conversion
    /// happens.
    /// </summary>
    public static string sql_datetime(DateTime dt)
    {
      return dt.ToString(s_DateTime_format);
    }

    /// <summary>
    /// The text must match the format exactly, including all seven fraction digits. With
    /// AssumeUniversal and no AdjustToUniversal, the parsed value is treated as UTC and returned
    /// converted to local time. Null or malformed input yields the current UTC time instead of an
    /// error.
    /// </summary>
    public static DateTime sql_get_datetime(string s)
    {
      return DateTime.TryParseExact(s, s_DateTime_format,
        CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal, out var res) ? res : DateTime.UtcNow;
    }

    /// <summary>
    /// Builds a lexicographic "row after key" condition, walking from the last active relation to
    /// the first. With active relations a and b, b gives b.ge (or b.gt when greater is set), then a
    /// wraps it into "(a.eq AND (b.ge)) OR a.gt". Only the innermost relation uses ge; every outer
    /// one uses gt. Inactive entries are skipped, and an empty string comes back when none is
    /// active.
    /// </summary>
    public static string sql_concat_relation(to_sql_relation[] r, bool reverse, bool greater = false)
    {
      string cond = "";
      for (int i = r.Length - 1; i >= 0; i--)
      {
        if (!r[i].active) continue;
        if (cond == "")
        {
          cond = greater ? r[i].relation_gt(reverse) : r[i].relation_ge(reverse);
        }
        else
        {
          cond = $"({r[i].relation_eq()} AND ({cond})) OR {r[i].relation_gt(reverse)}";
        }
      }
      return cond;
    }

    /// <summary>
    /// Joins the non-blank parts, each wrapped in parentheses, with op placed only between them.
    /// For example, sql_op(" AND ", "a", "", "b") gives "(a) AND (b)". All-blank or no arguments
    /// give "".
    /// </summary>
    public static string sql_op(string op, params string[] par)
    {
      string res = "";
      bool not_first = true;
      foreach (string s in par)
      {
        if (string.IsNullOrWhiteSpace(s)) continue;
        if (!not_first) res += op;
        res += "(" + s + ")";
        not_first = false;
      }
      return res;
    }

    public static string sql_and(params string[] par)
    {
      return sql_op(" AND ", par);
    }

    public static string sql_or(params string[] par)
    {
      return sql_op(" OR ", par);
    }

    /// <summary>
    /// Adds the "\r\nORDER BY " prefix only when at least one relation is active, so the result can
    /// be appended to a query unconditionally. Relations go in array order, matching the precedence
    /// that sql_concat_relation nests them in.
    /// </summary>
    public static string sql_order(to_sql_relation[] r, bool reverse)
    {
      string cond = "";
      for (int i = 0; i < r.Length; i++)
      {
        if (!r[i].active) continue;
        if (cond == "")
        {
          cond = "\r\nORDER BY ";
        }
        else
        {
          cond += ", ";
        }
        cond += r[i].order(reverse);
      }
      return cond;
    }

    /// <summary>
    /// Mutable static texts spliced directly into SQL by sql_contains.
    /// </summary>
    public static string collate = "COLLATE 'utf8mb4_german2_ci'";
    public static string collate_bin = "COLLATE 'utf8mb4_bin'";

    /// <summary>
    /// v is inserted unquoted, so it must be a column or SQL expression. sub is wrapped in % on
    /// both sides and then quoted.
    /// </summary>
    public static string sql_contains(string v, string sub)
    {
      return v + " " + collate + " LIKE " + ts_tools.quote_sql_string("%" + sub + "%");
    }

    public static readonly CultureInfo culture_german2 = ts_tools.get_culture("de-DE_phoneb", "de-DE");

    /// <summary>
    /// In-memory comparers, one case-insensitive using culture_german2 and one ordinal over UTF-16
    /// code units.
    /// </summary>
    public static Func<string, string, int> compare_sql =
      (a, b) => string.Compare(a, b, culture_german2, CompareOptions.IgnoreCase);

    public static Func<string, string, int> compare_sql_bin =
      (a, b) => string.Compare(a, b, StringComparison.Ordinal);

    /// <summary>
    /// Opens only if the connection is not already open. On failure with exit_program set, it shows
    /// an exception box and ends the process with exit code 1; otherwise the original exception is
    /// rethrown.
    /// </summary>
    public static void open_con(this OdbcConnection connection, to_db_prop c_dbt, bool exit_program)
    {
      try
      {
        if (connection.State != System.Data.ConnectionState.Open)
          connection.Open();
      }
      catch (Exception ex)
      {
        if (exit_program)
        {
          ts_ui_tools.exception_box(ex, "Datenbankverbindung konnte nicht geöffnet werden.\r\n\r\nProgramm wird beendet!", false);
          Environment.Exit(1);
        }
        else
          throw;
      }
    }

    public static void close_con(this OdbcConnection connection, to_db_prop c_dbt)
    {
      connection.Close();
    }

    /// <summary>
    /// Step order: pre hook, command creation, in hook, optional transaction, ExecuteReader, reader
    /// hook, then action. The reader and command are disposed before the finally block runs the
    /// post hook. A null action still opens and disposes the reader.
    /// </summary>
    public static void odbc_read(this System.Data.Odbc.OdbcConnection connection, string command, Action<System.Data.Odbc.OdbcDataReader> action, to_db_transaction transaction = null, System.Data.CommandBehavior behavior = System.Data.CommandBehavior.Default)
    {
      pre_odbc_command(connection, command);
      Exception e = null;
      try
      {
        using (var cmd = new OdbcCommand(command, connection))
        {
          in_odbc_command(connection, command);
          if (transaction != null)
          {
            cmd.Transaction = transaction.transaction;
          }
          using (var reader = cmd.ExecuteReader(behavior))
          {
            in_odbc_reader(connection, command, reader);
            action?.Invoke(reader);
          }
        }
      }
      catch (Exception ex)
      {
        // Records the exception so the post hook can see it, and rethrows it unchanged.
        e = ex;
        throw;
      }
      finally
      {
        post_odbc_command(connection, command, e);
      }
    }

    /// <summary>
    /// on_exception decides the outcome of a failed ExecuteNonQuery: returning true, or passing no
    /// handler, rethrows; returning false swallows the error, and the post hook then sees null. An
    /// exception thrown inside on_exception itself propagates.
    /// </summary>
    public static void odbc_action(this System.Data.Odbc.OdbcConnection connection, string command, Func<Exception, bool> on_exception = null, to_db_transaction transaction = null)
    {
      pre_odbc_command(connection, command);
      Exception e = null;
      try
      {
        using (var cmd = new OdbcCommand(command, connection))
        {
          in_odbc_command(connection, command);
          // With no transaction, this explicitly sets Transaction to null.
          cmd.Transaction = transaction?.transaction;
          try
          {
            cmd.ExecuteNonQuery();
          }
          catch (Exception ex)
          {
            if (on_exception == null || on_exception(ex))
            {
              throw;
            }
          }
        }
      }
      catch (Exception ex)
      {
        e = ex;
        throw;
      }
      finally
      {
        post_odbc_command(connection, command, e);
      }
    }
  }

  /// <summary>
  /// A joined table: get_field_prop matches name, through ts_tools.lostr, against the prefix before
  /// the first dot, then reads field metadata from prop.
  /// </summary>
  public class to_db_join
  {
    public string name = "";
    public string join_condition = "";
    public to_db_prop prop;
    public Func<to_db_, to_db_> f_obj;
  }

  /// <summary>
  /// Metadata and SQL operations for one table; record objects come from create_dbt_object.
  /// </summary>
  public class to_db_prop
  {
    /// <summary>
    /// Key naming: td_ for table properties in l_dbt_prop, fd_ for field properties in
    /// l_field_prop, ft_ for type_name values, fs_ for style values.
    /// </summary>
    public const string td_title = "title";
    public const string td_comment = "comment";
    public const string td_sort = "sort";
    public const string td_name = "name";
    public const string td_readonly = "readonly";
    public const string fn_id = "id";
    public const string fn_revision = "revision";
    public const string fd_type_name = "type_name";
    public const string fd_comment = "comment";
    public const string fd_head = "head";
    public const string fd_label = "label";
    public const string fd_title = "title";
    public const string fd_dim = "dim";
    public const string fd_style = "style";
    public const string fd_format = "format";
    public const string fd_viewer = "viewer";
    public const string fd_false = "false";
    public const string fd_true = "true";
    public const string fd_name_from = "name_from";
    public const string fd_namex_from = "namex_from";
    public const string fd_namey_from = "namey_from";
    public const string fd_par_from = "par_from";
    public const string fd_par_name_from = "par_name_from";
    public const string fd_dim_from = "dim_from";
    public const string fd_dimx_from = "dimx_from";
    public const string fd_dimy_from = "dimy_from";
    public const string fd_id_from = "id_from";
    public const string fd_max_len = "max_len";
    public const string fd_section = "section";
    public const string fd_enum = "enum";
    public const string fd_no_edit = "no_edit";
    public const string fd_read_only = "read_only";
    public const string fd_calculated = "calculated";
    public const string fd_idx_from = "idx_from";
    public const string fd_predicate = "predicate";
    public const string fd_id_access = "id_access";
    public const string fd_id_select = "id_select";
    /// <summary>
    /// get_fd_par appends the index to fd_par, so index 3 reads key "p3". Index 10 reads "p10",
    /// which has no constant here.
    /// </summary>
    public const string fd_par = "p";
    public const string fd_p0 = "p0";
    public const string fd_p1 = "p1";
    public const string fd_p2 = "p2";
    public const string fd_p3 = "p3";
    public const string fd_p4 = "p4";
    public const string fd_p5 = "p5";
    public const string fd_p6 = "p6";
    public const string fd_p7 = "p7";
    public const string fd_p8 = "p8";
    public const string fd_p9 = "p9";
    // the same keys under the names the record classes use
    public const string cn_title = td_title, cn_comment = fd_comment, cn_sort = td_sort, cn_type_name = fd_type_name, cn_head = fd_head,
      cn_dim = fd_dim, cn_max_len = fd_max_len, cn_section = fd_section, cn_p0 = fd_p0, cn_p1 = fd_p1;
    public const string ft_bool = "bool";
    public const string ft_sbyte = "sbyte";
    public const string ft_byte = "byte";
    public const string ft_uint = "uint";
    public const string ft_int = "int";
    public const string ft_ushort = "ushort";
    public const string ft_short = "short";
    public const string ft_ulong = "ulong";
    public const string ft_long = "long";
    public const string ft_float = "float";
    public const string ft_double = "double";
    public const string ft_decimal = "decimal";
    public const string ft_Dim = "Dim";
    public const string ft_tr_angle = "tr_angle";
    public const string ft_DateTime = "DateTime";
    public const string ft_string = "string";
    public const string ft_void = "void";
    public const string fs_empty = "";
    public const string fs_multiline = "multiline";
    public const string fs_function = "function";
    public const string fs_table = "table";
    public const string fs_table_2d = "table_2d";
    public const string fs_dim_list = "dim_list";
    public const string fs_par_names = "par_names";
    public const string fs_id_list = "id_list";
    public const string fs_id_ref = "id_ref";
    public const string fs_string_select = "string_select";
    public const string fs_svg = "svg";
    public const string fs_skizze = "skizze";
    /// <summary>
    /// Separator between table name and field name in aka_name and split_aka_name.
    /// </summary>
    private const string aka_sep = "__";
    /// <summary>
    /// Defaults used by get_print_bool when a field defines no true or false text of its own.
    /// </summary>
    public static string print_false = "-";
    public static string print_true = "X";
    /// <summary>
    /// Searched by get_field_prop for dotted field names. It may be null only if no dotted names
    /// are queried.
    /// </summary>
    public List<to_db_join> l_join;

    /// <summary>
    /// Filled by finish_create_prop. A second registration for the same type overwrites the first.
    /// </summary>
    public static SortedDictionary<string, to_db_prop> l_dbt = new SortedDictionary<string, to_db_prop>();

    /// <summary>
    /// Looks up the literal "comment" key. A stored value that is not a string throws
    /// InvalidCastException.
    /// </summary>
    public string get_td_comment()
    {
      if (l_dbt_prop.TryGetValue("comment", out var sbj)) return (string)sbj; else return "";
    }

    public string get_td_title()
    {
      if (l_dbt_prop.TryGetValue("title", out var sbj)) return (string)sbj; else return "";
    }

    /// <summary>
    /// Falls back to the first field name, which throws when a_field is empty.
    /// </summary>
    public string get_td_sort()
    {
      if (l_dbt_prop.TryGetValue(to_db_prop.td_sort, out var sbj)) return (string)sbj; else return a_field[0];
    }

    public Func<to_db_> create_dbt_object;

    public Type dbt_type;

    /// <summary>
    /// n_dbt_create is a complete SQL statement run as-is by create_dbt. n_dbt is spliced between
    /// backticks into the generated SQL.
    /// </summary>
    public string n_dbt_create, n_dbt, dbt_comment;

    public Dictionary<string, object> l_dbt_prop;

    public string[] a_field;

    /// <summary>
    /// Keyed by field name. Lookups pass the name through ts_tools.lostr first, so keys must
    /// already be stored in that form.
    /// </summary>
    public Dictionary<string, Dictionary<string, object>> l_field_prop;

    /// <summary>
    /// For a name with no dot, this is a direct lookup, and an unknown field throws
    /// KeyNotFoundException. For "addr.city", the part "addr" selects the join and "city" is
    /// resolved on that join's prop. Further dots recurse the same way.
    /// </summary>
    public Dictionary<string, object> get_field_prop(string field_name)
    {
      string field_name_mod = ts_tools.lostr(field_name);
      var i = field_name.IndexOf('.');
      if (i < 0)
      {
        return l_field_prop[field_name_mod];
      }
      else
      {
        var pre = ts_tools.lostr(field_name.Substring(0, i));
        var jd = ts_tools.get_first(l_join, x => ts_tools.lostr(x.name) == pre);
        if (jd == null) throw new ArgumentException("Nested field property not in join list");
        return jd.prop.get_field_prop(field_name.Substring(i + 1));
      }
    }

    public bool exists_fd(string field_name, string prop_name)
    {
      return get_field_prop(field_name).ContainsKey(prop_name);
    }

    /// <summary>
    /// A missing property gives "", while a non-string value throws InvalidCastException. Most
    /// typed getters below build on this.
    /// </summary>
    public string get_fd_string(string field_name, string prop_name)
    {
      if (get_field_prop(field_name).TryGetValue(prop_name, out var sbj)) return (string)sbj; else return "";
    }

    public string get_fd_type_name(string field_name)
    {
      return get_fd_string(field_name, fd_type_name);
    }

    public string get_fd_comment(string field_name)
    {
      return get_fd_string(field_name, fd_comment);
    }

    public string get_fd_head(string field_name)
    {
      return get_fd_string(field_name, fd_head);
    }

    /// <summary>
    /// Fallback chain: label, then head. get_fd_title adds title in front, giving title, then
    /// label, then head.
    /// </summary>
    public string get_fd_label(string field_name)
    {
      var s = get_fd_string(field_name, fd_label);
      if (s == "") s = get_fd_head(field_name);
      return s;
    }

    public string get_fd_title(string field_name)
    {
      var s = get_fd_string(field_name, fd_title);
      if (s == "") s = get_fd_label(field_name);
      return s;
    }

    public string get_fd_style(string field_name)
    {
      return get_fd_string(field_name, fd_style);
    }

    public string get_fd_format(string field_name)
    {
      return get_fd_string(field_name, fd_format);
    }

    public string get_fd_viewer(string field_name)
    {
      return get_fd_string(field_name, fd_viewer);
    }

    /// <summary>
    /// Unboxing requires the stored value to be exactly int; a boxed long or string throws. Missing
    /// gives 0.
    /// </summary>
    public int get_fd_max_len(string field_name)
    {
      if (get_field_prop(field_name).TryGetValue(fd_max_len, out var sbj)) return (int)sbj; else return 0;
    }

    /// <summary>
    /// Without an explicit dim property, the dimension is the text after the first ':' in
    /// type_name. For example, "2:x" gives "x", and a type name with no colon gives "".
    /// </summary>
    public string get_fd_dim(string field_name)
    {
      string res = get_fd_string(field_name, fd_dim);
      if (res == "")
      {
        string tn = get_fd_type_name(field_name);
        int i = tn.IndexOf(':');
        res = i < 0 ? "" : tn.Substring(i + 1);
      }
      return res;
    }

    public string get_fd_dim1(string field_name)
    {
      string res = get_fd_dim(field_name);
      if (res == "") res = "1";
      return res;
    }

    /// <summary>
    /// When dim_from names another field, that field's value on rec (which must be a string)
    /// supplies the dimension at run time.
    /// </summary>
    public string get_fd_dim(string field_name, to_db_ rec)
    {
      // bereite Dimension mit dynamischer Größe vor
      var a = get_fd_string(field_name, fd_dim_from);
      if (a != "")
        return (string)rec[a];
      else
        return get_fd_dim(field_name);
    }

    public string get_fd_dim1(string field_name, to_db_ rec)
    {
      string res = get_fd_dim(field_name, rec);
      if (res == "") res = "1";
      return res;
    }

    public string get_fd_par(string field_name, int index)
    {
      return get_fd_string(field_name, fd_par + index.ToString());
    }

    /// <summary>
    /// Reads the count before the colon: "3:x" gives 3. A name with no colon, or one starting with
    /// ':', gives -1. A non-numeric prefix throws FormatException.
    /// </summary>
    public int get_fd_nr_par(string field_name)
    {
      var tn = get_fd_type_name(field_name);
      var i = tn.IndexOf(':');
      return i <= 0 ? -1 : int.Parse(tn.Substring(0, i));
    }

    /// <summary>
    /// A count of -1 runs no iterations and returns an empty list.
    /// </summary>
    public List<string> get_fd_all_par(string field_name)
    {
      var l = new List<string>();
      int n = get_fd_nr_par(field_name);
      for (int i = 0; i < n; i++)
        l.Add(get_fd_par(field_name, i));
      return l;
    }

    /// <summary>
    /// A fixed count, including 0, takes priority. Otherwise the par_from field's value is split on
    /// ';' and trimmed, so "a; b" gives ["a","b"]. A blank or absent source gives an empty list.
    /// </summary>
    public List<string> get_fd_all_par(string field_name, to_db_ rec)
    {
      if (get_fd_nr_par(field_name) >= 0) return get_fd_all_par(field_name);
      var f_par_from = get_fd_string(field_name, fd_par_from);
      if (f_par_from != "")
      {
        var s = (string)rec[f_par_from];
        if (!string.IsNullOrWhiteSpace(s))
          return s.Split(';').Select(x => x.Trim()).ToList();
      }
      return new List<string>();
    }

    public bool get_fd_is_dim(string field_name)
    {
      return get_fd_type_name(field_name) == ft_Dim;
    }

    public bool get_fd_is_double(string field_name)
    {
      return get_fd_type_name(field_name) == ft_double;
    }

    public bool get_fd_is_int(string field_name)
    {
      return get_fd_type_name(field_name) == ft_int;
    }

    public bool get_fd_is_long(string field_name)
    {
      return get_fd_type_name(field_name) == ft_long;
    }

    public bool get_fd_is_bool(string field_name)
    {
      return get_fd_type_name(field_name) == ft_bool;
    }

    public bool get_fd_is_real(string field_name)
    {
      var f = get_fd_type_name(field_name);
      return ts_tools.type_name_is_real(f);
    }

    public bool get_fd_is_integer(string field_name)
    {
      var f = get_fd_type_name(field_name);
      return ts_tools.type_name_is_integer(f);
    }

    public bool get_fd_is_string(string field_name)
    {
      return get_fd_type_name(field_name) == ft_string;
    }

    /// <summary>
    /// Any '.' in the type name counts as an enum type, and any ':' or a dim_from property marks a
    /// function field. add_rec_fields skips function fields.
    /// </summary>
    public bool get_fd_is_enum(string field_name)
    {
      return get_fd_type_name(field_name).IndexOf('.') >= 0;
    }

    public bool get_fd_is_function(string field_name)
    {
      return get_fd_type_name(field_name).IndexOf(':') >= 0 || get_fd_string(field_name, fd_dim_from) != "";
    }

    /// <summary>
    /// A null set counts as empty, for both l_lazy and l_fragment.
    /// </summary>
    public HashSet<string> l_lazy;

    public bool get_fd_is_lazy(string field_name)
    {
      return l_lazy != null && l_lazy.Contains(field_name);
    }

    public HashSet<string> l_fragment;

    public bool get_fd_is_fragment(string field_name)
    {
      return l_fragment != null && l_fragment.Contains(field_name);
    }

    /// <summary>
    /// Any non-empty calculated value counts as true.
    /// </summary>
    public bool get_fd_calculated(string field_name)
    {
      return get_fd_string(field_name, fd_calculated) != "";
    }

    public string get_print_bool(string field_name, bool value)
    {
      var v = get_fd_string(field_name, value ? fd_true : fd_false);
      if (v == "") v = value ? print_true : print_false;
      return v;
    }

    /// <summary>
    /// Parses "|"-separated entries; an entry without '=' takes the previous key plus one, starting
    /// at 0. For example, "A|B|5=C|D" gives 0:A, 1:B, 5:C, 6:D. A repeated key throws
    /// ArgumentException from Add, and a non-numeric key throws FormatException.
    /// </summary>
    public SortedDictionary<int, string> as_enum(string field_name)
    {
      var dict = new SortedDictionary<int, string>();
      var enu = get_fd_string(field_name, fd_enum);
      if (!string.IsNullOrWhiteSpace(enu))
      {
        var ls = enu.Split('|');
        int i = -1;
        foreach (var s in ls)
        {
          var j = s.IndexOf('=');
          i = j < 0 ? (i + 1) : int.Parse(ts_tools.substring(s, 0, j));
          var t = j < 0 ? s : ts_tools.substring(s, j + 1);
          dict.Add(i, t);
        }
      }
      return dict;
    }

    /// <summary>
    /// Set by do_get_rec and step_rec to the connection most recently used to read rows.
    /// </summary>
    public System.Data.Odbc.OdbcConnection lazy_connection = null;

    /// <summary>
    /// Writes into the shared property dictionary of the field, so the change applies to every
    /// record of this table.
    /// </summary>
    public void set_string_select<T>(string field_name, List<to_cmb_item<T>> d)
    {
      var g = get_field_prop(field_name);
      g[fd_style] = fs_string_select;
      g[fs_string_select] = d;
    }

    [SuppressMessage("Microsoft.Security", "CA2100:SQL-Abfragen auf Sicherheitsrisiken überprüfen")]
    public void create_dbt(System.Data.Odbc.OdbcConnection connection)
    {
      if (connection == null) return;
      if (!dbt_exists(connection, null))
      {
        ts_db_tools.odbc_action(connection, n_dbt_create,
          ex =>
          {
            ts_ui_tools.msg_box("Tabelle " + n_dbt + " konnte nicht angelegt werden.\r\n\r\n" + ex.Message,
              "Fehler!", "O.");
            return true;
          });
      }
      if(l_fragments != null)
      {
        foreach(var f in l_fragments)
        {
          f.create_dbt(connection);
        }
      }
    }

    /// <summary>
    /// ("t", "f") gives "t__f"; an empty table name gives just "f". split_aka_name cuts at the
    /// first "__".
    /// </summary>
    public static string aka_name(string n_dbt, string field_name)
    {
      return n_dbt == "" ? field_name : n_dbt + aka_sep + field_name;
    }

    public static void split_aka_name(string aka_name, out string n_dbt, out string field_name)
    {
      var i = aka_name.IndexOf(aka_sep);
      if (i < 0)
      {
        n_dbt = "";
        field_name = aka_name;
      }
      else
      {
        n_dbt = ts_tools.substring(aka_name, 0, i);
        field_name = ts_tools.substring(aka_name, i + aka_sep.Length);
      }
    }

    /// <summary>
    /// dbt_type must be set before this is called, because its FullName is the registry key.
    /// </summary>
    public void finish_create_prop()
    {
      l_dbt[dbt_type.FullName] = this;
    }

    public override string ToString()
    {
      return n_dbt + " / " + dbt_type.FullName;
    }

    public Action<to_calc> modify_calc;

    /// <summary>
    /// Order matters: field functions are first added to rec's own dictionary, then copied into the
    /// new calc, and only after that can modify_calc adjust it.
    /// </summary>
    public to_calc create_calc(to_db_ rec)
    {
      to_calc res = ts_tools.create_object<to_calc>();
      add_rec_fields(rec);
      add_rec_functions(res, rec);
      modify_calc?.Invoke(res);
      return res;
    }

    public void add_rec_functions(to_calc calc, to_db_ rec)
    {
      calc.local_function_dict.Add(rec.local_function_dict);
    }

    /// <summary>
    /// Each field that is bool, Dim, real or integer, and not a function field, becomes a
    /// zero-parameter function in category "field". Other fields are skipped. Because the indexer
    /// assigns by key, repeated calls replace entries rather than duplicating them.
    /// </summary>
    public void add_rec_fields(to_db_ rec)
    {
      foreach (var kv in l_field_prop)
      {
        string name = kv.Key;
        if (get_fd_is_function(name)) continue;
        Func<Dim> ff;
        if (get_fd_is_bool(name))
        {
          // The closure reads rec when the function is evaluated, not when it is added, so later
          // edits to rec are seen. true maps to 1 and false to 0.
          ff = () => (Dim)(double)((bool)rec[name] ? 1 : 0);
        }
        else if (get_fd_is_dim(name))
        {
          ff = () => (Dim)rec[name];
        }
        else if (get_fd_is_real(name))
        {
          ff = () => (Dim)ts_tools.as_real(rec[name]);
        }
        else if (get_fd_is_integer(name))
        {
          // The value is inspected at evaluation time. Anything neither signed nor unsigned breaks
          // into an attached debugger and throws then, not while functions are being added.
          ff = () =>
          {
            var v = rec[name];
            if (ts_tools.is_signed(v))
            {
              return (Dim)(double)ts_tools.as_signed(v);
            }
            else if (ts_tools.is_unsigned(v))
            {
              return (Dim)(double)ts_tools.as_unsigned(v);
            }
            else
            {
              System.Diagnostics.Debugger.Break();
              throw new Exception("Unsupported field type");
            }
          };
        }
        else
        {
          continue;
        }
        var f = new to_function_signature()
        {
          name = name,
          nr_par = 0,
          f = ff,
          category = "field"
        };
        rec.local_function_dict[f] = f;
      }
    }

    [SuppressMessage("Microsoft.Security", "CA2100:Review SQL queries for security vulnerabilities")]
    public bool dbt_exists(System.Data.Odbc.OdbcConnection connection, to_db_transaction transaction)
    {
      // Backticks are removed because SHOW TABLE STATUS LIKE takes a plain pattern. LIKE treats
      // '_' and '%' as wildcards, so the first column of the first row is compared exactly to the
      // name.
      string n_dbt1 = n_dbt.Replace("`", "");
      bool result = false;
      ts_db_tools.odbc_read(connection, "SHOW TABLE STATUS LIKE '" + n_dbt1 + "';",
        (OdbcDataReader reader) =>
        {
          if (reader.Read())
          {
            var s = reader.GetString(0);
            if (s == n_dbt1)
            {
              result = true;
            }
          }
        }, transaction);
      return result;
    }

    [SuppressMessage("Microsoft.Security", "CA2100:Review SQL queries for security vulnerabilities")]
    public void delete_rec(System.Data.Odbc.OdbcConnection connection, int id, to_db_transaction transaction = null)
    {
      // Deletes the main row, then every fragment row referencing this id in each fragment table;
      // index null means all indexes. Fragment deletes go through delete_long, which accepts no
      // transaction.
      string sql = "DELETE FROM `" + n_dbt + "` WHERE id = " + id.ToString() + ";";
      ts_db_tools.odbc_action(connection, sql, null, transaction);
      if(l_fragments != null)
      {
        foreach(var f in l_fragments)
        {
          f.delete_long(connection, id, null);
        }
      }
    }

    [SuppressMessage("Microsoft.Security", "CA2100:Review SQL queries for security vulnerabilities")]
    public to_db_ get_rec(System.Data.Odbc.OdbcConnection connection, int id, to_db_transaction transaction = null)
    {
      // create_dbt_object must return a fresh record for this table.
      to_db_ result = create_dbt_object();
      do_get_rec(connection, id, result, transaction);
      return result;
    }

    public void do_get_rec(System.Data.Odbc.OdbcConnection connection, int id, to_db_ rec, to_db_transaction transaction)
    {
      do_get_rec(connection, id.ToString(), rec, transaction);
    }

    [SuppressMessage("Microsoft.Security", "CA2100:SQL-Abfragen auf Sicherheitsrisiken überprüfen")]
    public void do_get_rec(System.Data.Odbc.OdbcConnection connection, string id, to_db_ rec, to_db_transaction transaction)
    {
      lazy_connection = connection;
      string sql = "SELECT * FROM `" + n_dbt + "` WHERE id = " + id + ";";
      ts_db_tools.odbc_read(connection, sql,
        reader =>
        {
          reader.Read();
          rec.Read(reader, false);
        }, transaction);
    }

    /// <summary>
    /// LAST_INSERT_ID() is tracked per connection in MySQL, so this must use the connection that
    /// performed the insert.
    /// </summary>
    public void read_last_inserted(System.Data.Odbc.OdbcConnection connection, to_db_ rec, to_db_transaction transaction)
    {
      do_get_rec(connection, "LAST_INSERT_ID()", rec, transaction);
    }

    public to_db_ dict2dbt_obj(Dictionary<string, object> l)
    {
      to_db_ g = create_dbt_object();
      g.dict2dbt_obj(l);
      return g;
    }

    [SuppressMessage("Microsoft.Security", "CA2100:SQL-Abfragen auf Sicherheitsrisiken überprüfen")]
    public int get_db_count(System.Data.Odbc.OdbcConnection connection)
    {
      int res = 0;
      if (connection != null)
      {
        string sql = "SELECT COUNT(*) FROM `" + n_dbt + "`;";
        ts_db_tools.odbc_read(connection, sql,
          reader =>
          {
            reader.Read();
            res = reader.GetInt32(0);
          });
      }
      return res;
    }

    [SuppressMessage("Microsoft.Security", "CA2100:SQL-Abfragen auf Sicherheitsrisiken überprüfen")]
    public bool step_rec<T>(System.Data.Odbc.OdbcConnection connection, Func<T, bool> f_action,
      string condition = "", string order = "", int limit = 0) where T : to_db_
    {
      lazy_connection = connection;
      bool b_exit = false;
      string sql = "SELECT * FROM `" + n_dbt + "`" +
          (condition == "" ? "" : " WHERE " + condition) +
          (order == "" ? "" : " ORDER BY " + order) +
          (limit <= 0 ? "" : " LIMIT " + limit.ToString()) + ";";
      ts_db_tools.odbc_read(connection, sql,
          reader =>
          {
            while (reader.Read())
            {
              // Throws InvalidCastException if create_dbt_object's record type is not a T.
              T g = (T)create_dbt_object();
              g.Read(reader, false);
              if (f_action(g))
              {
                b_exit = true;
                break;
              }
            }
          });
      return b_exit;
    }

    [SuppressMessage("Microsoft.Security", "CA2100:SQL-Abfragen auf Sicherheitsrisiken überprüfen")]
    public void delete_long(System.Data.Odbc.OdbcConnection connection, int ref_id, string index = null)
    {
      var my_prop = this;
      string sql = "DELETE FROM `" + my_prop.n_dbt +
        "` WHERE `ref_id`=" + ref_id.ToString() +
        (index == null ? "" : " AND `index`=" + ts_tools.quote_sql_string(index)) + ";";
      ts_db_tools.odbc_action(connection, sql);
    }

    [SuppressMessage("Microsoft.Security", "CA2100:SQL-Abfragen auf Sicherheitsrisiken überprüfen")]
    public string read_long(System.Data.Odbc.OdbcConnection connection, uint ref_id, string index)
    {
      var my_prop = this;
      string sql = "SELECT * FROM `" + my_prop.n_dbt +
        "` WHERE `ref_id`=" + ref_id.ToString() +
        " AND `index`=" + ts_tools.quote_sql_string(index) +
        " ORDER BY `fragment`";
      string res = "";
      ts_db_tools.odbc_read(connection, sql,
        reader =>
        {
          while (reader.Read())
          {
            var g = (to_fragments_)my_prop.create_dbt_object();
            g.Read(reader, false);
            res += g.contents;
          }
        });
      return res;
    }

    public to_db_prop fragment_prop = null;

    /// <summary>
    /// Fragment tables of this table, consumed by create_dbt and delete_rec. A null list means
    /// there are none.
    /// </summary>
    public List<to_db_prop> l_fragments = null;

    /// <summary>
    /// Replaces the stored text: old rows are deleted first, then the text is split into
    /// fragment_size-character pieces numbered from 0. For example, 2,500,000 characters give
    /// fragments 0, 1 and 2 of 1048576, 1048576 and 402848 characters. Empty contents leave no
    /// rows, so read_long then returns "".
    /// </summary>
    public void write_long(System.Data.Odbc.OdbcConnection connection, int ref_id, string index, string contents)
    {
      var my_prop = this;
      delete_long(connection, ref_id, index);
      int i = 0;
      int f = 0;
      while (i < contents.Length)
      {
        var g = (to_fragments_)my_prop.create_dbt_object();
        g.ref_id = ref_id;
        g.index = index;
        g.fragment = f;
        g.contents = ts_tools.substring(contents, i, fragment_size);
        g.insert(connection, null);
        f++;
        i += fragment_size;
      }
    }

    /// <summary>
    /// Measured in string characters (UTF-16 code units), not bytes.
    /// </summary>
    public const int fragment_size = 1048576; //1024 * 1024;

    /// <summary>
    /// These match the column names written literally into the SQL of delete_long and read_long.
    /// </summary>
    protected const string cn_ref_id = "ref_id";

    protected const string cn_index = "index";

    protected const string cn_fragment = "fragment";

    protected const string cn_contents = "contents";
  }
}
