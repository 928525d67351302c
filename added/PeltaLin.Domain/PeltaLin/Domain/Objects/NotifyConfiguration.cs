using System.Collections.Generic;
using System.Linq;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// The subscribers of pushed sync-centre messages (INotifySubscriber: the modules register
    /// theirs at start-up; SyncClient hands each message to the subscribers of its type, and
    /// StampManage asks the centre for the types that have one). Same registry as
    /// Notification.NotifyConfiguration, for this namespace's INotifySubscriber.
    /// </summary>
    public class NotifyConfiguration
    {
        private static readonly List<INotifySubscriber> subscribers = new List<INotifySubscriber>();

        public static void AddSubscriber(INotifySubscriber subscriber)
        {
            if (subscriber == null)
            {
                return;
            }
            lock (subscribers)
            {
                subscribers.Add(subscriber);
            }
        }

        public static IEnumerable<INotifySubscriber> GetSubscribers(int typeNumber)
        {
            lock (subscribers)
            {
                return subscribers.Where(o => o.type == typeNumber).ToList();
            }
        }

        /// <summary>
        /// The message types that have a subscriber, each once.
        /// </summary>
        public static int[] GetTypeNumbers()
        {
            lock (subscribers)
            {
                return subscribers.Select(o => o.type).Distinct().ToArray();
            }
        }
    }
}
