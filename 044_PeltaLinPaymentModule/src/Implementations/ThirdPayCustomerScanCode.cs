/*
 * Runs a payment where the customer scans a QR code shown at the till, through the third-party
 * payment service. DoPay generates a PaymentId and requests the code. On success it leaves
 * PayStatus at Paying and caches the response. GetQRCCode renders that response, and Wait blocks
 * on the service until the user pays, using the localOrderNo from the same response. Cannel and
 * DoManualCompletion can end a blocked Wait early by invoking the delegate that the wait call
 * handed back through its ref parameter. The outcome is read from PayStatus, not from Wait's
 * return value.
 */
using System;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using System.Drawing;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.CodeEncoders;
using PeltaLin.Domain.Repositories;

namespace PeltaLin.PaymentModule.Implementations
{
    public class ThirdPayCustomerScanCode : RecordPayment, IPaymentCallable, IQRCCodePayment
    {
        public ThirdPayCustomerScanCode(int payCode,string paymentName,string paymentStringId)
            : base(payCode,paymentName,paymentStringId)
        {
            // A new instance starts in Paying rather than Normal; only ResetPayStatus moves it to
            // Normal.
            PayStatus = PayStatus.Paying;
        }



        /// <summary>
        /// 收款操作是否提交到上游
        /// </summary>
        public bool HasPayAction { get; private set; }

        /// <summary>
        /// Set from outside this class and read only when building the refund request.
        /// </summary>
        public string WebOrderNo { get; set; }


        public string LocalOrderNo { get; private set; }

        public long PaymentId { get; private set; }

        /// <summary>
        /// Null unless UnifiedPaymentWaitForUserPaying has assigned it through its ref parameter,
        /// so the ?.DynamicInvoke calls below do nothing before then.
        /// </summary>
        Delegate cannelDelegate;

        /// <summary>
        /// Last responses from the cancel, QR-request and wait calls. They are kept because
        /// BuildTicketPayment, GetQRCCode and Wait read them after the calls return.
        /// </summary>
        private UnifiedPaymentCancelResponseModel UnifiedPaymentCancelResult { get; set; }
        private UnifiedPaymentClientScanPosResponseModel UnifiedPaymentClientScanPosResult { get; set; }
        private WaitForUserPayingResponseModel WaitForUserPayingResult { get; set; }

        /// <summary>
        /// 表示是否进行了手动取消
        /// </summary>
        public bool HasManualCancellation { get; private set; }

        /// <summary>
        /// 手动取消的订单号
        /// </summary>
        public string ManualTransactionNo { get; private set; }

        /// <summary>
        /// 表示是否进行了手动完成操作
        /// </summary>
        public bool HasManualCompletion { get; private set; }

        public override bool EnableCaculateAdditionalAmountOrDiscount()
        {
            // Returning true opts into the additional amount or discount. The QR request sends
            // PayAmountWithAdditionalAmountOrDiscount, while the refund sends plain PayAmount.
            return true;
        }
        protected override TicketPayment BuildTicketPayment()
        {
            var result = base.BuildTicketPayment();
            // localOrderNo comes from the QR response and externalOrderNo from the wait result.
            // Either is null if its call has not produced a response. Cannel can also fill the
            // wait result from a cancel that found the order already paid.
            result.localOrderNo = UnifiedPaymentClientScanPosResult?.localOrderNo;
            result.externalOrderNo = WaitForUserPayingResult?.externalOrderNo;
            result.Change = 0;
            result.OperateType = 2;
            result.PaymentId = PaymentId;
            return result;
        }

