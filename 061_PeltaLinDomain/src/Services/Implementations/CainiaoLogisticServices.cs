/*
 * Wraps the order-service logistics endpoints. The batch call queries logistics by order numbers,
 * and per-order calls create a delivery order, cancel it, call the cancellation-reason endpoint,
 * and read its status flow. Every method follows the same path: set out values to empty defaults,
 * reject missing input before any request, wrap the input in a request model, send it through
 * DoOrderApiRequest with a 30 * 1000 = 30000 ms wait, and turn a Success status into the returned
 * bool. Any failure leaves a message in msg that is also written to the error log. Nothing is kept
 * between calls.
 */
using System;
using Newtonsoft.Json;
using PeltaLin.Domain.Objects;
using System.Collections.Generic;
using PeltaLin.Domain.Objects.ProductOrder;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Data.Log;
using System.Linq;

namespace PeltaLin.Domain.Services.Implementations
{
    /// <summary>
    /// Holds no fields, so each method builds its own request and depends on no earlier call.
    /// </summary>
    public class CainiaoLogisticServices : ICainiaoLogisticServices, IBaseServices
    {
        /// <summary>
        /// Returns true only when the response status is Success. A null or empty list gives false
        /// and a fixed message without sending a request. A null response gives false with a
        /// "returned data" message. A thrown exception gives false with the exception text appended
        /// to msg.
        /// </summary>
        public bool QueryProductOrderLogistics(IEnumerable<string> orderNoList, out IEnumerable<ProductOrderLogistics> productOrderLogistics, out string msg)
        {
            bool isOk = false;
            msg = string.Empty;
            // Starts as an empty list, so callers get a non-null collection on the early return
            // and when the request throws.
            productOrderLogistics = new List<ProductOrderLogistics>();
            // Count() walks the sequence; an empty input such as new string[0] stops here with
            // isOk still false.
            if (orderNoList == null || orderNoList.Count()==0)
            {
                msg = "查询单据号为空，请确认！";
                LoggerFactory.GetLogger().ErrorAsync(msg);
                return isOk;
            }
            var requestModel = new QueryProductOrderLogisticsRequestModel()
            {
                orderNoList = orderNoList
            };
            try
            {
                // The third argument is the wait handed to the helper, 30 * 1000 = 30000 ms, the
                // same 30 seconds the coupon service uses for most of its calls.
                var result = this.DoOrderApiRequest<QueryProductOrderLogisticsRequestModel, QueryProductOrderLogisticsResponseModel>("/orderService/queryProductOrderLogistics", requestModel, 30 * 1000);
                if (result != null)
                {
                    isOk = result.Status == ResponseStatus.Success;
                    // The payload is copied before the status is checked, so on a non-Success
                    // status the caller still receives whatever result the response carried, in
                    // place of the empty default.
                    productOrderLogistics = result.result;
                    if (!isOk)
                    {
                        // The server's own message wins; the fixed "unknown error" text is used
                        // only when GetMessage returns null or empty.
                        msg = result.GetMessage();
                        if (string.IsNullOrEmpty(msg))
                            msg = "查询订单物流平台失败，未知异常！";
                        LoggerFactory.GetLogger().ErrorAsync(msg);
                    }
                }
                else
                {
                    // A null response is reported apart from a failed status, with its own
                    // "returned data" text, and the out value keeps its empty default.
                    msg = "查询订单物流平台失败，返回数据异常！";
                    LoggerFactory.GetLogger().ErrorAsync(msg);
                    return isOk;
                }
            }
            catch (Exception ex)
            {
                // msg gets the fixed failure prefix followed by the full exception text; if the
                // request itself threw, the out list keeps its empty default.
                msg = "查询订单物流平台失败" + ex.ToString();
                LoggerFactory.GetLogger().ErrorAsync(msg);
            }
            return isOk;
        }

        /// <summary>
        /// Sends one order number to the create-delivery endpoint and hands back the result
        /// payload, with an empty GetLogisticsCodeResult as the default and the same checks,
        /// messages and logging as the batch query.
        /// </summary>
        public bool GetLogisticsCode(string orderNo, out GetLogisticsCodeResult getLogisticsCodeResult, out string msg)
        {
            bool isOk = false;
            msg = string.Empty;
            getLogisticsCodeResult = new GetLogisticsCodeResult();
            if (string.IsNullOrEmpty(orderNo))
            {
                msg = "新建菜鸟配送单单据号为空，请确认！";
                LoggerFactory.GetLogger().ErrorAsync(msg);
                return isOk;
            }
            var requestModel = new GetLogisticsCodeRequestModel()
            {
                orderNo = orderNo
            };
            try
            {
                var result = this.DoOrderApiRequest<GetLogisticsCodeRequestModel, GetLogisticsCodeResponseModel>("/logisticalService/cainiao/getLogisticsCode", requestModel, 30 * 1000);
                if (result != null)
                {
                    isOk = result.Status == ResponseStatus.Success;
                    // As in the batch query, the payload replaces the default whether or not the
                    // status is Success.
                    getLogisticsCodeResult = result.result;
                    if (!isOk)
                    {
                        msg = result.GetMessage();
                        if (string.IsNullOrEmpty(msg))
                            msg = "新建菜鸟配送单失败，未知异常！";
                        LoggerFactory.GetLogger().ErrorAsync(msg);
                    }
                }
                else
                {
                    msg = "新建菜鸟配送单失败，返回数据异常！";
                    LoggerFactory.GetLogger().ErrorAsync(msg);
                    return isOk;
                }
            }
            catch (Exception ex)
            {
                msg = "新建菜鸟配送单失败" + ex.ToString();
                LoggerFactory.GetLogger().ErrorAsync(msg);
            }
            return isOk;
        }

