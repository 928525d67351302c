/*
 * Two static, publicly writable switches shared by the whole process.
 */
namespace PeltaLin.UIKit
{
    public static class UIKitConfig
    {
        public static bool IsWindowChromeEnabled = true;

        public static bool IgnoreTaskbarOnMaximize = false;
    }
}
