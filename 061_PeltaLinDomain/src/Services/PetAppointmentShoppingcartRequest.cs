using System;
using System.Collections.Generic;
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Services
{
    /// <summary>
    /// Pet appointment shoppingcart request model.
    /// </summary>
    public class PetAppointmentShoppingcartRequest
    {
        /// <summary>
        /// Gets or sets the appointments.
        /// </summary>
        public IList<AppointmentModel> Appointments { get; set; }

        /// <summary>
        /// Gets or sets the appointment ticket UId.
        /// </summary>
        public long AppointmentTicketUId { get; set; }

        /// <summary>
        /// Gets or sets the customer.
        /// </summary>
        public Customer Customer { get; set; }

        /// <summary>
        /// Gets or sets the mode.
        /// </summary>
        public PetAppointmentShoppingcartMode Mode { get; set; }

        /// <summary>
        /// Gets or sets the settlement time.
        /// </summary>
        public DateTime? SettlementTime { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether current shoppingcart items should be merged.
        /// </summary>
        public bool MergeCurrentShoppingcartItems { get; set; }
    }
}
