/*
 * Describes one invoice line. Quantity and the two price fields are nullable, so each can be left
 * unset.
 */
using System.Collections.Generic;

namespace PosTouch.ViewModels.Print.Invoice.VSDC
{
    public class Item
    {
        public string GTIN { get; set; }
        public string Name { get; set; }
        public decimal? Quantity { get; set; }
        public List<string> Labels { get; set; }
        public decimal? UnitPrice { get; set; }
        public decimal? TotalAmount { get; set; }
    }
}
