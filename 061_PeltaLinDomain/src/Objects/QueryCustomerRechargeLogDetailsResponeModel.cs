/*
 * ApiResult whose data is a list of RechargeDetails records.
 */
using System;
using System.Collections.Generic;
namespace PeltaLin.Domain.Objects
{
    [Serializable]
    public class QueryCustomerRechargeLogDetailsResponeModel : ApiResult
    {
        public List<RechargeDetails> data { get; set; }
    }
}
