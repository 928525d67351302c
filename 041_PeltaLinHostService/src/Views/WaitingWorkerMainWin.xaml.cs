/*
 * A modal waiting window that runs ThreadAction on its own thread once loaded. It closes with
 * DialogResult true when the action returns true, and false when it returns false, throws or runs
 * past Timeout. Every close is queued on the UI thread and checks IsDisposed, which the Closed
 * handler sets, so only the first close takes effect. A thread-pool loop enforces the timeout by
 * polling once a second and aborting the worker. Callers set MessageText, Timeout and ThreadAction
 * before showing the window, and setting DialogResult requires the window to be opened with
 * ShowDialog.
 */
using System;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Threading;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.HostService.Views
{
    /// <summary>
    /// Interaction logic for WaitingWorkerMainWin.xaml
    /// </summary>
    public partial class WaitingWorkerMainWin : WindowEx
    {
      
        public WaitingWorkerMainWin()
        {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(WaitingWorkerMainWin_Loaded);
            this.Closed += WaitingWorkerMainWin_Closed;
        }

        void WaitingWorkerMainWin_Closed(object sender, EventArgs e)
        {
            // Once the window has closed, any close still queued from the worker or the timeout
            // loop is skipped.
            IsDisposed = true;
        }

        /// <summary>
        /// 提示信息
        /// </summary>
        public string MessageText
        {
            // The text is read and written directly on the text block, so it is usable only after
            // InitializeComponent.
            get { return tbMessage.Text; }
            set { tbMessage.Text = value; }
        }

        /// <summary>
        /// 超时时间，单位 秒 
        /// </summary>
        public int Timeout { set; get; }

        /// <summary>
        /// This flag is written in Closed and read in the close callbacks queued on the UI thread.
        /// </summary>
        bool IsDisposed = false;

        bool isFormClosed = false;
        private Thread _thread = null;
        /// <summary>
        /// 线程处理任务，返回true 线程成功，返回false 线程失败
        /// </summary>
        public Func<bool> ThreadAction = null;

        void WaitingWorkerMainWin_Loaded(object sender, RoutedEventArgs e)
        {
            // Without a ThreadAction, no thread or timeout starts, and the window stays open until
            // something else closes it.
            if (ThreadAction != null)
            {
                // ThreadAction runs off the UI thread, so any UI work inside it must be marshalled
                // back, as the close calls here are.
                _thread = new Thread(new ThreadStart(() =>
                {
                    try
                    {
                        if (ThreadAction())
                        {
                            // The success path checks IsDisposed, like the other paths.
                            ThreadManager.OnUiThread(() =>
                            {
                                if (!IsDisposed)
                                {
                                    this.DialogResult = true;
                                    this.Close();
                                }
                            });
                        }
                        else
                        {
                            ThreadManager.OnUiThread(() =>
                            {
                                if (!IsDisposed)
                                {
                                    this.DialogResult = false;
                                    this.Close();
                                }
                            });
                        }
                    }
                    catch (Exception exception)
                    {
                        // An exception closes with DialogResult false, so callers see the
                        // same result as failure.
                        LoggerFactory.GetLogger().ErrorAsync("Lock Operation：" + exception.ToString());
                        ThreadManager.OnUiThread(() =>
                        {
                            if (!IsDisposed)
                            {
                                this.DialogResult = false;
                                this.Close();
                            }
                        });
                    }
                }));
                _thread.Start();
                // A Timeout of zero or less starts no watcher, so the window waits for
                // ThreadAction however long it takes.
                if (Timeout > 0)
                {
                    if (!isFormClosed)
                    {
                        // The start time is taken at Loaded, so the timeout counts from when the
                        // window appeared.
                        DateTime start = DateTime.Now;

                        //另外一个线程等待超时时间
                        ThreadPool.QueueUserWorkItem((o) =>
                        {
                            while (true)
                            {
                                if (isFormClosed)
                                {
                                    break;
                                }

                                Thread.Sleep(1000);
                                // The elapsed time is checked after each one-second sleep, so a
                                // Timeout of 5 trips on about the fifth pass.
                                if ((DateTime.Now - start).TotalSeconds >= Timeout)
                                {
                                    // If the worker has already finished, nothing is aborted; its
                                    // own close normally runs first, and the close below is then
                                    // skipped.
                                    if (_thread.IsAlive)
                                    {
                                        // Thread.Abort raises ThreadAbortException inside
                                        // ThreadAction, which the catch above logs and then queues
                                        // a close with false. The close with false queued below may
                                        // run first; whichever runs second is skipped by the
                                        // IsDisposed check.
                                        _thread.Abort();
                                    }
                                    ThreadManager.OnUiThread(() =>
                                    {
                                        if (!IsDisposed)
                                        {
                                            this.DialogResult = false;
                                            this.Close();
                                        }
                                    });
                                    // The loop exits after the first timeout, so at most one
                                    // timeout close is queued.
                                    break;
                                }
                            }
                        });
                    }
                }
            }


        }
    }
}
