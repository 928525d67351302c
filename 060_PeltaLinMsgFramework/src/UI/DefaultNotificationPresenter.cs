/*
 * Shows a message either as a transient toast or as a PopupView window built around the given
 * notification service.
 */
using System;
using PeltaLin.MsgFramework.Core.Interfaces;
using PeltaLin.MsgFramework.Core.Models;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.MsgFramework.UI
{
    public class DefaultNotificationPresenter : INotificationPresenter
    {
        public void ShowToast(Message message, PublishOptions? publishOptions, NotificationOptions? options)
        {
            // Per-publish values win over notification options. With ToastDurationMs null and
            // ToastAutoCloseMs 3000, the toast gets 3 s. If both are null, a null duration is
            // passed on. The style name uses the same precedence.
            int? effectiveMs = publishOptions?.ToastDurationMs ?? options?.ToastAutoCloseMs;
            TimeSpan? duration = effectiveMs != null ? TimeSpan.FromMilliseconds(effectiveMs.Value) : (TimeSpan?)null;
            string? toastStyle = publishOptions?.ToastStyleName ?? options?.ToastStyleName;
            ToastWindow.Show(null, message.Body, duration: duration, toastStyleName: toastStyle);
        }

        public IPopupView CreatePopup(INotificationService  notificationService, Message message, PublishOptions? publishOptions, NotificationOptions? options)
            => new PopupView(notificationService, message, publishOptions, options);
    }
}
