/*
 * Holds one AI operation log entry tied to a vticketUid. Create builds it from a data row in which
 * the columns operationType and operationData feed operateLogType and operateString.
 */
using PeltaLin.Domain.Objects;
using System.Data;
using PeltaLin.Infrastructure.Extensions;

namespace PeltaLin.Domain.Objects {
    public class AIOperationLogModel {
        public long uid { get; set; }

        public long vticketUid { get; set; }

        public AIOperationLogType operateLogType { get; set; }

        public string operateString { get; set; }

        /// <summary>
        /// Column names and property names differ for the type and data fields, so a rename on
        /// either side must be matched on the other. The type column is read as AIOperationLogType.
        /// </summary>
        internal static AIOperationLogModel Create(DataRow row) {
            return new AIOperationLogModel {
                uid = row.GetValue<long>("uid"),
                vticketUid = row.GetValue<long>("vticketUid"),
                operateLogType = row.GetValue<AIOperationLogType>("operationType"),
                operateString = row.GetValue<string>("operationData")
            };
        }
    }
}
