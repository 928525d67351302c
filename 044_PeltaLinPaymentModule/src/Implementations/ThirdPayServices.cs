/*
 * Wraps each payment operation in one request to a remote endpoint and turns the reply into a bool
 * result plus out values. The older operations go through DoStoreApiRequest with a "pos/v1/..."
 * path. The newer ones go through DoNewJavaPaymentRequest, and most of them use IsPeltaLinPay to
 * pick between an "/officialpay/..." and a "/peltalin-pay/..." path. Every request method resets
 * its out values, sends, then either copies Result and returns true on Success or fills the
 * message from GetMessage. The second part builds scan-code channel lists from a merge setting or
 * a single config, and CheckInAggregatePayment matches a payment to them by pay code; the only
 * state shared between calls is the static array of fixed channels.
 */
using System;
using System.Collections.Generic;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.Domain.Services.Payments;
using PeltaLin.PaymentModule.Models.Payments;

namespace PeltaLin.PaymentModule.Implementations
{
    /// <summary>
    /// 第三方支付接口
    /// </summary>
    public class ThirdPayServices : IThirdPayServices
    {
        #region 在线支付

        /// <summary>
        ///  在线支付接口
        /// </summary>
        /// <returns></returns>
        public bool PaymentPayOnline(PaymentPayOnlineRequestModel payOnlineRequestModel, int timeout, out string message, ref Delegate cancel, out PaymentPayOnlineResponseModel payOnlineResult)
        {
            // The caller's cancel delegate is passed by ref straight to the request helper, so
            // anything the helper stores in it is visible to the caller afterwards.
            var result = false;
            // No retry argument is passed here, unlike most other store calls in this class, which
            // pass 2.
            var doRequestResult = this.DoStoreApiRequest<PaymentPayOnlineRequestModel,ApiResult<PaymentPayOnlineResponseModel>>("pos/v1/payment/PayOnline", payOnlineRequestModel, timeout, ref cancel);
            // payOnlineResult takes the reply's Result before the status is checked, so on failure
            // it still holds whatever the reply carried; callers should test the return value
            // first.
            payOnlineResult = doRequestResult.Result;
            if (doRequestResult.Status == ResponseStatus.Success)
            {
                result = true;
                // message is assigned on both branches because an out parameter must be set before
                // the method returns.
                message = string.Empty;
            }
            else
            {
                message = doRequestResult.GetMessage();
            }
            return result;
        }
        #endregion

        #region 验证支付状态接口

        /// <summary>
        /// A Success status alone is not enough here: the method returns true only when the reply
        /// reports isOnlinePaymentCompleted as 1. For example, Success with
        /// isOnlinePaymentCompleted 0 returns false with the localized not-yet-paid notice, while a
        /// failed request returns false with the helper's message.
        /// </summary>
        public bool ValidateOnlinePaymentStatus(ValidateOnlinePaymentStatusRequestModel requestModel, int timeout, out string message)
        {
            var result = false;
            message = string.Empty;
            // cancel is a local null that exists only because the helper takes it by ref, so
            // nothing outside this method can reach it.
            Delegate cancel = null;
            // The trailing 2 is the retry setting passed to the store request helper.
            var doRequestResult = this.DoStoreApiRequest<ValidateOnlinePaymentStatusRequestModel, ApiResult<OnlinePaymentCompleted>>("pos/v1/payment/ValidateOnlinePaymentStatus", requestModel, timeout, ref cancel, 2);
            if (doRequestResult.Status == ResponseStatus.Success)
            {
                // Any value other than 1, including 0, counts as unpaid and replaces the empty
                // message with the localized notice.
                if (doRequestResult.Result.isOnlinePaymentCompleted == 1)
                    result = true;
                else
                    message = "顾客仍然未完成支付！".Localize("PeltaLin.PaymentModule");
            }
            else
            {
                message = doRequestResult.GetMessage();
            }
            return result;
        }

        #endregion

        #region 会员支付时，验证密码

        /// <summary>
        /// 会员支付时，验证密码
        /// </summary>
        /// <param name="paymentPasswordConfirmRequestModel"></param>
        /// <param name="timeout"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        public bool PasswordConfirm(PaymentPasswordConfirmRequestModel paymentPasswordConfirmRequestModel, int timeout, out string msg)
        {
            // Checks a member's payment password remotely; only the reply's status matters,
            // because the reply is read as a plain ApiResult with no payload.
            var result = false;
            msg = string.Empty;
            Delegate cancel = null;
            // Passes 2 as the retry setting and a local null cancel, so the caller cannot
            // interrupt this check.
            var doRequestResult = this.DoStoreApiRequest<PaymentPasswordConfirmRequestModel, ApiResult>("pos/v1/payment/PasswordConfirm", paymentPasswordConfirmRequestModel, timeout, ref cancel, 2);
            if (doRequestResult.Status == ResponseStatus.Success)
            {
                result = true;
            }
            else
            {
                // On failure msg carries the helper's text; on success it stays empty.
                msg = doRequestResult.GetMessage();
            }
            return result;
        }

        #endregion

        #region 支付方式退款

        /// <summary>
        /// Sends a refund for a payment method and reports only whether the server accepted it;
        /// there is no result model.
        /// </summary>
        public bool PaymentRefund(PaymentRefundRequestModel requestModel, int timeout, out string message)
        {
            var result = false;
            message = "";
            Delegate cancel = null;
            // The plain ApiResult type means no body is read, and 2 is passed as the retry
            // setting.
            var doRequestResult = this.DoStoreApiRequest<PaymentRefundRequestModel, ApiResult>("pos/v1/payment/refund", requestModel, timeout, ref cancel, 2);
            if (doRequestResult.Status == ResponseStatus.Success)
            {
                result = true;
            }
            else
            {
                message = doRequestResult.GetMessage();
            }

            return result;
        }

        #endregion

        #region 会员卡支付（扫码即付）

