/*
 * Wraps the order API's third-party coupon endpoints: prepare, pre-check, consume,
 * scan-and-consume and cancel, plus a web coupon callback. Each public method sends its request
 * through DoOrderApiRequest with an endpoint path and a timeout. It returns the response payload
 * and logs any response message or exception instead of throwing. Before prepare, pre-check,
 * consume and scan-and-consume, a private helper rewrites the request in place, moving marked
 * product lines out of the product list into fee fields, so callers' request objects are changed
 * by these calls.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure.Data.Log;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace PeltaLin.PaymentModule.Implementations
{
    public class CommonCouponServices : ICommonCouponServices
    {
        /// <summary>
        /// Product uid whose lines are summed into siteFee and removed from the product list before
        /// a request is sent.
        /// </summary>
        private const long UserManualProductUid = 999912388869479999L;
        /// <summary>
        /// Product uid that, like a product named Product.NULL_BARCODE_PRODUCT_NAME, marks lines
        /// that are summed into nullBarcodeProductFee and removed from the list.
        /// </summary>
        private const long NullBarcodeProductUid = -9998L;

        /// <summary>
        /// Rewrites the request, posts it to thirdPartyCoupon/prepare and returns the response's
        /// result item. msg gets the response message, which is also logged when non-empty. If the
        /// call throws, the exception is logged, msg stays empty and the freshly created empty item
        /// is returned. If the response itself is null, null is returned.
        /// </summary>
        public CommonCouponItem Prepare(CommonCouponPrepareRequestModel commonCouponPrepareRequestModel, out string msg)
        {
            msg = "";
            CommonCouponItem commonCouponItem = new CommonCouponItem();
            try
            {
                // Must run before sending, because it fills the fee fields and filters the product
                // list that the endpoint receives.
                GetRequestModel(commonCouponPrepareRequestModel);
                CommonCouponPrepareResponseModel commonCouponPrepareResponseModel = this.DoOrderApiRequest<CommonCouponPrepareRequestModel, CommonCouponPrepareResponseModel>("thirdPartyCoupon/prepare", commonCouponPrepareRequestModel, 3000);
                commonCouponItem = commonCouponPrepareResponseModel?.result;
                msg = commonCouponPrepareResponseModel?.GetMessage();
                if(!string.IsNullOrEmpty(msg))
                {
                    LoggerFactory.GetLogger().ErrorAsync(msg);
                }                
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("通用券验券准备失败" + ex.ToString());
            }            
            return commonCouponItem;
        }

        /// <summary>
        /// Same flow as Prepare, against thirdPartyCoupon/consume, passing 5000 as the timeout
        /// where the other calls pass 3000. Returns an empty list on exception and null when the
        /// response is null. The response message is only logged, not handed back to the caller.
        /// </summary>
        public IEnumerable<CommonCouponConsumeApiResponseDTO> Consume(CommonCouponConsumeRequestModel commonCouponConsumeRequestModel)
        {
            List<CommonCouponConsumeApiResponseDTO> commonCouponConsumeApiResponseDTO = new List<CommonCouponConsumeApiResponseDTO>();
            try
            {
                GetConsumeRequestModel(commonCouponConsumeRequestModel);
                CommonCouponConsumeResponseModel commonCouponConsumeResponseModel = this.DoOrderApiRequest<CommonCouponConsumeRequestModel, CommonCouponConsumeResponseModel>("thirdPartyCoupon/consume", commonCouponConsumeRequestModel, 5000);
                commonCouponConsumeApiResponseDTO = commonCouponConsumeResponseModel?.result;
                string msg = commonCouponConsumeResponseModel?.GetMessage();
                if(!string.IsNullOrEmpty(msg))
                {
                    LoggerFactory.GetLogger().ErrorAsync(msg);
                }                
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("通用券验券失败" + ex.ToString());
            }
            return commonCouponConsumeApiResponseDTO;
        }


        /// <summary>
        /// Sends the request unchanged to thirdPartyCoupon/cancel. Returns true only when the
        /// overall status is SUCCESS, the result list is non-empty and no entry has status DEVICE
        /// or SYSTEM_FAIL. A SUCCESS response with a null or empty list returns false with msg
        /// empty.
        /// </summary>
        public bool Cancel(CommonCouponCancelRequestModel commonCouponCancelRequestModel, out string msg)
        {
            bool result = false;
            msg = "";
            try
            {
                CommonCouponCancelResponseModel commonCouponCancelResponseModel = this.DoOrderApiRequest<CommonCouponCancelRequestModel, CommonCouponCancelResponseModel>("thirdPartyCoupon/cancel", commonCouponCancelRequestModel, 3000);
                // A null response throws here; the catch logs it and the method returns false.
                if (commonCouponCancelResponseModel.Status == ResponseStatus.SUCCESS)
                {
                    if(commonCouponCancelResponseModel.result != null && commonCouponCancelResponseModel.result.Count > 0)
                    {
                        StringBuilder builder = new StringBuilder();
                        bool isErr = false;
                        foreach (var item in commonCouponCancelResponseModel.result)
                        {
                            // Only these two statuses count as failures; entries with any other
                            // status are treated as cancelled. Each failure appends one line with
                            // the coupon number, taken from the entry's result, and its message,
                            // so msg lists every failed coupon.
                            if(item.Status == ResponseStatus.DEVICE || item.Status == ResponseStatus.SYSTEM_FAIL)
                            {
                                builder.AppendLine($"撤销失败，券号：{item.result}，失败原因：{item.GetMessage()}");
                                isErr = true;
                            }
                        }
                        msg = builder?.ToString();
                        result = !isErr;
                    }
                }
                else
                {
                    // On a non-SUCCESS status the top-level message goes both to the caller and to
                    // the log, and result stays false.
                    msg = commonCouponCancelResponseModel.GetMessage();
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
        /// Like Consume, against thirdPartyCoupon/scanAndConsume. Here msg comes from the first
        /// entry of the result list rather than from the response, so it is empty when the list is
        /// null or empty.
        /// </summary>
        public IEnumerable<CommonCouponScanAndConsumeApiResponseDTO> ScanAndConsume(CommonCouponConsumeRequestModel commonCouponConsumeRequestModel, out string msg)
        {
            msg = "";
            List<CommonCouponScanAndConsumeApiResponseDTO> commonCouponConsumeApiResponseDTO = new List<CommonCouponScanAndConsumeApiResponseDTO>();
            try
            {
                GetConsumeRequestModel(commonCouponConsumeRequestModel);
                CommonCouponScanAndConsumeResponseModel commonCouponConsumeResponseModel = this.DoOrderApiRequest<CommonCouponConsumeRequestModel, CommonCouponScanAndConsumeResponseModel>("thirdPartyCoupon/scanAndConsume", commonCouponConsumeRequestModel, 3000);
                commonCouponConsumeApiResponseDTO = commonCouponConsumeResponseModel?.result;
                if (commonCouponConsumeApiResponseDTO != null && commonCouponConsumeApiResponseDTO.Count > 0)
                {
                    msg = commonCouponConsumeApiResponseDTO.FirstOrDefault().GetMessage();
                }
                if (!string.IsNullOrEmpty(msg))
                {
                    LoggerFactory.GetLogger().ErrorAsync(msg);
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("通用券扫码验券失败" + ex.ToString());
            }
            return commonCouponConsumeApiResponseDTO;
        }

        /// <summary>
        /// Posts to /coupon/meituan/callBackCouponByWeb without rewriting the request. Returns true
        /// only for a SUCCESS status; a null response or an exception gives false.
        /// </summary>
        public bool CallBackCouponByWeb(CallBackCouponByWebRequestModel callBackCouponByWebRequestModel)
        {
            bool result = false;
            try
            {
                ApiResult apiResult = this.DoOrderApiRequest<CallBackCouponByWebRequestModel, ApiResult>("/coupon/meituan/callBackCouponByWeb", callBackCouponByWebRequestModel, 3000);
                result = apiResult?.Status == ResponseStatus.SUCCESS;
                string msg = apiResult?.GetMessage();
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
        /// Example: lines with the manual uid at 5, the null-barcode uid at 3 and a normal product
        /// at 10 give serviceFee 0, siteFee 5 and nullBarcodeProductFee 3. The list then holds only
        /// the 10 line. A null request or an empty product list leaves the request untouched.
        /// </summary>
        private void GetRequestModel(CommonCouponPrepareRequestModel requestModel)
        {
            if (requestModel != null)
            {
                if (requestModel.paymentProducts != null && requestModel.paymentProducts.Count() > 0)
                {
                    requestModel.serviceFee = 0;
                    // The sums are taken before the list is filtered; in the reverse order both
                    // would be 0. For the same reason, running this twice on one object sets both
                    // fees to 0, because the marked lines are already gone.
                    requestModel.siteFee = requestModel.paymentProducts.Where(T => T.productUid == UserManualProductUid).Sum(T => T.shouldReceivedMoney);
                    requestModel.nullBarcodeProductFee = requestModel.paymentProducts.Where(T => T.productUid == NullBarcodeProductUid || T.productName == Product.NULL_BARCODE_PRODUCT_NAME).Sum(T => T.shouldReceivedMoney);
                    // Where is deferred, so the new list is a query over the original sequence
                    // that is evaluated each time it is enumerated.
                    requestModel.paymentProducts = requestModel.paymentProducts.Where(
                        T => T.productUid != UserManualProductUid && T.productUid != NullBarcodeProductUid && T.productName != Product.NULL_BARCODE_PRODUCT_NAME); // 支付商品列表去掉手工商品、空码商品
                }
            }
        }

        /// <summary>
        /// Same rewrite as GetRequestModel, applied to consumeCouponOrderInfo and its productList.
        /// It does nothing unless the order info exists and has products.
        /// </summary>
        private void GetConsumeRequestModel(CommonCouponConsumeRequestModel requestModel)
        {
            if (requestModel != null)
            {
                if (requestModel.consumeCouponOrderInfo != null && requestModel.consumeCouponOrderInfo.productList != null && requestModel.consumeCouponOrderInfo.productList.Count() > 0)
                {
                    requestModel.consumeCouponOrderInfo.serviceFee = 0;
                    requestModel.consumeCouponOrderInfo.siteFee = requestModel.consumeCouponOrderInfo.productList.Where(T => T.productUid == UserManualProductUid).Sum(T => T.shouldReceivedMoney);
                    requestModel.consumeCouponOrderInfo.nullBarcodeProductFee = requestModel.consumeCouponOrderInfo.productList.Where(T => T.productUid == NullBarcodeProductUid || T.productName == Product.NULL_BARCODE_PRODUCT_NAME).Sum(T => T.shouldReceivedMoney);
                    requestModel.consumeCouponOrderInfo.productList = requestModel.consumeCouponOrderInfo.productList.Where(
                        T => T.productUid != UserManualProductUid && T.productUid != NullBarcodeProductUid && T.productName != Product.NULL_BARCODE_PRODUCT_NAME); // 支付商品列表去掉手工商品、空码商品
                }
            }
        }

        /// <summary>
        /// Pre-checks coupons at thirdPartyCoupon/beforeConsume with the same rewrite, return
        /// values and logging as Consume, but with the shorter timeout.
        /// </summary>
        public IEnumerable<CommonCouponConsumeApiResponseDTO> BeforeConsume(CommonCouponConsumeRequestModel commonCouponConsumeRequestModel)
        {
            List<CommonCouponConsumeApiResponseDTO> commonCouponConsumeApiResponseDTO = new List<CommonCouponConsumeApiResponseDTO>();
            try
            {
                GetConsumeRequestModel(commonCouponConsumeRequestModel);
                CommonCouponConsumeResponseModel commonCouponConsumeResponseModel = this.DoOrderApiRequest<CommonCouponConsumeRequestModel, CommonCouponConsumeResponseModel>("thirdPartyCoupon/beforeConsume", commonCouponConsumeRequestModel, 3000);
                commonCouponConsumeApiResponseDTO = commonCouponConsumeResponseModel?.result;
                string msg = commonCouponConsumeResponseModel?.GetMessage();
                if (!string.IsNullOrEmpty(msg))
                {
                    LoggerFactory.GetLogger().ErrorAsync(msg);
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("通用券验校验失败" + ex.ToString());
            }
            return commonCouponConsumeApiResponseDTO;

        }
    }
}
