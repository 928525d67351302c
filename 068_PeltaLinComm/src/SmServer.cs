/*
 * Accepts client connections on a named address through a server-side SmHander with a 128-byte
 * data area. Listen creates the channel, BeginAccept arms one asynchronous read of a client's
 * address, and AsyncAcceptRead tries to build an SmClient for it, writes a short reply on the
 * listen channel and completes an AcceptAsyncResult that EndAccept unwraps. A table of command
 * callbacks, guarded by a reader-writer lock, is filled by RegisterCommandProcedure and read by
 * GetCommandProcedure.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Text;

namespace PeltaLin.Comm
{
    /// <summary>
    /// 共享内存通信的Server程序，该对象可实例化多次，但监听相同通道的多个SmServer的行为不定，本架构没有约束。
    /// </summary>
    public class SmServer : IDisposable
    {
        internal const int ListenBufferSize = 128;
        SmHander listenHandler;
        string address;
        byte[] readBuffer;
        private AsyncSmReadCallback acceptCallback;
        /// <summary>
        /// Bit flags updated through SmUtils.CheckInclude; Listen sets 1 and IsClosed tests 4.
        /// </summary>
        private int status;

        private Dictionary<int, ProcessCommandCallback> dicCommands;
        private ReaderWriterLock commandLock = new ReaderWriterLock(); 
        
        public SmServer(string address)
        {
            this.address = address;
            acceptCallback = new AsyncSmReadCallback(AsyncAcceptRead);
            dicCommands = new Dictionary<int, ProcessCommandCallback>();
        }

        /// <summary>
        /// Returns null instead of throwing when SmClient.ServerInitialize fails, after logging the
        /// error.
        /// </summary>
        private SmClient CheckCreateClient(string address)
        {
            try
            {
                SmClient client = new SmClient();
                client.ServerInitialize(this, address);
                return client;
            }
            catch (Exception ex)
            {
                LogUtils.LogError(ex);
            }
            return null;
        }

        /// <summary>
        /// Runs as the listen handler's AsyncRead callback; state is the object[] { callback, state
        /// } built by BeginAccept. The finally block always clears the accept flag and, when a
        /// callback was given, hands it a finished AcceptAsyncResult, even after the early return
        /// for a read error.
        /// </summary>
        private void AsyncAcceptRead(byte[] buffer, int readSize, Exception error, object state)
        {
            var arr = (object[])state;
            var callback = (AsyncCallback)arr[0];
            var readStatus = false;
            object readResult = null;
            try
            {
                // Restores a 5000 ms read timeout after BeginAccept set -1 for the unbounded
                // listening wait.
                listenHandler.CheckPeerTimeout = 5000;
                if(error!=null)
                {
                    // On a failed read the client still gets the two-byte failure reply {0,0}.
                    var emptyData = new byte[2] { 0, 0 };
                    listenHandler.Write(emptyData, emptyData.Length);
                    readStatus=false;
                    readResult = error;
                    return;
                }
                // The client's request is its own address as readSize bytes of UTF-8 text.
                var address = Encoding.UTF8.GetString(buffer, 0,readSize);
                SmClient client = CheckCreateClient(address);
                // 1 means the first attempt created the client, 2 that only the retry did, 0 that
                // both failed; in that last case the accept still succeeds and EndAccept returns
                // null.
                byte result;
                if (client != null)
                {
                    result = (byte)1;
                }
                else
                {
                    client = CheckCreateClient(address);
                    if (client != null)
                    {
                        result = (byte)2;
                    }
                    else
                    {
                        result = (byte)0;
                    }
                }
                byte[] data;
                if (result == 0)
                {
                    data = new byte[] { 0, 0 };
                }
                else if (result == 1)
                {
                    data = new byte[] { 1, 0 };
                }
                else
                {
                    // The reply for 2 echoes the address after its length, e.g. "abc" gives {2, 3,
                    // 'a', 'b', 'c'}; Write caps the whole reply at the 128-byte listen area.
                    var bytes = Encoding.UTF8.GetBytes(address);
                    int count = bytes.Length;
                    data = new byte[count + 2];
                    data[0] = result;
                    data[1] = (byte)count;
                    Array.Copy(bytes, 0, data, 2, count);
                }
                // Write blocks until the client has read the reply or is found gone.
                listenHandler.Write(data, data.Length);
                readStatus = true;
                readResult = client;
            }
            catch (Exception ex)
            {
                LogUtils.LogError(ex);
                readStatus = false;
                readResult = ex;
            }
            finally
            {
                // Cleared before the callback so the callback can call BeginAccept again.
                RemoveAcceptFlag();
                if (callback != null)
                {
                    AcceptAsyncResult result = new AcceptAsyncResult(arr[1]);
                    result.Finish(readStatus, readResult);
                    callback(result);
                }
            }
        }

        private void RemoveAcceptFlag()
        {
            SmUtils.CheckInclude(ref status, 0, 2, 0,0);
        }

        internal ProcessCommandCallback GetCommandProcedure(int command)
        {
            // Readers wait without limit (-1); an unregistered command yields null.
            commandLock.AcquireReaderLock(-1);
            ProcessCommandCallback callback;
            try
            {
                dicCommands.TryGetValue(command, out callback);
            }
            finally
            {
                commandLock.ReleaseReaderLock();
            }
            return callback;
        }

        /// <summary>
        /// 注册命令。若commamd参数已存在对应的命令，则替换为新的回调处理。若callback为null，则为移除命令。
        /// </summary>
        /// <param name="command">命令名</param>
        /// <param name="callback">命令回调，若为null则移除该命令。</param>
        public void RegisterCommandProcedure(int command, ProcessCommandCallback callback)
        {
            commandLock.AcquireWriterLock(-1);
            try
            {
                // A null callback is stored as a value, so later lookups return null just as for
                // an unknown command.
                dicCommands[command] = callback;
            }
            finally
            {
                commandLock.ReleaseWriterLock();
            }
        }

        /// <summary>
        /// 开启监听
        /// </summary>
        public void Listen()
        {
            // Runs once; later calls keep the existing channel.
            if (listenHandler == null)
            {
                listenHandler = new SmHander(true, address, ListenBufferSize);
                readBuffer = listenHandler.CreateDataBuffer();
                listenHandler.Connect();
                this.status = 1;
            }
        }

        /// <summary>
        /// 关闭监听
        /// </summary>
        public void Close()
        {
            // The listen handler is released only when SmUtils.CheckInclude returns true.
            if (SmUtils.CheckInclude(ref status, 4, 0, 1, 4))
            {
                SmUtils.ReleaseObject(listenHandler);
            }
        }


        public bool IsClosed
        {
            get
            {
                return (status & 4) == 4;
            }
        }

        public void Dispose()
        {
            Close();
        }

        /// <summary>
        /// 开始异步接收连接
        /// </summary>
        /// <param name="callback"></param>
        /// <param name="state"></param>
        public void BeginAccept(AsyncCallback callback, object state)
        {
            // A server that never called Listen is rejected here.
            if (status == 0)
            {
                throw new InvalidOperationException("SmServer没有监听，无法调用该操作。");
            }
            if (status == 2)
            {
                throw new InvalidOperationException("SmServer已关闭，无法调用该操作。");
            }
            // If SmUtils.CheckInclude returns false, the call returns without arming a read and
            // the callback is never invoked.
            if (SmUtils.CheckInclude(ref status, 2, 0, 1, 4))
            {
                try
                {
                    // -1 lets the accept read wait for a client without ever timing out.
                    listenHandler.CheckPeerTimeout = -1;
                    listenHandler.AsyncRead(this.readBuffer, acceptCallback, new object[] { callback, state });
                }
                catch
                {
                    RemoveAcceptFlag();
                    throw;
                }
            }
        }

        /// <summary>
        /// 结束异步接收连接
        /// </summary>
        /// <param name="asyncResult"></param>
        /// <returns></returns>
        public SmClient EndAccept(IAsyncResult asyncResult)
        {
            var r = (asyncResult as AcceptAsyncResult);
            if (r == null)
            {
                throw new InvalidOperationException("异步调用不合法。");
            }
            // Does not block; the callback must have run first. A failed accept rethrows its
            // exception wrapped in AsyncCallbackException.
            if (!r.IsCompleted)
            {
                throw new InvalidOperationException("异步调用未结束，无法调用EndRead。");
            }
            if (!r.IsSuccess)
            {
                var ex = (Exception)r.Result;
                throw new AsyncCallbackException("异步调用异常：" + ex.Message, ex);
            }
            return (SmClient)r.Result;
        }

        /// <summary>
        /// Always created already finished in AsyncAcceptRead; AsyncWaitHandle is null, so
        /// completion is observed only through the callback.
        /// </summary>
        class AcceptAsyncResult : IAsyncResult
        {
            public AcceptAsyncResult(object asyncState)
            {
                this.asyncState = asyncState;
            }

            int status;
            object asyncState;
            object result;

            public bool IsCompleted
            {
                get
                {
                    return status > 0;
                }
            }

            public System.Threading.WaitHandle AsyncWaitHandle
            {
                get
                {
                    return null;
                }
            }

            public object AsyncState
            {
                get
                {
                    return asyncState;
                }
            }

            public bool CompletedSynchronously
            {
                get
                {
                    return false;
                }
            }

            public bool IsSuccess
            {
                get
                {
                    return status == 1;
                }
            }

            public object Result
            {
                get
                {
                    return result;
                }
            }

            public void Finish(bool success, object result)
            {
                this.result = result;
                status = success ? 1 : 2;
            }
        }
    }
}
