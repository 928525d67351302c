/*
 * Code-behind for the payment detail view that opens an on-screen keyboard for text boxes and
 * applies a whole-order price change typed into the payable amount box. OnLoaded takes the
 * PaymentPageViewModel from DataContext and binds the layout resource's selected count to it, and
 * every handler reads that stored view model. Leaving the payable amount box passes its text to a
 * discount view model chosen by entrance. A failed discount restores the bound text; a successful
 * one may send a before-and-after message to the monitor service.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.UIKit.Controls;
using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace PeltaLin.PaymentModule.Views
{
    /// <summary>
    /// PaymentDetailView.xaml 的交互逻辑
    /// </summary>
    public partial class PaymentDetailView : UserControlEx
    {
        /// <summary>
        /// Set only in OnLoaded. It stays null before load or when DataContext is not a
        /// PaymentPageViewModel, which is why each handler checks it.
        /// </summary>
        private PaymentPageViewModel _paymentPageViewModel;
        public PaymentDetailView()
        {
            InitializeComponent();

            SelectedPaymentsList.ItemTemplateSelector = new SelectedPaymentListViewDataTemplateSelector();
            // Registered on the whole control, so focus arriving at any descendant, not only one
            // text box, runs the keyboard logic below.
            this.AddHandler(GotKeyboardFocusEvent, new RoutedEventHandler(this.TextBoxGotKeyboardFocusEventHandler));
        }

        private void TextBoxGotKeyboardFocusEventHandler(object sender, RoutedEventArgs e)
        {
            // With no view model, the popup is forced closed.
            if (_paymentPageViewModel == null)
            {
                KeyboardPopup.IsOpen = false;
                return;
            }

            // When the keyboard is disabled, this returns without touching the popup, so an
            // already open popup keeps its state.
            if (!_paymentPageViewModel.PaymentSettingsViewModel.IsKeyboardEnabled)
            {
                return;
            }

            // The keyboard only opens for the checkout page entrance; other entrances leave the
            // popup as it is.
            if (_paymentPageViewModel.Entrance == PaymentEntrance.PosCheckoutPage)
            {
                // OriginalSource is the element that actually got focus; focus on anything other
                // than a TextBox is ignored.
                var oTextBox = e.OriginalSource as TextBox;
                if (oTextBox != null)
                {
                    this.KeyboardPopup.KeyboardAssociatedObject = oTextBox;
                    this.KeyboardPopup.PlacementTarget = oTextBox;
                    this.KeyboardPopup.IsOpen = true;

                    // 输入键盘的HorizontalOffset属性控制键盘按钮的位置，不设置的话默认显示在最左边
                    if (oTextBox.ActualWidth > KeyboardPopup.ActualWidth)
                    {
                        // For example, a 300-wide text box and a 200-wide popup give an offset of
                        // 150, half the box width. A narrower box keeps whatever offset was set
                        // before.
                        KeyboardPopup.HorizontalOffset = oTextBox.ActualWidth / 2;
                    }
                }
            }
        }

        protected override void OnLoaded()
        {
            _paymentPageViewModel = DataContext as PaymentPageViewModel;

            // FindResource throws when the key is missing, so this null check only covers a
            // resource of another type.
            var layout = FindResource("PaymentDetailLayout") as PaymentDetailLayout;
            if (layout != null)
            {
                // One-way binding, so the layout follows the view model's SelectedPayments.Count
                // but never writes back to it.
                var binding = new Binding("SelectedPayments.Count")
                {
                    Source = _paymentPageViewModel,
                    Mode = BindingMode.OneWay
                };
                BindingOperations.SetBinding(layout, PaymentDetailLayout.PaymentSelectedCountProperty, binding);
            }
        }

        private void EditPayableAmountClick(object sender, RoutedEventArgs e)
        {
            // Moving focus here raises GotKeyboardFocus, so on the checkout entrance this also
            // opens the keyboard popup.
            Keyboard.Focus(this.PayableAmountTbx);
        }

        private void OrderDiscountClick(object sender, RoutedEventArgs e)
        {
            DataReportServicesFactory.DataReportService.ReportCounter(DataReportKey.ClickOrderDiscountBtn);
        }

        private void PayableAmountLostFocus(object sender, RoutedEventArgs e)
        {
            if (_paymentPageViewModel != null)
            {
                // Captured before the discount is applied, so the monitor message can show the old
                // amount next to the new one.
                var discountBeforePrice = _paymentPageViewModel?.OrderAmount ?? 0;
                var discountResult = false;
                // Credit-ticket payments use their own discount view model; both receive the raw
                // text box text.
                if (_paymentPageViewModel.Entrance == PaymentEntrance.PosCreditTicket)
                {
                    discountResult = _paymentPageViewModel.CreditTicketDiscountViewModel.DiscountByChangePrice(PayableAmountTbx.Text);
                }
                else
                {
                    discountResult = _paymentPageViewModel.TicketDiscountViewModel.DiscountByChangePrice(PayableAmountTbx.Text);
                }

                // Reported on every focus loss, whether or not the discount succeeded.
                DataReportServicesFactory.DataReportService.ReportCounter(DataReportKey.WholeTicketDiscountCount);
                if (discountResult)
                {
                    SendInfoToMonitor(discountBeforePrice);
                }
                else
                {
                    // On failure, the value is re-read from the bound source, so the typed text is
                    // replaced by the current amount.
                    PayableAmountTbx.GetBindingExpression(TextBox.TextProperty)?.UpdateTarget();
                }
            }
        }

        /// <summary>
        /// Sends only for the CateringCMS industry version with the PosToMonitorReminder setting
        /// equal to "1". The message has three lines: time and cashier name, order number, and the
        /// old amount followed by the text box text, e.g. "100 -&gt; 80".
        /// </summary>
        private void SendInfoToMonitor(decimal oldAmount)
        {
            if (PosClientContext.IndustryVersion != IndustryVersion.CateringCMS)
            {
                return;
            }

            var repository = InstanceFactory.Current.GetInstance<ISystemSettingRepository>();
            if (repository.EqualsValue(SystemSettingKey.PosToMonitorReminder, "1", ""))
            {
                // If no monitor service is registered, nothing is sent.
                var monitorService = InstanceFactory.Current.GetInstance<IPosToMonitorService>();
                if (monitorService != null)
                {
                    var builder = new StringBuilder();
                    builder.AppendLine(String.Format(LocalizeExtensions.Localize("{0} {1} 整单改价", "PeltaLin.PaymentModule"), DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), Cashier.Current.Name));
                    builder.AppendLine(_paymentPageViewModel.OrderSn);
                    builder.AppendLine(String.Format(LocalizeExtensions.Localize("金额 {0} ->  {1}", "PeltaLin.PaymentModule"), oldAmount, PayableAmountTbx.Text));
                    monitorService.SendMessageToMonitor(builder.ToString());
                }
            }
        }
    }
}
