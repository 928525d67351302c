using System;
using System.Collections.Generic;
using PeltaLin.Infrastructure.Data;
using Newtonsoft.Json;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// Attached to records as their origin; cashier, table card and guider identify where the
    /// operation came from.
    /// </summary>
    [Serializable]
    public class Source
    {
        /// <summary>
        /// 收银员UId
        /// </summary>
        public long CashierUId { get; set; }
        /// <summary>
        /// 台卡卡号
        /// </summary>
        public string TableCardNo { get; set; }
        /// <summary>
        /// 台卡名称
        /// </summary>
        public string TableName { get; set; }
        /// <summary>
        /// 台卡号（桌号）
        /// </summary>
        public long MarkNO { get; set; }
        /// <summary>
        /// 其他详细信息
        /// </summary>
        public List<OperateDetailLog> clientOperateDetailLogs { get; set; }
        /// <summary>
        /// 导购员UId
        /// </summary>
        public long? GuiderUid { get; set; }

        public override string ToString()
        {
            // The whole object, including every entry in clientOperateDetailLogs, goes into the
            // JSON text, so a long detail list makes a long string.
            return JsonHelper.ToJson(this);
        }
    }
}
