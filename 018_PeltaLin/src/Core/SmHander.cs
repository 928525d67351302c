/*
 * Implements a two-way channel between two processes over a named memory-mapped file, carrying one
 * message at a time in each direction. The server side creates the file with two slots of dataSize
 * + 4 bytes, each a 4-byte length followed by data. The server writes the first slot and reads the
 * second; the client does the reverse. A named mutex guards each slot, and named auto-reset events
 * signal that data was written and that it was consumed; the names are swapped between roles, so
 * one side's write event is the other side's read event. Connect must succeed before Write or
 * Read.
 */
using System;
using System.IO.MemoryMappedFiles;
using System.Threading;
using System.Security.AccessControl;
using System.Runtime.InteropServices;
using PeltaLin.Core.SmHelpers;
using System.Security.Principal;

namespace PeltaLin.Core
{
    internal class SmHander : IDisposable
    {
        /// <summary>
        /// Timeout in milliseconds for the thread-pool waits in AsyncRead and BeginRead. On each
        /// expiry the peer is checked and the wait is registered again; -1 means wait forever.
        /// </summary>
        int checkPeerTimeout = 5000;

        /// <summary>
        /// 实际可存储的数据大小
        /// </summary>
        int dataSize;
        /// <summary>
        /// dataSize plus the 4-byte length prefix; the size of one slot in the mapped file.
        /// </summary>
        int bufferSize;

        bool isServer;
        string address;
        MemoryMappedFile file;
        MemoryMappedViewAccessor view;
        //同步对象
        string writeMutexName;
        string readMutexName;
        string peerCheckMutexName;
        Mutex writeMutex;
        Mutex readMutex;
        /// <summary>
        /// Created in CheckInited under the name the peer probes, so its existence tells the peer
        /// this end is alive.
        /// </summary>
        Mutex checkMutex;
        EventWaitHandle writeEvent;
        EventWaitHandle writeEndEvent;
        EventWaitHandle readEvent;
        EventWaitHandle readEndEvent;

        byte[] writeBuffer;
        byte[] readBuffer;

        object writeLock;
        object readLock;
        object checkLock;

        /// <summary>
        /// 0 when no read is pending and 1 while one is. It is changed only with
        /// Interlocked.CompareExchange, so Read, AsyncRead and BeginRead reject a second concurrent
        /// reader.
        /// </summary>
        int readStatus;
        /// <summary>
        /// 0 before Connect succeeds, 1 when connected, 2 when disposed.
        /// </summary>
        int status;

        /// <summary>
        /// These delegates are created once in the constructor and reused for every thread-pool
        /// registration.
        /// </summary>
        WaitOrTimerCallback readCallback;
        WaitOrTimerCallback readAsyncCallback;
        WaitOrTimerCallback writeCallback;

        internal SmHander(bool isServer, string address, int dataSize)
        {
            this.address = address;
            this.isServer = isServer;

            this.dataSize = dataSize;
            // For example, a dataSize of 128 gives 132-byte slots and a 264-byte mapped file.
            this.bufferSize = dataSize + 4;

            writeLock = new object();
            readLock = new object();
            checkLock = new object();

            readCallback = OnReadCallback;
            readAsyncCallback = OnReadAsync;
            writeCallback = OnWriteCallback;
        }

        private static string GetName(string key, string address)
        {
            return "Global\\" + key + address;
        }

        private string GetName(string key)
        {
            return GetName(key, this.address);
        }

        private static string GetPeerMutexName(bool isServer, string address)
        {
            string key = isServer ? "POS_CMT2_" : "POS_CMT_";
            return GetName(key, address);
        }

