using System.Collections.Generic;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 买单券查询订单的响应
    /// </summary>
    public class QueryMaiDanInfoResponseModel
    {
        /// <summary>
        /// Order total before the coupons are applied.
        /// </summary>
        public decimal totalAmount { get; set; }

        /// <summary>
        /// 抖音优惠券后应付的共计
        /// </summary>
        public decimal couponShouldPayTotalAmount { get; set; }

        /// <summary>
        /// 抖音优惠券已支付的金额共计
        /// </summary>
        public decimal couponPayTotalAmount { get; set; }

        /// <summary>
        /// 抖音优惠券收入共计
        /// </summary>
        public decimal couponIncomeTotalAmount { get; set; }

        /// <summary>
        /// 优惠后应付的金额
        /// </summary>
        public decimal finalPayAmountNoDiscounts { get; set; }

        /// <summary>
        /// 实收金额
        /// </summary>
        public decimal finalPayAmountActualReceive { get; set; }

        /// <summary>
        /// 优惠券数据明细
        /// </summary>
        public List<MaiDanCouponItemInfo> maiDanCouponItemInfoList { get; set; }

        /// <summary>
        /// 查询到的远程订单Uid
        /// </summary>
        public string orderId { get; set; }

        /// <summary>
        /// 查询到的远程订单订单号
        /// </summary>
        public string localOrderNo { get; set; }
    }
    /// <summary>
    /// One coupon applied to the order, pairing the store coupon code with the platform coupon
    /// code. All amounts are nullable and may be missing.
    /// </summary>
    public class MaiDanCouponItemInfo
    {
        /// <summary>
        /// 使用的优惠券的券码
        /// </summary>
        public string peltalinCouponCode { get; set; }

        /// <summary>
        /// 抖音优惠券券码
        /// </summary>
        public string obbeVanCouponCode { get; set; }

        /// <summary>
        /// 优惠券面值
        /// </summary>
        public decimal? couponAmount { get; set; }

        /// <summary>
        /// 优惠券应支付金额 = 抖音优惠券信息 couponAmount -（solution部分 payAmount * 使用额度 - 收入 actualIncome）
        /// </summary>
        public decimal? userShouldPayAmount { get; set; }

        /// <summary>
        /// 优惠券实际支付金额
        /// </summary>
        public decimal? userPayAmount { get; set; }

        /// <summary>
        /// 优惠券收入金额
        /// </summary>
        public decimal? realIncome { get; set; }
    }

    /// <summary>
    /// Display model for a single coupon, with face value, income and the amount actually used.
    /// </summary>
    public class MaiDanCouponInfo
    {
        public string Name { get; set; }
        public string Code { get; set; }
        /// <summary>
        /// 面值
        /// </summary>
        public decimal CouponAmount { get; set; }
        /// <summary>
        /// 收入
        /// </summary>
        public decimal IncomeAmount { get; set; }
        /// <summary>
        /// 使用额度
        /// </summary>
        public decimal CouponUseAmount { get; set; }
    }
}
