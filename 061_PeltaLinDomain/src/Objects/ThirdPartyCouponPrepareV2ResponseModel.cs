using PeltaLin.Domain.Objects;

using System;
using System.Collections.Generic;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// Pre-check result describing what the coupon would deduct and how it is booked.
    /// </summary>
    public class ThirdPartyCouponPrepareV2ResponseModel
    {
        /// <summary>
        /// string 第三方优惠券code
        /// </summary>
        public string CouponCode { get; set; }

        /// <summary>
        /// int 优惠券类型,1:金额券,2:折扣券,3:套餐券
        /// </summary>
        public int CouponType { get; set; }

        /// <summary>
        /// string 优惠类型
        /// </summary>
        public string DiscountType { get; set; }

        /// <summary>
        /// string 优惠code，有的券可能存有优惠券code(比如Coupon,大众点评的)
        /// </summary>
        public string DiscountCode { get; set; }

        /// <summary>
        /// string 团购详情
        /// </summary>
        public string couponGroupName { get; set; }

        /// <summary>
        /// string 券过期时间
        /// </summary>
        public DateTime couponEndTime { get; set; }

        /// <summary>
        /// string 折扣/满减
        /// </summary>
        public string ProductDiscountType { get; set; }

        /// <summary>
        /// string 第三方券唯一订单号
        /// </summary>
        public string ThirdCouponOrderNo { get; set; }

        /// <summary>
        /// string 优惠券名称
        /// </summary>
        public string CouponName { get; set; }

        /// <summary>
        /// string 优惠券项目id,淘宝券使用，供rbx反向调用
        /// </summary>
        public string CouponProjectId { get; set; }

        /// <summary>
        /// int 第三方优惠券的抵扣起步额
        /// </summary>
        public int MinConsume { get; set; }

        /// <summary>
        /// int第三方优惠券的最高消费额
        /// </summary>
        public int MaxConsume { get; set; }

        /// <summary>
        /// 券可以抵扣的金额
        /// </summary>
        public decimal CouponCanUseAmount { get; set; }

        /// <summary>
        /// 券使用后抵扣金额
        /// </summary>
        public decimal CouponUseAmount { get; set; }

        /// <summary>
        /// string 入账类型，COST:消费，INCOME:收入
        /// </summary>
        public string BookAmountIncomeType { get; set; }

        /// <summary>
        /// string 生意金额，根据入账类型，有可能是收入也有可能是成本
        /// </summary>
        public decimal BookAmount { get; set; }

        /// <summary>
        /// string 超额金额
        /// </summary>
        public decimal OverflowAmount { get; set; }

        /// <summary>
        /// 出卖给渠道的价格（券单价）
        /// </summary>
        public decimal CouponSellPrice { get; set; }

        /// <summary>
        /// 本次券记录总抵扣金额
        /// </summary>
        public decimal DiscountAmount { get; set; }

        /// <summary>
        /// List<ThirdPartyCouponDiscountInfo>  折扣商品信息
        /// </summary>
        public List<ThirdPartyCouponDiscountInfoV2> DiscountInfoList { get; set; }

        /// <summary>
        /// Copies the coupon fields into a ThirdPartyCoupon; discount lines, booking amounts and
        /// end time are left out, and consumeCount stays null.
        /// </summary>
        public ThirdPartyCoupon BuildCoupon()
        {
            return new ThirdPartyCoupon
            {
                couponCode = CouponCode,
                couponType = CouponType,
                couponName = CouponName,
                maxConsume = MaxConsume,
                minConsume = MinConsume,
                couponUseAmount = CouponUseAmount,
                thirdCouponOrderNo = ThirdCouponOrderNo

            };
        }
        
    }
}
