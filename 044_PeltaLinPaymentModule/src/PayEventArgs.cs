/*
 * Event data telling handlers whether a payment finished.
 */
using System;

namespace PeltaLin.PaymentModule
{
    public class PayEventArgs : EventArgs
    {
        public bool PayCompleted { get; set; }
    }
}
