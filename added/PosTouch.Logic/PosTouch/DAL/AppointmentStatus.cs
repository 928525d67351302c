namespace PosTouch.DAL
{
    /// <summary>
    /// A row of the till's appointmentStatus table (033 DAL/AppointmentStatusService reads and writes
    /// it): a booking taken to the till as a ticket, with its state and arrival. Held in no part;
    /// written from that service.
    /// </summary>
    public class AppointmentStatus
    {
        public int Id { get; set; }

        public long AppointmentUId { get; set; }

        public long AppointmentTicketUId { get; set; }

        public int Status { get; set; }

        public int Arrival { get; set; }

        public long hangOrderUid { get; set; }
    }
}
