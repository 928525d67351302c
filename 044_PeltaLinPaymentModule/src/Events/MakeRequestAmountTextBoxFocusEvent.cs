namespace PeltaLin.PaymentModule.Events
{
    using PeltaLin.Core;
    using PeltaLin.Domain.Events;

    /// <summary>
    /// Requests focus for the amount text box.
    /// </summary>
    internal class MakeRequestAmountTextBoxFocusEvent : PubSubEvent
    {
    }
}
