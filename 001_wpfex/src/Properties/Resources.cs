using System.Drawing;

namespace ns_wpf_ex.Properties;

/// <summary> the images of wpf_ex: the PNG files beside this file, embedded into the assembly (blank placeholders for now) </summary>
internal static class Resources
{
  static Bitmap load(string name)
  {
    using (var s = typeof(Resources).Assembly.GetManifestResourceStream("ns_wpf_ex.Properties." + name + ".png"))
    using (var png = new Bitmap(s))
      return new Bitmap(png); // a copy: a bitmap read from a stream needs the stream as long as it lives
  }

  internal static Bitmap icons8_edit_32 => load(nameof(icons8_edit_32));

  internal static Bitmap icons8_toggle_32 => load(nameof(icons8_toggle_32));
}
