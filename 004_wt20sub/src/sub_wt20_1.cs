using fastJSON;
using Microsoft.Win32;
using MPFitLib;
using OxyPlot;
using ns_clarion;
using ns_mat_classes;
using ns_tools;
using ns_wpf_ex;
using OxyPlot.Series;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Controls;

namespace ns_wt20
{
}
