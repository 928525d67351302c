/*
 * Same loading-window behaviour as InternalLoadingWindow, but built on NoActivateWindow. The
 * constructor registers the id in LoadingWindow.RunningLoadingWindows and starts the task. The
 * finally block closes the window on its dispatcher once the task returns or throws. OnClosing
 * blocks every close until InternalClose runs, and OnClosed frees the id.
 */
using System;
using System.ComponentModel;
using System.Windows;
using Application = System.Windows.Application;
using KeyEventArgs = System.Windows.Input.KeyEventArgs;

namespace PeltaLin.UIKit.Controls
{
    internal class InternalNoActivateLoadingWindow : NoActivateWindow, ILoadingWindow
    {
        private bool _allowClose = false;

        public InternalNoActivateLoadingWindow(string id, Func<bool> task)
        {
            this.ShowInTaskbar = false;
            this.SizeToContent = SizeToContent.WidthAndHeight;

            this.Task = task;
            this.Id = id;

            if (!string.IsNullOrEmpty(this.Id))
            {
                if (!LoadingWindow.RunningLoadingWindows.ContainsKey(this.Id))
                {
                    LoadingWindow.RunningLoadingWindows.Add(this.Id, this);
                }
                else
                {
                    throw new Exception("实现错误");
                }
            }
            else
            {
                throw new Exception("实现错误");
            }

            this.TaskResult = null;
            // With a null task nothing starts, so the window stays open until InternalClose runs,
            // for example through LoadingWindow.Close with this id.
            if (this.Task != null)
            {
                System.Threading.Tasks.Task.Factory.StartNew(() =>
                {
                    try
                    {
                        try
                        {
                            // Runs on a pool thread, so TaskResult is written off the UI thread;
                            // an exception leaves it null.
                            this.TaskResult = this.Task?.Invoke();
                        }
                        catch (Exception ex)
                        {
                            Logger.ErrorAsync(ex);
                        }
                    }
                    finally
                    {
                        this.Dispatcher?.Invoke(new Action(() =>
                        {
                            this.InternalClose();
                        }));
                    }
                });
            }
        }

        public string Id { get; private set; }

        public Func<bool> Task { get; private set; }

        public bool? TaskResult { get; private set; }


        protected override void OnClosing(CancelEventArgs e)
        {
            // Close requests such as the title-bar button or Alt+F4 are cancelled while
            // _allowClose is false.
            e.Cancel = !_allowClose;
        }

        protected override void OnClosed()
        {
            base.OnClosed();

            // Removing the entry lets a later ShowDialog with the same id open a new window
            // instead of returning null.
            if (LoadingWindow.RunningLoadingWindows.ContainsKey(this.Id))
            {
                LoadingWindow.RunningLoadingWindows.Remove(this.Id);
            }
        }

        public bool? InternalShowDialog()
        {
            if (this.TaskResult == null)
            {
                // Blocks until the task's finally block calls InternalClose through the
                // dispatcher.
                this.ShowDialog();
            }
            return this.TaskResult;
        }

        public void InternalClose()
        {
            this._allowClose = true;
            this.Close();
        }
    }
}
