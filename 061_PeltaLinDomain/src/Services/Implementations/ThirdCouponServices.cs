/*
 * Wraps the order-service endpoints for third-party coupons at checkout: finding a coupon,
 * redeeming one or many, withdrawing a redemption, reading a coupon's source or origin type, and
 * batch redeem and withdraw through the V2 endpoints. Each method builds a request model, passes
 * it to DoOrderApiRequest with a path and a wait in milliseconds, and turns a Success status into
 * true, copying any payload into out values that start empty. Error text from the server, or a
 * fixed fallback, goes to msg and to the error log. Some shorter overloads delegate to longer
 * ones, and some pairs differ only in sending sourceType or type. The UseCoupon and UseCoupons
 * requests wait 6000 ms with a retry count of 5; every other call waits 30 seconds.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using PeltaLin.Domain.Services;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Data.Log;

namespace PeltaLin.Domain.Services.Implementations
{
    /// <summary>
    /// 收银台第三方券业务
    /// </summary>
    public partial class ThirdCouponServices : IThirdCouponServices, IBaseServices
    {
        /// <summary>
        /// 查找三方券
        /// </summary>
        /// <param name="code">券码</param>
        /// <param name="sourceType">类型</param>
        /// <param name="thirdCouponFindResponseModel">查券响应体</param>
        /// <param name="msg">消息</param>
        /// <returns></returns>
        public bool FindCoupon(string code, int sourceType, out ThirdCouponFindResponseModel thirdCouponFindResponseModel, out string msg)
        {
            msg = "";
            bool isOk = false;
            thirdCouponFindResponseModel = new ThirdCouponFindResponseModel();
            try
            {
                // The out value is replaced by whatever the helper returns. If it returns null,
                // the caller receives null instead of the empty model set above, isOk is false and
                // msg takes the fallback text.
                thirdCouponFindResponseModel = this.DoOrderApiRequest<ThirdCouponFindRequestModel, ThirdCouponFindResponseModel>("/ThirdCoupon/findCoupon", new ThirdCouponFindRequestModel()
                {
                    code = code,
                    sourceType = sourceType
                }, 30 * 1000);
                // The null-conditional makes a null response compare unequal to Success, so it
                // counts as a failure instead of throwing.
                isOk = thirdCouponFindResponseModel?.Status == ResponseStatus.Success;
                if (!isOk)
                {
                    msg = string.IsNullOrEmpty(thirdCouponFindResponseModel?.GetMessage()) ? "三方券查券失败！" : thirdCouponFindResponseModel?.GetMessage();
                }
                // msg has text only after a failure here, so only failures are logged.
                if (!string.IsNullOrEmpty(msg))
                {
                    LoggerFactory.GetLogger().ErrorAsync(msg);
                }
            }
            catch (Exception ex)
            {
                // On an exception msg stays empty and the method returns false; the exception text
                // is written only to the log.
                LoggerFactory.GetLogger().ErrorAsync("三方券查券失败" + ex.ToString());
            }
            return isOk;
        }

        /// <summary>
        /// 查找三方券
        /// </summary>
        /// <param name="code">券码</param>
        /// <param name="thirdCouponFindResponseModel">查券响应体</param>
        /// <param name="msg">消息</param>
        public bool FindCoupon(string code, out ThirdCouponFindResponseModel thirdCouponFindResponseModel, out string msg, int type = 1)
        {
            msg = "";
            bool isOk = false;
            thirdCouponFindResponseModel = new ThirdCouponFindResponseModel();
            try
            {
                // Same flow as the overload above, but the request sets type (default 1) instead
                // of sourceType.
                thirdCouponFindResponseModel = this.DoOrderApiRequest<ThirdCouponFindRequestModel, ThirdCouponFindResponseModel>("/ThirdCoupon/findCoupon", new ThirdCouponFindRequestModel()
                {
                    code = code,
                    type = type
                }, 30 * 1000);
                isOk = thirdCouponFindResponseModel?.Status == ResponseStatus.Success;
                if (!isOk)
                {
                    msg = string.IsNullOrEmpty(thirdCouponFindResponseModel?.GetMessage()) ? "三方券查券失败！" : thirdCouponFindResponseModel?.GetMessage();
                }
                if (!string.IsNullOrEmpty(msg))
                {
                    LoggerFactory.GetLogger().ErrorAsync(msg);
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("三方券查券失败" + ex.ToString());
            }
            return isOk;
        }

        /// <summary>
        /// 批量使用三方券,目前仅记账接口
        /// 会返回成功及失败的code集合
        /// 失败的会有false[1-9]作出的原因
        /// </summary>
        /// <param name="codes">券码列表</param>
        /// <param name="sourceType">类型</param>
        /// <param name="consumeNum">订单编号</param>
        /// <param name="msg">消息</param>
        /// <returns></returns>
        public bool UseCoupons(IEnumerable<string> codes, int sourceType, int consumeNum, string requestId, out string msg)
        {
            // Delegates to the overload below and drops the per-coupon results; the list created
            // here is replaced by that call's out value.
            List<ThirdCouponUseResponseModel.ThirdCouponInfo> thirdCouponInfos = new List<ThirdCouponUseResponseModel.ThirdCouponInfo>();
            return this.UseCoupons(codes, sourceType, consumeNum, requestId, out thirdCouponInfos, out msg);
        }

        /// <summary>
        /// 批量使用三方券,目前仅记账接口
        /// 会返回成功及失败的code集合
        /// 失败的会有false[1-9]作出的原因
        /// </summary>
        /// <param name="codes">券码列表</param>
        /// <param name="sourceType">类型</param>
        /// <param name="consumeNum">订单编号</param>
        /// <param name="thirdCouponInfos">每张券具体信息</param>
        /// <param name="msg">消息</param>
        /// <returns></returns>
        public bool UseCoupons(IEnumerable<string> codes, int sourceType, int consumeNum, string requestId, out List<ThirdCouponUseResponseModel.ThirdCouponInfo> thirdCouponInfos, out string msg)
        {
            msg = "";
            bool isOk = false;
            thirdCouponInfos = new List<ThirdCouponUseResponseModel.ThirdCouponInfo>();
            try
            {
                // codes is copied to a list, with null becoming an empty list, so the request
                // always carries a non-null collection. waitTime and retryCount are passed by name
                // to the helper.
                var result = this.DoOrderApiRequest<ThirdCouponUseRequestModel, ThirdCouponUseResponseModel>(
                    "/ThirdCoupon/useCoupon",
                    new ThirdCouponUseRequestModel()
                    {
                        codes = codes != null ? codes.ToList() : new List<string>(),
                        sourceType = sourceType,
                        consumeNum = consumeNum,
                        RequestId = requestId,
                    },
                    waitTime: 6000,
                    retryCount: 5);
                isOk = result?.Status == ResponseStatus.Success;
                // A null response or a missing thirdCouponInfoList gives the caller an empty list
                // rather than null, whatever the status.
                thirdCouponInfos = result?.thirdCouponInfoList ?? new List<ThirdCouponUseResponseModel.ThirdCouponInfo>();
                if (!isOk)
                {
                    // Takes the server message when it has text, otherwise the fixed "use failed"
                    // fallback, so a failed call always leaves msg non-empty.
                    msg = string.IsNullOrEmpty(result?.GetMessage()) ? "三方券用券失败！" : result?.GetMessage();
                }
                if (!string.IsNullOrEmpty(msg))
                {
                    LoggerFactory.GetLogger().ErrorAsync(msg);
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("三方券用券失败" + ex.ToString());
            }
            return isOk;
        }

        /// <summary>
        /// 使用券(目前仅记账时)
        /// </summary>
        /// <param name="code">券码</param>
        /// <param name="sourceType">类型</param>
        /// <param name="consumeNum">单据号</param>
        /// <param name="requestId">本次销货商提供ID（唯一）</param>
        /// <param name="msg">消息</param>
        public bool UseCoupon(string code, int sourceType, int consumeNum, string requestId, out string msg)
        {
            // Forwards to the overload below and discards the per-coupon info it returns.
            List<ThirdCouponUseResponseModel.ThirdCouponInfo> thirdCouponInfos = new List<ThirdCouponUseResponseModel.ThirdCouponInfo>();
            return this.UseCoupon(code, sourceType, consumeNum, requestId, out thirdCouponInfos, out msg);
        }

        /// <summary>
        /// 使用券(目前仅记账时)
        /// </summary>
        /// <param name="code">券码</param>
        /// <param name="sourceType">类型</param>
        /// <param name="consumeNum">单据号</param>
        /// <param name="requestId">本次销货商提供ID（唯一）</param>
        /// <param name="msg">消息</param>
        public bool UseCoupon(string code, int sourceType, int consumeNum, string requestId, out List<ThirdCouponUseResponseModel.ThirdCouponInfo> thirdCouponInfos, out string msg)
        {
            msg = "";
            bool isOk = false;
            thirdCouponInfos = new List<ThirdCouponUseResponseModel.ThirdCouponInfo>();
            try
            {
                // Single-coupon form of the batch call. It sets code instead of codes but uses the
                // same endpoint, request model, wait and retry count.
                var result = this.DoOrderApiRequest<ThirdCouponUseRequestModel, ThirdCouponUseResponseModel>("/ThirdCoupon/useCoupon", new ThirdCouponUseRequestModel()
                {
                    code = code,
                    sourceType = sourceType,
                    consumeNum = consumeNum,
                    RequestId = requestId
                }, waitTime: 6 * 1000, retryCount: 5);
                isOk = result?.Status == ResponseStatus.Success;
                thirdCouponInfos = result?.thirdCouponInfoList ?? new List<ThirdCouponUseResponseModel.ThirdCouponInfo>();
                if (!isOk)
                {
                    msg = string.IsNullOrEmpty(result?.GetMessage()) ? "三方券用券失败！" : result?.GetMessage();
                }
                if (!string.IsNullOrEmpty(msg))
                {
                    LoggerFactory.GetLogger().ErrorAsync(msg);
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("三方券用券失败" + ex.ToString());
            }
            return isOk;
        }

        /// <summary>
        /// 使用券(目前仅线上支付时)
        /// </summary>
        /// <param name="code">券码</param>
        /// <param name="consumeNum">单据号</param>
        /// <param name="requestId">本次销货商提供ID（唯一）</param>
        /// <param name="msg">消息</param>
        public bool UseCoupon(string code, int consumeNum, string requestId, out string msg, int type = 1)
        {
            msg = "";
            bool isOk = false;
            try
            {
                // Sends type (default 1) in place of sourceType and reads no per-coupon list,
                // returning only the flag and msg; otherwise it matches the overloads above.
                var result = this.DoOrderApiRequest<ThirdCouponUseRequestModel, ThirdCouponUseResponseModel>("/ThirdCoupon/useCoupon", new ThirdCouponUseRequestModel()
                {
                    code = code,
                    type = type,
                    consumeNum = consumeNum,
                    RequestId = requestId
                }, waitTime: 6 * 1000, retryCount: 5);
                isOk = result?.Status == ResponseStatus.Success;
                if (!isOk)
                {
                    msg = string.IsNullOrEmpty(result?.GetMessage()) ? "三方券用券失败！" : result?.GetMessage();
                }
                if (!string.IsNullOrEmpty(msg))
                {
                    LoggerFactory.GetLogger().ErrorAsync(msg);
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("三方券用券失败" + ex.ToString());
            }
            return isOk;
        }

        /// <summary>
        /// 取消已使用的券
        /// </summary>
        /// <param name="code">券码</param>
        /// <param name="sourceType">类型</param>
        /// <param name="consumeNum">单据号</param>
        /// <param name="msg">消息</param>
        public bool CancelCoupon(string code, int sourceType, int consumeNum, out string msg)
        {
            msg = "";
            bool isOk = false;
            try
            {
                var result = this.DoOrderApiRequest<ThirdCouponCancelRequestModel, ApiResult>("/ThirdCoupon/cancelCoupon", new ThirdCouponCancelRequestModel()
                {
                    code = code,
                    sourceType = sourceType,
                    consumeNum = consumeNum
                }, 30 * 1000);
                isOk = result?.Status == ResponseStatus.Success;
                // Unlike the find and use calls, msg takes the server message whether or not the
                // status is Success, and it is null when the response is null. Any non-empty
                // message is then logged at error level, even on success.
                msg = result?.GetMessage();
                if (!string.IsNullOrEmpty(msg))
                {
                    LoggerFactory.GetLogger().ErrorAsync(msg);
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("三方券撤回失败" + ex.ToString());
            }
            return isOk;
        }

        /// <summary>
        /// 取消已使用的券
        /// </summary>
        /// <param name="code">券码</param>
        /// <param name="consumeNum">单据号</param>
        /// <param name="msg">消息</param>
        public bool CancelCoupon(string code, int consumeNum, out string msg, int type = 1)
        {
            msg = "";
            bool isOk = false;
            try
            {
                // Same as the overload above except that type (default 1) is sent instead of
                // sourceType.
                var result = this.DoOrderApiRequest<ThirdCouponCancelRequestModel, ApiResult>("/ThirdCoupon/cancelCoupon", new ThirdCouponCancelRequestModel()
                {
                    code = code,
                    type = type,
                    consumeNum = consumeNum
                }, 30 * 1000);
                isOk = result?.Status == ResponseStatus.Success;
                msg = result?.GetMessage();
                if (!string.IsNullOrEmpty(msg))
                {
                    LoggerFactory.GetLogger().ErrorAsync(msg);
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("三方券撤回失败" + ex.ToString());
            }
            return isOk;
        }

        /// <summary>
        /// 获取券的来源
        /// </summary>
        /// <param name="code">券码</param>
        /// <param name="sourceType">类型</param>
        /// <param name="msg">消息</param>
        public bool GetCouponSourceType(string code, out int sourceType, out string msg)
        {
            msg = "";
            sourceType = 0;
            bool isOk = false;
            try
            {
                // Reads the payload as a nullable int. sourceType stays 0 when the response is
                // null or carries no value, even if the status is Success.
                var result = this.DoOrderApiRequest<ThirdCouponRequestModel, ApiResult<int?>>("/ThirdCoupon/getCouponSourceType", new ThirdCouponRequestModel()
                {
                    code = code
                }, 30 * 1000);
                isOk = result?.Status == ResponseStatus.Success;
                if (result != null && result.Result.HasValue)
                    sourceType = result.Result.Value;
                // As in CancelCoupon, the server message is copied and logged on success as well
                // as on failure.
                msg = result?.GetMessage();
                if (!string.IsNullOrEmpty(msg))
                {
                    LoggerFactory.GetLogger().ErrorAsync(msg);
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("三方券撤回失败" + ex.ToString());
            }
            return isOk;
        }

        /// <summary>
        /// 获取券的来源
        /// </summary>
        /// <param name="code">券码</param>
        /// <param name="sourceType">类型</param>
        /// <param name="msg">消息</param>
        /// <returns></returns>
        public bool GetCouponSourceType(string code, out int sourceType, out bool supportBatchVerification, out string msg)
        {
            msg = "";
            sourceType = 0;
            supportBatchVerification = false;
            bool isOk = false;
            try
            {
                // Calls the V2 endpoint, whose payload carries both the source type and an isMulti
                // flag that becomes supportBatchVerification.
                var result = this.DoOrderApiRequest<ThirdCouponRequestModel, ApiResult<ThirdCouponTypeResponse>>("/ThirdCoupon/getCouponSourceTypeV2", new ThirdCouponRequestModel()
                {
                    code = code
                }, 30 * 1000);
                // A null response or non-Success status returns false at once, with the server
                // message or the fixed fallback in msg. This path writes nothing to the log.
                if (result?.Status != ResponseStatus.Success)
                {
                    msg = string.IsNullOrEmpty(result?.GetMessage()) ? "查询三方券类型失败！" : result?.GetMessage();
                    return false;
                }
                // A missing Data or a null sourceType leaves 0, and a missing isMulti leaves
                // false. For example, Data { sourceType = 3, isMulti = null } gives sourceType 3
                // and supportBatchVerification false.
                sourceType = result.Data?.sourceType.HasValue == true ? result.Data.sourceType.Value : 0;
                supportBatchVerification = result.Data?.isMulti ?? false;

                // The status is already known to be Success here, so isOk becomes true; the
                // message is still copied and logged if it has text.
                isOk = result.Status == ResponseStatus.Success;
                msg = result.GetMessage();
                if (!string.IsNullOrEmpty(msg))
                {
                    LoggerFactory.GetLogger().ErrorAsync(msg);
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("查询三方券类型失败" + ex.ToString());
            }
            return isOk;
        }

        /// <summary>
        /// Fetches the coupon's origin type from the V2 endpoint. There is no try/catch, so an
        /// exception from the request reaches the caller. msg is set from the response before the
        /// status is checked, and is null when the response is null.
        /// </summary>
        public bool GetCouponOriginType(string code, out CouponOriginTypeRespDTO couponOriginType, out string msg)
        {
            var apiPath = "/thirdPeltalinCouponV2/getCouponOriginType";
            var requestModel = new ThirdCouponRequestModel()
            {
                code = code
            };
            var result = this.DoOrderApiRequest<ThirdCouponRequestModel, ApiResult<CouponOriginTypeRespDTO>>(apiPath, requestModel, 30 * 1000);
            msg = result?.GetMessage();
            if (result?.Status == ResponseStatus.Success)
            {
                // The payload is handed back as-is, so couponOriginType can still be null on
                // Success if the response carried none.
                couponOriginType = result.Result;
                return true;
            }
            else
            {
                // Failure returns null for couponOriginType and logs the server message under a
                // tagged error prefix.
                couponOriginType = null;
                LoggerFactory.GetLogger().ErrorAsync("【FastScanCouponCode】获取三方券原始类型失败: " + result?.GetMessage());
                return false;
            }
        }

        /// <summary>
        /// 通用核销券
        /// </summary>
        /// <param name="requestId">请求ID</param>
        /// <param name="couponCodes">券码列表</param>
        /// <param name="usedCoupons">已使用券列表</param>
        /// <param name="message">返回消息</param>
        /// <returns>是否核销成功</returns>
        public bool CommonUseCoupon(IEnumerable<string> couponCodes, long requestId, out List<CommonUseCouponDetail> usedCoupons, out string message)
        {
            message = "";
            usedCoupons = new List<CommonUseCouponDetail>();

            // Null or empty input returns false with message and usedCoupons both empty, sending
            // no request.
            if (couponCodes == null || !couponCodes.Any())
            {
                return false;
            }
            // Duplicates are dropped before sending: ["A", "A", "B"] becomes a set of two codes,
            // sent in HashSet enumeration order rather than the caller's order.
            couponCodes = new HashSet<string>(couponCodes);

            try
            {
                // The caller's requestId is sent as useUid. CommonCancelCoupon accepts a useUid
                // parameter that it sends in its own request.
                var requestModel = new CommonUseCouponRequestModel()
                {
                    codeSet = couponCodes.ToList(),
                    useUid = requestId
                };
                //30秒超时，这样能防止请求OPS后，超时操作看起来好像成功了，但实际上不会继续处理，导致收银台交易已经完成，但OPS数据未处理
                var result = this.DoOrderApiRequest<CommonUseCouponRequestModel, ApiResult<CommonUseCouponResponseModel>>("/" + "thirdPeltalinCouponV2" + "/" + "commonUseCoupon", requestModel, (int)TimeSpan.FromSeconds(30).TotalMilliseconds);
                if (result != null)
                {
                    if (result.Status == ResponseStatus.Success)
                    {
                        // On Success the per-coupon results are appended to the list created
                        // above. A null Result or list appends nothing, so usedCoupons stays empty
                        // but the method still returns true.
                        usedCoupons.AddRange(result.Result?.useResultList ?? new List<CommonUseCouponDetail>());
                    }
                    else
                    {
                        // When ErrorCode is 20240002, the method logs a retry-needed note and
                        // returns false with message left empty, skipping the usual failure
                        // message.
                        if (result.ErrorCode == 20240002)
                        {
                            LoggerFactory.GetLogger().Error($"CommonUseCoupon:需要重试");
                            return false;
                        }
                        // Uses the server message when it has text, otherwise the localized fixed
                        // failure text. This branch and the null-response branch log with Error
                        // rather than ErrorAsync.
                        message = (result?.GetMessage()).IsNotEmpty() ? result?.GetMessage() : "三方券核销失败！".Localize();
                        LoggerFactory.GetLogger().Error(message);
                    }
                }
                else
                {
                    message = "三方券核销失败！".Localize();
                    LoggerFactory.GetLogger().Error(message);
                }

                // True only on the Success branch; both failure branches fall through to here and
                // return false.
                return result?.Status == ResponseStatus.Success;
            }
            catch (Exception ex)
            {
                // An exception yields false with message still empty; only the log records the
                // cause.
                LoggerFactory.GetLogger().ErrorAsync("三方券核销失败" + ex.ToString());
            }
            return false;
        }

        /// <summary>
        /// 通用核销撤回券
        /// </summary>
        /// <param name="couponCodes">券码列表</param>
        /// <param name="requestId">请求ID</param>
        /// <param name="useUid">使用唯一标识</param>
        /// <param name="cancelledCoupons">已撤销券列表</param>
        /// <param name="message">返回消息</param>
        /// <returns>是否撤销成功</returns>
        public bool CommonCancelCoupon(IEnumerable<string> couponCodes, long requestId, out List<CancelCouponResult> cancelledCoupons, out string message, long? useUid = null)
        {
            message = "";
            cancelledCoupons = new List<CancelCouponResult>();
            // Null input becomes an empty list so the filter below can run.
            couponCodes = couponCodes ?? new List<string>();
            // Duplicates are removed and only codes beginning with "v2_" are kept, using
            // StartsWith's default culture-sensitive comparison. For example, ["v2_1", "v2_1",
            // "X9"] leaves just ["v2_1"].
            couponCodes = new HashSet<string>(couponCodes)
            .Where(o => o.StartsWith("v2_"))
            .ToList();

            // If nothing is left, including when every code lacked the prefix, the method returns
            // false with an empty message and sends no request.
            if (couponCodes == null || !couponCodes.Any())
            {
                return false;
            }

            try
            {
                // requestId is sent as cancelUid, while the optional useUid is passed through
                // unchanged and may be null.
                var requestModel = new CommonCancelCouponRequestModel()
                {
                    codeSet = couponCodes.ToList(),
                    cancelUid = requestId,
                    useUid = useUid
                };
                //30秒超时，这样能防止请求OPS后，超时操作看起来好像成功了，但实际上不会继续处理，导致收银台交易已经完成，但OPS数据未处理
                var result = this.DoOrderApiRequest<CommonCancelCouponRequestModel, ApiResult<CommonCancelCouponResponseModel>>("/" + "thirdPeltalinCouponV2" + "/" + "commonCancelCoupon", requestModel, (int)TimeSpan.FromSeconds(30).TotalMilliseconds);
                if (result != null)
                {
                    if (result.Status == ResponseStatus.Success)
                    {
                        // As in CommonUseCoupon, a Success response with no cancelResultList still
                        // returns true with an empty list.
                        cancelledCoupons.AddRange(result.Result?.cancelResultList ?? new List<CancelCouponResult>());
                    }
                    else
                    {
                        message = (result?.GetMessage()).IsNotEmpty() ? result?.GetMessage() : "三方券撤销失败！";
                        LoggerFactory.GetLogger().Error(message);
                    }
                }
                else
                {
                    message = "三方券撤销失败！".Localize();
                    LoggerFactory.GetLogger().Error(message);
                }

                // True only for a non-null response with Success status; both failure branches
                // return false here after logging.
                return result?.Status == ResponseStatus.Success;
            }
            catch (Exception ex)
            {
                // Exceptions return false with message empty, and the cause goes only to the log.
                LoggerFactory.GetLogger().ErrorAsync("三方券撤销失败" + ex.ToString());
            }
            return false;
        }
    }
}
