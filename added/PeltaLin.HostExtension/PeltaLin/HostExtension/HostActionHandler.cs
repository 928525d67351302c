using System;
using System.Collections.Generic;
using System.Linq;
using PeltaLin.HostExtension.Common;
using PeltaLin.HostExtension.DataServices;
using PeltaLin.HostExtension.Objects;
using PeltaLin.Persistence;

namespace PeltaLin.HostExtension
{
    /// <summary>
    /// Cluster sync of a store with several hosts: this host's changes of a time window go to the
    /// cloud host with the init request, and the other hosts' changes it returns are stored here.
    /// Tables and orders travel as the Domain's records; the host's table and order services store
    /// them as its own records of the same columns (converted through their JSON).
    /// </summary>
    public partial class HostActionHandler
    {
        /// <summary>
        /// The rows changed after syncDateTime up to requestDateTime (deleted ones included).
        /// </summary>
        public ClusterInitModel GetClusterInitModel(int userId, DateTime syncDateTime, DateTime requestDateTime)
        {
            var model = new ClusterInitModel { RequestDateTime = requestDateTime };

            model.TableStatuses = Convert<PeltaLin.Domain.Objects.TableStatus>(new TableStatusService().GetTableStatus(userId)
                .Where(i => i.UpdatedDateTime > syncDateTime && i.UpdatedDateTime <= requestDateTime));
            model.OrderExtends = Convert<PeltaLin.Domain.Objects.PendingOrderExtend>(new PendingOrderService().GetOrders(userId)
                .Where(i => i.Order != null && i.Order.UpdatedDateTime > syncDateTime && i.Order.UpdatedDateTime <= requestDateTime));

            var lorroDorService = new LorroDorConfigService();
            using (ConnectionWrapper conn = lorroDorService.CreateHostConn(userId))
            {
                model.LorroDorConfigs = lorroDorService.GetListBySyncDateTime(conn, userId, syncDateTime, requestDateTime);
                model.ServiceBells = new ServiceBellService().GetListBySyncDateTime(conn, userId, syncDateTime, requestDateTime);
                model.ThirdCouponInfos = new OrderThirdCouponInfoService().GetListBySyncDateTime(conn, userId, syncDateTime, requestDateTime);
                model.CouponCosts = new PendingOrderCouponCostService().GetListBySyncDateTime(conn, userId, syncDateTime, requestDateTime);
                model.TableStatusLocks = new TableStatusLockService().GetListBySyncDateTime(conn, userId, syncDateTime, requestDateTime);
                model.SelfOrderHistorys = new SelfServiceOrderHistoryService().GetHistorysBySyncDateTime(conn, userId, syncDateTime, requestDateTime).ToList();
            }
            return model;
        }

        /// <summary>
        /// Stores the other hosts' rows; false when one kind could not be stored.
        /// </summary>
        public bool HandleClusterInitModel(int userId, ClusterInitModel model)
        {
            if (model == null)
            {
                return true;
            }
            bool result = true;
            if (model.TableStatuses != null && model.TableStatuses.Any())
            {
                result &= new TableStatusService().AddRange(Convert<TableStatus>(model.TableStatuses), false);
            }
            if (model.OrderExtends != null && model.OrderExtends.Any())
            {
                result &= new PendingOrderService().AddRange(Convert<PendingOrderExtend>(model.OrderExtends), false);
            }
            result &= new LorroDorConfigService().syncCluster(userId, model.LorroDorConfigs);
            result &= new ServiceBellService().syncCluster(userId, model.ServiceBells);
            result &= new OrderThirdCouponInfoService().syncCluster(userId, model.ThirdCouponInfos);
            result &= new PendingOrderCouponCostService().syncCluster(userId, model.CouponCosts);
            result &= new TableStatusLockService().syncCluster(userId, model.TableStatusLocks);
            result &= new SelfServiceOrderHistoryService().syncCluster(userId, model.SelfOrderHistorys);
            return result;
        }
    
        private static List<T> Convert<T>(System.Collections.IEnumerable rows)
        {
            return JsonHelper.ToObject<List<T>>(JsonHelper.ToJson(rows)) ?? new List<T>();
        }
    }
}
