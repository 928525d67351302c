/*
 * Code-behind for a user control that only loads its XAML layout, so any other behavior comes from
 * its markup and bindings.
 */
using System.Windows;
using System.Windows.Controls;
using PeltaLin.LabelPriceTagModule;

namespace PosTouch.Views.ChildViews.Print.LabelPriceTag
{
    /// <summary>
    /// BrandScreenView.xaml 的交互逻辑
    /// </summary>
    public partial class BrandScreenView : UserControl
    {
        public BrandScreenView() {
            InitializeComponent();

        }

        
    }
}
