using System.Collections.Generic;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 小票一键结账折扣上下文。
    /// </summary>
    public class TicketDiscountContext
    {
        /// <summary>
        /// 获取或设置订单级折扣上下文。
        /// </summary>
        public OrderDiscount OrderDiscount { get; set; }

        /// <summary>
        /// 获取或设置商品折扣上下文列表。
        /// </summary>
        public List<OrderItemDiscount> OrderItemDiscounts { get; set; }

        /// <summary>
        /// 获取或设置本系统优惠券上下文列表。
        /// </summary>
        public List<PeltaLinOrderCoupon> PeltaLinCoupons { get; set; }

        /// <summary>
        /// 获取或设置第三方优惠券上下文列表。
        /// </summary>
        public List<OrderThirdCoupon> OrderThirdCoupons { get; set; }
    }

    /// <summary>
    /// 订单级折扣上下文。
    /// </summary>
    public class OrderDiscount
    {
        /// <summary>
        /// 获取或设置请求订单折扣。
        /// </summary>
        public decimal RequestOrderDiscount { get; set; }

        /// <summary>
        /// 获取或设置请求订单金额。
        /// </summary>
        public decimal? RequestOrderAmount { get; set; }

        /// <summary>
        /// 获取或设置请求优惠金额。
        /// </summary>
        public decimal RequestReductionAmount { get; set; }

        /// <summary>
        /// 获取或设置是否自由优惠。
        /// </summary>
        public bool RequestFreeDiscount { get; set; }

        /// <summary>
        /// 获取或设置是否整单免单。
        /// </summary>
        public bool RequestFreeAll { get; set; }

        /// <summary>
        /// 获取或设置一键凑整模式。
        /// </summary>
        public WipeZeroMode? ManualRoundingMode { get; set; }
    }

    /// <summary>
    /// 商品级折扣上下文。
    /// </summary>
    public class OrderItemDiscount
    {
        /// <summary>
        /// 获取或设置小票商品 UID。
        /// </summary>
        public long TicketItemUid { get; set; }

        /// <summary>
        /// 获取或设置手动折扣。
        /// </summary>
        public decimal ManualDiscount { get; set; }

        /// <summary>
        /// 获取或设置手动单价。
        /// </summary>
        public decimal? ManualPrice { get; set; }

        /// <summary>
        /// 获取或设置手动金额。
        /// </summary>
        public decimal ManualAmount { get; set; }

        /// <summary>
        /// 获取或设置是否赠送。
        /// </summary>
        public bool IsGive { get; set; }

        /// <summary>
        /// 获取或设置是否禁用折扣。
        /// </summary>
        public bool DisableDiscount { get; set; }
    }

    /// <summary>
    /// 本系统优惠券上下文。
    /// </summary>
    public class PeltaLinOrderCoupon
    {
        /// <summary>
        /// 获取或设置扫码码值。
        /// </summary>
        public string ScanCode { get; set; }

        /// <summary>
        /// 获取或设置优惠券实体。
        /// </summary>
        public PromotionCoupon PromotionCoupon { get; set; }
    }

    /// <summary>
    /// 第三方优惠券上下文。
    /// </summary>
    public class OrderThirdCoupon
    {
        /// <summary>
        /// 获取或设置优惠券码值。
        /// </summary>
        public string CouponCode { get; set; }

        /// <summary>
        /// 获取或设置支付方式编码。
        /// </summary>
        public int PaymethodCode { get; set; }

        /// <summary>
        /// 获取或设置核销数量。
        /// </summary>
        public int Quantity { get; set; }
    }
}
