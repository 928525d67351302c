
/*
 * Adds the guide (salesperson) prompt settings to a settings group as soon as the object is built.
 * The per-item prompt appears only for some industries. The whole-bill prompt is always added: for
 * leisure it is labelled as a commission reminder and defaults to "1", and for every other
 * industry it defaults to "0". Two more switches appear only when the client itself runs as KTV.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Events;
using PeltaLin.UIKit.Controls;
using PeltaLin.UIKit.Controls.Setting;
using PeltaLin.Domain.Objects;

namespace PeltaLin.SystemModule.Settings.Config
{
    public class GuiderSettingGroupViewModel
    {
        /// <summary>
        /// May be null, in which case every industry test below is false.
        /// </summary>
        private SystemSettingLoadEventArgs loadEventArgs;

        public GuiderSettingGroupViewModel(SystemSettingLoadEventArgs loadEventArgs, SystemSettingGroupViewModel groupViewModel)
        {
            this.loadEventArgs = loadEventArgs;

            LoadSettingItems(groupViewModel);
        }

        private void LoadSettingItems(SystemSettingGroupViewModel groupViewModel)
        {
            // Supermarket and food are matched on the main industry, and Chinese food on the
            // second industry. Any one of them is enough to add the per-item prompt.
            if (loadEventArgs?.RequestIndustry == IndustryVersion.Supermarket ||
                loadEventArgs?.RequestIndustry == IndustryVersion.Food || loadEventArgs?.RequestSecondIndustry == SecondIndustryVersion.ChineseFood)
            {
                //开启单品导购提醒
                groupViewModel.AddSettingItem("单品导购提醒".Localize(), "单品导购提醒".Localize())
                    .Switch()
                    .DefaultResultBoolToIntHandler(SystemSettingKey.IsPromptGuiderForItem);

            }
            //开启整单导购提醒
            groupViewModel.AddSettingItem(loadEventArgs?.RequestIndustry == IndustryVersion.Leisure ? "是否开启提成提醒".Localize() : "整单导购员提醒".Localize(), "整单导购员提醒".Localize()).Switch()
               .DefaultResultBoolToIntHandler(SystemSettingKey.IsPromptGuider,
               default(bool), loadEventArgs?.RequestIndustry == IndustryVersion.Leisure ? "1" : "0");


            // This test reads PosClientContext, not the requested industry, so the KTV switches
            // follow the running client.
            if (PosClientContext.IndustryVersion == IndustryVersion.KTV)
            {
                groupViewModel.AddSettingItem("整单导购员默认为开台员工".Localize(), "整单导购员默认为开台员工".Localize()).Switch()
              .DefaultResultBoolToIntHandler(SystemSettingKey.AutoSelectSalesmanForWholeBillGuide);

                groupViewModel.AddSettingItem("点餐界面显示设置单品导购".Localize(), "点餐界面显示设置单品导购".Localize()).Switch()
              .DefaultResultBoolToIntHandler(SystemSettingKey.IsOrderFormSaleSalemanButtonVisble);

            }
        }
    }
}
