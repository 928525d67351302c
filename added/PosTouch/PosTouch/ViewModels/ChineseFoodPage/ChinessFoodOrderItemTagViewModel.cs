using PeltaLin.Core;
using PeltaLin.Domain.Objects;

namespace PosTouch.ViewModels.ChineseFoodPage
{
    /// <summary>
    /// One taste/add-on (product attribute) of a line of a table's order, as the order screens list it
    /// under the line: its name and its price per unit.
    /// </summary>
    public class ChinessFoodOrderItemTagViewModel : Bindable
    {
        public ChinessFoodOrderItemTagViewModel(ProductAttribute productAttribute)
        {
            ProductAttribute = productAttribute;
            Name = productAttribute?.attributeName;
            Group = productAttribute?.attributeGroup;
            Price = productAttribute == null ? decimal.Zero : productAttribute.GetAttributeValue();
            Quantity = productAttribute?.quantity ?? decimal.One;
        }

        public ProductAttribute ProductAttribute { get; private set; }

        public string Name { get; private set; }

        public string Group { get; private set; }

        /// <summary>
        /// The add-on price of one unit (the attribute's value).
        /// </summary>
        public decimal Price { get; private set; }

        /// <summary>
        /// How many of the add-on go with one unit of the line (1 when not given).
        /// </summary>
        public decimal Quantity { get; private set; }
    }
}
