/*
 * Starts an Action or Action<T> asynchronously through the delegate's BeginInvoke; when the caller
 * passes no callback, a default one calls EndInvoke on the result, so every started call is ended.
 */
namespace System
{
    public static class ActionExtensions
    {
        //异步调用
        public static void BeginInvokeEx(this Action action, AsyncCallback callback, object state)
        {
            if (callback == null)
                callback = ar => { action.EndInvoke(ar); };
            action.BeginInvoke(callback, state);
        }

        //异步调用
        public static void BeginInvokeEx<T>(this Action<T> action, T obj, AsyncCallback callback, object state)
        {
            if (callback == null)
                callback = ar => { action.EndInvoke(ar); };
            action.BeginInvoke(obj, callback, state);
        }
    }
}
