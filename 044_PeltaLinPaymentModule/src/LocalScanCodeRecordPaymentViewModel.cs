/*
 * Drives a scan-code payment: a scanned code is trimmed, passed to the payment through
 * IScanCodeCallable, and a rejected code is reported through the controller. A static flag shared
 * by every instance of this class turns away a second SearchScanCode call while one is running.
 * DoPay forwards to IPaymentCallable, copies its PayStatus back and picks the status text from it.
 * StartDoPayDataReport and EndDoPayDataReport bracket the pay so that its duration can be
 * reported. SetScanCode and Reset both drop the stored ScanCodeMatchCustomerViewModel.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.UIKit;
using PeltaLin.UIKit.Controls;
using System;
using System.Threading.Tasks;

namespace PeltaLin.PaymentModule
{
    public class LocalScanCodeRecordPaymentViewModel : PaymentViewModel
    {
        public const string ENTRY_FAST_INPUT = "FastInput";

        /// <summary>
        /// Tick count stored by StartDoPayDataReport. EndDoPayDataReport subtracts it, so the start
        /// call must come first for the reported duration to mean anything.
        /// </summary>
        private ulong ulBeginMills = 0;

        public LocalScanCodeRecordPaymentViewModel(PaymentPageViewModel pageViewModel, PaymentCaculateContext context, IPayment payment)
            : base(pageViewModel, context, payment)
        {
            Icon = "pack://application:,,,/PeltaLin.Resources;component/Images/Payment/MobilePay.png";
            PayStatusDescription = "处理中，请稍后...".Localize();
        }

        public override string PaymentName
        {
            get
            {
                return base.PaymentName;
            }
        }

        #region ScanCodeQuery

        internal ScanCodeMatchCustomerViewModel ScanCodeMatchCustomerViewModel
        {
            get;
            private set;
        }

        public DateTime? LastSetScanCodeTime
        {
            get;
            private set;
        }

        /// <summary>
        /// These are static, so the lock and the busy flag are shared by all instances of this view
        /// model, not kept per payment.
        /// </summary>
        static object syncState = new object();
        static bool searching = false;

        /// <summary>
        /// Returns false at once, without touching the code, when another search holds the flag.
        /// Otherwise it returns the result of SetScanCode with customer matching off. scanCode must
        /// not be null, because Trim is called on it.
        /// </summary>
        public virtual bool SearchScanCode(string scanCode, bool? enablePaySetCustomer = null)
        {
            lock (syncState)
            {
                if (searching)
                {
                    return false;
                }
                // Set inside the lock so that the check and the set happen as one step. The
                // finally below clears the flag even if SetScanCode throws.
                searching = true;
            }

            bool result = false;

            try
            {
                scanCode = scanCode.Trim();
                result = SetScanCode(scanCode, false);
            }
            finally
            {
                //清除异常码搜索状态为false
                searching = false;
            }

            return result;
        }

        #region Methods

        public TimeSpan GetScanCodeExpirationTime()
        {
            // Fixed 60-second lifetime. Nothing in this class compares it with
            // LastSetScanCodeTime.
            return TimeSpan.FromSeconds(60);
        }

        public void ClearScanCode()
        {
            // Acts only when the payment accepts scan codes. The message returned through result
            // is ignored.
            if (this.Payment is IScanCodeCallable)
            {
                string result = "";
                //传一个空串清除二维码
                (this.Payment as IScanCodeCallable).SetScanCode("", out result);
            }
        }

        public virtual bool SetScanCode(string code, bool enablePaySetCustomer)
        {
            // A null or empty code shows the prompt and returns false before the match view model
            // or the timestamp are touched.
            if (string.IsNullOrEmpty(code))
            {
                //测试阶段提示一下
                Controller?.ShowMessage("Key_请扫支付二维码".Localize("PeltaLin.PaymentModule", "请扫支付二维码！"));
                return false;
            }
            this.ScanCodeMatchCustomerViewModel = null;
            // Stamped before the payment accepts the code, so it changes even when the code is
            // rejected below.
            this.LastSetScanCodeTime = DateTime.Now;

            if (this.Payment is IScanCodeCallable)
            {
                string message;
                if (!(this.Payment as IScanCodeCallable).SetScanCode(code, out message))
                {
                    //错误暂时先直接Page上弹出，以防止线程死锁问题
                    Controller.ShowMessage(message);
                    return false;
                }
                return true;
            }
            // A payment that does not implement IScanCodeCallable never accepts a code.
            return false;
        }
        #endregion
        #endregion
        #region Pay
        protected internal override void StartDoPayDataReport()
        {
            ulBeginMills = DataReportServicesFactory.DataReportService.SafeGetTickCount();
        }

        protected internal override void EndDoPayDataReport()
        {
            ulong ulEndMills = DataReportServicesFactory.DataReportService.SafeGetTickCount();
            ulong result = ulEndMills - ulBeginMills;

            DataReportServicesFactory.DataReportService.ReportValue(DataReportKey.PaySpendDuration, (long)result);
        }

        /// <summary>
        /// A payment already Canceled returns false, and one already Paid returns true, without
        /// calling the payment again. Otherwise the payment's DoPay runs with ShowProgressStep as
        /// its progress callback and the new status is copied back. Paying, Error and any other
        /// status each set their own status text. The callable's own result is returned unchanged
        /// in all three cases.
        /// </summary>
        protected internal override bool DoPay()
        {
            IPaymentCallable payment = Payment as IPaymentCallable;
            if (payment == null) return false;

            PayStatus = payment.PayStatus;
            if (PayStatus == PayStatus.Canceled)
            {
                //用户取消
                return false;
            }

            if (PayStatus == PayStatus.Paid)
            {
                return true;
            }

            // Fills the text only when it is empty. The constructor sets it, so this applies only
            // after something has cleared it.
            if (string.IsNullOrEmpty(PayStatusDescription))
            {
                PayStatusDescription = "支付中，请稍后...".Localize();
            }

            bool result = payment.DoPay(ShowProgressStep);

            PayStatus = payment.PayStatus;

            if (PayStatus == PayStatus.Paying)
            {
                //对方还在处理
                PayStatusDescription = "支付中，请稍后...".Localize();
                return result;
            }
            if (PayStatus == PayStatus.Error)
            {
                PayStatusDescription = "网络不稳定，请耐心等待...".Localize();
                return result;
            }
            PayStatusDescription = "处理中，请稍后...".Localize();
            return result;
        }

        protected internal override bool DoManualCompletion(string transactionNo)
        {
            // The base result is discarded. Success is judged only by whether PayStatus ended up
            // Paid.
            base.DoManualCompletion(transactionNo);
            return PayStatus == PayStatus.Paid;
        }

        protected internal override bool DoCancelPay()
        {
            // Guest info on the shared context is cleared before the base cancel runs.
            this.Context.GuestInfo = null;
            base.DoCancelPay();
            return PayStatus == PayStatus.Canceled;
        }
        #endregion

        #region Methods
        protected override void ShowProgressStep(ProgressStep step)
        {
            base.ShowProgressStep(step);
        }

        /// <summary>
        /// 获取刷脸支付码
        /// </summary>
        /// <returns></returns>
        public Task<ApiResult<FaceCode>> StartFacePay()
        {
            // Returns null, not a completed task, when the payment has no face-pay support, so
            // callers must check before awaiting.
            IFacePay facePay = this.Payment as IFacePay;
            if (facePay != null)
            {
                return facePay.GetFaceCodeAsync();
            }

            return null;
        }

        public void PlayMessageOfPromptCustomerToPay()
        {
            // The voice prompt plays only when this system setting equals "1". It runs on a
            // background task, so this method returns at once.
            if (ObjectsContainer.GetObject<ISystemSettingRepository>().GetValue(SystemSettingKey.ReadTextOnFrontSaleFinished, "") == "1")
            {
                Task.Factory.StartNew(() => {
                    ObjectsContainer.GetObject<IVoiceServices>().GetVoice("请出示付款码".Localize());
                });
            }
        }
        #endregion

        protected override bool OnSelectPayment()
        {
            return base.OnSelectPayment();
        }

        internal override void Reset()
        {
            base.Reset();
            this.ScanCodeMatchCustomerViewModel = null;
        }
    }
}
