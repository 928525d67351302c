using System;
using System.Threading;
using System.Windows.Threading;

namespace PeltaLin.UIKit.Threading
{
    /// <summary>
    /// A background STA thread running its own dispatcher, so windows can be shown off the main
    /// UI thread. Unhandled dispatcher exceptions go to the given callback.
    /// </summary>
    public class UiThreadHost
    {
        private readonly Dispatcher _dispatcher;

        public UiThreadHost(string name, Action<DispatcherUnhandledExceptionEventArgs> onUnhandledException)
        {
            Dispatcher dispatcher = null;
            using (var ready = new ManualResetEvent(false))
            {
                var thread = new Thread(() =>
                {
                    dispatcher = Dispatcher.CurrentDispatcher;
                    if (onUnhandledException != null)
                    {
                        dispatcher.UnhandledException += (s, e) => onUnhandledException(e);
                    }
                    ready.Set();
                    Dispatcher.Run();
                })
                {
                    IsBackground = true,
                    Name = name
                };
                thread.SetApartmentState(ApartmentState.STA);
                thread.Start();
                ready.WaitOne();
            }
            _dispatcher = dispatcher;
        }

        public Dispatcher Dispatcher => _dispatcher;

        public void Invoke(Action action)
        {
            if (_dispatcher.CheckAccess())
                action();
            else
                _dispatcher.Invoke((Delegate)action);
        }

        public void BeginInvoke(Action action)
        {
            _dispatcher.BeginInvoke((Delegate)action);
        }
    }
}