        /// <summary>
        /// 会员卡支付（扫码即付）
        /// </summary>
        /// <param name="posScanClient"></param>
        /// <param name="timeout"></param>
        /// <param name="posScanClientResult"></param>
        /// <param name="msg"></param>
        /// <param name="cancel"></param>
        /// <returns></returns>
        public bool UnifiedPaymentPosScanClient(UnifiedPaymentPosScanClientRequestModel posScanClient, int timeout, out UnifiedPaymentPosScanClientResponseModel posScanClientResult, out string msg, ref Delegate cancel)
        {
            // posScanClientResult starts as null and is filled only when the request succeeds, so
            // a false return always comes with a null model.
            msg = string.Empty;
            posScanClientResult = null;
            bool result = false;
            // Uses the caller's cancel by ref and passes no retry argument.
            var doRequestResult = this.DoStoreApiRequest<UnifiedPaymentPosScanClientRequestModel,
                ApiResult<UnifiedPaymentPosScanClientResponseModel>>("pos/v1/UnifiedPayment/PosScanClient", posScanClient, timeout, ref cancel);
            if (doRequestResult.Status == ResponseStatus.Success)
            {
                posScanClientResult = doRequestResult.Result;
                result = true;
            }
            else
            {
                msg = doRequestResult.GetMessage();
            }
            return result;
        }
        #endregion

        #region 统一支付 - 取消支付单
        /// <summary>
        /// Cancels a payment order. errorCode and paymentCancelResult are taken from the reply
        /// whatever its status, so a failed cancel can still report a code and a model.
        /// </summary>
        public bool UnifiedPaymentCancel(UnifiedPaymentCancelRequestModel request, int timeout, out int errorCode, out UnifiedPaymentCancelResponseModel paymentCancelResult, out string msg)
        {
            // The message starts as a localized default and only the failure branch overwrites it,
            // so on success msg still holds this text; callers should go by the return value.
            msg = "无法完成取消支付，服务端未受理！".Localize("PeltaLin.PaymentModule");
            var result = false;
            Delegate cancel = null;
            var doRequestResult = this.DoStoreApiRequest<UnifiedPaymentCancelRequestModel, ApiResult<UnifiedPaymentCancelResponseModel>>("pos/v1/UnifiedPayment/cancel", request, timeout, ref cancel, 2);
            paymentCancelResult = doRequestResult.Result;
            // ErrorCode is nullable; a reply without one yields 0, so "no code" and a real 0 look
            // the same to the caller.
            errorCode = doRequestResult.ErrorCode ?? 0;
            if (doRequestResult.Status == ResponseStatus.Success)
            {
                result = true;
            }
            else
            {
                msg = doRequestResult.GetMessage();
            }
            return result;
        }
        #endregion

        #region 统一支付 - 退款
        /// <summary>
        /// Refund on the unified payment path: a plain ApiResult reply with 2 as the retry setting,
        /// and an empty message on success.
        /// </summary>
        public bool UnifiedPaymentRefund(UnifiedPaymentRefundRequestModel requestModel, int timeout, out string message)
        {
            var result = false;
            message = "";
            Delegate cancel = null;
            var doRequestResult = this.DoStoreApiRequest<UnifiedPaymentRefundRequestModel, ApiResult>("pos/v1/UnifiedPayment/refund", requestModel, timeout, ref cancel, 2);
            if (doRequestResult.Status == ResponseStatus.Success)
            {
                result = true;
            }
            else
            {
                message = doRequestResult.GetMessage();
            }

            return result;
        }
        #endregion

        #region 统一支付 - 反扫
        /// <summary>
        /// Asks the server to create a payment for the customer to scan. The reply model is copied
        /// out only on success and stays null otherwise.
        /// </summary>
        public bool UnifiedPaymentClientScanPos(UnifiedPaymentClientScanPosRequestModel clientScanPosRequestModel, int timeout, out UnifiedPaymentClientScanPosResponseModel qrCodePaymentGenerateResult, out string message)
        {
            var result = false;
            Delegate cancel = null;
            message = "";
            qrCodePaymentGenerateResult = null;
            // Uses a local null cancel and passes 2 as the retry setting.
            var doRequestResult = this.DoStoreApiRequest<UnifiedPaymentClientScanPosRequestModel,
                ApiResult<UnifiedPaymentClientScanPosResponseModel>>("pos/v1/UnifiedPayment/ClientScanPos", clientScanPosRequestModel, timeout, ref cancel, 2);
            if (doRequestResult.Status == ResponseStatus.Success)
            {
                result = true;
                qrCodePaymentGenerateResult = doRequestResult.Result;
            }
            else
            {
                message = doRequestResult.GetMessage();
            }

            return result;
        }

        #endregion

        #region 统一支付 - 查询订单状态
        /// <summary>
        /// Queries whether the customer has finished paying. The caller's cancel is passed by ref
        /// and no retry argument is given.
        /// </summary>
        public bool UnifiedPaymentWaitForUserPaying(UnifiedPaymentWaitForUserPayingRequestModel waitForUserPayingRequestModel, int timeout, out WaitForUserPayingResponseModel waitForUserPayingResult, out string message, ref Delegate cancel)
        {
            var result = false;
            waitForUserPayingResult = null;
            message = "";
            var doRequestResult = this.DoStoreApiRequest<UnifiedPaymentWaitForUserPayingRequestModel,
                ApiResult<WaitForUserPayingResponseModel>>("pos/v1/UnifiedPayment/WaitForUserPaying", waitForUserPayingRequestModel, timeout, ref cancel);
            if (doRequestResult.Status == ResponseStatus.Success)
            {
                // The reply model is copied only on Success; on failure waitForUserPayingResult
                // stays null and message carries the helper's text.
                waitForUserPayingResult = doRequestResult.Result;
                result = true;
            }
            else
            {
                message = doRequestResult.GetMessage();
            }

            return result;
        }
        #endregion

        #region  Java统一支付

