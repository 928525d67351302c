/*
 * Builds checkout requests for tickets that mix coupon batches and normal items. Compose splits a
 * ticket into one coupon order per distinct batch uid plus at most one normal order, and collects
 * each part's client context data. Routing, business-time stamping and amount normalization are
 * separate static helpers that act on the same request models. CouponPendingOrderDataBuilder
 * gathers recovery records, payments and stored coupon data for a ticket, then hands them to
 * CouponPendingOrderDataPolicy.Build. After a successful submit, the result policy completes the
 * batches first and deletes the temporary order second.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.HostExtension.Objects;
using PeltaLin.Infrastructure;
using TableStatus = PeltaLin.HostExtension.Objects.TableStatus;
using PendingOrder = PeltaLin.Domain.Objects.PendingOrder;
using PendingOrderExtend = PeltaLin.Domain.Objects.PendingOrderExtend;
using PendingOrderPayment = PeltaLin.Domain.Objects.PendingOrderPayment;

namespace PosTouch.ViewModels.ChineseFoodPage
{
    /// <summary>
    /// 券批次落单请求片段。头表和明细必须一起通过券安全 RPC 落单。
    /// </summary>
    public sealed class CouponPendingOrderRequestPart
    {
        /// <summary>
        /// Produced by the caller's coupon builder. Compose rejects a part whose Request is null,
        /// but a null ContextData is allowed and simply skipped.
        /// </summary>
        public ThirdCouponPendingOrderRequestModel Request { get; set; }
        public ClientContextData ContextData { get; set; }
    }

    /// <summary>
    /// 普通商品落单请求片段。<c>NormalOrders</c> 的允许最大数量是0或1。
    /// </summary>
    public sealed class NormalPendingOrderRequestPart
    {
        /// <summary>
        /// Produced by the caller's normal builder, with the same null rules as the coupon part:
        /// Request is required and ContextData is optional.
        /// </summary>
        public AddPendingOrderRequestModel Request { get; set; }
        public ClientContextData ContextData { get; set; }
    }

    /// <summary>
    /// 券和普通商品的落单组合结果。
    /// </summary>
    public sealed class CouponAndNormalPendingOrderComposition
    {
        /// <summary>
        /// Compose adds to CouponOrders and NormalOrders without creating them, so the request
        /// model must supply both lists.
        /// </summary>
        public CouponAndNormalOrderRequestModel Request { get; set; }
        /// <summary>
        /// Holds the non-null context data in build order: every coupon batch first, then the
        /// normal order if there is one.
        /// </summary>
        public BatchClientContextData ContextData { get; set; }
        /// <summary>
        /// The batch uids in the order GetBatchUids returned them, which is also the order of the
        /// entries in CouponOrders.
        /// </summary>
        public List<long> BatchUids { get; set; }
    }

    /// <summary>
    /// 纯组合器：把券批次拆成逐批券订单，把普通商品合并成一条普通订单。
    /// </summary>
    public static class CouponAndNormalPendingOrderComposer
    {
        /// <summary>
        /// normalOrderBuilder is only checked when normal items remain, so a coupon-only ticket may
        /// pass null for it. Any failed part throws, so a partial composition is never returned.
        /// </summary>
        public static CouponAndNormalPendingOrderComposition Compose(
            V_Ticket source,
            TableStatus originalTableStatus,
            Func<V_Ticket, long, CouponPendingOrderRequestPart> couponOrderBuilder,
            Func<V_Ticket, NormalPendingOrderRequestPart> normalOrderBuilder)
        {
            if (source == null)
            {
                throw new ArgumentNullException(nameof(source));
            }

            if (originalTableStatus == null)
            {
                throw new ArgumentNullException(nameof(originalTableStatus));
            }

            if (couponOrderBuilder == null)
            {
                throw new ArgumentNullException(nameof(couponOrderBuilder));
            }

            // The uid list is materialized once and reused for the loop and the result. A ticket
            // with no valid batch is an error on this path.
            var batchUids = CouponBatchTicketPolicy.GetBatchUids(source.Items).ToList();
            if (batchUids.Count == 0)
            {
                throw new InvalidOperationException("组合落单缺少有效券批次");
            }

            // The caller's object is changed in place. For example, Uid 42 with GroupUid 0 becomes
            // GroupUid 42, while Uid 0 with GroupUid 0 is left unchanged.
            if (originalTableStatus.GroupUid <= 0 && originalTableStatus.Uid > 0)
            {
                originalTableStatus.GroupUid = originalTableStatus.Uid;
            }

            var request = new CouponAndNormalOrderRequestModel
            {
                OriginalTableStatus = originalTableStatus
            };
            var contextData = new BatchClientContextData
            {
                ClientContextDatas = new List<ClientContextData>()
            };

            // For each uid, a ticket narrowed to that batch is built and passed to the builder
            // together with the uid.
            foreach (var batchUid in batchUids)
            {
                var batchTicket = CouponBatchTicketPolicy.CreateCouponBatchTicket(source, batchUid);
                var part = couponOrderBuilder(batchTicket, batchUid);
                if (part?.Request == null)
                {
                    throw new InvalidOperationException("券批次落单数据构建失败");
                }

                request.CouponOrders.Add(part.Request);
                if (part.ContextData != null)
                {
                    contextData.ClientContextDatas.Add(part.ContextData);
                }
            }

            // If the normal-calculation ticket has no items, NormalOrders stays empty, which keeps
            // to the zero-or-one limit.
            var normalTicket = CouponBatchTicketPolicy.CreateNormalCalculationTicket(source);
            if (normalTicket.Items != null && normalTicket.Items.Any())
            {
                if (normalOrderBuilder == null)
                {
                    throw new InvalidOperationException("普通商品落单数据构建器无效");
                }

                var part = normalOrderBuilder(normalTicket);
                if (part?.Request == null)
                {
                    throw new InvalidOperationException("普通商品落单数据构建失败");
                }

                request.NormalOrders.Add(part.Request);
                if (part.ContextData != null)
                {
                    contextData.ClientContextDatas.Add(part.ContextData);
                }
            }

            return new CouponAndNormalPendingOrderComposition
            {
                Request = request,
                ContextData = contextData,
                BatchUids = batchUids
            };
        }
    }

    /// <summary>
    /// 券与普通商品落单成功后的结账票据收尾策略。
    /// </summary>
    public static class CouponAndNormalPendingOrderResultPolicy
    {
        /// <summary>
        /// On success, both callbacks are required. Batches are completed before the temporary
        /// order is deleted, so if completion throws, deletion does not run.
        /// </summary>
        public static void Handle(
            bool isSuccess,
            IEnumerable<long> couponBatchUids,
            Action<IEnumerable<long>> completeCouponBatches,
            Action deleteTemporaryOrder)
        {
            // Failure returns before the callbacks are checked, so null callbacks are harmless
            // when isSuccess is false.
            if (!isSuccess)
            {
                return;
            }

            if (completeCouponBatches == null)
            {
                throw new ArgumentNullException(nameof(completeCouponBatches));
            }

            if (deleteTemporaryOrder == null)
            {
                throw new ArgumentNullException(nameof(deleteTemporaryOrder));
            }

            // A null uid sequence becomes empty, so completeCouponBatches is still called on
            // success.
            completeCouponBatches(couponBatchUids ?? Enumerable.Empty<long>());
            deleteTemporaryOrder();
        }
    }

    /// <summary>
    /// 米黄卡落单路由判定结果。
    /// </summary>
    public sealed class CouponPendingOrderRouteDecision
    {
        public CouponPendingOrderRoute Route { get; set; }
        public V_Ticket Ticket { get; set; }
    }

    /// <summary>
    /// 米黄卡混合落单的客户端纯决策与字段投影策略。
    /// </summary>
    public static class CouponAndNormalClientActionPolicy
    {
        /// <summary>
        /// Only the SingleCouponBatchOnly route narrows the ticket. Every other route returns the
        /// same source instance unchanged.
        /// </summary>
        public static CouponPendingOrderRouteDecision ResolvePendingOrderRoute(V_Ticket source)
        {
            if (source == null)
            {
                throw new ArgumentNullException(nameof(source));
            }

            var route = CouponPendingOrderRoutePolicy.Classify(source.Items);
            var ticket = source;
            if (route == CouponPendingOrderRoute.SingleCouponBatchOnly)
            {
                // Single() throws unless GetBatchUids yields exactly one uid, so this step relies
                // on Classify agreeing with it.
                var batchUid = CouponBatchTicketPolicy.GetBatchUids(source.Items).Single();
                ticket = CouponBatchTicketPolicy.CreateCouponBatchTicket(source, batchUid);
            }

            return new CouponPendingOrderRouteDecision
            {
                Route = route,
                Ticket = ticket
            };
        }

        /// <summary>
        /// Stamps one business time on the original table status and on every coupon and normal
        /// order. A null request or null lists are treated as nothing to stamp.
        /// </summary>
        public static void SetBusiCreateDateTime(CouponAndNormalOrderRequestModel request, DateTime businessTime)
        {
            if (request == null)
            {
                return;
            }

            if (request.OriginalTableStatus != null)
            {
                request.OriginalTableStatus.BusiCreateDateTime = businessTime;
            }

            foreach (var order in request.CouponOrders ?? new List<ThirdCouponPendingOrderRequestModel>())
            {
                SetBusiCreateDateTime(order, businessTime);
            }

            foreach (var order in request.NormalOrders ?? new List<AddPendingOrderRequestModel>())
            {
                SetBusiCreateDateTime(order, businessTime);
            }
        }

        /// <summary>
        /// A null response gives an empty list. Entries that are null or have no Order are dropped,
        /// and the result is a copied list.
        /// </summary>
        public static IEnumerable<PendingOrderExtend> GetOrderExtends(ChangeTableStatusAndPendingOrderSimpleDto response)
        {
            return (response?.OrderExtends ?? Enumerable.Empty<PendingOrderExtend>())
                .Where(o => o != null && o.Order != null)
                .ToList();
        }

        /// <summary>
        /// Overwrites the order's amounts with the figures of one batch ticket. For example,
        /// OriginalTotalAmount 100 and TotalAmount 80 give TotalProfit 20.
        /// </summary>
        public static void NormalizeCouponPendingOrder(PendingOrder order, V_Ticket batchTicket)
        {
            if (order == null)
            {
                throw new ArgumentNullException(nameof(order));
            }

            if (batchTicket == null)
            {
                throw new ArgumentNullException(nameof(batchTicket));
            }

            // 每条券订单必须表达自己的批次事实，不能反写为整个实体订单金额。
            order.TotalAmount = batchTicket.TotalAmount;
            order.UnpaidAmount = batchTicket.UnpaidAmount;
            order.OriginalTotalAmount = batchTicket.OriginalTotalAmount;
            order.Quantity = batchTicket.Quantity;
            order.TotalProfit = batchTicket.OriginalTotalAmount - batchTicket.TotalAmount;
            // Wipe-off, service fee, tax, reward points and service fee infos are cleared, so none
            // of them are carried on a coupon order.
            order.WipeZero = 0m;
            order.ServiceFee = 0m;
            order.TaxAmount = 0m;
            order.CustomerRewardPoint = 0m;
            order.ServiceFeeInfos = null;
        }

        /// <summary>
        /// Stamps the table status and order of a single order request, skipping any part that is
        /// null.
        /// </summary>
        private static void SetBusiCreateDateTime(AddPendingOrderRequestModel request, DateTime businessTime)
        {
            if (request == null)
            {
                return;
            }

            if (request.TableStatus != null)
            {
                request.TableStatus.BusiCreateDateTime = businessTime;
            }

            if (request.Order != null)
            {
                request.Order.BusiCreateDateTime = businessTime;
            }
        }
    }

    /// <summary>
    /// 米黄卡纯订单数据构化器。它只读明细账本和服务端券核销明细，不调用网络，也不承载兜底逻辑。
    /// </summary>
    public class CouponPendingOrderDataBuilder
    {
        /// <summary>
        /// Read for unfinished consume recoveries filtered by device id.
        /// </summary>
        private readonly ICouponConsumeRecoveryRepository recoveryRepository;
        private readonly IPendingOrderRepository pendingOrderRepository;
        private readonly IThirdCouponInfoRepository thirdCouponInfoRepository;
        /// <summary>
        /// Called on each Build, so the device id is read at the moment of the call rather than
        /// when the builder is constructed.
        /// </summary>
        private readonly Func<string> deviceIdProvider;

        /// <summary>
        /// If the container returns null for any repository, the chained constructor throws
        /// ArgumentNullException.
        /// </summary>
        public CouponPendingOrderDataBuilder()
            : this(
                ObjectsContainer.GetObject<ICouponConsumeRecoveryRepository>(false),
                ObjectsContainer.GetObject<IPendingOrderRepository>(false),
                ObjectsContainer.GetObject<IThirdCouponInfoRepository>(false),
                () => PosClientContext.DeviceId)
        {
        }

        public CouponPendingOrderDataBuilder(
            ICouponConsumeRecoveryRepository recoveryRepository,
            IPendingOrderRepository pendingOrderRepository,
            IThirdCouponInfoRepository thirdCouponInfoRepository,
            Func<string> deviceIdProvider)
        {
            this.recoveryRepository = recoveryRepository ?? throw new ArgumentNullException(nameof(recoveryRepository));
            this.pendingOrderRepository = pendingOrderRepository ?? throw new ArgumentNullException(nameof(pendingOrderRepository));
            this.thirdCouponInfoRepository = thirdCouponInfoRepository ?? throw new ArgumentNullException(nameof(thirdCouponInfoRepository));
            this.deviceIdProvider = deviceIdProvider ?? throw new ArgumentNullException(nameof(deviceIdProvider));
        }

        public CouponPendingOrderData Build(V_Ticket ticket, long pendingOrderUid, long tableUid)
        {
            // A null ticket or null items gives an empty list. Only coupon batch items with a
            // positive uid count, and each uid is kept once.
            var batchUids = (ticket?.Items ?? new List<V_TicketItem>())
                .Where(CouponShoppingcartItemPolicy.IsCouponBatchItem)
                .Select(CouponShoppingcartItemPolicy.GetBatchUid)
                .Where(o => o > 0)
                .Distinct()
                .ToList();

            // Keeps only this device's records that are still ConsumedPendingCompletion and belong
            // to one of the ticket's batches.
            var unfinishedRecoveries = (recoveryRepository.GetUnfinished(deviceIdProvider()) ?? Enumerable.Empty<CouponConsumeRecovery>())
                .Where(o => o.Status == CouponConsumeRecoveryStatus.ConsumedPendingCompletion && batchUids.Contains(o.ConsumeBatchUid))
                .ToList();

            // Every batch needs at least one record. For example, batches {7, 9} with records only
            // for 7 give 1 ≠ 2 and throw. Two records for the same batch pass this check and each
            // adds its own batch data entry. With no batches and no records the check passes.
            if (unfinishedRecoveries.Select(o => o.ConsumeBatchUid).Distinct().Count() != batchUids.Count)
            {
                throw new InvalidOperationException("券核销恢复记录不完整，请前往异常券核销处理");
            }

            var batchData = new List<CouponPendingOrderBatchData>();
            foreach (var recovery in unfinishedRecoveries)
            {
                CouponConsumeRecoveryDetail detail;
                try
                {
                    // A parse failure or a null detail is rethrown as InvalidOperationException
                    // with the same guidance to the exception handling flow.
                    detail = JsonConvert.DeserializeObject<CouponConsumeRecoveryDetail>(recovery.Detail);
                }
                catch (Exception ex)
                {
                    throw new InvalidOperationException("券核销恢复记录无法读取，请前往异常券核销处理", ex);
                }

                if (detail == null)
                {
                    throw new InvalidOperationException("券核销恢复记录无明细，请前往异常券核销处理");
                }

                batchData.Add(new CouponPendingOrderBatchData
                {
                    BatchUid = recovery.ConsumeBatchUid,
                    Detail = detail
                });
            }

            // The stored order is only looked up when a pending order uid is given.
            var existingOrder = pendingOrderUid > 0 ? pendingOrderRepository.GetPendinOrderByUid(pendingOrderUid) : null;
            // Stored payments come first, then the ticket's payments, and the last entry per uid
            // wins. For example, stored uid 5 for 10 and ticket uid 5 for 12 keep 12.
            var payments = (existingOrder?.Payments ?? Enumerable.Empty<PendingOrderPayment>())
                .Concat(ChineseFoodOrderDataTransfer.ConvertTicketPaymentsToPendingOrderPayments(pendingOrderUid, ticket?.Payments))
                .GroupBy(o => o.Uid)
                .Select(o => o.Last())
                .ToList();

            // Without a pending order uid, neither coupon query is made and both sequences are
            // empty.
            var orderUids = pendingOrderUid > 0 ? new[] { pendingOrderUid } : new long[0];
            var couponOrderInfos = orderUids.Length == 0
                ? Enumerable.Empty<OrderThirdCouponInfo>()
                : thirdCouponInfoRepository.GetByPendingOrderUids(orderUids) ?? Enumerable.Empty<OrderThirdCouponInfo>();
            var existingCosts = orderUids.Length == 0
                ? Enumerable.Empty<PendingOrderCouponCost>()
                : thirdCouponInfoRepository.GetPendingOrderCouponCostByPendingOrderUids(orderUids) ?? Enumerable.Empty<PendingOrderCouponCost>();

            // The final assembly of the order data is done by the policy.
            return CouponPendingOrderDataPolicy.Build(
                ticket,
                pendingOrderUid,
                tableUid,
                payments,
                couponOrderInfos,
                existingCosts,
                batchData);
        }
    }


    /// <summary>
    /// 异常券核销恢复挂后台结果。调用方必须按此结果决定是否允许继续兜底。
    /// </summary>
    public class CouponRecoveryHangResult
    {
        /// <summary>
        /// Both properties can only be set through the two factory methods.
        /// </summary>
        public bool Success { get; private set; }
        public string Message { get; private set; }

        public static CouponRecoveryHangResult Succeeded(string message)
        {
            return new CouponRecoveryHangResult { Success = true, Message = message };
        }

        public static CouponRecoveryHangResult Failed(string message)
        {
            return new CouponRecoveryHangResult { Success = false, Message = message };
        }
    }
}
