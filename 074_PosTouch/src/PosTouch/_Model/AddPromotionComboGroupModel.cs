/*
 * Data object pairing a PromotionComboGroup with a nullable CustomerPassProductUid, inheriting
 * from BaseWindowOwner.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.UIKit.Controls;

namespace PosTouch._Model
{
    public class AddPromotionComboGroupModel : BaseWindowOwner
    {
        /// <summary>
        /// 组合商品组对象
        /// </summary>
        public PromotionComboGroup PromotionComboGroup { get; set; }
        /// <summary>
        /// 次卡商品的Uid
        /// </summary>
        public long? CustomerPassProductUid { get; set; }
    }
}
