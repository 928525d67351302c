/*
 * Template for reversal conditions: Check throws ArgumentException when the request has no ticket
 * or has a null or empty payment list. It then returns the subclass's CheckCore result and
 * message. Unlike the channel base, it does not require an item list.
 */
using PeltaLin.Domain.Objects;
using System;
using System.Linq;

namespace PeltaLin.TicketModule.Models
{
    internal abstract class TicketReverseConditionBase : ITicketReverseCondition
    {
        public bool Check(TicketReverseServiceRequestModel data, out string message)
        {
            message = "";

            if (data.TicketSource == null)
            {
                throw new ArgumentException();
            }
      
            if (data.TicketPaymentsSource == null || !data.TicketPaymentsSource.Any())
            {
                throw new ArgumentException();
            }
          
            return CheckCore(data, out message);
        }

        protected abstract bool CheckCore(TicketReverseServiceRequestModel data, out string message);
        }
}
