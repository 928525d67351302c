/*
 * Wraps four member-payment calls (pay, cancel, query and refund). Each one posts its request
 * model to its own path through the DoNewJavaPaymentRequest helper and unpacks an ApiResult of the
 * matching response model. Every method throws on a null request. It returns true only when a
 * result came back with ResponseStatus.Success, and in that case it fills its out result from
 * result.Result. On failure the out result stays null, and msg holds either the predefined timeout
 * text or the result's message. The class holds no fields, so the calls share no state and can be
 * made in any order.
 */
using System;
using System.Net;
using PeltaLin.Domain;
using PeltaLin.Domain.Services;
using PeltaLin.Domain.Objects;
using PeltaLin.Persistence;
using PeltaLin.Infrastructure;

namespace PeltaLin.PaymentModule.Implementations
{
    class MemberPayService : IBaseServices
    {
        /// <summary>
        /// Pay calls the helper without setRetryTimes, so the helper's own default retry count
        /// applies. Cancel, Query and Refund each pass 2 explicitly.
        /// </summary>
        public bool Pay(MemberPayRequestModel request, int timeout, out MemberPayResponseModel payResult, out string msg)
        {
            if (request == null) throw new ArgumentNullException(nameof(request));

            // Both out parameters are assigned before the call, so they have defined values on
            // every return path; msg stays empty when the call succeeds.
            msg = string.Empty;
            var success = false;
            // Starts null and is handed by reference to the helper's cancel parameter.
            var onNotifyConnectionError = null as Delegate;
            payResult = null;
            var result = this.DoNewJavaPaymentRequest<MemberPayRequestModel, ApiResult<MemberPayResponseModel>>(
                "/peltalin-pay/v2/member/memberPay",
                request, 
                timeout, 
                cancel: ref onNotifyConnectionError);

            if (result != null && result.Status == ResponseStatus.Success)
            {
                payResult = result?.Result;
                success = true;
            }
            else
            {
                // The timeout text is chosen only when the helper reports error code -1 together
                // with a non-null web exception status. Any other failure, including a rejection
                // from the server, takes the message path below.
                if (result != null && result.ErrorCode == -1 && result?.WebExceptionStatus != null)
                {
                    msg = PredefinedErrors.TimeOut;
                }
                else
                {
                    // GetMessage supplies the result's own text. The localized fallback is used
                    // when there is no result at all or when GetMessage yields null.
                    msg = result?.GetMessage() ?? "支付失败！".Localize("PeltaLin.PaymentModule");
                }
            }

            return success;
        }

        public bool Cancel(MemberPayCancelRequestModel request, int timeout, out MemberPayCancelResponseModel cancelResult, out string msg)
        {
            if (request == null) throw new ArgumentNullException(nameof(request));

            msg = string.Empty;
            var success = false;
            var onNotifyConnectionError = null as Delegate;
            cancelResult = null;
            var result = this.DoNewJavaPaymentRequest<MemberPayCancelRequestModel, ApiResult<MemberPayCancelResponseModel>>(
                "/peltalin-pay/v2/member/memberPayCancel",
                request,
                timeout,
                cancel: ref onNotifyConnectionError,
                setRetryTimes: 2);

            if (result != null && result.Status == ResponseStatus.Success)
            {
                cancelResult = result?.Result;
                success = true;
            }
            else
            {
                // Cancel has no timeout branch, so a network failure and a server rejection both
                // surface as the result's message or the localized fallback.
                msg = result?.GetMessage() ?? "取消失败！".Localize("PeltaLin.PaymentModule");
            }

            return success;
        }

