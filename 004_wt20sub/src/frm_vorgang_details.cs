/*
 * A WPF dialog edits one to_vorgang record, which holds its own text and date fields plus a
 * customer (to_kun) and a contact person (to_ans). set_data keeps a clone of the record and fills
 * the controls. get_data starts from that clone and overwrites the editable fields with the
 * control values. Most button handlers follow the same read-modify-write path: get_data, replace
 * or edit the customer or contact, then set_data. Names are checked against the name tables "m"
 * and "w" to colour the contact name and to suggest a salutation, and customer data can be
 * imported from or exported to vCard files.
 */
using System;
using System.Collections.Generic;
using System.Data.Odbc;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using Microsoft.Win32;
using ns_clarion;
using ns_mat_classes;
using ns_tools;
using ns_wpf_ex;
using ns_wpf_db;
using Thought.vCards;


namespace ns_wt20
{
    /// <summary>
    /// Interaction logic for frm_vorgang_details.xaml
    /// </summary>
    public partial class frm_vorgang_details : WindowEx, ti_transfer_data<to_vorgang>
    {
        /// <summary>
        /// Clone of the record last passed to set_data. Fields that have no control, such as the
        /// customer and contact objects, come back through get_data from here. Until set_data is
        /// first called it is null, and get_data then fills the caller's own object instead.
        /// </summary>
        private to_vorgang vorgang = null;

        // ----- Main -----

        public frm_vorgang_details()
        {
            InitializeComponent();
        }


        // ----- Event-Handler -----

        private void btn_kunde_change_Click(object sender, RoutedEventArgs e)
        {
            // The customer object may be edited in place by the database form. On OK it is written
            // back with set_data; on any other result the dialog keeps its current state.
            to_vorgang data = ts_tools.create_object<to_vorgang>();
            get_data(ref data);
            var kun = data.kunde_obj;
            if (ts_dbt_tools.create_dbt_form(kun) == ModalResult.OK)
            {
                data.kunde_obj = kun;
                set_data(data);
            }
        }

        private void btn_kunde_select_Click(object sender, RoutedEventArgs e)
        {
            var sform = new frm_kunde_select();
            sform.ShowModal();
            if ((sform.ModalResult == ModalResult.OK) && (sform.kunde != null))
            {
                to_vorgang data = ts_tools.create_object<to_vorgang>();
                get_data(ref data);
                var kun = data.kunde_obj;
                // A new contact is built only when there is no customer yet or the selected
                // KDNR_INT differs from the current one. It takes its name from the customer's
                // EINKAUF and its e-mail from the customer's EMAIL, so selecting the same customer
                // again keeps the existing contact.
                if ((kun == null) || (kun.KDNR_INT != sform.kunde.KDNR_INT))
                {
                    var ans = ts_tools.create_object<to_ans>();
                    ans.NAME = sform.kunde.EINKAUF;
                    ans.EMAIL = sform.kunde.EMAIL;
                    data.ans_obj = ans;
                }
                // Cloned so that later edits here do not change the object owned by the selection
                // form.
                data.kunde_obj = (to_kun)sform.kunde.Clone();
                set_data(data);
            };
        }

        private void btn_ans_change_Click(object sender, RoutedEventArgs e)
        {
            to_vorgang data = ts_tools.create_object<to_vorgang>();
            get_data(ref data);
            var ans = data.ans_obj;
            if (ts_dbt_tools.create_dbt_form(ans) == ModalResult.OK)
            {
                data.ans_obj = ans;
                set_data(data);
            }
        }

        private void btn_ans_select_Click(object sender, RoutedEventArgs e)
        {
            to_vorgang data = ts_tools.create_object<to_vorgang>();
            get_data(ref data);
            var sform = new frm_ans_select();
            // Falls back to an empty customer so that reading KDNR_INT cannot fail on null. A
            // KDNR_INT of 0 leaves the grid unfiltered. A value such as 4711 gives the filter
            // self.`kdnr`=4711, which lists only that customer's contacts.
            var kun = data.kunde_obj ?? ts_tools.create_object<to_kun>();
            sform.KDNR_INT = kun.KDNR_INT;
            if (kun.KDNR_INT != 0)
                sform.data_grid.set_filter("self.`kdnr`=" + kun.KDNR_INT.ToString());
            sform.ShowModal();
            if ((sform.ModalResult == ModalResult.OK) && (sform.ans != null))
            {
                data.ans_obj = (to_ans)sform.ans.Clone();
                set_data(data);
            };
        }

