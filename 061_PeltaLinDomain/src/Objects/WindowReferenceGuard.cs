/*
 * True only when closingWindow is the same non-null instance as currentWindow; == on object
 * compares references.
 */
namespace PeltaLin.Domain.Objects
{
    public static class WindowReferenceGuard
    {
        public static bool ShouldClear(object currentWindow, object closingWindow)
        {
            return currentWindow != null && currentWindow == closingWindow;
        }
    }
}
