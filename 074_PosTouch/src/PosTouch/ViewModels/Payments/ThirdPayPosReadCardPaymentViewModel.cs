/*
 * Reads a card number from a local reader device as the code for a third-party POS payment, and
 * otherwise reuses the scan-code flow it derives from. Selecting the payment starts automatic card
 * reading. A successful read fills ScanCode and runs the confirm command, so a card swipe pays
 * without a tap. Confirming, unselecting and cancelling from the keyboard each stop the automatic
 * reading before running the base command, so the reader does not keep firing once the cashier has
 * moved on.
 */
using PeltaLin;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Threading;
using PeltaLin.Core;
using PosTouch.Views;
using PosTouch.Views.ChildViews.PaymentViews;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Media.Animation;
using PeltaLin.PaymentModule;

namespace PosTouch.ViewModels.Payments
{
    public class ThirdPayPosReadCardPaymentViewModel : ThirdPayPosScanCodePaymentViewModel
    {
        public ThirdPayPosReadCardPaymentViewModel(PaymentPageViewModel pageViewModel, PaymentCaculateContext context, IPayment payment)
            : base(pageViewModel, context, payment)
        {
        }

        /// <summary>
        /// Created on first use and kept, so every start of automatic reading passes the same
        /// delegate instance.
        /// </summary>
        private Action<ReadCardResponseModel> readCallback;

        private void LoopReadCard()
        {
            if (readCallback == null)
            {
                readCallback = new Action<ReadCardResponseModel>(AutoReadCardNoCallBack);
            }
            // The reader service is looked up from the object container each time instead of being
            // held in a field.
            var device = ObjectsContainer.GetObject<ILocalDeviceServices>();
            device.AutoReadCardNumber(readCallback);
        }

        private string scanCode;

        /// <summary>
        /// 条形码
        /// </summary>
        public string ScanCode
        {
            get { return scanCode; }
            set
            {
                scanCode = value;
                // Raises the property-changed notification so the bound input shows a number that
                // came from the card reader.
                RaiseNotifyPropertyChanged(() => ScanCode);
            }
        }

        private void AutoReadCardNoCallBack(ReadCardResponseModel response)
        {
            // Failed reads and reads with an empty card number are ignored, and reading is not
            // restarted from here.
            if (response.State == true)
            {
                if (string.IsNullOrEmpty(response.CardNo))
                    return;
                ScanCode = response.CardNo;
                // Goes through this class's confirm command, which checks the number and stops the
                // reader before paying.
                ViewCommandExecutor.RunCommand(ConfirmPayAmountCommand);
            }
        }

        public override IViewCommand SelectCommand
        {
            get
            {
                if (PaymentPageViewModel.SelectedPayments != null
                    && PaymentPageViewModel.SelectedPayments.Contains(this))
                {
                    return ReviewCommand;
                }
                else
                {
                    return new ActionCommand(obj =>
                    {
                        // Cleared so a number left over from an earlier selection cannot be
                        // confirmed by accident.
                        ScanCode = "";
                        string message;
                        if (!Context.OnPaymentSelected(Payment, out message))
                        {
                            AppMessageBox.Show(message, FormStartPosition.CenterScreen);
                        }
                        else
                        {
                            HasOpreate = true;
                            UpdatePaymentContext();
                            // Refreshes the page's discounts and payments before reading begins,
                            // so the amounts shown are current when a card is presented.
                            PaymentPageViewModel.RefreshOrderDiscountAndPayments();
                            LoopReadCard();
                            PaymentPageViewModel.PaymentOpratePageData = this;
                        }
                    });
                }
            }
        }

        public override IViewCommand ConfirmPayAmountCommand
        {
            get
            {
                return new ActionCommand(obj =>
                    {
                        // Applies to both typed and card-read numbers, and an empty code stops
                        // here with the reader still running.
                        if (string.IsNullOrEmpty(ScanCode))
                        {
                            AppMessageBox.Show("请输入卡号！".Localize(), FormStartPosition.CenterScreen);
                            return;
                        }
                        var device = ObjectsContainer.GetObject<ILocalDeviceServices>();
                        // Stopped first so that another read cannot run the confirm command again
                        // while this payment goes ahead.
                        device.StopAutoReadCardNumber();
                        // Passes the number to the scan-code base class before its confirm command
                        // runs.
                        SetScanCode(ScanCode, false);
                        ViewCommandExecutor.RunCommand(base.ConfirmPayAmountCommand);
                    });
            }
        }

        public override IViewCommand UnselectCommand
        {
            get
            {
                return new ActionCommand(obj =>
                {
                    var device = ObjectsContainer.GetObject<ILocalDeviceServices>();
                    // The reader is stopped whether the base unselect succeeds or not.
                    device.StopAutoReadCardNumber();
                    ViewCommandExecutor.RunCommand(base.UnselectCommand);
                });
            }
        }

        public override IViewCommand KeyboardCancelCommand
        {
            get
            {
                return new ActionCommand(obj =>
                {
                    var device = ObjectsContainer.GetObject<ILocalDeviceServices>();
                    device.StopAutoReadCardNumber();
                    ViewCommandExecutor.RunCommand(base.KeyboardCancelCommand);
                });
            }
        }
    }
}
