/*
 * Code-behind for a sell-off item detail dialog: it stores itself on the supplied view model, so
 * the view model can reach the window, and uses that view model as its data context.
 */
using System.Windows;
using System.Windows.Controls;
using PosTouch.ViewModels.Products;

namespace PosTouch.Views.ChildViews.Products
{
    /// <summary>
    /// SellOffItemDetailWindow.xaml 的交互逻辑
    /// </summary>
    public partial class SellOffItemDetailWindow : Window
    {
        public SellOffItemDetailWindow(SellOffItemDetailViewModel sellOffItemDetailViewModel)
            : base()
        {
            this.InitializeComponent();
            sellOffItemDetailViewModel.SellOffItemDetailWindow = this;
            this.DataContext = sellOffItemDetailViewModel;
        }
    }
}
