/*
 * Sets up a modal waiting dialog and a background condition poller, and plugs them into
 * WaitingWorkerThread through its delegate properties, which Init assigns. Lock shows a WinForms
 * dialog and LockForWPF a WPF window, each created on the UI thread through
 * ThreadManager.OnUiThread. Both pass the caller's action and timeout to the dialog and report
 * whether it closed successfully. Work returns at once and runs its action on a thread pool thread
 * when a condition turns true.
 */
using System;
using System.Threading;
using System.Windows.Threading;
using PeltaLin.Infrastructure.Threading;
using PosTouch.Properties;
using PosTouch.Views.ChildViews.MessageBoxViews;
using PeltaLin.HostService.Views;
using System.Windows.Forms;

namespace PosTouch
{
    /// <summary>
    /// 等待悬浮框帮助类
    /// </summary>
    class WaitingWorkerThreadEx
    {
        /// <summary>
        /// 初始化设置
        /// </summary>
        public static void Init()
        {
            //注入Lock方法
            WaitingWorkerThread.LockFunc = Lock;

            //注入LockForWPF方法
            WaitingWorkerThread.LockForWPFFunc = LockForWPF;

            //注入Work方法
            WaitingWorkerThread.WorkAction = Work;
        }

        /// <summary>
        /// 显示等待框
        /// </summary>
        /// <param name="title">标题</param>
        /// <param name="messageText">显示文本</param>
        /// <param name="threadAction">操作函数</param>
        /// <param name="timeout">超时时间</param>
        /// <param name="isShowCloseBtn">是否显示关闭按钮</param>
        /// <param name="isShowWaitPic">是否显示等待图片</param>
        /// <returns></returns>
        public static bool Lock(string title, string messageText, Func<bool> threadAction, int timeout = 0, bool isShowCloseBtn = false, bool isShowWaitPic = true)
        {
            bool result = false;
            // result is set inside the lambda, so the value returned below reflects the dialog
            // only if OnUiThread has run the lambda by then; otherwise it stays false.
            ThreadManager.OnUiThread(() =>
            {
                // The using block disposes the form once the modal call returns.
                using (frmLockOperation frm = new frmLockOperation())
                {
                    frm.AlterError = false;
                    frm.Text = title;
                    frm.MessageText = messageText;
                    frm.ThreadAction = threadAction;
                    frm.Timeout = timeout;
                    frm.isShowCloseBtn = isShowCloseBtn;
                    frm.IsShowWaitPic = isShowWaitPic;
                    // Only DialogResult.OK yields true; cancel, close or any other result gives
                    // false.
                    result = frm.ShowDialogEx() == DialogResult.OK;
                }
            }, false, DispatcherPriority.Background); 
            return result;
        }

        /// <summary>
        /// 显示等待框
        /// </summary>
        /// <param name="messageText">显示文本</param>
        /// <param name="threadAction">操作函数</param>
        /// <param name="timeout">超时时间</param>
        /// <returns></returns>
        public static bool LockForWPF(string messageText, Func<bool> threadAction, int timeout = 0)
        {
            bool result = false;
            ThreadManager.OnUiThread(() =>
            {
                WaitingWorkerMainWin win = new WaitingWorkerMainWin();
                win.MessageText = messageText;
                win.ThreadAction = threadAction;
                win.Timeout = timeout;
                // ShowDialogEx returns a nullable bool; null is treated as false.
                result = win.ShowDialogEx() ?? false;
            }, false, DispatcherPriority.Background);
            return result;
        }

        /// <summary>
        /// 工作线程并等待条件完成后出发后续行为
        /// </summary>
        /// <param name="condition">等待条件</param>
        /// <param name="doAction">达成条件后将执行</param>
        /// <param name="millisecondsTimeout">多少毫秒检查一次条件，默认160毫秒</param>
        public static void Work(Func<bool> condition, Action doAction, int millisecondsTimeout = 160)
        {
            ThreadPool.QueueUserWorkItem(o =>
            {
                // The condition is checked before each sleep, so with the default 160 ms, a
                // condition that becomes true at 500 ms is seen on the check at about 640 ms. If
                // it never becomes true, this pool thread loops forever.
                while (!condition())
                {
                    Thread.Sleep(millisecondsTimeout);
                }
                // doAction runs on the pool thread, not the UI thread, and exceptions from it or
                // from condition are not caught here.
                doAction();
            });
        }
    }
}
