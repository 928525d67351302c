/*
 * Reads a scale through two native libraries. Connect takes the COM number from the settings,
 * opens the port, selects a protocol type and starts continuous output. It then starts a 100 ms
 * timer whose ticks call GetWeight. GetWeight runs the native query through
 * ThreadManager.OnUiThread and converts grams to the weight in the callback result. Zeroing and
 * tare call the native functions directly, Dispose stops the timer once, and Initialize must be
 * called before Connect because Connect reads the settings.
 */
using PeltaLin.Core;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Threading;
using System;
using System.Runtime.InteropServices;
using System.Timers;
using System.Windows.Threading;

namespace PeltaLin.POSExternalDeviceServiceFramework.Scales.ElectronicScales.ElectronicScaleDevices
{
    public class MTVIVAElectronicScaleDevice : IElectronicScale
    {
        [Serializable]
        private class DLL
        {
            /// <summary>
            /// Both files must exist for HasDLL to succeed: port setup comes from the first and
            /// every protocol call from the second.
            /// </summary>
            public const string DllPath = "MtArivaComm.dll";
            public const string DllCommomPath = "MtArivaProtocol.dll";

            [DllImport(DllPath, EntryPoint = "MtArivaComm_Init", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            public static extern int MtArivaComm_Init(int port, int baudRate, int dataBits, int stopBit, int Parity);

            [DllImport(DllCommomPath, EntryPoint = "MtProtocol_SetStableWeightCheckCount", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            public static extern void MtProtocol_SetStableWeightCheckCount(int count);

            /// <summary>
            /// Results come back through the ref arguments; per the comment in GetWeight, weights
            /// are in grams and prices are multiplied by 100.
            /// </summary>
            [DllImport(DllCommomPath, EntryPoint = "MtProtocol_GetWgtPriceInfoData", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            public static extern int MtProtocol_GetWgtPriceInfoData(ref int pStatus, ref int pWgt, ref int pTare, ref int pUnitPrice, ref int pTotalPrice);

            [DllImport(DllCommomPath, EntryPoint = "MtProtocol_DoScalePushbuttonTare", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            public static extern int MtProtocol_DoScalePushbuttonTare();

            [DllImport(DllCommomPath, EntryPoint = "MtProtocol_DoScaleZero", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            public static extern int MtProtocol_DoScaleZero();

            [DllImport(DllCommomPath, EntryPoint = "MtProtocol_SetProtocolType", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            public static extern void MtProtocol_SetProtocolType(int type);

            [DllImport(DllCommomPath, EntryPoint = "MtProtocol_StartContinueOutputScaleWgtInfo", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
            public static extern int MtProtocol_StartContinueOutputScaleWgtInfo();
        }

        /// <summary>
        /// 计量设备配置
        /// </summary>
        private ElectronicScaleDeviceSettings deviceSettings;

        private Timer monitorTimer;

        bool isDisposed = false;

        public MTVIVAElectronicScaleDevice()
        {
        }

        public bool Connect(Action<ElectronicScaleCallBackResult> callBack, out string message)
        {
            try
            {
                if (!HasDLL(out message))
                {
                    return false;
                }
                int port = 1;
                // "COM3" becomes "com3" and then "3", giving port 3; a name with no number after
                // "com" leads to the port configuration error.
                if (int.TryParse(deviceSettings.ComPort.ToLower().Replace("com", ""), out port))
                {
                    // The baud rate comes from the settings, and fixed values 7, 1 and 2 are
                    // passed as the data bits, stop bit and parity arguments.
                    var iResult = DLL.MtArivaComm_Init(port, deviceSettings.BaudRate, 7, 1, 2);
                    // A result of zero means Connect fails and no timer is started.
                    if (iResult == 0)
                        return false;

                    // The order matters: the port is opened, the protocol type is set, continuous
                    // output starts, and only then does polling begin.
                    DLL.MtProtocol_SetProtocolType(23);
                    //I.连续模式
                    if (DLL.MtProtocol_StartContinueOutputScaleWgtInfo() == 1)
                    {
                        // The timer is created only once, so a repeated Connect keeps the first
                        // callback.
                        if (monitorTimer == null)
                        {
                            monitorTimer = new Timer(100);
                            monitorTimer.AutoReset = true;
                            monitorTimer.Elapsed += (sender, e) =>
                            {
                                GetWeight(callBack);
                            };
                            monitorTimer.Start();
                        }
                    }
                    else
                    {
                        message = "称启动连续输出失败！";
                        return false;
                    }
                }
                else
                {
                    message = "称的串口配置错误！";
                    return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                message = ex.Message;
                return false;
            }
        }

        private void GetWeight(Action<ElectronicScaleCallBackResult> callBack)
        {
            try
            {
                // The timer is not paused, so ticks keep arriving every 100 ms; each query is
                // passed to ThreadManager.OnUiThread at DispatcherPriority.Background.
                ThreadManager.OnUiThread(() =>
                {
                    int pWgt = 0, pTare = 0, pUnitPrice = 0, pTotalPrice = 0, pStatus = 0;//单位：g 单位：g 单价*100 总价*100
                    int iResult = DLL.MtProtocol_GetWgtPriceInfoData(ref pStatus, ref pWgt, ref pTare, ref pUnitPrice, ref pTotalPrice);//连续模式
                    // Only a result of 1 produces a callback, and any other result is skipped
                    // without notice.
                    if (iResult == 1)//获取数据成功
                    {
                        ElectronicScaleCallBackResult result = new ElectronicScaleCallBackResult();
                        result.IsSuccess = true;
                        // A status of 0 marks the reading stable; any other status leaves IsStable
                        // at its default.
                        if (pStatus == 0)
                        {
                            result.IsStable = true;
                        }
                        // Grams become the weight value, so 1250 becomes 1.25.
                        result.Weight = (decimal)pWgt / 1000;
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
            // isDisposed is set only when a timer existed, so calling Dispose before Connect
            // leaves it false.
            if (isDisposed)
                return;
            if (monitorTimer != null)
            {
                monitorTimer.Close();
                monitorTimer.Dispose();
                monitorTimer = null;
                isDisposed = true;
            }
        }

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="deviceSettings"></param>
        public void Initialize(ElectronicScaleDeviceSettings deviceSettings) => this.deviceSettings = deviceSettings;

        /// <summary>
        /// 归零操作
        /// </summary>
        /// <returns></returns>
        public bool RestWeight(out string message)
        {
            try
            {
                if (!HasDLL(out message))
                {
                    return false;
                }
                // The return value is ignored, so true means only that both files exist and the
                // call did not throw.
                DLL.MtProtocol_DoScaleZero();
                return true;
            }
            catch (Exception ex)
            {
                message = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// 去皮操作
        /// </summary>
        /// <returns></returns>
        public bool SetNetWeight(out string message)
        {
            try
            {
                if (!HasDLL(out message))
                {
                    return false;
                }
                // As with zeroing, the native result is not checked.
                DLL.MtProtocol_DoScalePushbuttonTare();
                return true;
            }
            catch (Exception ex)
            {
                message = ex.Message;
                return false;

            }
        }

        private bool HasDLL(out string message)
        {
            // Either file being missing gives the same message, and Connect, RestWeight and
            // SetNetWeight all return false.
            if (!DeviceSDKHelper.HasFile(DLL.DllPath) || !DeviceSDKHelper.HasFile(DLL.DllCommomPath))
            {
                message = "未配置称的调用库！";
                return false;
            }
            message = "";
            return true;
        }
    }
}
