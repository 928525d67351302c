using System;
using PeltaLin.Infrastructure.Data.Log;

namespace PeltaLin.UIKit.Threading.ResourceLoaderThread
{
    /// <summary>
    /// The background UI thread the customer display window lives on (so the cashier's screen is
    /// not held up by the display's media and layout): one STA dispatcher thread, created on first
    /// use. Held in no part; written from the customer display view (ThreadHost.Dispatcher,
    /// ThreadHost.CreateTimer, Invoke).
    /// </summary>
    public static class ResourceLoaderThread
    {
        private static readonly Lazy<ResourceLoaderThreadHost> host = new Lazy<ResourceLoaderThreadHost>(() => new ResourceLoaderThreadHost());

        public static ResourceLoaderThreadHost ThreadHost
        {
            get { return host.Value; }
        }

        /// <summary>
        /// Runs the action on the resource loader thread and waits for it.
        /// </summary>
        public static void Invoke(Action action)
        {
            ThreadHost.Invoke(action);
        }
    }

    /// <summary>
    /// The thread of ResourceLoaderThread: its dispatcher, and timers that tick on it.
    /// </summary>
    public class ResourceLoaderThreadHost : UiThreadHost
    {
        internal ResourceLoaderThreadHost()
            : base("ResourceLoaderThread", e =>
            {
                LoggerFactory.GetLogger().ErrorAsync("ResourceLoaderThread 未处理异常：", e.Exception);
                e.Handled = true;
            })
        {
        }

        public System.Windows.Threading.DispatcherTimer CreateTimer(System.Windows.Threading.DispatcherPriority priority)
        {
            return new System.Windows.Threading.DispatcherTimer(priority, Dispatcher);
        }
    }
}
