/*
 * Holds the response for an online payment status check; completion comes back as an int, not a
 * bool.
 */
using System;
using PeltaLin.Domain.Objects;

namespace PosTouch
{
    [Serializable]
    class ValidateOnlinePaymentStatusResponeModel: NewJsonResult
    {
        public OnlinePaymentCompleted result { get; set; }
    }

    [Serializable]
    class OnlinePaymentCompleted
    {
        public int isOnlinePaymentCompleted { get; set; }
    }
}
