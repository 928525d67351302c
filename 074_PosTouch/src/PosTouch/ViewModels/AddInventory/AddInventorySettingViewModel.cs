/*
 * Builds the stock-entry settings page. The view model creates a SystemSettingPageViewModel and
 * asks it to create a CommonSetting, whose CreateSettingItems reads the stored print-label choice
 * and adds one combo-box item to its Settings list. When that item is saved, the string form of
 * its SettingValue is written back under the AddInventoryPrintLabel key, the same key the combo
 * box reads its starting value from.
 */
using PosTouch.ViewModels.SystemSettings;
using PosTouch.ViewModels.SystemSettings.SettingProjects;
using PosTouch.Views.Pages;
using System;

namespace PosTouch.ViewModels.AddInventory
{
    public class AddInventorySettingViewModel : BaseWinFormViewModel<AddInventorySettingViewModel>
    {
        private SystemSettingPageViewModel systemSettingPageViewModel;

        public AddInventorySettingViewModel()
        { 
            // Assigning through the property rather than the field raises the change notice before
            // the settings are created on the new page model.
            SystemSettingPageViewModel = new SystemSettingPageViewModel();
            SystemSettingPageViewModel.CreateSettings<CommonSetting>(this.SystemSettingPageViewModel);
        }

        /// <summary>
        /// 系统设置
        /// </summary>
        public SystemSettingPageViewModel SystemSettingPageViewModel
        {
            get { return systemSettingPageViewModel; }
            set
            {
                systemSettingPageViewModel = value;
                NotifyPropertyChanged(T => T.SystemSettingPageViewModel);
            }
        }
    }

    public class CommonSetting : BaseSettings
    {
        /// <summary>
        /// The repository is fetched from the object container when each CommonSetting is
        /// constructed, and both reading and saving go through it.
        /// </summary>
        private PeltaLin.Domain.Repositories.ISystemSettingRepository settingRepository = PeltaLin.Infrastructure.ObjectsContainer.GetObject<PeltaLin.Domain.Repositories.ISystemSettingRepository>();

        /// <summary>
        /// 打印标签
        /// </summary>
        private SystemSettingItemViewModel printLabelSetting { get; set; }

        /// <summary>
        /// 配置转换用
        /// </summary>
        /// <param name="model"></param>
        private void ChangePrintLabel(PosTouch.ViewModels.SystemSettings.SystemSettingItemViewModel model)
        {

        }

        /// <summary>
        /// 保存打印标签设置
        /// </summary>
        /// <param name="model"></param>
        private void SavePrintLabelSetting(PeltaLin.Infrastructure.Data.Sqlite.ISqliteUnitOfWork unitofwork, SystemSettingItemViewModel model)
        {
            // Writes under the same key that CreateSettingItems reads, so the next time the page
            // is built it opens on the saved choice.
            settingRepository.Set(PeltaLin.Domain.Objects.SystemSettingKey.AddInventoryPrintLabel, Convert.ToString(model.SettingValue));
        }

        /// <summary>
        /// 创建设置内容
        /// </summary>
        public override void CreateSettingItems()
        { 
            // Each option's position in the array equals its numeric value (0 to 5); the lookup
            // below depends on that, as it indexes the array with the stored number.
            SourceItem[] printLabelTypeSource = new SourceItem[] {
                new SourceItem(PeltaLin.LocalizeExtensions.Localize("不打印标签"),0),
                new SourceItem(PeltaLin.LocalizeExtensions.Localize("按进货量打印标签"),1),
                new SourceItem(PeltaLin.LocalizeExtensions.Localize("按库存量打印标签"),2),
                new SourceItem(PeltaLin.LocalizeExtensions.Localize("统一打印1份标签"),3),
                new SourceItem(PeltaLin.LocalizeExtensions.Localize("统一打印2份标签"),4),
                new SourceItem(PeltaLin.LocalizeExtensions.Localize("统一打印3份标签"),5)
            };
            int valueType = 0;
            // With no stored value the default "1" is used, selecting index 1; if the stored text
            // does not parse, TryParse leaves valueType at 0 and the first option is used. A
            // stored "3" selects index 3. The stored number must lie between 0 and 5, since it
            // indexes the six-item array directly.
            int.TryParse(settingRepository.GetValue(PeltaLin.Domain.Objects.SystemSettingKey.AddInventoryPrintLabel, "1"), out valueType);
            SourceItem valueSource = printLabelTypeSource[valueType];
            // Creates the combo box with its label, the current item, the full option list, the
            // save and change callbacks, a width of 200 and a style with a top border only.
            printLabelSetting = SystemSettingItemViewModel.CreateComboBox(PeltaLin.LocalizeExtensions.Localize("打印标签"), valueSource, printLabelTypeSource, SavePrintLabelSetting, null, ChangePrintLabel, 200, new SystemSettingItemStyle() { Border = new System.Windows.Thickness(0, 1, 0, 0), Width = 200 });
            this.Settings.Add(printLabelSetting);
        }
    }
}
