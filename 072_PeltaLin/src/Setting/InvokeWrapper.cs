/*
 * Holds one pending remote call and the handlers a caller chains onto it with Then, Catch and
 * Finally. The invoker creates it, starts the call and returns it. When a result arrives,
 * SaveResult queues InnerSaveResult onto the owner form's UI thread, which runs the success or
 * failure handler and then the finally handler. The handler fields are read only when that queued
 * call runs.
 */
using System;
using System.Net.Sockets;
using PeltaLin.Comm;
using PeltaLin.Comm.Remote;
using System.Windows.Forms;

namespace PeltaLin.Setting
{
    public class InvokeWrapper<T>
    {
        private Form owner;
        private string service;
        private string method;
        private object[] args;
        private Action<T> thenAction;
        private Action<Exception> catchAction;
        private Action finallyAction;

        internal InvokeWrapper(Form owner, string service, string method, object[] args)
        {
            this.owner = owner;
            this.service = service;
            this.method = method;
            this.args = args;
        }

        /// <summary>
        /// Finally runs even when the success or failure handler throws, and any exception from the
        /// handlers is logged here rather than reaching the message loop.
        /// </summary>
        private void InnerSaveResult(bool success, T result, Exception error)
        {
            try
            {
                try
                {
                    if (success)
                    {
                        if (thenAction != null) 
                            thenAction(result);
                    }
                    else
                    {
                        if (catchAction != null)
                            catchAction(error);
                    }
                }
                finally
                {
                    if (finallyAction != null)
                        finallyAction();
                }
            }
            catch(Exception ex)
            {
                LogUtils.LogError(ex);
            }
        }

        /// <summary>
        /// BeginInvoke returns at once, so this can be called from any thread; if queuing fails,
        /// the error is logged and no handler runs.
        /// </summary>
        internal void SaveResult(bool success, T result, Exception error)
        {
            try
            {
                 owner.BeginInvoke(new Action<bool, T, Exception>(InnerSaveResult), success, result, error);
            }
            catch (Exception ex)
            {
                LogUtils.LogError(ex);
            }
        }

        public string Service { get { return service; } }

        public string Method { get { return method; } }

        public object[] Arguments { get { return args; } }

        /// <summary>
        /// Each of these setters replaces any handler set earlier and returns the same object, so
        /// calls can be chained.
        /// </summary>
        public InvokeWrapper<T> Then(Action<T> action)
        {
            thenAction = action;
            return this;
        }

        public InvokeWrapper<T> Catch(Action<Exception> action)
        {
            catchAction = action;
            return this;
        }

        public InvokeWrapper<T> Finally(Action action)
        {
            finallyAction = action;
            return this;
        }
    }

    public class InvokeWrapper : InvokeWrapper<object>
    {
        internal InvokeWrapper(Form owner, string service, string method, object[] args) :
            base(owner, service, method, args)
        { }

        /// <summary>
        /// Wraps a parameterless action so that it ignores the object result, and returns the
        /// derived type so that chaining keeps this overload.
        /// </summary>
        public InvokeWrapper Then(Action action)
        {
            base.Then(arg => { action(); });
            return this;
        }
    }
}