        private void CheckInited()
        {
            // Runs only while status is 0. A failed attempt frees whatever was opened and leaves
            // status at 0, so Connect can be tried again.
            if (status == 0)
            {
                try
                {
                    string fileName = "Global\\POS_SM_" + address;

                    string writeEventName;
                    string writeEndEventName;
                    string readEventName;
                    string readEndEventName;
                    string listenMutexName;
                    string responseMutexName;

                    if (isServer)
                    {
                        // CreateNew fails if the name already exists, so only one server end can
                        // exist per address. The client's OpenExisting likewise fails until the
                        // server end has connected.
                        file = MemoryMappedFile.CreateNew(fileName, bufferSize * 2, MemoryMappedFileAccess.ReadWrite);

                        // Grants full control to everyone, so processes running under other
                        // accounts can map the file.
                        AccessRule<MemoryMappedFileRights> accessRule = new AccessRule<MemoryMappedFileRights>("everyone", MemoryMappedFileRights.FullControl, AccessControlType.Allow);

                        MemoryMappedFileSecurity sec = new MemoryMappedFileSecurity();
                        sec.AddAccessRule(accessRule);

                        file.SetAccessControl(sec);

                        view = file.CreateViewAccessor();

                        //初始化状态数据
                        Marshal.WriteInt32(GetHandle(false), 0);
                        // Both length prefixes start at zero, meaning both slots are empty.
                        Marshal.WriteInt32(GetHandle(true), 0);

                        writeEventName = "POS_WET_";
                        writeEndEventName = "POS_WET2_";
                        readEventName = "POS_RET_";
                        readEndEventName = "POS_RET2_";
                        listenMutexName = "POS_WMT_";
                        responseMutexName = "POS_RMT_";
                    }
                    else
                    {
                        file = MemoryMappedFile.OpenExisting(fileName);
                        view = file.CreateViewAccessor();

                        // The client uses the server's names with read and write swapped. This
                        // pairs each side's write events with the other side's read events and
                        // leaves one shared mutex per slot.
                        writeEventName = "POS_RET_";
                        writeEndEventName = "POS_RET2_";
                        readEventName = "POS_WET_";
                        readEndEventName = "POS_WET2_";
                        listenMutexName = "POS_RMT_";
                        responseMutexName = "POS_WMT_";
                    }

                    var eventSec = SmUtils.CreateEventSecurity();
                    var mutexSec = SmUtils.CreateMutexSecurity();

                    bool createNew;

                    writeEvent = new EventWaitHandle(false, EventResetMode.AutoReset, GetName(writeEventName), out createNew, eventSec);
                    writeEndEvent = new EventWaitHandle(false, EventResetMode.AutoReset, GetName(writeEndEventName), out createNew, eventSec);
                    readEvent = new EventWaitHandle(false, EventResetMode.AutoReset, GetName(readEventName), out createNew, eventSec);
                    readEndEvent = new EventWaitHandle(false, EventResetMode.AutoReset, GetName(readEndEventName), out createNew, eventSec);
                    writeMutexName = GetName(listenMutexName);
                    writeMutex = new Mutex(false, writeMutexName, out createNew, mutexSec);
                    readMutexName = GetName(responseMutexName);
                    readMutex = new Mutex(false, readMutexName, out createNew, mutexSec);

                    peerCheckMutexName = GetPeerMutexName(isServer, address);
                    string checkName = GetPeerMutexName(!isServer, address);
                    // checkName is the name the peer probes as its peerCheckMutexName, so creating
                    // this mutex announces this end. The probe detects only that the name exists,
                    // not who owns it.
                    checkMutex = new Mutex(true, checkName, out createNew, mutexSec);

                    writeBuffer = new byte[dataSize];
                    readBuffer = new byte[dataSize];

                    status = 1;
                }
                catch
                {
                    FreeHandles(true);
                    throw;
                }
            }
        }

        public int CheckPeerTimeout
        {
            get { return checkPeerTimeout; }
            set
            {
                // Values below -1 are clamped to -1, the infinite timeout for thread-pool waits.
                if (value < -1) value = -1;
                this.checkPeerTimeout = value;
            }
        }

        private IntPtr GetHandle(bool isWrite)
        {
            IntPtr rootHandle = view.SafeMemoryMappedViewHandle.DangerousGetHandle();
            // With isServer true, GetHandle(true) is the base of the view and GetHandle(false) is
            // base + bufferSize; the client gets the opposite pair.
            if (isWrite == isServer)
                return rootHandle;
            else
                return OffsetHandle(rootHandle, bufferSize);
        }

        private static IntPtr OffsetHandle(IntPtr src, int offset)
        {
            return new IntPtr(src.ToInt64() + offset);
        }

