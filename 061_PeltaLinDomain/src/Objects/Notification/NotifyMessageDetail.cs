/*
 * Extends NotifyMessage with a public list of NotifyData detail entries, which stays null until
 * assigned.
 */
using System.Collections.Generic;

namespace PeltaLin.Domain.Objects.Notification
{
    /// <summary>
    /// 通知详情
    /// </summary>
    public class NotifyMessageDetail : FenlaTra.Entity.NotifyMessage
    {
        public List<NotifyData> DetailData;
    }
}
