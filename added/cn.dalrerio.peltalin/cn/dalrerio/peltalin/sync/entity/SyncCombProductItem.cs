namespace cn.dalrerio.peltalin.sync.entity
{
    /// <summary>
    /// Sync entity of 混售、捆绑商品关联表 (table combProductItem): its rows arrive with the fields the server sends and are stored under
    /// those names.
    /// </summary>
    public class SyncCombProductItem : Entity
    {
    }
}
