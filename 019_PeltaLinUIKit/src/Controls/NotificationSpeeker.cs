/*
 * Speaks a notification's speech content on the calling thread when the registered filter allows
 * it. The filter and the voice are looked up from the instance factory on each call, and nothing
 * is spoken if either is missing or the filter declines.
 */
using PeltaLin.Core;

namespace PeltaLin.UIKit.Controls
{
    internal class NotificationSpeeker
    {
        //为了让语音快一点，不另启线程
        internal static void Speek(Notification notification)
        {
            // A null notification throws instead of being skipped.
            if (notification == null)
            {
                throw new System.ArgumentException();
            }
            var notificationFilter = PeltaLin.Core.InstanceFactory.Current.GetInstance<INotificationFilter>(null, true);
            if (notificationFilter == null || !notificationFilter.EnableTTS(notification))
            {
                return;
            }
            var speek = PeltaLin.Core.InstanceFactory.Current.GetInstance<ISpeekVoice>(null, true);
            if (speek != null)
            {
                speek.GetVoice(notification.SpeekContent);
            }
        }
    }
}
