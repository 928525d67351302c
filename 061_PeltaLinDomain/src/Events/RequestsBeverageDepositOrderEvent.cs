/*
 * Requests the beverage deposit order window for the operation type given in the args.
 */
using PeltaLin.UIKit.Controls;

namespace PeltaLin.Domain.Events
{
    public class RequestBeverageDepositOrderEvent : BaseEvent<RequestBeverageDepositOrderArgs> { }

    public class RequestBeverageDepositOrderArgs : BaseWindowOwner
    {
        public OperaType OperaType { get; set; }
    }
}
