/*
 * Carries messages between one server and one client process through a named memory-mapped region
 * split into two slots, each a 4-byte length header followed by dataSize payload bytes. The server
 * writes the first slot and reads the second, the client the reverse. Named mutexes guard each
 * slot, and named auto-reset events signal that a message was written and that it was consumed; a
 * writer waits until the reader zeroes the header. Each side owns a named mutex whose existence
 * the other probes to detect its exit. Connect must precede reads and writes; Dispose sets status
 * 2 so pending waits fail.
 */
using System;
using System.IO;
using System.Threading;
using System.IO.MemoryMappedFiles;
using System.Runtime.InteropServices;

namespace PeltaLin.Comm
{
    /// <summary>
    /// 共享内存通道
    /// </summary>
    internal partial class SmHander : IDisposable
    {
        private int dataSize;
        private int bufferSize;
        private bool isServer;
        private string address;
        private MemoryMappedFile file;
        private MemoryMappedViewAccessor view;
        private string writeMutexName;
        private string readMutexName;
        private string peerCheckMutexName;
        private Mutex writeMutex;
        private Mutex readMutex;
        private Mutex checkMutex;
        private EventWaitHandle writeEvent;
        private EventWaitHandle writeEndEvent;
        private EventWaitHandle readEvent;
        private EventWaitHandle readEndEvent;
        private byte[] writeBuffer;
        private byte[] readBuffer;
        private object writeLock;
        private object readLock;
        private object checkLock;
        /// <summary>
        /// 0 when no read is pending, 1 while Read, AsyncRead or BeginRead owns the channel;
        /// changed only through Interlocked.CompareExchange, so a second concurrent read is
        /// rejected rather than queued.
        /// </summary>
        private int readStatus;
        /// <summary>
        /// 0 before Connect succeeds, 1 once connected, 2 after Dispose.
        /// </summary>
        private int status;
        private WaitOrTimerCallback readCallback;
        private WaitOrTimerCallback readAsyncCallback;
        private WaitOrTimerCallback writeCallback;
        /// <summary>
        /// Milliseconds each asynchronous read waits before checking that the peer still exists and
        /// waiting again; -1 waits without limit.
        /// </summary>
        private int checkPeerTimeout = 5000;

        /// <summary>
        /// 初始化SmHander
        /// </summary>
        /// <param name="isServer">是否是服务端</param>
        /// <param name="address">通信地址</param>
        /// <param name="dataSize">数据缓冲区字节数</param>
        internal SmHander(bool isServer, string address, int dataSize)
        {
            this.address = address;
            this.isServer = isServer;
            this.dataSize = dataSize;

            // Each slot holds a 4-byte length header in front of the payload, e.g. dataSize 128
            // gives 132-byte slots and a 264-byte mapping.
            bufferSize = dataSize + 4;
            writeLock = new object();
            readLock = new object();
            checkLock = new object();
            // Created once and reused for every thread-pool registration, including the
            // re-registrations after each timeout.
            readCallback = new WaitOrTimerCallback(OnReadCallback);
            readAsyncCallback = new WaitOrTimerCallback(OnReadAsync);
            writeCallback = new WaitOrTimerCallback(OnWriteCallback);
        }

        #region Properties

        /// <summary>
        /// 获取或设置检查另一端状态的超时时间。
        /// </summary>
        /// <remarks>单位为毫秒，若设置为-1，表示永不超时。</remarks>
        public int CheckPeerTimeout
        {
            get
            {
                return checkPeerTimeout;
            }
            set
            {
                // Any value below -1 is stored as -1, e.g. -5 becomes -1, the infinite timeout of
                // RegisterWaitForSingleObject.
                if (value < -1)
                {
                    value = -1;
                }
                checkPeerTimeout = value;
            }
        }

        /// <summary>
        /// 获取当前实例是否是服务端。
        /// </summary>
        public bool IsServer
        {
            get
            {
                return isServer;
            }
        }

        #endregion

        #region Static Methods

