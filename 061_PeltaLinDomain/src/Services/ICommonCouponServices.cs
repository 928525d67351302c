/*
 * Declares the general coupon contract across one use. Prepare returns the coupon item before use,
 * and BeforeConsume returns per-coupon results ahead of consuming. The consume, cancel and
 * scan-and-consume calls apply or undo use, CallBackCouponByWeb handles web-side callbacks, and
 * QueryCouponSuitableDetails lists suitable coupons. Consume, Cancel and ScanAndConsume are marked
 * Obsolete, and each has a V2 form that takes the same request model and an out msg. Calling the
 * older forms raises build warnings.
 */
using System;
using System.Collections.Generic;
using PeltaLin.Domain.Objects;
namespace PeltaLin.Domain.Services
{
    public interface ICommonCouponServices : IBaseServices
    {
        /// <summary>
        /// 优惠券消费前请求，包含了不可用优惠券的返回
        /// </summary>
        CommonCouponItem Prepare(CommonCouponPrepareRequestModel commonCouponPrepareRequestModel, out string msg);
        /// <summary>
        /// 优惠券操作时，返回的数据对象集合
        /// </summary>
        IEnumerable<CommonCouponConsumeApiResponseDTO> BeforeConsume(CommonCouponConsumeRequestModel commonCouponConsumeRequestModel);
        /// <summary>
        /// 优惠券消费
        /// </summary>
        [Obsolete]
        IEnumerable<CommonCouponConsumeApiResponseDTO> Consume(CommonCouponConsumeRequestModel commonCouponConsumeRequestModel);
        /// <summary>
        /// The attribute also covers this second Consume overload, so both pre-V2 consume forms are
        /// deprecated.
        /// </summary>
        [Obsolete]
        IEnumerable<CommonCouponConsumeApiResponseDTO> Consume(CommonCouponConsumeRequestModel commonCouponConsumeRequestModel, out string msg);
        /// <summary>
        /// 优惠券消费
        /// </summary>
        IEnumerable<CommonCouponConsumeApiResponseDTO> ConsumeV2(CommonCouponConsumeRequestModel commonCouponConsumeRequestModel, out string msg);
        /// <summary>
        /// 优惠券取消
        /// </summary>
        [Obsolete]
        bool Cancel(CommonCouponCancelRequestModel commonCouponCancelRequestModel, out string msg);

        /// <summary>
        /// 优惠券取消
        /// </summary>
        bool CancelV2(CommonCouponCancelRequestModel commonCouponCancelRequestModel, out string msg);
        /// <summary>
        /// 优惠券扫码消费
        /// </summary>
        [Obsolete]
        IEnumerable<CommonCouponScanAndConsumeApiResponseDTO> ScanAndConsume(CommonCouponConsumeRequestModel commonCouponConsumeRequestModel, out string msg);
        /// <summary>
        /// 优惠券扫码消费
        /// </summary>
        IEnumerable<CommonCouponScanAndConsumeApiResponseDTO> ScanAndConsumeV2(CommonCouponConsumeRequestModel commonCouponConsumeRequestModel, out string msg);

        /// <summary>
        /// 回调优惠券接口，这里是web前台那边过来的。
        /// </summary>
        bool CallBackCouponByWeb(CallBackCouponByWebRequestModel callBackCouponByWebRequestModel);

        /// <summary>
        /// 查询合适的优惠券详情列表
        /// </summary>
        QueryCouponSuitableDetailsResponse QueryCouponSuitableDetails(QueryCouponSuitableDetailsRequest queryCouponSuitableDetailsRequest, out string msg);
    }
    
}
