namespace PeltaLin.Domain.Services
{
    using PeltaLin.Domain.Objects;
    using System.Collections.Generic;

    /// <summary>
    /// Coupons and order coupons.
    /// </summary>
    public interface ICouponServices : IBaseServices
    {
        /// <summary>
        ///获取优惠券对象及对应的数量（使用缓存中的优惠券）
        /// </summary>
        /// <param name="couponCodes"></param>
        /// <returns></returns>
        List<CouponDto> GetCouponWithCouponCode(List<CouponCode> couponCodes);

        //获取订单券
        PromotionCouponDto GetShoppingCardCouponDto(string code, out string msg);
        /// <summary>
        /// 批量获取订单券
        /// </summary>
        /// <param name="promotionCouponUid"></param>
        /// <param name="startCode"></param>
        /// <param name="endCode"></param>
        /// <param name="promotionCodeState"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        List<PromotionCouponDto> GetShoppingCardCouponDtoList(long promotionCouponUid, string startCode, string endCode, int promotionCodeState, out string msg);

        /// <summary>
        /// 批量修改订单券激活状态
        /// </summary>
        /// <param name="model"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        bool SubmitBatchActivePromotionCouponCodeDto(SubimtBatchActivePromotionCouponCode model, out string msg);

        /// <summary>
        /// 批量 激活校验
        /// </summary>
        /// <param name="model"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        bool BatchActivePromotionCouponCodeValidate(SubimtBatchActivePromotionCouponCode model, out string msg);

        /// <summary>
        /// 订单券批量校验
        /// </summary>
        /// <param name="codes"></param>
        /// <returns></returns>
        IEnumerable<PromotionCouponBatchValidateResult> BatchValidate(List<string> codes);
    }
}
