using System;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 预约单配置桌位的状态
    /// </summary>
    [Serializable]
    public class AppointmentTableStatus
    {
        /// <summary>
        /// 桌位Uid
        /// </summary>
        public long TableUid { get; set; }

        /// <summary>
        /// 有预约则为预约单Uid 否则为0
        /// </summary>
        public long AppointmentUid { get; set; }

        /// <summary>
        /// 预约的时间 用户需要判断是否已过期
        /// </summary>
        public DateTime AppointmentTime { get; set; }
        /// <summary>
        /// 预约是否已经签到
        /// </summary>
        public bool IsCompleted { get; set; }

        /// <summary>
        /// Guest count and contact details are only meaningful when AppointmentUid is non-zero.
        /// </summary>
        public int PeopleCount { get; set; }

        public string CustomerName { get; set; }
        public string CustomerTel { get; set; }
    }
}
