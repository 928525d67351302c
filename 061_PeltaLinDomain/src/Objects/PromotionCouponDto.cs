/*
 * Data shapes for promotion coupons and the API requests built on BaseApiModel. PromotionCouponDto
 * describes a promotion coupon together with one of its codes and that code's state and id. The
 * request models carry either a single code, a coupon uid with start and end codes and a state, or
 * a nested batch-activation payload.
 */
using System;
namespace PeltaLin.Domain.Objects
{
    [Serializable()]
    public class PromotionCouponDto
    {
        public Int64 uid { get; set; }
        public int codeLength { get; set; }
        public string name { get; set; }
        /// <summary>
        /// Unlike the nullable times in CouponDto, startDate and endDate cannot be null, so an
        /// unset date is DateTime.MinValue.
        /// </summary>
        public DateTime startDate { get; set; }
        public DateTime endDate { get; set; }
        public string description { get; set; }
        public Int64 avaliableQuantity { get; set; }

        public string couponTemplate { get; set; }
        public Int64 printingRequireCustomer { get; set; }
        public decimal printingRequireAmount { get; set; }
        public decimal sellingPrice { get; set; }
        public int enable { get; set; }
        public string codeCreatedUserCompany { get; set; }
        public int promotionCouponCodeState { get; set; }
        public string promotionCouponCode { get; set; }

        public Int64 promotionCouponCodeId { get; set; }
        public int COMMENT { get; set; }
    }

    [Serializable()]
    public class QueryPromotionCouponCodeRequestModel : BaseApiModel
    {
        public string code { get; set; }
    }

    [Serializable()]
    public class BatchQueryPromotionCouponCodeRequestModel : BaseApiModel
    {
        public Int64 promotionCouponUid { get; set; }
        public string startCode { get; set; }
        public string endCode { get; set; }
        public Int64 promotionCodeState { get; set; }
    }
    
    
    [Serializable()]
    public class SubimtBatchActivePromotionCouponCode : BaseApiModel
    {
        /// <summary>
        /// The batch payload travels as one nested object beside whatever the base model adds.
        /// </summary>
        public BatchActivePromotionCouponCodeDto batchActivePromotionCouponCodeDto { get; set; }
    }
}
