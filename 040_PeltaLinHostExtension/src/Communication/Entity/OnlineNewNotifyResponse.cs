using System;

namespace PeltaLin.HostExtension.Communication.Entity
{
    /// <summary>
    /// This is an online notification that wraps another notification in Resp, together with its
    /// source user and device.
    /// </summary>
    public class OnlineNewNotifyResponse : NewNotifyResponse
    {
        /// <summary>
        /// 用户Id
        /// </summary>
        public int UserId{ get; set; }

        /// <summary>
        /// 扩展的源头设备Id
        /// </summary>
        public string ExtendDeviceId { get; set; }

        /// <summary>
        /// 业务通知响应
        /// </summary>
        public NewNotifyResponse Resp { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime CreateDateTime { get; set; }
    }
}
