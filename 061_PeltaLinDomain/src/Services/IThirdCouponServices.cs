using PeltaLin.Domain.Objects;
using System.Collections.Generic;

namespace PeltaLin.Domain.Services
{
    /// <summary>
    /// Third-party coupon lookup, redemption and cancellation.
    /// </summary>
    public interface IThirdCouponServices : IBaseServices
    {
        /// <summary>
        /// 查询优惠券
        /// </summary>
        /// <param name="code"></param>
        /// <param name="sourceType"></param>
        /// <param name="thirdCouponFindResponseModel"></param>
        /// <returns></returns>
        bool FindCoupon(string code, int sourceType, out ThirdCouponFindResponseModel thirdCouponFindResponseModel, out string msg);

        /// <summary>
        /// 不带来源，微商
        /// </summary>
        /// <param name="code"></param>
        /// <param name="thirdCouponFindResponseModel"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        bool FindCoupon(string code, out ThirdCouponFindResponseModel thirdCouponFindResponseModel, out string msg,int type = 1);
        /// <summary>
        /// 优惠券使用
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        bool UseCoupon(string code, int sourceType, int consumeNum, string requestId, out string msg);
        
        /// <summary>
        /// 微信优惠券核销，微商核销
        /// </summary>
        /// <param name="code"></param>
        /// <param name="consumeNum"></param>
        /// <param name="requestId"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        bool UseCoupon(string code, int consumeNum, string requestId, out string msg, int type = 1);
        /// <summary>
        /// 核销
        /// </summary>
        /// <param name="codes"></param>
        /// <param name="sourceType"></param>
        /// <param name="consumeNum"></param>
        /// <param name="requestId"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        bool UseCoupons(IEnumerable<string> codes, int sourceType, int consumeNum, string requestId, out string msg);
        /// <summary>
        /// 优惠券使用
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        bool UseCoupon(string code, int sourceType, int consumeNum, string requestId,
            out List<ThirdCouponUseResponseModel.ThirdCouponInfo> thirdCouponInfos, out string msg);
        /// <summary>
        /// 优惠券使用
        /// </summary>
        /// <param name="codes"></param>
        /// <returns></returns>
        bool UseCoupons(IEnumerable<string> codes, int sourceType, int consumeNum, string requestId,
            out List<ThirdCouponUseResponseModel.ThirdCouponInfo> thirdCouponInfos, out string msg);
        /// <summary>
        /// 取消优惠券核销
        /// </summary>
        /// <param name="code"></param>
        /// <param name="consumeNum"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        bool CancelCoupon(string code, int consumeNum, out string msg, int type = 1);
        /// <summary>
        /// 获取取消优惠券核销
        /// </summary>
        /// <param name="code"></param>
        /// <param name="sourceType"></param>
        /// <param name="consumeNum"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        bool CancelCoupon(string code, int sourceType,int consumeNum, out string msg);
        /// <summary>
        /// Resolves a coupon's source type from its code, which the overloads that take sourceType
        /// require.
        /// </summary>
        bool GetCouponSourceType(string code, out int sourceType, out string msg);

        /// <summary>
        /// Also reports whether several coupons may be used together.
        /// </summary>
        bool GetCouponSourceType(string code, out int sourceType, out bool allowMulti, out string msg);

        /// <summary>
        /// Origin type of a coupon code.
        /// </summary>
        bool GetCouponOriginType(string code, out CouponOriginTypeRespDTO couponOriginType, out string msg);
        /// <summary>
        /// 平台多券使用
        /// </summary>
        /// <param name="couponCodes"></param>
        /// <param name="message"></param>
        /// <returns>成功核销的优惠券</returns>
        bool CommonUseCoupon(IEnumerable<string> couponCodes, long requestId, out List<CommonUseCouponDetail> usedCoupons, out string message);
        /// <summary>
        /// 平台多券取消核销
        /// </summary>
        /// <param name="couponCodes"></param>
        /// <param name="message"></param>
        /// <returns>成功取消核销的优惠券</returns>
        bool CommonCancelCoupon(IEnumerable<string> couponCodes, long requestId, out List<CancelCouponResult> cancelledCoupons, out string message, long? useUid = null);

        /// <summary>
        /// 查询买单码对应的买单信息（三方平台买单）
        /// </summary>
        bool QueryObbeVanMaiDanInfo(string code, out QueryMaiDanInfoResponseModel maiDanInfo, out string msg);

        /// <summary>
        /// 使用买单
        /// </summary>
        bool UseObbeVanMaiDanOrder(UseMaiDanOrderRequestModel requestModel, out string msg);

        /// <summary>
        /// 取消买单
        /// </summary>
        bool CancelObbeVanMaiDanOrder(string localOrderNo, out string msg);

        /// <summary>
        /// 美团买单预核销（查询买单码对应的买单信息）
        /// </summary>
        bool PrepareMeiTuanMaiDan(string code, out PrepareMeiTuanMaiDanResponseModel resultModel, out string msg);

        /// <summary>
        /// 美团买单核销
        /// </summary>
        bool ConsumeMeiTuanMaiDan(ConsumeMeiTuanMaiDanRequestModel requestModel, out string msg);

        /// <summary>
        /// 美团买单撤销
        /// </summary>
        bool RefundMeiTuanMaiDan(string localOrderNo, out string msg);

        /// <summary>
        /// 按会员查询可用券
        /// </summary>
        bool ListCouponByCustomer(ListCouponByCustomerRequest request, out ListCouponByCustomerDTO data, out string msg);
    }
}
