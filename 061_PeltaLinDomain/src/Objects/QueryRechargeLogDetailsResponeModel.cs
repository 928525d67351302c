/*
 * ApiResult whose data is a single RechargeDetailsData object.
 */
using System;

namespace PeltaLin.Domain.Objects
{
    [Serializable]
    public class QueryRechargeLogDetailsResponeModel : ApiResult
    {
        public RechargeDetailsData data { get; set; }
    }
}
