using System;

namespace PeltaLin.Domain.Objects.Promotions.Coupon
{
    /// <summary>
    /// 优惠券销售表
    /// </summary>
    public class CouponSale
    {
        /// <summary>
        /// uid购券明细表Uid
        /// </summary>
        public long uid { get; set; }
        /// <summary>
        /// userId归属用户
        /// </summary>
        public long userId { get; set; }
        /// <summary>
        /// 导购员Uid，关联guide表
        /// </summary>
        public long guiderUid { get; set; }
        /// <summary>
        /// 优惠券编码ID
        /// </summary>
        public long couponCodeId { get; set; }
        /// <summary>
        /// 优惠券卡密
        /// </summary>
        public string couponCode { get; set; }
        /// <summary>
        /// 收银订单号
        /// </summary>
        public string buyOrderNo { get; set; }
        /// <summary>
        /// 收银员Uid，关联cashier表
        /// </summary>
        public long cashierUid { get; set; }
        /// <summary>
        /// 购买时间
        /// </summary>
        public DateTime buyDate { get; set; }
        /// <summary>
        /// 退券时间
        /// </summary>
        public DateTime? cancelDate { get; set; }
        /// <summary>
        /// 状态，1已售1已使用2对应订单作废3退券
        /// </summary>
        public int state { get; set; }
        /// <summary>
        /// 支付金额
        /// </summary>
        public decimal payAmount { get; set; }
        /// <summary>
        /// 支付方式,乐刷支付时为了方便订单回调payMethod=LS_WECHAT或者LS_ALIPAY 否则支付方式的CODE值。
        /// </summary>
        public string payMethod { get; set; }
        /// <summary>
        /// 支付方式对应的code,如果是乐刷支付方式时，payMethod=LS_WECHAT或者payMethod=LS_ALIPAY则code值对应乐刷的编号9801,9802,否则对应支付方式的code编码
        /// </summary>
        public int payMethodCode { get; set; }
    }
}
