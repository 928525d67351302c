/*
 * Runs queued print tasks against the RFID printer on a pool thread. Restart starts that thread
 * when none is active. The thread reopens the device connection and drains the queue. On the way
 * out it closes the connection, and any later Restart reconnects.
 */
using PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintProtocols;
using System.Threading;
using System.Threading.Tasks;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer
{
    /// <summary>
    /// RFID 专用打印任务执行器
    /// </summary>
    public class PrintExecutorForRFID : PrintExecutor
    {
        const int MaxThreadCount = 5;
       
        bool IsConnection;

        private object lock_IsConnection = new object();

        /// <summary>
        /// Clears the pause flag and starts CheckTask only when the executor is not already active,
        /// so repeated calls do not start a second loop.
        /// </summary>
        public override void Restart()
        {
            lock (this.executorLockObject)
            {
                this.IsPausePrint = false;
                if (!IsActive)
                {
                    IsActive = true;
                    Task.Factory.StartNew(this.CheckTask, null);
                }
            }
        }

        protected override void CheckTask(object state)
        {
            lock (lock_IsConnection)
            {
                // An open connection is closed and then reopened, so each run starts on a fresh
                // connection.
                if (IsConnection && RFIDPrintProtocols.Current.SDK.CloseToDevice())
                {
                    IsConnection = false;
                }
                if (!IsConnection && RFIDPrintProtocols.Current.SDK.ConnectionToDevice())
                {
                    IsConnection = true;
                }
                if (!IsConnection)//设备  没有检测到   退出连接 等待应唤醒   Restart（） 进入checktask
                {
                    IsActive = false;
                    return;
                }
            }
            PrintTask task = null;

            try
            {
                while (this.GetNextPrintTask(out task, true))
                {
                    this.ProcessTask(task);
                    // Tasks retried more than three times slow the loop to one every 5 s;
                    // otherwise Sleep(0) only yields the thread.
                    if (task.RetryTimes > 3)
                    {
                        System.Threading.Thread.Sleep(5000);
                    }
                    else
                    {
                        System.Threading.Thread.Sleep(0);
                    }

                }
            }
            finally
            {
                lock (lock_IsConnection)
                {
                    // Runs even when ProcessTask throws, so the port is closed whenever the loop
                    // ends.
                    if (IsConnection && RFIDPrintProtocols.Current.SDK.CloseToDevice())
                    {
                        IsConnection = false;
                    }
                }
            }
        }
       
    }
}
