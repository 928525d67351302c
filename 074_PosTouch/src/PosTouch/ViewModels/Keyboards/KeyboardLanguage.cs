/*
 * Two keyboard language choices, ZHCN and EN.
 */
namespace PosTouch.ViewModels.Keyboards
{
    public enum KeyboardLanguage
    {
        ZHCN,
        EN
    }
}
