/*
 * Describes one popup notification and turns it into a Notification through Build. Build picks an
 * icon, a style key and a set of buttons from NoticeIconType. Dismiss buttons get no action, while
 * action buttons call OnProcess or OnCancel. Those two methods share the running flag, so a call
 * made while another is dispatching returns early. Both methods pass this object to every
 * registered INoticeMessageHandler through PeltalinApplication.BeginInvoke, but only once the
 * client has reached the Initialized state. OnCancel also records the pressed button's label in
 * ButtonContent before the handlers see the message.
 */
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.UIKit;
using PeltaLin.UIKit.Controls;
using System;
using System.Collections.Generic;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 通知窗体消息
    /// </summary>
    public class NoticeMessageContent
    {
        /// <summary>
        /// 是否播放提示音
        /// </summary>
        public bool PlayMessage { get; set; } = false;//禁用语音播放

        /// <summary>
        /// 标题
        /// </summary>
        public string Title { get; set; }
        /// <summary>
        /// 消息
        /// </summary>
        public string Message { get; set; }

        /// <summary>
        /// 消息来源
        /// </summary>
        public string MessageSource { get; set; }
        /// <summary>
        /// 按钮
        /// </summary>
        public string ButtonContent { get; private set; }
        /// <summary>
        /// 图标类型
        /// </summary>
        public NoticeIconType NoticeIconType { get; set; }
        /// <summary>
        /// 消息类型
        /// </summary>
        public MessageNoticeType MessageNoticeType { get; set; }
        /// <summary>
        /// 子类型
        /// </summary>
        public MessageNoticeSubType? MessageNoticeSubType { get; set; }
        /// <summary>
        /// 消息处理函数
        /// </summary>
        public IEnumerable<INoticeMessageHandler> ProcessMessagesHandlers { get; set; }

        /// <summary>
        /// Lock object guarding the running flag shared by OnProcess and OnCancel.
        /// </summary>
        readonly object asyncState = new object();
        bool running = false;
        /// <summary>
        /// Called by the action buttons and passes this message to ProcessMessage on each handler.
        /// </summary>
        void OnProcess()
        {
            // Checking and setting happen under one lock, so a second click arriving meanwhile
            // returns at once instead of dispatching twice.
            lock (asyncState)
            {
                if (running) return;
                running = true;
            }
            try
            {
                // Handlers are skipped before the application is initialized or when the handler
                // list is null or empty.
                if (PosClientContext.ApplicationState >= ApplicationState.Initialized
                    && ProcessMessagesHandlers != null
                    && ProcessMessagesHandlers.Any())
                {
                    // If BeginInvoke only queues the loop, exceptions inside a handler fall
                    // outside this try block, and running is cleared once the work is queued
                    // rather than when the handlers finish.
                    PeltalinApplication.BeginInvoke(() =>
                    {
                        foreach (var handler in ProcessMessagesHandlers)
                        {
                            handler.ProcessMessage(this);
                        }
                    });

                }
            }
            catch (Exception ex)
            {
                // Failures are logged with a localized message and not rethrown to the button that
                // triggered them.
                LoggerFactory.GetLogger().ErrorAsync("消息通知处理失败！".Localize(), ex);
            }
            finally
            {
                // Cleared in finally, so an exception cannot leave the flag set and block later
                // clicks.
                running = false;
            }
        }

        /// <summary>
        /// Called by the cancel-type buttons with their localized label. It uses the same guard and
        /// conditions as OnProcess, but handlers receive CancelMessage instead.
        /// </summary>
        void OnCancel(string buttonContent)
        {
            lock (asyncState)
            {
                if (running) return;
                running = true;
            }
            try
            {
                if (PosClientContext.ApplicationState >= ApplicationState.Initialized
                    && ProcessMessagesHandlers != null
                    && ProcessMessagesHandlers.Any())
                {
                    PeltalinApplication.BeginInvoke(() =>
                    {
                        foreach (var handler in ProcessMessagesHandlers)
                        {
                            // Set before each handler call so handlers can read which button was
                            // pressed; the setter is private, so only this path changes it.
                            this.ButtonContent = buttonContent;
                            handler.CancelMessage(this);
                        }
                    });
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("消息通知处理失败！".Localize(), ex);
            }
            finally
            {
                running = false;
            }
        }

        public Notification Build()
        {
            var title = this.Title;
            // A null or empty title falls back to a fixed default title text.
            if (string.IsNullOrEmpty(title))
                title = "系统通知";

            var builder = NotificationBuilder<Notification>.Create(title, this.Message);
            // The subtype is nullable and is passed on as it is.
            builder.SetMessageType(this.MessageNoticeType, this.MessageNoticeSubType);

            // Each icon type fixes the icon, the style key and the buttons in order; AddOption
            // with null adds a button that has no callback.
            switch (this.NoticeIconType)
            {
                case NoticeIconType.NetworkAnomaly:
                    // The network cases use the warning style for an anomaly and the danger style
                    // for a disconnect, each with a single acknowledge button.
                    builder.SetIcon(IconFont.Cloud_error.ToString())
                        .SetStyle("Theme.NotificationView.Warning.Style1")
                        .AddOption("我知道了", null);
                    break;
                case NoticeIconType.NetworkDisconnected:
                    builder.SetIcon(IconFont.Cloud_offline.ToString())
                        .SetStyle("Theme.NotificationView.Danger.Style1")
                        .AddOption("我知道了", null);
                    break;
                case NoticeIconType.PhonicNotice:
                    // Same later/act pair as the other notices, but the action button carries a
                    // membership label and still calls OnProcess.
                    builder.SetIcon(IconFont.Voice_notice.ToString())
                        .SetStyle("Theme.NotificationView.Info.Style1")
                        .AddOption("稍后", null)
                        .AddOption("加入会员", OnProcess);
                    break;
                case NoticeIconType.CourseNotice:
                    builder.SetIcon(IconFont.Course_CN.ToString())
                        .SetStyle("Theme.NotificationView.Info.Style1")
                        .AddOption("我知道了", null);
                    break;
                case NoticeIconType.Notice:
                    // Notice, arrival, self-service order, socket order, cross-store kitchen
                    // display, price schedule, both appointment types and warning all use the Info
                    // style with a later button and a handle-now button that calls OnProcess; only
                    // the icon differs.
                    builder.SetIcon(IconFont.Notice.ToString())
                        .SetStyle("Theme.NotificationView.Info.Style1")
                        .AddOption("稍后", null)
                        .AddOption("立即处理", OnProcess);
                    break;
                case NoticeIconType.ArrivalNotice:
                    builder.SetIcon(IconFont.Arrival_notice.ToString())
                        .SetStyle("Theme.NotificationView.Info.Style1")
                        .AddOption("稍后", null)
                        .AddOption("立即处理", OnProcess);
                    break;
                case NoticeIconType.SelfServiceOrderNotice:
                    builder.SetIcon(IconFont.Self_service_order.ToString())
                        .SetStyle("Theme.NotificationView.Info.Style1")
                        .AddOption("稍后", null)
                        .AddOption("立即处理", OnProcess);
                    break;
                case NoticeIconType.SocketOrderNotice:
                    builder.SetIcon(IconFont.Online_order.ToString())
                        .SetStyle("Theme.NotificationView.Info.Style1")
                        .AddOption("稍后", null)
                        .AddOption("立即处理", OnProcess);
                    break;
                case NoticeIconType.CrossStoreKitchenDisplayNotice:
                    builder.SetIcon(IconFont.Range_orders.ToString())
                        .SetStyle("Theme.NotificationView.Info.Style1")
                        .AddOption("稍后", null)
                        .AddOption("立即处理", OnProcess);
                    break;
                case NoticeIconType.ProductPriceScheduleNotice:
                    // Reuses the self-service order icon.
                    builder.SetIcon(IconFont.Self_service_order.ToString()).SetStyle("Theme.NotificationView.Info.Style1")
                    .AddOption("稍后", null)
                    .AddOption("立即处理", OnProcess);
                    break;
                case NoticeIconType.AppointmentReminder:
                    // Both appointment cases reuse the online order icon.
                    builder.SetIcon(IconFont.Online_order.ToString())
                        .SetStyle("Theme.NotificationView.Info.Style1")
                        .AddOption("稍后", null)
                        .AddOption("立即处理", OnProcess);
                    break;
                case NoticeIconType.AppointmentCancelReminder:
                    builder.SetIcon(IconFont.Online_order.ToString())
                        .SetStyle("Theme.NotificationView.Info.Style1")
                        .AddOption("稍后", null)
                        .AddOption("立即处理", OnProcess);
                    break;
                case NoticeIconType.Warning:
                    builder.SetIcon(IconFont.Warning.ToString())
                        .SetStyle("Theme.NotificationView.Info.Style1")
                        .AddOption("稍后", null)
                        .AddOption("立即处理", OnProcess);
                    break;
                case NoticeIconType.SemiFinishedRemind:
                    // Labels in this case and the next go through Localize; the other cases pass
                    // fixed text.
                    builder.SetIcon(IconFont.Course_CN.ToString())
                        .SetStyle("Theme.NotificationView.Info.Style1")
                        .AddOption("我知道了".Localize(), null);
                    break;
                case NoticeIconType.SemiFinishedOverdueRemind:
                    // The only three-button layout: two cancel buttons report their own label to
                    // the handlers through OnCancel, and the third calls OnProcess.
                    builder.SetIcon(IconFont.Notice.ToString())
                        .SetStyle("Theme.NotificationView.Info.Style1")
                        .AddOption("不再提醒".Localize(), () =>
                        {
                            // The same string is localized again here, so ButtonContent matches
                            // the text shown on the button.
                            OnCancel("不再提醒".Localize());
                        })
                        .AddOption("稍后提醒".Localize(), () =>
                        {
                            OnCancel("稍后提醒".Localize());
                        })
                        .AddOption("立即处理".Localize(), OnProcess);
                    break;
                default:
                    // Any other icon type, including values outside the enum, gets the generic
                    // notice icon with a single acknowledge button.
                    builder.SetIcon(IconFont.Notice.ToString())
                        .SetStyle("Theme.NotificationView.Info.Style1")
                        .AddOption("我知道了", null);
                    break;
            }
            return builder.Build();
        }
    }
}
