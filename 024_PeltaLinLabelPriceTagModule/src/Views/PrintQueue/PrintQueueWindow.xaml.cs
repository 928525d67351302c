/*
 * Window that hosts the print queue view model and closes itself when the view model raises
 * CloseRequested, from any thread. The handler is kept in a field so that OnClosed can detach the
 * same delegate before it tells the queue to close.
 */
using System;
using System.Windows;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.LabelPriceTagModule.Views.PrintQueue
{
    /// <summary>
    /// 全局打印队列窗口 - 独立的标签打印进度管理界面
    /// </summary>
    public partial class PrintQueueWindow : WindowEx
    {
        private readonly LabelQueueViewModel viewModel;
        /// <summary>
        /// Stored so the identical delegate instance can be removed in OnClosed.
        /// </summary>
        private readonly Action closeRequestedHandler;

        public PrintQueueWindow(LabelQueueViewModel viewModel)
        {
            InitializeComponent();
            this.viewModel = viewModel;

            closeRequestedHandler = () =>
            {
                // Once the dispatcher is shutting down, no close is attempted.
                if (this.Dispatcher.HasShutdownStarted)
                {
                    return;
                }

                // CloseRequested may be raised off the UI thread, and Close must run on the
                // window's dispatcher.
                if (this.Dispatcher.CheckAccess())
                {
                    Close();
                }
                else
                {
                    this.Dispatcher.BeginInvoke(new Action(Close));
                }
            };

            this.viewModel.CloseRequested += closeRequestedHandler;
            DataContext = viewModel;
        }

        protected override void OnClosed()
        {
            // Detaching before CloseQueue means any CloseRequested raised during it no longer
            // reaches this already closed window.
            viewModel.CloseRequested -= closeRequestedHandler;
            viewModel.CloseQueue(false);
            base.OnClosed();
        }
    }
}
