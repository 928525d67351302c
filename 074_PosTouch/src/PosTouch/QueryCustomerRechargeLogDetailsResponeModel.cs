/*
 * Response on NewJsonResult whose data lists RechargeDetails records.
 */
using System;
using System.Collections.Generic;

namespace PosTouch
{
    [Serializable]
    class QueryCustomerRechargeLogDetailsResponeModel : NewJsonResult
    {
        public List<RechargeDetails> data { get; set; }
    }
}
