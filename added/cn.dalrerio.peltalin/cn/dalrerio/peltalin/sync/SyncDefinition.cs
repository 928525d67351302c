using System;
using System.Collections.Generic;

namespace cn.dalrerio.peltalin.sync
{
    /// <summary>
    /// The changes one sync message carries.
    /// </summary>
    [Serializable]
    public class SyncDefinition
    {
        public IList<SyncDefinitionItem> syncDefinitionItems { get; set; }
    }
}
