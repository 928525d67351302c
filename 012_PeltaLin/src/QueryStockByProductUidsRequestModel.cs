/*
 * Request body carrying a list of product uids for a stock lookup.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization.Json;
using Newtonsoft.Json;

namespace PeltaLin
{
    [Serializable]
    class QueryStockByProductUidsRequestModel : BaseApiModel
    {
        public List<long> productUids { get; set; }
    }
}
