/*
 * Shares one Ping per address (matched case-insensitively) across threads, letting only one caller
 * use it at a time. UsingPing looks up or creates a PingWrapper under the dictionary lock,
 * registers the caller as waiting, then blocks in WaitForIdle until the wrapper is free; the
 * caller ends its use with Dispose. A timer started with the first wrapper runs every 3 s. Each
 * run marks wrappers that have had no holder or waiter for over 15 s as released, removes them and
 * disposes their Ping objects, and the timer stops itself once the dictionary is empty.
 */
using System;
using System.Collections.Generic;
using System.Net.NetworkInformation;
using System.Threading;
using PeltaLin.Infrastructure.Data.Log;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter.BasePrinters
{
    /// <summary>
    /// Ping对象池管理器
    /// 使用引用计数和状态管理确保线程安全，避免多线程冲突
    /// </summary>
    internal class PingPool
    {
        // 定时检查的最短间隔
        private const int CT_CheckInverval = 3000;   // 定时检查的最短间隔

        // 默认循环等待释放就绪的最大等待时间
        private const int CT_WaitTimeout = 5000;   // 默认循环等待释放就绪的最大等待时间

        // 连接的空闲有效时限
        private const int CT_PingIdleTimeout = 15000;   // 连接的空闲有效时限

        /// <summary>
        /// Also the lock for every dictionary and timer-field access, so lookups and the sweep
        /// never interleave.
        /// </summary>
        private static Dictionary<string, PingWrapper> dicPings = new Dictionary<string, PingWrapper>(StringComparer.OrdinalIgnoreCase);

        // 定时检查的连接池控制
        private static Timer checkTimer;     // 定时检查的连接池控制
        /// <summary>
        /// Taken with TryEnter, so a tick that arrives while the previous sweep still runs is
        /// skipped, not queued.
        /// </summary>
        private static object checkTimerLock = new object();    // 多线程控制

        /// <summary>
        /// 从连接池获取一个Ping对象（Hold操作）
        /// </summary>
        /// <param name="address">IP地址</param>
        /// <returns>PingWrapper包装对象</returns>
        public static PingWrapper UsingPing(string address)
        {
            PingWrapper pw;
            lock (dicPings)
            {
                // 检查缓存中的对象是否已释放
                if (dicPings.TryGetValue(address, out pw))
                {
                    // The sweep may have marked this wrapper but not yet removed it; it is
                    // replaced here, never reused.
                    if (pw.IsReleased)  // 如果Ping对象已经不可用，则丢弃
                        pw = null;
                }

                if (pw == null)
                {
                    dicPings[address] = pw = new PingWrapper(address);
                    // The timer is null again after the sweep empties the dictionary, so the next
                    // new wrapper restarts it.
                    if (checkTimer == null)
                        checkTimer = new Timer(CheckPingState, null, CT_CheckInverval, CT_CheckInverval);
                }

                // 标记为等待使用（引用计数确保线程安全）
                if (pw != null) pw.PrepareWait();
            }

            // PrepareWait ran inside the dictionary lock, so the sweep cannot judge this wrapper
            // idle between lookup and wait. The wait itself runs outside that lock, so one busy
            // address does not block others. It can throw TimeoutException after about 5 s; on
            // success the caller must Dispose the wrapper to let the next waiter in.
            if (pw != null)
                pw.WaitForIdle(CT_WaitTimeout);   // 等待可用（会增加引用计数）

            return pw;
        }

        /// <summary>
        /// 定时检查连接池中的对象状态
        /// </summary>
        private static void CheckPingState(object state)
        {
            if (Monitor.TryEnter(checkTimerLock))
            {
                try
                {
                    // The sweep marks and removes under the lock, then disposes outside it, so a
                    // slow Ping.Dispose does not hold up UsingPing.
                    List<PingWrapper> disposeList = null;
                    lock (dicPings)
                    {
                        // 遍历寻找超时且未使用的对象
                        foreach (KeyValuePair<string, PingWrapper> kv in dicPings)
                        {
                            if (kv.Value.CheckAllowRemoved(CT_PingIdleTimeout))
                            {
                                if (disposeList == null)
                                    disposeList = new List<PingWrapper>();
                                // Marked while the dictionary lock is held, so any later UsingPing
                                // sees IsReleased and builds a fresh wrapper.
                                kv.Value.MarkReleased();
                                disposeList.Add(kv.Value);
                            }
                        }
                    }

                    if (disposeList != null)
                    {
                        lock (dicPings)
                        {
                            // 从字典中移除（只移除未被其他线程重新获取的对象）
                            foreach (PingWrapper pw in disposeList)
                            {
                                PingWrapper existObj;
                                // Identity check: between the two locked phases UsingPing may have
                                // stored a replacement under the same address, and that
                                // replacement must stay.
                                if (dicPings.TryGetValue(pw.Address, out existObj) && (object)existObj == (object)pw)
                                    dicPings.Remove(pw.Address);
                            }

                            // The field is nulled before disposing the timer so UsingPing can
                            // create a new one.
                            if (dicPings.Count == 0)
                            {
                                if (checkTimer != null)
                                {
                                    var timer = checkTimer;
                                    checkTimer = null;
                                    timer.Change(Timeout.Infinite, Timeout.Infinite);
                                    timer.Dispose();
                                }
                            }
                        }
                
                        // 执行实际的释放操作（PingWrapper.Release内部会调用Ping.Dispose）
                        foreach (PingWrapper pw in disposeList)
                        {
                            try
                            {
                                // Errors are logged per wrapper, so the remaining wrappers are
                                // still released.
                                pw.Release();
                            }
                            catch (Exception ex)
                            {
                                LoggerFactory.GetLogger().ErrorAsync(string.Format("PingTimer处理异常：Ping对象（{0}）在释放时", pw.Address), ex);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    LoggerFactory.GetLogger().ErrorAsync("PingTimer出现未知异常", ex);
                }
                finally
                {
                    Monitor.Exit(checkTimerLock);
                }
            }
        }
    }

    /// <summary>
    /// Ping包装类（解决多线程释放问题）
    /// 生命周期：UsingPing时Hold → Dispose时ClearHold
    /// 活动状态：距离上次使用时间 < 超时时间
    /// 
    /// 线程安全策略：
    /// 1. 使用引用计数（usingCounter）标记对象是否正在使用
    /// 2. waitUsingCounter 标记正在等待使用该对象的线程数
    /// 3. 只有在未使用且超出空闲时间时才真正释放Ping对象
    /// </summary>
    public class PingWrapper : IDisposable
    {
        private string address;                 // 发送目的地址
        private Ping instance;

        /// <summary>
        /// 0 means never used; RefreshLastTicks never stores 0.
        /// </summary>
        private int lastUsedTicks;              // 最后使用的时间戳
        /// <summary>
        /// WaitForIdle admits a caller only at 0 and then raises it to 1, so holders are exclusive;
        /// changed only under lockObj.
        /// </summary>
        private volatile int usingCounter;      // 被使用的计数
        /// <summary>
        /// Callers between PrepareWait and WaitForIdle; while it is non-zero the sweep will not
        /// remove the wrapper.
        /// </summary>
        private int waitUsingCounter;           // 等待被使用的累加数
        /// <summary>
        /// Above zero once MarkReleased runs and never reset, so a released wrapper stays released.
        /// </summary>
        private int releaseCounter;             // 被释放的计数
        private int lastNopSentTicks;           // NOP指令发送计时的时间戳

        private object lockObj = new object(); // Monitor锁定标志，用于引用计数操作的互斥

        internal PingWrapper(string address)
        {
            this.address = address;
            instance = new Ping();
        }

        /// <summary>
        /// 记录等待使用状态
        /// 内部的waitUsingCounter会累加，阻止对象在等待期间被定时检查移除
        /// </summary>
        internal void PrepareWait()
        {
            Interlocked.Increment(ref waitUsingCounter);
        }

        /// <summary>
        /// 等待释放或超时
        /// </summary>
        /// <param name="timeout">单位为毫秒，0表示不限定时等待时间</param>
        internal void WaitForIdle(long timeout)
        {
            // Monitor.Wait wakes at least every 1000 ms, so with timeout 5000 the TimeoutException
            // comes on the first wake after 5 s have passed, roughly 5 to 6 s in. A holder's
            // Dispose wakes waiters early through PulseAll. A timeout of 0 or less waits without
            // limit.
            long sw = Environment.TickCount;
            lock (lockObj)
            {
                // 结束等待状态，计数不允许小于0
                if (Interlocked.Decrement(ref waitUsingCounter) < 0)
                    Interlocked.Increment(ref waitUsingCounter);

                while (usingCounter > 0)
                {
                    Monitor.Wait(lockObj, 1000);

                    if (timeout > 0)
                    {
                        if (Environment.TickCount - sw > timeout && usingCounter > 0)
                            throw new TimeoutException();
                    }
                }
                // 每次等待操作都会真实的刷新状态
                this.RefreshLastTicks();
                // Taking the use under the same lock as the wait loop makes check-then-acquire
                // atomic among waiters.
                usingCounter++;   // 开始使用
            }
        }

        /// <summary>
        /// 检查Ping对象是否可以被超时释放
        /// 如果waitUsingCounter>0（有线程正在等待该Ping对象）或usingCounter>0（有线程正在使用），则不允许被释放
        /// 如果Ping对象空闲状态超出了指定时限，则可以考虑主动移除，那么就返回true
        /// 在PingTimer里面对可以超时释放的对象进行二次确认并安全释放
        /// </summary>
        internal bool CheckAllowRemoved(int timeout)
        {
            // 如果无法获得监视器管理权说明其他线程正在操作该对象，所以不能被移除
            if (Monitor.TryEnter(lockObj))
            {
                // Example with the pool's 15000 ms limit: a wrapper last used at tick 100000
                // becomes removable once TickCount passes 115000, provided no holder or waiter
                // exists.
                try
                {
                    // 空闲状态的定义：没有等待被使用（waitUsingCounter==0），没有正在被使用（usingCounter==0）并且已经超出最长时限
                    return waitUsingCounter == 0 && usingCounter == 0 && (Environment.TickCount - lastUsedTicks) > timeout;
                }
                finally
                {
                    Monitor.Exit(lockObj);
                }
            }
            else
                return false;
        }

        /// <summary>
        /// 是否已标记为释放
        /// </summary>
        internal bool IsReleased
        {
            get { return Thread.VolatileRead(ref releaseCounter) > 0; }
        }

        /// <summary>
        /// 标记为已释放状态
        /// </summary>
        internal void MarkReleased()
        {
            Interlocked.Increment(ref releaseCounter);
        }

        /// <summary>
        /// 释放Ping对象
        /// </summary>
        internal void Release()
        {
            // Does nothing unless MarkReleased ran first.
            if (this.IsReleased)
                instance.Dispose();
        }

        /// <summary>
        /// 刷新最后使用的时间戳
        /// 调用方已经处于保护代码块中，无需再加锁
        /// </summary>
        private void RefreshLastTicks()
        {
            int tick = Environment.TickCount;
            if (tick == 0) tick = 1;        // lastUsedTicks初始值是0表示刚创建的
            lastUsedTicks = tick;
        }

        /// <summary>
        /// 检查是否允许发送NOP指令
        /// 为了限制NOP指令的发送时是线程安全的，才加入的同步控制
        /// </summary>
        public bool CheckAllowNopSent(int timeout)
        {
            int tick = Environment.TickCount;

            if (tick == 0) tick = 1;        // lastNopSentTicks初始值是0表示尚未发送

            bool flag = false;
            // Throttle shared by all holders of this address. The first call returns true; later
            // calls return true only when more than timeout ms have passed since the last grant.
            // Example: timeout 3000 and a grant at tick 10000, so a call at 12000 returns false
            // and one at 13001 returns true.
            lock (lockObj)
            {
                // 超出时间间隔，就允许发送下一次NOP命令
                if (lastNopSentTicks == 0 || (tick - lastNopSentTicks) > timeout)
                {
                    lastNopSentTicks = tick;  // 已经被授权，立刻记录下时间戳
                    this.RefreshLastTicks();  // 把时间戳刷新下，防止被误认为处于空闲状态
                    flag = true;
                }
            }
            return flag;
        }

        /// <summary>
        /// 释放任一使用状态
        /// </summary>
        public void Dispose()
        {
            // Ends one use and can be called repeatedly; extra calls only refresh the timestamp.
            // It never disposes the Ping, which belongs to the pool.
            lock (lockObj)
            {
                this.RefreshLastTicks();     // 每次使用之后更新时间戳
                if (usingCounter > 0)
                {
                    usingCounter--;   // 记录尚在使用的线程数
                    Monitor.PulseAll(lockObj);
                }
            }
        }

        #region IPrinterStatus members

        /// <summary>
        /// 获取当前连接的地址
        /// </summary>
        public string Address
        {
            get { return address; }
        }

        /// <summary>
        /// 发送Ping请求
        /// </summary>
        /// <returns>PingReply，已释放时返回null</returns>
        public PingReply Send()
        {
            // A swept wrapper returns null instead of touching its disposed Ping, so callers must
            // handle null. Otherwise Ping.Send blocks the calling thread.
            if (IsReleased)
                return null;
            else
                return instance.Send(address);
        }
        #endregion
    }
}
