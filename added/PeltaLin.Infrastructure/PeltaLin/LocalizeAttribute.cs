using System;

namespace PeltaLin
{
    /// <summary>
    /// Marks a member whose texts are localized (through Localize / LocalizeExtensions).
    /// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Class, Inherited = false)]
    public sealed class LocalizeAttribute : Attribute
    {
    }
}
