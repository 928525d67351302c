/*
 * Code-behind for a user control that only loads its XAML layout and sets no handlers or data
 * context here.
 */
using System.Windows;
using System.Windows.Controls;
using PeltaLin.Domain.Objects;
using PeltaLin.LabelPriceTagModule;

namespace PosTouch.Views.ChildViews.Print.LabelPriceTag
{
    /// <summary>
    /// LabelPriceTagMainView.xaml 的交互逻辑
    /// </summary>
    public partial class LabelPriceTagMainView : UserControl
    {
        public LabelPriceTagMainView()
        {
            InitializeComponent();
        }
    }
}
