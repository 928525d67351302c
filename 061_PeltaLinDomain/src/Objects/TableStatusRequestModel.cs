using System;
using System.Collections.Generic;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// Sent with the table list; isFullData starts as true unless a caller clears it.
    /// </summary>
    [Serializable]
    /// <summary>
    /// 桌位状态请求数据模型
    /// </summary>
    internal class TableStatusRequestModel : BaseApiModel
    {
        /// <summary>
        /// 桌位集
        /// </summary>
        public List<TableStatusData> tables { get; set; }
        /// <summary>
        /// 是否host
        /// </summary>
        public bool isHost { get; set; }
        /// <summary>
        /// 是否完整数据
        /// </summary>
        public bool isFullData = true;
    }

    /// <summary>
    /// One table's state as reported to the server; tableState is sent as a plain int here, unlike
    /// the enum in the update request.
    /// </summary>
    [Serializable]
    /// <summary>
    /// 桌位状态数据
    /// </summary>
    public class TableStatusData
    {
        /// <summary>
        /// 桌号
        /// </summary>
        public string tableNo { get; set; }

        /// <summary>
        /// 就餐人数
        /// </summary>
        public int peopleCount { get; set; }

        /// <summary>
        /// 桌位状态
        /// </summary>
        public int tableState { get; set; }

        /// <summary>
        /// 账单总额
        /// </summary>
        public decimal totalAmount { get; set; }
    }
}
