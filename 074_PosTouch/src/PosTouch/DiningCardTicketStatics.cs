/*
 * Holds a dining card ticket count and total amount as one serializable pair.
 */
using PeltaLin.Domain;
using PeltaLin.UIKit;
using System;
using System.Windows;

namespace PosTouch
{
    [Serializable]
    class DiningCardTicketStatics
    {
        /// <summary>
        /// Decimal, so the count can hold fractional values.
        /// </summary>
        public decimal ticketQuantity { get; set; }
        public decimal diningCardTicketTotalAmount { get; set; }
    }
}
