/*
 * Decides what to do with recovery records for consumed coupons that may need a refund. Two static
 * policies turn platform query results into a refunded, not refunded or unknown state.
 * CouponRecoveryRefundHandler takes one record through a fixed sequence: read its detail, finish a
 * delete left over from an earlier successful refund, probe whether the target order completed,
 * probe the platform state, claim the record by changing its operation type, and call the batch
 * cancel service. Each path either deletes the record or keeps it with an operation type and error
 * text, which the next Refund call reads. CouponShoppingcartBatchRefundHandler runs the same
 * handler for a batch uid, with the probes fixed.
 */
using Newtonsoft.Json;
using PeltaLin.Domain.Repositories;
using System;
using System.Collections.Generic;
using System.Linq;
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Services.Implementations.Coupon {
    public static class CouponRecoveryPlatformStatePolicy {
        public static CouponRecoveryPlatformState Evaluate(CouponConsumeRecoveryDetail detail,
            bool querySucceeded, IEnumerable<string> activeCouponCodes) {
            // The result is Unknown for detail with promotion coupons, detail without third-party
            // coupons or coupon codes, and a failed query.
            if (detail == null || (detail.PromotionCoupons != null && detail.PromotionCoupons.Any())
                || detail.ThirdCoupons == null || !detail.ThirdCoupons.Any()
                || detail.CouponCodes == null || !detail.CouponCodes.Any() || !querySucceeded)
                return CouponRecoveryPlatformState.Unknown;
            // Blank codes are dropped and matching ignores case, so a stored "AB1" matches an
            // active "ab1".
            var active = new HashSet<string>((activeCouponCodes ?? Enumerable.Empty<string>())
                .Where(o => !string.IsNullOrWhiteSpace(o)), StringComparer.OrdinalIgnoreCase);
            // When the stored codes are not marked as resolved, any active code at all counts as
            // NotRefunded.
            if (!detail.CouponCodesResolved)
                return active.Count > 0 ? CouponRecoveryPlatformState.NotRefunded
                    : CouponRecoveryPlatformState.AlreadyRefunded;
            // Example: stored codes {"AB1", "CD2"} with active {"cd2"} give NotRefunded; with no
            // active codes the result is AlreadyRefunded.
            return detail.CouponCodes.Any(active.Contains)
                ? CouponRecoveryPlatformState.NotRefunded
                : CouponRecoveryPlatformState.AlreadyRefunded;
        }
    }

    public static class CouponRecoveryPromotionPlatformStatePolicy {
        /// <summary>
        /// Checks are applied in order: a failed query gives Unknown, then an active batch gives
        /// NotRefunded, then remaining external coupons give ExternalCouponsRemaining, and
        /// otherwise the result is AlreadyRefunded.
        /// </summary>
        public static CouponRecoveryPlatformState Evaluate(bool querySucceeded, bool hasActiveBatch, bool hasExternalCoupons = false) {
            if (!querySucceeded) return CouponRecoveryPlatformState.Unknown;
            if (hasActiveBatch) return CouponRecoveryPlatformState.NotRefunded;
            return hasExternalCoupons ? CouponRecoveryPlatformState.ExternalCouponsRemaining : CouponRecoveryPlatformState.AlreadyRefunded;
        }
    }

    /// <summary>
    /// RecordRemoved is true only when a successful result also deleted the recovery record. Failed
    /// results always set it to false.
    /// </summary>
    public class CouponRecoveryRefundResult {
        public bool Success { get; set; }
        public bool RecordRemoved { get; set; }
        public string Message { get; set; }
        public static CouponRecoveryRefundResult Succeeded(string message, bool recordRemoved) {
            return new CouponRecoveryRefundResult {
                Success = true,
                RecordRemoved = recordRemoved,
                Message = message
            };
        }
        public static CouponRecoveryRefundResult Failed(string message) {
            return new CouponRecoveryRefundResult {
                Success = false,
                RecordRemoved = false,
                Message = message
            };
        }
    }

    public class CouponRecoveryRefundHandler {
        /// <summary>
        /// Stored as LastError when a refund succeeded but the record delete did not. Refund
        /// compares against this exact text to retry only the delete.
        /// </summary>
        private const string RefundSucceededDeleteFailedMessage = "退券成功，但删除恢复记录失败";
        private readonly ICouponConsumeRecoveryRepository repository;
        private readonly ICouponBatchCancelService cancelService;
        private readonly Func<string> deviceIdProvider;
        private readonly Func<CouponConsumeRecovery, CouponConsumeRecoveryDetail, CouponRecoveryCompletionState> completionProbe;
        private readonly Func<CouponConsumeRecoveryDetail, CouponRecoveryPlatformState> platformStateProbe;

        public CouponRecoveryRefundHandler(ICouponConsumeRecoveryRepository repository,
            ICouponBatchCancelService cancelService, Func<string> deviceIdProvider,
            Func<CouponConsumeRecovery, CouponConsumeRecoveryDetail, CouponRecoveryCompletionState> completionProbe,
            Func<CouponConsumeRecoveryDetail, CouponRecoveryPlatformState> platformStateProbe) {
            if (repository == null) throw new ArgumentNullException(nameof(repository));
            if (cancelService == null) throw new ArgumentNullException(nameof(cancelService));
            if (deviceIdProvider == null) throw new ArgumentNullException(nameof(deviceIdProvider));
            if (completionProbe == null) throw new ArgumentNullException(nameof(completionProbe));
            if (platformStateProbe == null) throw new ArgumentNullException(nameof(platformStateProbe));
            this.repository = repository;
            this.cancelService = cancelService;
            this.deviceIdProvider = deviceIdProvider;
            this.completionProbe = completionProbe;
            this.platformStateProbe = platformStateProbe;
        }

        /// <summary>
        /// Every path that returns Failed, except a lost claim, also writes the message and an
        /// operation type to the record through KeepRecord.
        /// </summary>
        public CouponRecoveryRefundResult Refund(long recordUid) {
            CouponConsumeRecovery record = repository.GetByUid(recordUid, deviceIdProvider());
            // A missing record counts as success with nothing removed, so a repeated call is
            // harmless.
            if (record == null) return CouponRecoveryRefundResult.Succeeded("券核销记录不存在或已处理", false);
            CouponConsumeRecoveryDetail detail;
            try {
                detail = JsonConvert.DeserializeObject<CouponConsumeRecoveryDetail>(record.Detail);
            } catch (Exception ex) {
                return KeepRecord(record, record.OperationType, "券核销明细无法读取：" + ex.Message);
            }
            if (detail == null) return KeepRecord(record, record.OperationType, "券核销明细为空");
            // If an earlier run's refund succeeded and only its delete failed, this run retries
            // just the delete and does not call the cancel service again.
            if ((record.OperationType == CouponRecoveryOperationType.Refunding
                || record.OperationType == CouponRecoveryOperationType.RefundingRetry)
                && string.Equals(record.LastError, RefundSucceededDeleteFailedMessage, StringComparison.Ordinal)) {
                return DeleteRecord(record, "整批退券成功", RefundSucceededDeleteFailedMessage,
                    CouponRecoveryOperationType.Refunding);
            }
            CouponRecoveryCompletionState completionState;
            try {
                completionState = completionProbe(record, detail);
            } catch (Exception ex) {
                return KeepRecord(record, record.OperationType, "检查目标单据失败：" + ex.Message);
            }
            // A completed target order means the coupons are in use, so the record is removed
            // without refunding.
            if (completionState == CouponRecoveryCompletionState.Completed) {
                return DeleteRecord(record, "目标单据已存在，券核销记录已清理",
                    "目标单据已存在，但清理券核销记录失败", record.OperationType);
            }
            if (completionState == CouponRecoveryCompletionState.Unknown) {
                return KeepRecord(record, record.OperationType, "无法确认目标单据是否已完成，请检查主分机连接后重试");
            }
            CouponRecoveryPlatformState platformState;
            try {
                platformState = platformStateProbe(detail);
            } catch (Exception ex) {
                return KeepRecord(record, record.OperationType, "检查平台券状态失败：" + ex.Message);
            }
            if (platformState == CouponRecoveryPlatformState.AlreadyRefunded)
                return DeleteRecord(record, "平台券已退，券核销记录已清理", "平台券已退，但清理券核销记录失败", record.OperationType);
            // Without a known platform state, the refund continues only for a
            // ConsumedPendingCompletion record with operation None. A record that has already had
            // a refund attempt is kept instead.
            if (platformState == CouponRecoveryPlatformState.Unknown && (record.Status != CouponConsumeRecoveryStatus.ConsumedPendingCompletion
                || record.OperationType != CouponRecoveryOperationType.None)) {
                return KeepRecord(record, record.OperationType, "无法确认平台券状态，为避免重复退券，本次未调用外部退券");
            }
            CouponRecoveryOperationType processingOperation;
            // Claiming changes None to Refunding, Refunding to RefundingRetry, and RefundingRetry
            // to Refunding. Any other operation type is refused.
            if (!TryGetClaimedOperation(record.OperationType, out processingOperation))
                return KeepRecord(record, record.OperationType, "当前记录正在执行其它操作，本次未调用外部退券");
            // The claim passes the operation read earlier together with the new one. If it returns
            // false, no cancel call is made and the record is not re-marked.
            if (!repository.TryMarkOperation(record.Uid, record.OperationType, processingOperation, null))
                return CouponRecoveryRefundResult.Failed("更新退券状态失败，退券处理权可能已被其它窗口取得，本次未调用外部退券");
            CouponBatchCancelResult result;
            try {
                // The callback saves each intermediate detail from the cancel service into the
                // record. A null result is treated as Unknown.
                result = cancelService.CancelBatch(detail,
                    currentDetail => repository.UpdateDetail(record.Uid,
                        JsonConvert.SerializeObject(currentDetail))) ?? CouponBatchCancelResult.Unknown("退券未返回结果");
            } catch (Exception ex) {
                result = CouponBatchCancelResult.Unknown(ex.Message);
            }
            if (result.Outcome == CouponBatchCancelOutcome.Success) {
                return DeleteRecord(record, "整批退券成功", RefundSucceededDeleteFailedMessage,
                    CouponRecoveryOperationType.Refunding);
            }
            // An Unknown outcome leaves the operation at Refunding, so a later run with an unknown
            // platform state stops at the check above. A definite failure resets the operation to
            // None.
            CouponRecoveryOperationType operation = result.Outcome == CouponBatchCancelOutcome.Unknown
                ? CouponRecoveryOperationType.Refunding
                : CouponRecoveryOperationType.None;
            return KeepRecord(record, operation, string.IsNullOrWhiteSpace(result.Message) ? "退券结果未知" : result.Message);
        }

        /// <summary>
        /// The delete uses the record's batch uid and the current device id. If it fails, the
        /// record is kept with operationOnDeleteFailure and deleteFailureMessage.
        /// </summary>
        private CouponRecoveryRefundResult DeleteRecord(CouponConsumeRecovery record, string successMessage,
            string deleteFailureMessage, CouponRecoveryOperationType operationOnDeleteFailure) {
            if (repository.DeleteByBatchUid(record.ConsumeBatchUid, deviceIdProvider()))
                return CouponRecoveryRefundResult.Succeeded(successMessage, true);
            return KeepRecord(record, operationOnDeleteFailure, deleteFailureMessage);
        }

        private CouponRecoveryRefundResult KeepRecord(CouponConsumeRecovery record,
            CouponRecoveryOperationType operationType, string message) {
            // The result is always Failed. When the record update also fails, a note is appended
            // to the message.
            if (!repository.MarkOperation(record.Uid, operationType, message)) message += "；恢复记录错误状态更新失败";
            return CouponRecoveryRefundResult.Failed(message);
        }

        private static bool TryGetClaimedOperation(CouponRecoveryOperationType currentOperation,
            out CouponRecoveryOperationType claimedOperation) {
            if (currentOperation == CouponRecoveryOperationType.None) {
                claimedOperation = CouponRecoveryOperationType.Refunding;
                return true;
            }
            if (currentOperation == CouponRecoveryOperationType.Refunding) {
                claimedOperation = CouponRecoveryOperationType.RefundingRetry;
                return true;
            }
            if (currentOperation == CouponRecoveryOperationType.RefundingRetry) {
                claimedOperation = CouponRecoveryOperationType.Refunding;
                return true;
            }
            claimedOperation = currentOperation;
            return false;
        }
    }

    public class CouponShoppingcartBatchRefundHandler {
        private readonly ICouponConsumeRecoveryRepository repository;
        private readonly ICouponBatchCancelService cancelService;
        private readonly Func<string> deviceIdProvider;

        public CouponShoppingcartBatchRefundHandler(ICouponConsumeRecoveryRepository repository, ICouponBatchCancelService cancelService, Func<string> deviceIdProvider) {
            if (repository == null) throw new ArgumentNullException(nameof(repository));
            if (cancelService == null) throw new ArgumentNullException(nameof(cancelService));
            if (deviceIdProvider == null) throw new ArgumentNullException(nameof(deviceIdProvider));
            this.repository = repository;
            this.cancelService = cancelService;
            this.deviceIdProvider = deviceIdProvider;
        }

        /// <summary>
        /// Unlike Refund, a missing record here is a failure. The fixed probes make every record
        /// look not completed and every platform state unknown, so only records in
        /// ConsumedPendingCompletion with operation None reach the cancel service. A record whose
        /// earlier delete failed after a successful refund still gets the delete-only retry.
        /// </summary>
        public CouponRecoveryRefundResult RefundBatch(long batchUid) {
            CouponConsumeRecovery record = repository.GetByBatchUid(batchUid, deviceIdProvider());
            if (record == null) return CouponRecoveryRefundResult.Failed("未找到券批次恢复记录，无法确认退券信息");
            var handler = new CouponRecoveryRefundHandler(repository, cancelService, deviceIdProvider,
                (current, detail) => CouponRecoveryCompletionState.NotCompleted,
                detail => CouponRecoveryPlatformState.Unknown);
            return handler.Refund(record.Uid);
        }
    }
}
