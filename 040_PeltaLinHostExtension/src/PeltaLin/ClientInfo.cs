/*
 * Describes this desktop host to remote services as a small JSON object with short property names.
 * GetClientInfo builds one shared instance on first use. Its version comes from the assembly
 * version and its OS string from Environment.OSVersion. ToString serializes the object with
 * JsonHelper once and caches the text, and GetClientRequestInfo URL-encodes that cached text.
 * Because both values are cached on first use, later property changes do not appear in ToString
 * output.
 */
using Newtonsoft.Json;
using PeltaLin.Core.Json;
using System;
using System.Web;


namespace PeltaLin
{
    public class ClientInfo
    {
        /// <summary>
        /// 客户端类型
        /// </summary>
        public string c { get; set; }
        /// <summary>
        /// 应用类型
        /// </summary>
        public string a { get; set; }
        /// <summary>
        /// 版本号
        /// </summary>
        public string v { get; set; }
        /// <summary>
        /// 渠道来源
        /// </summary>
        public string pb { get; set; }
        /// <summary>
        /// 客户端手机操作系统版本号
        /// </summary>
        public string rp { get; set; }
        /// <summary>
        /// 产品类型：通版标准版还是餐饮专业版
        /// </summary>
        public string pt { get; set; }

        /// <summary>
        /// Serialized form, filled on the first ToString call and reused afterwards, so the
        /// properties must be set before ToString is first called.
        /// </summary>
        private string json;

        public override string ToString()
        {
            if (string.IsNullOrEmpty(json))
            {
                json = JsonHelper.ToJson(this);
            }
            return json;
        }

        private static ClientInfo clientInfo;

        /// <summary>
        /// 获取客户端信息
        /// </summary>
        /// <returns></returns>
        public static ClientInfo GetClientInfo()
        {
            if (clientInfo == null)
            {
                var ass = typeof(ClientInfo).Assembly;
                var assName = ass.GetName();
                // AssemblyName.Version prints all four parts, for example 1.2.3.4.
                var ver = assName.Version;
                var verStr = ver.ToString();
                // The product type is a fixed value here rather than read from the assembly.
                var productTypeStr = "通版";

                clientInfo = new ClientInfo
                {
                    a = "desktopHost",
                    c = "pc",
                    pb = "官网",
                    rp = Environment.OSVersion.VersionString,
                    v = verStr,
                    pt = productTypeStr
                };
            }

            return clientInfo;
        }

        /// <summary>
        /// 获取客户端信息并url编码
        /// </summary>
        /// <returns></returns>
        public static string GetClientRequestInfo()
        {
            // UrlEncode escapes the JSON braces, quotes and non-ASCII text so the result can be
            // placed in a URL.
            return HttpUtility.UrlEncode(ClientInfo.GetClientInfo().ToString());
        }
    }
}
