/*
 * Holds the inputs for changing a table. ChangeTableDto carries ids and pending order items as
 * plain settable properties. ChangeTableOrderInfo wraps nullable order fields and reports an
 * absent status as Unchanged.
 */
using PeltaLin.Domain.Objects;
using System.Collections.Generic;

namespace PeltaLin.HostExtension.Objects
{
    public class ChangeTableDto
    {
        public int userId { get; set; }
        public long tableUid { get; set; }
        public long regionUid { get; set; }
        public long tableStatusUid { get; set; }
        public long tableStatusGroupUid { get; set; }
        public long cashierUid { get; set; }
        public string updatedBy { get; set; }
        public IEnumerable<PendingOrderItem> pendingOrderItems { get; set; }
    }


    class ChangeTableOrderInfo
    {
        /// <summary>
        /// A null backing status reads back as Unchanged, so this getter returns Unchanged instead
        /// of null when nothing was set.
        /// </summary>
        public TableInStatus? Status { get => status != null ? status : (TableInStatus?)TableInStatus.Unchanged; set => status = value; }
        public long? PendingOrderUid { get => pendingOrderUid; set => pendingOrderUid = value; }
        public long? CustomerUid { get => customerUid; set => customerUid = value; }
        public int? PeopleCount { get => peopleCount; set => peopleCount = value; }
        public string UpdatedBy { get => updatedBy; set => updatedBy = value; }
        /// <summary>
        /// Reads the backing field, not Status. A null status and Unchanged both give null, and any
        /// other value gives its enum integer.
        /// </summary>
        public int? StatusInt
        {
            get
            {
                if (null == status) return null;
                if (status == TableInStatus.Unchanged) return null;
                return (int)Status;
            }
        }
        private TableInStatus? status;
        private long? pendingOrderUid;
        private long? customerUid;
        private int? peopleCount;
        private string updatedBy;
    }
}
