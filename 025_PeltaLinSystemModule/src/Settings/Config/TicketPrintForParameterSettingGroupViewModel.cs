/*
 * Builds the ticket printing parameter group: print width, paper feed lines, receipt and delivery
 * copy counts, feedback printing, pressure-table options and the printer encoding. The constructor
 * records isHostPrint, loads all label printing templates and then adds the items, so the flag is
 * set before LoadSettingItems reads it. Which items appear depends on isHostPrint and on
 * PosClientContext's industry, second industry and IsChineseFood. Each combo takes its options
 * from a private builder that makes a fresh list per call. Most items save through default
 * handlers keyed by SystemSettingKey, while the width and encoding items use save callbacks that
 * also write or report extra data.
 */
using System;
using System.Collections.Generic;
using PeltaLin.Core;
using PeltaLin.Domain.Events;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.UIKit.Controls;
using PeltaLin.UIKit.Controls.Setting;
using PeltaLin.Domain.Repositories;

namespace PeltaLin.SystemModule.Settings.Config
{
    public class TicketPrintForParameterSettingGroupViewModel
    {
        List<LabelPrintingTemplate> _lablePrintingTemplateList = new List<LabelPrintingTemplate>();

        /// <summary>
        /// Resolved once at construction and shared by the width and encoding save callbacks.
        /// </summary>
        ISystemSettingRepository settingRepository = InstanceFactory.Current.GetInstance<ISystemSettingRepository>();
        public TicketPrintForParameterSettingGroupViewModel(SystemSettingGroupViewModel groupViewModel, bool isHostPrint = false)
        {
            // This must come before LoadSettingItems; the auto property defaults to false, which
            // would add the delivery count and pressure-table items.
            this.isHostPrint = isHostPrint;
            var labelPrintingTemplateRepository = ObjectsContainer.GetObject<ILabelPrintingTemplateRepository>();
            _lablePrintingTemplateList = labelPrintingTemplateRepository.GetAllLabelPrintingTemplate();
            LoadSettingItems(groupViewModel);
        }

