/*
 * Builds the queue view model and window from PrintQueueOptions, overlays the window on the
 * owner's bounds, and shows it modally. Printing starts only after the window first renders, when
 * the view model is passed to options.StartPrintAction. If that action throws, or it leaves
 * PrintExecutor null, the queue is closed with CloseQueue(true). The method returns false without
 * showing anything when options or its start action is null, and otherwise returns true after the
 * dialog closes.
 */
using System;
using System.Windows;
using PeltaLin.Infrastructure.Data.Log;
using PosTouch;

namespace PeltaLin.LabelPriceTagModule.Views.PrintQueue
{
    /// <summary>
    /// 全局打印队列窗口创建与展示服务
    /// </summary>
    public static class PrintQueueWindowService
    {
        /// <summary>
        /// 显示全局打印队列窗口
        /// </summary>
        /// <param name="owner">父窗口（用于确定窗口位置和大小）</param>
        /// <param name="options">打印队列配置</param>
        /// <returns>窗口是否成功打开</returns>
        public static bool ShowDialog(Window owner, PrintQueueOptions options)
        {
            if (options == null || options.StartPrintAction == null)
            {
                return false;
            }

            var viewModel = new LabelQueueViewModel(options);
            var window = new PrintQueueWindow(viewModel);

            // 设置窗口位置和大小为父窗口
            if (owner != null)
            {
                window.Owner = owner;
                window.Left = owner.Left;
                window.Top = owner.Top;
                // ActualWidth and ActualHeight make the window match the owner's rendered size.
                window.Width = owner.ActualWidth;
                window.Height = owner.ActualHeight;
            }

            EventHandler contentRenderedHandler = null;
            // The handler is declared first and assigned afterwards so that it can refer to itself
            // and unsubscribe.
            contentRenderedHandler = (sender, args) =>
            {
                // Removed before anything else, so the start action runs at most once.
                window.ContentRendered -= contentRenderedHandler;

                try
                {
                    options.StartPrintAction(viewModel);
                }
                catch (Exception ex)
                {
                    LoggerFactory.GetLogger().ErrorAsync("启动公共打印队列失败", ex);
                    LabelPricePrintHelper.AppMessageBox_Show(LocalizeExtensions.Localize("启动打印队列失败，请稍后重试。"));
                    viewModel.CloseQueue(true);
                    return;
                }

                // A start action that returns without setting PrintExecutor leaves nothing to run,
                // so the queue is closed.
                if (viewModel.PrintExecutor == null)
                {
                    viewModel.CloseQueue(true);
                }
            };

            window.ContentRendered += contentRenderedHandler;

            // Blocks until the window closes; the ContentRendered handler runs inside this modal
            // loop.
            window.ShowDialog();
            return true;
        }
    }
}