        public bool IsServer
        {
            get { return isServer; }
        }

        public static bool IsPeerExist(bool isServer, string address)
        {
            // isServer gives the caller's role. The result tells whether an end of the opposite
            // role is alive for that address, and no connected instance is needed.
            string mutexName = GetPeerMutexName(isServer, address);
            return IsPeerMutexExist(mutexName);
        }

        public bool IsPeerExist()
        {
            lock (checkLock)
            {
                return IsPeerMutexExist(peerCheckMutexName);
            }
        }

        /// <summary>
        /// 检测连接的另一端是否连通。
        /// </summary>
        public void CheckPeerExist()
        {
            // Throws PeerNotExistException once the peer's mutex name no longer exists. The read
            // and write wait loops call this to stop waiting on a vanished peer.
            lock (checkLock)
            {
                if (!IsPeerMutexExist(peerCheckMutexName))
                    throw new PeerNotExistException();
            }
        }

        public int DataBufferSize
        {
            get { return dataSize; }
        }

        public byte[] CreateDataBuffer()
        {
            // Returns a buffer of exactly dataSize bytes, the smallest size Read accepts.
            return new byte[dataSize];
        }

        public void Connect()
        {
            CheckInited();
        }

        /// <summary>
        /// Opens or creates the named mutex without taking it, then closes it at once. If the name
        /// already existed (createNew false), the peer holding it is alive. A name created here
        /// only for the probe does not count, because createNew is true.
        /// </summary>
        private static bool IsPeerMutexExist(string mutexName)
        {
            bool createNew;

            var sec = SmUtils.CreateMutexSecurity();
            Mutex checkPeerMutex = null;
            try
            {
                checkPeerMutex = new Mutex(false, mutexName, out createNew, sec);
            }
            finally
            {
                if (checkPeerMutex != null) SmUtils.ReleaseObject(checkPeerMutex);
            }

            return !createNew;
        }

        static void CopyMemory(IntPtr dest, byte[] src, int length)
        {
            SmUtils.CopyMemory(dest, src, length);
        }
        static void CopyMemory(byte[] dest, IntPtr src, int length)
        {
            SmUtils.CopyMemory(dest, src, length);
        }

        public bool IsConnected
        {
            get { return status == 1; }
        }

        private void CheckDisposed()
        {
            if (status == 2)
                throw new ObjectDisposedException("handler", "共享内存句柄已释放！");
        }

        public int Write(byte[] buffer, int length)
        {
            CheckDisposed();

            return InternalWrite(buffer, length, false, null, null);
        }

        private int InternalRead(byte[] buffer)
        {
            // Copies the peer's message out of the read slot and marks the slot empty by zeroing
            // its length, all under readMutex, so the writer never sees a half-consumed slot. The
            // copy is clamped to dataSize and to buffer.Length, and any remainder is dropped. The
            // return value is the copied length, or the slot value when it was not positive.
            int length;

            lock (readLock)
            {
                bool isWaited = false;
                try
                {
                    isWaited = readMutex.WaitOne();

                    IntPtr lengthHandle = GetHandle(false);
                    length = Marshal.ReadInt32(lengthHandle);

                    if (length > 0)
                    {
                        if (length > dataSize) length = dataSize;
                        if (length > buffer.Length) length = buffer.Length;

                        IntPtr dataHandle = OffsetHandle(lengthHandle, 4);
                        CopyMemory(buffer, dataHandle, length);

                        Marshal.WriteInt32(lengthHandle, 0);
                    }
                }
                finally
                {
                    if (isWaited) readMutex.ReleaseMutex();
                }

                // Set even when the slot was empty. This is the peer's writeEndEvent, so a writer
                // blocked in InternalWrite always wakes.
                readEndEvent.Set();
            }

            return length;
        }

