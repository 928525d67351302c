/*
 * Declares the stock occupation event with an argument that adds nothing to BaseWindowOwner.
 */
using PeltaLin.UIKit.Controls;

namespace PeltaLin.Domain.Events
{
    public class ProductStockOccupationModuleEvent : BaseEvent<ProductStockOccupationModuleArgs>
    {
    }

    public class ProductStockOccupationModuleArgs:BaseWindowOwner
    {

    }
}
