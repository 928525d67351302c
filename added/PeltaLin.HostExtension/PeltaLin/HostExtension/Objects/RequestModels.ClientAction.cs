using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using PeltaLin.HostExtension.Services;

namespace PeltaLin.HostExtension.Objects
{
    /// <summary>
    /// What the table screens' sender (PosTouch.BaseClientAction) and the restaurant floor read of a table-open
    /// request besides what the host reads: the business time of the open, and the screen's own choices after
    /// the host opened the table (show the order window, remind of the table remark; both on unless the sender
    /// turns them off).
    /// </summary>
    public partial class KaiTaiRequestModel
    {
        public DateTime? BusiCreateDateTime { get; set; }

        public bool IsOpenDetailWindow { get; set; } = true;

        public bool IsShowTableRemarkReminderOnOpen { get; set; } = true;
    }

    /// <summary>
    /// The logged details of the order change (audit log), and the order's payments and coupons as the till's
    /// Domain records (the payments are the request's own, the coupons set by the sender).
    /// </summary>
    public partial class AddPendingOrderRequestModel
    {
        public IEnumerable<ClientActionDetailItem> ActionDetailItems { get; set; }

        [JsonIgnore]
        public IEnumerable<PeltaLin.Domain.Objects.PendingOrderPayment> OrderPayments
        {
            get { return Payments.ToDomainRecords(); }
        }

        public IEnumerable<PeltaLin.Domain.Objects.OrderThirdCouponInfo> ThirdCoupons { get; set; }

        public IEnumerable<PeltaLin.Domain.Objects.PendingOrderCouponCost> PromotionCoupons { get; set; }
    }

    /// <summary>
    /// The order and payments of the open-and-order request are those of its order part.
    /// </summary>
    public partial class KaiTaiAndAddPendingOrderRequestModel
    {
        [JsonIgnore]
        public PendingOrder Order
        {
            get { return AddPendingOrderRequestModel?.Order; }
        }

        [JsonIgnore]
        public IEnumerable<PeltaLin.Domain.Objects.PendingOrderPayment> Payments
        {
            get { return AddPendingOrderRequestModel?.OrderPayments; }
        }
    }

    public partial class DeletePendingOrderRequestModel
    {
        public IEnumerable<ClientActionDetailItem> ActionDetailItems { get; set; }
    }

    public partial class HuanTaiRequestModel
    {
        public IEnumerable<ClientActionDetailItem> ActionDetailItems { get; set; }
    }

    /// <summary>
    /// The table the order moves to (beside PreTable, the one it leaves) and the logged details.
    /// </summary>
    public partial class HuanTaiAndModifyPendingOrderRequestModel
    {
        public TableStatus Table { get; set; }

        public IEnumerable<ClientActionDetailItem> ActionDetailItems { get; set; }
    }

    /// <summary>
    /// The orders to confirm as the till's Domain records and their uids, and the tables they stand on (row
    /// versions, set by the sender).
    /// </summary>
    public partial class ConfirmPendingOrderRequestModel
    {
        [JsonIgnore]
        public IEnumerable<PeltaLin.Domain.Objects.PendingOrder> PendingOrders
        {
            get { return Orders?.Select(T => T.ToDomainRecord()).ToList(); }
        }

        [JsonIgnore]
        public IEnumerable<long> PendingOrderUids
        {
            get { return Orders?.Where(T => T != null).Select(T => T.Uid).ToList(); }
        }

        public List<TableRowModel> TableStatuss { get; set; }
    }
}