        private void btn_intro_select_Click(object sender, RoutedEventArgs e)
        {
            var sform = new frm_intro_select();
            sform.ShowModal();
            // Only the text box changes here. The record picks up the new text on the next
            // get_data.
            if ((sform.ModalResult == ModalResult.OK) && (sform.snippet != null))
                edt_intro.Text = sform.snippet.content;
        }

        /// <summary>
        /// Because of the ref parameter, the caller's object is replaced by a clone of the stored
        /// record when one exists. Otherwise the caller's fresh object is filled. Either way, text
        /// fields come from the controls, and customer and contact are never null afterwards.
        /// </summary>
        public void get_data(ref to_vorgang data)
        {
            if (vorgang != null)
                data = (to_vorgang)vorgang.Clone();
            data.name = edt_name.Text;
            data.sachbearbeiter = edt_sachbearbeiter.Text;
            data.kundenprojekt = edt_kundenprojekt.Text;
            data.anschreiben = edt_intro.Text;
            data.comment = edt_info.Text;
            data.remarks = edt_bemerkungen.Text;
            data.ihr_zeichen = edt_ihr_zeichen.Text;
            data.unser_zeichen = edt_unser_zeichen.Text;
            // An empty date picker yields the current UTC time, so the result always carries both
            // dates.
            data.angelegt = edt_anlagedatum.Value ?? DateTime.UtcNow;
            data.angebotsdatum = edt_angebotsdatum.Value ?? DateTime.UtcNow;
            data.anrede = edt_anrede.Text;
            // The customer and contact are made non-null here, so handlers can dereference them
            // after get_data without checks.
            var kun = data.kunde_obj ?? new to_kun();
            data.kunde_obj = kun;
            var ans = data.ans_obj ?? new to_ans();
            data.ans_obj = ans;
        }
        public void set_data(to_vorgang data)
        {
            // Stored as a clone, so changes the caller later makes to data do not reach this
            // form's copy.
            vorgang = (to_vorgang)data.Clone();
            edt_name.Text = data.name;
            edt_sachbearbeiter.Text = data.sachbearbeiter;
            edt_kundenprojekt.Text = data.kundenprojekt;
            edt_info.Text = data.comment;
            edt_bemerkungen.Text = data.remarks;
            edt_ihr_zeichen.Text = data.ihr_zeichen;
            edt_unser_zeichen.Text = data.unser_zeichen;
            edt_anlagedatum.Value = data.angelegt;
            edt_angebotsdatum.Value = data.angebotsdatum;
            var kun = data.kunde_obj ?? new to_kun();
            edt_kunde.Text = kun.NAME;
            edt_niederlassung.Text = kun.ORT;
            edt_intro.Text = data.anschreiben;
            var ans = data.ans_obj ?? new to_ans();
            // The displayed name is chosen by ts_tools.if_s0 from the contact's NAME and the
            // customer's EINKAUF, then coloured word by word.
            genderize_textblock(edt_ansprechpartner, ts_tools.if_s0(ans.NAME, kun.EINKAUF));
            // The suggestion is always recomputed from the record. edt_anrede shows the stored
            // salutation, which calc_anrede prefers whenever it is not blank.
            edt_anrede_vorschlag.Text = guess_anrede(data);
            edt_anrede.Text = data.anrede;
        }

        // ----- private -----

        public static int get_name_count(OdbcConnection connection, string n_dbt, string name)
        {
            int result = 0;
            if (connection != null)
            {
                // Counts the rows of table n_dbt whose name column equals name. The table name is
                // inserted in backticks, and the value goes through quote_sql_string. A null
                // connection gives 0 without a query. COUNT(*) returns exactly one row, so the
                // single Read is enough.
                ts_db_tools.odbc_read(connection, "SELECT COUNT(*) FROM `" + n_dbt + "` WHERE `name`=" + ts_tools.quote_sql_string(name) + ";", reader =>
                {
                    reader.Read();
                    result = reader.GetInt32(0);
                });
            }
            return result;
        }

