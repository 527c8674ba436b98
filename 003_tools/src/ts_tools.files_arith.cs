/*
 * Static helpers for the shared ts_tools class. They cover assertions, building arrays, walking
 * lists, lookup by key, directory and link paths, running an external program, file I/O, fold
 * markers and numeric functions. Files are written as an encryptor's id bytes followed by its
 * encrypted payload. On read, the first 20 bytes are matched against the l_reg_crypt registry to
 * pick the decryptor, and plain files fall back to crypt_none. Most numeric helpers are small
 * overload families per type. The multi-value min, max and mean forms cast their params arrays to
 * IEnumerable so the call goes to the sequence overload.
 */
namespace ns_tools;

using static ts_tools;

using System;
using System.Data.Linq;
using System.Data.SqlClient;
using System.Linq;
using System.Linq.Expressions;
using System.Windows.Input;
using System.Collections;
using System.Collections.Generic;
using System.Reflection.Emit;
using System.Diagnostics;
using System.Text;
using System.IO;
using System.ServiceModel.Security.Tokens;

public static partial class ts_tools
{

  /// <summary>
  /// Checks each a_test_rem_mod case. idiv and % must give the table's truncating div and rem, and
  /// mod must give its mod for long, double and Dim operands alike.
  /// </summary>
  public static void test_rem_mod()
  {
    foreach (tr_rem_mod c in a_test_rem_mod)
    {
      assert(idiv(c.A, c.B) == c.div);
      assert(c.A % c.B == c.rem);
      assert(mod((long)c.A, (long)c.B) == c.mod);
      assert((double)c.A % (double)c.B == c.rem);
      assert(mod((double)c.A, (double)c.B) == c.mod);
      assert((Dim)(double)c.A % (Dim)(double)c.B == (Dim)(double)c.rem);
      assert(mod((Dim)(double)c.A, (Dim)(double)c.B) == (Dim)(double)c.mod);
    }
  }

  /// <summary>
  /// Throws to_exception with e_assert, carrying error as the text, when value is false.
  /// </summary>
  public static void assert(bool value, string error = "")
  {
    if (!value)
      throw new to_exception(e_assert, error);
  }

  /// <summary>
  /// Passes only if calling a throws; any exception type counts. The result is discarded through
  /// void_expr. If a returns normally, an e_assert to_exception is thrown instead.
  /// </summary>
  public static void assert_raise<T>(Func<T> a, string error = "")
  {
    bool raised = false;
    try
    {
      void_expr(a());
    }
    catch
    {
      raised = true;
    }
    if (!raised)
      throw new to_exception(e_assert, error);
  }

  public static void raise_abstract()
  {
    throw new to_exception(e_abstract);
  }

  /// <summary>
  /// Adds msg to the exception's HelpLink. A blank HelpLink is replaced, and otherwise msg is
  /// appended on a new line after s_crlf.
  /// </summary>
  public static void comment_ex(Exception e, string msg)
  {
    if (IsNullOrWhiteSpace(e.HelpLink))
      e.HelpLink = msg;
    else
      e.HelpLink = e.HelpLink + s_crlf + msg;
  }

  /// <summary>
  /// Fills a new array by calling f(i) for i from 0 up to length1 - 1, in order. A length of 0
  /// gives an empty array without calling f, and a negative length makes the array allocation
  /// throw.
  /// </summary>
  public static T[] array_create_x<T>(int length1, Func<int, T> f)
  {
    T[] result = new T[length1];
    for (int i = 0; i < length1; i++)
      result[i] = f(i);
    return result;
  }

  public static T[] array_create_from_array_of_factory<T>(Func<T>[] a)
  {
    // Element i is the result of invoking factory a[i], so the result has the same length as a.
    return array_create_x(a.Length, i => a[i]());
  }

  public static T[] array_create<T>(int length1) where T : new()
  {
    return array_create_x(length1, i => create_object<T>());
  }

  /// <summary>
  /// Builds jagged rather than rectangular arrays. Every innermost slot gets its own object from
  /// create_object.
  /// </summary>
  public static T[][] array_create<T>(int length1, int length2) where T : new()
  {
    return array_create_x(length1, i => array_create_x(length2, j => create_object<T>()));
  }

  public static T[][][] array_create<T>(int length1, int length2, int length3) where T : new()
  {
    return array_create_x(length1, i => array_create_x(length2, j => array_create_x(length3, k => create_object<T>())));
  }

  /// <summary>
  /// Every slot holds the same value, so for a reference type all slots point to one object.
  /// </summary>
  public static T[] array_create_value<T>(int length1, T value)
  {
    return array_create_x(length1, i => value);
  }

  /// <summary>
  /// Calls f once per slot, in index order; the index itself is ignored.
  /// </summary>
  public static T[] array_create_from_factory<T>(Func<T> f, int length)
  {
    return array_create_x(length, i => f());
  }

