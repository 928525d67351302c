using System;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data.Sqlite;
using PosTouch.ViewModels.SystemSettings;

namespace PosTouch.ViewModels.ChineseFoodPage
{
    /// <summary>
    /// The restaurant settings project of the Chinese-food settings page (ChineseFoodSettingViewModel): whether a
    /// table is cleared once its order is paid (SystemSettingKey.ClearPosTable, "1" = clear; the held-order
    /// manager sends it with every confirmed order).
    /// </summary>
    public class CommonSetting : BaseSettings
    {
        private readonly ISystemSettingRepository settingRepository = ObjectsContainer.GetObject<ISystemSettingRepository>();

        public override void CreateSettingItems()
        {
            var source = new[]
            {
                new SourceItem(PeltaLin.LocalizeExtensions.Localize("否"), 0),
                new SourceItem(PeltaLin.LocalizeExtensions.Localize("是"), 1)
            };
            var selected = settingRepository.GetValue(SystemSettingKey.ClearPosTable, "") == "1" ? source[1] : source[0];
            Settings.Add(SystemSettingItemViewModel.CreateComboBox(PeltaLin.LocalizeExtensions.Localize("结账后清台"), selected, source, SaveClearPosTable));
        }

        private void SaveClearPosTable(ISqliteUnitOfWork unitOfWork, SystemSettingItemViewModel model)
        {
            settingRepository.Set(SystemSettingKey.ClearPosTable, Convert.ToString(model.SettingValue));
        }
    }
}
