/*
 * Runs delegates on the UI thread through ThreadManager.OnUiThread, always passing true and
 * Background dispatcher priority. The generic overloads first check the supplied control and do
 * nothing when it is null or disposed.
 */
using System;
using PeltaLin.Infrastructure.Threading;
using System.Windows.Threading;
using System.Windows.Forms;
namespace PosTouch
{
    public class InvokeHelper
    {
        public InvokeHelper()
        { 
        }

        public void SyncInvoke(Control c, Action action)
        {
            ThreadManager.OnUiThread(() =>
            {
                action();
            }, true, DispatcherPriority.Background);
        }
        public void SyncInvoke<T>(Control c,T t,Action<T> action)
        {
            // Skipping a missing or disposed control means the action is never queued for a form
            // that has already closed.
            if (c == null || c.IsDisposed)
            {
                return;
            }
            ThreadManager.OnUiThread(() =>
            {
                action(t);
            }, true, DispatcherPriority.Background);
        }

        public void SyncInvoke<T1,T2>(Control c, T1 t1,T2 t2, Func<T1,T2,bool> action)
        {
            if (c == null || c.IsDisposed)
            {
                return;
            }
            ThreadManager.OnUiThread(() =>
            {
                // The action's bool result is not passed back to the caller.
                action(t1,t2);
            }, true, DispatcherPriority.Background);
        }
    }
}
