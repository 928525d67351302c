/*
 * Code-behind for a whole-order discount window. SetPageData binds a discount view model, selects
 * the tab for its current method (change price, deduction or rate) and loads the preset rate list
 * from payment settings. While one of the three input boxes has focus, each edit is passed to the
 * matching view-model command, and the result either shows the view model's error in a
 * three-second toast or closes the toast. Both on-screen keypads confirm by setting IsConfirm and
 * running the data context's confirm command, and closing the window without that flag calls
 * Cancel.
 */
using PeltaLin.Core;
using PeltaLin.UIKit;
using PeltaLin.UIKit.Commands;
using PeltaLin.UIKit.Controls;
using System;
using System.Windows;
using System.Windows.Controls;

namespace PeltaLin.PaymentModule.Views
{
    /// <summary>
    /// OrderDiscountPage_整单折扣.xaml 的交互逻辑
    /// </summary>
    public partial class OrderDiscountPage : WindowPage
    {
        bool _internalUpdateDiscountRate = false;

        public OrderDiscountPage()
        {
            InitializeComponent();

            // Both keypads behave the same way. IsConfirm is set before the confirm command runs,
            // so any later window close skips the Cancel call in OnWindowClosed.
            KeyboardCtrl.ConfirmCommand = new ActionCommand(() => 
            {
                IsConfirm = true;
                (this.DataContext as OrderOperateViewModel)?.ConfirmCommand?.Execute(null);
            });
            KeyboardCtrl.CancelCommand = new CloseWindowCommand(this);

            KeyboardCtrl2.ConfirmCommand = new ActionCommand(() =>
            {
                IsConfirm = true;
                (this.DataContext as OrderOperateViewModel)?.ConfirmCommand?.Execute(null);
            });
            KeyboardCtrl2.CancelCommand = new CloseWindowCommand(this);
        }
        /// <summary>
        /// OnWindowClosed reads this flag. Here only the keypad confirm actions set it, but the
        /// public setter lets callers set it too.
        /// </summary>
        public bool IsConfirm { get; set; } = false;

        public void SetPageData(PromotionOptionsViewModel promotionOptionsViewModel)
        {
            // The promotion-tab overload first calls Select(false) on the ticket discount view
            // model and then binds it. It selects the promotion tab afterwards, so that tab
            // replaces the method tab the other overload picked.
            promotionOptionsViewModel.PaymentPageViewModel.TicketDiscountViewModel.Select(false);
            SetPageData(promotionOptionsViewModel.PaymentPageViewModel.TicketDiscountViewModel);
            PromotionTabItem.IsSelected = true;
        }

        public void SetPageData(TicketDiscountViewModel ticketDiscountViewModel)
        {
            // DataContext is assigned even when the argument is null. In that case the
            // null-conditional chain below also sets the rate list's ItemsSource to null.
            DataContext = ticketDiscountViewModel;
            if (ticketDiscountViewModel is not null)
            {
                switch (ticketDiscountViewModel.CurrentDiscountMethod)
                {
                    case DiscountMethods.ChangePrice:
                        ChangePriceTabItem.IsSelected = true;
                        break;
                    case DiscountMethods.Deduction:
                        DeductionTabItem.IsSelected = true;
                        break;
                    case DiscountMethods.DiscountRate:
                        DiscountRateTabItem.IsSelected = true;
                        break;
                    // Any other discount method falls back to the rate tab, the same as
                    // DiscountRate.
                    default:
                        DiscountRateTabItem.IsSelected = true;
                        break;
                }
            }

            DiscountRateList.ItemsSource = ticketDiscountViewModel?.PaymentPageViewModel.PaymentSettingsViewModel.EditDiscountRateViewModel.DiscountRateItems;
        }

        protected override void OnWindowClosed()
        {
            if (!IsConfirm)
                (this.DataContext as OrderOperateViewModel)?.Cancel();
            base.OnWindowClosed();
        }

