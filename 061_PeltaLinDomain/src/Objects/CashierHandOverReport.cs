/*
 * Holds one cashier shift hand-over record read from a local table, with the report body kept as a
 * JSON string in ReportData. Create maps a DataRow's columns onto the properties. GetReportData
 * turns the JSON back into a HandOverReport through an added item converter and stamps the
 * record's Number onto it, while SetReportData writes a report back into ReportData.
 */
using Newtonsoft.Json;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Extensions;
using System;
using System.Data;
using System.Data.SQLite;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 交班报表
    /// </summary>
    public class CashierHandOverReport
    {

        public long Id { set; get; }
        public long Uid { set; get; }


        public long CashierUId { set; get; }

        public DateTime LoginTime { set; get; }

        public DateTime LogoutTime { set; get; }

        public string ReportData { set; get; }

        /// <summary>
        /// 交班盘点上传状态 0 待上传 1 以上传 2 正在上传
        /// </summary>
        public int SentState { set; get; }
        public string Number { set; get; }
        /// <summary>
        /// Returns null when ReportData is null or empty, so callers must check before use;
        /// otherwise the item converter is added to the default settings before parsing.
        /// </summary>
        public HandOverReport GetReportData()
        {
            JsonSerializerSettings settings = JsonHelper.GetDefualtJsonSerializerSettings();
            settings.Converters.Add(new HandOverReportItemJsonConverter());
            if (!string.IsNullOrEmpty(ReportData))
            {
                var handOverReport = JsonHelper.ToObject<HandOverReport>(ReportData, settings);
                // Number comes from this record, not from the JSON, and overwrites any value the
                // JSON held.
                handOverReport.Number = Number;
                return handOverReport;
            }
            else
            {
                return null;
            }
                
        }

        public void SetReportData(HandOverReport report)
        {
            // Serializes through JsonHelper.ToJson with no settings argument, while the converter
            // is added only on the read side in GetReportData.
            ReportData = JsonHelper.ToJson<HandOverReport>(report);
        }

        /// <summary>
        /// Reads the eight columns into a new record, so the lookup names must match the columns
        /// the query returns.
        /// </summary>
        internal static CashierHandOverReport Create(DataRow row)
        {
            var r = new CashierHandOverReport()
            {
                CashierUId = row.GetValue<long>("cashierUId"),
                Id = row.GetValue<long>("id"),
                Uid = row.GetValue<long>("uid"),
                LoginTime = row.GetValue<DateTime>("loginTime"),
                LogoutTime = row.GetValue<DateTime>("logoutTime"),
                ReportData = row.GetValue<string>("ReportData"),
                SentState = row.GetValue<int>("sentState"),
                Number = row.GetValue<string>("number")
            };
            return r;
        }
    }
}