        bool isHostPrint
        {
            get;
            set;
        }
        void LoadSettingItems(SystemSettingGroupViewModel groupViewModel)
        {
            // When nothing is stored the width reads as 32, which is the 58mm option.
            groupViewModel.AddSettingItem(LocalizeExtensions.Localize("小票打印规格", "PeltaLin.SystemModule"), "小票打印规格").ComboBox<int>(() => GetTicketPrintSizes()).DefaultResultIntHandler(SystemSettingKey.TicketPrintSize, 32).SetSaveChangeCallBack((int data, out string msg) => {

                var UserOptionRepository = ObjectsContainer.GetObject<IUserOptionRepository>();
                var userOption = UserOptionRepository.Get();
                // With no user option, only TicketPrintSize is saved and the template is left as
                // it was.
                if (userOption != null)
                {
                    // Stored widths map to template numbers: 32 gives 58, 48 gives 80, and
                    // anything else, such as 66, gives 110.
                    if (data == 32)
                    {
                        userOption.SelectedTicketPrinterTemplate = 58;
                    }
                    else if (data == 48)
                    {
                        userOption.SelectedTicketPrinterTemplate = 80;
                    }
                    else
                    {
                        userOption.SelectedTicketPrinterTemplate = 110;
                    }
                    // The option is written locally first. The upload then runs on a background
                    // task that the callback does not wait for, so the save returns before the
                    // upload ends.
                    UserOptionRepository.Add(userOption);
                    System.Threading.Tasks.Task.Factory.StartNew(() =>
                    {
                        var configService = ObjectsContainer.GetObject<IUserConfigServices>();
                        configService.SaveUserOption(userOption);
                    });
                }
                settingRepository.Set(SystemSettingKey.TicketPrintSize, data.ToString());
                msg = "";
                // An empty message with true accepts every width choice.
                return true;
            });
            // The default is 0 feed lines; GetGoPagers offers 0 through 10.
            groupViewModel.AddSettingItem(LocalizeExtensions.Localize("小票走纸行数", "PeltaLin.SystemModule"), "小票走纸行数").ComboBox<int>(() => GetGoPagers()).DefaultResultIntHandler(SystemSettingKey.GoPagerNum, 0);
            groupViewModel.AddSettingItem(LocalizeExtensions.Localize("收银小票打印张数", "PeltaLin.SystemModule"), "收银小票打印张数")
                .ComboBox<int>(() => GetPrintNumbers())
                .DefaultResultIntHandler(SystemSettingKey.DefaultPrintNumber, 1);
            // Host printing skips the delivery copy count, and its key keeps whatever value is
            // stored.
            if (!isHostPrint)
                groupViewModel.AddSettingItem(LocalizeExtensions.Localize("配送小票打印张数", "PeltaLin.SystemModule"), "配送小票打印张数")
                    .ComboBox<int>(() => GetPrintNumbers())
                    .DefaultResultIntHandler(SystemSettingKey.SendDefaultPrintNumber, 1);

            groupViewModel.AddSettingItem(LocalizeExtensions.Localize("开启反馈通道打印", "PeltaLin.SystemModule"), "开启反馈通道打印").Remark(LocalizeExtensions.Localize("需后台开通微店", "PeltaLin.SystemModule")).Switch().DefaultResultBoolToIntHandler(SystemSettingKey.OpenFeedback, false);
            // The pressure-table block is skipped for cloud service, convenience store and host
            // printing.
            if (PosClientContext.IndustryVersion != IndustryVersion.云服务 && PosClientContext.IndustryVersion != IndustryVersion.便利店 && !isHostPrint)
            {
                // Smart catering shows a different label, but both labels save to IsPressureTable,
                // which defaults to on.
                var isPressureTable = groupViewModel.AddSettingItem(PosClientContext.IndustryVersion == IndustryVersion.智能餐饮 ? LocalizeExtensions.Localize("挂单打挂单凭证", "PeltaLin.SystemModule") : LocalizeExtensions.Localize("挂单打压桌单", "PeltaLin.SystemModule"), "挂单打压桌单").Switch()
                    .DefaultResultBoolToIntHandler(SystemSettingKey.IsPressureTable, true);
                // EnableBy ties this count to the switch above, so it can only be changed while
                // the switch is on.
                groupViewModel.AddSettingItem(LocalizeExtensions.Localize("压桌单打印单数", "PeltaLin.SystemModule"), "压桌单打印单数").EnableBy(isPressureTable).ComboBox<int>(() => GetPressureNumbers())
                    .DefaultResultIntHandler(SystemSettingKey.PressureCount, 1);

                if (PosClientContext.IndustryVersion == IndustryVersion.大型零售)
                {
                    groupViewModel.AddSettingItem(LocalizeExtensions.Localize("交接班打印小票后是否打开钱箱", "PeltaLin.SystemModule"), "交接班打印小票后是否打开钱箱").Switch()
                        .DefaultResultBoolToIntHandler(SystemSettingKey.IsOpenMoneyBoxWhenAssetPrinted, false, "1");
                }  
                // The host-prints-branch-table switch is added only for non-Chinese-food setups
                // that also passed the outer test.
                if (!PosClientContext.IsChineseFood)
                {
                    var PrintHostPressTable = groupViewModel.AddSettingItem(LocalizeExtensions.Localize("总机打印分机压桌单", "PeltaLin.SystemModule"), "总机打印分机压桌单").Switch()
                .DefaultResultBoolToIntHandler(SystemSettingKey.PrintHostPressTable, false);
                }
            }
            // The printer encoding box is hidden for cloud service, smart catering, torrato and the
            // 集团现制 second industry.
            if (PosClientContext.IndustryVersion != IndustryVersion.云服务 && PosClientContext.IndustryVersion != IndustryVersion.智能餐饮 && PosClientContext.IndustryVersion != IndustryVersion.torrato && PosClientContext.SecondIndustryVersion != SecondIndustryVersion.集团现制)
            {
                groupViewModel.AddSettingItem(LocalizeExtensions.Localize("票据打印机编码", "PeltaLin.SystemModule"), "票据打印机编码").TextBox(() =>
                {
                    // When nothing is stored, the box shows the BodyName of the platform default
                    // encoding.
                    return settingRepository.GetValue(SystemSettingKey.TicketPrinterEncoding, System.Text.Encoding.Default.BodyName);
                })
                    .SetSaveChangeCallBack((string client, out string msg) => {
                        msg = string.Empty;
                        // The comparison reads the stored value with a "" default, so a first save
                        // of any nonblank name is reported even if it equals the displayed
                        // default.
                        if (client.Trim() != settingRepository.GetValue(SystemSettingKey.TicketPrinterEncoding, "").Trim())
                        {
                            var describe = string.Format("systemsetting.{0}={1}", SystemSettingKey.TicketPrinterEncoding.ToString(), client);
                            Domain.Services.DataReportServicesFactory.DataReportService.ReportValue(DataReportKey.ModifySysSetting, describe);
                        }
                        // The untrimmed text is stored, although the change test compared trimmed
                        // values.
                        settingRepository.Set(SystemSettingKey.TicketPrinterEncoding, client);
                        return true;
                    });
            }
        }

