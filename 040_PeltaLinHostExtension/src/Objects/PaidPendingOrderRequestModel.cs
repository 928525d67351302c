/*
 * Variants of the add-pending-order request. One adds payments so an order can be created already
 * paid, one adds an IsAuto flag for self-ordering, and one batches several add requests.
 */
using PeltaLin.Domain.Objects;
using System.Collections.Generic;

namespace PeltaLin.HostExtension.Objects
{
    public class PaidPendingOrderRequestModel : AddPendingOrderRequestModel
    {
        public IEnumerable<PendingOrderPayment> Payments { get; set; }
    }

    /// <summary>
    /// 自助点餐开单并点菜
    /// </summary>
    public class SelfOrderAddPendingOrderRequestModel : AddPendingOrderRequestModel
    {
        public bool IsAuto { get; set; }
    }

    public class LorroDorOrderRequestModel
    {
        public List<AddPendingOrderRequestModel> Models { get; set; } = new List<AddPendingOrderRequestModel>();
    }
}
