/*
 * Requests user validation; the args return whether it succeeded and which user was validated.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.Domain.Events
{
    public class RequestUserValidateEvent : BaseEvent<RequestUserValidateEventArgs> { }
    public class RequestUserValidateEventArgs : BaseWindowOwner
    {
        public bool IsSuccessed { get; set; }
        public Owner User { get; set; }
    }
}
