using System;
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Services
{
	public enum CouponBatchCancelOutcome
	{
		Success,
		DefiniteFailure,
		Unknown,

		// Some of the batch was cancelled (the payment module's batch cancel policy).
		PartialSuccess,
	}

	public interface ICouponBatchCancelService
	{
		/// <summary>
		/// persistProgress is optional. It receives the detail so that progress can be saved while
		/// the batch is being cancelled.
		/// </summary>
		CouponBatchCancelResult CancelBatch(CouponConsumeRecoveryDetail detail, Func<CouponConsumeRecoveryDetail, bool> persistProgress = null);
	}
}
