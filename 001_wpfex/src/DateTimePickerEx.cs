/*
 * Adds nothing to the toolkit's DateTimePicker but a constant, giving the project its own named
 * subclass for use in markup.
 */
using System.Windows;

using Xceed.Wpf.Toolkit;

namespace ns_wpf_ex
{
  public class DateTimePickerEx : DateTimePicker
  { public const string rcs_info =
        "$URL: https://svn-host.example:3793/svn/belredex_cs/HWT/trunk/wpf_ex/ButtonEx.cs $"
       + "$Revision: 2258 $$Date: 2019-04-03 12:02:37 +0200 (Mi, 03 Apr 2019) $"
       + "$Author: alex $$Id: ButtonEx.cs 2258 2019-04-03 10:02:37Z alex $";
  }
}
