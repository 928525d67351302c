/*
 * Declares the entry points of a scan-code payment SDK, loaded by file name through the normal DLL
 * search. It covers merchant-scanned codes and aggregated QR payments, and adds helpers around
 * them. The device id is derived from a network adapter's MAC address. Register-login runs at most
 * once per rolling day, with the last-call time stored in the system settings repository. The two
 * consume wrappers run that gate before paying. Hardware queries go through WMI and return
 * "unknown" on any exception.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using System;
using System.IO;
using System.Management;
using System.Runtime.InteropServices;

namespace PosTouch.UnionPay
{
    class GmcLKLCodePay
    {
        /// <summary>
        /// Full path of the SDK configuration file beside the application, fixed when the type is
        /// first initialized.
        /// </summary>
        public static string ComponentConfigPath = PosClientContext.ApplicationPath + "LklCodePaySDK.config";

        /// <summary>
        /// A bare file name: the loader searches the usual DLL locations, while IsExist looks only
        /// in ApplicationPath.
        /// </summary>
        private const string ComponentPath = "LklCodePaySDK.dll";

        #region dll

        /// <summary>
        /// Private; callers reach it through the public overload that supplies the MAC address.
        /// </summary>
        [DllImport(ComponentPath)]
        static extern int LKLCodePayChannelConfigSetDeviceId(string deviceID);

        #region 激活

        /// <summary>
        /// Returns the SDK's status code for the given activation code.
        /// </summary>
        [DllImport(ComponentPath)]
        public static extern int LKLCodePayChannelActive(string activeCode);

        #endregion

        #region 商户扫码

        /// <summary>
        /// 注册登录后台
        /// </summary>
        [DllImport(ComponentPath)]
        static extern int LKLCodePayRegisterLogin();

        /// <summary>
        /// 扫码交易-消费
        /// </summary>
        [DllImport(ComponentPath, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        static extern int LklCodePayTransCodeConsume(string amount, string channel, string payCode, string orderNO, string orderRemark, ref LKLCodePayTransResult result);

        /// <summary>
        ///  扫码交易-查询
        /// </summary>
        /// <param name="oriTransNo">原始交易终端流水号(transNO) 和交易原始参考号(payCode) 二选一必传</param>
        /// <param name="batchNo">商户终端流水号 传POS的流水号</param>
        /// <param name="oriDate">交易原始时间是原POS系统产生的人行渠道的交易时间  格式:yyyyMMdd</param>
        /// <returns>0表示成功，其他值表示失败</returns>
        [DllImport(ComponentPath)]
        public static extern int LklCodePayTransCodeQuery(string oriTransNo, string batchNo, string oriDate, ref LKLCodePayTransResult result);

        /// <summary>
        /// 扫码交易-退款
        /// </summary>
        /// <param name="refNo">原始交易终端流水号</param>
        /// <param name="transDate">交易原始时间是原POS系统产生的人行渠道的交易时间  格式:yyyyMMdd</param>
        /// <param name="amount">退款金额,单位：分</param>
        [DllImport(ComponentPath)]
        public static extern int LklCodePayTransCodeRefund(string refNo, string transDate, string amount, ref LKLCodePayTransResult result);

        /// <summary>
        /// 被扫交易
        /// </summary>
        [DllImport(ComponentPath)]
        public static extern int LklCodePayTransCodeRevoke(string transNo, string batchNo, ref LKLCodePayTransResult result);

        #endregion

        #region 聚合扫码

        /// <summary>
        /// 消费
        /// </summary>
        /// <param name="amount">消费金额,单位分</param>
        /// <param name="orderId">商户订单号,最大长度：32</param>
        /// <param name="subject">支付宝、微信、银联交易的订单名称,字段不能超过256位</param>
        /// <param name="description">支付宝、微信、银联交易商品的展示信息,字段不能超过256位</param>
        /// <param name="location">经纬度：经度纬度之间用^分割 经纬度为以度为单位的纬度值：小数点后保留4位</param>
        [DllImport(ComponentPath, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        static extern int LKLCodePayQRTransCodeConsume(string amount, string orderId, string subject, string description,
            string location, ref LKLCodePayTransResult result);

        /// <summary>
        /// 交易状态查询
        /// </summary>
        /// <param name="tradeNo">终端号流水,最大长度：32</param>
        /// <param name="payNo">参考号,最大长度：64</param>
        /// <param name="lklOrderNo">拉卡拉--订单流水:64</param>
        [DllImport(ComponentPath, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern int LKLCodePayQRTransCodeQueryState(string tradeNo, string payNo, string lklOrderNo, ref LKLCodePayTransResult result);

        /// <summary>
        /// 退款
        /// </summary>
        /// <param name="sRefNo">被订单退款代表原订单号</param>
        /// <param name="oriDate">被退款订单日期</param>
        /// <param name="amount">退款金额要小于订单金额,单位分</param>
        [DllImport(ComponentPath, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern int LKLCodePayQRTransCodeRefund(string sRefNo, string oriDate, string amount, ref LKLCodePayTransResult result);


        #endregion

        #endregion

        #region 方法

        /// <summary>
        /// 当前dll文件是否存在（是否需要调用）
        /// </summary>
        public static bool IsExist
        {
            get
            {
                // Not cached: every read hits the disk.
                return File.Exists(PosClientContext.ApplicationPath + ComponentPath);
            }
        }

        /// <returns>0 成功</returns>
        public static int LKLCodePayChannelConfigSetDeviceId(out string macAddress)
        {
            // The full MAC string goes back to the caller through the out parameter, even when it
            // is longer than what is sent.
            macAddress = GetMacAddress();
            // At most 20 characters reach the SDK; a MAC in the form "AA-BB-CC-DD-EE-FF" has 17
            // and is sent whole.
            return LKLCodePayChannelConfigSetDeviceId(macAddress.Length > 20 ? macAddress.Substring(0, 20) : macAddress);
        }

        /// <summary>
        /// 注册登录后台(1天只允许调用一次)
        /// </summary>
        /// <param name="isForce">是否不管当天是否调用过,强制调用</param>
        public static int LKLCodePayRegisterLogin(bool isForce)
        {
            // Stays -1 whenever the login is skipped, so -1 means "not called" as well as any SDK
            // failure code.
            int result = -1;
            var sysKeyRepo = ObjectsContainer.GetObject<ISystemSettingRepository>();
            // 后台必须1天只允许调用一次
            if (isForce)
            {
                // The time is stored before the SDK call, so a failed forced login still counts as
                // the day's attempt.
                sysKeyRepo.Set(SystemSettingKey.LklOnlineRegisterLoginLastDateTime, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                result = LKLCodePayRegisterLogin();
            }
            else
            {
                // With an empty default, no stored time means the non-forced path never logs in;
                // only a forced call records the first time.
                var lastDate = sysKeyRepo.GetValue(SystemSettingKey.LklOnlineRegisterLoginLastDateTime, "");
                if (!string.IsNullOrEmpty(lastDate))
                {
                    // Parsed with the current culture; a stored value it cannot read throws
                    // FormatException to the caller.
                    var lastDateTime = Convert.ToDateTime(lastDate);
                    // The window is a rolling 24 hours, not a calendar day: after a login at
                    // 09:00, a call at 08:59 the next day is skipped at about 0.999 days, and one
                    // at 09:00 goes ahead.
                    if ((DateTime.Now - lastDateTime).TotalDays >= 1)
                    {
                        sysKeyRepo.Set(SystemSettingKey.LklOnlineRegisterLoginLastDateTime, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                        result = LKLCodePayRegisterLogin();
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// 验证是否先登录再 进行消费 dll必须先调用 LKLCodePayChannelConfigSetDeviceId 及 RegisterLogin
        /// </summary>
        public static int LklCodePayTransCodeConsumeCheckRegister(string amount, string channel, string payCode, string orderNO, string orderRemark, ref LKLCodePayTransResult result)
        {
            // The login result is ignored; the consume call runs whether or not the login was made
            // or succeeded.
            LKLCodePayRegisterLogin(false);
            return LklCodePayTransCodeConsume(amount, channel, payCode, orderNO, orderRemark, ref result);
        }
        /// <summary>
        /// 验证是否先登录 再 进行聚合消费 dll必须先调用 LKLCodePayChannelConfigSetDeviceId 及 RegisterLogin
        /// </summary>
        public static int LKLCodePayQRTransCodeConsumeCheckRegister(string amount, string orderId, string subject, string description, string location, ref LKLCodePayTransResult result)
        {
            // As above, the gate's return value is discarded before the QR consume.
            LKLCodePayRegisterLogin(false);

            return LKLCodePayQRTransCodeConsume(amount, orderId, subject, description, location, ref result);
        }

        /// <summary>
        /// Returns the ProcessorId of the last processor enumerated, empty if none, or "unknown" if
        /// the query throws, including when ProcessorId is null.
        /// </summary>
        public static string GetCpuID()
        {
            try
            {
                string cpuInfo = string.Empty;
                using (ManagementClass mc = new ManagementClass("Win32_Processor"))
                {
                    using (ManagementObjectCollection moc = mc.GetInstances())
                    {
                        foreach (ManagementObject mo in moc)
                        {
                            cpuInfo = mo.Properties["ProcessorId"].Value.ToString();
                        }
                    }
                }
                return cpuInfo;
            }
            catch { return "unknown"; }
        }


        public static string GetMacAddress()
        {
            try
            {
                string mac = string.Empty;
                using (ManagementClass mc = new ManagementClass("Win32_NetworkAdapterConfiguration"))
                {
                    using (ManagementObjectCollection moc = mc.GetInstances())
                    {
                        foreach (ManagementObject mo in moc)
                        {
                            // The last IP-enabled adapter wins. Colons become dashes, so
                            // "00:1A:2B" becomes "00-1A-2B". No enabled adapter gives an empty
                            // string, and any WMI failure gives "unknown".
                            if ((bool)mo["IPEnabled"])
                            {
                                mac = mo["MacAddress"].ToString().Replace(':', '-');
                            }
                        }
                    }
                }
                return mac;
            }
            catch { return "unknown"; }
        }
        #endregion
    }
}
