/*
 * Keeps a sorted pool of named string variables, each backed either by fixed text or by a function
 * that is evaluated on every read, and expands $name references in text from that pool. The
 * constructor seeds now, utcnow, today and uname, and set replaces or removes entries. Reads
 * through get or expand are recorded in l_used, and names that expand cannot find are collected in
 * l_not_found. as_list reports each entry and prefixes "- " to those never read.
 */
using System;
using System.Text;
using System.Collections.Generic;
using ns_tools;
namespace ns_wt20
{
    public class to_stringvars
    {
        public SortedSet<string> l_not_found;
        public HashSet<string> l_used;
        public List<string> as_list()
        {
            List<string> l = new List<string>();
            foreach (var kv in varpool)
            {
                var k = kv.Key;
                var c = kv.Value;
                string txt = "";
                // Function entries are called here directly rather than through get, so listing
                // them does not mark them as used.
                if (c.r_text != null) txt = k + "=" + c.r_text;
                else                  txt = k + ": " + c.r_function();
                if (txt != "")        l.Add((l_used.Contains(k) ? "" : "- ") + txt);
            }
            return l;
        }
        /* --------------------------------------------------
        --
        -- Constructor
        --
        -------------------------------------------------- */
        SortedDictionary<string,to_contents> varpool;
        private string do_now()
        {
            return DateTime.Now.ToString("yyyyMMdd'T'HHmmss");
        }
        private string do_utcnow()
        {
            return DateTime.UtcNow.ToString("yyyyMMdd'T'HHmmss'Z'");
        }
        private string do_today()
        {
            return DateTime.Now.ToString("dd.MM.yyyy");
        }
        public to_stringvars()
        {
            varpool   = new SortedDictionary<string,to_contents>();
            l_not_found = new SortedSet<string>();
            l_used = new HashSet<string>();
            set("now"   , r_fct: do_now);
            set("utcnow", r_fct: do_utcnow);
            set("today" , r_fct: do_today);
            set ("uname", Environment.UserName);
        }
        /* --------------------------------------------------
        --
        -- set / get
        --
        -------------------------------------------------- */
        struct to_contents
        {
            public string r_text;
            public Func<string> r_function;
        }
        /// <summary>
        /// Any existing entry is dropped first, so passing neither text nor function leaves the
        /// name undefined.
        /// </summary>
        public void set(string vname, string r_txt = null, Func<string> r_fct = null)
        {
            if (varpool.ContainsKey(vname))
                varpool.Remove(vname);
            if (r_txt != null || r_fct != null)
                varpool.Add(vname, new to_contents { r_text = r_txt, r_function = r_fct });
        }
        /// <summary>
        /// Text takes priority over the function. An unknown name is returned unchanged and is not
        /// added to l_used.
        /// </summary>
        public string get(string vname)
        {
            if (varpool.TryGetValue(vname, out var x))
            {
                l_used.Add(vname);
                if (x.r_text != null)
                    return x.r_text;
                else
                    return x.r_function();
            }
            else
                return vname;
        }
        /// <summary>
        /// "$$" gives a literal "$". Otherwise, the run of ts_tools.is_xid_char characters after
        /// "$" names a variable. One "$" directly after a name is consumed as a terminator. With
        /// uname=bob, "hi $uname$x" gives "hi bobx".
        /// </summary>
        public string expand(string text)
        {
            var sb = new StringBuilder();
            int i0=0;
            int i1=0;
            while (i1 < text.Length)
            {
                if (text[i1] != '$')
                {
                    i1++;
                    continue;
                }
                sb.Append(text.Substring(i0,i1-i0));
                i0 = i1;
                i1++;
                if (i1 < text.Length && text[i1] == '$')
                {
                    sb.Append("$");
                    i0 = i1 + 1;
                    i1++;
                    continue;
                }
                while( i1 < text.Length && ts_tools.is_xid_char(text[i1]))
                    i1++;
                var vname = text.Substring(i0+1,i1-i0-1);
                if (varpool.ContainsKey(vname))
                {
                    var vvalue = get(vname);
                    // The value is expanded again, so references inside it are resolved too.
                    var vexpanded = expand(vvalue);
                    sb.Append(vexpanded);
                }
                else
                {
                    // Unknown names, including the empty name from a lone "$", stay visible in the
                    // output inside a marker.
                    sb.Append("{@magenta $" + vname + "}");
                    l_not_found.Add(vname);
                }
                i0 = i1;
                if (i1 < text.Length && text[i1] == '$')
                {
                    i0 = i1 + 1;
                    i1++;
                }
            }
            // Appends the tail after the last reference, or the whole text if it contains no "$".
            sb.Append(text.Substring(i0));
            return sb.ToString();
        }
    }
}
