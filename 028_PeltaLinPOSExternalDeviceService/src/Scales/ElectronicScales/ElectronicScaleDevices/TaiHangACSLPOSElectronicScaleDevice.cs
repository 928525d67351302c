/*
 * Drives a scale through PosWeighInterface.dll, passing a zero window handle to every call and
 * reading the weight from fixed positions in a text. Initialize must run before Connect, which
 * opens the configured port by name and starts a 500 ms timer that calls GetWeight with the
 * caller's callback. GetWeight reads flag characters and a five-character magnitude from the
 * string and passes the parsed result on. The port opened last is remembered in currentComPort.
 * RestWeight and SetNetWeight send zero and tare commands, and Dispose stops the timer and closes
 * the port.
 */
using PeltaLin.Infrastructure.Data.Log;
using System;
using System.Runtime.InteropServices;
using System.Timers;

namespace PeltaLin.POSExternalDeviceServiceFramework.Scales.ElectronicScales.ElectronicScaleDevices
{
    [Serializable]
    public class TaiHangACSLPOSElectronicScaleDevice : IElectronicScale
    {
        #region 变量

        private ElectronicScaleDeviceSettings deviceSettings;

        private System.Timers.Timer monitorTimer;

        private string currentComPort;

        private bool isDisposed = false;

        #endregion

        #region DLL import
        /// <summary>
        /// Every import takes an IntPtr handle, and this class always passes IntPtr.Zero. The
        /// commands return a marshalled Boolean, and CurWeight returns a string.
        /// </summary>
        [Serializable]
        class DLL
        {
            public const string DllPath = "PosWeighInterface.dll";
            
            [DllImport("PosWeighInterface.dll", EntryPoint = "OpenCom",
              CharSet = CharSet.Ansi,
              CallingConvention = CallingConvention.StdCall)]
            public static extern Boolean OpenCom(IntPtr apphandle, String port);
            
            [DllImport("PosWeighInterface.dll", EntryPoint = "CloseCom",
             CharSet = CharSet.Ansi,
             CallingConvention = CallingConvention.StdCall,
             ThrowOnUnmappableChar = true)]
            public static extern Boolean CloseCom(IntPtr apphandle);

            [DllImport("PosWeighInterface.dll", EntryPoint = "SetTare",
              CharSet = CharSet.Ansi,
             CallingConvention = CallingConvention.StdCall)]
            public static extern Boolean SetTare(IntPtr apphandle);

            [DllImport("PosWeighInterface.dll", EntryPoint = "SetZeno",
             CharSet = CharSet.Ansi,
             CallingConvention = CallingConvention.StdCall)]
            public static extern Boolean SetZeno(IntPtr apphandle);

            [DllImport("PosWeighInterface.dll", EntryPoint = "CurWeight",
             CharSet = CharSet.Ansi,
             CallingConvention = CallingConvention.StdCall)]
            public static extern String CurWeight(IntPtr apphandle);
        }
        #endregion

        public TaiHangACSLPOSElectronicScaleDevice()
        {
        }

        public bool Connect(Action<ElectronicScaleCallBackResult> callBack, out string message)
        {
            try
            {
                if (!HasDLL(out message))
                    return false;

                // A repeated Connect for the same non-empty port returns true at once; a different
                // port is opened again.
                if (currentComPort == deviceSettings.ComPort && !string.IsNullOrEmpty(currentComPort))
                    return true;

                // Only a true return from OpenCom records the port and starts polling; an existing
                // timer keeps its first callback.
                if (DLL.OpenCom(IntPtr.Zero, deviceSettings.ComPort))
                {
                    currentComPort = deviceSettings.ComPort;
                    if (monitorTimer == null)
                    {
                        monitorTimer = new Timer(500);

                        monitorTimer.AutoReset = true;
                        monitorTimer.Elapsed += (sender, e) => GetWeight(callBack);
                        monitorTimer.Start();
                    }
                    return true;
                }
                message = "打开串口失败，请检查！";
                return false;
            }
            catch (Exception ex)
            {
                message = ex.Message;
                return false;
            }
        }

        private void GetWeight(Action<ElectronicScaleCallBackResult> callBack)
        {
            try
            {
                string getWeight = DLL.CurWeight(IntPtr.Zero);
                // The text must be longer than 10 characters so that indexes 0 through 8, used
                // below, exist. Shorter or empty text ends the tick without a callback.
                if (!string.IsNullOrEmpty(getWeight) && getWeight.Length > 10)
                {
                    var result = new ElectronicScaleCallBackResult();
                    result.IsSuccess = true;
                    // Character 0 equal to '1' means stable, character 2 equal to '1' means net,
                    // and a '-' at character 3 makes the weight negative.
                    if (getWeight[0] == '1')
                        result.IsStable = true;
                    if (getWeight[2] == '1')
                        result.IsNetWeight = true;

                    // Takes five characters from index 4 as the magnitude. For example, '-' at
                    // index 3 and "01.25" at indexes 4 to 8 give -1.25.
                    string sweight = getWeight.Substring(4, 5);
                    decimal weight=0;
                    // If parsing fails, Weight keeps its default and the callback still receives a
                    // result with IsSuccess true.
                    if (decimal.TryParse(sweight, out weight))
                    {
                        if (getWeight[3] == '-')
                            result.Weight = -weight;
                        else
                            result.Weight = weight;
                    }
                    callBack?.Invoke(result);
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
            }
        }

        public void Dispose()
        {
            if (isDisposed)
                return;

            // The port is closed, and isDisposed set, only when a timer exists. The timer is
            // closed first so that no new poll is scheduled after CloseCom.
            if (monitorTimer != null)
            {
                monitorTimer.Close();
                monitorTimer.Dispose();
                monitorTimer = null;
                TaiHangACSLPOSElectronicScaleDevice.DLL.CloseCom(IntPtr.Zero);
                isDisposed = true;
            }
        }

        public void Initialize(ElectronicScaleDeviceSettings deviceSettings)
        {
            this.deviceSettings = deviceSettings;
        }

        public bool RestWeight(out string message)
        {
            try
            {
                if (!HasDLL(out message))
                    return false;

                // The Boolean results of SetZeno here and SetTare below are not checked; true
                // means only that the library exists and the call did not throw.
                DLL.SetZeno(IntPtr.Zero);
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

                DLL.SetTare(IntPtr.Zero);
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
        /// message when PosWeighInterface.dll is missing and an empty one otherwise.
        /// </summary>
        private bool HasDLL(out string message)
        {
            if (!DeviceSDKHelper.HasFile("PosWeighInterface.dll"))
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
