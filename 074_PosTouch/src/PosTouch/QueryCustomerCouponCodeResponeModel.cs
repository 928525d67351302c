/*
 * Response on NewJsonResult whose data lists a customer's CouponCode entries.
 */
using System;
using System.Collections.Generic;
using PeltaLin.Domain.Objects;

namespace PosTouch
{
    [Serializable]
    class QueryCustomerCouponCodeResponeModel : NewJsonResult
    {
        public List<CouponCode> data { get; set; }
    }
}
