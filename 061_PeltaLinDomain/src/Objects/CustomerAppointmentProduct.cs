/*
 * Wraps a list of product uids for a customer's appointment.
 */
using System.Collections.Generic;

namespace PeltaLin.Domain.Objects
{
    public class CustomerAppointmentProduct
    {
        public List<long> productUids { get; set; }
    }
}
