/*
 * Popup window for one message. The constructor builds a single notification card with action
 * buttons, hands it to a PopupNotificationLayout, and adds a hidden hint text control. The buttons
 * call the INotificationService with the message Id. When a handler exists for the message type
 * and subtype, they offer ignore, snooze and process; otherwise only a dismiss button is shown.
 * Callers show the window with Show, may reveal a hint with SetHint, and close it with Close.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using PeltaLin.MsgFramework.Core.Interfaces;
using PeltaLin.MsgFramework.Core.Models;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.MsgFramework.UI
{
    internal class PopupView : NotificationHostWindow, IPopupView
    {
        private readonly Message message;
        private readonly PublishOptions? publishOptions;
        private readonly NotificationOptions? options;
        private ToastPresenter toastPresenter;
        private INotificationService notificationService;
        public DateTime FirstShownAt { get; private set; }

        public PopupView(INotificationService notificationService, Message message, PublishOptions? publishOptions, NotificationOptions? options)
            : base(new PopupNotificationLayout())
        {
            this.notificationService = notificationService;
            this.message = message;
            this.publishOptions = publishOptions;
            this.options = options;

            // Style and icon each take the first non-empty value from publish options, then
            // notification options, then NotificationOptions.Default().
            var effectiveStyle = ResolveNotificationViewStyleName(publishOptions, options);
            var effectiveIcon = ResolveNotificationIcon(publishOptions, options);

            var builder = NotificationBuilder<Notification>
                .Create(message.Title, message.Body)
                .SetMessageType(message.Type, message.SubType)
                .SetStyle(effectiveStyle)
                .SetIcon(effectiveIcon);

            if (notificationService.HasHandler(message.Type, message.SubType))
            {
                builder.AddOption("忽略", () => notificationService.Ignore(message.Id));
                builder.AddOption("稍后", () => notificationService.Snooze(message.Id));
                builder.AddOption("立即处理", () => notificationService.Process(message.Id));
            }
            else
            {
                builder.AddOption("知道了", () => notificationService.Ignore(message.Id));
            }
            // The card is built and passed to the layout before the hint control is created, so
            // the hint is added to the host panel after the card.
            base.Notify(builder.Build());

            // 新建提示文字，右对齐，卡片外
            toastPresenter = new ToastPresenter()
            {
                HorizontalAlignment = HorizontalAlignment.Right,
                VerticalAlignment = VerticalAlignment.Bottom,
                Opacity = 0.9,
                Visibility = Visibility.Collapsed,
                Margin = new Thickness(10, 80, 30, 80) // 上方留出卡片空间
            };
            // 添加到主窗口Grid，确保在卡片外层
            this._notificationLayout.HostContainer.Children.Add(toastPresenter);
            // The hint style is looked up in application resources when the window loads. If the
            // key is missing or there is no current Application, Style becomes null.
            Loaded += PopupView_Loaded;
        }

        private static string ResolveNotificationViewStyleName(PublishOptions? publishOptions, NotificationOptions? options)
        {
            if (publishOptions != null && !string.IsNullOrEmpty(publishOptions.NotificationViewStyleName))
                return publishOptions.NotificationViewStyleName;
            if (options != null && !string.IsNullOrEmpty(options.NotificationViewStyleName))
                return options.NotificationViewStyleName;
            return NotificationOptions.Default().NotificationViewStyleName;
        }

        private static string ResolveNotificationIcon(PublishOptions? publishOptions, NotificationOptions? options)
        {
            if (publishOptions != null && !string.IsNullOrEmpty(publishOptions.NotificationIcon))
                return publishOptions.NotificationIcon!;
            if (options != null && !string.IsNullOrEmpty(options.NotificationIcon))
                return options.NotificationIcon!;
            return NotificationOptions.Default().NotificationIcon!;
        }

        private void PopupView_Loaded(object sender, RoutedEventArgs e)
        {
            toastPresenter.Style = Application.Current?.TryFindResource("Theme.ToastPresenter.IconTextStyle2") as Style;
        }

        public Message Message => message;

        public void Close()
        {
            CloseWindow();
        }

        public void SetHint(string text)
        {
            // Replaces any earlier hint text and makes the hint visible; nothing here hides it
            // again.
            toastPresenter.Content = text;
            toastPresenter.Visibility = Visibility.Visible;
        }

        public void Show()
        {
            ShowOnTop();
            // Set after ShowOnTop returns, and set again on each later Show call.
            FirstShownAt = DateTime.Now;
        }
    }
}
