/*
 * Response whose data is a list of StockFlowDelivery records.
 */
using System;
using PeltaLin.Domain.Objects;
using System.Collections.Generic;

namespace PosTouch
{
    [Serializable]
    class QueryCheckDeliveryByStockFlowIdRespondModel : NewJsonResult
    {
        public List<StockFlowDelivery> data { get; set; }
    }
}
