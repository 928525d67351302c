/*
 * ApiResult whose data is a list of CouponCode, named with its full namespace.
 */
using System;
using System.Collections.Generic;

namespace PeltaLin.Domain.Objects
{
    [Serializable]
    public class QueryCustomerCouponCodeResponeModel: ApiResult
    {
        public List<PeltaLin.Domain.Objects.CouponCode> data { get; set; }
    }
}
