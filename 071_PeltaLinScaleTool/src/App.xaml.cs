/*
 * Boots the scale tool as a tray application. It configures log4net, registers service and
 * repository factories with InstanceFactory, wires sync processors and filters, loads plugin
 * modules and starts the data report service, then allows only one running instance through a
 * named system mutex. Past that check it adds tray menu entries, prepares the local databases,
 * builds the main window bound to MainWindowModel.Current, and raises a login request. Sync starts
 * on a worker task, and the window is shown only when an account is present after that request.
 * Exiting uninitialises the report service and then ends the process outright.
 */
namespace PeltaLin.ScaleTool
{
	using System;
    using System.Threading;
    using PeltaLin.Core;
    using PeltaLin.Domain.Events;
    using PeltaLin.Domain.Events.User;
    using PeltaLin.Domain.Objects;
    using PeltaLin.Domain.Objects.Sync;
    using PeltaLin.Domain.Repositories;
    using PeltaLin.Domain.Repositories.Implementations;
    using PeltaLin.Domain.Services;
    using PeltaLin.Domain.Services.Implementations;
    using PeltaLin.Infrastructure.Data.Log;
    using PeltaLin.POSExternalDeviceServiceFramework.Scales.BarcodeScales;
    using PeltaLin.PluginManage;
    using PeltaLin.ScaleTool.Models;
    using PeltaLin.ScaleTool.Models.Sync;
    using PeltaLin.ScaleTool.ViewModels;
    using PeltaLin.UIKit;
    using PeltaLin.UIKit.Controls;
    using PeltaLin.POSExternalDeviceServiceFramework.Scales.BarcodeScales.BarcodeScaleDevices;
    using System.Threading.Tasks;

    /// <summary>
    /// 应用启动类
    /// </summary>
    public partial class App : PeltalinApplication
    {
        /// <summary>
        /// 程序进程唯一标识
        /// </summary>
        private static string ProcessMutexName = "Global\\PeltaLinScaleTool20230729";
        /// <summary>
        /// 进程
        /// </summary>
        private static Mutex ProcessMutex;

        /// <summary>
        ///  window
        /// </summary>
        private MainWindow window { get; set; }

