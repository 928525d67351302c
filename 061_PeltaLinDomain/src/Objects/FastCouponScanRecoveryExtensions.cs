/*
 * Turns coupon scan recovery on or off for a scanner and defines the paged request and response
 * for listing a customer's coupons. SetCouponRecoveryEnabled changes state only on scanners that
 * also implement IFastCouponRecoveryScan. The response carries paging values, a customer and a
 * coupon list. The customer's attributes arrive as name/value pairs and are read back by fixed
 * Chinese labels.
 */
using System.Collections.Generic;
using System.Linq;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 对实现 IFastCouponRecoveryScan 的扫描对象开启或关闭卡券扫描恢复。
    /// Enables or disables coupon scan recovery on scanners that implement IFastCouponRecoveryScan.
    /// </summary>
    public static class FastCouponScanRecoveryExtensions
    {
        /// <summary>
        /// A scanner without the recovery interface, or a null scanner, fails the is-pattern, so
        /// the call does nothing rather than throwing.
        /// </summary>
        public static void SetCouponRecoveryEnabled(this IFastCouponScan fastCouponScan, bool enabled)
        {
            if (fastCouponScan is IFastCouponRecoveryScan recoverable)
            {
                recoverable.EnableCouponRecovery = enabled;
            }
        }
    }

    public class ListCouponByCustomerRequest : BaseApiModel
    {
        /// <summary>
        /// 支付方式
        /// </summary>
        public string payMethodCode { get; set; }
        /// <summary>
        /// 顾客标记
        /// </summary>
        public string customerUniqueTag { get; set; }

        /// <summary>
        /// Page number and size are sent as set here; the response carries its own curPage,
        /// pageSize and hasMore.
        /// </summary>
        public int curPage { get; set; }

        public int pageSize { get; set; }
    }

    public class ListCouponByCustomerDTO
    {
        public int curPage { get; set; }

        public int pageSize { get; set; }

        public bool hasMore { get; set; }

        public CustomerInfo customerInfo { get; set; }

        public List<CouponDetail> couponDetailList { get; set; }

        public class CustomerInfo
        {
            /// <summary>
            /// 头像
            /// </summary>
            public string avatar { get; set; }
            /// <summary>
            /// 顾客属性
            /// </summary>
            public List<CustomerDetail> Details { get; set; }

            /// <summary>
            /// Each getter takes the first Details entry whose name exactly equals its label and
            /// returns an empty string when none matches. A null Details list makes FirstOrDefault
            /// throw ArgumentNullException.
            /// </summary>
            public string GetName()
            {
                return Details.FirstOrDefault(o => o.name == "会员名称")?.value ?? string.Empty;
            }
            public string GetPoints()
            {
                return Details.FirstOrDefault(o => o.name == "积分")?.value ?? string.Empty;
            }
            /// <summary>
            /// A missing or blank balance gives null, and so does text that decimal.TryParse
            /// rejects under the current culture. Example: "12.50" gives 12.50, and "abc" gives
            /// null.
            /// </summary>
            public decimal? GetBalance()
            {
                var content = Details.FirstOrDefault(o => o.name == "余额")?.value ?? string.Empty;
                if (string.IsNullOrWhiteSpace(content))
                {
                    return null;
                }
                var balance = decimal.Zero;
                if (decimal.TryParse(content, out balance))
                {
                    return balance;
                }

                return null;
            }
            /// <summary>
            /// 手机号
            /// </summary>
            /// <returns></returns>
            public string GetPhoneNumber()
            {
                return Details.FirstOrDefault(o => o.name == "手机号")?.value ?? string.Empty;
            }
            /// <summary>
            /// 会员卡号
            /// </summary>
            /// <returns></returns>
            public string GetCustomerNumber()
            {
                return Details.FirstOrDefault(o => o.name == "会员卡号")?.value ?? string.Empty;
            }
            /// <summary>
            /// One attribute row. When several rows share a name, the getters use the first.
            /// </summary>
            public class CustomerDetail
            {
                public string name { get; set; }
                public string value { get; set; }
            }
        }

        public class CouponDetail
        {
            /// <summary>
            /// 卡券码
            /// </summary>
            public string couponCode { get; set; }
            /// <summary>
            /// 券活动ID
            /// </summary>
            public string projectId { get; set; }
            /// <summary>
            /// 卡券类型
            /// </summary>
            public string couponType { get; set; }
            /// <summary>
            /// 卡券名称
            /// </summary>
            public string couponName { get; set; }
            /// <summary>
            /// 有效时间(起始)
            /// </summary>
            public System.DateTime startTime { get; set; }
            /// <summary>
            /// 有效时间(结束)
            /// </summary>
            public System.DateTime endTime { get; set; }
            /// <summary>
            /// 卡券可用金额
            /// </summary>
            public decimal couponCanUseAmount { get; set; }
            /// <summary>
            /// 售价
            /// </summary>
            public decimal salePrice { get; set; }
            /// <summary>
            /// 是否可用
            /// </summary>
            public bool canUse { get; set; }
            /// <summary>
            /// 不可用原因
            /// </summary>
            public string unavailableReason { get; set; }
            /// <summary>
            /// 订单关联卡券
            /// </summary>
            public string orderNo { get; set; }

        }
    }
}
