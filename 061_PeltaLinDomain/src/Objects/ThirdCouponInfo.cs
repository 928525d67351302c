using PeltaLin.Infrastructure.Data;
using PeltaLin.Persistence;
using System;
using System.Collections.Generic;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 第三方优惠券
    /// </summary>
    [Serializable]
    public class ThirdCouponInfo : PosCheckout.ICheckoutKey
    {
        /// <summary>
        /// 名称
        /// </summary>
        public string Caption { get; set; }

        /// <summary>
        /// 券码
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// 券内组数量
        /// </summary>
        public int MaxConsume { get; set; }

        /// <summary>
        /// 最小消费量
        /// </summary>
        public int MinConsume { get; set; } = 0;

        /// <summary>
        /// 支付方式编码
        /// </summary>
        public int PaymethodCode { get; set; }

        /// <summary>
        /// 促销分组UId
        /// </summary>
        public long PromotionComboGroupUid { get; set; }

        /// <summary>
        /// 收银员UId
        /// </summary>
        public long CashierUid { get; set; }

        /// <summary>
        /// 消费日期时间
        /// </summary>
        public DateTime? ConsumeDate { get; set; }

        /// <summary>
        /// 券对应的商品列表
        /// </summary>
        public List<ThridCouponProductInfo> Products { get; set; }

        /// <summary>
        /// 组合分组
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public PromotionComboGroup PromotionComboGroup { get; set; }

        /// <summary>
        /// 自定义支付方式标识信息
        /// </summary>
        public CommonCouponItem CommonCouponItem { get; set; }

        /// <summary>
        /// 第三方券统扣后每券平摊到的抵扣金额
        /// </summary>
        public decimal OneCouponDiscountAmount { get; set; }

        /// <summary>
        /// 是否启用扫券核销
        /// </summary>
        public bool UseScanAndConsumeMode { get; set; }

        /// <summary>
        /// 券支付记录
        /// </summary>
        public IEnumerable<TicketPayment> CouponPayments { get; set; }

        /// <summary>
        /// 原写入字段已不使用 兼容本地字段使用
        /// </summary>
        public int? UseQuantity { get; set; }

        /// <summary>
        /// 转换为匹配数据
        /// </summary>
        /// <returns></returns>
        public string ToMatchData()
        {
            // Builds code and caption joined by a dot. Code "A1" with caption "Tea" gives
            // "A1.Tea".
            return string.Format("{0}.{1}", Code, Caption);

        }

        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="pendingOrderUid"></param>
        /// <returns></returns>
        public OrderThirdCouponInfo BuildOrderThirdCouponInfo(long pendingOrderUid)
        {
            // Builds a persisted copy for the given pending order. The user id comes from the
            // current security context, and a new Uid is generated on every call. CommonCouponItem
            // is stored as JSON and the scan mode flag as 1 or 0. Products, payments, the
            // per-coupon discount and UseQuantity are not copied.
            return new OrderThirdCouponInfo
            {
                UserId = SecurityContext.Account.UserIdInt,
                Caption = this.Caption,
                Code = this.Code,
                MaxConsume = this.MaxConsume,
                MinConsume = this.MinConsume,
                PaymethodCode = this.PaymethodCode,
                PromotionGroupUid = this.PromotionComboGroupUid,
                CashierUid = this.CashierUid,
                ConsumeDate = this.ConsumeDate,
                CommonCouponItem = JsonHelper.ToJson(this.CommonCouponItem),
                UseScanAndConsumeMode = this.UseScanAndConsumeMode ? 1 : 0,
                PendingOrderUid = pendingOrderUid,
                Uid = UIdGenerator.CreateNew()
            };
        }
    }

    /// <summary>
    /// 第三方券商品信息
    /// </summary>
    [Serializable]
    public class ThridCouponProductInfo
    {
        /// <summary>
        /// 商品
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public Product Product { get; set; }

        /// <summary>
        /// 商品UId
        /// </summary>
        public long ProductUId { get; set; }

        /// <summary>
        /// 商品数量
        /// </summary>
        public decimal Quantity { get; set; }
    }
}
