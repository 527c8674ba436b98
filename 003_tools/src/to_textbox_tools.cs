/*
 * Builds the entries for text-editing context menus and defines the button type used by message
 * boxes. Two factories return text operations, each a label plus a string-to-string function,
 * which work either on whole multi-line text or on each line. A third factory returns edit
 * commands (undo, clipboard, select all) that act on an ti_textbox. Its enabled flags come from
 * that box's state when the menu is built. The German strings are the menu labels shown to the
 * user.
 */
using System;
using System.Linq;
using System.ServiceModel;
using System.Windows.Interop;
using System.Windows;
using System.Windows.Controls;

namespace ns_tools {
	public static class to_textbox_tools {
		//——————————————————————————————————————————————————————————————————————————
		static string make_paragraph(string src) {
			// Blank-line runs are collapsed first so the split below yields no empty paragraphs
			// between stacked blank lines.
			src = src.replace_ln().repeated_replace("\r\n\r\n\r\n", "\r\n\r\n");
			// Splitting on a double line break treats each blank line as a paragraph boundary.
			string[] work =
				src.replace_ln()
					.Split(new string[] { "\r\n\r\n" }, StringSplitOptions.None);
			// Inner line breaks become spaces and paragraphs are rejoined with one break, so blank
			// separator lines vanish; "a\r\nb\r\n\r\nc\r\nd" becomes "a b\r\nc d".
			return string.Join("\r\n", from q in work select q.Replace("\r\n", " "));
		} // make_paragraph

		//——————————————————————————————————————————————————————————————————————————
		static string make_full_paragraph(string src) {
			// Trimming each line and shrinking doubled spaces first keeps indented or padded lines
			// from leaving extra spaces once they are joined into one paragraph.
			src = string.Join("\r\n", from q in src.split_ln() select q.Trim().repeated_replace("  ", " "));
			return make_paragraph(src);
		} // make_full_paragraph

		//——————————————————————————————————————————————————————————————————————————
		public static to_text_op[] new_multi_textmenu() {
			// Multi-line operations: each f receives the whole text and returns its replacement.
			return new to_text_op[] {
					new to_text_op{ text="Zeilen zu Absatz zusammenfassen",
					f = s=> make_paragraph(s) },
					new to_text_op{ text="Zeilen aufräumen und zu Absatz zusammenfassen",
					f = s=> make_full_paragraph(s) },
					new to_text_op{ text="Alle Leerzeilen entfernen",
					f = s=>s.replace_ln().repeated_replace("\r\n\r\n", "\r\n") },
					new to_text_op{ text="Mehrfache Leerzeilen zu einer wandeln",
					f = s=>s.replace_ln().repeated_replace("\r\n\r\n\r\n", "\r\n\r\n") },
					new to_text_op{ text="Liste bei Komma/Semikolon umbrechen",
					f = s=> s.Replace(",","\r\n").Replace(";","\r\n") },
					new to_text_op{ text="Mit Komma getrennte Liste erzeugen",
					f = s=> s.replace_ln().Replace("\r\n",",") },
					new to_text_op{ text="Mit Semikolon getrennte Liste erzeugen",
					f = s=>s.replace_ln().repeated_replace("\r\n\r\n","\r\n").Replace("\r\n",";") },
					new to_text_op{ text="Zeilen sortieren",
					f = s=> {
						var ls = s.split_ln();
						// Sorts the split array in place by current-culture rules; because
						// Array.Sort is not stable, lines that compare equal may come out in any
						// relative order.
						Array.Sort(ls,new to_comparer<string>((a,b)=> string.Compare(a,b,StringComparison.CurrentCulture)));
						return string.Join("\r\n",ls);
					} },
					new to_text_op{ text="Zeilen sortieren (klein=groß)",
					f = s=> {
						var ls = s.split_ln();
						// Same as the sort above, but lines differing only in case compare equal.
						Array.Sort(ls,new to_comparer<string>((a,b)=> string.Compare(a,b,StringComparison.CurrentCultureIgnoreCase)));
						return string.Join("\r\n",ls);
					} },
			};
		} // new_multi_textmenu

