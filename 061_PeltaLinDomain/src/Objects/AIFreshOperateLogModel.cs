/*
 * Holds one cashier dish-selection log entry for the AI fresh-food flow together with its sync and
 * retry state, plus small data types used around it. Create builds an entry from a DataRow,
 * reading each column by name. The detectResult column is stored as JSON text and is turned into a
 * list of DetectResult name/score pairs. isSent and sentDateTime carry JsonIgnore, so Json.NET
 * serialization of an entry leaves them out while the other properties are written under their own
 * names.
 */
using Newtonsoft.Json;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Extensions;
using System;
using System.Collections.Generic;
using System.Data;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// AI鲜食操作日志 
    /// </summary>
    [Serializable()]
    public class AIFreshOperateLogModel
    {
        /// <summary>
        /// Read from the uid column in Create.
        /// </summary>
        public long uid { get; set; }

        /// <summary>
        /// 是否调用AI鲜食识别 0: 未开启 1：开启
        /// </summary>
        public int detectResultClick { get; set; }

        /// <summary>
        /// 完成选择时间
        /// </summary>
        public DateTime dateTime { get; set; }

        /// <summary>
        /// 收银员选择的菜品Json
        /// </summary>
        public string selectResult { get; set; }

        /// <summary>
        /// 图片本地序号
        /// </summary>
        public string pictureId { get; set; }

        /// <summary>
        /// 是否已同步完成 0:未同步 1：已同步
        /// </summary>
        [JsonIgnore]
        public int isSent { get; set; }

        /// <summary>
        /// 已完成同步时间
        /// </summary>
        [JsonIgnore]
        public DateTime? sentDateTime { get; set; }

        /// <summary>
        /// 识别菜品Json
        /// </summary>
        public List<DetectResult> detectResult { get; set; }

        /// <summary>
        /// 建议识别菜品Json
        /// </summary>
        public string recommendResult { get; set; }
        
        /// <summary>
        /// 是否停止当前单品重试；不影响整单图片状态
        /// </summary>
        public bool stopRetry { get; set; }

        /// <summary>
        /// 最后重试时间
        /// </summary>
        public DateTime? lastRetryDate { get; set; }

        /// <summary>
        /// 当前重试次数，若超过最大请求次数，records更新为最大次数，并且不再进行同步
        /// </summary>
        public int retryCount { get; set; }

        /// <summary>
        /// 创建一个实例
        /// </summary>
        internal static AIFreshOperateLogModel Create(DataRow row)
        {
            // Column names must match the property names. sentDateTime is not read here, so it
            // keeps its null default. lastRetryDate is requested as a nullable DateTime, while
            // dateTime is a plain DateTime.
            return new AIFreshOperateLogModel
            {
                uid = row.GetValue<long>("uid"),
                detectResultClick = row.GetValue<int>("detectResultClick"),
                isSent = row.GetValue<int>("isSent"),
                dateTime = row.GetValue<DateTime>("dateTime"),
                selectResult = row.GetValue<string>("selectResult"),
                pictureId = row.GetValue<string>("pictureId"),
                recommendResult = row.GetValue<string>("recommendResult"),
                stopRetry = row.GetValue<bool>("stopRetry"),
                lastRetryDate = row.GetValue<DateTime?>("lastRetryDate"),
                retryCount = row.GetValue<int>("retryCount"),
                detectResult = JsonHelper.ToObject<List<DetectResult>>(row.GetValue<string>("detectResult"))
            };
        }
    }

    /// <summary>
    /// Element type of AIFreshOperateLogModel.detectResult: a recognized name with its score,
    /// filled by JSON deserialization in Create.
    /// </summary>
    public class DetectResult
    {
        public string name { get; set; }
        public float score { get; set; }
    }

    public class DetectResultLogModel
    {
        public int[] box { get; set; }
        public List<string> categories { get; set; }
        public List<float> scores { get; set; }
    }

    /// <summary>
    /// Both fields are plain strings here, unlike AIFreshOperateLogModel.detectResult, which is a
    /// typed list.
    /// </summary>
    [Serializable()]
    public class aiFreshMappingDto
    {
        public string clickResult { get; set; }

        public string detectResult { get; set; }
    }

    /// <summary>
    /// Carries the same modeltype, barcode and url trio as AIToolSyncMessageDetail.
    /// </summary>
    [Serializable()]
    public class ParamV4
    {
        public int modeltype { get; set; }
        public string barcode { get; set; }
        public string url { get; set; }
    }
}
