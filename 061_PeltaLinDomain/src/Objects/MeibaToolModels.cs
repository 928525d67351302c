/*
 * Defines the request, sent with a single code, and the nested response models for preparing a
 * MeiTuan MaiDan payment. The response carries order-level totals, a list of coupon items and a
 * list of assignment entries keyed by projectId. Each entry holds rule lists of products,
 * categories, classrooms and usage times.
 */
using System.Collections.Generic;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 美团买单准备请求及响应模型。
    /// Request and response models for preparing a MeiTuan MaiDan payment.
    /// </summary>
    public class PrepareMeiTuanMaiDanRequestModel : BaseApiModel
    {
        public string code { get; set; }
    }

    public class PrepareMeiTuanMaiDanResponseModel
    {
        public decimal totalOriginalPrice { get; set; }
        public decimal totalVoucherOriginalPrice { get; set; }
        public decimal totalVoucherBuyPrice { get; set; }
        public decimal totalBuyPrice { get; set; }
        public decimal maitonPayPrice { get; set; }
        public string orderId { get; set; }
        public string localOrderNo { get; set; }
        public int discountCode { get; set; }
        /// <summary>
        /// Coupon items and assignInfoList entries both carry a projectId, but nothing in these
        /// models links them.
        /// </summary>
        public List<MeiTuanMaiDanCouponItemInfo> maiDanCouponItemInfoList { get; set; }
        public List<MeiTuanMaiDanAssignInfoItem> assignInfoList { get; set; }
    }

    public class MeiTuanMaiDanCouponItemInfo
    {
        /// <summary>
        /// These price fields are nullable, unlike the response totals, so an absent value stays
        /// null instead of becoming 0.
        /// </summary>
        public decimal? originalPrice { get; set; }
        public decimal? couponBuyPrice { get; set; }
        public string code { get; set; }
        public string orderId { get; set; }
        public string projectId { get; set; }
        public decimal? realIncome { get; set; }
        public string incomeType { get; set; }
        public string couponName { get; set; }
    }

    public class MeiTuanMaiDanAssignInfoItem
    {
        public string projectId { get; set; }
        public MeiTuanMaiDanAssignInfo assignInfo { get; set; }
    }

    /// <summary>
    /// Each list holds one kind of rule. Any list that is not assigned stays null, so read them
    /// with null checks.
    /// </summary>
    public class MeiTuanMaiDanAssignInfo
    {
        public string productAssignRuleType { get; set; }
        public string projectType { get; set; }
        public List<MeiTuanMaiDanNormalAssignProductDetail> normalAssignProductDetailList { get; set; }
        public List<MeiTuanMaiDanComboAssignProductDetail> comboAssignProductDetailList { get; set; }
        public List<MeiTuanMaiDanClassRoomAssignDetail> classRoomAssignDetailList { get; set; }
        public List<MeiTuanMaiDanCategoryAssignDetail> categoryAssignDetailList { get; set; }
        public List<MeiTuanMaiDanUsageTime> usageTimeList { get; set; }
        public List<MeiTuanMaiDanExcludeNormalProductDetail> excludeNormalProductDetailList { get; set; }
        public List<MeiTuanMaiDanExcludeCategoryDetail> excludeCategoryDetailList { get; set; }
    }

    public class MeiTuanMaiDanNormalAssignProductDetail
    {
        public string barcode { get; set; }
        public decimal? quantity { get; set; }
    }
}
