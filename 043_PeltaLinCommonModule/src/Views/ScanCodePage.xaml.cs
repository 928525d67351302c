/*
 * Shows the scan-code page over the shared view model; it hides txtMask when TextMask is null or
 * empty, and on load hands the view model this page's navigation service, focuses the scan box and
 * wires Enter to confirm and Escape to close.
 */
using PeltaLin.CommonModule.ViewModels;
using PeltaLin.UIKit.Controls;
using System.Windows;
using System.Windows.Input;

namespace PeltaLin.CommonModule.Views
{
    /// <summary>
    /// ScanCodePage.xaml 的交互逻辑
    /// </summary>
    public partial class ScanCodePage : WindowPage
    {
        private EditDomainViewModel _editDomainViewModel;
        public ScanCodePage()
        {
            InitializeComponent();
        }

        public ScanCodePage(EditDomainViewModel editDomainViewModel)
        {
            InitializeComponent();
            _editDomainViewModel = editDomainViewModel;
            DataContext = _editDomainViewModel;
            // The null check lets the page be built without a view model; only a present but empty
            // or null mask hides txtMask.
            if (_editDomainViewModel != null
                && string.IsNullOrEmpty(_editDomainViewModel.TextMask))
            {
                this.txtMask.Visibility = Visibility.Collapsed;
            }
        }

        protected override void OnLoaded()
        {
            base.OnLoaded();
            _editDomainViewModel.windowService = NavigationWindowService;
            this.txtScanCode.Focus();
            this.txtScanCode.KeyDown += TxtScanCode_KeyDown;
        }

        private void TxtScanCode_KeyDown(object sender, KeyEventArgs e)
        {
            // Keys act on KeyDown and are not marked handled, unlike the edit page, which handles
            // them on key release.
            if (e.Key == Key.Return)
            {
                _editDomainViewModel.ConfirmCommand.Execute(null);
            }
            else if (e.Key == Key.Escape)
            {
                _editDomainViewModel.CloseCommand.Execute(null);
            }
        }
    }
}
