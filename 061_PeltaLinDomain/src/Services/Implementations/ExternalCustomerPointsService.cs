/*
 * Wraps five point endpoints (cancel, query, refund, use and query deduction) in the same shape.
 * Each method sends its request through DoNewJavaPaymentRequest with the caller's timeout and the
 * fixed extra arguments 5120 and null, then reports the outcome as a bool with out parameters. On
 * a success status the reply's Result becomes the response and the message stays empty. Otherwise
 * the response stays null and the message comes from the reply. None of the methods catch
 * exceptions, so anything the request throws reaches the caller.
 */
using PeltaLin.Domain.Objects;
using System;

namespace PeltaLin.Domain.Services.Implementations
{
    public class ExternalCustomerPointsService: IExternalCustomerPointsService
    {
        public bool CancelPoint(ExternalCustomerPointsCancelPointRequestModel request, int timeout, out ExternalCustomerPointsCancelPointResponseModel response, out string message)
        {
            // Passed by ref to the request and never read afterwards; each method has its own
            // local, so no cancel handle is shared between calls.
            Delegate cannelDelegate = null;
            message = string.Empty;
            // The outs are set first, so every path leaves response null and message empty unless
            // the reply changes them.
            response = null;
            var rtnValue = false;
            var result = this.DoNewJavaPaymentRequest<ExternalCustomerPointsCancelPointRequestModel, ApiResult<ExternalCustomerPointsCancelPointResponseModel>>(
                   "/point/cancelPoint", request, timeout, ref cannelDelegate, 5120, null);

            if (result.Status == ResponseStatus.Success)
            {
                // Only the status is checked, so a null Result is still handed back with true.
                response = result.Result;
                rtnValue = true;
            }
            else
            {
                message = result.GetMessage();
            }
            return rtnValue;
        }

        /// <summary>
        /// Queries points. A failure leaves response null, so callers must test the returned bool
        /// before reading it.
        /// </summary>
        public bool QueryPoint(ExternalCustomerPointsQueryPointRequestModel request, int timeout, out ExternalCustomerPointsQueryPointResponseModel response, out string message)
        {
            Delegate cannelDelegate = null;
            message = string.Empty;
            response = null;
            var rtnValue = false;
            // The timeout is forwarded unchanged; this method adds no limit of its own.
            var result = this.DoNewJavaPaymentRequest<ExternalCustomerPointsQueryPointRequestModel, ApiResult<ExternalCustomerPointsQueryPointResponseModel>>(
                   "/point/queryPoint", request, timeout, ref cannelDelegate, 5120, null);

            if (result.Status == ResponseStatus.Success)
            {
                response = result.Result;
                rtnValue = true;
            }
            else
            {
                message = result.GetMessage();
            }
            return rtnValue;
        }

        /// <summary>
        /// Refund follows the identical path with only the endpoint and model types changed, so any
        /// change to the handling must be repeated in all five methods.
        /// </summary>
        public bool RefundPoint(ExternalCustomerPointsRefundPointRequestModel request, int timeout, out ExternalCustomerPointsRefundPointResponseModel response, out string message)
        {
            Delegate cannelDelegate = null;
            message = string.Empty;
            response = null;
            var rtnValue = false;
            var result = this.DoNewJavaPaymentRequest<ExternalCustomerPointsRefundPointRequestModel, ApiResult<ExternalCustomerPointsRefundPointResponseModel>>(
                   "/point/refundPoint", request, timeout, ref cannelDelegate, 5120, null);

            if (result.Status == ResponseStatus.Success)
            {
                response = result.Result;
                rtnValue = true;
            }
            else
            {
                message = result.GetMessage();
            }
            return rtnValue;
        }

        /// <summary>
        /// Uses points. The message is filled only on a non-success status, never on success.
        /// </summary>
        public bool UsePoint(ExternalCustomerPointsUsePointRequestModel request, int timeout, out ExternalCustomerPointsUsePointResponseModel response, out string message)
        {
            Delegate cannelDelegate = null;
            message = string.Empty;
            response = null;
            var rtnValue = false;
            var result = this.DoNewJavaPaymentRequest<ExternalCustomerPointsUsePointRequestModel, ApiResult<ExternalCustomerPointsUsePointResponseModel>>(
                   "/point/usePoint", request, timeout, ref cannelDelegate, 5120, null);

            if (result.Status == ResponseStatus.Success)
            {
                response = result.Result;
                rtnValue = true;
            }
            else
            {
                message = result.GetMessage();
            }
            return rtnValue;
        }

        /// <summary>
        /// Queries the deduction. It behaves like the others: true with the reply's Result, or
        /// false with the reply's message.
        /// </summary>
        public bool QueryDeduction(ExternalCustomerPointsQueryDeductionRequestModel request, int timeout, out ExternalCustomerPointsQueryDeductionResponseModel response, out string message)
        {
            Delegate cannelDelegate = null;
            message = string.Empty;
            response = null;
            var rtnValue = false;
            var result = this.DoNewJavaPaymentRequest<ExternalCustomerPointsQueryDeductionRequestModel, ApiResult<ExternalCustomerPointsQueryDeductionResponseModel>>(
                   "/point/queryDeduction", request, timeout, ref cannelDelegate, 5120, null);

            if (result.Status == ResponseStatus.Success)
            {
                response = result.Result;
                rtnValue = true;
            }
            else
            {
                message = result.GetMessage();
            }
            return rtnValue;
        }
    }
}
