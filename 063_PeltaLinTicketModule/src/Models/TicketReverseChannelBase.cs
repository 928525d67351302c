/*
 * Template for reversal channels: the public CanExecute and Execute validate the context and then
 * defer to the abstract CanExecuteCore and ExecuteCore. CanExecute throws ArgumentException when
 * the context, its request, the ticket or the item list is null, or when the payment list is null
 * or empty. Execute calls CanExecute first and throws InvalidOperationException when the channel
 * does not apply, so ExecuteCore runs only for a validated, applicable context.
 */
using System;
using System.Linq;
using PeltaLin.Domain.Objects;

namespace PeltaLin.TicketModule.Models
{
    internal abstract class TicketReverseChannelBase : ITicketReverseChannel
    {
        public bool CanExecute(TicketReverseContext context)
        {
            if (context == null)
            {
                throw new ArgumentException();
            }

            TicketReverseServiceRequestModel data = context.Request;
            if (data == null)
            {
                throw new ArgumentException();
            }

            if (data.TicketSource == null)
            {
                throw new ArgumentException();
            }

            if (data.TicketItemsSource == null)
            {
                throw new ArgumentException();
            }

            if (data.TicketPaymentsSource == null || !data.TicketPaymentsSource.Any())
            {
                throw new ArgumentException();
            }

            return CanExecuteCore(context);
        }

        public bool Execute(TicketReverseContext context, out string message)
        {
            if (context == null)
            {
                // A null context is caught here to raise ArgumentNullException before CanExecute,
                // which would raise a plain ArgumentException.
                throw new ArgumentNullException("context");
            }

            if (!CanExecute(context))
            {
                throw new InvalidOperationException();
            }

            if (context.Request == null)
            {
                throw new ArgumentException("context");
            }

            return ExecuteCore(context, out message);
        }

        protected abstract bool CanExecuteCore(TicketReverseContext context);

        protected abstract bool ExecuteCore(TicketReverseContext context, out string message);
    }
}
