using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;

namespace PosTouch
{
    /// <summary>Speaks a message at the till (the voice service, as the checkout's own announcements do).</summary>
    internal static class TTS
    {
        internal static void Play(string message)
        {
            ObjectsContainer.GetObject<IVoiceServices>(true)?.GetVoice(message);
        }
    }
}
