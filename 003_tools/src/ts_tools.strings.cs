/*
 * Static helpers, mostly extension methods, for quoting strings as SQL or XML literals, lenient
 * substring, split and line-break handling, case-insensitive wildcard matching of names, guessing
 * a byte array's text encoding, editing arrays held by ref, stepping loops, and creating or
 * cloning objects. Most methods stand alone. The line-break helpers share one set of break rules.
 * The clone helpers build the copy through create_object, so init runs on it before any data is
 * copied in. new_object_id holds a lock while it increments a counter shared by all callers.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Media;
using WPF_Colors=System.Windows.Media.Colors;
using System.Windows.Documents;

namespace ns_tools
{
	public static partial class ts_tools
	{
		/// <summary>
		/// Escapes each character named in the switch with a backslash sequence and wraps the
		/// result in single quotes; any other character passes through unchanged. Example: O'Brien
		/// becomes 'O\'Brien'. A null input throws at the foreach.
		/// </summary>
		public static string quote_sql_string(this string s)
		{
			// http://stackoverflow.com/questions/610727/c-sharp-repair-initial-c-sharp-data-string-for-sql-insert
			var s2 = "";
			foreach (char c in s)
			{
				switch (c)
				{
				case '\x00':
					s2 += @"\0";
					break;
				case '\'':
					s2 += @"\'";
					break;
				case '\"':
					s2 += "\\\"";
					break;
				case '\b':
					s2 += @"\b";
					break;
				case '\n':
					s2 += @"\n";
					break;
				case '\r':
					s2 += @"\r";
					break;
				case '\t':
					s2 += @"\t";
					break;
				case '\x1A':
					s2 += @"\Z";
					break;
				case '\\':
					s2 += @"\\";
					break;
				default:
					s2 += c;
					break;
				}
			}
			return "'"+s2+"'";
		}

		/// <summary>
		/// Ampersand is replaced first so the entities added by the later replacements are not
		/// escaped a second time. Example: a&lt;b becomes "a&amp;lt;b" with the double quotes.
		/// Single quotes are left as they are.
		/// </summary>
		public static string quote_xml_string(this string self)
		{
			return "\""+
				self
			   .Replace("&","&amp;")
			   .Replace("<","&lt;")
			   .Replace(">","&gt;")
			   .Replace("\"","&quot;")
			 +"\"";
		}

		/// <summary>
		/// Joins with exactly one space at the seam, trimming only the two facing sides. If either
		/// side is empty after trimming, the other side is returned with no space. Example: "ab "
		/// and "  cd" give "ab cd"; "  " and "x" give "x".
		/// </summary>
		public static string concat_word(string a, string b)
		{
			string x = a.TrimEnd();
			string y = b.TrimStart();
			if (x == "")
				return y;
			if (y == "")
				return x;
			return x + " " + y;
		}

		/// <summary>
		/// First part is trimmed at its end, middle parts on both sides and the last part at its
		/// start, with one space between each. Unlike the two-argument overload, empty parts are
		/// kept, so ["a","","b"] gives "a  b". A single element is returned untrimmed.
		/// </summary>
		public static string concat_word(IEnumerable<string> l)
		{
			switch (l.Count())
			{
				case 0:
					return "";
				case 1:
					return l.First();
			}
			
			var a = l.ToArray();
			
			var sb = new StringBuilder();
			sb.Append(a[0].TrimEnd());
			// The loop stops before the last index; the last element is appended below with only
			// its start trimmed.
			for (int i=1; i+1<a.Length; i++)
				sb.Append(' ').Append(a[i].Trim());
			sb.Append(' ').Append(a[a.Length-1].TrimStart());
			
			return sb.ToString();
		}

		/// <summary>
		/// Pads with spaces to at least start characters so Insert also works past the end.
		/// Example: "ab".insert(4,"X") gives "ab  X". A negative start makes PadRight throw.
		/// </summary>
		public static string insert(this string self, int start, string s1)
		{
			string result = self.PadRight(start);
			result = result.Insert(start, s1);
			return result;
		}

		/// <summary>
		/// Replaces s1.Length characters from start with s1, padding with spaces first. Example:
		/// "abcdef".overwrite(2,"XY") gives "abXYef".
		/// </summary>
		public static string overwrite(this string self, int start, string s1)
		{
			string result = self.PadRight(start);
			result = result.substring(0, start) + s1 + result.substring(start + s1.Length);
			return result;
		}

		/// <summary>
		/// Prepends each UTF-16 code unit, so a surrogate pair comes out with its halves swapped.
		/// </summary>
		public static string reverse(this string self)
		{
			string new_name = "";
			foreach (char c in self)
				new_name = c + new_name;
			return new_name;
		}

		/// <summary>
		/// Null, empty, or a start at or past the end gives "" instead of throwing. A negative
		/// start still throws from Substring.
		/// </summary>
		public static string substring(string self, int start)
		{
			if (string.IsNullOrEmpty(self))
				return "";
			if (start >= self.Length)
				return "";
			return self.Substring(start);
		}

		/// <summary>
		/// Also clamps the length: when start+len reaches the end, the rest is returned. Example:
		/// "hello",3,10 gives "lo".
		/// </summary>
		public static string substring(string self, int start, int len)
		{
			if (string.IsNullOrEmpty(self))
				return "";
			if (start >= self.Length)
				return "";
			if (start+len >= self.Length)
				return self.Substring(start);
			return self.Substring(start, len);
		}
		
		/// <summary>
		/// Removes one leading copy of start if present. Example: "pre_name" with "pre_" gives
		/// "name". StartsWith(string) compares using the current culture.
		/// </summary>
		public static string strip_start(this string self, string start)
		{
			return self.StartsWith(start) ? self.substring(start.Length) : self;
		}
		
		/// <summary>
		/// Removes one trailing copy of end. Example: "file.txt" with ".txt" gives "file".
		/// </summary>
		public static string strip_end(this string self, string end)
		{
			return self.EndsWith(end) ? self.substring(0, self.Length-end.Length) : self;
		}


		/// <summary>
		/// Changes the caller's variable in place and reports whether a prefix was removed, so it
		/// can serve as a condition.
		/// </summary>
		public static bool strip_start(ref string self, string start)
		{
			if (self.StartsWith(start))
			{
				self = self.substring(start.Length);
				return true;
			}
			else
				return false;
		}

		public static string without(this string s, char x)
		{
			return s.Replace(x.c2s(), "");
		}

		/// <summary>
		/// Keeps, in their original order, the characters for which f is true. Example: "a1b2" with
		/// char.IsDigit gives "12".
		/// </summary>
		public static string with_only(this string s, Func<char, bool> f)
		{
			string res = "";
			foreach (char c in s)
				if (f(c))
					res += c;
			return res;
		}

		/// <summary>
		/// Repeats Replace until the string stops changing, so matches formed by earlier
		/// replacements are also replaced. Example: four spaces with from "  " and to " " go to
		/// two, then to one. If to contains from, the loop never ends.
		/// </summary>
		public static string repeated_replace(this string src, string from, string to)
		{
			string dst = src;
			do
			{
				src = dst;
				dst = src.Replace(from, to);
			}
			while (dst != src);
			return dst;
		}

		/// <summary>
		/// CR, LF, CRLF and LFCR each count as one break. Empty lines are kept, and a trailing
		/// break gives a final "". Example: "a\r\nb\n\nc\r" gives ["a","b","","c",""]. Null or
		/// empty input gives an empty array.
		/// </summary>
		public static string[] split_ln(string self)
		{
			if (string.IsNullOrEmpty(self))
				return new string[]{};
				
			var result = new List<string>();
			
			int start = 0;
			
			for (int i = 0; i < self.Length; i++)
				switch (self[i])
				{
					case '\r':
						result.Add(self.Substring(start, i-start));
						// Skipping the paired character makes CRLF one break instead of two, with
						// an empty line between them.
						if (i+1 < self.Length && self[i+1] == '\n')
							i++;
						start = i+1;
						break;
						
					case '\n':
						result.Add(self.Substring(start, i-start));
						if (i+1 < self.Length && self[i+1] == '\r')
							i++;
						start = i+1;
						break;
				}
				
			result.Add(self.Substring(start));
				
			return result.ToArray();
		}
		
		/// <summary>
		/// Adjacent separators give empty elements. Example: "a,,b" with "," gives ["a","","b"].
		/// sep must not be empty: IndexOf finds an empty string at start itself, so start would
		/// never advance.
		/// </summary>
		public static string[] split(string self, string sep)
		{
			if (string.IsNullOrEmpty(self))
				return new string[]{};

			var result = new List<string>();

			int start = 0;

			for (;;)
			{
				int i = self.IndexOf(sep, start);
				if (i < 0)
					break;
				result.Add(self.Substring(start, i-start));
				start = i+sep.Length;
			}

			result.Add(self.Substring(start));
			return result.ToArray();
		}

		/// <summary>
		/// Uses the same break rules as split_ln but joins the pieces with nl. Example: "a\nb\r\nc"
		/// gives "a\r\nb\r\nc" by default. Null gives "".
		/// </summary>
		public static string replace_ln(this string s, string nl="\r\n")
		{
			if (string.IsNullOrEmpty(s))
				return "";
				
			string result = "";

			int start = 0;
			for (int i=0; i<s.Length; i++)
				switch (s[i])
				{
					case '\r':
						result = result + s.Substring(start, i-start) + nl;
						if (i+1 < s.Length && s[i+1] == '\n')
							i++;
						start = i+1;
						break;
						
					case '\n':
						result = result + s.Substring(start, i-start) + nl;
						if (i+1 < s.Length && s[i+1] == '\r')
							i++;
						start = i+1;
						break;
				}

			result += s.Substring(start);
			return result;
		}
		
		public static bool IsNullOrWhiteSpace(string s)
		{
			return string.IsNullOrWhiteSpace(s);
		}
		
		/// <summary>
		/// Each level searches once, then resumes one character after the hit, so overlapping
		/// matches count. Example: "aaa" with "aa", nth 2, gives 1. nth below 1 gives -1. The
		/// recursion goes nth levels deep.
		/// </summary>
		public static int IndexOfNth(this string input, 
		                             string value, int startIndex, int nth)
		{
		    if (nth < 1)
		        return -1;
		    if (nth == 1)
		        return input.IndexOf(value, startIndex);
		    
		    var r = input.IndexOf(value, startIndex) + 1;
		    // r is 0 only when IndexOf returned -1.
		    if (r == 0)
		    	return -1;
		    	
		    return input.IndexOfNth(value, r, --nth);
		}

		public static bool StrictMatchPattern(string expression, string name)
		{
			// The standard Win32 implementation interprets *.* to mean “anything*”.
			if (name == null || name.Length == 0 || expression == null || expression.Length == 0)
				return false;
			if (expression.Equals("*") || expression.Equals("*.*"))
				return true;

			// Both sides are lowered so that the literal comparisons below ignore case.
			expression = expression.ToLowerInvariant();
			name = name.ToLowerInvariant();

			// A common case that we can optimize for is a single star at the
			// beginning of the pattern.
			if (expression[0] == '*' && expression.IndexOf('*', 1) == -1)
			{
				var substring_length = expression.Length-1;
				if (name.Length >= substring_length)
				{
					if (string.Compare(expression, 1, name, name.Length - substring_length, substring_length, StringComparison.OrdinalIgnoreCase) == 0)
					{
						return true;
					}
				}
			}

			// A state is stored as twice a pattern position, plus one for the second entry a star
			// pushes. pattern_length, twice the pattern length, is the accepting value.
			int state_count = 0;
			int[] current_states = new int[MATCHES_ARRAY_SIZE];
			int[] next_states = new int[MATCHES_ARRAY_SIZE];
			char next_char = '\0';
			char pattern_char;
			bool done = false;

			// We use a simple NFA that can be in more than one state at a time.
			// We track the current set of states we’re in and which ones we will
			// be in in the next step while looping.  We initialize the currentStates
			// array with the NFA in its initial state.
			current_states[0] = 0;
			state_count = 1;
			int current_char_index = 0;
			int pattern_length = expression.Length * 2;

			while (!done)
			{
				int pattern_index;

				// Each pass consumes one name character. After the last one, done is set and one
				// more pass follows the pattern characters that can match nothing, such as a
				// trailing star.
				if (current_char_index < name.Length)
				{
					next_char = name[current_char_index];
					pattern_index = 1;
					current_char_index++;
				}
				else
				{
					done = true;
					if (current_states[state_count - 1] == pattern_length)
						break;
				}
				int next_state_count = 0;
				int ndx1 = 0, ndx2 = 0;
				while (ndx1 < state_count)
				{
					// Maps an encoded state back to a pattern position. Example: 3 and 4 both give
					// 2.
					int state = (current_states[ndx1++] + 1) >> 1;
					pattern_index = 0;

					// continue moves on to the next pattern character without consuming input;
					// break ends the walk after a transition that consumes the current character.
					while (state != expression.Length)
					{
						state += pattern_index;
						int shiftedState = state << 1;

						if (state == expression.Length)
						{
							next_states[next_state_count++] = pattern_length;
							break;
						}

						pattern_char = expression[state];
						pattern_index = 1;

						// Both arrays grow together because they are swapped each pass, and at
						// least two slots stay free for a star's pair of entries.
						if (next_state_count >= next_states.Length - 2)
						{
							int new_size = next_states.Length * 2;
							int[] grown = new int[new_size];
							Array.Copy(next_states, grown, next_states.Length);
							next_states = grown;
							grown = new int[new_size];
							Array.Copy(current_states, grown, current_states.Length);
							current_states = grown;
						}

						// Records the star position twice, then continues to the next pattern
						// character, so the star can also match nothing.
						if (pattern_char == '*')
						{
							next_states[next_state_count++] = shiftedState;
							next_states[next_state_count++] = shiftedState + 1;
							continue;
						}

						// Acts like a star, except when the current character is a dot and no
						// later dot exists in the name; then only the second entry is pushed.
						if (pattern_char == '>')
						{
							bool seenDot = false;
							
							if (!done && next_char == '.')
							{
								int numLen = name.Length;

								for (int j2 = current_char_index; j2 < numLen; j2++)
								{
									char nextChar2 = name[j2];
									pattern_index = 1;
									if (nextChar2 == '.')
									{
										seenDot = true;
										break;
									}
								}
							}

							if (done || next_char != '.' || seenDot)
							{
								next_states[next_state_count++] = shiftedState;
								next_states[next_state_count++] = shiftedState + 1;
							}
							else
								next_states[next_state_count++] = shiftedState + 1;
							continue;
						}

						shiftedState += pattern_index << 1;

						// At the end, or on a dot, this character is passed over without
						// consuming. Otherwise it consumes the current character.
						if (pattern_char == '<')
						{
							if (done || next_char == '.')
								continue;
							next_states[next_state_count++] = shiftedState;
							break;
						}

						// At the end it is passed over, and a dot consumes it; any other character
						// falls to the literal comparison below.
						if (pattern_char == '"')
						{
							if (done)
								continue;

							if (next_char == '.')
							{
								next_states[next_state_count++] = shiftedState;
								break;
							}
						}

						// ? consumes any character; any other pattern character must equal the
						// lowered name character.
						if (!done)
						{
							if (pattern_char == '?')
								next_states[next_state_count++] = shiftedState;
							else if (pattern_char == next_char)
								next_states[next_state_count++] = shiftedState;
						}

						break;
					}

					if ((ndx1 < state_count) && (ndx2 < next_state_count))
					{
						while (ndx2 < next_state_count)
						{
							int limit = current_states.Length;

							while ((ndx1 < limit) && (current_states[ndx1] < next_states[ndx2]))
								ndx1++;

							ndx2++;
						}
					}
				}

				// No match if no states remain
				if (next_state_count == 0)
					return false;

				// The buffers are swapped rather than reallocated; the old current array is reused
				// for the next pass.
				int[] temp = current_states;
				current_states = next_states;
				next_states = temp;
				state_count = next_state_count;
			}

			int final_state = current_states[state_count - 1];
			return (final_state == pattern_length);
		}

		/// <summary>
		/// Shortens from the end, one utf_len step per pass, until tr.utf.Length is at most size,
		/// then returns the string form.
		/// </summary>
		public static string cut_utf8_bytes(this string self, int size)
		{
			var tr = new tr_utf(self);
			while (tr.utf.Length > size)
				tr = tr.substring_utf(0, tr.utf_len()-1);
			return tr.str;
		}
		
		/// <summary>
		/// Throws with both byte counts in the message when tr.utf.Length exceeds size.
		/// </summary>
		public static void assert_utf8_size(this string self, int size)
		{
			var tr = new tr_utf(self);
			if (tr.utf.Length > size)
				throw new Exception("String too long (is="+tr.utf.Length.format()+", allowed="+size.format()+" bytes)");
		}

		/// <summary>
		/// Gives the lowercase hex MD5 of the trimmed string's UTF-8 bytes, 32 characters long.
		/// Null or whitespace-only input gives "". Because of the trim, "a" and " a " hash alike.
		/// </summary>
		public static string md5sum(string s)
		{
			String output = string.Empty;
			
			if (s != null)
			{
				s = s.Trim();
				
				if (s != "")
				{
					byte[] buffer = new System.Text.UTF8Encoding().GetBytes(s);
					byte[] hash = (System.Security.Cryptography.CryptoConfig.CreateFromName("MD5") as System.Security.Cryptography.HashAlgorithm).ComputeHash(buffer);
					output = BitConverter.ToString(hash).Replace("-", String.Empty).ToLower();
				}
			}
			
			return output;
		}

		/// <summary>
		/// An empty needle always matches; a needle longer than self never does.
		/// </summary>
		public static bool StartsWith(this byte[] self, byte[] needle)
		{
			if (self.Length < needle.Length)
				return false;
			for (int i = 0; i < needle.Length; i++)
				if (self[i] != needle[i])
					return false;
			return true;
		}

		/// <summary>
		/// Byte order marks are checked first. Then the first byte that is zero or non-ASCII
		/// decides. Example: 41 00 has its zero at the odd index 1, giving Encoding.Unicode.
		/// All-ASCII input gives Encoding.Default.
		/// </summary>
		public static Encoding detect_encoding(this byte[] self)
		{
			// UTF-8: EF BB BF
			if (self.StartsWith(new byte[]{239, 187, 191}))
				return Encoding.UTF8;
			
			// UTF-16 (Intel-endianess): FF FE
			if (self.StartsWith(new byte[]{255, 254}))
				return Encoding.Unicode;
			
			// UTF-16 (Motorola-endianess): FE FF
			if (self.StartsWith(new byte[]{254, 255}))
				return Encoding.BigEndianUnicode;
			
			for (int i=0; i<self.Length; i++)
			{
				byte ch = self[i];
			
				if (ch != 0 && ch <= 127) // ASCII
					continue;
					
				if (ch == 0) // '\0'
					return (i&1) != 0 ? Encoding.Unicode : Encoding.BigEndianUnicode; // UTF-16
				
				if (i+1 < self.Length)
				{
					byte ch2 = self[i+1];
					
					if (192 <= ch && ch <= 223 && 128 <= ch2 && ch2 <= 191)
						return Encoding.UTF8; // UTF-8
						
					// Once three bytes are available the answer is final: a non-ASCII sequence
					// that is not the three-byte form gives Encoding.Default with no further scan.
					if (i+2 < self.Length)
					{
						byte ch3 = self[i+2];
						
						if (224 <= ch && ch <= 239 && 128 <= ch2 && ch2 <= 191 && 128 <= ch3 && ch3 <= 191)
							return Encoding.UTF8; // UTF-8
						else
							return Encoding.Default;
					}
				}
			}
			
			return Encoding.Default;
		}

		/// <summary>
		/// The lock makes increment and read one step, so concurrent callers get distinct values.
		/// Other code that locks property_setter_prefix waits on the same lock.
		/// </summary>
		public static int new_object_id()
		{
			lock (property_setter_prefix)
			{
				++global_object_id;
				return global_object_id;
			}
		}

		public static void nop()
		{
			return; // breakpoint
		}
		
		/// <summary>
		/// Takes any value and discards it, letting an expression stand as a statement.
		/// </summary>
		public static void void_expr<T>(T x)
		{
		}
		
		public static void swap<T>(ref T a, ref T b)
		{
			var t = a;
			a = b;
			b = t;
		}
		
		public static T f0<T>(T x)
		{
			return x;
		}
		
		/// <summary>
		/// For Rect.Empty, Width and Height are negative infinity, and passing that back to
		/// to_rect2Rect throws, because the Rect constructor rejects a negative size.
		/// </summary>
		public static to_rect<double> Rect2to_rect(Rect r)
		{
			return new to_rect<double>{ x = r.Left, y = r.Top, w = r.Width, h = r.Height };
		}
		
		public static Rect to_rect2Rect(to_rect<double> r)
		{
			return new Rect(r.x, r.y, r.w, r.h);
		}

		public static to_rect<int> Rectangle2to_rect(System.Drawing.Rectangle r)
		{
			return new to_rect<int>{ x = r.Left, y = r.Top, w = r.Width, h = r.Height };
		}

		public static System.Drawing.Rectangle to_rect2Rectangle(to_rect<int> r)
		{
			return new System.Drawing.Rectangle(r.x, r.y, r.w, r.h);
		}

		/// <summary>
		/// With length 0 nothing is copied, so an empty array is returned even when start is out of
		/// range.
		/// </summary>
		public static T[] array_slice<T>(T[] a, int start, int length)
		{
			var result = new T[length];
			if (length != 0) Array.Copy(a, start, result, 0, length);
			return result;
		}	
		
		/// <summary>
		/// Builds a new array one element longer; index may equal a.Length to append. Only the
		/// caller's variable is replaced; other references still see the old array.
		/// </summary>
		public static void array_insert<T>(ref T[] a, int index, T item)
		{
		    var b = new T[a.Length + 1];
		 	Array.Copy(a, 0, b, 0, index);
		    Array.Copy(a, index, b, index + 1, a.Length - index);
		    b[index] = item;
		    a = b;
		}

		/// <summary>
		/// Same as above, inserting the whole items array at index.
		/// </summary>
		public static void array_insert<T>(ref T[] a, int index, T[] items)
		{
		    var b = new T[a.Length + items.Length];
		 	Array.Copy(a, 0, b, 0, index);
		    Array.Copy(a, index, b, index + items.Length, a.Length - index);
		    Array.Copy(items, 0, b, index, items.Length);
		    a = b;
		}

		/// <summary>
		/// Shifts the tail left over the removed range, then Array.Resize allocates the shorter
		/// array that replaces the caller's reference.
		/// </summary>
		public static void array_delete_range<T>(ref T[] a, int index, int count)
		{
		    Array.Copy(a, index + count, a, index, a.Length - index - count);
		    Array.Resize(ref a, a.Length - count);
		}
		
		public static void array_zero<T>(T[] a)
		{
			for (int i=0; i<a.Length; i++)
				a[i] = default(T);
		}
		
		/// <summary>
		/// Runs the parameterless constructor first, then init when the object is a ti_object, so
		/// init runs on a fully built object.
		/// </summary>
		public static T create_object<T>() where T: new()
		{
			var x = new T();
			var u = x as ti_object;
			if (u != null) u.init();
			return x;
			// http://stackoverflow.com/questions/6872962/how-can-i-be-sure-a-constructor-f-is-executed-before-f-any-other-method-in-t
			// Constructors' chaining will cover us!!!
		}
		
		/// <summary>
		/// Builds the runtime type c_actual, so a derived type can be returned as T. The cast
		/// throws if c_actual is not assignable to T.
		/// </summary>
		public static T create_object<T>(Type c_actual)
		{
			var x = (T)Activator.CreateInstance(c_actual);
			var u = x as ti_object;
			if (u != null) u.init();
			return x;
		}

		public static bool IsNull<T>(this T o) where T : class
		{
			return o == null;
		}

		/// <summary>
		/// Called with no argument, CallerMemberName supplies the name of the calling member.
		/// </summary>
		public static string own_property_name([CallerMemberName] string s = null)
		{
			return s;
		}
		
		public static string own_file_path([CallerFilePath] string s = null)
		{
			return s;
		}
		
		public static int own_line_number([CallerLineNumber] int n = 0)
		{
			return n;
		}
		
		/// <summary>
		/// Both bounds are inclusive. A negative step walks down from hi. Example: 1,10,-3 gives
		/// 10,7,4,1; 1,10,4 gives 1,5,9. A step of zero throws.
		/// </summary>
		public static void step_range(int lo, int hi, int step, Action<int> f)
		{
			if (step == 0)
				throw new ArgumentException("step=0");

			if (step < 0)
			{
				for (int i=hi; i>=lo; i+=step)
					f(i);
			}
			else
			{
				for (int i=lo; i<=hi; i+=step)
					f(i);
			}
		}
		
		/// <summary>
		/// Calls f count times, with start, start+step and so on. A count of zero or less calls
		/// nothing.
		/// </summary>
		public static void step_count(int start, int count, int step, Action<int> f)
		{
			for (int i=0; i<count; i++)
			{
				f(start);
				start += step;
			}
		}
		
		/// <summary>
		/// Steps are added one at a time, so rounding errors build up over many steps.
		/// </summary>
		public static void step_count(double start, int count, double step, Action<double> f)
		{
			for (int i=0; i<count; i++)
			{
				f(start);
				start += step;
			}
		}
		
		public static void step_count(Dim start, int count, Dim step, Action<Dim> f)
		{
			for (int i=0; i<count; i++)
			{
				f(start);
				start += step;
			}
		}
		
		/// <summary>
		/// Gives count values evenly spaced from lo to hi inclusive; a count of 1 gives only lo.
		/// Example: 0,10,3 gives 0,5,10. With log the spacing is in logarithms, so 1,100,3 gives
		/// about 1,10,100; lo and hi must then be positive.
		/// </summary>
		public static void step_interval(double lo, double hi, int count, Action<double> f, bool log = false)
		{
			if (count <= 0)
				return;

			if (count == 1)
				f(lo);
			else
			if (log)
			{
				lo = Math.Log(lo);
				hi = Math.Log(hi);
				var step = (hi - lo) / (count-1);
				for (int i=0; i<count; i++)
					f(Math.Exp(lo + step*i));
			}
			else
			{
				var step = (hi - lo) / (count-1);
				for (int i=0; i<count; i++)
					f(lo + step*i);
			}
		}
		
		public static void step_interval(Dim lo, Dim hi, int count, Action<Dim> f)
		{
			if (count <= 0)
				return;

			if (count == 1)
				f(lo);
			else
			{
				var step = (hi - lo) / (count-1);
				for (int i=0; i<count; i++)
					f(lo + step*i);
			}
		}
		
		// http://stackoverflow.com/questions/1620030/what-is-the-idiomatic-way-to-write-a-for-loop-with-n-iterations-where-n-0-in-f
		
		static void power_loop_intern(int index, List<Action<Action>> f_iter, Action f_action)
		{
			// Each entry gets a callback that runs the next level, and the last entry gets
			// f_action. Example: two entries that each call their callback three times run
			// f_action nine times.
			if (index+1 >= f_iter.Count)
				f_iter[index](f_action);
			else
				f_iter[index]
				(
					() => power_loop_intern(index+1, f_iter, f_action)
				);
		}

		/// <summary>
		/// An empty list calls nothing, not even f_action.
		/// </summary>
		public static void power_loop(List<Action<Action>> f_iter, Action f_action = null)
		{
			if (f_iter.Count > 0)
				power_loop_intern(0, f_iter, f_action);
		}
		
		/// <summary>
		/// Casts f to the Func type whose parameter count matches par.Length, for 0 to 16. A
		/// delegate of any other type makes the cast throw.
		/// </summary>
		public static R call_vector<T, R>(object f, params T[] par)
		{
			switch (par.Length)
			{
				case 0: return ((Func<R>)f)();
				case 1: return ((Func<T,R>)f)(par[0]);
				case 2: return ((Func<T,T,R>)f)(par[0], par[1]);
				case 3: return ((Func<T,T,T,R>)f)(par[0], par[1], par[2]);
				case 4: return ((Func<T,T,T,T,R>)f)(par[0], par[1], par[2], par[3]);
				case 5: return ((Func<T,T,T,T,T,R>)f)(par[0], par[1], par[2], par[3], par[4]);
				case 6: return ((Func<T,T,T,T,T,T,R>)f)(par[0], par[1], par[2], par[3], par[4], par[5]);
				case 7: return ((Func<T,T,T,T,T,T,T,R>)f)(par[0], par[1], par[2], par[3], par[4], par[5], par[6]);
				case 8: return ((Func<T,T,T,T,T,T,T,T,R>)f)(par[0], par[1], par[2], par[3], par[4], par[5], par[6], par[7]);
				case 9: return ((Func<T,T,T,T,T,T,T,T,T,R>)f)(par[0], par[1], par[2], par[3], par[4], par[5], par[6], par[7], par[8]);
				case 10: return ((Func<T,T,T,T,T,T,T,T,T,T,R>)f)(par[0], par[1], par[2], par[3], par[4], par[5], par[6], par[7], par[8], par[9]);
				case 11: return ((Func<T,T,T,T,T,T,T,T,T,T,T,R>)f)(par[0], par[1], par[2], par[3], par[4], par[5], par[6], par[7], par[8], par[9], par[10]);
				case 12: return ((Func<T,T,T,T,T,T,T,T,T,T,T,T,R>)f)(par[0], par[1], par[2], par[3], par[4], par[5], par[6], par[7], par[8], par[9], par[10], par[11]);
				case 13: return ((Func<T,T,T,T,T,T,T,T,T,T,T,T,T,R>)f)(par[0], par[1], par[2], par[3], par[4], par[5], par[6], par[7], par[8], par[9], par[10], par[11], par[12]);
				case 14: return ((Func<T,T,T,T,T,T,T,T,T,T,T,T,T,T,R>)f)(par[0], par[1], par[2], par[3], par[4], par[5], par[6], par[7], par[8], par[9], par[10], par[11], par[12], par[13]);
				case 15: return ((Func<T,T,T,T,T,T,T,T,T,T,T,T,T,T,T,R>)f)(par[0], par[1], par[2], par[3], par[4], par[5], par[6], par[7], par[8], par[9], par[10], par[11], par[12], par[13], par[14]);
				case 16: return ((Func<T,T,T,T,T,T,T,T,T,T,T,T,T,T,T,T,R>)f)(par[0], par[1], par[2], par[3], par[4], par[5], par[6], par[7], par[8], par[9], par[10], par[11], par[12], par[13], par[14], par[15]);
				default: throw new Exception("Too many parameters");
			}
		}	
		
		/// <summary>
		/// Returns the index of the first item for which f is true, or -1.
		/// </summary>
		public static int first_idx_that<T>(T[] a, Func<T,bool> f)
		{
			int i = 0;
			foreach (T item in a)
			{
				if (f(item))
					return i;
				i++;
			}
			return -1;
		}
		
		public static bool is_in(int x, int[] set)
		{
			foreach (int y in set)
				if (y == x)
					return true;
			return false;
		}
		
		/// <summary>
		/// Adds items one by one through Add, so a derived Collection sees each insertion
		/// separately.
		/// </summary>
		public static void AddRange<T>(this Collection<T> self, IEnumerable<T> l)
		{
			foreach (var x in l)
				self.Add(x);
		}
		
		public static T clone1<T>(this T self)
		where
			T: ti_copy_from
			, new()
		{
			var clone = create_object<T>(self.GetType());
			clone.copy_from(self);
			return clone;
		}
		
		public static T clone<T>(this T self)
		where
			T: ti_ini_dict
			, new()
		{
			var clone = create_object<T>(self.GetType());
			clone.copy_from(self);
			return clone;
		}
		
		/// <summary>
		/// Prefers a direct copy when self is a ti_copy_from but not a ti_copy_from_disabled.
		/// Otherwise it copies through the dictionary from as_dict into extract_dict.
		/// </summary>
		public static void copy_from<T>(this T self, T src)
		where
			T: ti_ini_dict
			, new()
		{
			var a = self as ti_copy_from;
			if (a != null && !(self is ti_copy_from_disabled))
				a.copy_from(src as ti_copy_from);
			else
			{
				var d = src.as_dict();
				self.extract_dict(d);
			}
		}

		
		public static T clone<T, C>(this T self, C context)
		where
			T: ti_ini_dict<C>
			, new()
		{
			var clone = create_object<T>(self.GetType());
			clone.copy_from(self, context);
			return clone;
		}
		
		/// <summary>
		/// The context version always copies through the dictionary, handing context to both steps.
		/// </summary>
		public static void copy_from<T, C>(this T self, T src, C context)
		where
			T: ti_ini_dict<C>
			, new()
		{
			var d = src.as_dict(context);
			self.extract_dict(d, context);
		}

		/// <summary>
		/// Returns the first nonzero value, which suits chaining comparison results, with b
		/// breaking ties. Example: 0 and -1 give -1.
		/// </summary>
		public static int concat_rel(int a, int b)
		{
			return a != 0 ? a : b;
		}
		
		/// <summary>
		/// An empty list or all zeros gives 0.
		/// </summary>
		public static int concat_rel(params int[] a)
		{
			foreach (int x in a)
				if (x != 0)
					return x;
			return 0;
		}
		
	}
}