        /// <summary>
        /// The Global\ prefix puts the named kernel objects in the machine-wide namespace, so
        /// processes in other sessions open the same objects.
        /// </summary>
        private static string GetName(string key, string address)
        {
            return @"Global\" + key + address;
        }

        private string GetName(string key)
        {
            return GetName(key, address);
        }

        /// <summary>
        /// The server probes POS_CMT2_ and the client POS_CMT_; each side creates and owns the name
        /// the other one probes.
        /// </summary>
        private static string GetPeerMutexName(bool isServer, string address)
        {
            return GetName(isServer ? "POS_CMT2_" : "POS_CMT_", address);
        }

        #endregion

        #region Instance Methods

        /// <summary>
        /// Does the work only while status is 0; a failure releases everything created so far and
        /// rethrows with status still 0, so Connect can be tried again.
        /// </summary>
        private void CheckInited()
        {
            if (status == 0)
            {
                try
                {
                    //创建共享文件
                    var memName = @"Global\POS_SM_" + address;
                    string wetName, wetName2, retName, retName2, wmtName, rmtName;
                    if (isServer)
                    {
                        // Creation fails if the name already exists; the client instead uses
                        // OpenExisting, which fails until a server has created the mapping. The
                        // size holds both slots.
                        file = MemoryMappedFile.CreateNew(memName, bufferSize * 2, MemoryMappedFileAccess.ReadWrite);

                        // Grants full control to everyone so a client running under another
                        // account can open the mapping.
                        var accRule = new System.Security.AccessControl.AccessRule<MemoryMappedFileRights>("everyone",
                            MemoryMappedFileRights.FullControl, System.Security.AccessControl.AccessControlType.Allow);
                        MemoryMappedFileSecurity mmfsec = new MemoryMappedFileSecurity();
                        mmfsec.AddAccessRule(accRule);
                        file.SetAccessControl(mmfsec);

                        view = file.CreateViewAccessor();
                        // Both length headers start at 0, marking both slots empty.
                        Marshal.WriteInt32(GetHandle(false), 0);
                        Marshal.WriteInt32(GetHandle(true), 0);

                        wetName = "POS_WET_";
                        wetName2 = "POS_WET2_";
                        retName = "POS_RET_";
                        retName2 = "POS_RET2_";
                        wmtName = "POS_WMT_";
                        rmtName = "POS_RMT_";
                    }
                    else
                    {
                        //打开共享文件
                        file = MemoryMappedFile.OpenExisting(memName);
                        view = file.CreateViewAccessor();

                        // Names are swapped against the server's: the client's read event and read
                        // mutex are the server's write event and write mutex and vice versa, so
                        // both sides signal and lock the same slot.
                        retName = "POS_WET_";
                        retName2 = "POS_WET2_";
                        wetName = "POS_RET_";
                        wetName2 = "POS_RET2_";
                        rmtName = "POS_WMT_";
                        wmtName = "POS_RMT_";
                    }

                    //创建通知事件
                    var eventSec = SmUtils.CreateEventSecurity();
                    var mutexSec = SmUtils.CreateMutexSecurity();
                    bool createNew;
                    writeEvent = new EventWaitHandle(false, EventResetMode.AutoReset, GetName(wetName), out createNew, eventSec);
                    writeEndEvent = new EventWaitHandle(false, EventResetMode.AutoReset, GetName(wetName2), out createNew, eventSec);
                    readEvent = new EventWaitHandle(false, EventResetMode.AutoReset, GetName(retName), out createNew, eventSec);
                    readEndEvent = new EventWaitHandle(false, EventResetMode.AutoReset, GetName(retName2), out createNew, eventSec);

                    writeMutexName = GetName(wmtName);
                    writeMutex = new Mutex(false, writeMutexName, out createNew, mutexSec);
                    readMutexName = GetName(rmtName);
                    readMutex = new Mutex(false, readMutexName, out createNew, mutexSec);

                    //本地读取的缓存
                    writeBuffer = new byte[dataSize];
                    readBuffer = new byte[dataSize];
                    peerCheckMutexName = GetPeerMutexName(isServer, address);
                    var anotherMutexName = GetPeerMutexName(!isServer, address);
                    // Created owned and kept open for the instance's lifetime under the name the
                    // peer probes, so the peer finds it existing until these handles are released.
                    checkMutex = new Mutex(true, anotherMutexName, out createNew, mutexSec);

                    // Set last, so IsConnected and Dispose only see a fully initialised instance.
                    status = 1;
                }
                catch
                {
                    FreeHandles(true);
                    throw;
                }
            }
        }