  /// <summary>
  /// Returns the first nonzero argument, or 0 if all are zero or none are given. This lets
  /// comparison results be chained by priority, e.g. first_non_0(0, -1, 3) is -1.
  /// </summary>
  public static int first_non_0(params int[] a)
  {
    foreach (int d in a)
      if (d != 0)
        return d;
    return 0;
  }

  /// <summary>
  /// The count is taken once before the walk, so items appended by f are not visited. f must not
  /// remove items, or self[i] will run past the end.
  /// </summary>
  public static void step_forward_idx<T>(this List<T> self, Action<int, T> f)
  {
    for (int i = 0, n = self.Count; i < n; i++)
      f(i, self[i]);
  }

  /// <summary>
  /// Walks from the last index down. f may remove the item at i without shifting the items still to
  /// be visited.
  /// </summary>
  public static void step_backward_idx<T>(this List<T> self, Action<int, T> f)
  {
    for (int i = self.Count - 1; i >= 0; i--)
      f(i, self[i]);
  }

  public static void step_forward<T>(this List<T> self, Action<T> f)
  {
    for (int i = 0, n = self.Count; i < n; i++)
      f(self[i]);
  }

  public static void step_backward<T>(this List<T> self, Action<T> f)
  {
    for (int i = self.Count - 1; i >= 0; i--)
      f(self[i]);
  }

  /// <summary>
  /// Creates T through create_object and sets its key and name before returning it.
  /// </summary>
  public static T create_key_name<T>(string _key, string _name) where T : to_key_name__, new()
  {
    T obj = create_object<T>();
    obj.key = _key;
    obj.name = _name;
    return obj;
  }

  /// <summary>
  /// Linear search using string ==, which is ordinal and case-sensitive. Returns the first match,
  /// or default(T) (null for a class) when nothing matches.
  /// </summary>
  public static T find_key<T>(string key, T[] a) where T : to_key_name__
  {
    for (int i = 0, n = a.Length; i < n; i++)
      if (a[i].key == key)
        return a[i];
    return default(T);
  }

  /// <summary>
  /// Adds a trailing backslash unless d is empty or already ends in ':' or '\'. So "C:" stays "C:"
  /// and "C:\data" becomes "C:\data\". A null d fails at the indexer.
  /// </summary>
  public static string normalize_dir(string d)
  {
    if (d == "")
      return "";
    else if (d[d.Length - 1] == ':' || d[d.Length - 1] == '\\')
      return d;
    else
      return d + "\\";
  }

  /// <summary>
  /// A name that already contains a backslash is returned unchanged, as is any name when d is
  /// empty. Otherwise the name is joined to d, e.g. "C:\tmp" with "a.txt" gives "C:\tmp\a.txt".
  /// </summary>
  public static string filename_place_on(string d, string n)
  {
    if (d == "" || n.Contains("\\"))
      return n;
    else
      return normalize_dir(d) + n;
  }

  /// <summary>
  /// Runs the program hidden and without the shell, and returns everything it wrote to stdout. Each
  /// line ends with a newline.
  /// </summary>
  public static string run_external_exe(string filename, string arguments = null)
  {
    Process process = new Process();
    process.StartInfo.FileName = filename;
    if (!string.IsNullOrEmpty(arguments))
      process.StartInfo.Arguments = arguments;
    process.StartInfo.CreateNoWindow = true;
    process.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
    process.StartInfo.UseShellExecute = false;
    process.StartInfo.RedirectStandardError = true;
    process.StartInfo.RedirectStandardOutput = true;

    StringBuilder stdOutput = new StringBuilder();
    // Stdout is collected asynchronously through this event while stderr is read synchronously
    // below. Reading both pipes this way keeps the child from blocking on a full buffer while the
    // other pipe is awaited.
    process.OutputDataReceived += (sender, args) => { if (args.Data != null) stdOutput.AppendLine(args.Data); };

    string stdError = null;
    try
    {
      process.Start();
      process.BeginOutputReadLine();
      stdError = process.StandardError.ReadToEnd();
      // WaitForExit with no timeout also waits until the asynchronous stdout handler has received
      // all output, so stdOutput is complete afterwards.
      process.WaitForExit();
    }
    catch (Exception e)
    {
      // Start and read failures are rewrapped with the command line in the message; the original
      // exception is kept as InnerException.
      throw new Exception("OS error while executing " + format_file_arg_msg(filename, arguments) + ": " + e.Message, e);
    }

    // A nonzero exit code becomes an exception carrying whichever of stderr and stdout were
    // non-empty, in that order.
    if (process.ExitCode != 0)
    {
      StringBuilder message = new StringBuilder();
      if (!string.IsNullOrEmpty(stdError))
      {
        message.AppendLine("stderr:");
        message.AppendLine(stdError);
      }
      if (stdOutput.Length != 0)
      {
        message.AppendLine("stdout:");
        message.AppendLine(stdOutput.ToString());
      }
      throw new Exception(format_file_arg_msg(filename, arguments) + " finished with exit code = " + process.ExitCode.ToString() + ": " + message.ToString());
    }
    return stdOutput.ToString();
  }

