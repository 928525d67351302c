/*
 * Code-behind for a pass-product item view for babies. It accepts only a
 * CustomerPassProductItemViewModel as data context. Any other object passed to ViewBinding is
 * ignored, and the earlier context stays in place.
 */
using PosTouch.ViewModels.Customers;
using System.Windows;
using System.Windows.Controls;
using PeltaLin.Domain;
using System.Windows.Media.Animation;
using PosTouch.ViewModels;

namespace PosTouch.Views.ChildViews.Customers.CustomerPassProduct
{
    /// <summary>
    /// CustomerPassProductItemForBabyView.xaml 的交互逻辑 
    /// </summary>
    public partial class CustomerPassProductItemForBabyView : UserControl, IWPFView
    {
        public CustomerPassProductItemForBabyView()
        {
            InitializeComponent();
        }

        public IPage CurrentPage { get; set; }

        public IViewLocator ViewLocator { get; set; }

        public void ViewBinding(object viewModel)
        {
            if (viewModel is CustomerPassProductItemViewModel)
            {
                this.DataContext = viewModel as CustomerPassProductItemViewModel;
            }
        }
    }
}
