using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

namespace ns_tools {

	/// <summary>
	/// Message boxes, clipboard and images of the WPF user interface. Button codes of msg_box: O = OK, c = cancel,
	/// y = yes, n = no; the last character chooses the icon: '?' question, '!' error, '*' information, '.' none.
	/// </summary>
	public static class ts_ui_tools {

		public static ModalResult msg_box(string text, string caption = null, string buttons = null) {
			// Empty or null buttons means a plain OK box without icon. Only the last character
			// picks the icon, so "O" alone also has none.
			buttons = string.IsNullOrEmpty(buttons) ? "O." : buttons;
			bool ok = buttons.Contains("O"), cancel = buttons.Contains("c"), yes = buttons.Contains("y"), no = buttons.Contains("n");
			// A yes/no box needs both 'y' and 'n'. Any other mix falls back to OKCancel when 'O'
			// and 'c' are both present, else to OK; "c" alone gives OK.
			var b = yes && no ? (cancel ? MessageBoxButton.YesNoCancel : MessageBoxButton.YesNo)
				: ok && cancel ? MessageBoxButton.OKCancel : MessageBoxButton.OK;
			var icon = buttons.EndsWith("?") ? MessageBoxImage.Question
				: buttons.EndsWith("!") ? MessageBoxImage.Error
				: buttons.EndsWith("*") ? MessageBoxImage.Information : MessageBoxImage.None;
			var owner = Application.Current?.MainWindow;
			var r = owner != null && owner.IsVisible
				? MessageBox.Show(owner, text ?? "", caption ?? "", b, icon)
				: MessageBox.Show(text ?? "", caption ?? "", b, icon);
			// Every other result, including None, maps to ModalResult.None.
			switch (r) {
				case MessageBoxResult.OK: return ModalResult.OK;
				case MessageBoxResult.Cancel: return ModalResult.Cancel;
				case MessageBoxResult.Yes: return ModalResult.Yes;
				case MessageBoxResult.No: return ModalResult.No;
				default: return ModalResult.None;
			}
		}

		/// <summary> shows an exception with a leading text; details adds the inner exceptions and the stack </summary>
		public static void exception_box(Exception ex, string msg = "", bool details = true) {
			if (ex == null) return;
			string s = string.IsNullOrEmpty(msg) ? "" : msg + "\r\n\r\n";
			s += ex.Message;
			if (details) {
				// Inner messages follow in nesting order, outermost first, one per line.
				for (var inner = ex.InnerException; inner != null; inner = inner.InnerException) {
					s += "\r\n" + inner.Message;
				}
				if (!string.IsNullOrEmpty(ex.HelpLink)) s += "\r\n\r\n" + ex.HelpLink;
				s += "\r\n\r\n" + ex.StackTrace;
			}
			msg_box(s, "Fehler", "O!");
		}

		public static bool set_clipboard_text(string s) {
			try {
				// Null is copied as an empty string. Any clipboard failure, such as the clipboard
				// being held elsewhere, comes back as false instead of an exception.
				Clipboard.SetText(s ?? "");
				return true;
			} catch (Exception) {
				return false;
			}
		}

		public static string std_button_text(ModalResult r) {
			switch (r) {
				case ModalResult.OK: return "OK";
				case ModalResult.Cancel: return "Abbrechen";
				case ModalResult.Abort: return "Abbruch";
				case ModalResult.Retry: return "Wiederholen";
				case ModalResult.No: return "Nein";
				case ModalResult.Save: return "Speichern";
				case ModalResult.delete: return "Löschen";
				case ModalResult.copy: return "Kopieren";
				// Values without an entry, for example Yes, are shown by their enum name.
				default: return r.ToString();
			}
		}

		public static Image Bitmap2Image(this System.Drawing.Bitmap bmp) {
			using (var ms = new MemoryStream()) {
				// The bitmap is passed as PNG bytes. OnLoad reads the whole stream inside EndInit,
				// so the MemoryStream may be disposed on return. Freeze lets the image be used
				// from other threads.
				bmp.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
				ms.Position = 0;
				var bi = new BitmapImage();
				bi.BeginInit();
				bi.CacheOption = BitmapCacheOption.OnLoad;
				bi.StreamSource = ms;
				bi.EndInit();
				bi.Freeze();
				return new Image { Source = bi, Width = bmp.Width, Height = bmp.Height };
			}
		}

		public static string get_SelectedText(this ti_textbox t) {
			return ts_tools.substring(t.Text ?? "", t.SelectionStart, t.SelectionLength);
		}

		/// <summary> replaces the selection by s and selects it </summary>
		public static void set_SelectedText(this ti_textbox t, string s) {
			string text = t.Text ?? "";
			int start = Math.Min(t.SelectionStart, text.Length);
			// Clamping keeps a selection that lies beyond the current text from making Substring
			// throw.
			int len = Math.Min(t.SelectionLength, text.Length - start);
			t.Text = text.Substring(0, start) + s + text.Substring(start + len);
			t.SelectionStart = start;
			// s must not be null, since its Length is read here.
			t.SelectionLength = s.Length;
		}
	}

	/// <summary> the calls of ts_ui_tools written as x.f() </summary>
	public static class ts_ui_ext {
		public static ModalResult msg_box(this string text, string caption = null, string buttons = null) => ts_ui_tools.msg_box(text, caption, buttons);
		public static void exception_box(this Exception ex, string msg = "", bool details = true) => ts_ui_tools.exception_box(ex, msg, details);
	}
}
