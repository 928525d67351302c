/*
 * Drives a serial-port customer display through one background worker that runs queued display
 * actions one at a time, in the order they were added. Subclasses build each action and hand it to
 * Enqueue, which tags it with a rising sequence number, a priority, an optional priority reset and
 * a label for logging. The worker skips any action whose priority is below the last executed one,
 * so a low-priority update cannot overwrite a higher-priority screen until a reset arrives. The
 * serial port is opened lazily under a lock and torn down by Close, which also stops the queue and
 * drops the shared instance.
 */
using System;
using System.Collections.Concurrent;
using System.IO.Ports;
using System.Threading;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data.Log;

namespace PosTouch.CustomerDisplay
{
    /// <summary>
    /// Base for the LED, VFD and DPD displays. Its virtual display methods do nothing here, so an
    /// unknown or unimplemented operation is silently ignored.
    /// </summary>
    public class CDBase
    {
        private int _baudRate = 0;
        private string _serialPort = "";
        /// <summary>
        /// Volatile so that Enqueue on any thread sees the flag as soon as Close sets it, and stops
        /// adding.
        /// </summary>
        private volatile bool _isClosing;
        private readonly Thread _worker;
        /// <summary>
        /// Incremented atomically per enqueued action. It only labels log lines and is never used
        /// for ordering.
        /// </summary>
        private long _commandSequence;
        /// <summary>
        /// Shared instance built by Current and cleared by Close, so the next access after Close
        /// rebuilds it from current settings.
        /// </summary>
        private static CDBase _current = null;
        private SerialPort _display = null;
        private readonly object lockSerialPort = new object();
        private readonly BlockingCollection<DisplayAction> _queue = new BlockingCollection<DisplayAction>();
        /// <summary>
        /// Integer value of the last executed priority. It starts at 1 and is read and written with
        /// Interlocked because ResetPriority may run on a caller thread while the worker also
        /// updates it.
        /// </summary>
        private int _lastExecutedPriority = 1;

        /// <summary>
        /// Immutable record of one queued action plus the data needed to gate and log it.
        /// </summary>
        private struct DisplayAction
        {
            public readonly long Sequence;
            public readonly Action Action;
            public readonly CustomerDisplayPriority Priority;
            public readonly bool ResetPriority;
            public readonly string Operation;

            public DisplayAction(long sequence, Action action, CustomerDisplayPriority priority, bool resetPriority, string operation)
            {
                Sequence = sequence;
                Action = action;
                Priority = priority;
                ResetPriority = resetPriority;
                Operation = operation ?? "未知操作";
            }
        }

        protected CDBase()
        {
            ISystemSettingRepository systemSettingRepository = ObjectsContainer.GetObject<ISystemSettingRepository>();
            _baudRate = Convert.ToInt32(systemSettingRepository.GetValue(SystemSettingKey.CusDisplayBaudRate, "2400"));
            _serialPort = systemSettingRepository.GetValue(SystemSettingKey.CusDisplaySerialPort, "");
            // Background thread, so a worker still blocked on the queue does not keep the process
            // alive at exit.
            _worker = new Thread(ProcessQueue) { IsBackground = true };
            _worker.Start();
        }

