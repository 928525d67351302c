/*
 * Declares P/Invoke entry points of a code-payment SDK DLL resolved by file name: device id,
 * activation, register/login, code consume, query, refund, revoke, and QR consume, query and
 * refund. CallDevice always returns false with a null result, so payments go through the static
 * wrappers instead. The two consume wrappers first call LKLCodePayRegisterLogin(false), which
 * repeats the SDK register/login once at least a day has passed since the shared SignInTime.
 * GetCpuID and GetMacAddress read hardware identifiers through WMI and return "unknown" on any
 * exception.
 */
using Newtonsoft.Json;
using PeltaLin.Infrastructure.Data.Log;
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Management;
using System.Runtime.InteropServices;
using System.Windows;

namespace PeltaLin.POSExternalDeviceServiceFramework.PayDevices.UnionPayDevices
{
    /// <summary>
    /// 拉卡拉
    /// </summary>
    public class LKLPayDevice : IPayDevice
    {
        /// <summary>
        /// This is a public mutable static that resolves to a config file name in the application
        /// base directory.
        /// </summary>
        public static string ComponentConfigPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "LklCodePaySDK.config");
        /// <summary>
        /// A bare file name lets the normal DLL search order locate the library. Enable checks only
        /// the application base directory.
        /// </summary>
        private const string ComponentPath = @"LklCodePaySDK.dll";

        /// <summary>
        /// Imports without explicit settings use the DllImport defaults (ANSI strings,
        /// platform-default calling convention). The consume and QR imports state Cdecl explicitly.
        /// </summary>
        [DllImport(ComponentPath)]
        private static extern int LKLCodePayChannelConfigSetDeviceId(string deviceID);

        [DllImport(ComponentPath)]
        public static extern int LKLCodePayChannelActive(string activeCode);

        [DllImport(ComponentPath)]
        private static extern int LKLCodePayRegisterLogin();

        [DllImport(ComponentPath, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        private static extern int LklCodePayTransCodeConsume(string amount, string channel, string payCode, string orderNO, string orderRemark, ref LKLCodePayTransResult result);

        [DllImport(ComponentPath)]
        public static extern int LklCodePayTransCodeQuery(string oriTransNo, string batchNo, string oriDate, ref LKLCodePayTransResult result);

        [DllImport(ComponentPath)]
        public static extern int LklCodePayTransCodeRefund(string refNo, string transDate, string amount, ref LKLCodePayTransResult result);

        [DllImport(ComponentPath)]
        public static extern int LklCodePayTransCodeRevoke(string transNo, string batchNo, ref LKLCodePayTransResult result);

        [DllImport(ComponentPath, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        private static extern int LKLCodePayQRTransCodeConsume(string amount, string orderId, string subject, string description, string location, ref LKLCodePayTransResult result);

        [DllImport(ComponentPath, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern int LKLCodePayQRTransCodeQueryState(string tradeNo, string payNo, string lklOrderNo, ref LKLCodePayTransResult result);

        [DllImport(ComponentPath, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern int LKLCodePayQRTransCodeRefund(string sRefNo, string oriDate, string amount, ref LKLCodePayTransResult result);

        /// <summary>
        /// The last register/login time is shared by every caller in the process. It has no locking
        /// and stays null until a forced login.
        /// </summary>
        public static Nullable<DateTime> SignInTime = null;

        public bool Enable
        {
            get
            {
                return System.IO.File.Exists(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ComponentPath));
            }
        }

        public bool CallDevice(PayDeviceRequest request, out PayDeviceResult result)
        {
            result = null;
            return false;
        }

        /// <summary>
        /// 扫码注册并登入
        /// </summary>
        /// <returns></returns>
        public static int LKLCodePayRegisterLogin(bool isForce)
        {
            // A return of -1 means no register/login was attempted.
            int result = -1;
            if (isForce)
            {
                // The timestamp is recorded before the SDK call, so it is set even if the login
                // fails.
                SignInTime = DateTime.Now;
                result = LKLCodePayRegisterLogin();
                return result;
            }
            // With no forced login yet, a non-forced call does nothing and returns -1. For
            // example, a sign-in at 09:00 is not repeated at 08:59 the next day (0.999 days
            // later), but is repeated at 09:00.
            if (SignInTime != null)
            {
                DateTime start = SignInTime.Value;
                DateTime end = DateTime.Now;
                TimeSpan timeSpan = end - start;
                if (timeSpan.TotalDays >= 1)
                {
                    result = LKLCodePayRegisterLogin();
                    // The timestamp is refreshed whatever the SDK call returned.
                    SignInTime = DateTime.Now;
                }
            }
            return result;
        }

        /// <summary>
        /// 交易码支付-消费,先检测并注册登入
        /// </summary>
        /// <param name="amount"></param>
        /// <param name="channel"></param>
        /// <param name="payCode"></param>
        /// <param name="orderNO"></param>
        /// <param name="orderRemark"></param>
        /// <param name="result"></param>
        /// <returns></returns>
        public static int LklCodePayTransCodeConsumeCheckRegister(string amount, string channel, string payCode, string orderNO, string orderRemark, ref LKLCodePayTransResult result)
        {
            // The login result is discarded, and the consume call runs even if login fails or was
            // skipped.
            LKLCodePayRegisterLogin(false);
            return LklCodePayTransCodeConsume(amount, channel, payCode, orderNO, orderRemark, ref result);
        }


        /// <summary>
        /// 交易码支付-主扫支付,先检测并注册登入
        /// </summary>
        /// <param name="amount"></param>
        /// <param name="orderId"></param>
        /// <param name="subject"></param>
        /// <param name="description"></param>
        /// <param name="location"></param>
        /// <param name="result"></param>
        /// <returns></returns>
        public static int LKLCodePayQRTransCodeConsumeCheckRegister(string amount, string orderId, string subject, string description, string location, ref LKLCodePayTransResult result)
        {
            // The login result is discarded here as well, and QR consume runs regardless.
            LKLCodePayRegisterLogin(false);
            return LKLCodePayQRTransCodeConsume(amount, orderId, subject, description, location, ref result);
        }

        /// <summary>
        /// 获取CPU ID
        /// </summary>
        /// <returns></returns>
        public static string GetCpuID()
        {
            try
            {
                string cpuId = string.Empty;

                // Each processor instance overwrites cpuId, so the last one's ProcessorId is
                // returned, or an empty string when there are none. A null ProcessorId throws and
                // yields "unknown".
                using (var mc = new ManagementClass("Win32_Processor"))
                {
                    using (var moc = mc.GetInstances())
                    {
                        foreach (ManagementObject mo in moc)
                        {
                            cpuId = mo.Properties["ProcessorId"].Value.ToString();
                        }
                    }
                }
                return cpuId;
            }
            catch
            {
                return "unknown";
            }
        }

        /// <summary>
        /// 获取MAC 地址
        /// </summary>
        /// <returns></returns>
        public static string GetMacAddress()
        {
            try
            {
                string strMac = string.Empty;

                using (var mc = new ManagementClass("Win32_NetworkAdapterConfiguration"))
                {
                    using (var moc = mc.GetInstances())
                    {
                        foreach (ManagementObject mo in moc)
                        {
                            // The MAC of the last IP-enabled adapter is kept, with colons changed
                            // to dashes. The result is an empty string when no adapter is
                            // IP-enabled.
                            if ((bool)mo["IPEnabled"])
                            {
                                strMac = mo["MacAddress"].ToString().Replace(':', '-');
                            }
                        }
                    }
                }
                return strMac;
            }
            catch
            {
                return "unknown";
            }
        }
    }
}
