/*
 * Runs caller-supplied USB print callbacks on dedicated threads, with one queue per device path.
 * CheckAddWork lists device interface paths and matches them by their VID/PID fragment. Through
 * InnerAddWork it finds or creates a UsbPrintWork per path, which opens the device handle, and
 * queues a UsbPrintWorkItem on it. New works get threads until four are running. ThreadExecute
 * runs a work's DoPrint until that work's queue is empty, when the work removes itself and
 * releases its handle; the thread then takes another work with no thread or ends. A timer every
 * five seconds aborts items running longer than fifteen seconds and disposes itself after a minute
 * with no threads. listLock guards workList, threadList and each work's item queue.
 */
using System;
using System.Collections.Generic;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data.Log;
using Microsoft.Win32.SafeHandles;
using System.Runtime.InteropServices;
using System.IO;
using System.Threading;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter.BasePrinters;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer
{
    /// <summary>
    /// Usb打印工作管理器
    /// </summary>
    public static class UsbPrintWorkManager
    {
        /// <summary>
        /// Same as the overload below with releaseAfterFinished false.
        /// </summary>
        public static bool CheckAddWork(bool waitForFinished, string deviceId, DoUsbPrintCallback printCallback, object state)
        {
            return CheckAddWork(waitForFinished, deviceId, printCallback, state, false);
        }

        /// <summary>
        /// Returns true if at least one item was queued, even when the wait then times out. With an
        /// empty deviceId every device with a readable VID/PID gets the item; otherwise only the
        /// first path containing deviceId's VID/PID does.
        /// </summary>
        public static bool CheckAddWork(bool waitForFinished, string deviceId, DoUsbPrintCallback printCallback, object state, bool releaseAfterFinished)
        {
            bool res = false;
            // A null path list leaves res false and queues nothing.
            string[] devPathes = SetupAPINativeMethods.GetDevicePath(Guid.Empty, Usb_TPLPrinterHelper.UsbDeviceInterfaceClassGuid, null);
            if (devPathes != null)
            { 
                bool useAll = string.IsNullOrEmpty(deviceId);
                // If deviceId has no usable VID_ and PID_ fragment, nothing is matched and the
                // call returns false.
                string vidPid = useAll ? null : ParseVidPid(deviceId);
                if (useAll || !string.IsNullOrEmpty(vidPid))
                {
                    UsbPrintWorkItem lastItem = null;
                    List<UsbPrintWorkItem> itemsWaitFor = null;
                    bool needThreadRun = false;

                    foreach (string path in devPathes)
                    {
                        if (!string.IsNullOrEmpty(path))
                        {
                            if (useAll)
                            {
                                // In all-devices mode each path's own VID/PID becomes its work
                                // key; paths without one are skipped.
                                vidPid = ParseVidPid(path);
                                if (string.IsNullOrEmpty(vidPid))
                                    continue;
                            }
                            // The path must contain the joined fragment, for example
                            // "VID_1234&PID_ABCD", ignoring case.
                            if (useAll || path.IndexOf(vidPid, StringComparison.OrdinalIgnoreCase) >= 0)
                            {
                                // True only when a new work was created. An item added to an
                                // existing work is run by that work's thread, or by a thread that
                                // frees up later.
                                if (InnerAddWork(waitForFinished, vidPid, path, printCallback, state, releaseAfterFinished, out lastItem))
                                    needThreadRun = true;
                                if (!res && lastItem != null)
                                    res = true;
                                if (useAll)
                                {
                                    if (waitForFinished && lastItem != null)
                                    {
                                        if (itemsWaitFor == null)
                                            itemsWaitFor = new List<UsbPrintWorkItem>();
                                        itemsWaitFor.Add(lastItem);
                                    }
                                }
                                else
                                {
                                    // In single-device mode the first matching path ends the
                                    // search, even when its handle could not be opened.
                                    if (lastItem == null)
                                        LogInfo(ErrorMsgHead + path + "不是合法的打印设备。");
                                    break;
                                }
                            }
                        }
                    }

                    if (needThreadRun)
                    {
                        List<UsbPrintWork> listRuns = null;
                        bool firstThread;
                        lock (listLock)
                        {
                            // The thread count is capped at MaxThreadCount; works left without a
                            // thread here are taken over in ThreadExecute as threads finish.
                            int threadCount = threadList.Count;
                            bool noThreadBefore = (threadCount == 0);
                            if (threadCount < MaxThreadCount)
                            {
                                foreach (UsbPrintWork w in workList)
                                {
                                    if (w.RunningThread == null)
                                    {
                                        Thread t = new Thread(threadCallback);
                                        w.RunningThread = t;
                                        threadList.AddLast(t);

                                        if (listRuns == null)
                                            listRuns = new List<UsbPrintWork>();
                                        listRuns.Add(w);

                                        if (++threadCount == MaxThreadCount)
                                            break;
                                    }
                                }
                            }
                             
                            // True when this call took the thread list from empty to non-empty,
                            // which is when the timeout timer may have disposed itself.
                            firstThread = (noThreadBefore && threadList.Count > 0);                            
                        }
                        if (listRuns != null)
                        {
                            if (firstThread)
                            {
                                if (checkTimer == null)
                                {
                                    Timer ct = new Timer(CheckWorkTimeout, null, WaitForFinishedTimeout, WaitForFinishedTimeout);
                                    // CompareExchange keeps one timer when two callers race; the
                                    // loser disposes its own.
                                    if (Interlocked.CompareExchange(ref checkTimer, ct, null) == null)
                                        checkTimerLastTicks = Environment.TickCount;
                                    else
                                        ct.Dispose();
                                }
                            }

                            // Threads start after the lock is released. RunningThread was set
                            // under the lock, so finishing threads cannot claim these works.
                            foreach (UsbPrintWork w in listRuns)
                                w.RunningThread.Start(w);
                        }
                    }

                    if (waitForFinished)
                    {
                        if (itemsWaitFor != null)
                        { 
                            // One deadline covers all items, not one per item: if the first item
                            // takes 3 seconds, the rest share the remaining 2.
                            int tickLast = Environment.TickCount + WaitForFinishedTimeout;
                            foreach (UsbPrintWorkItem item in itemsWaitFor)
                            {
                                int rest = tickLast - Environment.TickCount;
                                if (rest <= 0)
                                    break;
                                if (!item.IsFinished)
                                {
                                    // IsFinished is checked again under the item's lock because
                                    // Invoke pulses under that same lock; without the recheck, a
                                    // pulse sent before this thread waits would be missed.
                                    lock (item)
                                    {
                                        if (!item.IsFinished)
                                            Monitor.Wait(item, rest);
                                    }
                                }
                            }
                        }
                        else if (lastItem != null && !lastItem.IsFinished)
                        {
                            // Waits at most five seconds; the return value still says only that
                            // the item was queued, not that it finished.
                            lock (lastItem)
                            {
                                if (!lastItem.IsFinished)
                                    Monitor.Wait(lastItem, WaitForFinishedTimeout);
                            }
                        }
                    }
                }
            }

            return res;
        }

        /// <summary>
        /// Collects works whose current item has run too long while holding listLock, and aborts
        /// them after releasing it.
        /// </summary>
        private static void CheckWorkTimeout(object state)
        { 
            List<UsbPrintWork> listCheck = null;
            int curTicks = Environment.TickCount;
            Timer rt = null;
            lock (listLock)
            {
                foreach (UsbPrintWork w in workList)
                {
                    if (w.CanAbortItem(curTicks))
                    {
                        if (listCheck == null)
                            listCheck = new List<UsbPrintWork>();
                        listCheck.Add(w);
                    }
                }

                // While any thread exists, the idle clock is reset. Once no thread has existed for
                // over 60 seconds, the timer takes itself out of checkTimer.
                if (threadList.Count > 0)
                    checkTimerLastTicks = curTicks;
                else if (curTicks - checkTimerLastTicks > CheckTimerTimeout)
                {
                    rt = checkTimer;
                    if (rt != null)
                    {
                        // Only the caller that actually swapped this timer out disposes it; the
                        // next first thread in CheckAddWork creates a new one.
                        if (rt != Interlocked.CompareExchange(ref checkTimer, null, rt))
                            rt = null;
                    }
                }
            }

            if (listCheck != null)
            {
                foreach (UsbPrintWork w in listCheck)
                    w.CheckAbortItem(curTicks);
            }

            if (rt != null)
                rt.Dispose();
        }

        /// <summary>
        /// Takes the eight characters starting at VID_ and at PID_ (the prefix plus four) and joins
        /// them with '&amp;'. Returns null if either is missing or runs past the end.
        /// </summary>
        private static string ParseVidPid(string devicePath)
        {
            int ln = devicePath.Length;
            int at = devicePath.IndexOf("VID_", StringComparison.OrdinalIgnoreCase);
            if ((at >= 0) && ((at + 8) <= ln))
            {
                string vid = devicePath.Substring(at, 8);
                at = devicePath.IndexOf("PID_", StringComparison.OrdinalIgnoreCase);
                if ((at >= 0) && ((at + 8) <= ln))
                {
                    string pid = devicePath.Substring(at, 8);
                    return vid + "&" + pid;
                }
            }

            return null;
        }

        private static void ThreadExecute(object state)
        {
            UsbPrintWork w = (UsbPrintWork)state;
            Thread thisThread = Thread.CurrentThread;
            do
            {
                // DoPrint returns only after the work's queue has emptied and the work has removed
                // itself from workList.
                w.DoPrint();
                // Cleared so the loop ends unless another work is claimed below.
                w = null;
                lock (listLock)
                {
                    if (workList.Count > 0)
                    {
                        foreach (UsbPrintWork next in workList)
                        {
                            if (next.RunningThread == null)
                            {
                                next.RunningThread = thisThread;
                                w = next;
                                break;
                            }
                        }
                    }
                    if (w == null)
                    {
                        // Removing this thread frees a slot that CheckAddWork counts against
                        // MaxThreadCount.
                        for (LinkedListNode<Thread> node = threadList.First; node != null; node = node.Next)
                        {
                            if (node.Value == thisThread)
                            {
                                threadList.Remove(node);
                                break;
                            }
                        }
                    }
                }
            } while (w != null);
        }

        /// <summary>
        /// Keeps one UsbPrintWork per device path, matched ignoring case, and returns true only
        /// when a new one was added. A path whose handle cannot be opened is not added and gets no
        /// item.
        /// </summary>
        private static bool InnerAddWork(bool waitForFinished, string vidpid, string devicePath, DoUsbPrintCallback printCallback, object state, bool releaseAfterFinished, out UsbPrintWorkItem workItem)
        {
            int status = 0;
            UsbPrintWork work = null;
            lock (listLock)
            {
                foreach (UsbPrintWork w in workList)
                {
                    if (w.DevicePath.Equals(devicePath, StringComparison.OrdinalIgnoreCase))
                    {
                        work = w;
                        break;
                    }
                }
                if (work == null)
                {
                    work = new UsbPrintWork(vidpid, devicePath);
                    // The handle is opened while listLock is held, so other queue operations wait
                    // for the open to finish.
                    if (work.CheckHandleValid())
                    {
                        workList.AddLast(work);
                        status = 1;
                    }
                    else
                        status = -1;
                }
                if (status < 0)
                    workItem = null;
                else
                    workItem = work.AddWork(waitForFinished, printCallback, state, releaseAfterFinished);
            }
            return status > 0;
        }

        /// <summary>
        /// Callers hold listLock; the work's RunningThread is cleared as it leaves the list.
        /// </summary>
        private static void InnerRemoveWork(UsbPrintWork w)
        {
            for (LinkedListNode<UsbPrintWork> node = workList.First; node != null; node = node.Next)
            {
                if (node.Value == w)
                {
                    w.RunningThread = null;
                    workList.Remove(node);
                    return;
                }
            }
        }

        private class UsbPrintWork : IUsePrintArgs
        {
            private string key;
            private string devicePath;
            private SafeFileHandle fileHandle;
            private FileStream stream;
            private LinkedList<UsbPrintWorkItem> works = new LinkedList<UsbPrintWorkItem>();
            private Thread runningThread;
            /// <summary>
            /// Zero means no item is running; otherwise it holds the tick count at which the
            /// current item started, which DoPrint forces to be nonzero.
            /// </summary>
            private int itemStartTicks;

            public UsbPrintWork(string key, string devicePath)
            {
                this.key = key;
                this.devicePath = devicePath;
            }

            public unsafe bool CheckHandleValid()
            {
                if (fileHandle == null)
                {
                    // Opens the device path for reading and writing through CreateFile.
                    fileHandle = SetupAPINativeMethods.CreateFile(devicePath, FileAccess.ReadWrite, FileShare.ReadWrite, 0, FileMode.OpenOrCreate, 0, (IntPtr)0);
                }
                if (fileHandle.IsInvalid)
                {
                    // An invalid handle is released and nulled, so the next call tries to open it
                    // again.
                    ReleaseObject(fileHandle);
                    fileHandle = null;
                    return false;
                }
                return true;
            }

            public bool CanAbortItem(int curTicks)
            {
                // The tick difference is taken by subtraction, so it keeps working when
                // Environment.TickCount wraps. Example: started at 1000 and now 17000 gives 16000
                // > 15000, so the item can be aborted.
                return (this.itemStartTicks != 0 && (curTicks - this.itemStartTicks) > WorkItemExecTimeout);
            }

            public void CheckAbortItem(int curTicks)
            {
                Thread thr = this.runningThread;
                if (thr != null)
                {
                    int tickRef = this.itemStartTicks;
                    if (tickRef != 0 && (curTicks - tickRef) > WorkItemExecTimeout)
                    {
                        // Swapping in tickRef - 1000 marks an abort in progress, so a second timer
                        // tick does not abort the same item again. The marker is below the item's
                        // tick, which DoPrint's later compare detects.
                        if (Interlocked.CompareExchange(ref this.itemStartTicks, tickRef - 1000, tickRef) == tickRef)
                        {
                            try
                            {
                                thr.Abort();
                            }
                            catch { }
                            // Reset to 0 only if the marker is still there, so a start tick for a
                            // newer item set by DoPrint in the meantime is kept.
                            Interlocked.CompareExchange(ref this.itemStartTicks, 0, tickRef - 1000);   
                        }
                    }
                }
            }

            public string Key
            {
                get { return key; }
            }

            public string DevicePath
            {
                get { return devicePath; }
            }

            public FileStream Stream
            {
                get
                {
                    // The first use wraps the handle in a write-only FileStream and keeps it for
                    // the life of the work.
                    if (this.stream == null)
                    {   
                        CheckHandleValid();
                        this.stream = new FileStream(this.fileHandle, FileAccess.Write);
                    }
                    return this.stream;
                }
            }

            public SafeFileHandle Handle
            {
                get
                {
                    CheckHandleValid();
                    return this.fileHandle;
                }
            }

            public Thread RunningThread
            {
                get { return runningThread; }
                set { runningThread = value; }
            }

            public UsbPrintWorkItem AddWork(bool waitForFinished, DoUsbPrintCallback callback, object state, bool releaseAfterFinished)
            {
                UsbPrintWorkItem item;
                lock (listLock)
                {
                    // The item wakes waiters only when a caller waits. Waiting items go first in
                    // the queue, so the blocked caller is served ahead of items already queued.
                    item = new UsbPrintWorkItem(callback, state, releaseAfterFinished, waitForFinished);
                    if (waitForFinished)
                        works.AddFirst(item);
                    else
                        works.AddLast(item);
                }
                return item;
            }

            internal void DoPrint()
            {
                UsbPrintWorkItem item;
                int tick;
                while (true)
                {
                    lock (listLock)
                    {
                        // Items are taken under the lock and run outside it, so new items can be
                        // queued while one prints.
                        if ((works.Count > 0))
                        {
                            item = works.First.Value;
                            works.RemoveFirst();
                        }
                        else
                            item = null;
                    }
                    if (item != null)
                    {
                        tick = Environment.TickCount;
                        // 0 is reserved for "no item running", so a tick count of exactly 0 is
                        // stored as 1.
                        if (tick == 0)
                            tick = 1;
                        try
                        {
                            try
                            {
                                itemStartTicks = tick;
                                item.Invoke(this);
                                // The stream, if the callback used it, is flushed after every
                                // item.
                                if (stream != null)
                                    stream.Flush();

                                // Clears the start tick only if it is still this item's. A lower
                                // previous value means the timeout timer marked the item, and the
                                // thread then pauses 500 ms before the next item.
                                if (Interlocked.CompareExchange(ref itemStartTicks, 0, tick) < tick)
                                    Thread.Sleep(500);
                            }
                            catch (ThreadAbortException)
                            {
                            }
                            catch (Exception ex)
                            {
                                // Other errors are logged, and the loop goes on with the next
                                // item.
                                LogError(ErrorMsgHead + ex.Message, ex);
                                if (Interlocked.CompareExchange(ref itemStartTicks, 0, tick) < tick)
                                    Thread.Sleep(500);
                            }
                        }
                        catch (ThreadAbortException)
                        {
                            // A ThreadAbortException is raised again at the end of the inner
                            // catch; resetting it here keeps the thread alive for the remaining
                            // items.
                            Thread.ResetAbort();
                        }
                    }
                    else
                    {
                        bool remove = false;
                        lock (listLock)
                        {
                            // Checked again under the lock, since an item may have been queued
                            // after the empty read above.
                            if (works.Count == 0)
                            {
                                InnerRemoveWork(this);
                                remove = true;
                            }
                        }
                        if (remove)
                        {
                            // The stream and handle are released outside the lock; a later
                            // CheckAddWork for this path creates a new work and reopens the
                            // device.
                            ReleaseObject(stream);
                            ReleaseObject(fileHandle);
                            break;
                        }
                    }
                }
            }
        }

        private class UsbPrintWorkItem
        {
            private DoUsbPrintCallback callback;
            private object state;
            private bool notifyAfterFinished;
            private bool isFinished;
            private bool releaseAfterFinished;
            
            public UsbPrintWorkItem(DoUsbPrintCallback callback, object state, bool releaseAfterFinished, bool notifyAfterFinished)
            {
                this.callback = callback;
                this.state = state;
                this.releaseAfterFinished = releaseAfterFinished;
                this.notifyAfterFinished = notifyAfterFinished;
            }

            public void Invoke(IUsePrintArgs args)
            {
                try
                {
                    callback(args, state);
                }
                finally
                {
                    // Set in finally, so a throwing callback still counts as finished and its
                    // waiters are woken instead of sitting until the timeout.
                    this.isFinished = true;
                    if (this.notifyAfterFinished)
                    {
                        // PulseAll needs the item's monitor, which is the same one CheckAddWork
                        // waits on.
                        lock (this)
                        {
                            Monitor.PulseAll(this);
                        }
                    }
                }
            }

            public bool ReleaseAfterFinished { get { return releaseAfterFinished; } }

            public bool IsFinished { get { return isFinished; } }
        }

        #region 常量定义
        /// <summary>
        /// The timeouts below are in milliseconds. CheckTimerTimeout is the idle time before the
        /// timer disposes itself, and WorkItemExecTimeout is the run time after which an item is
        /// aborted. WaitForFinishedTimeout is both the timer period and CheckAddWork's wait limit.
        /// </summary>
        private const int MaxThreadCount = 4;
        private const int CheckTimerTimeout = 60000;
        private const int WorkItemExecTimeout = 15000;
        private const int WaitForFinishedTimeout = 5000;

        /// <summary>
        /// Swapped with Interlocked, so racing creation and disposal do not leave two timers.
        /// </summary>
        private static Timer checkTimer;
        /// <summary>
        /// Tick count of the last timer pass that saw a running thread.
        /// </summary>
        private static int checkTimerLastTicks;

        /// <summary>
        /// Guards workList, threadList, each work's item list and the assignment of RunningThread.
        /// </summary>
        private static object listLock = new object();
        private static LinkedList<UsbPrintWork> workList = new LinkedList<UsbPrintWork>();
        private static LinkedList<Thread> threadList = new LinkedList<Thread>();
        private static ParameterizedThreadStart threadCallback = new ParameterizedThreadStart(ThreadExecute);
        

        private const string ErrorMsgHead = "USB打印异常：";
        #endregion

        #region 错误日志方法
        private static void LogError(string message, Exception ex)
        {
            LoggerFactory.GetLogger().ErrorAsync(message, ex);
        }
        private static void LogInfo(string message)
        {
            LoggerFactory.GetLogger().InfoAsync(message);
        }
        #endregion

        /// <summary>
        /// 释放对象。
        /// </summary>
        /// <param name="obj"></param>
        private static void ReleaseObject(object obj)
        {
            // Null and non-disposable values are ignored. A failing Dispose is logged, not thrown,
            // so cleanup in DoPrint carries on.
            IDisposable item = obj as IDisposable;
            if (item != null)
            {
                try
                {
                    item.Dispose();
                }
                catch (Exception ex)
                {
                    LogError(ErrorMsgHead + ex.Message, ex);
                }
            }
        }
    }
}
