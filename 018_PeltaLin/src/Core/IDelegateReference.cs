/*
 * Exposes the delegate held by a reference through Target.
 */
namespace PeltaLin.Core
{
    using System;
    public interface IDelegateReference
    {
        Delegate Target { get; }
    }
}
