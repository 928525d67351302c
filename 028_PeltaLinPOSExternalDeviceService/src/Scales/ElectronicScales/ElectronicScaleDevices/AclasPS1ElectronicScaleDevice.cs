/*
 * Drives a PS1-type scale through the native PS1DLL.dll. On the UI thread, Connect creates the
 * native comm object, registers a weight callback and opens the port. The callback only stores the
 * latest reading in a captured variable, and a background task hands that reading to the caller
 * every 500 ms until Dispose sets isDisposed. Zero and tare are single native calls.
 */
using System;
using System.Diagnostics.Contracts;
using System.IO.Ports;
using System.Runtime.InteropServices;
using PeltaLin.Infrastructure.Data.Log;

namespace PeltaLin.POSExternalDeviceServiceFramework.Scales.ElectronicScales.ElectronicScaleDevices
{
    public class AclasPS1ElectronicScaleDevice : IElectronicScale
    {
        ElectronicScaleDeviceSettings deviceSettings;
        bool isDisposed = false;

        DateTime lastDate = DateTime.Today;

        /// <summary>
        /// Keeps the delegate given to IniOnShowWeight reachable, so it is not garbage collected
        /// while the library may still call it.
        /// </summary>
        TOnShowWeight showWeightCallback;

        public bool Connect(Action<ElectronicScaleCallBackResult> callBack, out string message)
        {
            try
            {


                if (!HasDLL(out message))
                {
                    return false;
                }


                // Holds the most recent reading; the native callback replaces it and the polling
                // task reads it. The caller gets nothing before the first reading, then the same
                // reading every 500 ms until a new one arrives.
                ElectronicScaleCallBackResult result = null;

                // The native comm object is created, hooked and opened on the UI thread. Failures
                // there are logged and make Connect return false.
                string openError = null;
                PeltaLin.Infrastructure.Threading.ThreadManager.OnUiThread(() =>
                {
                    try
                    {
                        Dll.CreateComm();
                        // keyvalue, sunit and sflag are ignored. Every reading is reported as
                        // successful with IsNetWeight false, and it counts as stable only when
                        // stable equals 1.
                        showWeightCallback = (stable, keyvalue, weight, sunit, sflag) =>
                        {

                            result = new ElectronicScaleCallBackResult()
                            {
                                IsStable = stable == 1,
                                IsNetWeight = false,
                                Weight = (decimal)weight,
                                IsSuccess = true,
                            };


                        };
                        Dll.IniOnShowWeight(showWeightCallback);

                        // The port name is upper-cased and BaudRate comes from the settings. A
                        // false return is turned into an exception, so it reaches openError like
                        // any other failure.
                        if (!Dll.openport(deviceSettings.ComPort.ToUpper(), deviceSettings.BaudRate))
                        {
                            throw new InvalidOperationException("Failed to open port " + deviceSettings.ComPort);
                        }
                    }
                    catch (Exception ex)
                    {
                        openError = ex.Message;
                        LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                    }
                }, true, System.Windows.Threading.DispatcherPriority.Background);

                if (openError != null)
                {
                    message = openError;
                    return false;
                }


                // Runs until isDisposed becomes true, which Dispose sets only after closing the
                // port while the DLL is found. callBack is invoked on this task's thread, not the
                // UI thread.
                System.Threading.Tasks.Task.Factory.StartNew(() =>
                {
                    while (!isDisposed)
                    {
                        if (result != null)
                            callBack(result);
                        System.Threading.Thread.Sleep(500);
                    }
                });


            }
            catch (Exception ex)
            {
                message = ex.Message;
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                return false;
            }
            return true;
        }

        private bool HasDLL(out string message)
        {
            if (!DeviceSDKHelper.HasFile(Dll.DllPath))
            {

                message = "未配置称的调用库！";
                return false;
            }
            message = "";
            return true;
        }

        /// <summary>
        /// Layout the native library uses when it reports a weight. Marshalling depends on it
        /// matching what PS1DLL.dll passes.
        /// </summary>
        private delegate void TOnShowWeight(int stable, int keyvalue, double weight, string sunit, string sflag);

        public void Dispose()
        {
            try
            {
                if (isDisposed)
                {
                    return;
                }
                // The port is closed before the comm object is destroyed, the reverse of the order
                // Connect uses.
                if (HasDLL(out string message))
                {
                    Dll.closeport();
                    Dll.destoryComm();
                    isDisposed = true;
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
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
                {
                    return false;
                }
                message = "";
                // The bool from ClearZero is not checked. Success means only that the DLL was
                // found and no exception was thrown.
                Dll.ClearZero();
                return true;
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                message = ex.Message;
                return false;
            }
        }

        public bool SetNetWeight(out string message)
        {
            // Calls Peelskin directly and returns true without looking at its result. Any
            // exception from the call reaches the caller.
            message = "";
            Dll.Peelskin();
            return true;
        }



        [Serializable]
        class Dll
        {

            /// <summary>
            /// 接口路径
            /// </summary>
            public const string DllPath = "PS1DLL.dll";
#pragma warning disable

            /// <summary>
            /// 创建通信服务 - 创建连接
            /// </summary>
            [DllImport(DllPath)]
            public static extern void CreateComm();
            /// <summary>
            /// 销毁连接
            /// </summary>
            [DllImport(DllPath)]
            public static extern void destoryComm();

            /// <summary>
            /// 电子秤-关闭串口
            /// </summary>
            [DllImport(DllPath)]
            public static extern void closeport();

            /// <summary>
            /// 电子秤-打开串口
            /// </summary>
            /// <param name="iCom"></param>
            /// <param name="iBaud"></param>
            /// <returns></returns>
            [DllImport(DllPath)]
            public static extern bool openport(string iCom, Int32 iBaud);

            /// <summary>
            /// 电子秤-恢复0
            /// </summary>
            /// <returns></returns>
            [DllImport(DllPath)]
            public static extern bool ClearZero();
            /// <summary>
            /// 电子秤-去皮
            /// </summary>
            /// <returns></returns>
            [DllImport(DllPath)]
            public static extern bool Peelskin();


            /// <summary>
            /// 电子秤-装载事件
            /// </summary>
            /// <param name="value"></param>
            [DllImport(DllPath)]
            public static extern void IniOnShowWeight(TOnShowWeight value);

#pragma warning restore
        }



    }





}
