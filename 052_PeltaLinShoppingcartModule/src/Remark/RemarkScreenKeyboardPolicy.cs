/*
 * Decides whether a remark input uses the on-screen keyboard, which it does only when both flags
 * are true.
 */
namespace PeltaLin.ShoppingcartModule.Remark
{
    internal static class RemarkScreenKeyboardPolicy
    {
        internal static bool IsEnabled(bool isChineseFood, bool isRemarkInput)
        {
            return isChineseFood && isRemarkInput;
        }
    }
}
