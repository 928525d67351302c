/*
 * Holds one study log entry combining click and hit counts, a score, and detection and click
 * results with device, model and algorithm version strings and a sent flag. Create reads it from a
 * data row, and AIStudyLogsRequestModel groups a list of such entries with a statistics type.
 */
using PeltaLin.Infrastructure.Extensions;
using System;
using System.Collections.Generic;
using System.Data;

namespace PeltaLin.Domain.Objects {
    public class AiStudyLog {
        public int id { get; set; }

        public long userId { get; set; }

        public long uid { get; set; }

        public string studyReultKey { get; set; }

        public string deviceNumber { get; set; }

        public string model { get; set; }

        public string algorithmVersion { get; set; }

        public string detectResult { get; set; }

        public string clickResult { get; set; }

        public decimal score { get; set; }

        public int clickCount { get; set; }

        public int hitCount { get; set; }

        /// <summary>
        /// Nullable, so an unknown time stays null instead of DateTime.MinValue.
        /// </summary>
        public DateTime? updateDateTime { get; set; }

        public DateTime? createDateTime { get; set; }

        /// <summary>
        /// An int flag read straight from the row. Create does not tie it to sentDateTime.
        /// </summary>
        public int isSent { get; set; }

        public DateTime? sentDateTime { get; set; }

        /// <summary>
        /// Create leaves updateDateTime and createDateTime null, and fills sentDateTime from a
        /// column named dateTime rather than sentDateTime.
        /// </summary>
        internal static AiStudyLog Create(DataRow row) {
            AiStudyLog log = new AiStudyLog {
                id = row.GetValue<int>("id"),
                userId = row.GetValue<long>("userId"),
                uid = row.GetValue<long>("uid"),
                studyReultKey = row.GetValue<string>("studyReultKey"),
                deviceNumber = row.GetValue<string>("deviceNumber"),
                model = row.GetValue<string>("model"),
                algorithmVersion = row.GetValue<string>("algorithmVersion"),
                detectResult = row.GetValue<string>("detectResult"),
                clickResult = row.GetValue<string>("clickResult"),
                score = row.GetValue<decimal>("score"),
                clickCount = row.GetValue<int>("clickCount"),
                hitCount = row.GetValue<int>("hitCount"),
                isSent = row.GetValue<int>("isSent"),
                sentDateTime = row.GetValue<DateTime?>("dateTime"),
            };
            return log;
        }
    }

    /// <summary>
    /// Pairs a StatisticsType with a list of logs. Nothing here prevents logs from being null or
    /// empty.
    /// </summary>
    public class AIStudyLogsRequestModel : BaseApiModel {
        public StatisticsType statisticsType { get; set; }

        public List<AiStudyLog> logs { get; set; }
    }
}