        /// <summary>
        /// Cancels the delivery order for one order number. The response is read only as an
        /// ApiResult, so the caller gets just the success flag and, on failure, msg.
        /// </summary>
        public bool CancelLogisticsCode(string orderNo, out string msg)
        {
            bool isOk = false;
            msg = string.Empty;
            if (string.IsNullOrEmpty(orderNo))
            {
                msg = "撤销菜鸟配送单单据号为空，请确认！";
                LoggerFactory.GetLogger().ErrorAsync(msg);
                return isOk;
            }
            var requestModel = new CancelLogisticsCodeRequestModel()
            {
                orderNo = orderNo
            };
            try
            {
                var result = this.DoOrderApiRequest<CancelLogisticsCodeRequestModel, ApiResult>("/logisticalService/cainiao/cancelLogisticsCode", requestModel, 30 * 1000);
                if (result != null)
                {
                    isOk = result.Status == ResponseStatus.Success;
                    if (!isOk)
                    {
                        msg = result.GetMessage();
                        if (string.IsNullOrEmpty(msg))
                            msg = "撤销菜鸟配送单失败，未知异常！";
                        LoggerFactory.GetLogger().ErrorAsync(msg);
                    }
                }
                else
                {
                    msg = "撤销菜鸟配送单失败，返回数据异常！";
                    LoggerFactory.GetLogger().ErrorAsync(msg);
                    return isOk;
                }
            }
            catch (Exception ex)
            {
                msg = "撤销菜鸟配送单失败" + ex.ToString();
                LoggerFactory.GetLogger().ErrorAsync(msg);
            }
            return isOk;
        }

        /// <summary>
        /// Calls the cancellation-reason endpoint but reads no payload from the response. The
        /// caller learns only whether the status was Success, plus msg on failure.
        /// </summary>
        public bool CancelLogisticsReason(string orderNo, out string msg)
        {
            bool isOk = false;
            msg = string.Empty;
            if (string.IsNullOrEmpty(orderNo))
            {
                msg = "查询菜鸟取消配送单原因时单据号为空，请确认！";
                LoggerFactory.GetLogger().ErrorAsync(msg);
                return isOk;
            }
            var requestModel = new CancelLogisticsReasonRequestModel()
            {
                orderNo = orderNo
            };
            try
            {
                var result = this.DoOrderApiRequest<CancelLogisticsReasonRequestModel, ApiResult>("/logisticalService/cainiao/cancelLogisticsReason", requestModel, 30 * 1000);
                if (result != null)
                {
                    isOk = result.Status == ResponseStatus.Success;
                    if (!isOk)
                    {
                        msg = result.GetMessage();
                        if (string.IsNullOrEmpty(msg))
                            msg = "查询菜鸟取消配送单失败，未知异常！";
                        LoggerFactory.GetLogger().ErrorAsync(msg);
                    }
                }
                else
                {
                    msg = "查询菜鸟取消配送单失败，返回数据异常！";
                    LoggerFactory.GetLogger().ErrorAsync(msg);
                    return isOk;
                }
            }
            catch (Exception ex)
            {
                msg = "查询菜鸟取消配送单失败" + ex.ToString();
                LoggerFactory.GetLogger().ErrorAsync(msg);
            }
            return isOk;
        }

        /// <summary>
        /// Reads the status flow for one order. The out value starts as a new, empty info object
        /// and is replaced by the response payload once a non-null response arrives.
        /// </summary>
        public bool GetLogisticsInfo(string orderNo, out CainiaoLogisticsInfo cainiaoLogisticsStates, out string msg)
        {
            bool isOk = false;
            msg = string.Empty;
            cainiaoLogisticsStates = new CainiaoLogisticsInfo();
            if (string.IsNullOrEmpty(orderNo))
            {
                msg = "查询菜鸟物流流转状态时单据号为空，请确认！";
                LoggerFactory.GetLogger().ErrorAsync(msg);
                return isOk;
            }
            var requestModel = new GetLogisticsInfoRequestModel()
            {
                orderNo = orderNo
            };
            try
            {
                var result = this.DoOrderApiRequest<GetLogisticsInfoRequestModel, GetLogisticsInfoResponseModel>("/logisticalService/cainiao/getLogisticsInfo", requestModel, 30 * 1000);
                if (result != null)
                {
                    isOk = result.Status == ResponseStatus.Success;
                    cainiaoLogisticsStates = result.result;
                    if (!isOk)
                    {
                        msg = result.GetMessage();
                        if (string.IsNullOrEmpty(msg))
                            msg = "查询菜鸟物流流转状态失败，未知异常！";
                        LoggerFactory.GetLogger().ErrorAsync(msg);
                    }
                }
                else
                {
                    msg = "查询菜鸟物流流转状态失败，返回数据异常！";
                    LoggerFactory.GetLogger().ErrorAsync(msg);
                    return isOk;
                }
            }
            catch (Exception ex)
            {
                msg = "查询菜鸟物流流转状态失败" + ex.ToString();
                LoggerFactory.GetLogger().ErrorAsync(msg);
            }
            return isOk;
        }

    }
}
