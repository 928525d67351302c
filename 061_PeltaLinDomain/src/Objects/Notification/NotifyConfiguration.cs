/*
 * Holds a process-wide registry of notification subscribers, guarded by a lock on the list itself.
 * Subscribers are added and never removed. Lookups by type number return a fresh copy, so callers
 * can iterate without holding the lock.
 */
using System.Collections.Generic;
using System.Linq;
using PeltaLin.Domain.Objects.Notification.NotifyFilters;

namespace PeltaLin.Domain.Objects.Notification
{
    /// <summary>
    /// 通知配置
    /// </summary>
    public class NotifyConfiguration
    {
        private static readonly List<INotifySubscriber> subscribers = new List<INotifySubscriber>();

        /// <summary>
        /// 添加订阅者
        /// </summary>
        public static void AddSubscriber(INotifySubscriber subscriber)
        {
            // Null subscribers are ignored. Duplicates are not checked, so adding one instance
            // twice makes it appear twice in every matching lookup.
            if (subscriber == null)
            {
                return;
            }
            lock (subscribers)
            {
                subscribers.Add(subscriber);
            }
        }
                /// <summary>
        /// 获取所有订阅
        /// </summary>
        public static IEnumerable<INotifySubscriber> GetSubscribers(int typeNumber)
        {
            List<INotifySubscriber> subscriberList = null;
            lock (subscribers)
            {
                // ToList copies the matches inside the lock, so later additions cannot change a
                // list already returned.
                subscriberList = subscribers.Where(o => o.type == typeNumber).ToList();
            }
            return subscriberList;
        }
    }
}