        /// <summary>
        /// 启动
        /// </summary>
        /// <param name="e"></param>
        protected override void OnStartup(System.Windows.StartupEventArgs e)
        {
            //程序初始化
            log4net.Config.XmlConfigurator.Configure();
            //依赖注入绑定服务
            MapObjects();

            // Runs after MapObjects because it reads the SyncConfiguration singleton registered
            // there.
            MapSync();

            // Modules listed in the config file are loaded first; base-directory loading is
            // enabled only afterwards, for the general LoadModules pass.
            ModuleManager.Current.LoadModulesByConfig("ScaleTool.config");

            ModuleManager.Current.EnableLoadBaseDirectory = true;
            ModuleManager.Current.LoadModules();

            // The report service starts before the single-instance check, so a second copy also
            // initialises it before shutting down, and its OnExit then uninitialises it.
            DataReportServicesFactory.DataReportService.InitService(true);

            // If another process already owns the mutex, the app shuts down here, before any tray
            // items, databases or windows are created.
            if (!CheckSingleProcess())
            {
                this.Shutdown();
                return;
            }


            // Tray entry that brings the main window back after it has been hidden.
            this.AddMenuItemInTaskbar("显示传秤工具", (sender, eventArgs) =>
            {
                this.window.Show();
            });
            this.AddMenuItemInTaskbar("退出", (sender, eventArgs) =>
            {
                // Only an OK answer continues; Cancel leaves the app running in the tray.
                var confirm = MessageBox.OKCancelShow(this.window, "是否确认退出？", "提示", "确认", "取消");
                if (confirm != PeltaLin.UIKit.Controls.MessageBoxResult.OK)
                {
                    return;
                }
                // Shutdown leads into OnExit, which releases the report service and ends the
                // process.
                this.Shutdown();
            });
            base.OnStartup(e);

            #region ISystemServices 测试目录和Sqlite的包是否存在

            // The four local databases are prepared here, before any window or sync code can use
            // them.
            var systemService = Core.InstanceFactory.GetObject<ISystemServices>();
            systemService.IfNotExitCreateDB(Databases.SystemDB);
            systemService.IfNotExitCreateDB(Databases.SyncDB);
            systemService.IfNotExitCreateDB(Databases.LogDB);
            systemService.IfNotExitCreateDB(Databases.UpDownOrderDB);
            var repos = Core.InstanceFactory.GetObject<IOwnerRepository>();
            // Marks the owner record with the scale industry version, the same value sent with the
            // login request below.
            repos.ModifyType(IndustryVersion.Scale);
            #endregion
            this.window = new MainWindow();
            // The window shares the process-wide MainWindowModel instance instead of creating its
            // own model.
            this.window.DataContext = MainWindowModel.Current;

            // FromVisual returns null when the window has no presentation source yet, and in that
            // case Apphandle is left unchanged.
            var handle = (System.Windows.Interop.HwndSource)System.Windows.PresentationSource.FromVisual(window);
            if (handle != null)
            {
                MainWindowModel.Current.Apphandle = handle.Handle;
            }
            // Double-clicking the tray icon shows the window, just like the first tray menu entry.
            this.AddEventInTaskbar(NotifyIconEventEnum.LeftMouseDoubleClick, (sender, eventArgs) =>
            {
                this.window.Show();
            });

            // SaveAutoStartApp runs on a background thread and only for events whose state is
            // Started, not for other application state changes.
            new ApplicationEvent().AddEventHandler(new Action<ApplicationEventArgs>(this.SaveAutoStartApp), ThreadOption.BackgroundThread, false, o => o.ApplicationState == ApplicationState.Started);
            // HasUserLogin and the scale industry version are passed to whatever handles the login
            // request.
            new RequestUserLoginEvent().RaiseEvent(new RequestUserLoginEventArgs() { HasUserLogin = true, RequestLoginIndustryVersion = IndustryVersion.Scale });
            // Sync and the window depend on an account being set once the request returns; with no
            // account the app stays in the tray and neither of them runs.
            if (SecurityContext.Account != null)
            {
                this.StartSync();
                window.Show();
            }
        }

        /// <summary>
        /// 启动同步
        /// </summary>
        private void StartSync()
        {
            // Sync runs on a task so that OnStartup returns without blocking the UI thread; the
            // task is not awaited.
            Task.Factory.StartNew(() =>
            {
                PeltaLin.Domain.Services.SyncClient.Current.StartSync();
            });
        }
        /// <summary>
        /// 退出
        /// </summary>
        /// <param name="e"></param>
        protected override void OnExit(System.Windows.ExitEventArgs e)
        {
            // 清理资源
            DataReportServicesFactory.DataReportService.UninitService();
            // Environment.Exit after base.OnExit ends the process even if worker threads, such as
            // the sync task, are still running.
            base.OnExit(e);
            Environment.Exit(0);
        }

