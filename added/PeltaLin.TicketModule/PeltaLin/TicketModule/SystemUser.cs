using PeltaLin.Domain.Objects;

namespace PeltaLin.TicketModule
{
    /// <summary>
    /// Permission keys the ticket search asks the cashier manager for (held in no part): searching
    /// the tickets of the whole store.
    /// </summary>
    internal static class SystemUser
    {
        public const CashierAuthKey PETICKETQUERYSEARCHTICKET = CashierAuthKey.PETICKETQUERYSEARCHTICKET;
    }
}
