using System;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 预约单的桌子信息
    /// </summary>
    [Serializable]
    public class AppointmentTable
    {
        /// <summary>
        /// 桌子的编号
        /// </summary>
        public long restauranttableId { get; set; }
        /// <summary>
        /// 桌子编码
        /// </summary>
        public string restauranttableNumber { get; set; }
        /// <summary>
        /// 桌名
        /// </summary>
        public string restauranttableName { get; set; }
    }
}