		//——————————————————————————————————————————————————————————————————————————
		public static to_text_op[] new_line_textmenu() {
			// Per-line and character-level operations, such as case changes, trimming and
			// underscore handling.
			return new to_text_op[] {
					new to_text_op{ text="Groß => klein",
					f = s=>s.lostr() },
					new to_text_op{ text="Klein => GROSS",
					f = s=>s.upstr() },
					new to_text_op{ text="Führende Leerzeichen entfernen",
					f = s => string.Join("\r\n",from q in s.split_ln() select q.TrimStart()) },
					new to_text_op{ text="Anhängende Leerzeichen entfernen",
					f = s => string.Join("\r\n",from q in s.split_ln() select q.TrimEnd()) },
					new to_text_op{ text="Führende und anhängende Leerzeichen entfernen",
					f = s => string.Join("\r\n",from q in s.split_ln() select q.Trim()) },
					new to_text_op{ text="Mehrfache Leerzeichen zu einfachen wandeln",
					f = s => s.repeated_replace("  "," ") },
					new to_text_op{ text="Unterstriche => Leerzeichen",
					f = s => s.Replace("_"," ") },
					new to_text_op{ text="Unterstriche löschen",
					f = s => s.Replace("_","") },
			};
		}

		//——————————————————————————————————————————————————————————————————————————
		public static to_textbox_op[] new_standard_textmenu(ti_textbox i_text) {
			// Read-only state and undo/redo availability are read once here, so the enabled flags
			// are a snapshot from menu creation. Undo and Redo slots are null when marked never,
			// so callers get null entries; entries with empty text act as dividers.
			bool ro = i_text.ReadOnly;
			return new to_textbox_op[] {
				i_text.UndoPossible == tq_decision.never ? null : new to_textbox_op{
					text = "Rückgängig",
					f = tbx => tbx.Undo(),
					enabled = !ro && i_text.UndoPossible != tq_decision.no, } ,
				i_text.RedoPossible == tq_decision.never ? null : new to_textbox_op{
					text = "Wiederholen",
					f = tbx => tbx.Redo(),
					enabled = !ro && i_text.RedoPossible != tq_decision.no, } ,
				new to_textbox_op{ text="" } ,
				new to_textbox_op{ text="Ausschneiden",
					f = tbx => { if (tbx.SelectionLength != 0) {
							// The handler checks the selection again on the box it is given, since
							// enabled only reflects the state at build time.
							ts_ui_tools.set_clipboard_text( tbx.get_SelectedText() );
							// Replacing the selection with an empty string removes it after it has
							// been copied to the clipboard.
							tbx.set_SelectedText( "" );
					} },
					enabled = !ro && i_text.SelectionLength != 0 } ,
				new to_textbox_op{ text="Kopieren",
					f = tbx => { if (tbx.SelectionLength != 0) {
							ts_ui_tools.set_clipboard_text( tbx.get_SelectedText() );
					} },
					enabled = i_text.SelectionLength != 0 } ,
				new to_textbox_op{ text="Einfügen",
					f = tbx => tbx.set_SelectedText( System.Windows.Clipboard.GetText() ),
					enabled = !ro},
				new to_textbox_op{ text="Löschen",
					f = tbx => tbx.set_SelectedText( "" ),
					enabled = !ro},
				new to_textbox_op{ text="" } , // divider
				new to_textbox_op{ text="Alles markieren",
					f = tbx => tbx.SelectAll(),
					enabled = true} ,
			};
		}

	} // class to_textbox_tools

	//——————————————————————————————————————————————————————————————————————————
	//——————————————————————————————————————————————————————————————————————————
	//——————————————————————————————————————————————————————————————————————————
	//——————————————————————————————————————————————————————————————————————————

	//——————————————————————————————————————————————————————————————————————————
	public class to_msg_box_button {
		//————————————————————————————————————————————————————————————————————————
		public string text = "";
		/// <summary>
		/// Defaults give a plain OK button with no label text, no action and not marked as default.
		/// </summary>
		public ModalResult ModalResult = ModalResult.OK;
		public Action action = null;
		public bool is_default = false;

		//————————————————————————————————————————————————————————————————————————
		public to_msg_box_button(ModalResult dlg_res) {
			ModalResult = dlg_res;
			// The label is derived from the result, so a button built this way always shows the
			// standard text for that result.
			text = ts_ui_tools.std_button_text( dlg_res );
		}

		//————————————————————————————————————————————————————————————————————————
		public to_msg_box_button(string _text, ModalResult dlg_res, Action _action = null) {
			// Here the caller supplies the label, and the optional action is stored alongside the
			// result. is_default stays false in both constructors.
			ModalResult = dlg_res;
			text = _text;
			action = _action;
		}
	}

} // namespace ns_tools
