/*
 * Models for per-order-source on/off switches: the save request sends a list of source and isOpen
 * pairs, and the query result, an ApiResult, returns the same pairs, each also tagged with
 * clientDeviceNo through inheritance.
 */
using System;
using System.Collections.Generic;

namespace PeltaLin.Domain.Objects
{
    [Serializable]
    public class OrderSourceSwitchItem
    {
        public string orderSource { get; set; }
        public int isOpen { get; set; }
    }
    
    [Serializable]
    public class OrderSourceSwitchResultItem: OrderSourceSwitchItem
    {
        public string clientDeviceNo { get; set; }
    }

    [Serializable]
    public class SaveProductOrderSourceSwitchRequestModel : BaseApiModel
    {
        public List<OrderSourceSwitchItem> switchList { get; set; }
    }
    [Serializable]
    public class QueryAllOrderSourceSwitchResult : ApiResult
    {
        public List<OrderSourceSwitchResultItem> data { get; set; }
    }
  
}
