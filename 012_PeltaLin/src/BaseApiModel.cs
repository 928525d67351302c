using System.Collections.Generic;
using Newtonsoft.Json;

namespace PeltaLin
{
    /// <summary>
    /// 应用服务请求模型
    /// </summary>
    public class BaseApiModel
    {
        /// <summary>
        /// 账号
        /// </summary>
        [JsonProperty("account")]
        public string Account { get; set; }

        /// <summary>
        /// 密码
        /// </summary>
        [JsonIgnore]
        public string Password { get; set; }

        /// <summary>
        /// 0：请求失败时返回固定错误信息 1：请求失败时返回真实错误信息
        /// </summary>
        public int? applyErrorReceive { get; set; }

        /// <summary>
        /// JsonIgnore on this and the maps below keeps client-side settings out of the serialized
        /// request.
        /// </summary>
        private bool disableReplaceAccount = false;
        /// <summary>
        /// 禁用替换账号
        /// </summary>
        [JsonIgnore]
        public bool DisableReplaceAccount
        {
            get { return disableReplaceAccount; }
            set { disableReplaceAccount = value; }
        }

        /// <summary>
        /// API结果属性转换集合
        /// </summary>
        [JsonIgnore]
        public Dictionary<string, string> ApiResultPropertyMaps { get; set; }
    }
}
