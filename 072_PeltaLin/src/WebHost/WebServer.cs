/*
 * Hosts two endpoints: a remote-service server at the given address, and an optional HTTP server
 * with the print and device controllers. Both are created lazily on first start and published with
 * a compare-and-swap, so callers racing each other start the same stored instance. The exit
 * callback must be set before Start, because services are registered only when the remote server
 * is created. The stop methods keep the instances for reuse by a later start, and they log errors
 * instead of throwing them.
 */
using System;
using LogUtils = PeltaLin.Comm.LogUtils;
using RemoteServer = PeltaLin.Comm.Remote.RemoteServer;
using SystemService = PeltaLin.Business.Service.SystemService;
using SettingService = PeltaLin.Business.Service.SettingService;
using HttpServer = PeltaLin.Comm.Http.HttpServer;
using HttpSettingModel = PeltaLin.Model.HttpSettingModel;
using Interlocked = System.Threading.Interlocked;
using PeltaLin.Business.Controller;
using PeltaLin.Business.Service;
using PeltaLin.Comm.Remote;
using PeltaLin.Comm.Http;
using PeltaLin.WebHost.Service;

namespace PeltaLin.WebHost
{
    public class WebServer : IServerInterface
    {
        private RemoteServer remoteServer;
        private string smAddress;
        private HttpServer httpServer;
        private Action exitAction;

        public WebServer(string smAddress)
        {
            this.smAddress = smAddress;
        }

        private void InitHttpServer(HttpServer s)
        {
            s.RegisterProvider(new PrintController());
            s.RegisterProvider(new DeviceController());
        }

        /// <summary> 是否已经启动 </summary>
        public bool IsHttpStarted => httpServer != null && httpServer.IsStarted;

        /// <summary> Http端口 </summary>
        public int HttpPort => httpServer == null ? 0 : httpServer.Port;

        /// <summary> 检查是否需要自动启动Http服务 </summary>
        public void CheckStartHttp()
        {
            // The saved setting decides both whether HTTP starts at all and which port it listens
            // on.
            HttpSettingModel httpSetting = SystemService.ReadHttpSetting();
            if (httpSetting.AutoStart)
            {
                StartHttp(httpSetting.Port);
            }
        }

        /// <summary> 启动Http服务 </summary>
        public void StartHttp(int port)
        {
            if (httpServer == null)
            {
                HttpServer s = new HttpServer();
                InitHttpServer(s);

                // Stores s only if the field is still null; if another thread got there first,
                // that thread's server is started and s is dropped.
                Interlocked.CompareExchange(ref httpServer, s, null);
            }

            httpServer.Start(port);
        }

        /// <summary> 停止Http服务 </summary>
        public void StopHttp()
        {
            var s = httpServer;
            if (s != null)
            {
                SafeRun(() =>
                {
                    s.Stop();
                });
            }
        }

        private void InitRemoteServer(RemoteServer s)
        {
            s.RegisterService(new SettingService());
            s.RegisterService(new SystemService(this));

            if (exitAction != null)
            {
                s.RegisterService(new ApplicationExitService(exitAction));
            }
        }

        /// <summary> 设置应用退出的操作，该操作会被应用退出服务调用，必须在Start之前调用该方法 </summary>
        /// <param name="exitAction">退出操作</param>
        public void SetApplicationExit(Action exitAction)
        {
            if (this.remoteServer != null)
            {
                // Once the remote server exists, its services are already registered, so an exit
                // action set now could never be exposed.
                throw new ArgumentOutOfRangeException("exitAction", "必须在Start之前设置应用退出操作");
            }

            this.exitAction = exitAction;
        }

        /// <summary> 开始启动服务 </summary>
        public void Start()
        {
            if (this.remoteServer == null)
            {
                RemoteServer s = new RemoteServer(this.smAddress);
                InitRemoteServer(s);

                Interlocked.CompareExchange(ref remoteServer, s, null);
            }

            remoteServer.Start();
        }

        private void SafeRun(Action action)
        {
            try
            {
                action.Invoke();
            }
            catch (Exception e)
            {
                LogUtils.LogError(e);
            }
        }


        /// <summary> 停止服务 </summary>
        public void Stop()
        {
            // The field is read once and left set, so Stop can be called repeatedly, and a later
            // Start reuses the same remote server.
            var s = this.remoteServer;
            if (s != null)
            {
                SafeRun(() =>
                {
                    s.Stop();
                });
            }
        }
    }
}
