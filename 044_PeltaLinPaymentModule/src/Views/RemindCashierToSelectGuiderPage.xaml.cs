/*
 * Dialog page that makes the cashier pick at least one guider before going on. SetPageData stores
 * the given view model and makes it the DataContext. The confirm button and the Enter shortcut
 * both run Confirm. Confirm closes the window with an OK result only when a guider is selected and
 * the view model's own Confirm succeeds; otherwise it shows a toast.
 */
using static PeltaLin.UIKit.Extensions;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using PeltaLin.UIKit;
using PeltaLin.UIKit.Controls;
using PeltaLin.UIKit.ShortcutKey;

namespace PeltaLin.PaymentModule.Views
{
    /// <summary>
    /// RemindCashierToSelectGuiderPage.xaml 的交互逻辑
    /// </summary>
    public partial class RemindCashierToSelectGuiderPage : WindowPage
    {
        private GuiderEditViewModel _guiderEditViewModel;

        public RemindCashierToSelectGuiderPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Must be called before Confirm can act, because Confirm returns silently while the view
        /// model is still null.
        /// </summary>
        public void SetPageData(GuiderEditViewModel guiderEditViewModel)
        {
            this._guiderEditViewModel = guiderEditViewModel;
            DataContext = this._guiderEditViewModel;
        }

        protected override IEnumerable<ShortcutKeyInfo> ConfigureWindowShortcutKeys()
        {
            return new List<ShortcutKeyInfo>()
            {
                new ShortcutKeyInfo(new KeyGesture(Key.Enter), () =>
                {
                    Confirm();
                })
            };
        }

        private void ConfirmClick(object sender, RoutedEventArgs e)
        {
            Confirm();
        }
        private void Confirm()
        {
            if (_guiderEditViewModel == null)
                return;
            // Any is false for an empty Guiders list, so the toast also appears when there are no
            // guiders at all.
            if (_guiderEditViewModel.Guiders.Any(item => item.IsSelected))
            {
                // If the view model's Confirm returns false, the window stays open and this page
                // shows no message.
                if (_guiderEditViewModel.Confirm())
                {
                    DialogResult = PeltaLin.UIKit.Controls.MessageBoxResult.OK;
                    CloseWindow();
                }
            }
            else
            {
                Toast.Show("请选择导购！".Localize());
            }
        }

        private void CancelClick(object sender, RoutedEventArgs e)
        {
            DialogResult = PeltaLin.UIKit.Controls.MessageBoxResult.OK;
            CloseWindow();
        }
    }
}
