/*
 * Data models for coupon exchanges with a remote service. They cover a response carrying a list of
 * coupons, a request asking for a number of codes against a commission uid, and a response
 * returning a template, the generated code strings and an empty-code flag. Commission distribution
 * results, a DTO that pairs one coupon with its generated codes, and area-scoped variants of the
 * query and generation requests complete the set. Every class is marked Serializable and holds
 * only auto-properties, so none of them checks its values. The three request models extend
 * BaseApiModel, and the two ApiResult-derived responses put their payload in a property named
 * data.
 */
using System;
using System.Collections.Generic;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// Adds only the coupon list, under the name data, to what ApiResult already carries.
    /// </summary>
    [Serializable]
    public class AlliancePromotionCouponResponseModel : ApiResult
    {
        public List<AlliancePromotionCoupon> data { get; set; }
    }
    /// <summary>
    /// 自营券模型
    /// </summary>
    [Serializable]
    public class AlliancePromotionCoupon
    {
        /// <summary>
        /// The commission quantities are decimals, so fractional amounts survive a round trip, and
        /// nothing in this class relates commissionQuantity to commissionCreatedQuantity.
        /// </summary>
        public long commissionUid { get; set; }
        public decimal commissionQuantity { get; set; }
        public DateTime commissionCreatedDatetime { get; set; }
        public decimal commissionCreatedQuantity { get; set; }
        public string company { get; set; }
        public string tel { get; set; }
        public string address { get; set; }
        public string companyLogo { get; set; }
        public long id { get; set; }
        public long userId { get; set; }
        /// <summary>
        /// Switches such as enable, canUseJustInTime, printable, enableCustomCode and
        /// ruleAssignedUserCanUse are ints rather than bools, so callers compare against numeric
        /// values themselves.
        /// </summary>
        public int enable { get; set; }
        public string name { get; set; }
        /// <summary>
        /// Two separate date pairs are held, startDate/endDate and
        /// avaliableBeginTime/avaliableEndTime, and the class keeps no rule tying one pair to the
        /// other.
        /// </summary>
        public DateTime startDate { get; set; }
        public DateTime endDate { get; set; }
        public DateTime avaliableBeginTime { get; set; }
        public DateTime avaliableEndTime { get; set; }
        public long uid { get; set; }
        public decimal avaliableQuantity { get; set; }
        public long printingRequireCustomer { get; set; }
        public decimal printingRequireAmount { get; set; }
        public int codeLength { get; set; }
        public decimal requiredAmount { get; set; }
        public string couponTemplate { get; set; }
        public int canUseJustInTime { get; set; }
        public int couponType { get; set; }
        public decimal createdQuantity { get; set; }
        public string defaultImagePath { get; set; }
        public string description { get; set; }
        public int printable { get; set; }
        public int enableCustomCode { get; set; }
        public int ruleAssignedUserCanUse { get; set; }
        public int areaId { get; set; }
    }

    /// <summary>
    /// 根据自营券获取的所有券码集合，实体或模型类
    /// </summary>
    [Serializable]
    public class GenerateAllianceCodeRequestModel : BaseApiModel
    {
        /// <summary>
        /// 自营券UId
        /// </summary>
        public long commissionUid { get; set; }
        /// <summary>
        /// 券码数量
        /// </summary>
        public int codeNum { get; set; }
    }

    /// <summary>
    /// 根据自营券获取的所有券码集合，实体或模型类
    /// </summary>
    [Serializable]
    public class GenerateAllianceCodeResponseModel : ApiResult
    {
        /// <summary>
        /// 数据集合
        /// </summary>
        public GenerateAllianceCodeResult data { get; set; }
    }

    /// <summary>
    /// 各个表数据总和
    /// </summary>
    [Serializable]
    public class GenerateAllianceCodeResult
    {
        public string couponTemplate { get; set; }
        public List<string> promotionCouponCodeList { get; set; }

        /// <summary>
        /// isCodeEmpty is stored as received, and no code here derives it from
        /// promotionCouponCodeList, so the flag and the list are read independently.
        /// </summary>
        public bool isCodeEmpty { get; set; }

    }

    /// <summary>
    /// 各个表查询结果类
    /// </summary>
    [Serializable]
    public class CommisionDistributedInfoResponseModel
    {
        public int areaId { get; set; }
        public string loadCouponDetailUrl { get; set; }
        /// <summary>
        /// Each Commision in the list carries its own areaId alongside the areaId on this
        /// container.
        /// </summary>
        public List<Commision> commissions { get; set; }
    }

    /// <summary>
    /// One commission record, which refers to its coupon only through the plain long ids
    /// promotionCouponUid and promotionCouponUserId, with no object reference.
    /// </summary>
    [Serializable]
    public class Commision
    {
        public int areaId { get; set; }
        public long id { get; set; }
        public long uid { get; set; }
        public long createUserId { get; set; }
        public long promotionCouponUserId { get; set; }
        public long promotionCouponUid { get; set; }
        public decimal quantity { get; set; }
        public decimal createdQuantity { get; set; }
        public decimal commission { get; set; }
        public string remark { get; set; }
        public DateTime createdDatetime { get; set; }
        public int enable { get; set; }
    }

    /// <summary>
    /// 代理商发券最终聚合类
    /// </summary>
    [Serializable]
    public class AlliancePromotionCouponDto
    {
        /// <summary>
        /// Pairs a coupon with the result of a code-generation call, and either reference may be
        /// null independently of the other.
        /// </summary>
        public AlliancePromotionCoupon AlliancePromotionCoupon { get; set; }
        public GenerateAllianceCodeResult GenerateAllianceCode { get; set; }
    }
 
    /// <summary>
    /// 获取区域券请求实体类
    /// </summary>
    [Serializable]
    public class QueryAlliancePromotionCouponsByAreaIdRequestModel : BaseApiModel
    {
        public int areaId { get; set; }
    }

    /// <summary>
    ///  根据areaId生成优惠券code码
    /// </summary>
    [Serializable]
    public class GenerateAllianceCodeByAreaIdRequestModel : BaseApiModel
    {
        /// <summary>
        /// 自营券UId
        /// </summary>
        public long commissionUid { get; set; }
        /// <summary>
        /// 券码数量
        /// </summary>
        public int codeNum { get; set; }
        /// <summary>
        /// 区域券id
        /// </summary>
        public int areaId { get; set; }
    }
}
