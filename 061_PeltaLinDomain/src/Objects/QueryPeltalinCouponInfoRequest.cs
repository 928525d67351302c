/*
 * Request and response for querying coupons tied to a ticket. The request sends its ids as
 * strings. The response carries a total count and Coupon rows whose bookAmount and promotion uid
 * may be null.
 */
using System.Collections.Generic;

namespace PeltaLin.Domain.Objects
{
    public class QueryPeltalinCouponInfoRequest: BaseApiModel
    {
        public string ticketUserId { get; set; }
        public string ticketUid { get; set; }
    }

    public class QueryPeltalinCouponInfoResponse
    {
        public int totalCount { get; set; }

        public List<Coupon> Data { get; set; }

        public class Coupon
        {
            public string couponName { get; set; }

            public string couponCode { get; set; }

            public decimal? bookAmount { get; set; }

            public long? promotionCouponUid { get; set; }
        }
    }
}
