/*
 * Disposes any object that implements IDisposable and ignores every exception its Dispose throws.
 */
using System;

namespace PosCamera
{
    internal static class SysUtils
    {
        public static void ReleaseObject(object obj)
        {
            IDisposable disObj = obj as IDisposable;
            // Null, or an object that is not disposable, is left untouched.
            if (disObj != null)
            {
                try
                {
                    disObj.Dispose();
                }
                catch
                {
                }
            }
        }
    }
}
