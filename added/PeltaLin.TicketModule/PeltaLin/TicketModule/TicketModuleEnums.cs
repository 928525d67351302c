namespace PeltaLin.TicketModule
{
    // Codes the ticket screens compare the tickets and the selector's ticket type with; held in no
    // part. Values are those the code itself uses where it shows them, otherwise values nothing
    // else uses (noted on each).

    /// <summary>
    /// Ticket types of the ticket list's type filter (TicketSelectorViewModel.TicketType): 0 valid
    /// tickets as listed first there; no list offers the history type.
    /// </summary>
    internal static class TicketTypes
    {
        public const int Normal = 0;
        public const int History = 2;
    }

    /// <summary>
    /// The catering ticket tabs: dine-in tickets are the valid-ticket list (0); the take-away tab
    /// is offered by no built list.
    /// </summary>
    internal static class TicketViewSelectType
    {
        public const int CateringTicket = 0;
        public const int ToGoTicket = 5;
    }

    /// <summary>
    /// ticket.refund values of a refunded ticket (the screens treat 1 and 3 as refunded).
    /// </summary>
    internal enum RefundInfo
    {
        Full = 1,
        Part = 3,
    }

    /// <summary>
    /// Reverse modes: 1 voids the ticket and reuses its lines (ReverseTicketProcess.ReuseMode).
    /// </summary>
    internal enum ReverseMode
    {
        Recharge = 1,
    }

    internal enum YesOrNoEnum
    {
        No = 0,
        Yes = 1,
    }

    /// <summary>
    /// orderByDesc of the ticket page query.
    /// </summary>
    internal enum OrderByReservationTimeEnum
    {
        ascending_order = 0,
        descending_order = 1,
    }

    /// <summary>
    /// Payment method codes the ticket summary names: cash is 1 (CashPayment.PAYCODE); the codes
    /// of the service card and cash card are held in no part, so no payment carries them.
    /// </summary>
    internal enum PayMethodEnum
    {
        Cash = 1,
        ServiceCardPay = -27002,
        CassCardPay = -27003,
    }
}

namespace PeltaLin.TicketModule
{
    /// <summary>
    /// The selector's ticket types the refund operations are offered for: sale (valid) tickets,
    /// 0 in the ticket type list.
    /// </summary>
    internal static class TicketType
    {
        public const int Sale = 0;
        public const int NormalTicket = 0;
    }

    /// <summary>
    /// abnormalState of a refund ticket the background pull fetches from the server: failed and
    /// timed-out pulls (1, 2) are retried (BackgroundTasks reads states 1 and 2); a stored ticket
    /// whose relation is still missing, and a finished pull, are not.
    /// </summary>
    internal enum AbnormalTicketState
    {
        Fail = 1,
        Timeout = 2,
        CreateClientTicketSucceed = 3,
        End = 4,
    }
}
