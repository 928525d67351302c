using System;
using cn.dalrerio.peltalin.sync.query;

namespace cn.dalrerio.peltalin.sync
{
    /// <summary>
    /// The server's answer to one select of a SyncDefinition: the entity, whether it ran, and its rows.
    /// </summary>
    [Serializable]
    public class SyncDefinitionItemExecuteResult
    {
        public string entityName { get; set; }

        public bool success { get; set; }

        public string message { get; set; }

        public SelectResult selectResult { get; set; }
    }

    /// <summary>
    /// The answer to a page of a first (full) sync.
    /// </summary>
    [Serializable]
    public class FirstSyncDefinitionItemExecuteResult : SyncDefinitionItemExecuteResult
    {
    }

    /// <summary>
    /// The answer to the download of a data package (the rows of one table changed since a version).
    /// </summary>
    [Serializable]
    public class DataPackageSyncDefinitionItemExecuteResult : SyncDefinitionItemExecuteResult
    {
    }
}
