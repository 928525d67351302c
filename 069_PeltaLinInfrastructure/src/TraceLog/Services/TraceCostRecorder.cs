/*
 * Measures the milliseconds between Start and Stop and writes the total into a TraceLogEntry
 * through SetCost. Stop can come from a direct call, from Dispose, or from the first Loaded event
 * of a WPF element passed to SetElementLoadedToStop. A lock and a running flag let only the first
 * of these record a cost for each Start.
 */
using System;
using System.Windows;
using PeltaLin.Infrastructure.TraceLog.Models;
using System.Diagnostics;

namespace PeltaLin.Infrastructure.TraceLog.Services
{
    /// <summary>
    /// 代价计算，用于提供日志上使用或者空间布局渲染
    /// 时间格式为毫秒
    /// </summary>
    public class TraceCostRecorder : IDisposable
    {
        /// <summary>
        /// 日志源
        /// </summary>
        TraceLogEntry _entry;
        /// <summary>
        /// 计时器是否已经启动
        /// </summary>
        private bool _isRunning = false;
        /// <summary>
        /// 同步锁对象
        /// </summary>
        private readonly object asyncState = new object();
        /// <summary>
        /// 高精度计时器
        /// </summary>
        private Stopwatch _stopwatch = new Stopwatch();

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="entry"></param>
        public TraceCostRecorder(TraceLogEntry entry)
        {
            _entry = entry;
        }

        /// <summary>
        /// 当资源被加载完成之后结束计时
        /// </summary>
        /// <param name="element"></param>
        public void SetElementLoadedToStop(FrameworkElement element)
        {
            // The timer stops here only if Start was called before the element raises Loaded.
            element.Loaded += Element_Loaded;
        }

        private void Element_Loaded(object sender, RoutedEventArgs e)
        {
            FrameworkElement fe = sender as FrameworkElement;

            if (fe != null)
            {
                // Unsubscribing first keeps a later Loaded, such as after the element is re-added,
                // from stopping a newer measurement.
                fe.Loaded -= Element_Loaded;

                Stop();

                return;
            }
        }

        /// <summary>
        /// 消耗时间
        /// 返回：总毫秒数
        /// </summary>
        public ulong Cost { get; private set; }

        /// <summary>
        /// 释放资源
        /// </summary>
        public void Dispose()
        {
            Stop();
        }

        /// <summary>
        /// 停止计时
        /// </summary>
        public void Stop()
        {
            lock (asyncState)
            {
                if (!_isRunning)
                {
                    return;
                }

                _isRunning = false;
                _stopwatch.Stop();

                // ElapsedMilliseconds is a whole number, so 12.9 ms is recorded as 12.
                Cost = (ulong)_stopwatch.ElapsedMilliseconds;

                _entry.SetCost(Cost);
            }
        }

        /// <summary>
        /// 开始计时
        /// </summary>
        public void Start()
        {
            lock (asyncState)
            {
                if (_isRunning)
                {
                    return;
                }

                _isRunning = true;
                // Restart zeroes the elapsed time, so a Start after a Stop measures a fresh span
                // instead of adding to the previous one.
                _stopwatch.Restart();
            }
        }
    }
}
