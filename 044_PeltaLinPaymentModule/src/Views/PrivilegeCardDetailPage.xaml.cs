/*
 * Page that shows one customer privilege card by binding the given item view model as its
 * DataContext.
 */
using PeltaLin.UIKit.Controls;
using PeltaLin.CustomerModule.ViewModels;

namespace PeltaLin.PaymentModule.Views
{
    /// <summary>
    /// PrivilegeCardDetailPage.xaml 的交互逻辑
    /// </summary>
    public partial class PrivilegeCardDetailPage : WindowPage
    {
        public PrivilegeCardDetailPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Replaces the DataContext wholesale, so the XAML bindings read from this item from now
        /// on.
        /// </summary>
        internal void SetPageData(CustomerPrivilegeCardItemViewModel privilegeCardItemViewModel)
        {
            DataContext = privilegeCardItemViewModel;
        }
    }
}
