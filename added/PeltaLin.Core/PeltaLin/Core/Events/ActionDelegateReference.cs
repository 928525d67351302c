using System;

namespace PeltaLin.Core
{
    /// <summary>
    /// Presents a referenced parameterless action as an Action&lt;object&gt;, for subscriptions of
    /// events without payload.
    /// </summary>
    internal class ActionDelegateReference : IDelegateReference
    {
        private readonly DelegateReference _reference;

        public ActionDelegateReference(DelegateReference reference)
        {
            _reference = reference;
        }

        public Delegate Target
        {
            get
            {
                var action = _reference.Target as Action;
                return action == null ? null : new Action<object>(_ => action());
            }
        }

        public bool TargetEquals(Delegate @delegate) => _reference.TargetEquals(@delegate);
    }
}