        /// <summary>
        /// 取消支付并等待
        /// </summary>
        /// <param name="checkProgressCallback">阻塞等待时的进度检查回调，检查是否允许继续等待，默认允许</param>
        /// <returns>
        /// 结果分为四种，一种是正常中断（如等待支付时间太长，未超过最大支付时间但商户可主动中断，此时返回PayStatus.WaitingForPay）；一种是正常结束（如顾客付款，取消支付；
        /// 此时，如果PayStatus不是Error，则说明取消成功，如果PayStatus是Error，则说明取消失败）；一种是服务端确认支付并返回确认信息，此时支付成功；一种是服务端未确认或未返回信息，支付失败；
        /// </returns>
        public bool Cannel(Action<ProgressStep> checkProgressCallback)
        {
            // The flag is set before the service call, so it stays true even when the cancel is
            // refused or throws.
            HasManualCancellation = true;
            string msg;
            var timeout = GetPayTimeout();
            var result = UnifiedPaymentCancel(timeout, out var errorCode, out msg);
            // The server reports the order as already paid. The cancel is turned into a failure,
            // and the pay result is adopted so the ticket still gets its externalOrderNo.
            if (UnifiedPaymentCancelResult != null && UnifiedPaymentCancelResult.paid)
            {
                msg = LocalizeExtensions.Localize("检测到已成功支付，不能取消支付！", "PeltaLin.PaymentModule");
                PayStatus = PayStatus.Paid;
                WaitForUserPayingResult = UnifiedPaymentCancelResult.payResult;
                result = false;
                // Releases the blocked Wait so it sees PayStatus.Paid instead of waiting for
                // its own timeout.
                cannelDelegate?.DynamicInvoke();
            }
            // A refused cancel with a message is reported, and the status drops back to Paying so
            // waiting can continue, unless it was just found to be Paid. A refused cancel with an
            // empty message skips this block and leaves PayStatus as it was.
            if (!string.IsNullOrEmpty(msg) && !result)
            {
                checkProgressCallback?.Invoke(new ProgressStep { IsSuccess = result, Message = msg, MessageSource = "CannelMessage", Sender = this });

                if (PayStatus != PayStatus.Paid)
                {
                    PayStatus = PayStatus.Paying;
                }
                return false;
            }
            else if (result)
            {
                // The wait is released before the status becomes Canceled.
                cannelDelegate?.DynamicInvoke();
                PayStatus = PayStatus.Canceled;
            }
            return result;
        }

        public bool DoManualCompletion(ManualCompletionInformation info, Action<ProgressStep> checkProgressCallback)
        {
            // The transaction number is optional. It only changes which remark is appended to the
            // ticket.
            HasManualCompletion = true;
            ManualTransactionNo = info?.TransactionNo;
            if (!string.IsNullOrEmpty(ManualTransactionNo))
            {
                CurrentContext.AppendPaymentRemarkToTicket(string.Format(LocalizeExtensions.Localize("“{0}”支付操作已被强制完成，交易号：{1}", "PeltaLin.PaymentModule"), PaymentName, info?.TransactionNo));
            }
            else
            {
                CurrentContext.AppendPaymentRemarkToTicket(string.Format(LocalizeExtensions.Localize("“{0}”支付操作已被强制完成。", "PeltaLin.PaymentModule"), PaymentName));
            }
            // Releases a blocked Wait. Wait's checks then keep ManualCompleted instead of
            // overwriting it with Error.
            cannelDelegate?.DynamicInvoke();
            PayStatus = PayStatus.ManualCompleted;
            return true;
        }

        public override bool DoPay(Action<ProgressStep> checkProgressCallback)
        {
            bool result = false;
            string msg;
            try
            {
                var context = CurrentContext;
                if (context == null)
                {
                    msg = LocalizeExtensions.Localize("支付上下文为空，无法完成支付！", "PeltaLin.PaymentModule");
                }
                else
                {
                    // Success here only means the QR code was obtained, so PayStatus stays Paying;
                    // Wait sets Paid later.
                    PayStatus = PayStatus.Paying;
                    var timeout = GetPayTimeout();
                    result = UnifiedPaymentClientScanPos(timeout, out msg, checkProgressCallback);
                }
            }
            catch (Exception ex)
            {
                msg = string.Format(LocalizeExtensions.Localize("调用{0}支付方式时出错！信息：", "PeltaLin.PaymentModule"), PaymentName) + ex.Message;
            }
            if (!string.IsNullOrEmpty(msg))
            {
                checkProgressCallback?.Invoke(new ProgressStep { IsSuccess = result, Message = msg, MessageSource = "DoPayMessage", Sender = this });
            }

            // Canceled is kept because Cannel may have run during the call; any other failure,
            // including a null context or an exception, becomes Error.
            if (!result && PayStatus != PayStatus.Canceled)
            {
                PayStatus = PayStatus.Error;
            }
            return result;
        }

