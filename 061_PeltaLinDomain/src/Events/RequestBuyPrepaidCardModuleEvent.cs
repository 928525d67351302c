/*
 * Requests the prepaid-card purchase window; callers create their own event instance.
 */
using PeltaLin.UIKit.Controls;

namespace PeltaLin.Domain.Events
{
    public class RequestBuyPrepaidCardModuleEvent : BaseEvent<RequestBuyPrepaidCardModuleArgs> { }

    public class RequestBuyPrepaidCardModuleArgs : BaseWindowOwner
    {
    }
}
