/*
 * Reads a card number through the native export sovell_accessCard in SovWSR.dll, called with the
 * StdCall convention and ANSI strings. ReadNumber first checks that the library file is present.
 * It then picks the card key, from the setting or a built-in default, and passes it with fixed
 * zero arguments. When the export answers 1, the double it wrote is turned into a decimal string.
 * Every failure comes back as an empty string with text in msg; none is thrown to the caller.
 */
using System;
using System.Runtime.InteropServices;

namespace PeltaLin.POSExternalDeviceServiceFramework.CardDevices.Equipments
{
    /// <summary>
    /// 银河X系列不干胶读卡器
    /// </summary>
    public class WSR_SOVRFCardDevice : ICardDevice, IDisposable
    {
        /// <summary>
        /// The DllImport attribute and the HasFile check in ReadNumber both use this name, so both
        /// follow any change to it.
        /// </summary>
        public const string DllPath = "SovWSR.dll";

        /// <summary>
        /// 读卡API
        /// </summary>
        /// <param name="unknownZero1">忽略的整型0,不能传其他数</param>
        /// <param name="key">卡密</param>
        /// <param name="unknownZero2">忽略的整型0,不能传其他数</param>
        /// <param name="unknownZero3">忽略的整型0,不能传其他数</param>
        /// <param name="outCardNo">输出参数，卡号，卡号为此值的10进制</param>
        /// <param name="unknownOut2">输出参数，暂时不知道哪个字段有用</param>
        /// <param name="unknownOut3">输出参数，暂时不知道哪个字段有用</param>
        /// <param name="unknownOut4">输出参数，暂时不知道哪个字段有用</param>
        /// <param name="unknownOut5">输出参数，暂时不知道哪个字段有用</param>
        /// <param name="unknownOut6">输出参数，暂时不知道哪个字段有用</param>
        /// <param name="unknownOut7">输出参数，暂时不知道哪个字段有用</param>
        /// <param name="unknownOut8">输出参数，暂时不知道哪个字段有用</param>
        /// <param name="unknownOut9">输出参数，暂时不知道哪个字段有用</param>
        /// <param name="unknownZero4">忽略的整型0,不能传其他数</param>
        /// <returns>1读取成功;其他读取失败</returns>
        [DllImport(DllPath, CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        public static extern int sovell_accessCard(int unknownZero1, string key, int unknownZero2, int unknownZero3, ref double outCardNo, out double unknownOut2, out double unknownOut3, out double unknownOut4, out double unknownOut5, out double unknownOut6, out double unknownOut7, out double unknownOut8, out double unknownOut9, int unknownZero4);

        /// <summary>
        /// Success shows only as a non-empty return value, because msg keeps the "未能读取到卡号！" text
        /// even after a good read.
        /// </summary>
        public virtual string ReadNumber(out string msg, CardDeviceSetting setting)
        {
            msg = string.Empty;

            try
            {
                // Checking first gives a readable message instead of a DllNotFoundException from
                // the native call.
                if (!DeviceSDKHelper.HasFile(DllPath))
                {
                    msg = "未配置读卡器的调用库！";
                    return string.Empty;
                }

                // Used only when setting.RFCardKey is null or empty.
                var key = "FFFFFFFFFFFF";  //卡密默认值
                if (!string.IsNullOrEmpty(setting.RFCardKey))
                {
                    key = setting.RFCardKey;
                }

                double outCardNo = 0;
                msg = "未能读取到卡号！";
                var cardNo = "";

                double unknownOut1 = 0, unknownOut2 = 0, unknownOut3 = 0, unknownOut4 = 0, unknownOut5 = 0, unknownOut6 = 0, unknownOut7 = 0, unknownOut8 = 0, unknownOut9 = 0;

                // outCardNo goes in as 0, and the export overwrites it with the card number.
                var result = sovell_accessCard(0, key, 0, 0, ref outCardNo, out unknownOut2, out unknownOut3, out unknownOut4, out unknownOut5, out unknownOut6, out unknownOut7, out unknownOut8, out unknownOut9, 0);

                if (result == 1)
                {
                    // A whole-valued double prints without a decimal point, for example
                    // 305419896.0 gives "305419896".
                    cardNo = outCardNo.ToString();
                }

                return cardNo;
            }
            catch (Exception ex)
            {
                // Marshaling or load errors from the native call also land here and return an
                // empty string.
                msg = ex.Message;
                return string.Empty;
            }
        }

        public bool WriteNumber(out string msg, CardDeviceSetting setting, string inputNumber)
        {
            msg = "";
            return true;
        }

        #region IDisposable 成员

        public void Dispose()
        {
        }

        #endregion
    }
}
