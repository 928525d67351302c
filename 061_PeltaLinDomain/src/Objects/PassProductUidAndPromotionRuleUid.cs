/*
 * Pairs one pass product uid with one promotion rule uid.
 */
using System;

namespace PeltaLin.Domain.Objects
{
    [Serializable]
    public class PassProductUidAndPromotionRuleUid
    {
        public long passProductUid { get; set; }
        public long promotionRuleUid { get; set; }
    }
}
