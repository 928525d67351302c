/*
 * Builds the RFID basket settings group: an on/off switch and a device choice that shows only
 * while the switch is on. Both items write straight to system setting keys through their result
 * handlers.
 */
using System.Collections.Generic;
using PeltaLin.Domain.Objects;
using PeltaLin.UIKit.Controls;
using PeltaLin.UIKit.Controls.Setting;

namespace PeltaLin.SystemModule.Settings.Config
{
    /// <summary>
    /// 其他硬件设置 —— RFID识别 (laundry): the basket reader on (SystemSettingKey.IsUseRFIDBasket) and which
    /// reader (SystemSettingKey.RFIDBasketType: "0" none, "1" RFIDBasket, "2" RFIDSiKe_DRD), as the
    /// system module's ModuleMain reads them when a device event comes.
    /// </summary>
    public class RFIDBasketGroupViewModel : SystemSettingGroupViewModel
    {
        /// <summary>
        /// Supplies the default caption for the parameterless form.
        /// </summary>
        public RFIDBasketGroupViewModel() : this("RFID识别")
        {
        }

        public RFIDBasketGroupViewModel(string caption) : base(caption, true)
        {
            // Kept in a variable so the device item can follow its visibility.
            var useBasket = AddSettingItem("启用识别篮子".Localize("PeltaLin.SystemModule"), "启用识别篮子")
                .Switch().DefaultResultBoolToIntHandler(SystemSettingKey.IsUseRFIDBasket, false, "0");

            // Hidden while the switch is off; the choice is stored as the string "0", "1" or "2",
            // with "0" as the default, and the list lambda builds fresh items each time it is
            // called.
            AddSettingItem("识别篮子设备".Localize("PeltaLin.SystemModule"), "识别篮子设备")
                .VisibilityBy(useBasket)
                .ComboBox<string>(() => new List<SettingComboBoxItemViewModel<string>.ComboBoxItem>
                {
                    new SettingComboBoxItemViewModel<string>.ComboBoxItem { DisplayText = "无".Localize("PeltaLin.SystemModule"), Value = "0" },
                    new SettingComboBoxItemViewModel<string>.ComboBoxItem { DisplayText = "RFIDBasket", Value = "1" },
                    new SettingComboBoxItemViewModel<string>.ComboBoxItem { DisplayText = "RFIDSiKe_DRD", Value = "2" },
                })
                .DefaultResultStringHandler(SystemSettingKey.RFIDBasketType, "0");
        }
    }
}