  private static string format_file_arg_msg(string filename, string arguments)
  {
    // Quotes the command for messages, e.g. 'tool.exe -x', with no trailing space when there are
    // no arguments.
    return "'" + filename + (string.IsNullOrEmpty(arguments) ? string.Empty : " " + arguments) + "'";
  }

  /// <summary>
  /// Reads the target path out of a binary .lnk file; any other extension returns the name
  /// unchanged. The path is located by offsets taken from the file's own header fields.
  /// </summary>
  public static string resolve_lnk(string n_file)
  {
    if (Path.GetExtension(n_file).ToLower() != ".lnk")
      return n_file;

    using (FileStream stream = File.Open(n_file, FileMode.Open, FileAccess.Read))
    using (BinaryReader reader = new BinaryReader(stream))
    {
      stream.Seek(20L, SeekOrigin.Begin);
      uint flags = reader.ReadUInt32();
      // Bit 0 of the flags word marks an optional block. Its 16-bit size sits at offset 76, and
      // the block is skipped so the stream reaches the next structure.
      if ((flags & 1u) != 0u)
      {
        stream.Seek(76L, SeekOrigin.Begin);
        uint id_list_size = reader.ReadUInt16();
        stream.Seek(id_list_size, SeekOrigin.Current);
      }
      // This structure starts with its own 32-bit size. Twelve bytes after that field comes the
      // path's offset, measured from info_start.
      long info_start = stream.Position;
      uint info_size = reader.ReadUInt32();
      stream.Seek(12L, SeekOrigin.Current);
      uint path_offset = reader.ReadUInt32();
      stream.Seek(info_start + path_offset, SeekOrigin.Begin);
      // The path runs from the path offset to the structure's end, minus 2 bytes. ReadChars
      // decodes it with the BinaryReader's default UTF-8 encoding.
      long path_length = info_size + info_start - stream.Position - 2L;
      string path = new string(reader.ReadChars((int)path_length));
      // When the text holds a double NUL, the part before it is kept. Everything from the gap
      // through the first NUL after the next double backslash is dropped, and the remainder is
      // appended.
      int gap = path.IndexOf("\0\0");
      if (gap > -1)
      {
        int tail = path.IndexOf("\\\\", gap + 2) + 2;
        tail = path.IndexOf('\0', tail) + 1;
        return path.Substring(0, gap) + path.Substring(tail);
      }
      return path;
    }
  }

  /// <summary>
  /// For a .url file, returns what substring(line, 4) yields on the first line starting with
  /// "url=", in any case (4 is the key's length). The file name is returned if no such line exists.
  /// </summary>
  public static string resolve_url(string n_file)
  {
    if (Path.GetExtension(n_file).ToLower() != ".url")
      return n_file;

    foreach (string line in File.ReadLines(n_file))
      if (line.ToLower().StartsWith("url="))
        return substring(line, 4);
    return n_file;
  }

  /// <summary>
  /// Dispatches by extension, so only .lnk and .url files are opened.
  /// </summary>
  public static string expand_links(string n_file)
  {
    switch (Path.GetExtension(n_file).ToLower())
    {
      case ".lnk":
        return resolve_lnk(n_file);
      case ".url":
        return resolve_url(n_file);
      default:
        return n_file;
    }
  }

  /// <summary>
  /// Consumes only space, tab, LF and CR. Peek returns -1 at end of input, which is not whitespace,
  /// so the loop ends there as well.
  /// </summary>
  public static void skip_white(this TextReader reader)
  {
    while (true)
    {
      int ch = reader.Peek();
      if (ch != ' ' && ch != '\t' && ch != '\n' && ch != '\r')
        return;
      reader.Read();
    }
  }

  /// <summary>
  /// Dictionary.Add throws on a duplicate id, so each to_crypt id can be registered only once.
  /// </summary>
  public static void add_crypt(to_crypt obj)
  {
    l_reg_crypt.Add(obj.id, obj);
  }

  /// <summary>
  /// Replaces l_reg_crypt with a fresh registry holding the Rijndael and AES crypts, and returns
  /// the same dictionary.
  /// </summary>
  private static Dictionary<string, to_crypt> register_crypt()
  {
    l_reg_crypt = new Dictionary<string, to_crypt>();
    add_crypt(crypt_Rijndael);
    add_crypt(crypt_AES);
    return l_reg_crypt;
  }

  [System.Security.SecurityCritical]
  public static to_crypt get_decryptor(byte[] head)
  {
    // Picks the registered crypt whose key, encoded through tr_utf, is a prefix of head. When none
    // matches, the default pair's null Value falls through ?? to crypt_none.
    return l_reg_crypt.FirstOrDefault(x => StartsWith(head, new tr_utf(x.Key).utf)).Value ?? crypt_none;
  }

  [System.Security.SecurityCritical]
  public static to_crypt get_encryptor(bool? encrypt)
  {
    // null means crypt_default, true crypt_crypt and false crypt_none.
    if (!encrypt.HasValue)
      return crypt_default;
    return encrypt.Value ? crypt_crypt : crypt_none;
  }

