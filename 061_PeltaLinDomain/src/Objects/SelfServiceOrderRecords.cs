/*
 * Models self-service order data. It covers a paged query request (time range, state filter, sort
 * type, page 1 of 100 by default), a history record built from a DataRow, and an online payment
 * record tied to a pending order.
 */
using System;
using System.Collections.Generic;
using System.Data;

using PeltaLin.Infrastructure.Extensions;

namespace PeltaLin.Domain.Objects
{
    [Serializable]
    public class QuerySelfServiceOrderPageRequestModel : BaseApiModel
    {
        public DateTime startDateTime { get; set; }

        public DateTime endDateTime { get; set; }

        /// <summary>
        /// Never initialized here, so it stays null when the caller sets no state filter.
        /// </summary>
        public List<int> limitStates { get; set; }

        /// <summary>
        /// Free-form text; nothing here limits which sort values are accepted.
        /// </summary>
        public string sortType { get; set; }

        /// <summary>
        /// 当前页，默认1
        /// </summary>
        public int currPage { get; set; } = 1;

        /// <summary>
        /// 每页条数，默认100
        /// </summary>
        public int pageSize { get; set; } = 100;
    }

    [Serializable]
    public class SelfServiceOrderHistory
    {
        /// <summary>
        /// UID
        /// </summary>
        public long UId { get; set; }

        public long UserId { get; set; }

        public string OrderNo { get; set; }

        /// <summary>
        /// 自助柜机名称
        /// </summary>
        public string DeviceName { get; set; }

        public long PendingOrderUid { get; set; }

        public string MarkNo { get; set; }

        public DateTime CreateTime { get; set; }

        public DateTime UpdateTime { get; set; }

        public string UpdateBy { get; set; }

        public bool Del { get; set; }

        /// <summary>
        /// Maps lower-camel column names such as "pendingOrderUid" and "deviceName" to properties,
        /// so the query feeding this row must return each of those columns. Del is read as a bool
        /// from the "del" column, and UpdateBy is never filled here.
        /// </summary>
        public static SelfServiceOrderHistory CreateSelfServiceOrderHistory(DataRow row)
        {
            return new SelfServiceOrderHistory
            {
                UId = row.GetValue<long>("uid"),
                UserId = row.GetValue<long>("userId"),
                OrderNo = row.GetValue<string>("orderNo"),
                PendingOrderUid = row.GetValue<long>("pendingOrderUid"),
                MarkNo = row.GetValue<string>("markNo"),
                CreateTime = row.GetValue<DateTime>("createTime"),
                UpdateTime = row.GetValue<DateTime>("updateTime"),
                Del = row.GetValue<bool>("del"),
                DeviceName = row.GetValue<string>("deviceName")
            };
        }
    }

    /// <summary>
    /// A payment record linked to a pending order by PendingOrderUid, holding both a local and an
    /// external order number.
    /// </summary>
    public class SelfServiceOrderPayOnline
    {
        public long Uid { get; set; }

        public long PendingOrderUid { get; set; }

        public int PayMethodCode { get; set; }

        public decimal PayAmount { get; set; }

        public DateTime DateTime { get; set; }

        public DateTime PayTime { get; set; }

        public string LocalOrderNo { get; set; }

        public string ExternalOrderNo { get; set; }

        /// <summary>
        /// CustomerUid is a string, unlike the long uids elsewhere in this file.
        /// </summary>
        public string CustomerUid { get; set; }

        /// <summary>
        /// Batch data is held as one string, with no parsing or splitting done here.
        /// </summary>
        public string ItemBatchs { get; set; }

        public bool IsComplete { get; set; }
    }
}