        /// <summary>
        /// Returns this side's write slot when isWrite is true and its read slot otherwise: the
        /// server writes at offset 0 and reads at bufferSize, the client the reverse.
        /// </summary>
        private IntPtr GetHandle(bool isWrite)
        {
            var ptr = view.SafeMemoryMappedViewHandle.DangerousGetHandle();
            if (isWrite == isServer)
            {
                return ptr;
            }
            else
            {
                return OffsetHandle(ptr, bufferSize);
            }
        }

        private static IntPtr OffsetHandle(IntPtr src, int offset)
        {
            return new IntPtr(src.ToInt64() + offset);
        }

        /// <summary>
        /// Opens or creates the named mutex and closes it again; if the call had to create it, no
        /// other process held the name, so the peer is taken as gone.
        /// </summary>
        private static bool IsPeerMutexExist(string mutexName)
        {
            bool createNew;
            Mutex mutex = null;
            try
            {
                mutex = new Mutex(false, mutexName, out createNew, SmUtils.CreateMutexSecurity());
            }
            finally
            {
                if (mutex != null)
                {
                    SmUtils.ReleaseObject(mutex);
                }
            }
            return !createNew;
        }

        private static void CopyMemory(IntPtr dest, byte[] src, int length)
        {
            SmUtils.CopyMemory(dest, src, length);
        }

        private static void CopyMemory(byte[] dest, IntPtr src, int length)
        {

            SmUtils.CopyMemory(dest, src, length);
        }

        /// <summary>
        /// Only status 2 throws; an instance that was never connected passes this check.
        /// </summary>
        private void CheckDisposed()
        {
            if (status == 2)
            {
                throw new ObjectDisposedException("handler", "共享内存句柄已释放！");
            }
        }

        /// <summary>
        /// Copies the peer's message out of this side's read slot under readMutex and zeroes the
        /// header to free the slot. A header above dataSize or buffer.Length is cleared and
        /// rejected with InvalidDataException. Returns the header value, which is 0 when the slot
        /// was empty.
        /// </summary>
        private int InternalRead(byte[] buffer)
        {
            int readCount;
            lock (readLock)
            {
                bool lockFlag = false;
                try
                {
                    lockFlag = readMutex.WaitOne();
                    var ptr = GetHandle(false);
                    readCount = Marshal.ReadInt32(ptr);
                    if (readCount > dataSize || readCount > buffer.Length)
                    {
                        // Clearing the header frees the slot so the peer can write again after the
                        // rejected message.
                        Marshal.WriteInt32(ptr, 0);
                        throw new InvalidDataException("共享内存中的数据长度无效。");
                    }
                    if (readCount > 0)
                    {
                        var srcPtr = OffsetHandle(ptr, 4);
                        CopyMemory(buffer, srcPtr, readCount);
                        // Zeroing the header marks the slot free; the writer refuses to write
                        // while it is nonzero.
                        Marshal.WriteInt32(ptr, 0);
                    }
                }
                finally
                {
                    if (lockFlag)
                    {
                        readMutex.ReleaseMutex();
                    }
                }
                // Wakes the peer's writer, which waits on this same named event as its
                // writeEndEvent; reached only when no exception was thrown above.
                readEndEvent.Set();
            }
            return readCount;
        }

