/*
 * Describes paying to upgrade a customer's category and the detail record of such an upgrade.
 * PayUpGradeCategory is the request wrapper and holds one PayUpGradeCategoryDto with the amount,
 * pay method, target category, cashier, a single guider and payment references.
 * CustomerPayUpgradeDetail records the category and expiry before and after, plus lists of pass
 * product, coupon, reward and shopping card log entries. Those log types are flat records with no
 * logic.
 */
using System;
namespace PeltaLin.Domain.Objects
{
    [Serializable]
    public class PayUpGradeCategory : BaseApiModel
    {
        /// <summary>
        /// This is null until assigned, and it is the only thing the wrapper adds to what
        /// BaseApiModel carries.
        /// </summary>
        public PayUpGradeCategoryDto payUpGradeCategoryDto { get; set; }

    }

    [Serializable]
    public class PayUpGradeCategoryDto
    {
        public long uid { get; set; }

        public long customerUid { get; set; }

        public decimal upgradePayAmount { get; set; }

        public int payMethodCode { get; set; }

        public DateTime datetime { get; set; }

        public long customerCategoryUid { get; set; }

        public long cashierUid { get; set; }

        /// <summary>
        /// This holds one guider per upgrade, whereas gift package sale lines carry a list of
        /// guiders.
        /// </summary>
        public SaleGuider guider { get; set; }

        public string remark { get; set; }

        public string externalOrderNo { get; set; }

        public string localOrderNo { get; set; }

        public string localPayHistory { get; set; }

        /// <summary>
        /// All four payment reference fields here are strings, including paymentId, so a numeric
        /// payment id from elsewhere must be turned into text.
        /// </summary>
        public string paymentId { get; set; }
    }

    [Serializable]
    public class CustomerPayUpgradeDetail
    {
        public long cahserUid { get; set; }

        public string categoryNameAfterUpGrade { get; set; }

        public string categoryNameBeforeUpGrade { get; set; }

        /// <summary>
        /// This embeds the whole Customer object next to the separate customerUid and
        /// customerUserId numbers, and nothing here keeps them consistent.
        /// </summary>
        public Customer customer { get; set; }

        public long customerCategoryUidAfterUpGrade { get; set; }

        public long customerCategoryUidBeforeUpGrade { get; set; }

        public decimal customerCategroyPurchaseAmount { get; set; }

        /// <summary>
        /// Both expiry dates are nullable, so an unset expiry stays null rather than
        /// DateTime.MinValue.
        /// </summary>
        public DateTime? customerExpiryDateAfterUpGrade { get; set; }

        public DateTime? customerExpiryDateBeforeUpGrade { get; set; }

        /// <summary>
        /// The four log lists are null unless assigned, so code that loops over them must check for
        /// null first.
        /// </summary>
        public System.Collections.Generic.List<PassProductPayUpgradeLog> customerPassProducts { get; set; }

        public long customerUid { get; set; }

        public long customerUserId { get; set; }

        public DateTime dateTime { get; set; }

        public string externalOrderNo { get; set; }

        public long id { get; set; }

        public int payMethodCode { get; set; }

        public System.Collections.Generic.List<PromotionCouponsPayUpgradeLog> promotionCouponsCodes { get; set; }

        public string remark { get; set; }

        public System.Collections.Generic.List<RewardPayUpgradeLog> rewardLogs { get; set; }

        public System.Collections.Generic.List<ShoppingCardPayUpgradeLog> shoppingCards { get; set; }

        public long uid { get; set; }

        public decimal upgradePayAmount { get; set; }

        public long userId { get; set; }

        public string localOrderNo { get; set; }

        public string localPayHistory { get; set; }

        public string paymentId { get; set; }
    }

    /// <summary>
    /// A flat copy of pass product purchase fields. It is a separate type from CustomerPassProduct
    /// and shares no code with it.
    /// </summary>
    [Serializable]
    public class PassProductPayUpgradeLog
    {
        public int availableTimes { get; set; }

        public int buyAvailableTimes { get; set; }

