/*
 * Accepts shared-memory connections. Listen opens a server-side SmHander on the public address,
 * and each BeginAccept waits asynchronously for one client to send a reference code through it.
 * The server then creates a server-side SmClient under that code, writes a reply whose first byte
 * is a status flag, and hands the SmClient to the caller through EndAccept. Command handlers
 * registered here form one table shared by every accepted SmClient and are guarded by a
 * reader-writer lock. Only one accept can be pending, because the listen handler admits a single
 * reader.
 */
using System;
using System.Collections.Generic;
using PeltaLin.Core.SmHelpers;
using System.Threading;

namespace PeltaLin.Core
{
    public class SmServer : IDisposable
    {
        /// <summary>
        /// Message size of the listen channel; the client side of the handshake uses it too.
        /// </summary>
        internal const int ListenBufferSize = 128;

        SmHander listenHandler;
        string address;
        byte[] readBuffer;
        AsyncSmReadCallback acceptCallback;
        /// <summary>
        /// Listen sets this to 1 and IsClosed reads bit 4. BeginAccept, RemoveAcceptFlag and Close
        /// change it only through SmUtils.CheckInclude.
        /// </summary>
        int status;

        Dictionary<int, ProcessCommandCallback> dicCommands;
        ReaderWriterLock commandLock = new ReaderWriterLock();

        public SmServer(string address)
        {
            this.address = address;
            acceptCallback = AsyncAcceptRead;
            dicCommands = new Dictionary<int, ProcessCommandCallback>();
        }

        private SmClient CheckCreateClient(string address)
        {
            // Any failure is logged and turned into null, so AsyncAcceptRead can retry once and
            // then refuse.
            try
            {
                SmClient client = new SmClient();
                client.ServerInitialize(this, address);
                return client;
            }
            catch (Exception ex)
            {
                LogUtils.LogError(ex);
                return null;
            }
        }

        private void AsyncAcceptRead(byte[] buffer, int readSize, Exception error, object state)
        {
            object[] array = (object[])state;
            AsyncCallback callback = (AsyncCallback)array[0];

            bool success = false;
            object asyncResult = null;
            try
            {
                // Restores the 5-second timeout that BeginAccept replaced with -1 (wait forever)
                // for the accept wait.
                listenHandler.CheckPeerTimeout = 5000;

                if (error != null)
                {
                    // A two-byte zero reply tells the waiting client it was refused.
                    byte[] response = new byte[2];
                    listenHandler.Write(response, response.Length);

                    success = false;
                    asyncResult = error;
                }
                else
                {
                    string guid = System.Text.Encoding.UTF8.GetString(buffer, 0, readSize);

                    // The per-connection channel is created before the reply is written, so
                    // anything the client does under that name on receiving the reply comes after
                    // it.
                    SmClient client = CheckCreateClient(guid);

                    Byte flag;
                    if (client != null)
                        flag = (Byte)1;
                    else
                    {
                        // One retry with the same name: flag 1 means the first attempt worked, 2
                        // means the retry worked, and 0 means both failed.
                        client = CheckCreateClient(guid);
                        flag = client == null ? (Byte)0 : (Byte)2;
                    }

                    byte[] bytes;
                    // Reply examples: [0,0] refuses; [1,0] keeps the client's own code; [2, n,
                    // then n name bytes] gives, for a 3-byte code, a 5-byte reply that the client
                    // decodes from offset 2. With flag 0 the accept still ends as a success with a
                    // null client.
                    if (flag == 0)
                        bytes = new byte[2];
                    else if (flag == 1)
                        bytes = new byte[] { 1, 0 };
                    else
                    {
                        byte[] temp = System.Text.Encoding.UTF8.GetBytes(guid);
                        int length = temp.Length;

                        bytes = new byte[length + 2];
                        bytes[0] = flag;
                        bytes[1] = (byte)length;

                        Array.Copy(temp, 0, bytes, 2, length);
                    }

                    listenHandler.Write(bytes, bytes.Length);

                    success = true;
                    asyncResult = client;
                }
            }
            catch (Exception ex)
            {
                LogUtils.LogError(ex);

                success = false;
                asyncResult = ex;
            }
            finally
            {
                // The pending mark is cleared before the callback runs, so the callback can start
                // the next BeginAccept.
                RemoveAcceptFlag();

                if (callback != null)
                {
                    AcceptAsyncResult ar = new AcceptAsyncResult(array[1]);
                    ar.Finish(success, asyncResult);
                    callback(ar);
                }
            }
        }

