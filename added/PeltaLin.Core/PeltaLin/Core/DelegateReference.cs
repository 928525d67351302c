/*
 * Keeps a subscriber delegate either by a strong reference or only through a weak reference to its
 * target, so that holding it does not keep the target alive. In weak mode only the method and
 * delegate type are stored, and `Target` builds a new delegate from them on every read.
 * `TargetEquals` compares a candidate delegate with the stored parts without building one.
 */
using System;
using System.Reflection;

namespace PeltaLin.Core
{
    /// <summary>
    /// Holds a delegate strongly, or weakly through its target so the subscriber can be collected.
    /// </summary>
    public class DelegateReference : IDelegateReference
    {
        /// <summary>
        /// Set only when the reference is kept alive; the other three fields are then null, which
        /// is why both members check this field first.
        /// </summary>
        private readonly Delegate _delegate;
        private readonly WeakReference _weakReference;
        private readonly MethodInfo _method;
        private readonly Type _delegateType;

        public DelegateReference(Delegate @delegate, bool keepReferenceAlive)
        {
            if (@delegate == null)
                throw new ArgumentNullException(nameof(@delegate));

            if (keepReferenceAlive)
            {
                _delegate = @delegate;
            }
            else
            {
                // Only the target is held weakly; for a static method `Target` is null, so this
                // reference never points anywhere and the static case is handled separately.
                _weakReference = new WeakReference(@delegate.Target);
                _method = @delegate.Method;
                _delegateType = @delegate.GetType();
            }
        }

        public Delegate Target
        {
            get
            {
                if (_delegate != null)
                    return _delegate;
                if (_method.IsStatic)
                    return Delegate.CreateDelegate(_delegateType, null, _method);
                // Reads the target once into a local, so it cannot be collected between the null
                // check and creating the delegate.
                object target = _weakReference.Target;
                return target == null ? null : Delegate.CreateDelegate(_delegateType, target, _method);
            }
        }

        public bool TargetEquals(Delegate @delegate)
        {
            if (_delegate != null)
                return _delegate == @delegate;
            // A null candidate matches only a weak instance subscriber whose target has been
            // collected.
            if (@delegate == null)
                return !_method.IsStatic && !_weakReference.IsAlive;
            return _weakReference.Target == @delegate.Target && Equals(_method, @delegate.Method);
        }
    }
}
