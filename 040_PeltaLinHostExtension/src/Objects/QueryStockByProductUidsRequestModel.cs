/*
 * Request body carrying the product uids whose stock is queried.
 */
using System;
using System.Collections.Generic;
namespace PeltaLin.HostExtension.Objects
{
    [Serializable]
    class QueryStockByProductUidsRequestModel : BaseApiModel
    {
        public List<Int64> productUids { get; set; }
    }
}
