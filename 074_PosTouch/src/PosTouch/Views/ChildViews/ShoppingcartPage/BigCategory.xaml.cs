/*
 * Code-behind for a user control that connects its card, product and services elements to a
 * BigCategoryViewModel. The caller passes the view model to ViewBinding, which gives each element
 * that model as DataContext and the matching category-select command. CurrentPage and ViewLocator
 * are plain settable properties.
 */
using PosTouch.Views;
using PosTouch.ViewModels;
using System.Windows.Controls;

namespace PosTouch.Views.ChildViews.ShoppingcartPage
{
    /// <summary>
    /// BigCategory.xaml 的交互逻辑
    /// </summary>
    public partial class BigCategory : UserControl, IWPFView
    {
        public BigCategory()
        {
            InitializeComponent();
        }

        public IPage CurrentPage { get; set; }


        public IViewLocator ViewLocator { get; set; }


        public void ViewBinding(object viewModel)
        {
            // A null argument, or any object that is not a BigCategoryViewModel, returns without
            // change, so the elements keep whatever DataContext and Command they already had.
            if (viewModel == null)
                return;
            if (viewModel is BigCategoryViewModel)
            {
                BigCategoryViewModel item = viewModel as BigCategoryViewModel;
                card.DataContext = item;
                card.Command = item.CardCategorySelectCommand;
                product.DataContext = item;
                product.Command = item.ProductCategorySelectCommand;
                services.DataContext = item;
                services.Command = item.ServicesCategorySelectCommand;
            }
        }
    }

}
