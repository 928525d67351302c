/*
 * Base for per-ticket processes. A subclass supplies CanExecute and ExecuteCore, and Execute runs
 * ExecuteCore only when CanExecute returns true, returning false otherwise.
 */
using PeltaLin.Domain.Objects;
using System;

namespace PeltaLin.PaymentModule.Models
{
    public abstract class TicketProcess
    {
        public TicketProcess(Ticket ticket)
        {
            if (ticket == null)
            {
                throw new ArgumentException("ticket");
            }

            Ticket = ticket;
        }

        public Ticket Ticket { get; private set; }

        public abstract bool CanExecute(out string message);

        public bool Execute(out string message)
        {
            // When the check passes, ExecuteCore overwrites its message.
            if (!CanExecute(out message)) return false;

            return ExecuteCore(out message);
        }

        protected abstract bool ExecuteCore(out string message);
    }
}
