/*
 * Runs the web server as a Windows service and offers a simple wait/notify gate for threads. The
 * server is built once in the constructor; starting brings up the remote server before the
 * optional HTTP server, and stopping shuts them down in reverse order.
 */
using PeltaLin.WebHost;
using Timer = System.Threading.Timer;
using ServiceController = System.ServiceProcess.ServiceController;
using ServiceBase = System.ServiceProcess.ServiceBase;
using System.Threading;

namespace PeltaLin.WebHost.Service
{
    /// <summary> 宿主服务 </summary>
    public class HostService : ServiceBase
    {

        private WebServer server;
        
        public HostService() {
            server = new WebServer("SmPeltaLinWebServer");
        }

        protected override void OnStart(string[] args)
        {
            base.OnStart(args);

            server.Start();
            server.CheckStartHttp();
            
        }

        protected override void OnStop()
        {
            base.OnStop();
            server.StopHttp();
            server.Stop();
        }
    }

    /// <summary> 服务等待器 </summary>
    public static class ServiceWaiting
    {
        private static readonly object serviceLock = new object();

        /// <summary> 等待唤醒 </summary>
        public static void Wait()
        {
            lock (serviceLock)
            {
                // Blocks until another thread calls Notify. Pulses are not stored, so a Notify
                // that happens before a thread enters Wait does not release that thread.
                Monitor.Wait(serviceLock);
            }
        }

        /// <summary> 唤醒等待的线程 </summary>
        public static void Notify()
        {
            lock (serviceLock)
            {
                Monitor.PulseAll(serviceLock);
            }
        }
    }
}
