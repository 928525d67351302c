namespace PeltaLin.Domain.Objects
{
    public partial class PendingOrder
    {
        /// <summary>
        /// The hand number (brand number) of the held order (leisure board).
        /// </summary>
        public string BrandNo { get; set; }

        /// <summary>
        /// The booking ticket the held order was opened from (0 for none), as on its cart (V_Ticket).
        /// </summary>
        public long AppointmentTicketUId { get; set; }
    }
}
