using Newtonsoft.Json;
using PeltaLin.UIKit.Util;
using System;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 烘焙系统字典数据模型对象
    /// </summary>
    [Serializable]
    public class BakingSystemDictDataModel
    {
        /// <summary>
        /// 主键ID
        /// </summary>
        [JsonProperty("id")]
        public long Id { get; set; }

        /// <summary>
        /// 字典ID
        /// </summary>
        [JsonProperty("uid")]
        public long Uid { get; set; }

        /// <summary>
        /// 用户ID
        /// </summary>
        [JsonProperty("userId")]
        public int UserId { get; set; }

        /// <summary>
        /// 字典类型
        /// </summary>
        [JsonProperty("dictType")]
        public int DictType { get; set; }

        /// <summary>
        /// 字典名称
        /// </summary>
        [JsonProperty("dictLabel")]
        public string DictLabel { get; set; }

        /// <summary>
        /// 字典编码
        /// </summary>
        [JsonProperty("dictValue")]
        public string DictValue { get; set; }

        /// <summary>
        /// 排序值
        /// </summary>
        [JsonProperty("sortOrder")]
        public int SortOrder { get; set; }

        /// <summary>
        /// 是否禁用
        /// </summary>
        [JsonProperty("enabledStatus")]
        public int EnabledStatus { get; set; }

        /// <summary>
        /// 颜色类型
        /// </summary>
        [JsonProperty("colorType")]
        public int ColorType { get; set; }

        /// <summary>
        /// css样式
        /// </summary>
        [JsonProperty("cssClass")]
        public string CssClass { get; set; }

        /// <summary>
        /// 是否默认
        /// </summary>
        [JsonProperty("defaultFlagType")]
        public int DefaultFlagType { get; set; }
    }
}