        /// <summary>
        /// 初始化依赖对象绑定
        /// </summary>
        private void MapObjects()
        {


            //映射写日志的对象
            InstanceFactory.Current.MapDelegate<ILogger>(() => { return new Log4NetWrapper(); }, null, true);

            // 映射客户端对象
            InstanceFactory.Current.MapDelegate<ClientContext>(() => { return new ToolClientContext(); }, null, true);

            //接口域
            InstanceFactory.Current.MapDelegateIfNotExit<IAreaDomainServices>(() => { return new AreaDomainServices(); });
            InstanceFactory.Current.MapDelegateIfNotExit<IAreaDomainRepository>(() => { return new AreaDomainRepository(); });
            InstanceFactory.Current.MapDelegateIfNotExit<IStoreApiServices>(() => { return new StoreApiServices(); });
            InstanceFactory.Current.MapDelegateIfNotExit<IOwnerRepository>(() => { return new OwnerRepository(); });

            //本地sive服务
            InstanceFactory.Current.MapDelegateIfNotExit<ISystemServices>(() => { return new ToolSystemServices(); });
            InstanceFactory.Current.MapDelegateIfNotExit<IUserConfigRepository>(() => { return new UserConfigRepository(); });
            #region 绑定本地数据库操作对象
            InstanceFactory.Current.MapDelegateIfNotExit<ISystemSettingRepository>(() => { return new SystemSettingRepository(); }); //自己写的sqlite查询
            #endregion

            //中央通知相关类的依赖注入
            InstanceFactory.Current.MapDelegate<INotifyRecordsRepository>(() => { return new NotifyRecordsRepository(); });
            InstanceFactory.Current.MapDelegate<INotifyFlagRepository>(() => { return new NotifyFlagRepository(); });

            // 新建同步服务
            InstanceFactory.Current.MapDelegate<INewSyncServices>(() => { return new NewSyncServices(); });
            //同步处理服务
            InstanceFactory.Current.MapDelegate<ISyncDialogHander>(() => { return new SyncDialogHander(); });
            // Registered as a ready-made instance, so it exists from this point on, and MapSync
            // later retrieves and extends this same object.
            InstanceFactory.Current.MapSingleton<SyncConfiguration>(new ScaleToolSyncConfiguration());
            InstanceFactory.Current.MapDelegateIfNotExit<IScaleToolRepository>(() => { return new ScaleToolRepository(); });

            // 营业
            InstanceFactory.Current.MapDelegateIfNotExit<ICashierRepository>(() => { return new CashierRepository(); });// 收银管理：
            InstanceFactory.Current.MapDelegateIfNotExit<ICashierResultRepository>(() => { return new CashierResultRepository(); });// 收银结账
            InstanceFactory.Current.MapDelegateIfNotExit<IFreshIdentificationCodeService>(() => { return new FreshIdentificationCodeService(); });// 生鲜识别器服务
            InstanceFactory.Current.MapDelegateIfNotExit<IProductUnitRepository>(() => { return new ProductUnitRepository(); });
            InstanceFactory.Current.MapDelegateIfNotExit<IBarcodeDataFormatRepository>(() => { return new BarcodeDataFormatRepository(); });
            // These three services are built immediately and shared, unlike the delegate mappings
            // above, which create objects through factory lambdas.
            InstanceFactory.Current.MapSingleton<ISyncUserService>(new SyncUserService());
            InstanceFactory.Current.MapSingleton<IDownloadServices>(new DownloadServices());
            InstanceFactory.Current.MapSingleton<IScaleToolService>(new ScaleToolService());

            // 条码秤
            InstanceFactory.Current.MapDelegateIfNotExit<IBarcodeScaleDevice>(() => { return new AclasBarcodeScaleDevice(); }, this.GetBarcodeScaleDeviceKey(BarcodeScaleDeviceManufacturers.Aclas));
            InstanceFactory.Current.MapDelegateIfNotExit<IBarcodeScaleDevice>(() => { return new DahuaBarcodeScaleDevice(); }, this.GetBarcodeScaleDeviceKey(BarcodeScaleDeviceManufacturers.DaHua));
            InstanceFactory.Current.MapDelegateIfNotExit<IBarcodeScaleDevice>(() => { return new MTScaleBarcodeScaleDevice(); }, this.GetBarcodeScaleDeviceKey(BarcodeScaleDeviceManufacturers.MTScale));
            InstanceFactory.Current.MapDelegateIfNotExit<IBarcodeScaleDevice>(() => { return new OnePlusOneBarcodeScaleDevice(); }, this.GetBarcodeScaleDeviceKey(BarcodeScaleDeviceManufacturers.OnePlusOne));
            InstanceFactory.Current.MapDelegateIfNotExit<IBarcodeScaleDevice>(() => { return new RongTaBarcodeScaleDevice(); }, this.GetBarcodeScaleDeviceKey(BarcodeScaleDeviceManufacturers.RongTa));
            InstanceFactory.Current.MapDelegateIfNotExit<IBarcodeScaleDevice>(() => { return new BLSBarcodeScaleDevice(); }, this.GetBarcodeScaleDeviceKey(BarcodeScaleDeviceManufacturers.MUABLS));
            InstanceFactory.Current.MapDelegateIfNotExit<IBarcodeScaleDevice>(() => { return new TaiHangBarcodeScaleDevice(); }, this.GetBarcodeScaleDeviceKey(BarcodeScaleDeviceManufacturers.TaiHang));
            InstanceFactory.Current.MapDelegateIfNotExit<IBarcodeScaleDevice>(() => { return new SiGangBarcodeScaleDevice(); }, this.GetBarcodeScaleDeviceKey(BarcodeScaleDeviceManufacturers.SiGang));


        }
        /// <summary>
        /// 初始化依赖对象绑定
        /// </summary>
        private void MapSync()
        {
            //订阅通知
            NotifyConfiguration.AddSubscriber(new SyncHandler());
            // 新的通知机制
            var syncConfig = PeltaLin.Core.InstanceFactory.Current.GetInstance<SyncConfiguration>();
            // The processor's callback passes the sync data and result to SyncManager to clear
            // cached data once a sync completes.
            syncConfig.AddProcessor(new Sync140ContentProcessor((syncContent, sd, result) =>
            {
                // 同步完成后清理缓存
                SyncManager.ClearCasheAfterSync(sd, result);
            }));
            // Product filtering applies to both regular and first sync, while scale order tasks
            // get a separate filter for each kind.
            syncConfig.AddSyncAndFirstSyncFilter(new ProductSyncFilter());
            syncConfig.AddSyncFilter(new ScaleOrderTaskSyncFilter());
            syncConfig.AddFirstSyncFilter(new ScaleOrderTaskFirstSyncFilter());
            
        }
        /// <summary>
        /// 绑定对象的Key
        /// </summary>
        /// <param name="manufacturers"></param>
        /// <returns></returns>
        private string GetBarcodeScaleDeviceKey(PeltaLin.POSExternalDeviceServiceFramework.Scales.BarcodeScales.BarcodeScaleDeviceManufacturers manufacturers)
        {
            // Uses the enum member's name, so renaming a BarcodeScaleDeviceManufacturers member
            // changes the key its device is registered under.
            return this.GetDeviceKey("BarcodeScaleDevice", manufacturers.ToString());
        }

