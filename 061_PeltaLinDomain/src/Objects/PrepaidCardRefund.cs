/*
 * Records one refund against a prepaid card. It holds the customer, cashier and card uids, the pay
 * method as code and name, the refund amount and time, and a remark.
 */
using System;
using PeltaLin.Infrastructure.Extensions;

namespace PeltaLin.Domain.Objects
{
    public class PrepaidCardRefund
    {
        public long Uid { get; set; }
        public long CustomerUid { get; set; }
        public long CashierUid { get; set; }
        public long PrepaidCardUid { get; set; }
        public int PayMethodCode { get; set; }
        public string PayMethod { get; set; }
        public decimal RefundAmount { get; set; }
        public DateTime RefundDateTime { get; set; }
        public string Remark { get; set; }
    }
}
