/*
 * Sends one print task to every configured parallel and serial port at once, and reports success
 * if any port printed. Print turns each port address into a queued action on a
 * MultiThreadExecutor. Each action builds a single-port printer through the subclass factory
 * methods, gives it its own copy of the task, and records either success or the latest error
 * message in locals shared by all actions. ExecuteForFinished starts up to eight worker tasks that
 * drain that queue, and it blocks until every worker has ended, so the result is read only after
 * all ports were tried. An executor is single-use, and Push must come before ExecuteForFinished.
 */
using PeltaLin.Infrastructure.Data.Log;
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter.BasePrinters
{
    /// <summary>
    /// The port lists are set internally through ParallelPorts and SerialPorts. Either list may be
    /// null, and a null list adds no ports to the adapter id or to printing.
    /// </summary>
    public abstract class AutoSerialParallelPrinter
        : BasePrinter, IPrintAdapter
    {
        /// <summary>
        /// 构造函数。
        /// </summary>
        public AutoSerialParallelPrinter(PrintAdapterType adapterType)
            : base(adapterType)
        {
        }

        IEnumerable<SerialPortPrinterAddress> parallelPorts;

        /// <summary>
        /// 并口列表。
        /// </summary>
        public IEnumerable<SerialPortPrinterAddress> ParallelPorts
        {
            get { return parallelPorts; }
            internal set { parallelPorts = value; }
        }

        IEnumerable<SerialPortPrinterAddress> serialPorts;

        /// <summary>
        /// 串口列表。
        /// </summary>
        public IEnumerable<SerialPortPrinterAddress> SerialPorts
        {
            get { return serialPorts; }
            internal set { serialPorts = value; }
        }

        /// <summary>
        /// Subclasses return a fresh device-specific printer for each port. Print calls these once
        /// per address on worker threads and then sets DeviceId, BaudRate and Settings itself.
        /// </summary>
        protected abstract ParallelPrinter CreateParallelPrinter();

        protected abstract SerialPrinter CreateSerialPrinter();

        /// <summary>
        /// Builds the type name, '&amp;', the parallel port names joined by '*', '&amp;', and the
        /// serial port names joined by '*'. For example, LPT1 and LPT2 plus serial COM1 at 9600 and
        /// COM2 at 115200 give "&lt;TypeName&gt;&amp;LPT1*LPT2&amp;COM1*COM2@115200". A null list
        /// leaves its section empty, so an adapter with no ports gives
        /// "&lt;TypeName&gt;&amp;&amp;".
        /// </summary>
        public override string GetPrintAdapterId()
        {
            //格式：[打印适配器类型]&[并口设备名称]*...&[串口设备名称][@波特率]*...
            StringBuilder sbResult = new StringBuilder();
            sbResult.Append(GetType().Name);
            sbResult.Append('&');
            if (parallelPorts != null)
            {
                bool isFirst = true;
                foreach (var item in parallelPorts)
                {
                    // isFirst puts '*' only between names, never before the first one.
                    if (isFirst) isFirst = false;
                    else sbResult.Append('*');
                    sbResult.Append(item.PortName);
                }
            }
            sbResult.Append('&');
            if (serialPorts != null)
            {
                bool isFirst = true;
                foreach (var item in serialPorts)
                {
                    if (isFirst) isFirst = false;
                    else sbResult.Append('*');
                    sbResult.Append(item.PortName);
                    // A rate of 9600 is left out, which matches SerialPrinter's default BaudRate,
                    // so only other rates add an '@rate' suffix.
                    if (item.BaudRate != 9600)
                    {
                        sbResult.Append('@');
                        sbResult.Append(item.BaudRate);
                    }
                }
            }
            return sbResult.ToString();
        }

        /// <summary>
        /// Always ready. Each port is judged inside Print, where a failing port only records an
        /// error.
        /// </summary>
        public bool Premise(PrintAction printAction)
        {
            return true;
        }

        public bool Print(IPrintTaskQueue queue, PrintTask printTask, out string msg)
        {
            // At most eight ports print at the same time. Further actions wait in the executor
            // queue until a worker is free.
            MultiThreadExecutor executor = new MultiThreadExecutor(8);
            // These are shared by all queued actions. Any port that succeeds sets success, and
            // lastError keeps whichever failure message was written last.
            bool success = false;
            string lastError = null;
            if (parallelPorts != null)
            {
                foreach (var item in parallelPorts)
                {
                    executor.Push(() =>
                    {
                        try
                        {
                            var printer = this.CreateParallelPrinter();
                            printer.DeviceId = item.PortName;
                            // Each per-port printer gets settings that name only its own address.
                            printer.Settings = new PrintAdapterSettings() { ParallelPrinters = new List<SerialPortPrinterAddress>(new[] { item }) };
                            PrintTask tempTask = new PrintTask();
                            // A separate PrintTask per port, filled by AssignDataTo, keeps the
                            // concurrent printers from working on the same task object.
                            printTask.AssignDataTo(tempTask);
                            string tempMsg;
                            bool tempResult = printer.Print(queue, tempTask, out tempMsg);
                            if (tempResult) success = true;
                            else
                            {
                                lastError = tempMsg;
                            }
                        }
                        catch (Exception ex)
                        {
                            // An exception from one port counts as that port's failure and does
                            // not stop the other ports.
                            lastError = ex.Message;
                        }
                    });
                }
            }
            if (serialPorts != null)
            {
                foreach (var item in serialPorts)
                {
                    executor.Push(() =>
                    {
                        try
                        {
                            var printer = this.CreateSerialPrinter();
                            printer.DeviceId = item.PortName;
                            printer.BaudRate = item.BaudRate;
                            printer.Settings = new PrintAdapterSettings() { ParallelPrinters = new List<SerialPortPrinterAddress>(new[] { item }) };
                            PrintTask tempTask = new PrintTask();
                            printTask.AssignDataTo(tempTask);
                            string tempMsg;
                            bool tempResult = printer.Print(queue, tempTask, out tempMsg);
                            if (tempResult) success = true;
                            else
                            {
                                lastError = tempMsg;
                            }
                        }
                        catch (Exception ex)
                        {
                            lastError = ex.Message;
                        }
                    });
                }
            }
            // Blocks until every queued port has been tried. success and lastError are read only
            // after this returns.
            executor.ExecuteForFinished();
            // One success outweighs all failures and sets msg to null. msg carries lastError only
            // when no port printed, and it stays null when both lists are null or empty.
            if (success) msg = null;
            else msg = lastError;
            return success;
        }
    }
}

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter.BasePrinters
{
    /// <summary>
    /// Runs queued actions on a bounded number of Task workers that share one FIFO queue, and lets
    /// the caller block until the queue has been drained. It is single-use: taskList becomes
    /// non-null on the first ExecuteForFinished, and after that both Push and a second execution
    /// throw.
    /// </summary>
    public class MultiThreadExecutor
    {
        /// <summary>
        /// queueLock guards queue. taskListLock guards finishedTaskCounter and is also the monitor
        /// the caller waits on.
        /// </summary>
        readonly object queueLock = new object();
        int maxThreadCount;
        LinkedList<Action> queue = new LinkedList<Action>();
        readonly object taskListLock = new object();
        Task[] taskList;
        int taskCounter;
        int finishedTaskCounter;

        public MultiThreadExecutor(int maxThreadCount)
        {
            this.maxThreadCount = maxThreadCount;
        }

        public void Push(Action action)
        {
            // New actions are rejected once execution has begun. Workers stop as soon as they find
            // the queue empty, so a late action could be left unrun.
            if (taskList != null) throw new Exception("该实例已经执行，无法再添加任务！");
            lock (queueLock)
            {
                queue.AddLast(action);
            }
        }

        public void ExecuteForFinished()
        {
            // The worker count is the smaller of the number of queued actions and maxThreadCount.
            // With a limit of 8, three actions start three workers, while twenty actions start
            // eight workers that each keep pulling until the queue is empty.
            int taskCount = queue.Count;
            if (taskCount > maxThreadCount) taskCount = maxThreadCount;
            // Installs the task array atomically, and only if none exists yet, so a second call
            // throws instead of starting more workers.
            if (Interlocked.CompareExchange(ref taskList, new Task[taskCount], null) != null)
                throw new Exception("该实例已经执行过了，无法再执行！");
            // The counters are set before any worker starts, so a worker that finishes early
            // compares against the right total.
            finishedTaskCounter = 0;
            taskCounter = taskCount;
            for (int i = 0; i < taskCounter; i++)
            {
                // The index is passed as state so each worker can clear its own slot in taskList
                // when it ends.
                Task newTask = new Task(OnTaskExecute, i);
                taskList[i] = newTask;
            }
            // All tasks are created before any is started, so taskList is fully filled before a
            // worker can write to it.
            for (int i = 0; i < taskCounter; i++) taskList[i].Start();
            lock (taskListLock)
            {
                // With zero actions, taskCounter is 0 and the call returns at once. Otherwise it
                // waits for the PulseAll from the last worker. Checking under the same lock keeps
                // it from waiting after that pulse has already happened.
                if (finishedTaskCounter < taskCounter) Monitor.Wait(taskListLock);
            }
        }

        /// <summary>
        /// Worker loop: takes the head of the shared queue under queueLock, runs it outside the
        /// lock, and repeats until the queue is empty.
        /// </summary>
        void OnTaskExecute(object state)
        {
            int taskId = (int)state;
            try
            {
                while (true)
                {
                    Action action;
                    lock (queueLock)
                    {
                        if (queue.Count == 0) action = null;
                        else
                        {
                            action = queue.First.Value;
                            queue.RemoveFirst();
                        }
                    }
                    if (action == null) break;
                    try
                    {
                        action.Invoke();
                    }
                    catch (Exception ex)
                    {
                        // A throwing action is logged, and the worker moves on to the next action
                        // instead of ending.
                        LoggerFactory.GetLogger().ErrorAsync("多任务处理时，出现未知异常。", ex);
                    }
                }
            }
            finally
            {
                // The finally block runs even when logging throws, so the finished count still
                // reaches the total and the waiting caller is released.
                taskList[taskId] = null;
                lock (taskListLock)
                {
                    ++finishedTaskCounter;
                    // Only the worker that brings the count up to taskCounter wakes the caller.
                    if (finishedTaskCounter >= taskCounter) Monitor.PulseAll(taskListLock);
                }
            }
        }
    }
}
