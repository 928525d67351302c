/*
 * Maps type and subtype keys to lists of message handlers, with every access behind one lock.
 * GetHandlers returns the exact-key handlers when there are any, and otherwise those under the
 * type with an empty subtype. It never returns both sets, and it always returns a fresh list.
 */
using System.Collections.Generic;
using PeltaLin.MsgFramework.Core.Interfaces;
using PeltaLin.MsgFramework.Core.Models;
using PeltaLin.UIKit;

namespace PeltaLin.MsgFramework.Core.Services
{
    /// <summary>
    /// 处理器注册表实现。
    /// </summary>
    public class HandlerRegistry
    {
        /// <summary>
        /// 注册消息处理器。
        /// </summary>
        /// <param name="type">消息类型</param>
        /// <param name="subType">消息子类型</param>
        /// <param name="handler">消息处理器</param>
        public void Register(string type, string subType, IMessageHandler handler)
        {
            lock (_syncRoot)
            {
                var key = new MessageKey(type, subType);
                if (!_handlers.TryGetValue(key, out var list))
                {
                    list = new List<IMessageHandler>();
                    _handlers[key] = list;
                }

                // The same handler may be added twice under one key, and it then appears twice in
                // lookups.
                list.Add(handler);
            }
        }

        /// <summary>
        /// 注销消息处理器。
        /// </summary>
        /// <param name="type">消息类型</param>
        /// <param name="subType">消息子类型</param>
        /// <param name="handler">消息处理器</param>
        public void Unregister(string type, string subType, IMessageHandler handler)
        {
            lock (_syncRoot)
            {
                var key = new MessageKey(type, subType);
                if (_handlers.TryGetValue(key, out var list))
                {
                    // List.Remove drops only the first occurrence, so a handler registered twice
                    // needs two calls to remove it.
                    list.Remove(handler);
                    if (list.Count == 0)
                    {
                        // Dropping emptied lists keeps the dictionary limited to keys that still
                        // have handlers.
                        _handlers.Remove(key);
                    }
                }
            }
        }

        /// <summary>
        /// 根据消息获取所有匹配的处理器。
        /// 先精确匹配 (Type + SubType)，再匹配 (Type + 空)。
        /// </summary>
        /// <param name="message">消息</param>
        /// <returns>处理器列表</returns>
        public IList<IMessageHandler> GetHandlers(Message message)
        {
            lock (_syncRoot)
            {
                // 1. 精确匹配 (Type + SubType)
                var exactKey = new MessageKey(message.Type, message.SubType);
                // Exact handlers shadow type-level ones. For type A and subtype X, with handlers
                // under both (A, X) and (A, empty), only the (A, X) handlers are returned.
                if (_handlers.TryGetValue(exactKey, out var exactHandlers) && exactHandlers != null && exactHandlers.Any())
                {
                    // A copy, so callers can iterate over it outside the lock while other code
                    // registers or unregisters handlers.
                    return new List<IMessageHandler>(exactHandlers);
                }

                // 2. 仅类型匹配 (Type + 空)
                var typeKey = new MessageKey(message.Type, string.Empty);
                if (_handlers.TryGetValue(typeKey, out var typeHandlers) && typeHandlers != null && typeHandlers.Any())
                {
                    return new List<IMessageHandler>(typeHandlers);
                }

                // No match gives an empty list, never null.
                return new List<IMessageHandler>();
            }
        }

        private readonly Dictionary<MessageKey, List<IMessageHandler>> _handlers = new Dictionary<MessageKey, List<IMessageHandler>>();
        private readonly object _syncRoot = new object();
    }
}
