using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services.Payments;
using System;
using System.Collections.Generic;

namespace PeltaLin.Domain.Services
{
    /// <summary>
    /// Online, scan, card and refund payments via third parties.
    /// </summary>
    public interface IThirdPayServices : IBaseServices
    {
        /// <summary>
        /// Online payment. cancel lets the caller abort the wait.
        /// </summary>
        bool PaymentPayOnline(PaymentPayOnlineRequestModel payOnlineRequestModel, int timeout, out string message,
            ref Delegate cancel, out PaymentPayOnlineResponseModel payOnlineResult);

        /// <summary>
        /// 三方支付单据状态验证
        /// </summary>
        bool ValidateOnlinePaymentStatus(ValidateOnlinePaymentStatusRequestModel requestModel, int timeout, out string message);

        /// <summary>
        /// Confirms a payment with a password.
        /// </summary>
        bool PasswordConfirm(
            PaymentPasswordConfirmRequestModel paymentPasswordConfirmRequestModel,
            int timeout, out string msg);

        /// <summary>
        /// Refunds an online payment.
        /// </summary>
        bool PaymentRefund(
           PaymentRefundRequestModel requestModel,
           int timeout, out string message);
        /// <summary>
        /// H-扫码（B扫C）
        /// </summary>
        /// <param name="posScanClient">扫码码串</param>
        /// <param name="timeout">超时时间</param>
        /// <param name="posScanClientResult">扫码结果</param>
        /// <param name="msg">信息</param>
        /// <returns></returns>
        bool UnifiedPaymentPosScanClient(UnifiedPaymentPosScanClientRequestModel posScanClient,
            int timeout, out UnifiedPaymentPosScanClientResponseModel posScanClientResult, out string msg, ref Delegate cancel);
        /// <summary>
        /// 撤销交易
        /// </summary>
        /// <param name="request"></param>
        /// <param name="timeout"></param>
        /// <param name="errorCode"></param>
        /// <param name="paymentCancelResult"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        bool UnifiedPaymentCancel(UnifiedPaymentCancelRequestModel request,
            int timeout, out int errorCode, out UnifiedPaymentCancelResponseModel paymentCancelResult, out string msg);

        /// <summary>
        /// 海智退款
        /// </summary>
        /// <param name="requestModel"></param>
        /// <param name="timeout"></param>
        /// <param name="message"></param>
        /// <returns></returns>
        bool UnifiedPaymentRefund(UnifiedPaymentRefundRequestModel requestModel,
            int timeout, out string message);
        /// <summary>
        /// 扫码（C扫B）
        /// </summary>
        /// <param name="clientScanPosRequestModel"></param>
        /// <param name="timeout"></param>
        /// <param name="qrCodePaymentGenerateResult"></param>
        /// <param name="message"></param>
        /// <returns></returns>
        bool UnifiedPaymentClientScanPos(UnifiedPaymentClientScanPosRequestModel clientScanPosRequestModel,
            int timeout, out UnifiedPaymentClientScanPosResponseModel qrCodePaymentGenerateResult, out string message);

        /// <summary>
        /// 等待用户支付
        /// </summary>
        /// <param name="waitForUserPayingRequestModel"></param>
        /// <param name="timeout"></param>
        /// <param name="waitForUserPayingResult"></param>
        /// <param name="message"></param>
        /// <returns></returns>
        bool UnifiedPaymentWaitForUserPaying(
            UnifiedPaymentWaitForUserPayingRequestModel waitForUserPayingRequestModel,
            int timeout, out WaitForUserPayingResponseModel waitForUserPayingResult, out string message, ref Delegate cancel);

        /// <summary>
        /// HC-java接口扫描客户二维码交易接口
        /// </summary>
        /// <param name="posScanClient"></param>
        /// <param name="timeout"></param>
        /// <param name="posScanClientResult"></param>
        /// <param name="msg"></param>
        /// <param name="cancel"></param>
        /// <returns></returns>
        bool JavaUnifiedPaymentPosScanClient(UnifiedPaymentPosScanClientRequestModel posScanClient,
            int timeout, out UnifiedPaymentPosScanClientResponseModel posScanClientResult, out string msg, ref Delegate cancel, Nullable<int> retryTimes = null);

