/*
 * Holds two JsonResult subtypes that each carry a list of ProductStocks, one named productStocks
 * and one named data. Also defines the ProductStocks record, which pairs a product uid with a
 * decimal stock amount and an id.
 */
using System;
using System.Collections.Generic;

namespace PosTouch
{
    [Serializable]
    class SdkStockResult : JsonResult
    {
        private List<ProductStocks> _productStocks;

        public List<ProductStocks> productStocks
        {
            get { return _productStocks; }
            set { _productStocks = value; }
        }
    }

    [Serializable]
    class SdkStockByUidResult : JsonResult
    {
        private List<ProductStocks> _data;

        public List<ProductStocks> data
        {
            get { return _data; }
            set { _data = value; }
        }
    }

    [Serializable]
    class ProductStocks
    {
        private long _productUid;
        private decimal _stock;

        /// <summary>
        /// id is an auto-property, while productUid and stock use backing fields. stock is a
        /// decimal, so fractional amounts are kept.
        /// </summary>
        public long id { get; set; }
        public long productUid
        {
            get { return _productUid; }
            set { _productUid = value; }
        }
        public decimal stock
        {
            get { return _stock; }
            set { _stock = value; }
        }
    }
}
