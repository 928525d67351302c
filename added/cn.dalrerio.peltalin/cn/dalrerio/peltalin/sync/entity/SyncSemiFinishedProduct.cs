namespace cn.dalrerio.peltalin.sync.entity
{
    /// <summary>
    /// Sync entity of 生产制作商品 (table semiFinishedProduct): its rows arrive with the fields the server sends and are stored under
    /// those names.
    /// </summary>
    public class SyncSemiFinishedProduct : Entity
    {
    }
}