        private void DeductionAmountTbxTextChanged(object sender, TextChangedEventArgs e)
        {
            var inputTbx = sender as TextBox;
            if (inputTbx is null) return;
            // Only edits made while the box has focus reach the view model. A programmatic write,
            // such as the radio handler filling DiscountRateTbx, therefore does not run the
            // command a second time.
            if (!inputTbx.IsFocused) return;

            var vm = DataContext as TicketDiscountViewModel;
            if (vm is null) return;

            // ErrorInfo is read right after Execute, so it holds whatever this command left there.
            // A non-empty value counts as a rejected input.
            vm.DiscountByDeductionAmountCommand.Execute(inputTbx.Text);
            if (!string.IsNullOrEmpty(vm.ErrorInfo))
            {
                Toast.Show(vm.ErrorInfo, TimeSpan.FromSeconds(3), "Theme.ToastPresenter.IconTextStyle1");
                // All the text is selected so the user's next keystrokes replace the rejected
                // value.
                inputTbx.SelectAll();
            }
            else
            {
                Toast.Close();
            }
        }

        private void DiscountRateTbxTextChanged(object sender, TextChangedEventArgs e)
        {
            var inputTbx = sender as TextBox;
            if (inputTbx is null) return;
            if (!inputTbx.IsFocused) return;

            var vm = DataContext as TicketDiscountViewModel;
            if (vm is null) return;

            if (_internalUpdateDiscountRate)
                return;

            vm.DiscountByDiscountRateCommand.Execute(inputTbx.Text);
            if (!string.IsNullOrEmpty(vm.ErrorInfo))
            {
                Toast.Show(vm.ErrorInfo, TimeSpan.FromSeconds(3), "Theme.ToastPresenter.IconTextStyle1");
                inputTbx.SelectAll();
            }
            else
            {
                Toast.Close();
            }
        }

        private void ChangePriceTbxTextChanged(object sender, TextChangedEventArgs e)
        {
            var inputTbx = sender as TextBox;
            if (inputTbx is null) return;
            if (!inputTbx.IsFocused) return;

            var vm = DataContext as TicketDiscountViewModel;
            if (vm is null) return;

            vm.DiscountByChangePriceCommand.Execute(inputTbx.Text);
            if (!string.IsNullOrEmpty(vm.ErrorInfo))
            {
                Toast.Show(vm.ErrorInfo, TimeSpan.FromSeconds(3), "Theme.ToastPresenter.IconTextStyle1");
                inputTbx.SelectAll();
            }
            else
            {
                Toast.Close();
            }
        }

        private void DiscountRateRadioButtonChecked(object sender, RoutedEventArgs e)
        {
            var vm = DataContext as TicketDiscountViewModel;
            if (vm is null) return;
            // The preset button's Tag string goes through the same rate command as typed text.
            vm.DiscountByDiscountRateCommand.Execute((e.OriginalSource as System.Windows.Controls.Primitives.ToggleButton).Tag.ToString());
            // The accepted rate is written back in "0.##" format: 8.5 gives "8.5", 9.00 gives "9"
            // and 8.333 gives "8.33". When InputDiscountRate has no value, the box is left empty.
            DiscountRateTbx.Text = !vm.InputDiscountRate.HasValue ? "" : vm.InputDiscountRate.Value.ToString("0.##");
            DiscountRateTbx.SelectAll();
        }

        private void TabControlSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The IsLoaded check stops tab changes made before the page loads, such as those in
            // SetPageData, from resetting the entered discount.
            if (this.IsLoaded)
                (DataContext as TicketDiscountViewModel)?.ResetInputDicountInfo();
        }

        private void FreeOrderClick(object sender, RoutedEventArgs e)
        {
            var freeOrderViewModel = (sender as FrameworkElement).DataContext as FreeOrderViewModel;
            if(freeOrderViewModel is not null)
            {
                // This button toggles. An active free order is unselected and the window closes;
                // otherwise the free order is selected and the window stays open.
                if (freeOrderViewModel.IsFreeOrderEffective)
                {
                    freeOrderViewModel.Unselect();
                    CloseWindow();
                }
                else
                {
                    freeOrderViewModel.Select();
                }
            }
        }
    }
}
