/*
 * Wraps the coupon endpoints of the order API. Each public method takes a request model, posts it
 * through DoOrderApiRequest to a fixed path, and turns the response into an item, a list or a
 * bool. Before sending, the prepare call and every consume-style call pass the model through
 * GetRequestModel or GetConsumeRequestModel, which alter the caller's model in place by moving fee
 * lines out of the product list into separate fee fields. No method lets an exception escape:
 * failures are passed to the logger's ErrorAsync without awaiting it, and only some methods also
 * report them through msg. The class holds no fields, so the methods can be called in any order.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure.Data.Log;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Policy;
using System.Text;

namespace PeltaLin.Domain.Services.Implementations
{
    /// <summary>
    /// 通用券服务类
    /// </summary>
    public class CommonCouponServices : ICommonCouponServices, IBaseServices
    {
        /// <summary>
        /// 验券准备
        /// </summary>
        /// <param name="commonCouponPrepareRequestModel"></param>
        /// <returns></returns>
        public CommonCouponItem Prepare(CommonCouponPrepareRequestModel commonCouponPrepareRequestModel,out string msg)
        {
            // msg is set before the try because the catch block does not assign it; a null
            // response later turns it into null through the null-conditional call.
            msg = "";
            CommonCouponItem commonCouponItem = new CommonCouponItem();
            try
            {
                // Alters the caller's model before it is sent: fee products are summed into
                // serviceFee, siteFee and nullBarcodeProductFee and then removed from
                // paymentProducts.
                GetRequestModel(commonCouponPrepareRequestModel);
                string endpoint = "thirdPartyCoupon/prepare";
                var response = this.DoOrderApiRequest<CommonCouponPrepareRequestModel, CommonCouponPrepareResponseModel>(endpoint, commonCouponPrepareRequestModel, 30000);
                // A null response or null result makes the method return null rather than the
                // empty item created above.
                commonCouponItem = response?.result;
                // Any non-empty response message is logged as an error, whatever the status, and
                // is also handed back to the caller.
                msg = response?.GetMessage();
                if (!string.IsNullOrEmpty(msg))
                {
                    LoggerFactory.GetLogger().ErrorAsync(msg);
                }
            }
            catch (Exception ex)
            {
                // On an exception the empty CommonCouponItem from above is returned and msg keeps
                // its empty value, so the failure shows only in the log.
                LoggerFactory.GetLogger().ErrorAsync("通用券验券准备失败" + ex.ToString());
            }
            return commonCouponItem;
        }

        /// <summary>
        /// 验券
        /// </summary>
        /// <param name="commonCouponConsumeRequestModel"></param>
        /// <returns></returns>
        public IEnumerable<CommonCouponConsumeApiResponseDTO> Consume(CommonCouponConsumeRequestModel commonCouponConsumeRequestModel)
        {
            // Same request as the overload with msg, but the response message is only logged and
            // never returned; an exception yields this empty list.
            List<CommonCouponConsumeApiResponseDTO> dtoList = new List<CommonCouponConsumeApiResponseDTO>();
            try
            {
                GetConsumeRequestModel(commonCouponConsumeRequestModel);
                string endpoint = "thirdPartyCoupon/consume";
                var response = this.DoOrderApiRequest<CommonCouponConsumeRequestModel, CommonCouponConsumeResponseModel>(endpoint, commonCouponConsumeRequestModel, 5000);
                // dtoList becomes null when the response or its result is null, so the return can
                // be null as well as empty.
                dtoList = response?.result;
                var msg = response?.GetMessage();
                if (!string.IsNullOrEmpty(msg))
                {
                    LoggerFactory.GetLogger().ErrorAsync(msg);
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("通用券验券失败" + ex.ToString());
            }
            return dtoList;
        }

        /// <summary>
        /// 验券
        /// </summary>
        /// <param name="commonCouponConsumeRequestModel"></param>
        /// <returns></returns>
        public IEnumerable<CommonCouponConsumeApiResponseDTO> Consume(CommonCouponConsumeRequestModel commonCouponConsumeRequestModel, out string msg)
        {
            List<CommonCouponConsumeApiResponseDTO> dtoList = new List<CommonCouponConsumeApiResponseDTO>();
            try
            {
                GetConsumeRequestModel(commonCouponConsumeRequestModel);
                string endpoint = "thirdPartyCoupon/consume";
                var response = this.DoOrderApiRequest<CommonCouponConsumeRequestModel, CommonCouponConsumeResponseModel>(endpoint, commonCouponConsumeRequestModel, 5000);
                dtoList = response?.result;
                // msg is assigned in both the try and the catch paths, which the out parameter
                // needs to be definitely assigned; a null response gives null here.
                msg = response?.GetMessage();
                if (!string.IsNullOrEmpty(msg))
                {
                    LoggerFactory.GetLogger().ErrorAsync(msg);
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("通用券验券失败" + ex.ToString());
                // The full exception goes to the log, while the caller gets the fixed prefix plus
                // only ex.Message.
                msg = "通用券验券失败!Msg:" + ex.Message;
            }
            return dtoList;
        }

        /// <summary>
        /// 验券
        /// </summary>
        /// <param name="commonCouponConsumeRequestModel"></param>
        /// <returns></returns>
        public IEnumerable<CommonCouponConsumeApiResponseDTO> ConsumeV2(CommonCouponConsumeRequestModel commonCouponConsumeRequestModel, out string msg)
        {
            List<CommonCouponConsumeApiResponseDTO> dtoList = new List<CommonCouponConsumeApiResponseDTO>();
            try
            {
                GetConsumeRequestModel(commonCouponConsumeRequestModel);
                // Same flow as the Consume overload with msg; only the endpoint path differs.
                string endpoint = "thirdPartyCoupon/consumeV2";
                var response = this.DoOrderApiRequest<CommonCouponConsumeRequestModel, CommonCouponConsumeResponseModel>(endpoint, commonCouponConsumeRequestModel, 5000);
                dtoList = response?.result;
                msg = response?.GetMessage();
                if (!string.IsNullOrEmpty(msg))
                {
                    LoggerFactory.GetLogger().ErrorAsync(msg);
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("通用券验券失败" + ex.ToString());
                msg = "通用券验券失败!Msg:" + ex.Message;
            }
            return dtoList;
        }

        /// <summary>
        /// 查询券批次
        /// </summary>
        /// <param name="queryCouponSuitableDetailsRequest"></param>
        /// <returns></returns>
        public QueryCouponSuitableDetailsResponse QueryCouponSuitableDetails(QueryCouponSuitableDetailsRequest queryCouponSuitableDetailsRequest,out string msg)
        {
            try
            {
                // Unlike the other thirdPartyCoupon paths, this one starts with a slash, and the
                // request is sent without any fee split.
                var endpoint = "/thirdPartyCoupon/queryCouponSuitableDetails";
                var result = this.DoOrderApiRequest<QueryCouponSuitableDetailsRequest, ApiResult<QueryCouponSuitableDetailsResponse>>(endpoint, queryCouponSuitableDetailsRequest, 5000);
			    msg = string.Empty;
                // msg is filled only for a non-success status, so a successful response that
                // carries a message returns it to nobody. A null result throws here and ends in
                // the catch, which returns null.
                if (result.Status != ResponseStatus.Success)
                {
                    msg = result?.GetMessage();
                    if (!string.IsNullOrEmpty(msg))
                    {
                        LoggerFactory.GetLogger().ErrorAsync(msg);
                    }
                }
                // Data is returned for success and failure statuses alike; only an exception
                // reaches the null return at the end.
                return result.Data;
            }
            catch (Exception ex)
            {
                msg = "通用券验券失败!" + ex.Message;
                LoggerFactory.GetLogger().ErrorAsync("通用券验券失败" + ex.ToString());
            }
            return null;
        }


        /// <summary>
        /// 通用券撤回
        /// </summary>
        /// <param name="commonCouponCancelRequestModel"></param>
        /// <returns></returns>
        public bool Cancel(CommonCouponCancelRequestModel commonCouponCancelRequestModel, out string msg)
        {
            // result stays false unless a success response carries at least one per-coupon entry
            // and none of them failed; a null or empty list gives false with an empty msg.
            bool result = false;
            msg = "";
            try
            {
                string endpoint = "thirdPartyCoupon/cancel";
                var response = this.DoOrderApiRequest<CommonCouponCancelRequestModel, CommonCouponCancelResponseModel>(endpoint, commonCouponCancelRequestModel, 30000);
                if (response.Status == ResponseStatus.Success)
                {
                    if (response.result != null && response.result.Count > 0)
                    {
                        StringBuilder sb = new StringBuilder();
                        bool b = false;
                        foreach (var item in response.result)
                        {
                            // Only NoDataAuth and Fail count as failures; any other per-coupon
                            // status counts as cancelled. Each failure adds one line with the
                            // coupon number read from item.result and that item's message.
                            if (item.Status == ResponseStatus.NoDataAuth || item.Status == ResponseStatus.Fail)
                            {
                                sb.AppendLine(string.Format("撤销失败，券号：{0}，失败原因：{1}", item.result, item.GetMessage()));
                                b = true;
                            }
                        }
                        msg = sb?.ToString();
                        // Example: three entries, one with status Fail, give msg with one line and
                        // a false return.
                        result = !b;
                    }
                }
                else
                {
                    // On a non-success status the top-level message goes to msg and result stays
                    // false.
                    msg = response.GetMessage();
                    if (!string.IsNullOrEmpty(msg))
                    {
                        LoggerFactory.GetLogger().ErrorAsync(msg);
                    }
                }
            }
            catch (Exception ex)
            {
                // On an exception msg stays empty and false is returned, so the details are only
                // in the log.
                LoggerFactory.GetLogger().ErrorAsync("通用券撤销失败" + ex.ToString());
            }
            return result;
        }

        /// <summary>
        /// 通用券撤回(批量撤销优化后的撤销接口)
        /// </summary>
        /// <param name="commonCouponCancelRequestModel"></param>
        /// <returns></returns>
        public bool CancelV2(CommonCouponCancelRequestModel commonCouponCancelRequestModel, out string msg)
        {
            bool result = false;
            msg = "";
            try
            {
                string endpoint = "thirdPartyCoupon/cancelV2";
                var response = this.DoOrderApiRequest<CommonCouponCancelRequestModel, CommonCouponCancelV2ResponseModel>(endpoint, commonCouponCancelRequestModel, 30000);
                if (response.Status == ResponseStatus.Success)
                {
                    // The V2 response reports counts (total, success) plus a detail list, instead
                    // of one status entry per coupon.
                    var result2 = response.result;
                    // A success status with a null result returns false with an empty msg.
                    if (result2 != null)
                    {
                        if (result2.total > 0)
                        {
                            // When every coupon succeeded, the method returns true with an empty
                            // msg and does not look at the details.
                            if (result2.total == result2.success)
                            {
                                result = true;
                            }
                            else
                            {
                                StringBuilder sb = new StringBuilder();
                                bool b = false;
                                // A null detail list is replaced by an empty one; b then stays
                                // false and the method returns true even though total and success
                                // differ.
                                foreach (var item in response.result.detailDTOList ?? new List<CouponCancelDetailDTO>())
                                {
                                    // A detail status of 1 means cancelled, and any other value
                                    // becomes a failure line. Example: total 3, success 2 and one
                                    // detail with status 0 give a one-line msg naming that
                                    // couponCode, and a false return.
                                    if (item.status != 1)
                                    {
                                        sb.AppendLine(string.Format("撤销失败，券号：{0}，失败原因：{1}", item.couponCode, item.message));
                                        b = true;
                                    }
                                }
                                msg = sb?.ToString();
                                result = !b;
                            }
                        }
                        else
                        {
                            // A total of zero or less is handled as malformed data: msg gets a
                            // fixed text, result stays false, and nothing is logged.
                            msg = "通用券撤销失败,接口数据异常！";
                        }
                    }
                }
                else
                {
                    msg = response.GetMessage();
                    if (!string.IsNullOrEmpty(msg))
                    {
                        LoggerFactory.GetLogger().ErrorAsync(msg);
                    }
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("通用券撤销失败" + ex.ToString());
            }
            return result;
        }

        /// <summary>
        /// 通用券扫码验券
        /// </summary>
        /// <param name="commonCouponConsumeRequestModel"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        public IEnumerable<CommonCouponScanAndConsumeApiResponseDTO> ScanAndConsume(CommonCouponConsumeRequestModel commonCouponConsumeRequestModel, out string msg)
        {
            msg = "";
            List<CommonCouponScanAndConsumeApiResponseDTO> dtoList = new List<CommonCouponScanAndConsumeApiResponseDTO>();
            try
            {
                GetConsumeRequestModel(commonCouponConsumeRequestModel);
                string endpoint = "thirdPartyCoupon/scanAndConsume";
                var response = this.DoOrderApiRequest<CommonCouponConsumeRequestModel, CommonCouponScanAndConsumeResponseModel>(endpoint, commonCouponConsumeRequestModel, 30000);
                dtoList = response?.result;
                // msg comes from the first DTO's own message, not from the response-level message,
                // so messages on later DTOs or on the response itself are neither returned nor
                // logged.
                if (dtoList != null && dtoList.Count > 0)
                    msg = dtoList.FirstOrDefault().GetMessage();
                if (!string.IsNullOrEmpty(msg))
                {
                    LoggerFactory.GetLogger().ErrorAsync(msg);
                }
            }
            catch (Exception ex)
            {
                // An exception leaves msg empty, and the returned list is whatever dtoList held at
                // that point.
                LoggerFactory.GetLogger().ErrorAsync("通用券扫码验券失败" + ex.ToString());
            }
            return dtoList;
        }

        /// <summary>
        /// 通用券扫码验券-批量验券优化后接口
        /// </summary>
        /// <param name="commonCouponConsumeRequestModel"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        public IEnumerable<CommonCouponScanAndConsumeApiResponseDTO> ScanAndConsumeV2(CommonCouponConsumeRequestModel commonCouponConsumeRequestModel, out string msg)
        {
            msg = "";
            List<CommonCouponScanAndConsumeApiResponseDTO> dtoList = new List<CommonCouponScanAndConsumeApiResponseDTO>();
            try
            {
                GetConsumeRequestModel(commonCouponConsumeRequestModel);
                // Same handling as ScanAndConsume; only the endpoint path differs.
                string endpoint = "thirdPartyCoupon/scanAndConsumeV2";
                var response = this.DoOrderApiRequest<CommonCouponConsumeRequestModel, CommonCouponScanAndConsumeResponseModel>(endpoint, commonCouponConsumeRequestModel, 30000);
                dtoList = response?.result;
                if (dtoList != null && dtoList.Count > 0)
                    msg = dtoList.FirstOrDefault().GetMessage();
                if (!string.IsNullOrEmpty(msg))
                {
                    LoggerFactory.GetLogger().ErrorAsync(msg);
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("通用券扫码验券失败" + ex.ToString());
            }
            return dtoList;
        }
        /// <summary>
        /// 通用券被动回调
        /// </summary>
        /// <returns></returns>
        public bool CallBackCouponByWeb(CallBackCouponByWebRequestModel callBackCouponByWebRequestModel)
        {
            bool result = false;
            try
            {
                // This path sits outside thirdPartyCoupon, and the model is sent without any fee
                // split.
                string endpoint = "/coupon/meituan/callBackCouponByWeb";
                var response = this.DoOrderApiRequest<CallBackCouponByWebRequestModel, ApiResult>(endpoint, callBackCouponByWebRequestModel, 30000);
                // True only for an explicit success status, so a null response gives false. The
                // message is logged but not returned.
                result = response?.Status == ResponseStatus.Success;
                var msg = response?.GetMessage();
                if (!string.IsNullOrEmpty(msg))
                {
                    LoggerFactory.GetLogger().ErrorAsync(msg);
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("美团券撤回失败" + ex.ToString());
            }
            return result;
        }

        /// <summary>
        /// Splits fee lines out of a prepare request. Products with uid 88881238886947888 are
        /// summed into serviceFee, those with uid 999912388869479999 into siteFee, and those with
        /// uid 9998 or named Product.NULL_BARCODE_PRODUCT_NAME into nullBarcodeProductFee. Example:
        /// lines of 5 (uid 88881238886947888), 3 (uid 9998) and 20 (any other uid) give serviceFee
        /// 5, siteFee 0 and nullBarcodeProductFee 3, and leave only the 20 line. A null or empty
        /// list leaves the fee fields untouched.
        /// </summary>
        private void GetRequestModel(CommonCouponPrepareRequestModel requestModel)
        {
            //''此处为临时处理服务费和站点费用拆分功能
            if (requestModel != null && requestModel.paymentProducts != null && requestModel.paymentProducts.Count() > 0)
            {
                requestModel.serviceFee = requestModel.paymentProducts.Where(T => T.productUid == 88881238886947888).Sum(T => T.shouldReceivedMoney);
                requestModel.siteFee = requestModel.paymentProducts.Where(T => T.productUid == 999912388869479999).Sum(T => T.shouldReceivedMoney);
                requestModel.nullBarcodeProductFee = requestModel.paymentProducts.Where(T => T.productUid == 9998 || T.productName == Product.NULL_BARCODE_PRODUCT_NAME).Sum(T => T.shouldReceivedMoney);
                // Removes exactly the lines summed into the three fee fields above, so each such
                // line reaches the request only through its fee field.
                requestModel.paymentProducts = requestModel.paymentProducts.Where(T => T.productUid != 999912388869479999 && T.productUid != 88881238886947888 && T.productUid != 9998 && T.productName != Product.NULL_BARCODE_PRODUCT_NAME);
            }
        }
        /// <summary>
        /// Same split as GetRequestModel, applied to consumeCouponOrderInfo.productList. It runs
        /// only when the model, its order info and the list are all non-null and the list is
        /// non-empty. A second call on the same model would reset the three fees to zero, because
        /// the first call already removed the fee lines.
        /// </summary>
        private void GetConsumeRequestModel(CommonCouponConsumeRequestModel requestModel)
        {
            //''此处为临时处理服务费和站点费用拆分功能
            if (requestModel != null && requestModel.consumeCouponOrderInfo != null && requestModel.consumeCouponOrderInfo.productList != null && requestModel.consumeCouponOrderInfo.productList.Count() > 0)
            {
                requestModel.consumeCouponOrderInfo.serviceFee = requestModel.consumeCouponOrderInfo.productList.Where(T => T.productUid == 88881238886947888).Sum(T => T.shouldReceivedMoney);
                requestModel.consumeCouponOrderInfo.siteFee = requestModel.consumeCouponOrderInfo.productList.Where(T => T.productUid == 999912388869479999).Sum(T => T.shouldReceivedMoney);
                requestModel.consumeCouponOrderInfo.nullBarcodeProductFee = requestModel.consumeCouponOrderInfo.productList.Where(T => T.productUid == 9998 || T.productName == Product.NULL_BARCODE_PRODUCT_NAME).Sum(T => T.shouldReceivedMoney);
                requestModel.consumeCouponOrderInfo.productList = requestModel.consumeCouponOrderInfo.productList.Where(T => T.productUid != 999912388869479999 && T.productUid != 88881238886947888 && T.productUid != 9998 && T.productName != Product.NULL_BARCODE_PRODUCT_NAME);
            }
        }


        /// <summary>
        /// 通用券预验券
        /// </summary>
        /// <param name="commonCouponConsumeRequestModel"></param>
        /// <returns></returns>
        public IEnumerable<CommonCouponConsumeApiResponseDTO> BeforeConsume(CommonCouponConsumeRequestModel commonCouponConsumeRequestModel)
        {
            List<CommonCouponConsumeApiResponseDTO> dtoList = new List<CommonCouponConsumeApiResponseDTO>();
            try
            {
                GetConsumeRequestModel(commonCouponConsumeRequestModel);
                // Uses the consume model and its fee split but posts to beforeConsume; the
                // response message is only logged, and null or empty lists come back as in
                // Consume.
                string endpoint = "thirdPartyCoupon/beforeConsume";
                var response = this.DoOrderApiRequest<CommonCouponConsumeRequestModel, CommonCouponConsumeResponseModel>(endpoint, commonCouponConsumeRequestModel, 30000);
                dtoList = response?.result;
                var msg = response?.GetMessage();
                if (!string.IsNullOrEmpty(msg))
                {
                    LoggerFactory.GetLogger().ErrorAsync(msg);
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("通用券验校验失败" + ex.ToString());
            }
            return dtoList;
        }
    }
}
