/*
 * Holds the data and small decision rules for consuming scan coupons against a ticket in a way
 * that can be recovered. A recovery detail records the codes, matched items and payment and coupon
 * snapshots, plus optional UIDs of a pending order or ticket to update in place. A draft pairs
 * that detail with a batch UID so a record can be created. After a request group runs, an attempt
 * carries its outcome, and the transition policy maps Success, DefiniteFailure and Unknown each to
 * one action: mark consumed, delete, or keep consuming. The entry policy decides whether a
 * recovery record is created at all. The mutation scope snapshots a ticket's lists before
 * consumption so they can be rolled back, finds the items added since, and stamps them with batch
 * data.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 券核销恢复详情。
    /// </summary>
    public class CouponConsumeRecoveryDetail
    {
        /// <summary>
        /// 输入券码。
        /// </summary>
        public string InputCode { get; set; }

        /// <summary>
        /// 是否已解析出全部券码。
        /// </summary>
        public bool CouponCodesResolved { get; set; }

        /// <summary>
        /// 券码。
        /// </summary>
        public List<string> CouponCodes { get; set; } = new List<string>();

        /// <summary>
        /// 券名称。
        /// </summary>
        public string CouponName { get; set; }

        /// <summary>
        /// 券业务类型。
        /// </summary>
        public CouponConsumeType CouponType { get; set; }

        /// <summary>
        /// 券来源。
        /// </summary>
        public string CouponSource { get; set; }

        /// <summary>
        /// 匹配到的重放商品行。
        /// </summary>
        public List<V_TicketItem> CouponItems { get; set; } = new List<V_TicketItem>();

        /// <summary>
        /// 支付行发放快照。
        /// </summary>
        public List<TicketPayment> TicketPayments { get; set; } = new List<TicketPayment>();

        /// <summary>
        /// 兼容旧数据的支付快照。
        /// </summary>
        public List<PendingOrderPayment> Payments { get; set; } = new List<PendingOrderPayment>();

        /// <summary>
        /// 第三方券后端核销快照。
        /// </summary>
        public List<OrderThirdCouponInfo> ThirdCoupons { get; set; } = new List<OrderThirdCouponInfo>();

        /// <summary>
        /// 平台优惠成本快照。
        /// </summary>
        public List<PendingOrderCouponCost> PromotionCoupons { get; set; } = new List<PendingOrderCouponCost>();

        /// <summary>
        /// 外部券核销码。
        /// </summary>
        public List<string> CancelledPromotionExternalCouponCodes { get; set; } = new List<string>();

        /// <summary>
        /// 支付方式编码。
        /// </summary>
        public string PaymentMethodCode { get; set; }

        /// <summary>
        /// 消费追踪标识。
        /// </summary>
        public string ConsumeIdentity { get; set; }

        /// <summary>
        /// 是否已把平台外部券回退动作写入恢复详情。
        /// </summary>
        public bool PromotionExternalCouponsCancelled { get; set; }

        /// <summary>
        /// 恢复时原地更新的既有挂单 UID。
        /// </summary>
        public long? TargetPendingOrderUid { get; set; }

        /// <summary>
        /// 恢复时原地更新的未结已发放小票 UID。
        /// </summary>
        public long? TargetTicketUid { get; set; }
    }

    /// <summary>
    /// 券核销请求组执行结果。
    /// </summary>
    public class CouponConsumeAttempt
    {
        /// <summary>
        /// 获取请求组执行结果。
        /// </summary>
        public CouponConsumeExecutionOutcome Outcome { get; private set; }

        /// <summary>
        /// 获取失败或未知原因。
        /// </summary>
        public string Message { get; private set; }

        /// <summary>
        /// 创建成功结果。
        /// </summary>
        /// <returns>成功结果。</returns>
        public static CouponConsumeAttempt Success()
        {
            // Message is an empty string rather than null on success, so readers of Message get a
            // non-null value for this outcome.
            return new CouponConsumeAttempt { Outcome = CouponConsumeExecutionOutcome.Success, Message = string.Empty };
        }

        /// <summary>
        /// 创建明确失败结果。
        /// </summary>
        /// <param name="message">明确失败原因。</param>
        /// <returns>失败结果。</returns>
        public static CouponConsumeAttempt DefiniteFailure(string message)
        {
            return new CouponConsumeAttempt { Outcome = CouponConsumeExecutionOutcome.DefiniteFailure, Message = message };
        }

        /// <summary>
        /// 创建结果未知结果。
        /// </summary>
        /// <param name="message">未知原因。</param>
        /// <returns>未知结果。</returns>
        public static CouponConsumeAttempt Unknown(string message)
        {
            return new CouponConsumeAttempt { Outcome = CouponConsumeExecutionOutcome.Unknown, Message = message };
        }

        /// <summary>
        /// 创建疑似成功但结果不明确的失败结果。
        /// </summary>
        /// <param name="message">未知原因。</param>
        /// <returns>未知结果。</returns>
        public static CouponConsumeAttempt AmbiguousFailure(string message)
        {
            // Returns an Unknown outcome, not DefiniteFailure. The transition policy therefore
            // keeps the record as consuming instead of deleting it when success is suspected but
            // unconfirmed.
            return Unknown(message);
        }
    }

    /// <summary>
    /// 发放券核销记录的创建请求。
    /// </summary>
    public class CouponConsumeDraft
    {
        /// <summary>
        /// 预分配的批次 UID；新恢复记录小于等于 0。
        /// </summary>
        public long ConsumeBatchUid { get; set; }
        public CouponConsumeType CouponType { get; set; }
        public bool UseFastConsume { get; set; }
        public CouponConsumeRecoveryDetail Detail { get; set; }
    }

    /// <summary>
    /// 核销请求组完成后恢复记录状态决策。
    /// </summary>
    public static class CouponConsumeRecoveryTransitionPolicy
    {
        /// <summary>
        /// 判断是否应标记为已消费。
        /// </summary>
        /// <param name="outcome">请求组结果。</param>
        /// <returns>成功时返回 true。</returns>
        public static bool ShouldMarkConsumed(CouponConsumeExecutionOutcome outcome)
        {
            return outcome == CouponConsumeExecutionOutcome.Success;
        }

        /// <summary>
        /// 判断是否应删除恢复记录。
        /// </summary>
        /// <param name="outcome">请求组结果。</param>
        /// <returns>明确失败时返回 true。</returns>
        public static bool ShouldDelete(CouponConsumeExecutionOutcome outcome)
        {
            // Each predicate tests a single outcome, so at most one of the three is true. An
            // outcome outside these three would make all three false, and callers would then take
            // none of the actions.
            return outcome == CouponConsumeExecutionOutcome.DefiniteFailure;
        }

        /// <summary>
        /// 判断是否应保留为核销中。
        /// </summary>
        /// <param name="outcome">请求组结果。</param>
        /// <returns>未知时返回 true。</returns>
        public static bool ShouldKeepConsuming(CouponConsumeExecutionOutcome outcome)
        {
            return outcome == CouponConsumeExecutionOutcome.Unknown;
        }
    }

    /// <summary>
    /// 券核销恢复功能入口策略。
    /// </summary>
    public static class CouponConsumeRecoveryEntryPolicy
    {
        /// <summary>
        /// 判断是否允许创建核销中恢复记录。
        /// </summary>
        /// <param name="explicitlyEnabled">券支付消息中的明细开启标记。</param>
        /// <param name="useFastConsume">券是否可扫码快速核销。</param>
        /// <param name="isChineseFood">当前门店是否为中餐类型。</param>
        /// <param name="tableUid">挂单或小票绑定的餐桌 UID。</param>
        /// <returns>满足全部入口条件时返回 true。</returns>
        public static bool ShouldEnable(bool explicitlyEnabled, bool useFastConsume, bool isChineseFood, long tableUid)
        {
            // All four conditions must hold. For example, explicitlyEnabled, useFastConsume and
            // isChineseFood all true with tableUid 0 gives false, because a record is only allowed
            // when a table with a positive UID is bound.
            return explicitlyEnabled && useFastConsume && isChineseFood && tableUid > 0L;
        }
    }
    /// <summary>
    /// 扫码券核销针对同一张小票的可回滚变更范围。
    /// </summary>
    public sealed class CouponScanMutationScope
    {
        /// <summary>
        /// Keeps the same ticket instance so that Rollback writes the saved lists back into the
        /// object the caller is still using.
        /// </summary>
        private readonly V_Ticket ticket;
        /// <summary>
        /// These snapshots copy list membership and order. The elements are the same objects as on
        /// the ticket, so Rollback restores which items are present but not field changes made
        /// inside those items.
        /// </summary>
        private readonly List<V_TicketItem> items;
        private readonly List<PromotionCoupon> coupons;
        private readonly List<PromotionCoupon> usedCoupons;
        private readonly List<TicketPayment> payments;
        /// <summary>
        /// Separates a null Payments from an empty one, so Rollback can restore null instead of an
        /// empty list.
        /// </summary>
        private readonly bool paymentsWasNull;

        /// <summary>
        /// 为指定小票创建核销回滚范围。
        /// </summary>
        /// <param name="ticket">执行核销的同一张小票实例。</param>
        public CouponScanMutationScope(V_Ticket ticket)
        {
            if (ticket == null) throw new ArgumentNullException("ticket");
            this.ticket = ticket;
            // Items, Coupons and UsedCoupons must be non-null here, because ToList throws on a
            // null source. Only Payments is allowed to be null.
            this.items = ticket.Items.ToList();
            this.coupons = ticket.Coupons.ToList();
            this.usedCoupons = ticket.UsedCoupons.ToList();
            this.paymentsWasNull = ticket.Payments == null;
            this.payments = (ticket.Payments ?? new List<TicketPayment>()).ToList();
        }

        /// <summary>
        /// 将当前小票恢复到核销动作开始前的状态。
        /// </summary>
        public void Rollback()
        {
            // Each restore assigns a fresh copy, so later edits to the ticket's lists cannot alter
            // the snapshot and Rollback can be called more than once.
            ticket.Items = items.ToList();
            ticket.Coupons = coupons.ToList();
            ticket.UsedCoupons = usedCoupons.ToList();
            ticket.Payments = paymentsWasNull ? null : payments.ToList();
        }

        /// <summary>
        /// 获取相对初始快照新增的券商品行。
        /// </summary>
        /// <returns>仅新增的券商品行。</returns>
        public IEnumerable<V_TicketItem> GetAddedItems()
        {
            // An item counts as added only when no snapshot element is the same object reference.
            // A replacement with equal values counts as new, while an original item that was
            // edited does not. The result is built into a list, so later changes to ticket.Items
            // do not affect it.
            return ticket.Items.Where(current => !items.Any(original => ReferenceEquals(original, current))).ToList();
        }

        /// <summary>
        /// 将统一批次信息写入扩展白名单键。
        /// </summary>
        /// <param name="batchItems">本批次新增的券商品行；为空时不写入。</param>
        /// <param name="batchUid">唯一批次标识。</param>
        /// <param name="couponType">当前券类型。</param>
        /// <param name="couponCodes">当前券发出的全部可用码。</param>
        public static void StampBatch(IEnumerable<V_TicketItem> batchItems, long batchUid, CouponConsumeType couponType, IEnumerable<string> couponCodes)
        {
            // A batch UID that is zero or negative throws. Stamping therefore needs an already
            // allocated positive UID, and a draft's "not yet allocated" value of 0 or less cannot
            // be used.
            if (batchUid <= 0L) throw new ArgumentOutOfRangeException("batchUid");
            // Null codes become an empty list, blank codes are dropped and duplicates are removed,
            // keeping first-seen order. For example, {"A", " ", "A", "B", null} becomes {"A",
            // "B"}.
            List<string> codes = (couponCodes ?? Enumerable.Empty<string>()).Where(o => !string.IsNullOrWhiteSpace(o)).Distinct().ToList();
            // A null batch stamps nothing, and null entries inside the batch are skipped.
            foreach (V_TicketItem current in batchItems ?? Enumerable.Empty<V_TicketItem>())
            {
                if (current == null) continue;
                // Creates the missing containers on demand, so items without extension data can
                // still be stamped.
                if (current.AdditionalInfo == null) current.AdditionalInfo = new PendingOrderItemAdditionalInfoExt();
                if (current.AdditionalInfo.UseCouponInfo == null) current.AdditionalInfo.UseCouponInfo = new UseCouponInfo();
                current.AdditionalInfo.UseCouponInfo.IsScanCouponItem = true;
                current.AdditionalInfo.UseCouponInfo.CouponBatchUid = batchUid;
                current.AdditionalInfo.UseCouponInfo.CouponType = couponType;
                // Every item gets its own copy of the code list, so editing one item's list later
                // does not change the lists of the others.
                current.AdditionalInfo.UseCouponInfo.CouponCodes = codes.ToList();
            }
        }
    }
}
