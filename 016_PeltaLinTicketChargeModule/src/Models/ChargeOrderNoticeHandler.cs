/*
 * Handles messages whose Type is "ChargeOrder", the type the reminder scheduler publishes, by
 * raising a module event with the menu owner handle and the expired, unrepaid query flag set.
 */
using PeltaLin.Domain.Events;
using PeltaLin.Domain.Objects;
using PeltaLin.MsgFramework.Core.Interfaces;
using PeltaLin.MsgFramework.Core.Models;
using System;

namespace PeltaLin.TicketChargeModule.Models
{
    public class ChargeOrderNoticeHandler : IMessageHandler
    {
        public bool CanHandle(Message message)
        {
            // A null message is rejected here rather than left to throw on the Type check.
            return message != null && message.Type == "ChargeOrder";
        }
        public void Handle(Message message)
        {
            TicketChargeModuleEvent.Current.RaiseEvent(new TicketChargeModuleArgs()
            {
                OwnerHandle = MenuRegisterManager.GetOwnerHandle(),
                IsQueryExpiredNoRefund = true
            });
        }

    }
}
