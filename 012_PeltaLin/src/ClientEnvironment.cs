/*
 * Abstract application context held in the static Current property, which PathConsts and
 * PeltaLinLocalize read for test mode, OEM mode and resource assemblies. Its constructor also
 * installs the global DBConnectionFactory, so an instance must exist before any repository is
 * used.
 */
using PeltaLin.WinClient.Common;
using System.Reflection;
using System.Data.Common;
using System;

namespace PeltaLin
{
    /// <summary>
    /// 在Winform应用程序启动，创建此类的一个实例，作为全局的ClientEnvironment
    /// </summary>
    internal abstract class ClientEnvironment
    {
        protected internal abstract string GetAccount();

        public abstract Assembly GetPeltaLinResourcesAssembly();

        public abstract Assembly GetOemResourcesAssembly();

        public ClientEnvironment(DbProviderFactory dbProviderFactory, string connectionString, bool useTestMode, string userAgent, string appFullVersion)
        {
            // Overwrites the static factory, so creating a second environment redirects every
            // later database call.
            DBConnectionFactory.ConnectionFactory = new DBConnectionFactory(dbProviderFactory, connectionString);

            UseTestMode = useTestMode;
            UserAgent = userAgent;
            ApplicationFullVersion = appFullVersion;
        }

        /// <summary>
        /// 全局实例
        /// </summary>
        public static ClientEnvironment Current { get; set; }

        /// <summary>
        /// 是否绑定到硬件
        /// 此属性保护设备引起调用绑定的造成业务损失保护
        /// 代码调用处可以根据业务操作情况修改此值
        /// 是否绑定到硬件如果变,设备码可能会变(某些情况会重新绑定设备，此值默认为false
        /// </summary>
        internal bool BindToHardware { get; set; }

        /// <summary>
        /// 设备标识
        /// </summary>
        public virtual string DeviceId
        {
            get
            {
                // A new builder is made on every read, so each access goes to the registry and
                // rereads hardware details with the current BindToHardware value.
                var deviceIdBuidler = new PeltaLinDeviceIdBuilder(BindToHardware);
                return deviceIdBuidler.GetDeviceId();
            }
        }

        /// <summary>
        /// 是否使用测试模式
        /// </summary>
        public virtual bool UseTestMode { get; set; }

        /// <summary>
        /// 是否使用OEM模式
        /// </summary>
        public virtual bool UseOemMode { get; set; }

        /// <summary>
        /// 设备名称
        /// </summary>
        public virtual string DeviceName
        {
            get
            {
                // The COMPUTERNAME variable is preferred, and MachineName is used only when that
                // variable is unset or empty.
                var hostName = System.Environment.GetEnvironmentVariable("computername");
                if (string.IsNullOrEmpty(hostName))
                    return System.Environment.MachineName;
                else
                    return hostName;
            }
        }

        public string UserAgent { get; private set; }

        public string ApplicationFullVersion { get; private set; }
    }
}