        public int Read(byte[] buffer, bool checkPeerExist)
        {
            // Blocks until the peer signals readEvent, then reads. With checkPeerExist the wait
            // runs in 500 ms steps and ends with PeerNotExistException once the peer is gone;
            // without it the wait has no limit.
            CheckDisposed();

            if (buffer == null) throw new ArgumentNullException("buffer");

            int bufferLength = buffer.Length;
            if (bufferLength < dataSize)
                throw new ArgumentOutOfRangeException("index", string.Format("buffer的剩余空间必须大于或等于{0}", dataSize));

            // Admits a single reader. A concurrent second call gets InvalidOperationException
            // instead of waiting.
            if (Interlocked.CompareExchange(ref readStatus, 1, 0) == 0)
            {
                try
                {
                    if (checkPeerExist)
                    {
                        while (!readEvent.WaitOne(500)) CheckPeerExist();
                    }
                    else
                        readEvent.WaitOne();

                    return InternalRead(buffer);
                }
                finally
                {
                    Interlocked.CompareExchange(ref readStatus, 0, 1);
                }
            }
            else
                throw new InvalidOperationException("内存数据不支持并发读取。");
        }

        /// <summary>
        /// Completion record for BeginRead and EndRead. status is 0 while pending, 1 on success
        /// (Result is the byte count) and 2 on failure (Result is the exception). Finish signals
        /// the wait handle only when it is a ManualResetEvent.
        /// </summary>
        class SmAsyncResult : IAsyncResult
        {
            SmHander handler;
            byte[] buffer;
            WaitHandle waitHandle;
            AsyncCallback callback;
            object state;
            int status;
            object result;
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
                get { return false; }
            }

            public void Finish(bool success, object result)
            {
                this.result = result;
                this.status = success ? 1 : 2;
                ManualResetEvent doneEvent = waitHandle as ManualResetEvent;
                if (doneEvent != null) doneEvent.Set();
            }

            public bool IsSuccess
            {
                get { return status == 1; }
            }

            public object Result
            {
                get { return result; }
            }
        }

        public void AsyncRead(byte[] buffer, AsyncSmReadCallback callback, object state)
        {
            // Starts a non-blocking read whose callback receives the buffer, size, error and
            // state. readStatus stays 1 until the read finishes or fails. If registration throws,
            // the flag is cleared before the exception is rethrown.
            if (Interlocked.CompareExchange(ref readStatus, 1, 0) == 0)
            {
                try
                {
                    ThreadPool.RegisterWaitForSingleObject(readEvent, readAsyncCallback,
                        new object[] { buffer, callback, state }, CheckPeerTimeout, true);
                }
                catch
                {
                    Interlocked.CompareExchange(ref readStatus, 0, 1);
                    throw;
                }
            }
            else
                throw new InvalidOperationException("内存数据不支持并发读取。");
        }

        /// <summary>
        /// Thread-pool continuation for AsyncRead, run once per registration. A timeout is not an
        /// error: if the peer is still present, the same state is registered again and the user
        /// callback is skipped this round. If the peer is gone, the error is reported and the
        /// handler disposes itself. Otherwise the message is read. Every path that ends the read
        /// clears readStatus.
        /// </summary>
        private void OnReadAsync(object state, bool timedOut)
        {
            object[] array = (object[])state;
            byte[] buffer = (byte[])array[0];
            AsyncSmReadCallback callback = (AsyncSmReadCallback)array[1];
            object callbackState = array[2];

            int readSize = -1;

            Exception error = null;

            if (this.status == 2)
            {
                Interlocked.CompareExchange(ref readStatus, 0, 1);
                error = new ObjectDisposedException("handler", "对象已释放");
            }
            else if (timedOut)
            {
                try
                {
                    CheckPeerExist();
                    ThreadPool.RegisterWaitForSingleObject(readEvent, readAsyncCallback, state, CheckPeerTimeout, true);

                    // Nulling callback keeps the read pending, so it is reported only when the new
                    // registration fires.
                    callback = null;
                }
                catch (Exception ex)
                {
                    error = ex;
                    Interlocked.CompareExchange(ref readStatus, 0, 1);
                    if (ex is PeerNotExistException)
                        Dispose();
                }
            }
            else
            {
                try
                {
                    readSize = InternalRead(buffer);
                }
                catch (Exception ex)
                {
                    error = ex;
                }
                finally
                {
                    Interlocked.CompareExchange(ref readStatus, 0, 1);
                }
            }

            if (callback != null)
            {
                try
                {
                    callback(buffer, readSize, error, callbackState);
                }
                catch (Exception ex)
                {
                    // Exceptions thrown by the user callback are logged rather than escaping on
                    // the thread-pool thread.
                    LogUtils.LogError(ex);
                }
            }
        }

