/*
 * Drives an OS2-type electronic scale through the native SensorDll.dll. Connect first checks that
 * the library is present. OS2WeightService.Init then registers two managed callbacks on the UI
 * thread, opens the COM port at a fixed 9600 baud and selects the protocol. From then on the
 * library pushes readings into DisplaySensorInfo or DisplayIS1Info, which turn status flags into
 * an ElectronicScaleCallBackResult and pass it to one callback kept in a static field, shared by
 * every instance. Zero and tare are direct native calls, and Dispose closes the port once.
 */
using System;
using System.Diagnostics.Contracts;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Threading;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Threading;



namespace PeltaLin.POSExternalDeviceServiceFramework.Scales.ElectronicScales.ElectronicScaleDevices
{
    [Serializable]
    public class AclasOS2ElectronicScaleDevice : IElectronicScale
    {
        /// <summary>
        /// Set by Initialize, and Connect reads ComPort from it. If Initialize was not called,
        /// Connect hits a NullReferenceException, catches it and returns its text as message.
        /// </summary>
        private ElectronicScaleDeviceSettings deviceSettings;
        /// <summary>
        /// Becomes true only after Close has run while the DLL was found, so a Dispose made without
        /// the library can be repeated later.
        /// </summary>
        private bool isDisposed = false;

