/*
 * Runs one executable in two roles chosen by the Windows session it starts in. In session 0 it
 * sets up logging, container mappings, modules, sync filters and local databases, then runs as a
 * Windows service and, unless started with the auto-hide switch, polls for a ready desktop so it
 * can launch a copy of itself into the user's session. In any other session it becomes a
 * single-instance tray tool: it may re-register the host and install the service, raises a login
 * request, starts background sync and shows its window. The mutex, timer and window fields are set
 * in OnStartup and torn down in OnExit.
 */
using cn.dalrerio.peltalin.checkout;
using cn.dalrerio.peltalin.sync.entity;
using PeltaLin.Core;
using PeltaLin.Domain.Events;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Domain.Services.Implementations;
using PeltaLin.HostExtension.Communication;
using PeltaLin.HostService.Objects;
using PeltaLin.HostService.ViewModels;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Helpers;
using PeltaLin.PluginManage;
using PosTouch;
using PosTouch.Printer;
using System;
using System.Diagnostics;
using System.IO;
using System.IO.MemoryMappedFiles;
using System.Reflection;
using System.Runtime.InteropServices;
using System.ServiceProcess;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Interop;

namespace PeltaLin.HostService
{
    public partial class App : UIKit.PeltalinApplication
    {
        /// <summary>
        /// Only processes that open this exact name collide, so a build using a different name
        /// would not be seen as a running copy.
        /// </summary>
        private static string ProcessMutexName = "Global\\PeltaLinHostService20230807";
        /// <summary>
        /// Joined to the application base directory and read only by a tool process, and only when
        /// the file exists; otherwise log4net takes its settings from the application's own config
        /// file.
        /// </summary>
        private static string HostToolConfigFile = "HostServiceTool.config";
        /// <summary>
        /// Matched exactly and case-sensitively against each command-line argument. In the service
        /// it disables the tool-launch timer; in the tool it keeps the main window hidden after
        /// login.
        /// </summary>
        private static string AutoBootParameter = "/autohide";
        /// <summary>
        /// Base period in milliseconds: the timer fires every 1000 ms until the desktop is ready,
        /// then every 1000 × 60 = 60000 ms.
        /// </summary>
        private int checkIntervalMills = 1000;
        /// <summary>
        /// Created only in service mode without the auto-hide switch; stopped and disposed in
        /// OnExit.
        /// </summary>
        Timer tmCheckHostTool = null;

        [DllImport("user32.dll")]
        public static extern bool SetForegroundWindow(IntPtr hWnd);

        /// <summary>
        /// Posts to a thread's message queue rather than to a window, so the message reaches a tool
        /// whose window is hidden.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern bool PostThreadMessage(uint threadId, uint msg, IntPtr wParam, IntPtr lParam);

        /// <summary>
        /// Looks for other processes with this executable's name in the caller's session, which
        /// leaves out the session-0 service, and posts 0x8001 to the first thread of each. The
        /// message is acted on only if that thread pumps the WPF dispatcher, where
        /// ComponentDispatcher_ThreadFilterMessage shows the window.
        /// </summary>
        private void RaiseRunningTool()
        {
            Process current = Process.GetCurrentProcess();
            foreach (Process _prc in Process.GetProcessesByName(current.ProcessName))
            {
                // The thread-count check keeps Threads[0] from failing on a process that is
                // shutting down.
                if (_prc.Id != current.Id && _prc.SessionId == current.SessionId && _prc.Threads.Count > 0)
                {
                    PostThreadMessage((uint)_prc.Threads[0].Id, 0x8001, IntPtr.Zero, IntPtr.Zero);
                }
            }
        }

        private MainWindow window { get; set; }

        /// <summary>
        /// Windows services run in session 0 and interactive users never do, so the session id
        /// alone decides which role this process plays.
        /// </summary>
        private bool IsInSystemService()
        {
            return Process.GetCurrentProcess().SessionId == 0;
        }