        /// <summary>
        /// Breaks s into maximal runs of letters (see is_xletter) and single other characters, and
        /// adds one Run per piece. Other characters are grey. Title words are blue for male and red
        /// for female. Any other word is looked up in both name tables: blue if only male, red if
        /// only female, yellow if both, black if neither. For example, "Hr. Weber" gives a blue
        /// "Hr", grey "." and " ", then "Weber" coloured by its counts. Each word costs two
        /// queries.
        /// </summary>
        public void genderize_textblock(TextBlock edt, string s)
        {
            int p = 0;

            edt.Inlines.Clear();
            while (p < s.Length)
            {
                char x = s[p];
                if (!is_xletter(x))
                {
                    edt.Inlines.Add(new Run(ts_tools.substring(s, p, 1)) { Foreground = Brushes.DarkGray });
                    p++;
                    continue;
                }

                // w marks where the word starts. The inner loop advances p past the last letter,
                // so p - w is the word length.
                int w = p; p++;
                while ((p < s.Length) && (is_xletter(s[p])))
                    p++;

                var part = ts_tools.substring(s, w, p - w);
                switch (part)
                {
                    case "Herr":
                    // The dots of "H." or "Hr." are not letters, so they are split off as grey
                    // runs. This is why these cases match without the dot, unlike guess_anrede.
                    case "H":
                    case "Hr":
                    case "Herren":
                        edt.Inlines.Add(new Run(part) { Foreground = Brushes.Blue });
                        break;
                    case "Frau":
                    case "F":
                    case "Fr":
                    case "Damen":
                        edt.Inlines.Add(new Run(part) { Foreground = Brushes.Red });
                        break;
                    default:
                        int male;
                        int female;
                        try
                        {
                            male = get_name_count(ts_matdb.connection, "m", part);
                            female = get_name_count(ts_matdb.connection, "w", part);
                        }
                        catch
                        {
                            // Any failure in the lookup counts as no match, so the word is shown
                            // black.
                            male = 0;
                            female = 0;
                        }
                        if (male == 0)
                            edt.Inlines.Add(new Run(part) { Foreground = (female == 0) ? Brushes.Black : Brushes.Red });
                        else
                            edt.Inlines.Add(new Run(part) { Foreground = (female == 0) ? Brushes.Blue : Brushes.Yellow });
                        break;
                }
            }

        }

        private static bool is_xletter(char x)
        {
            // Every character at code 128 or above counts as a letter, so umlauts and other
            // non-ASCII letters stay inside a word instead of splitting it.
            return ts_tools.is_letter(x) || (x >= 128);
        }

        private static string guess_anrede(string name)
        {
            // Each text can be set through a global setting. An empty setting falls back to the
            // built-in German text.
            string anrede_general = ts_tools.if_s0(ts_wt_main.get_global_string("anrede_general", ""), "Sehr geehrte Damen und Herren");
            string anrede_neutral = ts_tools.if_s0(ts_wt_main.get_global_string("anrede_neutral", ""), "Guten Tag,");
            string anrede_male = ts_tools.if_s0(ts_wt_main.get_global_string("anrede_male", ""), "Sehr geehrter Herr");
            string anrede_female = ts_tools.if_s0(ts_wt_main.get_global_string("anrede_female", ""), "Sehr geehrte Frau");

            // Anything from the first , ; ( [ or { onward is dropped. For example, "Herr Weber
            // (Einkauf)" becomes "Herr Weber ". Double spaces are then collapsed.
            int p = name.IndexOfAny(",;([{".ToCharArray());
            if (p >= 0)
                name = ts_tools.substring(name, 0, p);

            name = ts_tools.repeated_replace(name.Trim(), "  ", " ");
            if (ts_tools.IsNullOrWhiteSpace(name))
                return anrede_general;

            // Digits or any of !?:_ mean the text is not treated as a person's name, so the
            // general salutation is used.
            if (name.IndexOfAny("0123456789!?:_".ToCharArray()) >= 0)
                return anrede_general;

            // Only the first word decides the salutation. skip then sets how many words are
            // dropped before the rest is joined to the salutation with concat_word.
            var vars = name.Split(' ');
            if (ts_tools.IsNullOrEmpty(vars))
                return anrede_general;

            string result;
            int skip;

            result = anrede_general;
            switch (vars[0])
            {
                case "Herr":
                case "H.":
                case "Hr.":
                    result = anrede_male;
                    // Skipping all but one word keeps only the last word as the surname. "Herr
                    // Hans Weber" gives anrede_male followed by "Weber".
                    skip = vars.Length - 1;
                    break;
                case "Frau":
                case "F.":
                case "Fr.":
                    result = anrede_female;
                    skip = vars.Length - 1;
                    break;
                case "Damen":
                    // "Damen und Herren ..." gives the general salutation with every word dropped.
                    // Any other text starting with "Damen" gives "Sehr geehrte Damen" followed by
                    // the words after the first.
                    if (name.StartsWith("Damen und Herren"))
                    {
                        result = anrede_general;
                        skip = vars.Length;
                    }
                    else
                    {
                        result = "Sehr geehrte Damen";
                        skip = 1;
                    }
                    break;
                case "Herren":
                    result = "Sehr geehrte Herren";
                    skip = 1;
                    break;
                default:
                    // A single word without a title is used whole after the neutral greeting.
                    // "Weber" gives anrede_neutral followed by "Weber".
                    if (vars.Length == 1)
                    {
                        result = anrede_neutral;
                        skip = 0;
                        break;
                    }

                    int male;
                    int female;
                    try
                    {
                        // The first word is looked up as a first name. A male-only or female-only
                        // match gives a gendered salutation with the last word. Matches in both
                        // tables give the neutral greeting with the full name. No match, or a
                        // failed lookup, gives the general salutation with nothing appended.
                        male = get_name_count(ts_matdb.connection, "m", vars[0]);
                        female = get_name_count(ts_matdb.connection, "w", vars[0]);
                    }
                    catch
                    {
                        male = 0;
                        female = 0;
                    }

                    if ((male > 0) && (female == 0))
                    {
                        result = anrede_male;
                        skip = vars.Length - 1;
                    }
                    else if ((male == 0) && (female > 0))
                    {
                        result = anrede_female;
                        skip = vars.Length - 1;
                    }
                    else if ((male > 0) && (female > 0))
                    {
                        result = anrede_neutral;
                        skip = 0;
                    }
                    else
                    {
                        result = anrede_general;
                        skip = vars.Length;
                    }
                    break;
            }

            return ts_tools.concat_word(result, string.Join(" ", vars.Skip(skip)));
        }