  public static byte[] file_read_all_bytes(string file_name, bool? encrypt = null)
  {
    using (FileStream stream = new FileStream(file_name, FileMode.Open, FileAccess.Read))
    {
      byte[] head = new byte[20];
      // A file shorter than 20 bytes leaves the rest of head zero-filled.
      stream.Read(head, 0, 20);
      to_crypt crypt = get_decryptor(head);
      // With encrypt given, a mismatch throws. The XOR is true when encrypt is true but no known
      // header was found, or false but one was. A null encrypt accepts either kind of file.
      if (encrypt.HasValue && (encrypt.Value ^ !ReferenceEquals(crypt, crypt_none)))
        throw new Exception(encrypt.Value ? "Datei muß vercryptet sein" : "Datei darf nicht vercryptet sein");
      // The payload starts right after the matched crypt's id bytes, and everything after them is
      // read and passed to decrypt.
      int head_length = crypt.id_utf.Length;
      long data_length = stream.Length - head_length;
      stream.Seek(head_length, SeekOrigin.Begin);
      byte[] data = new byte[data_length];
      stream.Read(data, 0, (int)data_length);
      return crypt.decrypt(data);
    }
  }

  /// <summary>
  /// Decodes the decrypted bytes through tr_utf, the same conversion file_write_all_text uses to
  /// encode.
  /// </summary>
  public static string file_read_all_text(string file_name, bool? encrypt = null)
  {
    return new tr_utf(file_read_all_bytes(file_name, encrypt)).str;
  }

  [System.Security.SecurityCritical]
  public static void file_write_all_bytes(string file_name, byte[] s, bool? encrypt = null)
  {
    to_crypt crypt = get_encryptor(encrypt);
    byte[] head = crypt.id_utf;
    byte[] data = crypt.encrypt(s);
    using (FileStream stream = new FileStream(file_name, FileMode.Create))
    {
      stream.Write(head, 0, head.Length);
      stream.Write(data, 0, data.Length);
    }
  }

  [System.Security.SecurityCritical]
  public static void file_write_all_text(string file_name, string s, bool? encrypt = null)
  {
    file_write_all_bytes(file_name, new tr_utf(s).utf, encrypt);
  }

  public static Encoding detect_encoding(string file_name)
  {
    // Reads with encrypt null, so encrypted and plain files are both accepted, and examines the
    // decrypted bytes.
    return detect_encoding(file_read_all_bytes(file_name, null));
  }

  /// <summary>
  /// Wraps s between fold_head1 and fold_head2; strip_fold_head reverses this.
  /// </summary>
  public static string fold_head(string s)
  {
    return fold_head1 + s + fold_head2;
  }

  public static bool is_fold_head(string s)
  {
    // Only the opening marker is checked, after trimming whitespace on both ends.
    return s.Trim().StartsWith(fold_head1);
  }

  /// <summary>
  /// Leading whitespace is always removed. When both markers are present, the text between them is
  /// returned, so fold_head(x) gives back x. When only the opening marker is present, it is dropped
  /// together with one more character. Trailing whitespace after the closing marker prevents the
  /// EndsWith match.
  /// </summary>
  public static string strip_fold_head(string s)
  {
    string trimmed = s.TrimStart();
    if (!trimmed.StartsWith(fold_head1))
      return trimmed;
    else if (!trimmed.EndsWith(fold_head2))
      return trimmed.Substring(fold_head1.Length + 1);
    else
      return trimmed.Substring(fold_head1.Length, trimmed.Length - (fold_head1.Length + fold_head2.Length));
  }

  public static bool is_fold_foot(string s)
  {
    return s.TrimStart().StartsWith(fold_foot1);
  }

  /// <summary>
  /// Angle helpers work on tr_angle's rad field, so the Math functions receive radians.
  /// </summary>
  public static double sin(tr_angle a) { return Math.Sin(a.rad); }
  public static double cos(tr_angle a) { return Math.Cos(a.rad); }
  public static double tan(tr_angle a) { return Math.Tan(a.rad); }

  public static tr_angle min(tr_angle a, tr_angle b) { return new tr_angle { rad = min(a.rad, b.rad) }; }
  public static tr_angle max(tr_angle a, tr_angle b) { return new tr_angle { rad = max(a.rad, b.rad) }; }
  /// <summary>
  /// Clamps negative angles to tr_angle.deg_0 and returns others unchanged.
  /// </summary>
  public static tr_angle max0(tr_angle x) { return x.rad < 0d ? tr_angle.deg_0 : x; }
  public static tr_angle abs(tr_angle a) { return new tr_angle { rad = abs(a.rad) }; }
  public static int sgn(tr_angle a) { return sgn(a.rad); }
  public static tr_angle atan2(double y, double x) { return new tr_angle { rad = Math.Atan2(y, x) }; }