        private void ProcessQueue()
        {
            // Blocks until an item arrives and ends only after CompleteAdding, once the queue is
            // drained.
            foreach (DisplayAction command in _queue.GetConsumingEnumerable())
            {
                try
                {
                    LoggerFactory.GetLogger().DebugAsync($"[客显追踪] 开始执行：序号={command.Sequence}，操作={command.Operation}，优先级={(int)command.Priority}，是否重置优先级={(command.ResetPriority ? "是" : "否")}，队列数={_queue.Count}");
                    if (command.ResetPriority)
                    {
                        // A reset lowers the gate before the comparison below, so this action and
                        // the ones after it can run whatever their priority.
                        Interlocked.Exchange(ref _lastExecutedPriority, 1);
                    }
                    // Atomic read: CompareExchange with 0 and 0 returns the current value and
                    // leaves any nonzero value unchanged.
                    int lastPriority = Interlocked.CompareExchange(ref _lastExecutedPriority, 0, 0);
                    // Example: if the last executed priority is 3, a later action of priority 2 is
                    // skipped and one of priority 3 or higher runs. A reset before the priority-2
                    // action lets it run.
                    if ((int)command.Priority < lastPriority)
                    {
                        LoggerFactory.GetLogger().DebugAsync($"[客显追踪] 跳过执行：序号={command.Sequence}，操作={command.Operation}，优先级={(int)command.Priority}，最近执行优先级={lastPriority}");
                        continue;
                    }
                    command.Action();
                    // The gate is raised only after the action finishes without throwing. A failed
                    // action leaves the previous priority in place.
                    Interlocked.Exchange(ref _lastExecutedPriority, (int)command.Priority);
                    LoggerFactory.GetLogger().DebugAsync($"[客显追踪] 执行结束：序号={command.Sequence}，操作={command.Operation}，优先级={(int)command.Priority}");
                }
                catch (Exception ex)
                {
                    LoggerFactory.GetLogger().DebugAsync($"[客显追踪] 执行异常：序号={command.Sequence}，操作={command.Operation}，优先级={(int)command.Priority}，异常={ex}");
                    // Passes isStop as true, so any action failure writes the display setting and
                    // switches the display off.
                    LogWriter(ex, true);
                }
            }
        }

        protected void Enqueue(Action action, CustomerDisplayPriority priority)
        {
            Enqueue(action, priority, false);
        }

        protected void Enqueue(Action action, CustomerDisplayPriority priority, bool resetPriority)
        {
            Enqueue(action, priority, resetPriority, "未知操作");
        }

        /// <summary>
        /// Silently drops the action when it is null or the display is shutting down. The overloads
        /// above supply no reset and a default label.
        /// </summary>
        protected void Enqueue(Action action, CustomerDisplayPriority priority, bool resetPriority, string operation)
        {
            if (_isClosing || action == null || _queue.IsAddingCompleted)
            {
                return;
            }

            try
            {
                long sequence = Interlocked.Increment(ref _commandSequence);
                _queue.Add(new DisplayAction(sequence, action, priority, resetPriority, operation));
                LoggerFactory.GetLogger().DebugAsync($"[客显追踪] 加入队列：序号={sequence}，操作={operation}，优先级={(int)priority}，是否重置优先级={(resetPriority ? "是" : "否")}，队列数={_queue.Count}");
            }
            catch (InvalidOperationException)
            {
                // 服务正在关闭时允许忽略新的客显命令。
            }
        }

        /// <summary>
        /// Lets callers outside the queue lower the gate, so the next queued action runs regardless
        /// of its priority.
        /// </summary>
        internal void ResetPriority()
        {
            Interlocked.Exchange(ref _lastExecutedPriority, 1);
        }

        public static CDBase Current
        {
            get
            {
                if (_current == null)
                {
                    // The device type comes from settings, with "LED" as the default. Any value
                    // other than LED, VFD or DPD also yields an LED.
                    string deviceType = ObjectsContainer.GetObject<ISystemSettingRepository>().GetValue(SystemSettingKey.CusDisplayType, "LED");
                    _current = CreateByDeviceType(deviceType);
                }
                return _current;
            }
        }

        private static CDBase CreateByDeviceType(string deviceType)
        {
            switch (deviceType)
            {
                case "LED":
                    return new LED();
                case "VFD":
                    return new VFD();
                case "DPD":
                    return new DPD();
            }
            return new LED();
        }

        protected SerialPort display
        {
            get
            {
                // The lock keeps creation and opening of the single port object to one thread at a
                // time, and Close takes the same lock to tear it down.
                lock (lockSerialPort)
                {
                    if (_display == null)
                    {
                        try
                        {
                            // Uses the port name and baud rate read in the constructor, with a
                            // fixed 8-N-1 frame.
                            _display = new SerialPort(_serialPort, _baudRate, Parity.None, 8, StopBits.One);
                            LoggerFactory.GetLogger().DebugFormat("[客显追踪] 串口对象已创建：客显类型={0}，端口={1}，波特率={2}，线程编号={3}", GetType().Name, _serialPort, _baudRate, Thread.CurrentThread.ManagedThreadId);
                        }
                        catch (Exception ex)
                        {
                            LoggerFactory.GetLogger().DebugAsync("[客显追踪] 创建串口对象异常：" + ex);
                        }
                    }

                    // Reopens an existing port object that has been closed, so callers always
                    // receive an open port unless Open throws.
                    if (!_display.IsOpen)
                    {
                        _display.Open();
                        LoggerFactory.GetLogger().DebugFormat("[客显追踪] 串口已打开：客显类型={0}，端口={1}，波特率={2}，线程编号={3}", GetType().Name, _serialPort, _baudRate, Thread.CurrentThread.ManagedThreadId);
                    }
                }

                return _display;
            }
        }

