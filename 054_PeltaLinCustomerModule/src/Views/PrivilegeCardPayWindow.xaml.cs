/*
 * Code-behind for the privilege card payment window. The view model passed in becomes the
 * DataContext. On load, the proxy's payment methods panel is inserted into
 * PaymentMethodsPlaceholder and the window's navigation service is handed to the view model as
 * navigationPayService. On unload the placeholder is emptied again. A guider popup copies the
 * checked guiders into MultiComboBox1 when confirmed.
 */
using PeltaLin.Core;
using PeltaLin.CustomerModule.ViewModels;
using PeltaLin.Domain.Objects;
using PeltaLin.UIKit.Controls;
using System.Linq;
using System.Windows;

namespace PeltaLin.CustomerModule.Views
{
    /// <summary>
    /// PrivilegeCardPayWindow.xaml 的交互逻辑
    /// </summary>
    public partial class PrivilegeCardPayWindow : WindowPage
    {
        private PrivilegeCardRuleViewModel _privilegeCardRuleViewModel;

        private PaymentModuleProxy _paymentModuleProxy;

        public PrivilegeCardPayWindow()
        {
            InitializeComponent();
        }

        public PrivilegeCardPayWindow(PrivilegeCardRuleViewModel model)
        {
            InitializeComponent();
            this._privilegeCardRuleViewModel = model;
            this.DataContext = _privilegeCardRuleViewModel;
        }

        protected override void OnLoaded()
        {
            base.OnLoaded();
            // The parameterless constructor leaves the model null, so no payment panel is
            // attached.
            if (_privilegeCardRuleViewModel != null)
            {
                _paymentModuleProxy = _privilegeCardRuleViewModel.PaymentModuleProxy;
                this.PaymentMethodsPlaceholder.Children.Add(_paymentModuleProxy.PaymentMethodsPanel);
                _privilegeCardRuleViewModel.navigationPayService = NavigationWindowService;
            }
        }

        protected override void OnUnloaded()
        {
            base.OnUnloaded();
            // Removing the panel on unload detaches it, since a WPF element can have only one
            // parent at a time.
            this.PaymentMethodsPlaceholder.Children.Clear();
        }

        private void ClosePopupClick(object sender, RoutedEventArgs e)
        {
            Popup.IsOpen = false;
        }
        private void ConfirmClick(object sender, RoutedEventArgs e)
        {
            // Selection is taken from each guider's IsSelected flag rather than from the combo box
            // itself.
            MultiComboBox1.SelectedItems = _privilegeCardRuleViewModel.Guiders.Where(item=>item.IsSelected);
            Popup.IsOpen = false;
        }
    }
}
