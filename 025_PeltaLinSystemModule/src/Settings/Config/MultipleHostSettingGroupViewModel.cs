/*
 * Builds the host and branch network settings group and handles its buttons. The constructor
 * stores the load arguments and adds items to the passed group straight away; which items appear
 * depends only on whether the requesting industry is the PC client. Outside the PC client, the
 * branch switch, the host IP box and the 自动匹配 button share state through the text and
 * multipleHostItem fields and newIp. The IP box's change callback fills newIp, and OnMatching
 * reads it. Inside the PC client, the group offers a branch name box, an offline switch, and
 * buttons that raise HostClientEvent actions or open dialog pages.
 */
using PeltaLin.Domain.Events;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.UIKit.Controls;
using PeltaLin.UIKit.Controls.Setting;
using System;
using System.Threading;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using System.Text.RegularExpressions;
using PosTouch;
using PeltaLin.Core;
using DataReportServicesFactory = PeltaLin.Domain.Services.DataReportServicesFactory;

namespace PeltaLin.SystemModule.Settings.Config
{
    /// <summary>
    /// 主副设备ip网络设置
    /// </summary>
    public class MultipleHostSettingGroupViewModel
    {
        /// <summary>
        /// Kept for later use: RequestIndustry picks the item set, and GetWindowOwner parents every
        /// message box and dialog this class opens.
        /// </summary>
        private SystemSettingLoadEventArgs loadEventArgs;
        /// <summary>
        /// The host IP box, assigned inside the LoadChildren callback. SetChange writes through it
        /// to replace the shown address.
        /// </summary>
        private SettingItemViewModel<string> text;
        /// <summary>
        /// Stays null in the PC client branch. OnMatching's null-conditional check then treats the
        /// switch as off.
        /// </summary>
        private SettingItemViewModel<bool> multipleHostItem;
        /// <summary>
        /// Resolved once through InstanceFactory and used by the branch name box. OnMatching
        /// resolves its own repository through ObjectsContainer instead.
        /// </summary>
        private ISystemSettingRepository systemSettingRepository = InstanceFactory.Current.GetInstance<ISystemSettingRepository>();
        /// <summary>
        /// Set only by SetIP, so it stays null until the user edits the host IP during this
        /// session. While it is null, the host-side branch of OnMatching does nothing.
        /// </summary>
        private string newIp;

        public MultipleHostSettingGroupViewModel(SystemSettingLoadEventArgs loadEventArgs, SystemSettingGroupViewModel groupViewModel)
        {
            this.loadEventArgs = loadEventArgs;
            LoadSettingItems(groupViewModel);
        }

