/*
 * Turns a code scanned or typed on the payment page into an automatic payment action. Setting
 * ScanCode starts a background task, guarded by a shared flag, that routes the code. Short numeric
 * codes become a requested cash amount. Longer codes are matched by their first two characters to
 * a third-party scan-code payment, which is then confirmed. Both routes select the payment on the
 * UI thread, pause briefly, and then apply the amount or code. The factory returns a subclass for
 * one application edition and this class for every other edition.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PosTouch.Views;
using PeltaLin.Infrastructure.Threading;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using PeltaLin.PaymentModule;

namespace PosTouch.ViewModels.Payments
{
    public class PaymentViewController : BaseWPFViewModel<PaymentViewController>
    {
        protected PaymentPageViewModel pageViewModel;
        /// <summary>
        /// Supplies the payable amount and the per-payment paid amounts, which decide whether
        /// anything is still left to pay.
        /// </summary>
        protected PaymentCaculateContext context;

        private string scanCode;
        /// <summary>
        /// Locks only the test-and-set of checking, so one scan is processed at a time; a scan
        /// arriving while another runs is dropped.
        /// </summary>
        private object syncState = new object();
        private bool checking = false;

        public PaymentViewController(PaymentPageViewModel pageViewModel, PaymentCaculateContext context)
        {
            this.pageViewModel = pageViewModel;
            this.context = context;
        }

        public string ScanCode
        {
            get { return this.scanCode; }
            set
            {
                this.scanCode = value;
                // Runs off the UI thread because the check methods sleep and send their UI work
                // back through ThreadManager.
                Task.Factory.StartNew(() =>
                {
                    lock (syncState)
                    {
                        if (checking)
                            return;
                        checking = true;
                    }
                    try
                    {
                        CheckScanCode(scanCode);
                    }
                    finally
                    {
                        // Empties the bound input whether the check succeeded, failed or threw, so
                        // the next scan starts from a blank field.
                        this.scanCode = string.Empty;
                        this.NotifyPropertyChanged(o => o.ScanCode);
                        checking = false;
                    }
                });
            }
        }

        /// <summary>
        /// Returns true only when the code parses as a decimal, a cash payment exists and an amount
        /// is still owed; for example "50" sets the cash request to 50.
        /// </summary>
        private bool CheckCashRequestPayAmount(string scanCode)
        {
            decimal amount = 0;
            if (decimal.TryParse(scanCode, out amount))
            {
                var cash = pageViewModel.AllPayments.FirstOrDefault(o => o.Payment.PayMethodType == PayMethodType.Cash);
                if (cash != null)
                {
                    // For example, payable 100 with 30 reported paid for cash leaves 70, so cash
                    // is selected and given the scanned amount.
                    var needPayAmount = this.context.PayableAmount - this.context.GetPaidAmount(cash.Payment);
                    if (needPayAmount <= 0)
                    {
                        if(pageViewModel.SelectedPayments!=null && pageViewModel.SelectedPayments.Count==1)
                            return false;
                        return false;
                    }
                    else
                    {
                        ThreadManager.OnUiThread(new Action(() =>
                        {
                            ViewCommandExecutor.RunCommand(cash.SelectCommand, null);
                        }), false, System.Windows.Threading.DispatcherPriority.Background);

                        // The select command is only queued at Background priority, so this short
                        // pause lets it run before the amount is assigned.
                        System.Threading.Thread.Sleep(50);

                        cash.RequestPayAmount = amount;
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Collects every code listed by package payments and returns the payments whose code is
        /// not among them. For example, if a package lists codes 3 and 4, payments 3 and 4 are
        /// hidden. A null list gives an empty list.
        /// </summary>
        protected internal List<PaymentViewModel> GetVisiblePayments(List<PaymentViewModel> payments)
        {
            if (payments == null)
                return new List<PaymentViewModel>();
            var codes = new List<Int32>();
            var packages = payments.Where(o => o.Payment is IPaymentPackage);
            foreach (var item in packages)
            {
                var package = item.Payment as IPaymentPackage;
                if (package != null)
                {
                    codes.AddRange(package.PaymentCodes);
                }
            }
            return payments.Where(o => !codes.Any(p => p == o.PaymentCode)).ToList();
        }

        private bool CheckThirdPaymentMerge(string scanCode)
        {
            // Codes shorter than 10 characters are rejected, so lengths 6 to 9 never reach a
            // payment.
            if(scanCode.Length<10)
                return false;
            var repository = ObjectsContainer.GetObject<IPaymentRepository>(false);
            var setting = repository.GetThirdPaymentMergeSetting(13, 11, 86);
            // Nothing is routed unless the merge setting equals 1.
            if (setting.merge != 1)
                return false;

            int payCode = 0;
            // The two-character prefix picks the method code. For example, "13…" picks
            // wxpayMethodCode and "62…" picks unionpayMethodCode. Any other prefix leaves payCode
            // at 0.
            switch (scanCode.Substring(0,2))
            {
                case "10":
                case "11":
                case "12":
                case "13":
                case "14":
                case "15":
                    payCode = setting.wxpayMethodCode;
                    break;
                case "25":
                case "26":
                case "27":
                case "28":
                case "29":
                case "30":
                    payCode = setting.alipayPayMethodCode;
                    break;
                case "62":
                    payCode = setting.unionpayMethodCode;
                    break;
            }
            if (payCode == 0)
                return false;

            var payVM = pageViewModel.AllPayments.FirstOrDefault(o => o.PaymentCode == payCode);
            if (payVM == null)
                return false;

            var needPayAmount = this.context.PayableAmount - this.context.GetPaidAmount(payVM.Payment);
            if (needPayAmount <= 0)
            {
                if (pageViewModel.SelectedPayments != null && pageViewModel.SelectedPayments.Count == 1)
                    return false;
                else
                    return false;
            }

            var thirdPayAmountVM = payVM as ThirdPayPosScanCodePaymentViewModel;
            // Only a scan-code payment view model that is not already paid can take the code.
            if (thirdPayAmountVM == null || thirdPayAmountVM.PayStatus == PayStatus.Paid)
                return false;

            ThreadManager.OnUiThread(new Action(() =>
            {
                ViewCommandExecutor.RunCommand(thirdPayAmountVM.SelectCommand, null);
            }), false, System.Windows.Threading.DispatcherPriority.Background);
            System.Threading.Thread.Sleep(50);
            // Queued after the selection, so the scan code is set and the amount confirmed on the
            // payment that was just selected.
            ThreadManager.OnUiThread(new Action(() =>
            {
                thirdPayAmountVM.SetScanCode(scanCode, false);
                ViewCommandExecutor.RunCommand(thirdPayAmountVM.ConfirmPayAmountCommand, null);
            }), false, System.Windows.Threading.DispatcherPriority.Background);
            return true;
        }

        protected virtual bool CheckScanCode(string scanCode)
        {
            // Length decides the route: "20.5" goes to cash, while "1234567890" goes to the
            // third-party check.
            if(string.IsNullOrEmpty(scanCode))
                return false;
            if(scanCode.Length<=5)
            {
                return CheckCashRequestPayAmount(scanCode);
            }
            return CheckThirdPaymentMerge(scanCode);
        }
    }

    public class PaymentViewControllerFactory
    { 
        /// <summary>
        /// Chooses the implementation by comparing PosClientContext.ApplicationEdition with one
        /// fixed edition string.
        /// </summary>
        public static PaymentViewController Create(PaymentPageViewModel pageViewModel, PaymentCaculateContext context)
        {
            if (PosClientContext.ApplicationEdition == "PC_POS_Special_TALLENOR")
            {
                return new TalleNorPaymentViewController(pageViewModel, context);
            }

            return new PaymentViewController(pageViewModel, context);
        }
    }
}
