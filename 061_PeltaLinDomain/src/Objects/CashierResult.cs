/*
 * Serializable record of one cashier session: login and logout times, revolving, receivable and
 * cashier-entered amounts, two sent flags and a hand-over report id. Only CashierInputAmount is
 * nullable, so it alone can be left without a value.
 */
using System;

namespace PeltaLin.Domain.Objects
{
    [Serializable]
    public class CashierResult
    {
        public CashierResult()
        {

        }

        public long Id { get; set; }

        public long CashierUId { get; set; }

        public System.DateTime LoginTime { get; set; }

        public System.DateTime LogoutTime { get; set; }

        public decimal RevolvingAmount { get; set; }

        public decimal? CashierInputAmount { get; set; }

        public decimal ReceivableAmount { get; set; }

        public bool Sent { get; set; }

        public bool StartSent { get; set; }

        public bool Hashangover { get; set; }

        public long CashierHandOverReportUid { get; set; }
    }
}
