/*
 * Derives ListBox and adds only a constant string, so ListBoxEx works wherever a ListBox does.
 */
using System.Windows.Controls;

namespace ns_wpf_ex
    {
    public class ListBoxEx:ListBox
        {
        public const string rcs_info="$URL: https://203.0.113.21:3793/svn/repo/trunk/wpf_ex/GridEx.cs $$Revision: 2664 $$Date: 2019-12-17 18:25:20 +0100 (Di, 17 Dez 2019) $$Author: jdoe $$Id: GridEx.cs 2664 2019-12-17 17:25:20Z jdoe $";
        }
    }
