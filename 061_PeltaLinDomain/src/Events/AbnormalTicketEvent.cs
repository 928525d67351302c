/*
 * Declares the abnormal-ticket event with a static shared instance, and an argument type that adds
 * nothing to BaseWindowOwner.
 */
using PeltaLin.UIKit.Controls;

namespace PeltaLin.Domain.Events
{
    public class AbnormalTicketEvent : BaseEvent<AbnormalTicketEventArgs>
    {
        public static AbnormalTicketEvent Instance = new AbnormalTicketEvent();
    }

    public class AbnormalTicketEventArgs : BaseWindowOwner
    {       
    }
}
