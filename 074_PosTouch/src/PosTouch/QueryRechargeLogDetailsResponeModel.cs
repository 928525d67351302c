/*
 * Response on NewJsonResult whose data holds one RechargeDetailsData object.
 */
using System;

namespace PosTouch
{
    [Serializable]
    class QueryRechargeLogDetailsResponeModel : NewJsonResult
    {
        public RechargeDetailsData data { get; set; }
    }
}
