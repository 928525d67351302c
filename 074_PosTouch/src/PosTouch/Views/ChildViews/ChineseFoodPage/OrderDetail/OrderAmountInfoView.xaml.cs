/*
 * Code-behind for a user control showing order amount information. It only loads its XAML, and its
 * bindings use whatever data context it is given or inherits.
 */
using PeltaLin;
using PeltaLin.Core;
using PeltaLin.UIKit.Controls;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace PosTouch.Views.ChildViews.ChineseFoodPage.OrderDetail
{
    /// <summary>
    /// OrderAmountInfoView.xaml 的交互逻辑
    /// </summary>
    public partial class OrderAmountInfoView : UserControl
    {
        public OrderAmountInfoView()
        {
            InitializeComponent();
        }
    }
}
