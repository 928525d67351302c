namespace cn.dalrerio.peltalin.sync.entity
{
    /// <summary>
    /// Sync entity of 宠物类型 (table petType): its rows arrive with the fields the server sends and are stored under
    /// those names.
    /// </summary>
    public class SyncPetType : Entity
    {
    }
}