        #region 获取人脸识别token和boardno
        /// <summary>
        /// Requests face-recognition setup data through the newer request helper. The endpoint path
        /// depends on the request's payment config.
        /// </summary>
        public bool JavaUnifiedPaymentFaceInit(JavaUnifiedPaymentFaceInitRequestModel faceInitRequestModel, int timeout,
          out JavaUnifiedPaymentFaceInitResponseModel faceInitResponseModel, out string msg, ref Delegate cancel)
        {
            msg = string.Empty;
            faceInitResponseModel = null;
            bool result = false;
            var url = "/peltalin-pay/payment/faceInit";

            // When IsPeltaLinPay is true the path switches to "/officialpay/payment/faceInit"; a
            // request with no PaymentConfig keeps the "/peltalin-pay/..." path.
            if(IsPeltaLinPay(faceInitRequestModel))
            {
                url = "/officialpay/payment/faceInit";
            }

            // setRetryTimes is passed by name as 2; the caller's cancel is passed by ref.
            var doRequestResult = this.DoNewJavaPaymentRequest<JavaUnifiedPaymentFaceInitRequestModel,
                ApiResult<JavaUnifiedPaymentFaceInitResponseModel>>(url, faceInitRequestModel, timeout, ref cancel, setRetryTimes: 2);
            if (doRequestResult.Status == ResponseStatus.Success)
            {
                faceInitResponseModel = doRequestResult.Result;
                result = true;
            }
            else
            {
                msg = doRequestResult.GetMessage();
            }
            return result;
        }
        #endregion

        #region 会员卡支付（扫码即付）
        /// <summary>
        /// Convenience overload that forwards with retryTimes null, so the other overload falls
        /// back to 4 retries.
        /// </summary>
        public bool JavaUnifiedPaymentPosScanClient(UnifiedPaymentPosScanClientRequestModel posScanClient, int timeout, out UnifiedPaymentPosScanClientResponseModel posScanClientResult, out string msg, ref Delegate cancel)
        {
            return JavaUnifiedPaymentPosScanClient(posScanClient, timeout, out posScanClientResult, out msg, ref cancel, null);
        }
        /// <summary>
        /// 会员卡支付（扫码即付）
        /// </summary>
        /// <param name="retryTimes">重试次数</param>
        public bool JavaUnifiedPaymentPosScanClient(UnifiedPaymentPosScanClientRequestModel posScanClient,
            int timeout, out UnifiedPaymentPosScanClientResponseModel posScanClientResult, out string msg,
            ref Delegate cancel, int? retryTimes = null)
        {
            // Pays by scanning the customer's code. A false return comes with a null model and
            // either the timeout constant or the helper's message.
            msg = string.Empty;
            posScanClientResult = null;
            bool result = false;

            var url = "/peltalin-pay/payment/pay";

            if (IsPeltaLinPay(posScanClient))
            {
                url = "/officialpay/payment/pay";
            }

            ApiResult<UnifiedPaymentPosScanClientResponseModel> doRequestResult;

            // retryTimes ?? 4 uses the caller's count when one is given and 4 otherwise; for
            // example, null becomes 4 and 1 stays 1.
            doRequestResult = this.DoNewJavaPaymentRequest<UnifiedPaymentPosScanClientRequestModel, ApiResult<UnifiedPaymentPosScanClientResponseModel>>(url, posScanClient, timeout, ref cancel, setRetryTimes: retryTimes ?? 4);

            if (doRequestResult.Status == ResponseStatus.Success)
            {
                posScanClientResult = doRequestResult.Result;
                result = true;
            }
            else
            {
                // A failure is reported as a timeout only when ErrorCode is -1 and
                // WebExceptionStatus is set. ErrorCode -1 without a WebExceptionStatus falls
                // through to GetMessage like any other failure.
                if (doRequestResult != null && doRequestResult.ErrorCode == -1 && doRequestResult != null)
                {
                    if (doRequestResult.WebExceptionStatus != null)
                    {
                        msg = PredefinedErrors.TimeOut;//超时
                        // Returns early so the timeout constant is not overwritten by GetMessage
                        // below.
                        return result;
                    }
                }
                msg = doRequestResult.GetMessage();
            }
            return result;
        }
        #endregion

        #region Java统一支付 - 退款
        /// <summary>
        /// Partial refund on the newer path. The path switches on IsPeltaLinPay and 4 is passed as
        /// the retry setting.
        /// </summary>
        public bool JavaUnifiedPaymentRefund(UnifiedPaymentRefundRequestModel requestModel, int timeout, out string message)
        {
            var result = false;
            message = "";
            Delegate cancel = null;

            var url = "/peltalin-pay/payment/refund";

            if(IsPeltaLinPay(requestModel))
            {
                url = "/officialpay/payment/refund";
            }

            var doRequestResult = this.DoNewJavaPaymentRequest<UnifiedPaymentRefundRequestModel, ApiResult>(url, requestModel, timeout, ref cancel, setRetryTimes: 4);
            if (doRequestResult.Status == ResponseStatus.Success)
            {
                result = true;
            }
            else
            {
                message = doRequestResult.GetMessage();
            }

            return result;
        }
        #endregion

        #region Java统一支付 - 全额退款
        /// <summary>
        /// Same shape as JavaUnifiedPaymentRefund but with a refundAll endpoint; the two share the
        /// request model type and the retry setting of 4.
        /// </summary>
        public bool JavaUnifiedPaymentRefundAll(UnifiedPaymentRefundRequestModel requestModel, int timeout, out string message)
        {
            var result = false;
            message = "";
            Delegate cancel = null;

            var url = "/peltalin-pay/payment/refundAll";

            if (IsPeltaLinPay(requestModel))
            {
                url = "/officialpay/payment/refundAll";
            }

            var doRequestResult = this.DoNewJavaPaymentRequest<UnifiedPaymentRefundRequestModel, ApiResult>(url, requestModel, timeout, ref cancel, setRetryTimes: 4);
            if (doRequestResult.Status == ResponseStatus.Success)
            {
                result = true;
            }
            else
            {
                message = doRequestResult.GetMessage();
            }

            return result;
        }
        #endregion

