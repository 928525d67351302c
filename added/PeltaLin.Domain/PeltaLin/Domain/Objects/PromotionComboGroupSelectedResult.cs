using System;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// Picked a combo group node of a selector (NodeType "PromotionComboGroup"): the group and the
    /// combo category it was shown under.
    /// </summary>
    [Serializable]
    public class PromotionComboGroupSelectedResult : ProductSelectedResult
    {
        public long? ComboCategoryUid { get; set; }

        public PromotionComboGroup PromotionComboGroup { get; set; }
    }
}