        /// <summary>
        /// Any same-named process outside session 0 counts, whichever user's session it is in. The
        /// calling service sits in session 0, so it never counts itself.
        /// </summary>
        private bool HaveToolProcessRunning()
        {
            Process[] procInForeSession = Process.GetProcessesByName(Process.GetCurrentProcess().ProcessName);
            foreach (Process _prc in procInForeSession)
            {
                if (_prc.SessionId != 0)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Runs on a thread-pool thread. While the desktop is not ready the 1000 ms period stays,
        /// so the check repeats every second.
        /// </summary>
        private void TimerCheckHostTool(object state)
        {
            if (!ProcessHelper.IsDesktopAlready())
            {
                PeltaLin.Infrastructure.Data.Log.LoggerFactory.GetLogger().Info("桌面还未准备好, 等待");
                return;
            }

            // Once the desktop is up, the period becomes 60000 ms before launching, so a failed
            // launch is retried a minute later instead of every second.
            tmCheckHostTool.Change(checkIntervalMills * 60, checkIntervalMills * 60);

            if (HaveToolProcessRunning())
            {
                PeltaLin.Infrastructure.Data.Log.LoggerFactory.GetLogger().Info("工具进程已经运行");
                return;
            }

            // The tool is this same executable, so the entry assembly's path is what gets
            // launched, with the auto-hide switch so it starts without showing its window.
            string appLocation = Assembly.GetEntryAssembly().Location;

            if (!PeltaLin.Infrastructure.Helpers.ProcessHelper.StartProcessWithExplorerToken(appLocation, AutoBootParameter))
            {
                PeltaLin.Infrastructure.Data.Log.LoggerFactory.GetLogger().Error("自启动进程: " + appLocation + " 失败.");
            }
            else
            {
                PeltaLin.Infrastructure.Data.Log.LoggerFactory.GetLogger().Info("自启动进程: " + appLocation + " 完成.");
            }
        }

        /// <summary>
        /// Steps run in dependency order: logging is configured before anything logs, container
        /// maps and modules come before services are resolved, MapSync comes before any sync
        /// starts, and the reporting service is initialised before ReportCounter or WriteError use
        /// it.
        /// </summary>
        [STAThread]
        protected override void OnStartup(StartupEventArgs e)
        {
            // 不管是分机进程还是SYSTEM会话进程改配置文件路径都一样，不再区分情况
            string hostToolConfigPath = AppDomain.CurrentDomain.SetupInformation.ApplicationBase;
            hostToolConfigPath = hostToolConfigPath + HostToolConfigFile;
            FileInfo fi = new FileInfo(hostToolConfigPath);
            // A service process always uses the default log4net configuration, even when the
            // tool's config file is present.
            if (!IsInSystemService() && fi.Exists)
            {
                log4net.Config.XmlConfigurator.Configure(fi);
            }
            else
            {
                log4net.Config.XmlConfigurator.Configure();
            }

            bool hostToolAutoStart = false;
            string[] args = Environment.GetCommandLineArgs();

            // args[0] is the executable path, so only later arguments can match the switch.
            foreach (string arg in args)
            {
                if (AutoBootParameter.Equals(arg))
                {
                    hostToolAutoStart = true;
                    break;
                }
            }

            // The ILogger mapping is registered before the exception handlers below, which log
            // through LoggerFactory.
            InstanceFactory.Current.MapDelegate<ILogger>(() => new Log4NetWrapper());

            // Handlers are attached before module loading and database setup, so failures from
            // those steps are logged and reported too.
            AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;
            this.DispatcherUnhandledException += Application_DispatcherUnhandledException;
            TaskScheduler.UnobservedTaskException += TaskScheduler_UnobservedTaskException;

            var objectsContainerConfig = new ObjectsContainerConfig();
            objectsContainerConfig.Maps();

            ModuleManager.Current.LoadModulesByConfig("HostService.config");

            var isInSystemService = IsInSystemService();
            // Both roles register the shared filters; only the tool adds those that touch the UI
            // view model.
            MapSync(isInSystemService);

            // 主机工具注册IO
            InstanceFactory.Current.MapDelegateIfExitReplace<PeltaLin.Domain.Services.ISystemServices>(() => new HostClientContext.HostClientServices());

            // The schema check runs only in the service. A failure is logged and startup carries
            // on.
            if (isInSystemService)
            {
                PeltaLin.Infrastructure.Data.Log.LoggerFactory.GetLogger().Info("执行主机数据库版本检测");
                SqliteSettings sqliteSettings = new SqliteSettings();
                if (!sqliteSettings.CheckSqliteDatabase())
                {
                    PeltaLin.Infrastructure.Data.Log.LoggerFactory.GetLogger().Info("执行主机数据迁移失败");
                }
            }

            // Resolved after the ISystemServices mapping above has been registered or replaced.
            var _systemAccountServices = InstanceFactory.GetObject<ISystemServices>();

            // Init database
            _systemAccountServices.IfNotExitCreateDB(Databases.Cache);
            _systemAccountServices.IfNotExitCreateDB(Databases.Props);
            _systemAccountServices.IfNotExitCreateDB(Databases.Logs);
            _systemAccountServices.IfNotExitCreateDB(Databases.Other);

            // Init security context
            SecurityContext.Initializer();

            // Must come before ReportCounter and before any error goes through WriteError; OnExit
            // calls UninitService.
            DataReportServicesFactory.DataReportService.InitService();

            // report poll service
            PrintHistoryReportService.Start();

            if (isInSystemService)
            {
                PeltaLin.Infrastructure.Data.Log.LoggerFactory.GetLogger().Info("----------准备在SYSTEM会话中启动主机服务-------------");
                // The client context is switched to host-service mode before the view model
                // initialises, and the service never creates a window.
                PosClientContext.SetAsHostService();
                PeltaLin.HostService.ViewModels.MainWindowViewModel.Current.Init();

                // A service started with the auto-hide switch does not try to launch tools into
                // user sessions.
                if (!hostToolAutoStart)
                {
                    // First tick after 1000 ms, then every 1000 ms until TimerCheckHostTool
                    // lengthens the period.
                    tmCheckHostTool = new Timer(TimerCheckHostTool, null, checkIntervalMills, checkIntervalMills);
                }

                // ServiceBase.Run blocks until the service stops, so the service process never
                // continues into the tool setup below.
                RunAsService();
            }
            else
            {
                // The mutex has a Global\ name, so it spans sessions. Only the tool calls
                // CheckSingleProcess, so the service never holds it. A second tool copy skips the
                // tray, window and login setup: it asks the running tool of its session to show
                // its window (message 0x8001) and exits.
                if (!CheckSingleProcess())
                {
                    RaiseRunningTool();
                    Shutdown();
                }
                else
                {
                    // Cleared after an automatic sign-in so the tool stays in the tray without
                    // showing its window.
                    bool needStartToolWindow = true;
                    // Check if should auto sign in
                    if (CheckAutoStart())
                    {
                        ////刷新Token和主机信息
                        RefreshDb();
                        ////触发主机自动登录
                        AutoSignIn();
                        needStartToolWindow = false;
                    }

                    // Counted once for each tool process that gets past the single-instance check.
                    DataReportServicesFactory.DataReportService.ReportCounter(DataReportKey.Host_RunTimes);
                    // Tray menu items are added before the window exists, and ShowMainWindow
                    // checks for a null window.
                    AddMenuItemInTaskbar("显示主机服务配置工具", (sender, eventArgs) => ShowMainWindow());
                    AddMenuItemInTaskbar("退出", (sender, eventArgs) =>
                    {
                        Window _window = window;

                        // The confirmation dialog has no owner when the window has never been
                        // loaded, for example when the tool was started hidden.
                        if (!window.IsLoaded)
                            _window = null;

                        if (UIKit.Controls.MessageBox.OKCancelShow(_window, "是否确认退出？", "提示") == UIKit.Controls.MessageBoxResult.OK)
                        {
                            Shutdown();
                        }
                    });

                    // Host-setting mode is set before base.OnStartup raises the Startup event and
                    // before the window and view model are wired.
                    PosClientContext.SetAsHostSetting();
                    base.OnStartup(e);
                    window = new MainWindow();
                    window.DataContext = MainWindowViewModel.Current;
                    MainWindowViewModel.Current.Window = window;
                    // Attached on the UI thread so that the 0x8001 posted by a second tool copy is
                    // handled by this dispatcher.
                    ComponentDispatcher.ThreadFilterMessage += new ThreadMessageEventHandler(ComponentDispatcher_ThreadFilterMessage);
                    AddEventInTaskbar(UIKit.Controls.NotifyIconEventEnum.LeftMouseUp, (sender, eventArgs) => ShowMainWindow());

                    // The filter means the handler runs only for the Exit application state, and
                    // it is marshalled to the UI thread.
                    new ApplicationEvent().AddEventHandler(
                        SaveAutoStartApp,
                        ThreadOption.UIThread,
                        filter: o => o.ApplicationState == ApplicationState.Exit);

                    // Both cashier password and cashier phone login are allowed. Whatever the
                    // login flow leaves in SecurityContext.Account decides the next step.
                    new PeltaLin.Domain.Events.User.RequestUserLoginEvent().RaiseEvent(new PeltaLin.Domain.Events.User.RequestUserLoginEventArgs()
                    {
                        LoginViewSettings = new PeltaLin.Domain.Events.User.LoginViewSettings()
                        {
                            EnableCashierPasswordLogin = true,
                            EnableCashierPhoneLogin = true
                        },
                        HasUserLogin = true,
                        RequestLoginIndustryVersion = IndustryVersion.PeltaLin
                    });

                    // With no account after the login request, the tool stays up with only its
                    // tray icon: no sync, no view-model data and no window.
                    if (SecurityContext.Account != null)
                    {
                        // Sync should always run in background thread
                        StartSync();
                        PosClientContext.ApplicationState = ApplicationState.Application;
                        PeltaLin.HostService.ViewModels.MainWindowViewModel.Current.Init();
                        PeltaLin.HostService.ViewModels.MainWindowViewModel.Current.InitToolData();

                        // The window shows only when neither the auto-hide switch nor an automatic
                        // sign-in applies.
                        if (!hostToolAutoStart && needStartToolWindow)
                        {
                            window.Show();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns true only if an owner record exists, no host service is installed, and shared
        /// memory "peltalinAccount" holds the same user id as the current account. Any failure to
        /// open or read the shared memory gives false.
        /// </summary>
        private bool CheckAutoStart()
        {
            LoggerFactory.GetLogger().Info("开始CheckAutoStart");
            var _ownerRepository = ObjectsContainer.GetObject<IOwnerRepository>();
            // A null owner sends the tool down the normal login path instead of auto-start.
            var owner = _ownerRepository.Get(false);
            if (owner == null)
            {
                LoggerFactory.GetLogger().Info("CheckAutoStart 返回失败：数据库未迁移成功，获取不到用户信息");
                return false;//主机数据库是上次的版本，未迁移
            }

            ServiceController hostService;
            // An installed service means auto-start must not install another one.
            if (SelfInstaller.CheckService("PeltaLinHostService", out hostService))
            {
                LoggerFactory.GetLogger().Info("CheckAutoStart 返回失败： 主机服务存在，安装程序未正确删除服务");
                return false;//主机服务存在，安装程序未正确删除服务
            }

            try
            {
                using (MemoryMappedFile mmf = MemoryMappedFile.OpenExisting("peltalinAccount"))
                {
                    using (MemoryMappedViewAccessor accessorReader = mmf.CreateViewAccessor())
                    {
                        // Reads a fixed 10000 bytes. A view smaller than that makes ReadArray
                        // throw, and the catch below turns this into false. Null bytes are removed
                        // after UTF-8 decoding, so "u42" padded with zeros compares as "u42". A
                        // null SecurityContext.Account also ends in the catch and gives false.
                        byte[] accountInfoByte = new byte[10000];
                        accessorReader.ReadArray(0, accountInfoByte, 0, accountInfoByte.Length);
                        var str = Encoding.UTF8.GetString(accountInfoByte).Replace("\0", string.Empty);
                        LoggerFactory.GetLogger().InfoFormat("获取到共享内存信息 accountInfo:{0}", str);

                        if (SecurityContext.Account.UserId == str)
                        {
                            LoggerFactory.GetLogger().Info("CheckAutoStart 返回成功：主机账户和分机一致");
                            return true;
                        }
                    }
                }
            }
            catch
            {
                LoggerFactory.GetLogger().Info("CheckAutoStart 返回失败：获取pospalAccount信息失败，分机未启动或不符合自动启动服务条件");
            }
            return false;
        }

        /// <summary>
        /// Renews the session with the saved cashier job number and password when the account has
        /// no stored password, otherwise with the account password, using the "pcinit" tag. The
        /// value returned comes from RegisterHost, or from ForceReplaceHost when that runs, not
        /// from the sign-in.
        /// </summary>
        private bool RefreshDb()
        {
            var result = false;
            LoggerFactory.GetLogger().Info("RefreshDb 开始刷新token");
            var _ownerServices = ObjectsContainer.GetObject<IOwnerServices>();
            UserSignInResult signInResult;
            if (string.IsNullOrEmpty(SecurityContext.Account.Password))
            {
                LoggerFactory.GetLogger().Info("RefreshDb 根据工号刷新token");
                result = _ownerServices.SignInWithCashier(SecurityContext.Account.Account, Cashier.Current.JobNumber, Cashier.Current.Password, out signInResult, "pcinit");
            }
            else
            {
                LoggerFactory.GetLogger().Info("RefreshDb 根据账号刷新token");
                result = _ownerServices.SignIn(SecurityContext.Account.Account, SecurityContext.Account.Password, out signInResult, "pcinit");
            }
            LoggerFactory.GetLogger().Info("RefreshDb 刷新token结束");

            string errorMsg;
            PeltaLin.Objects.HostServices hostServices = new PeltaLin.Objects.HostServices();
            var ipAddressList = hostServices.GetAllIPString();
            int errorCode = 0;
            // Registers every local IP address with the default listen port, device id and full
            // version. errorCode stays 0 unless the call sets it.
            result = hostServices.RegisterHost(ipAddressList, ServerConstant.DEFAULT_LISTEN_PORT, PosClientContext.DeviceId, PosClientContext.ApplicationFullVersion, out  errorMsg, out errorCode);
            if (!string.IsNullOrEmpty(errorMsg)) LoggerFactory.GetLogger().Info("RefreshDb RegisterHost 接口返回msg：" + errorMsg);

            if (errorCode == 10001)
            {
                LoggerFactory.GetLogger().Info("RefreshDb 注册接口返回 errorCode 10001，检测到已有其他设备注册为主机");
                string errMsg = "";
                //检测到已有其他设备注册为主机，强制设置为最优先主机
                result = hostServices.ForceReplaceHost(ipAddressList, ServerConstant.DEFAULT_LISTEN_PORT, PosClientContext.DeviceId, PosClientContext.ApplicationFullVersion, out  errMsg);
                if (!string.IsNullOrEmpty(errMsg)) LoggerFactory.GetLogger().Info("RefreshDb RegisterHost 接口返回msg：" + errMsg);
            }
            return result;
        }

        /// <summary>
        /// Initialises the view model on the UI thread, then hands service installation to a
        /// background task.
        /// </summary>
        private void AutoSignIn()
        {
            LoggerFactory.GetLogger().Info("----------分机自动启动主机服务-------------");
            PeltaLin.HostService.ViewModels.MainWindowViewModel.Current.Init();
            AutoInstallService();
        }

        /// <summary>
        /// The install work runs on a thread-pool task, so the outer catch sees only failures to
        /// schedule it. Faults inside the task are logged by the OnlyOnFaulted continuation,
        /// including the timeout exception WaitForStatus throws when the service is not Running
        /// within 60 seconds. An existing service makes the task return without starting it.
        /// </summary>
        private void AutoInstallService()
        {
            try
            {
                DateTime startTime = DateTime.Now;
                LoggerFactory.GetLogger().Info("AutoStartService 尝试启动主机服务");
                Task.Factory.StartNew(() =>
                {
                    ServiceController hostService;
                    if (SelfInstaller.CheckService("PeltaLinHostService", out hostService))
                    {
                        LoggerFactory.GetLogger().Info("AutoStartService 主机服务存在，安装程序未正确删除服务");
                        //主机服务存在，安装程序未正确删除服务
                        return;
                    }

                    LoggerFactory.GetLogger().Info("AutoStartService 主机服务不存在");
                    SelfInstaller.InstallMe();
                    if (SelfInstaller.CheckService("PeltaLinHostService", out hostService))
                    {
                        LoggerFactory.GetLogger().Info("AutoStartService 主机服务注册成功");
                        hostService.Start();
                    }
                    else
                        LoggerFactory.GetLogger().Info("AutoStartService 主机服务注册失败");

                    hostService.WaitForStatus(ServiceControllerStatus.Running, TimeSpan.FromSeconds(60));
                    hostService.Refresh();
                    LoggerFactory.GetLogger().InfoFormat("AutoStartService 主机状态: {0}", (int)ServiceControllerStatus.Running);
                }).ContinueWith(t => LoggerFactory.GetLogger().Info("AutoStartService  尝试启动主机服务失败", t.Exception), TaskContinuationOptions.OnlyOnFaulted);

                var ts = (DateTime.Now - startTime);
                string time = string.Format("{0:00}:{1:00}:{2:00}.{3:00}", ts.Hours, ts.Minutes, ts.Seconds, ts.Milliseconds / 10);
                LoggerFactory.GetLogger().Info(string.Format("自动启动主机服务，开始时间:{0}，耗时:{1}", startTime, time));
            }
            catch
            {
                LoggerFactory.GetLogger().Info("自动启动主机服务失败");
            }
        }

        /// <summary>
        /// When the application has no main window and no open windows, the saved tool window is
        /// shown and activated; in every other case RaiseMainWindow is called.
        /// </summary>
        private void ShowMainWindow()
        {
            // 如果主窗口实例不存在，且窗口集合数量为 0
            if (MainWindow == null && Windows.Count == 0)
            {
                // 如果大主窗体实例存在，则显示主窗体
                if (window != null)
                {
                    window.Show();
                    window.Activate();
                }
            }
            else
            {
                // 大主窗体显示在最前面
                RaiseMainWindow();
            }
        }

        /// <summary>
        /// 0x8001 is WM_APP + 1, the private message RaiseRunningTool posts. Setting handled stops
        /// any other handler from processing it.
        /// </summary>
        private void ComponentDispatcher_ThreadFilterMessage(ref MSG msg, ref bool handled)
        {
            if (msg.message == 0x8001)
            {
                ShowMainWindow();
                handled = true;
            }
        }

        /// <summary>
        /// Hosts a single HostService instance on the calling thread until the service control
        /// manager stops it.
        /// </summary>
        private static void RunAsService()
        {
            ServiceBase[] ServicesToRun;
            ServicesToRun = new ServiceBase[]
                {
                    new HostService()
                };
            ServiceBase.Run(ServicesToRun);
        }

        /// <summary>
        /// Sync runs on a thread-pool task so login and window setup do not wait for it. Its
        /// exceptions reach TaskScheduler_UnobservedTaskException only if the task is collected
        /// unobserved.
        /// </summary>
        void StartSync()
        {
            Task.Factory.StartNew(() =>
            {
                PeltaLin.Domain.Services.SyncClient.Current.StartSync();
            });
        }

        /// <summary>
        /// The mutex is released first, on the UI thread that acquired it in OnStartup. Errors in
        /// that step and in stopping the timer are ignored so the reporting service is still shut
        /// down. Environment.Exit then ends the process even if sync or timer threads are still
        /// running.
        /// </summary>
        protected override void OnExit(ExitEventArgs e)
        {
            try
            {
                this.ReleaseAppMutex();
                if (tmCheckHostTool != null)
                {
                    // -1 is Timeout.Infinite, which stops further callbacks before the timer is
                    // disposed.
                    tmCheckHostTool.Change(-1, -1);
                    tmCheckHostTool.Dispose();
                }
            }
            catch
            {
                // do nothing
            }
            DataReportServicesFactory.DataReportService.UninitService();
            base.OnExit(e);
            Environment.Exit(0);
        }

        private void SaveAutoStartApp(ApplicationEventArgs args)
        {
        }

        /// <summary>
        /// One per process and assigned only by CheckSingleProcess, so in service mode it stays
        /// null and ReleaseAppMutex does nothing.
        /// </summary>
        static System.Threading.Mutex ProcessMutex;

        /// <summary>
        /// initiallyOwned is true, so the first tool process owns the mutex until exit. A later
        /// copy gets the existing mutex without owning it; its release attempt on exit fails, and
        /// OnExit's catch absorbs that.
        /// </summary>
        private bool CheckSingleProcess()
        {
            bool isCreatedNew = false;
            ProcessMutex = new System.Threading.Mutex(true, ProcessMutexName, out isCreatedNew);
            if (!isCreatedNew)
            {
                return false;
            }
            return true;
        }

        private void ReleaseAppMutex()
        {
            if (ProcessMutex != null)
            {
                ProcessMutex.ReleaseMutex();
                ProcessMutex.Close();
            }
        }

        /// <summary>
        /// Filters added with AddSyncAndFirstSyncFilter apply to both the first full sync and later
        /// syncs. The user-printer and category filters clear the product and user printer caches
        /// when those entities change.
        /// </summary>
        private static void MapSync(bool isInSystemService)
        {
            SyncHandler syncHandler = new SyncHandler();
            NotifyConfiguration.AddSubscriber(syncHandler);

            var syncConfiguration = InstanceFactory.Current.GetInstance<SyncConfiguration>();
            syncConfiguration.AddProcessor(new Sync140ContentProcessor());
            syncConfiguration.AddSyncAndFirstSyncFilter(new ProductSyncFilter());

            syncConfiguration.AddSyncAndFirstSyncFilter(SyncUpdateCache.CreateLazySyncFilter<SyncUser, IOwnerRepository>());
            syncConfiguration.AddSyncAndFirstSyncFilter(SyncUpdateCache.CreateLazySyncFilter<cn.dalrerio.peltalin.sync.entity.SyncProduct, IProductUnitRepository>());
            syncConfiguration.AddSyncAndFirstSyncFilter(SyncUpdateCache.CreateLazySyncFilter<SyncUserPrinter>(entityName =>
                {
                    ProductPrinterManager.ClearProductPrinterCache();
                    ProductPrinterManager.ClearUserPrinterCache();
                }));
            syncConfiguration.AddSyncAndFirstSyncFilter(SyncUpdateCache.CreateLazySyncFilter<SyncCate>(entityName =>
            {
                ProductPrinterManager.ClearProductPrinterCache();
                ProductPrinterManager.ClearUserPrinterCache();
            }));

            syncConfiguration.AddSyncAndFirstSyncFilter(SyncUpdateCache.CreateSyncFilter<SyncUserConfig, IUserConfigRepository>());

            syncConfiguration.AddSyncAndFirstSyncFilter(new UserConfigSyncFilter());
            syncConfiguration.AddSyncAndFirstSyncFilter(SyncUpdateCache.CreateLazySyncFilter<SyncCate, SyncProductTagExt, SyncProductTagMapping, SyncProductCommonAttribute, SyncProductCustomerPrice, IProductRepository>());
            syncConfiguration.AddSyncAndFirstSyncFilter(SyncUpdateCache.CreateLazySyncFilter<SyncPromotionRule, IPromotionRuleRepository>());
            syncConfiguration.AddSyncAndFirstSyncFilter(SyncUpdateCache.CreateLazySyncFilter<SyncUserOption, IUserOptionRepository>());

            // These filters and subscribers refresh tool view models and notifications, so only a
            // tool process registers them.
            if (!isInSystemService)
            {
                syncConfiguration.AddSyncFilter(new SystemNotificationSyncFilter());
                syncConfiguration.AddSyncFilter(new DeviceConnectionSyncFilter());
                syncConfiguration.AddSyncFilter(new SyncUserConfigFilter());
                syncConfiguration.AddSyncFilter(SyncUpdateCache.CreateLazySyncFilter<SyncUserConfig>(entityName =>
                {
                    MainWindowViewModel.Current.HostSettingsViewModel.RefreshChangeOfflineConnModeEntryDisplay();
                }));
                syncConfiguration.AddSyncFilter(new DeviceConnectionSyncFilter());

                syncConfiguration.AddSubscriber(new RecordUploadNotificationSubscriber(true));
                syncConfiguration.AddSubscriber(new PrintHistoryReprintNotificationSubscriber());
            }
        }

        /// <summary>
        /// Marking the exception observed keeps the runtime's unobserved-exception policy from
        /// escalating it after it has been logged.
        /// </summary>
        private void TaskScheduler_UnobservedTaskException(object sender, UnobservedTaskExceptionEventArgs e)
        {
            WriteError("Task Scheduler Unobserved Task Exception:{0}", e.Exception);
            e.SetObserved();
        }

        /// <summary>
        /// The dialog appears only in a tool process, because a session-0 service has no user
        /// desktop to show it on.
        /// </summary>
        private void Application_DispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            WriteError("Application Dispatcher Unhandled Exception:{0}", e.Exception);

            if (!IsInSystemService())
            {
                ShowErrorMessage(e.Exception);
            }
            //避免异常导致程序崩溃
            e.Handled = true;
        }

        /// <summary>
        /// This event cannot cancel termination; it logs and, in a tool process, shows the error
        /// before the process ends. A non-Exception object reaches WriteError as null.
        /// </summary>
        private void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            var exception = e.ExceptionObject as Exception;

            WriteError("Application Current Domain Unhandled Exception:{0}", exception);

            if (!IsInSystemService())
            {
                ShowErrorMessage(exception);
            }
        }

        /// <summary>
        /// The exception message fills the {0} slot, with a fixed fallback text when the exception
        /// or its message is null. ErrorAsync's task is not awaited, so logging does not hold up
        /// the calling handler.
        /// </summary>
        private void WriteError(string messageFormat, Exception error)
        {
            var message = string.Format(messageFormat, error?.Message ?? "未知错误！");

            LoggerFactory.GetLogger().ErrorAsync(message, error);
            DataReportServicesFactory.DataReportService.ReportValue(DataReportKey.APP_EXCEPTION, message);
        }

        /// <summary>
        /// An empty exception message is replaced by the same fallback text WriteError uses. The
        /// body and title templates are localised first; the title carries the application version.
        /// </summary>
        private void ShowErrorMessage(Exception error)
        {
            var errorMessage = error.Message;

            if (string.IsNullOrEmpty(errorMessage))
            {
                errorMessage = "未知错误！";
            }
            var msg = "当前程序发生错误，请尝试关闭杀毒软件或电脑管家后重试或停止当前操作并及时联系我们！\n请拨打企业电话：4000000000 或者客服QQ：100000000\n错误消息：{0}".Localize();
            MessageBox.Show(string.Format(msg, errorMessage), string.Format("系统错误，版本：{0}".Localize(), Domain.Objects.PosClientContext.ApplicationVersion),
                MessageBoxButton.OK,
                MessageBoxImage.Hand);
        }
    }
}
