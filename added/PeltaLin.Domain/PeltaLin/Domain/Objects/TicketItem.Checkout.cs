using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// What the checkout screen reads of a ticket line beside its columns: whether it is a processed
    /// (case) product, its original totals with and without tax for the receipt, the prices of its
    /// attributes (flavours, stored as JSON in ProductAttribute) and a copy of the line.
    /// </summary>
    public partial class TicketItem : ICloneable
    {
        /// <summary>1 when the line sells a processed product whose stock is its raw materials'.</summary>
        public int IsCaseProduct { get; set; }

        public decimal? TotalOriginalPriceWithoutTax { get; set; }

        public decimal? TotalOriginalPriceWithTax { get; set; }

        /// <summary>The pocket (cart) the line is packed in, printed on the kitchen ticket.</summary>
        public string CartName { get; set; }

        /// <summary>A member-wise copy of the line (refunds print a negated copy).</summary>
        public object Clone()
        {
            return MemberwiseClone();
        }

        /// <summary>
        /// The price of the line's attributes: each attribute's value (isGetTaxFree: its list value,
        /// else its discounted price) times its quantity, for the whole line quantity when isTotal.
        /// </summary>
        public decimal GetAttrPrice(bool isTotal = true, bool isGetTaxFree = true)
        {
            var attributes = Attributes();
            decimal price = attributes.Sum(o => (isGetTaxFree ? o.GetAttributeValue() : o.GetSellPrice()) * (o.quantity ?? decimal.One));
            return isTotal ? price * Quantity : price;
        }

        /// <summary>What the discounts took off the line's attributes.</summary>
        public decimal GetAttrSavePrice()
        {
            return GetAttrPrice(true, true) - GetAttrPrice(true, false);
        }

        private List<ProductAttribute> Attributes()
        {
            if (string.IsNullOrEmpty(ProductAttribute))
            {
                return new List<ProductAttribute>();
            }
            try
            {
                return JsonConvert.DeserializeObject<List<ProductAttribute>>(ProductAttribute) ?? new List<ProductAttribute>();
            }
            catch (JsonException)
            {
                return new List<ProductAttribute>();
            }
        }
    }
}
