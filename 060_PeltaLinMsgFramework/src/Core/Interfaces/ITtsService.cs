/*
 * Text-to-speech contract that speaks a given string of text.
 */
namespace PeltaLin.MsgFramework.Core.Interfaces
{
    public interface ITtsService
    {
        void Speak(string text);
    }
}
