/*
 * Code-behind for a user control that only loads its XAML layout and adds no logic of its own.
 */
using System.Windows;
using System.Windows.Controls;
using PeltaLin.LabelPriceTagModule;

namespace PosTouch.Views.ChildViews.Print.LabelPriceTag
{
    /// <summary>
    /// PromotionScreenView.xaml 的交互逻辑
    /// </summary>
    public partial class PromotionScreenView : UserControl
    {
        public PromotionScreenView()
        {
            InitializeComponent();

        }

        
    }
}
