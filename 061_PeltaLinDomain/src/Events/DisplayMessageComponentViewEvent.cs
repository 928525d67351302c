/*
 * Declares the event that asks for a message component's view to be shown; its argument names the
 * component, the owner window handle and an optional custom view.
 */
using System;
using PeltaLin.UIKit.Controls;
using System.Windows;
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Events
{
    /// <summary>
    /// 该事件用于显示某消息组件的视图
    /// </summary>
    /// <remarks>
    /// 该事件由视图层的消息中心模块监听并处理。显示指定消息组件的视图，若该组件需要随集成模块启动，而该集成模块为当前应用添加了
    /// 主窗体，则视图以悬浮窗体的方式显示，若消息组件为自启动，或集成模块未为当前应用扩展主窗体，则视图以自定义控件的方式显示
    /// 在消息中心中。
    /// </remarks>
    public class DisplayMessageComponentViewEvent : BaseEvent<DisplayMessageComponentViewEventArgs>
    {
        /// <summary>
        /// The shared instance is created once, when the type is initialised, unlike the lazily
        /// created instances in the module events.
        /// </summary>
        public static readonly DisplayMessageComponentViewEvent Current = new DisplayMessageComponentViewEvent();
    }

    public class DisplayMessageComponentViewEventArgs
    {
        /// <summary>
        /// 消息组件标识
        /// </summary>
        public string MessageComponentId { get; set; }

        /// <summary>
        /// 消息组件将要显示在其中的主窗体句柄
        /// </summary>
        public IntPtr OwnerHandle { get; set; }

        /// <summary>
        /// 需要显示的消息组件自定义视图
        /// </summary>
        public FrameworkElement MessageComponentView { get; set; }
    }
}
