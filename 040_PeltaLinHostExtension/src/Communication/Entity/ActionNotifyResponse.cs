/*
 * Extends the business notification with the user id, the sending extension device id, and the
 * action detail items it carries.
 */
using System.Collections.Generic;
using PeltaLin.HostExtension.Services;

namespace PeltaLin.HostExtension.Communication.Entity
{
    public class ActionNotifyResponse : NewNotifyResponse
    {
        /// <summary>
        /// R用户Id
        /// </summary>
        public int UserId { get; set; }

        /// <summary>
        /// 发送分机Id
        /// </summary>
        public string ExtendDeviceId { get; set; }

        /// <summary>
        /// 条目
        /// </summary>
        public IEnumerable<ClientActionDetailItem> ActionDetailItems { get; set; }
    }
}