        public bool Query(MemberPayQueryRequestModel request, int timeout, out MemberPayQueryResponseModel queryResult, out string msg)
        {
            if (request == null) throw new ArgumentNullException(nameof(request));

            msg = string.Empty;
            var success = false;
            var onNotifyConnectionError = null as Delegate;
            queryResult = null;
            var result = this.DoNewJavaPaymentRequest<MemberPayQueryRequestModel, ApiResult<MemberPayQueryResponseModel>>(
                "/peltalin-pay/v2/member/memberPayQuery",
                request,
                timeout,
                cancel: ref onNotifyConnectionError,
                 setRetryTimes: 2);


            if (result != null && result.Status == ResponseStatus.Success)
            {
                queryResult = result?.Result;
                success = true;
            }
            else if (result != null && (result.WebExceptionStatus == WebExceptionStatus.ConnectFailure || 
                result.WebExceptionStatus == WebExceptionStatus.ConnectionClosed ||
                result.WebExceptionStatus == WebExceptionStatus.NameResolutionFailure ||
                result.WebExceptionStatus == WebExceptionStatus.Timeout ||
                result.WebExceptionStatus == WebExceptionStatus.Pending || 
                result.WebExceptionStatus == WebExceptionStatus.ReceiveFailure ||
                result.WebExceptionStatus == WebExceptionStatus.SendFailure))
            {
                // Seven transport-level statuses all map to the timeout text: connect failure,
                // closed connection, name resolution failure, timeout, pending, receive failure
                // and send failure. Query tests the status values directly, whereas Pay tests for
                // error code -1.
                msg = PredefinedErrors.TimeOut;
            }
            else
            {
                msg = result?.GetMessage() ?? "查询失败！".Localize("PeltaLin.PaymentModule");
            }

            return success;
        }

        /// <summary>
        /// Success is decided only by the Ok status; refundResult is read from the response on
        /// success and stays null on failure.
        /// </summary>
        public bool Refund(MemberPayRefundRequestModel request, int timeout, out MemberPayRefundResponseModel refundResult, out string msg)
        {
            if (request == null) throw new ArgumentNullException(nameof(request));

            msg = string.Empty;
            var success = false;
            var onNotifyConnectionError = null as Delegate;
            refundResult = null;
            var result = this.DoNewJavaPaymentRequest<MemberPayRefundRequestModel, ApiResult<MemberPayRefundResponseModel>>(
                "/peltalin-pay/v2/member/memberPayRefund",
                request,
                timeout,
                cancel: ref onNotifyConnectionError,
                setRetryTimes: 2);

            if (result != null && result.Status == ResponseStatus.Success)
            {
                refundResult = result?.Result;
                success = true;
            }
            else
            {
                msg = result?.GetMessage() ?? "退款失败！".Localize("PeltaLin.PaymentModule");
            }

            return success;
        }
    }

    /// <summary>
    /// Body posted by Pay. Like the other request models it derives from BaseApiModel, while none
    /// of the response models do.
    /// </summary>
    public class MemberPayRequestModel : BaseApiModel
    {
        public long customerUid { get; set; }
        public long code { get; set; }
        public long paymentId { get; set; }
        public int payMethodCode { get; set; }
        public decimal amount { get; set; }
        public string orderSource { get; set; }
    }

    /// <summary>
    /// Read from result.Result when Pay succeeds. The query response inherits both fields
    /// unchanged.
    /// </summary>
    public class MemberPayResponseModel
    {
        public int payStatus { get; set; }
        public string localOrderNo { get; set; }
    }

    public class MemberPayQueryRequestModel : BaseApiModel
    {
        public long paymentId { get; set; }
        public int payMethodCode { get; set; }
    }

    /// <summary>
    /// Adds no members, so a query result has exactly the payStatus and localOrderNo shape of a pay
    /// result.
    /// </summary>
    public class MemberPayQueryResponseModel : MemberPayResponseModel
    {
    }

    /// <summary>
    /// Identifies the order by localOrderNo, the field returned by the pay and cancel responses,
    /// whereas the cancel and query requests use paymentId.
    /// </summary>
    public class MemberPayRefundRequestModel : BaseApiModel
    {
        public int payMethodCode { get; set; }
        public decimal refundAmount { get; set; }
        public string localOrderNo { get; set; }
        public long refundUid { get; set; }
    }

    public class MemberPayRefundResponseModel
    {
        public string localOrderNo { get; set; }
        public decimal price { get; set; }
        public decimal totalRefundAmount { get; set; }
    }

    public class MemberPayCancelRequestModel : BaseApiModel
    {
        public long paymentId { get; set; }
        public int payMethodCode { get; set; }
        public decimal payPrice { get; set; }
    }

    public class MemberPayCancelResponseModel
    {
        public string localOrderNo { get; set; }
    }
}
