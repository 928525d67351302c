using PeltaLin.Domain.Objects;
using System.Collections.Generic;

namespace PeltaLin.Domain.Services
{
    /// <summary>
    /// （折扣）券服务
    /// </summary>
    public interface ICouponServices : IBaseServices
    {
        /// <summary>
        /// 查询券码对应的券信息
        /// </summary>
        /// <param name="couponCodes"></param>
        /// <returns></returns>
        List<CouponDto> GetCouponWithCouponCode(List<CouponCode> couponCodes);
        /// <summary>
        /// 获取优惠券单个信息
        /// </summary>
        /// <param name="code"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        PromotionCouponDto GetShoppingCardCouponDto(string code, out string msg);
        /// <summary>
        /// 获取优惠券批量信息
        /// </summary>
        /// <param name="promotionCouponUid"></param>
        /// <param name="startCode"></param>
        /// <param name="endCode"></param>
        /// <param name="promotionCodeState"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        List<PromotionCouponDto> GetShoppingCardCouponDtoList(long promotionCouponUid, string startCode, string endCode, int promotionCodeState, out string msg);

        /// <summary>
        /// 批量激活优惠券码
        /// </summary>
        /// <param name="model"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        bool SubmitBatchActivePromotionCouponCodeDto(SubimtBatchActivePromotionCouponCode model, out string msg);
        /// <summary>
        /// 批量激活优惠券码验证
        /// </summary>
        /// <param name="model"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        bool BatchActivePromotionCouponCodeValidate(SubimtBatchActivePromotionCouponCode model, out string msg);

        /// <summary>
        /// 批量验证优惠券
        /// </summary>
        /// <param name="codes"></param>
        /// <returns></returns>
        IEnumerable<PromotionCouponBatchValidateResult> BatchValidate(List<string> codes);

        /// <summary>
        /// 根据优惠券码批量查询优惠券信息
        /// </summary>
        /// <param name="codes"></param>
        /// <param name="result"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        bool BatchValidate(IEnumerable<string> codes, out IEnumerable<PromotionCouponBatchValidateResult> result, out string msg);

        /// <summary>
        /// 检查优惠券
        /// </summary>
        /// <param name="coupons"></param>
        /// <param name="errorMsg"></param>
        /// <returns></returns>
        bool CheckCoupons(List<PromotionCoupon> coupons, out string errorMsg);

        /// <summary>
        /// 使用优惠券
        /// </summary>
        /// <param name="customerUId"></param>
        /// <param name="promotionCoupon"></param>
        /// <param name="ticketUId"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        bool UseCoupon(long? customerUId, long ticketUId, PromotionCoupon promotionCoupon, out string msg);

        /// <summary>
        /// 验证使用次数是否超过限制
        /// </summary>
        /// <param name="promotionCoupons"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        bool CheckCouponUsageLimitTimes(IEnumerable<PromotionCoupon> promotionCoupons, out string msg);

        /// <summary>
        /// 根据优惠券码查询优惠券订单信息
        /// </summary>
        /// <param name="couponCode"></param>
        /// <param name="couponOrder"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        bool QueryCouponOrderByCouponCode(string couponCode, out CouponOrder couponOrder, out string msg);

        /// <summary>
        /// 根据优惠券码退货
        /// </summary>
        /// <param name="couponOrderNo"></param>
        /// <param name="couponCodeList"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        bool RefundCouponCodeOfCouponOrder(string couponOrderNo, List<string> couponCodeList, out string msg);
    }
}
