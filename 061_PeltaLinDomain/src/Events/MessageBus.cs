/*
 * Keeps a static registry of handlers keyed by MessageBusType and calls them when a message with
 * that key is published. Sub adds a handler to its key's list and creates the list on first use.
 * Pub copies that list and calls each handler in subscription order with the key and the payload.
 * One lock object guards the shared dictionary, but the handlers run outside it, on the thread
 * that called Pub.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Threading;

namespace PeltaLin.Domain.Events
{
    /// <summary>
    /// 消息总线
    /// </summary>
    public class MessageBus
    {
        /// <summary>
        /// Shared by every caller in the application domain, and only read or written under
        /// subItemsSyncState; a key has no entry until its first subscriber arrives.
        /// </summary>
        private static IDictionary<MessageBusType, List<Action<MessageBusType, object>>> subItems = new Dictionary<MessageBusType, List<Action<MessageBusType, object>>>();
        private static object subItemsSyncState = new object();

        /// <summary>
        /// Subs the specified key.
        /// 订阅
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="handler">The handler.</param>
        public static void Sub(MessageBusType key, Action<MessageBusType, object> handler)
        {
            // A null handler is dropped here, so the lists hold no nulls added through Sub.
            if (handler == null)
                return;

            SetSubItems(key, handler);
        }

        /// <summary>
        /// 添加订阅列表
        /// </summary>
        /// <param name="key"></param>
        /// <param name="handler"></param>
        private static void SetSubItems(MessageBusType key, Action<MessageBusType, object> handler)
        {
            lock (subItemsSyncState)
            {
                List<Action<MessageBusType, object>> handlers;
                // A key that is present but mapped to null is treated like a missing key and gets
                // a fresh list.
                if (!subItems.TryGetValue(key, out handlers) || handlers == null)
                {
                    handlers = new List<Action<MessageBusType, object>>();
                    subItems[key] = handlers;
                }
                // Handlers are not de-duplicated: subscribing the same delegate twice makes Pub
                // call it twice.
                handlers.Add(handler);
            }
        }

        /// <summary>
        /// Tries the get sub items.
        /// 获取列表
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="items">The items.</param>
        /// <returns></returns>
        private static bool TryGetSubItems(MessageBusType key, out IEnumerable<Action<MessageBusType, object>> items)
        {
            lock (subItemsSyncState)
            {
                List<Action<MessageBusType, object>> handlers;
                if (subItems.TryGetValue(key, out handlers))
                {
                    // The copy lets handlers run after the lock is released, so a handler that
                    // calls Sub does not change the list being iterated and does not deadlock; it
                    // is only called on later publishes.
                    items = handlers.ToList();
                    return true;
                }
            }

            // A key with no subscribers gives false, and Pub then does nothing.
            items = null;
            return false;
        }

        /// <summary>
        /// Pubs the specified key.
        /// 发布
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="data">The data.</param>
        public static void Pub(MessageBusType key, object data)
        {
            IEnumerable<Action<MessageBusType, object>> items;
            if (TryGetSubItems(key, out items) && items != null)
            { 
                foreach (var handle in items)
                {
                    if (handle == null) continue;
                    // Handlers run one after another on the publishing thread; if one throws, the
                    // exception leaves Pub and the handlers after it are not called for that
                    // message.
                    handle(key, data);
                } 
            }
        }
    }
}