        /// <summary>
        /// Writes length bytes into this side's write slot and waits until the peer has read them.
        /// length must lie in 1..buffer.Length and is then capped at dataSize, e.g. 200 bytes on a
        /// 128-byte channel writes and returns 128. While the slot still holds unread data it
        /// retries every 500 ms, checking the peer each time, and gives up after 11 failed
        /// attempts, about 5 seconds.
        /// </summary>
        private int InternalWrite(byte[] buffer, int length, bool isAsync, AsyncCallback callback, object state)
        {
            if (buffer == null)
            {
                throw new ArgumentNullException("buffer");
            }
            if (length <= 0 || length > buffer.Length)
            {
                throw new ArgumentOutOfRangeException("length");
            }
            if (length > 0)
            {
                if (length > dataSize)
                {
                    length = dataSize;
                }
                lock (writeLock)
                {
                    bool invalidateData;
                    int times = 0;
                    do
                    {
                        invalidateData = false;
                        bool lockFlag = false;
                        IntPtr ptr;
                        try
                        {
                            lockFlag = writeMutex.WaitOne();
                            ptr = GetHandle(true);
                            if (Marshal.ReadInt32(ptr) > 0)
                            {
                                invalidateData = true;
                            }
                            else
                            {
                                var dstPtr = OffsetHandle(ptr, 4);
                                // The payload is copied before the length is stored, so a nonzero
                                // header always describes a complete message.
                                CopyMemory(dstPtr, buffer, length);
                                Marshal.WriteInt32(ptr, length);
                            }
                        }
                        finally
                        {
                            if (lockFlag)
                            {
                                writeMutex.ReleaseMutex();
                            }
                        }
                        if (!invalidateData)
                        {
                            break;
                        }
                        //若另一端进程退出，则抛出异常
                        CheckPeerExist();
                        // times counts failed attempts; the eleventh throws, after ten 500 ms
                        // sleeps.
                        ++times;
                        if (times > 10)
                        {
                            throw new TimeoutException("另一端的数据未被读出，写入超时。");
                        }
                        else
                        {
                            System.Threading.Thread.Sleep(500);
                        }
                    }
                    while (invalidateData);

                    //发出写入事件
                    writeEvent.Set();

                    // isAsync selects returning at once with a thread-pool wait on writeEndEvent
                    // instead of blocking on it here.
                    if (isAsync)
                    {
                        //异步调用时立即返回，由回调方法等待对端数据写入完成，并通知调用方
                        var waitHandle = writeEndEvent;
                        var resultBuffer = buffer;
                        // The result buffer is trimmed to the written length because
                        // OnWriteCallback reports Buffer.Length as the byte count.
                        if (length < buffer.Length)
                        {
                            resultBuffer = new byte[length];
                            Buffer.BlockCopy(buffer, 0, resultBuffer, 0, length);
                        }
                        SmAsyncResult result = new SmAsyncResult(this, resultBuffer, waitHandle, callback, state);
                        // The wait times out every 1000 ms so OnWriteCallback can check the peer
                        // and re-register itself.
                        ThreadPool.RegisterWaitForSingleObject(waitHandle, writeCallback,
                            result, 1000, true);
                    }
                    else
                    {
                        //同步调用时，每隔一秒检查对端状态
                        while (!writeEndEvent.WaitOne(1000))
                        {
                            //若另一端进程退出，则抛出异常
                            CheckPeerExist();
                        }
                    }
                }
            }
            // Returns the possibly capped length, not the original argument.
            return length;
        }

        /// <summary>
        /// Completes an asynchronous write: after Dispose it fails, a 1000 ms timeout checks the
        /// peer and re-arms the wait without completing, and a signal succeeds with the written
        /// byte count. Exceptions from the caller's callback are logged, not rethrown.
        /// </summary>
        private void OnWriteCallback(object state, bool timedOut)
        {
            var result = (SmAsyncResult)state;
            if (status == 2)
            {
                result.Finish(false, new ObjectDisposedException("handler", "对象已释放"));
            }
            else if (timedOut)
            {
                try
                {
                    CheckPeerExist();

                    //重新等待写入完成通知
                    ThreadPool.RegisterWaitForSingleObject(writeEndEvent, writeCallback,
                        result, 1000, true);
                    return;
                }
                catch (Exception ex)
                {
                    result.Finish(false, ex);
                }
            }
            else
            {
                try
                {
                    result.Finish(true, result.Buffer.Length);
                }
                catch (Exception ex)
                {
                    result.Finish(false, ex);
                }
            }
            if (result.IsCompleted)
            {
                try
                {
                    //直接通知调用方
                    result.Callback.Invoke(result);
                }
                catch (Exception ex)
                {
                    LogUtils.LogError(ex);
                }
            }
        }

