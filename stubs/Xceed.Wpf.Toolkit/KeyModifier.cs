// Stand-in for the Extended WPF Toolkit (Xceed.Wpf.Toolkit), written for WT20: only what WT20 uses.
// WT20 only names the namespace Xceed.Wpf.Toolkit.Core.Input (a using); this enum of the toolkit keeps it in metadata.
namespace Xceed.Wpf.Toolkit.Core.Input
{
  public enum KeyModifier { None, Blocked, Ctrl, LeftCtrl, RightCtrl, Shift, LeftShift, RightShift, Alt, LeftAlt, RightAlt, Exact }
}