  /// <summary>
  /// Integer division truncates toward zero, e.g. idiv(-7, 2) is -3. The narrow types are computed
  /// as int and cast back.
  /// </summary>
  public static byte idiv(byte a, byte b) { return (byte)(a / b); }
  public static sbyte idiv(sbyte a, sbyte b) { return (sbyte)(a / b); }
  public static short idiv(short a, short b) { return (short)(a / b); }
  public static ushort idiv(ushort a, ushort b) { return (ushort)(a / b); }
  public static int idiv(int a, int b) { return a / b; }
  public static uint idiv(uint a, uint b) { return a / b; }
  public static long idiv(long a, long b) { return a / b; }
  public static ulong idiv(ulong a, ulong b) { return a / b; }

  /// <summary>
  /// Tests the low bit, which is also correct for negatives in two's complement: odd(-3) is true.
  /// </summary>
  public static bool odd(int a) { return (a & 1) != 0; }
  public static bool odd(long a) { return (a & 1L) != 0L; }
  public static bool odd(ulong a) { return (a & 1ul) != 0ul; }

  /// <summary>
  /// Returns x unchanged so it can wrap an expression. Infinity throws e_floating_point_overflow
  /// and NaN throws e_invalid_floating_point_operation.
  /// </summary>
  public static double check_num(double x)
  {
    if (double.IsInfinity(x))
      throw new to_exception(e_floating_point_overflow, "Infinity");
    if (double.IsNaN(x))
      throw new to_exception(e_invalid_floating_point_operation, "NaN");
    return x;
  }

  /// <summary>
  /// True for every finite value, including zero and subnormals.
  /// </summary>
  public static bool IsNormal(double x)
  {
    return !double.IsInfinity(x) && !double.IsNaN(x);
  }

  /// <summary>
  /// Compares only the signs, so cmp_sgn(2, 100) is 0 and cmp_sgn(-5, 3) is -1.
  /// </summary>
  public static int cmp_sgn(int a, int b)
  {
    return sgn(a).CompareTo(sgn(b));
  }

  /// <summary>
  /// Both ends are inclusive.
  /// </summary>
  public static bool is_in_range0(int x, int hi) { return 0 <= x && x <= hi; }
  public static bool is_in_range0(long x, long hi) { return 0L <= x && x <= hi; }
  public static bool is_in_range0(double x, double hi) { return 0d <= x && x <= hi; }

  public static bool is_in_range(int x, int lo, int hi) { return lo <= x && x <= hi; }
  public static bool is_in_range(long x, long lo, long hi) { return lo <= x && x <= hi; }
  public static bool is_in_range(double x, double lo, double hi) { return lo <= x && x <= hi; }

  /// <summary>
  /// The bounds may come in either order: is_in_range_ex(5, 10, 0) is true.
  /// </summary>
  public static bool is_in_range_ex(int x, int b1, int b2)
  {
    return b1 < b2 ? b1 <= x && x <= b2 : b2 <= x && x <= b1;
  }

  public static bool is_in_range_ex(long x, long b1, long b2)
  {
    return b1 < b2 ? b1 <= x && x <= b2 : b2 <= x && x <= b1;
  }

  public static bool is_in_range_ex(double x, double b1, double b2)
  {
    return b1 < b2 ? b1 <= x && x <= b2 : b2 <= x && x <= b1;
  }

  /// <summary>
  /// Clamps x to 0..hi inclusive, and a negative hi throws e_range_check_error. The put_in_range
  /// forms throw ArgumentException when lo &gt; hi. A NaN x passes both comparisons and comes back
  /// as NaN.
  /// </summary>
  public static int put_in_range0(int x, int hi)
  {
    if (0 > hi)
      throw new to_exception(e_range_check_error, "Invalid range 0.." + format(hi));
    if (x <= 0)
      return 0;
    else if (x >= hi)
      return hi;
    else
      return x;
  }

  public static long put_in_range0(int x, long hi)
  {
    if (0L > hi)
      throw new to_exception(e_range_check_error, "Invalid range 0.." + format(hi));
    if (x <= 0)
      return 0L;
    else if (x >= hi)
      return hi;
    else
      return x;
  }

  public static double put_in_range0(double x, double hi)
  {
    if (0d > hi)
      throw new to_exception(e_range_check_error, "Invalid range 0.." + format(hi));
    if (x <= 0d)
      return 0d;
    else if (x >= hi)
      return hi;
    else
      return x;
  }

  public static int put_in_range(int x, int lo, int hi)
  {
    if (lo > hi)
      throw new ArgumentException("Invalid range " + format(lo) + ".." + format(hi));
    if (x <= lo)
      return lo;
    else if (x >= hi)
      return hi;
    else
      return x;
  }

  public static long put_in_range(long x, long lo, long hi)
  {
    if (lo > hi)
      throw new ArgumentException("Invalid range " + format(lo) + ".." + format(hi));
    if (x <= lo)
      return lo;
    else if (x >= hi)
      return hi;
    else
      return x;
  }