        private void LoadSettingItems(SystemSettingGroupViewModel groupViewModel)
        {
            // This test and the next one are complements, so exactly one of the two item sets is
            // added.
            if (loadEventArgs.RequestIndustry != IndustryVersion.PC客户端)
            {
                multipleHostItem = groupViewModel.AddSettingItem(LocalizeExtensions.Localize("开启分机", "PeltaLin.SystemModule"), "开启分机").Switch().DefaultResultBoolToIntHandler(SystemSettingKey.IsExtension, false).SetValueChangeCallBack(SetChange);
                var loaclDeviceServices = ObjectsContainer.GetObject<ILocalDeviceServices>();
                string ip;
                // The bool result is not checked here, unlike in SetChange. The ip it yields
                // becomes the host IP box default when no value is stored.
                loaclDeviceServices.GetLocalIP(out ip);
                groupViewModel.AddSettingItem(LocalizeExtensions.Localize("主机ip地址", "PeltaLin.SystemModule"), "主机ip地址").LoadChildren(item =>
                {
                    text = item.TextBox()
                        .DefaultResultStringHandler(SystemSettingKey.AccessHostIPInExtension, ip)
                        .SetValueChangeCallBack(SetIP);
                    var matchButton = item.Button(LocalizeExtensions.Localize("自动匹配", "PeltaLin.SystemModule"), OnMatching);
                    text.EnableTo(matchButton, o => Regex.IsMatch(o, @"((?:(?:25[0-5]|2[0-4]\d|[01]?\d?\d)\.){3}(?:25[0-5]|2[0-4]\d|[01]?\d?\d))"));
                });
                groupViewModel.AddSettingItem(LocalizeExtensions.Localize("主机通讯加密", "PeltaLin.SystemModule"), "主机通讯加密").Switch().DefaultResultBoolToIntHandler(SystemSettingKey.IsEncryptionMultipleHostConnect, false);
            }
            if (loadEventArgs.RequestIndustry == IndustryVersion.PC客户端)
            {
                groupViewModel.AddSettingItem(LocalizeExtensions.Localize("分机设备名称", "PeltaLin.SystemModule"), "分机设备名称").TextBox(() =>
                {
                    return systemSettingRepository.GetValue(SystemSettingKey.BranchMachineName, "");
                })
                            .SetSaveChangeCallBack((string client, out string msg) =>
                            {
                                msg = string.Empty;
                                // An unset name reads as "", so any nonblank first entry is
                                // reported.
                                if (client.Trim() != systemSettingRepository.GetValue(SystemSettingKey.BranchMachineName, "").Trim())
                                {
                                    // For a client value of "Till2", describe is
                                    // "systemsetting.BranchMachineName=Till2".
                                    var describe = string.Format("systemsetting.{0}={1}", SystemSettingKey.BranchMachineName.ToString(), client);
                                    DataReportServicesFactory.DataReportService.ReportValue(DataReportKey.ModifySysSetting, describe);
                                }
                                // The name is saved even when only whitespace changed; reporting
                                // happens only on a trimmed difference.
                                systemSettingRepository.Set(SystemSettingKey.BranchMachineName, client, "");

                                return true;
                            });
                groupViewModel.AddSettingItem(LocalizeExtensions.Localize("主机服务", "PeltaLin.SystemModule"), "主机服务").Button(LocalizeExtensions.Localize("注册主机服务", "PeltaLin.SystemModule"), OnHostService);
                groupViewModel.AddSettingItem(LocalizeExtensions.Localize("主机服务", "PeltaLin.SystemModule"), "主机服务").Button(LocalizeExtensions.Localize("管理主机连接", "PeltaLin.SystemModule"), OnHostRoute);
                groupViewModel.AddSettingItem(LocalizeExtensions.Localize("主机数据", "PeltaLin.SystemModule"), "主机数据").Button(LocalizeExtensions.Localize("同步主机数据", "PeltaLin.SystemModule"), OnHostData);
                groupViewModel.AddSettingItem(LocalizeExtensions.Localize("异常数据", "PeltaLin.SystemModule"), "异常数据").Button(LocalizeExtensions.Localize("查看异常挂单数据", "PeltaLin.SystemModule"), OnAbnormalPendingOrders);
                groupViewModel.AddSettingItem(LocalizeExtensions.Localize("异常券核销", "PeltaLin.SystemModule"), "异常券核销").Button(LocalizeExtensions.Localize("处理异常券核销", "PeltaLin.SystemModule"), OnAbnormalCouponConsume);
                groupViewModel.AddSettingItem(LocalizeExtensions.Localize("断网模式", "PeltaLin.SystemModule"), "主机数据").Switch().DefaultResultBoolToIntHandler(SystemSettingKey.OffLineMode, false);
            }
        }

        /// <summary>
        /// Switching branch mode off puts the local IP back, but only if it was found; otherwise
        /// the box keeps its text. Switching it on leaves the "192.168." prefix for the user to
        /// complete.
        /// </summary>
        private void SetChange(bool newValue, bool oldValue)
        {
            if (!newValue)
            {
                var loaclDeviceServices = ObjectsContainer.GetObject<ILocalDeviceServices>();
                string ip;
                if (loaclDeviceServices.GetLocalIP(out ip))
                    text.Value = ip;
            }
            else
                text.Value = "192.168.";
        }
        private void SetIP(string newValue, string oldValue)
        {
            newIp = newValue;
        }