        /// <summary>
        /// 绑定对象的Key
        /// </summary>
        /// <param name="deviceType"></param>
        /// <param name="deviceId"></param>
        /// <returns></returns>
        private string GetDeviceKey(string deviceType, string deviceId)
        {
            // Plain concatenation with no separator: device type BarcodeScaleDevice and id X give
            // BarcodeScaleDeviceX.
            return deviceType + deviceId;
        }

        /// <summary>
        /// 开机自启动
        /// </summary>
        /// <param name="args"></param>
        private void SaveAutoStartApp(ApplicationEventArgs args)
        {
            try
            {
                // Writing under LocalMachine needs administrative rights; any failure goes to the
                // catch below and is only logged.
                Microsoft.Win32.RegistryKey loca1 =
                    Microsoft.Win32.Registry.LocalMachine;

                // The Run key lists programs Windows starts at logon, and CreateSubKey opens it
                // when it already exists.
                Microsoft.Win32.RegistryKey rg =
                    loca1.CreateSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Run\");

                // The value name is the executable's file name and its data is the full path, so
                // registering again under the same file name overwrites the earlier entry.
                string path = System.Reflection.Assembly.GetEntryAssembly().Location;
                string name = new System.IO.FileInfo(path).Name;
                rg.SetValue(name, path);
                loca1.Close();
            }
            catch (Exception ex)
            {
                // The error is logged and swallowed, so the app keeps running without the
                // autostart entry.
                LoggerFactory.GetLogger().ErrorAsync("是否开机启动设置失败！", ex);
            }
        }

        /// <summary>
        /// 检查单进程活动
        /// </summary>
        /// <returns></returns>
        private bool CheckSingleProcess()
        {
            //是否是第一个实例
            bool result = false;
            //获得互斥量
            ProcessMutex = new Mutex(true, ProcessMutexName, out result);
            //返回结果
            if (!result)
            {
                // createdNew comes back false when another process already holds a mutex with this
                // name; the Global prefix makes the name visible across user sessions.
                MessageBox.OKShow(this.window, "只允许运行一个银豹传秤工具，请确认！", "提示", "确认");
                return false;
            }
            // The static ProcessMutex field keeps the owned mutex referenced for the whole run, so
            // later launches keep finding it taken.
            return true;
        }
    }
}
