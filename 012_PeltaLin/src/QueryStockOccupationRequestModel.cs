/*
 * Request body naming one order serial number and the product uids whose stock occupation is being
 * asked for.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization.Json;
using Newtonsoft.Json;

namespace PeltaLin
{
    [Serializable]
    class QueryStockOccupationRequestModel : BaseApiModel
    {
        /// <summary>
        /// 订单入库时的订单Sn
        /// </summary>
        public string orderSn { get; set; }
  
        /// 商品Uids
        public IEnumerable<long> productUidList { get; set; }
    }
}
