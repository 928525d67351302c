/*
 * Recovers a coupon-consumption record by hanging only its coupon items back onto the record's
 * original table as a pending order. Hang loads the record for this device and parses its JSON
 * detail. It then asks the injected probes whether the target order already holds this batch and
 * what the platform says about the coupon, and either answer can end the run by deleting or
 * keeping the record. Otherwise it consults CouponRecoveryDecisionPolicy about the table, claims
 * the record by changing its operation type, reopens the table if needed and submits a ticket of
 * cloned, locked coupon items. Early stops go through KeepRecord, which stores the reason on the
 * record for a retry; success deletes every record sharing the consume batch uid.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services.Implementations.Coupon;
using PeltaLin.HostExtension.Objects;
using TableStatus = PeltaLin.Domain.Objects.TableStatus;
using PendingOrder = PeltaLin.Domain.Objects.PendingOrder;
using PendingOrderItem = PeltaLin.Domain.Objects.PendingOrderItem;
using PendingOrderExtend = PeltaLin.Domain.Objects.PendingOrderExtend;
using PendingOrderPayment = PeltaLin.Domain.Objects.PendingOrderPayment;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Data.Log;

namespace PosTouch.ViewModels.ChineseFoodPage
{
    /// <summary>异常恢复券核销记录时，只把券商品挂回原桌，绝不调用普通支付流程。</summary>
    public class AbnormalCouponRecoveryHandler
    {
        /// <summary>桌台挂单成功但恢复证据清理失败时使用的内部错误文案。</summary>
        private const string HangSucceededDeleteFailedMessage = "挂单成功，但删除恢复记录失败";
        private readonly ICouponConsumeRecoveryRepository repository;
        /// <summary>
        /// Reports whether the target order already contains this coupon batch: Completed deletes
        /// the record, Unknown keeps it, and any other value lets Hang continue. An exception
        /// thrown here is caught and kept as the record's error.
        /// </summary>
        private readonly Func<CouponConsumeRecovery, CouponConsumeRecoveryDetail, CouponRecoveryCompletionState> completionProbe;
        /// <summary>
        /// Reports the coupon's state on the platform: AlreadyRefunded deletes the record and
        /// Unknown keeps it. NotVerified stops Hang unless the record status is
        /// ConsumedPendingCompletion. Exceptions are kept as errors.
        /// </summary>
        private readonly Func<CouponConsumeRecoveryDetail, CouponRecoveryPlatformState> platformStateProbe;
        /// <summary>
        /// Called with a prompt only when the original table has been reopened; true appends the
        /// coupon items to the current order, false cancels the hang.
        /// </summary>
        private readonly Func<string, bool> confirmAppendToNewOrder;

        public AbnormalCouponRecoveryHandler(
            ICouponConsumeRecoveryRepository repository,
            Func<CouponConsumeRecovery, CouponConsumeRecoveryDetail, CouponRecoveryCompletionState> completionProbe,
            Func<CouponConsumeRecoveryDetail, CouponRecoveryPlatformState> platformStateProbe,
            Func<string, bool> confirmAppendToNewOrder)
        {
            if (repository == null) throw new ArgumentNullException("repository");
            if (completionProbe == null) throw new ArgumentNullException("completionProbe");
            if (platformStateProbe == null) throw new ArgumentNullException("platformStateProbe");
            if (confirmAppendToNewOrder == null) throw new ArgumentNullException("confirmAppendToNewOrder");

            this.repository = repository;
            this.completionProbe = completionProbe;
            this.platformStateProbe = platformStateProbe;
            this.confirmAppendToNewOrder = confirmAppendToNewOrder;
        }

        /// <summary>
        /// Returns Succeeded only when the record is already gone or has been deleted; every other
        /// exit returns Failed. The record is claimed only after all checks and the table decision,
        /// just before the table or order is changed.
        /// </summary>
        public CouponRecoveryHangResult Hang(long recordUid)
        {
            // A record missing for this device is reported as success, since there is nothing left
            // to recover.
            var record = repository.GetByUid(recordUid, PosClientContext.DeviceId);
            if (record == null)
            {
                return CouponRecoveryHangResult.Succeeded("券核销记录不存在或已处理");
            }

            CouponConsumeRecoveryDetail detail;
            try
            {
                // Unreadable or null detail keeps the record with its current operation type and
                // the reason as its error.
                detail = JsonConvert.DeserializeObject<CouponConsumeRecoveryDetail>(record.Detail);
            }
            catch (Exception ex)
            {
                return KeepRecord(record, record.OperationType, "券核销明细无法读取：" + ex.Message);
            }

            if (detail == null)
            {
                return KeepRecord(record, record.OperationType, "券核销明细为空");
            }

            // At least one item must pass IsCouponBatchItem; only such items are ever hung.
            if (detail.CouponItems == null || !detail.CouponItems.Any(CouponShoppingcartItemPolicy.IsCouponBatchItem))
            {
                return KeepRecord(record, record.OperationType, "券恢复明细缺少券商品");
            }

            // When the pending order went through but deletion failed, the end of Hang stores
            // exactly this marker with operation Hanging. A retry that finds it under Hanging or
            // HangingRetry only repeats the deletion and skips the probes and table work, so the
            // items are not hung a second time.
            if (record.OperationType == CouponRecoveryOperationType.Hanging ||
                record.OperationType == CouponRecoveryOperationType.HangingRetry)
            {
                if (string.Equals(record.LastError, HangSucceededDeleteFailedMessage, StringComparison.Ordinal))
                {
                    return DeleteRecord(record, "挂单已完成，券核销记录已清理");
                }
            }

            CouponRecoveryCompletionState completion;
            try
            {
                completion = completionProbe(record, detail);
            }
            catch (Exception ex)
            {
                return KeepRecord(record, record.OperationType, "检查目标单据失败：" + ex.Message);
            }

            if (completion == CouponRecoveryCompletionState.Completed)
            {
                return DeleteRecord(record, "目标单据已包含本批券商品，券核销记录已清理");
            }
            if (completion == CouponRecoveryCompletionState.Unknown)
            {
                return KeepRecord(record, record.OperationType, "无法确认目标单据是否已完成，请检查主分机连接后重试");
            }

            CouponRecoveryPlatformState platformState;
            try
            {
                platformState = platformStateProbe(detail);
            }
            catch (Exception ex)
            {
                return KeepRecord(record, record.OperationType, "检查平台券状态失败：" + ex.Message);
            }

            if (platformState == CouponRecoveryPlatformState.AlreadyRefunded)
            {
                return DeleteRecord(record, "平台券已退，券核销记录已清理");
            }
            if (platformState == CouponRecoveryPlatformState.Unknown)
            {
                return KeepRecord(record, record.OperationType, "外部券核销状态无法确认，本记录只能先执行退券，不能挂单");
            }
            // Example: status ConsumedPendingCompletion with NotVerified carries on, while any
            // other status with NotVerified stops here; remaining platform states fall through to
            // the table checks.
            if (record.Status != CouponConsumeRecoveryStatus.ConsumedPendingCompletion &&
                platformState == CouponRecoveryPlatformState.NotVerified)
            {
                return KeepRecord(record, record.OperationType, "无法确认券是否核销成功，本次未执行挂单");
            }

            // The table is looked up by the record's own TableUid only; a missing table keeps the
            // record rather than choosing another table.
            var table = ObjectsContainer.GetObject<IRestaurantTableRepository>(false).GetRestaurantTableByUId(record.TableUid);
            if (table == null)
            {
                return KeepRecord(record, record.OperationType, "原物理桌台不存在，不能挂到其它桌台");
            }

            // The table status may be null here; Decide receives it as is, and its answer picks
            // the path below.
            var tableStatus = ObjectsContainer.GetObject<ITableStatusRepository>(false).GetTableStatusByTableUid(record.TableUid);
            var decision = CouponRecoveryDecisionPolicy.Decide(
                record,
                tableStatus,
                false);
            if (decision == CouponRecoveryDecision.InvalidOriginalTable)
            {
                return KeepRecord(record, record.OperationType, "原物理桌台状态无效，不能挂到其它桌台");
            }

            var shouldAppendToNewOrder = false;
            // Declining returns Failed without KeepRecord, so the record's stored operation and
            // error stay as they were.
            if (decision == CouponRecoveryDecision.NeedConfirmAppendToNewOrder)
            {
                shouldAppendToNewOrder = confirmAppendToNewOrder("原桌台已重新开台，继续将券商品追加到当前新订单吗？");
                if (!shouldAppendToNewOrder)
                {
                    return CouponRecoveryHangResult.Failed("已取消挂单，券核销记录已保留");
                }
            }

            if (!CouponRecoveryDecisionPolicy.ShouldProceed(decision, shouldAppendToNewOrder))
            {
                return CouponRecoveryHangResult.Failed("当前桌台状态不允许挂回券商品");
            }

            CouponRecoveryOperationType claimedOperation;
            // The claim hands the repository both the current and the new operation type. On false
            // the record is not updated here and Hang stops, leaving the stored state to whichever
            // window holds it.
            if (!TryGetClaimedOperation(record.OperationType, out claimedOperation))
            {
                return KeepRecord(record, record.OperationType, "当前记录正在执行其它操作，本次未执行挂单");
            }
            if (!repository.TryMarkOperation(record.Uid, record.OperationType, claimedOperation, null))
            {
                return CouponRecoveryHangResult.Failed("更新挂单状态失败，处理权可能已被其它窗口取得");
            }

            // Only for CreateOriginalTableStatus is a fresh status built and the table opened on
            // the host, without the detail window; that new status then feeds the ticket and the
            // pending order. A failed open keeps the record with the host's message or a default.
            if (decision == CouponRecoveryDecision.CreateOriginalTableStatus)
            {
                tableStatus = BuildTableStatus(table);
                string kaiTaiMessage;
                if (!ClientActionManager.DoKaiTai(
                    new KaiTaiRequestModel { Status = tableStatus.ToHostRecord(), IsOpenDetailWindow = false },
                    false,
                    out kaiTaiMessage))
                {
                    return KeepRecord(record, record.OperationType, string.IsNullOrWhiteSpace(kaiTaiMessage)
                        ? "原桌台重新开台失败" : kaiTaiMessage);
                }
            }

            // If the ticket ends up with no items, the record is kept instead of sending an empty
            // pending order.
            var ticket = BuildCouponTicket(record, detail, tableStatus);
            if (ticket.Items == null || ticket.Items.Count == 0)
            {
                return KeepRecord(record, record.OperationType, "券恢复明细缺少券商品");
            }

            // Picks the pending order uid in order: the table status's PendingOrderUid, then the
            // detail's TargetPendingOrderUid, then a new uid, with zero or less counting as
            // missing. Example: PendingOrderUid null and TargetPendingOrderUid 0 give a newly
            // generated uid.
            var pendingOrderUid = tableStatus.PendingOrderUid ?? 0L;
            if (pendingOrderUid <= 0L)
            {
                pendingOrderUid = detail.TargetPendingOrderUid ?? 0L;
            }
            if (pendingOrderUid <= 0L)
            {
                pendingOrderUid = UIdGenerator.CreateNew();
            }

            string pendingMessage;
            if (!ClientActionManager.DoPendingOrder(new PendingOrderRequestData
                {
                    Ticket = ticket,
                    Customer = new Customer(),
                    TableStatus = tableStatus,
                    PendingOrderUid = pendingOrderUid,
                    Table = table,
                    TableInfo = table.Name,
                    SkipAdditionalCharges = true
                },
                out pendingMessage))
            {
                // 挂单结果可能未知，保持 Hanging 状态。
                return KeepRecord(record, CouponRecoveryOperationType.Hanging,
                    string.IsNullOrWhiteSpace(pendingMessage) ? "券商品挂单结果未知，请重试" : pendingMessage);
            }

            // The record is read again after the order succeeds; if it is already gone, the hang
            // still counts as success and no deletion is attempted.
            if (repository.GetByUid(record.Uid, PosClientContext.DeviceId) == null)
            {
                return CouponRecoveryHangResult.Succeeded("券商品已挂回原桌台");
            }

            // Deletion covers every record of the consume batch for this device. If it fails, the
            // marker stored below lets the next Hang finish with deletion alone.
            if (repository.DeleteByBatchUid(record.ConsumeBatchUid, PosClientContext.DeviceId))
            {
                return CouponRecoveryHangResult.Succeeded("券商品已挂回原桌台");
            }

            return KeepRecord(record, CouponRecoveryOperationType.Hanging, HangSucceededDeleteFailedMessage);
        }

        /// <summary>
        /// Used when the business outcome is already reached. Its failure message is not the
        /// marker, so a later Hang runs the probes again.
        /// </summary>
        private CouponRecoveryHangResult DeleteRecord(CouponConsumeRecovery record, string message)
        {
            if (repository.DeleteByBatchUid(record.ConsumeBatchUid, PosClientContext.DeviceId))
            {
                return CouponRecoveryHangResult.Succeeded(message);
            }
            return KeepRecord(record, record.OperationType, "业务已完成，但删除券核销记录失败");
        }

        /// <summary>
        /// Every failing exit passes through here. The chosen operation type and message are
        /// written as the record's last error, a failed write appends a note to the returned
        /// message, and the result is always Failed.
        /// </summary>
        private CouponRecoveryHangResult KeepRecord(
            CouponConsumeRecovery record,
            CouponRecoveryOperationType operationType,
            string message)
        {
            if (!repository.MarkOperation(record.Uid, operationType, message))
            {
                message += "；恢复记录错误状态更新失败";
            }
            return CouponRecoveryHangResult.Failed(message);
        }

        /// <summary>
        /// One new uid serves as both Uid and GroupUid; the people count starts at zero, and the
        /// current cashier is both cashier and table opener.
        /// </summary>
        private static TableStatus BuildTableStatus(RestaurantTable table)
        {
            var uid = UIdGenerator.CreateNew();
            return new TableStatus
            {
                Uid = uid,
                GroupUid = uid,
                UserId = SecurityContext.Account.UserIdInt,
                RegionUid = table.RestaurantAreaUId,
                TableUid = table.UId,
                PeopleCount = 0,
                CashierUid = Cashier.Current.UId,
                OpenTableCashierUid = Cashier.Current.UId
            };
        }

        /// <summary>
        /// Works on Clone(false) copies of the coupon batch items rather than on the detail's own
        /// item instances.
        /// </summary>
        private static V_Ticket BuildCouponTicket(
            CouponConsumeRecovery record,
            CouponConsumeRecoveryDetail detail,
            TableStatus tableStatus)
        {
            var items = (detail.CouponItems ?? new List<V_TicketItem>())
                .Where(CouponShoppingcartItemPolicy.IsCouponBatchItem)
                .Select(o => o.Clone(false))
                .ToList();

            // Maps each old OrderBatchUid to one new uid so that items of one batch stay together
            // under a fresh batch. Example: items with batch uids 5, 5, 9 get new uids X, X, Y.
            // Each TicketItemUid is zeroed, and each item is locked as a coupon item.
            var batchUids = new Dictionary<long, long>();
            foreach (var item in items)
            {
                item.TicketItemUid = 0;
                var oldBatchUid = item.OrderBatchUid;
                long newBatchUid;
                if (!batchUids.TryGetValue(oldBatchUid, out newBatchUid))
                {
                    newBatchUid = UIdGenerator.CreateNew();
                    batchUids[oldBatchUid] = newBatchUid;
                }
                item.OrderBatchUid = newBatchUid;
                CouponShoppingcartItemPolicy.LockCouponItem(item);
            }

            // Payments come straight from the detail. Coupons are parsed from their stored
            // strings, dropping blank ones and ones that fail to parse.
            var ticket = new V_Ticket
            {
                TableUId = record.TableUid,
                Peoples = tableStatus == null ? 0 : tableStatus.PeopleCount,
                Items = items,
                Payments = detail.TicketPayments ?? new List<TicketPayment>(),
                Coupons = (detail.PromotionCoupons ?? new List<PendingOrderCouponCost>())
                    .Select(o => DeserializePromotionCoupon(o.PromotionCouponStr))
                    .Where(o => o != null)
                    .ToList()
            };
            ticket.UsedCoupons = ticket.Coupons.ToList();
            return ticket;
        }

        /// <summary>
        /// Blank input gives null. A parse error is logged asynchronously with the raw value and
        /// also gives null, so one bad coupon only drops that coupon from the ticket.
        /// </summary>
        private static PromotionCoupon DeserializePromotionCoupon(string value)
        {
            try
            {
                return string.IsNullOrWhiteSpace(value)
                    ? null
                    : JsonConvert.DeserializeObject<PromotionCoupon>(value);
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("读取券恢复银豹券明细失败：" + value, ex);
                return null;
            }
        }

        /// <summary>把当前恢复动作原子声明为挂单处理权。</summary>
        /// <param name="currentOperation">声明前的恢复记录当前动作。</param>
        /// <param name="claimedOperation">数据库中实际记录的挂单动作。</param>
        /// <returns>可以取得挂单处理权时返回 true，其它操作进行中时返回 false。</returns>
        private static bool TryGetClaimedOperation(
            CouponRecoveryOperationType currentOperation,
            out CouponRecoveryOperationType claimedOperation)
        {
            // None and HangingRetry both claim Hanging, and Hanging claims HangingRetry, so the
            // claimed value always differs from the current one. Any other operation refuses and
            // echoes back the current value.
            if (currentOperation == CouponRecoveryOperationType.None)
            {
                claimedOperation = CouponRecoveryOperationType.Hanging;
                return true;
            }
            if (currentOperation == CouponRecoveryOperationType.Hanging)
            {
                claimedOperation = CouponRecoveryOperationType.HangingRetry;
                return true;
            }
            if (currentOperation == CouponRecoveryOperationType.HangingRetry)
            {
                claimedOperation = CouponRecoveryOperationType.Hanging;
                return true;
            }

            claimedOperation = currentOperation;
            return false;
        }
    }
}
