/*
 * Drives a scale through ScalesSDK.dll by opening it on a serial port and polling it every 250 ms,
 * turning each comma-separated result string into an ElectronicScaleCallBackResult. Initialize
 * must run before Connect, which builds the connect string from the stored settings, opens the
 * device and starts a single timer that calls the one-argument GetWeight with the caller's
 * callback. OnOPBoxCallBack is a second entry point that runs the same read and parse for a given
 * callback. RestWeight and SetNetWeight send zero and tare commands, and Dispose stops the timer
 * and closes the device.
 */
using PeltaLin.Infrastructure.Data.Log;
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Timers;

namespace PeltaLin.POSExternalDeviceServiceFramework.Scales.ElectronicScales.ElectronicScaleDevices
{   
    [Serializable]
    public class OnePlusOneElectronicScaleDevice : IElectronicScale
    {
        public delegate void OnCallBack(string sResult, Action<ElectronicScaleCallBackResult> callBack);

        public static OnePlusOneElectronicScaleDevice.OnCallBack OnOPOModule;

        #region 变量

        private ElectronicScaleDeviceSettings deviceSettings;

        private System.Timers.Timer monitorTimer;

        private bool isDisposed = false;

        #endregion
        #region 链接库
        [Serializable]
        class DLL
        {
            public const string DllPath = "ScalesSDK.dll";

            [DllImport("ScalesSDK.dll", EntryPoint = "OPO_SetModuleCallBack")]
            public static extern int OPO_SetModuleCallBack(OnePlusOneElectronicScaleDevice.OnCallBack OnOPOMoudle);

            [DllImport("ScalesSDK.dll", EntryPoint = "OPO_SetAutoMode")]
            public static extern int OPO_SetAutoMode();

            [DllImport("ScalesSDK.dll", EntryPoint = "OPO_Open")]
            public static extern int OPO_Open(String sConnect);

            [DllImport("ScalesSDK.dll", EntryPoint = "OPO_Close")]
            public static extern int OPO_Close();

            [DllImport("ScalesSDK.dll", EntryPoint = "OPO_GetResult")]
            public static extern int OPO_GetResult(StringBuilder sWeight);

            [DllImport("ScalesSDK.dll", EntryPoint = "OPO_AngleGetResult")]
            public static extern int OPO_AngleGetResult(StringBuilder sWeight);

            [DllImport("ScalesSDK.dll", EntryPoint = "OPO_SendFre")]
            public static extern int OPO_SendFre(int Value);

            [DllImport("ScalesSDK.dll", EntryPoint = "OPO_Zero")]
            public static extern int OPO_Zero();

            [DllImport("ScalesSDK.dll", EntryPoint = "OPO_Tare")]
            public static extern int OPO_Tare();

            [DllImport("ScalesSDK.dll", EntryPoint = "OPO_PreTare")]
            public static extern int OPO_PreTare(int Value);

            [DllImport("ScalesSDK.dll", EntryPoint = "OPO_SetUnit")]
            public static extern int OPO_SetUnit(int Value);
        }
        #endregion

        public OnePlusOneElectronicScaleDevice()
        {
        }

        #region 数据获取
        /// <summary>
        /// Routes a module callback into the two-argument GetWeight, so the reading delivered to
        /// callBack comes from a fresh OPO_GetResult poll.
        /// </summary>
        public void OnOPBoxCallBack(string sCallBack, Action<ElectronicScaleCallBackResult> callBack)
        {
            GetWeight(callBack, sCallBack);
        }

