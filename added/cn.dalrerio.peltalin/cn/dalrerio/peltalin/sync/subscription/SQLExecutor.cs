namespace cn.dalrerio.peltalin.sync.subscription
{
    /// <summary>
    /// The other half of the executor: before each statement the library tells the executor the
    /// mapping and the sync statement it comes from, so the executor can report results by table.
    /// </summary>
    public partial interface SQLExecutor
    {
        void setMapping(Mapping mapping);

        void setSyncDefinitionItem(SyncDefinition syncDefinition, SyncDefinitionItem syncDefinitionItem);
    }
}
