/*
 * Response to a refund check, where data gives a canBeRefund flag and validateErrorMsgs as a
 * string array.
 */
using System;

namespace PosTouch
{
    [Serializable]
    class RechargeRefundValidateResponeModel : NewJsonResult
    {
        public RechargeRefundValidateResponeData data { get; set; }
    }

     [Serializable]
    class RechargeRefundValidateResponeData
    {
        public bool canBeRefund { get; set; }
        public string[] validateErrorMsgs { get; set; }
    }
}
