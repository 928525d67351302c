using System;
using System.Collections.Generic;

namespace PeltaLin.Domain.Objects.JoinOccupiedTable
{
    /// <summary>
    /// 并台操作请求请求数据
    /// </summary>
    [Serializable]
    public class JoinOccupiedTableOperateDto
    {
        /// <summary>
        /// 操作人cashier
        /// </summary>
        public long operateCashierUid { get; set; }
        /// <summary>
        /// 操作时间
        /// </summary>
        public DateTime operateDateTime { get; set; }
        /// <summary>
        /// 操作备注
        /// </summary>
        public string operateRemark { get; set; }
        /// <summary>
        /// 被取消挂单的uid
        /// </summary>
        public long toCancelHangOrderUid { get; set; }
        /// <summary>
        /// 并台后的菜列表
        /// </summary>
        public List<object> occupiedTableAddItems { get; set; }
    }
}