        private void RemoveAcceptFlag()
        {
            SmUtils.CheckInclude(ref status, 0, 2, 0, 0);
        }

        public void Listen()
        {
            // A second call while listenHandler exists does nothing. Connect creates the named
            // shared memory here, so it throws if another server already listens on this address.
            if (listenHandler == null)
            {
                listenHandler = new SmHander(true, address, ListenBufferSize);
                readBuffer = listenHandler.CreateDataBuffer();
                listenHandler.Connect();

                status = 1;
            }
        }

        public void Close()
        {
            // The listen handler is released only when SmUtils.CheckInclude returns true for the
            // closed flag.
            if (SmUtils.CheckInclude(ref status, 4, 0, 1, 4))
            {
                SmUtils.ReleaseObject(listenHandler);
            }
        }

        public bool IsClosed
        {
            get { return (status & 4) == 4; }
        }

        public void Dispose()
        {
            Close();
        }

        internal ProcessCommandCallback GetCommandProcedure(int command)
        {
            // Called by server-side SmClient instances. It returns null when no handler is
            // registered for the command.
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

        public void RegisterCommandProcedure(int command, ProcessCommandCallback callback)
        {
            // Replaces any existing handler for the command. The writer lock keeps lookups from
            // seeing the table mid-update.
            commandLock.AcquireWriterLock(-1);
            try
            {
                dicCommands[command] = callback;
            }
            finally
            {
                commandLock.ReleaseWriterLock();
            }
        }

        public void BeginAccept(AsyncCallback callback, object state)
        {
            // Throws unless Listen has run. The wait starts only when SmUtils.CheckInclude accepts
            // the pending mark, and the mark is removed again if AsyncRead throws. When a client
            // arrives, callback receives an AcceptAsyncResult whose AsyncState is state.
            if (this.status == 0) throw new InvalidOperationException("SmServer没有监听，无法调用该操作。");
            if (this.status == 2) throw new InvalidOperationException("SmServer已关闭，无法调用该操作。");
            if (SmUtils.CheckInclude(ref status, 2, 0, 1, 4))
            {
                try
                {
                    listenHandler.CheckPeerTimeout = -1;
                    listenHandler.AsyncRead(readBuffer, acceptCallback, new object[] { callback, state });
                }
                catch
                {
                    RemoveAcceptFlag();
                    throw;
                }
            }
        }

        public SmClient EndAccept(IAsyncResult asyncResult)
        {
            // Returns the accepted SmClient, or null when the server could not create one. A
            // failed accept is rethrown as AsyncCallbackException.
            AcceptAsyncResult rs = asyncResult as AcceptAsyncResult;
            if (rs == null) throw new InvalidOperationException("异步调用不合法。");
            if (!rs.IsCompleted) throw new InvalidOperationException("异步调用未结束，无法调用EndRead。");

            if (!rs.IsSuccess)
            {
                Exception ex = (Exception)rs.Result;
                throw new AsyncCallbackException("异步调用异常：" + ex.Message, ex);
            }

            return (SmClient)rs.Result;
        }

        public static void SetSmLogger(ILogger logger)
        {
            LogUtils.SetLogger(logger);
        }

        /// <summary>
        /// Completion record for accepts. It has no wait handle, so completion is seen only through
        /// the callback.
        /// </summary>
        class AcceptAsyncResult : IAsyncResult
        {
            int status;
            object asyncState;
            object result;

            public AcceptAsyncResult(object asyncState)
            {
                this.asyncState = asyncState;
            }

            public bool IsCompleted
            {
                get { return status > 0; }
            }

            public System.Threading.WaitHandle AsyncWaitHandle
            {
                get { return null; }
            }

            public object AsyncState
            {
                get { return asyncState; }
            }

            public bool CompletedSynchronously
            {
                get { return false; }
            }

            public bool IsSuccess
            {
                get { return status == 1; }
            }

            public object Result
            {
                get { return result; }
            }

            public void Finish(bool success, object result)
            {
                this.result = result;
                this.status = success ? 1 : 2;
            }
        }
    }
}