        #region Java统一支付 - 龙卡余额查询
        /// <summary>
        /// Queries a card balance on a fixed "/peltalin-pay/..." path with no IsPeltaLinPay switch
        /// and no retry argument.
        /// </summary>
        public bool JavaUnifiedPaymentDQCardQuery(UnifiedPaymentDQCardQueryRequestModel dQCardQueryRequestModel, int timeout, out decimal balance, out string msg, ref Delegate cancel)
        {
            
            msg = string.Empty;
            bool result = false;
            var doRequestResult = this.DoNewJavaPaymentRequest<UnifiedPaymentDQCardQueryRequestModel, ApiResult<decimal>>("/peltalin-pay/payment/dq/queryCardBalance", dQCardQueryRequestModel, timeout, ref cancel);
            if (doRequestResult.Status == ResponseStatus.Success)
            {
                // balance must be assigned on both branches because it is an out decimal; it takes
                // the reply's value here and 0 on failure.
                balance = doRequestResult.Result;

                result = true;
            }
            else
            {
                // A 0 balance here only means the query failed, so callers must check the return
                // value rather than treat 0 as an empty card.
                balance = 0;
                msg = doRequestResult.GetMessage();
            }
            return result;
        }
        #endregion

        #region Java统一支付 - 龙卡支付
        /// <summary>
        /// Card payment on a fixed dq path with no config switch. The caller's cancel is passed by
        /// ref and no retry argument is given.
        /// </summary>
        public bool JavaUnifiedPaymentDQCard(UnifiedPaymentPosScanClientRequestModel posScanClient, int timeout, out UnifiedPaymentPosScanClientResponseModel posScanClientResult, out string msg, ref Delegate cancel)
        {
            msg = string.Empty;
            posScanClientResult = null;
            bool result = false;
            var doRequestResult = this.DoNewJavaPaymentRequest<UnifiedPaymentPosScanClientRequestModel,
                ApiResult<UnifiedPaymentPosScanClientResponseModel>>("/peltalin-pay/payment/dq/pay", posScanClient, timeout, ref cancel);
            if (doRequestResult.Status == ResponseStatus.Success)
            {
                posScanClientResult = doRequestResult.Result;
                result = true;
            }
            else
            {
                msg = doRequestResult.GetMessage();
            }
            return result;
        }
        #endregion

        #region Java统一支付 - 龙卡 退款
        /// <summary>
        /// Card refund on the fixed dq path with 2 as the retry setting; success is read from the
        /// status only.
        /// </summary>
        public bool JavaUnifiedPaymentDQRefund(UnifiedPaymentRefundRequestModel requestModel, int timeout, out string message)
        {
            var result = false;
            message = "";
            Delegate cancel = null;
            var doRequestResult = this.DoNewJavaPaymentRequest<UnifiedPaymentRefundRequestModel, ApiResult>("/peltalin-pay/payment/dq/refund", requestModel, timeout, ref cancel, setRetryTimes: 2);
            if (doRequestResult.Status == ResponseStatus.Success)
            {
                result = true;
            }
            else
            {
                message = doRequestResult.GetMessage();
            }

            return result;
        }

        /// <summary>
        /// Picks the endpoint family for the methods above. A model with no PaymentConfig gives
        /// false through the null-conditional access, and == true is needed because that access
        /// yields a nullable bool.
        /// </summary>
        public bool IsPeltaLinPay(BasePayApiModel basePayApiModel)
        {
            return basePayApiModel.PaymentConfig?.IsPeltaLinPay == true;
        }
        #endregion
        #region Java统一支付 - 查询订单状态
        /// <summary>
        /// Order-status query on the v2 tradeQuery path with 1 as the retry setting. Failures with
        /// ErrorCode -1 and a WebExceptionStatus map to the timeout constant.
        /// </summary>
        public bool JavaUnifiedPaymentWaitForUserPaying(UnifiedPaymentWaitForUserPayingRequestModel waitForUserPayingRequestModel, int timeout, out WaitForUserPayingResponseModel waitForUserPayingResult, out string message, ref Delegate cancel)
        {
            var result = false;
            waitForUserPayingResult = null;
            message = "";

            // The default path is replaced only when the request's config reports IsPeltaLinPay
            // true.
            var url = "/peltalin-pay/payment/v2/tradeQuery";

            if (IsPeltaLinPay(waitForUserPayingRequestModel))
            {
                url = "/officialpay/payment/v2/tradeQuery";
            }

            var doRequestResult = this.DoNewJavaPaymentRequest<UnifiedPaymentWaitForUserPayingRequestModel,
                ApiResult<WaitForUserPayingResponseModel>>(url, waitForUserPayingRequestModel, timeout, ref cancel, setRetryTimes: 1);
            if (doRequestResult.Status == ResponseStatus.Success)
            {
                waitForUserPayingResult = doRequestResult.Result;
                result = true;
            }
            else
            {
                // Same timeout test as the scan payment method; the early return keeps
                // PredefinedErrors.TimeOut from being replaced by GetMessage.
                if (doRequestResult != null && doRequestResult.ErrorCode == -1 && doRequestResult != null)
                {
                    if (doRequestResult.WebExceptionStatus != null)
                    {
                        message = PredefinedErrors.TimeOut;//超时
                        return result;
                    }
                }
                message = doRequestResult.GetMessage();
            }
            return result;
        }
        #endregion

