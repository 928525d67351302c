/*
 * Request body for stock occupation: an order number plus the product uids to check.
 */
using System;
using System.Collections.Generic;
namespace PeltaLin.HostExtension.Objects
{
    [Serializable]
    class QueryStockOccupationRequestModel : BaseApiModel
    {
        public string orderSn { get; set; }

        public IEnumerable<Int64> productUidList { get; set; }
    }
}
