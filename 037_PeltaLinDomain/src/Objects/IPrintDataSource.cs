/*
 * Read-only view of the table and money values a printout draws on. Every numeric value is
 * nullable, so a source can leave any of them unset.
 */
using System;

namespace PeltaLin.Domain.Objects
{
    public interface IPrintDataSource
    {
        Int64? TableUid { get; }
        Int64[] TableUidList { get; }
        String AreaName { get; }
        String TableName { get; }
        Int64? OpenTableCashierUid { get; }
        Int64? TicketUid { get; }
        Decimal? TotalBusiMoney { get; }
        Decimal? BusiSaveAmount { get; }
        Decimal? BusiDiscountAmountWithRounding { get; }
        Decimal? BusiDiscountAmountNoWithRounding { get; }
    }
}
