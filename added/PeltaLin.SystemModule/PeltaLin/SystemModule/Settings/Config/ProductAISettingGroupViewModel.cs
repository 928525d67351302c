using PeltaLin.Domain.Events;
using PeltaLin.Domain.Objects;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.SystemModule.Settings.Config
{
    /// <summary>
    /// AI识别设置 —— AI识别设备设置: how many candidates the product image recognition offers
    /// (SystemSettingKey.AIImageRecognitionTOPNum, "8" by default, read by the AI product mapping).
    /// </summary>
    internal class ProductAISettingGroupViewModel
    {
        public ProductAISettingGroupViewModel(SystemSettingLoadEventArgs args, SystemSettingGroupViewModel groupViewModel)
        {
            groupViewModel.AddSettingItem("识别结果显示数量".Localize("PeltaLin.SystemModule"), "识别结果显示数量")
                .TextBox().DefaultResultStringHandler(SystemSettingKey.AIImageRecognitionTOPNum, "8");
        }
    }
}
