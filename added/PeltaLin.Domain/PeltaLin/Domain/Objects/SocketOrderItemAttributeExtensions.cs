using System.Collections.Generic;
using System.Linq;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// The attributes (口味/加料) of a web order line as the order detail window shows them.
    /// </summary>
    public static class SocketOrderItemAttributeExtensions
    {
        /// <summary>
        /// The line's attributes as one comment ("名称", "名称x2" for a quantity other than 1,
        /// joined by ","), adding the attributes' amount (attributeValue as a price, times its
        /// quantity, 1 when unset) to <paramref name="originalAttributeAmount"/>; "" without attributes.
        /// </summary>
        public static string ConvertProductAttributeTOComment(this SocketOrderItem item, ref decimal originalAttributeAmount)
        {
            if (item == null || item.OrderItemAttributes == null || item.OrderItemAttributes.Count == 0)
            {
                return string.Empty;
            }
            var names = new List<string>();
            foreach (var attribute in item.OrderItemAttributes.Where(o => o != null))
            {
                decimal quantity = attribute.quantity ?? 1;
                decimal price;
                if (decimal.TryParse(attribute.attributeValue, out price))
                {
                    originalAttributeAmount += price * quantity;
                }
                names.Add(quantity == 1 ? attribute.attributeName : attribute.attributeName + "x" + quantity.ToString("0.##"));
            }
            return string.Join(",", names);
        }
    }
}
