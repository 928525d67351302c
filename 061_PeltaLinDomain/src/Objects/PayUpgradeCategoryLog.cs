using System;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// CRM POST /vip_customer/UpgradeCategory
    /// 参数
    /// </summary>
    [Serializable]
    public class PayUpgradeCategoryLog
    {
        /// <summary>
        /// The name cahserUid is misspelled but must keep this spelling to match the request
        /// parameter of the same name.
        /// </summary>
        public long cahserUid { get; set; }
        /// <summary>
        /// 当前分组对应的名称
        /// </summary>
        public string categoryNameAfterUpGrade { get; set; }
        /// <summary>
        /// This is the tier name before the upgrade and pairs with categoryNameAfterUpGrade.
        /// </summary>
        public string categoryNameBeforeUpGrade { get; set; }
        /// <summary>
        /// 升级后对应分组UId
        /// </summary>
        public long customerCategoryUidAfterUpGrade { get; set; }
        /// <summary>
        /// 升级前对应分组UId
        /// </summary>
        public long customerCategoryUidBeforeUpGrade { get; set; }
        /// <summary>
        /// 购买的升级分组
        /// </summary>
        public decimal customerCategroyPurchaseAmount { get; set; }
        /// <summary>
        /// 升级后对应到期时间
        /// </summary>
        public DateTime? customerExpiryDateAfterUpGrade { get; set; }
        /// <summary>
        /// 升级前对应到期时间
        /// </summary>
        public DateTime? customerExpiryDateBeforeUpGrade { get; set; }
        /// <summary>
        /// 客户UID
        /// </summary>
        public long customerUid { get; set; }
        /// <summary>
        /// customerUserId is separate from userId further down. Both are sent, and this one belongs
        /// to the customer record.
        /// </summary>
        public long customerUserId { get; set; }
        /// <summary>
        /// 支付日期时间
        /// </summary>
        public DateTime dateTime { get; set; }
        /// <summary>
        /// 外部单据编号
        /// </summary>
        public string externalOrderNo { get; set; }
        /// <summary>
        /// ID
        /// </summary>
        public long id { get; set; }
        /// <summary>
        /// 升级所支付的方式（99）为无需支付
        /// </summary>
        public int payMethodCode { get; set; }
        /// <summary>
        /// This free-text note is sent as it is.
        /// </summary>
        public string remark { get; set; }
        /// <summary>
        /// 购买分组UID
        /// </summary>
        public long uid { get; set; }
        /// <summary>
        /// 已支付升级分组的金额
        /// </summary>
        public decimal upgradePayAmount { get; set; }
        /// <summary>
        /// These carry the userId, the guider UID and type, and the store name with no checks.
        /// guiderType is a string, not a code.
        /// </summary>
        public long userId { get; set; }
        public long guiderUid { get; set; }
        public string guiderType { get; set; }
        public string storeName { get; set; }
        /// <summary>
        /// upgradeType  1:升级 2：续费
        /// </summary>
        public int? upgradeType { get; set; }
        /// <summary>
        /// hasRefund  1:表示已退款
        /// </summary>
        public int? hasRefund { get; set; }
    }
}
