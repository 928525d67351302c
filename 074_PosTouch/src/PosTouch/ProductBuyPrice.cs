/*
 * Pairs one product uid with its buy price, stored as a decimal.
 */
using System;
namespace PosTouch
{
    [Serializable]
    class ProductBuyPrice
    {
        public long productUid { get; set; }
        public decimal buyPrice { get;set;}
    }
}
