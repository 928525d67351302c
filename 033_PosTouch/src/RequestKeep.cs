/*
 * Rate-limits repeated requests using static timestamps shared by every caller in the process.
 * Stock and product fetches each pass at most once per five-minute window. Daily cashier summaries
 * allow a small burst within a 60-second window and then block. Allow and Clear apply a per-name
 * interval to any request, and Clear lets the next call through at once.
 */
using System;
using System.Collections.Generic;



namespace PosTouch
{
    /// <summary>
    /// 对请求进行控制
    /// </summary>
    class RequestKeep
    {

        /// <summary>
        /// 允许获取库存
        /// </summary>
        static DateTime _dtGetStock = DateTime.MinValue;
        static readonly int _getStockTime = 5 * 60; //获取库存的时间间隔,5分钟一次
        public static bool AllowGetStock
        {
            get
            {
                if (_dtGetStock == DateTime.MinValue)
                {
                    _dtGetStock = DateTime.Now;
                    return true;
                }
                // A refused read leaves the timestamp unchanged, so the interval counts from the
                // last allowed fetch, not from the last attempt.
                if ((DateTime.Now - _dtGetStock).TotalSeconds >= _getStockTime)
                {
                    _dtGetStock = DateTime.Now;
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// 允许获取产品
        /// </summary>
        static DateTime _dtGetProducts = DateTime.MinValue;
        static readonly int _getProducts = 5 * 60; //获取产品迭代的时间间隔,5分钟一次
        public static bool AllowGetProducts
        {
            get
            {
                if (_dtGetProducts == DateTime.MinValue)
                {
                    _dtGetProducts = DateTime.Now;
                    return true;
                }
                if ((DateTime.Now - _dtGetProducts).TotalSeconds >= _getProducts)
                {
                    _dtGetProducts = DateTime.Now;
                    return true;
                }
                return false;
            }
        }
        static DateTime _dtdailyCashiserSummaries = DateTime.MinValue;
        /// <summary>
        /// Starts at 1 because the first call, which only records the time, counts as one use.
        /// </summary>
        static Int32 _currDailyCashiserSummaries = 1;
        static readonly Int32 _dailyCashiserSummariesTime = 60; //获取dailyCashiserSummaries的时间间隔,60秒一次
        static readonly Int32 _dailyCashiserSummariesCount = 3; //获取dailyCashiserSummaries的最大次数
        /// <summary>
        /// 允许获取dailyCashiserSummaries
        /// </summary>
        public static bool AllowDailyCashiserSummaries
        {
            get
            {
                if (_dtdailyCashiserSummaries == DateTime.MinValue)
                {
                    _dtdailyCashiserSummaries = DateTime.Now;
                    return true;
                }
                // Traced from start: the first call passes, then within 60 seconds the counter
                // goes 1→2 and 2→3 with both calls passing, and a fourth call is refused.
                if ((DateTime.Now - _dtdailyCashiserSummaries).TotalSeconds <= _dailyCashiserSummariesTime)
                {
                    //在一定时间内
                    if (_currDailyCashiserSummaries < _dailyCashiserSummariesCount)
                    {
                        //在次数内，则可以
                        _currDailyCashiserSummaries++;
                        return true;

                    }
                    else
                    {
                        // Restarting the window on refusal means calls arriving less than 60
                        // seconds apart keep being refused.
                        _dtdailyCashiserSummaries = DateTime.Now;
                        return false;
                    }
                }
                else
                {
                    // After a quiet window the counter restarts at 0, so this call plus three more
                    // (0→1, 1→2, 2→3) pass before the next refusal.
                    _currDailyCashiserSummaries = 0;
                    _dtdailyCashiserSummaries = DateTime.Now;
                    return true;
                }
            }
        }

        /// <summary>
        /// Maps a request name to the time it was last allowed; entries persist until Clear removes
        /// them.
        /// </summary>
        static Dictionary<string, DateTime> _keeps = new Dictionary<string, DateTime>();
        /// <summary>
        /// 通用判断
        /// </summary>
        /// <param name="name">请求名称</param>
        /// <param name="time">间隔时间</param>
        /// <returns></returns>
        public static bool Allow(string name, int time)
        {
            bool allow = false;
            DateTime dt = DateTime.Now;
            // An unseen name passes immediately. A known name passes once `time` seconds have
            // elapsed, e.g. with time = 30, a call 29 seconds after the last pass is refused.
            if (_keeps.ContainsKey(name))
            {
                allow = (dt - _keeps[name]).TotalSeconds >= time;
                if (allow)
                {
                    _keeps[name] = dt;
                }
            }
            else
            {
                _keeps.Add(name, dt);
                allow = true;
            }
            return allow;
        }
        /// <summary>
        /// Removing the entry makes the next Allow for this name return true regardless of the
        /// interval.
        /// </summary>
        public static void Clear(string name)
        {
            if(_keeps.ContainsKey(name))
            {
                _keeps.Remove(name);
            }
        }
    }
}
