using System.Collections.Generic;
using PeltaLin.Domain.Objects;

namespace PeltaLin.HostExtension.Objects
{
    /// <summary>
    /// 复台: the table group (a settled table not yet cleared) to put back to awaiting order.
    /// </summary>
    public class FuTaiRequestModel
    {
        public long GroupUid { get; set; }
    }

    /// <summary>
    /// Payments taken on a table's order (the till's records, with their row versions).
    /// </summary>
    public class AddPendingOrderPaymentRequestModel
    {
        public PeltaLin.Domain.Objects.TableStatus TableStatus { get; set; }

        public PeltaLin.Domain.Objects.PendingOrder Order { get; set; }

        public IEnumerable<PeltaLin.Domain.Objects.PendingOrderPayment> OrderPayments { get; set; }
    }

    /// <summary>
    /// The settlement of a table's order: the order with its lines and payments and the coupons used.
    /// </summary>
    public class SavePaymentStatusRequestModel
    {
        public PeltaLin.Domain.Objects.TableStatus TableStatus { get; set; }

        public PeltaLin.Domain.Objects.PendingOrder Order { get; set; }

        public IEnumerable<PeltaLin.Domain.Objects.PendingOrderItem> OrderItems { get; set; }

        public IEnumerable<PeltaLin.Domain.Objects.PendingOrderPayment> OrderPayments { get; set; }

        public List<OrderThirdCouponInfo> ThirdCoupons { get; set; }

        public List<PendingOrderCouponCost> PromotionCoupons { get; set; }
    }
}

namespace PeltaLin.HostExtension.Objects
{
    /// <summary>
    /// An order to delete as the stock release reads it (the order's uid; whether the store locks
    /// stock for orders).
    /// </summary>
    public partial class DeletePendingOrderRequestModel : IProductStockOccupateableWithPendingOrderUId
    {
        public bool IsUseInventoryLock { get; set; }
    }

    public partial class ModifyDishesStatusRequestModel
    {
        /// <summary>
        /// The version of the order's table session the terminal saw (checked by the table lock).
        /// </summary>
        public long TableStatusRowVersion { get; set; }
    }
}
