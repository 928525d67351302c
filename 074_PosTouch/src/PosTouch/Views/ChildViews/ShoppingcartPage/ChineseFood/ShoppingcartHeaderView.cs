/*
 * Header user control for the Chinese-food cart; ViewBinding only makes the given view model its
 * DataContext, and the page and locator properties are plain settable slots.
 */
using PosTouch.ViewModels;
using PosTouch.ViewModels.ChineseFoodPage;
using System.Windows;
using System.Windows.Controls;

namespace PosTouch.Views.ChildViews.ShoppingcartPage.ChineseFood
{
    public partial class ShoppingcartHeaderView : UserControl, IWPFView
    {
        public ShoppingcartHeaderView()
        {
            InitializeComponent();
        }

        public IPage CurrentPage { get; set; }
        public IViewLocator ViewLocator { get; set; }

        public void ViewBinding(object viewModel)
        {
            this.DataContext = viewModel;
        }
    }
}
