/*
 * Copies the till's Domain TableStatus into the host's own TableStatus type, one property to the
 * property of the same name, so a session can be passed where the host record type is expected.
 */
namespace PeltaLin.HostExtension.Objects
{
    /// <summary>
    /// The till's Domain table status as the host's record (for the open-table request, KaiTaiRequestModel.Status),
    /// field by field with the names the two share.
    /// </summary>
    public static class HostTableStatusConversions
    {
        public static TableStatus ToHostRecord(this PeltaLin.Domain.Objects.TableStatus record)
        {
            // A null source gives a null result rather than an empty record, so callers can pass
            // an optional session straight in but must check what comes back.
            if (record == null)
            {
                return null;
            }
            // A property added to either TableStatus type has to be added here by hand. A property
            // that is missed stays at its default value in the host record.
            return new TableStatus
            {
                Uid = record.Uid,
                GroupUid = record.GroupUid,
                UserId = record.UserId,
                RegionUid = record.RegionUid,
                TableUid = record.TableUid,
                PeopleCount = record.PeopleCount,
                ChildrenCount = record.ChildrenCount,
                Status = record.Status,
                PendingOrderUid = record.PendingOrderUid,
                CashierUid = record.CashierUid,
                Guiders = record.Guiders,
                MarkNo = record.MarkNo,
                UpdatedDateTime = record.UpdatedDateTime,
                CreatedDateTime = record.CreatedDateTime,
                CustomerUid = record.CustomerUid,
                Remark = record.Remark,
                IsPrepare = record.IsPrepare,
                SourceType = record.SourceType,
                SourceUid = record.SourceUid,
                SourceNumber = record.SourceNumber,
                Deposit = record.Deposit,
                BusiCreateDateTime = record.BusiCreateDateTime,
                RowVersion = record.RowVersion,
                UpdatedBy = record.UpdatedBy,
            };
        }
    }
}
