/*
 * Holds the cluster data exchanged during scene initialization: the time of the request, plus
 * collections of table statuses, pending order extensions, self-service order history, LorroDor
 * configs, service bells, coupon data and table status locks. ExtensionCluster attaches one to an
 * init request and, once a response is applied, stores that request's RequestDateTime as its next
 * sync time.
 */
using PeltaLin.Domain.Objects;
using System;
using System.Collections.Generic;

namespace PeltaLin.HostExtension.Objects
{
    public class ClusterInitModel
    {
        public DateTime RequestDateTime { get; set; }
        public IEnumerable<PeltaLin.Domain.Objects.TableStatus> TableStatuses { get; set; }
        public IEnumerable<PeltaLin.Domain.Objects.PendingOrderExtend> OrderExtends { get; set; }
        public IEnumerable<PeltaLin.Domain.Objects.SelfServiceOrderHistory> SelfOrderHistorys { get; set; }
        public IEnumerable<LorroDorConfig> LorroDorConfigs { get; set; }
        public IEnumerable<ServiceBell> ServiceBells { get; set; }
        public IEnumerable<OrderThirdCouponInfo> ThirdCouponInfos { get; set; }
        public IEnumerable<PendingOrderCouponCost> CouponCosts { get; set; }
        public IEnumerable<TableStatusLock> TableStatusLocks { get; set; }
    }
}
