/*
 * Stores coupon consume recovery records: insert them, mark them consumed, update detail or
 * operation, and query or delete them by batch or uid for a device id.
 */
using System.Collections.Generic;
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Repositories
{
	public interface ICouponConsumeRecoveryRepository
	{
		bool InsertConsuming(CouponConsumeRecovery record);

		bool MarkConsumed(long consumeBatchUid, string detail);

		bool UpdateDetail(long uid, string detail);

		bool MarkOperation(long uid, CouponRecoveryOperationType operationType, string lastError = null);

		/// <summary>
		/// Unlike MarkOperation, also takes the operation type expected before the change.
		/// </summary>
		bool TryMarkOperation(long uid, CouponRecoveryOperationType expectedOperationType,
			CouponRecoveryOperationType operationType, string lastError = null);

		IEnumerable<CouponConsumeRecovery> GetUnfinished(string deviceId);

		CouponConsumeRecovery GetByBatchUid(long consumeBatchUid, string deviceId);

		CouponConsumeRecovery GetByUid(long uid, string deviceId);

		bool DeleteByBatchUid(long consumeBatchUid, string deviceId);
	}
}
