/*
 * Declares a single translation contract taking text and a fallback.
 */
namespace PeltaLin.UIKit
{
    public interface ILocalize
    {
        string Translate(string text, string defaultText);
    }
}