        /// <summary>
        /// Follows the same steps as OnReadAsync but completes an SmAsyncResult for EndRead. After
        /// a successful re-registration rs becomes null, which keeps readStatus at 1 in the finally
        /// and suppresses the user callback.
        /// </summary>
        private void OnReadCallback(object state, bool timedOut)
        {
            SmAsyncResult rs = state as SmAsyncResult;

            if (this.status == 2)
            {
                Interlocked.CompareExchange(ref readStatus, 0, 1);
                rs.Finish(false, new ObjectDisposedException("handler", "对象已释放"));
            }
            else if (timedOut)
            {
                try
                {
                    CheckPeerExist();
                    ThreadPool.RegisterWaitForSingleObject(readEvent, readCallback, rs, CheckPeerTimeout, true);

                    rs = null;
                }
                catch (Exception ex)
                {
                    rs.Finish(false, ex);
                }
                finally
                {
                    if (rs != null)
                        Interlocked.CompareExchange(ref readStatus, 0, 1);
                }
            }
            else
            {
                try
                {
                    int length = rs.Handler.InternalRead(rs.Buffer);
                    rs.Finish(true, length);
                }
                catch (Exception ex)
                {
                    if (rs != null) rs.Finish(false, ex);
                }
                finally
                {
                    Interlocked.CompareExchange(ref readStatus, 0, 1);
                }
            }

            if (rs != null)
            {
                try
                {
                    rs.Callback(rs);
                }
                catch (Exception ex)
                {
                    LogUtils.LogError(ex);
                }
            }
        }

        public void BeginRead(byte[] buffer, AsyncCallback callback, object state)
        {
            if (Interlocked.CompareExchange(ref readStatus, 1, 0) == 0)
            {
                try
                {
                    // The result carries its own ManualResetEvent, set by Finish, so callers can
                    // wait on AsyncWaitHandle instead of relying on the callback.
                    SmAsyncResult rs = new SmAsyncResult(this, buffer, new ManualResetEvent(false), callback, state);

                    ThreadPool.RegisterWaitForSingleObject(readEvent, readCallback,
                        rs, CheckPeerTimeout, true);
                }
                catch
                {
                    Interlocked.CompareExchange(ref readStatus, 0, 1);
                    throw;
                }
            }
            else
                throw new InvalidOperationException("内存数据不支持并发读取。");
        }

        public int EndRead(IAsyncResult result)
        {
            // Valid only after completion. A failure is rethrown as AsyncCallbackException with
            // the original as inner exception; success returns the number of bytes copied.
            SmAsyncResult rs = result as SmAsyncResult;
            if (rs == null) throw new InvalidOperationException("异步调用不合法。");
            if (!rs.IsCompleted) throw new InvalidOperationException("异步调用未结束，无法调用EndRead。");

            if (!rs.IsSuccess)
            {
                Exception ex = (Exception)rs.Result;
                throw new AsyncCallbackException("异步调用异常：" + ex.Message, ex);
            }

            return (int)rs.Result;
        }

        private void OnWriteCallback(object state, bool timedOut)
        {
            SmAsyncResult rs = (SmAsyncResult)state;

            if (this.status == 2)
            {
                rs.Finish(false, new ObjectDisposedException("handler", "对象已释放"));
            }
            else if (timedOut)
            {
                try
                {
                    CheckPeerExist();
                    ThreadPool.RegisterWaitForSingleObject(writeEndEvent, writeCallback,
                        rs, 1000, true);
                }
                catch (Exception ex)
                {
                    rs.Finish(false, ex);
                }
            }
            else
            {
                try
                {
                    rs.Finish(true, rs.Buffer.Length);
                }
                catch (Exception ex)
                {
                    rs.Finish(false, ex);
                }
            }

            if (rs.IsCompleted)
            {
                try
                {
                    rs.Callback(rs);
                }
                catch (Exception ex)
                {
                    LogUtils.LogError(ex);
                }
            }
        }

