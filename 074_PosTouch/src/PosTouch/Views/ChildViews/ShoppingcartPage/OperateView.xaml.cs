/*
 * Code-behind for a shopping cart user control; its constructor only builds the XAML-defined
 * content, and the class adds no logic of its own.
 */
using PosTouch.ViewModels.Products;
using PosTouch.ViewModels.Ticket;
using System.Windows.Controls;

namespace PosTouch.Views.ChildViews.ShoppingcartPage
{
    /// <summary>
    /// OperateView.xaml 的交互逻辑
    /// </summary>
    public partial class OperateView : UserControl
    {
        public OperateView()
        {
            InitializeComponent();
        }
    }
}
