/*
 * Runs a scan-code payment for a set amount through the third-party pay service, then settles the
 * PayStatus inherited from the base class. The request carries the scanned code, context data and
 * DQPayAmount. The caller must set DQPayAmount first, because it is sent as the total. A pending
 * response is polled until it resolves, and an immediate success marks the payment Paid. Any other
 * outcome, including a null response, ends as Canceled.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data;
using System.Threading;

namespace PeltaLin.Domain.Services.Implementations
{
    public class DQWorkerCardPayment : JavaThirdPayPosScanCode
    {
        public const int DQWorkerCardPaymentCode = -1143;

        public DQWorkerCardPayment(int payCode, string paymentName, string paymentStringId) : base(payCode, paymentName, paymentStringId)
        {
        }


        public decimal DQPayAmount { get; set; }

        protected override bool DoJavaUnifiedPaymentPosScanClient(int timeout, out string msg)
        {
            // A new PaymentId is generated on each attempt, so a retry never reuses an earlier id.
            PaymentId = UIdGenerator.CreateNew().ToString();
            var request = new UnifiedPaymentPosScanClientRequestModel
            {
                code = ScanCode,
                businessType = CurrentContext.BusinessType,
                extraData = CurrentContext.ExtraData,
                paymentId = PaymentId,
                paymethod = PaymentStringId,
                paymethodCode = GetPaymentCode(),
                totalAmount = DQPayAmount,
                cashierNumber = Cashier.Current.JobNumber,
                products = CurrentContext.ProductsForPaymentPlatform,
            };
            UnifiedPaymentPosScanClientResponseModel responseModel;
            ObjectsContainer.GetObject<IThirdPayServices>().JavaUnifiedPaymentPosScanClient(request, timeout, out responseModel, out msg, ref cannelDelegate);
            UnifiedPaymentPosScanClientResult = responseModel;

            if (responseModel?.payStatus == 2) //2：支付中
            {
                // Each pass calls the wait with a timeout argument of 1000. If PayStatus leaves
                // Paying without the wait returning true, control falls through to Canceled.
                while (PayStatus == PayStatus.Paying)
                {
                    if (DoJavaUnifiedPaymentWaitForUserPaying(responseModel.localOrderNo, 1000, out msg))
                    {
                        return PayStatus == PayStatus.Paid;
                    }
                    Thread.Sleep(0);
                }
            }
            else if (responseModel?.payStatus == 3) //支付成功
            {
                PayStatus = PayStatus.Paid;
                return true;
            }

            PayStatus = PayStatus.Canceled;
            return false;
        }

    }
}
