/*
 * Data holder for one daily cashier summary order: its identity, amount, creation time and remark,
 * plus the ticket payments that DailyCashierSummariesPaymentContext writes back when payment is
 * confirmed.
 */
using PeltaLin.Domain.Objects;
using System;
using System.Collections.Generic;

namespace PosTouch.ViewModels.DailyCashiserSummariesPage
{
    public class DailyCashierSummariesOrder
    {
        public long OrderUid { get; set; }
        public string OrderSN { get; set; }
        public decimal OrderAmount { get; set; }
        public DateTime CreateTime { get; set; }
        public string Remark { get; set; }

        public IEnumerable<TicketPayment> Paymemts { get; set; }
    }
}
