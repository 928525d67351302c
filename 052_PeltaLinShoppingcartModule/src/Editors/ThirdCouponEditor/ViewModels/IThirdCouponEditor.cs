/*
 * Internal editor contract exposing a read-only caption and code, a settable Quantity, and
 * read-only MinQuantity and MaxQuantity.
 */
using PeltaLin.Domain.Objects;

namespace PeltaLin.ShoppingcartModule.Editors.ThirdCouponEditor.ViewModels
{
    interface IThirdCouponEditor
    {
        string Caption { get; }
        string Code { get; }
        decimal Quantity { get; set; }
        decimal MinQuantity { get; }
        decimal MaxQuantity { get; }
    }
}
