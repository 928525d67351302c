/*
 * Response that carries, as a list, the delivery check records for a stock flow.
 */
using System;
using System.Collections.Generic;

namespace PosTouch
{
    [Serializable]
    class QueryCheckDeliveryByStockFlowIdRespondModel : NewJsonResult
    {
        public List<StockFlowDelivery> data { get; set; }
    }
}
