namespace cn.dalrerio.peltalin.sync.entity
{
    /// <summary>
    /// Sync entity of 多颜色尺码商品spu图片 (table productSpuImage): its rows arrive with the fields the server sends and are stored under
    /// those names.
    /// </summary>
    public class SyncProductSpuImage : Entity
    {
    }
}
