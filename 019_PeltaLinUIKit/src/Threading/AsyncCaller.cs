/*
 * Runs a function on a thread-pool task while a nested dispatcher frame keeps the UI thread
 * pumping, so a call made on the UI thread waits for the result without freezing the UI. If the
 * work is still running after a delay, a shared topmost loading window appears. A depth counter
 * keeps that window open until every overlapping call that showed it has finished. Calls from
 * other threads simply run the function in place, and exceptions from the task are rethrown on the
 * caller's thread.
 */
using PeltaLin.UIKit.Controls;
using System;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;

namespace PeltaLin.UIKit.Threading
{
    public static class AsyncCaller
    {
        /// <summary>
        /// Wait before the loading window appears; a call that finishes within 3 seconds never
        /// shows it.
        /// </summary>
        static TimeSpan DelayShowLoadingWindowTime = TimeSpan.FromSeconds(3);
        /// <summary>
        /// Guards _depth and serializes showing and closing the shared window.
        /// </summary>
        static readonly object _showLoadingWindowSyncObj = new object();

        /// <summary>
        /// Cleared by the Closed handler, so the next show builds a new window.
        /// </summary>
        static InternalLoadingWindow _loadingWindow = null;
        /// <summary>
        /// Number of pending calls that showed the window; two overlapping slow calls raise it to
        /// 2, and the window closes only when both have finished.
        /// </summary>
        static int _depth = 0;

        /// <summary>
        /// 在线程内执行，执行完再返回（阻塞）。所有线程会统一等待（响应中，会有进度条）。
        /// 为保证用户体验，线程内操作尽量不要大于3秒
        /// </summary>
        public static void Invoke(Action action)
        {
            // Wrapped as a Func returning null so one path serves both overloads; a null action
            // does nothing.
            Invoke<Object>(() =>
            {
                if (action != null)
                    action();
                return null;
            });
        }

        /// <summary>
        /// 在线程内执行，执行完再返回（阻塞）。所有线程会统一等待（响应中，会有进度条）。
        /// 为保证用户体验，线程内操作尽量不要大于3秒
        /// </summary>
        public static TResult Invoke<TResult>(Func<TResult> func)
        {
            var result = default(TResult);
            ExceptionDispatchInfo error = null;
            var dispatcher = Application.Current.Dispatcher;
            // Only the UI thread needs the frame; other threads run func directly below.
            if (dispatcher.Thread == Thread.CurrentThread)
            {
                var frame = new DispatcherFrame();
                // Queued with BeginInvoke so the work starts from inside the nested loop that
                // PushFrame begins pumping.
                dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                {
                    var isCompleted = false;
                    var showLoadingWindow = false;
                    // Both tasks set their flags under this lock, so either the timer sees
                    // completion and shows nothing, or it shows first and the worker then closes,
                    // keeping _depth balanced.
                    var syncObj = new object();
                    Task.Factory.StartNew(() =>
                    {
                        try
                        {
                            if (func != null)
                                result = func();
                        }
                        catch (Exception ex)
                        {
                            // Captured so the rethrow keeps the original stack trace.
                            error = ExceptionDispatchInfo.Capture(ex);
                        }
                        finally
                        {
                            lock (syncObj)
                            {
                                isCompleted = true;
                                if (showLoadingWindow)
                                {
                                    CloseLoadingWindow();
                                }
                            }
                            // Inside finally, so the frame also ends when func throws.
                            frame.Continue = false;
                        }
                    });

                    Task.Factory.StartNew(() =>
                    {
                        Thread.Sleep((int)DelayShowLoadingWindowTime.TotalMilliseconds);
                        lock (syncObj)
                        {
                            if (!isCompleted)
                            {
                                showLoadingWindow = true;
                                ShowLoadingWindow();
                            }
                        }
                    });
                }));

                // Returns once frame.Continue is false, still processing other messages, including
                // the window calls the tasks marshal here.
                Dispatcher.PushFrame(frame);
                if (error != null)
                    error.Throw();
            }
            else
            {
                if (func != null)
                    result = func();
            }

            return result;
        }


        /// <summary>
        /// Called from the timer task; it creates or reuses the window synchronously on the UI
        /// thread while holding the lock.
        /// </summary>
        static void ShowLoadingWindow()
        {
            lock (_showLoadingWindowSyncObj)
            {
                _depth++;
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    if (_loadingWindow == null)
                    {
                        _loadingWindow = CreateLoadingWindow();
                        _loadingWindow.Closed += (s, e) =>
                        {
                            _loadingWindow = null;
                        };
                        _loadingWindow.Show();

                    }
                    Console.WriteLine("show:" + _loadingWindow.GetHashCode());

                    // Shows an existing loaded window again when a later call reuses it.
                    if (_loadingWindow != null && _loadingWindow.IsLoaded)
                    {
                        _loadingWindow.Show();
                    }
                }), new object[0]);
            }
        }

        /// <summary>
        /// Creates WPF elements, so it runs only inside the dispatcher Invoke of ShowLoadingWindow.
        /// </summary>
        static InternalLoadingWindow CreateLoadingWindow()
        {
            var loadingControl = new LoadingControl();
            loadingControl.Style = Application.Current.TryFindResource(DefaultStyle.LoadingControl) as Style;
            loadingControl.Description = "处理中...";
            loadingControl.MinWidth = 150;
            loadingControl.HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch;
            loadingControl.VerticalAlignment = System.Windows.VerticalAlignment.Stretch;

            InternalLoadingWindow window = null;
            window = new InternalLoadingWindow(Guid.NewGuid().ToString(), null);
            var windowStyle = Application.Current.FindResource(Template.WindowEx_NoTitleBarStyle) as Style;
            // FindResource already throws for a missing key; this branch covers a resource that is
            // not a Style.
            if (windowStyle == null)
            {
                throw new Exception();
            }
            else
            {
                // Centers on the owner when it has a handle, otherwise on the screen.
                if (window.GetOwnerHandle() != IntPtr.Zero)
                {
                    window.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                }
                else
                {
                    window.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                }
                window.Style = windowStyle;
                window.Content = loadingControl;
                window.Topmost = true;
            }

            return window;
        }

        static void CloseLoadingWindow()
        {
            lock (_showLoadingWindowSyncObj)
            {
                _depth--;
                // Clamping at zero stops extra closes from driving the counter negative and
                // delaying later closes.
                _depth = _depth < 0 ? 0 : _depth;

                // Closes only when the last pending slow call finishes.
                if (_depth == 0)
                {
                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        Console.WriteLine("close:" + _loadingWindow.GetHashCode());
                        _loadingWindow?.InternalClose();
                    }), new object[0]);
                }
            }
        }
    }
}
