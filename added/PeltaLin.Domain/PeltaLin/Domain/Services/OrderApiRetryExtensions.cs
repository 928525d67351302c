using System;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Services
{
    /// <summary>
    /// The order API call with its own wait and retry count, as 061 ThirdCouponServices redeems
    /// coupons (waitTime: 6000, retryCount: 5): the store service's DoOrderApiRequest with that
    /// timeout and that many retries.
    /// </summary>
    public static class OrderApiRetryExtensions
    {
        public static TResult DoOrderApiRequest<TApiModel, TResult>(this IBaseServices baseServices, String apiPath, TApiModel content, Int32 waitTime, Int32 retryCount)
            where TApiModel : BaseApiModel
            where TResult : ApiResult, new()
        {
            Delegate cancel = null;
            return baseServices.DoOrderApiRequest<TApiModel, TResult>(apiPath, content, waitTime, ref cancel, retryCount);
        }
    }
}
