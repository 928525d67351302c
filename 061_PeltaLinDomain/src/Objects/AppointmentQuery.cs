/*
 * Filters appointments by a begin time, an end time and a search key.
 */
using System;

namespace PeltaLin.Domain.Objects
{
    public class AppointmentQuery
    {
        public DateTime beginDateTime { get; set; }
        public DateTime endDateTime { get; set; }
        public string searchKey { get; set; }
    }
}
