using System;
using System.Collections.Generic;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// Fields of a pass product that the member pages read (054 CustomerPassProductSelectorViewModel, PassProductRechargeItem):
    /// its kind (PassProductType 1: a combo of products, sold under the combo promotion PromotionRuleUid).
    /// Columns of passProduct named as the members.
    /// </summary>
    public partial class PassProduct
    {
        public long? PromotionRuleUid { get; set; }

        public int? PassProductType { get; set; }
    }
}
