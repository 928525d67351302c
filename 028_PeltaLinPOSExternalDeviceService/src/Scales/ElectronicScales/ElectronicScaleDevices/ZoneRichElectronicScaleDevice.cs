/*
 * Drives a scale through ZQEBSDK.dll, polling it every 250 ms and turning the weight text and
 * status bits into an ElectronicScaleCallBackResult. Initialize must run before Connect, which
 * passes the port name in a StringBuilder together with the baud rate and, once EB_Connect
 * succeeds, starts one timer under a lock. GetWeight calls EB_GetWeight2 on each tick and always
 * hands a result to the callback, marking it successful only when the text parses. Dispose stops
 * the timer under the same lock and disconnects. RestWeight and SetNetWeight send single zero and
 * tare commands.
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
    public class ZoneRichElectronicScaleDevice : IElectronicScale
    {
        public delegate void OnCallBack(string sResult, Action<ElectronicScaleCallBackResult> callBack);

        public static ZoneRichElectronicScaleDevice.OnCallBack OnOPOModule;

        #region 变量

        private ElectronicScaleDeviceSettings deviceSettings;

        private System.Timers.Timer monitorTimer;

        private bool isDisposed = false;

        #endregion

        public ZoneRichElectronicScaleDevice()
        {
        }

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

                StringBuilder postr = new StringBuilder();
                postr.Append(deviceSettings.ComPort);

                // EB_Connect returns true on success. A false return reports a connection failure
                // and starts no timer.
                if (DLL.EB_Connect(postr, deviceSettings.BaudRate))
                {
                    // syncstate is static, so timer creation and teardown are serialized across
                    // every instance of this class; an existing timer keeps its first callback.
                    lock (syncstate)
                    {
                        if (monitorTimer == null)
                        {
                            monitorTimer = new Timer(250);                            
                            monitorTimer.AutoReset = true;
                            monitorTimer.Elapsed += (sender, e) => GetWeight(callBack);
                            monitorTimer.Start();
                        }
                    }

                    return true;
                }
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
                // Teardown runs only when the library file is present; otherwise nothing is
                // stopped and isDisposed stays false.
                if (HasDLL(out message))
                {
                    lock (syncstate)
                    {
                        if (monitorTimer != null)
                        {
                            monitorTimer.Stop();
                            monitorTimer.Dispose();
                            monitorTimer = null;
                        }
                    }
                    // Disconnect comes after the timer is stopped, so no new poll is scheduled
                    // against a closed connection.
                    DLL.EB_Disconnect();
                    isDisposed = true;
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
            }
        }

        private void GetWeight(Action<ElectronicScaleCallBackResult> callBack)
        {
            try
            {               
                StringBuilder weghtresult = new StringBuilder(100);
                var result = new ElectronicScaleCallBackResult();
                decimal weight = 0;

                // Passes null for the tare buffer so only the weight text is filled. The returned
                // int is used as a bit field of status flags.
                int lStatus = DLL.EB_GetWeight2(weghtresult, null);

                // Uppercases the text and removes "KG" before parsing, so "1.250kg" becomes 1.250.
                // Status bits are applied only when parsing succeeds.
                if (decimal.TryParse(weghtresult.ToString().ToUpper().Replace("KG", ""), out weight))
                {
                    result.IsSuccess = true;
                    // Bit 0x08 marks stable and bit 0x20 marks net; a status of 0x28 sets both.
                    result.IsStable = (lStatus & 0x08) == 0x08;
                    result.IsNetWeight = (lStatus & 0x20) == 0x20;
                    result.Weight = weight;
                }
                // The callback runs on every tick, even when parsing failed, and then receives
                // IsSuccess false with default values.
                if (callBack != null)
                {
                    callBack(result);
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

                // The Boolean results of EB_SetZero here and EB_SetNetWeight below are not
                // checked; true means only that the library exists and the call did not throw.
                DLL.EB_SetZero();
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

                DLL.EB_SetNetWeight();
                return true;
            }
            catch (Exception ex)
            {
                message = ex.Message;
                return false;
            }
        }

        #region Utils

        private bool HasDLL(out string message)
        {
            if (!DeviceSDKHelper.HasFile("ZQEBSDK.dll"))
            {
                message = "未配置称的调用库！";
                return false;
            }
            message = "";
            return true;
        }

        /// <summary>
        /// Shared by all instances to guard creation and disposal of monitorTimer in Connect and
        /// Dispose.
        /// </summary>
        private static object syncstate = new object();
        #endregion
        #region 静态链接库
        [Serializable]
        class DLL
        {
            public const string DllPath = "ZQEBSDK.dll";

            [DllImport("ZQEBSDK.dll", EntryPoint = "EB_Connect")]
            public static extern bool EB_Connect(StringBuilder strPort, int nBaudrate);

            [DllImport("ZQEBSDK.dll", EntryPoint = "EB_Disconnect")]
            public static extern bool EB_Disconnect();

            [DllImport("ZQEBSDK.dll", EntryPoint = "EB_GetWeight")]
            public static extern int EB_GetWeight(StringBuilder pstrWeight, StringBuilder pstrTare);

            [DllImport("ZQEBSDK.dll", EntryPoint = "EB_GetWeight2")]
            public static extern int EB_GetWeight2(StringBuilder pstrWeight, StringBuilder pstrTare);

            [DllImport("ZQEBSDK.dll", EntryPoint = "EB_SetZero")]
            public static extern bool EB_SetZero();

            [DllImport("ZQEBSDK.dll", EntryPoint = "EB_SetNetWeight")]
            public static extern bool EB_SetNetWeight();
        }
        #endregion
    }
}
