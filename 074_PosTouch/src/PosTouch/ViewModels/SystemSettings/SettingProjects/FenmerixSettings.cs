/*
 * Adds one on/off combo-box setting, captioned as showing the camera floating button, stored under
 * SystemSettingKey.EnableStorePunchhole as "0" or "1". CreateSettingItem reads the saved value to
 * preselect an option and registers onSave to write the choice back.
 */
using PeltaLin;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data.Sqlite;
using System;
using System.Linq;

namespace PosTouch.ViewModels.SystemSettings.SettingProjects
{
    public class FenmerixSettings : BaseSettings
    {
        private readonly ISystemSettingRepository systemSettingRepository = ObjectsContainer.GetObject<ISystemSettingRepository>(false);

        public FenmerixSettings() : base()
        {
            this.Caption = "显示摄像头悬浮按钮".Localize();
        }

        public override SystemSettingItemViewModel CreateSettingItem()
        {
            SourceItem[] source = new SourceItem[]
            {
                new SourceItem("关闭", 0),
                new SourceItem("开启", 1),
            };
            // 摄像头悬浮按钮默认关闭，保存为 0/1。
            string savedValue = systemSettingRepository.GetValue(SystemSettingKey.EnableStorePunchhole, "0");
            int value = 0;
            // An unparseable saved value leaves 0, which selects 关闭.
            int.TryParse(savedValue, out value);
            var selected = source.FirstOrDefault(o => o.Value.Equals(value));
            // A number other than 0 or 1, e.g. "5", matches no option and falls back to the first
            // one.
            if (selected == null && source != null && source.Length > 0)
            {
                selected = source.FirstOrDefault();
            }

            var item = SystemSettingItemViewModel.CreateComboBox
            (
                    this.Caption,
                    selected,
                    source,
                    onSave
            );
            this.Settings.Add(item);
            return item;
        }

        private void onSave(ISqliteUnitOfWork work, SystemSettingItemViewModel model)
        {
            // Whatever Convert.ToBoolean reads as true, such as a numeric 1, is saved as "1", and
            // anything else as "0".
            systemSettingRepository.Set(SystemSettingKey.EnableStorePunchhole, Convert.ToBoolean(model.SettingValue) ? "1" : "0");
        }
    }
}
