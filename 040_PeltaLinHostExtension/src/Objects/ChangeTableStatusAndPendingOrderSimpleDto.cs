/*
 * Bundles one batch of table and order changes. Each write collection is paired with a Delete list
 * keyed by that entity's identifier, so one object can describe both the rows to write and the
 * rows to remove. No collection has an initializer, so any collection that is not assigned is null
 * rather than empty, and readers must check for null before enumerating.
 */
using PeltaLin.Domain.Objects;
using System.Collections.Generic;

namespace PeltaLin.HostExtension.Objects
{
    public class ChangeTableStatusAndPendingOrderSimpleDto
    {
        public IEnumerable<long> TableUids { get; set; }
        public IEnumerable<PeltaLin.Domain.Objects.TableStatus> TableStatuses { get; set; }
        /// <summary>
        /// PendingOrderExtend rows are removed by order number through DeleteSelfOrderNos, not by a
        /// numeric uid.
        /// </summary>
        public IEnumerable<PeltaLin.Domain.Objects.PendingOrderExtend> OrderExtends { get; set; }
        /// <summary>
        /// LorroDorConfig deletions go through DeleteMarkNos, which matches the MarkNo string
        /// rather than the numeric Id.
        /// </summary>
        public IEnumerable<LorroDorConfig> LorroDorConfigs { get; set; }
        public IEnumerable<ServiceBell> ServiceBells { get; set; }
        public IEnumerable<OrderThirdCouponInfo> ThirdCouponInfos { get; set; }
        public IEnumerable<PendingOrderCouponCost> CouponCosts { get; set; }
        public IEnumerable<TableStatusLock> TableStatusLocks { get; set; }
        /// <summary>
        /// StatusPayments and ProductStockOccupationDetails have no matching delete list in this
        /// object, while DeletePendingOrderUIds has no matching write collection.
        /// </summary>
        public IEnumerable<PeltaLin.Domain.Objects.PendingOrderPayment> StatusPayments { get; set; }
        /// <summary>
        /// HostSetting deletions use DeleteHostSettingIds, the only delete list keyed by Id instead
        /// of Uid or a string number.
        /// </summary>
        public IEnumerable<HostSetting> HostSettings { get; set; }


        /// <summary>
        /// 删除PendingOrder
        /// </summary>
        public IEnumerable<long> DeletePendingOrderUIds { get; set; }
        /// <summary>
        /// 删除TableStatus
        /// </summary>
        public IEnumerable<long> DeleteTableStatusUIds { get; set; }
        /// <summary>
        /// 删除PendingOrderExtend
        /// </summary>
        public IEnumerable<string> DeleteSelfOrderNos { get; set; }
        /// <summary>
        /// 删除LorroDorConfig
        /// </summary>
        public IEnumerable<string> DeleteMarkNos { get; set; }
        /// <summary>
        /// 删除ServiceBell
        /// </summary>
        public IEnumerable<long> DeleteServiceBellUids { get; set; }
        /// <summary>
        /// 删除OrderThirdCouponInfo
        /// </summary>
        public IEnumerable<long> DeleteThirdCouponInfoUids { get; set; }
        /// <summary>
        /// 删除PendingOrderCouponCost
        /// </summary>
        public IEnumerable<long> DeleteCouponCostUids { get; set; }
        /// <summary>
        /// 删除TableStatusLock
        /// </summary>
        public IEnumerable<long> DeleteTableStatusLockUids { get; set; }
        /// <summary>
        /// 删除HostSetting
        /// </summary>
        public IEnumerable<long> DeleteHostSettingIds { get; set; }

        /// <summary>
        /// 出餐单
        /// </summary>
        public IEnumerable<ProductStockOccupationDetail> ProductStockOccupationDetails { get; set; }
    }
}
