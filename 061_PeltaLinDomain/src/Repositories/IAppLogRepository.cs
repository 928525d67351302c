/*
 * Application log store. AddInfo writes an entry by EventId, with an optional source, at
 * LogLevel.Normal unless a level is given. Other members read entries for upload, set listed ids
 * to high, and add AI scan logs, which are deleted by a day count.
 */
using PeltaLin.Domain.Objects;
using System.Collections.Generic;

namespace PeltaLin.Domain.Repositories
{
    public interface IAppLogRepository
    {
        void AddInfo(
          EventId eventId,
          string message,
          LogLevel level = LogLevel.Normal);

        void AddInfo(
          EventId eventId,
          string source,
          string message,
          LogLevel level = LogLevel.Normal);

        System.DateTime? GetNewTimeForCashierAutoSignInfo();

        List<InfoLog> GetUploadInfoLog();

        List<InfoLog> GetInfoLog();

        EventLogAddRequestModel GetCouponPrintTask(System.DateTime sTime, System.DateTime eTime);

        void ModifyUploadInfoLogToHigh(IEnumerable<long> ids);

        void AddAIScanLog(AIScanLog aIScanLog);

        void DeleteAIScanLog(int day);
    }
}
