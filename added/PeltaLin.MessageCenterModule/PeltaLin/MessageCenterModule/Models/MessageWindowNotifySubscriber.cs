using System.Collections.Generic;
using FenlaTra.Entity;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.UIKit;

namespace PeltaLin.MessageCenterModule.Models
{
    /// <summary>
    /// Receives the pushed message-window notices: the content is a service reminder (the same
    /// entity the reminder list holds), whose page is opened over the main window as the message
    /// centre opens a reminder's page.
    /// </summary>
    internal class MessageWindowNotifySubscriber : INotifySubscriber
    {
        /// <summary>
        /// The push message type of the message-window notice. No part names its number; this one
        /// is taken from the message centre's range and must match what the sync centre sends.
        /// </summary>
        public const int MessageWindowNotifyType = 38501;

        public int type => MessageWindowNotifyType;

        public void Process(NotifyMessage message, IEnumerable<SyncContent> syncContents)
        {
            var reminder = string.IsNullOrEmpty(message?.MessageContent) ? null : JsonHelper.ToObject<ServiceReminderMessage>(message.MessageContent);
            if (reminder == null || string.IsNullOrEmpty(reminder.url))
            {
                LoggerFactory.GetLogger().Info(string.Format("消息窗口通知无页面: {0}", message?.MessageContent));
                return;
            }
            PeltalinApplication.BeginInvoke(() => MessageCenterController.OpenBrowser(reminder, MenuRegisterManager.GetOwnerHandle()));
        }
    }
}
