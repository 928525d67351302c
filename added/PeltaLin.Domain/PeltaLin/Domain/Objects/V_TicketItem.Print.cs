using System.Collections.Generic;
using System.Linq;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// What the print templates read of a cart line: its business totals (IPrintDataItemAdapter)
    /// and its order options (Tags) as text, written as PendingOrderRefundItem.GetTag writes them.
    /// </summary>
    public partial class V_TicketItem : IPrintDataItemAdapter
    {
        public IPrintDataItemSource GetPrintDataItemSource()
        {
            return new PrintDataItemSource
            {
                TotalBusiDiscountMoney = TotalBusiDiscountMoney,
                TotalBusiMoney = TotalBusiMoney,
                TotalBusiPrice = TotalBusiPrice
            };
        }

        /// <summary>The options as one text ("a¥2/bx2"); empty when the line has none.</summary>
        public string GetTag()
        {
            return new PendingOrderRefundItem { ProductAttributes = Tags }.GetTag();
        }

        /// <summary>The options, one text per option.</summary>
        public List<string> GetTagList()
        {
            return (Tags ?? new List<ProductAttribute>())
                .Select(o => new PendingOrderRefundItem { ProductAttributes = new[] { o } }.GetTag())
                .Where(o => !string.IsNullOrEmpty(o))
                .ToList();
        }
    }
}
