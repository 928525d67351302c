/*
 * Plugin entry that prepares the CEF browser runtime instead of contributing views:
 * CreatePluginView yields null and LoadPluginViewConfigs an empty list. Init subscribes one
 * startup routine to two triggers: the application reaching the Started state, and a published
 * CefWebBrowser event. That routine verifies CEF and offers a download dialog when verification
 * fails. On success it writes native.js into the website folder, initializes CEF while timing it,
 * and hooks application exit so CEF is closed on shutdown.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using PeltaLin.Core;
using PeltaLin.PluginManage;
using PeltaLin.UIKit.Controls;
using PeltaLin.CEFPlugin.Properties;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure.Data.Log;
using Xilium.CefGlue;
using Xilium.CefGlue.WindowsForms;
using System.Text;
using PeltaLin.Domain.Events;
using IPlugin = PeltaLin.PluginManage.IPlugin;
using PluginViewConfig = PeltaLin.PluginManage.PluginViewConfig;

namespace PeltaLin.CEFPlugin
{
    /// <summary>
    /// CEF内核插件入口类
    /// </summary>
    public class CEFMainPluginEntry : IPlugin
    {
        public object CreatePluginView(PluginViewConfig pluginViewConfig)
        {
            return null;
        }

        public bool Init()
        {
            //抢先订阅启动画面显示在直接下载CEF时，支持软件启动完毕后进行下载操作
            var appEvent = new ApplicationEvent();
            // Only events whose state is Started reach InitCef, so CEF setup waits until the
            // application has finished starting.
            appEvent.AddEventHandler(InitCef, ThreadOption.PublisherThread, false,
                args => args.ApplicationState == PeltaLin.Domain.Objects.ApplicationState.Started);

            EventAggregatorFactory.GetInstance()
                                  .GetEvent<PubSubEvent<CefWebBrowser>>()
                                  .Subscribe(InitCef);

            return true;
        }

        private void InitCef(CefWebBrowser app)
        {
            InitCef();
        }

        private void InitCef(ApplicationEventArgs args)
        {
            InitCef();
        }

        private void InitCef()
        {
            // The check is repeated below after the dialog, so a runtime downloaded through
            // CefLoader can still pass and be initialized in the same call.
            if (!CefWebApp.VerifyCEF())
            {
                //CEF不完整时，并显示界面，提供下载功能
                NavigationWindowService.ShowDialogWindow(new CefLoader());
            }

            //如果验证通过，并注册CEF退出事件
            if (CefWebApp.VerifyCEF())
            {
                string websitePath = Path.Combine(PosClientContext.ApplicationPath, "website");
                if (!Directory.Exists(websitePath))
                {
                    Directory.CreateDirectory(websitePath);
                }

                //将native.js写入website目录，让CEF加载
                File.WriteAllText(
                    Path.Combine(PosClientContext.ApplicationPath, @"website\native.js"), 
                    Resources.nativeJs, 
                    Encoding.UTF8);
                ulong ticks = DataReportServicesFactory.DataReportService.SafeGetTickCount();
                CefWebApp.InitCEF();
                // Elapsed time is the difference of two tick counts; for example, 5300 - 5000
                // reports 300 as InitCEFCostTime.
                ulong costTime = DataReportServicesFactory.DataReportService.SafeGetTickCount() - ticks;
                DataReportServicesFactory.DataReportService.ReportValue(DataReportKey.InitCEFCostTime, (long)costTime);
                Application.Current.Exit += Current_Exit;
            }
            else
            {
                LoggerFactory.GetLogger().Error(LocalizeExtensions.Localize("CEF验证失败无法启动！", "Full", false, null));
            }
        }

        private void Current_Exit(object sender, ExitEventArgs e)
        {
            // Unsubscribing first keeps the handler from holding the plugin or running a second
            // time.
            Application.Current.Exit -= Current_Exit;
            if (!string.IsNullOrEmpty(CefWebApp.GetCefPath()))
            {
                CefWebApp.CloseCEF();
            }
        }

        public IEnumerable<PluginViewConfig> LoadPluginViewConfigs()
        {
            return new List<PluginViewConfig>();
        }

        public bool Reset()
        {
            return true;
        }
    }
}
