/*
 * Runs a whole-order refund through a fixed list of channels, in order. Channels whose CanExecute
 * is false are skipped. The first channel whose Execute fails ends the run with false and its
 * message.
 */
using System.Collections.Generic;
using PeltaLin.Domain.Objects;

namespace PeltaLin.TicketModule.Models
{
    class TicketOrderRefundService : TicketRefundService
    {
        public bool StartRefund(TicketOrderRefundContext context, out string message)
        {
            message = "";
            if (context == null)
            {
                throw new System.ArgumentNullException("context");
            }

            // If every channel succeeds, message keeps whatever the last executed channel set,
            // which may be empty.
            foreach (var channel in GetRefundChannels())
            {
                if (!channel.CanExecute(context))
                {
                    continue;
                }

                if (!channel.Execute(context, out message))
                {
                    return false;
                }
            }

            return true;
        }

        private IEnumerable<ITicketOrderRefundChannel> GetRefundChannels()
        {
            // A new list and new channel instances are built on each call. The list holds one
            // channel, for device payments.
            return new List<ITicketOrderRefundChannel>()
            {
                new PosDevicePaymentOrderRefundChannel(),
            };
        }
    }
}