        public override bool DoRefund(Action<ProgressStep> checkProgressCallback)
        {
            string msg;
            bool result = false;
            try
            {
                var context = CurrentContext;
                if (context == null)
                {
                    msg = LocalizeExtensions.Localize("支付上下文为空，无法完成支付！", "PeltaLin.PaymentModule");
                }
                else
                {
                    result = DoRefund(out msg);
                }

            }
            catch (Exception ex)
            {
                msg = string.Format(LocalizeExtensions.Localize("调用{0}支付方式时出错！信息：", "PeltaLin.PaymentModule"), PaymentName) + ex.Message;
            }
            if (!string.IsNullOrEmpty(msg))
            {
                checkProgressCallback?.Invoke(new ProgressStep { IsSuccess = result, Message = msg, MessageSource = "DoRefundMessage", Sender = this });
            }
            return result;
        }

        /// <summary>
        /// Refunds by the PaymentId from the last DoPay and the externally set WebOrderNo, for
        /// PayAmount rather than the adjusted amount. It ends in Refunded or Error.
        /// </summary>
        public bool DoRefund(out string msg)
        {
            var timeout = GetPayTimeout();
            var service = ThirdPayServicesFactory.Create();
            var result = service.UnifiedPaymentRefund(new UnifiedPaymentRefundRequestModel
            {
                paymentId = GetPaymentIdText(),
                webOrderNo = WebOrderNo,
                totalAmount = PayAmount
            }, timeout, out msg);
            if (result)
            {
                PayStatus = PayStatus.Refunded;
                return result;
            }
            PayStatus = PayStatus.Error;
            return result;
        }

        /// <summary>
        /// Ids of zero or less, which is the default before DoPay runs, are sent as an empty string
        /// rather than "0".
        /// </summary>
        public string GetPaymentIdText()
        {
            if (PaymentId <= 0)
            {
                return string.Empty;
            }
            return PaymentId.ToString();
        }

        public Bitmap GetQRCCode()
        {
            if (UnifiedPaymentClientScanPosResult == null)
            {
                return null;
            }
            // The single qrCode string is preferred. Otherwise only the first entry of qrCodeDatas
            // is used. With neither, or with an empty first entry, the result is null.
            if (!string.IsNullOrEmpty(UnifiedPaymentClientScanPosResult.qrCode))
            {
                return QRCodeEncoder.Current.CreateImage(UnifiedPaymentClientScanPosResult.qrCode, 200, 200, true);
            }
            else if (UnifiedPaymentClientScanPosResult.qrCodeDatas != null)
            {
                var qrCodeModel = UnifiedPaymentClientScanPosResult.qrCodeDatas.FirstOrDefault();
                if (qrCodeModel != null && !string.IsNullOrEmpty(qrCodeModel.qrCodeData))
                {
                    return QRCodeEncoder.Current.CreateImage(qrCodeModel.qrCodeData, 200, 200, true);
                }
            }
            return null;
        }

        public BitmapImage GetQRCCodeForWPF()
        {
            return CommonResourceManager.ConvertBitmapToBitmapImage(GetQRCCode());
        }

        private bool UnifiedPaymentCancel(int timeout, out int errorCode, out string msg)
        {
            var cancelModel = new UnifiedPaymentCancelRequestModel();
            cancelModel.paymentId = GetPaymentIdText();
            // A null LocalOrderNo is sent as an empty string.
            cancelModel.localOrderNo = LocalOrderNo ?? string.Empty;

            var service = ThirdPayServicesFactory.Create();
            var result = service.UnifiedPaymentCancel(cancelModel, timeout, out errorCode, out var cancelResult, out msg);
            UnifiedPaymentCancelResult = cancelResult;
            return result;
        }

