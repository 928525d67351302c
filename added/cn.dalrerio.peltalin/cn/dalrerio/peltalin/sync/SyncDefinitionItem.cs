using System;

namespace cn.dalrerio.peltalin.sync
{
    /// <summary>
    /// One change in a sync message: the action (insert, update, delete) on an entity.
    /// </summary>
    [Serializable]
    public class SyncDefinitionItem
    {
        public string actionName { get; set; }
        public string entityName { get; set; }
    }
}
