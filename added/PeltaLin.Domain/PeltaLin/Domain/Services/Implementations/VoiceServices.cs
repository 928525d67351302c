using System.Speech.Synthesis;

namespace PeltaLin.Domain.Services.Implementations
{
    /// <summary>
    /// Speaks a message through the system's text-to-speech voice (the KDS calls "number + 请取餐"
    /// this way); held in no part. SpeakAsync queues the message and returns at once, so the
    /// caller's thread is not held while it is spoken.
    /// </summary>
    public class VoiceServices : IVoiceServices
    {
        private static readonly SpeechSynthesizer synthesizer = new SpeechSynthesizer();

        public void GetVoice(string msg)
        {
            synthesizer.SpeakAsync(msg);
        }
    }
}
