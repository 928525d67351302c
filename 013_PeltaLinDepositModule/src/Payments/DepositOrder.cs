/*
 * A plain data holder for one deposit order: its id, serial number, amount, creation time, remark
 * and the ticket payments recorded against it.
 */
using PeltaLin.Domain.Objects;
using System;
using System.Collections.Generic;

namespace PeltaLin.DepositModule.Payments
{
    public class DepositOrder
    {
       public long OrderUid { get; set; }

       public string OrderSN { get; set; }

       public decimal OrderAmount { get; set; }

       public DateTime CreateTime { get; set; }

        public string Remark { get; set; }

        /// <summary>
        /// Left unset until DepositPayment.UpdateOrderInfo replaces it with the flattened ticket
        /// payments of every selected payment.
        /// </summary>
        public IEnumerable<TicketPayment> Paymemts { get; set; }
    }
}
