/*
 * Defines the request for saving one configuration item, the request for querying several items by
 * type number, and the item returned for each configuration.
 */
using System;

namespace PeltaLin.Domain.Objects
{
    [System.Serializable]
    public class UserConfigRequestModel : BaseApiModel
    {
        /// <summary>
        /// 配置项number
        /// </summary>
        public int configTypeNumber { get; set; }

        /// <summary>
        /// 配置项value
        /// </summary>
        public string configValue { get; set; }
    }
    
    [System.Serializable]
    public class UserConfigQueryRequestModel : BaseApiModel
    {
        /// <summary>
        /// 查询的配置项number
        /// </summary>
        public int[] configTypeNumbers { get; set; }
    }

    /// <summary>
    /// Here id and userId are int, while UserConfig holds them as long.
    /// </summary>
    public class UserConfigQueryResponseData
    {
        public int configTypeNumber { get; set; }

        public string configValue { get; set; }

        public int id { get; set; }

        public int userId { get; set; }
    }
}
