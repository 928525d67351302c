/*
 * Throttles raw printer writes. Each action runs under a lock, sleeping first when needed, so that
 * actions start at least 400 ms after the previous one finished and no more than four run within
 * 2000 ms. tickQueue keeps the Environment.TickCount values of recent completions, newest first,
 * with at most four entries.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter.BasePrinters
{
    /// <summary>
    /// Raw打印锁，防止过快的向打印机写入RAW指令
    /// </summary>
    internal class RawPrintLock
    {
        const int CT_Interval = 400; //两次打印之间的最小间隔
        const int CT_CountInPeriod = 4; //每两秒的最大打印次数
        const int CT_TickInPeriod = 2000;

        LinkedList<int> tickQueue = new LinkedList<int>();

        public void Lock(Action action)
        {
            lock (((ICollection)tickQueue).SyncRoot)
            {
                if (tickQueue.Count > 0)
                {
                    var nowTicks = Environment.TickCount;

                    //删除无意义的历史记录
                    while (tickQueue.Count > 0)
                    {
                        // Drops entries from the tail, where the oldest are, once they are more
                        // than 2000 ms old. A negative distance, as after TickCount wraps, also
                        // counts as stale.
                        var dist = nowTicks - tickQueue.Last.Value;
                        if (dist < 0 || dist > CT_TickInPeriod)
                        {
                            tickQueue.RemoveLast();
                        }
                        else
                        {
                            break;
                        }
                    }

                    int waitTicks = -1;
                    if (tickQueue.Count >= CT_CountInPeriod)
                    {
                        // With four recent entries, wait until the oldest is 2000 ms old. Example:
                        // oldest at 1000 and now at 2500 gives 2000 + 1000 - 2500 = 500 ms.
                        waitTicks = CT_TickInPeriod + tickQueue.Last.Value - nowTicks;
                    }

                    if (tickQueue.Count > 0)
                    {
                        var dist = nowTicks - tickQueue.First.Value;
                        if (dist >= 0 && dist < CT_Interval)
                        {
                            // Also keeps 400 ms after the newest entry, and the larger of the two
                            // waits wins. Example: newest at 2300 and now at 2500 gives 200 ms, so
                            // with the case above the sleep is 500 ms.
                            var nextValue = CT_Interval + tickQueue.First.Value - nowTicks;
                            if (waitTicks < nextValue)
                                waitTicks = nextValue;
                        }
                    }

                    if (waitTicks > 0)
                        Thread.Sleep(waitTicks);
                }

                try
                {
                    action();
                }
                finally
                {
                    // Keeps at most four entries by dropping the oldest before adding. The time is
                    // recorded after the action ends, even when it throws, so the 400 ms gap is
                    // measured from that end.
                    if (tickQueue.Count >= CT_CountInPeriod)
                        tickQueue.RemoveLast();

                    tickQueue.AddFirst(Environment.TickCount);
                }
            }
        }
    }
}
