/*
 * Response whose data wraps a list of sale totals per product. Each entry holds the product uid
 * and name plus decimal totals for amount, original price, product quantity and profit.
 */
using System;
using System.Collections.Generic;

namespace PosTouch
{
    [Serializable]
    class QueryProductSaleCountResponeModel : NewJsonResult
    {
        public new QueryProductSaleCountResult data { get; set; }
    }

    [Serializable]
    class QueryProductSaleCountResult
    {
        public List<QueryProductSaleCount> saleCounts { get; set; }
    }

    [Serializable]
    class QueryProductSaleCount
    {
        public long productUid { get; set; }
        public string name { get; set; }
        public decimal totalAmount { get; set; }
        public decimal totalOriginalPrice { get; set; }
        public decimal totalProductNum { get; set; }
        public decimal totalProfit { get; set; }
    }
}