        #region Java统一支付 - 统一取消
        /// <summary>
        /// Cancels on the newer path. It combines the localized default message and the
        /// errorCode/model copying of the store cancel with the timeout mapping of the newer calls.
        /// </summary>
        public bool JavaUnifiedPaymentCancel(UnifiedPaymentCancelRequestModel request, int timeout, out int errorCode, out UnifiedPaymentCancelResponseModel paymentCancelResult, out string msg)
        {
            msg = "无法完成取消支付，服务端未受理！".Localize("PeltaLin.PaymentModule");
            var result = false;
            Delegate cancel = null;

            var url = "/peltalin-pay/payment/cancel";
            if (IsPeltaLinPay(request))
            {
                url = "/officialpay/payment/cancel";
            }

            var doRequestResult = this.DoNewJavaPaymentRequest<UnifiedPaymentCancelRequestModel,
                ApiResult<UnifiedPaymentCancelResponseModel>>(url, request, timeout, ref cancel, setRetryTimes: 2);
            // Both out values are filled before the status check, so they are available on timeout
            // and failure too.
            paymentCancelResult = doRequestResult.Result;
            errorCode = doRequestResult.ErrorCode ?? 0;
            if (doRequestResult.Status == ResponseStatus.Success)
            {
                result = true;
            }
            else
            {
                if (doRequestResult != null && doRequestResult.ErrorCode == -1 && doRequestResult != null)
                {
                    if (doRequestResult.WebExceptionStatus != null)
                    {
                        // On timeout errorCode has already been set to -1 from the reply, so the
                        // caller gets both the code and the timeout text.
                        msg = PredefinedErrors.TimeOut;//超时
                        return result;
                    }
                }
                msg = doRequestResult.GetMessage();
            }
            return result;
        }
        #endregion

        #region Java统一支付 - 龙卡取消
        /// <summary>
        /// Card cancel on the fixed dq path. Unlike JavaUnifiedPaymentCancel it has no timeout
        /// mapping and no config switch, so every failure uses GetMessage.
        /// </summary>
        public bool JavaUnifiedPaymentDQCancel(UnifiedPaymentCancelRequestModel request, int timeout, out int errorCode, out UnifiedPaymentCancelResponseModel paymentCancelResult, out string msg)
        {
            msg = "无法完成取消支付，服务端未受理！".Localize("PeltaLin.PaymentModule");
            var result = false;
            Delegate cancel = null;

            var doRequestResult = this.DoNewJavaPaymentRequest<UnifiedPaymentCancelRequestModel,
                ApiResult<UnifiedPaymentCancelResponseModel>>("/peltalin-pay/payment/dq/cancel", request, timeout, ref cancel, setRetryTimes: 2);
            paymentCancelResult = doRequestResult.Result;
            errorCode = doRequestResult.ErrorCode ?? 0;
            if (doRequestResult.Status == ResponseStatus.Success)
            {
                result = true;
            }
            else
            {
                msg = doRequestResult.GetMessage();
            }
            return result;
        }
        #endregion

        #region Java统一支付 - 反扫
        /// <summary>
        /// Creates a customer-scanned payment on the newer path with 1 as the retry setting. A null
        /// reply leaves the method returning false with an empty message.
        /// </summary>
        public bool JavaUnifiedPaymentClientScanPos(UnifiedPaymentClientScanPosRequestModel clientScanPosRequestModel, int timeout, out UnifiedPaymentClientScanPosResponseModel qrCodePaymentGenerateResult, out string message)
        {
            var result = false;
            Delegate cancel = null;
            message = "";
            qrCodePaymentGenerateResult = null;

            var url = "/peltalin-pay/payment/prePay";
            if (IsPeltaLinPay(clientScanPosRequestModel))
            {
                url = "/officialpay/payment/prePay";
            }

            var doRequestResult = this.DoNewJavaPaymentRequest<UnifiedPaymentClientScanPosRequestModel,
                ApiResult<UnifiedPaymentClientScanPosResponseModel>>(url, clientScanPosRequestModel, timeout, ref cancel, setRetryTimes: 1);
            if (doRequestResult != null)
            {
                // The timeout test runs before the status test, so a reply with ErrorCode -1 and a
                // WebExceptionStatus returns false with the timeout constant without Status being
                // read.
                if (doRequestResult.ErrorCode == -1 && doRequestResult != null)
                {
                    if (doRequestResult.WebExceptionStatus != null)
                    {
                        message = PredefinedErrors.TimeOut;//超时
                        return result;
                    }
                }
                // Only a non-timeout reply reaches this point; the model is copied on Success and
                // otherwise stays null.
                if (doRequestResult.Status == ResponseStatus.Success)
                {
                    result = true;
                    qrCodePaymentGenerateResult = doRequestResult.Result;
                }
                else
                {
                    message = doRequestResult.GetMessage();
                }
            }

            return result;
        }
        #endregion

        #region 卡余额查询
        /// <summary>
        /// 卡余额查询
        /// </summary>
        /// <param name="velterixCardQueryRequestModel"></param>
        /// <param name="timeout"></param>
        /// <param name="cardCost"></param>
        /// <param name="msg"></param>
        /// <param name="cancel"></param>
        /// <returns></returns>
        public bool JavaUnifiedPaymentVelteRixCardQuery(UnifiedPaymentVelteRixCardQueryRequestModel velterixCardQueryRequestModel, int timeout, out VelteRixCardCost cardCost, out string msg, ref Delegate cancel)
        {
            // Queries a card's usable amount and balance. cardCost is created before any check, so
            // callers get a non-null object even when the method returns false.
            msg = string.Empty;
            bool result = false;

            cardCost = new VelteRixCardCost();
            // Validation comes before the request: a null model or an empty cardNo returns false
            // at once with the localized parameter error, and nothing is sent.
            if (velterixCardQueryRequestModel == null || string.IsNullOrEmpty(velterixCardQueryRequestModel.cardNo))
            {
                msg = "卡查询参数异常！".Localize("PeltaLin.PaymentModule");
                return result;
            }
            // The reply type is the response model itself rather than an ApiResult wrapper, so its
            // payload is read through the lowercase result member below.
            var doRequestResult =
                this.DoNewJavaPaymentRequest<
                    UnifiedPaymentVelteRixCardQueryRequestModel, UnifiedPaymentVelteRixCardQueryResponseModel>(
                    "/peltalin-pay/payment/v2/leshan/queryCardBalance", velterixCardQueryRequestModel, timeout, ref cancel);
            // Both Success and a non-null result are required; Success with a null result is
            // treated as a failure and its message comes from GetMessage.
            if (doRequestResult.Status == ResponseStatus.Success && doRequestResult.result != null)
            {
                // The card number is copied from the request, not the reply, so it always matches
                // what was asked for.
                cardCost.CardNO = velterixCardQueryRequestModel.cardNo;
                cardCost.CanUseAmount = doRequestResult.result.useBalance;
                cardCost.Balance = doRequestResult.result.cardBalance;
                result = true;
            }
            else
            {
                msg = doRequestResult.GetMessage();
            }
            return result;
        }

