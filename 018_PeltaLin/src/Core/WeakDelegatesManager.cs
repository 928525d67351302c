/*
 * Keeps listeners as DelegateReference entries. Raise first drops the entries whose target equals
 * null, then copies the live targets into a list and calls each one with the given arguments
 * through DynamicInvoke.
 */
using System;
using System.Collections.Generic;
using System.Linq;

// ReSharper disable AnnotateCanBeNullParameter
namespace PeltaLin.Core {
    /// <summary>
    /// 可释放的消息订阅管理器
    /// </summary>
    public class WeakDelegatesManager {

        private readonly List<DelegateReference> _listeners = new List<DelegateReference>();

        /// <summary>
        /// 添加消息监听者
        /// </summary>
        /// <param name="listener">监听action</param>
        public void AddListener(Delegate listener) {
            _listeners.Add(new DelegateReference(listener, false));
        }

        /// <summary>
        /// 移除消息监听者
        /// </summary>
        /// <param name="listener">监听action</param>
        public void RemoveListener(Delegate listener) {
            // Also sweeps out entries whose target is already null.
            _listeners.RemoveAll(reference => reference.TargetEquals(null) || reference.TargetEquals(listener));
        }

        /// <summary>
        /// 消息通知
        /// </summary>
        /// <param name="args">通知传递的参数</param>
        public void Raise(params object[] args) {
            _listeners.RemoveAll(listener => listener.TargetEquals(null));
            // ToList copies the targets, so a handler that adds or removes listeners does not
            // disturb the loop.
            foreach(Delegate handler in _listeners.Select(listener => listener.Target).Where(listener => listener != null).ToList()) {
                // The arguments must fit the handler's parameters, and an exception from one
                // handler stops the remaining ones.
                handler.DynamicInvoke(args);
            }
        }
    }
}