        /// <summary>
        /// HC-java接口扫描客户二维码交易接口
        /// </summary>
        /// <param name="posScanClient"></param>
        /// <param name="timeout"></param>
        /// <param name="posScanClientResult"></param>
        /// <param name="msg"></param>
        /// <param name="cancel"></param>
        /// <returns></returns>
        bool JavaUnifiedPaymentPosScanClient(UnifiedPaymentPosScanClientRequestModel posScanClient,
           int timeout, out UnifiedPaymentPosScanClientResponseModel posScanClientResult, out string msg, ref Delegate cancel);

        /// <summary>
        /// HC-等待用户支付
        /// </summary>
        /// <param name="waitForUserPayingRequestModel"></param>
        /// <param name="timeout"></param>
        /// <param name="waitForUserPayingResult"></param>
        /// <param name="message"></param>
        /// <returns></returns>
        bool JavaUnifiedPaymentWaitForUserPaying(
           UnifiedPaymentWaitForUserPayingRequestModel waitForUserPayingRequestModel,
           int timeout, out WaitForUserPayingResponseModel waitForUserPayingResult, out string message, ref Delegate cancel);

        /// <summary>
        /// HC-撤销交易
        /// </summary>
        /// <param name="request"></param>
        /// <param name="timeout"></param>
        /// <param name="errorCode"></param>
        /// <param name="paymentCancelResult"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        bool JavaUnifiedPaymentCancel(UnifiedPaymentCancelRequestModel request,
            int timeout, out int errorCode, out UnifiedPaymentCancelResponseModel paymentCancelResult, out string msg);
        /// <summary>
        /// HC-C扫B
        /// </summary>
        /// <param name="clientScanPosRequestModel"></param>
        /// <param name="timeout"></param>
        /// <param name="qrCodePaymentGenerateResult"></param>
        /// <param name="message"></param>
        /// <returns></returns>
        bool JavaUnifiedPaymentClientScanPos(UnifiedPaymentClientScanPosRequestModel clientScanPosRequestModel,
            int timeout, out UnifiedPaymentClientScanPosResponseModel qrCodePaymentGenerateResult, out string message);


        /// <summary>
        /// 初始化人脸支付
        /// </summary>
        /// <param name="faceInitRequestModel"></param>
        /// <param name="timeout"></param>
        /// <param name="faceInitResponseModel"></param>
        /// <param name="msg"></param>
        /// <param name="cancel"></param>
        /// <returns></returns>
        bool JavaUnifiedPaymentFaceInit(JavaUnifiedPaymentFaceInitRequestModel faceInitRequestModel
            , int timeout, out JavaUnifiedPaymentFaceInitResponseModel faceInitResponseModel, out string msg, ref Delegate cancel);


        /// <summary>
        /// HC-海智退款
        /// </summary>
        /// <param name="requestModel"></param>
        /// <param name="timeout"></param>
        /// <param name="message"></param>
        /// <returns></returns>
        bool JavaUnifiedPaymentRefund(UnifiedPaymentRefundRequestModel requestModel,
          int timeout, out string message);

        /// <summary>
        /// HC-海智退款全单
        /// </summary>
        /// <param name="requestModel"></param>
        /// <param name="timeout"></param>
        /// <param name="message"></param>
        /// <returns></returns>
        bool JavaUnifiedPaymentRefundAll(UnifiedPaymentRefundRequestModel requestModel,
          int timeout, out string message);

        /// <summary>
        /// 海智H-扫码（B扫C）确认
        /// </summary>
        /// <param name="requestModel"></param>
        /// <param name="msg"></param>
        /// <param name="posScanClientResponseModel"></param>
        /// <returns></returns>
        bool JavaUnifiedPaymentConfirmPasswordOrVerifyCode(UnifiedPaymentPosScanClientConfirmRequestModel requestModel, out string msg, out UnifiedPaymentPosScanClientResponseModel posScanClientResponseModel);
        /// <summary>
        /// 优惠卡C扫B支付
        /// </summary>
        /// <param name="posScanClient"></param>
        /// <param name="timeout"></param>
        /// <param name="posScanClientResult"></param>
        /// <param name="msg"></param>
        /// <param name="cancel"></param>
        /// <returns></returns>
        bool JavaUnifiedPaymentDQCard(UnifiedPaymentPosScanClientRequestModel posScanClient, int timeout, out UnifiedPaymentPosScanClientResponseModel posScanClientResult, out string msg, ref Delegate cancel);


        /// <summary>
        /// Queries the balance of a DQ card. balance is valid only when the call returns true.
        /// </summary>
        bool JavaUnifiedPaymentDQCardQuery(UnifiedPaymentDQCardQueryRequestModel dQCardQueryRequestModel, int timeout, out decimal balance, out string msg, ref Delegate cancel);
    

        /// <summary>
        /// 优惠卡撤销交易
        /// </summary>
        /// <param name="request"></param>
        /// <param name="timeout"></param>
        /// <param name="errorCode"></param>
        /// <param name="paymentCancelResult"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        bool JavaUnifiedPaymentDQCancel(UnifiedPaymentCancelRequestModel request, int timeout, out int errorCode, out UnifiedPaymentCancelResponseModel paymentCancelResult, out string msg);

        /// <summary>
        /// 优惠卡退款
        /// </summary>
        /// <param name="requestModel"></param>
        /// <param name="timeout"></param>
        /// <param name="message"></param>
        /// <returns></returns>
        bool JavaUnifiedPaymentDQRefund(UnifiedPaymentRefundRequestModel requestModel, int timeout, out string message);

        /// <summary>
        /// 聚合支付
        /// </summary>
        /// <param name="mergeSetting"></param>
        /// <param name="payment"></param>
        /// <param name="channel"></param>
        /// <returns></returns>
        bool CheckInAggregatePayment(PaymethodMergeSetting mergeSetting, IPayment payment, out IThridPayChannelWapper channel);

        /// <summary>
        /// Channels that are available for scan-code payment under a merge setting.
        /// </summary>
        IEnumerable<IThridPayChannelByScanCode> GetThridPayChannels(PaymethodMergeSetting mergeSetting);
        /// <summary>
        /// Single-config overload. It returns one channel rather than a list.
        /// </summary>
        IThridPayChannelByScanCode GetThridPayChannels(PaymentConfig config);

        /// <summary>
        /// Queries the cost of a VelteRix card.
        /// </summary>
        bool JavaUnifiedPaymentVelteRixCardQuery(UnifiedPaymentVelteRixCardQueryRequestModel velterixCardQueryRequestModel,
            int timeout, out VelteRixCardCost cardCost, out string msg, ref Delegate cancel);

        /// <summary>
        /// The PayCard methods below follow the same pay, query, cancel, refund and confirm pattern
        /// as the DQ card methods.
        /// </summary>
        bool JavaUnifiedPaymentPayCardPay(UnifiedPaymentPosScanClientRequestModel posScanClient, int timeout,
            out UnifiedPaymentPosScanClientResponseModel posScanClientResult, out string msg, ref Delegate cancel);

        /// <summary>
        /// card is valid only when the call returns true.
        /// </summary>
        bool JavaUnifiedPaymentPayCardQueryList(UnifiedPaymentPayCardQueryRequestModel payCardQueryRequestModel,
            int timeout, out List<PayCardDTO> cards, out string msg, ref Delegate cancel);

        /// <summary>
        /// errorCode is returned along with the message so callers can react to specific cancel
        /// failures.
        /// </summary>
        bool JavaUnifiedPaymentPayCardCancel(UnifiedPaymentCancelRequestModel request, 
            int timeout, out int errorCode, out UnifiedPaymentCancelResponseModel paymentCancelResult, out string msg);

        /// <summary>
        /// Refunds a PayCard payment.
        /// </summary>
        bool JavaUnifiedPaymentPayCardRefund(UnifiedPaymentRefundRequestModel requestModel,int timeout, out string message);

        /// <summary>
        /// Confirms a PayCard payment with a password or verification code.
        /// </summary>
        bool JavaUnifiedPaymentPayCardConfirmPasswordOrVerifyCode(UnifiedPaymentPosScanClientConfirmRequestModel requestModel, out string msg, out UnifiedPaymentPosScanClientResponseModel posScanClientResponseModel);

        /// <summary>
        /// Refunds as much as possible. Each result in the list reports its own outcome.
        /// </summary>
        bool RefundAsPossible(RefundAsPossibleRequestModel refundAsPossibleRequestModel,
            int timeout, out List<RefundAsPossibleResponseModel> refundAsPossibleResponseModels, out string msg);
    }

}
