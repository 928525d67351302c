/*
 * Runs a card-swipe payment through IPaymentCallable, timing the pay call between
 * StartDoPayDataReport and EndDoPayDataReport and reporting it as KPI 20. Manual completion and
 * cancel ignore the base return value and answer from PayStatus after the base call.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;

namespace PeltaLin.PaymentModule
{
    /// <summary>
    ///     刷卡支付
    /// </summary>
    public class ThirdPayImmediatePayViewModel : PaymentViewModel
    {
        /// <summary>
        /// Set in StartDoPayDataReport and read in EndDoPayDataReport.
        /// </summary>
        private ulong ulBeginMills;

        #region 构造函数
        public ThirdPayImmediatePayViewModel(PaymentPageViewModel pageViewModel, PaymentCaculateContext context, IPayment payment)
            : base(pageViewModel, context, payment)
        { }
        #endregion

        #region 属性
        public override string PaymentName
        {
            get
            {
                return base.PaymentName;
            }
        }
        #endregion

        #region 重写基类
        protected internal override void StartDoPayDataReport()
        {
            ulBeginMills = DataReportServicesFactory.DataReportService.SafeGetTickCount();
        }

        protected internal override void EndDoPayDataReport()
        {
            var doPayEndTick = DataReportServicesFactory.DataReportService.SafeGetTickCount();
            // For example, 8000 minus 7200 reports 800.
            var totalTime = doPayEndTick - ulBeginMills;
            DataReportServicesFactory.DataReportService.ReportValue(DataReportKey.Kpi_TechnologyIndex20, (long)totalTime);
        }

        /// <summary>
        /// A stored Error or Paid outcome is reused; any other status (such as Canceled, from which
        /// the page's retry starts) is reset and the payment runs again.
        /// </summary>
        protected internal override bool DoPay()
        {
            // Payments that are not callable fail at once, without PayStatus being touched.
            if (!(Payment is IPaymentCallable))
            {
                return false;
            }

            var payment = (IPaymentCallable)Payment;

            PayStatus = payment.PayStatus;
            if (PayStatus != PayStatus.Error && PayStatus != PayStatus.Paid)
            {
                payment.ResetPayStatus();
                PayStatus = payment.PayStatus;
            }

            if (PayStatus == PayStatus.Error)
            {
                return false;
            }
            else if (PayStatus == PayStatus.Paid)
            {
                return true;
            }
            else
            {
                // ShowProgressStep receives progress steps during the call. PayStatus is read back
                // afterwards so the view model matches the payment.
                bool ret = payment.DoPay(new System.Action<ProgressStep>(ShowProgressStep));
                PayStatus = payment.PayStatus;
                return ret;
            }
        }

        protected internal override bool DoManualCompletion(string transactionNo)
        {
            base.DoManualCompletion(transactionNo);
            // Success is decided by PayStatus after the base call, not by the value the base
            // method returns.
            return PayStatus == PayStatus.Paid;
        }

        protected internal override bool DoCancelPay()
        {
            base.DoCancelPay();
            // Reports true only when the status after the base cancel is Error.
            return PayStatus == PayStatus.Error;
        }

        protected override void ShowProgressStep(ProgressStep step)
        {
            base.ShowProgressStep(step);
        }
        #endregion
    }
}
