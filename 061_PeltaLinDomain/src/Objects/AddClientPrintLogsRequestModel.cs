/*
 * Request body for adding client print logs: a list of PrintLog records, each with its own uid,
 * printed content, time, printer and error text, and integer status and type codes.
 */
using System;
using System.Collections.Generic;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// AddClientPrintLogs api接口使用的实体
    /// </summary>
    public class AddClientPrintLogsRequestModel : BaseApiModel
    {
        public List<PrintLog> printLogs { get; set; }
    }

    /// <summary>
    /// PrintLog具体结构
    /// </summary>
    public class PrintLog
    {
        public long uid { get; set; }
        public string printContent { get; set; }
        public DateTime printDatetime { get; set; }
        public string printerInfo { get; set; }
        public string printErrorInfo { get; set; }
        public int printStatus { get; set; }
        public int printType { get; set; }
    }
}
