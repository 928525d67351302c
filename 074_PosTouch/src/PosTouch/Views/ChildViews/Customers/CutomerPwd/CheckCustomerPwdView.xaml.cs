/*
 * Code-behind for the customer password check view. It binds a CheckCustomerPwdViewModel as its
 * DataContext and puts keyboard focus in the password box once the control has loaded.
 */
namespace PosTouch.Views.ChildViews.Customers.CutomerPwd {
    using PeltaLin.Infrastructure.Localization;
    using PeltaLin.UIKit.Controls;
    using PosTouch.ViewModels.Customers.CustomerPwd;
    using System.Windows;
    using System.Windows.Controls;
    using System.Linq.Expressions;

    /// <summary>
    /// CheckCustomerPwdView.xaml 的互動邏輯
    /// </summary>	
    public partial class CheckCustomerPwdView : UserControl, IWPFView {
        public CheckCustomerPwdView() {
            InitializeComponent();
        }

        #region Implementation of IView

        public IPage CurrentPage { get; set; }

        public IViewLocator ViewLocator { get; set; }

        /// <summary>
        /// Null or any other view model type is ignored, leaving the existing DataContext
        /// untouched.
        /// </summary>
        public void ViewBinding(object viewModel) {
            if (viewModel != null) {
                if (viewModel is CheckCustomerPwdViewModel) {
                    var tempViewModel = viewModel as CheckCustomerPwdViewModel;
                    DataContext = tempViewModel;
                }
            }
        }
        #endregion

        /// <summary>
        /// Focus is set on Loaded rather than in the constructor, because the password box cannot
        /// take focus before it is part of the loaded visual tree.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e) {
            txtPasswordBox.Focus();
        }
    }
}
