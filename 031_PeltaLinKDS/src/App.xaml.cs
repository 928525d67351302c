/*
 * Starts the application: it configures logging, registers service and repository factories, loads
 * modules from a config file and starts the data report service, then runs the base startup. It
 * then allows only one running instance through a named mutex and raises a user login request. If
 * an account is set afterwards, it waits for the cashier login state before creating and showing
 * the main window. On exit it stops the report service and ends the process.
 */
using log4net;
using PeltaLin.Core;
using PeltaLin.Domain.Events;
using PeltaLin.Domain.Events.User;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Repositories.Implementations;
using PeltaLin.Domain.Services;
using PeltaLin.Domain.Services.Implementations;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.PluginManage;
using PeltaLin.UIKit;
using PeltaLin.UIKit.Controls;
using System;
using System.Threading;
using System.Windows;

namespace PeltaLin.KDS
{
    public partial class App : PeltalinApplication
    {
        /// <summary>
        /// Static so the mutex stays referenced, and held, for the life of the process.
        /// </summary>
        private static Mutex ProcessMutex;

        /// <summary>
        /// The "Global\" prefix makes the name visible across all sessions on the machine.
        /// </summary>
        private static string ProcessMutexName = "Global\\PeltaLinKDS20230810";

        private MainWindow window;

        public App()
        {
            // Closing windows never ends the process, so it stays alive through login before any
            // main window exists; only an explicit Shutdown ends it.
            ShutdownMode = ShutdownMode.OnExplicitShutdown;
        }

        protected override void OnStartup(StartupEventArgs e)
        {
            log4net.Config.XmlConfigurator.Configure();
            MapObjects();
            ModuleManager.Current.LoadModulesByConfig("KDS.config");
            DataReportServicesFactory.DataReportService.InitService(true);

            base.OnStartup(e);

            // The check runs after modules and the report service have started, so a refused
            // instance initializes them too; Shutdown then reaches OnExit, which uninitializes the
            // service.
            if (!CheckSingleProcess())
            {
                Shutdown();
                return;
            }

            new RequestUserLoginEvent().RaiseEvent(new RequestUserLoginEventArgs() { HasUserLogin = true });
            if (SecurityContext.Account != null)
            {
                // Registered before the cashier login is raised, on the UI thread because it
                // creates a window; the filter ignores every state except AfterCashierLogin.
                new ApplicationEvent().AddEventHandler(OpenMainWindow, ThreadOption.UIThread, false, o => o.ApplicationState == ApplicationState.AfterCashierLogin);
                PosClientContext.ApplicationState = ApplicationState.ApplicationLoadWithCashierLogin;
                new RequestCashierLoginEvent().RaiseEvent(new RequestCashierLoginEventArgs());
            }
        }

        private void OpenMainWindow(ApplicationEventArgs args)
        {
            window = new MainWindow();
            MainWindow = window;
            window.Show();
        }

        protected override void OnExit(ExitEventArgs e)
        {
            DataReportServicesFactory.DataReportService.UninitService();
            // Environment.Exit does not return, so the process ends here with code 0 and
            // base.OnExit is never reached.
            Environment.Exit(0);
            base.OnExit(e);
        }

        private void MapObjects()
        {
            InstanceFactory.Current.MapDelegate(() => new ClientContext());
            InstanceFactory.Current.MapDelegate<ILogger>(() => new Log4NetWrapper());

            // Unlike the two plain mappings above, these keep any mapping already registered for
            // the interface.
            InstanceFactory.Current.MapDelegateIfNotExit<IAreaDomainServices>(() => new AreaDomainServices());
            InstanceFactory.Current.MapDelegateIfNotExit<IAreaDomainRepository>(() => new AreaDomainRepository());
            InstanceFactory.Current.MapDelegateIfNotExit<IStoreApiServices>(() => new StoreApiServices());
            InstanceFactory.Current.MapDelegateIfNotExit<ISystemServices>(() => new SystemServices());

            InstanceFactory.Current.MapDelegateIfNotExit<IUserConfigRepository>(() => new UserConfigRepository());
            InstanceFactory.Current.MapDelegateIfNotExit<ISystemSettingRepository>(() => new SystemSettingRepository());

            InstanceFactory.Current.MapDelegateIfNotExit<ICashierRepository>(() => new CashierRepository());
            InstanceFactory.Current.MapDelegateIfNotExit<ICashierResultRepository>(() => new CashierResultRepository());

            InstanceFactory.Current.MapDelegateIfNotExit<IKitchenOrderRepository>(() => new KitchenOrderRepository());
            InstanceFactory.Current.MapDelegateIfNotExit<IProductOrderRepository>(() => new ProductOrderRepository());
            InstanceFactory.Current.MapDelegateIfNotExit<IProductOrderServices>(() => new ProductOrderServices());

            InstanceFactory.Current.MapDelegateIfNotExit<IVoiceServices>(() => new VoiceServices());
        }

        private bool CheckSingleProcess()
        {
            bool createdNew;
            // With initiallyOwned true, this process owns the mutex only when createdNew is true;
            // false means another process already created it.
            ProcessMutex = new Mutex(true, ProcessMutexName, out createdNew);
            if (!createdNew)
            {
                // window is still null here, because the main window is only created after cashier
                // login.
                PeltaLin.UIKit.Controls.MessageBox.OKShow(window, "只允许运行一个KDS程序，请确认！", "提示", "确认");
                return false;
            }

            return true;
        }
    }
}
