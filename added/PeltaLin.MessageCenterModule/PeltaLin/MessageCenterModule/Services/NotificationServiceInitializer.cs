using PeltaLin.Core;
using PeltaLin.Domain.Services;
using PeltaLin.MsgFramework.Core.Interfaces;
using PeltaLin.MsgFramework.Core.Models;
using PeltaLin.MsgFramework.Core.Services;

namespace PeltaLin.MessageCenterModule.Services
{
    /// <summary>
    /// Builds the till's notification service (the message framework's NotificationService with its
    /// default options, SQLite message store and presenter), speaking through the program's voice
    /// service. The module maps it as the one INotificationService.
    /// </summary>
    public static class NotificationServiceInitializer
    {
        public static INotificationService Create()
        {
            return NotificationService.Create(NotificationOptions.Default(), new VoiceTtsService(), null);
        }

        /// <summary>
        /// Speaks the notice text with the voice service mapped in the program (none: silent).
        /// </summary>
        private class VoiceTtsService : ITtsService
        {
            public void Speak(string text)
            {
                if (string.IsNullOrEmpty(text))
                {
                    return;
                }
                InstanceFactory.Current.GetInstance<IVoiceServices>(null, true)?.GetVoice(text);
            }
        }
    }
}
