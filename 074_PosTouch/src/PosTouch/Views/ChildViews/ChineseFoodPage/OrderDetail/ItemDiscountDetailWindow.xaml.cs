/*
 * Code-behind for a window showing a discount-detail view model, which the constructor receives
 * and sets as the data context right after the XAML loads.
 */
using PeltaLin;
using PeltaLin.Core;
using PosTouch.ViewModels.ChineseFoodPage;
using System.Windows;
using System.Windows.Controls;

namespace PosTouch.Views.ChildViews.ChineseFoodPage.OrderDetail
{
    /// <summary>
    /// ItemDiscountDetailWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ItemDiscountDetailWindow : PeltaLin.UIKit.Controls.WindowEx
    {
        public ItemDiscountDetailWindow(ChineseFoodOrderItemDiscountDetailViewModel vm)
        {
            InitializeComponent();
            this.DataContext = vm;
        }
    }
}