  public static double put_in_range(double x, double lo, double hi)
  {
    if (lo > hi)
      throw new ArgumentException("Invalid range " + format(lo) + ".." + format(hi));
    if (x <= lo)
      return lo;
    else if (x >= hi)
      return hi;
    else
      return x;
  }

  public static int max0(int x) { return x < 0 ? 0 : x; }
  public static long max0(long x) { return x < 0L ? 0L : x; }
  public static double max0(double x) { return x < 0d ? 0d : x; }

  /// <summary>
  /// With a NaN operand, the result depends on argument order: min(NaN, 1) is 1 but min(1, NaN) is
  /// NaN. The same holds for max.
  /// </summary>
  public static int min(int a, int b) { return a < b ? a : b; }
  public static long min(long a, long b) { return a < b ? a : b; }
  public static float min(float a, float b) { return a < b ? a : b; }
  public static double min(double a, double b) { return a < b ? a : b; }

  /// <summary>
  /// An empty sequence makes First() throw. The sequence is enumerated twice, once for First() and
  /// once in the loop, where the first element is compared with itself.
  /// </summary>
  public static int min(IEnumerable<int> a)
  {
    int result = a.First();
    foreach (int d in a)
      result = min(result, d);
    return result;
  }

  public static long min(IEnumerable<long> a)
  {
    long result = a.First();
    foreach (long d in a)
      result = min(result, d);
    return result;
  }

  public static float min(IEnumerable<float> a)
  {
    float result = a.First();
    foreach (float d in a)
      result = min(result, d);
    return result;
  }

  public static double min(IEnumerable<double> a)
  {
    double result = a.First();
    foreach (double d in a)
      result = min(result, d);
    return result;
  }

  /// <summary>
  /// The cast sends the call to the IEnumerable overload rather than back into this params
  /// overload.
  /// </summary>
  public static int min(params int[] a) { return min((IEnumerable<int>)a); }
  public static long min(params long[] a) { return min((IEnumerable<long>)a); }
  public static float min(params float[] a) { return min((IEnumerable<float>)a); }
  public static double min(params double[] a) { return min((IEnumerable<double>)a); }

  public static int max(int a, int b) { return a > b ? a : b; }
  public static long max(long a, long b) { return a > b ? a : b; }
  public static float max(float a, float b) { return a > b ? a : b; }
  public static double max(double a, double b) { return a > b ? a : b; }

  public static int max(IEnumerable<int> a)
  {
    int result = a.First();
    foreach (int d in a)
      result = max(result, d);
    return result;
  }

  public static long max(IEnumerable<long> a)
  {
    long result = a.First();
    foreach (long d in a)
      result = max(result, d);
    return result;
  }

  public static float max(IEnumerable<float> a)
  {
    float result = a.First();
    foreach (float d in a)
      result = max(result, d);
    return result;
  }

  public static double max(IEnumerable<double> a)
  {
    double result = a.First();
    foreach (double d in a)
      result = max(result, d);
    return result;
  }

  public static int max(params int[] a) { return max((IEnumerable<int>)a); }
  public static long max(params long[] a) { return max((IEnumerable<long>)a); }
  public static float max(params float[] a) { return max((IEnumerable<float>)a); }
  public static double max(params double[] a) { return max((IEnumerable<double>)a); }

  /// <summary>
  /// Negating int.MinValue or long.MinValue gives back the same negative value in unchecked
  /// arithmetic.
  /// </summary>
  public static int abs(int a) { return a >= 0 ? a : -a; }
  public static long abs(long a) { return a >= 0L ? a : -a; }
  public static float abs(float a) { return a >= 0f ? a : -a; }
  public static double abs(double a) { return a >= 0d ? a : -a; }

  /// <summary>
  /// Uses a relative tolerance. With the default epsilon of 0 only exact equality passes. Example:
  /// 100 and 101 with epsilon 0.01 gives 1 &lt;= 201 * 0.01 = 2.01, so true. Any two infinities
  /// count as equal, as do any two NaNs.
  /// </summary>
  public static bool approx_equal(double a, double b, double epsilon = 0d)
  {
    if (a == b)
      return true;
    else if (double.IsInfinity(a) || double.IsInfinity(b))
      return double.IsInfinity(a) && double.IsInfinity(b);
    else if (double.IsNaN(a) || double.IsNaN(b))
      return double.IsNaN(a) && double.IsNaN(b);
    else
      return abs(a - b) <= (abs(a) + abs(b)) * epsilon;
  }

  public static double sum(IEnumerable<double> a)
  {
    double result = 0d;
    foreach (double d in a)
      result += d;
    return result;
  }

  public static double mean(double a, double b)
  {
    return (a + b) * 0.5;
  }

  /// <summary>
  /// An empty sequence gives 0/0, which is NaN. The sequence is enumerated twice.
  /// </summary>
  public static double mean(IEnumerable<double> a)
  {
    return sum(a) / a.Count();
  }

  /// <summary>
  /// A call with exactly one double binds here instead of to the params overload. It calls
  /// Debugger.Break and then returns a.
  /// </summary>
  [Obsolete]
  public static double mean(double a)
  {
    Debugger.Break();
    return a;
  }