        private void GetWeight(Action<ElectronicScaleCallBackResult> callBack)
        {
            try
            {
                // OPO_GetResult writes into this 100-character buffer. A usable reading needs a
                // nonzero return and at least one comma; otherwise the tick ends without a
                // callback.
                StringBuilder weghtresult = new StringBuilder(100);
                if (DLL.OPO_GetResult(weghtresult) != 0 && weghtresult.ToString().Contains(","))
                {
                    string[] getResults = weghtresult.ToString().Split(',');
                    ElectronicScaleCallBackResult result = new ElectronicScaleCallBackResult();

                    // With fewer than six fields the tick ends without a callback, because the
                    // flags sit at indexes 0 and 1 and the weight at index 4.
                    if (getResults.Length < 6)
                        return;

                    result.IsSuccess = true;
                    // Field 0 "N" clears IsNetWeight and "T" sets it; any other value leaves the
                    // default. For example, "T,S,a,b,0.500,c" yields a net, stable reading of
                    // 0.500.
                    if (getResults[0] == "N")
                        result.IsNetWeight = false;
                    else if (getResults[0] == "T")
                        result.IsNetWeight = true;
                    if (getResults[1] == "S") // 当前重量是否为静态重量
                        result.IsStable = true;
                    decimal weight = 0;
                    // If field 4 does not parse, Weight keeps its default while IsSuccess is
                    // already true, and the callback still runs.
                    if (decimal.TryParse(getResults[4], out weight))
                    {
                        result.Weight = weight;
                    }
                    if (callBack != null)
                    {
                        callBack(result);
                    }
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
            }
        }

        /// <summary>
        /// Repeats the timer overload step for step: the same OPO_GetResult read, the same comma
        /// and six-field checks, and the same field positions.
        /// </summary>
        private void GetWeight(Action<ElectronicScaleCallBackResult> callBack, string strWeight)
        {
            try
            {
                StringBuilder weghtresult = new StringBuilder(100);
                if (DLL.OPO_GetResult(weghtresult) != 0 && weghtresult.ToString().Contains(","))
                {
                    string[] getResults = weghtresult.ToString().Split(',');
                    ElectronicScaleCallBackResult result = new ElectronicScaleCallBackResult();

                    if (getResults.Length < 6)
                        return;

                    result.IsSuccess = true;
                    if (getResults[0] == "N")
                        result.IsNetWeight = false;
                    else if (getResults[0] == "T")
                        result.IsNetWeight = true;
                    if (getResults[1] == "S") // 当前重量是否为静态重量
                        result.IsStable = true;
                    decimal weight = 0;
                    if (decimal.TryParse(getResults[4], out weight))
                    {
                        result.Weight = weight;
                    }
                    if (callBack != null)
                    {
                        callBack(result);
                    }
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
            }
        }
        #endregion

        public void Initialize(ElectronicScaleDeviceSettings deviceSettings)
        {
            this.deviceSettings = deviceSettings;
        }

        public bool Connect(Action<ElectronicScaleCallBackResult> callBack, out string message)
        {
            try
            {
                if (!HasDLL(out message))
                    return false;

                // The connect string joins port and baud rate with a colon, so COM3 at 9600 gives
                // "COM3:9600", and any nonzero return counts as opened. If Initialize has not run,
                // deviceSettings is null, the catch logs the exception and Connect returns false.
                if (DLL.OPO_Open(this.deviceSettings.ComPort + ":" + this.deviceSettings.BaudRate) != 0)
                {
                    // An existing timer is kept, so a repeated Connect reopens the device but
                    // keeps delivering to the first callback.
                    if (monitorTimer == null)
                    {
                        monitorTimer = new Timer(250);

                        monitorTimer.AutoReset = true;
                        monitorTimer.Elapsed += (sender, e) => GetWeight(callBack);
                        monitorTimer.Start();
                    }

                    return true;
                }
                // A zero return from OPO_Open starts no timer and reports a connection failure.
                message = "连秤失败";
                return false;
            }
            catch (Exception ex)
            {
                message = ex.Message;
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                return false;
            }
        }

        public void Dispose()
        {
            try
            {
                if (isDisposed)
                    return;
                string message;
                // Teardown runs only when the library file is present. If it is missing, neither
                // the timer nor the device is touched and isDisposed stays false.
                if (HasDLL(out message))
                {
                    if (monitorTimer != null)
                    {
                        // The timer is stopped before OPO_Close so that no new poll is scheduled
                        // against a closed device.
                        monitorTimer.Stop();
                        monitorTimer.Dispose();
                        monitorTimer = null;
                    }
                    DLL.OPO_Close();
                    isDisposed = true;
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
            }
        }

        public bool RestWeight(out string message)
        {
            try
            {
                if (!HasDLL(out message))
                    return false;

                // The native result is not checked, so true means only that the library exists and
                // the call did not throw.
                DLL.OPO_Zero();
                return true;
            }
            catch (Exception ex)
            {
                message = ex.Message;
                return false;
            }
        }

        public bool SetNetWeight(out string message)
        {
            try
            {
                if (!HasDLL(out message))
                    return false;

                // The tare result is likewise not checked.
                DLL.OPO_Tare();
                return true;
            }
            catch (Exception ex)
            {
                message = ex.Message;
                return false;
            }
        }

        #region Utils

        /// <summary>
        /// Every public operation calls this before the native library. It sets a user-facing
        /// message when ScalesSDK.dll is missing and an empty one otherwise.
        /// </summary>
        private bool HasDLL(out string message)
        {
            if (!DeviceSDKHelper.HasFile("ScalesSDK.dll"))
            {
                message = "未配置称的调用库！";
                return false;
            }
            message = "";
            return true;
        }


        #endregion
    }
}
