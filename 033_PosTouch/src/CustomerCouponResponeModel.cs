/*
 * Response shape for a customer coupon query. NewJsonResult supplies the shared result fields, and
 * data holds only the code's expiry time.
 */
using System;
using Newtonsoft.Json;

namespace PosTouch
{
    [Serializable]
    class CustomerCouponResponseModel : NewJsonResult
    {
        public CustomerCouponData data { get; set; }

    }

    [Serializable]
    class CustomerCouponData
    {
        /// <summary>
        /// 券码失效时间
        /// </summary>
        public DateTime codeExpiredDate { get; set; }
    }
}
