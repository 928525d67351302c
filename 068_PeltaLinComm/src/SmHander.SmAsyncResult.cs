/*
 * Tracks one pending shared-memory read or write that a thread-pool wait will finish, and carries
 * its outcome back to the caller. The owning SmHander creates it with the buffer, wait handle and
 * user callback, its wait callback calls Finish once, and EndRead then reads IsSuccess and Result.
 */
using System;
using System.Threading;

namespace PeltaLin.Comm
{
    partial class SmHander
    {
        class SmAsyncResult: IAsyncResult
        {
            private SmHander handler;
            private byte[] buffer;
            private WaitHandle waitHandle;
            private AsyncCallback callback;
            private object state;
            /// <summary>
            /// 0 while pending, 1 after a successful Finish, 2 after a failed one; IsCompleted and
            /// IsSuccess are both derived from it.
            /// </summary>
            private int status;
            private object result;

            public SmAsyncResult(SmHander handler, byte[] buffer, WaitHandle handle, AsyncCallback callback, object state)
            {
                this.handler = handler;
                this.buffer = buffer;
                this.waitHandle = handle;
                this.callback = callback;
                this.state = state;
            }

            public SmHander Handler
            {
                get { return handler; }
            }

            public byte[] Buffer
            {
                get { return buffer; }
            }

            public AsyncCallback Callback
            {
                get { return callback; }
            }

            #region IAsyncResult Members

            public bool IsCompleted
            {
                get { return status > 0; }
            }

            public WaitHandle AsyncWaitHandle
            {
                get { return waitHandle; }
            }

            public object AsyncState
            {
                get { return state; }
            }

            public bool CompletedSynchronously
            {
                // In the shown code Finish is called only from thread-pool wait callbacks, never
                // on the thread that started the operation.
                get { return false; }
            }

            /// <summary>
            /// result is the byte count on success and the caught exception on failure; EndRead
            /// casts it accordingly.
            /// </summary>
            public void Finish(bool success, object result)
            {
                this.result = result;
                status = success ? 1 : 2;
            }

            public bool IsSuccess
            {
                get { return status == 1; }
            }

            public object Result
            {
                get { return result; }
            }

            #endregion
        }
    }
}
