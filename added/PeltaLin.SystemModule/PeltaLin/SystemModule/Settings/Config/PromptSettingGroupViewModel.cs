using PeltaLin.Domain.Objects;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.SystemModule.Settings.Config
{
    /// <summary>
    /// 通用设置 —— 提示音设置 (its own group, sort 6, between the ticket and the other settings): the
    /// spoken amount after an Alipay/WeChat payment (SystemSettingKey.AlipayAndWechatSoundPopup,
    /// "1"/"0", read by the shopping cart after the payment).
    /// </summary>
    internal class PromptSettingGroupViewModel
    {
        public PromptSettingGroupViewModel(SystemSettingPageConfig page)
        {
            page.DefaultStyleGroup("提示音设置".Localize("PeltaLin.SystemModule"), "提示音设置", true)
                .SetSort(6)
                .LoadItems(group =>
                {
                    group.AddSettingItem("支付宝/微信收款语音播报".Localize("PeltaLin.SystemModule"), "支付宝/微信收款语音播报")
                        .Switch().DefaultResultBoolToIntHandler(SystemSettingKey.AlipayAndWechatSoundPopup, false, "0");
                });
        }
    }
}
