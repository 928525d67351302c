/*
 * Subscribes to notifications of type 141. Process acts only on NotifyMessageDetail messages,
 * iterating their DetailData entries, and leaves syncContents and every other message kind
 * untouched.
 */
using System.Collections.Generic;
using PosTouch.ViewModels;
using PeltaLin.Domain.Objects;

namespace PosTouch.Config.SyncFilters
{
    class BeverageDepositTakeOutRemindNotifySubscriber : PeltaLin.Domain.Objects.INotifySubscriber
    {
        public int type { get { return 141; } }

        public void Process(FenlaTra.Entity.NotifyMessage message, IEnumerable<SyncContent> syncContents)
        {
            if (message is NotifyMessageDetail notification)
            {
                foreach (var data in notification.DetailData)
                {
                }
            }
        }
    }
}
