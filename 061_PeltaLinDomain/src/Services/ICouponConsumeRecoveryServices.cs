using System;
using System.Collections.Generic;
using System.Timers;
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Services
{
	/// <summary>
	/// 核销恢复服务。
	/// </summary>
	public interface ICouponConsumeRecoveryServices
	{
		/// <summary>
		/// 插入核销恢复记录。
		/// </summary>
		/// <param name="draft">核销草稿。</param>
		/// <param name="ticket">核销订单。</param>
		/// <param name="message">消息。</param>
		/// <returns>核销恢复记录。</returns>
		CouponConsumeRecovery Begin(CouponConsumeDraft draft, V_Ticket ticket, out string message);

		/// <summary>
		/// Runs consumeAction for the draft and ticket. The outcome separates Success,
		/// DefiniteFailure, Unknown and PrewriteFailed. Unknown means the platform result is
		/// unclear, so the record must be kept for recovery rather than treated as failed. The
		/// resultIsDefinite flag of MarkFailed carries the same distinction. The message explains
		/// the outcome to the caller.
		/// </summary>
		CouponConsumeExecutionOutcome Execute(CouponConsumeDraft draft, V_Ticket ticket, Func<CouponConsumeAttempt> consumeAction, out string message);

		/// <summary>
		/// 标记核销成功。
		/// </summary>
		/// <param name="batchUid">核销批次 Uid。</param>
		/// <param name="detail">核销恢复详情。</param>
		/// <returns>是否标记成功。</returns>
		bool MarkConsumed(long batchUid, CouponConsumeRecoveryDetail detail, out string message);

		/// <summary>
		/// 标记核销失败。
		/// </summary>
		/// <param name="batchUid">核销批次 Uid。</param>
		/// <param name="error">错误信息。</param>
		void MarkFailed(long batchUid, string error, bool resultIsDefinite);

		/// <summary>
		/// 绑定订单。
		/// </summary>
		/// <param name="batchUids">核销批次 Uid 列表。</param>
		/// <param name="pendingOrderUid">挂起订单 Uid。</param>
		/// <param name="ticketUid">正式单 Uid。</param>
		/// <param name="message">消息。</param>
		/// <returns>是否绑定成功。</returns>
		bool BindTargetOrder(IEnumerable<long> batchUids, long? pendingOrderUid, long? ticketUid, out string message);

		/// <summary>
		/// 完成核销恢复。
		/// </summary>
		/// <param name="batchUids">核销批次 Uid 列表。</param>
		void Complete(IEnumerable<long> batchUids);
	}
}
