namespace PeltaLin.Domain.Objects
{
    //同步入口
    public enum SyncEntry
    {
        /// <summary>
        /// These two entries have no comments. FirstSync starts the commented entries at 2.
        /// </summary>
        SyncPackage = 0,
        SyncProductPack = 1,

        //初始化脚本同步（设置-初始化脚本同步 --菜单入口）
        FirstSync = 2,

        //收银系统升级同步（4.50升级5.0时执行）--后台入口
        UpgradeSync = 3,

        //数据同步（设置-手动数据同步 --菜单入口）
        ManualSync = 4,

        //远程数据协助同步（远程数据管理）
        RemoteSync = 5,
    }
}