        public static string calc_anrede(to_vorgang data)
        {
            // A salutation the user entered takes precedence. Only a blank one is replaced by a
            // guess.
            if (!ts_tools.IsNullOrWhiteSpace(data.anrede))
                return data.anrede;
            else
                return guess_anrede(data);
        }

        private static string guess_anrede(to_vorgang data)
        {
            var kun = data.kunde_obj ?? new to_kun();
            var ans = data.ans_obj ?? new to_ans();
            // The name to analyse is picked by ts_tools.if_s0 from the contact's NAME, the
            // customer's PARTNER and the customer's EINKAUF.
            return guess_anrede(ts_tools.if_s0(ans.NAME, kun.PARTNER, kun.EINKAUF));
        }

        private void btn_kunde_vimport_Click(object sender, RoutedEventArgs e)
        {
            var fd = new OpenFileDialog()
            {
                Multiselect = false,
                AddExtension = true,
                DefaultExt = ".vcf",
                Filter = "VCard-Dateien|*.VCF",
            };
            if (fd.ShowDialog() == true)
            {
                try
                {
                    var vc_cards = new List<vCard>();
                    // Reads every card in the file in sequence. A card without begin:vcard throws,
                    // which aborts the whole import and reports it through the exception box.
                    // skip_white consumes whitespace between cards, so trailing blank lines do not
                    // start an extra card.
                    using (var fr = System.IO.File.OpenText(fd.FileName))
                    {
                        var rd = new vCardStandardReader();
                        while (!fr.EndOfStream)
                        {
                            var card = new vCard();
                            rd.ReadInto(card, fr);
                            if (!rd.begin_found)
                                throw new Exception("Invalid VCard format: 'begin:vcard' not found");
                            vc_cards.Add(card);
                            ts_tools.skip_white(fr);
                        }
                    }

                    var vc_names = new List<to_string_wrapper>();
                    foreach (var o in vc_cards)
                    {
                        var r = new to_string_wrapper()
                        {
                            Tag = o,
                            Value = ts_tools.if_s0("",
                                o.FormattedName,
                                o.DisplayName,
                                o.Organization,
                                ts_tools.get_first(o.EmailAddresses, x => !ts_tools.IsNullOrEmpty(x.Address))?.Address
                            )
                        };
                        vc_names.Add(r);
                    }

                    vCard vc;
                    // With no cards nothing happens. A single card is taken directly. With
                    // several, the user picks one, and a cancelled choice (null) leaves the dialog
                    // unchanged.
                    switch (vc_names.Count)
                    {
                        case 0:
                            vc = null;
                            break;
                        case 1:
                            vc = vc_names[0].Tag as vCard;
                            break;
                        default:
                            var sform = frm_select.select(vc_names);
                            vc = sform?.Tag as vCard;
                            break;
                    }

                    if (vc != null)
                    {
                        var data = ts_tools.create_object<to_vorgang>();
                        // get_data runs first so that the other edited fields survive. Customer
                        // and contact are then replaced by new objects, not merged with the
                        // current ones.
                        get_data(ref data);
                        var kun = ts_tools.create_object<to_kun>();
                        var ans = ts_tools.create_object<to_ans>();

                        kun.NAME = vc.Organization;
                        kun.PARTNER = ts_tools.if_s0(vc.FormattedName, vc.DisplayName);
                        // The first non-fax phone becomes TELEFON and the first fax becomes
                        // TELEFAX. Each is an empty string when there is none.
                        kun.TELEFON = ts_tools.get_first(vc.Phones, x => !x.IsFax)?.FullNumber ?? "";
                        kun.TELEFAX = ts_tools.get_first(vc.Phones, x => x.IsFax)?.FullNumber ?? "";
                        kun.EMAIL = ts_tools.get_first(vc.EmailAddresses, x => !ts_tools.IsNullOrEmpty(x.Address))?.Address ?? "";
                        // The contact mirrors the customer's partner name, phone, fax and e-mail.
                        ans.NAME = kun.PARTNER;
                        ans.TELEFON = kun.TELEFON;
                        ans.TELEFAX = kun.TELEFAX;
                        ans.EMAIL = kun.EMAIL;

                        // Only the first delivery address is used. Without one, the address fields
                        // keep the values they had when the customer object was created.
                        var vc_addr = ts_tools.get_first(vc.DeliveryAddresses);
                        if (vc_addr != null)
                        {
                            kun.ORT = vc_addr.City;
                            kun.LAND = vc_addr.Country;
                            kun.PLZ = vc_addr.PostalCode;
                            kun.STRASSE = vc_addr.Street;
                        }

                        data.kunde_obj = kun;
                        data.ans_obj = ans;
                        set_data(data);
                    }
                }
                catch (Exception ex)
                {
                    ts_ui_tools.exception_box(ex);
                }
            }
        }

