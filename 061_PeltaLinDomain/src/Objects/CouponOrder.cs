using System;
using System.Collections.Generic;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 查询券订单-根据券编号请求实体类
    /// </summary>
    [Serializable]
    public class QueryCouponOrderByCouponCodeRequestModel : BaseApiModel
    {
        /// <summary>
        /// 券编号
        /// </summary>
        public string couponCode { get; set; }

        /// <summary>
        /// The parameterless constructor chains to the base API model so any shared request fields
        /// get set up.
        /// </summary>
        public QueryCouponOrderByCouponCodeRequestModel() : base() { }
    }
    /// <summary>
    /// 查询券订单-根据券编号返回实体类
    /// </summary>
    [Serializable]
    public class QueryCouponOrderByCouponCodeResponseModel: ApiResult
    {
        /// <summary>
        /// 返回结果
        /// </summary>
        public CouponOrder result { get; set; }

        public QueryCouponOrderByCouponCodeResponseModel() : base() { }
    }
    /// <summary>
    /// 查询券订单-根据券编号返回实体类
    /// </summary>
    [Serializable]
    public class CouponOrder
    {
        /// <summary>
        /// couponOrderState uses 9 for active and -9 for void, unlike the 0/1/2/-1/-2 scheme in
        /// CouponCodeInfo.couponCodeState; the two must not be mixed.
        /// </summary>
        public string couponOrderNo { get; set; }
        /// <summary>
        /// 0-冻结 9-生效 -9-作废
        /// </summary>
        public int couponOrderState { get; set; }
        /// <summary>
        /// 正向订单编号
        /// </summary>
        public string localOrderNo { get; set; }
        /// <summary>
        /// 正向订单的完整的支付历史信息
        /// </summary>
        public string localPayHistory { get; set; }
        /// <summary>
        /// 券编号信息列表
        /// </summary>
        public List<CouponCodeInfo> couponCodeInfoList { get; set; }

    }
    /// <summary>
    /// couponCodeInfoList may be null when nothing comes back for the order. useDateTime stays null
    /// until the coupon is redeemed.
    /// </summary>
    [Serializable]
    public class CouponCodeInfo
    {
        /// <summary>
        /// 优惠券唯一编码
        /// </summary> 
        public string couponCode { get; set; }
        /// <summary>
        /// 优惠券券名
        /// </summary> 
        public string couponName { get; set; }
        /// <summary>
        /// 最低售价
        /// </summary> 
        public decimal originalSellPrice { get; set; }
        /// <summary>
        /// 用户实付金额
        /// </summary> 
        public decimal sellPrice { get; set; }
        /// <summary>
        /// 券状态  0-未使用；1-使用中（冻结）；2-已使用；-1-已作废；-2-已退货
        /// </summary> 
        public int couponCodeState { get; set; }
        /// <summary>
        /// 创建时间
        /// </summary> 
        public DateTime createDateTime { get; set; }
        /// <summary>
        /// 兑换时间
        /// </summary> 
        public DateTime? useDateTime { get; set; }
    }
}