        /// <summary>
        /// Three options, 1 to 3, each shown as the number followed by the localized 单, e.g. "2单".
        /// </summary>
        private List<SettingComboBoxItemViewModel<int>.ComboBoxItem> GetPressureNumbers()
        {
            List<SettingComboBoxItemViewModel<int>.ComboBoxItem> list = new List<SettingComboBoxItemViewModel<int>.ComboBoxItem>();

            for (int i = 1; i <= 3; i++)
            {
                SettingComboBoxItemViewModel<int>.ComboBoxItem item = new SettingComboBoxItemViewModel<int>.ComboBoxItem()
                {
                    DisplayText = i.ToString() + LocalizeExtensions.Localize("单", "PeltaLin.SystemModule"),
                    Value = i
                };
                list.Add(item);
            }
            return list;
        }

        private List<SettingComboBoxItemViewModel<int>.ComboBoxItem> GetPrintNumbers()
        {
            List<SettingComboBoxItemViewModel<int>.ComboBoxItem> list = new List<SettingComboBoxItemViewModel<int>.ComboBoxItem>();

            // The same 1 to 3 range serves both the receipt and the delivery copy counts, with 张
            // as the unit.
            for (int i = 1; i <= 3; i++)
            {
                SettingComboBoxItemViewModel<int>.ComboBoxItem item = new SettingComboBoxItemViewModel<int>.ComboBoxItem()
                {
                    DisplayText = i.ToString() + LocalizeExtensions.Localize("张", "PeltaLin.SystemModule"),
                    Value = i
                };
                list.Add(item);
            }
            return list;
        }
        private List<SettingComboBoxItemViewModel<int>.ComboBoxItem> GetGoPagers()
        {
            List<SettingComboBoxItemViewModel<int>.ComboBoxItem> list = new List<SettingComboBoxItemViewModel<int>.ComboBoxItem>();

            // Eleven options, 0 through 10, so a zero feed can be chosen, shown as "0行".
            for (int i = 0; i <= 10; i++)
            {
                SettingComboBoxItemViewModel<int>.ComboBoxItem item = new SettingComboBoxItemViewModel<int>.ComboBoxItem()
                {
                    DisplayText = i.ToString() + LocalizeExtensions.Localize("行", "PeltaLin.SystemModule"),
                    Value = i
                };
                list.Add(item);
            }
            return list;
        }
        /// <summary>
        /// Display width maps to characters per line: 58mm is 32 and 80mm is 48. The 110mm option
        /// (66) is left out for torrato; if a saved 66 has no matching option, the combo may show
        /// nothing.
        /// </summary>
        private List<SettingComboBoxItemViewModel<int>.ComboBoxItem> GetTicketPrintSizes()
        {
            List<SettingComboBoxItemViewModel<int>.ComboBoxItem> list = new List<SettingComboBoxItemViewModel<int>.ComboBoxItem>();
            // If building an item throws, the error is logged without waiting. The options added
            // so far are still returned, so the combo may list fewer widths.
            try
            {
                SettingComboBoxItemViewModel<int>.ComboBoxItem item = new SettingComboBoxItemViewModel<int>.ComboBoxItem()
                {
                    DisplayText = "58mm",
                    Value = 32
                };
                list.Add(item);

                item = new SettingComboBoxItemViewModel<int>.ComboBoxItem()
                {
                    DisplayText = "80mm",
                    Value = 48
                };
                list.Add(item);

                // For torrato only the 58mm and 80mm widths are offered.
                if (PosClientContext.IndustryVersion != IndustryVersion.torrato)
                {
                    item = new SettingComboBoxItemViewModel<int>.ComboBoxItem()
                    {
                        DisplayText = "110mm",
                        Value = 66
                    };
                    list.Add(item);
                }

            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
            }
            return list;
        }
    }
}
