/*
 * Identifies one subscription by a random Guid, so equality and hashing compare Guids rather than
 * references, and tokens work as dictionary keys. Dispose runs the unsubscribe callback once and
 * then forgets it, so later calls do nothing.
 */
using System;

namespace PeltaLin.Core {
    /// <summary>
    /// 消息订阅token
    /// </summary>
    public class SubscriptionToken : IEquatable<SubscriptionToken>, IDisposable {

        private readonly Guid _token;

        private Action<SubscriptionToken> _unsubscribeAction;

        /// <summary>
        /// 订阅token
        /// </summary>
        /// <param name="unsubscribeAction">取消订阅动作</param>
        public SubscriptionToken(Action<SubscriptionToken> unsubscribeAction) {
            _unsubscribeAction = unsubscribeAction;
            _token = Guid.NewGuid();
        }

        /// <summary>
        /// 是否相等
        /// </summary>
        /// <param name="other"></param>
        /// <returns></returns>
        public bool Equals(SubscriptionToken other) {
            if(other == null)
                return false;
            // Object.Equals on the boxed Guids compares their values.
            return Equals(_token, other._token);
        }

        public override bool Equals(object obj) {
            if(ReferenceEquals(this, obj))
                return true;

            return Equals(obj as SubscriptionToken);
        }

        public override int GetHashCode() {
            return _token.GetHashCode();
        }

        /// <summary>
        /// 取消消息订阅通知
        /// </summary>
        public virtual void Dispose() {
            if(_unsubscribeAction != null) {
                _unsubscribeAction(this);
                // Cleared after the call, so a second Dispose does not unsubscribe again.
                _unsubscribeAction = null;
            }
            GC.SuppressFinalize(this);
        }
    }
}
