using System;
using System.Collections.Generic;
using System.Linq;
using PeltaLin.Domain.Objects;

namespace PosTouch._Model
{
    /// <summary>
    /// What PetAppointmentInput turns into a cart: one appointment (PetAppointmentInput.CreatePetAppointment,
    /// CreatePetFosterageAppointment) or several merged into one ticket (CreatePetFosterageMergeAppointment),
    /// the appointment ticket they settle, and how the items are priced and counted (boarding: timing
    /// products by the time stayed up to SettlementTime, consumption products at the booked price, the
    /// reserved staff member on each item). Held in no part: written from PetAppointmentInput, its caller.
    /// </summary>
    public class PetAppointmentInputContext
    {
        private readonly List<AppointmentModel> appointments;

        public PetAppointmentInputContext(AppointmentModel appointment, long appointmentTicketUId)
            : this(appointment == null ? null : new[] { appointment }, appointmentTicketUId)
        {
        }

        public PetAppointmentInputContext(IEnumerable<AppointmentModel> appointments, long appointmentTicketUId)
        {
            this.appointments = appointments == null ? new List<AppointmentModel>() : appointments.Where(o => o != null).ToList();
            AppointmentTicketUId = appointmentTicketUId;
        }

        /// <summary>The appointment ticket the cart settles.</summary>
        public long AppointmentTicketUId { get; private set; }

        /// <summary>A boarding (寄养) appointment.</summary>
        public bool IsPetFosterage { get; set; }

        /// <summary>Timing products are counted from the appointment's begin time to SettlementTime.</summary>
        public bool RecalculateTimingProductQuantity { get; set; }

        /// <summary>Consumption products keep the booked amount as their price.</summary>
        public bool UseConsumptionProductAppointmentPrice { get; set; }

        /// <summary>How the other products are counted.</summary>
        public PetAppointmentNormalProductQuantityMode NormalProductQuantityMode { get; set; }

        /// <summary>The reserved staff member goes on each item.</summary>
        public bool AddGuiderToItem { get; set; }

        /// <summary>The time stayed is counted up to this time (null: now).</summary>
        public DateTime? SettlementTime { get; set; }

        /// <summary>The appointments, in the order given.</summary>
        public List<AppointmentModel> GetAppointments()
        {
            return appointments.ToList();
        }
    }
}
