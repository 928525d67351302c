/*
 * Handles notify messages of type 1000. The message content is parsed as a popup message and added
 * to PopupMessageManager. The bulletin callback is then triggered, and the message type and
 * content are logged.
 */
using Newtonsoft.Json;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data.Log;
using System.Collections.Generic;

namespace PosTouch.Config.SyncFilters
{
    class PopupMessageHandler : INotifySubscriber
    {
        public int type { get { return 1000; } }
        public void Process(FenlaTra.Entity.NotifyMessage message, IEnumerable<SyncContent> syncContents)
        {
            PopupMessage popupMessage = PeltaLin.Infrastructure.Data.JsonHelper.ToObject<PopupMessage>(message.MessageContent);
            PopupMessageManager.AddPopupMessage(popupMessage);

            // When no callback is set, the message is only stored and logged.
            GlobalProperty.SHOWBULLETIN?.Invoke();

            LoggerFactory.GetLogger().Info(string.Format("通知消息: {0}, {1}", message.MessageType, message.MessageContent));
        }
    }
}
