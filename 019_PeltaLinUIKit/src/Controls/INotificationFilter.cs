/*
 * Per-notification switches for showing it and for text-to-speech.
 */
namespace PeltaLin.UIKit.Controls
{
    public interface INotificationFilter
    {
        bool EnableShowNotify(Notification notification);
        bool EnableTTS(Notification notification);
    }
}
