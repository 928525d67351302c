/*
 * Asks for one page of coupons for a local order number and payment method. The response carries
 * the page position, a totalCount and that page's coupons in Data, which stays null until it is
 * assigned.
 */
using System.Collections.Generic;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 查询卡券详情
    /// </summary>
    public class QueryCouponPageInfoRequest : BaseApiModel
    {
        public int pageNum { get; set; }

        public int pageSize { get; set; }
        /// <summary>
        /// 支付方式
        /// </summary>
        public int payMethodCode { get; set; }
        /// <summary>
        /// 订单
        /// </summary>
        public string localOrderNo { get; set; }
    }

    public class QueryCouponPageInfoResponse
    {
        public int pageNum { get; set; }

        public int pageSize { get; set; }

        public int totalCount { get; set; }
        /// <summary>
        /// 待退款卡券列表。
        /// </summary>
        public List<Coupon> Data { get; set; }

        public class Coupon
        {
            public string couponName { get; set; }

            public string couponCode { get; set; }
            /// <summary>
            /// 面值
            /// </summary>
            public decimal bookAmount { get; set; }
            /// <summary>
            /// 实际抵扣金额
            /// </summary>
            public decimal discountAmount { get; set; }
        }
    }
}
