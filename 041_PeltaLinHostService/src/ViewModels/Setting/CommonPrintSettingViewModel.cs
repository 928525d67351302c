/*
 * Shows which kitchen-ticket print templates are configured for 58, 80 and 110 mm paper, and
 * offers two commands that run the sync service and then rebuild that summary. The cloud command
 * syncs every SyncGroupType except Hardware, Manual and DatabaseConversionUpdate, and runs the
 * sync inside a modal waiting dialog through LockForWPF. The template command syncs only
 * HardwareModel and Print, and calls the service without that dialog. Both commands create a fresh
 * ProgressStepViewModel, whose ShowProgressStep is the progress callback. Both report the outcome
 * in a message box and refresh TemplateInfo only on success. Constructing an instance also points
 * the static WaitingWorkerThread.LockForWPFFunc hook at this class's LockForWPF.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Threading;
using PeltaLin.UIKit.Controls;
using PosTouch;
using PeltaLin.HostService.Views;
using PeltaLin.UserModule;
using PeltaLin.CEFPlugin;

namespace PeltaLin.HostService.ViewModels.Setting
{
    public class CommonPrintSettingViewModel : Bindable
    {
        public CommonPrintSettingViewModel()
        {
            // Every construction, including the first read of Current, reassigns this process-wide
            // static hook to the dialog-based LockForWPF below.
            WaitingWorkerThread.LockForWPFFunc = LockForWPF;
        }

        private static CommonPrintSettingViewModel current;

        /// <summary>
        /// Creates the shared instance on first access and returns that same instance afterwards.
        /// </summary>
        public static CommonPrintSettingViewModel Current
        {
            get
            {
                if (current == null)
                {
                    current = new CommonPrintSettingViewModel();
                }
                return current;

            }
        }

        public IViewCommand SyncTemplateCommand
        {
            get
            {
                // Each read of the property builds a new ActionCommand; the command ignores its
                // parameter and discards DoSync's bool result.
                return new ActionCommand(
                    obj =>
                    {
                        DoSync();
                    });
            }
        }

        public IViewCommand SyncCommand
        {
            get
            {
                return new ActionCommand(
                    obj =>
                    {
                        DoCloundSync();
                    });
            }
        }

       /// <summary>
       /// Recreated at the start of each sync; its ShowProgressStep method is handed to the sync
       /// service as the progress callback.
       /// </summary>
       public ProgressStepViewModel ProgressStepViewModel { get; private set; }

        private string templateInfo;

        public string TemplateInfo
        {
            get
            {
                return this.templateInfo;
            }
            set
            {
                this.templateInfo = value;
                this.RaiseNotifyPropertyChanged("TemplateInfo");
            }
        }


        /// <summary>
        /// Builds a three-line summary from the kitchen-ticket templates, one line per paper size,
        /// each giving either the template name with a driver or command label, or a not-configured
        /// note.
        /// </summary>
        public void RefreshTemplateInfo()
        {
            IUserOptionRepository repository = ObjectsContainer.GetObject<IUserOptionRepository>(false);

            // A null result is replaced by an empty list, so the FirstOrDefault lookups below
            // return null and every size reports "not configured" instead of throwing.
            IEnumerable<PrintTemplate> templates = repository.GetNewTicketTemplates(PrintTemplateType.KitchenTicket) ?? new List<PrintTemplate>();

            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            sb.AppendLine("厨打模板信息".Localize());
            sb.AppendLine();
            // Only the first template of each size is shown. PrintType Driver gets the driver
            // label, and any other PrintType gets the command label.
            var template = templates.FirstOrDefault(T => T.TemplateSize == PrintTemplateSize.Ticket58);
            if (template != null)
                sb.AppendLine(string.Format("58mm规格： {0}（{1}）".Localize(), template.Name, template.PrintType == PrintPrinterType.Driver ? "驱动".Localize() : "指令".Localize()));
            else
                sb.AppendLine("58mm规格： 未配置新版高级模板".Localize());

            var template1 = templates.FirstOrDefault(T => T.TemplateSize == PrintTemplateSize.Ticket80);
            if (template1 != null)
                sb.AppendLine(string.Format("80mm规格： {0}（{1}）".Localize(), template1.Name, template1.PrintType == PrintPrinterType.Driver ? "驱动".Localize() : "指令".Localize()));
            else
                sb.AppendLine("80mm规格： 未配置新版高级模板".Localize());

            var template2 = templates.FirstOrDefault(T => T.TemplateSize == PrintTemplateSize.Ticket110);
            if (template2 != null)
                sb.AppendLine(string.Format("110mm规格： {0}（{1}）".Localize(), template2.Name, template2.PrintType == PrintPrinterType.Driver ? "驱动".Localize() : "指令".Localize()));
            else
                sb.AppendLine("110mm规格： 未配置新版高级模板".Localize());

            // Assigning through the property raises the change notification that updates the bound
            // text.
            TemplateInfo = sb.ToString();
        }

        /// <summary>
        /// On success returns true and refreshes TemplateInfo; on a false sync result or any
        /// exception returns false and leaves TemplateInfo unchanged.
        /// </summary>
        private bool DoCloundSync()
        {
            string msg = "";

            try
            {
                ProgressStepViewModel = new ProgressStepViewModel();

                Type groupType = typeof(SyncGroupType);

                // Starts from every SyncGroupType name and drops three of them; the remaining
                // names are parsed back to enum values on the next step.
                var groupNames = System.Enum.GetNames(groupType).ToList();
                groupNames.Remove(SyncGroupType.Hardware.ToString("G"));
                groupNames.Remove(SyncGroupType.Manual.ToString("G"));
                groupNames.Remove(SyncGroupType.DatabaseConversionUpdate.ToString("G"));

                var groups = groupNames.Select(o => (SyncGroupType)Enum.Parse(groupType, o)).ToList();
                // The lambda is handed to the waiting dialog; the success branch runs only when
                // LockForWPF returns true, which is the dialog's DialogResult with null counted as
                // false.
                if (WaitingWorkerThread.LockForWPF("正在同步云端数据，请稍等。。。".Localize(), () =>
                {
                    var synServices = ObjectsContainer.GetObject<Domain.Services.ISyncServices>();
                    return synServices.DoUpgradeSyncWithSyncGroupTypes(SecurityContext.Account, groups, ProgressStepViewModel.ShowProgressStep, out msg, true);
                }, 0))
                {
                    MessageBox.OKShow(MainWindowViewModel.Current.Window, "数据同步成功！".Localize(), "提示".Localize(), "确认".Localize());
                }
                else
                {
                    MessageBox.OKShow(MainWindowViewModel.Current.Window, "数据载入异常，请联系我们：请拨打免费电话：4000000000 或者联系客服QQ：800000000！".Localize(), "提示".Localize(), "确认".Localize());
                    return false;
                }
                msg = string.Empty;
                this.RefreshTemplateInfo();
                return true;
            }
            catch (Exception ex)
            {
                // Exceptions are only logged here; unlike a false result, no message box is shown.
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                msg = "全量数据同步异常，请检查网络状态！".Localize();
                return false;
            }

        }


        /// <summary>
        /// Shows WaitingWorkerMainWin modally through ThreadManager.OnUiThread at Background
        /// priority, passing it the action and timeout. Returns whatever the closure had stored in
        /// result by the time OnUiThread returns; a null DialogResult becomes false.
        /// </summary>
        public static bool LockForWPF(string messageText, Func<bool> threadAction, int timeout = 0)
        {
            var result = false;
            ThreadManager.OnUiThread(() =>
            {
                WaitingWorkerMainWin waiter = new WaitingWorkerMainWin();
                waiter.MessageText = messageText;
                waiter.ThreadAction = threadAction;
                waiter.Timeout = timeout;
                result = waiter.ShowDialog() ?? false;
            }, false, System.Windows.Threading.DispatcherPriority.Background);
            return result;
        }

        /// <summary>
        /// Same flow as DoCloundSync but limited to the hardware-model and print-template groups,
        /// and the sync call runs directly rather than behind the waiting dialog.
        /// </summary>
        private bool DoSync()
        {
            string msg = "";
            try
            {
                ProgressStepViewModel = new ProgressStepViewModel();

                Type groupType = typeof(SyncGroupType);

                List<string> groupNames = new List<string>();
                groupNames.Add(SyncGroupType.HardwareModel.ToString("G"));//硬件模型
                groupNames.Add(SyncGroupType.Print.ToString("G"));//打印模板数据

                // Round-trips the two names through Enum.Parse, yielding exactly HardwareModel and
                // Print.
                var groups = groupNames.Select(o => (SyncGroupType)Enum.Parse(groupType, o)).ToList();
                var synServices = ObjectsContainer.GetObject<Domain.Services.ISyncServices>();

                if (synServices.DoUpgradeSyncWithSyncGroupTypes(SecurityContext.Account, groups, ProgressStepViewModel.ShowProgressStep, out msg, true))
                {
                    MessageBox.OKShow(MainWindowViewModel.Current.Window, "数据同步成功！".Localize(), "提示".Localize(), "确认".Localize());
                }
                else
                {
                    MessageBox.OKShow(MainWindowViewModel.Current.Window, "数据载入异常，请联系我们：请拨打免费电话：4000000000 或者联系客服QQ：800000000！".Localize(), "提示".Localize(), "确认".Localize());
                    return false;
                }

                msg = string.Empty;
                this.RefreshTemplateInfo();
                return true;
            }
            catch (Exception ex)
            {
                // A thrown exception is logged and yields false with no message box.
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                msg = "数据同步异常，请检查网络状态！".Localize();
                return false;
            }
        }
    }
}
