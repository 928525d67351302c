using System.Collections.Generic;
using PeltaLin.Core.Json;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// The order options (product attributes) of a sold line: TicketItem.ProductAttribute holds them
    /// as JSON text of a ProductAttribute list, as the ticket screens and printing read it.
    /// </summary>
    public static class TicketItemAttributeExtensions
    {
        /// <summary>
        /// The line's options, or null when the column is empty.
        /// </summary>
        public static List<ProductAttribute> GetProductAttributes(this TicketItem ticketItem)
        {
            if (string.IsNullOrEmpty(ticketItem.ProductAttribute))
                return null;
            return ticketItem.ProductAttribute.ToObject<List<ProductAttribute>>();
        }

        /// <summary>
        /// The options as text, as PendingOrderRefundItem.GetTag writes them.
        /// </summary>
        public static string GetTag(this TicketItem ticketItem)
        {
            return new PendingOrderRefundItem { ProductAttributes = ticketItem.GetProductAttributes() }.GetTag();
        }
    }
}
