/*
 * Holds four login strings and converts them to and from a string-keyed dictionary. as_dict writes
 * each field under its key constant, and extract_dict reads the same keys back through
 * ts_tools.try_get_dict.
 */
using System.Collections.Generic;

using ns_tools;

namespace ns_wt20
  {
    public class to_login : ti_ini_dict
        {
        /// <summary>
        /// Both methods use these keys, so changing one changes the written key and the read key
        /// together.
        /// </summary>
        private const string en_sachbearbeiter = "sachbearbeiter";
        private const string en_durchwahl = "durchwahl";
        private const string en_emailaddr = "emailaddr";
        private const string en_prefix = "prefix";

        /// <summary>
        /// Fields start as empty strings, not null.
        /// </summary>
        public string sachbearbeiter = "";
        public string durchwahl = "";
        public string emailaddr = "";
        public string prefix = "";

        public Dictionary<string, object> as_dict ()
            {
            Dictionary<string, object> rdict = new Dictionary<string, object> ();

            rdict[en_sachbearbeiter] = this.sachbearbeiter;
            rdict[en_durchwahl] = this.durchwahl;
            rdict[en_emailaddr] = this.emailaddr;
            rdict[en_prefix] = this.prefix;

            return rdict;
            }

        public void extract_dict (Dictionary<string, object> d)
            {
            ts_tools.try_get_dict (d, en_sachbearbeiter, ref this.sachbearbeiter);
            ts_tools.try_get_dict (d, en_durchwahl, ref this.durchwahl);
            ts_tools.try_get_dict (d, en_emailaddr, ref this.emailaddr);
            ts_tools.try_get_dict (d, en_prefix, ref this.prefix);
            }
        }// Ende class
  }// Ende namespace