        private int InternalWrite(byte[] buffer, int length, bool isAsync, AsyncCallback callback, object state)
        {
            // Puts one message into the write slot and then waits for the peer to consume it.
            // length must be between 1 and buffer.Length and is cut to dataSize, which is the
            // value returned. writeLock serializes writers inside this process, while writeMutex
            // guards the slot across processes.
            if (buffer == null) throw new ArgumentNullException("buffer");
            if (length <= 0 || length > buffer.Length) throw new ArgumentOutOfRangeException("length");

            if (length > 0)
            {
                if (length > dataSize) length = dataSize;

                lock (writeLock)
                {
                    bool isBufferNotEmpty;
                    int waitTimes = 0;
                    do
                    {
                        isBufferNotEmpty = false;

                        bool isWaited = false;
                        try
                        {
                            isWaited = writeMutex.WaitOne();

                            IntPtr lengthHandle = GetHandle(true);
                            int len = Marshal.ReadInt32(lengthHandle);
                            // A non-zero length means the peer has not yet read the previous
                            // message. This attempt writes nothing and is retried after a peer
                            // check and a 500 ms sleep.
                            if (len > 0)
                                isBufferNotEmpty = true;
                            else
                            {
                                IntPtr dataHandle = OffsetHandle(lengthHandle, 4);
                                CopyMemory(dataHandle, buffer, length);

                                Marshal.WriteInt32(lengthHandle, length);
                            }
                        }
                        finally
                        {
                            if (isWaited) writeMutex.ReleaseMutex();
                        }

                        if (isBufferNotEmpty)
                        {
                            CheckPeerExist();

                            // waitTimes reaches 11 on the eleventh busy check, after ten 500 ms
                            // sleeps, so a stuck slot fails after about 5 seconds.
                            if (++waitTimes > 10)
                                throw new TimeoutException("另一端的数据未被读出，写入超时。");

                            Thread.Sleep(500);
                        }
                    } while (isBufferNotEmpty);

                    // writeEvent is the peer's readEvent. On the synchronous path Write then waits
                    // on writeEndEvent (the peer's readEndEvent) in 1 s steps, checking the peer
                    // each time, so it returns only after the peer has read.
                    writeEvent.Set();

                    if (isAsync)
                    {
                        byte[] resultBuffer = buffer;
                        if (length < buffer.Length)
                        {
                            resultBuffer = new byte[length];
                            Buffer.BlockCopy(buffer, 0, resultBuffer, 0, length);
                        }
                        SmAsyncResult rs = new SmAsyncResult(this, resultBuffer, writeEndEvent, callback, state);
                        ThreadPool.RegisterWaitForSingleObject(writeEndEvent, writeCallback,
                            rs, 1000, true);
                    }
                    else
                    {
                        while (!writeEndEvent.WaitOne(1000)) CheckPeerExist();
                    }
                }
            }

            return length;
        }

        public void Dispose()
        {
            // Only a connected handler (status 1) moves to 2 and is freed, and only once; later
            // calls do nothing. Pending read callbacks then see status 2 and complete with
            // ObjectDisposedException.
            if (Interlocked.CompareExchange(ref status, 2, 1) == 1)
                FreeHandles(false);
        }

        private void FreeHandles(bool resetVariable)
        {
            // resetVariable is true only after a failed CheckInited, so the fields are nulled
            // before a retry. After Dispose they stay set, and Write and Read reject use through
            // status 2.
            SmUtils.ReleaseObject(file);
            SmUtils.ReleaseObject(view);
            SmUtils.ReleaseObject(writeEvent);
            SmUtils.ReleaseObject(writeEndEvent);
            SmUtils.ReleaseObject(readEvent);
            SmUtils.ReleaseObject(readEndEvent);
            SmUtils.ReleaseObject(writeMutex);
            SmUtils.ReleaseObject(readMutex);
            SmUtils.ReleaseObject(checkMutex);

            if (resetVariable)
            {
                file = null;
                view = null;
                readEndEvent = readEvent = writeEndEvent = writeEvent = null;
                writeMutex = readMutex = null;
                readBuffer = writeBuffer = null;
            }
        }
    }
}
