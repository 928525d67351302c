namespace cn.dalrerio.peltalin.sync.entity
{
    /// <summary>
    /// Base of the sync entities (Sync* classes, one per synced table). Callers derive from it and
    /// use it as a generic constraint; the table name is the entity type's name.
    /// </summary>
    public abstract class Entity
    {
    }
}
