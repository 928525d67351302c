/*
 * Code-behind for a WPF user control that accepts a view model through ViewBinding. Only a
 * RechargeCardViewModel is stored and made the DataContext, so the XAML bindings resolve against
 * it.
 */
using PosTouch.ViewModels.Customers.RechargeCard;
using System.Windows;
using System.Windows.Controls;

namespace PosTouch.Views.ChildViews.Customers.RechargeCard
{
    /// <summary>
    /// RechargeCardView.xaml 的交互逻辑
    /// </summary>
    public partial class RechargeCardView : UserControl,IWPFView
    {
        public RechargeCardView()
        {
            InitializeComponent();
        }

        #region Implementation of IWPFView

        public IPage CurrentPage { get; set; }
        public IViewLocator ViewLocator { get; set; }

        public void ViewBinding(object viewModel)
        {
            // Null input and view models of other types change nothing, so the previous
            // DataContext stays in place.
            if (viewModel == null)
            {
                return;
            }
            if(viewModel is RechargeCardViewModel)
            {
                tempViewModel = viewModel as RechargeCardViewModel;
                this.DataContext = this.tempViewModel;
            }
        }

        #endregion

        RechargeCardViewModel tempViewModel;
    }
}
