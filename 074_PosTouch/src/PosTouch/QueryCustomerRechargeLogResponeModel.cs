/*
 * Response on NewJsonResult whose data lists RechargeLog records.
 */
using System;
using System.Collections.Generic;

namespace PosTouch
{
    [Serializable]
    class QueryCustomerRechargeLogResponeModel : NewJsonResult
    {
        public List<RechargeLog> data { get; set; }
    }
}