        /// <summary>
        /// The config value is in seconds and must exceed 3 to be used. For example, "10" gives
        /// 10000 ms, while "3", "0", empty or non-numeric keep the 8000 ms default.
        /// </summary>
        private int GetPayTimeout()
        {
            IUserConfigRepository userConfigRepository = ObjectsContainer.GetObject<IUserConfigRepository>(false);
            int timeout = 8000;
            var timeoutValue = userConfigRepository.GetValue(UserConfigKeys.PAYONLINETIMEOUT);
            int timeoutValueInteger = 0;
            if (!string.IsNullOrEmpty(timeoutValue) && int.TryParse(timeoutValue, out timeoutValueInteger))
            {
                if (timeoutValueInteger > 3)
                {
                    timeout = timeoutValueInteger * 1000;
                }
            }

            return timeout;
        }
        private bool UnifiedPaymentClientScanPos(int timeout, out string msg, Action<ProgressStep> checkProgressCallback)
        {
            // Each DoPay creates a fresh id, so a retry never reuses the previous one. Cancel and
            // refund then use this latest id.
            PaymentId = PeltaLin.Infrastructure.Data.UIdGenerator.CreateNew();
            var clientScanModel = new UnifiedPaymentClientScanPosRequestModel();
            clientScanModel.paymentId = GetPaymentIdText();
            clientScanModel.paymethods = new string[] { PaymentStringId };
            clientScanModel.totalAmount = PayAmountWithAdditionalAmountOrDiscount;
            clientScanModel.cashierNumber = Cashier.Current.JobNumber;
            clientScanModel.businessType = CurrentContext.BusinessType;
            clientScanModel.products = CurrentContext.ProductsForPaymentPlatform;
            clientScanModel.promotionComboGroupInfos = CurrentContext.PackageForPaymentPlatform;
            clientScanModel.customerUid = CurrentContext.Customer?.UId;

            var service = ThirdPayServicesFactory.Create();
            // Set before the service call, so it records that a request was attempted even if the
            // call fails or throws.
            HasPayAction = true;
            var result = service.UnifiedPaymentClientScanPos(clientScanModel, timeout, out var clientScanResult, out msg);
            UnifiedPaymentClientScanPosResult = clientScanResult;
            return result;
        }

        private bool UnifiedPaymentWaitForUserPaying(string localOrderNo, int timeout, out string msg, Action<ProgressStep> checkProgressCallback)
        {
            var waitForUserPayingModel = new UnifiedPaymentWaitForUserPayingRequestModel();
            waitForUserPayingModel.localOrderNo = localOrderNo;
            waitForUserPayingModel.businessType = CurrentContext.BusinessType;
            var service = ThirdPayServicesFactory.Create();
            WaitForUserPayingResponseModel waitForUserPayingResult = null;
            // The service assigns cannelDelegate through this ref argument, which lets Cannel and
            // DoManualCompletion release the wait.
            var result = service.UnifiedPaymentWaitForUserPaying(waitForUserPayingModel, timeout, out waitForUserPayingResult, out msg, ref cannelDelegate);
            WaitForUserPayingResult = waitForUserPayingResult;
            return result;
        }

        public bool Wait(Action<ProgressStep> checkProgressCallback)
        {

            // Wait needs a localOrderNo from DoPay's QR response. Without one it reports the
            // problem, marks Error and still returns true.
            if (UnifiedPaymentClientScanPosResult == null || string.IsNullOrEmpty(UnifiedPaymentClientScanPosResult.localOrderNo))
            {
                checkProgressCallback?.Invoke(new ProgressStep { IsSuccess = false, Sender = this, Message = LocalizeExtensions.Localize("Key_尚未获取支付二维码", "PeltaLin.PaymentModule", "支付二维码获取异常！"), MessageSource = "WaitMessage" });
                PayStatus = PayStatus.Error;
                return true;

            }
            var localOrderNo = UnifiedPaymentClientScanPosResult.localOrderNo;
            var timeout = GetPayTimeout();
            string msg;
            var result = UnifiedPaymentWaitForUserPaying(localOrderNo, timeout, out msg, checkProgressCallback);

            // A successful call with a result means Paid. A successful call with no result becomes
            // Error, unless Cannel or DoManualCompletion already set a final status while the wait
            // was blocked.
            if (result)
            {
                if (WaitForUserPayingResult != null)
                {
                    PayStatus = PayStatus.Paid;
                    return true;
                }
                else if (PayStatus != PayStatus.ManualCompleted && PayStatus != PayStatus.Paid && PayStatus != PayStatus.Canceled)
                {
                    PayStatus = PayStatus.Error;
                }

                return true;
            }

            checkProgressCallback?.Invoke(new ProgressStep { IsSuccess = false, Sender = this, Message = msg, MessageSource = "WaitMessage" });
            // The same status guard as the success path, so a wait released by cancel or manual
            // completion keeps that outcome.
            if (PayStatus != PayStatus.ManualCompleted && PayStatus != PayStatus.Paid && PayStatus != PayStatus.Canceled)
            {
                PayStatus = PayStatus.Error;
            }

            return true;
        }

        public override void ResetPayStatus()
        {
            // Only the status and HasPayAction are reset. PaymentId and the cached responses stay
            // until the next DoPay replaces them.
            PayStatus = PayStatus.Normal;
            HasPayAction = false;
        }
    }
}
