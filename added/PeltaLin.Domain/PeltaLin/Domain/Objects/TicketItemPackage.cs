using System;
using System.Collections.Generic;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// The promotion combo (package) a ticket line was sold in, stored as JSON in the Package
    /// column. Uid is the combo batch number and Id the combo rule uid.
    /// </summary>
    [Serializable]
    public class TicketItemPackage
    {
        public string Uid { get; set; }
        public long Id { get; set; }
        public long PromotionComboGroupUId { get; set; }
        public long GroupBatchUId { get; set; }
        public string Name { get; set; }
        public decimal? Qty { get; set; }
        public decimal? ExpectQty { get; set; }
        public decimal Price { get; set; }
        public decimal? SellPrice { get; set; }
        public long? AppliedCustomerPassProductUid { get; set; }
        public long? PromotionRuleUid { get; set; }
        public long? OldGroupBatchUId { get; set; }
        public bool IsProductPacked { get; set; }
        public decimal? OriSellPrice { get; set; }
        public string ThirdPartySkuCode { get; set; }
        public List<IShoppingcartGroupItemAdditionalInfo> GroupItemAdditionalInfos { get; set; } = new List<IShoppingcartGroupItemAdditionalInfo>();

        /// <summary>The promotion rule of the combo this package is.</summary>
        public long GetPromotionRuleUid()
        {
            return PromotionRuleUid ?? 0;
        }

        /// <summary>
        /// The third-party coupon the package was redeemed with; null when none.
        /// </summary>
        public ThirdCouponInfo ThirdCouponInfo { get; set; }

        /// <summary>
        /// The package's extra data (history quantity, attribute surcharges); null when none.
        /// </summary>
        public TicketItemPackageExtend TicketItemPackageExtend { get; set; }
    }
}
