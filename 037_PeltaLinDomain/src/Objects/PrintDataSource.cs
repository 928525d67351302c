/*
 * Settable implementation of IPrintDataSource. Callers fill only the properties they need and pass
 * it wherever the interface is expected; any field left unset stays null.
 */
using System;

namespace PeltaLin.Domain.Objects
{
    public class PrintDataSource : IPrintDataSource
    {
        public Int64? TableUid { get; set; }
        public Int64[] TableUidList { get; set; }
        public String AreaName { get; set; }
        public String TableName { get; set; }
        public Int64? OpenTableCashierUid { get; set; }
        public Int64? TicketUid { get; set; }
        public Decimal? TotalBusiMoney { get; set; }
        public Decimal? BusiSaveAmount { get; set; }
        public Decimal? BusiDiscountAmountWithRounding { get; set; }
        public Decimal? BusiDiscountAmountNoWithRounding { get; set; }
    }
}
