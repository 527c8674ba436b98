/*
 * Edits the raster height, raster depth and fluchtend flag of a to_lamelle, and lists only
 * materials with use_tube set, each tagged with its material object. set_data fills the controls
 * from a value; get_data writes them back through ref.
 */
using ns_clarion;
using ns_tools;
using ns_wpf_ex;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace ns_wt20
{
   /// <summary>
   /// Interaction logic for frm_rr.xaml
   /// </summary>
   public partial class frm_rr : ns_wpf_ex.WindowEx, ti_transfer_data<to_lamelle>
   {
      public frm_rr()
      {
         InitializeComponent();

         // Clearing drops any items declared in XAML.
         cmb_mat.Items.Clear();
         foreach (var mat in ts_wt_main.l_material)
         {
            if (mat.use_tube)
               cmb_mat.Items.Add(new ComboBoxItem() { Content = mat.name, Tag = mat });
         }
      }

      public void get_data(ref to_lamelle data)
      {
         data.raster_h = edt_raster_h.ValueDim;
         data.raster_t = edt_raster_t.ValueDim;
         // An indeterminate (null) checkbox state is stored as false.
         data.fluchtend = chk_fluchtend.IsChecked.GetValueOrDefault ();
      }

      public void set_data(to_lamelle data)
      {
         edt_raster_h.ValueDim = data.raster_h;
         edt_raster_t.ValueDim = data.raster_t;
         chk_fluchtend.IsChecked = data.fluchtend;
      }
   }

}