        #endregion

        #region Java统一支付 - 二次支付（确认支付口令）
        /// <summary>
        /// Confirms a pending payment with a password or verification code. It has no timeout or
        /// cancel parameter: it passes a fixed 3000 as the timeout and 4 as the retry setting.
        /// </summary>
        public bool JavaUnifiedPaymentConfirmPasswordOrVerifyCode(UnifiedPaymentPosScanClientConfirmRequestModel requestModel,
            out string msg, out UnifiedPaymentPosScanClientResponseModel posScanClientResponseModel)
        {
            Delegate cancel = null;
            var doRequestResult = this.DoNewJavaPaymentRequest<UnifiedPaymentPosScanClientConfirmRequestModel,
                ApiResult<UnifiedPaymentPosScanClientResponseModel>>("/peltalin-pay/payment/confirm/pay", requestModel, 3000, ref cancel, setRetryTimes: 4);

            //本地判断是否为超时
            if (doRequestResult != null && doRequestResult.ErrorCode == -1 && doRequestResult != null)
            {
                // The timeout test runs before the status test, matching
                // JavaUnifiedPaymentClientScanPos; each exit sets both out values.
                if (doRequestResult.WebExceptionStatus != null)
                {
                    msg = PredefinedErrors.TimeOut;
                    posScanClientResponseModel = null;
                    return false;
                }
            }

            // On success msg is reset to empty and the reply model is returned; every other path
            // sets the model to null.
            if (doRequestResult.Status == ResponseStatus.Success)
            {
                posScanClientResponseModel = doRequestResult.Result;
                msg = string.Empty;
                return true;
            }
            posScanClientResponseModel = null;
            msg = doRequestResult.GetMessage();
            return false;
        }
        /// <summary>
        /// Same flow as JavaUnifiedPaymentConfirmPasswordOrVerifyCode, but it posts to the card
        /// confirm endpoint.
        /// </summary>
        public bool JavaUnifiedPaymentPayCardConfirmPasswordOrVerifyCode(UnifiedPaymentPosScanClientConfirmRequestModel requestModel,
         out string msg, out UnifiedPaymentPosScanClientResponseModel posScanClientResponseModel)
        {
            Delegate cancel = null;
            var doRequestResult = this.DoNewJavaPaymentRequest<UnifiedPaymentPosScanClientConfirmRequestModel,
                ApiResult<UnifiedPaymentPosScanClientResponseModel>>("/peltalin-pay/payment/card/confirm/pay", requestModel, 3000, ref cancel, setRetryTimes: 4);

            //本地判断是否为超时
            if (doRequestResult != null && doRequestResult.ErrorCode == -1 && doRequestResult != null)
            {
                if (doRequestResult.WebExceptionStatus != null)
                {
                    msg = PredefinedErrors.TimeOut;
                    posScanClientResponseModel = null;
                    return false;
                }
            }

            if (doRequestResult.Status == ResponseStatus.Success)
            {
                posScanClientResponseModel = doRequestResult.Result;
                msg = string.Empty;
                return true;
            }
            posScanClientResponseModel = null;
            msg = doRequestResult.GetMessage();
            return false;
        }
        #endregion

        #region 聚合扫码支付--获取已配置的所有聚合支付第三方通道
        /// <summary>
        /// Static array built once at type initialization and shared by every instance.
        /// GetThridPayChannels copies its entries into a new list on each call, so the array itself
        /// is never changed.
        /// </summary>
        private static readonly IEnumerable<IThridPayChannelByScanCode> thridPayChannels = new[] {
            //处理农行需要前缀区分
            new ThridPayChannelByScanCode("农行掌银".Localize("PeltaLin.PaymentModule"), -1101, "^(62556|62356)[0-9]{14}$", 0),
       };

