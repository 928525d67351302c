using System;

namespace PosTouch
{
    /// <summary>
    /// What the checkout reads of a customer privilege card rule (table customerPrivilegeCardRule):
    /// its uid and the most one use of the card may take off (null: no limit).
    /// </summary>
    [Serializable]
    public class CustomerPrivilegeCardRule
    {
        public long Uid { get; set; }

        public decimal? MaxDiscountAmount { get; set; }
    }
}
