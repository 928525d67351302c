using System.Data;
using PeltaLin.Infrastructure.Extensions;

namespace PeltaLin
{
    /// <summary>
    /// 账号调度
    /// </summary>
    class AreaDomainConfig
    {
        /// <summary>
        /// 友友编号
        /// </summary>
        public long Id { get; set; }

        /// <summary>
        /// 大区编号
        /// </summary>
        public long Areaid { get; set; }

        /// <summary>
        /// 访问路径
        /// </summary>
        public string ContextPath { get; set; }

        /// <summary>
        /// API路径，如/api/auth/user 相对路径
        /// </summary>
        public string ForApiUrl { get; set; }
        /// <summary>
        /// 域名
        /// </summary>
        public string Domain { get; set; }
        /// <summary>
        /// 端口
        /// </summary>
        public int? Port { get; set; }
        /// <summary>
        /// 协议
        /// </summary>
        public string Protocol { get; set; }

        /// <summary>
        /// 创建
        /// </summary>
        /// <param name="row"></param>
        /// <returns></returns>
        public static AreaDomainConfig Create(DataRow row)
        {
            // A null id or areaid reads as 0. Port stays null when the column is empty.
            return new AreaDomainConfig()
            {
                Areaid = row.GetValue("areaid", 0L),
                ContextPath = row.GetValue<string>("contextPath"),
                Domain = row.GetValue<string>("domain"),
                ForApiUrl = row.GetValue<string>("forApiUrl"),
                Port= row.GetNullableValue<int>("port"),
                Id = row.GetValue("id", 0L),
                Protocol = row.GetValue<string>("scheme")
            };
        }
    }
}
