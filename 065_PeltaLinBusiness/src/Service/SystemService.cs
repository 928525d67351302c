/*
 * A remote service named "SystemService" that reads and writes the HTTP port and auto-start
 * options in the system setting repository. It also reports or toggles the HTTP server through the
 * IServerInterface given at construction. Stored values are strings, so reads parse them and fall
 * back to defaults.
 */
using PeltaLin.Comm;
using PeltaLin.Comm.Remote;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.Model;

namespace PeltaLin.Business.Service
{
    public class SystemService : RemoteService
    {
        private IServerInterface server;
        public SystemService(IServerInterface server)
            : base("SystemService")
        {
            this.server = server;
        }

        #region Http 服务

        /// <summary>
        /// 读取 Http 配置（静态方法，方便服务进程的代码其他地方也可以用。
        /// </summary>
        public static HttpSettingModel ReadHttpSetting()
        {
            var rep = ObjectsContainer.GetObject<ISystemSettingRepository>();
            string portText = rep.GetValue(SystemSettingKey.HttpPort);
            // Auto-start is read with "1" as the second argument. Only the exact texts "1" or
            // "true" count as enabled, so "True" or "yes" turn it off.
            string autoStartText = rep.GetValue(SystemSettingKey.HttpAutoStart, "1");
            int port;
            // An empty port, or one outside 1–65535 after ToInt32 with fallback 8090, becomes
            // 8090. For example, "70000" and "0" both give 8090.
            if (string.IsNullOrEmpty(portText))
                port = 8090;
            else
            {
                port = portText.ToInt32(8090);
                if (port <= 0 || port > 65535)
                    port = 8090;
            }

            return new HttpSettingModel()
            {
                Port = port,
                AutoStart = autoStartText == "1" || autoStartText == "true"
            };
        }

        /// <summary>
        /// 读取配置项目中的 Http 设置
        /// </summary>
        [RemoteMethod]
        public HttpSettingModel GetHttpSetting()
        {
            return ReadHttpSetting();
        }
        /// <summary>
        /// 保存 Http 服务相关的设置。
        /// </summary>
        /// <param name="model">http 服务的配置参数，包含 端口号和自动启动选项。</param>
        [RemoteMethod]
        public void SetHttpSetting(HttpSettingModel model)
        {
            var rep = ObjectsContainer.GetObject<ISystemSettingRepository>();
            // Values are stored without a range check, so a bad port saved here is corrected only
            // when ReadHttpSetting reads it back.
            rep.Set(SystemSettingKey.HttpPort, model.Port.ToString());
            rep.Set(SystemSettingKey.HttpAutoStart, model.AutoStart ? "1" : "0");
        }

        /// <summary>
        /// 获取Http服务的最新状态。
        /// </summary>
        [RemoteMethod]
        public HttpStatusModel GetHttpStatus()
        {
            var ret = new HttpStatusModel();
            ret.Port = server.HttpPort;
            // A server port of zero or less is replaced with the configured one, which
            // ReadHttpSetting keeps within 1–65535, so the reported port is never below 1.
            if (ret.Port <= 0)
                ret.Port = ReadHttpSetting().Port;
            ret.IsStarted = server.IsHttpStarted;

            return ret;
        }
        [RemoteMethod]
        public HttpStatusModel CheckChangeStatus()
        {
            // Toggles the server. A running server is stopped; a stopped one is started on the
            // port read from the settings at this moment. The status is then read afresh and
            // returned.
            if (server.IsHttpStarted)
            {
                server.StopHttp();
            }
            else
            {
                var setting = ReadHttpSetting();
                server.StartHttp(setting.Port);
            }

            return GetHttpStatus();
        }

        #endregion
    }
}