        /// <summary>
        /// Handles one AsyncRead wait; state is the object[] { buffer, callback, state } built by
        /// AsyncRead, read back by index. readCount stays -1 unless a read actually ran.
        /// </summary>
        private void OnReadAsync(object state, bool timedOut)
        {
            var arr = (object[])state;
            var buffer = (byte[])arr[0];
            var callback = (AsyncSmReadCallback)arr[1];
            var arrstate = arr[2];
            int readCount = -1;
            Exception exception = null;
            if (this.status == 2)
            {
                Interlocked.CompareExchange(ref readStatus, 0, 1);
                exception = new ObjectDisposedException("handler", "对象已释放");
            }
            else if (timedOut)
            {
                try
                {
                    CheckPeerExist();
                    ThreadPool.RegisterWaitForSingleObject(readEvent, readAsyncCallback, state, CheckPeerTimeout, true);
                    // Clearing callback suppresses notification for this round; the re-registered
                    // wait reports later, and readStatus stays 1 because the read is still
                    // pending.
                    callback = null;
                }
                catch (Exception ex)
                {
                    exception = ex;
                    Interlocked.CompareExchange(ref readStatus, 0, 1);
                    if (ex is PeerNotExistException)
                    {
                        // A vanished peer disposes this handler, so later waits and calls see
                        // status 2.
                        Dispose();
                    }
                }
            }
            else
            {
                try
                {
                    readCount = InternalRead(buffer);
                }
                catch (Exception ex)
                {
                    exception = ex;
                }
                finally
                {
                    // readStatus is freed before the callback runs, so the callback may start the
                    // next read.
                    Interlocked.CompareExchange(ref readStatus, 0, 1);
                }
            }
            if (callback != null)
            {
                try
                {
                    callback(buffer, readCount, exception, arrstate);
                }
                catch (Exception ex)
                {
                    LogUtils.LogError(ex);
                }
            }
        }

        /// <summary>
        /// Same flow as OnReadAsync for BeginRead: completes the SmAsyncResult with the byte count
        /// or the exception and invokes its callback; on timeout it checks the peer and re-arms the
        /// wait.
        /// </summary>
        private void OnReadCallback(object state, bool timedOut)
        {
            var result = state as SmAsyncResult;
            if (this.status == 2)
            {
                //端口被释放了
                Interlocked.CompareExchange(ref readStatus, 0, 1);
                result.Finish(false, new ObjectDisposedException("handler", "对象已释放"));
            }
            else
            {
                if (timedOut)
                {
                    try
                    {
                        CheckPeerExist();
                        ThreadPool.RegisterWaitForSingleObject(readEvent, readCallback, result, CheckPeerTimeout, true);
                        // Nulling result skips both the readStatus reset in finally and the
                        // callback below, because the read is still pending.
                        result = null;
                        return;
                    }
                    catch (Exception ex)
                    {
                        result.Finish(false, ex);
                    }
                    finally
                    {
                        if (result != null)
                        {
                            Interlocked.CompareExchange(ref readStatus, 0, 1);
                        }
                    }
                }
                else
                {
                    try
                    {
                        var readCount = result.Handler.InternalRead(result.Buffer);
                        //异步调用时，执行完成回调方法，并通知回调方法由哪个桩来完成工作。
                        result.Finish(true, readCount);
                    }
                    catch (Exception ex)
                    {
                        if (result != null)
                        {
                            result.Finish(false, ex);
                        }
                    }
                    finally
                    {
                        Interlocked.CompareExchange(ref readStatus, 0, 1);
                    }
                }
            }

            if (result != null)
            {
                try
                {
                    //直接通知调用方法
                    result.Callback.Invoke(result);
                }
                catch (Exception ex)
                {
                    LogUtils.LogError(ex);
                }
            }
        }

