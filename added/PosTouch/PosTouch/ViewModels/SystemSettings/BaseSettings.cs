using System.Collections.ObjectModel;

namespace PosTouch.ViewModels.SystemSettings
{
    /// <summary>
    /// A settings project (ISettingProject) of a settings page: its caption and its rows. A project either builds
    /// one row (CreateSettingItem, FenmerixSettings) or all of its rows (CreateSettingItems, the add-inventory and
    /// Chinese-food CommonSetting); by default CreateSettingItems builds the one row.
    /// </summary>
    public abstract class BaseSettings : ISettingProject
    {
        protected BaseSettings()
        {
            Settings = new ObservableCollection<SystemSettingItemViewModel>();
        }

        public string Caption { get; set; }

        public ObservableCollection<SystemSettingItemViewModel> Settings { get; private set; }

        public SystemSettingPageViewModel Page { get; private set; }

        public virtual void InitSettings(SystemSettingPageViewModel page)
        {
            Page = page;
        }

        public virtual SystemSettingItemViewModel CreateSettingItem()
        {
            return null;
        }

        public virtual void CreateSettingItems()
        {
            CreateSettingItem();
        }
    }
}
