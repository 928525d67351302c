using System;
using System.Linq;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// new update log filter info
    /// </summary>
    public class UploadRecordFilterInfo
    {
        /// <summary>
        /// Log File Search Pattern
        /// example:error* or error.log
        /// </summary>
        public string logFileSearchPattern { get; set; }

        /// <summary>
        /// Log File start upload time
        /// null for all log files
        /// </summary>
        public DateTime? logStartTime { get; set; }

        /// <summary>
        /// Log File end upload time
        /// null for all log files
        /// </summary>
        public DateTime? logEndTime { get; set; }

        /// <summary>
        /// DB type:
        /// 1:SqlServer
        /// 2:SqlLite
        /// 3:DuckDb
        /// </summary>
        public int dbType { get; set; }

        /// <summary>
        /// DB table for DB type :SqlServer or SqlLite
        /// example:
        /// representation StaffTestTable
        /// </summary>
        public string[] dbTables { get; set; }

        /// <summary>
        /// db sql for Db type:SqlServer or SqlLite
        /// example:
        /// select * from StaffTestTable
        /// </summary>
        public string[] dbSqls { get; set; }
    }
}
