/*
 * Shows each notice to the registered message handlers first, then displays it through the message
 * controller. Handlers live in a static list shared by every instance and guarded by one lock.
 * ShowNotice gives the content a snapshot of the handlers, then builds and dispatches the notice
 * outside the lock.
 */
using System.Collections.Generic;
using System.Linq;
using PeltaLin.Domain.Objects;
using PeltaLin.UIKit.Controls;
using PeltaLin.Core;
using PeltaLin.Infrastructure.Data;

namespace PeltaLin.Domain.Services.Implementations
{
    public class NoticeMessageController : INoticeMessageController
    {
        private static readonly object asyncState = new object();
        private static List<INoticeMessageHandler> handlers = new List<INoticeMessageHandler>();

        public void SetHandler(INoticeMessageHandler noticeMessageHandler)
        {
            lock (asyncState)
            {
                // Null handlers are ignored; the same handler can be added twice, and the list is
                // never cleared.
                if (noticeMessageHandler != null)
                    handlers.Add(noticeMessageHandler);
            }
        }

        public void ShowNotice(NoticeMessageContent content)
        {
            if (content == null)
                return;

            lock (asyncState)
            {
                //消息提示之前创建
                foreach (var i in handlers)
                    i.ShowMessageBefore(content);

                // The content gets a copy, so handlers added later do not change this notice.
                content.ProcessMessagesHandlers=handlers.ToArray();
            }

            var noty = content.Build();
            var notificationTypeController= InstanceFactory.Current.GetInstance<IMessageController>(null, false, null);

            // Only in this mode does PlayMessage choose between Notify and OnlyNotify; otherwise
            // Notify is always used.
            if (PosClientContext.IsChineseFood)
            {
                if (content.PlayMessage)
                {
                    notificationTypeController.Notify(noty);
                }
                else
                {
                    notificationTypeController.OnlyNotify(noty);
                }     
            }   
            else
            {
                notificationTypeController.Notify(noty);
            }
        }
    }
}
