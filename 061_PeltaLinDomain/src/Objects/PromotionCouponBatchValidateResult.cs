namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 优惠券批量验证请求的返回结果
    /// </summary>
    [System.Serializable]
    public class PromotionCouponBatchValidateResult
    {
        /// <summary>
        /// 特别注意：传给SDK的原始券码，不要用从优惠券对象里解析出来的实际生成的券码
        /// </summary>
        public string code { get; set; }

        /// <summary>
        /// 是否可用：1可用，-1已经使用过，2非有效期内，3非有效时间内，4超过使用上限 5同类型只能一张，
        /// 6后端校验通过前端校验失败，
        /// 7券与券之间不互斥，8营业日期不符合，
        /// -3查询优惠券列表为空其他异常，
        /// -4获取优惠券详情为空
        /// </summary>
        public int canUse { get; set; }

        /// <summary>
        /// 优惠券不可用时，给收银员看的错误信息
        /// </summary>
        public string validateErrorMsg { get; set; }

        /// <summary>
        /// 优惠券详情
        /// </summary>
        public PromotionCoupon sdkPromotionCoupon { get; set; }
    }
}
