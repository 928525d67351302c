/*
 * Applies one client-sent batch of table status, pending order, self-service order, LorroDor,
 * service bell, third-party coupon, coupon cost, table lock and host setting changes to the host
 * database inside a single transaction. AddOrUpdateBySimple opens a connection for the user,
 * starts a transaction and hands it to syncData, which calls each per-entity sync method in turn
 * with that same transaction and DTO. Each sync method first removes the rows whose keys are
 * listed in the DTO's delete collection, then saves each supplied entity and returns false at the
 * first save that reports failure. A false result or an exception from any step makes
 * AddOrUpdateBySimple roll back, so earlier steps' writes are discarded along with the failing
 * one. Each step creates its own client service instance, and the class keeps no state between
 * calls.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.HostExtension.Common;
using PeltaLin.HostExtension.DataServices.Client;
using PeltaLin.HostExtension.Objects;
using PeltaLin.Persistence;
using System;
using System.Collections.Generic;
using System.Linq;
using TableStatus = PeltaLin.Domain.Objects.TableStatus;
using PendingOrderExtend = PeltaLin.Domain.Objects.PendingOrderExtend;

namespace PeltaLin.HostExtension.DataServices
{
    /// <summary>
    /// 变更桌台状态及挂单生产SimpleClient类
    /// </summary>
    class ChangeTableStatusAndPendingOrderSimpleClientService : BaseDataService
    {
        #region AddOrUpdate
        /// <summary>
        /// 添加或修改桌台状态及挂单数据
        /// </summary>
        /// <param name="userId">用户Id</param>
        /// <param name="simpleDto">数据</param>
        /// <returns></returns>
        public bool AddOrUpdateBySimple(int userId, ChangeTableStatusAndPendingOrderSimpleDto simpleDto)
        {
            // The connection is created from the caller's user id and disposed when the method
            // leaves the block, including on the early false returns.
            using (ConnectionWrapper conn = CreateHostConn(userId))
            {
                // Every step shares this one transaction, so a failure late in the sequence also
                // undoes deletes and saves made by earlier steps.
                using (TransactionWrapper tran = conn.BeginTransaction())
                {
                    try
                    {
                        // syncData reports false when any AddOrUpdate call fails; rolling back
                        // here discards what the earlier steps had already written.
                        if (!syncData(tran, simpleDto))
                        {
                            tran.Rollback();
                            return false;
                        }

                        // Commit is reached only after all nine steps have returned true.
                        tran.Commit();
                    }
                    catch (Exception ex)
                    {
                        // An exception from any step, not only the table status one, is logged and
                        // turned into a false result instead of being rethrown.
                        LoggerFactory.GetLogger().Error("TableStatus更新失败!", ex);
                        tran.Rollback();
                        return false;
                    }
                }
            }

            // Only the committed path reaches this line; every failure path has already returned
            // false.
            return true;
        }

        /// <summary>
        /// 同步数据
        /// </summary>
        /// <param name="tran">事务连接</param>
        /// <param name="simpleDto">数据</param>
        /// <returns></returns>
        private bool syncData(TransactionWrapper tran, ChangeTableStatusAndPendingOrderSimpleDto simpleDto)
        {
            // Steps run in a fixed order: table status, pending orders, self-service order
            // deletes, LorroDor, service bells, third-party coupons, coupon costs, table locks,
            // host settings. A new step that reads rows written by an earlier one must be placed
            // after it.
            if (!syncTableStatus(tran, simpleDto))
            {
                // Returning at the first false skips every later step; AddOrUpdateBySimple then
                // rolls back the whole batch.
                return false;
            }

            if (!syncOrderExtend(tran, simpleDto))
            {
                return false;
            }

            if (!syncOrderHistory(tran, simpleDto))
            {
                return false;
            }

            if (!syncLorroDor(tran, simpleDto))
            {
                return false;
            }

            if (!syncServiceBell(tran, simpleDto))
            {
                return false;
            }

            if (!syncThirdCouponInfo(tran, simpleDto))
            {
                return false;
            }

            if (!syncCouponCost(tran, simpleDto))
            {
                return false;
            }

            if (!syncTableStatusLock(tran, simpleDto))
            {
                return false;
            }

            if (!syncHostSetting(tran, simpleDto))
            {
                return false;
            }

            // All nine steps reported success, so the caller may commit.
            return true;
        }

        /// <summary>
        /// 同步主机配置
        /// </summary>
        /// <param name="tran">事务连接</param>
        /// <param name="simpleDto">数据</param>
        /// <returns></returns>
        private bool syncHostSetting(TransactionWrapper tran, ChangeTableStatusAndPendingOrderSimpleDto simpleDto)
        {
            // Deletions run before the saves below, so an id listed in both collections is removed
            // first and then handed to AddOrUpdate.
            if (simpleDto.DeleteHostSettingIds != null && simpleDto.DeleteHostSettingIds.Any())
            {
                HostSettingClientService hostSettingClientService = new HostSettingClientService();
                hostSettingClientService.Remove(tran, simpleDto.DeleteHostSettingIds);
            }

            // A null HostSettings list is skipped and an empty one runs no iterations; both count
            // as success.
            if (simpleDto.HostSettings != null)
            {
                HostSettingClientService hostSettingClientService = new HostSettingClientService();
                foreach (HostSetting model in simpleDto.HostSettings)
                {
                    // The first failed save stops the loop, and settings after it in the list are
                    // not attempted.
                    if (!hostSettingClientService.AddOrUpdate(tran, model))
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// 同步桌台状态数据
        /// </summary>
        /// <param name="tran">事务连接</param>
        /// <param name="simpleDto">数据</param>
        /// <returns></returns>
        private bool syncTableStatus(TransactionWrapper tran, ChangeTableStatusAndPendingOrderSimpleDto simpleDto)
        {
            TableStatusClientService tableStatusClientService = new TableStatusClientService();
            IEnumerable<long> deleteTableStatusUids = simpleDto.DeleteTableStatusUIds;
            // A null or empty delete list skips both removals, so nothing is deleted when the
            // client sends no uids.
            if (deleteTableStatusUids != null && deleteTableStatusUids.Any())
            {
                tableStatusClientService.RemoveByUids(tran, deleteTableStatusUids);

                PendingOrderClientService pendingOrderClientService = new PendingOrderClientService();
                // Removing a table status also deletes the pending order payments keyed by the
                // same table status uids, so payments tied to a removed table go with it in the
                // same transaction.
                pendingOrderClientService.DeletePendingOrderPaymentsByTableStatusUids(tran, deleteTableStatusUids);
            }

            IEnumerable<TableStatus> tableStatuses = simpleDto.TableStatuses;
            if (tableStatuses != null)
            {
                // Saves run after the deletes, so a table status whose uid is in both lists is
                // removed and then passed to AddOrUpdate.
                foreach (TableStatus model in tableStatuses)
                {
                    if (!tableStatusClientService.AddOrUpdate(tran, model))
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// 同步挂单扩展数据
        /// </summary>
        /// <param name="tran">事务连接</param>
        /// <param name="simpleDto">数据</param>
        /// <returns></returns>
        private bool syncOrderExtend(TransactionWrapper tran, ChangeTableStatusAndPendingOrderSimpleDto simpleDto)
        {
            PendingOrderClientService pendingOrderClientService = new PendingOrderClientService();
            IEnumerable<long> deletePendingOrderUIds = simpleDto.DeletePendingOrderUIds;
            // Pending orders are deleted through DeletePendingOrderBySync before any order in
            // OrderExtends is saved.
            if (deletePendingOrderUIds != null && deletePendingOrderUIds.Any())
            {
                pendingOrderClientService.DeletePendingOrderBySync(tran, deletePendingOrderUIds);
            }

            IEnumerable<PendingOrderExtend> orderExtends = simpleDto.OrderExtends;
            if (orderExtends != null)
            {
                foreach (PendingOrderExtend model in orderExtends)
                {
                    // An entry with no Order is skipped silently instead of failing the batch, and
                    // its Items, Payments and RefundItems are not saved.
                    if (model.Order == null)
                    {
                        continue;
                    }

                    // IsIncUpdate selects the incremental path: the order header is saved first,
                    // then only the child lists that are non-null and non-empty; no call is made
                    // for a missing list.
                    if (model.IsIncUpdate)
                    {
                        // The third argument is the negation of IsUpdateSimple, so an entry with
                        // IsUpdateSimple true passes false here.
                        if (!pendingOrderClientService.AddOrUpdatePendingOrder(tran, model.Order, !model.IsUpdateSimple))
                        {
                            return false;
                        }

                        if (model.Items != null && model.Items.Any())
                        {
                            if (!pendingOrderClientService.AddOrUpdatePendingOrderItems(tran, model.Items))
                            {
                                return false;
                            }
                        }

                        if (model.Payments != null && model.Payments.Any())
                        {
                            if (!pendingOrderClientService.AddOrUpdatePendingOrderPayments(tran, model.Payments))
                            {
                                return false;
                            }
                        }

                        if (model.RefundItems != null && model.RefundItems.Any())
                        {
                            if (!pendingOrderClientService.AddOrUpdatePendingOrderRefundItems(tran, model.RefundItems))
                            {
                                return false;
                            }
                        }
                    }
                    else
                    {
                        // Otherwise the order and all three child collections go to AddOrUpdate in
                        // one call, passed as they are even when null or empty.
                        if (!pendingOrderClientService.AddOrUpdate(tran, model.Order, model.Items, model.Payments, model.RefundItems))
                        {
                            return false;
                        }
                    }
                }
            }

            // StatusPayments are saved after every order extend and do not depend on any entry in
            // OrderExtends; an empty list is skipped.
            if (simpleDto.StatusPayments != null && simpleDto.StatusPayments.Any())
            {
                if (!pendingOrderClientService.AddOrUpdatePendingOrderPayments(tran, simpleDto.StatusPayments))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// 同步订单历史数据
        /// </summary>
        /// <param name="tran">事务连接</param>
        /// <param name="simpleDto">数据</param>
        /// <returns></returns>
        private bool syncOrderHistory(TransactionWrapper tran, ChangeTableStatusAndPendingOrderSimpleDto simpleDto)
        {
            SelfServiceOrderClientService selfServiceOrderClientService = new SelfServiceOrderClientService();
            IEnumerable<string> deleteSelfOrderNos = simpleDto.DeleteSelfOrderNos;
            // This step only deletes self-service orders by order number and has no save, so it
            // returns true unless RemoveByOrderNos throws.
            if (deleteSelfOrderNos != null && deleteSelfOrderNos.Any())
            {
                selfServiceOrderClientService.RemoveByOrderNos(tran, deleteSelfOrderNos);
            }

            return true;
        }

        /// <summary>
        /// 莲台信息
        /// </summary>
        /// <param name="tran">事务连接</param>
        /// <param name="simpleDto">数据</param>
        /// <returns></returns>
        private bool syncLorroDor(TransactionWrapper tran, ChangeTableStatusAndPendingOrderSimpleDto simpleDto)
        {
            LorroDorConfigService lorroDorConfigService = new LorroDorConfigService();
            IEnumerable<string> deleteMarkNos = simpleDto.DeleteMarkNos;
            // LorroDor configs are deleted by mark number strings rather than numeric uids.
            if (deleteMarkNos != null && deleteMarkNos.Any())
            {
                lorroDorConfigService.RemoveByMarkNos(tran, deleteMarkNos);
            }

            IEnumerable<LorroDorConfig> lorroDorConfigs = simpleDto.LorroDorConfigs;
            if (lorroDorConfigs != null)
            {
                // Each config is saved in list order and the first failure ends the step with
                // false.
                foreach (LorroDorConfig model in lorroDorConfigs)
                {
                    // Each LorroDor config is saved with a fixed true flag.
                    if (!lorroDorConfigService.AddOrUpdate(tran, model, true))
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// 服务铃
        /// </summary>
        /// <param name="tran">事务连接</param>
        /// <param name="simpleDto">数据</param>
        /// <returns></returns>
        private bool syncServiceBell(TransactionWrapper tran, ChangeTableStatusAndPendingOrderSimpleDto simpleDto)
        {
            ServiceBellClientService serviceBellClientService = new ServiceBellClientService();
            IEnumerable<long> deleteServiceBellUids = simpleDto.DeleteServiceBellUids;
            // Service bells listed for deletion are removed before the bells in ServiceBells are
            // saved.
            if (deleteServiceBellUids != null && deleteServiceBellUids.Any())
            {
                serviceBellClientService.Remove(tran, deleteServiceBellUids);
            }

            IEnumerable<ServiceBell> serviceBells = simpleDto.ServiceBells;
            if (serviceBells != null)
            {
                // A null ServiceBells list is skipped; a failed save of any bell returns false and
                // leaves the rest unsaved.
                foreach (ServiceBell model in serviceBells)
                {
                    if (!serviceBellClientService.AddOrUpdate(tran, model))
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// 券劵
        /// </summary>
        /// <param name="tran">事务连接</param>
        /// <param name="simpleDto">数据</param>
        /// <returns></returns>
        private bool syncThirdCouponInfo(TransactionWrapper tran, ChangeTableStatusAndPendingOrderSimpleDto simpleDto)
        {
            OrderThirdCouponInfoClientService orderThirdCouponInfoClientService = new OrderThirdCouponInfoClientService();
            IEnumerable<long> deleteThirdCouponInfoUids = simpleDto.DeleteThirdCouponInfoUids;
            // Third-party coupon records are removed by uid before the supplied ThirdCouponInfos
            // are saved.
            if (deleteThirdCouponInfoUids != null && deleteThirdCouponInfoUids.Any())
            {
                orderThirdCouponInfoClientService.Remove(tran, deleteThirdCouponInfoUids);
            }

            IEnumerable<OrderThirdCouponInfo> thirdCouponInfos = simpleDto.ThirdCouponInfos;
            if (thirdCouponInfos != null)
            {
                // The first third-party coupon that fails to save stops the step and returns
                // false.
                foreach (OrderThirdCouponInfo model in thirdCouponInfos)
                {
                    if (!orderThirdCouponInfoClientService.AddOrUpdate(tran, model))
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// 券劵费用
        /// </summary>
        /// <param name="tran">事务连接</param>
        /// <param name="simpleDto">数据</param>
        /// <returns></returns>
        private bool syncCouponCost(TransactionWrapper tran, ChangeTableStatusAndPendingOrderSimpleDto simpleDto)
        {
            PendingOrderCouponCostClientService pendingOrderCouponCostClientService = new PendingOrderCouponCostClientService();
            IEnumerable<long> deleteCouponCostUids = simpleDto.DeleteCouponCostUids;
            // Coupon cost rows are removed by uid before the supplied CouponCosts are saved.
            if (deleteCouponCostUids != null && deleteCouponCostUids.Any())
            {
                pendingOrderCouponCostClientService.Remove(tran, deleteCouponCostUids);
            }

            IEnumerable<PendingOrderCouponCost> couponCosts = simpleDto.CouponCosts;
            if (couponCosts != null)
            {
                // Each coupon cost is saved in order; the first failure returns false and later
                // costs are not attempted.
                foreach (PendingOrderCouponCost model in couponCosts)
                {
                    if (!pendingOrderCouponCostClientService.AddOrUpdate(tran, model))
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// 桌台状态锁定数据
        /// </summary>
        /// <param name="tran">事务连接</param>
        /// <param name="simpleDto">数据</param>
        /// <returns></returns>
        private bool syncTableStatusLock(TransactionWrapper tran, ChangeTableStatusAndPendingOrderSimpleDto simpleDto)
        {
            TableStatusLockClientService tableStatusLockClientService = new TableStatusLockClientService();
            IEnumerable<long> deleteTableStatusLockUids = simpleDto.DeleteTableStatusLockUids;
            // Table lock rows are removed by uid before the supplied locks are saved.
            if (deleteTableStatusLockUids != null && deleteTableStatusLockUids.Any())
            {
                tableStatusLockClientService.Remove(tran, deleteTableStatusLockUids);
            }

            if (simpleDto.TableStatusLocks != null)
            {
                // A null TableStatusLocks list is skipped; the first lock that fails to save
                // returns false.
                foreach (TableStatusLock model in simpleDto.TableStatusLocks)
                {
                    if (!tableStatusLockClientService.AddOrUpdate(tran, model))
                    {
                        return false;
                    }
                }
            }

            return true;
        }
        #endregion
    }
}
