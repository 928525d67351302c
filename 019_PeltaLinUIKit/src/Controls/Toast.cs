/*
 * Shows a short-lived message through one ToastPresenter. Show resolves the duration and style,
 * copies this toast's alignment and offsets onto the presenter, sets the content and starts the
 * presenter with the close callback. Text calls are wrapped in a TextBlock and take the same path.
 * Close ends the presenter early.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace PeltaLin.UIKit.Controls
{
    /// <summary>
    /// 底部轻提示静态类
    /// </summary>
    public class Toast
    {
        /// <summary>
        /// 长消息持续时间
        /// </summary>
        public static readonly TimeSpan LONG_TIME = TimeSpan.FromSeconds(4);

        /// <summary>
        /// 默认消息持续时间
        /// </summary>
        public static readonly TimeSpan SHORT_TIME = TimeSpan.FromSeconds(2);

        /// <summary>
        /// The same presenter is reused by every Show on this instance, so each call overwrites the
        /// content, style and placement left by the previous one.
        /// </summary>
        internal ToastPresenter Presenter { get; set; } = new ToastPresenter();

        /// <summary>
        /// 源初化底部提示符
        /// </summary>
        internal Toast()
        {
            //默认使用短时间
            Duration = SHORT_TIME;
            HorizontalAlignment = HorizontalAlignment.Center;
            //工控机是触屏, 底部可使用区域很少, 无论如何保证内容居中.
            VerticalAlignment = VerticalAlignment.Center;
        }

        /// <summary>
        /// 停顿时间
        /// </summary>
        public TimeSpan Duration { get; set; }

        /// <summary>
        /// 水平偏移量
        /// </summary>
        public double? HorizontalOffset { get; set; }

        /// <summary>
        /// 垂直偏移量
        /// </summary>
        public double? VerticalOffset { get; set; }

        /// <summary>
        /// 水平对齐方式
        /// </summary>
        public HorizontalAlignment HorizontalAlignment { get; set; }

        /// <summary>
        /// 垂直对齐方式
        /// </summary>
        public VerticalAlignment VerticalAlignment { get; set; }

        /// <summary>
        /// 显示一段文本. (#duration 为 TimeSpan.Zero 则使用长消息持续时间)
        /// </summary>
        /// <param name="text"></param>
        /// <param name="duration"></param>
        /// <param name="styleResourceKey"></param>
        /// <param name="onToastClosed"></param>
        public void Show(string text, 
            TimeSpan? duration = null,
            string styleResourceKey = null, 
            Action onToastClosed = null)
        {
            Show(new TextBlock() { Text = text ?? string.Empty }, duration, styleResourceKey, onToastClosed);
        }

        /// <summary>
        /// 显示一个自定义内容
        /// </summary>
        /// <param name="content"></param>
        /// <param name="duration"></param>
        /// <param name="styleResourceKey"></param>
        /// <param name="onToastClosed"></param>
        public void Show(FrameworkElement content, 
            TimeSpan? duration = null,
            string styleResourceKey = null, 
            Action onToastClosed = null)
        {
            // A missing argument takes the Duration property, and a zero from either source
            // becomes LONG_TIME; with the defaults, Show(text) lasts 2 seconds while Show(text,
            // TimeSpan.Zero) lasts 4.
            if (duration == null)
                duration = Duration;
            if (duration == TimeSpan.Zero)
                duration = LONG_TIME;

            Style style = null;
            // An explicit key wins over the default style; TryFindResource returns null for a
            // missing key, so an unknown key leaves the presenter with no style.
            if (!String.IsNullOrEmpty(styleResourceKey))
            {
                style = Application.Current.TryFindResource(styleResourceKey) as Style;
            }
            else
            {
                //默认样式
                style = Application.Current.TryFindResource(DefaultStyle.ToastPresenter) as Style;
            }
            // The content can take neither keyboard focus nor mouse hits, so input keeps going to
            // the controls beneath the toast.
            content.Focusable = false;
            content.IsHitTestVisible = false;
            Presenter.Style = style;
            Presenter.HorizontalAlignment = HorizontalAlignment;
            Presenter.VerticalAlignment = VerticalAlignment;
            Presenter.OffsetX = HorizontalOffset ?? 0;
            // Without an explicit vertical offset, OffsetY defaults to the negative title bar
            // height of the window holding the presenter.
            Presenter.OffsetY = VerticalOffset ?? -GetWindowTitleBarHeight();
            Presenter.Content = content;
            Presenter.Show(duration.Value, onToastClosed);
        }

        /// <summary>
        /// 关闭当前提示.
        /// </summary>
        public void Close()
        {
            Presenter.Close();
        }

        //获取所在窗口的标题栏高度, 用于计算 Toast 的垂直偏移
        private double GetWindowTitleBarHeight()
        {
            // Only a window that implements IWindow reports a height; a presenter with no window,
            // or in any other window type, yields 0.
            var window = System.Windows.Window.GetWindow(Presenter) as IWindow;
            if (window != null)
                return window.TitleBarHeight;
            return 0;
        }
    }
}