  public static double mean(params double[] a)
  {
    return mean((IEnumerable<double>)a);
  }

  public static double geometric_mean(double a, double b)
  {
    return Math.Sqrt(a * b);
  }

  /// <summary>
  /// Multiplies all values and passes the product and the count to root.
  /// </summary>
  public static double geometric_mean(IEnumerable<double> a)
  {
    double product = 1d;
    foreach (double d in a)
      product *= d;
    return root(product, a.Count());
  }

  /// <summary>
  /// For 2 and 6 this gives 2*2*6/8 = 3.
  /// </summary>
  public static double harmonic_mean(double a, double b)
  {
    return 2d * a * b / (a + b);
  }

  /// <summary>
  /// A zero element makes sum_inverse infinite, so the result becomes 0.
  /// </summary>
  public static double harmonic_mean(IEnumerable<double> a)
  {
    double sum_inverse = 0d;
    foreach (double d in a)
      sum_inverse += 1d / d;
    return a.Count() / sum_inverse;
  }

  /// <summary>
  /// Keeps the sign of value: frac(-2.75) is -0.75.
  /// </summary>
  public static double frac(double value)
  {
    return value - Math.Truncate(value);
  }

  public static int trunc_i(double value) { return (int)Math.Truncate(value); }
  public static int trunc_i(decimal value) { return (int)Math.Truncate(value); }
  public static long trunc_l(double value) { return (long)Math.Truncate(value); }
  public static long trunc_l(decimal value) { return (long)Math.Truncate(value); }
  public static uint trunc_u(double value) { return (uint)Math.Truncate(value); }
  public static uint trunc_u(decimal value) { return (uint)Math.Truncate(value); }
  public static ulong trunc_ul(double value) { return (ulong)Math.Truncate(value); }
  public static ulong trunc_ul(decimal value) { return (ulong)Math.Truncate(value); }

  public static int floor_i(double value) { return (int)Math.Floor(value); }
  public static int floor_i(decimal value) { return (int)Math.Floor(value); }
  public static long floor_l(double value) { return (long)Math.Floor(value); }
  public static long floor_l(decimal value) { return (long)Math.Floor(value); }
  public static uint floor_u(double value) { return (uint)Math.Floor(value); }
  public static uint floor_u(decimal value) { return (uint)Math.Floor(value); }
  public static ulong floor_ul(double value) { return (ulong)Math.Floor(value); }
  public static ulong floor_ul(decimal value) { return (ulong)Math.Floor(value); }

  public static int ceil_i(double value) { return (int)Math.Ceiling(value); }
  public static int ceil_i(decimal value) { return (int)Math.Ceiling(value); }
  public static long ceil_l(double value) { return (long)Math.Ceiling(value); }
  public static long ceil_l(decimal value) { return (long)Math.Ceiling(value); }
  public static uint ceil_u(double value) { return (uint)Math.Ceiling(value); }
  public static uint ceil_u(decimal value) { return (uint)Math.Ceiling(value); }
  public static ulong ceil_ul(double value) { return (ulong)Math.Ceiling(value); }
  public static ulong ceil_ul(decimal value) { return (ulong)Math.Ceiling(value); }

  /// <summary>
  /// Math.Round rounds halves to even by default, so round_i(2.5) is 2 and round_i(3.5) is 4.
  /// </summary>
  public static int round_i(double value) { return (int)Math.Round(value); }
  public static int round_i(decimal value) { return (int)Math.Round(value); }
  public static long round_l(double value) { return (long)Math.Round(value); }
  public static long round_l(decimal value) { return (long)Math.Round(value); }
  public static uint round_u(double value) { return (uint)Math.Round(value); }
  public static uint round_u(decimal value) { return (uint)Math.Round(value); }
  public static ulong round_ul(double value) { return (ulong)Math.Round(value); }
  public static ulong round_ul(decimal value) { return (ulong)Math.Round(value); }

  /// <summary>
  /// Computes the logarithmic mean (a - b) / ln(a / b), e.g. 4 and 1 give 3 / 1.386 = 2.164. Two
  /// negatives work because the ratio stays positive. Mixed signs, or a zero operand, return 0. A
  /// ratio within 0.0001 of 1 falls back to the arithmetic mean, which avoids the near 0/0
  /// division.
  /// </summary>
  public static double log_mean(double a, double b)
  {
    if (sgn(a) * sgn(b) <= 0)
      return 0d;
    double ratio = a / b;
    if (abs(ratio - 1d) < 0.0001)
      return (a + b) * 0.5;
    else
      return (a - b) / ln(ratio);
  }

  public static int sgn(int x)
  {
    if (x < 0) return -1;
    else if (x > 0) return 1;
    else return 0;
  }

  public static int sgn(long x)
  {
    if (x < 0L) return -1;
    else if (x > 0L) return 1;
    else return 0;
  }

