/*
 * Code-behind for the compact shopping cart user control; like the full-size view, its constructor
 * only builds its XAML content through InitializeComponent.
 */
using PosTouch.ViewModels.Products;
using PosTouch.ViewModels.Ticket;
using System.Windows;
using System.Windows.Controls;

namespace PosTouch.Views.ChildViews.ShoppingcartPage
{
    /// <summary>
    /// OperateView_Small.xaml 的交互逻辑
    /// </summary>
    public partial class OperateView_Small : UserControl
    {
        public OperateView_Small()
        {
            InitializeComponent();
        }
    }
}
