/*
 * Response on NewJsonResult whose data holds one QueryProductSaleCountResult.
 */
using System;

namespace PosTouch
{
    [Serializable]
    class QueryProductSaleCountResponeModel : NewJsonResult
    {
        public QueryProductSaleCountResult data { get; set; }
    }
}
