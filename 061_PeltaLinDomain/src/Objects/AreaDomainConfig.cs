/*
 * Carries one area's domain settings (host, optional port, scheme, context path and API URL),
 * keyed by its own id and an area id, and builds them from a database row through Create.
 */
using System;
using System.Data;
using PeltaLin.Infrastructure.Extensions;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 地区域名配置
    /// </summary>
    [Serializable]
    public class AreaDomainConfig
    {
        public long Id { get; set; }
        public long Areaid { get; set; }
        public string ContextPath { get; set; }
        public string ForApiUrl { get; set; }
        public string Domain { get; set; }
        public int? Port { get; set; }
        public string Protocol { get; set; }

        /// <summary>
        /// Maps row columns by name. Protocol is read from the scheme column, and Port goes through
        /// the nullable reader so it can stay null.
        /// </summary>
        public static AreaDomainConfig Create(DataRow row)
        {
            return new AreaDomainConfig
            {
                Id = row.GetValue("id", (long)0),
                Areaid = row.GetValue("areaid", (long)0),
                ContextPath = row.GetValue<string>("contextPath", null),
                ForApiUrl = row.GetValue<string>("forApiUrl", null),
                Domain = row.GetValue<string>("domain", null),
                Port = row.GetNullableValue<int>("port", null),
                Protocol = row.GetValue<string>("scheme", null)
            };
        }
    }
}
