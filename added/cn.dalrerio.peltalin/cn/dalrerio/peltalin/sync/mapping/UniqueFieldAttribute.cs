using System;

namespace cn.dalrerio.peltalin.sync.mapping
{
    /// <summary>
    /// Marks the property a synced entity is matched on (its unique key, e.g. uid).
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
    public class UniqueFieldAttribute : Attribute
    {
    }
}
