/*
 * Keeps one shared connection to an electronic scale. It reads the COM port, baud rate and device
 * type from system settings, builds a device through a factory, and connects it with SetResult as
 * the reading callback. Each callback stores the latest reading, fills in the stored tare and
 * raises a change event. Taring and zeroing go through the device and then update the stored tare,
 * under a lock the callback also takes. After a successful connect, a background thread rebuilds
 * and reconnects the device whenever callbacks stop, until three attempts in a row fail or Dispose
 * is called.
 */
using System;
using System.Threading;
using PeltaLin.Domain.Events;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Core;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Extensions;
using PeltaLin.POSExternalDeviceServiceFramework.Scales.ElectronicScales;
using PosTouch;

namespace PeltaLin.ScaleManageModule
{
    /// <summary>
    /// 电子秤连接类
    /// </summary>
    public class ScaleConnnect : IScaleManagerService
    {
        /// <summary>
        /// Backing field for Current. It is created on first access and kept afterwards.
        /// </summary>
        private static ScaleConnnect current;
        /// <summary>
        /// 重试扫描线程
        /// </summary>
        private Thread threadPlu;
        /// <summary>
        /// 获取重量对象
        /// </summary>
        private readonly object StableWeightObj;
        /// <summary>
        /// 重量
        /// </summary>
        private decimal? StableWeight;
        /// <summary>
        /// 当前小票去皮前的重量
        /// </summary>
        private decimal ScaleNetWeight;
        /// <summary>
        /// 重试次数
        /// </summary>
        private int retryThread_Count;
        /// <summary>
        /// Environment.TickCount taken at the latest callback. It stays zero until the first
        /// reading arrives, so the retry thread never reconnects a device that has not reported
        /// yet.
        /// </summary>
        private long lastTicketCount;
        /// <summary>
        /// Written by Dispose and RetryThreadConnect on the caller's thread and polled by the retry
        /// thread, hence volatile.
        /// </summary>
        private volatile bool isDisposed;

        /// <summary>
        /// Private, so instances come only from Current. The scale counts as disconnected until a
        /// callback reports success.
        /// </summary>
        private ScaleConnnect()
        {
            this.StableWeightObj = new object();
            this.StableWeight = decimal.Zero;
            this.IsConnected = false;
        }

        public static ScaleConnnect Current
        {
            get
            {
                if (current == null)
                {
                    current = new ScaleConnnect();
                }

                return current;
            }
        }
        /// <summary>
        /// 电子秤
        /// </summary>
        internal IElectronicScale ElectronicScaleDevice { get; set; }
        /// <summary>
        /// 当前状态
        /// </summary>
        internal ElectronicScaleCallBackResult CurrentResult { get; set; }
        /// <summary>
        /// 连接状态
        /// </summary>
        internal bool IsConnected { get; set; }

        /// <summary>
        /// 连接设备
        /// </summary>
        public void ConnectWithoutWarning()
        {
            // Runs on a thread-pool thread, so the caller returns at once. A failed connect is
            // only logged and never reported back.
            ThreadPool.QueueUserWorkItem(obj =>
            {
                this.CurrentResult = new ElectronicScaleCallBackResult();
                Thread.Sleep(200);
                this.IsConnected = false;
                // Disposes any previous device first. A null device afterwards means no device
                // type is configured or creation threw.
                this.InitElectronicScaleDevice();
                if (this.ElectronicScaleDevice == null)
                {
                    return;
                }

                string message;
                // On success the retry thread starts, and readings then arrive through SetResult.
                if (this.ElectronicScaleDevice.Connect(this.SetResult, out message))
                {
                    this.RetryThreadConnect();
                }
                else
                {
                    LoggerFactory.GetLogger().DebugFormatAsync("ScaleConnnect-ConnectWithoutWarning-Message={0}",message);
                }
            });
        }

        /// <summary>
        /// 连接电子秤
        /// </summary>
        public bool SyncConnectWithoutWarning(out string message)
        {
            // Listeners receive a zero, unstable, unsuccessful reading before any reconnect
            // attempt, so anything showing the weight is reset first.
            new ElectrionicScaleModuleChangeEvent().RaiseEvent(new ElectrionicScaleModuleChangeArgs()
            {
                ElectronicScaleResult = new ElectronicScaleCallBackResult()
                {
                    IsNetWeight = false,
                    IsStable = false,
                    IsSuccess = false,
                    Message = "尚未获取到重量".Localize(),
                    Weight = 0M
                }
            });
            this.CurrentResult = new ElectronicScaleCallBackResult();
            this.IsConnected = false;
            // Stays empty when the device is null, since no Connect call fills it.
            message = "";
            this.InitElectronicScaleDevice();
            if (this.ElectronicScaleDevice == null)
            {
                return false;
            }

            // Unlike ConnectWithoutWarning, this connects on the calling thread and returns the
            // device's own result.
            bool flag = this.ElectronicScaleDevice.Connect(this.SetResult, out message);
            if (flag)
            {
                this.RetryThreadConnect();
            }
            else
            {
                LoggerFactory.GetLogger().DebugFormatAsync("ScaleConnnect-SyncConnectWithoutWarning-Message={0}",message);
            }

            return flag;
        }