        protected bool isCusDisplay
        {
            get
            {
                // Reads the setting on every call. Output is enabled only when IsCusDisplay is
                // exactly "0", the baud rate is nonzero and a port name is configured.
                bool enabled = ObjectsContainer.GetObject<ISystemSettingRepository>().GetValue("IsCusDisplay", "") == "0";
                if (!enabled || _baudRate == 0 || string.IsNullOrEmpty(_serialPort))
                {
                    return false;
                }
                return true;
            }
        }

        protected void EnabledCusDisplay()
        {
            ISystemSettingRepository systemSettingRepository = ObjectsContainer.GetObject<ISystemSettingRepository>();
            // Writes "1", which makes isCusDisplay return false from then on.
            systemSettingRepository.Set(SystemSettingKey.IsCusDisplay, "1", "");
        }

        internal void Close()
        {
            _isClosing = true;
            try
            {
                _queue.CompleteAdding();
            }
            catch (InvalidOperationException)
            {
                // 队列已经关闭时忽略即可。
            }

            // Waits at most one second for the worker to drain the queue and only logs on timeout,
            // so the port may be closed while an action is still running.
            if (_worker != null && _worker.IsAlive && !_worker.Join(1000))
            {
                LoggerFactory.GetLogger().ErrorAsync("关闭客显等待超时：串口任务未完成。");
            }

            ISystemSettingRepository systemSettingRepository = ObjectsContainer.GetObject<ISystemSettingRepository>();
            // Re-reads the port name from settings. The baud rate stays as read at construction.
            _serialPort = systemSettingRepository.GetValue(SystemSettingKey.CusDisplaySerialPort, "");
            lock (lockSerialPort)
            {
                try
                {
                    if (_display != null)
                    {
                        if (_display.IsOpen)
                        {
                            _display.Close();
                        }
                        _display.Dispose();
                        LoggerFactory.GetLogger().InfoAsync("关闭客显成功：");
                    }
                }
                catch (System.Exception ex)
                {
                    LoggerFactory.GetLogger().ErrorAsync("关闭客显失败：" + ex.ToString());
                }
                finally
                {
                    // Cleared in finally, so a later display access creates a fresh port even if
                    // Close or Dispose threw.
                    _display = null;
                }
            }

            // Drops the shared instance. This object's queue is already completed, so it no longer
            // accepts actions.
            if (_current != null)
            {
                _current = null;
            }
        }

        /// <summary>
        /// Logs the port, the baud rate and the exception message. With isStop set, it also
        /// disables the display through the setting.
        /// </summary>
        protected void LogWriter(Exception ex, bool isStop = false)
        {
            LoggerFactory.GetLogger().ErrorAsync($"{_serialPort}-{_baudRate}:{ex.Message}");
            if (isStop)
            {
                EnabledCusDisplay();
            }
        }

        /// <summary>
        /// Subclasses override these to build their device output, normally by passing a closure to
        /// Enqueue with the given priority.
        /// </summary>
        internal virtual void Clear() { }

        internal virtual void Price(string value, CustomerDisplayPriority priority = CustomerDisplayPriority.Normal) { }

        internal virtual void Price(string value, string totalAmount, CustomerDisplayPriority priority = CustomerDisplayPriority.Normal) { }

        internal virtual void TotalAmount(string value, CustomerDisplayPriority priority = CustomerDisplayPriority.Normal) { }

        internal virtual void TotalAmount(string currPrice, string value, CustomerDisplayPriority priority = CustomerDisplayPriority.Normal) { }

        internal virtual void RealCharges(string value, CustomerDisplayPriority priority = CustomerDisplayPriority.Normal) { }

        internal virtual void Change(string value, CustomerDisplayPriority priority = CustomerDisplayPriority.Normal) { }
    }
}
