/*
 * Drains the print queue for RFID printers on one background task, and keeps a device connection
 * through RFIDPrintProtocols.Current.SDK open only while the loop runs. Restart clears
 * IsPausePrint and, under executorLockObject, starts CheckTask only when IsActive is false, so
 * Restart calls made during a run start nothing new. When no connection can be made, CheckTask
 * reports it through OnError and clears IsActive, so a later Restart can try again.
 */
using PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter.BasePrinters;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer
{
    /// <summary>
    /// 用于打印RFID小票打印任务的执行器
    /// </summary>
    public class PrintExecutorForRFID : PrintExecutor
    {
        private const int MaxThreadCount = 5;//最大线程数

        private bool IsConnection;//是否开启了连接
        private object lock_IsConnection = new object();

        /// <summary>
        /// 开始线程进行检查打印任务的情况
        /// </summary>
        public override void Restart()
        {
            lock (executorLockObject)
            {
                IsPausePrint = false;
                if (!IsActive)
                {
                    IsActive = true;
                    Task.Factory.StartNew(CheckTask, null);
                }
            }
        }

        /// <summary>
        /// 调用SDK执行打印
        /// </summary>
        /// <param name="state"></param>
        protected override void CheckTask(object state)
        {
            // An open connection is closed and reopened, so each run starts on a fresh one. If
            // closing fails, IsConnection stays true, the reconnect step is skipped and the loop
            // still goes ahead.
            lock (lock_IsConnection)
            {
                //打开
                if (IsConnection)
                {
                    if (RFIDPrintProtocols.Current.SDK.CloseToDevice() == true)
                    {
                        IsConnection = false;
                    }
                    else
                    {
                        OnError("Rfid关闭连接失败！", null, PrintAdapter);
                    }
                }

                if (!IsConnection)
                {
                    if (RFIDPrintProtocols.Current.SDK.ConnectionToDevice() == true)
                    {
                        IsConnection = true;
                    }
                    else
                    {
                        OnError("Rfid连接失败！", null, PrintAdapter);
                    }
                }

                if (IsConnection == false)//还没有连上就结束
                {
                    IsActive = false;
                    return;
                }
            }

            if (PrintAdapter == null)
            {
                PrintAdapter = GetDefaultPrintAdapter();
            }
            PrintTask task = null;

            try
            {
                // GetNextPrintTask is called with true on every pass, and the loop ends when it
                // returns false.
                while (GetNextPrintTask(out task, true))
                {
                    int start = Environment.TickCount;
                    this.ProcessTask(task);
                    // Subtracting TickCount values gives elapsed milliseconds. A single task that
                    // takes over 10 000 ms stops the executor and returns, and the finally block
                    // still closes the connection.
                    if (Environment.TickCount - start > 10 * 1000)
                    {
                        //说明出现了严重问题，无法打印了
                        StopExecutor();
                        OnError("Rfid打印超时，请先检测打印机配置或连接是否异常！", null, PrintAdapter);
                        return;
                    }

                    //执行过第4次后则控制频率
                    if (task.RetryTimes > 3)
                    {
                        // A task retried more than three times is followed by a 5 s wait;
                        // otherwise Thread.Sleep(0) only yields the thread.
                        Thread.Sleep(5 * 1000);
                    }
                    else
                    {
                        Thread.Sleep(0);
                    }
                }
            }
            finally
            {
                // IsConnection is cleared only when closing succeeds.
                lock (lock_IsConnection)
                { 
                    if (IsConnection && RFIDPrintProtocols.Current.SDK.CloseToDevice())
                    {
                        IsConnection = false; 
                    }
                }
            }
        }
    }
}
