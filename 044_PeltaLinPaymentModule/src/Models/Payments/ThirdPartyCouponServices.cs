/*
 * Calls the third-party coupon V2 order API endpoints through DoOrderApiRequest, with one relative
 * path per method. Consume, BeforeConsume and Prepare copy the response data and message out and
 * return whether the status is Success. Cancel also fails when any coupon in the returned list has
 * state FAILED. Support returns a nullable result that is null when the request itself fails.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.Core.Json;
using PeltaLin.Infrastructure.Data.Log;
using System.Text;

namespace PeltaLin.PaymentModule.Models.Payments
{
    public class ThirdPartyCouponServices : IThirdPartyCouponServices, IBaseServices
    {
        /// <summary>
        /// 第三方券直销（V2接口）
        /// </summary>
        /// <param name="requestModel"></param>
        /// <param name="responseModel"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        public bool Consume(ThirdPartyCouponConsumeV2RequestModel requestModel, out ThirdPartyCouponConsumeV2ResponseModel responseModel, out string msg)
        {
            var result = this.DoOrderApiRequest<ThirdPartyCouponConsumeV2RequestModel, ApiResult<ThirdPartyCouponConsumeV2ResponseModel>>(
                      "thirdPartyCouponV2/consume",
                      requestModel);
            // Data and the message are passed out whatever the status; only the return value tells
            // whether the call succeeded.
            responseModel = result.Data;
            msg = result.GetMessage();
            return result.Status == ResponseStatus.Success;
        }

        public bool BeforeConsume(ThirdPartyCouponConsumeV2RequestModel requestModel, out ThirdPartyCouponConsumeV2ResponseModel responseModel, out string msg)
        {
            // Uses the same request model and response type as Consume, sent to the beforeConsume
            // path instead.
            var result = this.DoOrderApiRequest<ThirdPartyCouponConsumeV2RequestModel, ApiResult<ThirdPartyCouponConsumeV2ResponseModel>>(
                  "thirdPartyCouponV2/beforeConsume",
                  requestModel);
            responseModel = result.Data;
            msg = result.GetMessage();
            return result.Status == ResponseStatus.Success;
        }

        /// <summary>
        /// 预下单（V2接口）
        /// </summary>
        /// <param name="requestModel"></param>
        /// <param name="responseModel"></param>
        /// <param name="msg"></param>
        /// <returns>请求是否成功</returns>
        public bool Prepare(ThirdPartyCouponPrepareV2RequestModel requestModel, out ThirdPartyCouponPrepareV2ResponseModel responseModel, out string msg)
        {
            var result = this.DoOrderApiRequest<ThirdPartyCouponPrepareV2RequestModel, ApiResult<ThirdPartyCouponPrepareV2ResponseModel>>(
                        "thirdPartyCouponV2/prepare",
                        requestModel);
            responseModel = result.Data;
            msg = result.GetMessage();
            return result.Status == ResponseStatus.Success;
        }

        /// <summary>
        /// 撤销三方券支付（V2接口）
        /// </summary>
        /// <param name="requestModel"></param>
        /// <param name="msg"></param>
        /// <returns>撤销是否成功</returns>
        public bool Cancel(ThirdPartyCouponCancelV2RequestModel requestModel, out ThirdPartyCouponCancelV2ResponseModel responseModel, out string msg)
        {
            var result = this.DoOrderApiRequest<ThirdPartyCouponCancelV2RequestModel, ApiResult<ThirdPartyCouponCancelV2ResponseModel>>(
                       "thirdPartyCouponV2/cancel",
                       requestModel);
            responseModel = result.Data;
            // A successful call can still return false, because the per-coupon list is checked as
            // well.
            if (result.Status == ResponseStatus.Success)
            {
                //对于每一个NC单号查询是否都成功了
                if (responseModel?.CancelCouponInfoList != null)
                {
                    bool hasFailed = false;
                    StringBuilder failedDesc = new StringBuilder();
                    foreach (ThirdPartyCouponCancelInfo item in responseModel.CancelCouponInfoList)
                    {
                        // Only the exact state FAILED counts, and each failed coupon adds one
                        // localized line with its code and Desc to msg. Example: A SUCCESS and B
                        // FAILED gives one line for B and a false return.
                        if (item.CancelCouponState == "FAILED")
                        {
                            failedDesc.AppendLine(string.Format("撤销失败，券号：{0}，失败原因：{1}".Localize(), item.CouponCode, item.Desc));
                            hasFailed = true;
                        }
                    }
                    msg = failedDesc?.ToString();

                    // This info log is written whenever the list is present, even when no coupon
                    // failed.
                    LoggerFactory.GetLogger().InfoFormat("服务器返回撤销券成功，但是有券没有退款成功！msg:{0},requeset:{1}", msg, JsonHelper.ToJson(requestModel));
                    return !hasFailed;
                }
                else
                {
                    LoggerFactory.GetLogger().InfoFormat("服务器返回撤销券成功，但是没有券列表！requeset:{0}", JsonHelper.ToJson(requestModel));
                }
                //没有NC单的情况下，直接返回成功
                msg = string.Empty;
                return true;
            }

            // On a failed status the API message is returned and, if not empty, logged as an
            // error. responseModel still holds whatever Data came back.
            msg = result.GetMessage();
            if (!string.IsNullOrEmpty(msg))
            {
                LoggerFactory.GetLogger().ErrorAsync(msg);
            }

            return false;
        }

        /// <summary>
        /// 第三方券是否支付（V2接口）
        /// </summary>
        /// <param name="msg"></param>
        /// <param name="requestModel"></param>
        /// <returns>返回是否支持支付方式，false则表示平台未开始渠道；msg不为null则返回计算失败错误</returns>
        public bool? Support(ThirdPartyCouponSupportV2RequestModel requestModel, out string msg)
        {
            var result = this.DoOrderApiRequest<ThirdPartyCouponSupportV2RequestModel, ApiResult<bool>>(
                      "thirdPartyCouponV2/queryPayMethodSupport",
                      requestModel);
            msg = result.GetMessage();
            if (result.Status == ResponseStatus.Success)
            {
                // A success returns Data as is; a failed request returns null, with msg still set
                // from the result.
                return result.Data;
            }
            return null;
        }
    }
}
