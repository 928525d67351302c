namespace PosTouch.ViewModels.SystemSettings.SettingItems
{
    /// <summary>
    /// Because OrderNumber is a float, a value such as 1.5 can sit between items numbered 1 and 2.
    /// </summary>
    public interface ISettingItem
    {
        /// <summary>
        /// 用户指定的序号
        /// </summary>
        float OrderNumber { get; set; }

        /// <summary>
        /// 系统设置项类型
        /// </summary>
        SettingItemType ItemType { get; }
    }
}
