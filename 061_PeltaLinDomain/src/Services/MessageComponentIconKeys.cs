/*
 * Compile-time string keys for the normal and activated message-component icon states.
 */
namespace PeltaLin.Domain.Services
{
    public static class MessageComponentIconKeys
    {
        public const string NORMAL_ICON_KEY = "MessageComponentIconKeys_Normal";
        public const string ACTIVATED_ICON_KEY = "MessageComponentIconKeys_Activated";
    }
}
