using PeltaLin.UIKit.Controls;

namespace PeltaLin.Domain.Services
{
    /// <summary>
    /// The service that speaks a message (GetVoice, from UIKit's ISpeekVoice); callers resolve it
    /// through the object container and KDS also uses it as an ISpeekVoice.
    /// </summary>
    public interface IVoiceServices : ISpeekVoice
    {
    }
}
