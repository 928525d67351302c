/*
 * Code-behind for a user control that connects its course and product elements to a
 * BigCategoryViewModel through ViewBinding. It sets each element's DataContext and category-select
 * command, much like BigCategory.
 */
using PosTouch.ViewModels;
using System.Windows.Controls;

namespace PosTouch.Views.ChildViews.ShoppingcartPage
{
    /// <summary>
    /// BigCategoryPiano.xaml 的交互逻辑
    /// </summary>
    public partial class BigCategoryPiano : UserControl, IWPFView
    {
        public BigCategoryPiano()
        {
            InitializeComponent();
        }

        public IPage CurrentPage { get; set; }


        public IViewLocator ViewLocator { get; set; }


        public void ViewBinding(object viewModel)
        {
            if (viewModel == null)
                return;
            // Only the course and product elements are wired here. The card and services commands,
            // which BigCategory binds, are not used, and any other argument type is ignored.
            if (viewModel is BigCategoryViewModel)
            {
                BigCategoryViewModel item = viewModel as BigCategoryViewModel;
                course.DataContext = item;
                course.Command = item.CourseCategorySelectCommand;
                product.DataContext = item;
                product.Command = item.ProductCategorySelectCommand;
            }
        }
    }

}
