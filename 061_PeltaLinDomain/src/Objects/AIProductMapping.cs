/*
 * Serializable record of a recognition result and the user's clicks on it. It is read from a data
 * row and exchanged as JSON under the camelCase names given by JsonProperty. Uid and UserId are
 * JsonIgnore'd, so they exist only locally and are never written to or read from JSON.
 * AIStudyProductMapping adds algorithm version, device number and model strings on top of the same
 * fields.
 */
using Newtonsoft.Json;
using PeltaLin.Infrastructure.Attributes;
using PeltaLin.Infrastructure.Extensions;
using System;
using System.Data;

namespace PeltaLin.Domain.Objects {
    [Serializable]
    public class AIProductMapping {
        [JsonIgnore]
        public long Uid { get; set; }

        [JsonIgnore]
        public long UserId { get; set; }

        [JsonProperty("detectResult")]
        public string DetectResult { get; set; }

        /// <summary>
        /// 在模型识别结果中具体点击产品条码名
        /// </summary>
        [JsonProperty("clickResultName")]
        public string ClickResultName { get; set; }

        /// <summary>
        /// 不同的场景小票识别的命中与否
        /// </summary>
        [JsonProperty("clickResult")]
        public string ClickResult { get; set; }

        /// <summary>
        /// 模型识别结果中点击的次数
        /// </summary>
        [JsonProperty("clickCount")]
        public int ClickCount { get; set; }

        /// <summary>
        /// 模型识别结果中商品被点击过的次数
        /// </summary>
        [JsonProperty("hitCount")]
        public int HitCount { get; set; }


        [JsonProperty("updateTime")]
        public DateTime UpdateTime { get; set; }

        /// <summary>
        /// 相似度
        /// </summary>
        [JsonProperty("score")]
        public decimal Score { get; set; }

        /// <summary>
        /// The JSON name, the property name and the row column all share this exact spelling.
        /// Changing one breaks its match with the others.
        /// </summary>
        [JsonProperty("studyReultKey")]
        public string StudyReultKey { get; set; }

        [JsonProperty("formAPI")]
        public int FormAPI { get; set; }

        /// <summary>
        /// Public, unlike the internal Create factories of the sibling models. The four fields set
        /// after the initializer end up exactly as if they had been set inside it.
        /// </summary>
        public static AIProductMapping CreateAIProductMapping(DataRow row) {
            AIProductMapping result = new AIProductMapping {
                Uid = row.GetValue<long>("uId"),
                UserId = row.GetValue<long>("userId"),
                DetectResult = row.GetValue<string>("detectResult"),
                ClickResultName = row.GetValue<string>("clickResultName"),
                ClickResult = row.GetValue<string>("clickResult"),
                ClickCount = row.GetValue<int>("clickCount"),
                HitCount = row.GetValue<int>("hitCount"),
            };
            
            result.UpdateTime = row.GetValue<DateTime>("updateTime");
            result.Score = row.GetValue<decimal>("score");
            result.StudyReultKey = row.GetValue<string>("studyReultKey");
            result.FormAPI = row.GetValue<int>("formAPI");
            return result;
           
        }
    }


    /// <summary>
    /// CreateAIProductMapping, inherited here, still returns a base AIProductMapping, so the three
    /// extra fields must be set separately. They have no JsonProperty, so Newtonsoft writes them
    /// under their own lower-case names.
    /// </summary>
    public class AIStudyProductMapping : AIProductMapping {
        public string algorithmVersion { get; set; }
        public string deviceNumber { get; set; }
        public string model { get; set; }
    }
}