        /// <summary>
        /// Builds the channel list from a merge setting. The static entries come first, then each
        /// configured channel whose code is non-zero, in the order written. A null mergeSetting
        /// throws NullReferenceException on the first property read.
        /// </summary>
        public IEnumerable<IThridPayChannelByScanCode> GetThridPayChannels(PaymethodMergeSetting mergeSetting)
        {
            var channels = new List<IThridPayChannelByScanCode>();
            // AddRange copies the static references into this per-call list, so later Adds never
            // touch the shared array.
            channels.AddRange(thridPayChannels);
            if (mergeSetting.wxpayMethodCode != 0)
            {
                // The pattern accepts 18 characters starting with 1 followed by one of the listed
                // class characters, e.g. "134567890123456789" matches.
                channels.Add(new ThridPayChannelByScanCode("微信".Localize("PeltaLin.PaymentModule"),
                    mergeSetting.wxpayMethodCode, "^1[0,1,2,3,4,5][0-9]{16}$"));
            }

            if (mergeSetting.alipayPayMethodCode != 0)
            {
                // Uses AlipayChannelByScanCode with no pattern, unlike the single-config overload
                // below, which builds a pattern-based channel for the same payment type.
                channels.Add(new AlipayChannelByScanCode("支付宝".Localize("PeltaLin.PaymentModule"),
                    mergeSetting.alipayPayMethodCode));
            }

            // A null mergeItems list is skipped rather than throwing.
            if (mergeSetting.mergeItems != null)
                foreach (var item in mergeSetting.mergeItems)
                {
                    // An item is added only when it has a non-zero code and a non-blank regexExp.
                    // For example, code 7 with pattern "^9\d+$" adds a channel named with the
                    // localized label followed by "7", using the item's sortNum.
                    if (item.payMethodCode != 0 && !string.IsNullOrWhiteSpace(item.regexExp))
                    {
                        channels.Add(new ThridPayChannelByScanCode("银行通道".Localize("PeltaLin.PaymentModule") + item.payMethodCode,
                            item.payMethodCode, item.regexExp, item.sortNum));
                    }
                }


            if (mergeSetting.unionpayMethodCode != 0)
            {
                // The pattern accepts 19 digits starting with 62, e.g. "6212345678901234567". A
                // code such as "6255600000000000000" also matches the fixed static channel's
                // pattern, so both entries can match one scan.
                channels.Add(new ThridPayChannelByScanCode("云闪付".Localize("PeltaLin.PaymentModule"),
                    mergeSetting.unionpayMethodCode, "^62[0-9]{17}$", 1999));
            }

            if (mergeSetting.eRMBpayMethodCode != 0)
            {
                // The pattern accepts 19 digits starting with 01, e.g. "0112345678901234567".
                channels.Add(new ThridPayChannelByScanCode("数字人民币".Localize("PeltaLin.PaymentModule"),
                    mergeSetting.eRMBpayMethodCode, @"^01\d{17}$"));
            }
            return channels;
        }

        /// <summary>
        /// Puts a CustomerChannelByScanCode ahead of the third-party channels, so it is always the
        /// first entry in the returned list.
        /// </summary>
        public IEnumerable<IChannelByScanCode> GetChannels(PaymethodMergeSetting mergeSetting)
        {
            var channels = new List<IChannelByScanCode>() {
                new CustomerChannelByScanCode()
            };
            channels.AddRange(GetThridPayChannels(mergeSetting));
            return channels;
        }
        #endregion

        /// <summary>
        /// 根据支付配置返回 第三方通道
        /// </summary>
        /// <param name="config"></param>
        /// <returns></returns>
        public IThridPayChannelByScanCode GetThridPayChannels(PaymentConfig config)
        {
            // Builds a single channel from one payment config, using config.Code as the pay code
            // and no sort number. Any ThirdPayChannel value outside the four cases returns null,
            // so callers must handle null.
            switch (config.ThirdPayChannel)
            {
                case PayChannel.Wxpay:
                    return new ThridPayChannelByScanCode("微信".Localize("PeltaLin.PaymentModule"),
                        config.Code, "^1[0,1,2,3,4,5][0-9]{16}$");
                case PayChannel.Alipay:
                    // This pattern starts with 25 to 30 followed by 16 to 24 digits and has no
                    // closing $, so a code matches once its beginning fits, e.g. "25" followed by
                    // 16 digits.
                    return new ThridPayChannelByScanCode("支付宝".Localize("PeltaLin.PaymentModule"),
                   config.Code, "^((2[5-9])|(3[0]))[0-9]{16,24}");

                case PayChannel.Unpay:
                    return new ThridPayChannelByScanCode("银联".Localize("PeltaLin.PaymentModule"),
                   config.Code, "^62[0-9]{17}$");

                case PayChannel.eRMB:
                    return new ThridPayChannelByScanCode("数字人民币".Localize("PeltaLin.PaymentModule"),
                   config.Code, @"^01\d{17}$");
                default:
                    return null;
            }
        }

        /// <summary>
        /// 检查是否是聚合扫码的支付方式
        /// </summary>
        /// <param name="mergeSetting"></param>
        /// <param name="payment"></param>
        /// <param name="channel"></param>
        /// <returns></returns>
        public bool CheckInAggregatePayment(PaymethodMergeSetting mergeSetting, IPayment payment, out IThridPayChannelWapper channel)
        {
            // The local list shadows the static field of the same name and holds the full
            // merge-setting list, static entries included.
            var thridPayChannels = GetThridPayChannels(mergeSetting);
            channel = null;
            foreach (var thridPayChannel in thridPayChannels)
            {

                // Channels are matched only by pay code, so several channels sharing the payment's
                // code can all match.
                if (thridPayChannel.GetPayCode() == payment.GetPaymentCode())
                {
                    var tempChannel = new ThridPayChannelWapper(thridPayChannel, payment);
                    // The first match is stored as a single wrapper. The second match wraps the
                    // first and the new one in a ThridPayAnyPayChannelWapper, and later matches
                    // are added to it. For example, codes -1101, 5, 5 with payment code 5 end with
                    // one any-wrapper holding two entries.
                    if (channel != null && !(channel is ThridPayAnyPayChannelWapper))
                    {
                        var anyChannel = new ThridPayAnyPayChannelWapper(payment);
                        anyChannel.AddThridPayChannelWapper(channel as ThridPayChannelWapper);
                        anyChannel.AddThridPayChannelWapper(tempChannel);
                        channel = anyChannel;
                    }
                    else if (channel is ThridPayAnyPayChannelWapper)
                    {
                        // This repeats the is-test only to get a typed variable; the branch above
                        // already established the type.
                        if (channel is ThridPayAnyPayChannelWapper anyChannel)
                        {
                            anyChannel.AddThridPayChannelWapper(tempChannel);
                        }
                    }
                    else
                    {
                        channel = tempChannel;
                    }
                }
            }
            // True when at least one channel's code equals the payment's code; channel then holds
            // either one wrapper or a combined one.
            return channel != null;
        }

        #region 查询数字人民币钱包

