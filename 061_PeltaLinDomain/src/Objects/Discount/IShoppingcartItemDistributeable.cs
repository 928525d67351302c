/*
 * Contract for cloneable cart items that have a settable Quantity. The delegate computes a
 * distributed quantity from the basket quantity and the merge data.
 */
using cn.dalrerio.peltalin.checkout.vo;

namespace PeltaLin.Domain.Objects.Discount
{
    public interface IShoppingcartItemDistributeable : System.ICloneable
    {
        decimal Quantity { get; set; }
    }

    public delegate decimal ShoppingcartItemDistributeQuantityHandle(decimal basketItemQuantity, PropertyMergeData propertyMergeData);
}
