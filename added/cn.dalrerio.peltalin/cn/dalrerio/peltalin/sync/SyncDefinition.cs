using System;
using System.Collections.Generic;

namespace cn.dalrerio.peltalin.sync
{
    /// <summary>
    /// The statements one sync message carries (a pushed change set, or the selects a client sends
    /// to ask for data), with the client version that built it and the row filter of a data package.
    /// </summary>
    [Serializable]
    public class SyncDefinition
    {
        public string version { get; set; }

        public DynamicCondition dynamicCondition { get; set; }

        public IList<SyncDefinitionItem> syncDefinitionItems { get; set; }
    }
}
