/*
 * Response on NewJsonResult whose data holds one RechargeDetails record.
 */
using System;

namespace PosTouch
{
    [Serializable]
    class QueryRechargeResultDetailDtoResponeModel : NewJsonResult
    {
        public RechargeDetails data { get; set; }
    }
}
