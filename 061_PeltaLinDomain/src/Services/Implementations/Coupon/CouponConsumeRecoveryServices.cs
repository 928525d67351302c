/*
 * Protects fast coupon consumption on a table ticket with a persisted recovery record. Begin
 * writes a Consuming record before the external consume runs. Execute runs the consume action and
 * then, based on its outcome, marks the record consumed, deletes it, or keeps it with the error
 * text. Later, BindTargetOrder writes the target pending order and ticket into consumed records,
 * and Complete deletes them. Records are looked up by batch uid together with the current device
 * id, and the user, device and cashier values are read from the injected providers at each call.
 */
using Newtonsoft.Json;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Repositories.Implementations;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Data.Log;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace PeltaLin.Domain.Services.Implementations.Coupon {
    public class CouponConsumeRecoveryServices : ICouponConsumeRecoveryServices {
        private readonly ICouponConsumeRecoveryRepository repository;
        /// <summary>
        /// Maps a ticket's table uid to its current TableStatus. Begin records that status's uid
        /// and fails when the result is null.
        /// </summary>
        private readonly Func<long, TableStatus> tableStatusResolver;
        private readonly Func<int> userIdProvider;
        private readonly Func<string> deviceIdProvider;
        private readonly Func<long> cashierUidProvider;

        /// <summary>
        /// Falls back to user id 0 when there is no account or its UserId is not an integer, and to
        /// cashier uid 0 when no cashier is set.
        /// </summary>
        public CouponConsumeRecoveryServices()
            : this(ObjectsContainer.GetObject<ICouponConsumeRecoveryRepository>(false),
                tableUid => ObjectsContainer.GetObject<PeltaLin.Domain.Repositories.ITableStatusRepository>(false).GetTableStatusByTableUid(tableUid),
                () => SecurityContext.Account != null && int.TryParse(SecurityContext.Account.UserId, out int userId) ? userId : 0,
                () => PosClientContext.DeviceId,
                () => SecurityContext.Cashier == null ? 0L : SecurityContext.Cashier.UId) {
        }

        public CouponConsumeRecoveryServices(ICouponConsumeRecoveryRepository repository,
            Func<long, TableStatus> tableStatusResolver,
            Func<int> userIdProvider,
            Func<string> deviceIdProvider,
            Func<long> cashierUidProvider) {
            if (repository == null) throw new ArgumentNullException(nameof(repository));
            if (tableStatusResolver == null) throw new ArgumentNullException(nameof(tableStatusResolver));
            if (userIdProvider == null) throw new ArgumentNullException(nameof(userIdProvider));
            if (deviceIdProvider == null) throw new ArgumentNullException(nameof(deviceIdProvider));
            if (cashierUidProvider == null) throw new ArgumentNullException(nameof(cashierUidProvider));
            this.repository = repository;
            this.tableStatusResolver = tableStatusResolver;
            this.userIdProvider = userIdProvider;
            this.deviceIdProvider = deviceIdProvider;
            this.cashierUidProvider = cashierUidProvider;
        }

        /// <summary>
        /// Returns null with an empty message when the draft or ticket needs no recovery. Returns
        /// null with a message when the batch uid is not positive, the table status is missing, or
        /// the insert fails. Otherwise it returns the inserted Consuming record.
        /// </summary>
        public CouponConsumeRecovery Begin(CouponConsumeDraft draft, V_Ticket ticket, out string message) {
            message = string.Empty;
            if (!RequiresRecovery(draft, ticket)) return null;
            if (draft.ConsumeBatchUid <= 0L) {
                message = "券核销批次无效，请重新扫码";
                return null;
            }
            TableStatus tableStatus = tableStatusResolver(ticket.TableUId);
            if (tableStatus == null) {
                message = "未找到当前桌台状态，无法保存券核销记录";
                return null;
            }
            DateTime now = DateTime.Now;
            // When draft.Detail is present it is the same object that is modified and later
            // serialized by MarkConsumed, so its CouponType is set here too.
            var detail = draft.Detail ?? new CouponConsumeRecoveryDetail();
            detail.CouponType = draft.CouponType;
            var record = new CouponConsumeRecovery {
                Uid = UIdGenerator.CreateNew(),
                UserId = userIdProvider(),
                DeviceId = deviceIdProvider(),
                CashierUid = cashierUidProvider(),
                TableUid = ticket.TableUId,
                OriginalTableStatusUid = tableStatus.Uid,
                CouponType = draft.CouponType,
                ConsumeBatchUid = draft.ConsumeBatchUid,
                Status = CouponConsumeRecoveryStatus.Consuming,
                OperationType = CouponRecoveryOperationType.None,
                Detail = JsonConvert.SerializeObject(detail),
                LastError = string.Empty,
                CreatedDateTime = now,
                UpdatedDateTime = now
            };
            if (!repository.InsertConsuming(record)) {
                message = "券核销记录保存失败，请重试";
                return null;
            }
            return record;
        }

        public CouponConsumeExecutionOutcome Execute(CouponConsumeDraft draft, V_Ticket ticket, Func<CouponConsumeAttempt> consumeAction, out string message) {
            if (consumeAction == null) throw new ArgumentNullException(nameof(consumeAction));
            message = string.Empty;
            // Without recovery, the action's own outcome is returned and nothing is stored.
            if (!RequiresRecovery(draft, ticket)) return ExecuteWithoutRecovery(consumeAction, out message);
            CouponConsumeRecovery record = Begin(draft, ticket, out message);
            // PrewriteFailed means the consume action was never invoked.
            if (record == null) return CouponConsumeExecutionOutcome.PrewriteFailed;
            CouponConsumeAttempt attempt;
            try {
                // A null result or an exception both become Unknown, so the record is kept rather
                // than deleted.
                attempt = consumeAction() ?? CouponConsumeAttempt.Unknown("券核销未返回结果");
            } catch (Exception ex) {
                attempt = CouponConsumeAttempt.Unknown(ex.Message);
                LoggerFactory.GetLogger().ErrorAsync($"券核销发生异常，记录UID：{record.Uid}，批次：{record.ConsumeBatchUid}，券码：{GetCouponCodes(draft.Detail)}", ex);
            }
            message = attempt.Message ?? string.Empty;
            if (CouponConsumeRecoveryTransitionPolicy.ShouldMarkConsumed(attempt.Outcome)) {
                // MarkConsumed overwrites message, so a successful run returns an empty message
                // even if the attempt carried one.
                if (MarkConsumed(draft.ConsumeBatchUid, draft.Detail, out message)) return CouponConsumeExecutionOutcome.Success;
                // The external consume succeeded but the local update did not. The record is left
                // with the error text and the caller gets Unknown instead of Success.
                MarkFailed(draft.ConsumeBatchUid, message, false);
                return CouponConsumeExecutionOutcome.Unknown;
            }
            if (CouponConsumeRecoveryTransitionPolicy.ShouldDelete(attempt.Outcome)) {
                MarkFailed(draft.ConsumeBatchUid, message, true);
                return CouponConsumeExecutionOutcome.DefiniteFailure;
            }
            // Outcomes that neither policy check accepts keep the record with the attempt's
            // message, for later handling.
            MarkFailed(draft.ConsumeBatchUid, message, false);
            return CouponConsumeExecutionOutcome.Unknown;
        }

        /// <summary>
        /// Replaces the stored detail JSON with the given detail, using an empty detail when it is
        /// null. Returns false with a message for the user when the repository update fails.
        /// </summary>
        public bool MarkConsumed(long batchUid, CouponConsumeRecoveryDetail detail, out string message) {
            string json = JsonConvert.SerializeObject(detail ?? new CouponConsumeRecoveryDetail());
            if (repository.MarkConsumed(batchUid, json)) {
                message = string.Empty;
                return true;
            }
            message = "券核销成功，但本地恢复状态更新失败，请在异常券核销中处理";
            return false;
        }

        /// <summary>
        /// A definite failure deletes the record. If the delete fails, the record is annotated
        /// instead. Otherwise the record stays and its error is set with operation None. A record
        /// that is not found under the current device id is left untouched.
        /// </summary>
        public void MarkFailed(long batchUid, string error, bool resultIsDefinite) {
            string deviceId = deviceIdProvider();
            if (resultIsDefinite) {
                if (!repository.DeleteByBatchUid(batchUid, deviceId)) {
                    CouponConsumeRecovery record = repository.GetByBatchUid(batchUid, deviceId);
                    if (record != null) {
                        repository.MarkOperation(record.Uid, CouponRecoveryOperationType.None,
                            "外部核销明确失败，但删除恢复记录失败：" + error);
                    }
                }
            } else {
                CouponConsumeRecovery record = repository.GetByBatchUid(batchUid, deviceId);
                if (record != null) repository.MarkOperation(record.Uid, CouponRecoveryOperationType.None, error);
            }
        }

        /// <summary>
        /// Only records in ConsumedPendingCompletion are updated. Missing records and records in
        /// other states are skipped without counting as failures. Every batch is tried even after a
        /// failure, and failure texts are joined with "；" into message.
        /// </summary>
        public bool BindTargetOrder(IEnumerable<long> batchUids, long? pendingOrderUid, long? ticketUid, out string message) {
            message = string.Empty;
            bool success = true;
            foreach (long batchUid in NormalizeBatchUids(batchUids)) {
                CouponConsumeRecovery record = repository.GetByBatchUid(batchUid, deviceIdProvider());
                if (record == null || record.Status != CouponConsumeRecoveryStatus.ConsumedPendingCompletion) continue;
                try {
                    // If the stored JSON deserializes to null, an empty detail is used, so only
                    // the two target fields are kept.
                    var detail = JsonConvert.DeserializeObject<CouponConsumeRecoveryDetail>(record.Detail) ?? new CouponConsumeRecoveryDetail();
                    detail.TargetPendingOrderUid = pendingOrderUid;
                    detail.TargetTicketUid = ticketUid;
                    // The target ids are stored through MarkConsumed, which rewrites the record's
                    // detail.
                    if (!repository.MarkConsumed(batchUid, JsonConvert.SerializeObject(detail))) {
                        success = false;
                        string failure = $"绑定券恢复记录目标单据失败，批次：{batchUid}";
                        message = AppendMessage(message, failure);
                        repository.MarkOperation(record.Uid, CouponRecoveryOperationType.None, failure);
                    }
                } catch (Exception ex) {
                    success = false;
                    string failure = "绑定券恢复记录目标单据失败：" + ex.Message;
                    message = AppendMessage(message, failure);
                    repository.MarkOperation(record.Uid, CouponRecoveryOperationType.None, ex.Message);
                    LoggerFactory.GetLogger().ErrorAsync($"绑定券恢复记录目标单据失败，记录UID：{record.Uid}，批次：{batchUid}，券明细：{record.Detail}", ex);
                }
            }
            return success;
        }

        /// <summary>
        /// Deletes the record for each normalized batch. Delete results are not checked.
        /// </summary>
        public void Complete(IEnumerable<long> batchUids) {
            string deviceId = deviceIdProvider();
            foreach (long batchUid in NormalizeBatchUids(batchUids)) repository.DeleteByBatchUid(batchUid, deviceId);
        }

        private static bool RequiresRecovery(CouponConsumeDraft draft, V_Ticket ticket) {
            // Recovery applies only to a fast-consume draft on a ticket whose table uid is
            // positive.
            return draft != null && draft.UseFastConsume && ticket != null && ticket.TableUId > 0;
        }

        private static CouponConsumeExecutionOutcome ExecuteWithoutRecovery(Func<CouponConsumeAttempt> consumeAction, out string message) {
            try {
                CouponConsumeAttempt attempt = consumeAction() ?? CouponConsumeAttempt.Unknown("券核销未返回结果");
                message = attempt.Message ?? string.Empty;
                return attempt.Outcome;
            } catch (Exception ex) {
                message = ex.Message;
                return CouponConsumeExecutionOutcome.Unknown;
            }
        }

        /// <summary>
        /// Treats null as empty, then drops non-positive ids and duplicates. For example, {5, 0, 5,
        /// -1, 7} becomes {5, 7}.
        /// </summary>
        private static IEnumerable<long> NormalizeBatchUids(IEnumerable<long> batchUids) {
            return (batchUids ?? Enumerable.Empty<long>()).Where(o => o > 0L).Distinct();
        }

        private static string GetCouponCodes(CouponConsumeRecoveryDetail detail) {
            // A null detail or a null code list gives an empty string for the log line.
            return string.Join(",", detail?.CouponCodes ?? new List<string>());
        }

        private static string AppendMessage(string current, string message) {
            return string.IsNullOrWhiteSpace(current) ? message : current + "；" + message;
        }
    }
}
