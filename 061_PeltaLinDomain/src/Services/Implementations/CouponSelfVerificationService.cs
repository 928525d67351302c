/*
 * Asks the third-party coupon endpoint to cancel a verified order and turns the reply into a bool
 * plus a message. A non-success status yields the reply's message, or a default when that is null,
 * and logs it. Success counts only when the reply lists at least one cancelled coupon. Any
 * exception becomes false, with its text appended to the message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data.Log;

namespace PeltaLin.Domain.Services.Implementations
{
    public class CouponSelfVerificationService:ICouponSelfVerificationService
    {
        public bool CancelOrder(CouponSelfVerificationCancelOrderRequest request, out string msg)
        {
            try
            {
                var rtn = this.DoOrderApiRequest<CouponSelfVerificationCancelOrderRequest, ApiResult<List<CouponSelfVerificationCancelOrderResponse>>>(
                   "/thirdPartyCoupon/customer/cancelOrder", request);
                msg = string.Empty;
                if (rtn.Status != ResponseStatus.Success)
                {
                    msg = rtn?.GetMessage() ?? "撤销验券失败！";
                    if (!string.IsNullOrEmpty(msg))
                    {
                        LoggerFactory.GetLogger().ErrorAsync(msg);
                    }
                    return false;
                }

                // A success status with null or empty Data still fails, with its own message.
                if (rtn.Data?.Any()==true)
                {
                    return true;
                }

                msg = "接口未返回撤销成功的券信息！";
                return false;
            }
            catch (Exception ex)
            {
                msg = "撤销验券失败!" + ex.Message;
                LoggerFactory.GetLogger().ErrorAsync(msg);
            }

            return false;
        }
    }
}