        /// <summary>
        /// 初始化设备
        /// </summary>
        private void InitElectronicScaleDevice()
        {
            try
            {
                ISystemSettingRepository iclass = InstanceFactory.Current.GetInstance<ISystemSettingRepository>();
                // The setting has the form port-baud, e.g. "COM3-115200" gives COM3 at 115200. Any
                // other shape keeps COM1 at 9600.
                string value = iclass.GetValue(SystemSettingKey.ElecScaleComBaudRate);
                string ComPort = "COM1";
                int BaudRate = 9600;
                if (!string.IsNullOrEmpty(value))
                {
                    string[] option = value.Split('-');
                    if (option.Length == 2 && !string.IsNullOrEmpty(option[0]) && !string.IsNullOrEmpty(option[1]))
                    {
                        ComPort = option[0];
                        // If the baud part is not a number, TryParse sets BaudRate to 0, not 9600.
                        int.TryParse(option[1], out BaudRate);
                    }
                }

                // Cleared before a new device is created, so ElectronicScaleDevice stays null if
                // no type is configured or creation throws.
                if (this.ElectronicScaleDevice != null)
                {
                    this.ElectronicScaleDevice.Dispose();
                    this.ElectronicScaleDevice = null;
                }

                ElectronicScaleDeviceType deviceType;
                // A device is created only for a parsed type ordered above NoConfigure. Otherwise
                // the device stays null and every public method treats the scale as unavailable.
                if (iclass.GetValue(SystemSettingKey.ElecScaleType).TryEnumPrase<ElectronicScaleDeviceType>(out deviceType, 
                    ElectronicScaleDeviceType.WXC) 
                    && deviceType > ElectronicScaleDeviceType.NoConfigure)
                {
                    this.ElectronicScaleDevice = ElectronicScaleDeviceFactory.CreateElectronicScaleDevice(new ElectronicScaleDeviceSettings()
                    {
                        DeviceType = deviceType,
                        ComPort = ComPort,
                        BaudRate = BaudRate
                    });
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged and swallowed; callers notice them only as a null device.
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
            }
        }

        /// <summary>
        /// 设置当前结果
        /// </summary>
        /// <param name="result">重量结果结果</param>
        private void SetResult(ElectronicScaleCallBackResult result)
        {
            // The retry thread compares this stamp with the current tick count to detect a silent
            // device.
            this.lastTicketCount = Environment.TickCount;
            this.CurrentResult = result;
            // A null result counts as disconnected.
            this.IsConnected = result?.IsSuccess ?? false;
            if (result != null)
            {
                // When the device supplies no net weight, the tare stored by SetNetWeight is
                // filled in, and a stable reading becomes the candidate for the next tare.
                // Example: after a tare of 0.250, a stable reading of 1.000 gets NetWeight 0.250
                // and sets StableWeight to 1.000.
                if (!result.NetWeight.HasValue)
                {
                    lock (this.StableWeightObj)
                    {
                        result.NetWeight = new decimal?(this.ScaleNetWeight);
                        if (result.IsStable)
                        {
                            this.StableWeight = new decimal?(result.Weight);
                        }
                    }
                }
            }

            // Raised for every callback, including a null result.
            new ElectrionicScaleModuleChangeEvent().RaiseEvent(new ElectrionicScaleModuleChangeArgs()
            {
                ElectronicScaleResult = result
            });
        }

        /// <summary>
        /// 去皮
        /// </summary>
        public bool SetNetWeight(out string msg)
        {
            if (this.ElectronicScaleDevice == null)
            {
                msg = "设备尚未初始化".Localize();
                return false;
            }

            bool flag = this.ElectronicScaleDevice.SetNetWeight(out msg);
            if (flag)
            {
                lock (this.StableWeightObj)
                {
                    // The last stable reading becomes the stored tare, or 0 if no stable reading
                    // has arrived yet.
                    this.ScaleNetWeight = this.StableWeight ?? 0M;
                }
            }
            return flag;
        }

        /// <summary>
        /// 去皮清0
        /// </summary>
        public bool RestWeight(out string msg)
        {
            if (this.ElectronicScaleDevice == null)
            {
                msg = "设备尚未初始化".Localize();
                return false;
            }

            bool flag = this.ElectronicScaleDevice.RestWeight(out msg);
            if (flag)
            {
                lock (this.StableWeightObj)
                {
                    // Later callbacks without their own net weight then get NetWeight 0.
                    this.ScaleNetWeight = 0M;
                }
            }

            return flag;
        }

        public ElectronicScaleCallBackResult GetCurrElectronicScale()
        {
            // Never returns null. Before the first callback, callers get an empty result.
            return this.CurrentResult ?? new ElectronicScaleCallBackResult();
        }

        /// <summary>
        /// 获取重量
        /// </summary>
        public bool TryGetStableWeight(out decimal stableWeight, out string msg,
            string productBaseUnit = null, int timeout = 3)
        {
            stableWeight = 0m;
            // A reading that is already stable skips the wait and goes straight to the range
            // checks.
            var realResult = this.GetCurrElectronicScale();
            decimal tmpWeight = realResult.Weight;
            msg = "";
            if (!realResult.IsStable)
            {
                // Polls every 50 ms. The loop ends only once a reading is stable; how the wait
                // stops at the timeout is up to LockForWPF.
                WaitingWorkerThread.LockForWPF("正在获取重量...".Localize(), () =>
                  {
                      while (!this.GetCurrElectronicScale().IsStable)
                      {
                          Thread.Sleep(50);
                      }
                      return true;
                  }, timeout);
                // Re-read after the wait whatever its outcome, since the callback may have
                // replaced CurrentResult.
                var resultStable = this.GetCurrElectronicScale();
                tmpWeight = resultStable.Weight;

                // A stable positive reading returns at once; a reading still unstable fails;
                // otherwise the checks below run on the last weight read.
                if (resultStable.IsStable && tmpWeight > 0)
                {
                    stableWeight = ConversionHelper.GetConversionQty(tmpWeight, productBaseUnit);
                    return true;
                }
                if (!resultStable.IsStable)
                {
                    msg = "尚未获取到重量".Localize();
                    return false;
                }
            }
            #region 判断重量异常
            // Reached by readings that were stable at once, or became stable at zero or below.
            // Example: -0.010 fails here, 0.0005 fails the next check, and 0.350 passes both.
            if (tmpWeight < 0)
            {
                msg = "当前重量异常，请先置零！".Localize();
                return false;
            }

            if (tmpWeight < 0.001m)
            {
                msg = "当前重量未发生变化，请确认！".Localize();
                return false;
            }
            #endregion

            // The raw weight is converted by ConversionHelper using the product's base unit; a
            // null unit is passed through unchanged.
            stableWeight = ConversionHelper.GetConversionQty(tmpWeight, productBaseUnit);

            return true;
        }


        /// <summary>
        /// 释放电子秤
        /// </summary>
        public void Dispose()
        {
            // Setting the count to 10, above the retry limit of 3, and raising the flag make the
            // retry loop exit at its next check.
            this.isDisposed = true;
            this.retryThread_Count = 10;
            if (this.ElectronicScaleDevice != null)
            {
                this.ElectronicScaleDevice.Dispose();
            }

            this.IsConnected = false;
        }


        public void RetryThreadConnect()
        {
            // Clears the flag so the retry thread can run again after Dispose. While an earlier
            // thread is still alive, no second one starts.
            this.isDisposed = false;
            if (this.threadPlu != null && this.threadPlu.IsAlive)
            {
                return;
            }

            this.threadPlu = new Thread(delegate ()
            {
                try
                {
                    const int maxCount = 3;
                    // Each new thread starts with a fresh failure count.
                    this.retryThread_Count = 0;

                    while (this.retryThread_Count < maxCount && !this.isDisposed)
                    {
                        try
                        {
                            // Checks every 3.3 s. More than 3000 ms without a callback counts as a
                            // lost connection. Example: a last callback at tick 10000 checked at
                            // 13500 gives 3500, so the device is rebuilt and reconnected.
                            Thread.Sleep(3300);
                            if (this.isDisposed)
                            {
                                break;
                            }
                            if (this.lastTicketCount > 0 && Environment.TickCount - this.lastTicketCount > 3000)
                            {
                                this.CurrentResult = new ElectronicScaleCallBackResult();
                                this.IsConnected = false;
                                this.InitElectronicScaleDevice();
                                if (this.ElectronicScaleDevice == null)
                                {
                                    // With no configured device there is nothing to retry, so the
                                    // thread ends.
                                    break;
                                }

                                string message;
                                if (!this.ElectronicScaleDevice.Connect(this.SetResult, out message))
                                {
                                    // Failures count up and the loop ends after three in a row; a
                                    // successful reconnect resets the count.
                                    this.retryThread_Count++;
                                    LoggerFactory.GetLogger().DebugFormatAsync(
                                        "ScaleConnnect-RetryThreadConnect-FailCount={0}, message={1}", this.retryThread_Count, message);

                                }
                                else
                                {
                                    this.retryThread_Count = 0;
                                }
                            }
                            else
                            {
                                // A recent callback proves the device is alive, so the failure
                                // count resets.
                                this.retryThread_Count = 0;
                            }
                        }
                        catch (Exception ex)
                        {
                            // An exception counts as a failed attempt, just like a refused
                            // connect.
                            this.retryThread_Count++;

                            LoggerFactory.GetLogger().DebugAsync(
                                "ScaleConnnect-RetryThreadConnect-Catch-FailCount=" + this.retryThread_Count, ex);
                        }
                    }
                }
                catch { }

            });

            // As a background thread it does not keep the process running at shutdown.
            this.threadPlu.IsBackground = true;
            this.threadPlu.Start();
        }
    }
}