        private void OnMatching(SystemSettingItemViewModel obj)
        {
            // Branch mode asks the host to verify a numeric security code. Host mode (the else
            // branch) publishes a code and waits for branches.
            if (multipleHostItem?.Value == true)
            {
                var loaclDeviceServices = ObjectsContainer.GetObject<ILocalDeviceServices>();
                var args = new EditDomainModuleArgs();
                args.ConfirmText = LocalizeExtensions.Localize("确认", "PeltaLin.SystemModule");
                args.TextMask = LocalizeExtensions.Localize("请输入安全码", "PeltaLin.SystemModule");
                args.Title = LocalizeExtensions.Localize("主分机匹配", "PeltaLin.SystemModule");
                args.ValidType = EditDomainValidEnum.Num;
                EditDomainModuleEvent.Current.RaiseEvent(args);
                // A cancelled or closed dialog returns before the host is contacted.
                if (args.DialogResult != true)
                    return;
                // The verification runs under a waiting lock with a progress message, and the
                // worker lambda reports true.
                WaitingWorkerThread.Lock(LocalizeExtensions.Localize("主分机匹配", "PeltaLin.SystemModule"), LocalizeExtensions.Localize("系统正在验证安全码并获取主机信息，请稍后...", "PeltaLin.SystemModule"), () =>
                {
                    string ip;
                    string message;
                    // Branch mode and the host IP are written only when the host accepts the
                    // code; the message is shown either way.
                    if (loaclDeviceServices.VerfyClient(1, args.GetText.Trim(), out ip, out message))
                    {
                        ISystemSettingRepository systemSettingRepository = ObjectsContainer.GetObject<ISystemSettingRepository>();
                        systemSettingRepository.Set(SystemSettingKey.IsExtension, "1");
                        systemSettingRepository.Set(SystemSettingKey.AccessHostIPInExtension, ip);
                    }
                    MessageBox.Show(loadEventArgs.GetWindowOwner(), message, LocalizeExtensions.Localize("提示", "PeltaLin.SystemModule"));
                    return true;
                });
            }
            else
            {
                var loaclDeviceServices = ObjectsContainer.GetObject<ILocalDeviceServices>();
                // In host mode the broadcast advertises newIp, the address typed into the box, not
                // the one read from the device.
                if (!string.IsNullOrEmpty(newIp))
                {
                    string code = loaclDeviceServices.GetSafeCode();
                    // Because the lambda captures close, the ref argument points to this same
                    // variable, so the later close = true is visible to the running broadcast
                    // call.
                    bool close = false;
                    ThreadPool.QueueUserWorkItem(obj1 => {
                        loaclDeviceServices.SendMasterHostBroadcast(new HostBroadcastContent { Ip = newIp }, ref close);
                    });
                    ThreadPool.QueueUserWorkItem(obj1 =>
                    {
                        loaclDeviceServices.StartAuthenticationService();
                    });
                    MessageBox.Show(loadEventArgs.GetWindowOwner(), string.Format(LocalizeExtensions.Localize("请在分机中输入安全码：{0}{1}当前主机Ip：{2}", "PeltaLin.SystemModule"), code, Environment.NewLine, newIp), LocalizeExtensions.Localize("提示", "PeltaLin.SystemModule"));
                    // After dismissal the service is closed, this device is written back as a host
                    // with no host IP, and only then is the broadcast flagged to close.
                    loaclDeviceServices.CloseAuthenticationService();
                    var repository = ObjectsContainer.GetObject<ISystemSettingRepository>();
                    repository.Set(SystemSettingKey.IsExtension, "0");
                    repository.Set(SystemSettingKey.AccessHostIPInExtension, "");
                    close = true;
                }
            }
        }

        /// <summary>
        /// This handler, OnHostData and OnHostRoute only raise a HostClientEvent with their action
        /// type and do no further work.
        /// </summary>
        private void OnHostService(SystemSettingItemViewModel obj)
        {
            (new HostClientEvent()).RaiseEvent(new HostClientEventArgs
            {
                AtionType = HostClientEventAtionType.OpenHostSettingTool
            });
        }

        private void OnHostData(SystemSettingItemViewModel obj)
        {
            (new HostClientEvent()).RaiseEvent(new HostClientEventArgs
            {
                AtionType = HostClientEventAtionType.SyncHostData
            });
        }

        /// <summary>
        /// Both pages open as dialogs owned by the settings window.
        /// </summary>
        private void OnAbnormalPendingOrders(SystemSettingItemViewModel obj)
        {
            var p = new AbnormalPendingOrderPage();
            NavigationWindowService.ShowDialogWindow(p, loadEventArgs.GetWindowOwner());
        }

        private void OnAbnormalCouponConsume(SystemSettingItemViewModel obj)
        {
            var p = new AbnormalCouponConsumePage();
            NavigationWindowService.ShowDialogWindow(p, loadEventArgs.GetWindowOwner());
        }

        private void OnHostRoute(SystemSettingItemViewModel obj)
        {
            (new HostClientEvent()).RaiseEvent(new HostClientEventArgs
            {
                AtionType = HostClientEventAtionType.HostRoute
            });
        }
    }
}