        /// <summary>
        /// Returns true only when the library is found and every Init step succeeds. Exceptions are
        /// logged and their text is returned as message.
        /// </summary>
        public bool Connect(Action<ElectronicScaleCallBackResult> callBack, out string message)
        {
            try
            {
                // Without SensorDll.dll in any SDK folder the method stops here with a user-facing
                // message and makes no native call.
                if (!HasDLL(out message))
                {
                    return false;
                }

                // ComPort is upper-cased, so com3 is opened as COM3. The configured BaudRate is
                // not passed, because Init uses its own constant.
                if (!OS2WeightService.Init(deviceSettings.ComPort.ToUpper(), callBack, out message))
                {
                    return false;
                }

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
            // Looks for SensorDll.dll through DeviceSDKHelper's folder list. Connect, Dispose,
            // RestWeight and SetNetWeight all call this before any native call.
            if (!DeviceSDKHelper.HasFile(SensorDllCall.DllPath))
            {
                message = "未配置称的调用库！";
                return false;
            }
            message = "";
            return true;
        }



        public void Dispose()
        {
            try
            {
                if (isDisposed)
                {
                    return;
                }
                // Close runs only when the library file is found, and isDisposed is set only if
                // Close returns without throwing.
                if (HasDLL(out string message))
                {
                    OS2WeightService.Close();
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
                // The return value of __Zero is not checked. Once the library is found and no
                // exception occurs, the method reports success.
                SensorDllCall.__Zero("1234");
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
            try
            {
                if (!HasDLL(out message))
                {
                    return false;
                }
                message = "";
                // Same pattern as RestWeight, calling __Tare. The native return value is not
                // checked.
                SensorDllCall.__Tare("1234");
                return true;
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                message = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// All of its state is static, so the registered callbacks and the open session belong to
        /// the process, not to one device instance.
        /// </summary>
        [Serializable]
        public class OS2WeightService
        {
            /// <summary>
            /// Baud rate passed to __Open on every Init.
            /// </summary>
            const int Brate = 9600;

            /// <summary>
            /// Delegates given to native code are kept in static fields so they stay reachable, and
            /// are not garbage collected, while the library may still call them.
            /// </summary>
            private static SensorInfo _sendorinfo;
            private static IS1Info _is1Info;
            /// <summary>
            /// Target of both native callbacks. A later Init replaces it for every instance.
            /// </summary>
            private static Action<ElectronicScaleCallBackResult> _callBack;

            public static string TipMessage { get; private set; }


            /// <summary>
            /// The steps run in a fixed order: callbacks are registered before the port opens, then
            /// the protocol is set. Each failure returns false with its own message. protecol
            /// defaults to 1.
            /// </summary>
            public static bool Init(string port, Action<ElectronicScaleCallBackResult> callBack, out string message, ushort protecol = 1)
            {
                // A null callback fails here, before any native call is made.
                var reSetResult = ReSetCallback(callBack);


                if (!reSetResult)
                {
                    message = "未设置回调方法";
                    return false;
                }

                var initResult = SensorDllCall.__Open(port, Brate);
                if (!initResult)
                {
                    message = "串口打开失败";
                    return false;
                }


                var result = SetProtecol(protecol);
                if (!result)
                {
                    message = "设置协议失败";
                    return false;
                }

                message = "";
                return true;
            }

            /// <summary>
            /// 设置协议
            /// </summary>
            /// <param name="val"></param>
            /// <returns></returns>
            public static bool SetProtecol(ushort val = 1)
            {
                // Only 1, 2 and 3 reach the library. Any other value, including 0, returns false
                // without a native call.
                if (val == 1 || val == 2 || val == 3)
                {
                    return SensorDllCall.__ChangeProtocol(val);
                }
                return false;
            }

            /// <summary>
            /// 设置单位
            /// </summary>
            /// <param name="unit"></param>
            /// <returns></returns>
            public static bool SetUnit(AclasOS2ElectronicScaleDeviceUnit unit = AclasOS2ElectronicScaleDeviceUnit.Kg)
            {
                // The enum is cast to its number, so the default Kg is sent as 1.
                return SensorDllCall.__SetUnitValue((ushort)unit, "1234");
            }
            /// <summary>
            /// 重设回调函数到UI线程上
            /// </summary>
            /// <param name="callback"></param>
            /// <returns></returns>
            private static bool ReSetCallback(Action<ElectronicScaleCallBackResult> callback)
            {
                // The lambda below sets this flag, and it is read right after OnUiThread returns.
                // So the method reports true only if the lambda has already finished without an
                // exception by then.
                bool result = false;
                if (callback == null) return result;
                ThreadManager.OnUiThread(() =>
                                                {
                                                    try
                                                    {
                                                        _callBack = callback;

                                                        // Each handler is wrapped in its delegate type and
                                                        // registered under a fixed name. The static field
                                                        // holds the same delegate instance that the library
                                                        // received.
                                                        _sendorinfo = new SensorInfo(DisplaySensorInfo);
                                                        SensorDllCall.__SetCallBackFunc("SENSORINFO", _sendorinfo);
                                                        _is1Info = new IS1Info(DisplayIS1Info);
                                                        SensorDllCall.__SetCallBackFunc("IS1INFO", _is1Info);
                                                        result = true;
                                                    }
                                                    catch (Exception ex)
                                                    {
                                                        LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                                                    }
                                                }, false, DispatcherPriority.Background);
                return result;
            }

            /// <summary>
            /// 关闭称
            /// </summary>
            public static void Close()
            {
                SensorDllCall.__Close();
            }

            /// <summary>
            /// 获取重量
            /// 未用到  测试用的
            /// </summary>
            private void Weight()
            {
                SensorDllCall.__Weight("1234");
            }

            /// <summary>
            /// 未用到
            /// </summary>
            void GetWeight()
            {
                // Expects one comma-separated string with exactly five fields. The first three are
                // read as net, gross and tare, and any other field count ends the method.
                var buffer = new StringBuilder(256);
                var result = SensorDllCall.__GetWeightEx(ref buffer);
                if (!result) return;
                if (buffer == null) return;
                var resultstr = buffer.ToString();
                var resultarr = resultstr.Split(',');
                if (resultarr.Length != 5) return;
                var netWeight = resultarr[0];
                var grossWeight = resultarr[1];
                var tareWeight = resultarr[2];
            }


            #region 回调函数

            /// <summary>
            /// OS2类的称回调函数
            /// 测试用 可以获取更多重量信息，比如皮，比如毛，比如单位。。
            /// </summary>
            /// <param name="netWeight"></param>
            /// <param name="tare">皮重</param>
            /// <param name="grossweight">毛重</param>
            /// <param name="mode"></param>
            /// <param name="decimalDigit"></param>
            /// <param name="unitChar"></param>
            /// <param name="oldAd"></param>
            /// <param name="filterAd"></param>
            /// <param name="zeroAd"></param>
            /// <param name="weightAd"></param>
            /// <param name="flag">通过flag控制不同状态</param>
            public static void DisplaySensorInfo(double netWeight, double tare, double grossweight,
                                                    int mode, int decimalDigit, int unitChar, int oldAd,
                                                    int filterAd, int zeroAd, int weightAd, int flag)
            {
                // Bit 0x01 of flag gives stability, and bits 0x02 through 0x40 each clear
                // IsSuccess. Only the overflow bit 0x02 also clears the local isSuccess, which
                // makes Weight 0; with the other bits the net weight is still passed on. Flag 0x03
                // gives stable, failed, Weight 0. Flag 0x09 gives stable, IsSuccess false, Weight
                // equal to netWeight. Flag 0x01 gives a successful, stable reading of netWeight.
                try
                {
                    //flag重量类型 设置
                    bool isSuccess = true;
                    var result = new ElectronicScaleCallBackResult();
                    // A reading starts out successful; only the fault bits below clear IsSuccess.
                    result.IsSuccess = true;
                    result.IsStable = true;
                    /*Bit0是稳定标志位
                     * Bit1如果为1表示重量溢出，此时重量值不要显示。
                        Bit2如果为1表示没有开机归零
                        Bit3如果为1表示当前重量小于最小称量范围（如果用户没有遥控零位功能，同Bit2）
                        Bit4如果为1表示当前OP盒被软解锁
                        Bit5如果为1表示当前OP盒硬件解锁
                        Bit6如果为1表示结果的最低位永远为零
                        */
                    if ((flag & 0x01) != 0x01)
                    {
                        result.IsStable = false;
                    }

                    // Overflow is the only case that clears isSuccess, which sends the reading
                    // below with Weight 0.
                    if ((flag & 0x02) == 0x02)
                    {
                        isSuccess = false;
                        result.IsSuccess = false;
                        result.Message += "重量溢出" + Environment.NewLine;
                    }

                    if ((flag & 0x04) == 0x04)
                    {

                        result.IsSuccess = false;
                        result.Message += "没有开机归零" + Environment.NewLine;
                    }

                    if ((flag & 0x08) == 0x08)
                    {

                        result.IsSuccess = false;
                        result.Message += "当前重量小于最小称量范围" + Environment.NewLine;
                    }


                    if ((flag & 0x10) == 0x10)
                    {

                        result.IsSuccess = false;
                        result.Message = "当前OP盒被软解锁" + Environment.NewLine;
                    }
                    else
                    {
                        result.Message = "当前OP盒没有软解锁" + Environment.NewLine;
                    }

                    if ((flag & 0x20) == 0x20)
                    {

                        result.IsSuccess = false;
                        result.Message = "当前OP盒硬件解锁" + Environment.NewLine;
                    }
                    else
                    {

                        result.Message = "当前OP盒硬件没解锁" + Environment.NewLine;
                    }


                    if ((flag & 0x40) == 0x40)
                    {

                        result.IsSuccess = false;
                        result.Message = "结果的最低位永远为零" + Environment.NewLine;
                    }
                    else
                    {

                        result.Message = "结果的最低位可能非零" + Environment.NewLine;
                    }

                    /*当mode=1表示正数净重，mode=2表示负数净重，3表示正数毛重，4表示负数毛重*/

                    result.IsNetWeight = mode == 1 || mode == 2;

                    if (!isSuccess)
                    {
                        result.Weight = 0;
                        _callBack?.Invoke(result);
                        return;
                    }
                    // The double-to-decimal cast throws OverflowException for NaN, infinity or
                    // values beyond decimal's range. The catch below logs it, and no result is
                    // sent for that reading.
                    result.Weight = (decimal)netWeight;
                    _callBack?.Invoke(result);
                }
                catch (Exception ex)
                {
                    LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                }
            }


            /// <summary>
            /// IS1类型的称回调函数
            /// </summary>
            /// <param name="status">为F表示称重失败无法识别该状态（溢出、称台不稳定）</param>
            /// <param name="sign">"+" or "-"</param>
            /// <param name="weight">重量</param>
            /// <param name="fUnit">单位</param>
            /// <param name="flag"></param>
            public static void DisplayIS1Info(string status, string sign, string weight, string fUnit, int flag)//同SENSORINFO只是重新包装成IS1格式
            {
                // IS1-format callback. A status of "F" is a failed reading. "US" or "U" means
                // unstable, and any other status is taken as stable.
                try
                {
                    /*为F表示称重失败无法识别该状态（溢出、称台不稳定）
                发送ST表示称稳定，发送US表示称不稳定
                Fvale代表称的重量数值单位
                Sign代表‘+’或‘-’符号
                Weight代表重量值,
                当点击清零和去皮按键时Flag值代表按键返回值，其余时候Flag的值不具有实际意义
                Flag清零和去皮按键功能为：
                　Flag & 0x1 ：0零净重
                　Flag & 0x2 : 0 归零 ，1去皮
                　Flag & 0x4 ：0遥控清零/去皮失败 1成功
                　Flag & 0x8 : 0没有设置遥控清零/去皮；1设置了遥控清零/去皮
                　Flag & 0x10 : 0没有软解锁 1软解锁
                　Flag & 0x20 : 0没有硬件解锁1硬件解锁*/

                    bool isSuccess = true;
                    // IsStable is not assigned on the F path, so a failed reading reports unstable
                    // through the property's default of false.
                    var result = new ElectronicScaleCallBackResult();
                    result.IsSuccess = true;
                    if (status == "F")
                    {
                        isSuccess = false;
                        result.IsSuccess = false;
                        result.Message += "重量溢出或没有开机归零";
                    }
                    else if (status == "US" || status == "U")
                    {
                        result.IsStable = false;
                    }
                    else
                    {
                        result.IsStable = true;
                    }
                    if (!isSuccess)
                    {
                        result.Weight = 0;
                        _callBack(result);
                        return;
                    }
                    // Sign and digits are joined before parsing, so - and 0.125 give -0.125. If
                    // TryParse fails, Weight keeps its default 0 and IsSuccess stays true.
                    string strVal = sign + weight;
                    decimal cnt;
                    if (decimal.TryParse(strVal, out cnt))
                    {
                        result.Weight = cnt;
                    }
                    // Bit 0x20 of flag is the only input that sets IsNetWeight here; otherwise it
                    // stays false.
                    if ((flag & 0x20) == 0x20)
                    {
                        result.IsNetWeight = true;
                    }

                    _callBack(result);
                }
                catch (Exception ex)
                {
                    LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                }
            }

            #endregion

        }


#pragma warning disable


        #region Enum
        /// <summary>
        /// os2称单位
        /// </summary>
        [Serializable]
        public enum AclasOS2ElectronicScaleDeviceUnit
        {
            /// <summary>
            /// unit = 'g';
            /// </summary>
            G = 0,
            /// <summary>
            /// SetUnit sends these numbers as they stand to __SetUnitValue, so each member must
            /// keep its value. Kg, value 1, is the default.
            /// </summary>
            Kg = 1,
            T = 2,
            FenHK = 3,
            QianHK = 4,
            LiangHK = 5,
            JinHK = 6,
            DanHK = 7,
            FenTaiWan = 8,
            QianTaiWan = 9,
            LiangTaiWan = 10,
            JinTaiWan = 11,
            DanTaiWan = 12,
            GuSi = 13,
            Pound = 14,
            Kilopound = 15
        }

        #endregion




        #region Delegate

        /// <summary>
        /// Parameter order and types of these two delegates decide how the library's callback
        /// arguments are marshalled. They must match what SensorDll.dll passes to the SENSORINFO
        /// and IS1INFO callbacks.
        /// </summary>
        [Serializable]
        public delegate void IS1Info(string status, string sign, string weight, string fUnit, int flag);

        [Serializable]
        public delegate void SensorInfo(double netWeight, double tare, double grossweight, int mode, int decimalDigit, int unitChar,
                                            int oldAd, int filterAd, int zeroAd, int weightAd, int flag);


        #endregion



        #region Dll interface
        /// <summary>
        /// 常用dll接口
        /// </summary>
        [Serializable]
        public class SensorDllCall
        {
            /// <summary>
            /// 接口路径
            /// </summary>
            public const string DllPath = "SensorDll.dll";


            /// <summary>
            /// SensorDll输出函数 - 测试
            /// </summary>
            /// <param name="commName">串口参数</param>
            /// <param name="baudRate">波特率参数</param>
            /// <returns></returns>
            [DllImport(DllPath, CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
            public static extern bool __Open(string commName, int baudRate);
            /// <summary>
            /// SensorDll输出函数- 测试
            /// </summary>
            /// <returns></returns>
            [DllImport(DllPath)]
            public static extern bool __Close();
            /// <summary>
            /// SensorDll输出函数- 测试
            /// </summary>
            /// <returns></returns>
            [DllImport(DllPath)]
            public static extern string __GetWeight();
            /// <summary>
            /// 测试用 ？
            /// 获取重量信息，包括净重、毛重、去皮重、单位
            /// </summary>
            /// <param name="ret"></param>
            /// <returns></returns>
            [DllImport(DllPath)]
            public static extern bool __GetWeightEx(ref StringBuilder ret);
            /// <summary>
            /// 测试用
            /// 对应pos软件上的清零按键
            /// </summary>
            /// <returns></returns>
            [DllImport(DllPath)]
            public static extern bool __Weight(string id);


            /// <summary>
            /// 设置OP箱显示单位
            /// </summary>
            /// <param name="value">见Unit类型定义</param>
            /// <param name="Id"></param>
            /// <returns></returns>
            [DllImport(DllPath)]
            public static extern bool __SetUnitValue(ushort value, string Id);
            /// <summary>
            /// 对应pos软件上的清零按键
            /// </summary>
            /// <param name="id"></param>
            /// <returns></returns>
            [DllImport(DllPath)]
            public static extern bool __Zero(string id);
            /// <summary>
            /// 对应pos软件上的去皮按键
            /// </summary>
            /// <param name="id"></param>
            /// <returns></returns>
            [DllImport(DllPath)]
            public static extern bool __Tare(string id);

            /// <summary>
            /// 设置回调函数名称
            /// </summary>
            /// <param name="funcId"></param>
            /// <param name="funcInfo"></param>
            [DllImport(DllPath)]
            public static extern void __SetCallBackFunc(string funcId, Delegate funcInfo);


            /// <summary>
            /// 配置称协议
            /// S300系列用1 (标准), S200系列用2 (DKA200 兼容协议)， S500 和PMK1+配合使用时用 3 (S500为此协议；PMK1是Ver1.6 以下的协议， V1.7之后 改为 S500 的协议了)
            /// </summary>
            /// <param name="value"></param>
            /// <returns></returns>
            [DllImport(DllPath)]
            public static extern bool __ChangeProtocol(ushort value);
            /// <summary>
            /// 未用到
            /// </summary>
            /// <param name="devs"></param>
            /// <returns></returns>
            [DllImport(DllPath)]
            public static extern bool __EnumUsbDeviceStr(ref StringBuilder devs);
            /// <summary>
            /// 未用到
            /// </summary>
            /// <param name="iMode"></param>
            /// <returns></returns>
            [DllImport(DllPath)]
            public static extern bool __SetCommMode(ushort iMode);
            /// <summary>
            /// 未用到
            /// </summary>
            /// <param name="sDev"></param>
            /// <returns></returns>
            [DllImport(DllPath)]
            public static extern bool __SetUsbDeviceStr(String sDev);
            /// <summary>
            /// OS2 称接口测试用？
            /// </summary>
            /// <returns></returns>
            [DllImport(DllPath)]
            public static extern string __udeWeight();



        }
        #endregion



#pragma warning restore
    }




}
