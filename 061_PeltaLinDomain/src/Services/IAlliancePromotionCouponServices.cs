/*
 * Declares alliance coupon access, store-wide or by area. Query calls return API response models,
 * while Get calls return coupon DTO lists, and the by-area list takes several area ids at once.
 * Code generation follows the same store-wide and by-area split. The commission calls expose
 * distribution info, a has-info check and the commission area ids.
 */
using System.Collections.Generic;
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Services
{
    public interface IAlliancePromotionCouponServices : IBaseServices
    {
        AlliancePromotionCouponResponseModel QueryAlliancePromotionCoupons();

        AlliancePromotionCouponResponseModel QueryAlliancePromotionCouponsByAreaId(int areaId);

        GenerateAllianceCodeResponseModel GenerateCouponCode(GenerateAllianceCodeRequestModel requestModel);

        GenerateAllianceCodeResponseModel GenerateCouponCodeByAreaId(GenerateAllianceCodeByAreaIdRequestModel requestModel);

        List<AlliancePromotionCouponDto> GetAlliancePromotionCoupons();
        List<AlliancePromotionCouponDto> GetAlliancePromotionCouponsByAreaId(List<int> areas);

        CommisionDistributedInfoResponseModel QueryCommisionDistributedInfo();

        bool HasCommisionDistributedInfo();

        List<int> GetCommisionAreaList();
    }
}
