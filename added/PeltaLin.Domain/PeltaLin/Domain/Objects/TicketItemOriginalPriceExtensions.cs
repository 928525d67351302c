using System.Linq;
using PeltaLin.Infrastructure.Data;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// The order options of a sold line with their original (undiscounted) prices, as the receipt's
    /// "口味原价" field prints them: "name[xqty](¥price)" joined by "/", the price left out for a free option.
    /// </summary>
    public static class TicketItemOriginalPriceExtensions
    {
        public static string GetProductAttributeOriginalPrice(this TicketItem ticketItem)
        {
            var attributes = ticketItem.GetProductAttributes();
            if (attributes == null || attributes.Count == 0)
            {
                return string.Empty;
            }
            return string.Join("/", attributes.Select(pa =>
            {
                decimal price;
                var text = pa.attributeName + (pa.quantity > 1 ? "x" + pa.quantity : "");
                if (decimal.TryParse(pa.attributeValue, out price) && price != 0)
                {
                    text += "(" + price.ToString("¥0.##".Localize()) + ")";
                }
                return text;
            }));
        }
    }
}