  public static int sgn(float x)
  {
    if (x < 0f) return -1;
    else if (x > 0f) return 1;
    else return 0;
  }

  /// <summary>
  /// NaN fails both comparisons, so sgn(NaN) is 0.
  /// </summary>
  public static int sgn(double x)
  {
    if (x < 0d) return -1;
    else if (x > 0d) return 1;
    else return 0;
  }

  /// <summary>
  /// Floored modulo: the result takes the sign of y. When x and y share a sign, the truncated %
  /// already agrees. Otherwise a nonzero remainder is shifted by y, e.g. mod(-7, 3) is -1 + 3 = 2
  /// and mod(7, -3) is 1 - 3 = -2. A y of 0 throws DivideByZeroException.
  /// </summary>
  public static long mod(long x, long y)
  {
    if (x >= 0L ^ y < 0L)
      return x % abs(y);
    long result = x % y;
    if (result != 0L)
      result += y;
    return result;
  }

  public static double mod(double x, double y)
  {
    // Same floored rule in floating point: -7 - floor(-7/3)*3 = -7 + 9 = 2. A y of 0 yields NaN.
    return x - Math.Floor(x / y) * y;
  }

  public static double root2(double x)
  {
    return Math.Sqrt(x);
  }

  public static int pow2(int x) { return x * x; }
  public static long pow2(long x) { return x * x; }
  public static double pow2(double x) { return x * x; }

  /// <summary>
  /// Squares and sums directly, e.g. hypot(3, 4) is 5.
  /// </summary>
  public static double hypot(double x, double y)
  {
    return Math.Sqrt(pow2(x) + pow2(y));
  }

  public static double hypot(double x, double y, double z)
  {
    return Math.Sqrt(pow2(x) + pow2(y) + pow2(z));
  }

  public static double hypot(IEnumerable<double> a)
  {
    double result = 0d;
    foreach (double d in a)
      result += pow2(d);
    return Math.Sqrt(result);
  }

  /// <summary>
  /// Builds floor(sqrt(x)) one bit at a time from bit 15 down. square tracks root squared through
  /// (r + 2^b)^2 = r^2 + r*2^(b+1) + 2^(2b), where the shift counts bind as 1+bit and bit+bit. A
  /// trial bit is undone when the square exceeds x. For x = 10 this keeps bit 1 (square 4) and bit
  /// 0 (square 9), giving 3. The trial roots never exceed 65535, so square cannot overflow.
  /// </summary>
  public static uint iroot2(uint x)
  {
    uint root = 0u;
    uint square = 0u;
    for (int bit = 15; bit >= 0; bit--)
    {
      uint old_square = square;
      uint old_root = root;
      square += (root << 1 + bit) + (1u << bit + bit);
      root += 1u << bit;
      if (square > x)
      {
        root = old_root;
        square = old_square;
      }
    }
    return root;
  }

  /// <summary>
  /// Same bitwise method over 32 bits. The root fits in 32 bits, so the final cast to uint loses
  /// nothing.
  /// </summary>
  public static uint iroot2(ulong x)
  {
    ulong root = 0ul;
    ulong square = 0ul;
    for (int bit = 31; bit >= 0; bit--)
    {
      ulong old_square = square;
      ulong old_root = root;
      square += (root << 1 + bit) + (1ul << bit + bit);
      root += 1ul << bit;
      if (square > x)
      {
        root = old_root;
        square = old_square;
      }
    }
    return (uint)root;
  }

  public static int pow3(int x) { return x * x * x; }
  public static long pow3(long x) { return x * x * x; }
  public static double pow3(double x) { return x * x * x; }

  public static double pow4(double x) { return pow2(pow2(x)); }
  public static double pow5(double x) { return pow2(pow2(x)) * x; }

  /// <summary>
  /// Math.Pow returns NaN for a negative base with a fractional exponent, so the root is taken of
  /// abs(x) and the sign reapplied: root3(-8) is about -2.
  /// </summary>
  public static double root3(double x)
  {
    return Math.Pow(abs(x), 1d / 3d) * sgn(x);
  }

  /// <summary>
  /// Computes floor(cbrt(x)) over 3-bit groups from shift 63 down to 0. Each step doubles root and
  /// tries to add 1, which costs 3r(r+1)+1 at that scale. For x = 27: at shift 3, 3 &gt;= 1 leaves
  /// x = 19 and root = 1. At shift 0, root 2 costs 19, so x = 0 and root = 3.
  /// </summary>
  public static uint iroot3(ulong x)
  {
    uint root = 0u;
    for (int shift = 63; shift >= 0; shift -= 3)
    {
      root += root;
      ulong step = 3u * root * (root + 1ul) + 1ul;
      if (x >> shift >= step)
      {
        x -= step << shift;
        root++;
      }
    }
    return root;
  }

  public static double root4(double x)
  {
    // The sign of x is dropped: root4(-16) is 2.
    return Math.Pow(abs(x), 0.25);
  }

  public static double pow(double x, double y)
  {
    return Math.Pow(x, y);
  }

}
