namespace PeltaLin.Domain.Objects
{
    public partial class AbnormalReturnTicketInfo
    {
        /// <summary>
        /// abnormalState of a refund ticket the server made but the till has not stored yet: a
        /// partial return or a voided (whole) return. The background pull retries states 1 and 2.
        /// </summary>
        public static class AbnormalStates
        {
            public const int PartReturnTicket = 1;
            public const int VoidReturnTicket = 2;
        }
    }
}
