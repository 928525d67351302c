/*
 * Turns this device into the sync host and reports that host's state. Registering, or
 * force-replacing the registered host, sets HostFlag to "1". The Windows service
 * "PeltaLinHostService" is then reinstalled and started, and a firewall rule is created. Init
 * starts a five-second timer that writes GetHostStatus text into Message. That timer skips ticks
 * while the isLoading flag, guarded by the static syncState lock, marks a start in progress, or
 * while HasError is set. The constructor resolves repositories and maps user id 0 to 1. One minute
 * after construction it checks the status once and, if it looks stopped or disconnected, shows the
 * main window if that window is hidden.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PeltaLin.Infrastructure;
using System.Windows;
using PeltaLin.HostService.Views;
using PeltaLin.Core;
using PeltaLin.UIKit.Controls;
using PeltaLin.HostService;
using PeltaLin.UIKit;
using System.ServiceProcess;
using PeltaLin.Domain.Repositories;
using System.Threading;
using PeltaLin.Domain;
using PeltaLin.Domain.Objects;
using System.Threading.Tasks;
using PeltaLin.Objects;
using PeltaLin.Domain.Repositories.Implementations;
using PeltaLin.HostExtension.Communication.Common;
using PeltaLin.Infrastructure.Security;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin;
using PeltaLin.HostExtension;
using PeltaLin.HostExtension.Common;
using PeltaLin.HostExtension.Communication;
using PeltaLin.HostExtension.Services;
using PeltaLin.UserModule;

namespace PeltaLin.HostService.ViewModels.Setting
{
    public class HostSettingsViewModel : Bindable
    {
        /// <summary>
        /// Resolved through the interface and cast with as, so this field is null if the container
        /// returns a different ISystemSettingRepository implementation.
        /// </summary>
        private SystemSettingRepository systemSettingRepository;

        private IUserConfigRepository userConfigRepository;

        private ConnModeTool connModeTool;

        private HostServices hostServices;

        /// <summary>
        /// Parsed from the account's UserId, with 0 replaced by 1; passed to every ConnModeTool
        /// call.
        /// </summary>
        private int userId;
        private string deviceId;

        /// <summary>
        /// Static, so every instance shares this lock; it guards only the check-and-set of
        /// isLoading in StartHostServiceCommand.
        /// </summary>
        private static object syncState = new Object();

        /// <summary>
        /// Created once by Init; its callback runs on a thread-pool thread every 5000 ms.
        /// </summary>
        private Timer hostStatusTimer;

        /// <summary>
        /// One-shot timer created by the delayed constructor task; TimerShowWindow disposes it
        /// after its single tick.
        /// </summary>
        private Timer hostToolAutoShowTimer;

        private string accountInfo = "未知账号".Localize();
        private string deviceInfo = "未知账号".Localize();

        /// <summary>
        /// While true, the polling timer skips its tick, so an error message set by the start
        /// command stays on screen.
        /// </summary>
        private bool hasError;

        private bool isSuccess;

        private string message;

        private bool isDisplayChangeOfflineConnModeEntry;

        public HostSettingsViewModel()
        {
            this.systemSettingRepository = ObjectsContainer.GetObject<ISystemSettingRepository>() as SystemSettingRepository;
            this.userConfigRepository = ObjectsContainer.GetObject<IUserConfigRepository>();
            this.connModeTool = ObjectsContainer.GetObject<ConnModeTool>();
            this.hostServices = new HostServices();

            // Int32.Parse throws if UserId is not a decimal integer, so construction fails for
            // such an account.
            this.userId = Int32.Parse(SecurityContext.Account.UserId);
            if (this.userId == 0)
            {
                this.userId = 1;
            }

            this.deviceId = PosClientContext.DeviceId;

            this.UpdateHostConnectStatus();

            // 当前收款屏通信模式配置项变更状态标记
            this.RefreshChangeOfflineConnModeEntryDisplay();

            // After a 60-second delay on a background task, reads the status once; a status
            // containing any of the three markers schedules the window-show timer 100 ms later.
            // The value goes into the message field directly, so no change notification is raised
            // here.
            Task.Factory.StartNew(() =>
            {
                Thread.Sleep(1000 * 60);

                this.message = this.GetHostStatus();

                // 如果以下两种状态
                // 主机服务未启动
                // 本机未作为主机提供通讯接口
                if (this.message != null &&
                    (this.message.Contains("未启动".Localize()) ||
                     this.message.Contains("未连接".Localize()) ||
                     this.message.Contains("未运行".Localize())
                    )
                )
                {
                    this.hostToolAutoShowTimer = new Timer(this.TimerShowWindow, null, 100, Timeout.Infinite);
                }
            });
        }

        /// <summary>
        /// Stops and disposes the timer first so it cannot fire again. The Show call is sent to the
        /// application dispatcher because this callback runs off the UI thread.
        /// </summary>
        private void TimerShowWindow(Object state)
        {
            this.hostToolAutoShowTimer.Change(Timeout.Infinite, Timeout.Infinite);
            this.hostToolAutoShowTimer.Dispose();

            // 窗口未隐藏，不需要显示
            if (MainWindowViewModel.Current.Window != null && !MainWindowViewModel.Current.Window.IsVisible)
            {
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    MainWindowViewModel.Current.Window.Show();
                }));
            }
        }


        /// <summary>
        /// Fills the account and device text and starts polling; the timer is created only once, so
        /// repeated calls do not add timers. A due time of 0 makes the first status read immediate.
        /// </summary>
        public void Init()
        {
            LoggerFactory.GetLogger().Info("HostSettingsViewModel.Init");
            if (SecurityContext.Account != null)
            {
                AccountInfo = string.Format("账号信息：{0}".Localize(), SecurityContext.Account.Account);
            }
            DeviceInfo = string.Format("设备信息：{0}".Localize(), deviceId);
            if (hostStatusTimer == null)
            {
                hostStatusTimer = new Timer(o =>
                {
                    // Skipping these ticks keeps polling from overwriting the messages the start
                    // command is writing or the error it left behind.
                    if (this.isLoading || this.HasError)
                    {
                        return;
                    }

                    this.Message = GetHostStatus();

                }, null, 0, 5000);
            }
        }

        public bool HasError
        {
            get
            {
                return this.hasError;
            }
            set
            {
                this.hasError = value;
                this.RaiseNotifyPropertyChanged("HasError");
            }
        }

        public bool IsSuccess
        {
            get
            {
                return this.isSuccess;
            }
            set
            {
                this.isSuccess = value;
                this.RaiseNotifyPropertyChanged("IsSuccess");
            }
        }

        public string Message
        {
            get
            {
                return this.message;
            }
            set
            {
                this.message = value;
                this.RaiseNotifyPropertyChanged("Message");
            }
        }

        public string AccountInfo
        {
            get
            {
                return this.accountInfo;
            }
            set
            {
                this.accountInfo = value;
                this.RaiseNotifyPropertyChanged("AccountInfo");
            }
        }

        public string DeviceInfo
        {
            get
            {
                return this.deviceInfo;
            }
            set
            {
                this.deviceInfo = value;
                this.RaiseNotifyPropertyChanged("DeviceInfo");
            }
        }
        
        /// <summary>
        /// True from the moment a start is accepted until the finally block of that start's
        /// background task clears it.
        /// </summary>
        private bool isLoading { get; set; }

        /// <summary>
        /// 获取或设置是否为更换主机。
        /// </summary>
        public bool UseReplaceMode { get; set; }

        /// <summary>
        /// 获取启动主机服务的命令。
        /// </summary>
        public IViewCommand StartHostServiceCommand
        {
            get
            {
                return new ActionCommand(
                    obj =>
                    {
                        // The check and the set happen together under the lock, so a second click
                        // during a running start returns without doing anything.
                        lock (syncState)
                        {
                            if (this.isLoading)
                            {
                                return;
                            }

                            this.isLoading = true;
                        }

                        // All registration and service work runs on a background task, so the
                        // properties below are assigned off the UI thread.
                        Task.Factory.StartNew(() =>
                        {
                            try
                            {
                                string msg;

                                // 收集本机ip
                                IEnumerable<string> ipList = this.hostServices.GetAllIPString();

                                // Besides being set externally, this becomes true after a register
                                // attempt fails with code 10001, so the next click takes the
                                // force-replace path.
                                if (this.UseReplaceMode)
                                {
                                    //强制更换主机
                                    if (!this.hostServices.ForceReplaceHost(ipList,
                                        ServerConstant.DEFAULT_LISTEN_PORT,
                                        deviceId,
                                        PosClientContext.ApplicationFullVersion,
                                        out msg))
                                    {
                                        this.HasError = true;
                                        this.Message = msg;
                                        return;
                                    }
                                }
                                else
                                {
                                    // 注册主机
                                    int serviceErrCode = 0;
                                    if (!this.hostServices.RegisterHost(ipList,
                                        ServerConstant.DEFAULT_LISTEN_PORT,
                                        deviceId,
                                        PosClientContext.ApplicationFullVersion,
                                        out msg,
                                        out serviceErrCode))
                                    {
                                        this.HasError = true;
                                        this.Message = msg;

                                        // On code 10001 the failure message is replaced by a
                                        // confirmation prompt. HasError stays true, so polling
                                        // stays paused until a later successful start clears it.
                                        if (serviceErrCode == 10001)
                                        {
                                            // 若原有主机有另一个命令运行中，启用替换主机
                                            this.UseReplaceMode = true;
                                            this.Message = "系统检测到已有其他设备注册为主机，如果本设备注册为主机，原设备将不再担任主机功能。是否继续注册本设备为主机。".Localize();
                                        }

                                        return;
                                    }
                                }


                                // 耗时记录
                                DateTime _dt = DateTime.Now;

                                // 修改仓储
                                this.systemSettingRepository.Set(SystemSettingKey.HostFlag, "1", "是否主机".Localize());

                                // 显示
                                this.HasError = false;
                                this.IsSuccess = true;
                                this.Message = "正在启动主机服务".Localize();

                                // 初始化为停止状态
                                ServiceControllerStatus status = ServiceControllerStatus.Stopped;

                                Task loadHostTask = Task.Factory.StartNew(() =>
                                        {
                                            ServiceController svc;
                                            // An installed service is uninstalled, reinstalled and
                                            // started. If uninstalling fails, nothing is started
                                            // here, but WaitForStatus still waits on the existing
                                            // controller. A missing service is installed and
                                            // started.
                                            if (SelfInstaller.CheckService("PeltaLinHostService", out svc))
                                            {
                                                if (SelfInstaller.UninstallMe())
                                                {
                                                    SelfInstaller.InstallMe();

                                                    if (SelfInstaller.CheckService("PeltaLinHostService", out svc))
                                                    {
                                                        svc.Start();
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                SelfInstaller.InstallMe();
                                                if (SelfInstaller.CheckService("PeltaLinHostService", out svc))
                                                {
                                                    svc.Start();
                                                }
                                            }
                                            // Waits up to 120 seconds for Running; on timeout
                                            // WaitForStatus throws, faulting this task. Refresh
                                            // makes Status reflect the current state rather than a
                                            // cached one.
                                            svc.WaitForStatus(ServiceControllerStatus.Running, new TimeSpan(0, 0, 120));
                                            svc.Refresh();
                                            status = svc.Status;
                                        });

                                // ContinueWith runs after loadHostTask finishes, whether it
                                // succeeded or faulted, so the firewall rule is attempted either
                                // way.
                                Task openFirewallTask = loadHostTask.ContinueWith(t =>
                                    {
                                        NetHelper.CreateFwRule();
                                    });

                                openFirewallTask.Wait();


                                // Also chained to loadHostTask, not to the firewall task, so it
                                // may run alongside the firewall step. The two Wait calls keep the
                                // outer task going until both have finished.
                                Task waitCreateFwRuleTask = loadHostTask.ContinueWith(t =>
                                {

                                    if (status == ServiceControllerStatus.Running)
                                    {
                                        this.IsSuccess = true;
                                        this.HasError = false;
                                        this.Message = "服务已启动".Localize();
                                    }
                                    else
                                    {
                                        this.IsSuccess = false;
                                        this.HasError = true;
                                        this.Message = "服务启动失败".Localize();
                                    }
                                });
                                waitCreateFwRuleTask.Wait();

                                TimeSpan duration = DateTime.Now - _dt;
                                // Formats hours, minutes, seconds and hundredths; for example 1
                                // min 5.437 s becomes "00:01:05.43".
                                string timerStr = string.Format("{0:00}:{1:00}:{2:00}.{3:00}", duration.Hours, duration.Minutes, duration.Seconds, duration.Milliseconds / 10);
                                LoggerFactory.GetLogger().Info(string.Format("启动主机服务，开始时间:{0}，耗时:{1}"
                                    .Localize(),
                                    _dt,
                                    timerStr));
                            }
                            finally
                            {
                                // Runs on every exit, including the early returns after a failed
                                // registration, so the command can be used again and polling can
                                // resume.
                                this.isLoading = false;
                            }
                        });
                    });
            }
        }

        /// <summary>
        /// 获取更改前台收银连接主机通信模式的命令。
        /// </summary>
        public IViewCommand ChangeOfflineConnModeCommand
        {
            get
            {
                return new ActionCommand(
                    obj =>
                    {
                        // Opened modally, so the command's caller is blocked until the dialog
                        // closes.
                        var dialog = new OfflineConnModeWindow();
                        dialog.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                        dialog.SizeToContent = SizeToContent.WidthAndHeight;
                        dialog.ShowDialog();
                    });
            }
        }

        /// <summary>
        /// Called once from the constructor, passing the normalized user id and an empty string to
        /// ConnModeTool.
        /// </summary>
        private void UpdateHostConnectStatus()
        {
            this.connModeTool.UpdateConnMode(this.userId, "");
        }


        /// <summary>
        /// 获取主机状态。
        /// </summary>
        private string GetHostStatus()
        {
            ServiceController scService;
            if (SelfInstaller.CheckService("PeltaLinHostService", out scService))
            {
                // A missing HostFlag setting reads as "1", so a device with no stored flag is
                // shown as the host.
                string hostStr = this.systemSettingRepository.GetValue(SystemSettingKey.HostFlag, "1");

                if (scService?.Status == ServiceControllerStatus.Running)
                {
                    string statusStr = "服务已启动".Localize();
                    statusStr += (hostStr == "1") ? "" : "(已不作为主机)".Localize();

                    // 获取主机注册成功后，更新的前台收银通信模式
                    // 该模式设定取自于系统期望主机对外提供服务类型
                    string frontMode = this.connModeTool.GetHostConnMode(this.userId, true);
                    
                    // 若主机对外提供数据同步服务，显示主机同步状态。
                    if (frontMode == "0" || frontMode == "2" || frontMode == "3")
                    {
                        string syncMode = this.systemSettingRepository.GetValue(SystemSettingKey.StartHostFlag, "0");
                        statusStr += (syncMode == "1") ? "，已运行主机同步".Localize() : "，未运行主机同步".Localize();
                    }

                    // 若主机对外提供HTTP服务，显示主机通信状态。
                    if (frontMode == "1" || frontMode == "2" || frontMode == "3")
                    {
                        string netMode = this.systemSettingRepository.GetValue(SystemSettingKey.CurrentConnectedState, "0");
                        // The first character is the connected flag. From index 2 onward is an
                        // optional detail, so "0,abc" gives conStr "0" and appends "(abc)", while
                        // a two-character value adds no detail.
                        string conStr = netMode.Remove(1, netMode.Length - 1);
                        if (conStr == "1")
                        {
                            statusStr += "，已连接云主机";
                        }
                        else
                        {
                            statusStr += "，未连接云主机";
                            if (netMode.Length > 2)
                            {
                                statusStr += "(" + netMode.Remove(0, 2) + ")";
                            }
                        }
                    }

                    return statusStr;
                }
                else
                {
                    string str = "服务未启动".Localize();
                    str += (hostStr == "1") ? "" : "(已不作为主机)".Localize();
                    return str;
                }
            }
            else
            {
                return "将本设备注册为主机".Localize();
            }
        }

        /// <summary>
        /// 获取关闭主机服务的命令。
        /// </summary>
        public IViewCommand CloseHostServiceCommand
        {
            get
            {
                // Only uninstalls the service; HostFlag and the other view-model state are left
                // unchanged.
                return new ActionCommand(
                    obj =>
                    {
                        SelfInstaller.UninstallMe();
                    });
            }
        }

        /// <summary>
        /// 获取或设置指示是否显示“前台收银通信模式变更”功能入口。
        /// True：显示
        /// False：不显示
        /// </summary>
        public bool IsDisplayChangeOfflineConnModeEntry
        {
            get
            {
                return this.isDisplayChangeOfflineConnModeEntry;
            }
            set
            {
                this.isDisplayChangeOfflineConnModeEntry = value;

                this.RaiseNotifyPropertyChanged("IsDisplayChangeOfflineConnModeEntry");
            }
        }

        /// <summary>
        /// 刷新当前收款屏通信模式配置项变更状态标记
        /// </summary>
        public void RefreshChangeOfflineConnModeEntryDisplay()
        {
            if (this.userConfigRepository != null)
            {
                string OfflineConnMode = this.userConfigRepository.GetValue(UserConfigKeys.OfflineConnMode);
   
                // 脱机模式（主机）（3） 或 即订即付模式（主机）（2） 时，显示
                this.IsDisplayChangeOfflineConnModeEntry = (OfflineConnMode == "2" || OfflineConnMode == "3");
            }
        }
    }
}
