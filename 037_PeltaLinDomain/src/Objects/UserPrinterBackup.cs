/*
 * Holds a user's backup printer configuration, identified by port type and source port value, with
 * its backup and balancing ports kept as raw JSON strings. BackupPrinterInfo is a separate type
 * that maps the JSON names portType and portValue onto properties.
 */
using Newtonsoft.Json;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Extensions;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 用户打印机备用配置
    /// </summary>
    public class UserPrinterBackup
    {
        public long Id { get; set; }

        public int UserId { get; set; }

        public long Uid { get; set; }

        public int PortType { get; set; }

        public string SourcePortValue { get; set; }

        /// <summary>
        /// Raw JSON text; nothing in this class parses or validates either string.
        /// </summary>
        public string BackupPortJson { get; set; }
        public string BalancingPortJson { get; set; }
    }


    /// <summary>
    /// 备份打印机信息
    /// </summary>
    public class BackupPrinterInfo
    {
        /// <summary>
        /// 端口类型
        /// </summary>
        [JsonProperty("portType")]
        public int PortType { get; set; }

        /// <summary>
        /// 端口值
        /// </summary>
        [JsonProperty("portValue")]
        public string PortValue { get; set; }
    }
}
