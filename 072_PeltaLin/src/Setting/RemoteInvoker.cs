/*
 * A process-wide singleton sends service calls to the peer named SmPeltaLinWebServer through one
 * shared RemoteClient, reconnecting when the client is missing or disconnected. Invoke blocks
 * until the result arrives. AsyncInvoke returns an InvokeWrapper whose handlers run on the owner
 * form's UI thread.
 */
using System.Net.Sockets;
using PeltaLin.Comm;
using PeltaLin.Comm.Remote;
using System.Windows.Forms;

namespace PeltaLin.Setting
{
    public class RemoteInvoker
    {
        private RemoteClient client;
        private object clientLock = new object();

        public static RemoteInvoker Instance { get { return instance; } }

        private RemoteInvoker()
        { }

        /// <summary>
        /// Double-checked lock: the unlocked test avoids locking when already connected, and the
        /// second test under the lock stops two threads from each creating a client.
        /// </summary>
        private RemoteClient CheckClient()
        {
            var cli = client;
            if (cli == null || !cli.IsConnected)
            {
                lock (clientLock)
                {
                    cli = client;
                    if (cli == null || !cli.IsConnected)
                    {
                        cli = new RemoteClient();
                        cli.Connect("SmPeltaLinWebServer");
                        client = cli;
                    }
                }
            }
            return cli;
        }

        private void InnerInvoke<T>(InvokeWrapper<T> wrapper)
        {
            // When the peer is absent, no client is created and the wrapper fails with a null
            // error, so Catch handlers can receive null.
            if (SmChannel.IsPeerExist(false, "SmPeltaLinWebServer"))
            {
                CheckClient().AsyncInvoke<T>(wrapper.Service, wrapper.Method, wrapper.Arguments, result =>
                {
                    wrapper.SaveResult(result.IsSuccess, result.Result, result.Error);
                });
            }
            else
            {
                wrapper.SaveResult(false, default(T), null);
            }
        }

        public T Invoke<T>(string service, string method, params object[] args)
        {
            return CheckClient().Invoke<T>(service, method, args);
        }

        public InvokeWrapper<T> AsyncInvoke<T>(Form owner, string service, string method, params object[] args)
        {
            // The call starts before the caller chains handlers; the handlers are read only when
            // the result is dispatched on the UI thread.
            InvokeWrapper<T> wrapper = new InvokeWrapper<T>(owner, service, method, args);
            InnerInvoke<T>(wrapper);
            return wrapper;
        }

        public InvokeWrapper AsyncInvoke(Form owner, string service, string method, params object[] args)
        {
            InvokeWrapper wrapper = new InvokeWrapper(owner, service, method, args);
            InnerInvoke<object>(wrapper);
            return wrapper;
        }

        private static RemoteInvoker instance = new RemoteInvoker();
    }
}
