/*
 * Drives a serial electronic scale through the native LabelPSeries.dll. Initialize must supply the
 * settings before Connect. Connect checks for the DLL file, takes the port number from the COM
 * port name, loads the library, opens the port and starts a 250 ms timer. Each timer tick reads
 * the weight, parses the reading and passes it to the caller's callback. RestWeight and
 * SetNetWeight send zero and tare commands, and Dispose frees the library and stops the timer.
 */
using System;
using System.Linq;
using Newtonsoft.Json;
using System.Printing;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Timers;
using PeltaLin.Infrastructure.Data.Log;

using Timer = System.Timers.Timer;

namespace PeltaLin.POSExternalDeviceServiceFramework.Scales.ElectronicScales.ElectronicScaleDevices
{
    [Serializable]
    class TScaleL_YSeriesElectronicScaleDevice : IElectronicScale
    {
        /// <summary>
        /// Set only by Initialize and read by Connect; if it is null, Connect's catch turns the
        /// resulting exception into its message.
        /// </summary>
        private ElectronicScaleDeviceSettings deviceSettings;
        /// <summary>
        /// Created once; a later Connect call keeps the existing timer and its first callback.
        /// </summary>
        private Timer monitorTimer;
        private IntPtr hModule;
        private bool isDisposed = false;
        [Serializable]
        private class DLL
        {
            public const string DllPath = "LabelPSeries.dll";

            [DllImport("Kernel32.dll", EntryPoint = "LoadLibrary", SetLastError = true)]
            public extern static IntPtr Load_library(string strName);

            [DllImport("Kernel32.dll", EntryPoint = "FreeLibrary")]
            public static extern IntPtr Free_library(IntPtr hModule);

            [DllImport(DllPath)]
            public static extern int SendZero();

            [DllImport(DllPath)]
            public static extern int sendPort(int Port = 1, int Buadrate = 9600);

            [DllImport(DllPath)]
            public static extern int GetPointNum();

            [DllImport(DllPath)]
            public static extern string SendTare();

            [DllImport(DllPath)]
            public static extern string ReadWeight();
            [DllImport(DllPath)]
            public static extern int SetTare(float taredWeight);

            [DllImport(DllPath)]
            public static extern string getVersion();

            [DllImport(DllPath)]
            public static extern int SetTheModel(int Model);

            [DllImport(DllPath)]
            public static extern int setMainUnitDeci(int num);

            [DllImport(DllPath)]
            public static extern int setFdnPtr(int First);

            [DllImport(DllPath)]
            public static extern int setFdnPtr2(int First);

            [DllImport(DllPath)]
            public static extern int setZeroPoint();

            [DllImport(DllPath)]
            public static extern int setCalibration(float weight);

            [DllImport(DllPath)]
            public static extern int setZeroTrackPtr(int num);

            [DllImport(DllPath)]
            public static extern int setManualZeroRangePtr(int num);

            [DllImport(DllPath)]
            public static extern int setAutoZeroRangePtr(int num);

            [DllImport(DllPath)]
            public static extern int GetSet();

            [DllImport(DllPath)]
            public static extern int setMaxRange(int number);

            [DllImport(DllPath)]
            public static extern int setFirstRange(int number);

            [DllImport(DllPath)]
            public static extern int OpenCashBox(int model = 0);
        }

        public TScaleL_YSeriesElectronicScaleDevice()
        {
        }