        /// <summary>
        /// Releases the mapping, view, events and mutexes; resetVariable, used after a failed
        /// CheckInited, also nulls most fields.
        /// </summary>
        private void FreeHandles(bool resetVariable)
        {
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
                writeEvent = writeEndEvent = readEvent = readEndEvent = null;
                writeMutex = readMutex = null;
                readBuffer = writeBuffer = null;
            }
        }

        /// <summary>
        /// 判断另一段是否存在
        /// </summary>
        /// <param name="isServer">另一段是否是Server</param>
        /// <param name="address">通道地址</param>
        /// <returns></returns>
        public static bool IsPeerExist(bool isServer, string address)
        {
            // With isServer true this probes the name a client instance holds (POS_CMT2_), with
            // false the name a server holds; no connected instance is needed.
            return IsPeerMutexExist(GetPeerMutexName(isServer, address));
        }

        /// <summary>
        /// 判断另一段是否存在
        /// </summary>
        /// <returns></returns>
        public bool IsPeerExist()
        {
            // checkLock serialises probes, since each probe briefly opens the named mutex.
            lock (checkLock)
            {
                return IsPeerMutexExist(peerCheckMutexName);
            }
        }

        /// <summary>
        /// 检查另一端是否退出
        /// </summary>
        /// <exception cref="PeerNotExistException">另一端已退出时抛出该异常</exception>
        public void CheckPeerExist()
        {
            lock (checkLock)
            {
                if (!IsPeerMutexExist(peerCheckMutexName))
                {
                    throw new PeerNotExistException();
                }
            }
        }

        /// <summary>
        /// 获取本通道的数据缓冲区大小
        /// </summary>
        public int DataBufferSize
        {
            get
            {
                return dataSize;
            }
        }

        /// <summary>
        /// 创建数据包缓冲区（缓冲区大小为DataBufferSize）
        /// </summary>
        /// <returns></returns>
        public byte[] CreateDataBuffer()
        {
            return new byte[dataSize];
        }

        /// <summary>
        /// 初始化通道
        /// </summary>
        public void Connect()
        {
            // Can be called again after a failed attempt; once connected it does nothing.
            CheckInited();
        }

        /// <summary>
        /// 已初始化
        /// </summary>
        public bool IsConnected
        {
            get { return status == 1; }
        }

        /// <summary>
        /// 同步写入数据
        /// </summary>
        /// <param name="buffer">数据</param>
        /// <param name="length">数据长度</param>
        /// <returns>写入的长度</returns>
        public int Write(byte[] buffer, int length)
        {
            // Blocks until the peer has read the data, checking every second that it still exists,
            // so a vanished peer raises PeerNotExistException instead of hanging the call.
            CheckDisposed();
            return InternalWrite(buffer, length, false, null, null);
        }

        /// <summary>
        /// 同步读取数据
        /// </summary>
        /// <param name="buffer">接收数据的缓冲区</param>
        /// <param name="checkPeerExist">是否检查另一端进程是否结束</param>
        /// <returns>读取的字节数。若在指定的超时时间内没有对端写入数据，则返回0</returns>
        public int Read(byte[] buffer, bool checkPeerExist)
        {
            CheckDisposed();
            if (buffer == null)
            {
                throw new ArgumentNullException("buffer");
            }
            // The buffer must hold a full slot, since InternalRead accepts up to dataSize bytes.
            if (buffer.Length < dataSize)
            {
                throw new ArgumentOutOfRangeException("index", string.Format("buffer的剩余空间必须大于或等于{0}", dataSize));
            }
            int readCount;
            // Claims the single read slot of this handler; a concurrent Read, AsyncRead or
            // BeginRead makes this call throw instead of waiting.
            if (Interlocked.CompareExchange(ref readStatus, 1, 0) == 0)
            {
                try
                {
                    if (checkPeerExist)
                    {
                        // Waits in 500 ms steps so a vanished peer surfaces as
                        // PeerNotExistException; without checkPeerExist the wait is unbounded.
                        while (!readEvent.WaitOne(500))
                        {
                            CheckPeerExist();
                        }
                    }
                    else
                    {
                        readEvent.WaitOne();
                    }
                    // Can return 0 if the event was set while the read slot header was 0.
                    readCount = InternalRead(buffer);
                }
                finally
                {
                    Interlocked.CompareExchange(ref readStatus, 0, 1);
                }
            }
            else
            {
                throw new InvalidOperationException("内存数据不支持并发读取。");
            }
            return readCount;
        }

