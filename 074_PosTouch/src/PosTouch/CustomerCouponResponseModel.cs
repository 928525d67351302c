/*
 * Response result whose data property holds the customer coupon payload.
 */
using PeltaLin.Domain.Objects;
using System;

namespace PosTouch
{
    [Serializable]
    class CustomerCouponResponseModel : NewJsonResult
    {
        public CustomerCouponData data { get; set; }
    }
}
