using System;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 预约单标签
    /// </summary>
    [Serializable]
    public class AppointmentTag
    {
        /// <summary>
        /// 标签Uid
        /// </summary>
        public long userTicketTagUid { get; set; }
        /// <summary>
        /// 标签名称
        /// </summary>
        public string userTicketTagName { get; set; }
    }
}