        public bool Connect(Action<ElectronicScaleCallBackResult> callBack, out string message)
        {
            try
            {
                if (!this.HasDLL(out message))
                {
                    return false;
                }

                // The trailing digits of ComPort are parsed, so "COM3" gives port 3 and
                // "COM12" gives port 12.
                var port = 1;

                // A name with no trailing digits, such as "COM", gives an empty string that fails
                // to parse.
                if (!int.TryParse(new string(deviceSettings.ComPort.Reverse().TakeWhile(char.IsDigit).Reverse().ToArray()), out port))
                {
                    message = "电子秤串口配置错误！";
                    return false;
                }

                // The handle is kept so that Dispose can release the library.
                this.hModule = DLL.Load_library("LabelPSeries.dll");
                if (this.hModule == IntPtr.Zero)
                {
                    message = "获取电子秤接口错误！";
                    return false;
                }

                // Opens the port with the parsed number and the configured baud rate.
                DLL.sendPort(port, this.deviceSettings.BaudRate);

                if (monitorTimer == null)
                {
                    // AutoReset makes the timer fire every 250 ms, and with no synchronizing
                    // object Elapsed runs on thread-pool threads, so the callback is not called on
                    // the UI thread.
                    monitorTimer = new Timer(250);
                    monitorTimer.AutoReset = true;
                    monitorTimer.Elapsed += (sender, e) =>
                    {
                        this.GetWeight(callBack);
                    };
                    monitorTimer.Start();
                }

                return true;
            }
            catch (Exception ex)
            {
                message = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Reads one reading from the scale; for "ST,NT,-0.500kg" the part from index 6 is
        /// "-0.500kg", the sign is '-', and dropping it and the last two characters leaves "0.500",
        /// so Weight is -0.500, stable and net.
        /// </summary>
        private void GetWeight(Action<ElectronicScaleCallBackResult> callBack)
        {
            try
            {
                var weight = DLL.ReadWeight();

                // Empty readings and readings of ten characters or fewer are dropped without
                // calling back.
                if (!string.IsNullOrEmpty(weight) && weight.Length > 10)
                {
                    ElectronicScaleCallBackResult result = new ElectronicScaleCallBackResult();
                    result.IsSuccess = true;
                    if (weight.Contains("ST"))
                    {
                        result.IsStable = true;
                    }
                    if (weight.Contains("NT"))
                    {
                        result.IsNetWeight = true;
                    }

                    var weightTemp = weight.Substring(6);

                    var weight1 = weightTemp.Substring(1, weightTemp.Length - 3);

                    decimal weightDecimal = 0;
                    // If the number does not parse, Weight is left unset but IsSuccess stays true
                    // and the callback still fires.
                    if (decimal.TryParse(weight1, out weightDecimal))
                    {
                        if (weightTemp[0] == '-')
                        {
                            result.Weight = 0 - weightDecimal;
                        }
                        else
                        {
                            result.Weight = weightDecimal;
                        }
                    }

                    callBack?.Invoke(result);
                }
            }
            catch (Exception ex)
            {
                // Errors are only logged, so the timer keeps polling.
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
            }
        }

        /// <summary>
        /// Frees the library, then closes and drops the timer; the disposed flag is set within the
        /// timer branch, and once it is set later calls return at once.
        /// </summary>
        public void Dispose()
        {
            if (this.isDisposed) return;

            var hModule = this.hModule;

            DLL.Free_library(hModule);

            if (this.monitorTimer != null)
            {
                this.monitorTimer.Close();
                this.monitorTimer.Dispose();
                this.monitorTimer = null;

                this.isDisposed = true;
            }
        }

        public void Initialize(ElectronicScaleDeviceSettings deviceSettings)
        {
            this.deviceSettings = deviceSettings;
        }

        /// <summary>
        /// Checks for the DLL file, then sends the zero command; the native return value is not
        /// inspected, so true means only that nothing threw.
        /// </summary>
        public bool RestWeight(out string message)
        {
            try
            {
                if (!this.HasDLL(out message))
                {
                    return false;
                }
                DLL.SendZero();
                return true;
            }
            catch (Exception exp)
            {
                message = exp.Message;
                return false;
            }
        }

        /// <summary>
        /// Sends the tare command the same way; the string the native call returns is ignored.
        /// </summary>
        public bool SetNetWeight(out string message)
        {
            try
            {
                if (!this.HasDLL(out message))
                {
                    return false;
                }
                DLL.SendTare();
                return true;
            }
            catch (Exception exp)
            {
                message = exp.Message;
                return false;
            }
        }

        /// <summary>
        /// Assigns the message on both paths, so callers can always read it; it is empty on
        /// success.
        /// </summary>
        private bool HasDLL(out string message)
        {
            if (!DeviceSDKHelper.HasFile(DLL.DllPath))
            {
                message = "未配置称的调用库！";
                return false;
            }
            message = "";
            return true;
        }
    }
}
