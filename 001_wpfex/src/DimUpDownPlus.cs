/*
 * Pairs a dimension up-down editor with a dimension label in one horizontal row and exposes the
 * editor's values as its own. The constructor builds both children once. The Dimension and
 * DimensionOverride properties and dim_ok() all pass straight through to edt. The label only
 * points at the editor; it shares no other state with it.
 */
using System.Windows.Controls;
using System.Windows;
using ns_tools;
using Microsoft.Win32.SafeHandles;
using System.Windows.Automation.Peers;
using System.Windows.Automation;

namespace ns_wpf_ex
    {
    public class DimUpDownPlus:StackPanel,ti_dim_edit
        {
        public const string rcs_info="$URL: https://203.0.113.21:3793/svn/repo/trunk/wpf_ex/DimUpDownPlus.cs $$Revision: 3509 $$Date: 2021-10-11 09:59:15 +0200 (Mo, 11 Okt 2021) $$Author: mmuster $$Id: DimUpDownPlus.cs 3509 2021-10-11 07:59:15Z mmuster $";

        public DimUpDown edt { get; protected set; } = null;

        public DimensionLabel lbl  { get; protected set;}=null;// dimension unit / dim edit field

        /// <summary>
        /// Both properties read and write edt directly, which works because the constructor always
        /// assigns edt before any caller can reach them.
        /// </summary>
        public string DimensionOverride { get=>edt.DimensionOverride; set=>edt.DimensionOverride=value; }

        public string Dimension { get=>edt.Dimension; set=>edt.Dimension=value; }


        public DimUpDownPlus():
            base()
            {
            Orientation=Orientation.Horizontal;
            FlowDirection=FlowDirection.LeftToRight;

            edt=new DimUpDown();
            lbl=new DimensionLabel();
            lbl.Margin=new Thickness(2,0,0,0);
            // Ties the label to the editor instance it describes.
            lbl.Target=edt;

            // The adding order together with LeftToRight flow puts the editor on the left and the
            // label to its right.
            Children.Add(edt);
            Children.Add(lbl);
            }
        //----------------------------
        public bool dim_ok()
            {
            return edt.dim_ok();
            }
        }
    }
