/*
 * Builds a window that appears without taking focus or activation: the constructor turns off
 * focus, the taskbar entry and activation on show, and a helper is given the window once its
 * native source exists and later raises it to the top.
 */
using System;
using System.Windows;
using System.Windows.Interop;

namespace PeltaLin.UIKit.Controls
{
    public class NoActivateWindow : WindowEx
    {
        /// <summary>
        /// 防激活窗体帮助类.
        /// </summary>
        private NoActivateWindowHelper _noActivateWindowHelper = new NoActivateWindowHelper();

        public NoActivateWindow()
        {
            //不允许输入焦点
            this.Focusable = false;
            //不允许显示 Windows 任务栏
            ShowInTaskbar = false;
            //不允许激活
            ShowActivated = false;
        }

        /// <summary>
        /// 显示至最顶层
        /// </summary>
        public void ShowOnTop()
        {
            // A closed window is skipped, so the helper is only asked to raise a window that is
            // still open.
            if (IsClosed)
				return;
            _noActivateWindowHelper.ShowOnTop(this);
        }
        /// <summary>
        /// 源初化时暴露出来, 让子类重写
        /// </summary>
        /// <param name="e"></param>
        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);
            // Base handling runs first, so the native window source already exists when the helper
            // receives the window.
            _noActivateWindowHelper.OnWindowInitialized(this);
        }
    }
}
