/*
 * Calls third-party payment channels: online pay with a status check, password confirmation and
 * refund, plus unified pay in both scan directions, cancel and refund. Every call takes a timeout
 * and returns success as a bool, with text in an out message.
 */
using PeltaLin.Domain.Objects;
using System;

namespace PeltaLin.Domain.Services
{
    public interface IThirdPayServices : IBaseServices
    {
        /// <summary>
        /// Because cancel is passed by ref, the implementation can assign it, giving the caller a
        /// delegate to abort the call.
        /// </summary>
        bool PaymentPayOnline(PaymentPayOnlineRequestModel payOnlineRequestModel, int timeout, out string message, ref Delegate cancel, out PaymentPayOnlineResponseModel payOnlineResult);

        bool ValidateOnlinePaymentStatus(ValidateOnlinePaymentStatusRequestModel requestModel, int timeout, out string message);

        bool PasswordConfirm(PaymentPasswordConfirmRequestModel paymentPasswordConfirmRequestModel, int timeout, out string msg);

        bool PaymentRefund(PaymentRefundRequestModel requestModel, int timeout, out string message);

        /// <summary>
        /// Same ref cancel pattern as PaymentPayOnline; the response model comes back through
        /// posScanClientResult.
        /// </summary>
        bool UnifiedPaymentPosScanClient(UnifiedPaymentPosScanClientRequestModel posScanClient, int timeout, out UnifiedPaymentPosScanClientResponseModel posScanClientResult, out string msg, ref Delegate cancel);
 
        bool UnifiedPaymentCancel(UnifiedPaymentCancelRequestModel request, int timeout, out UnifiedPaymentCancelResponseModel paymentCancelResult, out string msg);
         
        bool UnifiedPaymentRefund(UnifiedPaymentRefundRequestModel requestModel, int timeout, out string message);
 
        bool UnifiedPaymentClientScanPos(UnifiedPaymentClientScanPosRequestModel clientScanPosRequestModel, int timeout, out UnifiedPaymentClientScanPosResponseModel qrCodePaymentGenerateResult, out string message);

        /// <summary>
        /// 客户扫POS屏幕上的Code，与POS完成支付
        /// </summary>
        bool UnifiedPaymentWaitForUserPaying(UnifiedPaymentWaitForUserPayingRequestModel waitForUserPayingRequestModel, int timeout, out WaitForUserPayingResponseModel waitForUserPayingResult, out string message, ref Delegate cancel);
    }
}
