/*
 * Shopping cart function kinds; its single member is promotion combo grouping.
 */
using PeltaLin.CheckoutManage;
using PeltaLin.Persistence;
using PosTouch._Model;

namespace PosTouch._Model
{
    public enum ShoppingcartFunctionType
    {
        /// <summary>
        /// 促销分组
        /// </summary>
        PromotionComboGroup,
    }
}
