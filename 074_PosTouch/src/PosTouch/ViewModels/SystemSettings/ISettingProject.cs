using PosTouch.ViewModels.SystemSettings.SettingItems;

namespace PosTouch.ViewModels.SystemSettings
{
    /// <summary>
    /// 系统设置包
    /// 它是设置提供者，主要为设置页面 <see cref="SystemSettingPageViewModel"/> 提供各种设置项
    /// </summary>
    public interface ISettingProject
    {
        /// <summary>
        /// 在设置页面中进行初始化
        /// </summary>
        void InitSettings(SystemSettingPageViewModel page);

        /// <summary>
        /// 创建设置项
        /// </summary>
        SystemSettingItemViewModel CreateSettingItem();

        /// <summary>
        /// 由设置包自己创建设置项
        /// </summary>
        void CreateSettingItems();
    }
}
