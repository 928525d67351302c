/*
 * Sits between callers and the SQLite repository. Before an insert it fills missing fields of the
 * record with defaults. Page queries get their paging repaired before they reach storage. Summary
 * and abnormal-count calls pass straight through to the repository.
 */
using System;
using System.Collections.Generic;
using PeltaLin.Infrastructure.ExtensionDisconnect.Models;
using PeltaLin.Infrastructure.ExtensionDisconnect.Storage;

namespace PeltaLin.Infrastructure.ExtensionDisconnect.Services
{
    // Stable service boundary for log persistence and dashboard queries.
    public sealed class ExtensionDisconnectLogService
    {
        private readonly PeltaLin.Infrastructure.ExtensionDisconnect.Storage.ExtensionDisconnectLogRepository _repository;

        /// <summary>
        /// Builds a repository on the default database path, and that constructor creates the file
        /// and schema if they are missing.
        /// </summary>
        public ExtensionDisconnectLogService()
            : this(new PeltaLin.Infrastructure.ExtensionDisconnect.Storage.ExtensionDisconnectLogRepository())
        {
        }

        public ExtensionDisconnectLogService(PeltaLin.Infrastructure.ExtensionDisconnect.Storage.ExtensionDisconnectLogRepository repository)
        {
            if (repository == null)
            {
                throw new ArgumentNullException("repository");
            }

            _repository = repository;
        }

        /// <summary>
        /// The caller's record is changed in place by the normalization, and the repository then
        /// sets its Id.
        /// </summary>
        public void Insert(PeltaLin.Infrastructure.ExtensionDisconnect.Models.ExtensionDisconnectLogRecord record)
        {
            if (record == null)
            {
                throw new ArgumentNullException("record");
            }

            NormalizeRecord(record);
            _repository.Insert(record);
        }

        public PeltaLin.Infrastructure.ExtensionDisconnect.Models.ExtensionDisconnectSummary GetSummary(int userId, DateTime begin, DateTime end)
        {
            return _repository.GetSummary(userId, begin, end);
        }

        public IList<PeltaLin.Infrastructure.ExtensionDisconnect.Models.ExtensionDisconnectLogRecord> GetPage(PeltaLin.Infrastructure.ExtensionDisconnect.Models.ExtensionDisconnectQuery query, out int totalCount)
        {
            // May replace a null query with a new one; the repository applies the same rules
            // again, which changes nothing the second time.
            query = NormalizeQuery(query);
            return _repository.GetPage(query, out totalCount);
        }

        public int GetAbnormalCountForToday(int userId)
        {
            return _repository.GetAbnormalCountForToday(userId);
        }

        private static PeltaLin.Infrastructure.ExtensionDisconnect.Models.ExtensionDisconnectQuery NormalizeQuery(PeltaLin.Infrastructure.ExtensionDisconnect.Models.ExtensionDisconnectQuery query)
        {
            if (query == null)
            {
                query = new PeltaLin.Infrastructure.ExtensionDisconnect.Models.ExtensionDisconnectQuery();
            }

            if (query.PageNum <= 0)
            {
                query.PageNum = 1;
            }

            if (query.PageSize <= 0)
            {
                query.PageSize = 20;
            }

            return query;
        }

        /// <summary>
        /// Turns null text fields into empty strings and fills dates and durations that were left
        /// unset, so the stored row has no avoidable gaps.
        /// </summary>
        private static void NormalizeRecord(PeltaLin.Infrastructure.ExtensionDisconnect.Models.ExtensionDisconnectLogRecord record)
        {
            record.SessionId = record.SessionId ?? string.Empty;
            record.DeviceId = record.DeviceId ?? string.Empty;
            record.DeviceName = record.DeviceName ?? string.Empty;
            record.HostAddress = record.HostAddress ?? string.Empty;
            record.ClientVersion = record.ClientVersion ?? string.Empty;
            record.DisconnectReason = record.DisconnectReason ?? string.Empty;
            // Whitespace-only or null JSON becomes an empty object literal.
            record.ExtraJson = string.IsNullOrWhiteSpace(record.ExtraJson) ? "{}" : record.ExtraJson;

            if (record.CreatedAt == default(DateTime))
            {
                // CreatedAt falls back to the disconnect time, and to the current local time only
                // when that is unset too.
                record.CreatedAt = record.DisconnectedAt == default(DateTime) ? DateTime.Now : record.DisconnectedAt;
            }

            // A heartbeat holding DateTime.MinValue is treated as absent, so it is stored as NULL
            // rather than as a timestamp.
            if (record.LastHeartbeatAt.HasValue && record.LastHeartbeatAt.Value == default(DateTime))
            {
                record.LastHeartbeatAt = null;
            }

            // Only a negative duration with both ends set is recomputed; zero or positive values
            // are kept as given.
            if (record.DurationSeconds < 0 && record.DisconnectedAt != default(DateTime) && record.ConnectedAt != default(DateTime))
            {
                // Connected at 10:00:00 and disconnected at 10:02:30.9 gives 150, because the cast
                // truncates; a disconnect before the connect gives 0 through Math.Max.
                record.DurationSeconds = (int)Math.Max(0, (record.DisconnectedAt - record.ConnectedAt).TotalSeconds);
            }
        }
    }
}
