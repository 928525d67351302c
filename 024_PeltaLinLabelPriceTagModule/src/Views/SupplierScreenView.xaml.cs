/*
 * Code-behind for the supplier screen; it only loads the view's markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace PeltaLin.LabelPriceTagModule.Views
{
    /// <summary> 厂商管理 </summary>
    public partial class SupplierScreenView : UserControl
    {
        public SupplierScreenView()
        {
            InitializeComponent();
        }
    }
}