        /// <summary>
        /// 异步读取数据，数据读完后会回调AsyncSmReadCallback。
        /// </summary>
        /// <param name="buffer">接收缓冲区。</param>
        /// <param name="callback">异步方法完成后回调的方法。若数据读取成功，errror为null，buffer为实际读取的数据。</param>
        /// <param name="state"></param>
        public void AsyncRead(byte[] buffer, AsyncSmReadCallback callback, object state)
        {
            if (Interlocked.CompareExchange(ref readStatus, 1, 0) == 0)
            {
                try
                {
                    // Returns at once; OnReadAsync runs on a thread-pool thread when the peer
                    // writes or CheckPeerTimeout elapses, and readStatus stays 1 until it
                    // finishes.
                    ThreadPool.RegisterWaitForSingleObject(readEvent, readAsyncCallback, new object[] { buffer, callback, state }, CheckPeerTimeout, true);
                }
                catch
                {
                    // Frees the read claim when registration fails, so a later read is not
                    // refused.
                    Interlocked.CompareExchange(ref readStatus, 0, 1);
                    throw;
                }
            }
            else
            {
                throw new InvalidOperationException("内存数据不支持并发读取。");
            }
        }

        public void BeginRead(byte[] buffer, AsyncCallback callback, object state)
        {
            if (Interlocked.CompareExchange(ref readStatus, 1, 0) == 0)
            {
                try
                {
                    // The result exposes readEvent as its AsyncWaitHandle; completion is reported
                    // through the callback and EndRead.
                    SmAsyncResult result = new SmAsyncResult(this, buffer, readEvent, callback, state);

                    ThreadPool.RegisterWaitForSingleObject(readEvent, readCallback, result, CheckPeerTimeout, true);
                }
                catch
                {
                    Interlocked.CompareExchange(ref readStatus, 0, 1);
                    throw;
                }
            }
            else
            {
                throw new InvalidOperationException("内存数据不支持并发读取。");
            }
        }

        /// <summary>
        /// 等待异步读取数据
        /// </summary>
        /// <param name="result">异步调用</param>
        /// <returns></returns>
        public int EndRead(IAsyncResult result)
        {
            // Does not block: it must be called after the callback has run, otherwise it throws. A
            // failed read rethrows its stored exception wrapped in AsyncCallbackException; success
            // unboxes the byte count.
            var r = result as SmAsyncResult;
            if (r == null)
            {
                throw new InvalidOperationException("异步调用不合法。");
            }
            if (!r.IsCompleted)
            {
                throw new InvalidOperationException("异步调用未结束，无法调用EndRead。");
            }
            if (!r.IsSuccess)
            {
                var ex = (Exception)r.Result;
                throw new AsyncCallbackException("异步调用异常：" + ex.Message, ex);
            }
            return (int)r.Result;
        }

        public void Dispose()
        {
            // Only a connected instance (status 1) moves to 2, so a second Dispose or one before
            // Connect does nothing; pending callbacks then see status 2 and fail with
            // ObjectDisposedException.
            if (Interlocked.CompareExchange(ref status, 2, 1) == 1)
            {
                FreeHandles(false);
            }
        }

        #endregion
    }
}
