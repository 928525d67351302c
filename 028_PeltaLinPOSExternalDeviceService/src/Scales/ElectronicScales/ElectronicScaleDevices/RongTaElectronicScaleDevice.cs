/*
 * Drives a scale through pcboxdllv1.dll and sends every native call through
 * ThreadManager.OnUiThread at background dispatcher priority. Initialize must supply the settings
 * before Connect, which turns the configured port name into a port number, opens it and starts a
 * 100 ms timer that calls GetWeight with the caller's callback. The port last opened is kept in
 * currentComPort, so a repeated Connect on the same port returns at once. GetWeight divides the
 * integer net weight by 1000, and Dispose stops the timer before closing the port.
 */
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Threading;
using System;
using System.Runtime.InteropServices;
using System.Timers;
using System.Windows.Threading;

namespace PeltaLin.POSExternalDeviceServiceFramework.Scales.ElectronicScales.ElectronicScaleDevices
{
    public class RongTaElectronicScaleDevice : IElectronicScale
    {
        #region 变量

        private ElectronicScaleDeviceSettings deviceSettings;

        private System.Timers.Timer monitorTimer;

        /// <summary>
        /// Set only after a successful open and compared with the configured port, so an already
        /// open port is not opened again.
        /// </summary>
        private string currentComPort;

        private bool isDisposed = false;

        #endregion

        #region DLL import
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        private class DLL
        {
            internal const String DllPath = "pcboxdllv1.dll";

            [DllImport("pcboxdllv1.dll", EntryPoint = "pcbox_InitAndOpenComm")]
            public static extern int pcbox_InitAndOpenComm(int comn);

            [DllImport("pcboxdllv1.dll", EntryPoint = "pcbox_CloseComm")]
            public static extern int pcbox_CloseComm();

            [DllImport("pcboxdllv1.dll", EntryPoint = "pcbox_tare")]
            public static extern void pcbox_tare();

            [DllImport("pcboxdllv1.dll", EntryPoint = "pcbox_zero")]
            public static extern void pcbox_zero();

            [DllImport("pcboxdllv1.dll", EntryPoint = "pcbox_GetWeight", SetLastError = true, CharSet = CharSet.Ansi, ExactSpelling = false, ThrowOnUnmappableChar = true)]
            public extern static int pcbox_GetWeight(ref int NetWeight, ref int TareWeight, ref int IsStable, ref int AtZero, ref int AtTare);
        }

        #endregion

        public RongTaElectronicScaleDevice()
        {
        }

        public bool Connect(Action<ElectronicScaleCallBackResult> callBack, out string message)
        {
            try
            {  
                if (!HasDLL(out message))
                    return false;

                // A repeated Connect for the same non-empty port returns true without touching the
                // device. A changed port falls through and is opened again, while the existing
                // timer and its first callback are kept.
                if (currentComPort == deviceSettings.ComPort && !string.IsNullOrEmpty(currentComPort))
                    return true;
                // Removes the "com" prefix after lowercasing, so "COM3" becomes "3" and then port
                // 3. A name that does not parse as an integer leaves result false.
                string portText = deviceSettings.ComPort.ToLower().Replace("com", "");
                int port;
                bool result = false;
                // The failure message is set in advance and cleared only when result is true.
                // result is read right after OnUiThread returns, so success depends on the
                // delegate having run by then.
                message = "打开串口失败，请检查！";
                ThreadManager.OnUiThread(() => {
                    // pcbox_InitAndOpenComm must return 1. currentComPort and the timer are set
                    // only in that case.
                    if (int.TryParse(portText, out port) && DLL.pcbox_InitAndOpenComm(port) == 1)
                    {
                        currentComPort = deviceSettings.ComPort;
                        if (monitorTimer == null)
                        {
                            monitorTimer = new Timer(100);

                            monitorTimer.AutoReset = true;
                            monitorTimer.Elapsed += (sender, e) => GetWeight(callBack);
                            monitorTimer.Start();
                        }
                        result = true;
                    }
                }, false, DispatcherPriority.Background);

                if (result) message = "";
                return result;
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
                ThreadManager.OnUiThread(() => {
                    int NetWeight = 0;
                    int TWeight = 0;
                    int IsStable = 0;
                    int AtZero = 0;
                    int AtTare = 0;
                    // The library fills all five values through references, and only a return of 1
                    // produces a callback.
                    int ret = DLL.pcbox_GetWeight(ref NetWeight, ref TWeight, ref IsStable, ref AtZero, ref AtTare);
                    if (ret == 1)
                    {
                        var result = new ElectronicScaleCallBackResult();
                        result.IsSuccess = true;
                        // IsStable and IsNetWeight are only ever set to true here: IsStable from
                        // the stable flag equal to 1, IsNetWeight from AtTare equal to 1.
                        if (IsStable == 1)
                        {
                            result.IsStable = true;
                        }

                        if (AtTare == 1)
                        {
                            result.IsNetWeight = true;
                        }
                        // The integer reading is divided by 1000, so 1250 becomes 1.25 and -500
                        // becomes -0.5.
                        result.Weight = ((decimal)NetWeight) / 1000;
                        callBack?.Invoke(result);
                    }
                }, true, DispatcherPriority.Background);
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

            // The port is closed, and isDisposed set, only when a timer exists. The timer goes
            // first so that no new poll is scheduled after the close.
            if (monitorTimer != null)
            {
                monitorTimer.Close();
                monitorTimer.Dispose();
                monitorTimer = null;
                ThreadManager.OnUiThread(() => {
                    DLL.pcbox_CloseComm();
                }, true, DispatcherPriority.Background);
                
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
                // Zero and tare go through the same OnUiThread path as the reads. Their outcome is
                // not returned, so true means only that the library exists and no exception
                // escaped.
                ThreadManager.OnUiThread(() => {
                    DLL.pcbox_zero();
                }, true, DispatcherPriority.Background);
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
                // Sends the tare command through the same background-priority OnUiThread path as
                // the zero command.
                ThreadManager.OnUiThread(() => {
                    DLL.pcbox_tare();
                }, true, DispatcherPriority.Background);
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
            if (!DeviceSDKHelper.HasFile("pcboxdllv1.dll"))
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
