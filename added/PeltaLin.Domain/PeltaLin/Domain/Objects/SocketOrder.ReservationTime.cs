using System;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// The time an online order is reserved for or delivered at, with the end of its time window when
    /// the platform gives one (the receipts and kitchen tickets print "start-end" then).
    /// </summary>
    public partial class SocketOrder
    {
        /// <summary>End of the reservation or delivery time window; null when the order has a single time.</summary>
        public DateTime? ReservationOrDeliveryTimeEnd { get; set; }

        /// <summary>The reservation time, else the delivery time.</summary>
        public DateTime? GetReservationOrDeliveryTime()
        {
            return ReservationTime ?? DeliveryTime;
        }

        /// <summary>A window end counts only when both ends are known and it comes after the start.</summary>
        public static bool IsReservationOrDeliveryTimeEndValid(DateTime? start, DateTime? end)
        {
            return start.HasValue && end.HasValue && end.Value > start.Value;
        }

        /// <summary>
        /// The reservation or delivery time in the format, followed by "-" and the window's end (its
        /// time of day, or its full date when it falls on another day); empty when the order has no time.
        /// </summary>
        public string FormatReservationOrDeliveryTime(string format)
        {
            return FormatReservationOrDeliveryTime(GetReservationOrDeliveryTime(), ReservationOrDeliveryTimeEnd, format);
        }

        /// <summary>The same for a given start and window end.</summary>
        public static string FormatReservationOrDeliveryTime(DateTime? start, DateTime? end, string format)
        {
            if (!start.HasValue)
            {
                return string.Empty;
            }
            var text = start.Value.ToString(format);
            if (IsReservationOrDeliveryTimeEndValid(start, end))
            {
                text += "-" + (end.Value.Date == start.Value.Date ? end.Value.ToString("HH:mm") : end.Value.ToString(format));
            }
            return text;
        }
    }
}
