using PeltaLin.Domain.Events;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.SystemModule.Settings.Config
{
    /// <summary>
    /// The weighing devices page of the supermarket (称重设备管理): the communication scale group and
    /// the barcode scale groups, which the hardware page leaves out for it.
    /// </summary>
    internal class ScaleSettingGroups
    {
        public ScaleSettingGroups(SystemSettingLoadEventArgs args)
        {
            args.SettingConfig.DefaultStylePage("称重设备管理".Localize("PeltaLin.SystemModule"), "称重设备管理")
                .SetSort(7)
                .LoadGroups(page =>
                {
                    page.DefaultStyleGroup("通讯秤".Localize("PeltaLin.SystemModule"), "通讯秤", true)
                        .SetSort(1)
                        .LoadItems(group =>
                        {
                            new ElectScaleGroupViewModel(group);
                        });

                    new BarcodeScaleGroupViewModel(page, args);
                });
        }
    }
}
