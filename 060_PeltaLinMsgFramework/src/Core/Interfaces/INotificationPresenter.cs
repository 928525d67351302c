/*
 * Renders a message as a toast, or builds a popup view that is returned to the caller, using the
 * publish and notification options.
 */
using PeltaLin.MsgFramework.Core.Models;

namespace PeltaLin.MsgFramework.Core.Interfaces
{
    public interface INotificationPresenter
    {
        void ShowToast(Message message, PublishOptions publishOptions, NotificationOptions options);
        IPopupView CreatePopup(INotificationService notificationService, Message message, PublishOptions publishOptions, NotificationOptions options);
    }
}
