/*
 * Adds a single text box item for the printer IP to the given group view model at construction,
 * and keeps the load arguments.
 */
using PeltaLin.Domain.Events;
using PeltaLin.Domain.Objects;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.SystemModule.Settings.Config
{
    /// <summary>
    /// 主机小票打印设置 —— 连接设置: the host's ticket printer connection (the network printer's
    /// address, SystemSettingKey.TicketPrinterIP).
    /// </summary>
    public class TicketPrintSettingGroupViewModel
    {
        public TicketPrintSettingGroupViewModel(SystemSettingLoadEventArgs args, SystemSettingGroupViewModel groupViewModel)
        {
            Args = args;
            // The item is tied to SystemSettingKey.TicketPrinterIP, with an empty string as its
            // default.
            groupViewModel.AddSettingItem("打印机IP".Localize("PeltaLin.SystemModule"), "打印机IP").TextBox()
                .DefaultResultStringHandler(SystemSettingKey.TicketPrinterIP, "");
        }

        public SystemSettingLoadEventArgs Args { get; private set; }
    }
}
