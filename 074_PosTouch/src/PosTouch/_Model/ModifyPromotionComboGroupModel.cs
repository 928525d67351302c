/*
 * Data object inheriting BaseWindowOwner that identifies a combo group and one of its detail rows
 * by two long Uids, both zero until set.
 */
using PeltaLin.UIKit.Controls;

namespace PosTouch._Model
{
    public class ModifyPromotionComboGroupModel : BaseWindowOwner
    {
        /// <summary>
        /// 组合商品组的Uid
        /// </summary>
        public long PromotionComboGroupUid { get; set; }
        /// <summary>
        /// 组合商品组明细的Uid
        /// </summary>
        public long GroupBatchUId { get; set; }
    }
}
