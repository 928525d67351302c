/*
 * Settings page that binds to its group config's data and, on Save, writes each printer item of a
 * TicketPrintListSettingViewModel back through IClientPrinterRepository. Init must run before
 * Save, because Save reads the group config that Init stores. Save reports failure through msg and
 * stops at the first printer the repository refuses.
 */
using System;
using System.Windows.Controls;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.UIKit.Controls;
using PeltaLin.UIKit.Util;

namespace PeltaLin.SystemModule.Settings.Config
{
    /// <summary>
    /// 小票打印设置 —— the host's list of ticket printers; Save writes each printer back.
    /// </summary>
    public partial class TicketPrintListSettingView : UserControl, ISettingGroup, ISettingHandler
    {
        private SystemSettingGroupConfig groupConfig;

        public TicketPrintListSettingView()
        {
            InitializeComponent();
        }

        public SystemSettingGroupConfig GroupConfig
        {
            get { return groupConfig; }
        }

        public bool IsValueChanged
        {
            // Always reports no change, whatever the printer items hold.
            get { return false; }
        }

        public nint OwnerWindowHandle
        {
            // Falls back to a zero handle when no window handle is found for this control.
            get { return WindowUtility.GetWindowHandle(this) ?? IntPtr.Zero; }
        }

        public void Init(SystemSettingGroupConfig groupConfig)
        {
            this.groupConfig = groupConfig;
            DataContext = groupConfig.Datas;
        }

        public bool Save(out string msg)
        {
            msg = string.Empty;
            var vm = GroupConfig?.Datas as TicketPrintListSettingViewModel;
            // Nothing to write counts as success: no group config, data of another type, or no
            // item list.
            if (vm?.TicketPrintDeviceItemViewModels == null)
            {
                return true;
            }
            var repository = ObjectsContainer.GetObject<IClientPrinterRepository>();
            foreach (var item in vm.TicketPrintDeviceItemViewModels)
            {
                // Printers before the failing one are already written, and the loop does not undo
                // them.
                if (!repository.UpdateClientPrinter(item.ClientPrinter))
                {
                    msg = "打印机保存失败".Localize("PeltaLin.SystemModule");
                    return false;
                }
            }
            return true;
        }
    }
}