        private void btn_kunde_vexport_Click(object sender, RoutedEventArgs e)
        {
            var data = ts_tools.create_object<to_vorgang>();
            // Builds one vCard from the current control state. For each of name, phone, fax and
            // e-mail, if_s0 picks between the contact's and the customer's value. Empty values are
            // left out.
            get_data(ref data);
            var kun = data.kunde_obj ?? ts_tools.create_object<to_kun>();
            var ans = data.ans_obj ?? ts_tools.create_object<to_ans>();

            var vc = new vCard();
            if (!ts_tools.IsNullOrEmpty(kun.NAME))
                vc.Organization = kun.NAME;

            var partner = ts_tools.if_s0(ans.NAME, kun.PARTNER);
            if (!ts_tools.IsNullOrEmpty(partner))
                vc.FormattedName = partner;

            var phone = ts_tools.if_s0(ans.TELEFON, kun.TELEFON);
            if (!ts_tools.IsNullOrEmpty(phone))
            {
                var t = new vCardPhone(phone, vCardPhoneTypes.Default);
                vc.Phones.Add(t);
            }

            var fax = ts_tools.if_s0(ans.TELEFAX, kun.TELEFAX);
            if (!ts_tools.IsNullOrEmpty(fax))
            {
                // The fax is typed as a work fax so that readers can tell it apart from the
                // default-typed phone.
                var f = new vCardPhone(fax, vCardPhoneTypes.Work | vCardPhoneTypes.Fax);
                vc.Phones.Add(f);
            }

            var email = ts_tools.if_s0(ans.EMAIL, kun.EMAIL);
            if (!ts_tools.IsNullOrEmpty(email))
            {
                var eml = new vCardEmailAddress();
                eml.Address = email;
                vc.EmailAddresses.Add(eml);
            }

            {
                // The address is always added, even when all of its fields are empty.
                var addr = new vCardDeliveryAddress();
                addr.AddressType = vCardDeliveryAddressTypes.Default;
                addr.City = kun.ORT;
                addr.Country = kun.LAND;
                addr.PostalCode = kun.PLZ;
                addr.Street = kun.STRASSE;
                vc.DeliveryAddresses.Add(addr);
            }

            var fd = new SaveFileDialog()
            {
                DefaultExt = ".vcf",
                Filter = "VCard-Dateien|*.VCF",
            };
            // A cancelled save dialog writes nothing. Otherwise the chosen file is written with
            // the single card.
            if (fd.ShowDialog() == true)
            {
                using (var fw = new System.IO.StreamWriter(fd.FileName))
                {
                    var wr = new vCardStandardWriter();
                    wr.Write(vc, fw);
                }
            }
        }
    }
}
