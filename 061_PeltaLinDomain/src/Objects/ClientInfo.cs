/*
 * Describes the client terminal. GetClientInfo builds one shared static instance the first time it
 * is called. It fills in fixed terminal values, the OS version string, the application version and
 * an edition label taken from the edition name's prefix. ToString serializes the object to JSON
 * once with JsonHelper and returns that cached text from then on.
 */
using Newtonsoft.Json;
using PeltaLin.Infrastructure.Data;
using System;
namespace PeltaLin.Domain.Objects
{
    public class ClientInfo
    {
        /// <summary>
        /// Cache for ToString; null until the first call serializes the object.
        /// </summary>
        private string json = null;
        /// <summary>
        /// 终端类型:
        ///     1.pc：Windows收银机（Pos）
        ///     2.pad：pad（Pad）
        ///     3.phone:phone（VPhone）
        ///     4.web：web（WebCentral）
        ///     5.wx：微信（Mp）
        /// </summary>
        public string c { get; set; }
        /// <summary>
        /// 终端类型:
        ///     pos：Windows收银机（Pos）
        ///     pad：pad（Pad）
        ///     vphone:phone（VPhone）
        ///     web：web（WebCentral）
        ///     mp：微信（Mp）
        /// </summary>
        public string a { get; set; }
        public string v { get; set; }
        public string pb { get; set; }
        public string rp { get; set; }
        /// <summary>
        /// 软件版本标识
        ///     01:通版
        ///     02:定制
        ///     03:oem
        /// </summary>
        public string pt { get; set; }
        /// <summary>
        /// 是否集成版：
        ///     1：不是
        ///     0：是
        /// </summary>
        public int cc { get; set; }

        public override string ToString()
        {
            // Serializes only while the cache is null or empty. After that, changes to the
            // properties do not appear in the string returned.
            if (string.IsNullOrEmpty(json))
            {
                json = JsonHelper.ToJson(this);
            }
            return json;
        }

        /// <summary>
        /// 终端类型:
        ///     1.pc：Windows收银机（Pos）
        ///     2.pad：pad（Pad）
        ///     3.phone:phone（VPhone）
        ///     4.web：web（WebCentral）
        ///     5.wx：微信（Mp）
        /// 
        ///  终端类型:
        ///     pos：Windows收银机（Pos）
        ///     pad：pad（Pad）
        ///     vphone:phone（VPhone）
        ///     web：web（WebCentral）
        ///     mp：微信（Mp）
        ///  软件版本标识
        ///     01:通版
        ///     02:定制
        ///     03:oem
        ///  是否集成版：
        ///     1：不是
        ///     0：是
        /// </summary>
        private static ClientInfo clientInfo;
        public static ClientInfo GetClientInfo()
        {
            // Built on the first call and reused afterwards, so every caller gets the same object
            // and the same cached JSON.
            if (clientInfo == null)
            {
                var pt = "通版";
                // Chooses the edition label by prefix. For example, "PC_POS_Special_X" gives 定制
                // and "PC_OEM_X" gives oem; any other edition keeps 通版. The Special check comes
                // first, so it wins if both prefixes could match.
                if (PosClientContext.ApplicationEdition.StartsWith("PC_POS_Special_"))
                {
                    pt = "定制";
                }
                else if (PosClientContext.ApplicationEdition.StartsWith("PC_OEM_"))
                {
                    pt = "oem";
                }
                // rp takes the running Windows version string at first call, while v comes from
                // the application version.
                clientInfo = new ClientInfo
                {
                    a = "pos",
                    c = "pc",
                    pb = "官网",
                    rp = Environment.OSVersion.VersionString,
                    v = PosClientContext.ApplicationVersion,
                    pt = pt,
                    cc = 1
                };
            }
            return clientInfo;
        }
    }
}