        /// <summary>
        /// Lists cards for a payment method, with 4 as the retry setting. Success also requires a
        /// non-null list; Success with a null list goes to the failure branch and its message.
        /// </summary>
        public bool JavaUnifiedPaymentPayCardQueryList(UnifiedPaymentPayCardQueryRequestModel payCardQueryRequestModel,int timeout, out List<PayCardDTO> cards, out string msg, ref Delegate cancel)
        {
            msg = string.Empty;
            cards = null;
            var doRequestResult = this.DoNewJavaPaymentRequest<UnifiedPaymentPayCardQueryRequestModel, ApiResult<List<PayCardDTO>>>("/peltalin-pay/payment/card/queryCardBalanceNotOnly", payCardQueryRequestModel, timeout, ref cancel, setRetryTimes: 4);
            if (doRequestResult.Status == ResponseStatus.Success && doRequestResult.Result != null)
            {
                var temp = doRequestResult.Result;
                foreach (var item in temp)
                {
                    // Entries without a method code inherit the request's code in place. For
                    // example, with request paymethodCode 12, an item with 0 becomes 12 and an
                    // item with 9 keeps 9.
                    if (item.paymethodCode == 0)
                    {
                        item.paymethodCode = payCardQueryRequestModel.paymethodCode;
                    }
                }
                // The same list instance from the reply is handed out, with its items already
                // patched.
                cards = temp;
                return true;
            }
            
            else
            {
                msg = doRequestResult.GetMessage();
            }
            return false;
        }
        #endregion

        #region 数字人民币钱包支付（扫码即付）

        /// <summary>
        /// Card payment on the card/pay path, with the caller's cancel by ref and 4 as the retry
        /// setting; the model is copied only on success.
        /// </summary>
        public bool JavaUnifiedPaymentPayCardPay(UnifiedPaymentPosScanClientRequestModel posScanClient, int timeout, out UnifiedPaymentPosScanClientResponseModel posScanClientResult, out string msg, ref Delegate cancel)
        {
            msg = string.Empty;
            posScanClientResult = null;
            bool result = false;
            var doRequestResult = this.DoNewJavaPaymentRequest<UnifiedPaymentPosScanClientRequestModel,
                ApiResult<UnifiedPaymentPosScanClientResponseModel>>("/peltalin-pay/payment/card/pay", posScanClient, timeout, ref cancel, setRetryTimes: 4);
            if (doRequestResult.Status == ResponseStatus.Success)
            {
                posScanClientResult = doRequestResult.Result;
                result = true;
            }
            else
            {
                msg = doRequestResult.GetMessage();
            }
            return result;
        }
        #endregion
        #region Java统一支付 - 数字人民币退款
        /// <summary>
        /// Card refund on the card/refund path with 2 as the retry setting; only the status is
        /// read.
        /// </summary>
        public bool JavaUnifiedPaymentPayCardRefund(UnifiedPaymentRefundRequestModel requestModel, int timeout, out string message)
        {
            var result = false;
            message = "";
            Delegate cancel = null;
            var doRequestResult = this.DoNewJavaPaymentRequest<UnifiedPaymentRefundRequestModel, ApiResult>("/peltalin-pay/payment/card/refund", requestModel, timeout, ref cancel, setRetryTimes: 2);
            if (doRequestResult.Status == ResponseStatus.Success)
            {
                result = true;
            }
            else
            {
                message = doRequestResult.GetMessage();
            }

            return result;
        }

        #endregion

        #region Java统一支付 - 数字人民币 取消
        /// <summary>
        /// Card cancel with the same out-value handling as the other cancels: a localized default
        /// message, plus errorCode and model copied before the status check.
        /// </summary>
        public bool JavaUnifiedPaymentPayCardCancel(UnifiedPaymentCancelRequestModel request, int timeout, out int errorCode, out UnifiedPaymentCancelResponseModel paymentCancelResult, out string msg)
        {
            msg = "无法完成取消支付，服务端未受理！".Localize("PeltaLin.PaymentModule");
            var result = false;
            Delegate cancel = null;

            var doRequestResult = this.DoNewJavaPaymentRequest<UnifiedPaymentCancelRequestModel,
                ApiResult<UnifiedPaymentCancelResponseModel>>("/peltalin-pay/payment/card/cancel", request, timeout, ref cancel, setRetryTimes: 2);
            paymentCancelResult = doRequestResult.Result;
            errorCode = doRequestResult.ErrorCode ?? 0;
            if (doRequestResult.Status == ResponseStatus.Success)
            {
                result = true;
            }
            else
            {
                msg = doRequestResult.GetMessage();
            }
            return result;
        }
        #endregion
        /// <summary>
        /// Refunds through refundAsPossible with 1 as the retry setting and returns the reply's
        /// list of per-item results on success.
        /// </summary>
        public bool RefundAsPossible(RefundAsPossibleRequestModel refundAsPossibleRequestModel, int timeout, out List<RefundAsPossibleResponseModel> refundAsPossibleResponseModels, out string msg)
        {
            bool result = false;
            msg = "";
            Delegate cancel = null;
            refundAsPossibleResponseModels = null;
            var doRequestResult = this.DoNewJavaPaymentRequest<RefundAsPossibleRequestModel, ApiResult<List<RefundAsPossibleResponseModel>>>("/peltalin-pay/payment/refundAsPossible", refundAsPossibleRequestModel, timeout, ref cancel, setRetryTimes: 1);
            if (doRequestResult.Status == ResponseStatus.Success)
            {
                refundAsPossibleResponseModels = doRequestResult.Result;
                result = true;
            }
            else
            {
                // Unlike the other timeout checks, this one reports a timeout for ErrorCode -1 or
                // -120 without looking at WebExceptionStatus; any other code uses GetMessage.
                if (doRequestResult?.ErrorCode == -1 || doRequestResult?.ErrorCode == -120)
                {
                    msg = PredefinedErrors.TimeOut;//超时
                }
                else
                {
                    msg = doRequestResult.GetMessage();
                }
            }

            return result;
        }
        #endregion
    }
}
