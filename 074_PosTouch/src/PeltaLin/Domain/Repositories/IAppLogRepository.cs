/*
 * Declares the application log store: writing entries tagged with an EventId and a level, reading
 * info logs and a coupon print task for a time span, and raising uploaded entries by id.
 */
using PeltaLin.Domain.Objects;
using System;
using System.Collections.Generic;

namespace PeltaLin.Domain.Repositories
{
    public interface IAppLogRepository
    {
        /// <summary>
        /// The level defaults to LogLevel.Normal when omitted; the next overload also takes a
        /// source string.
        /// </summary>
        void AddInfo(EventId eventId, string message, LogLevel level = LogLevel.Normal);

        void AddInfo(EventId eventId, string source, string message, LogLevel level = LogLevel.Normal);
        /// <summary>
        /// The return type is nullable, so callers must handle the case of no time.
        /// </summary>
        DateTime? GetNewTimeForCashierAutoSignInfo();

        List<InfoLog> GetUploadInfoLog();

        List<InfoLog> GetInfoLog();
        EventLogAddRequestModel GetCouponPrintTask(DateTime sTime, DateTime eTime);

        void ModifyUploadInfoLogToHigh(IEnumerable<long> ids);
    }

}
