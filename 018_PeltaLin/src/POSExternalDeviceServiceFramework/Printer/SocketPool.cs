/*
 * Keeps one SocketWrapper per network printer, keyed by "address:port" without regard to case, so
 * callers share and reuse connections. GetSocket and CheckConnected go through CheckCreateSocket.
 * It returns the pooled wrapper, or, when the key is missing or CheckRemovedFromPool reports the
 * old wrapper as done, puts a fresh wrapper in its place for the caller to connect. A one-second
 * timer releases wrappers idle past SocketFreeTimeout and drops those past SocketRemovedTimeout,
 * and it disposes itself once the pool has stayed empty for TimerFreeTimeout. ReleasePool raises
 * the finished flag, after which both public entry points return at once, and releases every
 * pooled wrapper.
 */
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Text;
using System.Threading;

using PeltaLin.Infrastructure.Data.Log;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer
{
    /// <summary>
    /// 连线池。
    /// 特别注意修改和调整本类，需要充分测试，确保连线池的功能正常。
    /// </summary>
    public static class SocketPool
    {
        /// <summary>
        /// Guarded by socketLock. Wrapper methods such as Release and Notify are called only after
        /// that lock has been let go, as in OnTimerCallback and CheckCreateSocket.
        /// </summary>
        private static Dictionary<string, SocketWrapper> dicSockets = new Dictionary<string, SocketWrapper>(StringComparer.OrdinalIgnoreCase);
        private static object socketLock = new object();

        private static Timer checkTimer;
        private static TimerCallback checkCallback = new TimerCallback(OnTimerCallback);
        /// <summary>
        /// Refreshed by every CheckTimerStarted call that finds the pool non-empty, so the 10 s
        /// shutdown counts from the last time entries were seen.
        /// </summary>
        private static int checkTimerCreateTicks;
        private static object checkTimerLock = new object();
        private const int TimerInterval = 1000;//定时器间隔
        private const int TimerFreeTimeout = 10 * 1000;//连线池空闲累积超时时间


        private const int SocketConnectTimeout = 15 * 1000;//连线创建的超时时间
        private const int SocketFreeTimeout = 2 * 1000;//连线空闲超时时间
        private const int SocketRemovedTimeout = 15 * 1000;//移除的连线存留超时时间
        private const int SocketStateSaveTimeout = 5 * 1000;//连线状态（例如在线）的记录超时刻度
        internal const int ForceCloseTimeout = 15 * 1000;//强制关闭连线的超时时间

        /// <summary>
        /// 检查连线计时器是否需要启动
        /// 用于清理空闲连线的计时器会发生关闭而重新启动的情况。
        /// </summary>
        private static void CheckTimerStarted()
        {
            lock (socketLock)
            {
                if (dicSockets.Count > 0)
                {
                    // The timer is created lazily; Change sets both the first delay and the period
                    // to 1000 ms.
                    if (checkTimer == null)
                    {
                        //save the checkTimer resource, and Timer can call default instance method OnTimerCallback
                        checkTimer = new Timer(checkCallback);
                        checkTimer.Change(TimerInterval, TimerInterval);
                    }
                    checkTimerCreateTicks = Environment.TickCount;
                }
                else
                {
                    // TickCount subtraction stays correct across wrap-around as long as the gap is
                    // under about 24.9 days. For example, with the last refresh at tick 5000 and
                    // now at 16 000, 11 000 > 10 000, so the timer is disposed.
                    if (checkTimer != null
                        && (Environment.TickCount - checkTimerCreateTicks) > TimerFreeTimeout)
                    {
                        Timer tmp = checkTimer;
                        checkTimer = null;//必须放置在外部，以免出现死锁
                        tmp.Dispose();
                    }
                }
            }
        }

        /// <summary>
        /// 连线门洞计时器的回调函数。
        /// </summary>
        /// <param name="state"></param>
        private static void OnTimerCallback(object state)
        {
            // TryEnter skips a tick outright while the previous callback is still running, so
            // callbacks never overlap.
            if (Monitor.TryEnter(checkTimerLock))
            {
                try
                {
                    List<KeyValuePair<string, SocketWrapper>> noUsedSockets = null;
                    int now = Environment.TickCount;
                    // Idle wrappers are only collected under the lock and are released afterwards,
                    // so Release never runs while socketLock is held.
                    lock (socketLock)
                    {
                        foreach (var pair in dicSockets)
                        {
                            // 检查连线闲置时间是否达到需要关闭的时间
                            if (pair.Value.CheckFree(now, SocketFreeTimeout))
                            {
                                if (noUsedSockets == null)
                                {
                                    noUsedSockets = new List<KeyValuePair<string, SocketWrapper>>();
                                }


                                noUsedSockets.Add(pair);
                            }
                        }
                    }

                    if (noUsedSockets != null)
                    {
                        foreach (var pair in noUsedSockets)
                        {
                            try
                            {
                                // An exception from one release is swallowed so the remaining idle
                                // wrappers are still released.
                                pair.Value.Release(true);
                            }
                            catch { }
                        }
                    }

                    List<string> needRemovedKeys = null;
                    lock (socketLock)
                    {
                        // Keys are gathered first and removed after the loop, because a Dictionary
                        // cannot be changed while it is being enumerated.
                        foreach (var pair in dicSockets)
                        {
                            // 检查移除的连线时间是否达到需要彻底关闭并释放的时间
                            if (pair.Value.CheckRemovedFromPool(SocketRemovedTimeout))
                            {
                                if (needRemovedKeys == null)
                                {
                                    needRemovedKeys = new List<string>();
                                }

                                needRemovedKeys.Add(pair.Key);
                            }

                        }

                        if (needRemovedKeys != null)
                        {
                            foreach (var key in needRemovedKeys)
                            {
                                dicSockets.Remove(key);
                            }
                        }
                    }

                    // After removals the timer is rechecked, which disposes it once the pool has
                    // stayed empty for 10 s.
                    if (needRemovedKeys != null)
                    {
                        CheckTimerStarted();
                    }
                }
                finally
                {
                    Monitor.Exit(checkTimerLock);
                }
            }
        }

        /// <summary>
        /// 当连线需要移除时的回调函数
        /// </summary>
        /// <param name="socket"></param>
        private static void RemoveSocket(SocketWrapper socket)
        {
            lock (socketLock)
            {
                SocketWrapper curSocket;
                // Removing only when the stored wrapper is this same instance stops a stale
                // wrapper from evicting a newer one under its key. If CheckCreateSocket already
                // replaced wrapper A with B, A's callback leaves B in place.
                if (dicSockets.TryGetValue(socket.Key, out curSocket)
                    && curSocket == socket)
                {
                    // 连线池中对应键的记录并非其自身，则无需调用移除
                    dicSockets.Remove(socket.Key);
                }
            }
        }

        /// <summary>
        /// 检查或建立连线封装。
        /// 注意：函数会根据传入参数的信任度直接重建无效的连线记录，而不尝试重连。
        /// </summary>
        /// <param name="key"></param>
        /// <param name="recordLog"></param>
        /// <param name="releaseTimeout"></param>
        /// <param name="isCreated"></param>
        /// <returns></returns>
        private static SocketWrapper CheckCreateSocket(string key, bool recordLog, int releaseTimeout, out bool isCreated)
        {
            SocketWrapper socket;//保存现成的连线
            SocketWrapper willFree = null;//当创建新连线前，尝试释放无效的（可能潜在的有效现存的）
            isCreated = false;
            lock (socketLock)
            {
                bool isNotExist = !dicSockets.TryGetValue(key, out socket);//判断是否存在现存的
                // releaseTimeout is the threshold handed to CheckRemovedFromPool. GetSocket passes
                // 0 and CheckConnected passes 5000, while the timer evicts with 15 000.
                if (!isNotExist
                    && socket.CheckRemovedFromPool(releaseTimeout)) //根据传入的检查时效来判断是否还有必要继续使用
                {
                    // 直接判断，不要调用连线类的属性来操作，否则会引起死锁（线程可能成为连线上锁者，也可能等待别人释放连线）。
                    willFree = socket;
                    isNotExist = true; //旧连线已失效，则需要重新创建连线
                }

                if (isNotExist) // 重新创建连线
                {
                    // The new wrapper replaces any old one under the key and gets RemoveSocket as
                    // its removal callback. isCreated tells the caller that it must connect the
                    // wrapper.
                    dicSockets[key] = socket = new SocketWrapper(key, RemoveSocket, recordLog);
                    isCreated = true;
                }
            }

            //尝试释放创建前遇到的无效连线
            if (willFree != null)
            {
                // 调用释放方法，直接通知到等待的线程。
                // 不调用连线类的属性和释放方法来操作，否则会引起死锁（线程可能成为连线上锁者，也可能等待别人释放连线）。
                willFree.Notify();
            }

            // The returned wrapper is never null, since the dictionary only ever holds newly
            // constructed wrappers.
            return socket;
        }

        /// <summary>
        /// 心跳逻辑在指令流水里不会发送Nop指令，记载心跳日志会打扰指令流水的查看，因此添加日志设计开关。
        /// </summary>
        private static IsRecordNopCallback isRecordNopHandler;

        public static void SetIsRecordNopHandler(IsRecordNopCallback handler)
        {
            isRecordNopHandler = handler;
        }

        public static bool IsRecordNop()
        {
            // Heartbeat logging is on by default. It is turned off only when a handler is set and
            // returns false.
            return isRecordNopHandler == null || isRecordNopHandler();
        }



        /// <summary>
        /// 检查目标是否已存在有效连线。
        /// 内部实现时将完成心跳指令的发送。
        /// </summary>
        /// <param name="address"></param>
        /// <param name="port"></param>
        /// <param name="timeout"></param>
        /// <returns></returns>
        public static bool CheckConnected(string address, int port, int timeout, SendNopCallback callback)
        {
            // After ReleasePool, every heartbeat reports false without touching the network.
            if(Thread.VolatileRead(ref finished) != 0)
            {
                return false;
            }

            // Same key format as GetSocket: address A with port 9100 gives "A:9100", so heartbeats
            // and print jobs share one pooled wrapper.
            string key = string.Format("{0}:{1}", address, port);
            var loggerMsg = new StringBuilder(string.Format("[{0} - 网口打印心跳]", address));
            bool isOk = false;
            try
            {
                bool isKeyCreated;
                SocketWrapper socket = CheckCreateSocket(key, recordLog: false, releaseTimeout: SocketStateSaveTimeout, isCreated: out isKeyCreated);

                // 再次判断Key是否创建，如果创建了则需要连接
                if (isKeyCreated)
                {
                    try
                    {
                        // A newly created wrapper is connected with the caller's timeout. The
                        // heartbeat counts as sent when no callback is given or the callback
                        // returns true.
                        if (socket.ConnectForUsed(address, port, timeout))// 尝试连接目标机器
                        {
                            isOk = callback == null || callback(socket);// 回调发送心跳指令
                        }
                    }
                    finally
                    {
                        // Runs even when connecting fails, so a heartbeat never leaves the wrapper
                        // held.
                        socket.Release(true, false);
                    }
                    loggerMsg.AppendFormat("{0}：重新创建连线。", isOk ? "成功" : "失败");
                }
                else//已经存在连线的情况下只完成心跳发送
                {
                    //等待可用状态，之后发送心跳指令。
                    //如果等待阻塞时间过长，说明连接异常。
                    isOk = socket.WaitForConnectedState();

                    // An existing wrapper is not reconnected; the result is whatever
                    // WaitForConnectedState returns.
                    loggerMsg.AppendFormat("{0}：读取现成状态。", isOk ? "成功" : "失败");
                }
            }
            catch (Exception e)
            {
                // Any exception makes the heartbeat false. The log line is still finished and
                // written when IsRecordNop allows.
                loggerMsg.AppendFormat("失败：出现异常 - {0}", e.Message);
            }
            finally
            {
                loggerMsg.AppendFormat("（结束时间：{0}）", DateTime.Now.ToString("HH:mm:ss.fff"));
                if (IsRecordNop())
                {
                    LoggerFactory.GetLogger().InfoAsync(loggerMsg.ToString());
                }
            }

            return isOk;
        }
        /// <summary>
        /// 尝试获取指定目标的连线，确保线程可以完成操作。
        /// 如果操作成功，要确保完成后调用连线类的释放方法。
        /// 注意：在调用操作完成后，所获取的连线已经被上锁，其他线程无法获取。
        /// 如果出现获取连线失败，返回的连线会是一个无效的连线，可以检查连线的属性来判断什么状态。
        /// 也可以调用连线类的GetIsValid属性来判断连线是否有效。
        /// </summary>
        /// <param name="address">连线的目标地址</param>
        /// <param name="port">连线的目标端口</param>
        /// <returns>目标地址的连线</returns>
        public static SocketWrapper GetSocket(string address, int port, out string msg)
        {
            msg = "";
            if(Thread.VolatileRead(ref finished) != 0)
            {
                return InvalidSocket;
            }
            // The current tick count serves as the id in log lines and on the wrapper, made
            // non-negative for display.
            int socketId = Environment.TickCount;
            int startTicks = Environment.TickCount;
            if (socketId < 0)
                socketId = -socketId;
            var loggerMsg = new StringBuilder(string.Format("[{0}(id: {1}) - 网口获取连线]", address, socketId));
            string key = string.Format("{0}:{1}", address, port);

            SocketWrapper socket = null;
            bool hasCreated = false;
            try
            {
                // Each pass checks the pool again, so a retry may get a newly created wrapper. A
                // code 2 result retries once without touching retryCount, thanks to
                // short-circuiting, then up to three more times, so at most five waits happen
                // before InvalidSocket is returned.
                int retryState = 0;//retry code: 0->first, 1->need retry, 2->has retry
                int retryCount = 0;
                do
                {
                    if (retryState == 1)
                    {
                        retryState = 2;
                    }
                    bool isKeyCreated;
                    socket = CheckCreateSocket(key, recordLog: true, releaseTimeout: 0, isCreated: out isKeyCreated);

                    // A failed connect does not turn the result into InvalidSocket. The
                    // unconnected new wrapper is returned and stays in the pool.
                    if (isKeyCreated)//需要重新建立连接
                    {
                        hasCreated = true;
                        int startTick = Environment.TickCount;
                        bool connectResult = socket.ConnectForUsed(address, port, SocketConnectTimeout);
                        int elpasedTicks = Environment.TickCount - startTick;
                        if (connectResult)
                        {
                            loggerMsg.AppendFormat("重新创建连线成功（{0}）。", elpasedTicks);
                        }
                        else
                        {
                            loggerMsg.AppendFormat("重新创建连线失败：{0}", elpasedTicks);
                            msg = string.Format("[{0}]网络打印出错：无法获取到有效的连线。", key);
                            LoggerFactory.GetLogger().ErrorAsync(msg);
                        }
                    }
                    else//发现目标地址已存在连线时，不重新连接
                    {
                        int startTick = Environment.TickCount;
                        int result = socket.WaitForUsed();
                        int elpasedTicks = Environment.TickCount - startTick;
                        // Code 1 gives up at once with InvalidSocket. Its continue jumps to the
                        // while test, which ends the loop because retryState is never 1 at this
                        // point. Any code other than 1 or 2 counts as success.
                        switch (result)
                        {
                            case 1:
                                loggerMsg.AppendFormat("获取连线超时：{0}", elpasedTicks);
                                msg = string.Format("[{0}]网络打印出错：获取连线超时: {1}。", key, elpasedTicks);
                                LoggerFactory.GetLogger().ErrorAsync(msg);
                                socket = InvalidSocket; //需要返回无效连线
                                continue;
                            case 2:
                                if (retryState == 0 || (retryCount++) < 3)
                                {
                                    loggerMsg.AppendFormat("重试一次：{0}。", elpasedTicks);
                                    retryState = 1;//需要重试
                                    continue;
                                }
                                else
                                {
                                    loggerMsg.AppendFormat("多次尝试等待连线失败：{0}。", elpasedTicks);
                                    msg = string.Format("[{0}]网络打印出错：多次尝试等待连线失败。", key);
                                    LoggerFactory.GetLogger().ErrorAsync(msg);
                                    socket = InvalidSocket; //需要返回无效连线
                                    continue;
                                }
                            default:
                                loggerMsg.AppendFormat("获取连线成功：{0}", elpasedTicks);
                                break;
                        }
                    }
                } while (retryState == 1);
            }
            catch (Exception e)
            {
                msg = string.Format("[{0}]网络打印出错：获取连线异常", key);
                LoggerFactory.GetLogger().ErrorAsync(msg, e);

                socket = InvalidSocket; //需要返回无效连线
            }
            finally
            {
                // Creating a wrapper may have made the pool non-empty, so the cleanup timer is
                // started or refreshed here.
                if (hasCreated)
                {
                    CheckTimerStarted();
                }
                // The shared InvalidSocket is never stamped. Any other result, including a wrapper
                // whose connect failed, gets this call's id, start tick and hand-out tick.
                if (socket != null && socket != InvalidSocket)
                {
                    socket.Id = socketId;
                    socket.StartTicks = startTicks;
                    socket.UsedTicks = Environment.TickCount;
                }
                loggerMsg.AppendFormat("（结束时间：{0}）", DateTime.Now.ToString("HH:mm:ss.fff"));
                if (IsRecordNop())
                {
                    LoggerFactory.GetLogger().InfoAsync(loggerMsg.ToString());
                }
            }

            return socket;
        }

        /// <summary>
        /// Shared marker with no key and no removal callback, compared by reference; it is never
        /// added to the pool.
        /// </summary>
        private static readonly SocketWrapper InvalidSocket = new SocketWrapper(null, null, false);


        /// <summary>
        /// 关闭所有连线，同时完全关闭连线计时器。
        /// 对本类型全局影响。
        /// </summary>
        public static void ReleasePool()
        {
            // The flag is raised first, so concurrent and later GetSocket and CheckConnected calls
            // return early. finished is only ever incremented, so this lasts for the rest of the
            // process.
            Interlocked.Increment(ref finished);
            List<SocketWrapper> noStopList = new List<SocketWrapper>();
            lock (socketLock)
            {
                Timer nowTimer = checkTimer;
                if (nowTimer != null)
                {
                    checkTimer = null;//每次都清除，以便当下次外界调用时要重新创建
                    nowTimer.Dispose();
                }

                // Wrappers are copied out under the lock and released outside it, in the same
                // order of steps as the timer. The dictionary entries themselves stay.
                foreach (var pair in dicSockets)
                {
                    noStopList.Add(pair.Value);
                }
            }

            foreach (var item in noStopList)
            {
                item.Release(true);
            }
        }
        /// <summary>
        /// Non-zero once ReleasePool has run. It is read with Thread.VolatileRead so other threads
        /// see the change.
        /// </summary>
        private static int finished = 0;
    }
}
