/*
 * ConnectionWrapper that initializes itself from a named entry in the application's
 * connectionStrings configuration, passing the string through ConnectionStringManager.Instance
 * first.
 */
using PeltaLin.Persistence;
using System.Configuration;

namespace PeltaLin.HostExtension.Common
{
    public class PeltaLinConnectionWrapper : ConnectionWrapper
    {
        protected PeltaLinConnectionWrapper()
        {
        }

        public PeltaLinConnectionWrapper(string connConfigName)
        {
            InitDefaultConn(connConfigName);
        }

        /// <summary>
        /// 根据配置名初始化默认连接信息
        /// </summary>
        /// <param name="connConfigName">连接字符串配置名</param>
        protected virtual void InitDefaultConn(string connConfigName)
        {
            // An unknown name leaves base.Init uncalled and throws nothing. Because the public
            // constructor calls this virtual method, a subclass override runs before that
            // subclass's own constructor body.
            ConnectionStringSettings sett = ConfigurationManager.ConnectionStrings[connConfigName];
            if (sett != null)
            {
                string cstr = ConnectionStringManager.Instance.ProcessString(sett.ConnectionString);
                string providerName = sett.ProviderName;
                base.Init(cstr, providerName);
            }
        }
    }
}
