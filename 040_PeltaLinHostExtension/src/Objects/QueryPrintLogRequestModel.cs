/*
 * Query parameters for print logs. By default it asks for a list, page 1, with 20 entries per
 * page. QueryTaskAndFailCountData carries only a task id and stays null unless set.
 */
using PeltaLin.HostExtension.Services;
using System;

namespace PeltaLin.HostExtension.Objects
{
    public class QueryPrintLogRequestModel
    {
        public QueryPrintLogRequestType RequestType { get; set; } = QueryPrintLogRequestType.QueryList;

        public int UserId { get; set; }

        public string FromDeviceId { get; set; }

        public int Sequence { get; set; }

        public int PageNum { get; set; } = 1;

        public int PageSize { get; set; } = 20;

        /// <summary>
        /// State and the date range have no defaults, so State is 0 and the dates are
        /// DateTime.MinValue when unset.
        /// </summary>
        public int State { get; set; }

        public DateTime BeginDateTime { get; set; }

        public DateTime EndDateTime { get; set; }

        public QueryTaskAndFailCountParams QueryTaskAndFailCountData { get; set; }

    }

    public class QueryTaskAndFailCountParams
    {
        public string TaskId { get; set; }
    }
}
