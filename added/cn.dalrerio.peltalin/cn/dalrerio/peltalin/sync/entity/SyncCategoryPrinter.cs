namespace cn.dalrerio.peltalin.sync.entity
{
    /// <summary>
    /// Sync entity of 商品分类默认厨打设备设置 (table categoryPrinter): its rows arrive with the fields the server sends and are stored under
    /// those names.
    /// </summary>
    public class SyncCategoryPrinter : Entity
    {
    }
}
