/*
 * Declares a one-value control theme enum and a lookup of hot-key text by integer id.
 */
namespace PeltaLin.WPFControls
{
    public enum PeltaLinTheme
    {
        Blue
    }

    public interface IHotKeySource
    {
        string GetHotKey(int hotKeyId);
    }
}
