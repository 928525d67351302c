/*
 * Shares one SocketWrapper per "address:port" key among callers and closes idle ones. GetSocket
 * finds or creates the wrapper under a reader-writer lock and connects a new one or waits for an
 * existing one; if the wrapper turns out unusable, it discards it and tries once more. While the
 * dictionary holds entries, a timer ticks every 250 ms, removes entries that CheckFree reports
 * idle and releases them outside the lock. CheckTimerStarted creates or disposes the timer to
 * match whether the dictionary is empty. ReleasePool sets finished for good, after which GetSocket
 * returns InvalidSocket, and releases every pooled wrapper.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using PeltaLin.Infrastructure.Data.Log;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer
{
    public static class SocketPool
    {
        /// <summary>
        /// Keys compare ignoring case, so host names that differ only in case share one entry.
        /// </summary>
        private static Dictionary<string, SocketWrapper> dicSockets = new Dictionary<string, SocketWrapper>(StringComparer.OrdinalIgnoreCase); 
        /// <summary>
        /// Guards both dicSockets and checkTimer.
        /// </summary>
        private static ReaderWriterLock socketLock = new ReaderWriterLock();

        private static TimerCallback checkCallback = new TimerCallback(OnTimerCallback);
        private static Timer checkTimer;
        /// <summary>
        /// Taken with TryEnter, so a tick that fires while the previous one still runs is skipped
        /// rather than queued.
        /// </summary>
        private static object checkTimerLock = new object();

        /// <summary>
        /// Milliseconds: ReleaseTimeout goes to CheckFree, TimerInterval is the tick period, and
        /// ConnectTimeout goes to ConnectForUsed.
        /// </summary>
        private const int ReleaseTimeout = 1000;
        private const int TimerInterval = 250;
        private const int ConnectTimeout = 5000;

        /// <summary>
        /// One shared instance is returned on failure paths; it is never stored in the dictionary.
        /// </summary>
        private static readonly SocketWrapper InvalidSocket = new SocketWrapper();
        /// <summary>
        /// Nonzero once ReleasePool has run; nothing resets it.
        /// </summary>
        private static int finished = 0;

        private static void CheckTimerStarted()
        {
            // A cheap check runs first under the read lock. The write lock is taken only when the
            // timer must change, and the state is checked again there because it may have changed
            // between the two locks.
            bool needChange = false;
            socketLock.AcquireReaderLock(-1);
            try
            {
                if (dicSockets.Count > 0)
                {
                    needChange = (checkTimer == null);
                }
                else
                    needChange = (checkTimer != null);
            }
            finally
            {
                socketLock.ReleaseReaderLock();
            }
            if (needChange)
            {
                socketLock.AcquireWriterLock(-1);
                try
                {
                    if (dicSockets.Count > 0)
                    {
                        if (checkTimer == null)
                        { 
                            checkTimer = new Timer(checkCallback);
                            checkTimer.Change(TimerInterval, TimerInterval);
                        }
                    }
                    else if (checkTimer != null)
                    {
                        // The field is cleared before disposal, so no later caller finds a
                        // disposed timer in it.
                        Timer t = checkTimer;
                        checkTimer = null;
                        t.Dispose();
                    }
                }
                finally
                {
                    socketLock.ReleaseWriterLock();
                }
            }
        }

        private static void OnTimerCallback(object state)
        {
            if (Monitor.TryEnter(checkTimerLock))
            {
                try
                {
                    List<KeyValuePair<string, SocketWrapper>> listRemoves = null;
                    // One tick count is used for every entry in this pass.
                    int curTicks = Environment.TickCount;
                    socketLock.AcquireWriterLock(-1);
                    try
                    {
                        foreach (KeyValuePair<string, SocketWrapper> pair in dicSockets)
                        {
                            // Entries are collected and removed after the loop, because removing
                            // from a Dictionary while enumerating it throws.
                            if (pair.Value.CheckFree(curTicks, ReleaseTimeout))
                            {
                                if (listRemoves == null)
                                    listRemoves = new List<KeyValuePair<string, SocketWrapper>>();
                                listRemoves.Add(pair);
                            }
                        }
                        if (listRemoves != null)
                        {
                            foreach (KeyValuePair<string, SocketWrapper> pair in listRemoves)
                                dicSockets.Remove(pair.Key);
                        }
                    }
                    finally
                    {
                        socketLock.ReleaseWriterLock();
                    }

                    // Sockets are released after the write lock is dropped, so closing them does
                    // not hold up GetSocket.
                    if (listRemoves != null)
                    {
                        foreach (KeyValuePair<string, SocketWrapper> pair in listRemoves)
                        {
                            // Each release is wrapped separately, so one failure does not stop the
                            // rest.
                            try
                            {
                                pair.Value.ReleaseSocket(false);
                                pair.Value.Notify();
                            }
                            catch { }
                        }
                        // Removal may have emptied the pool, in which case this disposes the
                        // timer.
                        CheckTimerStarted();
                    }
                }
                finally
                {
                    Monitor.Exit(checkTimerLock);
                }
            }
        }

        public static SocketWrapper GetSocket(string address, int port, out string msg)
        {
            msg = "";
            if (Thread.VolatileRead(ref finished) != 0)
                return InvalidSocket;

            string addr = address + ":" + port.ToString();
            SocketWrapper ret;
            bool needCheckTimerStart = false;
            try
            {
                // step allows at most two attempts. It is 0 on the first, set to 1 when the first
                // attempt discards its wrapper to force one more pass, and turned into 2 at the
                // top of that pass. A second discard then logs an error and ends the loop.
                int step = 0;
                do
                {
                    if (step == 1)
                        step = 2;
                    bool isNew = false;
                    socketLock.AcquireReaderLock(-1);
                    try
                    {
                        if (!dicSockets.TryGetValue(addr, out ret))
                        {
                            // Upgrading can let another writer in first, so the lookup is repeated
                            // before inserting.
                            LockCookie lc = socketLock.UpgradeToWriterLock(-1);
                            try
                            {
                                if (!dicSockets.TryGetValue(addr, out ret))
                                {
                                    dicSockets[addr] = ret = new SocketWrapper();
                                    isNew = needCheckTimerStart = true;
                                }
                            }
                            finally
                            {
                                // Downgrading returns to the read lock so the outer finally
                                // releases it correctly.
                                socketLock.DowngradeFromWriterLock(ref lc);
                            }
                        }
                    }
                    finally
                    {
                        socketLock.ReleaseReaderLock();
                    }

                    bool releaseSocket = false;
                    if (isNew)
                    {
                        // Only the caller that created the entry connects it, outside the lock;
                        // later callers for the same key go to WaitForUsed instead.
                        releaseSocket = !ret.ConnectForUsed(address, port, ConnectTimeout);
                    }
                    else
                    {
                        // A result of -1 discards the wrapper and retries, 0 logs a timeout and
                        // yields InvalidSocket, and 2 yields InvalidSocket without a log; any
                        // other result returns the wrapper.
                        switch (ret.WaitForUsed())
                        {
                            case -1:
                                releaseSocket = true;
                                break;
                            case 0:
                                msg = addr + "网络打印出错：获取连线超时。";
                                LoggerFactory.GetLogger().ErrorAsync(msg);
                                ret = InvalidSocket;
                                break;
                            case 2:
                                ret = InvalidSocket;
                                break;
                        }
                    }
                    if (releaseSocket)
                    {
                        socketLock.AcquireWriterLock(-1);
                        try
                        {
                            SocketWrapper sw;
                            // The entry is removed only if it is still this same wrapper, so one
                            // put in by another thread meanwhile is kept.
                            if (dicSockets.TryGetValue(addr, out sw) && ReferenceEquals(sw, ret))
                            {
                                dicSockets.Remove(addr);
                                // Once the entry is gone there is nothing to keep the timer
                                // running for, so the start check is dropped.
                                needCheckTimerStart = false;
                            }
                        }
                        finally
                        {
                            socketLock.ReleaseWriterLock();
                        }
                        ret.ReleaseSocket(false);
                        ret.Notify();
                        if (step == 0)
                            step = 1;
                        else
                        {
                            msg = addr + "网络打印出错：无法获取到有效的连线。";
                            LoggerFactory.GetLogger().ErrorAsync(msg);
                        }
                    }
                } while (step == 1);
            }
            catch (Exception e)
            {
                LoggerFactory.GetLogger().ErrorAsync("网络打印出错：获取连线异常", e);
                // Any exception gives InvalidSocket; the finally block still runs the timer check.
                ret = InvalidSocket;
            }
            finally
            {
                // Called after all locks are released, because CheckTimerStarted takes the lock
                // itself.
                if (needCheckTimerStart)
                    CheckTimerStarted();
            }
            return ret;
        }

        public static void ReleasePool()
        {
            // Set first, so GetSocket calls made during teardown already return InvalidSocket.
            Interlocked.Increment(ref finished);

            List<SocketWrapper> listRemoves = new List<SocketWrapper>();
            socketLock.AcquireWriterLock(-1);
            try
            {
                Timer t = checkTimer;
                if (t != null)
                {
                    checkTimer = null;
                    t.Dispose();
                }
                // Entries are copied and left in the dictionary; the wrappers are released after
                // the lock is dropped.
                foreach (KeyValuePair<string, SocketWrapper> pair in dicSockets)
                    listRemoves.Add(pair.Value);
            }
            finally
            {
                socketLock.ReleaseWriterLock();
            }

            foreach (SocketWrapper sw in listRemoves)
                sw.ReleaseSocket(true);
        }
    }
}
