/*
 * Response wrapper whose data list pairs each returned product uid with its stock quantity.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using Newtonsoft.Json;

namespace PeltaLin.WinClient.Product
{
    [Serializable]
    class QueryStockByProductUidsResult : ApiResult
    {
        public List<ProductUidWithStock> data { get; set; }
    }

    [Serializable]
    public class ProductUidWithStock
    {
        public long productUid { get; set; }

        /// <summary>
        /// Decimal, so fractional stock quantities are kept exactly.
        /// </summary>
        public decimal stock { get; set; }
    }
}
