/*
 * Shows a modal progress window that cannot be closed while a Func<bool> runs on a thread-pool
 * task, then closes itself and returns the task's result. The constructor registers the window in
 * LoadingWindow.RunningLoadingWindows under its id and starts the task at once. When the task
 * returns or throws, the finally block runs InternalClose on the window's dispatcher. OnClosing
 * refuses every close until InternalClose sets _allowClose, and OnClosed frees the id for reuse.
 */
using System;
using System.ComponentModel;

namespace PeltaLin.UIKit.Controls
{
    internal class InternalLoadingWindow : WindowEx, ILoadingWindow
    {
        private bool _allowClose = false;

        public InternalLoadingWindow(string id, Func<bool> task)
        {
            this.ShowInTaskbar = false;
            this.SizeToContent = System.Windows.SizeToContent.WidthAndHeight;

            this.Task = task;
            this.Id = id;

            // Ids must be non-empty and not already registered; the Builder always supplies one (a
            // GUID when none is given), and LoadingWindow.ShowDialog checks for duplicates before
            // getting here.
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
            if (this.Task != null)
            {
                System.Threading.Tasks.Task.Factory.StartNew(() =>
                {
                    try
                    {
                        try
                        {
                            this.TaskResult = this.Task?.Invoke();
                        }
                        catch (Exception ex)
                        {
                            // A throwing task is only logged, so TaskResult stays null and
                            // InternalShowDialog returns null.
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
            e.Cancel = !_allowClose;
        }

        protected override void OnClosed()
        {
            base.OnClosed();

            if (LoadingWindow.RunningLoadingWindows.ContainsKey(this.Id))
            {
                LoadingWindow.RunningLoadingWindows.Remove(this.Id);
            }
        }

        public bool? InternalShowDialog()
        {
            // If the task finished before the dialog is shown, TaskResult is already set and the
            // modal loop is skipped.
            if (this.TaskResult == null)
            {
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
