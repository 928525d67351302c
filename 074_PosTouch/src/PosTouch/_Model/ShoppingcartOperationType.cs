/*
 * Shopping cart operations; its single member adds a promotion combo group.
 */
namespace PosTouch._Model
{
    public enum ShoppingcartOperationType
    {
        /// <summary>
        /// 加入到
        /// </summary>
        AddPromotionComboGroup,
    }
}
