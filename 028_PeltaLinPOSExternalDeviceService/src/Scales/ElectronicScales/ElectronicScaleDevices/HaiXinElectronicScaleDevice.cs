/*
 * Drives a HaiXin scale through ScalesSDK.dll. Connect checks that the library file is present,
 * opens the SDK with "port:baud", and on success starts a 250 ms timer. Each tick runs GetWeight,
 * which asks the SDK for a comma-separated result, maps fields 0, 1 and 4 to the net flag, stable
 * flag and weight, and invokes the callback. RestWeight and SetNetWeight forward zero and tare
 * calls. Dispose stops the timer and then closes the SDK.
 */
using PeltaLin.Infrastructure.Data.Log;
using System;
using System.Runtime.InteropServices;
using System.Text;
using System.Timers;

namespace PeltaLin.POSExternalDeviceServiceFramework.Scales.ElectronicScales.ElectronicScaleDevices
{
    [Serializable]
    public class HaiXinElectronicScaleDevice : IElectronicScale
    {
        public static OnCallBack OnOPOModule;


        [Serializable]
        private class DLL
        {
            public const string DllPath = "ScalesSDK.dll";

            [DllImport(DllPath)]
            public extern static int OPO_SetModuleCallBack(OnCallBack OnOPOMoudle);

            [DllImport(DllPath)]
            public extern static int OPO_SetAutoMode();

            [DllImport(DllPath)]
            public extern static int OPO_Open(string sConnect);

            [DllImport(DllPath)]
            public extern static int OPO_Close();

            [DllImport(DllPath)]
            public extern static int OPO_GetResult(StringBuilder sWeight);
            [DllImport(DllPath)]
            public extern static int OPO_AngleGetResult(StringBuilder sWeight);

            [DllImport(DllPath)]
            public extern static int OPO_SendFre(int Value);

            [DllImport(DllPath)]
            public extern static int OPO_Zero();

            [DllImport(DllPath)]
            public extern static int OPO_Tare();

            [DllImport(DllPath)]
            public extern static int OPO_PreTare(int Value);

            [DllImport(DllPath)]
            public extern static int OPO_SetUnit(int Value);

            [DllImport(DllPath)]
            public extern static int OPO_PowOnZero();
        }


        /// <summary>
        /// The signature the SDK expects for a module callback: a result string and its length.
        /// </summary>
        public delegate void OnCallBack(String sResult, int sResultLength);


        private ElectronicScaleDeviceSettings deviceSettings;
        private Timer monitorTimer;
        /// <summary>
        /// Set only after OPO_Close has run, so a Dispose that found no library can be retried.
        /// </summary>
        private bool isDisposed = false;

        public HaiXinElectronicScaleDevice()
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
                // For example, port COM3 at 9600 baud gives the string "COM3:9600".
                int ret = DLL.OPO_Open(deviceSettings.ComPort + ":" + deviceSettings.BaudRate);//OPOport为连接的端口号，vbBond为连接的速率 否则OPO_OPEN连接失败
                // A second Connect while the timer exists takes the else branch and returns the
                // failure message, even when OPO_Open returned 1.
                if (ret == 1 && monitorTimer == null)//初始化成功
                {
                    monitorTimer = new Timer(250);
                    monitorTimer.AutoReset = true;
                    monitorTimer.Elapsed += (object sender, ElapsedEventArgs e) =>
                    {
                        GetWeight(callBack);
                    };
                    monitorTimer.Start();
                    return true;
                }
                else
                {
                    message = "连秤失败";
                    return false;
                }
            }
            catch (Exception ex)
            {
                message = ex.Message;
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// Dispose stops and releases the polling timer, then closes the SDK port.
        /// </summary>
        public void Dispose()
        {
            try
            {
                if (isDisposed)
                    return;
                if (monitorTimer != null)
                {
                    monitorTimer.Stop();
                    monitorTimer.Dispose();
                    monitorTimer = null;
                }
                string message;
                // If the library file is missing, OPO_Close is skipped and isDisposed stays false.
                if (HasDLL(out message))
                {
                    DLL.OPO_Close();
                    isDisposed = true;
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
            }
        }
        /// <summary>
        /// The timer is not turned off here, so each tick calls the SDK independently of the last.
        /// Errors are only logged.
        /// </summary>
        private void GetWeight(Action<ElectronicScaleCallBackResult> callBack)
        {
            try
            {
                // The StringBuilder is given an explicit capacity large enough for a full reply.
                StringBuilder value = new StringBuilder(1024);  //传输缓冲
                var ret = DLL.OPO_GetResult(value);      //读取结果
                String weight = value.ToString();
                // A reading is used only when the SDK returns 1 and the text contains a comma.
                if (ret == 1 && !string.IsNullOrEmpty(weight) && weight.Contains(","))
                {
                    string[] stemps = weight.Split(new char[] { ',' });
                    ElectronicScaleCallBackResult result = new ElectronicScaleCallBackResult();
                    // Replies with fewer than six fields are dropped without a callback.
                    if (stemps.Length < 6)
                        return;
                    result.IsSuccess = true;
                    // A first field other than "N" or "T", or a second field other than "S",
                    // leaves that flag as the new result object holds it. For example, the fields
                    // T, S, x, x, 0.500, x give a net, stable reading of 0.500.
                    if (stemps[0] == "N")
                        result.IsNetWeight = false;
                    else if (stemps[0] == "T")
                        result.IsNetWeight = true;

                    if (stemps[1] == "S")
                        result.IsStable = true;

                    // If field 4 fails to parse, the callback still fires, with Weight unset.
                    if (decimal.TryParse(stemps[4], out var w))
                    {
                        result.Weight = w;
                    }
                    callBack?.Invoke(result);
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
            }
        }

        /// <summary>
        /// OPO_Zero's return value is ignored, so true means only that the call did not throw.
        /// </summary>
        public bool RestWeight(out string message)
        {
            try
            {
                if (!HasDLL(out message))
                    return false;
                DLL.OPO_Zero();
                return true;
            }
            catch (Exception ex)
            {
                message = ex.Message;
                return false;
            }

        }

        /// <summary>
        /// OPO_Tare's return value is ignored in the same way.
        /// </summary>
        public bool SetNetWeight(out string message)
        {
            try
            {
                if (!HasDLL(out message))
                    return false;
                DLL.OPO_Tare();
                return true;
            }
            catch (Exception ex)
            {
                message = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Checks for ScalesSDK.dll through DeviceSDKHelper. On success the message is set to
        /// empty.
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