        public DateTime buyDate { get; set; }

        public decimal buyPrice { get; set; }

        public long chargeUserId { get; set; }

        public int commissionType { get; set; }

        public long customerUid { get; set; }

        public string description { get; set; }

        public int enable { get; set; }

        public long id { get; set; }

        public long passProductCreateUserId { get; set; }

        public long passProductId { get; set; }

        /// <summary>
        /// The original times and price are kept apart from the times and price fields, so the two
        /// pairs can differ and neither updates the other.
        /// </summary>
        public int passProductOrignAvaliableTimes { get; set; }

        public decimal passProductOrignPrice { get; set; }

        public long passProductUid { get; set; }

        public string payMethod { get; set; }

        public decimal price { get; set; }

        public long productUid { get; set; }

        public int timeLimitable { get; set; }

        public int times { get; set; }

        public long uid { get; set; }

        public long userId { get; set; }
    }

    [Serializable]
    public class PromotionCouponsPayUpgradeLog
    {
        public string code { get; set; }

        public long createdByCustomerUid { get; set; }

        public long createdByTicketUid { get; set; }

        public long createdByUserId { get; set; }

        public DateTime createdDateTime { get; set; }

        public int hasReminded { get; set; }

        public long id { get; set; }

        public long promotionCouponCommissionId { get; set; }

        public long promotionCouponUid { get; set; }

        public string sourceInfo { get; set; }

        public int sourceType { get; set; }

        public int state { get; set; }

        /// <summary>
        /// The used-by fields are nullable, so they can stay null, while the non-nullable
        /// created-by ids fall back to 0 when unset.
        /// </summary>
        public long? usedByCustomerUid { get; set; }

        public long? usedByTicketUid { get; set; }

        public long? usedByUserId { get; set; }

        public DateTime? usedDateTime { get; set; }
    }

    [Serializable]
    public class RewardPayUpgradeLog
    {
        /// <summary>
        /// amount and point are both nullable, so an entry can carry either one, both or neither.
        /// </summary>
        public decimal? amount { get; set; }

        public long customerUid { get; set; }

        public long customerUserId { get; set; }

        public DateTime datetime { get; set; }

        public long id { get; set; }

        public long operateUserId { get; set; }

        public decimal? point { get; set; }

        public long sourcesLogId { get; set; }

        public int sourcesType { get; set; }
        /// <summary>
        /// 次卡UID
        /// </summary>
        public long? customerPassProductUid { get; set; }
        /// <summary>
        /// 储值卡UID
        /// </summary>
        public long? shoppingCardUid { get; set; }
        /// <summary>
        /// 储值发放条件的对应金额，（若是储值卡流水，这是对应的消费金额）
        /// </summary>
        public decimal? shoppingCardAmount { get; set; }
        /// <summary>
        /// 优惠券码
        /// </summary>
        public string couponCode { get; set; }
        /// <summary>
        /// 优惠券UID
        /// </summary>
        public long? couponUid { get; set; }
        /// <summary>
        /// 优惠券UserID
        /// </summary>
        public long? couponUserId { get; set; }
    }

    [Serializable]
    public class ShoppingCardPayUpgradeLog
    {
        /// <summary>
        /// balance and giftbalance are held separately, and the class does not combine them.
        /// </summary>
        public decimal balance { get; set; }

        public string cardName { get; set; }

        public int cardType { get; set; }

        public long customerUid { get; set; }

        public long customerUserId { get; set; }

        public int enable { get; set; }

        /// <summary>
        /// This is non-nullable, so an unset expiry reads as DateTime.MinValue, unlike the nullable
        /// expiry fields on CustomerPayUpgradeDetail.
        /// </summary>
        public DateTime expireDateTime { get; set; }

        public decimal giftbalance { get; set; }

        public long id { get; set; }

        public DateTime purchaseDateTime { get; set; }

        public long ShoppingCardRuleUid { get; set; }

        public long ShoppingCardRuleUserId { get; set; }

        public long uid { get; set; }

        public long userId { get; set; }
    }
}
