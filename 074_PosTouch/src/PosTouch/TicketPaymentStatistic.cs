/*
 * Plain serializable record of one payment method's code, total amount, sell flag and ticket
 * quantity.
 */
using System;

namespace PosTouch
{
    [Serializable]
    class TicketPaymentStatistic
    {
        public string payMethodCode { get; set; }
        public double totalAmount { get; set; }
        public bool isSellType { get; set; }
        public int ticketQuantity { get; set; }
        /// <summary>
        /// Every new instance starts with this set to true unless a caller changes it.
        /// </summary>
        public bool isAmountStaticsFromTicket { get; set; } = true;
    }
}
